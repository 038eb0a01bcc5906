// SqlServerStandIn (test stand-in for SQL Server, not part of the product): T-SQL lexer, statement parser
// and the token rewrites that turn T-SQL into SQLite SQL.
using System.Text;

namespace SqlServerStandIn;

enum T { Word, Id, Str, Num, Var, Op, Raw }

record Tok(T K, string S, int Pos = -1)
{
    public bool Is(string w) => K == T.Word && string.Equals(S, w, StringComparison.OrdinalIgnoreCase);
    public bool IsAny(params string[] ws) => K == T.Word && ws.Any(w => string.Equals(S, w, StringComparison.OrdinalIgnoreCase));
    public bool P(string p) => K == T.Op && S == p;
    public bool Name => K == T.Word || K == T.Id;
    public string Up => S.ToUpperInvariant();
    public override string ToString() => K switch
    {
        T.Id => "\"" + S.Replace("\"", "\"\"") + "\"",
        T.Str => "'" + S.Replace("'", "''") + "'",
        T.Var => S.StartsWith("@@") ? "@__" + S[2..].ToLowerInvariant() : S.ToLowerInvariant(),
        T.Word when S.StartsWith('#') => "\"" + S + "\"",
        _ => S,
    };
}

abstract record Node;
record Simple(List<Tok> T) : Node;
record Block(List<Node> Items) : Node;
record IfNode(List<Tok> Cond, Node Then, Node Else) : Node;
record WhileNode(List<Tok> Cond, Node Body) : Node;
record TryNode(Node Try, Node Catch) : Node;
record Rest(List<Tok> T, string Text) : Node; // CREATE PROCEDURE/VIEW...: the rest of the batch

static class TSql
{
    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>(); int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c) || char.IsControl(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int depth = 0;
                do
                {
                    if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                    else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; }
                    else i++;
                } while (depth > 0 && i < n);
                continue;
            }
            int st = i;
            if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
            if (c == '\'' || c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : c; var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new SqlError(105, $"Unclosed quotation mark after the character string '{sb}'.", 15);
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(c == '\'' ? T.Str : T.Id, sb.ToString(), st)); continue;
            }
            if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
            {
                i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++;
                r.Add(new Tok(T.Num, s[st..i], st)); continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '-' || s[i + 1] == '+') && i + 2 < n && char.IsDigit(s[i + 2]))))
                { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                r.Add(new Tok(T.Num, s[st..i], st)); continue;
            }
            if (char.IsLetter(c) || c == '_' || c == '#' || c == '@' || c == '$')
            {
                i++; while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '@' || s[i] == '$')) i++;
                r.Add(new Tok(c == '@' ? T.Var : T.Word, s[st..i], st)); continue;
            }
            string two = i + 1 < n ? s.Substring(i, 2) : "";
            if (two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "||" or "+=" or "-=" or "*=" or "/=" or "|=" or "&=")
            { r.Add(new Tok(T.Op, two, st)); i += 2; continue; }
            r.Add(new Tok(T.Op, c.ToString(), st)); i++;
        }
        return r;
    }

    public static string Emit(IEnumerable<Tok> t) => string.Join(" ", t);

    public static int Close(List<Tok> t, int open)
    {
        int d = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].P("(")) d++;
            else if (t[i].P(")") && --d == 0) return i;
        }
        throw new SqlError(102, "Incorrect syntax near '('.", 15);
    }

    // Splits a list at commas of depth 0.
    public static List<List<Tok>> SplitCommas(List<Tok> t)
    {
        var r = new List<List<Tok>> { new() }; int d = 0;
        foreach (var x in t)
        {
            if (x.P("(") || x.Is("CASE")) d++; else if (x.P(")") || x.Is("END")) d--;
            if (d == 0 && x.P(",")) r.Add(new()); else r[^1].Add(x);
        }
        return r;
    }

    static readonly HashSet<string> Starts = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "IF", "BEGIN", "END", "CREATE", "DROP", "ALTER", "EXEC",
        "EXECUTE", "WITH", "BACKUP", "RESTORE", "THROW", "PRINT", "RETURN", "USE", "TRUNCATE", "COMMIT", "ROLLBACK", "ELSE",
        "WHILE", "RAISERROR", "MERGE", "BREAK", "CONTINUE", "SAVE", "GO", "GRANT", "DBCC",
    };

    // Statement tree of a batch.
    public static List<Node> Parse(List<Tok> t, string text)
    {
        int i = 0; var r = new List<Node>();
        while (true)
        {
            while (i < t.Count && t[i].P(";")) i++;
            if (i >= t.Count) return r;
            r.Add(Stmt(t, ref i, text));
        }
    }

    static Node Stmt(List<Tok> t, ref int i, string text)
    {
        while (i < t.Count && t[i].P(";")) i++;
        if (i >= t.Count) return new Block(new());
        var f = t[i];
        if (f.Is("IF") || f.Is("WHILE"))
        {
            i++; var cond = Until(t, ref i, "IF");
            var then = Stmt(t, ref i, text); Node els = null;
            int j = i; while (j < t.Count && t[j].P(";")) j++;
            if (f.Is("IF") && j < t.Count && t[j].Is("ELSE")) { i = j + 1; els = Stmt(t, ref i, text); }
            return f.Is("IF") ? new IfNode(cond, then, els) : new WhileNode(cond, then);
        }
        if (f.Is("BEGIN") && !(i + 1 < t.Count && t[i + 1].IsAny("TRAN", "TRANSACTION", "DISTRIBUTED")))
        {
            bool isTry = i + 1 < t.Count && t[i + 1].Is("TRY");
            i += isTry ? 2 : 1;
            var items = new List<Node>();
            while (true)
            {
                while (i < t.Count && t[i].P(";")) i++;
                if (i >= t.Count) throw new SqlError(102, "Incorrect syntax near 'END'. BEGIN without END.", 15);
                if (t[i].Is("END")) { i++; if (isTry || (i < t.Count && t[i].IsAny("TRY", "CATCH"))) i++; break; }
                items.Add(Stmt(t, ref i, text));
            }
            if (!isTry) return new Block(items);
            while (i < t.Count && t[i].P(";")) i++;
            Node c = new Block(new());
            if (i + 1 < t.Count && t[i].Is("BEGIN") && t[i + 1].Is("CATCH")) { c = Stmt(t, ref i, text); }
            return new TryNode(new Block(items), c);
        }
        if ((f.Is("CREATE") || f.Is("ALTER")) && i + 1 < t.Count)
        {
            int k = i + 1; if (t[k].Is("OR") && k + 2 < t.Count) k += 2;
            if (t[k].IsAny("PROC", "PROCEDURE", "FUNCTION", "TRIGGER", "VIEW"))
            {
                var rest = t.GetRange(i, t.Count - i); var node = new Rest(rest, text[f.Pos..]); i = t.Count; return node;
            }
        }
        int s0 = i; i++;
        Until(t, ref i, f.S, s0);
        return new Simple(t.GetRange(s0, i - s0));
    }

    // Advances to the end of a simple statement (or of an IF/WHILE condition) and returns the tokens passed over.
    static List<Tok> Until(List<Tok> t, ref int i, string kind, int start = -1)
    {
        int s0 = i, d = 0; bool valuesSeen = false; string main = null;
        for (; i < t.Count; i++)
        {
            var x = t[i];
            if (x.P("(") || x.Is("CASE")) { d++; continue; }
            if (x.P(")") || (x.Is("END") && d > 0)) { d--; continue; }
            if (d > 0) continue;
            if (x.P(";")) break;
            if (x.Is("VALUES")) valuesSeen = true;
            if (x.K != T.Word || !Starts.Contains(x.S)) continue;
            if (kind.Equals("IF", StringComparison.OrdinalIgnoreCase) && i == s0) continue;
            var prev = i > 0 ? t[i - 1] : null; var next = i + 1 < t.Count ? t[i + 1] : null;
            string k = (main ?? kind).ToUpperInvariant(), w = x.Up;
            if (prev != null && (prev.IsAny("WITH", "ON", "UNION", "ALL", "EXCEPT", "INTERSECT") || prev.P("("))) continue;
            if (w == "SELECT" && ((k == "INSERT" && !valuesSeen) || (kind.Equals("WITH", StringComparison.OrdinalIgnoreCase) && main == null) || k == "CREATE")) { main = "SELECT"; continue; }
            if (w is "INSERT" or "UPDATE" or "DELETE" or "MERGE" && kind.Equals("WITH", StringComparison.OrdinalIgnoreCase) && main == null) { main = w; continue; }
            if (w == "SET" && (k is "UPDATE" or "ALTER" or "MERGE")) continue;
            if (w == "WITH" && (next != null && next.P("(") || k is "BACKUP" or "RESTORE" or "ALTER" or "CREATE" or "DBCC" or "MERGE")) continue;
            if (w is "EXEC" or "EXECUTE" && k == "INSERT") continue;
            if (w is "DROP" or "ALTER" && k == "ALTER") continue;
            if (w == "IF" && next != null && next.IsAny("EXISTS", "NOT") && k is "DROP" or "CREATE") continue;
            if (w is "UPDATE" or "DELETE" or "INSERT" && k == "MERGE") continue;
            break;
        }
        return t.GetRange(s0, i - s0);
    }

    static Tok Raw(string s) => new(T.Raw, s);
    static Tok Word(string s) => new(T.Word, s);

    static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase)
    { "NOLOCK", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "XLOCK", "PAGLOCK", "NOWAIT", "READUNCOMMITTED", "READCOMMITTED", "SERIALIZABLE", "REPEATABLEREAD", "INDEX", "FORCESEEK" };

    public const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')", UtcNow = "strftime('%Y-%m-%d %H:%M:%f','now')";

    // T-SQL -> SQLite rewrite of one statement (or expression).
    public static List<Tok> Rewrite(List<Tok> src, Session s, Ctx ctx)
    {
        var t = new List<Tok>(src);
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i]; var nx = i + 1 < t.Count ? t[i + 1] : null;
            // names: dbo., master.., sys.X, INFORMATION_SCHEMA.X
            if (x.Name && nx != null && nx.P("."))
            {
                if (x.S.Equals("dbo", StringComparison.OrdinalIgnoreCase) && !(i > 0 && t[i - 1].P("."))) { t.RemoveRange(i, 2); i--; continue; }
                if (i + 2 < t.Count && t[i + 2].P(".") && !(i > 0 && t[i - 1].P("."))) { t.RemoveRange(i, 3); i--; continue; } // db..x
                if (i + 2 < t.Count && t[i + 2].Name && (x.S.Equals("sys", StringComparison.OrdinalIgnoreCase) || x.S.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)))
                { t[i] = Word((x.S.Length == 3 ? "sys_" : "information_schema_") + t[i + 2].S.ToLowerInvariant()); t.RemoveRange(i + 1, 2); continue; }
                if (x.Is("master") || x.Is("tempdb")) { t.RemoveRange(i, 2); i--; continue; }
            }
            if (x.Is("sysdatabases")) t[i] = Word("sys_databases");
            // table hints
            if ((x.Is("WITH") && nx != null && nx.P("(") && i + 2 < t.Count && Hints.Contains(t[i + 2].S)) ||
                (x.P("(") && nx != null && Hints.Contains(nx.S) && i > 0 && t[i - 1].Name))
            {
                if (x.P("(") && !(i + 2 < t.Count && (t[i + 2].P(")") || t[i + 2].P(",")))) goto notHint;
                int o = x.P("(") ? i : i + 1, c = Close(t, o); t.RemoveRange(i, c - i + 1); i--; continue;
            }
        notHint:
            if (x.K == T.Var)
            {
                if (ctx != null && ctx.TableVars.TryGetValue(x.S.ToLowerInvariant(), out var tv)) { t[i] = new Tok(T.Id, tv); continue; }
                if (x.S.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)) { t[i] = Raw("last_insert_rowid()"); continue; }
                continue;
            }
            if (x.Is("COLLATE") && nx != null) { t[i + 1] = Word(nx.S.Contains("_CS", StringComparison.OrdinalIgnoreCase) || nx.S.Contains("BIN", StringComparison.OrdinalIgnoreCase) ? "BINARY" : "NOCASE"); i++; continue; }
            if (x.Is("CURRENT_TIMESTAMP")) { t[i] = Raw(Now); continue; }
            if (x.Is("TOP") && nx != null)
            {
                int e = nx.P("(") ? Close(t, i + 1) : i + 1;
                var lim = t.GetRange(i + 1, e - i); int del = e - i + 1;
                if (e + 1 < t.Count && t[e + 1].Is("PERCENT")) del++;
                bool sel = i > 0 && t[i - 1].IsAny("SELECT", "DISTINCT", "ALL");
                t.RemoveRange(i, del);
                if (sel)
                {
                    int d = 0, j = i;
                    for (; j < t.Count; j++)
                    {
                        if (t[j].P("(")) d++;
                        else if (t[j].P(")")) { if (d == 0) break; d--; }
                        else if (d == 0 && (t[j].P(";") || t[j].IsAny("UNION", "EXCEPT", "INTERSECT", "RETURNING"))) break;
                    }
                    t.Insert(j, Word("LIMIT")); t.Insert(j + 1, Raw("(" + Emit(Rewrite(lim, s, ctx)) + ")"));
                }
                i--; continue;
            }
            if (x.Is("DELETE") && nx != null && !nx.IsAny("FROM", "TOP") && !(i > 0 && t[i - 1].Is("ON"))) { t.Insert(i + 1, Word("FROM")); continue; }
            if (x.Is("INSERT") && nx != null && !nx.Is("INTO") && !(i > 0 && t[i - 1].IsAny("ON", "AFTER", "FOR", ","))) { t.Insert(i + 1, Word("INTO")); continue; }
            if (x.Is("OUTPUT") && ctx != null)
            {
                int j = i + 1, d = 0;
                for (; j < t.Count; j++)
                {
                    if (t[j].P("(")) d++; else if (t[j].P(")")) d--;
                    if (d == 0 && t[j].IsAny("VALUES", "SELECT", "FROM", "WHERE", "DEFAULT", "INTO", "EXEC", "EXECUTE")) break;
                }
                if (j < t.Count && t[j].Is("INTO")) throw new SqlError(102, "OUTPUT ... INTO is not supported by the stand-in.");
                var items = t.GetRange(i + 1, j - i - 1); t.RemoveRange(i, j - i);
                for (int k = 0; k + 1 < items.Count; k++)
                    if (items[k].IsAny("INSERTED", "DELETED") && items[k + 1].P(".")) { items.RemoveRange(k, 2); }
                int end = t.Count; while (end > 0 && t[end - 1].P(";")) end--;
                t.Insert(end, Word("RETURNING")); t.InsertRange(end + 1, items);
                i--; continue;
            }
            if (x.K == T.Word && nx != null && nx.P("("))
            {
                int c = Close(t, i + 1);
                switch (x.Up)
                {
                    case "ISNULL": t[i] = Word("ifnull"); break;
                    case "GETDATE": case "SYSDATETIME": case "SYSDATETIMEOFFSET": t[i] = Raw(Now); t.RemoveRange(i + 1, c - i); break;
                    case "GETUTCDATE": case "SYSUTCDATETIME": t[i] = Raw(UtcNow); t.RemoveRange(i + 1, c - i); break;
                    case "LEN": t[i] = Word("tsql_len"); break;
                    case "DATALENGTH": t[i] = Word("tsql_datalength"); break;
                    case "CHARINDEX": t[i] = Word("tsql_charindex"); break;
                    case "SUBSTRING": t[i] = Word("substr"); break;
                    case "NEWID": t[i] = Word("tsql_newid"); break;
                    case "ISNUMERIC": t[i] = Word("tsql_isnumeric"); break;
                    case "SCOPE_IDENTITY": t[i] = Word("last_insert_rowid"); break;
                    case "SPACE": t[i] = Word("tsql_space"); break;
                    case "REPLICATE": t[i] = Word("tsql_replicate"); break;
                    case "CEILING": t[i] = Word("tsql_ceiling"); break;
                    case "FLOOR": t[i] = Word("tsql_floor"); break;
                    case "DB_NAME": if (c == i + 2) { t[i] = new Tok(T.Str, s.Db); t.RemoveRange(i + 1, 2); } break;
                    case "SUSER_SNAME": case "SUSER_NAME": case "USER_NAME": case "ORIGINAL_LOGIN":
                        if (c == i + 2) { t[i] = new Tok(T.Str, s.User); t.RemoveRange(i + 1, 2); }
                        break;
                    case "ERROR_MESSAGE": case "ERROR_NUMBER": case "ERROR_SEVERITY": case "ERROR_STATE": case "ERROR_LINE": case "ERROR_PROCEDURE":
                        t[i] = new Tok(T.Var, "@@" + x.S); t.RemoveRange(i + 1, c - i); break;
                    case "DATEADD": case "DATEDIFF": case "DATEPART": case "DATENAME": case "DATEDIFF_BIG":
                        t[i] = Word("tsql_" + (x.Up == "DATEDIFF_BIG" ? "datediff" : x.S.ToLowerInvariant()));
                        t[i + 2] = new Tok(T.Str, t[i + 2].S.ToLowerInvariant()); break;
                    case "YEAR": case "MONTH": case "DAY":
                        t.Insert(i + 2, new Tok(T.Str, x.S.ToLowerInvariant())); t.Insert(i + 3, new Tok(T.Op, ","));
                        t[i] = Word("tsql_datepart"); break;
                    case "CONVERT": case "TRY_CONVERT":
                        {
                            int j = i + 2; var (_, tn, nj) = ParseType(t, j);
                            t.RemoveRange(j, nj - j); t.Insert(j, new Tok(T.Str, tn));
                            t[i] = Word(x.Up == "CONVERT" ? "tsql_convert" : "tsql_tryconvert"); break;
                        }
                    case "CAST": case "TRY_CAST":
                        {
                            int d = 0, asAt = -1;
                            for (int j = i + 2; j < c; j++) { if (t[j].P("(")) d++; else if (t[j].P(")")) d--; else if (d == 0 && t[j].Is("AS")) asAt = j; }
                            if (asAt < 0) break;
                            var (_, tn, _) = ParseType(t, asAt + 1);
                            var expr = t.GetRange(i + 2, asAt - i - 2);
                            t.RemoveRange(i + 1, c - i);
                            var repl = new List<Tok> { new(T.Op, "("), new(T.Str, tn), new(T.Op, ",") }; repl.AddRange(expr); repl.Add(new(T.Op, ")"));
                            t.InsertRange(i + 1, repl);
                            t[i] = Word(x.Up == "CAST" ? "tsql_convert" : "tsql_tryconvert"); break;
                        }
                    case "OBJECT_ID":
                        if (t[i + 2].K == T.Str)
                        {
                            var on = t[i + 2].S.Replace("[", "").Replace("]", "");
                            on = on.Split('.')[^1];
                            t[i] = Raw($"(SELECT id FROM sysobjects WHERE name = '{on.Replace("'", "''")}' LIMIT 1)");
                            t.RemoveRange(i + 1, c - i);
                        }
                        break;
                    case "DB_ID":
                        t[i] = Raw(c == i + 2 ? "(SELECT database_id FROM sys_databases WHERE name = '" + s.Db.Replace("'", "''") + "')"
                            : "(SELECT database_id FROM sys_databases WHERE name = " + Emit(t.GetRange(i + 2, c - i - 2)) + ")");
                        t.RemoveRange(i + 1, c - i); break;
                }
            }
        }
        // '+' between strings: SQLite's string concatenation is ||
        for (int i = 0; i < t.Count; i++)
            if (t[i].P("+") && (Stringy(t, i - 1, false, ctx) || Stringy(t, i + 1, true, ctx)))
                t[i] = new Tok(T.Op, "||");
        // chains: a + ' ' + b where only one side is a literal
        for (int pass = 0; pass < 2; pass++)
            for (int i = 0; i < t.Count; i++)
                if (t[i].P("+"))
                {
                    int l = OperandStart(t, i - 1), r = OperandEnd(t, i + 1);
                    if ((l > 0 && t[l - 1].P("||")) || (r + 1 < t.Count && t[r + 1].P("||"))) t[i] = new Tok(T.Op, "||");
                }
        return t;
    }

    static int OperandStart(List<Tok> t, int i)
    {
        if (i < 0) return 0;
        if (t[i].P(")")) { int d = 0; for (; i >= 0; i--) { if (t[i].P(")")) d++; else if (t[i].P("(") && --d == 0) break; } if (i > 0 && t[i - 1].K == T.Word) i--; }
        return Math.Max(i, 0);
    }
    static int OperandEnd(List<Tok> t, int i)
    {
        if (i >= t.Count) return t.Count - 1;
        if (t[i].K == T.Word && i + 1 < t.Count && t[i + 1].P("(")) return Close(t, i + 1);
        if (t[i].P("(")) return Close(t, i);
        return i;
    }

    // Whether the operand next to a '+' is a string: a literal, a string variable, or a call with a string literal argument.
    static bool Stringy(List<Tok> t, int i, bool right, Ctx ctx)
    {
        if (i < 0 || i >= t.Count) return false;
        var x = t[i];
        if (x.K == T.Str) return true;
        if (x.K == T.Var) return ctx != null && ctx.Vars.TryGetValue(x.S.ToLowerInvariant(), out var v) && (v.Value is string || v.Type?.Kind == K.NVarChar);
        if (x.K == T.Raw) return false;
        int a, b;
        if (right) { if (!(x.K == T.Word && i + 1 < t.Count && t[i + 1].P("(")) && !x.P("(")) return false; a = i; b = OperandEnd(t, i); }
        else { if (!x.P(")")) return false; a = OperandStart(t, i); b = i; }
        if (t[a].IsAny("tsql_convert", "tsql_tryconvert") && a + 2 < t.Count && t[a + 2].K == T.Str)
            return t[a + 2].S.Contains("char") || t[a + 2].S.Contains("text");
        int d = 0;
        for (int j = a; j <= b; j++)
        {
            if (t[j].P("(")) d++; else if (t[j].P(")")) d--;
            else if (d == 1 && t[j].K == T.Str && !(t[a].IsAny("tsql_datepart", "tsql_dateadd", "tsql_datediff"))) return true;
        }
        return false;
    }

    // Type name at t[i] with its optional (n[,m]) / (max): returns the type, its text and the index after it.
    public static (ColType, string, int) ParseType(List<Tok> t, int i)
    {
        string name = t[i].S.ToLowerInvariant(); int j = i + 1; string args = null;
        if (j < t.Count && t[j].Is("VARYING")) j++;
        if (j < t.Count && t[j].P("("))
        {
            int c = Close(t, j); args = string.Join(",", t.GetRange(j + 1, c - j - 1).Where(x => !x.P(",")).Select(x => x.S.ToLowerInvariant())); j = c + 1;
        }
        var text = args == null ? name : $"{name}({args})";
        return (Values.TypeOf(text), text, j);
    }
}
