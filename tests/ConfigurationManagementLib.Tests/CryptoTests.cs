using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Xunit;
using static ConfigurationManagementLib.KeyManagement;

namespace ConfigurationManagementLib.Tests
{
    public class CryptoTests
    {
        private static readonly byte[] AesKey = Sample.Key.ToByte(), AesIv = Sample.Iv.ToByte();

        /// <summary>Writes a self-signed RSA certificate with its private key to a PFX (net48 has no CertificateRequest under Mono).</summary>
        private static string Pfx(string dir)
        {
            var rsa = new RSACryptoServiceProvider(1024);
            // Mono drops a PFX's private key when one of its numbers begins with a zero byte: such keys are made again.
            for (var p = rsa.ExportParameters(true); new[] { p.D, p.DP, p.DQ, p.InverseQ }.Any(n => n[0] == 0); p = rsa.ExportParameters(true))
                rsa = new RSACryptoServiceProvider(1024);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = new byte[] { 1 }, IssuerName = "CN=Test", SubjectName = "CN=Test",
                NotBefore = DateTime.UtcNow.AddDays(-1), NotAfter = DateTime.UtcNow.AddDays(1), SubjectPublicKey = rsa
            };
            var pfx = new Mono.Security.X509.PKCS12 { Password = "pw" };
            pfx.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(rsa)));
            pfx.AddPkcs8ShroudedKeyBag(rsa);
            var path = Path.Combine(dir, "sign.pfx");
            pfx.SaveToFile(path);
            return path;
        }

        [Fact]
        public void LocalKeyEncryptsAndDecryptsValuesAndMasterKeys()
        {
            var km = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal, Sample.Iv, Sample.Key, "AB");

            Assert.Equal("Grüße-Straße-2024", km.LocalDecVariableStringFromBase64(km.LocalEncVariableStringDataToBase64("Grüße-Straße-2024")));
            var master = OathAuthenticationApi.CreateMasterKey(km);
            var plain = OathAuthenticationApi.GetData(km, master);
            Assert.Equal(40, plain.Length);
            Assert.Equal(master, OathAuthenticationApi.SetData(km, plain));
            Assert.Equal(plain.ToByte(), OathAuthenticationApi.GetByteData(km, master));
        }

        [Fact]
        public void EncryptsAndSignsFileThenDecryptsAndVerifiesIt()
        {
            var dir = Sample.Temp();
            var pfx = Pfx(dir);
            string plain = Path.Combine(dir, "package.txt"), sealedFile = plain + ".enc", opened = plain + ".out";
            File.WriteAllText(plain, "release package");

            EncryptionTools.EncryptAndSignFile(plain, sealedFile, pfx, "pw", AesKey, AesIv);
            EncryptionTools.DecryptAndVerifyFile(sealedFile, opened, pfx, "pw", AesKey, AesIv);

            Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(sealedFile));
            Assert.Equal("release package", File.ReadAllText(opened));
        }

        [Fact]
        public void TamperedFileUnknownKeysAndRemoteProvidersAreRefused()
        {
            var dir = Sample.Temp();
            var pfx = Pfx(dir);
            string plain = Path.Combine(dir, "package.txt"), sealedFile = plain + ".enc";
            File.WriteAllText(plain, "release package");
            EncryptionTools.EncryptAndSignFile(plain, sealedFile, pfx, "pw", AesKey, AesIv);
            var bytes = File.ReadAllBytes(sealedFile);
            bytes[0] ^= 1;
            File.WriteAllBytes(sealedFile, bytes);
            Assert.Throws<CryptographicException>(() => EncryptionTools.DecryptAndVerifyFile(sealedFile, plain + ".out", pfx, "pw", AesKey, AesIv));
            Assert.False(File.Exists(plain + ".out"));

            var km = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal, Sample.Iv, Sample.Key, "AB");
            Assert.Null(OathAuthenticationApi.GetData(km, null));
            Assert.Equal(KeyManagementResultCodeEnum.NoKeySpecified, km.ResultCode);
            km.KeyProvider = KeyManagementProviderEnum.Kms;
            Assert.Throws<NotImplementedException>(() => OathAuthenticationApi.SetData(km, "00"));
            Assert.Equal("00", OathAuthenticationApi.GetData(new KeyManagement(KeyManagementProviderEnum.None, "", "", ""), "00"));
        }
    }
}
