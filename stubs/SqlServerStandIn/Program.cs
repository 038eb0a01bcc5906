// SqlServerStandIn: a stand-in for SQL Server, used for tests and tries. It is NOT part of the product.
// It speaks TDS 7.4 (the SQL Server wire protocol: PRELOGIN, TLS, LOGIN7, SQL batches, RPC, transactions,
// attention; MARS only with STANDIN_SQL_MARS=1) on 127.0.0.1 and keeps each database as a SQLite file,
// running the T-SQL it gets rewritten for SQLite (see TSql.cs).
// Settings (command line wins over environment):
//   --port N       / STANDIN_SQL_PORT      (default 14330)
//   --data DIR     / STANDIN_SQL_DATA      (default /tmp/sqlstandin): <db>.db files, standin.crt/.key
//   --login NAME   / STANDIN_SQL_LOGIN     (default sa)
//   --password PW  / STANDIN_SQL_PASSWORD  (default StandIn#Pass1)
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace SqlServerStandIn;

static class Program
{
    public static string DataDir, Login, Password;
    public static X509Certificate2 Cert;

    static string Setting(string[] args, string name, string env, string def)
    {
        int i = Array.IndexOf(args, "--" + name);
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        var v = Environment.GetEnvironmentVariable(env);
        return string.IsNullOrEmpty(v) ? def : v;
    }

    static int Main(string[] args)
    {
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        int port = int.Parse(Setting(args, "port", "STANDIN_SQL_PORT", "14330"));
        DataDir = Path.GetFullPath(Setting(args, "data", "STANDIN_SQL_DATA", "/tmp/sqlstandin"));
        Login = Setting(args, "login", "STANDIN_SQL_LOGIN", "sa");
        Password = Setting(args, "password", "STANDIN_SQL_PASSWORD", "StandIn#Pass1");
        Directory.CreateDirectory(DataDir);
        Cert = LoadOrMakeCert();
        Catalog.Init();
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SqlServerStandIn listening on 127.0.0.1:{port}, data {DataDir}, certificate {Path.Combine(DataDir, "standin.crt")}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new TdsConnection(client).Run()) { IsBackground = true }.Start();
        }
    }

    // Self-signed certificate for localhost/127.0.0.1, made at first start and kept as PEM in the data folder.
    static X509Certificate2 LoadOrMakeCert() =>
        StandInCert.LoadOrMake(Path.Combine(DataDir, "standin.crt"), Path.Combine(DataDir, "standin.key"), "CN=localhost", "localhost");
}
