// SmtpStandIn: a stand-in, used for tests and tries, for the SMTP server that 005 sends mail through (EmailService,
// NotificationService, a partner's own "host:port:ssl" SMTP settings). It is NOT part of the product.
// It speaks SMTP on 127.0.0.1: EHLO/HELO, STARTTLS (what System.Net.Mail's EnableSsl does), AUTH PLAIN and LOGIN,
// MAIL, RCPT, DATA, RSET, NOOP, QUIT. AUTH is optional, as 005 sends credentials only when it has them; a wrong
// user or password gets 535. Each accepted message is kept as <data>/mail/NNNNNN.eml (numbered in order), its
// envelope and session in four headers put before the message as received:
//   X-StandIn-Mail-From: a@b   X-StandIn-Rcpt-To: c@d, e@f (Bcc too)   X-StandIn-Auth: <user>|none   X-StandIn-Tls: true|false
// Settings (command line wins over environment):
//   --port N       / STANDIN_SMTP_PORT      (default 2525)
//   --data DIR     / STANDIN_SMTP_DATA      (default /tmp/smtpstandin): mail/, standin.crt/.key
//   --user NAME    / STANDIN_SMTP_USER      (default standin)
//   --password PW  / STANDIN_SMTP_PASSWORD  (default StandIn#Mail1)
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SmtpStandIn;

static class Program
{
    static string DataDir, MailDir, User, Password;
    static X509Certificate2 Cert;
    static int Seq;
    static readonly object SeqLock = new();

    static string Setting(string[] args, string name, string env, string def)
    {
        int i = Array.IndexOf(args, "--" + name);
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        var v = Environment.GetEnvironmentVariable(env);
        return string.IsNullOrEmpty(v) ? def : v;
    }

    static void Main(string[] args)
    {
        int port = int.Parse(Setting(args, "port", "STANDIN_SMTP_PORT", "2525"));
        DataDir = Path.GetFullPath(Setting(args, "data", "STANDIN_SMTP_DATA", "/tmp/smtpstandin"));
        User = Setting(args, "user", "STANDIN_SMTP_USER", "standin");
        Password = Setting(args, "password", "STANDIN_SMTP_PASSWORD", "StandIn#Mail1");
        MailDir = Path.Combine(DataDir, "mail");
        Directory.CreateDirectory(MailDir);
        Seq = Directory.GetFiles(MailDir, "*.eml").Select(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out var n) ? n : 0).DefaultIfEmpty(0).Max();
        Cert = LoadOrMakeCert();
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SmtpStandIn listening on 127.0.0.1:{port}, mail kept in {MailDir}, certificate {Path.Combine(DataDir, "standin.crt")}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using var _ = client;
        Stream stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.Latin1);
        bool tls = false;
        string helo = null, auth = null, from = null;
        var rcpt = new List<string>();
        void Say(string line)
        {
            var b = Encoding.Latin1.GetBytes(line + "\r\n");
            stream.Write(b, 0, b.Length);
            stream.Flush();
        }
        string Ask(string prompt) { Say("334 " + prompt); return reader.ReadLine(); }
        try
        {
            Say("220 localhost SmtpStandIn ESMTP ready");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int sp = line.IndexOf(' ');
                string verb = (sp < 0 ? line : line[..sp]).ToUpperInvariant(), arg = sp < 0 ? "" : line[(sp + 1)..].Trim();
                switch (verb)
                {
                    case "EHLO":
                    case "HELO":
                        if (arg == "") { Say("501 5.5.4 Syntax: " + verb + " hostname"); break; }
                        helo = arg; from = null; rcpt.Clear();
                        if (verb == "HELO") { Say("250 localhost"); break; }
                        Say("250-localhost greets " + arg);
                        Say("250-8BITMIME");
                        if (!tls) Say("250-STARTTLS");
                        Say("250 AUTH PLAIN LOGIN");
                        break;
                    case "STARTTLS":
                        if (tls) { Say("503 5.5.1 TLS already active"); break; }
                        Say("220 2.0.0 Ready to start TLS");
                        var ssl = new SslStream(stream, false);
                        // Mono's SmtpClient asks for TLS 1.0 (SslProtocols.Default); run.sh lowers OpenSSL's security level for it.
#pragma warning disable SYSLIB0039
                        ssl.AuthenticateAsServer(Cert, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12 | SslProtocols.Tls13, false);
#pragma warning restore SYSLIB0039
                        stream = ssl; reader = new StreamReader(ssl, Encoding.Latin1);
                        tls = true; helo = null; auth = null; from = null; rcpt.Clear();
                        break;
                    case "AUTH":
                        if (helo == null) { Say("503 5.5.1 EHLO first"); break; }
                        if (auth != null) { Say("503 5.5.1 Already authenticated"); break; }
                        var parts = arg.Split(' ', 2);
                        string mech = parts[0].ToUpperInvariant(), user, pass;
                        try
                        {
                            if (mech == "PLAIN")
                            {
                                var fields = B64(parts.Length > 1 ? parts[1] : Ask("")).Split('\0');
                                if (fields.Length != 3) throw new FormatException();
                                user = fields[1]; pass = fields[2];
                            }
                            else if (mech == "LOGIN")
                            {
                                user = B64(parts.Length > 1 ? parts[1] : Ask("VXNlcm5hbWU6"));
                                pass = B64(Ask("UGFzc3dvcmQ6"));
                            }
                            else { Say("504 5.5.4 Unrecognized authentication type"); break; }
                        }
                        catch (FormatException) { Say("501 5.5.2 Cannot decode response"); break; }
                        if (user == User && pass == Password) { auth = user; Say("235 2.7.0 Authentication successful"); }
                        else Say("535 5.7.8 Authentication credentials invalid");
                        break;
                    case "MAIL":
                        if (helo == null) Say("503 5.5.1 EHLO first");
                        else if (from != null) Say("503 5.5.1 Nested MAIL command");
                        else if (Address(arg, "FROM:") is { } f) { from = f; Say("250 2.1.0 Ok"); }
                        else Say("501 5.5.4 Syntax: MAIL FROM:<address>");
                        break;
                    case "RCPT":
                        if (from == null) Say("503 5.5.1 Need MAIL command");
                        else if (Address(arg, "TO:") is { Length: > 0 } t) { rcpt.Add(t); Say("250 2.1.5 Ok"); }
                        else Say("501 5.5.4 Syntax: RCPT TO:<address>");
                        break;
                    case "DATA":
                        if (rcpt.Count == 0) { Say("503 5.5.1 Need RCPT command"); break; }
                        Say("354 End data with <CR><LF>.<CR><LF>");
                        var msg = new StringBuilder();
                        msg.Append($"X-StandIn-Mail-From: {from}\r\nX-StandIn-Rcpt-To: {string.Join(", ", rcpt)}\r\n");
                        msg.Append($"X-StandIn-Auth: {auth ?? "none"}\r\nX-StandIn-Tls: {(tls ? "true" : "false")}\r\n");
                        while ((line = reader.ReadLine()) != null && line != ".")
                            msg.Append(line.StartsWith('.') ? line[1..] : line).Append("\r\n");
                        if (line == null) return;
                        Say("250 2.0.0 Ok: queued as " + Keep(msg.ToString()));
                        from = null; rcpt.Clear();
                        break;
                    case "RSET": from = null; rcpt.Clear(); Say("250 2.0.0 Ok"); break;
                    case "NOOP": Say("250 2.0.0 Ok"); break;
                    case "QUIT": Say("221 2.0.0 Bye"); return;
                    default: Say("502 5.5.2 Command not recognized"); break;
                }
            }
        }
        catch (Exception e) when (e is IOException or AuthenticationException or ObjectDisposedException)
        {
            Console.WriteLine("connection ended: " + e.GetBaseException().Message);
        }
    }

    static string B64(string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s ?? throw new FormatException()));

    // "FROM:<a@b> BODY=8BITMIME" gives "a@b" ("" for the null sender <>); null when the form is wrong.
    static string Address(string arg, string prefix)
    {
        if (!arg.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return null;
        var rest = arg[prefix.Length..].TrimStart();
        int end = rest.IndexOf('>');
        return rest.StartsWith('<') && end > 0 ? rest[1..end] : null;
    }

    // Writes the message to a temporary name first, so a reader never sees half a file.
    static string Keep(string message)
    {
        string name;
        lock (SeqLock) name = (++Seq).ToString("D6");
        string path = Path.Combine(MailDir, name + ".eml");
        File.WriteAllBytes(path + ".tmp", Encoding.Latin1.GetBytes(message));
        File.Move(path + ".tmp", path);
        Console.WriteLine($"kept {path}");
        return name;
    }

    // Self-signed certificate for localhost/127.0.0.1, made at first start and kept as PEM in the data folder;
    // trusting it is a step of its own (run.sh trust). 127.0.0.1 is a DNS name too: Mono matches a host given as an
    // address only against DNS names.
    static X509Certificate2 LoadOrMakeCert() =>
        StandInCert.LoadOrMake(Path.Combine(DataDir, "standin.crt"), Path.Combine(DataDir, "standin.key"),
            "CN=localhost, O=SmtpStandIn", "localhost", "127.0.0.1");
}
