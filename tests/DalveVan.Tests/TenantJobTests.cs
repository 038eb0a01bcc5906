using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Models;
using Xunit;


namespace DalveVan.Tests
{
    /// <summary>Tenants, users, API keys and the audit log, run from AuthServerApi on a database made from the schema.</summary>
    [Collection("MfaDb")]
    public class TenantJobTests
    {
        private const string Password = "Str0ng!Passw0rd#1", Pin = "123456";
        private readonly MfaDatabase _db;

        public TenantJobTests(MfaDatabase db) => _db = db;

        private static Connection Open()
        {
            var conn = new Connection();
            conn.Connect();
            conn.OpenConnection();
            return conn;
        }

        private static KeyManagement Km()
        {
            var km = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal);
            Assert.True(km.SetInfo());
            return km;
        }

        private object Scalar(string sql)
        {
            using (var c = new SqlConnection(_db.ConnectionString))
            {
                c.Open();
                return new SqlCommand(sql, c).ExecuteScalar();
            }
        }

        // A tenant made through the library's own insert, with its settings, as EnrollCompany makes one.
        private static TablePartner Tenant(Connection conn, string name)
        {
            var partner = new TablePartner { AuthServerLoginName = name + "-login", AuthServerLoginPassword = name + "-secret", PartnerName = name,
                DomainName = name + ".test", LastUpdatedByFirstName = "Ann", LastUpdatedByLastName = "Admin" };
            var settings = new InterfacePartnerSettings().GetDefaultSettings();
            settings.EncyptionType = (short)KeyManagementProviderEnum.SyleLioLocal;
            var interfacePartner = new InterfacePartner();
            Assert.True(interfacePartner.InsertPartner(conn, Km(), partner, settings, null), interfacePartner.GetLastError());
            return partner;
        }

        // A user (and a device with options 2) made through InterfacePartnerUser.EnrollUser; the
        // licence check is passed over here only to seed, since the licence stand-in refuses all.
        private static string User(Connection conn, TablePartner partner, string login, int options = 0)
        {
            var users = new InterfacePartnerUser();
            string deviceId = "", preview = "";
            var result = users.EnrollUser(conn, Km(), partner.Id, "Bob", "User", login, Pin, login + "@" + partner.DomainName, "+15555550100", "8", "1", "6", "30",
                "", "", "", "0", "0", DeviceEnabledStatusEnum.Enabled, UserStatusEnum.Enabled, "", "", "", "", AdminRoleEnum.None, ref deviceId, options,
                new MobileUsage(MobileUsage.FlagsEnum.Oath), "", "", false, ref preview, NotificationTransportEnum.None, new IpAddressData(), true);
            Assert.True(result == EnrollUserReturnCodeEnum.Success, users.GetLastError());
            return deviceId;
        }

        private static void Settings(Connection conn, TablePartner partner, Action<TablePartnerSettings> change)
        {
            var settings = new InterfacePartnerSettings();
            var row = settings.FindPartnerSettingsByPartnerId(conn, partner.Id);
            change(row);
            Assert.True(settings.UpdatePartnerSettings(conn, row), settings.GetLastError());
        }

        [Fact]
        public void EnrollCompanyIsRefusedWithoutLicenceAndLeavesNoTenant()
        {
            using (var conn = Open())
            {
                string preview = "", subject = "", login = "", password = "";
                var api = new AuthServerApi();
                Assert.False(api.EnrollCompany(conn, "nobody", "wrong", "Acme Ltd", "acme.test", "Ann", "Admin", "ann", Password,
                    new[] { "ann@acme.test" }, "+15555550100", "8", null, false, ref preview, ref subject, ref login, ref password, Km()));
                Assert.Equal(AuditResultCode.PartnerLoginFailed.Code, api.ErrorCode.Code);

                api = new AuthServerApi { AdminAuthRequest = true };
                Assert.False(api.EnrollCompany(conn, null, null, "Acme Ltd", "acme.test", "Ann", "Admin", "ann", Password,
                    new[] { "ann@acme.test" }, "+15555550100", "8", null, false, ref preview, ref subject, ref login, ref password, Km()));
                Assert.Equal(AuditResultCode.EnrollPartnerUserFailed.Code, api.ErrorCode.Code);
                Assert.Equal(40, login.Length);
                Assert.Equal(0, Scalar("SELECT COUNT(*) FROM Partner WHERE [Domain Name] = 'acme.test'"));
            }
        }

        [Fact]
        public void ApiKeyGrantsItsPermissionsAndRefusesOthers()
        {
            using (var conn = Open())
            {
                var partner = Tenant(conn, "keys");
                new TablePartnerApi { PartnerId = partner.Id, CreatedDate = DateTime.Now, Description = "portal", AccessLogin = "key1", AccessKey = "key1-secret",
                    AccessRights = $"{(int)ApiPermissionsEnum.ValidateOtp};x;{(int)ApiPermissionsEnum.FindUser}" }.Add(conn);
                var api = new AuthServerApi();

                Assert.Equal(partner.Id, api.IsApiRequestAuthorized(conn, "key1", "key1-secret", ApiPermissionsEnum.FindUser, AuditAction.FindUser).Id);
                Assert.Equal(partner.Id, api.IsApiRequestAuthorized(conn, "key1", "key1-secret", new[] { ApiPermissionsEnum.AddUser, ApiPermissionsEnum.ValidateOtp }, AuditAction.FindUser).Id);
                Assert.Equal(partner.Id, api.IsApiRequestAuthorizedForMobile(conn, partner.Id, ApiPermissionsEnum.ValidateOtp, AuditAction.FindUser).Id);
                Assert.Equal(partner.Id, api.IsApiRequestAuthorizedForMobile(conn, 0, new[] { ApiPermissionsEnum.FindUser }, AuditAction.FindUser, partner.AuthServerLoginName).Id);
                Assert.True(api.CheckAPIPermission(conn, new TablePartner { Id = partner.Id, AuthServerLoginPassword = "key1-secret" }, new[] { ApiPermissionsEnum.FindUser }, AuditAction.FindUser));
                Assert.NotNull(Scalar("SELECT [Last Accessed  Date] FROM PartnerApi WHERE [Access Login] = 'key1'"));

                Assert.Null(api.IsApiRequestAuthorized(conn, "key1", "wrong", ApiPermissionsEnum.FindUser, AuditAction.FindUser));
                Assert.Equal(AuditResultCode.ApiAccessViolation.Code, api.ErrorCode.Code);
                Assert.Null(api.IsApiRequestAuthorized(conn, "key1", "key1-secret", ApiPermissionsEnum.AddUser, AuditAction.FindUser));
                Assert.Null(api.IsApiRequestAuthorized(conn, "key1", "", ApiPermissionsEnum.FindUser, AuditAction.FindUser));
                Assert.Equal("403", api.ErrorMsg);
                Assert.Null(api.IsApiRequestAuthorizedForMobile(conn, partner.Id, ApiPermissionsEnum.AddUser, AuditAction.FindUser));
                Assert.Null(api.IsApiRequestAuthorizedForMobile(conn, -1, ApiPermissionsEnum.FindUser, AuditAction.FindUser));
                Assert.False(api.CheckAPIPermission(conn, new TablePartner { Id = partner.Id, AuthServerLoginPassword = "key1-secret" }, new[] { ApiPermissionsEnum.AddUser }, AuditAction.FindUser));
                Assert.Equal(AuditResultCode.PartnerLoginFailed.Code, api.ErrorCode.Code);
                var other = Tenant(conn, "nokeys");
                Assert.Null(api.IsApiRequestAuthorizedForMobile(conn, other.Id, ApiPermissionsEnum.FindUser, AuditAction.FindUser));
                Assert.False(AuthServerApi.IsPermissionAllowed(new System.Collections.Generic.List<int>(), ApiPermissionsEnum.FindUser));
            }
        }

        [Fact]
        public void ServerIpListAdmitsCallersFromItOnly()
        {
            using (var conn = Open())
            {
                var partner = Tenant(conn, "iplist");
                partner.ServerIPList = "10.1.0.0/16";
                Assert.True(new InterfacePartner().UpdatePartner(conn, partner));
                new TablePartnerApi { PartnerId = partner.Id, CreatedDate = DateTime.Now, Description = "portal", AccessLogin = "ipkey", AccessKey = "ipkey-secret",
                    AccessRights = ((int)ApiPermissionsEnum.FindUser).ToString() }.Add(conn);
                var inside = new AuthServerApi { IpAddressData = new IpAddressData("10.1.2.3") };
                Assert.Equal(partner.Id, inside.IsApiRequestAuthorized(conn, "ipkey", "ipkey-secret", ApiPermissionsEnum.FindUser, AuditAction.FindUser)?.Id);
                var outside = new AuthServerApi { IpAddressData = new IpAddressData("192.0.2.1") };
                Assert.Null(outside.IsApiRequestAuthorized(conn, "ipkey", "ipkey-secret", ApiPermissionsEnum.FindUser, AuditAction.FindUser));
                Assert.Equal(AuditResultCode.ApiAccessViolation.Code, outside.ErrorCode.Code);
            }
        }

        [Fact]
        public void FindUsersByNameKeepsToTheTenant()
        {
            using (var conn = Open())
            {
                var partner = Tenant(conn, "scope");
                User(conn, partner, "zed");
                User(conn, Tenant(conn, "scope2"), "zed");
                // "Bob" is every seeded user's first name, one of the fields the Name filter tries.
                var rows = new AuthServerApi().FindUsers(conn, partner, "Bob", FindUserFilterTypeEnum.Name).Tables[0].Rows;
                Assert.Equal("zed", Assert.Single(rows.Cast<System.Data.DataRow>())["Login Name"]);
            }
        }

        [Fact]
        public void UserLifecycleFromFindToDelete()
        {
            using (var conn = Open())
            {
                var partner = Tenant(conn, "users");
                var deviceId = User(conn, partner, "bob", options: 2);
                var api = new AuthServerApi();

                Assert.Equal(partner.Id, api.GetPartner(conn, deviceId).Id);
                Assert.Null(api.GetPartner(conn, "no-such-device"));
                Assert.Equal("bob", api.FindUser(conn, partner, "bob").LoginName);
                Assert.Equal("bob", api.FindUserEx(conn, partner, "bob@users.test", true).LoginName);
                Assert.Null(api.FindUser(conn, partner, "nobody"));
                Assert.Equal(1, api.FindUsers(conn, partner, "bob%", FindUserFilterTypeEnum.LoginName).Tables[0].Rows.Count);

                Assert.True(api.UpdateUser(conn, partner, new TablePartnerUser { LoginName = "bob", FirstName = "Robert" }, false));
                Assert.Equal("Robert", api.FindUser(conn, partner, "bob").FirstName);

                var mails = Directory.Exists(MailDir) ? Directory.GetFiles(MailDir).Length : 0;
                Assert.True(api.ChangeUserPassword(conn, partner, "bob", null, null, null, "Your password was changed.", "654321", false, AuthenticationDirectoryEnum.SyleLio, true));
                Assert.Equal(mails + 1, Directory.GetFiles(MailDir).Length);
                Assert.Null(api.ValidateUser(conn, partner, "bob", Pin, true, LoginUserTypeEnum.LoginByUser, true));
                Assert.Equal("bob", api.ValidateUser(conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword, "bob", "654321", true, LoginUserTypeEnum.LoginByUser, true).LoginName);
                Assert.Null(api.ValidateUser(conn, partner.AuthServerLoginName, "wrong", "bob", "654321", true, LoginUserTypeEnum.LoginByUser, true));

                // A salted SHA-256 password from a directory, hashed over the UTF-8 bytes.
                byte[] salt = { 1, 2, 3, 4, 5, 6, 7, 8 };
                var hash = System.Security.Cryptography.SHA256.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes("Grüße").Concat(salt).ToArray());
                User(conn, partner, "ann");
                var ann = new InterfacePartnerUser().FindPartnerUser(conn, partner.Id, "ann", null);
                ann.LoginPassword = Km().LocalEncVariableStringDataToBase64("{ssha256}" + Convert.ToBase64String(hash.Concat(salt).ToArray()));
                ann.Update(conn);
                Assert.Equal("ann", api.ValidateUser(conn, partner, "ann", "Grüße", true, LoginUserTypeEnum.LoginByUser, true)?.LoginName);
                Assert.Null(api.ValidateUser(conn, partner, "ann", "Größe", true, LoginUserTypeEnum.LoginByUser, true));

                Assert.True(api.DeleteUser(conn, partner, "bob", true));
                Assert.Null(api.FindUser(conn, partner, "bob"));
                Assert.False(api.DeleteUser(conn, partner, "bob", true));
            }
        }

        // Directory login (type 2) against Debian's slapd, started by test.sh with directory.ldif.
        [Fact]
        public void LdapLoginBindsAsTheDirectoryUser()
        {
            using (var conn = Open())
            {
                var partner = Tenant(conn, "ldap");
                User(conn, partner, "lena");
                Settings(conn, partner, s => { s.DirectoryAuthType = 2; s.DirectoryAuthEndPoint = "127.0.0.1:" + (Environment.GetEnvironmentVariable("STANDIN_LDAP_PORT") ?? "3890"); });
                var api = new AuthServerApi();

                Assert.Equal("lena", api.ValidateUser(conn, partner, "lena", "Ldap#Pass1", true, LoginUserTypeEnum.LoginByUser, true).LoginName);
                Assert.Null(api.ValidateUser(conn, partner, "lena", Pin, true, LoginUserTypeEnum.LoginByUser, true));
                string message = "";
                int code = 0;
                Assert.False(Util.AuthenticateLdapUser("127.0.0.1:1", "lena", "Ldap#Pass1", ref message, ref code));
                Assert.Equal(-1, code);
            }
        }

        private static string MailDir => Path.Combine(Environment.GetEnvironmentVariable("STANDIN_SMTP_DATA") ?? "/tmp/smtpstandin", "mail");

        [Fact]
        public void EnrollUserIsRefusedForDuplicateNameAndWithoutLicence()
        {
            using (var conn = Open())
            {
                var partner = Tenant(conn, "enrol");
                User(conn, partner, "carol");
                var api = new AuthServerApi();
                string deviceId = "", preview = "";
                Assert.False(api.EnrollUser(conn, partner, "Carol", "Two", "carol", Pin, "c2@enrol.test", "", "8", "1", "6", "30", "", "", "", "0", "0",
                    DeviceEnabledStatusEnum.Enabled, UserStatusEnum.Enabled, "", "", "", "", ref deviceId, 0, null, "", "", false, ref preview,
                    NotificationTransportEnum.None, false, AdminRoleEnum.None));
                Assert.Equal(AuditResultCode.InvalidPartnerUserLogin.Code, api.ErrorCode.Code);
                Assert.False(api.EnrollUser(conn, partner, "Dan", "New", "dan", Pin, "dan@enrol.test", "", "8", "1", "6", "30", "", "", "", "0", "0",
                    DeviceEnabledStatusEnum.Enabled, UserStatusEnum.Enabled, "", "", "", "", ref deviceId, 0, null, "", "", false, ref preview,
                    NotificationTransportEnum.None, false, AdminRoleEnum.None));
                Assert.Null(api.FindUser(conn, partner, "dan"));
            }
        }

        [Fact]
        public void WrongPasswordsLockTheUserAndReenablingResetsTheCount()
        {
            using (var conn = Open())
            {
                var partner = Tenant(conn, "lock");
                User(conn, partner, "eve");
                // A day-long SMS passcode lifetime is past the 16-bit range and still loads.
                Settings(conn, partner, s => { s.MaxFailedUsernamePasswordLoginAttempts = 2; s.SMSOTPLifeTimeSeconds = 86400; });
                Assert.Equal(86400, new InterfacePartnerSettings().FindPartnerSettingsByPartnerId(conn, partner.Id).SMSOTPLifeTimeSeconds);
                var api = new AuthServerApi();
                Assert.Null(api.ValidateUser(conn, partner, "eve", "bad", true, LoginUserTypeEnum.LoginByUser, true));
                Assert.Null(api.FindUser(conn, partner, "eve").DisabledDate);
                Assert.Null(api.ValidateUser(conn, partner, "eve", "bad", true, LoginUserTypeEnum.LoginByUser, true));
                var locked = api.FindUser(conn, partner, "eve");
                Assert.NotNull(locked.DisabledDate);
                Assert.Equal(2, locked.FailedUsernamePasswordLoginAttempts);

                Assert.True(api.UpdateUser(conn, partner, new TablePartnerUser { LoginName = "eve" }, true));
                var enabled = api.FindUser(conn, partner, "eve");
                Assert.Null(enabled.DisabledDate);
                Assert.Equal(0, enabled.FailedUsernamePasswordLoginAttempts);
            }
        }

        [Fact]
        public void AuditRecordsAreWrittenAndSyncedOnce()
        {
            using (var conn = Open())
            {
                var partner = Tenant(conn, "audit");
                Settings(conn, partner, s => s.EventSpoolerInfo = "1");
                var api = new AuthServerApi();
                Assert.True(api.WriteAuditRecord(AuditAction.FindUser, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, "first event", partner.Id));
                Assert.True(api.WriteAuditRecord(AuditAction.FindUser, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, "second event", partner.Id));

                var item = api.SyncEventLog(conn, partner);
                Assert.Contains("first event", item.Message);
                var result = api.SyncEventLogEx(conn, partner, "json", 10);
                Assert.Equal(1, result.Count);
                Assert.Contains("second event", result.Records[0].EventDescription);
                Assert.Null(api.SyncEventLog(conn, partner));
                Assert.Equal(AuditResultCode.SyncEventLogNothingToSync.Code, api.ErrorCode.Code);

                // The system feed (no tenant) takes the events written without a tenant.
                Assert.True(api.WriteAuditRecord(AuditAction.FindUser, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, "system feed event"));
                var system = api.SyncEventLogEx(conn, null, "json", 1000);
                Assert.Contains(system.Records, r => r.EventDescription.Contains("system feed event"));
            }
        }

        [Fact]
        public void CheckServerLogsThePartnerOn()
        {
            using (var conn = Open())
            {
                var partner = Tenant(conn, "health");
                var api = new AuthServerApi();
                Assert.True(api.CheckServer(conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword));
                var cyrillic = Tenant(conn, "партнёр");
                Assert.True(api.CheckServer(conn, cyrillic.AuthServerLoginName, cyrillic.AuthServerLoginPassword), api.ErrorMsg);
                Assert.False(api.CheckServer(conn, partner.AuthServerLoginName, "wrong"));
                Assert.False(api.CheckServer(conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword.ToUpperInvariant()));
                Assert.True(api.CheckServer(conn, "nobody", "wrong", false));
            }
        }
    }
}
