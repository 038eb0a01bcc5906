using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ConfigurationManagementLib;
using Microsoft.Data.SqlClient;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;
using Xunit;

namespace SystemUpdateAppCore.Tests
{
    /// <summary>Databases on the SQL Server stand-in (stubs/SqlServerStandIn, started by test.sh).</summary>
    internal static class StandIn
    {
        private static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;
        public static readonly string Server = "localhost," + Env("STANDIN_SQL_PORT", "14330");
        public static readonly string Login = Env("STANDIN_SQL_LOGIN", "sa"), Password = Env("STANDIN_SQL_PASSWORD", "StandIn#Pass1");

        public static string Conn(string db, string password = null) => Util.BuildSqlServerConnectionString(Server, db, Login, password ?? Password);

        /// <summary>A new database with a unique name holding the given tables.</summary>
        public static string Database(string tables)
        {
            var db = "sua" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Util.CreateSqlServerDatabase(Conn("master"), db);
            Assert.True(Util.ExecuteSqlScriptWithTransaction(Conn(db), tables, out var failed, null), failed);
            return db;
        }

        public static object Scalar(string db, string sql, params object[] values)
        {
            using (var conn = new SqlConnection(Conn(db)))
            using (var cmd = new SqlCommand(sql, conn))
            {
                conn.Open();
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }
    }

    /// <summary>Upgrade Installation on a sample installation whose database is on the stand-in.</summary>
    public class InPlaceUpdateTests
    {
        private readonly string _root = Sample.NewFolder();
        private readonly TestLogger _log = new TestLogger();
        private readonly TestDialogs _dialogs = new TestDialogs();
        private readonly string _db = StandIn.Database("CREATE TABLE Setting (Name NVARCHAR(50))");
        private readonly string _production;

        public InPlaceUpdateTests()
        {
            _production = Sample.Installation(_root, "PelreZa", StandIn.Server, _db);
            Directory.CreateDirectory(Path.Combine(_production, "MfaServer", "bin"));
            File.WriteAllText(Path.Combine(_production, "MfaServer", "bin", "Mfa.dll"), "old");
            _dialogs.Sql = new SqlConnectionResult { ConnectionString = StandIn.Conn(_db), IsConnected = true };
        }

        /// <summary>A package folder (inside pkg/) with DatabaseUpgrade/mfa_db_update.sql and Server Update/MfaServer/bin/Mfa.dll.</summary>
        private string Package(string script, bool withServerUpdate = true)
        {
            var folder = Path.Combine(_root, "pkg", "Upgrade_24_3");
            Directory.CreateDirectory(Path.Combine(folder, "DatabaseUpgrade"));
            File.WriteAllText(Path.Combine(folder, "DatabaseUpgrade", "mfa_db_update.sql"), script);
            var bin = Path.Combine(folder, withServerUpdate ? "Server Update" : "Other", "MfaServer", "bin");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "Mfa.dll"), "new");
            _dialogs.Package = new UpgradeDialogResult { UpgradeSourcePath = folder, DestinationFolderPath = folder, SelectedSourceType = GetUpgradeFilePathDialog.SourceType.Folder };
            return folder;
        }

        private Task<bool> Run(bool preview = false) =>
            new UpdateManager(_log, _dialogs).ExecuteOperationAsync(SystemUpdateOptions.InPlace,
                new UpdateContext { CurrentProductionFolder = _production, IsPreviewMode = preview });

        private string Dll() => File.ReadAllText(Path.Combine(_production, "MfaServer", "bin", "Mfa.dll"));
        private int Rows() => (int)StandIn.Scalar(_db, "SELECT COUNT(*) FROM Setting");
        private string[] Backups() => Directory.GetFiles(_root, "PelreZa_System_backup_*.zip");

        [Theory]
        [InlineData(GetUpgradeFilePathDialog.SourceType.Folder)]
        [InlineData(GetUpgradeFilePathDialog.SourceType.Zip)]
        [InlineData(GetUpgradeFilePathDialog.SourceType.Url)]
        public async Task UpgradesConfigDatabaseAndFilesAfterBackup(GetUpgradeFilePathDialog.SourceType source)
        {
            var folder = Package("INSERT INTO Setting (Name) VALUES ('a')\nGO\nINSERT INTO Setting (Name) VALUES ('b')\n");
            var zip = Path.Combine(_root, "Upgrade_24_3.zip");
            ZipFile.CreateFromDirectory(Path.GetDirectoryName(folder), zip);
            var extract = Path.Combine(_root, "extract");
            using (var http = new HttpListener())
            {
                var url = $"http://127.0.0.1:{new Random().Next(20000, 40000)}/";
                http.Prefixes.Add(url);
                http.Start();
                http.GetContextAsync().ContinueWith(t => { var bytes = File.ReadAllBytes(zip); t.Result.Response.OutputStream.Write(bytes, 0, bytes.Length); t.Result.Response.Close(); });
                if (source != GetUpgradeFilePathDialog.SourceType.Folder)
                    _dialogs.Package = new UpgradeDialogResult { UpgradeSourcePath = source == GetUpgradeFilePathDialog.SourceType.Zip ? zip : url + "Upgrade_24_3.zip", DestinationFolderPath = extract, SelectedSourceType = source };

                Assert.True(await Run(), string.Join("\n", _log.Lines));
            }

            Assert.Equal(2, Rows());
            Assert.Equal("new", Dll());
            Assert.Contains("ApiServer.InternalBaseURL", File.ReadAllText(Path.Combine(_production, "Saml2Idp", "web.config")));
            Assert.True(File.Exists(Path.Combine(_production, "MfaServer", "web.config-bkup")));
            using (var archive = ZipFile.OpenRead(Assert.Single(Backups())))
                Assert.Contains(archive.Entries, e => e.FullName.Replace('\\', '/').EndsWith("MfaServer/bin/Mfa.dll"));
            // The extracted copy is removed; a package folder used in place is kept.
            Assert.True(Directory.Exists(folder) && (!Directory.Exists(extract) || Directory.GetDirectories(extract).Length == 0));
        }

        [Fact]
        public async Task SecondUpgradeOfTheSameInstallationReplacesTheBackups()
        {
            Package("INSERT INTO Setting (Name) VALUES ('a')");
            Assert.True(await Run(), string.Join("\n", _log.Lines));
            Package("INSERT INTO Setting (Name) VALUES ('b')");
            await Task.Delay(1000); // the backup zip is named to the second

            Assert.True(await Run(), string.Join("\n", _log.Lines));

            Assert.Equal(2, Rows());
            Assert.Contains("ApiServer.InternalBaseURL", File.ReadAllText(Path.Combine(_production, "MfaServer", "web.config-bkup")));
        }

        [Fact]
        public async Task FailingStatementRollsBackTheScriptAndIsReported()
        {
            Package("INSERT INTO Setting (Name) VALUES ('a')\nGO\nINSERT INTO Missing (Name) VALUES ('b')\n");
            var config = File.ReadAllText(Path.Combine(_production, "Saml2Idp", "web.config"));

            Assert.False(await Run());

            Assert.Equal(0, Rows());
            Assert.Equal(config, File.ReadAllText(Path.Combine(_production, "Saml2Idp", "web.config")));
            Assert.False(Directory.Exists(Path.Combine(_production, Path.GetFileName(_production))));
            Assert.Contains(_log.Lines, l => l.Contains("Last statement was INSERT INTO Missing"));
            Assert.Equal("old", Dll());
        }

        [Fact]
        public async Task PackageWithoutServerUpdateFolderCopiesNothing()
        {
            Package("INSERT INTO Setting (Name) VALUES ('a')", withServerUpdate: false);

            Assert.False(await Run());

            Assert.Contains(_log.Lines, l => l.Contains("Server Update folder not found"));
            Assert.Equal("old", Dll());
        }

        [Fact]
        public async Task NoUpgradeTemplateStopsBeforeAnyChange()
        {
            Package("INSERT INTO Setting (Name) VALUES ('a')");
            // A file named Templates: no template there, and none can be extracted there.
            var templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
            if (Directory.Exists(templates))
                Directory.Delete(templates, true);
            File.WriteAllText(templates, "");
            try
            {
                Assert.False(await Run());
            }
            finally
            {
                File.Delete(templates);
            }

            Assert.Contains(_log.Lines, l => l.Contains("upgrade template not found"));
            Assert.Equal(0, Rows());
            Assert.Equal("old", Dll());
        }

        [Fact]
        public async Task NoConnectionStopsBeforeAnyChange()
        {
            Package("INSERT INTO Setting (Name) VALUES ('a')");
            _dialogs.Sql = null;

            Assert.False(await Run());

            Assert.Equal(0, Rows());
            Assert.Empty(Backups());
            Assert.False(File.Exists(Path.Combine(_production, "MfaServer", "web.config-bkup")));
        }

        [Fact]
        public async Task ConnectionThatFailsStopsTheDatabaseStep()
        {
            Package("INSERT INTO Setting (Name) VALUES ('a')");
            _dialogs.Sql = new SqlConnectionResult { ConnectionString = StandIn.Conn(_db, "wrong"), IsConnected = true };

            Assert.False(await Run());

            Assert.Contains(_log.Lines, l => l.Contains("Error during database upgrade"));
            Assert.Equal("old", Dll());
        }

        [Fact]
        public async Task PreviewRunsTheScriptAndCopiesFilesButLeavesWebConfigs()
        {
            Package("INSERT INTO Setting (Name) VALUES ('a')");
            var config = File.ReadAllText(Path.Combine(_production, "MfaServer", "web.config"));

            Assert.True(await Run(preview: true), string.Join("\n", _log.Lines));

            Assert.Equal(config, File.ReadAllText(Path.Combine(_production, "MfaServer", "web.config")));
            Assert.Equal(1, Rows());
            Assert.Equal("new", Dll());
        }
    }
}
