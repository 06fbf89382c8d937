// A stand-in for SQL Server used by the suite's programs and tests (SQL Server can't be had here).
// This file holds the TDS 7.4 side: packets, PRELOGIN, LOGIN7, SQL batch, RPC, transaction
// manager requests, attention, and the encoding of tokens and typed values.
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStub;

/// <summary>Little-endian writer for a response's token stream.</summary>
sealed class TdsBuf
{
    public readonly MemoryStream Ms = new();
    public void U8(int v) => Ms.WriteByte((byte)v);
    public void U16(int v) { U8(v); U8(v >> 8); }
    public void I32(int v) { U16(v); U16(v >> 16); }
    public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    public void Raw(ReadOnlySpan<byte> b) => Ms.Write(b);
    public void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s[..255]; U8(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { s ??= ""; if (s.Length > 65535) s = s[..65535]; U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

    void Token(int type, TdsBuf body) { U8(type); U16((int)body.Ms.Length); Raw(body.Ms.ToArray()); }

    public void Done(int token, int status, int cmd, long count) { U8(token); U16(status); U16(cmd); I64(count); }

    public void Error(int number, string msg, int cls, string proc, int line, int state = 1)
    {
        Print?.WriteLine($"Msg {number}: {msg}");
        var b = new TdsBuf();
        b.I32(number); b.U8(state); b.U8(cls); b.UsVarChar(msg); b.BVarChar(Session.ServerName); b.BVarChar(proc); b.I32(line);
        Token(0xAA, b);
    }

    public void EnvChange(int type, string newValue, string oldValue)
    {
        var b = new TdsBuf(); b.U8(type); b.BVarChar(newValue); b.BVarChar(oldValue); Token(0xE3, b);
    }

    public void EnvChange(int type, byte[] newValue, byte[] oldValue)
    {
        var b = new TdsBuf(); b.U8(type); b.U8(newValue.Length); b.Raw(newValue); b.U8(oldValue.Length); b.Raw(oldValue); Token(0xE3, b);
    }

    public void LoginAck()
    {
        var b = new TdsBuf();
        b.U8(1); b.Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 }); b.BVarChar("Microsoft SQL Server");
        b.Raw(new byte[] { 15, 0, 0x07, 0xD0 });
        Token(0xAD, b);
    }

    public void ReturnStatus(int status) { U8(0x79); I32(status); }

    public void ReturnValue(int ordinal, string name, TdsType type, object value)
    {
        U8(0xAC); U16(ordinal); BVarChar(name); U8(0x01); I32(0); U16(0x0001);
        type.WriteInfo(this); type.WriteValue(this, value);
    }

    /// <summary>COLMETADATA and ROW tokens; built aside first, so a value that fails to convert leaves no partial token.</summary>
    /// <summary>Where --exec prints results and errors as text; null when serving TDS.</summary>
    public static TextWriter Print;

    public void Result(string[] names, TdsType[] types, List<object[]> rows)
    {
        if (Print != null)
        {
            Print.WriteLine(string.Join("\t", names));
            foreach (var row in rows) Print.WriteLine(string.Join("\t", row.Select(v => v == null || v is DBNull ? "NULL" : Convert.ToString(v, CultureInfo.InvariantCulture))));
        }
        var b = new TdsBuf();
        b.U8(0x81); b.U16(names.Length);
        for (int i = 0; i < names.Length; i++) { b.I32(0); b.U16(0x0001); types[i].WriteInfo(b); b.BVarChar(names[i]); }
        foreach (var row in rows)
        {
            b.U8(0xD1);
            for (int i = 0; i < names.Length; i++) types[i].WriteValue(b, row[i]);
        }
        b.Ms.Position = 0;
        b.Ms.CopyTo(Ms);
    }
}

/// <summary>Little-endian reader over a request's payload.</summary>
sealed class Rd
{
    readonly byte[] b;
    public int P;
    public Rd(byte[] data, int pos = 0) { b = data; P = pos; }
    public bool More => P < b.Length;
    public int Peek => b[P];
    public int U8() => b[P++];
    public int U16() { int v = b[P] | b[P + 1] << 8; P += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(b, P); P += 4; return v; }
    public long I64() { long v = BitConverter.ToInt64(b, P); P += 8; return v; }
    public byte[] Bytes(int n) { var r = b.AsSpan(P, n).ToArray(); P += n; return r; }
    public string Str(int chars) { var s = Encoding.Unicode.GetString(b, P, chars * 2); P += chars * 2; return s; }
    public void SkipAllHeaders() { if (b.Length >= 4) { int n = BitConverter.ToInt32(b, 0); if (n >= 4 && n <= b.Length) P = n; } }

    public byte[] Plp()
    {
        long total = I64();
        if (total == -1) return null;
        var ms = new MemoryStream();
        for (int n; (n = I32()) != 0;) ms.Write(Bytes(n));
        return ms.ToArray();
    }
}

enum K { Int, Bit, Float, DateTime, Guid, Text, Binary, Decimal, Money }

/// <summary>A TDS column/parameter type and the encoding of values of that type.</summary>
sealed class TdsType
{
    public K Kind;
    public int Size;          // Int: 1/2/4/8; Float: 4/8
    public int Prec = 18, Scale;
    public bool Max;          // Text/Binary: PLP (max) form
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Base1900 = new(1900, 1, 1);

    public TdsType(K kind, int size = 0) { Kind = kind; Size = size; }

    /// <summary>The T-SQL type of a declaration such as "nvarchar(64)" or "int", or null when unknown.</summary>
    public static TdsType FromDecl(string decl)
    {
        if (string.IsNullOrEmpty(decl)) return null;
        var d = decl.ToLowerInvariant();
        int i = d.IndexOf('(');
        var name = (i < 0 ? d : d[..i]).Trim();
        var args = i < 0 ? Array.Empty<int>() : d[(i + 1)..].TrimEnd(')', ' ').Split(',').Select(a => int.TryParse(a.Trim(), out var n) ? n : 0).ToArray();
        switch (name)
        {
            case "tinyint": return new(K.Int, 1);
            case "smallint": return new(K.Int, 2);
            case "int": case "integer": return new(K.Int, 4);
            case "bigint": return new(K.Int, 8);
            case "bit": return new(K.Bit, 1);
            case "float": case "double": return new(K.Float, 8);
            case "real": return new(K.Float, 4);
            case "decimal": case "numeric":
                return new(K.Decimal, 17) { Prec = args.Length > 0 && args[0] > 0 ? Math.Min(args[0], 38) : 18, Scale = args.Length > 1 ? args[1] : 0 };
            case "money": case "smallmoney": return new(K.Money, 8);
            case "datetime": case "smalldatetime": case "date": case "datetime2": case "datetimeoffset": return new(K.DateTime, 8);
            case "uniqueidentifier": return new(K.Guid, 16);
            case "nvarchar": case "nchar": case "varchar": case "char": case "ntext": case "text": case "sysname": case "xml": case "time":
                return new(K.Text) { Max = name is "ntext" or "text" or "xml" };
            case "varbinary": case "binary": case "image": case "timestamp": case "rowversion":
                return new(K.Binary) { Max = name == "image" };
        }
        return null;
    }

    /// <summary>The type for values of unknown declaration, judged from the values themselves.</summary>
    public static TdsType FromValues(IEnumerable<object> values)
    {
        bool text = false, blob = false, real = false, big = false, any = false;
        foreach (var v in values)
        {
            switch (v)
            {
                case null: continue;
                case string: text = true; break;
                case byte[]: blob = true; break;
                case double: real = true; break;
                case long l: if (l > int.MaxValue || l < int.MinValue) big = true; break;
            }
            any = true;
        }
        if (!any || text) return new(K.Text);
        if (blob) return new(K.Binary);
        if (real) return new(K.Float, 8);
        return new(K.Int, big ? 8 : 4);
    }

    /// <summary>Adjusts sizes to the values about to be sent (int overflow, long text and binary).</summary>
    public TdsType Fit(IEnumerable<object> values)
    {
        foreach (var v in values)
        {
            if (v == null) continue;
            if (Kind == K.Int && Size < 8 && v is long l && (l > int.MaxValue || l < int.MinValue)) Size = 8;
            if (Kind == K.Text && Conv.Text(v).Length > 4000) Max = true;
            if (Kind == K.Binary && Conv.Bytes(v).Length > 8000) Max = true;
        }
        return this;
    }

    public void WriteInfo(TdsBuf w)
    {
        switch (Kind)
        {
            case K.Int: w.U8(0x26); w.U8(Size); break;
            case K.Bit: w.U8(0x68); w.U8(1); break;
            case K.Float: w.U8(0x6D); w.U8(Size); break;
            case K.DateTime: w.U8(0x6F); w.U8(8); break;
            case K.Guid: w.U8(0x24); w.U8(16); break;
            case K.Decimal: w.U8(0x6A); w.U8(17); w.U8(Prec); w.U8(Scale); break;
            case K.Money: w.U8(0x6E); w.U8(8); break;
            case K.Text: w.U8(0xE7); w.U16(Max ? 0xFFFF : 8000); w.Raw(Collation); break;
            case K.Binary: w.U8(0xA5); w.U16(Max ? 0xFFFF : 8000); break;
        }
    }

    public void WriteValue(TdsBuf w, object v)
    {
        if (v is DBNull) v = null;
        if (Kind is K.Text or K.Binary)
        {
            byte[] data = v == null ? null : Kind == K.Text ? Encoding.Unicode.GetBytes(Conv.Text(v)) : Conv.Bytes(v);
            if (!Max) { if (data == null) w.U16(0xFFFF); else { w.U16(data.Length); w.Raw(data); } return; }
            if (data == null) { w.I64(-1); return; }
            w.I64(data.Length);
            if (data.Length > 0) { w.I32(data.Length); w.Raw(data); }
            w.I32(0);
            return;
        }
        if (v == null) { w.U8(0); return; }
        switch (Kind)
        {
            case K.Int:
                long l = Conv.Long(v);
                w.U8(Size);
                if (Size == 1) w.U8((int)l); else if (Size == 2) w.U16((int)l); else if (Size == 4) w.I32((int)l); else w.I64(l);
                break;
            case K.Bit: w.U8(1); w.U8(Conv.Long(v) != 0 ? 1 : 0); break;
            case K.Float:
                double d = Conv.Double(v);
                w.U8(Size);
                if (Size == 4) w.Raw(BitConverter.GetBytes((float)d)); else w.Raw(BitConverter.GetBytes(d));
                break;
            case K.DateTime:
                var dt = Conv.Date(v);
                int days = (dt.Date - Base1900).Days;
                long t300 = (long)Math.Round((dt - dt.Date).Ticks / (TimeSpan.TicksPerSecond / 300.0));
                if (t300 >= 300L * 86400) { days++; t300 = 0; }
                w.U8(8); w.I32(days); w.I32((int)t300);
                break;
            case K.Guid: w.U8(16); w.Raw(Conv.Guid(v).ToByteArray()); break;
            case K.Decimal:
                var m = Math.Round(Conv.Decimal(v), Math.Min(Scale, 28));
                var bi = BigInteger.Parse(Math.Abs(m).ToString("F" + Scale, CultureInfo.InvariantCulture).Replace(".", ""));
                var mag = new byte[16];
                bi.ToByteArray(isUnsigned: true).AsSpan(0, Math.Min(16, bi.GetByteCount(true))).CopyTo(mag);
                w.U8(17); w.U8(m >= 0 ? 1 : 0); w.Raw(mag);
                break;
            case K.Money:
                long cents = (long)Math.Round(Conv.Decimal(v) * 10000m);
                w.U8(8); w.I32((int)(cents >> 32)); w.I32((int)cents);
                break;
        }
    }

    /// <summary>Reads a parameter's TYPE_INFO and value. Returns the T-SQL type name and the value in storage form.</summary>
    public static (TdsType type, string tsql, object value) ReadParam(Rd r)
    {
        int t = r.U8();
        switch (t)
        {
            case 0x1F: return (new(K.Text), "nvarchar(4000)", null);
            case 0x30: return (new(K.Int, 1), "tinyint", (long)r.U8());
            case 0x34: return (new(K.Int, 2), "smallint", (long)(short)r.U16());
            case 0x38: return (new(K.Int, 4), "int", (long)r.I32());
            case 0x7F: return (new(K.Int, 8), "bigint", r.I64());
            case 0x32: return (new(K.Bit, 1), "bit", (long)(r.U8() != 0 ? 1 : 0));
            case 0x3B: return (new(K.Float, 4), "real", (double)BitConverter.ToSingle(r.Bytes(4)));
            case 0x3E: return (new(K.Float, 8), "float", BitConverter.ToDouble(r.Bytes(8)));
            case 0x3D: return (new(K.DateTime, 8), "datetime", Conv.Fmt(DateTimeValue(r, 8)));
            case 0x3A: return (new(K.DateTime, 8), "smalldatetime", Conv.Fmt(DateTimeValue(r, 4)));
            case 0x3C: return (new(K.Money, 8), "money", MoneyValue(r, 8));
            case 0x7A: return (new(K.Money, 8), "smallmoney", MoneyValue(r, 4));
            case 0x26: { r.U8(); int n = r.U8(); if (n == 0) return (new(K.Int, 4), "int", null); var bytes = r.Bytes(n);
                    long v = n switch { 1 => bytes[0], 2 => BitConverter.ToInt16(bytes), 4 => BitConverter.ToInt32(bytes), _ => BitConverter.ToInt64(bytes) };
                    return (new(K.Int, n), n switch { 1 => "tinyint", 2 => "smallint", 4 => "int", _ => "bigint" }, v); }
            case 0x68: { r.U8(); int n = r.U8(); return (new(K.Bit, 1), "bit", n == 0 ? null : (object)(long)(r.U8() != 0 ? 1 : 0)); }
            case 0x6D: { int max = r.U8(); int n = r.U8(); object v = n == 0 ? null : n == 4 ? (double)BitConverter.ToSingle(r.Bytes(4)) : BitConverter.ToDouble(r.Bytes(8));
                    return (new(K.Float, max == 4 ? 4 : 8), max == 4 ? "real" : "float", v); }
            case 0x6E: { r.U8(); int n = r.U8(); return (new(K.Money, 8), "money", n == 0 ? null : MoneyValue(r, n)); }
            case 0x6F: { r.U8(); int n = r.U8(); return (new(K.DateTime, 8), "datetime", n == 0 ? null : Conv.Fmt(DateTimeValue(r, n))); }
            case 0x24: { r.U8(); int n = r.U8(); return (new(K.Guid, 16), "uniqueidentifier", n == 0 ? null : new Guid(r.Bytes(16)).ToString().ToUpperInvariant()); }
            case 0x6A: case 0x6C: case 0x37: case 0x3F:
                {
                    r.U8(); int prec = r.U8(), scale = r.U8(); int n = r.U8();
                    var type = new TdsType(K.Decimal, 17) { Prec = prec, Scale = scale };
                    if (n == 0) return (type, $"decimal({prec},{scale})", null);
                    int sign = r.U8(); var mag = r.Bytes(n - 1);
                    var bi = new BigInteger(mag, isUnsigned: true);
                    var val = (decimal)bi / (decimal)Math.Pow(10, scale);
                    return (type, $"decimal({prec},{scale})", (double)(sign == 1 ? val : -val));
                }
            case 0x28: { int n = r.U8(); return (new(K.DateTime, 8), "date", n == 0 ? null : Conv.Fmt(new DateTime(1, 1, 1).AddDays(U24(r)))); }
            case 0x29: case 0x2A: case 0x2B:
                {
                    int scale = r.U8(); int n = r.U8();
                    if (n == 0) return (new(K.DateTime, 8), "datetime2", null);
                    int tlen = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    var tb = r.Bytes(tlen); long units = 0;
                    for (int i = tlen - 1; i >= 0; i--) units = units << 8 | tb[i];
                    long ticks = units * (long)Math.Pow(10, 7 - scale);
                    if (t == 0x29) return (new(K.Text), "time", new TimeSpan(ticks).ToString());
                    var dt = new DateTime(1, 1, 1).AddDays(U24(r)).AddTicks(ticks);
                    if (t == 0x2B) dt = dt.AddMinutes((short)r.U16());
                    return (new(K.DateTime, 8), "datetime2", Conv.Fmt(dt));
                }
            case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                {
                    int max = r.U16();
                    bool chars = t is 0xA7 or 0xAF or 0xE7 or 0xEF, unicode = t is 0xE7 or 0xEF;
                    if (chars) r.Bytes(5);
                    byte[] data;
                    if (max == 0xFFFF) data = r.Plp();
                    else { int n = r.U16(); data = n == 0xFFFF ? null : r.Bytes(n); }
                    var type = new TdsType(chars ? K.Text : K.Binary) { Max = max == 0xFFFF };
                    string tsql = (chars ? (unicode ? "nvarchar" : "varchar") : "varbinary") + (max == 0xFFFF ? "(max)" : $"({(unicode ? max / 2 : max)})");
                    if (data == null) return (type, tsql, null);
                    return (type, tsql, chars ? (unicode ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(1252).GetString(data)) : data);
                }
            case 0x22: case 0x23: case 0x63:
                {
                    r.I32();
                    if (t != 0x22) r.Bytes(5);
                    int n = r.I32();
                    byte[] data = n == -1 ? null : r.Bytes(n);
                    var type = new TdsType(t == 0x22 ? K.Binary : K.Text) { Max = true };
                    string tsql = t == 0x22 ? "image" : t == 0x23 ? "text" : "ntext";
                    if (data == null) return (type, tsql, null);
                    return (type, tsql, t == 0x22 ? data : t == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(1252).GetString(data));
                }
        }
        throw new SqlErr(8016, $"The incoming TDS parameter type 0x{t:X2} is not supported by the stand-in.");
    }

    static int U24(Rd r) => r.U8() | r.U8() << 8 | r.U8() << 16;

    static DateTime DateTimeValue(Rd r, int n)
    {
        if (n == 4) { int d = r.U16(), min = r.U16(); return Base1900.AddDays(d).AddMinutes(min); }
        int days = r.I32(); uint t = (uint)r.I32();
        return Base1900.AddDays(days).AddTicks((long)Math.Round(t * (TimeSpan.TicksPerSecond / 300.0) / 10000) * 10000);
    }

    static object MoneyValue(Rd r, int n)
    {
        long v = n == 4 ? r.I32() : ((long)r.I32() << 32) | (uint)r.I32();
        return (double)(v / 10000m);
    }
}

/// <summary>A client connection: TDS messages in, token streams out.</summary>
sealed partial class Session
{
    public const string ServerName = "SQLSTANDIN";
    public const string Version = "Microsoft SQL Server 2019 (RTM) - 15.0.2000.5 (X64) \n\tStand-in for SQL Server (TDS 7.4 on SQLite)\n";
    readonly TcpClient client;
    readonly NetworkStream ns;
    readonly int spid;
    int packetSize = 4096;
    TdsBuf w = new();

    public Session(TcpClient c, int id) { client = c; ns = c?.GetStream(); spid = id; }

    /// <summary>--exec: runs one batch in the database and prints what it returns; false on an error.</summary>
    public bool Execute(string database, string sql)
    {
        var found = Catalog.Find(database);
        if (found == null) { w.Error(911, $"Database '{database}' does not exist.", 16, "", 1); return false; }
        Open(loginDb = found);
        try { RunBatch(sql, new Ctx()); return true; }
        catch (Exception ex) { var e = AsSqlErr(ex); w.Error(e.Number, e.Message, e.Class, e.Proc ?? "", e.Line); return false; }
        finally { conn.Dispose(); }
    }

    public async Task Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = await Read();
                if (data == null) break;
                w = new TdsBuf();
                bool close = false;
                try
                {
                    if ((status & 0x08) != 0 && loginDb != null) Reset();
                    switch (type)
                    {
                        case 0x12: Prelogin(); break;
                        case 0x10: close = !Login(data); break;
                        case 0x01: Batch(data); break;
                        case 0x03: Rpc(data); break;
                        case 0x0E: TransactionManager(data); break;
                        case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                        default: w.Error(4002, "The incoming tabular data stream (TDS) protocol stream is incorrect.", 16, "", 1); w.Done(0xFD, 2, 0, 0); break;
                    }
                }
                catch (Exception e) when (e is not IOException and not SocketException)
                {
                    w = new TdsBuf();
                    w.Error(50000, e.Message, 16, "", 1);
                    w.Done(0xFD, 2, 0, 0);
                }
                await Send(w.Ms.ToArray());
                if (close) break;
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        finally
        {
            try { if (tranCount > 0) Exec("ROLLBACK"); } catch { }
            conn?.Dispose();
            client.Dispose();
        }
    }

    async Task<(int type, int status, byte[] data)> Read()
    {
        var hdr = new byte[8];
        var ms = new MemoryStream();
        int type = -1, status = 0;
        while (true)
        {
            if (!await ReadFull(hdr)) return (0, 0, null);
            int len = hdr[2] << 8 | hdr[3];
            if (type < 0) { type = hdr[0]; status = hdr[1]; }
            var body = new byte[Math.Max(0, len - 8)];
            if (!await ReadFull(body)) return (0, 0, null);
            ms.Write(body);
            if ((hdr[1] & 1) != 0) return (type, status, ms.ToArray());
        }
    }

    async Task<bool> ReadFull(byte[] buf)
    {
        for (int off = 0; off < buf.Length;)
        {
            int n = await ns.ReadAsync(buf.AsMemory(off));
            if (n == 0) return false;
            off += n;
        }
        return true;
    }

    async Task Send(byte[] data)
    {
        int max = packetSize - 8, off = 0, id = 1;
        var all = new MemoryStream();
        do
        {
            int n = Math.Min(max, data.Length - off);
            bool last = off + n >= data.Length;
            all.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(spid >> 8), (byte)spid, (byte)id++, 0 });
            all.Write(data, off, n);
            off += n;
        } while (off < data.Length);
        await ns.WriteAsync(all.ToArray());
    }

    void Prelogin()
    {
        // VERSION, ENCRYPTION (NOT_SUP: an OFF answer makes the client start TLS), INSTOPT, MARS.
        var opts = new (int token, byte[] data)[] {
            (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 0x02 }), (2, new byte[] { 0 }), (4, new byte[] { 0 }) };
        int off = opts.Length * 5 + 1;
        foreach (var (token, data) in opts) { w.U8(token); w.U8(off >> 8); w.U8(off); w.U8(data.Length >> 8); w.U8(data.Length); off += data.Length; }
        w.U8(0xFF);
        foreach (var (_, data) in opts) w.Raw(data);
    }

    bool Login(byte[] p)
    {
        string Str(int at) { int o = BitConverter.ToUInt16(p, at), n = BitConverter.ToUInt16(p, at + 2); return Encoding.Unicode.GetString(p, o, n * 2); }
        int size = BitConverter.ToInt32(p, 8);
        var user = Str(40);
        var database = Str(68);
        if (string.IsNullOrEmpty(database)) database = "master";
        var found = Catalog.Find(database);
        if (found == null)
        {
            w.Error(4060, $"Cannot open database \"{database}\" requested by the login. The login failed.", 11, "", 1);
            w.Error(18456, $"Login failed for user '{user}'.", 14, "", 1);
            w.Done(0xFD, 2, 0, 0);
            return false;
        }
        Open(found);
        loginDb = found;
        w.EnvChange(1, found, "master");
        w.EnvChange(7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, Array.Empty<byte>());
        w.EnvChange(2, "us_english", "");
        w.LoginAck();
        int newSize = size <= 0 ? 4096 : Math.Clamp(size, 512, 32767);
        w.EnvChange(4, newSize.ToString(CultureInfo.InvariantCulture), "4096");
        w.Done(0xFD, 0, 0, 0);
        packetSize = newSize;
        return true;
    }

    /// <summary>A pooled connection comes back: back to the login's database, no open transaction.</summary>
    void Reset()
    {
        if (tranCount > 0) { try { Exec("ROLLBACK"); } catch { } tranCount = 0; }
        if (!string.Equals(db, loginDb, StringComparison.OrdinalIgnoreCase) && Catalog.Find(loginDb) != null) Open(loginDb);
        w.EnvChange(18, Array.Empty<byte>(), Array.Empty<byte>());
    }

    void Batch(byte[] data)
    {
        var r = new Rd(data); r.SkipAllHeaders();
        var text = Encoding.Unicode.GetString(data, r.P, data.Length - r.P);
        try { RunBatch(text, new Ctx()); w.Done(0xFD, 0, 0, 0); }
        catch (Exception ex) when (ex is not IOException)
        {
            var e = AsSqlErr(ex);
            w.Error(e.Number, e.Message, e.Class, e.Proc ?? "", e.Line);
            w.Done(0xFD, 2, 0, 0);
        }
    }

    void Rpc(byte[] data)
    {
        var r = new Rd(data); r.SkipAllHeaders();
        while (r.More)
        {
            int nameLen = r.U16();
            string name = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "sp_unsupported") : r.Str(nameLen);
            r.U16(); // option flags
            var args = new List<Arg>();
            while (r.More && r.Peek != 0x80 && r.Peek != 0xFF && r.Peek != 0xFE)
            {
                var pname = r.Str(r.U8());
                int status = r.U8();
                var (type, tsql, value) = TdsType.ReadParam(r);
                args.Add(new Arg { Name = pname == "" ? null : pname, Output = (status & 1) != 0, Default = (status & 2) != 0, Type = tsql, Tds = type, Value = value });
            }
            if (r.More) r.U8();
            bool more = r.More, failed = false;
            try
            {
                var (ret, outs) = CallProc(StripName(name), args, null);
                w.ReturnStatus(ret);
                for (int i = 0; i < args.Count; i++)
                    if (args[i].Output) w.ReturnValue(i, args[i].Name ?? "", args[i].Tds.Fit(new[] { outs[i] }), outs[i]);
            }
            catch (Exception ex) when (ex is not IOException)
            {
                var e = AsSqlErr(ex);
                w.Error(e.Number, e.Message, e.Class, e.Proc ?? name, e.Line);
                failed = true;
            }
            w.Done(0xFE, (more ? 1 : 0) | (failed ? 2 : 0), 0, 0);
        }
    }

    static SqlErr AsSqlErr(Exception e) => e as SqlErr ?? new SqlErr(50000, $"Stand-in server error: {e.Message}");

    static string StripName(string name)
    {
        var last = name.Split('.').Last().Trim();
        return last.StartsWith('[') ? last[1..^1] : last;
    }

    void TransactionManager(byte[] data)
    {
        var r = new Rd(data); r.SkipAllHeaders();
        int req = r.U16();
        try
        {
            switch (req)
            {
                case 5: Begin(); break;
                case 7: Commit(); break;
                case 8: Rollback(); break;
                case 9: break; // save point
                default: throw new SqlErr(8517, "Distributed transactions are not supported by the stand-in.");
            }
            w.Done(0xFD, 0, 0, 0);
        }
        catch (SqlErr e) { w.Error(e.Number, e.Message, e.Class, "", 1); w.Done(0xFD, 2, 0, 0); }
    }
}
