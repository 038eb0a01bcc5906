using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

// The fixture rewrites the config file and recreates the database that other tests' connections
// read, so test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalveVan.Tests
{
    /// <summary>
    /// A fresh database on the SQL Server stand-in (started by test.sh), made from 005's schema
    /// script, with the test's config pointed at the stand-ins of this run. Shared by the tests of
    /// the "MfaDb" collection, which run one after another.
    /// </summary>
    public sealed class MfaDatabase
    {
        public string ConnectionString { get; }

        public MfaDatabase()
        {
            var file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            var xml = new XmlDocument();
            xml.Load(file);
            string Port(string name, string def) => Environment.GetEnvironmentVariable(name) ?? def;
            void Set(string xpath, string attribute, string value) => ((XmlElement)xml.SelectSingleNode(xpath)).SetAttribute(attribute, value);
            Set("//appSecrets/add[@key='Connection.Server']", "value", "localhost," + Port("STANDIN_SQL_PORT", "14330"));
            var api = "http://127.0.0.1:" + Port("STANDIN_API_PORT", "15080") + "/";
            Set("//appSettings/add[@key='ApiServer.BaseURL']", "value", api);
            Set("//appSettings/add[@key='ApiServer.InternalBaseURL']", "value", api);
            Set("//appSettings/add[@key='Server.PushServerEndPoint']", "value", api + "push");
            Set("//smtp/network", "port", Port("STANDIN_SMTP_PORT", "2525"));
            xml.Save(file);
            foreach (var section in new[] { "appSecrets", "appSettings", "system.net/mailSettings/smtp" })
                ConfigurationManager.RefreshSection(section);

            var builder = new SqlConnectionStringBuilder
            {
                DataSource = "localhost," + Port("STANDIN_SQL_PORT", "14330"),
                InitialCatalog = "master",
                UserID = Port("STANDIN_SQL_LOGIN", "sa"),
                Password = Port("STANDIN_SQL_PASSWORD", "StandIn#Pass1")
            };
            var database = ConfigurationManager.GetSection("appSecrets") is System.Collections.Specialized.NameValueCollection secrets ? secrets["Connection.Database"] : "MfaTest";
            SqlConnection.ClearAllPools(); // tests outside the collection may have audited into the old database
            using (var master = new SqlConnection(builder.ConnectionString))
            {
                master.Open();
                new SqlCommand($"IF DB_ID('{database}') IS NOT NULL DROP DATABASE [{database}]", master).ExecuteNonQuery();
                new SqlCommand($"CREATE DATABASE [{database}]", master).ExecuteNonQuery();
            }
            builder.InitialCatalog = database;
            ConnectionString = builder.ConnectionString;
            var schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MfaDb.sql");
            using (var conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                foreach (var batch in Regex.Split(File.ReadAllText(schema), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    if (batch.Trim().Length > 0)
                        new SqlCommand(batch, conn).ExecuteNonQuery();
            }
        }
    }

    [CollectionDefinition("MfaDb")]
    public class MfaDbCollection : ICollectionFixture<MfaDatabase>
    {
    }
}
