using System.IO;
using System.Threading.Tasks;
using System.Xml;
using ConfigurationManagementLib;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;
using Xunit;

namespace SystemUpdateAppCore.Tests
{
    /// <summary>Rotate System Encryption Keys on a sample installation whose database is on the stand-in.</summary>
    public class KeyRotationTests
    {
        private const string Iv = "000102030405060708090A0B0C0D0E0F", Key = "00112233445566778899AABBCCDDEEFF00112233445566778899AABBCCDDEEFF";
        private readonly TestLogger _log = new TestLogger();
        private readonly string _db = StandIn.Database("CREATE TABLE Partner (Id INT IDENTITY(1,1) PRIMARY KEY, [Master Seed] NVARCHAR(128))\nGO\n"
            + "CREATE TABLE PartnerUser (Id INT IDENTITY(1,1) PRIMARY KEY, [Login Password] NVARCHAR(175))\nGO\n"
            + "CREATE TABLE Device (Id INT IDENTITY(1,1) PRIMARY KEY, [Secret Key] NVARCHAR(165), [Secret Key Challenge Server] NVARCHAR(165), [Secret Key Challenge Client] NVARCHAR(165))");

        /// <summary>An installation holding the old keys and the stand-in's login with the given password.</summary>
        private string Installation(string password)
        {
            var root = Sample.Installation(Sample.NewFolder(), "PelreZa", StandIn.Server, _db);
            foreach (var site in new[] { "MfaServer", "Saml2Idp" })
            {
                var path = Path.Combine(root, site, "web.config");
                File.WriteAllText(path, File.ReadAllText(path).Replace("value=\"u\"", $"value=\"{StandIn.Login}\"").Replace("value=\"p\"", $"value=\"{password}\"")
                    .Replace("value=\"k\"", $"value=\"{Key}\"").Replace("value=\"iv\"", $"value=\"{Iv}\"").Replace("value=\"s\"", "value=\"AB\""));
            }
            StandIn.Scalar(_db, "INSERT INTO PartnerUser ([Login Password]) VALUES (@p0)", SystemKeyRotation.GetDefaultKeyManagementInfo(Iv, Key, "AB").LocalEncVariableStringDataToBase64("Grüße-Straße-2024"));
            return root;
        }

        private Task<bool> Run(string root) =>
            new UpdateManager(_log, new TestDialogs()).ExecuteOperationAsync(SystemUpdateOptions.KeyRotation, new UpdateContext { CurrentProductionFolder = root });

        private static string Secret(string root, string key)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(root, "MfaServer", "web.config"));
            return doc.SelectSingleNode($"/configuration/appSecrets/add[@key='{key}']/@value").Value;
        }

        [Fact]
        public async Task RotatesKeysOfWebConfigsAndDatabase()
        {
            var root = Installation(StandIn.Password);

            Assert.True(await Run(root), string.Join("\n", _log.Lines));

            Assert.NotEqual(Key, Secret(root, "System.Key"));
            var km = SystemKeyRotation.GetDefaultKeyManagementInfo(Secret(root, "System.IV"), Secret(root, "System.Key"), Secret(root, "System.Salt"));
            Assert.Equal("Grüße-Straße-2024", km.LocalDecVariableStringFromBase64((string)StandIn.Scalar(_db, "SELECT [Login Password] FROM PartnerUser")));
        }

        [Fact]
        public async Task FailureAfterTheWebConfigsAreWrittenPutsThemBack()
        {
            // An empty old salt cannot be replaced in appsettings.json, which is written after the web.configs.
            var root = Installation(StandIn.Password);
            foreach (var site in new[] { "MfaServer", "Saml2Idp" })
            {
                var path = Path.Combine(root, site, "web.config");
                File.WriteAllText(path, File.ReadAllText(path).Replace("value=\"AB\"", "value=\"\""));
            }
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(root, "ApiServer")).FullName, "appsettings.json"), "{}");

            Assert.False(await Run(root));

            Assert.Equal(Key, Secret(root, "System.Key"));
        }

        [Fact]
        public async Task WrongDatabasePasswordKeepsTheOldKeys()
        {
            var root = Installation("wrong");

            Assert.False(await Run(root));

            Assert.Equal(Key, Secret(root, "System.Key"));
            Assert.Equal("Grüße-Straße-2024", SystemKeyRotation.GetDefaultKeyManagementInfo(Iv, Key, "AB").LocalDecVariableStringFromBase64((string)StandIn.Scalar(_db, "SELECT [Login Password] FROM PartnerUser")));
        }
    }
}
