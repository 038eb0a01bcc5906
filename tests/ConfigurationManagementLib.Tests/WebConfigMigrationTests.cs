using System.IO;
using ElsaRix.Configuration.LegacyMfaServer;
using Newtonsoft.Json.Linq;
using Xunit;
using static ConfigurationManagementLib.WebConfigMigrationHelper;

namespace ConfigurationManagementLib.Tests
{
    public class WebConfigMigrationTests
    {
        private const string Settings = "<add key='Authorization.ServerURL' value='https://mfa.example/AuthServer/'/><add key='Site.Name' value='Prod'/>";

        private static string Setting(string file, string section, string key) =>
            Sample.Value(file, $"/configuration/{section}/add[@key='{key}']/@value");

        [Fact]
        public void SyncCopiesProductionSettingsIntoNewInstallation()
        {
            var current = Sample.Installation(Sample.Config(Settings, Sample.Secrets).Replace("</configuration>",
                "<system.net><mailSettings><smtp><network host='mail.example'/></smtp></mailSettings></system.net></configuration>"));
            var target = Sample.Installation(Sample.Config("<add key='Site.Name' value='Default'/>", "<add key='Connection.Database' value=''/>")
                .Replace("</configuration>", "<system.net><mailSettings><smtp/></mailSettings></system.net></configuration>"), Sample.Json);

            Assert.True(new WebConfigMigrationHelper().SyncProductionInstallationConfigFilesToNewInstallationConfigFiles(
                MigrationType.NewInstallation, current, target, false));

            foreach (var site in new[] { "MfaServer", "Saml2Idp" })
            {
                var file = Path.Combine(target, site, "web.config");
                Assert.Equal("Prod", Setting(file, "appSettings", "Site.Name"));
                Assert.Equal("https://mfa.example/", Setting(file, "appSettings", "ApiServer.BaseURL"));
                Assert.Equal("AuthDb", Setting(file, "appSecrets", "Connection.Database"));
                Assert.Equal(Sample.Key, Setting(file, "appSecrets", "System.Key"));
                Assert.Equal("data source=db1;initial catalog=AuthDb;uid=sa;pwd=pw",
                    Sample.Value(file, "//connectionStrings/add[@name='MFA']/@connectionString"));
                Assert.Equal("System.Data.SqlClient", Sample.Value(file, "//connectionStrings/add[@name='MFA']/@providerName"));
                Assert.True(File.Exists(file + "-bkup"));
            }
            Assert.Equal("mail.example", Sample.Value(Path.Combine(target, "MfaServer", "web.config"), "//smtp/network/@host"));
            Assert.Equal("data source=db1;initial catalog=AuthDb;uid=sa;pwd=pw",
                (string)JObject.Parse(File.ReadAllText(Path.Combine(target, "ApiServer", "appsettings.json")))["ConnectionStrings"]["MFA"]);
        }

        [Fact]
        public void InPlaceUpgradeRewritesWebConfigAndAppSettingsJson()
        {
            // A password with separators, an entity-style connection string and a date-like JSON value.
            var entity = "metadata=res://*/M.csdl;provider=System.Data.SqlClient;provider connection string=&quot;data source=old;initial catalog=Old;App=EntityFramework&quot;";
            var current = Sample.Installation(Sample.Config(Settings, Sample.Secrets.Replace("value='pw'", "value='p=w;x'"),
                    $"<add name='MFA' connectionString='Data Source=old;Initial Catalog=Old;uid=a;pwd=b'/><add name='Entities' connectionString='{entity}'/>"),
                Sample.Json.Replace("{'ConnectionStrings'", "{'Started':'2024-01-01T00:00:00','ConnectionStrings'"));
            var mfa = Path.Combine(current, "MfaServer", "web.config");

            Assert.True(new WebConfigMigrationHelper().PerformInplaceUpgradeEx(current, current, false));

            Assert.Equal("https://mfa.example/", Setting(mfa, "appSettings", "ApiServer.InternalBaseURL"));
            Assert.Equal("data source=db1;initial catalog=AuthDb;uid=sa;pwd=\"p=w;x\"",
                Sample.Value(mfa, "//connectionStrings/add[@name='MFA']/@connectionString"));
            Assert.Equal("metadata=res://*/M.csdl;provider=System.Data.SqlClient;provider connection string=\"data source=db1;initial catalog=AuthDb;app=EntityFramework\"",
                Sample.Value(mfa, "//connectionStrings/add[@name='Entities']/@connectionString"));
            var text = File.ReadAllText(Path.Combine(current, "ApiServer", "appsettings.json"));
            Assert.Contains("\"Started\": \"2024-01-01T00:00:00\"", text);
            var json = JObject.Parse(text);
            Assert.Equal("data source=db1;initial catalog=AuthDb;uid=sa;pwd=\"p=w;x\"", (string)json["ConnectionStrings"]["MFA"]);
            Assert.Equal(Sample.Iv, (string)json["AppSettings"]["KeyManagement"]["IV"]);
            Assert.Equal(Sample.Key, (string)json["AppSettings"]["KeyManagement"]["SyleLioLocal"]["Key"]);
            Assert.True(File.Exists(mfa + "-bkup"));

            var other = Sample.Installation(Sample.Config(Settings, Sample.Secrets), Sample.Json);
            var samlKey = new string('7', 64);
            Sample.Write(Path.Combine(other, "Saml2Idp", "web.config"), Sample.Config(Settings, Sample.Secrets.Replace(Sample.Key, samlKey)));
            Assert.True(new WebConfigMigrationHelper().PerformInplaceUpgrade(other, false));
            Assert.Equal(samlKey, Setting(Path.Combine(other, "Saml2Idp", "web.config"), "appSecrets", "System.Key"));
            Assert.Equal("true", Setting(Path.Combine(other, "Saml2Idp", "web.config"), "appSettings", "FIDO.PasswordlessEnabled"));
            Assert.Null(Setting(Path.Combine(other + "-old", "MfaServer", "web.config"), "appSettings", "FIDO.PasswordlessEnabled"));
        }

        [Fact]
        public void ReadsSectionsSecretsAndAppSettingsFile()
        {
            var current = Sample.Installation(Sample.Config(Settings, Sample.Secrets), Sample.Json);
            var api = Path.Combine(current, "ApiServer");
            Sample.Write(Path.Combine(api, "appsettings.local.json"), "{}");
            var parser = new ConfigurationFileParser();
            parser.SetConfiguration(Path.Combine(current, "MfaServer", "web.config"));
            var helper = new WebConfigMigrationHelper();

            Assert.True(parser.GetSectionSetting(AppSecretsSection, "key", "value", out var secrets, out _));
            Assert.True(helper.GetSecretsSettings(secrets));

            Assert.Equal(("AuthDb", "db1", "pw", Sample.Iv, "AB", "SyleLioLocal"),
                (helper.DatabaseName, helper.ServerName, helper.Password, helper.Iv, helper.Salt, helper.KeyType));
            Assert.Equal(("{}", Path.Combine(api, "appsettings.local.json")), helper.FindAppSettingsFile(api));
        }

        [Fact]
        public void SectionReadingSkipsIncompleteAndRepeatedItems()
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(Sample.Config("<add key='A' value='1'/><add key='A' value='2'/><add key='B'/><add key='C' value=''/><add key='D' value='4' x='y'/><add key='' value='5'/>",
                "", "<add name='MFA' connectionString='Data Source=db1' providerName='P'/>"));
            var helper = new WebConfigMigrationHelper();

            Assert.True(helper.GetSectionSetting(doc, AppSettingsSection, "key", "value", out var values, out var warnings));
            Assert.Equal(new[] { "A" }, values.Keys);
            Assert.Equal("1", values["A"]);
            Assert.Equal(5, warnings.Count);
            Assert.True(helper.GetSectionSetting(doc, ConnectionStringsSection, "name", "connectionString", out values, out _));
            Assert.Equal("Data Source=db1", values["MFA"]);
            Assert.False(helper.GetSectionSetting(doc, SmtpSection, "key", "value", out values, out warnings));
            Assert.Empty(values);
            Assert.StartsWith("ERROR", warnings[0]);

            var parser = new ConfigurationFileParser();
            parser.SetConfiguration(Path.Combine(Sample.Installation(Sample.Config("", "")), "MfaServer", "web.config"));
            Assert.False(parser.GetSectionSetting(SmtpSection, "key", "value", out var missing, out _));
            Assert.Null(missing);
        }

        [Fact]
        public void SectionUpdatesBypassDatabaseKeysAndReportBadKeys()
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(Sample.Config("<add key='A' value='1'/>", ""));
            var helper = new WebConfigMigrationHelper();

            Assert.StartsWith("BYPASSING", helper.UpdateSectionItem(AppSettingsSection, doc, "key", "value", PasswordKey, "pw"));
            Assert.StartsWith("ADDING", helper.UpdateSectionItem(AppSecretsSection, doc, "key", "value", PasswordKey, "pw"));
            Assert.StartsWith("UPDATING", helper.UpdateSectionItem(AppSettingsSection, doc, "key", "value", "A", "2"));
            Assert.StartsWith("ERROR", helper.UpdateSectionItem(AppSettingsSection, doc, "key", "value", "it's", "x"));
            Assert.Equal("<add key=\"A\" value=\"2\" />", helper.GetSectionKeyText(doc, AppSettingsSection));
            Assert.Equal("pw", doc.SelectSingleNode("//appSecrets/add[@key='Connection.Password']/@value").Value);
        }

        [Fact]
        public void SecretsNeedADatabaseName()
        {
            var helper = new WebConfigMigrationHelper();
            Assert.False(helper.GetSecretsSettings(null));
            Assert.False(helper.GetSecretsSettings(new System.Collections.Generic.Dictionary<string, string> { [ServerNameKey] = "db1" }));
            Assert.False(helper.GetSecretsSettings(new System.Collections.Generic.Dictionary<string, string> { [DatabaseNameKey] = "", [ServerNameKey] = "db1" }));
            Assert.Equal("", helper.ServerName);
        }

        [Fact]
        public void PreviewSavesNothingAndMissingSourceFails()
        {
            var config = Sample.Config(Settings, Sample.Secrets);
            var current = Sample.Installation(config, Sample.Json);
            var mfa = Path.Combine(current, "MfaServer", "web.config");

            Assert.True(new WebConfigMigrationHelper().PerformInplaceUpgradeEx(current, current, true));
            Assert.Equal(config, File.ReadAllText(mfa));
            Assert.Equal(Sample.Json, File.ReadAllText(Path.Combine(current, "ApiServer", "appsettings.json")));
            Assert.False(File.Exists(mfa + "-bkup"));

            Assert.False(new WebConfigMigrationHelper().SyncProductionInstallationConfigFilesToNewInstallationConfigFiles(
                MigrationType.NewInstallation, Path.Combine(current, "none"), current, false));
            Assert.Equal(config, File.ReadAllText(mfa));
        }
    }
}
