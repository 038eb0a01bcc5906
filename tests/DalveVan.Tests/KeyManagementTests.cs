using DalveVan.Crypto;
using DalveVan.Enums;
using Xunit;

namespace DalveVan.Tests
{
    public class KeyManagementTests
    {
        [Fact]
        public void LocalKeyEncryptsAndDecryptsText()
        {
            var km = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal,
                "000102030405060708090a0b0c0d0e0f", "00112233445566778899aabbccddeeff00112233445566778899aabbccddeeff", "0102030405060708");
            var sealedText = km.LocalEncVariableStringDataToBase64("smtp-pässword");
            Assert.DoesNotContain("smtp", sealedText);
            Assert.Equal("smtp-pässword", km.LocalDecVariableStringFromBase64(sealedText));
        }

        [Fact]
        public void KeyWithoutSettingsIsRefused()
        {
            // The test config holds a local key but no KMS key.
            Assert.False(new KeyManagement(KeyManagementProviderEnum.Kms).SetInfo());
        }
    }
}
