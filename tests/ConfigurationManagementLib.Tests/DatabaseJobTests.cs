using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Data.SqlClient;
using Xunit;

namespace ConfigurationManagementLib.Tests
{
    /// <summary>001's database jobs, and 007's key rotation on them, against the SQL Server stand-in (stubs/SqlServerStandIn, started by test.sh).</summary>
    public class DatabaseJobTests
    {
        private static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;
        private static readonly string Server = "localhost," + Env("STANDIN_SQL_PORT", "14330");
        private static readonly string Login = Env("STANDIN_SQL_LOGIN", "sa"), Password = Env("STANDIN_SQL_PASSWORD", "StandIn#Pass1");

        private static string Conn(string db) => Util.BuildSqlServerConnectionString(Server, db, Login, Password);

        /// <summary>A new database with a unique name, its tables made by 001's script runner (by default T (Id, Name)).</summary>
        private static string Database(string tables = "CREATE TABLE T (Id INT IDENTITY(1,1) PRIMARY KEY, Name NVARCHAR(50))")
        {
            var db = "cml" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Util.CreateSqlServerDatabase(Conn("master"), db);
            Assert.True(Util.ExecuteSqlScriptWithTransaction(Conn(db), Script(tables)));
            return db;
        }

        private static string Script(string text)
        {
            var path = Path.Combine(Sample.Temp(), "script.sql");
            File.WriteAllText(path, text);
            return path;
        }

        private static object Scalar(string db, string sql, params object[] values)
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

        [Fact]
        public void CreatesAndDropsDatabase()
        {
            var db = Database();
            Assert.Equal(1, (int)Scalar("master", "SELECT COUNT(*) FROM sys.databases WHERE name = @p0", db));
            Assert.Equal(50000, Assert.Throws<SqlException>(() => Util.CreateSqlServerDatabase(Conn("master"), db)).Number);

            Util.DeleteSqlServerDatabase(Conn("master"), db);
            Util.DeleteSqlServerDatabase(Conn("master"), db);
            Assert.Equal(0, (int)Scalar("master", "SELECT COUNT(*) FROM sys.databases WHERE name = @p0", db));
        }

        [Fact]
        public void RunsScriptInOneTransaction()
        {
            var db = Database();
            Assert.True(Util.ExecuteSqlScriptWithTransaction(Conn(db), Script("INSERT INTO T (Name) VALUES ('a')\nGO\nUPDATE T SET Name = Name + 'b'\n")));
            Assert.False(Util.ExecuteSqlScriptWithTransaction(Conn(db), Script("INSERT INTO T (Name) VALUES ('c')\nGO\nINSERT INTO Missing VALUES (1)\n")));
            Assert.Equal(1, (int)Scalar(db, "SELECT COUNT(*) FROM T"));
            Assert.Equal("ab", Scalar(db, "SELECT Name FROM T"));
        }

        [Fact]
        public void BacksUpAndRestoresDatabase()
        {
            var db = Database();
            Scalar(db, "INSERT INTO T (Name) VALUES (@p0)", "kept");
            var bak = Path.Combine(Sample.Temp(), db + ".bak");
            Util.BackupDatabaseToDisk(Conn(db), bak);
            Scalar(db, "DELETE FROM T");

            Util.RestoreDatabaseFromDisk(Conn("master"), db, bak);

            Assert.Equal("kept", Scalar(db, "SELECT Name FROM T"));
        }

        /// <summary>007's key-rotation tool, run as a user runs it (as root), with its answers on standard input.</summary>
        [Fact]
        public void KeyRotationToolRotatesKeysOfDatabaseAndWebConfigs()
        {
            var db = Database("CREATE TABLE Partner (Id INT IDENTITY(1,1) PRIMARY KEY, [Master Seed] NVARCHAR(128))\nGO\n"
                + "CREATE TABLE PartnerUser (Id INT IDENTITY(1,1) PRIMARY KEY, [Login Password] NVARCHAR(175))\nGO\n"
                + "CREATE TABLE Device (Id INT IDENTITY(1,1) PRIMARY KEY, [Secret Key] NVARCHAR(165), [Secret Key Challenge Server] NVARCHAR(165), [Secret Key Challenge Client] NVARCHAR(165))");
            var old = SystemKeyRotation.GetDefaultKeyManagementInfo(Sample.Iv, Sample.Key, "AB");
            const string secret = "3132333435363738393031323334353637383930", challenge = "0a0b0c0d0e0f101112131415161718191a1b1c1d";
            var seed = OathAuthenticationApi.CreateMasterKey(old);
            Scalar(db, "INSERT INTO Partner ([Master Seed]) VALUES (@p0)", seed);
            Scalar(db, "INSERT INTO PartnerUser ([Login Password]) VALUES (@p0)", old.LocalEncVariableStringDataToBase64("Grüße-Straße-2024"));
            Scalar(db, "INSERT INTO Device ([Secret Key], [Secret Key Challenge Server], [Secret Key Challenge Client]) VALUES (@p0, @p1, NULL)",
                OathAuthenticationApi.SetData(old, secret), OathAuthenticationApi.SetData(old, challenge));
            var root = Sample.Installation(Sample.Config("", Sample.Secrets.Replace("'AuthDb'", $"'{db}'").Replace("'db1'", $"'{Server}'")
                .Replace("'sa'", $"'{Login}'").Replace("'pw'", $"'{Password}'")));
            var tool = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemConfigurationKeyRotationTool.exe") + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            string output;
            using (var process = Process.Start(tool))
            {
                process.StandardInput.Write(root + "\nROTATE\nYES\n");
                process.StandardInput.Close();
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }

            Assert.Contains("Rotation ended. Return code = True", output);

            string Setting(string site, string key) =>
                Sample.Value(Path.Combine(root, site, "web.config"), $"/configuration/appSecrets/add[@key='{key}']/@value");
            var keys = (Setting("MfaServer", "System.IV"), Setting("MfaServer", "System.Key"), Setting("MfaServer", "System.Salt"));
            var km = SystemKeyRotation.GetDefaultKeyManagementInfo(keys.Item1, keys.Item2, keys.Item3);
            Assert.NotEqual(Sample.Key, keys.Item2);
            foreach (var site in new[] { "MfaServer", "Saml2Idp" })
            {
                Assert.Equal(keys, (Setting(site, "System.IV"), Setting(site, "System.Key"), Setting(site, "System.Salt")));
                Assert.Equal((Sample.Iv, Sample.Key, "AB"), (Setting(site, "IGNORE_OLD.System.IV"), Setting(site, "IGNORE_OLD.System.Key"), Setting(site, "IGNORE_OLD.System.Salt")));
            }
            Assert.Equal("Grüße-Straße-2024", km.LocalDecVariableStringFromBase64((string)Scalar(db, "SELECT [Login Password] FROM PartnerUser")));
            Assert.Equal(secret, OathAuthenticationApi.GetData(km, (string)Scalar(db, "SELECT [Secret Key] FROM Device")));
            Assert.Equal(challenge, OathAuthenticationApi.GetData(km, (string)Scalar(db, "SELECT [Secret Key Challenge Server] FROM Device")));
            Assert.Null(Scalar(db, "SELECT [Secret Key Challenge Client] FROM Device WHERE [Secret Key Challenge Client] IS NOT NULL"));
            Assert.Equal(OathAuthenticationApi.GetData(old, seed), OathAuthenticationApi.GetData(km, (string)Scalar(db, "SELECT [Master Seed] FROM Partner")));
        }
    }
}
