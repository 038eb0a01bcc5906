// SqlServerStandIn (test stand-in for SQL Server, not part of the product): runs batches, RPC calls and
// transaction requests of one connection on its SQLite database.
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

class Var { public object Value; public ColType Type; }

class Ctx
{
    public Dictionary<string, Var> Vars = new();
    public Dictionary<string, string> TableVars = new();
    public TokenWriter W; public byte DoneTok = 0xFD;
    public int? Return; public bool Stop, Break, Continue;
    public long RowCount; public SqlError LastError;
}

partial class Session
{
    public string Db, User; readonly string loginDb; readonly int spid;
    SqliteConnection conn; int tranCount; long tranId; static long tranSeq; bool nocount; static int tvSeq;

    public Session(string db, string user, int spid) { Db = loginDb = db; User = user; this.spid = spid; conn = Catalog.Open(db); }

    public void Close() { try { if (tranCount > 0) Catalog.Run(conn, "ROLLBACK"); } catch { } conn?.Dispose(); }

    public void Reset()
    {
        if (tranCount > 0) { Catalog.Run(conn, "ROLLBACK"); tranCount = 0; }
        nocount = false;
        if (!Db.Equals(loginDb)) { conn.Dispose(); Db = loginDb; conn = Catalog.Open(Db); }
    }

    static void SkipHeaders(Reader r) { if (r.D.Length >= 4) { int n = r.I32(); r.P = n; } }

    public void SqlBatch(byte[] msg, TokenWriter w)
    {
        var r = new Reader(msg); SkipHeaders(r);
        var sql = r.Ucs((msg.Length - r.P) / 2);
        if (Environment.GetEnvironmentVariable("STANDIN_SQL_TRACE") != null) Console.Error.WriteLine("batch: " + sql);
        var ctx = new Ctx { W = w };
        try
        {
            foreach (var part in System.Text.RegularExpressions.Regex.Split(sql, @"^\s*GO\s*;?\s*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                foreach (var n in TSql.Parse(TSql.Lex(part), part)) { Exec(n, ctx); if (ctx.Stop) break; }
                ctx.Stop = false;
            }
            w.Done(0xFD, 0, 0, 0);
        }
        catch (SqlError e) { w.Error(e.Number, e.Message, e.Class); w.Done(0xFD, 2, 0, 0); }
        finally { DropTableVars(ctx); }
    }

    void DropTableVars(Ctx ctx)
    {
        foreach (var tv in ctx.TableVars.Values) try { Catalog.Run(conn, $"DROP TABLE IF EXISTS temp.\"{tv}\""); } catch { }
    }

    public void Rpc(byte[] msg, TokenWriter w)
    {
        var r = new Reader(msg); SkipHeaders(r);
        while (!r.End)
        {
            int nl = r.U16(); string proc = nl == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "sp_unknown") : r.Ucs(nl);
            r.U16();
            var ps = new List<(string Name, bool Out, ColType Type, object Value)>();
            while (!r.End && r.D[r.P] != 0xFF && r.D[r.P] != 0x80 && r.D[r.P] != 0xFE)
            {
                string name = r.BVar(); byte status = r.B(); var ti = r.TypeInfo();
                ps.Add((name, (status & 1) != 0, ti.Type, r.Value(ti)));
            }
            if (!r.End) r.P++;
            var ctx = new Ctx { W = w, DoneTok = 0xFF };
            try
            {
                var outs = CallProc(proc, ps.Select(p => (p.Name, p.Value, p.Out ? p.Name : null, p.Type)).ToList(), ctx, true);
                w.B(0x79); w.I32(ctx.Return ?? 0);
                for (int i = 0; i < ps.Count; i++)
                {
                    if (!ps[i].Out) continue;
                    outs.TryGetValue(ps[i].Name.ToLowerInvariant(), out var v);
                    object val; try { val = Values.To(ps[i].Type, v); } catch { val = null; }
                    var pt = ps[i].Type;
                    w.B(0xAC); w.U16(i); w.BVar(ps[i].Name); w.B(1); w.I32(0); w.U16(0); w.TypeInfo(pt); w.Value(pt, val);
                }
                w.Done(0xFE, r.End ? 0 : 1, 0xE0, 0);
            }
            catch (SqlError e) { w.Error(e.Number, e.Message, e.Class); w.Done(0xFE, 2 | (r.End ? 0 : 1), 0xE0, 0); }
            finally { DropTableVars(ctx); }
        }
    }

    public void TransMgr(byte[] msg, TokenWriter w)
    {
        var r = new Reader(msg); SkipHeaders(r);
        int type = r.U16();
        switch (type)
        {
            case 5: BeginTran(w); break;
            case 7: { r.B(); string nm = r.BVar(); byte f = r.End ? (byte)0 : r.B(); tranCount = 1; CommitTran(w); if ((f & 1) != 0) BeginTran(w); break; }
            case 8:
                {
                    string nm = r.BVar(); byte f = r.End ? (byte)0 : r.B();
                    if (nm.Length > 0 && tranCount > 0) Catalog.Run(conn, $"ROLLBACK TO \"{nm}\"");
                    else { RollbackTran(w); if ((f & 1) != 0) BeginTran(w); }
                    break;
                }
            case 9: { string nm = r.BVar(); Catalog.Run(conn, $"SAVEPOINT \"{nm}\""); break; }
            default: throw new SqlError(8504, "Distributed transactions are not supported by the stand-in.");
        }
        w.Done(0xFD, 0, 0, 0);
    }

    void BeginTran(TokenWriter w)
    {
        if (tranCount++ > 0) return;
        // Deferred, as SQL Server's BEGIN TRAN takes no lock until a statement does: another connection may still write meanwhile.
        Catalog.Run(conn, "BEGIN");
        tranId = Interlocked.Increment(ref tranSeq);
        w.EnvChangeBin(8, BitConverter.GetBytes(tranId), Array.Empty<byte>());
    }
    void CommitTran(TokenWriter w)
    {
        if (tranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (--tranCount > 0) return;
        Catalog.Run(conn, "COMMIT");
        w.EnvChangeBin(9, Array.Empty<byte>(), BitConverter.GetBytes(tranId));
    }
    void RollbackTran(TokenWriter w)
    {
        if (tranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        tranCount = 0;
        Catalog.Run(conn, "ROLLBACK");
        w.EnvChangeBin(10, Array.Empty<byte>(), BitConverter.GetBytes(tranId));
    }

    // ---- statements ----

    void Exec(Node n, Ctx ctx)
    {
        if (ctx.Stop || ctx.Break || ctx.Continue) return;
        switch (n)
        {
            case Block b: foreach (var x in b.Items) { Exec(x, ctx); if (ctx.Stop || ctx.Break || ctx.Continue) break; } break;
            case IfNode i: if (Truth(i.Cond, ctx)) Exec(i.Then, ctx); else if (i.Else != null) Exec(i.Else, ctx); break;
            case WhileNode wn:
                for (int guard = 0; Truth(wn.Cond, ctx) && !ctx.Stop; guard++)
                {
                    if (guard > 1000000) throw new SqlError(50000, "WHILE loop runs too long.");
                    Exec(wn.Body, ctx); ctx.Continue = false;
                    if (ctx.Break) { ctx.Break = false; break; }
                }
                break;
            case TryNode tn:
                try { Exec(tn.Try, ctx); }
                catch (SqlError e)
                {
                    ctx.LastError = e;
                    if (tranCount > 0 && conn != null) { /* transaction stays open, as in SQL Server without XACT_ABORT */ }
                    Exec(tn.Catch, ctx);
                }
                break;
            case Rest rs: Definition(rs, ctx); break;
            case Simple s: Statement(s.T, ctx); break;
        }
    }

    bool Truth(List<Tok> cond, Ctx ctx)
    {
        var t = new List<Tok> { new(T.Word, "SELECT"), new(T.Word, "CASE"), new(T.Word, "WHEN") };
        t.AddRange(cond); t.AddRange(new Tok[] { new(T.Word, "THEN"), new(T.Num, "1"), new(T.Word, "ELSE"), new(T.Num, "0"), new(T.Word, "END") });
        return Scalar(t, ctx) is long l && l != 0;
    }

    object Eval(List<Tok> expr, Ctx ctx)
    {
        var t = new List<Tok> { new(T.Word, "SELECT") }; t.AddRange(expr);
        return Scalar(t, ctx);
    }

    object Scalar(List<Tok> t, Ctx ctx)
    {
        var (_, rows) = Run(t, ctx);
        return rows.Count > 0 && rows[0].Length > 0 ? rows[0][0] : null;
    }

    void Statement(List<Tok> t, Ctx ctx)
    {
        var f = t[0]; string w = f.K == T.Word ? f.Up : "";
        switch (w)
        {
            case "SELECT": Select(t, ctx); return;
            case "WITH": case "INSERT": case "UPDATE": case "DELETE": case "MERGE": Query(t, ctx); return;
            case "DECLARE": Declare(t, ctx); return;
            case "SET": Set(t, ctx); return;
            case "PRINT": ctx.W.Error(0, Convert.ToString(Eval(t.GetRange(1, t.Count - 1), ctx)), 0, true); return;
            case "RETURN":
                if (t.Count > 1) ctx.Return = Convert.ToInt32(Eval(t.GetRange(1, t.Count - 1), ctx));
                ctx.Stop = true; return;
            case "BREAK": ctx.Break = true; return;
            case "CONTINUE": ctx.Continue = true; return;
            case "THROW":
                {
                    if (t.Count == 1) throw ctx.LastError ?? new SqlError(10704, "THROW without parameters must be inside a CATCH block.");
                    var a = TSql.SplitCommas(t.GetRange(1, t.Count - 1));
                    throw new SqlError(Convert.ToInt32(Eval(a[0], ctx)), Convert.ToString(Eval(a[1], ctx)));
                }
            case "RAISERROR":
                {
                    int c = TSql.Close(t, 1); var a = TSql.SplitCommas(t.GetRange(2, c - 2));
                    string m = Convert.ToString(Eval(a[0], ctx)); int sev = a.Count > 1 ? Convert.ToInt32(Eval(a[1], ctx)) : 16;
                    for (int i = 3; i < a.Count; i++) { var v = Convert.ToString(Eval(a[i], ctx)); int p = m.IndexOf('%'); if (p >= 0) { int e = p + 1; while (e < m.Length && !char.IsLetter(m[e])) e++; m = m[..p] + v + m[Math.Min(e + 1, m.Length)..]; } }
                    if (sev > 10) throw new SqlError(50000, m, (byte)sev);
                    ctx.W.Error(50000, m, 0, true); return;
                }
            case "EXEC": case "EXECUTE": ExecStmt(t, ctx); return;
            case "BEGIN":
                BeginTran(ctx.W); return;
            case "COMMIT": CommitTran(ctx.W); return;
            case "ROLLBACK":
                if (t.Count > 2 && t[1].IsAny("TRAN", "TRANSACTION") && t[2].Name && tranCount > 0 && t[2].S != "") { try { Catalog.Run(conn, $"ROLLBACK TO \"{t[2].S}\""); return; } catch { } }
                RollbackTran(ctx.W); return;
            case "SAVE": Catalog.Run(conn, $"SAVEPOINT \"{t[^1].S}\""); return;
            case "USE": Use(t[1].S, ctx.W); return;
            case "GO": case "GRANT": case "DBCC": return;
            case "TRUNCATE": Query(new List<Tok> { new(T.Word, "DELETE"), new(T.Word, "FROM") }.Concat(t.Skip(2)).ToList(), ctx); return;
            case "CREATE": case "ALTER": case "DROP": Ddl(t, ctx); return;
            case "BACKUP": case "RESTORE": BackupRestore(t, ctx); return;
        }
        Query(t, ctx);
    }

    void Use(string db, TokenWriter w)
    {
        var name = Catalog.Find(db) ?? throw new SqlError(911, $"Database '{db}' does not exist. Make sure that the name is entered correctly.");
        if (tranCount > 0) throw new SqlError(226, "USE statement not allowed within multi-statement transaction.");
        conn.Dispose(); string old = Db; Db = name; conn = Catalog.Open(name);
        w.EnvChange(1, name, old);
    }

    // SELECT, with SELECT @v = ... assignments.
    void Select(List<Tok> t, Ctx ctx)
    {
        int i = 1;
        while (i < t.Count && t[i].IsAny("DISTINCT", "ALL")) i++;
        if (i + 1 < t.Count && t[i].K == T.Var && t[i + 1].P("=") && !ctx.TableVars.ContainsKey(t[i].S.ToLowerInvariant()))
        {
            int d = 0, end = i;
            for (; end < t.Count; end++)
            {
                if (t[end].P("(") || t[end].Is("CASE")) d++; else if (t[end].P(")") || t[end].Is("END")) d--;
                else if (d == 0 && t[end].IsAny("FROM", "WHERE", "ORDER", "GROUP", "HAVING", "UNION", "INTO")) break;
            }
            var items = TSql.SplitCommas(t.GetRange(i, end - i));
            var q = t.GetRange(0, i);
            var names = new List<string>();
            for (int k = 0; k < items.Count; k++)
            {
                if (k > 0) q.Add(new Tok(T.Op, ","));
                names.Add(items[k][0].S.ToLowerInvariant());
                var op = items[k][1].S; var expr = items[k].GetRange(2, items[k].Count - 2);
                if (op.Length == 2) { expr.Insert(0, new Tok(T.Op, "(")); expr.Add(new Tok(T.Op, ")")); expr.InsertRange(0, new[] { items[k][0], new Tok(T.Op, op[..1]) }); }
                q.AddRange(expr);
            }
            q.AddRange(t.GetRange(end, t.Count - end));
            var (_, rows) = Run(q, ctx);
            if (rows.Count > 0) for (int k = 0; k < names.Count; k++) Assign(names[k], rows[^1][k], ctx);
            ctx.RowCount = rows.Count;
            return;
        }
        Query(t, ctx);
    }

    void Assign(string name, object v, Ctx ctx)
    {
        if (!ctx.Vars.TryGetValue(name, out var var)) throw new SqlError(137, $"Must declare the scalar variable \"{name}\".", 15);
        if (v is DBNull) v = null;
        if (var.Type != null && v != null)
            try { v = Values.To(var.Type, v); } catch { throw new SqlError(245, $"Conversion failed when converting the value '{v}' to the type of {name}."); }
        var.Value = v;
    }

    void Declare(List<Tok> t, Ctx ctx)
    {
        foreach (var d in TSql.SplitCommas(t.GetRange(1, t.Count - 1)))
        {
            if (d.Count == 0) continue;
            string name = d[0].S.ToLowerInvariant(); int i = 1;
            if (i < d.Count && d[i].Is("AS")) i++;
            if (i < d.Count && d[i].Is("TABLE"))
            {
                string tmp = $"_tv{Interlocked.Increment(ref tvSeq)}_{name.TrimStart('@')}";
                var ct = new List<Tok> { new(T.Word, "CREATE"), new(T.Word, "TABLE"), new(T.Id, "#" + tmp) };
                ct.AddRange(d.GetRange(i + 1, d.Count - i - 1));
                ctx.TableVars[name] = "#" + tmp;
                Ddl(ct, ctx); continue;
            }
            if (i < d.Count && d[i].Is("CURSOR")) throw new SqlError(50000, "Cursors are not supported by the stand-in.");
            var (type, _, j) = TSql.ParseType(d, i);
            ctx.Vars[name] = new Var { Type = type };
            if (j < d.Count && d[j].P("=")) Assign(name, Eval(d.GetRange(j + 1, d.Count - j - 1), ctx), ctx);
        }
    }

    void Set(List<Tok> t, Ctx ctx)
    {
        if (t.Count > 2 && t[1].K == T.Var && t[2].S is "=" or "+=" or "-=" or "*=" or "/=" or "|=" or "&=")
        {
            var expr = t.GetRange(3, t.Count - 3);
            if (t[2].S != "=") { expr.Insert(0, new Tok(T.Op, "(")); expr.Add(new Tok(T.Op, ")")); expr.InsertRange(0, new[] { t[1], new Tok(T.Op, t[2].S[..1]) }); }
            Assign(t[1].S.ToLowerInvariant(), Eval(expr, ctx), ctx);
            return;
        }
        if (t.Count > 2 && t[1].Is("NOCOUNT")) nocount = t[2].Is("ON");
        // other SET options (TRANSACTION ISOLATION LEVEL, XACT_ABORT, ANSI_NULLS, IDENTITY_INSERT...) are accepted
    }

    // Runs one statement on SQLite and returns its columns and rows.
    (List<(string, ColType)> Cols, List<object[]> Rows) Run(List<Tok> t, Ctx ctx, Action<SqliteDataReader> onDone = null)
    {
        var rw = TSql.Rewrite(t, this, ctx);
        string sql = TSql.Emit(rw);
        if (Environment.GetEnvironmentVariable("STANDIN_SQL_TRACE") != null) Console.Error.WriteLine("  sqlite: " + sql);
        if (sql.Contains("sys_databases", StringComparison.OrdinalIgnoreCase)) Catalog.RefreshDatabases(conn);
        using var cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        foreach (var x in rw.Where(x => x.K == T.Var))
        {
            string pn = x.ToString();
            if (cmd.Parameters.Contains(pn)) continue;
            cmd.Parameters.AddWithValue(pn, Values.ToSqlite(VarValue(x.S, ctx)));
        }
        try
        {
            using var rd = cmd.ExecuteReader();
            var rows = new List<object[]>();
            var decl = new string[rd.FieldCount];
            for (int i = 0; i < rd.FieldCount; i++) try { decl[i] = rd.GetDataTypeName(i); } catch { decl[i] = null; }
            while (rd.Read())
            {
                var row = new object[rd.FieldCount]; rd.GetValues(row);
                for (int i = 0; i < row.Length; i++) if (row[i] is DBNull) row[i] = null;
                rows.Add(row);
            }
            var cols = new List<(string, ColType)>();
            if (rd.FieldCount > 0)
            {
                var table = sql.Contains(" RETURNING ") ? DmlTable(rw) : null;
                var items = SelectItems(rw);
                if (items != null && items.Count != rd.FieldCount) items = null;
                for (int i = 0; i < rd.FieldCount; i++)
                {
                    string dt = decl[i], name = rd.GetName(i);
                    if (table != null) dt = DeclOf(table, name) ?? dt;
                    if (items != null) { dt = items[i].Decl ?? dt; if (items[i].Anon) name = ""; }
                    cols.Add((name, Values.ColumnType(dt, rows, i)));
                }
            }
            int fc = rd.FieldCount;
            rd.Close();
            ctx.RowCount = fc > 0 ? rows.Count : Math.Max(rd.RecordsAffected, 0);
            onDone?.Invoke(rd);
            return (cols, rows);
        }
        catch (SqliteException e) { throw Map(e, rw); }
    }

    object VarValue(string name, Ctx ctx)
    {
        string n = name.ToLowerInvariant();
        if (n.StartsWith("@@"))
            return n switch
            {
                "@@rowcount" => ctx.RowCount, "@@trancount" => (long)tranCount, "@@spid" => (long)spid, "@@error" => (long)(ctx.LastError?.Number ?? 0),
                "@@version" => "Microsoft SQL Server 2019 (stand-in on SQLite " + conn.ServerVersion + ")", "@@servername" => "STANDIN",
                "@@error_message" => ctx.LastError?.Message, "@@error_number" => (long?)ctx.LastError?.Number, "@@error_severity" => (long?)ctx.LastError?.Class,
                "@@error_state" => 1L, "@@error_line" => 1L, "@@language" => "us_english",
                _ => null,
            };
        if (!ctx.Vars.TryGetValue(n, out var v)) throw new SqlError(137, $"Must declare the scalar variable \"{name}\".", 15);
        return v.Value;
    }

    // The items of a SELECT list: the SQL Server type of CONVERT/CAST/GETDATE()/SCOPE_IDENTITY() items, and whether the item has no name.
    static List<(string Decl, bool Anon)> SelectItems(List<Tok> t)
    {
        if (t.Count == 0 || !t[0].Is("SELECT")) return null;
        int i = 1; while (i < t.Count && t[i].IsAny("DISTINCT", "ALL")) i++;
        int d = 0, end = i;
        for (; end < t.Count; end++)
        {
            if (t[end].P("(") || t[end].Is("CASE")) d++; else if (t[end].P(")") || t[end].Is("END")) d--;
            else if (d == 0 && t[end].IsAny("FROM", "WHERE", "UNION", "ORDER", "GROUP", "LIMIT", "INTO", "HAVING")) break;
        }
        var r = new List<(string, bool)>();
        foreach (var it in TSql.SplitCommas(t.GetRange(i, end - i)))
        {
            if (it.Count == 0) return null;
            if (it.Any(x => x.P("*"))  && (it.Count == 1 || it[^1].P("*"))) return null;
            var e = it; bool alias = false;
            if (e.Count >= 3 && e[^2].Is("AS")) { alias = true; e = e.GetRange(0, e.Count - 2); }
            else if (e.Count >= 2 && (e[^1].Name || e[^1].K == T.Str) && !e[^1].Is("END") && e[^2].K != T.Op && e[^2].K != T.Raw && !e[^2].Is("COLLATE"))
            { alias = true; e = e.GetRange(0, e.Count - 1); }
            string decl = null;
            if (e.Count > 3 && e[0].IsAny("tsql_convert", "tsql_tryconvert") && e[2].K == T.Str) decl = e[2].S;
            else if (e[0].K == T.Raw && e[0].S.StartsWith("strftime('%Y-%m-%d %H:%M:%f'")) decl = "datetime";
            else if (e[0].Is("tsql_dateadd")) decl = "datetime";
            else if (e[0].Is("last_insert_rowid")) decl = "numeric(38,0)";
            else if (e[0].IsAny("COUNT", "tsql_len", "tsql_charindex", "tsql_datediff", "tsql_datepart")) decl = "int";
            bool simple = e.Count == 1 && e[0].Name || e.Count == 3 && e[1].P(".") && e[2].Name;
            r.Add((decl, !alias && !simple));
        }
        return r;
    }

    static string DmlTable(List<Tok> t)
    {
        for (int i = 0; i + 1 < t.Count; i++)
            if (t[i].IsAny("INTO", "UPDATE", "FROM") && t[i + 1].Name) return t[i + 1].S;
        return null;
    }
    string DeclOf(string table, string col)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = "SELECT type FROM pragma_table_info($t) WHERE name = $c COLLATE NOCASE";
        cmd.Parameters.AddWithValue("$t", table); cmd.Parameters.AddWithValue("$c", col);
        var r = cmd.ExecuteScalar() as string;
        return r == null ? null : System.Text.RegularExpressions.Regex.Replace(r, @"\(.*", "");
    }

    // A statement whose rows (if any) go to the client.
    void Query(List<Tok> t, Ctx ctx)
    {
        var (cols, rows) = Run(t, ctx);
        var w = ctx.W;
        int cur = t[0].Up switch { "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0xC1 };
        if (t[0].Is("WITH"))
            foreach (var x in t) if (x.IsAny("INSERT", "UPDATE", "DELETE")) { cur = x.Up == "INSERT" ? 0xC3 : x.Up == "DELETE" ? 0xC4 : 0xC5; break; }
        if (cols.Count > 0)
        {
            w.ColMetadata(cols);
            foreach (var r in rows)
            {
                for (int i = 0; i < r.Length; i++) r[i] = Values.To(cols[i].Item2, r[i]);
                w.Row(cols, r);
            }
        }
        w.Done(ctx.DoneTok, 1 | (nocount ? 0 : 0x10), cur, ctx.RowCount);
    }

    SqlError Map(SqliteException e, List<Tok> t)
    {
        string m = e.Message; int i = m.IndexOf("'"); m = i >= 0 && m.StartsWith("SQLite Error") ? m[(i + 1)..].TrimEnd('.', '\'') : m;
        var g = System.Text.RegularExpressions.Regex.Match(m, @"(no such table|no such column|already exists|UNIQUE constraint failed|NOT NULL constraint failed|near ""([^""]*)""|no such function):? ?(\S*)");
        if (e.SqliteExtendedErrorCode is 2067 or 1555)
        {
            var cols = m[(m.IndexOf("failed:") + 7)..].Trim();
            string table = cols.Split(',')[0].Trim().Split('.')[0];
            var colNames = cols.Split(',').Select(c => c.Trim().Split('.').Last()).ToList();
            string idx = UniqueIndexOf(table, colNames);
            if (idx != null) return new SqlError(2601, $"Cannot insert duplicate key row in object 'dbo.{table}' with unique index '{idx}'.", 14);
            string kind = e.SqliteExtendedErrorCode == 1555 ? "PRIMARY KEY" : "UNIQUE KEY";
            return new SqlError(2627, $"Violation of {kind} constraint '{(kind == "PRIMARY KEY" ? "PK" : "UQ")}_{table}'. Cannot insert duplicate key in object 'dbo.{table}'.", 14);
        }
        if (e.SqliteExtendedErrorCode == 1299)
        {
            var c = m[(m.IndexOf("failed:") + 7)..].Trim().Split('.');
            return new SqlError(515, $"Cannot insert the value NULL into column '{c.Last()}', table '{Db}.dbo.{c[0]}'; column does not allow nulls. INSERT fails.");
        }
        if (e.SqliteErrorCode == 19) return new SqlError(547, "The statement conflicted with a constraint: " + m);
        if (e.SqliteErrorCode is 5 or 6) return new SqlError(1222, "Lock request time out period exceeded.");
        if (m.StartsWith("no such table:")) return new SqlError(208, $"Invalid object name '{m[14..].Trim().Replace("main.", "")}'.");
        if (m.StartsWith("no such column:")) return new SqlError(207, $"Invalid column name '{m[15..].Trim()}'.");
        if (m.Contains("already exists")) return new SqlError(2714, $"There is already an object named '{System.Text.RegularExpressions.Regex.Match(m, @"(\w+) already exists").Groups[1].Value}' in the database.");
        if (m.StartsWith("no such function:")) return new SqlError(195, $"'{m[17..].Trim()}' is not a recognized built-in function name.", 15);
        if (m.Contains("syntax error") || m.Contains("incomplete input")) return new SqlError(102, $"Incorrect syntax ({m}) in: {TSql.Emit(t)}", 15);
        var fe = System.Text.RegularExpressions.Regex.Match(m, @"#(\d+)#(.*)"); // errors thrown by the T-SQL functions (CONVERT)
        if (fe.Success) return new SqlError(int.Parse(fe.Groups[1].Value), fe.Groups[2].Value);
        return new SqlError(50000, "SQLite: " + m);
    }

    string UniqueIndexOf(string table, List<string> cols)
    {
        try
        {
            using var cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT l.name FROM pragma_index_list($t) l WHERE l.\"unique\" = 1 AND l.origin = 'c' AND " +
                "(SELECT group_concat(name, ',') FROM (SELECT name FROM pragma_index_info(l.name) ORDER BY seqno)) = $c COLLATE NOCASE";
            cmd.Parameters.AddWithValue("$t", table); cmd.Parameters.AddWithValue("$c", string.Join(",", cols));
            return cmd.ExecuteScalar() as string;
        }
        catch { return null; }
    }
}
