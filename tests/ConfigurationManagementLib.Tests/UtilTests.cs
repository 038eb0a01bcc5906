using System;
using System.IO;
using Microsoft.Data.SqlClient;
using Xunit;

namespace ConfigurationManagementLib.Tests
{
    public class UtilTests
    {
        private static readonly string Config = Sample.Config("", Sample.Secrets);

        [Fact]
        public void FindsAndValidatesInstallationFolder()
        {
            var root = Sample.Temp() + Path.DirectorySeparatorChar;
            var release = Path.Combine(root, "PelreZa Authentication Server 24.2");
            Directory.Move(Sample.Installation(Config), release);

            Assert.Equal(release, Util.FindCurrentProductionRootFolderPath(root).Item1);
            Assert.True(Util.CheckForValidSubFolders(release, out var saml, out var mfa, out var message));
            Assert.Equal(("", Config), (message, File.ReadAllText(mfa)));
            Assert.True(File.Exists(saml));
        }

        [Fact]
        public void ConnectionStringKeepsAPasswordWithSeparators()
        {
            var builder = new SqlConnectionStringBuilder(Util.BuildSqlServerConnectionString("db1", "AuthDb", "sa", "p;w=1"));
            Assert.Equal(("db1", "AuthDb", "p;w=1"), (builder.DataSource, builder.InitialCatalog, builder.Password));
        }

        [Fact]
        public void BacksUpFolderToZipAndCopiesFolders()
        {
            var source = Sample.Installation(Config);
            var name = Path.GetFileName(source);
            var zip = Util.CreateBackupZip(source, Sample.Temp());
            var target = Sample.Temp();
            Sample.Write(Path.Combine(target, name, "keep.txt"), "kept");
            var copy = Sample.Temp();

            Assert.Null(Util.CopyZipSubfoldersToTarget(Util.ExtractZipToNewFolder(zip), target));
            Util.CopyFolder(Util.SourceType.Zip, zip, copy);

            Assert.Equal(Config, File.ReadAllText(Path.Combine(target, name, "MfaServer", "web.config")));
            Assert.True(File.Exists(Path.Combine(target, name, "keep.txt")));
            Assert.Equal(Config, File.ReadAllText(Path.Combine(copy, name, "Saml2Idp", "web.config")));
        }

        [Fact]
        public void LegacyReleaseMissingFoldersAndBadSourcesAreHandled()
        {
            var root = Sample.Temp() + Path.DirectorySeparatorChar;
            Assert.Null(Util.FindCurrentProductionRootFolderPath(root).Item1);
            Sample.Write(Path.Combine(root, "PelreZa 2021 MFA", "web.config"), Config);
            Assert.Equal(root + "PelreZa 2021 MFA", Util.FindCurrentProductionRootFolderPath(root).Item1);

            Assert.False(Util.CheckForValidSubFolders(root + "none", out _, out _, out var message));
            Assert.Contains("does not exist", message);
            Sample.Write(Path.Combine(root, "half", "MfaServer", "web.config"), Config);
            Assert.False(Util.CheckForValidSubFolders(root + "half", out _, out _, out message));
            Assert.Contains("Web.config files not found", message);

            Assert.Throws<ArgumentException>(() => Util.CopyFolder(Util.SourceType.Zip, "", root));
            Assert.Throws<FileNotFoundException>(() => Util.CopyFolder(Util.SourceType.Zip, root + "no.zip", root + "out"));
            Assert.Throws<ArgumentException>(() => Util.CopyFolder(Util.SourceType.Url, "not a url", root + "out"));
            Util.CopyFolder(Util.SourceType.Folder, root + "half", root + "out");
            Assert.False(Directory.Exists(root + "out"));
            Assert.Throws<DirectoryNotFoundException>(() => Util.CreateBackupZip(root + "none", root));
        }
    }
}
