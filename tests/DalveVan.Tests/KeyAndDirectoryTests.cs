using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DalveVan.Crypto;
using DalveVan.Enums;
using DalveVan.Extensions;
using Xunit;

namespace DalveVan.Tests
{
    // In the database collection so the config is rewritten for this run before the test reads it.
    [Collection("MfaDb")]
    public class KeyAndDirectoryTests
    {
        private static void Run(string file, string args)
        {
            using (var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                var output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, file + " " + args + ": " + output);
            }
        }

        [Fact]
        public void Pkcs11ProviderUnwrapsTheDataKeyOnSoftHsmToEncryptAndDecrypt()
        {
            // Needs Debian's softhsm2 (apt-get install -y softhsm2, as .ci/run does).
            // A token of this run in a temp folder, holding the AES key that wrapped app.config's Pkcs11.WrappedKey.
            var dir = Path.Combine(Path.GetTempPath(), "hsm" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "tokens"));
            File.WriteAllText(Path.Combine(dir, "softhsm2.conf"), $"directories.tokendir = {dir}/tokens\nobjectstore.backend = file\n");
            Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Path.Combine(dir, "softhsm2.conf"));
            File.WriteAllBytes(Path.Combine(dir, "kek.bin"), "2B7E151628AED2A6ABF7158809CF4F3C762E7160F38B4DA56A784D9045190CFE".ToByte());
            Run("softhsm2-util", "--init-token --free --label MfaTest --pin 1234 --so-pin 5678");
            Run("softhsm2-util", $"--import {dir}/kek.bin --aes --token MfaTest --label DataKeyWrap --id 01 --pin 1234");

            var km = new KeyManagement(KeyManagementProviderEnum.Pkcs11);
            Assert.True(km.SetInfo());
            var sealedText = km.EncryptVariableStringDataToBase64("radius-secret");
            Assert.Equal("radius-secret", km.DecryptVariableStringFromBase64(sealedText));
            // The token gave back the data key: a local key of that value opens the text too.
            var local = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal) { MLocalKey = "603DEB1015CA71BE2B73AEF0857D77811F352C073B6108D72D9810A30914DFF4" };
            Assert.Equal("radius-secret", local.LocalDecVariableStringFromBase64(sealedText));

            // A wrong PIN fails at the token's login.
            var wrongPin = new KeyManagement(KeyManagementProviderEnum.Pkcs11) { MPkcs11Pin = "9999" };
            Assert.ThrowsAny<Exception>(() => wrongPin.DecryptVariableStringFromBase64(sealedText));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void KmsProviderHasTheStandInOpenTheDataKeyToEncryptAndDecrypt()
        {
            // stubs/KmsStandIn opens nonce | AES-256-GCM ciphertext | tag under its master key, with the key id as associated data.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_KMS", "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("STANDIN_KMS_PORT") ?? "15090"));
            var master = Environment.GetEnvironmentVariable("STANDIN_KMS_MASTER_KEY") ?? "000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1F";
            var dataKey = "603DEB1015CA71BE2B73AEF0857D77811F352C073B6108D72D9810A30914DFF4".ToByte();
            var nonce = Guid.NewGuid().ToByteArray().Take(12).ToArray();
            var gcm = new Org.BouncyCastle.Crypto.Modes.GcmBlockCipher(new Org.BouncyCastle.Crypto.Engines.AesEngine());
            gcm.Init(true, new Org.BouncyCastle.Crypto.Parameters.AeadParameters(new Org.BouncyCastle.Crypto.Parameters.KeyParameter(master.ToByte()), 128, nonce, System.Text.Encoding.UTF8.GetBytes("alias/standin")));
            var sealedKey = new byte[gcm.GetOutputSize(dataKey.Length)];
            gcm.DoFinal(sealedKey, gcm.ProcessBytes(dataKey, 0, dataKey.Length, sealedKey, 0));

            // The test config has no Kms.* secrets (KeyManagementTests checks they are required): the fields SetInfo reads them into.
            var km = new KeyManagement(KeyManagementProviderEnum.Kms) { MKmsKey = nonce.Concat(sealedKey).ToArray().ToHex(), MKmsAccessKey = "AKIASTANDIN", MKmsSecretKey = "StandInSecret", MKmsRegionEndPoint = "us-east-1" };
            var sealedText = km.EncryptVariableStringDataToBase64("radius-secret");
            Assert.Equal("radius-secret", km.DecryptVariableStringFromBase64(sealedText));
            var local = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal) { MLocalKey = dataKey.ToHex() };
            Assert.Equal("radius-secret", local.LocalDecVariableStringFromBase64(sealedText));

            // A blob KMS cannot open fails the call.
            km.MKmsKey = nonce.Concat(sealedKey.Reverse()).ToArray().ToHex();
            Assert.ThrowsAny<Exception>(() => km.DecryptVariableStringFromBase64(sealedText));
        }
    }
}
