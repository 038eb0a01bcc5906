using System;
using System.Text;
using DalveVan;
using DalveVan.Crypto;
using DalveVan.Enums;
using DalveVan.Extensions;
using Xunit;

namespace DalveVan.Tests
{
    public class OathTests
    {
        // RFC 4226 / 6238 / 6287 test seeds.
        private static string Seed(int length) => Encoding.ASCII.GetBytes("1234567890123456789012345678901234567890123456789012345678901234".Substring(0, length)).ToHex();

        private static readonly KeyManagement Local = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal,
            "000102030405060708090a0b0c0d0e0f", "00112233445566778899aabbccddeeff00112233445566778899aabbccddeeff", "0102030405060708");

        [Fact]
        public void HotpFromSealedKeyMatchesRfc4226()
        {
            var sealedKey = OathAuthenticationApi.SetData(Local, Seed(20));
            Assert.NotEqual(Seed(20), sealedKey);
            var api = new OathAuthenticationApi();
            Assert.Equal("755224", api.Hotp(Local, sealedKey.ToByte(), 0, false, 6, OTPShaEnum.Sha1));
            Assert.Equal("287082", api.Hotp(Local, sealedKey.ToByte(), 1, false, 6, OTPShaEnum.Sha1));
        }

        [Theory]
        [InlineData(OTPShaEnum.Sha1, 20, "94287082")]
        [InlineData(OTPShaEnum.Sha256, 32, "46119246")]
        [InlineData(OTPShaEnum.Sha512, 64, "90693936")]
        public void TotpAtT59MatchesRfc6238(OTPShaEnum sha, int keyLength, string expected)
        {
            var none = new KeyManagement(KeyManagementProviderEnum.None, "", "", "");
            var counter = Util.GetCurrentTimeCounter(-59 + Util.GetCurrentUnixTime(), 30, null);
            Assert.Equal(1, counter);
            Assert.Equal(expected, new OathAuthenticationApi().Hotp(none, Seed(keyLength).ToByte(), counter, false, 8, sha));
        }

        [Fact]
        public void OcraChallengeResponseMatchesRfc6287()
        {
            var none = new KeyManagement(KeyManagementProviderEnum.None, "", "", "");
            var api = new OathAuthenticationApi();
            Assert.Equal("28247970", api.GenerateOcra(none, "OCRA-1:HOTP-SHA256-8:QA08", Seed(32), "", "CLI22220SRV11110", "", "", ""));
            Assert.Equal("01984843", api.GenerateOcra(none, "OCRA-1:HOTP-SHA256-8:QA08", Seed(32), "", "CLI22221SRV11111", "", "", ""));
            // A key whose first byte is zero keeps that byte (the case above with the first key byte zeroed).
            Assert.Equal("48500716", api.GenerateOcra(none, "OCRA-1:HOTP-SHA256-8:QA08", "00" + Seed(32).Substring(2), "", "CLI22220SRV11110", "", "", ""));
            // A sealed SHA-256 key opens at its full 32 bytes.
            Assert.Equal("28247970", api.GenerateOcra(Local, "OCRA-1:HOTP-SHA256-8:QA08", OathAuthenticationApi.SetData(Local, Seed(32)), "", "CLI22220SRV11110", "", "", ""));
            // Session information longer than the S064 field is cut to its 64 bytes.
            var suite = "OCRA-1:HOTP-SHA1-6:QN08-S064";
            Assert.Equal(api.GenerateOcraLocal(suite, Seed(20), "", "12345678", "", new string('a', 64), ""),
                api.GenerateOcraLocal(suite, Seed(20), "", "12345678", "", new string('a', 100), ""));
        }

        [Fact]
        public void ChecksumDigitIsAppended()
        {
            var none = new KeyManagement(KeyManagementProviderEnum.None, "", "", "");
            var code = new OathAuthenticationApi().Hotp(none, Seed(20).ToByte(), 0, true, 6, OTPShaEnum.Sha1);
            Assert.Equal("755224" + OathAuthenticationApi.CalcChecksum(755224, 6), code);
        }

        [Fact]
        public void MissingKeyIsReportedNotSealed()
        {
            Assert.Null(OathAuthenticationApi.SetData(Local, null));
            Assert.Equal(KeyManagementResultCodeEnum.NoKeySpecified, Local.ResultCode);
            Assert.Null(OathAuthenticationApi.GetByteData(Local, null));
        }
    }
}
