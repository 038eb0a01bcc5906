using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using DalveVan.Crypto;
using DalveVan.Enums;
using Xunit;

namespace DalveVan.Tests
{
    public class KeyAndDirectoryTests
    {
        private const string SoftHsm = "/usr/lib/softhsm/libsofthsm2.so";

        private static void Run(string file, string args)
        {
            using (var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                var output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, file + " " + args + ": " + output);
            }
        }

        private static void SetSecrets(params string[] pairs)
        {
            var file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            var xml = new XmlDocument();
            xml.Load(file);
            var section = xml.SelectSingleNode("//appSecrets");
            for (var i = 0; i < pairs.Length; i += 2)
            {
                if (!(section.SelectSingleNode($"add[@key='{pairs[i]}']") is XmlElement add))
                {
                    add = xml.CreateElement("add");
                    add.SetAttribute("key", pairs[i]);
                    section.AppendChild(add);
                }
                add.SetAttribute("value", pairs[i + 1]);
            }
            xml.Save(file);
            ConfigurationManager.RefreshSection("appSecrets");
        }

        private static string Hex(byte[] data) => BitConverter.ToString(data).Replace("-", string.Empty);

        [Fact]
        public void Pkcs11ProviderUnwrapsTheDataKeyOnSoftHsmToEncryptAndDecrypt()
        {
            // Needs Debian's softhsm2 (apt-get install -y softhsm2); without it there is no token to use.
            if (!File.Exists(SoftHsm)) return;
            var dir = Path.Combine(Path.GetTempPath(), "hsm" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "tokens"));
            File.WriteAllText(Path.Combine(dir, "softhsm2.conf"), $"directories.tokendir = {dir}/tokens\nobjectstore.backend = file\n");
            Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Path.Combine(dir, "softhsm2.conf"));
            var kek = new byte[32];
            var dataKey = new byte[32];
            using (var rng = RandomNumberGenerator.Create()) { rng.GetBytes(kek); rng.GetBytes(dataKey); }
            File.WriteAllBytes(Path.Combine(dir, "kek.bin"), kek);
            Run("softhsm2-util", "--init-token --free --label MfaTest --pin 1234 --so-pin 5678");
            Run("softhsm2-util", $"--import {dir}/kek.bin --aes --token MfaTest --label DataKeyWrap --id 01 --pin 1234");
            byte[] wrapped;
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                wrapped = aes.CreateEncryptor(kek, null).TransformFinalBlock(dataKey, 0, dataKey.Length);
            }
            // softhsm2 decrypts with AES-ECB, not with the default CKM_AES_KEY_WRAP.
            SetSecrets("Pkcs11.LibraryPath", SoftHsm, "Pkcs11.TokenLabel", "MfaTest", "Pkcs11.Pin", "1234",
                "Pkcs11.KeyLabel", "DataKeyWrap", "Pkcs11.WrappedKey", Hex(wrapped), "Pkcs11.Mechanism", "CKM_AES_ECB");

            var km = new KeyManagement(KeyManagementProviderEnum.Pkcs11);
            var sealedText = km.EncryptVariableStringDataToBase64("radius-secret");
            Assert.Equal("radius-secret", km.DecryptVariableStringFromBase64(sealedText));
            // The key the token unwrapped is the data key: a local key of the same value opens the text.
            var local = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal);
            local.MLocalKey = Hex(dataKey);
            Assert.Equal("radius-secret", local.LocalDecVariableStringFromBase64(sealedText));

            // A wrong PIN fails at the token's login.
            var wrongPin = new KeyManagement(KeyManagementProviderEnum.Pkcs11) { MPkcs11Pin = "9999" };
            Assert.ThrowsAny<Exception>(() => wrongPin.DecryptVariableStringFromBase64(sealedText));
        }
    }
}
