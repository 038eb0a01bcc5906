// SqlServerStandIn (test stand-in for SQL Server, not part of the product): the TDS protocol side.
using System.Buffers.Binary;
using System.Net.Security;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Authentication;
using System.Text;

namespace SqlServerStandIn;

// Column / parameter type as sent on the wire.
enum K { Int, Bit, Float, Decimal, DateTime, Date, DateTime2, Guid, NVarChar, VarBinary }

record ColType(K Kind, int Len = 0, byte Prec = 0, byte Scale = 0)
{
    public bool Max => (Kind == K.NVarChar || Kind == K.VarBinary) && Len < 0;
    public static readonly ColType Int4 = new(K.Int, 4), Int8 = new(K.Int, 8), Text = new(K.NVarChar, 4000),
        TextMax = new(K.NVarChar, -1), Bin = new(K.VarBinary, 8000), BinMax = new(K.VarBinary, -1),
        F8 = new(K.Float, 8), Dt = new(K.DateTime, 8), BitT = new(K.Bit, 1);
}

class SqlError : Exception
{
    public int Number; public byte Class;
    public SqlError(int number, string msg, byte cls = 16) : base(msg) { Number = number; Class = cls; }
}

// Builds the token stream of one response.
class TokenWriter
{
    public MemoryStream Ms = new();
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    public void B(byte b) => Ms.WriteByte(b);
    public void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); Ms.Write(s); }
    public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); Ms.Write(s); }
    public void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); Ms.Write(s); }
    public void Bytes(byte[] b) => Ms.Write(b);
    public void BVar(string s) { s ??= ""; B((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVar(string s) { s ??= ""; U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    // Writes a token with a 2-byte length prefix.
    public void Sized(byte token, Action<TokenWriter> body)
    {
        var t = new TokenWriter(); body(t);
        B(token); U16((int)t.Ms.Length); t.Ms.WriteTo(Ms);
    }
    public void EnvChange(byte type, string nv, string ov) => Sized(0xE3, t => { t.B(type); t.BVar(nv); t.BVar(ov); });
    public void EnvChangeBin(byte type, byte[] nv, byte[] ov) => Sized(0xE3, t =>
    { t.B(type); t.B((byte)nv.Length); t.Bytes(nv); t.B((byte)ov.Length); t.Bytes(ov); });
    public void Error(int number, string msg, byte cls, bool info = false) => Sized(info ? (byte)0xAB : (byte)0xAA, t =>
    { t.I32(number); t.B(1); t.B(cls); t.UsVar(msg); t.BVar("STANDIN"); t.BVar(""); t.I32(1); });
    public void Done(byte token, int status, int curCmd, long count)
    { B(token); U16(status); U16(curCmd); I64(count); }

    public void TypeInfo(ColType c)
    {
        switch (c.Kind)
        {
            case K.Int: B(0x26); B((byte)c.Len); break;
            case K.Bit: B(0x68); B(1); break;
            case K.Float: B(0x6D); B(8); break;
            case K.Decimal: B(0x6A); B(17); B(c.Prec); B(c.Scale); break;
            case K.DateTime: B(0x6F); B(8); break;
            case K.Date: B(0x28); break;
            case K.DateTime2: B(0x2A); B(7); break;
            case K.Guid: B(0x24); B(16); break;
            case K.NVarChar: B(0xE7); U16(c.Max ? 0xFFFF : Math.Min(8000, c.Len * 2)); Bytes(Collation); break;
            case K.VarBinary: B(0xA5); U16(c.Max ? 0xFFFF : Math.Min(8000, c.Len)); break;
        }
    }

    // Writes a value converted by Values.To(...) already (or null).
    public void Value(ColType c, object v)
    {
        if (c.Max)
        {
            if (v == null) { I64(-1); return; }
            byte[] data = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
            I64(data.Length);
            if (data.Length > 0) { I32(data.Length); Bytes(data); }
            I32(0); return;
        }
        if (v == null)
        {
            if (c.Kind == K.NVarChar || c.Kind == K.VarBinary) U16(0xFFFF); else B(0);
            return;
        }
        switch (c.Kind)
        {
            case K.Int:
                B((byte)c.Len); long l = (long)v;
                if (c.Len == 1) B((byte)l); else if (c.Len == 2) U16((int)l); else if (c.Len == 4) I32((int)l); else I64(l);
                break;
            case K.Bit: B(1); B((bool)v ? (byte)1 : (byte)0); break;
            case K.Float: B(8); I64(BitConverter.DoubleToInt64Bits((double)v)); break;
            case K.Decimal:
                {
                    B(17); decimal d = (decimal)v;
                    B(d < 0 ? (byte)0 : (byte)1);
                    var big = new BigInteger(Math.Round(Math.Abs(d) * Pow10(c.Scale)));
                    var mag = new byte[16]; big.TryWriteBytes(mag, out _, isUnsigned: true);
                    Bytes(mag); break;
                }
            case K.DateTime:
                {
                    var dt = (DateTime)v; B(8);
                    I32((int)(dt.Date - new DateTime(1900, 1, 1)).TotalDays);
                    I32((int)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                    break;
                }
            case K.Date: B(3); Date3((DateTime)v); break;
            case K.DateTime2:
                {
                    var dt = (DateTime)v; B(8);
                    long t = dt.TimeOfDay.Ticks; for (int i = 0; i < 5; i++) B((byte)(t >> (8 * i)));
                    Date3(dt); break;
                }
            case K.Guid: B(16); Bytes(((Guid)v).ToByteArray()); break;
            case K.NVarChar: { var b = Encoding.Unicode.GetBytes((string)v); U16(b.Length); Bytes(b); break; }
            case K.VarBinary: { var b = (byte[])v; U16(b.Length); Bytes(b); break; }
        }
    }
    void Date3(DateTime dt) { int days = (int)(dt.Date - DateTime.MinValue).TotalDays; B((byte)days); B((byte)(days >> 8)); B((byte)(days >> 16)); }
    static decimal Pow10(int n) { decimal r = 1; while (n-- > 0) r *= 10; return r; }

    public void ColMetadata(IList<(string Name, ColType Type)> cols)
    {
        B(0x81); U16(cols.Count);
        foreach (var (name, type) in cols) { I32(0); U16(0x0009); TypeInfo(type); BVar(name); }
    }
    public void Row(IList<(string Name, ColType Type)> cols, object[] row)
    {
        B(0xD1);
        for (int i = 0; i < cols.Count; i++) Value(cols[i].Type, row[i]);
    }
}

// Reads the request payloads.
class Reader
{
    public byte[] D; public int P;
    public Reader(byte[] d, int p = 0) { D = d; P = p; }
    public bool End => P >= D.Length;
    public byte B() => D[P++];
    public int U16() { int v = BinaryPrimitives.ReadUInt16LittleEndian(D.AsSpan(P)); P += 2; return v; }
    public int I32() { int v = BinaryPrimitives.ReadInt32LittleEndian(D.AsSpan(P)); P += 4; return v; }
    public long I64() { long v = BinaryPrimitives.ReadInt64LittleEndian(D.AsSpan(P)); P += 8; return v; }
    public byte[] Take(int n) { var r = D.AsSpan(P, n).ToArray(); P += n; return r; }
    public string Ucs(int chars) { var s = Encoding.Unicode.GetString(D, P, chars * 2); P += chars * 2; return s; }
    public string BVar() => Ucs(B());
    public string UsVar() => Ucs(U16());

    // TYPE_INFO of an RPC parameter: returns the type as this server models it plus what is needed to read the value.
    public (ColType Type, byte Tds, int Len, byte Scale, Encoding Enc) TypeInfo()
    {
        byte t = B();
        switch (t)
        {
            case 0x30: return (new(K.Int, 1), t, 1, 0, null);
            case 0x34: return (new(K.Int, 2), t, 2, 0, null);
            case 0x38: return (ColType.Int4, t, 4, 0, null);
            case 0x7F: return (ColType.Int8, t, 8, 0, null);
            case 0x32: return (ColType.BitT, t, 1, 0, null);
            case 0x3B: return (ColType.F8, t, 4, 0, null);
            case 0x3E: return (ColType.F8, t, 8, 0, null);
            case 0x3A: return (ColType.Dt, t, 4, 0, null);
            case 0x3D: return (ColType.Dt, t, 8, 0, null);
            case 0x3C: return (new(K.Decimal, 17, 19, 4), t, 8, 0, null);
            case 0x7A: return (new(K.Decimal, 17, 10, 4), t, 4, 0, null);
            case 0x26: { int l = B(); return (l == 8 ? ColType.Int8 : new(K.Int, l), t, l, 0, null); }
            case 0x68: B(); return (ColType.BitT, t, 1, 0, null);
            case 0x6D: B(); return (ColType.F8, t, 8, 0, null);
            case 0x6E: B(); return (new(K.Decimal, 17, 19, 4), t, 0, 0, null);
            case 0x6F: B(); return (ColType.Dt, t, 0, 0, null);
            case 0x6A: case 0x6C: { B(); byte p = B(), s = B(); return (new(K.Decimal, 17, p, s), t, 0, s, null); }
            case 0x24: B(); return (new(K.Guid, 16), t, 0, 0, null);
            case 0x28: return (new(K.Date, 3), t, 0, 0, null);
            case 0x29: case 0x2A: case 0x2B: { byte s = B(); return (new(K.DateTime2, 8), t, 0, s, null); }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                {
                    int len = U16(); var coll = Take(5);
                    bool uni = t == 0xE7 || t == 0xEF;
                    var enc = uni ? Encoding.Unicode : CollationEncoding(coll);
                    int chars = len == 0xFFFF ? -1 : uni ? len / 2 : len;
                    return (new(K.NVarChar, chars), t, len, 0, enc);
                }
            case 0xA5: case 0xAD: { int len = U16(); return (new(K.VarBinary, len == 0xFFFF ? -1 : len), t, len, 0, null); }
            case 0x23: case 0x63: { I32(); var coll = Take(5); return (ColType.TextMax, t, -2, 0, t == 0x63 ? Encoding.Unicode : CollationEncoding(coll)); }
            case 0x22: I32(); return (ColType.BinMax, t, -2, 0, null);
            case 0xF1: { if (B() != 0) { BVar(); BVar(); UsVar(); } return (ColType.TextMax, t, 0xFFFF, 0, Encoding.Unicode); }
            default: throw new SqlError(8009, $"The incoming TDS RPC parameter type 0x{t:X2} is not supported by the stand-in.");
        }
    }
    static Encoding CollationEncoding(byte[] coll)
    {
        int lcid = coll[0] | coll[1] << 8 | (coll[2] & 0x0F) << 16;
        if ((coll[3] & 0x04) != 0) return Encoding.UTF8; // UTF-8 flag
        try { return lcid == 0 ? Encoding.GetEncoding(1252) : Encoding.GetEncoding(new System.Globalization.CultureInfo(lcid).TextInfo.ANSICodePage); }
        catch { return Encoding.GetEncoding(1252); }
    }

    public object Value((ColType Type, byte Tds, int Len, byte Scale, Encoding Enc) ti)
    {
        var (type, t, len, scale, enc) = ti;
        switch (t)
        {
            case 0x30: case 0x34: case 0x38: case 0x7F: case 0x32: case 0x3B: case 0x3E: case 0x3A: case 0x3D: case 0x3C: case 0x7A:
                return Fixed(t, len);
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD: case 0xF1:
                {
                    byte[] data;
                    if (len == 0xFFFF) data = ReadPlp();
                    else { int n = U16(); data = n == 0xFFFF ? null : Take(n); }
                    if (data == null) return null;
                    return enc == null ? data : enc.GetString(data);
                }
            case 0x23: case 0x63: case 0x22:
                {
                    int n = I32(); if (n == -1) return null;
                    var data = Take(n); return enc == null ? data : enc.GetString(data);
                }
        }
        int l = B();
        if (l == 0) return null;
        switch (t)
        {
            case 0x26: return Fixed(l == 1 ? (byte)0x30 : l == 2 ? (byte)0x34 : l == 4 ? (byte)0x38 : (byte)0x7F, l);
            case 0x68: return B() != 0;
            case 0x6D: return Fixed(l == 4 ? (byte)0x3B : (byte)0x3E, l);
            case 0x6E: return Fixed(l == 4 ? (byte)0x7A : (byte)0x3C, l);
            case 0x6F: return Fixed(l == 4 ? (byte)0x3A : (byte)0x3D, l);
            case 0x6A: case 0x6C:
                {
                    bool pos = B() == 1; var mag = new BigInteger(Take(l - 1), isUnsigned: true);
                    decimal d = (decimal)mag; for (int i = 0; i < scale; i++) d /= 10;
                    return pos ? d : -d;
                }
            case 0x24: return new Guid(Take(16));
            case 0x28: return Date3();
            case 0x29: case 0x2A: case 0x2B:
                {
                    int tl = l - (t == 0x29 ? 0 : 3) - (t == 0x2B ? 2 : 0);
                    long units = 0; for (int i = 0; i < tl; i++) units |= (long)B() << (8 * i);
                    long ticks = units; for (int i = scale; i < 7; i++) ticks *= 10;
                    if (t == 0x29) return new DateTime(1900, 1, 1).AddTicks(ticks);
                    var dt = Date3().AddTicks(ticks);
                    if (t == 0x2B) { short off = (short)U16(); dt = dt.AddMinutes(off); }
                    return dt;
                }
        }
        throw new SqlError(8009, "Unsupported parameter type.");
    }
    DateTime Date3() { int d = B() | B() << 8 | B() << 16; return DateTime.MinValue.AddDays(d); }
    byte[] ReadPlp()
    {
        long total = I64();
        if (total == -1) return null;
        var ms = new MemoryStream();
        for (int n; (n = I32()) != 0; P += n) ms.Write(D, P, n);
        return ms.ToArray();
    }
    object Fixed(byte t, int len)
    {
        switch (t)
        {
            case 0x30: return (long)B();
            case 0x34: return (long)(short)U16();
            case 0x38: return (long)I32();
            case 0x7F: return I64();
            case 0x32: return B() != 0;
            case 0x3B: { var f = BitConverter.Int32BitsToSingle(I32()); return (double)f; }
            case 0x3E: return BitConverter.Int64BitsToDouble(I64());
            case 0x3A: { int days = U16(), mins = U16(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
            case 0x3D: { int days = I32(); uint ticks = (uint)I32(); return new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(ticks * (TimeSpan.TicksPerSecond / 300.0))); }
            case 0x3C: { long hi = I32(); uint lo = (uint)I32(); return ((hi << 32) | lo) / 10000m; }
            case 0x7A: return I32() / 10000m;
        }
        throw new SqlError(8009, "Unsupported parameter type.");
    }
}

// TLS during the handshake travels inside TDS PRELOGIN packets; afterwards the TLS records flow directly.
class TdsTlsStream : Stream
{
    readonly Stream inner; public bool Handshake = true; byte[] buf = Array.Empty<byte>(); int pos;
    public TdsTlsStream(Stream s) => inner = s;
    public override int Read(byte[] b, int o, int c)
    {
        if (!Handshake) return inner.Read(b, o, c);
        if (pos == buf.Length)
        {
            var h = new byte[8]; inner.ReadExactly(h);
            buf = new byte[(h[2] << 8 | h[3]) - 8]; inner.ReadExactly(buf); pos = 0;
        }
        int n = Math.Min(c, buf.Length - pos); Array.Copy(buf, pos, b, o, n); pos += n; return n;
    }
    public override void Write(byte[] b, int o, int c)
    {
        if (!Handshake) { inner.Write(b, o, c); return; }
        while (c > 0)
        {
            int n = Math.Min(c, 4088); var p = new byte[n + 8];
            p[0] = 0x12; p[1] = 1; p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
            Array.Copy(b, o, p, 8, n); inner.Write(p); o += n; c -= n;
        }
    }
    public override void Flush() => inner.Flush();
    public override bool CanRead => true; public override bool CanWrite => true; public override bool CanSeek => false;
    public override long Length => throw new NotSupportedException();
    public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    public override long Seek(long o, SeekOrigin s) => throw new NotSupportedException();
    public override void SetLength(long v) => throw new NotSupportedException();
}

class MarsSession { public int Id; public uint SendSeq, RecvSeq; public MemoryStream Buf = new(); public byte Type; public byte Status; }

partial class TdsConnection
{
    readonly TcpClient tcp; Stream raw, io; int packetSize = 4096; byte packetId;
    bool mars; readonly Dictionary<int, MarsSession> sessions = new();
    public Session S; public static readonly bool Trace = Environment.GetEnvironmentVariable("STANDIN_SQL_TRACE") != null; static int spidSeq = 50; readonly int spid = Interlocked.Increment(ref spidSeq);

    public TdsConnection(TcpClient c) { tcp = c; tcp.NoDelay = true; }

    public void Run()
    {
        try
        {
            raw = io = tcp.GetStream();
            var (type, _, data) = ReadPlain();
            if (Trace) Console.Error.WriteLine($"connection {spid}: prelogin {Convert.ToHexString(data)}");
            if (type != 0x12) return;
            byte enc = PreLogin(data);
            if (enc != 2)
            {
                var tls = new TdsTlsStream(raw);
                var ssl = new SslStream(tls, true);
                ssl.AuthenticateAsServer(Program.Cert, false, SslProtocols.None, false);
                tls.Handshake = false; io = ssl;
            }
            while (true)
            {
                MarsSession ms = null; byte t, status; byte[] msg;
                if (mars) { (ms, msg) = ReadMars(); if (ms == null) continue; t = ms.Type; status = ms.Status; }
                else (t, status, msg) = ReadPlain();
                var w = new TokenWriter();
                if (t == 0x10) { if (!Login7(msg, w)) { Send(ms, w); return; } }
                else if (S == null) return;
                else
                {
                    if ((status & 0x18) != 0) S.Reset();
                    try
                    {
                        if (t == 0x01) S.SqlBatch(msg, w);
                        else if (t == 0x03) S.Rpc(msg, w);
                        else if (t == 0x0E) S.TransMgr(msg, w);
                        else if (t == 0x06) w.Done(0xFD, 0x20, 0, 0);
                        else throw new SqlError(4002, $"The incoming tabular data stream (TDS) packet type {t} is not supported.");
                    }
                    catch (SqlError e) { w.Error(e.Number, e.Message, e.Class); w.Done(0xFD, 2, 0, 0); }
                }
                Send(ms, w);
            }
        }
        catch (Exception e) when (e is IOException || e is EndOfStreamException || e is ObjectDisposedException || e is SocketException || e is AuthenticationException)
        {
            if (e is AuthenticationException) Console.Error.WriteLine("TLS handshake failed: " + e.Message);
        }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { S?.Close(); tcp.Close(); }
    }

    (byte Type, byte Status, byte[] Data) ReadPlain()
    {
        var ms = new MemoryStream(); var h = new byte[8]; byte type, status;
        do
        {
            io.ReadExactly(h); type = h[0]; status = h[1];
            int len = (h[2] << 8 | h[3]) - 8; var p = new byte[len]; io.ReadExactly(p); ms.Write(p);
        } while ((status & 1) == 0);
        return (type, h[1], ms.ToArray());
    }

    // One SMP packet; returns a session and its message once a whole TDS message has arrived.
    (MarsSession, byte[]) ReadMars()
    {
        var h = new byte[16]; io.ReadExactly(h);
        byte flags = h[1]; int sid = h[2] | h[3] << 8; int len = BinaryPrimitives.ReadInt32LittleEndian(h.AsSpan(4));
        uint seq = BinaryPrimitives.ReadUInt32LittleEndian(h.AsSpan(8));
        var payload = new byte[len - 16]; io.ReadExactly(payload);
        if (Trace) Console.Error.WriteLine($"smp flags={flags} sid={sid} len={len} seq={seq} wnd={BinaryPrimitives.ReadUInt32LittleEndian(h.AsSpan(12))} tds={(payload.Length > 1 ? payload[0] + "/" + payload[1] : "")}");
        if ((flags & 0x01) != 0) { sessions[sid] = new MarsSession { Id = sid }; return (null, null); }
        if ((flags & 0x04) != 0) { sessions.Remove(sid); return (null, null); }
        if ((flags & 0x08) == 0 || !sessions.TryGetValue(sid, out var s)) return (null, null);
        s.RecvSeq = seq;
        s.Type = payload[0]; s.Status = payload[1];
        s.Buf.Write(payload, 8, payload.Length - 8);
        if ((payload[1] & 1) == 0) { SmpHeader(s, 0x02, 0); io.Flush(); return (null, null); }
        var msg = s.Buf.ToArray(); s.Buf = new MemoryStream();
        return (s, msg);
    }

    void SmpHeader(MarsSession s, byte flags, int len)
    {
        var h = new byte[16]; h[0] = 0x53; h[1] = flags; h[2] = (byte)s.Id; h[3] = (byte)(s.Id >> 8);
        BinaryPrimitives.WriteInt32LittleEndian(h.AsSpan(4), len + 16);
        BinaryPrimitives.WriteUInt32LittleEndian(h.AsSpan(8), s.SendSeq);
        BinaryPrimitives.WriteUInt32LittleEndian(h.AsSpan(12), s.RecvSeq + 4);
        io.Write(h);
    }

    void Send(MarsSession s, TokenWriter w, byte type = 0x04)
    {
        var data = w.Ms.ToArray(); int max = packetSize - 8, off = 0;
        do
        {
            int n = Math.Min(max, data.Length - off); bool last = off + n >= data.Length;
            var p = new byte[n + 8];
            p[0] = type; p[1] = last ? (byte)1 : (byte)0; p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
            p[4] = (byte)(spid >> 8); p[5] = (byte)spid; p[6] = ++packetId;
            Array.Copy(data, off, p, 8, n);
            if (s != null) { s.SendSeq++; SmpHeader(s, 0x08, p.Length); }
            io.Write(p); off += n;
        } while (off < data.Length);
        io.Flush();
    }

    byte PreLogin(byte[] d)
    {
        byte enc = 2; bool wantMars = false;
        for (int i = 0; d[i] != 0xFF; i += 5)
        {
            int off = d[i + 1] << 8 | d[i + 2], len = d[i + 3] << 8 | d[i + 4];
            if (d[i] == 1 && len > 0) enc = d[off];
            if (d[i] == 4 && len > 0) wantMars = d[off] == 1;
        }
        byte reply = enc switch { 0 => 3, 1 or 3 => 1, _ => 2 };
        if (Environment.GetEnvironmentVariable("STANDIN_SQL_NOTLS") != null) reply = 2;
        // MARS is offered only when STANDIN_SQL_MARS=1: the managed SNI of SqlClient under Mono hangs on MARS
        // (its first asynchronous read holds the lock its SYN needs), and declining it is allowed by the protocol.
        mars = wantMars && Environment.GetEnvironmentVariable("STANDIN_SQL_MARS") == "1";
        var opts = new (byte Id, byte[] Val)[]
        {
            (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new[] { reply }), (2, new byte[] { 0 }),
            (3, new byte[4]), (4, new[] { mars ? (byte)1 : (byte)0 }),
        };
        var w = new TokenWriter(); int pos = opts.Length * 5 + 1;
        foreach (var (id, val) in opts) { w.B(id); w.B((byte)(pos >> 8)); w.B((byte)pos); w.B(0); w.B((byte)val.Length); pos += val.Length; }
        w.B(0xFF);
        foreach (var (_, val) in opts) w.Bytes(val);
        Send(null, w);
        return reply;
    }

    bool Login7(byte[] d, TokenWriter w)
    {
        var r = new Reader(d);
        int psize = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(8));
        string Field(int at) { int off = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(at)), len = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(at + 2)); r.P = off; return r.Ucs(len); }
        string user = Field(40), db = Field(68);
        int poff = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(44)), plen = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(46));
        var pw = new byte[plen * 2];
        for (int i = 0; i < pw.Length; i++) { byte b = (byte)(d[poff + i] ^ 0xA5); pw[i] = (byte)(b >> 4 | b << 4); }
        string password = Encoding.Unicode.GetString(pw);
        if (!string.Equals(user, Program.Login, StringComparison.OrdinalIgnoreCase) || password != Program.Password)
        {
            w.Error(18456, $"Login failed for user '{user}'.", 14); w.Done(0xFD, 2, 0, 0); return false;
        }
        if (string.IsNullOrEmpty(db)) db = "master";
        var name = Catalog.Find(db);
        if (name == null)
        {
            w.Error(4060, $"Cannot open database \"{db}\" requested by the login. The login failed.", 11);
            w.Error(18456, $"Login failed for user '{user}'.", 14); w.Done(0xFD, 2, 0, 0); return false;
        }
        S = new Session(name, user, spid);
        packetSize = psize <= 0 ? 4096 : Math.Clamp(psize, 512, 32767);
        w.EnvChange(1, name, "master");
        w.EnvChangeBin(7, TokenWriter.Collation, Array.Empty<byte>());
        w.EnvChange(2, "us_english", "");
        w.Sized(0xAD, t => { t.B(1); t.B(0x74); t.B(0); t.B(0); t.B(4); t.BVar("Microsoft SQL Server"); t.B(15); t.B(0); t.B(0x07); t.B(0xD0); });
        w.EnvChange(4, packetSize.ToString(), "4096");
        w.Done(0xFD, 0, 0, 0);
        return true;
    }
}
