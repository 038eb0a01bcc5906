using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Policies;
using DalveVan.Utility;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace DalveVan.Tests
{
    [Collection("MfaDb")]
    public class RemainingJobsTests
    {
        private static int _seq;

        /// <summary>A partner (with settings), one user and, if asked, one enabled device of that type, through the library's insert methods.</summary>
        internal static (TablePartner partner, TablePartnerUser user, TableDevice device) Seed(Connection conn, int deviceType = -1)
        {
            var tag = "rj" + System.Threading.Interlocked.Increment(ref _seq) + "x" + Environment.TickCount % 100000;
            var km = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal);
            Assert.True(km.SetInfo());
            var partner = new TablePartner { PartnerName = tag, AuthServerLoginName = tag, AuthServerLoginPassword = "pw-" + tag, DomainName = tag + ".example", LastUpdatedByFirstName = "Test", LastUpdatedByLastName = "Seed" };
            var settings = new InterfacePartnerSettings().GetDefaultSettings();
            settings.ExpirationDate = DateTime.Now.AddYears(1);
            var partners = new InterfacePartner();
            Assert.True(partners.InsertPartner(conn, km, partner, settings, null), partners.GetLastError());
            var user = new TablePartnerUser { PartnerId = partner.Id, LoginName = "u-" + tag, LoginPassword = "Secret1!", FirstName = "Ann", LastName = "Lee", Email = "u-" + tag + "@example.com", AdminPrivilege = "N", SuperAdminPrivilege = "N" };
            var users = new InterfacePartnerUser();
            Assert.True(users.InsertPartnerUser(conn, user, null, true), users.GetLastError());
            TableDevice device = null;
            if (deviceType != -1)
            {
                var devices = new InterfaceDevice();
                device = devices.CreateDefaultDevice(conn, km, partner.Id, -1, -1, deviceType, -1, -1, -1, null, string.Empty, null, null, null, 0, 0, Constants.MobileUsage.DEFAULT_NONE, string.Empty, string.Empty);
                device.AssignedPartnerUserId = user.Id;
                device.PrintedSerialNumber = "SN-" + tag;
                Assert.True(devices.InsertDevice(conn, device), devices.GetLastError());
            }
            return (partner, user, device);
        }

        internal static Connection Open()
        {
            var conn = new Connection();
            conn.Connect();
            conn.OpenConnection();
            return conn;
        }

        private static byte[] Sign(AsymmetricKeyParameter key, byte[] data)
        {
            var signer = SignerUtilities.GetSigner("SHA-256withECDSA");
            signer.Init(true, key);
            signer.BlockUpdate(data, 0, data.Length);
            return signer.GenerateSignature();
        }

        private static byte[] Cat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

        private static string ClientData(string typ, string challenge, string origin) =>
            Encoding.UTF8.GetBytes("{\"typ\":\"" + typ + "\",\"challenge\":\"" + challenge + "\",\"origin\":\"" + origin + "\"}").ToBase64ForUrl();

        [Fact]
        public void U2FKeyIsEnrolledSignsInAndIsDeleted()
        {
            const string appId = "https://app.example";
            using (var conn = Open())
            {
                var (partner, user, device) = Seed(conn, (int)DeviceTypesEnum.FIDO);
                var api = new AuthServerApi();

                // The software key: an attestation key with its own certificate and a P-256 credential key.
                var gen = new ECKeyPairGenerator();
                gen.Init(new ECKeyGenerationParameters(Org.BouncyCastle.Asn1.Sec.SecObjectIdentifiers.SecP256r1, new SecureRandom()));
                var attestation = gen.GenerateKeyPair();
                var credential = gen.GenerateKeyPair();
                var certGen = new X509V3CertificateGenerator();
                certGen.SetSerialNumber(BigInteger.One);
                certGen.SetIssuerDN(new X509Name("CN=Soft U2F"));
                certGen.SetSubjectDN(new X509Name("CN=Soft U2F"));
                certGen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
                certGen.SetNotAfter(DateTime.UtcNow.AddDays(1));
                certGen.SetPublicKey(attestation.Public);
                var cert = certGen.Generate(new Asn1SignatureFactory("SHA256WITHECDSA", attestation.Private)).GetEncoded();
                var publicKey = ((ECPublicKeyParameters)credential.Public).Q.GetEncoded(false);
                var keyHandle = Guid.NewGuid().ToByteArray();

                var fidoDevices = new List<TableDeviceFIDOApp>();
                var session = api.EnrollAppU2FInit(conn, partner, user.LoginName, appId, ref fidoDevices);
                Assert.NotNull(session);
                Assert.Empty(fidoDevices);
                var appIdHash = session.AppIdHashB64.FromBase64ForUrl();
                var clientData = ClientData("navigator.id.finishEnrollment", session.ChallengeHashB64, appId);
                var challengeHash = SyleLioEncryptionUtility.CreateSha256Hash(clientData.FromBase64ForUrl());
                var attestationSig = Sign(attestation.Private, Cat(new byte[] { 0 }, appIdHash, challengeHash, keyHandle, publicKey));
                var registration = Cat(new byte[] { 5 }, publicKey, new[] { (byte)keyHandle.Length }, keyHandle, cert, attestationSig).ToBase64ForUrl();
                Assert.True(api.EnrollAppU2F(conn, partner, user.LoginName, null, "Blue key", registration, session.SessionIdB64, clientData, "U2F_V2"), api.ErrorMsg);

                var signRequests = api.ValidateAppU2FInit(conn, partner, appId, user.LoginName);
                Assert.NotNull(signRequests);
                var request = Assert.Single(signRequests);
                Assert.Equal(keyHandle.ToBase64ForUrl(), request.KeyHandleB64);
                Assert.Equal("Blue key", request.UserDefinedName);
                var browserData = ClientData("navigator.id.getAssertion", request.ChallengeHashB64, appId);
                var head = new byte[] { 1, 0, 0, 0, 7 };
                var assertion = Sign(credential.Private, Cat(appIdHash, head, SyleLioEncryptionUtility.CreateSha256Hash(browserData.FromBase64ForUrl())));
                var signData = Cat(head, assertion).ToBase64ForUrl();
                Assert.True(api.ValidateAppU2F(conn, partner, user.LoginName, request.SessionIdB64, browserData, signData), api.ErrorMsg);
                // The same counter again is a replay.
                Assert.False(api.ValidateAppU2F(conn, partner, user.LoginName, request.SessionIdB64, browserData, signData));

                Assert.Empty(api.GetU2FFacetList(conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword, appId));
                Assert.True(api.DeleteSecurityKey(conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword, user.LoginName, appId, "Blue key", DeleteSecurityKeyIndicatorEnum.KeyName), api.ErrorMsg);
                Assert.Null(api.ValidateAppU2FInit(conn, partner, appId, user.LoginName));
            }
        }
            [Fact]
        public void SamlCacheOnSqlServerStopsReplaysAndKeepsSessions()
        {
            var cache = new SqlServerSamlSessionCache();
            var id = "_req" + Guid.NewGuid().ToString("N");
            Assert.True(cache.TryAddRequestId(id));
            Assert.False(cache.TryAddRequestId(id));
            Assert.True(cache.ContainsRequestId(id));

            var user = "saml-" + Guid.NewGuid().ToString("N");
            foreach (var index in new[] { "_s1" + user, "_s2" + user })
                Assert.True(cache.AddSession(new SamlSessionInfo { SessionIndex = index, UserId = user, PartnerId = 3, SpEntityId = "https://sp.example/saml", NameId = user, NameIdFormat = "urn:oasis:names:tc:SAML:2.0:nameid-format:persistent", SpLogoutUrl = "https://sp.example/slo", AuthnRequestId = id }), cache.GetLastError());
            var session = cache.GetSession("_s1" + user);
            Assert.Equal("https://sp.example/slo", session.SpLogoutUrl);
            Assert.Equal(3, session.PartnerId);
            Assert.True(session.ExpiresAt > DateTime.UtcNow.AddHours(7));
            Assert.Equal(2, cache.GetSessionsByUser(user).Count);
            Assert.True(cache.RemoveSession("_s1" + user));
            Assert.Null(cache.GetSession("_s1" + user));
            Assert.Equal(1, cache.RemoveSessionsByUser(user));
            Assert.Empty(cache.GetSessionsByUser(user));
            // Cleanup removes the expired request id and session, and keeps the unexpired request id.
            int Run(string sql)
            {
                using (var conn = Open())
                using (var cmd = new System.Data.SqlClient.SqlCommand(sql, conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@id", "_old" + user);
                    cmd.Parameters.AddWithValue("@past", DateTime.UtcNow.AddHours(-1));
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            Run("INSERT INTO SamlRequestIds (RequestId, ExpiresAt) VALUES (@id, @past); INSERT INTO SamlSessions (SessionIndex, ExpiresAt) VALUES (@id, @past)");
            Assert.True(cache.ForceCleanup() >= 2, cache.GetLastError());
            Assert.Null(cache.GetLastError());
            Assert.Equal(0, Run("SELECT (SELECT COUNT(*) FROM SamlRequestIds WHERE RequestId = @id) + (SELECT COUNT(*) FROM SamlSessions WHERE SessionIndex = @id)"));
            Assert.True(cache.ContainsRequestId(id));
        }

        [Fact]
        public void SamlCacheProviderBuildsTheConfiguredSqlServerCacheOnce()
        {
            SamlSessionCacheProvider.Reset();
            Assert.Equal(SamlSessionCacheProvider.SqlServerProvider, SamlSessionCacheProvider.CurrentProviderName);
            var cache = Assert.IsType<SqlServerSamlSessionCache>(SamlSessionCacheProvider.Instance);
            Assert.Same(cache, SamlSessionCacheProvider.Instance);
            var index = "_p" + Guid.NewGuid().ToString("N");
            Assert.True(cache.AddSession(new SamlSessionInfo { SessionIndex = index, UserId = index, SpEntityId = "https://sp.example", NameId = index }), cache.GetLastError());
            // app.config's SamlCache.SessionExpirationHours is 2 (the default is 8).
            Assert.InRange(cache.GetSession(index).ExpiresAt, DateTime.UtcNow.AddHours(1.9), DateTime.UtcNow.AddHours(2.1));
            SamlSessionCacheProvider.SetInstance(null);
            Assert.Null(SamlSessionCacheProvider.Instance);
            SamlSessionCacheProvider.Reset();
        }

        [Fact]
        public void OidcSessionCacheTracksParticipantsForBackChannelLogout()
        {
            var sid = Guid.NewGuid().ToString("N");
            Assert.False(OidcSessionCache.AddParticipant(new OidcSessionParticipant { SessionId = sid }));
            Assert.True(OidcSessionCache.AddParticipant(new OidcSessionParticipant { SessionId = sid, ClientId = "a", Subject = "s" + sid, BackchannelLogoutUri = "https://a/bcl" }));
            Assert.True(OidcSessionCache.AddParticipant(new OidcSessionParticipant { SessionId = sid, ClientId = "b", Subject = "s" + sid, ExpiresAt = DateTime.UtcNow.AddSeconds(-1) }));
            Assert.Equal("https://a/bcl", Assert.Single(OidcSessionCache.GetParticipants(sid)).BackchannelLogoutUri);
            Assert.Equal(new[] { sid }, OidcSessionCache.GetSessionIdsByUser("s" + sid));
            Assert.Equal(1, OidcSessionCache.ForceCleanup());
            Assert.Equal(1, OidcSessionCache.RemoveSessionsByUser("s" + sid));
            Assert.Empty(OidcSessionCache.GetParticipants(sid));
            Assert.Empty(OidcSessionCache.GetSessionIdsByUser("s" + sid));
        }

        [Fact]
        public void OidcClientFromMetadataAndItsCodesTokensConsentsAndRevocations()
        {
            var meta = OidcClientMetadataImporter.Parse("{\"client_id\":\" app1 \",\"client_name\":\"App\",\"redirect_uris\":[\"https://rp/cb\",\"https://rp/cb\"],\"scope\":\"openid email,profile\",\"token_endpoint_auth_method\":\"none\",\"extra\":1}");
            Assert.Equal("app1", meta.ClientId);
            Assert.Equal(new[] { "https://rp/cb" }, meta.RedirectUris);
            Assert.Equal(new[] { "openid", "email", "profile" }, meta.Scopes);
            Assert.True(meta.IsPublicClient);
            Assert.Throws<FormatException>(() => OidcClientMetadataImporter.Parse("{"));

            using (var conn = Open())
            {
                var partner = Seed(conn).partner;
                var clients = new InterfaceOidcClient();
                Assert.True(clients.AddOidcClient(conn, new TableOidcClient { PartnerId = partner.Id, ClientId = meta.ClientId, ClientName = meta.ClientName, RedirectUris = string.Join(" ", meta.RedirectUris), AllowedScopes = string.Join(" ", meta.Scopes), AllowedGrantTypes = "authorization_code" }), clients.GetLastError());
                var client = clients.GetOidcClientByClientId(conn, partner.Id, "app1");
                Assert.Equal("https://rp/cb", client.RedirectUris);
                Assert.True(client.RequirePkce);
                Assert.Single(clients.GetOidcClientsByPartnerId(conn, partner.Id));

                var codes = new InterfaceOidcAuthorizationCode();
                var hash = Guid.NewGuid().ToString("N");
                Assert.True(codes.AddAuthorizationCode(conn, new TableOidcAuthorizationCode { CodeHash = hash, PartnerId = partner.Id, ClientId = "app1", RedirectUri = "https://rp/cb", Subject = "ann", Scope = "openid", ExpiresAt = DateTime.UtcNow.AddMinutes(5) }), codes.GetLastError());
                var code = codes.GetAuthorizationCodeByHash(conn, hash);
                Assert.True(codes.ConsumeAuthorizationCode(conn, code));
                Assert.False(codes.ConsumeAuthorizationCode(conn, code));
                Assert.True(codes.RecordAccessTokenJti(conn, code, "jti-1"), codes.GetLastError());
                Assert.Equal("jti-1", codes.GetAuthorizationCodeByHash(conn, hash).AccessTokenJti);

                var tokens = new InterfaceOidcRefreshToken();
                Assert.True(tokens.AddRefreshToken(conn, new TableOidcRefreshToken { TokenHash = hash, PartnerId = partner.Id, ClientId = "app1", Subject = "ann", Scope = "openid", ExpiresAt = DateTime.UtcNow.AddDays(1) }), tokens.GetLastError());
                var token = tokens.GetRefreshTokenByHash(conn, hash);
                Assert.True(tokens.RotateRefreshToken(conn, token));
                Assert.False(tokens.RotateRefreshToken(conn, token));
                Assert.Equal(1, tokens.RevokeAllForSubject(conn, partner.Id, "ann"));

                var consents = new InterfaceOidcConsentGrant();
                Assert.True(consents.SaveGrant(conn, partner.Id, "app1", "ann", "openid"), consents.GetLastError());
                Assert.True(consents.SaveGrant(conn, partner.Id, "app1", "ann", "openid email"), consents.GetLastError());
                Assert.Equal("openid email", consents.GetActiveGrant(conn, partner.Id, "app1", "ann").GrantedScopes);
                Assert.Equal(1, consents.RevokeAllForSubject(conn, partner.Id, "ann"));
                Assert.Null(consents.GetActiveGrant(conn, partner.Id, "app1", "ann"));

                var revoked = new InterfaceOidcRevokedAccessToken();
                Assert.False(revoked.IsAccessTokenRevoked(conn, "jti-1"));
                Assert.True(revoked.RevokeAccessToken(conn, partner.Id, "app1", "ann", "jti-1", DateTime.UtcNow.AddHours(1), "logout"), revoked.GetLastError());
                Assert.True(revoked.IsAccessTokenRevoked(conn, "jti-1"));
                Assert.True(clients.DeleteOidcClient(conn, client), clients.GetLastError());
            }
        }
        [Fact]
        public void FederationPolicyReadsTheUsersPoliciesFromTheDatabase()
        {
            using (var conn = Open())
            {
                var (partner, user, _) = Seed(conn);
                var app = new TablePartnerSSOApps { PartnerId = partner.Id, SSOAppName = "Wiki", SSOAppType = 1, SSOSPIssuer = "https://wiki.example" };
                var apps = new InterfacePartnerSsoApps();
                Assert.True(apps.AddPartnerSsoCustomApp(conn, app), apps.GetLastError());
                Assert.True(app.SSOAppId > 0);
                var policy = new TablePartnerSSOAppsPolicies { PartnerId = partner.Id, AppPolicyName = "office", IPWhiteListPrefix = "10.1.0.0/16", PartnerUserIdentityType = (short)PolicyViolationEnforcementEnum.Enforce };
                var policies = new InterfacePartnerSsoAppsPolicies();
                Assert.True(policies.InsertPartnerSsoAppsPolicies(conn, policy), policies.GetLastError());
                var role = new TablePartnerSSORoles { PartnerId = partner.Id, Name = "staff", Description = "Staff" };
                var roles = new InterfacePartnerSsoRoles();
                Assert.True(roles.InsertPartnerSsoRoles(conn, role), roles.GetLastError());
                new TablePartnerSSOAppsPoliciesApps { PartnerId = partner.Id, SSOAppId = app.SSOAppId, SSOAppsPoliciesId = policy.Id }.Add(conn);
                new TablePartnerSSORolesUsers { PartnerId = partner.Id, PartnerUserId = user.Id, RoleId = role.Id }.Add(conn);
                new TablePartnerUserSSO { PartnerId = partner.Id, PartnerGroupId = role.Id, AppPolicyId = policy.Id }.Add(conn);

                var inside = new FederationPolicyDecision(conn, user, app.SSOAppId, "10.1.2.3");
                Assert.True(inside.Evaluate(FederationInitiator.SP));
                Assert.Equal(1, inside.Result.Summary.ValidPolicies);
                var outside = new FederationPolicyDecision(conn, user, app.SSOAppId, "192.0.2.1");
                Assert.False(outside.Evaluate(FederationInitiator.SP));

                // An app under a policy the user's role is not given stays out of the user's apps.
                var mail = new TablePartnerSSOApps { PartnerId = partner.Id, SSOAppName = "Mail", SSOAppType = 1, SSOSPIssuer = "https://mail.example" };
                Assert.True(apps.AddPartnerSsoCustomApp(conn, mail), apps.GetLastError());
                var other = new TablePartnerSSOAppsPolicies { PartnerId = partner.Id, AppPolicyName = "other", PartnerUserIdentityType = (short)PolicyViolationEnforcementEnum.Enforce };
                Assert.True(policies.InsertPartnerSsoAppsPolicies(conn, other), policies.GetLastError());
                new TablePartnerSSOAppsPoliciesApps { PartnerId = partner.Id, SSOAppId = mail.SSOAppId, SSOAppsPoliciesId = other.Id }.Add(conn);
                var userApps = new InterfacePartnerUserSso().GetDistinctPartnerSsoUserAppsByPartnerIdByPartnerUserId(conn, partner.Id, user.Id).Tables[0];
                Assert.Equal(1, userApps.Rows.Count);
                Assert.Equal(app.SSOAppId, userApps.Rows[0]["PartnerSSOAppsSSOAppId"]);
            }
        }
        [Fact]
        public void DashboardItemsAndTrueUpReportCountTheSeededData()
        {
            TablePartner partner;
            TablePartnerUser user;
            using (var conn = Open())
            {
                TableDevice device;
                (partner, user, device) = Seed(conn, (int)DeviceTypesEnum.FIDO);
                Seed(conn, (int)DeviceTypesEnum.FIDO); // another partner's rows stay out of the counts
                device.DeviceType = (short)DeviceTypesEnum.MobileApp;
                device.PrintedSerialNumber += "m";
                device.AssignedPartnerUserId = -1;
                Assert.True(new InterfaceDevice().InsertDevice(conn, device));
            }
            var api = new AuthServerApi();
            api.WriteAuditRecord(Constants.AuditAction.OTPValidation, Constants.AuditResultCode.Success, Constants.AuditSeverity.Success, Constants.AuditType.ServerAuth, "ok", partner.Id, user.Id);
            api.WriteAuditRecord(Constants.AuditAction.OTPValidation, Constants.AuditResultCode.Success, Constants.AuditSeverity.Success, Constants.AuditType.ServerAuth, "ok", partner.Id, user.Id);
            api.WriteAuditRecord(Constants.AuditAction.OTPValidation, Constants.AuditResultCode.PartnerUserLoginFailed, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, "bad", partner.Id, user.Id);

            var factory = new DalveVan.Services.Dashboard.DashboardItemFactory();
            var rows = Constants.DashboardItem.All.ToDictionary(item => item.Id, item =>
                Assert.Single(factory.Rules, r => r.Applies(item)).GetDataSet(partner.Id, "UTC", DateTime.Today.AddDays(-40), DateTime.Today.AddDays(1)).Tables[0]);
            Assert.Equal(new object[] { 2, 1, 3 }, rows[1].Rows[0].ItemArray.Take(3));
            Assert.Equal(1, rows[2].Rows[0]["ActionRequiredThisWeekCount"]);
            Assert.Equal(new object[] { 0, 0, 1, 1 }, new[] { "HardTokensCount", "DesktopTokensCount", "MobileTokensCount", "FidoTokenCount" }.Select(c => rows[3].Rows[0][c]));
            Assert.Equal(1, rows[4].Rows[0]["EnabledPartnerUserCountThisWeek"]);
            int Count(int id, string type) => rows[id].Rows.Cast<System.Data.DataRow>().Where(r => (string)r["Type"] == type).Sum(r => Convert.ToInt32(r["Count"]));
            foreach (var id in new[] { 5, 6, 7, 8 })
                Assert.Equal(new[] { 2, 1 }, new[] { Count(id, "success"), Count(id, "failed") });
            var day = $"{DateTime.Today:MM/dd/yyyy}";
            Assert.Contains(new Models.DashboardItem.AuthenticationsByApiKeyAndIpBarChartItem(rows[5].DataSet).Rows, r => r.Name == day);
            Assert.Contains(new Models.DashboardItem.AuthenticationsByDateRangeDailyBarChartItem(rows[6].DataSet).Rows, r => r.Name == day);

            var report = new DalveVan.Services.TrueUpReport.TrueUpReportService().GenerateReportData(partner.Id, partner.PartnerName, 0, DateTime.Today.AddMonths(3),
                new Models.TrueUpReportSettings(true, true, true, true, false, false, false, false, false, true, 2m));
            Assert.Contains(user.LoginName + ", 4", report.Content);
            Assert.Equal(report.Content.Length, report.ContentLength);
        }
        [Fact]
        public void DirectorySyncAddsNewUsersAndUpdatesKnownOnes()
        {
            using (var conn = Open())
            {
                var (partner, user, _) = Seed(conn);
                var api = new AuthServerApi();
                var directory = new[]
                {
                    new AuthServerApi.SyncDirectoryUser { Username = user.LoginName, GivenName = "Anna", MobileNumber = "(202) 555-0143" },
                    new AuthServerApi.SyncDirectoryUser { Username = "bob", GivenName = "Bob", SirName = "Ray", Email = "bob@example.com", MobileNumber = "202-555-0199" },
                    new AuthServerApi.SyncDirectoryUser { Username = "NULL", GivenName = "Nobody" },
                };
                Assert.True(api.SyncDirectory(conn, partner, directory, 1, true), api.ErrorMsg);

                var users = new InterfacePartnerUser();
                var ann = users.FindPartnerUser(conn, partner.Id, user.LoginName);
                Assert.Equal("Anna", ann.FirstName);
                Assert.Equal("Lee", ann.LastName);
                Assert.Equal("+12025550143", ann.CellPhone);
                var bob = users.FindPartnerUser(conn, partner.Id, "bob");
                Assert.Equal("bob@example.com", bob.Email);
                Assert.Equal("+12025550199", bob.CellPhone);
                Assert.NotEqual(string.Empty, bob.LoginPassword);
                Assert.Null(users.FindPartnerUser(conn, partner.Id, "NULL"));
            }
        }
        [Fact]
        public void LicenceWrittenByTheGeneratorWithATestKeyIsStillRefused()
        {
            var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dalvevan-gen-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            try
            {
                using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider(2048))
                {
                    var generator = new MfaServerLicenseGenerator(rsa.ExportParameters(true), rsa.ExportParameters(false));
                    var data = new LicenseUserData { Product = new Product(100, 50, false, new string[0]) { Edition = "Enterprise" }, Licensing = new Licensing { IssueDate = DateTime.UtcNow, ExpirationDate = DateTime.UtcNow.AddYears(1) } };
                    Assert.True(generator.CreateEnterpriseLicense(data, System.IO.Path.Combine(dir, "site.lic"), LicenseVersion.V2_Json, LicenseFormat.PelreZa), generator.LastError);
                    Assert.False(generator.CreateEnterpriseLicense(data, System.IO.Path.Combine(dir, "v1.lic"), LicenseVersion.V1_CommaSeparated, LicenseFormat.PelreZa));
                }
                Assert.Contains("\"MaxUsers\":50", System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "site.lic")).Replace(" ", ""));
                var license = new MfaServerLicense(new MfaServerLicenseSettings { MfaServerLicenseFilePath = dir, MfaServerLicenseFileName = "site.lic" });
                Assert.False(license.ReadLicenseFile());
                Assert.NotEqual(50, license.MaxUsers);
            }
            finally
            {
                System.IO.Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DropDownListsAreFilledAndSelected()
        {
            var list = new System.Web.UI.WebControls.DropDownList();
            list.PopulateOneTimePasscodeType();
            Assert.Equal(Constants.OneTimePasscodeType.All.Count(), list.Items.Count);
            Assert.Equal(Constants.OneTimePasscodeType.SMS.Id.ToString(), list.SelectedValue);
            var zone = TimeZoneInfo.GetSystemTimeZones().Last().Id; // IANA ids under Mono on Linux
            list.PopulateTimeZone(zone);
            Assert.Equal(zone, list.SelectedValue);
        }
        [Fact]
        public void UserImportFileIsReadButRefusedWithoutALicence()
        {
            var table = CsvParser.Parse(new System.IO.StringReader("First,Last,User,Email\nCid,Moe,cid,cid@example.com\n\"Di, Jr\",Ng,di,di@example.com\n"), true);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new object[] { "1", "Di, Jr" }, table.Rows[1].ItemArray.Take(2));
            table.Columns.Add("selected", typeof(bool));
            foreach (System.Data.DataRow row in table.Rows) row["selected"] = true;
            var map = new System.Collections.ArrayList { TABLE_ENUM.FIRSTNAME, TABLE_ENUM.LASTNAME, TABLE_ENUM.USERNAME, TABLE_ENUM.SEND_ACT_EMAIL };
            using (var conn = Open())
            {
                var (partner, admin, _) = Seed(conn);
                var km = new KeyManagement(KeyManagementProviderEnum.SyleLioLocal);
                km.SetInfo();
                var results = new ImportResults();
                var users = new InterfacePartnerUser();
                var stats = users.ImportPartnerUsers(conn, km, admin, partner.Id, -1, table, map, results, false, false, false, NotificationTransportEnum.Email, new TableDevice(), true, false, null);
                Assert.Equal(2, stats.UserAddErrorCount);
                Assert.Null(users.FindPartnerUser(conn, partner.Id, "cid"));
                var license = Util.GetMfaServerLicense();
                Assert.False(license.ReadLicenseFile());
                Assert.Equal(license.LastError, results.Tables[0].Rows[0]["Message"]);
            }
        }
}
}
