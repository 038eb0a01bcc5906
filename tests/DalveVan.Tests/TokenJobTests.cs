using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DalveVan.AuthServerAPI.Database.tables;
using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Models;
using DalveVan.Utility;
using Xunit;

namespace DalveVan.Tests
{
    /// <summary>Token, OTP, provisioning and SSO jobs of AuthServerApi on the stand-in's database.</summary>
    [Collection("MfaDb")]
    public sealed class TokenJobTests : IDisposable
    {
        private readonly Connection _conn = new Connection();
        private readonly KeyManagement _km = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal);

        public TokenJobTests()
        {
            _km.SetInfo();
            _conn.Connect();
            _conn.OpenConnection();
        }

        public void Dispose() => _conn.CloseConnection();

        // Seeds a tenant and its user "ann" through the library's inserts. No licence is valid here,
        // so the user goes in with EnrollUser's own byPassLicenseCheck, as internal callers do.
        private (TablePartner partner, TablePartnerUser user) Tenant()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var ip = new InterfacePartner();
            var settings = new InterfacePartnerSettings().GetDefaultSettings();
            settings.EncyptionType = (short)KeyManagementProviderEnum.SyleLioLocal;
            var partner = new TablePartner
            {
                AuthServerLoginName = "as" + tag, AuthServerLoginPassword = "pw" + tag, PartnerName = "T" + tag,
                DomainName = tag + ".test", PrintedSerialNumberPrefix = "T" + tag.Substring(0, 3), LicensedOptions = "Trial",
                LastUpdatedByFirstName = "Ann", LastUpdatedByLastName = "Lee"
            };
            Assert.True(ip.InsertPartner(_conn, _km, partner, settings, new InterfacePartnerSsoSettings().GetDefaultSettings(_km, partner.DomainName)), ip.GetLastError());
            var ipu = new InterfacePartnerUser();
            string deviceId = null, preview = null;
            var enrolled = ipu.EnrollUser(_conn, _km, partner.Id, "Ann", "Lee", "ann", "Str0ng#Passw0rd-1", "ann@" + partner.DomainName, null,
                "", "", "", "", "", "", "", "", "", DeviceEnabledStatusEnum.Enabled, UserStatusEnum.Enabled, "", "", "", "", AdminRoleEnum.Administrator, ref deviceId,
                (int)EnrollUserOptionsEnum.UserOnly, new MobileUsage(), "", "", false, ref preview, NotificationTransportEnum.None, new IpAddressData(), true);
            Assert.True(enrolled == EnrollUserReturnCodeEnum.Success, ipu.GetLastError());
            return (ip.GetPartner(_conn, partner.Id), ipu.FindPartnerUser(_conn, partner.Id, "ann"));
        }

        private TableDevice Token(TablePartner partner, int? userId, DeviceType type, OTPTypesEnum otp, int window = 10, MobileUsage usage = null,
            DeviceEnabledStatusEnum status = DeviceEnabledStatusEnum.Enabled, Action<TableDevice> set = null)
        {
            var idev = new InterfaceDevice();
            var device = idev.CreateDefaultDevice(_conn, _km, partner.Id, -1, -1, type.Id, (int)otp, window, 6, null, null, null, null, null,
                (short)status, 5, usage ?? new MobileUsage(), null, null);
            device.AssignedPartnerUserId = userId;
            set?.Invoke(device);
            Assert.True(idev.InsertDevice(_conn, device), idev.GetLastError());
            return device;
        }

        private TablePartnerApi ApiKey(TablePartner partner, string accessKey, params ApiPermissionsEnum[] rights)
        {
            var key = new TablePartnerApi { PartnerId = partner.Id, CreatedDate = DateTime.Now, Description = "web", AccessLogin = Guid.NewGuid().ToString("N"),
                AccessKey = accessKey ?? Guid.NewGuid().ToString("N"), AccessRights = string.Join(";", rights.Select(r => (int)r)) };
            Assert.True(new InterfacePartnerApi().InsertPartnerApi(_conn, key));
            return key;
        }

        private TableDevice Reload(TableDevice device) => new InterfaceDevice().FindDeviceByPrintedSerialNumber(_conn, device.PrintedSerialNumber);

        private string Hotp(TableDevice device, long counter) =>
            new OathAuthenticationApi().Hotp(_km, device.SecretKey.ToByte(), counter, false, 6, OTPShaEnum.Sha1);

        [Fact]
        public void TokensAreAssignedEnabledFoundAndDeleted()
        {
            var (partner, user) = Tenant();
            var token = Token(partner, null, DeviceType.FOB, OTPTypesEnum.Event);
            var api = new AuthServerApi();
            Assert.True(api.DeviceAssignment(_conn, partner, "ann", token.PrintedSerialNumber, true, false));
            Assert.True(api.DeviceStatusUpdate(_conn, partner, "ann", token.PrintedSerialNumber, false));
            var info = api.GetDeviceInfo(_conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword, token.PrintedSerialNumber);
            Assert.Equal(user.Id, info.AssignedPartnerUserId);
            Assert.Equal((short)DeviceEnabledStatusEnum.Disabled, info.Status);
            Assert.Equal(token.Id, api.FindDeviceByUniqueId(_conn, partner, info.UniqueIdentifier)?.Id);
            Assert.True(api.DeleteDevice(_conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword, "ann", token.PrintedSerialNumber));
            Assert.Null(api.GetDeviceInfo(_conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword, token.PrintedSerialNumber));
        }
            [Fact]
        public void FidoKeyIsRenamedAndStaleSessionsAreCleared()
        {
            var (partner, _) = Tenant();
            var ifido = new InterfaceDeviceFIDOApp();
            var fresh = ifido.CreateDefaultDeviceFidoApp(partner.Id, "https://rp.test");
            var stale = ifido.CreateDefaultDeviceFidoApp(partner.Id, "https://rp.test");
            stale.LastUpdateDate = DateTime.Now.AddMinutes(-5);
            Assert.True(ifido.InsertDeviceFidoApp(_conn, fresh) && ifido.InsertDeviceFidoApp(_conn, stale), ifido.GetLastError());
            var api = new AuthServerApi();
            Assert.True(api.UpdateFIDODeviceUserDefinedName(partner.Id, -1, fresh.Id, "Key A"));
            Assert.True(api.DeleteStaleKeys(partner.Id));
            Assert.Equal("Key A", ifido.FindDeviceBySessionId(_conn, partner.Id, fresh.SessionIdB64)?.UserDefinedName);
            Assert.Null(ifido.FindDeviceBySessionId(_conn, partner.Id, stale.SessionIdB64));
        }

        [Fact]
        public void VirtualTokenCounterIsSharedWithinItsTenantOnly()
        {
            var (partner, _) = Tenant();
            var (other, _) = Tenant();
            var primary = Token(partner, null, DeviceType.FOB, OTPTypesEnum.Event, set: d => d.NextCounter = "5");
            var copy = Token(partner, null, DeviceType.FOB, OTPTypesEnum.Event, set: d => { d.MatrixOptions = primary.PrintedSerialNumber; d.NextCounter = "1"; });
            Token(other, null, DeviceType.FOB, OTPTypesEnum.Event, set: d => { d.PrintedSerialNumber = primary.PrintedSerialNumber; d.NextCounter = "900"; });
            Assert.True(new InterfaceDevice().UpdateVirtualDeviceCounterByPrintedSerialNumber(_conn, primary.Id, partner.Id, primary.PrintedSerialNumber));
            Assert.Equal("5", Reload(copy).NextCounter);
        }

        [Fact]
        public void EventTimeAndTemporaryCodesAreAcceptedOnce()
        {
            var (partner, user) = Tenant();
            var hotp = Token(partner, user.Id, DeviceType.FOB, OTPTypesEnum.Event);
            var totp = Token(partner, user.Id, DeviceType.GoogleAuthenticator, OTPTypesEnum.Time, 30);
            var api = new AuthServerApi();
            Assert.True(api.ValidateOtpOfflineCodes(_conn, partner, "ann", Hotp(hotp, 2), hotp.PrintedSerialNumber, 3));
            Assert.Equal(string.Join(",", new[] { 3, 4, 5 }.Select(c => Hotp(hotp, c))), api.OfflineCodes);
            Assert.False(api.ValidateOtp(_conn, partner, "ann", Hotp(hotp, 2), hotp.PrintedSerialNumber));
            var now = Hotp(totp, Util.GetCurrentTimeCounter(0, 30, null));
            Assert.True(api.ValidateOtp(_conn, partner, "ann", now, totp.PrintedSerialNumber));
            Assert.False(api.ValidateOtp(_conn, partner, "ann", now, totp.PrintedSerialNumber));
            var temp = api.CreateTemporaryOtp(_conn, partner.Id, user.Id, hotp.PrintedSerialNumber, DateTime.Now.AddMinutes(5), 300);
            Assert.Equal(6, temp.Length);
            Assert.True(api.ValidateOtp(_conn, partner, "ann", temp, hotp.PrintedSerialNumber));
            Assert.False(api.ValidateOtp(_conn, partner, "ann", temp, hotp.PrintedSerialNumber));
        }

        [Fact]
        public void Sha256TimeCodeComputedOutside005IsAcceptedOnce()
        {
            var (partner, user) = Tenant();
            // RFC 6238's SHA-256 key, and its TOTP computed here with .NET's HMACSHA256.
            var key = Encoding.ASCII.GetBytes("12345678901234567890123456789012");
            string Code(long step)
            {
                var message = new byte[8];
                for (var i = 7; i >= 0; i--, step >>= 8)
                    message[i] = (byte)step;
                var hash = new HMACSHA256(key).ComputeHash(message);
                var offset = hash[31] & 0xf;
                return (((hash[offset] & 0x7f) << 24 | hash[offset + 1] << 16 | hash[offset + 2] << 8 | hash[offset + 3]) % 1000000).ToString("D6");
            }
            Assert.Equal("119246", Code(59 / 30)); // RFC 6238: 46119246 at T = 59 s
            var token = Token(partner, user.Id, DeviceType.GoogleAuthenticator, OTPTypesEnum.Time256, 30, set: d => d.SecretKey = OathAuthenticationApi.SetData(_km, key.ToHex()));
            var code = Code(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);
            var api = new AuthServerApi();
            Assert.True(api.ValidateOtp(_conn, partner, "ann", code, token.PrintedSerialNumber));
            Assert.False(api.ValidateOtp(_conn, partner, "ann", code, token.PrintedSerialNumber));
        }

        [Fact]
        public void OcraAndMatrixChallengesAreAnswered()
        {
            var (partner, user) = Tenant();
            // An hour-long time step, so that the challenge cannot change between the calls.
            var ocra = Token(partner, user.Id, DeviceType.FOB, OTPTypesEnum.OCRA, 3600);
            var matrix = Token(partner, user.Id, DeviceType.MatrixCard, OTPTypesEnum.Matrix, set: d =>
            {
                d.MatrixRows = 3; d.MatrixColumns = 3; d.MatrixRowHeader = "ABC"; d.MatrixCardValue = "11-22-33-44-55-66-77-88-99";
            });
            var api = new AuthServerApi();
            var oath = new OathAuthenticationApi();
            Assert.True(api.CreateServerChallenge(_conn, partner, "ann", ocra.PrintedSerialNumber));
            ocra = Reload(ocra);
            Assert.Equal(api.CalculateServerChallenge(_km, ocra, oath), api.OcraServerCode);
            var step = Util.GetCurrentTimeCounter(0, 3600, null);
            var question = oath.Hotp(_km, ocra.SecretKeyChallengeServer.ToByte(), step, false, 10, OTPShaEnum.Sha1) + oath.Hotp(_km, ocra.SecretKeyChallengeClient.ToByte(), step, false, 10, OTPShaEnum.Sha1);
            var answer = oath.GenerateOcra(_km, "OCRA-1:HOTP-SHA1-6:QN10", ocra.SecretKey, "", question, "", "", "");
            Assert.True(api.VerifyDeviceTypeOCRA(_conn, ocra, partner.Id, user.Id, answer, _km));
            Assert.True(api.ValidateOtp(_conn, partner, "ann", answer, ocra.PrintedSerialNumber));

            Assert.True(api.CreateServerChallenge(_conn, partner, "ann", matrix.PrintedSerialNumber));
            var card = matrix.MatrixCardValue.Split('-');
            var code = string.Concat(api.OcraServerCode.Split('-').Select(p => card["ABC".IndexOf(p[0]) * 3 + int.Parse(p.Substring(1)) - 1]));
            Assert.True(api.ValidateOtp(_conn, partner, "ann", code, matrix.PrintedSerialNumber));
            Assert.False(api.ValidateOtp(_conn, partner, "ann", code, matrix.PrintedSerialNumber));
        }

        [Fact]
        public void NewHardwareTokenIsActivatedAndResynchronised()
        {
            var (partner, user) = Tenant();
            var token = Token(partner, null, DeviceType.FOB, OTPTypesEnum.Event, status: DeviceEnabledStatusEnum.New);
            var api = new AuthServerApi();
            Assert.True(api.ActivateTokenDevice(_conn, partner, "ann", Hotp(token, 5), Hotp(token, 6), token.PrintedSerialNumber));
            token = Reload(token);
            Assert.Equal(user.Id, token.AssignedPartnerUserId);
            Assert.Equal((short)DeviceEnabledStatusEnum.Enabled, token.Status);
            Assert.False(api.ValidateOtp(_conn, partner, "ann", Hotp(token, 40), token.PrintedSerialNumber));
            Assert.True(api.ReSyncTokenDevice(_conn, partner, "ann", Hotp(token, 40), Hotp(token, 41), token.PrintedSerialNumber));
            Assert.True(api.ValidateOtp(_conn, partner, "ann", Hotp(token, 42), token.PrintedSerialNumber));
        }

        [Fact]
        public void WrongCodesAreCountedUntilTheTokenLocks()
        {
            var (partner, user) = Tenant();
            var a = Token(partner, user.Id, DeviceType.FOB, OTPTypesEnum.Event);
            var b = Token(partner, user.Id, DeviceType.FOB, OTPTypesEnum.Event);
            var api = new AuthServerApi();
            Assert.False(api.ValidateOtp(_conn, partner, "ann", "1", ""));
            Assert.Equal((short)1, Reload(b).FailedOTPRequests);
            // A good code on one token clears the count on the user's other enabled tokens.
            Assert.True(api.ValidateOtp(_conn, partner, "ann", Hotp(a, 0), ""));
            Assert.Equal((short)0, Reload(b).FailedOTPRequests);
            var max = new InterfacePartnerSettings().GetDefaultSettings().MaxUserFailedLogins.Value;
            for (var i = 0; i < max; i++)
                Assert.False(api.ValidateOtp(_conn, partner, "ann", "1", a.PrintedSerialNumber));
            Assert.Equal((short)DeviceEnabledStatusEnum.OTPLocked, Reload(a).Status);
            Assert.False(api.ValidateOtp(_conn, partner, "ann", Hotp(a, 1), a.PrintedSerialNumber));
        }

        [Fact]
        public void DisabledTokenAndTokenOfAnotherTenantAreRefused()
        {
            var (partner, user) = Tenant();
            var token = Token(partner, user.Id, DeviceType.FOB, OTPTypesEnum.Event);
            var api = new AuthServerApi();
            var (other, _) = Tenant();
            Assert.False(api.ValidateOtp(_conn, other, "", Hotp(token, 0), token.PrintedSerialNumber));
            Assert.False(api.DeviceAssignment(_conn, other, "ann", token.PrintedSerialNumber, true, true));
            Assert.True(api.DeviceStatusUpdate(_conn, partner, "ann", token.PrintedSerialNumber, false));
            Assert.False(api.ValidateOtp(_conn, partner, "ann", Hotp(token, 0), token.PrintedSerialNumber));
        }

        [Fact]
        public void MobileTokenIsProvisionedWithPushRegistration()
        {
            var (partner, user) = Tenant();
            // The key the mobile calls look up by the tenant's password.
            ApiKey(partner, partner.AuthServerLoginPassword, ApiPermissionsEnum.ProvisionTokenOta, ApiPermissionsEnum.SendPushApp);
            var mobile = Token(partner, user.Id, DeviceType.SyleLioAuthenticatorMobile, OTPTypesEnum.Time, 30, new MobileUsage(MobileUsage.FlagsEnum.PushYesNo));
            var api = new AuthServerApi();
            var fcm = (int)PushTypeEnum.Fcm;
            var device = api.ProvisionDevice(_conn, "ann", null, mobile.UniqueIdentifier, "phone-1", true, "fcm-1", null, fcm, "Pixel", "https://rp.test", out var provision);
            Assert.Equal(OathAuthenticationApi.GetData(_km, mobile.SecretKey), device.SecretKey);
            Assert.Equal("ann", provision.Username);
            int Registrations(TableDevice d) => api.GetPushNotificationList(_conn, partner.Id, user.Id, fcm, null, d.Id, null).Tables[0].Rows.Count;
            Assert.Equal(1, Registrations(mobile));
            Assert.True(api.UpdateMobilePushNotification(_conn, fcm, "fcm-1", "fcm-2", mobile.UniqueIdentifier, provision.ProvisionToken));
            Assert.NotNull(new InterfaceMobilePushNotification().FindDevice(_conn, partner.Id, user.Id, "fcm-2"));
            Assert.False(api.DeleteMobilePushNotification(_conn, mobile.UniqueIdentifier, "wrong"));
            Assert.True(api.DeleteMobilePushNotification(_conn, mobile.UniqueIdentifier, provision.ProvisionToken));
            Assert.Equal(0, Registrations(mobile));
            var fido = Token(partner, user.Id, DeviceType.SyleLioAuthenticatorMobile, OTPTypesEnum.Time, 30, new MobileUsage(MobileUsage.FlagsEnum.PushFido));
            Assert.NotNull(api.ProvisionMobilePushNotification(_conn, "ann", "", mobile.UniqueIdentifier, fcm, "https://rp.test", "Pixel", "fcm-3"));
            Assert.NotNull(api.ProvisionMobilePushNotification(_conn, "ann", "", fido.UniqueIdentifier, fcm, "https://rp.test", "Pixel", "fcm-3"));
            Assert.Equal(1, Registrations(fido));
            var oath = Token(partner, user.Id, DeviceType.SyleLioAuthenticatorMobile, OTPTypesEnum.Time, 30, new MobileUsage(MobileUsage.FlagsEnum.Oath));
            Assert.Null(api.ProvisionMobilePushNotification(_conn, "ann", "", oath.UniqueIdentifier, fcm, "https://rp.test", "Pixel", "fcm-5"));
            Assert.True(api.InsertMobilePushNotification(_conn, partner, "ann", fcm, "https://rp.test", "Tablet", "fcm-4"));
        }

        [Fact]
        public void AuthenticatorAppGetsItsSecretAsBase32()
        {
            var (partner, user) = Tenant();
            var app = Token(partner, user.Id, DeviceType.GoogleAuthenticator, OTPTypesEnum.Time, 30, new MobileUsage(MobileUsage.FlagsEnum.Oath));
            var api = new AuthServerApi();
            var b32 = new Base32Url(true, true).Encode(OathAuthenticationApi.GetByteData(_km, app.SecretKey));
            Assert.Equal(b32, api.GetDisplayableBase32SecretKey(_conn, partner, "ann", app.PrintedSerialNumber));
            Assert.Contains("secret=" + b32, api.ProvisionGoogleDeviceQR(_conn, partner, "ann", app.PrintedSerialNumber, "phone-2", "ann", false));
            Assert.NotNull(Reload(app).ProvisionDate);
        }

        [Fact]
        public void SsoAccountIsProvisionedAndSessionsExpire()
        {
            var (partner, user) = Tenant();
            var account = new InterfacePartnerUserSsoActivation().GetPartnerUseSsoActivationByPartnerUserId(_conn, partner.Id, user.Id);
            var api = new AuthServerApi();
            var option = 0;
            Assert.Equal(user.Id, api.ProvisionSSOAccount(_conn, "2468", account.UniqueId, "phone", ref option)?.Id);
            Assert.Null(api.ProvisionSSOAccount(_conn, "1357", account.UniqueId, "phone", ref option));
            Assert.NotNull(api.ProvisionSsoApps(_conn, "2468", account.UniqueId, "phone"));

            Assert.Null(api.CreateSessionToken(_conn, partner, "ann", "wrong", 5, SecureSSOSessionTokenTypeEnum.SyleLioSso));
            var session = api.CreateSessionToken(_conn, partner, "ann", "Str0ng#Passw0rd-1", 5, SecureSSOSessionTokenTypeEnum.SyleLioSso);
            var id = session.SSOMobileSessionToken;
            Assert.Equal(user.Id, api.FindAccount(_conn, id)?.PartnerUserId);
            Assert.True(api.IsSessionTokenValidBySessionTokenId(_conn, partner, "ann", id));
            Assert.True(api.ExpireTokenSession(_conn, partner, "ann", id));
            Assert.False(api.IsSessionTokenValidBySessionTokenId(_conn, partner, "ann", id));
            Assert.True(api.DeleteTokenSession(_conn, partner, "ann", id));
            Assert.Null(api.FindAccount(_conn, id));
        }

        [Fact]
        public void VerifiedMethodsComeFromEnabledTokens()
        {
            var (partner, user) = Tenant();
            var key = ApiKey(partner, null, ApiPermissionsEnum.GetVerifyMethods, ApiPermissionsEnum.ValidateOtp, ApiPermissionsEnum.SendOtpEmail);
            var app = Token(partner, user.Id, DeviceType.GoogleAuthenticator, OTPTypesEnum.Time, 30);
            var api = new AuthServerApi();
            Assert.True(api.GetVerifiedMethods(_conn, key.AccessLogin, key.AccessKey, partner, "ann", null, out var methods));
            Assert.Equal(new[] { "SEND_EMAIL", "VALIDATE_OTP" }, methods);
            Assert.True(api.DeviceStatusUpdate(_conn, partner, "ann", app.PrintedSerialNumber, false));
            Assert.True(api.GetVerifiedMethods(_conn, key.AccessLogin, key.AccessKey, partner, "ann", null, out methods));
            Assert.Equal(new[] { "SEND_EMAIL" }, methods);
            Assert.False(api.GetVerifiedMethods(_conn, key.AccessLogin, key.AccessKey, partner, "bob", null, out methods));
            Assert.Equal(new[] { "ERROR" }, methods);
        }
    }
}
