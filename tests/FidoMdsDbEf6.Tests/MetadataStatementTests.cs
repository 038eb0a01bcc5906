using System.Configuration;
using System.Data.Entity.Core.EntityClient;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

namespace FidoMdsDbEf6.Tests
{
    /// <summary>003 through EF6 on the SQL Server stand-in (stubs/SqlServerStandIn, started by test.sh).</summary>
    public class MetadataStatementTests
    {
        private static int Run(SqlConnection conn, string sql, params object[] values)
        {
            using (var cmd = new SqlCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return System.Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void GetByAaguidReadsStatementAndItsRows()
        {
            // app.config names the stand-in on its default port; a STANDIN_SQL_PORT of the run is written into it
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var setting = config.ConnectionStrings.ConnectionStrings["FidoMdsDbContext"];
            var ef = new EntityConnectionStringBuilder(setting.ConnectionString);
            var db = new SqlConnectionStringBuilder(ef.ProviderConnectionString) { DataSource = "localhost," + (System.Environment.GetEnvironmentVariable("STANDIN_SQL_PORT") ?? "14330") };
            ef.ProviderConnectionString = db.ConnectionString;
            setting.ConnectionString = ef.ConnectionString;
            config.Save();
            ConfigurationManager.RefreshSection("connectionStrings");

            using (var conn = new SqlConnection(new SqlConnectionStringBuilder(db.ConnectionString) { InitialCatalog = "master" }.ConnectionString))
            {
                conn.Open();
                Run(conn, $"IF DB_ID('{db.InitialCatalog}') IS NOT NULL DROP DATABASE [{db.InitialCatalog}]");
                Run(conn, $"CREATE DATABASE [{db.InitialCatalog}]");
            }
            using (var conn = new SqlConnection(db.ConnectionString))
            {
                conn.Open();
                Run(conn, File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "FidoMds.sql")));
                const string insert = "INSERT INTO MetadataStatement (Aaguid, Description, AuthenticatorVersion, ProtocolFamily, [Schema], IsKeyRestricted) VALUES (@p0, @p1, @p2, 'fido2', 3, @p3); SELECT SCOPE_IDENTITY()";
                Run(conn, insert, "00000000-0000-0000-0000-000000000001", "other", 1L, false);
                int id = Run(conn, insert, "cb69481e-8ff7-4039-93ec-0a2729a154a8", "Security Key", 5L, true);
                Run(conn, "INSERT INTO AttestationRootCertificate (Certificate, MetadataStatementId) VALUES (@p0, @p1)", "MIIBfj", id);
                Run(conn, "INSERT INTO AuthenticationAlgorithm (Algorithm, MetadataStatementId) VALUES (@p0, @p1)", "secp256r1_ecdsa_sha256_raw", id);
            }

            var statement = MetadataStatement.GetByAaguid("cb69481e-8ff7-4039-93ec-0a2729a154a8");
            Assert.Equal(("Security Key", 5L, 3, true), (statement.Description, statement.AuthenticatorVersion, statement.Schema, statement.IsKeyRestricted));
            Assert.Null(MetadataStatement.GetByAaguid("no such aaguid"));

            using (var ctx = new FidoMdsDbContext(string.Empty))
            {
                var loaded = ctx.MetadataStatements.Find(statement.Id);
                Assert.Equal("MIIBfj", loaded.AttestationRootCertificates.Single().Certificate);
                Assert.Equal("secp256r1_ecdsa_sha256_raw", loaded.AuthenticationAlgorithms.Single().Algorithm);
            }
        }
    }
}
