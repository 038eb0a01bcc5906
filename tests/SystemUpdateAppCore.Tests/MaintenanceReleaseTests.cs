using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using SystemUpdateAppCore.Models;
using SystemUpdateAppCore.Services;
using Xunit;

namespace SystemUpdateAppCore.Tests
{
    public class MaintenanceReleaseTests
    {
        private readonly string _root = Sample.NewFolder();
        private readonly TestLogger _log = new TestLogger();
        private readonly TestDialogs _dialogs = new TestDialogs();
        private readonly string _production;

        public MaintenanceReleaseTests()
        {
            _production = Sample.Installation(_root, "PelreZa", "srv", "Db");
            Directory.CreateDirectory(Path.Combine(_production, "MfaServer", "bin"));
            File.WriteAllText(Path.Combine(_production, "MfaServer", "bin", "Mfa.dll"), "old");
        }

        /// <summary>A zip holding Server Update/MfaServer with a new dll, a web.config and a .pfx.</summary>
        private string Package(string name, bool withServerUpdate = true)
        {
            var zip = Path.Combine(_root, name);
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                var top = withServerUpdate ? "Server Update/" : "Other/";
                foreach (var (path, text) in new[] { ("MfaServer/bin/Mfa.dll", "new"), ("MfaServer/web.config", "<configuration/>"), ("MfaServer/site.pfx", "cert"), ("MfaServer/readme.txt", "added") })
                    using (var writer = new StreamWriter(archive.CreateEntry(top + path).Open()))
                        writer.Write(text);
            }
            _dialogs.Package = new UpgradeDialogResult { UpgradeSourcePath = zip, DestinationFolderPath = Path.Combine(_root, "extract"), SelectedSourceType = GetUpgradeFilePathDialog.SourceType.Zip };
            return zip;
        }

        private Task<bool> Run(bool preview = false) =>
            new UpdateManager(_log, _dialogs).ExecuteOperationAsync(SystemUpdateOptions.MaintenanceRelease,
                new UpdateContext { CurrentProductionFolder = _production, IsPreviewMode = preview });

        private string Production(string path) => File.ReadAllText(Path.Combine(_production, "MfaServer", path));
        private string[] Backups() => Directory.GetFiles(_root, "PelreZa_System_backup_*.zip");

        [Fact]
        public async Task InstallsPatchZipAfterBackupKeepingConfiguration()
        {
            Package("SP_PATCH_SPAS_24_3_1_01152024.zip");

            Assert.True(await Run());

            Assert.Equal("new", Production("bin/Mfa.dll"));
            Assert.Equal("added", Production("readme.txt"));
            Assert.Contains("Connection.Server", Production("web.config"));
            Assert.False(File.Exists(Path.Combine(_production, "MfaServer", "site.pfx")));
            var backup = Assert.Single(Backups());
            using (var archive = ZipFile.OpenRead(backup))
                Assert.Contains(archive.Entries, e => e.FullName.Replace('\\', '/').EndsWith("MfaServer/bin/Mfa.dll"));
        }

        [Theory]
        [InlineData("Patch_24_3_1.zip")]                       // not the SP_ pattern
        [InlineData("SP_UPDATE_SPAS_24_3_1_01152024.zip")]     // an UPDATE, not a PATCH
        [InlineData("SP_PATCH_SPAS_24_3_1_13152024.zip")]      // month 13
        [InlineData("SP_PATCH_SPAS_24_3_1_01152019.zip")]      // year before 2020
        public async Task RefusesWronglyNamedPackageWithoutTouchingProduction(string name)
        {
            Package(name);

            Assert.False(await Run());

            Assert.Single(_dialogs.Errors);
            Assert.Equal("old", Production("bin/Mfa.dll"));
            Assert.Empty(Backups());
        }

        [Fact]
        public async Task PackageWithoutServerUpdateFolderIsRefused()
        {
            Package("SP_PATCH_SPAS_24_3_1_01152024.zip", withServerUpdate: false);

            Assert.False(await Run());

            Assert.Equal("old", Production("bin/Mfa.dll"));
            Assert.Empty(Backups());
        }

        [Fact]
        public async Task DecliningTheConfirmationChangesNothing()
        {
            Package("SP_PATCH_SPAS_24_3_1_01152024.zip");
            _dialogs.Confirm = false;

            Assert.False(await Run());

            Assert.Equal("old", Production("bin/Mfa.dll"));
            Assert.Empty(Backups());
        }

        [Fact]
        public async Task PreviewWritesTheBackupButCopiesNothing()
        {
            Package("SP_PATCH_SPAS_24_3_1_01152024.zip");

            Assert.True(await Run(preview: true));

            Assert.Equal("old", Production("bin/Mfa.dll"));
            Assert.Single(Backups());
        }
    }
}
