using PelreZa.Services.Notification;
using Xunit;

namespace ElsaRix.Tests
{
    public class PlaceholderBuilderTests
    {
        private class User : IPlaceholderUser
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string LoginName { get; set; }
            public string Email { get; set; }
            public string CellPhone { get; set; }
            public string AdminPrivilege { get; set; }
            public string SuperAdminPrivilege { get; set; }
        }

        private class Tenant : IPlaceholderTenant
        {
            public string PartnerName { get; set; }
            public string DomainName { get; set; }
        }

        private class Token : IPlaceholderToken
        {
            public short DeviceType { get; set; }
            public string UniqueIdentifier { get; set; }
            public string PrintedSerialNumber { get; set; }
            public string MobileActivationUrl { get; set; }
        }

        [Fact]
        public void DictionaryHoldsUserTenantTokenAndOtpValues()
        {
            var dict = new PlaceholderBuilder
            {
                User = new User { FirstName = "Ada", LastName = "King", LoginName = "ada", Email = "ada@example.com", CellPhone = "+15550001", AdminPrivilege = "N" },
                Tenant = new Tenant { PartnerName = "Acme", DomainName = "acme.example" },
                Token = new Token { DeviceType = 3, UniqueIdentifier = "TOK-1", PrintedSerialNumber = "SN9" },
                Otp = "123456",
                QrCode = "data:image/png;base64,AAAA"
            }.ToDictionary();

            Assert.Equal("Ada King", dict["user.fullName"]);
            Assert.Equal("ada@example.com", dict["USER.EMAIL"]);
            Assert.Equal("false", dict["isAdmin"]);
            Assert.Equal("Acme", dict["tenant.name"]);
            Assert.Equal("3", dict["token.type"]);
            Assert.Equal("TOK-1", dict["tokenid"]);
            Assert.Equal("SN9", dict["token.printedSerialNumber"]);
            Assert.False(dict.ContainsKey("token.activationUrl"));
            Assert.Equal("123456", dict["otp"]);
            Assert.Contains("cid:" + PlaceholderBuilder.QrCodeContentId, dict["token.qrCodeImage"]);
        }

        [Theory]
        [InlineData("Y", null, "true")]
        [InlineData("S", null, "true")]
        [InlineData("N", "y", "true")]
        [InlineData(null, "N", "false")]
        public void AdminFlagFollowsEitherPrivilege(string admin, string superAdmin, string expected)
        {
            var dict = new PlaceholderBuilder { User = new User { AdminPrivilege = admin, SuperAdminPrivilege = superAdmin } }.ToDictionary();
            Assert.Equal(expected, dict["isAdmin"]);
        }

        [Fact]
        public void MissingValuesFallBack()
        {
            var dict = new PlaceholderBuilder
            {
                User = new User { LastName = "King" },
                Tenant = new Tenant { DomainName = "acme.example" },
                ActivateDeviceUrl = "https://localhost/activate",
                QrCode = "https://localhost/qr.png"
            }.ToDictionary();

            Assert.Equal("King", dict["user.fullName"]);
            Assert.Equal("acme.example", dict["tenant.name"]);
            Assert.Equal("https://localhost/activate", dict["token.activationUrl"]);
            Assert.False(dict.ContainsKey("token.qrCodeDataUri"));
        }
    }
}
