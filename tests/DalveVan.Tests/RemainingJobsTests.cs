using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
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
    }
}
