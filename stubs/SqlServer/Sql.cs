// A stand-in for SQL Server used by the suite's programs and tests (SQL Server can't be had here).
// This file runs T-SQL on SQLite: ScriptDom splits batches into statements, control flow,
// variables and procedures are interpreted here, and each statement is rewritten into SQLite's
// dialect (see Render). Storage forms: GUIDs as text, datetimes as 'yyyy-MM-dd HH:mm:ss.fff'
// text, bits as 0/1; text columns are declared COLLATE NOCASE.
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using SQLitePCL;

namespace SqlServerStub;

sealed class SqlErr : Exception
{
    public int Number, Class, Line;
    public string Proc;
    public SqlErr(int number, string message, int cls = 16, int line = 1) : base(message) { Number = number; Class = cls; Line = line; }
}

sealed class Var { public string Type; public object Value; }

sealed class Ctx
{
    public readonly Dictionary<string, Var> Vars = new(StringComparer.OrdinalIgnoreCase);
    public bool InProc;
    public int Status;
}

sealed class Arg
{
    public string Name, Type;
    public object Value;
    public bool Output, Default;
    public TdsType Tds;
}

enum Flow { Next, Return, Break, Continue }

/// <summary>Conversions between storage values (long, double, string, byte[], null) and .NET types.</summary>
static class Conv
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd",
        "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyyMMdd HH:mm:ss" };

    public static string Fmt(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

    public static bool TryDate(object v, out DateTime d)
    {
        d = default;
        if (v is not string s) return false;
        s = s.Trim();
        return DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.None, out d)
            || (s.Length >= 6 && !double.TryParse(s, NumberStyles.Float, Inv, out _) && DateTime.TryParse(s, Inv, DateTimeStyles.None, out d));
    }

    public static DateTime Date(object v)
    {
        if (v is DateTime dt) return dt;
        if (TryDate(v, out var d)) return d;
        if (v is long or double) return new DateTime(1900, 1, 1).AddDays(Double(v));
        throw new SqlErr(241, "Conversion failed when converting date and/or time from character string.");
    }

    public static Guid Guid(object v) => v switch
    {
        System.Guid g => g,
        byte[] b when b.Length == 16 => new System.Guid(b),
        string s when System.Guid.TryParse(s.Trim(), out var g) => g,
        _ => throw new SqlErr(8169, "Conversion failed when converting from a character string to uniqueidentifier."),
    };

    public static bool TryNumber(object v, out object n)
    {
        n = v;
        if (v is long or double) return true;
        if (v is string s)
        {
            s = s.Trim();
            if (long.TryParse(s, NumberStyles.Integer, Inv, out var l)) { n = l; return true; }
            if (double.TryParse(s, NumberStyles.Float, Inv, out var d)) { n = d; return true; }
        }
        return false;
    }

    public static long Long(object v) => v switch
    {
        long l => l,
        double d => (long)d,
        bool b => b ? 1 : 0,
        string s when s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) => 1,
        string s when s.Trim().Equals("false", StringComparison.OrdinalIgnoreCase) => 0,
        _ when TryNumber(v, out var n) => n is long l2 ? l2 : (long)(double)n,
        _ => throw new SqlErr(245, $"Conversion failed when converting the nvarchar value '{Text(v)}' to data type int."),
    };

    public static double Double(object v) => v switch
    {
        long l => l,
        double d => d,
        _ when TryNumber(v, out var n) => n is long l2 ? l2 : (double)n,
        _ => throw new SqlErr(8114, $"Error converting data type nvarchar to float."),
    };

    public static decimal Decimal(object v) => v switch
    {
        long l => l,
        double d => (decimal)d,
        string s when decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out var m) => m,
        _ => throw new SqlErr(8114, "Error converting data type nvarchar to numeric."),
    };

    public static string Text(object v) => v switch
    {
        null => null,
        string s => s,
        long l => l.ToString(Inv),
        double d => d.ToString("R", Inv),
        byte[] b => "0x" + Convert.ToHexString(b),
        _ => Convert.ToString(v, Inv),
    };

    public static byte[] Bytes(object v) => v switch
    {
        byte[] b => b,
        string s => Encoding.Unicode.GetBytes(s),
        long l => BitConverter.GetBytes(l).Reverse().ToArray(),
        _ => Encoding.Unicode.GetBytes(Text(v)),
    };

    /// <summary>A .NET value from the wire into storage form.</summary>
    public static object Store(object v) => v switch
    {
        null or DBNull => null,
        bool b => b ? 1L : 0L,
        byte or short or int or long => Convert.ToInt64(v),
        float or double or decimal => Convert.ToDouble(v),
        System.Guid g => g.ToString().ToUpperInvariant(),
        DateTime d => Fmt(d),
        _ => v,
    };

    /// <summary>A storage value converted to what a column or variable of T-SQL type <paramref name="type"/> holds.</summary>
    public static object Coerce(object v, string type, int? style = null)
    {
        if (v == null) return null;
        var t = TdsType.FromDecl(type);
        if (t == null) return v;
        switch (t.Kind)
        {
            case K.Int: return Long(v);
            case K.Bit: return Long(v) != 0 ? 1L : 0L;
            case K.Float: case K.Decimal: case K.Money:
                if (v is long && t.Kind != K.Float) return v;
                var d = Double(v);
                return t.Kind == K.Decimal ? Math.Round(d, t.Scale) : d;
            case K.DateTime:
                var dt = Date(v);
                return Fmt(type.Equals("date", StringComparison.OrdinalIgnoreCase) ? dt.Date : dt);
            case K.Guid: return Guid(v).ToString().ToUpperInvariant();
            case K.Binary: return Bytes(v);
            case K.Text:
                var text = style != null && TryDate(v, out var sd) ? Styled(sd, style.Value) : Text(v);
                int open = type.IndexOf('(');
                if (open > 0 && int.TryParse(type[(open + 1)..].TrimEnd(')'), out var len) && len > 0 && text.Length > len) text = text[..len];
                return text;
        }
        return v;
    }

    static string Styled(DateTime d, int style) => (style % 100) switch
    {
        1 => d.ToString(style >= 100 ? "MM/dd/yyyy" : "MM/dd/yy", Inv),
        2 => d.ToString(style >= 100 ? "yyyy.MM.dd" : "yy.MM.dd", Inv),
        3 => d.ToString(style >= 100 ? "dd/MM/yyyy" : "dd/MM/yy", Inv),
        8 => d.ToString("HH:mm:ss", Inv),
        11 => d.ToString(style >= 100 ? "yyyy/MM/dd" : "yy/MM/dd", Inv),
        12 => d.ToString(style >= 100 ? "yyyyMMdd" : "yyMMdd", Inv),
        20 => d.ToString("yyyy-MM-dd HH:mm:ss", Inv),
        21 or 25 => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv),
        23 => d.ToString("yyyy-MM-dd", Inv),
        _ => d.ToString(style == 126 ? "yyyy-MM-ddTHH:mm:ss.fff" : "MMM d yyyy h:mmtt", Inv),
    };
}

/// <summary>The databases: one SQLite file per database, named after the lower-cased database name.</summary>
static class Catalog
{
    public static string Dir;
    static readonly Dictionary<string, string> names = new();   // lower-case name -> name as created

    public static void Init(string dir)
    {
        Dir = Path.GetFullPath(dir);
        Directory.CreateDirectory(Dir);
        foreach (var f in Directory.GetFiles(Dir, "*.db"))
        {
            var key = Path.GetFileNameWithoutExtension(f);
            using var c = new SqliteConnection($"Data Source={f};Pooling=False");
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = "SELECT value FROM __meta WHERE key = 'name'";
            try { names[key] = cmd.ExecuteScalar() as string ?? key; } catch (SqliteException) { names[key] = key; }
        }
        if (!names.ContainsKey("master")) Create("master");
    }

    public static string Find(string name) { lock (names) return names.TryGetValue(name.ToLowerInvariant(), out var d) ? d : null; }
    public static string PathOf(string name) => Path.Combine(Dir, name.ToLowerInvariant() + ".db");

    public static void Create(string name)
    {
        if (name.Length == 0 || name.Length > 128 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.StartsWith('.'))
            throw new SqlErr(102, $"Incorrect syntax near '{name}'.");
        lock (names)
        {
            if (names.ContainsKey(name.ToLowerInvariant())) throw new SqlErr(1801, $"Database '{name}' already exists. Choose a different database name.");
            using var c = new SqliteConnection($"Data Source={PathOf(name)};Pooling=False");
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = "PRAGMA journal_mode=WAL; " + Session.MetaTables + " INSERT OR REPLACE INTO __meta VALUES ('name', $n);";
            cmd.Parameters.AddWithValue("$n", name);
            cmd.ExecuteNonQuery();
            names[name.ToLowerInvariant()] = name;
        }
    }

    public static void Drop(string name)
    {
        lock (names)
        {
            if (name.Equals("master", StringComparison.OrdinalIgnoreCase) || !names.Remove(name.ToLowerInvariant()))
                throw new SqlErr(3701, $"Cannot drop the database '{name}', because it does not exist or you do not have permission.");
            foreach (var ext in new[] { "", "-wal", "-shm" }) File.Delete(PathOf(name) + ext);
        }
    }

    public static List<(string name, long kb)> List()
    {
        lock (names) return names.Values.OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
            .Select(n => (n, new FileInfo(PathOf(n)).Length / 1024)).ToList();
    }
}

/// <summary>SQLite functions standing in for T-SQL ones, registered on every connection.</summary>
static class Funcs
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Register(sqlite3 db)
    {
        Reg(db, "tsql_add", 2, a => Add(a[0], a[1]));
        Reg(db, "tsql_dateadd", 3, a => a[1] == null || a[2] == null ? null : Conv.Fmt(DateAdd((string)a[0], Conv.Long(a[1]), Conv.Date(a[2]))));
        Reg(db, "tsql_datediff", 3, a => a[1] == null || a[2] == null ? null : DateDiff((string)a[0], Conv.Date(a[1]), Conv.Date(a[2])));
        Reg(db, "tsql_datepart", 2, a => a[1] == null ? null : DatePart((string)a[0], Conv.Date(a[1])));
        Reg(db, "tsql_cast", 2, a => Conv.Coerce(a[0], (string)a[1]));
        Reg(db, "tsql_cast", 3, a => Conv.Coerce(a[0], (string)a[1], a[2] == null ? null : (int)Conv.Long(a[2])));
        Reg(db, "tsql_objname", 1, a => a[0] == null ? null : ObjName(Conv.Text(a[0])));
        Reg(db, "tsql_charindex", 2, a => CharIndex(a[0], a[1], 1));
        Reg(db, "tsql_charindex", 3, a => CharIndex(a[0], a[1], a[2] == null ? 1 : Conv.Long(a[2])));
        Reg(db, "tsql_right", 2, a => a[0] == null || a[1] == null ? null : Right(Conv.Text(a[0]), (int)Conv.Long(a[1])));
        Reg(db, "tsql_datalength", 1, a => a[0] switch { null => null, byte[] b => (long)b.Length, string s => (long)s.Length * 2, _ => 8L });
        Reg(db, "tsql_replicate", 2, a => a[0] == null || a[1] == null ? null : string.Concat(Enumerable.Repeat(Conv.Text(a[0]), (int)Math.Max(0, Conv.Long(a[1])))));
    }

    static void Reg(sqlite3 db, string name, int n, Func<object[], object> f)
    {
        raw.sqlite3_create_function(db, name, n, raw.SQLITE_UTF8, null, (ctx, _, args) =>
        {
            try
            {
                switch (f(args.Select(Val).ToArray()))
                {
                    case null: raw.sqlite3_result_null(ctx); break;
                    case long l: raw.sqlite3_result_int64(ctx, l); break;
                    case int i: raw.sqlite3_result_int64(ctx, i); break;
                    case double d: raw.sqlite3_result_double(ctx, d); break;
                    case byte[] b: raw.sqlite3_result_blob(ctx, b); break;
                    case var o: raw.sqlite3_result_text(ctx, Conv.Text(o)); break;
                }
            }
            catch (Exception e) { raw.sqlite3_result_error(ctx, e.Message); }
        });
    }

    static object Val(sqlite3_value v) => raw.sqlite3_value_type(v) switch
    {
        raw.SQLITE_INTEGER => raw.sqlite3_value_int64(v),
        raw.SQLITE_FLOAT => raw.sqlite3_value_double(v),
        raw.SQLITE_TEXT => raw.sqlite3_value_text(v).utf8_to_string(),
        raw.SQLITE_BLOB => raw.sqlite3_value_blob(v).ToArray(),
        _ => null,
    };

    /// <summary>T-SQL '+': concatenation when both sides are strings, else arithmetic (a string side converted).</summary>
    public static object Add(object a, object b)
    {
        if (a == null || b == null) return null;
        if (a is string sa && b is string sb) return sa + sb;
        if (a is byte[] ba && b is byte[] bb) return ba.Concat(bb).ToArray();
        if (a is string && !Conv.TryNumber(a, out _) && Conv.TryDate(a, out var da) && b is long or double) return Conv.Fmt(da.AddDays(Conv.Double(b)));
        if (!Conv.TryNumber(a, out var na)) throw new SqlErr(245, $"Conversion failed when converting the nvarchar value '{a}' to data type int.");
        if (!Conv.TryNumber(b, out var nb)) throw new SqlErr(245, $"Conversion failed when converting the nvarchar value '{b}' to data type int.");
        if (na is long x && nb is long y) { try { return checked(x + y); } catch (OverflowException) { return (double)x + y; } }
        return Conv.Double(na) + Conv.Double(nb);
    }

    static string Part(string p) => p.ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
        "dy" or "y" or "dayofyear" => "dayofyear", "dd" or "d" or "day" => "day", "wk" or "ww" or "week" => "week",
        "dw" or "w" or "weekday" => "weekday", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
        "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond", var x => x,
    };

    static DateTime DateAdd(string part, long n, DateTime d) => Part(part) switch
    {
        "year" => d.AddYears((int)n), "quarter" => d.AddMonths((int)n * 3), "month" => d.AddMonths((int)n),
        "day" or "dayofyear" or "weekday" => d.AddDays(n), "week" => d.AddDays(7 * n), "hour" => d.AddHours(n),
        "minute" => d.AddMinutes(n), "second" => d.AddSeconds(n), "millisecond" => d.AddMilliseconds(n),
        var p => throw new SqlErr(155, $"'{p}' is not a recognized dateadd option."),
    };

    static long DateDiff(string part, DateTime a, DateTime b)
    {
        long Trunc(DateTime d, long unit) => d.Ticks / unit;
        return Part(part) switch
        {
            "year" => b.Year - a.Year,
            "quarter" => (b.Year * 4 + (b.Month - 1) / 3) - (a.Year * 4 + (a.Month - 1) / 3),
            "month" => (b.Year * 12 + b.Month) - (a.Year * 12 + a.Month),
            "day" or "dayofyear" or "weekday" => (b.Date - a.Date).Days,
            "week" => ((b.Date - a.Date).Days + (int)a.DayOfWeek - (int)b.DayOfWeek) / 7,
            "hour" => Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour),
            "minute" => Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute),
            "second" => Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond),
            "millisecond" => Trunc(b, TimeSpan.TicksPerMillisecond) - Trunc(a, TimeSpan.TicksPerMillisecond),
            var p => throw new SqlErr(155, $"'{p}' is not a recognized datediff option."),
        };
    }

    static long DatePart(string part, DateTime d) => Part(part) switch
    {
        "year" => d.Year, "quarter" => (d.Month - 1) / 3 + 1, "month" => d.Month, "dayofyear" => d.DayOfYear, "day" => d.Day,
        "week" => Inv.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday), "weekday" => (int)d.DayOfWeek + 1,
        "hour" => d.Hour, "minute" => d.Minute, "second" => d.Second, "millisecond" => d.Millisecond,
        var p => throw new SqlErr(155, $"'{p}' is not a recognized datepart option."),
    };

    public static string ObjName(string s)
    {
        var last = s.Split('.').Last().Trim();
        return last.Length > 1 && (last[0] == '[' || last[0] == '"') ? last[1..^1] : last;
    }

    static object CharIndex(object find, object @in, long start)
    {
        if (find == null || @in == null) return null;
        string f = Conv.Text(find), s = Conv.Text(@in);
        int from = (int)Math.Clamp(start - 1, 0, s.Length);
        return (long)(s.IndexOf(f, from, StringComparison.OrdinalIgnoreCase) + 1);
    }

    static string Right(string s, int n) => n <= 0 ? "" : n >= s.Length ? s : s[^n..];
}
