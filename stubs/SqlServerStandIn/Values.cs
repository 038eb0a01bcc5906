// SqlServerStandIn (test stand-in for SQL Server, not part of the product): types, value conversions,
// the database files and the SQLite functions that stand for T-SQL built-ins.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

static class Values
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public const string DateFmt = "yyyy-MM-dd HH:mm:ss.fff";

    // T-SQL type name (e.g. "nvarchar(50)", "decimal(18,2)", "int") -> wire type.
    public static ColType TypeOf(string name)
    {
        var m = Regex.Match(name.ToLowerInvariant().Trim(), @"^([a-z_0-9 ]+?)\s*(?:\(\s*([^,)]+)\s*(?:,\s*([^)]+))?\))?$");
        string n = m.Success ? m.Groups[1].Value.Trim() : name.ToLowerInvariant();
        string a1 = m.Groups[2].Value, a2 = m.Groups[3].Value;
        int len = a1 == "max" || a1 == "-1" ? -1 : int.TryParse(a1, out var l) ? l : 0;
        switch (n)
        {
            case "int": case "integer": return ColType.Int4;
            case "bigint": return ColType.Int8;
            case "smallint": return new(K.Int, 2);
            case "tinyint": return new(K.Int, 1);
            case "bit": case "boolean": return ColType.BitT;
            case "float": case "real": case "double": case "double precision": return ColType.F8;
            case "decimal": case "numeric": case "dec":
                return new(K.Decimal, 17, (byte)(len > 0 ? len : 18), (byte)(int.TryParse(a2, out var sc) ? sc : 0));
            case "money": return new(K.Decimal, 17, 19, 4);
            case "smallmoney": return new(K.Decimal, 17, 10, 4);
            case "datetime": case "smalldatetime": return ColType.Dt;
            case "datetime2": case "datetimeoffset": return new(K.DateTime2, 8);
            case "date": return new(K.Date, 3);
            case "uniqueidentifier": return new(K.Guid, 16);
            case "char": case "varchar": case "nchar": case "nvarchar": case "character": case "national char": case "national varchar":
                return new(K.NVarChar, len == 0 ? 4000 : len > 4000 ? -1 : len);
            case "binary": case "varbinary": return new(K.VarBinary, len == 0 ? 8000 : len > 8000 ? -1 : len);
            case "text": case "ntext": case "xml": return ColType.TextMax;
            case "image": case "blob": return ColType.BinMax;
            case "sysname": return new(K.NVarChar, 128);
            case "timestamp": case "rowversion": return new(K.VarBinary, 8);
            default: return ColType.Text; // time, sql_variant...: as text
        }
    }

    public static bool TryDate(object v, out DateTime d)
    {
        d = default;
        if (v is DateTime dt) { d = dt; return true; }
        if (v is not string s) return false;
        s = s.Trim();
        s = Regex.Replace(s, @"(\d{1,2}:\d{2}:\d{2}):(\d{1,3})$", "$1.$2");
        if (Regex.IsMatch(s, @"^\d{8}$")) return DateTime.TryParseExact(s, "yyyyMMdd", Inv, DateTimeStyles.None, out d);
        return DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out d)
            || DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal, out d);
    }

    // Converts a value to what TokenWriter.Value expects for the type; throws when it does not fit.
    public static object To(ColType c, object v)
    {
        if (v == null || v is DBNull) return null;
        switch (c.Kind)
        {
            case K.Int:
                {
                    long l = v switch
                    {
                        long x => x, int x => x, bool b => b ? 1 : 0, double x when x == Math.Floor(x) => (long)x, decimal x => (long)x,
                        string s => long.Parse(s.Trim(), NumberStyles.Integer, Inv),
                        _ => Convert.ToInt64(v, Inv),
                    };
                    long max = c.Len == 1 ? 255 : c.Len == 2 ? short.MaxValue : c.Len == 4 ? int.MaxValue : long.MaxValue;
                    long min = c.Len == 1 ? 0 : -max - 1;
                    if (l > max || l < min) throw new OverflowException();
                    return l;
                }
            case K.Bit:
                return v switch
                {
                    bool b => b, long l => l != 0, double d => d != 0,
                    string s when s.Trim() is "1" or "0" => s.Trim() == "1",
                    string s => bool.Parse(s.Trim()),
                    _ => Convert.ToBoolean(v, Inv),
                };
            case K.Float: return v is string fs ? double.Parse(fs, NumberStyles.Float, Inv) : Convert.ToDouble(v, Inv);
            case K.Decimal: return v is string ds ? decimal.Parse(ds, NumberStyles.Float, Inv) : Convert.ToDecimal(v, Inv);
            case K.DateTime: case K.Date: case K.DateTime2:
                if (TryDate(v, out var dv)) return c.Kind == K.Date ? dv.Date : dv;
                throw new FormatException("not a date");
            case K.Guid:
                return v switch { Guid g => g, byte[] b when b.Length == 16 => new Guid(b), _ => Guid.Parse(v.ToString()) };
            case K.NVarChar:
                return v switch
                {
                    string s => s, DateTime d => d.ToString(DateFmt, Inv), double d => d.ToString("R", Inv), bool b => b ? "1" : "0",
                    Guid g => g.ToString().ToUpperInvariant(), byte[] b => "0x" + Convert.ToHexString(b),
                    _ => Convert.ToString(v, Inv),
                };
            case K.VarBinary:
                return v switch { byte[] b => b, Guid g => g.ToByteArray(), _ => throw new FormatException("not binary") };
        }
        return v;
    }

    // .NET value -> what is stored in SQLite.
    public static object ToSqlite(object v) => v switch
    {
        null => DBNull.Value,
        bool b => b ? 1L : 0L,
        DateTime d => d.ToString(DateFmt, Inv),
        Guid g => g.ToString().ToUpperInvariant(),
        decimal m => (double)m,
        int i => (long)i,
        _ => v,
    };

    // Type of a result column from the declared type of its source (or, for expressions, from its values).
    public static ColType ColumnType(string decl, List<object[]> rows, int col)
    {
        IEnumerable<object> vals = rows.Select(r => r[col]).Where(x => x != null && x is not DBNull);
        decl = (decl ?? "BLOB").ToLowerInvariant();
        ColType c;
        if (decl == "blob")
        {
            if (!vals.Any()) return ColType.Int4;
            if (vals.All(x => x is long)) c = ColType.Int4;
            else if (vals.All(x => x is long || x is double)) c = ColType.F8;
            else if (vals.All(x => x is byte[])) c = ColType.Bin;
            else c = ColType.Text;
        }
        else c = TypeOf(decl);
        if (c.Kind == K.Int && c.Len == 4 && vals.Any(x => x is long l && (l > int.MaxValue || l < int.MinValue))) c = ColType.Int8;
        if (c.Kind == K.NVarChar) c = vals.Any(x => x is string s && s.Length > 4000) ? ColType.TextMax : new(K.NVarChar, c.Max ? 4000 : Math.Max(c.Len, 1));
        if (c.Kind == K.NVarChar && vals.Any(x => x is string s && s.Length > c.Len)) c = ColType.Text;
        if (c.Kind == K.VarBinary) c = vals.Any(x => x is byte[] b && b.Length > 8000) ? ColType.BinMax : ColType.Bin;
        if (c.Kind == K.Decimal)
        {
            int sc = vals.Select(x => x is double d ? Math.Min(10, Scale((decimal)d)) : x is long ? 0 : 4).DefaultIfEmpty(0).Max();
            c = new(K.Decimal, 17, 38, (byte)Math.Max(sc, c.Scale));
        }
        foreach (var v in vals)
            try { To(c, v); } catch { return vals.Any(x => x is string s && s.Length > 4000) ? ColType.TextMax : ColType.Text; }
        return c;
    }
    static int Scale(decimal d) => (decimal.GetBits(d)[3] >> 16) & 0xFF;

    // SQLite functions standing for T-SQL built-ins.
    public static void Register(SqliteConnection c)
    {
        c.CreateFunction("tsql_convert", (object[] a) => Convert3(a, false), false);
        c.CreateFunction("tsql_tryconvert", (object[] a) => Convert3(a, true), false);
        c.CreateFunction("tsql_len", (object s) => s is null or DBNull ? null : (object)(long)Str(s).TrimEnd(' ').Length, true);
        c.CreateFunction("tsql_datalength", (object s) => s switch { null or DBNull => null, byte[] b => (object)(long)b.Length, string x => (long)x.Length * 2, _ => 8L }, true);
        c.CreateFunction("tsql_charindex", (object[] a) =>
        {
            if (a[0] is null or DBNull || a[1] is null or DBNull) return (object)null;
            int start = a.Length > 2 && a[2] is long st && st > 0 ? (int)st - 1 : 0;
            string hay = Str(a[1]); if (start > hay.Length) return 0L;
            return (long)(hay.IndexOf(Str(a[0]), start, StringComparison.OrdinalIgnoreCase) + 1);
        }, true);
        c.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction("tsql_isnumeric", (object s) => s is long or double ? 1L : s is string x && double.TryParse(x, NumberStyles.Float, Inv, out _) ? 1L : 0L, true);
        c.CreateFunction("tsql_space", (long n) => new string(' ', (int)Math.Max(0, n)), true);
        c.CreateFunction("tsql_replicate", (object s, long n) => s is null or DBNull ? null : string.Concat(Enumerable.Repeat(Str(s), (int)Math.Max(0, n))), true);
        c.CreateFunction("tsql_ceiling", (object x) => x switch { long l => (object)l, double d => Math.Ceiling(d), _ => null }, true);
        c.CreateFunction("tsql_floor", (object x) => x switch { long l => (object)l, double d => Math.Floor(d), _ => null }, true);
        c.CreateFunction("tsql_dateadd", (string unit, object n, object d) =>
        {
            if (n is null or DBNull || !TryDate(d, out var dt)) return null;
            double k = Convert.ToDouble(n, Inv);
            dt = Unit(unit) switch
            {
                "year" => dt.AddYears((int)k), "quarter" => dt.AddMonths(3 * (int)k), "month" => dt.AddMonths((int)k),
                "week" => dt.AddDays(7 * k), "hour" => dt.AddHours(k), "minute" => dt.AddMinutes(k), "second" => dt.AddSeconds(k),
                "millisecond" => dt.AddMilliseconds(k), _ => dt.AddDays(k),
            };
            return dt.ToString(DateFmt, Inv);
        }, true);
        c.CreateFunction("tsql_datediff", (string unit, object a, object b) =>
        {
            if (!TryDate(a, out var x) || !TryDate(b, out var y)) return (object)null;
            return Unit(unit) switch
            {
                "year" => (long)(y.Year - x.Year), "quarter" => (long)((y.Year - x.Year) * 4 + (y.Month - 1) / 3 - (x.Month - 1) / 3),
                "month" => (long)((y.Year - x.Year) * 12 + y.Month - x.Month), "week" => (long)Math.Floor((y.Date - x.Date).TotalDays / 7),
                "hour" => (long)(Trunc(y, TimeSpan.TicksPerHour) - Trunc(x, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour,
                "minute" => (long)(Trunc(y, TimeSpan.TicksPerMinute) - Trunc(x, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute,
                "second" => (long)(Trunc(y, TimeSpan.TicksPerSecond) - Trunc(x, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond,
                "millisecond" => (long)(y - x).TotalMilliseconds,
                _ => (long)(y.Date - x.Date).TotalDays,
            };
        }, true);
        c.CreateFunction("tsql_datepart", (string unit, object d) =>
        {
            if (!TryDate(d, out var x)) return (object)null;
            return Unit(unit) switch
            {
                "year" => (long)x.Year, "quarter" => (long)((x.Month - 1) / 3 + 1), "month" => (long)x.Month, "hour" => (long)x.Hour,
                "minute" => (long)x.Minute, "second" => (long)x.Second, "millisecond" => (long)x.Millisecond,
                "weekday" => (long)x.DayOfWeek + 1, "dayofyear" => (long)x.DayOfYear, _ => (long)x.Day,
            };
        }, true);
        c.CreateFunction("tsql_datename", (string unit, object d) => TryDate(d, out var x) ? Unit(unit) switch
        { "month" => x.ToString("MMMM", Inv), "weekday" => x.DayOfWeek.ToString(), _ => Convert.ToString(Unit(unit) == "year" ? x.Year : x.Day, Inv) } : null, true);
    }
    static long Trunc(DateTime d, long unit) => d.Ticks - d.Ticks % unit;
    static string Str(object o) => o as string ?? Convert.ToString(o, Inv);
    static string Unit(string u) => u.ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
        "wk" or "ww" or "week" => "week", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
        "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond", "dw" or "weekday" => "weekday",
        "dy" or "y" or "dayofyear" => "dayofyear", _ => "day",
    };

    // CONVERT(type, value[, style]) with SQL Server's date styles.
    static object Convert3(object[] a, bool tryIt)
    {
        string type = (string)a[0]; object v = a.Length > 1 ? a[1] : null; int style = a.Length > 2 && a[2] is long st ? (int)st : -1;
        if (v is null or DBNull) return null;
        var c = TypeOf(type);
        try
        {
            if (c.Kind is K.DateTime or K.Date or K.DateTime2 && v is string s && style is 101 or 103 or 104 or 105 or 110 or 112)
            {
                string f = style switch { 101 => "MM/dd/yyyy", 103 => "dd/MM/yyyy", 104 => "dd.MM.yyyy", 105 => "dd-MM-yyyy", 110 => "MM-dd-yyyy", _ => "yyyyMMdd" };
                v = DateTime.ParseExact(s.Trim().Split(' ')[0], f, Inv);
            }
            if (c.Kind == K.NVarChar && style >= 0 && TryDate(v, out var dt) && v is not long and not double)
            {
                string f = style switch
                {
                    101 => "MM/dd/yyyy", 103 => "dd/MM/yyyy", 104 => "dd.MM.yyyy", 105 => "dd-MM-yyyy", 108 => "HH:mm:ss", 110 => "MM-dd-yyyy",
                    112 => "yyyyMMdd", 23 => "yyyy-MM-dd", 120 => "yyyy-MM-dd HH:mm:ss", 126 or 127 => "yyyy-MM-ddTHH:mm:ss.fff",
                    _ => DateFmt,
                };
                v = dt.ToString(f, Inv);
            }
            var r = To(c, v);
            if (c.Kind == K.NVarChar && !c.Max && r is string rs && rs.Length > c.Len) r = rs[..c.Len];
            return ToSqlite(r);
        }
        catch (Exception) when (tryIt) { return null; }
        catch (Exception)
        {
            throw new Exception(c.Kind is K.DateTime or K.Date or K.DateTime2 ? "#241#Conversion failed when converting date and/or time from character string."
                : $"#245#Conversion failed when converting the value '{v}' to data type {type}.");
        }
    }
}

static class Catalog
{
    public static readonly object Lock = new();
    public static string FileOf(string db) => Path.Combine(Program.DataDir, db + ".db");
    public static void Init() { if (Find("master") == null) Open("master").Dispose(); }
    public static IEnumerable<string> All() =>
        Directory.GetFiles(Program.DataDir, "*.db").Select(f => Path.GetFileNameWithoutExtension(f)).OrderBy(n => n == "master" ? "" : n);
    public static string Find(string name) => All().FirstOrDefault(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));

    public static SqliteConnection Open(string db, string file = null)
    {
        var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file ?? FileOf(db), Pooling = false, DefaultTimeout = 30 }.ToString());
        c.Open();
        Values.Register(c);
        Run(c, "PRAGMA busy_timeout = 30000");
        Run(c, "CREATE TABLE IF NOT EXISTS __standin_procs (name TEXT PRIMARY KEY COLLATE NOCASE, params TEXT, body TEXT)");
        string d = (db ?? "").Replace("'", "''");
        Run(c, "CREATE TEMP VIEW sysobjects AS SELECT name COLLATE NOCASE AS name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype, " +
            "rowid AS id, 1 AS uid, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type FROM main.sqlite_master " +
            "WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' AND substr(name,1,9) <> '__standin' " +
            "UNION ALL SELECT name, 'P', 1000000 + rowid, 1, 'P' FROM main.__standin_procs");
        Run(c, "CREATE TEMP VIEW sys_objects AS SELECT name, id AS object_id, xtype AS type, 1 AS schema_id FROM sysobjects");
        Run(c, "CREATE TEMP VIEW sys_tables AS SELECT name, id AS object_id, 1 AS schema_id FROM sysobjects WHERE xtype = 'U'");
        Run(c, "CREATE TEMP VIEW sys_views AS SELECT name, id AS object_id, 1 AS schema_id FROM sysobjects WHERE xtype = 'V'");
        Run(c, "CREATE TEMP VIEW sys_procedures AS SELECT name, id AS object_id, 1 AS schema_id, 'P' AS type FROM sysobjects WHERE xtype = 'P'");
        Run(c, $"CREATE TEMP VIEW information_schema_tables AS SELECT '{d}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, " +
            "CASE xtype WHEN 'U' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM sysobjects WHERE xtype IN ('U','V')");
        Run(c, $"CREATE TEMP VIEW information_schema_columns AS SELECT '{d}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME, " +
            "p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, lower(p.type) AS DATA_TYPE, " +
            "CASE p.\"notnull\" WHEN 1 THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, p.dflt_value AS COLUMN_DEFAULT " +
            "FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%' AND substr(m.name,1,9) <> '__standin'");
        Run(c, "CREATE TEMP VIEW sys_columns AS SELECT o.id AS object_id, p.name COLLATE NOCASE AS name, p.cid + 1 AS column_id FROM sysobjects o JOIN pragma_table_info(o.name) p WHERE o.xtype = 'U'");
        Run(c, "CREATE TEMP TABLE sys_databases (name TEXT COLLATE NOCASE, database_id INTEGER, state_desc TEXT, user_access_desc TEXT, create_date TEXT)");
        return c;
    }

    public static void RefreshDatabases(SqliteConnection c)
    {
        Run(c, "DELETE FROM temp.sys_databases");
        int id = 0;
        foreach (var n in All())
        {
            using var cmd = c.CreateCommand();
            cmd.CommandText = "INSERT INTO temp.sys_databases VALUES ($n, $i, 'ONLINE', 'MULTI_USER', $d)";
            cmd.Parameters.AddWithValue("$n", n); cmd.Parameters.AddWithValue("$i", n == "master" ? 1 : 4 + id++);
            cmd.Parameters.AddWithValue("$d", File.GetCreationTime(FileOf(n)).ToString(Values.DateFmt));
            cmd.ExecuteNonQuery();
        }
    }

    public static void Run(SqliteConnection c, string sql)
    {
        using var cmd = c.CreateCommand(); cmd.CommandText = sql; cmd.ExecuteNonQuery();
    }
}
