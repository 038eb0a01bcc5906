// SqlServerStandIn (test stand-in for SQL Server, not part of the product): DDL, databases (create, drop,
// backup, restore), stored procedures and EXEC.
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

partial class Session
{
    static Tok W(string s) => new(T.Word, s);
    static Tok O(string s) => new(T.Op, s);
    static string NameOf(List<Tok> t, ref int i)
    {
        string n = t[i].S; i++;
        while (i + 1 < t.Count && t[i].P(".") && t[i + 1].Name) { n = t[i + 1].S; i += 2; }
        return n;
    }

    void Ddl(List<Tok> t, Ctx ctx)
    {
        var verb = t[0].Up; int i = 1;
        bool unique = false;
        while (i < t.Count && t[i].IsAny("UNIQUE", "CLUSTERED", "NONCLUSTERED")) { unique |= t[i].Is("UNIQUE"); i++; }
        var what = i < t.Count ? t[i].Up : ""; i++;
        if (what == "DATABASE") { Database(verb, t, i, ctx); return; }
        if (what == "SCHEMA" || what == "STATISTICS" || what == "LOGIN" || what == "USER" || what == "ROLE" || what == "FULLTEXT") return;
        if (verb == "CREATE" && what == "TABLE") { CreateTable(t, i, ctx); return; }
        if (verb == "CREATE" && what == "INDEX")
        {
            string ix = NameOf(t, ref i); i++; string tb = NameOf(t, ref i); int c = TSql.Close(t, i);
            var cols = t.GetRange(i, c - i + 1); var q = new List<Tok> { W("CREATE") };
            if (unique) q.Add(W("UNIQUE"));
            q.AddRange(new[] { W("INDEX"), new Tok(T.Id, ix), W("ON"), new Tok(T.Id, tb) }); q.AddRange(cols);
            int wh = t.FindIndex(c + 1, x => x.Is("WHERE"));
            if (wh > 0) { int e = t.FindIndex(wh, x => x.IsAny("WITH", "ON")); q.AddRange(t.GetRange(wh, (e < 0 ? t.Count : e) - wh)); }
            Exec(q, ctx); return;
        }
        if (verb == "DROP")
        {
            bool ifExists = i + 1 < t.Count && t[i].Is("IF") && t[i + 1].Is("EXISTS"); if (ifExists) i += 2;
            string name = NameOf(t, ref i);
            if (what is "PROC" or "PROCEDURE")
            {
                if (Nq($"DELETE FROM __standin_procs WHERE name = '{name.Replace("'", "''")}'") == 0 && !ifExists)
                    throw new SqlError(3701, $"Cannot drop the procedure '{name}', because it does not exist or you do not have permission.", 11);
                return;
            }
            if (what == "INDEX") { Exec(new List<Tok> { W("DROP"), W("INDEX") }.Concat(ifExists ? new[] { W("IF"), W("EXISTS") } : Array.Empty<Tok>()).Append(new Tok(T.Id, name)).ToList(), ctx); return; }
            if (what is "TABLE" or "VIEW")
            {
                var q = new List<Tok> { W("DROP"), W(what) }; if (ifExists) q.AddRange(new[] { W("IF"), W("EXISTS") });
                q.Add(name.StartsWith('#') ? new Tok(T.Id, name) : new Tok(T.Id, name));
                try { Exec(q, ctx); }
                catch (SqlError e) when (e.Number == 208) { throw new SqlError(3701, $"Cannot drop the table '{name}', because it does not exist or you do not have permission.", 11); }
                return;
            }
        }
        if (verb == "ALTER" && what == "TABLE")
        {
            string tb = NameOf(t, ref i); var op = t[i].Up; i++;
            if (op == "ADD")
            {
                foreach (var def in TSql.SplitCommas(t.GetRange(i, t.Count - i)))
                {
                    int k = 0; if (def[0].Is("CONSTRAINT")) k = 2;
                    if (def[k].Is("UNIQUE"))
                    {
                        int o = def.FindIndex(x => x.P("(")); string ix = k == 2 ? def[1].S : $"UQ_{tb}_{Guid.NewGuid():N}";
                        Exec(new List<Tok> { W("CREATE"), W("UNIQUE"), W("INDEX"), new Tok(T.Id, ix), W("ON"), new Tok(T.Id, tb) }.Concat(def.GetRange(o, TSql.Close(def, o) - o + 1)).ToList(), ctx);
                    }
                    else if (def[k].IsAny("PRIMARY", "FOREIGN", "CHECK", "DEFAULT")) { } // constraints on existing tables: accepted
                    else Exec(new List<Tok> { W("ALTER"), W("TABLE"), new Tok(T.Id, tb), W("ADD"), W("COLUMN") }.Concat(ColumnDef(def, ctx, out _)).ToList(), ctx);
                }
                return;
            }
            if (op == "DROP")
            {
                if (t[i].Is("COLUMN")) i++;
                foreach (var c in TSql.SplitCommas(t.GetRange(i, t.Count - i)))
                    Exec(new List<Tok> { W("ALTER"), W("TABLE"), new Tok(T.Id, tb), W("DROP"), W("COLUMN"), c[^1] }, ctx);
                return;
            }
            return; // ALTER COLUMN, NOCHECK...: accepted (SQLite keeps any value in any column)
        }
        Query(t, ctx);
    }

    int Nq(string sql) { using var c = conn.CreateCommand(); c.CommandText = sql; return c.ExecuteNonQuery(); }

    // Runs a statement already in SQLite form; no result to the client.
    void Exec(List<Tok> q, Ctx ctx)
    {
        using var cmd = conn.CreateCommand(); cmd.CommandText = TSql.Emit(q);
        try { cmd.ExecuteNonQuery(); } catch (SqliteException e) { throw Map(e, q); }
    }

    static readonly HashSet<string> TextTypes = new(StringComparer.OrdinalIgnoreCase) { "char", "varchar", "nchar", "nvarchar", "text", "ntext", "sysname", "xml", "character" };

    // Column definition T-SQL -> SQLite; identity tells whether it is an IDENTITY column.
    List<Tok> ColumnDef(List<Tok> d, Ctx ctx, out bool identity)
    {
        identity = false; var r = new List<Tok> { d[0] };
        if (d.Count > 1 && d[1].Is("AS")) { r.Add(W("AS")); r.AddRange(TSql.Rewrite(d.GetRange(2, d.Count - 2), this, ctx)); return r; }
        var (_, tn, i) = TSql.ParseType(d, 1);
        bool text = TextTypes.Contains(d[1].S), collate = false;
        var rest = new List<Tok>();
        while (i < d.Count)
        {
            var x = d[i];
            if (x.Is("IDENTITY")) { identity = true; i++; if (i < d.Count && d[i].P("(")) i = TSql.Close(d, i) + 1; continue; }
            if (x.IsAny("CLUSTERED", "NONCLUSTERED", "ROWGUIDCOL", "SPARSE", "FILESTREAM")) { i++; continue; }
            if (x.Is("NOT") && i + 2 < d.Count && d[i + 1].Is("FOR") && d[i + 2].Is("REPLICATION")) { i += 3; continue; }
            if (x.Is("COLLATE")) { collate = true; rest.AddRange(TSql.Rewrite(d.GetRange(i, 2), this, ctx)); i += 2; continue; }
            if (x.Is("WITH") && i + 1 < d.Count && d[i + 1].P("(")) { i = TSql.Close(d, i + 1) + 1; continue; }
            if (x.Is("DEFAULT"))
            {
                int e = i + 1, dep = 0;
                for (; e < d.Count; e++)
                {
                    if (d[e].P("(")) dep++; else if (d[e].P(")")) dep--;
                    else if (dep == 0 && d[e].IsAny("NOT", "NULL", "CONSTRAINT", "PRIMARY", "UNIQUE", "CHECK", "REFERENCES", "COLLATE", "IDENTITY", "FOREIGN", "WITH")) break;
                }
                rest.Add(W("DEFAULT")); rest.Add(O("(")); rest.AddRange(TSql.Rewrite(d.GetRange(i + 1, e - i - 1), this, ctx)); rest.Add(O(")"));
                i = e; continue;
            }
            if (x.Is("CHECK") && i + 1 < d.Count && d[i + 1].P("("))
            {
                int c = TSql.Close(d, i + 1); rest.Add(x); rest.AddRange(TSql.Rewrite(d.GetRange(i + 1, c - i), this, ctx)); i = c + 1; continue;
            }
            rest.Add(x); i++;
        }
        if (identity)
        {
            r.AddRange(new[] { W("INTEGER"), W("PRIMARY"), W("KEY"), W("AUTOINCREMENT") });
            for (int k = 0; k + 1 < rest.Count; k++) if (rest[k].Is("PRIMARY") && rest[k + 1].Is("KEY")) { rest.RemoveRange(k, 2); if (k > 1 && rest[k - 2].Is("CONSTRAINT")) rest.RemoveRange(k - 2, 2); }
        }
        else r.Add(new Tok(T.Raw, tn.Replace("max", "-1")));
        r.AddRange(rest);
        if (text && !collate && !identity) { r.Add(W("COLLATE")); r.Add(W("NOCASE")); }
        return r;
    }

    void CreateTable(List<Tok> t, int i, Ctx ctx)
    {
        string name = NameOf(t, ref i);
        int o = i, c = TSql.Close(t, o);
        var defs = TSql.SplitCommas(t.GetRange(o + 1, c - o - 1));
        var outDefs = new List<List<Tok>>(); string identityCol = null; var after = new List<List<Tok>>();
        foreach (var d in defs)
        {
            if (d.Count == 0) continue;
            int k = d[0].Is("CONSTRAINT") ? 2 : 0;
            if (d[k].IsAny("PRIMARY", "UNIQUE", "FOREIGN", "CHECK"))
            {
                var r = new List<Tok>();
                for (int j = 0; j < d.Count; j++)
                {
                    if (d[j].IsAny("CLUSTERED", "NONCLUSTERED")) continue;
                    if (d[j].Is("WITH") && j + 1 < d.Count && d[j + 1].P("(")) { j = TSql.Close(d, j + 1); continue; }
                    if (d[j].Is("ON") && j + 1 < d.Count && !d[j + 1].IsAny("DELETE", "UPDATE")) { j++; continue; }
                    r.Add(d[j]);
                }
                outDefs.Add(d[k].Is("CHECK") ? TSql.Rewrite(r, this, ctx) : r); continue;
            }
            if (d[0].Is("INDEX"))
            {
                int p = d.FindIndex(x => x.P("("));
                after.Add(new List<Tok> { W("CREATE"), W("INDEX"), new Tok(T.Id, d[1].S), W("ON"), new Tok(T.Id, name) }.Concat(d.GetRange(p, TSql.Close(d, p) - p + 1)).ToList());
                continue;
            }
            outDefs.Add(ColumnDef(d, ctx, out bool ident));
            if (ident) identityCol = d[0].S;
        }
        if (identityCol != null)
            outDefs.RemoveAll(d =>
            {
                int k = d[0].Is("CONSTRAINT") ? 2 : 0;
                if (!d[k].Is("PRIMARY")) return false;
                var cols = d.Where(x => x.Name && !x.IsAny("PRIMARY", "KEY", "ASC", "DESC", "CONSTRAINT") && !(d[0].Is("CONSTRAINT") && x == d[1])).ToList();
                return cols.Count == 1 && cols[0].S.Equals(identityCol, StringComparison.OrdinalIgnoreCase);
            });
        var q = new List<Tok> { W("CREATE") };
        if (name.StartsWith('#')) q.Add(W("TEMP"));
        q.AddRange(new[] { W("TABLE"), new Tok(T.Id, name), O("(") });
        for (int k = 0; k < outDefs.Count; k++) { if (k > 0) q.Add(O(",")); q.AddRange(outDefs[k]); }
        q.Add(O(")"));
        Exec(q, ctx);
        foreach (var a in after) Exec(a, ctx);
    }

    void Database(string verb, List<Tok> t, int i, Ctx ctx)
    {
        bool ifExists = i + 1 < t.Count && t[i].Is("IF") && t[i + 1].Is("EXISTS"); if (ifExists) i += 2;
        string name = t[i].K == T.Var ? Convert.ToString(VarValue(t[i].S, ctx)) : t[i].S;
        if (name.IndexOfAny(new[] { '/', '\\', '\0' }) >= 0 || name.StartsWith('.')) throw new SqlError(102, $"Incorrect syntax near '{name}'.", 15);
        var found = Catalog.Find(name);
        lock (Catalog.Lock)
            switch (verb)
            {
                case "CREATE":
                    if (found != null) throw new SqlError(1801, $"Database '{name}' already exists. Choose a different database name.");
                    Catalog.Open(name).Dispose(); break;
                case "DROP":
                    if (found == null) { if (ifExists) return; throw new SqlError(3701, $"Cannot drop the database '{name}', because it does not exist or you do not have permission.", 11); }
                    if (found.Equals(Db)) throw new SqlError(3702, $"Cannot drop database \"{found}\" because it is currently in use.");
                    if (found.Equals("master", StringComparison.OrdinalIgnoreCase)) throw new SqlError(3708, "Cannot drop the database 'master' because it is a system database.");
                    SqliteConnection.ClearAllPools();
                    foreach (var ext in new[] { "", "-journal", "-wal", "-shm" }) File.Delete(Catalog.FileOf(found) + ext);
                    break;
                case "ALTER":
                    if (found == null) throw new SqlError(5011, $"User does not have permission to alter database '{name}', the database does not exist, or the database is not in a state that allows access checks.", 14);
                    break; // SET SINGLE_USER / MULTI_USER ...: accepted
            }
    }

    void BackupRestore(List<Tok> t, Ctx ctx)
    {
        bool backup = t[0].Is("BACKUP"); int i = 1;
        if (!t[i].IsAny("DATABASE", "LOG")) throw new SqlError(102, $"Incorrect syntax near '{t[i].S}'.", 15);
        i++;
        string name = t[i].K == T.Var ? Convert.ToString(VarValue(t[i].S, ctx)) : t[i].S;
        int d = t.FindIndex(x => x.Is("DISK"));
        if (d < 0 || d + 2 >= t.Count) throw new SqlError(3206, "Only TO DISK / FROM DISK backups are supported by the stand-in.");
        var pathTok = t[d + 2];
        string path = pathTok.K == T.Var ? Convert.ToString(VarValue(pathTok.S, ctx)) : pathTok.S;
        var found = Catalog.Find(name);
        if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))))
            throw new SqlError(3201, $"Cannot open backup device '{path}'. Operating system error 3(The system cannot find the path specified.).");
        lock (Catalog.Lock)
        {
            if (backup)
            {
                if (found == null) throw new SqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
                File.Delete(path);
                using var src = found.Equals(Db) ? null : Catalog.Open(found);
                using var dst = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
                dst.Open(); (src ?? conn).BackupDatabase(dst);
                ctx.W.Error(3014, $"BACKUP DATABASE successfully processed.", 0, true);
            }
            else
            {
                if (!File.Exists(path)) throw new SqlError(3201, $"Cannot open backup device '{path}'. Operating system error 2(The system cannot find the file specified.).");
                if (found != null && !t.Any(x => x.Is("REPLACE")) && false) throw new SqlError(3159, "The tail of the log for the database has not been backed up.");
                using var src = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false, Mode = SqliteOpenMode.ReadOnly }.ToString());
                src.Open();
                using var dst = (found ?? name).Equals(Db) ? null : new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Catalog.FileOf(found ?? name), Pooling = false }.ToString());
                dst?.Open();
                src.BackupDatabase(dst ?? conn);
                ctx.W.Error(3014, $"RESTORE DATABASE successfully processed.", 0, true);
            }
        }
    }

    // CREATE/ALTER PROCEDURE (kept in __standin_procs) and CREATE VIEW.
    void Definition(Rest r, Ctx ctx)
    {
        var t = r.T; int i = 1; bool alter = t[0].Is("ALTER");
        if (t[i].Is("OR")) { i += 2; alter = true; }
        string what = t[i++].Up;
        string name = NameOf(t, ref i);
        if (what == "VIEW")
        {
            int a = t.FindIndex(i, x => x.Is("AS"));
            if (alter) Catalog.Run(conn, $"DROP VIEW IF EXISTS \"{name}\"");
            var q = new List<Tok> { W("CREATE"), W("VIEW"), new Tok(T.Id, name), W("AS") }; q.AddRange(TSql.Rewrite(t.GetRange(a + 1, t.Count - a - 1), this, null));
            Exec(q, ctx); return;
        }
        if (what is not ("PROC" or "PROCEDURE")) throw new SqlError(50000, $"CREATE {what} is not supported by the stand-in.");
        int asAt = i, dep = 0;
        for (; asAt < t.Count; asAt++) { if (t[asAt].P("(")) dep++; else if (t[asAt].P(")")) dep--; else if (dep == 0 && t[asAt].Is("AS")) break; }
        int ps = r.T[0].Pos, pStart = i < t.Count ? t[i].Pos - ps : 0, bStart = asAt + 1 < t.Count ? t[asAt + 1].Pos - ps : r.Text.Length;
        string parms = r.Text[pStart..(t[asAt].Pos - ps)], body = r.Text[bStart..];
        using var cmd = conn.CreateCommand();
        cmd.CommandText = (alter ? "INSERT OR REPLACE" : "INSERT") + " INTO __standin_procs VALUES ($n, $p, $b)";
        cmd.Parameters.AddWithValue("$n", name); cmd.Parameters.AddWithValue("$p", parms); cmd.Parameters.AddWithValue("$b", body);
        try { cmd.ExecuteNonQuery(); }
        catch (SqliteException) { throw new SqlError(2714, $"There is already an object named '{name}' in the database."); }
    }

    // EXEC statement inside a batch.
    void ExecStmt(List<Tok> t, Ctx ctx)
    {
        int i = 1; string rcVar = null;
        if (t[i].P("("))
        {
            int c = TSql.Close(t, i); string sql = Convert.ToString(Eval(t.GetRange(i + 1, c - i - 1), ctx));
            var sub = new Ctx { W = ctx.W, DoneTok = ctx.DoneTok, TableVars = ctx.TableVars };
            foreach (var n in TSql.Parse(TSql.Lex(sql), sql)) { Exec(n, sub); if (sub.Stop) break; }
            ctx.RowCount = sub.RowCount; return;
        }
        if (t[i].K == T.Var && t[i + 1].P("=")) { rcVar = t[i].S.ToLowerInvariant(); i += 2; }
        string name = NameOf(t, ref i);
        var args = new List<(string, object, string, ColType)>();
        if (i < t.Count)
            foreach (var a in TSql.SplitCommas(t.GetRange(i, t.Count - i)))
            {
                if (a.Count == 0) continue;
                int k = 0; string pn = null;
                if (a.Count > 2 && a[0].K == T.Var && a[1].P("=")) { pn = a[0].S; k = 2; }
                bool isOut = a[^1].IsAny("OUTPUT", "OUT");
                var e = a.GetRange(k, a.Count - k - (isOut ? 1 : 0));
                if (e.Count == 1 && e[0].Is("DEFAULT")) continue;
                object v = e.Count == 1 && e[0].Name && !e[0].Is("NULL") ? e[0].S : Eval(e, ctx);
                args.Add((pn, v, isOut ? e[0].S.ToLowerInvariant() : null, null));
            }
        var sub2 = new Ctx { W = ctx.W, DoneTok = 0xFF };
        var outs = CallProc(name, args, sub2, false);
        foreach (var (_, _, target, _) in args) if (target != null && ctx.Vars.ContainsKey(target)) { }
        for (int k = 0; k < args.Count; k++)
            if (args[k].Item3 != null) { var key = args[k].Item1?.ToLowerInvariant() ?? "#" + k; if (outs.TryGetValue(key, out var ov)) Assign(args[k].Item3, ov, ctx); }
        if (rcVar != null) Assign(rcVar, (long)(sub2.Return ?? 0), ctx);
        ctx.RowCount = sub2.RowCount;
    }

    // Calls sp_executesql or a stored procedure; returns the final values of its parameters (by lower-case name, or "#i" by position).
    Dictionary<string, object> CallProc(string name, List<(string Name, object Value, string Out, ColType Type)> args, Ctx ctx, bool rpc)
    {
        name = name.Trim();
        if (name.Contains('.')) name = name[(name.LastIndexOf('.') + 1)..];
        name = name.Trim('[', ']');
        var result = new Dictionary<string, object>();
        string body, decl; int first;
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            body = Convert.ToString(args.Count > 0 ? args[0].Value : ""); decl = args.Count > 1 ? Convert.ToString(args[1].Value) : ""; first = 2;
        }
        else
        {
            using var cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT params, body FROM __standin_procs WHERE name = $n"; cmd.Parameters.AddWithValue("$n", name);
            using var rd = cmd.ExecuteReader();
            if (!rd.Read()) throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
            decl = rd.GetString(0).Trim(); body = rd.GetString(1); first = 0;
            if (decl.StartsWith('(') && decl.EndsWith(')')) decl = decl[1..^1];
        }
        var order = new List<string>();
        var dt = TSql.Lex(decl ?? "");
        foreach (var d in TSql.SplitCommas(dt))
        {
            if (d.Count < 2) continue;
            string pn = d[0].S.ToLowerInvariant(); int j = 1; if (d[j].Is("AS")) j++;
            var (type, _, e) = TSql.ParseType(d, j);
            ctx.Vars[pn] = new Var { Type = type }; order.Add(pn);
            if (e < d.Count && d[e].P("="))
            {
                int end = d.FindIndex(e, x => x.IsAny("OUTPUT", "OUT", "READONLY")); if (end < 0) end = d.Count;
                var dv = d.GetRange(e + 1, end - e - 1);
                Assign(pn, dv.Count == 1 && dv[0].K == T.Str ? dv[0].S : Eval(dv, ctx), ctx);
            }
        }
        for (int k = first; k < args.Count; k++)
        {
            string pn = args[k].Name?.ToLowerInvariant();
            if (string.IsNullOrEmpty(pn)) { if (k - first >= order.Count) throw new SqlError(8144, $"Procedure or function {name} has too many arguments specified."); pn = order[k - first]; }
            if (!ctx.Vars.ContainsKey(pn))
            {
                if (!rpc || first == 0) throw new SqlError(8145, $"{pn} is not a parameter for procedure {name}.");
                ctx.Vars[pn] = new Var { Type = args[k].Type };
            }
            Assign(pn, args[k].Value, ctx);
        }
        bool nc = nocount; // SET NOCOUNT inside a procedure or sp_executesql ends with it
        try { foreach (var n in TSql.Parse(TSql.Lex(body), body)) { Exec(n, ctx); if (ctx.Stop) break; } }
        finally { nocount = nc; }
        for (int k = first; k < args.Count; k++)
        {
            string pn = args[k].Name?.ToLowerInvariant() ?? (k - first < order.Count ? order[k - first] : null);
            if (pn != null && ctx.Vars.TryGetValue(pn, out var v)) result[args[k].Name?.ToLowerInvariant() ?? "#" + k] = v.Value;
        }
        return result;
    }
}
