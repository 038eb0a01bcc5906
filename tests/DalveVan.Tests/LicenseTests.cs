using System;
using System.IO;
using DalveVan.Utility;
using Xunit;

namespace DalveVan.Tests
{
    public class LicenseTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "dalvevan-lic-" + Guid.NewGuid().ToString("N"));

        public LicenseTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private MfaServerLicense LicenseFile(string text)
        {
            File.WriteAllText(Path.Combine(_dir, "site.lic"), text);
            return new MfaServerLicense(new MfaServerLicenseSettings { MfaServerLicenseFilePath = _dir, MfaServerLicenseFileName = "site.lic" });
        }

        [Fact]
        public void LicenseSignedByNoKnownKeyIsRefused()
        {
            var package = new LicensePackage(new LicenseUserData(), Convert.ToBase64String(new byte[256]), "00:11");
            var license = LicenseFile(package.ToJson());
            Assert.False(license.ReadLicenseFile());
            Assert.Contains("signature", license.LastError);
        }

        [Fact]
        public void MissingLicenceFileIsReported()
        {
            var license = new MfaServerLicense(new MfaServerLicenseSettings { MfaServerLicenseFilePath = _dir, MfaServerLicenseFileName = "none.lic" });
            Assert.False(license.ReadLicenseFile());
            Assert.Contains("none.lic", license.LastError);
        }
    }
}
