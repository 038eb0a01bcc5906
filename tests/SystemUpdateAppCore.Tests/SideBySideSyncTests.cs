using System.IO;
using System.Threading.Tasks;
using System.Xml;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;
using Xunit;

namespace SystemUpdateAppCore.Tests
{
    public class SideBySideSyncTests
    {
        private readonly string _root = Sample.NewFolder();
        private readonly TestLogger _log = new TestLogger();
        private readonly string _production;
        private readonly string _newInstallation;

        public SideBySideSyncTests()
        {
            _production = Sample.Installation(_root, "PelreZa", "prodsrv", "ProdDb");
            _newInstallation = Sample.Installation(_root, "PelreZaNew", "", "");
        }

        private Task<bool> Run(string newFolder, bool preview = false) =>
            new UpdateManager(_log, new TestDialogs()).ExecuteOperationAsync(SystemUpdateOptions.NewInstallation,
                new UpdateContext { CurrentProductionFolder = _production, GenericOptionPath = newFolder, IsPreviewMode = preview });

        private string NewSecret(string key)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(_newInstallation, "MfaServer", "web.config"));
            return doc.SelectSingleNode($"/configuration/appSecrets/add[@key='{key}']/@value")?.Value;
        }

        [Fact]
        public async Task CopiesProductionSettingsIntoTheNewInstallation()
        {
            Assert.True(await Run(_newInstallation), string.Join("\n", _log.Lines));

            Assert.Equal("prodsrv", NewSecret("Connection.Server"));
            Assert.Equal("ProdDb", NewSecret("Connection.Database"));
        }

        [Fact]
        public async Task PreviewLeavesTheNewInstallationAsItWas()
        {
            Assert.True(await Run(_newInstallation, preview: true));

            Assert.Equal("", NewSecret("Connection.Server"));
        }

        [Theory]
        [InlineData("")]            // no new installation folder given
        [InlineData("missing")]     // a folder without MfaServer and Saml2Idp
        public async Task RefusesANewInstallationItCannotUse(string name)
        {
            Assert.False(await Run(name.Length == 0 ? "" : Path.Combine(_root, name)));

            Assert.Equal("", NewSecret("Connection.Server"));
        }
    }
}
