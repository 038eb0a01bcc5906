using System;
using System.IO;
using System.Linq;
using System.Net;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Services.Notification;
using DalveVan.Services.Notification.Models;
using Xunit;

namespace DalveVan.Tests
{
    /// <summary>The 005 jobs that send, each read back from the SMTP, Twilio, API server or push relay stand-in.</summary>
    [Collection("MfaDb")]
    public class SendingTests
    {
        const string Sid = "AC0123456789abcdef0123456789abcdef", Token = "standin-auth-token";
        static readonly string MailDir = Path.Combine(Environment.GetEnvironmentVariable("STANDIN_SMTP_DATA") ?? "/tmp/smtpstandin", "mail");
        static int seeds;

        public SendingTests(MfaDatabase db) { }

        static string Get(string portVariable, string port, string path) =>
            new WebClient().DownloadString($"http://127.0.0.1:{Environment.GetEnvironmentVariable(portVariable) ?? port}/{path}");

        static string Twilio() => Get("TWILIO_STANDIN_PORT", "18470", "received");

        static string[] Mails() => Directory.Exists(MailDir) ? Directory.GetFiles(MailDir, "*.eml").OrderBy(f => f).ToArray() : new string[0];

        static string MailsSince(int count) => string.Concat(Mails().Skip(count).Select(File.ReadAllText));

        static Connection Open()
        {
            var conn = new Connection();
            conn.Connect();
            conn.OpenConnection();
            return conn;
        }

        /// <summary>A partner on the Twilio stand-in's account, its user and the user's enabled TOTP device.</summary>
        static (Connection, TablePartner, TablePartnerUser, TableDevice) Seed(bool templates = true)
        {
            var conn = Open();
            var name = "send" + ++seeds + DateTime.Now.Ticks % 100000;
            var partner = new TablePartner
            {
                PartnerName = name, PrintedSerialNumberPrefix = name.ToUpper(), LastUpdatedByFirstName = "Ann", LastUpdatedByLastName = "Lee", DomainName = name + ".example", AuthServerLoginName = name, AuthServerLoginPassword = "Partner#Pass1",
                SMSGatewayProvider = (short)SmsProvidersEnum.Twilio, SMSGatewayUsername = Sid, SMSGatewayPassword = Token, SMSGatewayProviderSpecific2 = "+15550000001",
                SMTPServer = "127.0.0.1:" + (Environment.GetEnvironmentVariable("STANDIN_SMTP_PORT") ?? "2525") + ":0"
            };
            var settings = new InterfacePartnerSettings().GetDefaultSettings();
            settings.MaxUserFailedLogins = 2;
            var partners = new InterfacePartner();
            Assert.True(partners.InsertPartner(conn, new KeyManagement(KeyManagementProviderEnum.None), partner, settings, null), partners.GetLastError());
            var user = new TablePartnerUser
            {
                PartnerId = partner.Id, LoginName = "ann." + name, LoginPassword = "User#Pass1", AdminPrivilege = "N", SuperAdminPrivilege = "N", FirstName = "Ann", LastName = "Lee",
                Email = "ann@" + partner.DomainName, CellPhone = "+1555" + name.Length + DateTime.Now.Ticks % 1000000
            };
            var users = new InterfacePartnerUser();
            Assert.True(users.InsertPartnerUser(conn, user, null, true), users.GetLastError());
            var device = Device(conn, user, 0, Constants.MobileUsage.FlagsEnum.None);
            if (!templates) return (conn, partner, user, device);
            foreach (var transport in new[] { NotificationTransportEnum.Email, NotificationTransportEnum.Sms })
                Template(conn, partner.Id, NotificationTemplateEnum.SendOtp, transport, "Code {{otp}}");
            Template(conn, partner.Id, NotificationTemplateEnum.IvrOtpMessage, NotificationTransportEnum.Voice, "Code {{otp}}");
            return (conn, partner, user, device);
        }

        static TableDevice Device(Connection conn, TablePartnerUser user, int deviceType, Constants.MobileUsage.FlagsEnum usage)
        {
            var devices = new InterfaceDevice();
            var device = devices.CreateDefaultDevice(conn, new KeyManagement(KeyManagementProviderEnum.None), user.PartnerId, -1, -1, deviceType, (int)OtpType.TimePass, -1, 6, null, null, null, null, null, 0, 0, new Constants.MobileUsage(usage), null, null);
            device.AssignedPartnerUserId = user.Id;
            Assert.True(devices.InsertDevice(conn, device), devices.GetLastError());
            return device;
        }

        static NotificationTemplate Template(Connection conn, int partnerId, NotificationTemplateEnum code, NotificationTransportEnum transport, string body, string name = "t") =>
            new NotificationTemplateService().AddTemplate(conn, new NotificationTemplate
            {
                PartnerId = partnerId, TemplateCode = code.ToString(), TemplateName = name, NotificationType = transport, Subject = code + " for {{user.fullName}}",
                Body = body, IsActive = true, IsDefault = true, CreatedDate = DateTime.Now, Version = 1
            });

        [Fact]
        public void SendOtpGoesOutByMailSmsAndCall()
        {
            var (conn, partner, user, device) = Seed();
            var api = new AuthServerApi();
            int mails = Mails().Length;
            Assert.True(api.SendOtp(conn, partner, user.LoginName, null, null, (short)SendOtpDeliveryMethod.Email));
            var mail = MailsSince(mails);
            Assert.Contains("X-StandIn-Rcpt-To: " + user.Email, mail);
            var otp = new InterfaceDevice().FindDeviceByPrintedSerialNumber(conn, device.PrintedSerialNumber).SendOTP;
            Assert.Contains(otp, mail);

            Assert.True(api.SendOtp(conn, partner, user.LoginName, null, null, (short)SendOtpDeliveryMethod.Sms));
            otp = new InterfaceDevice().FindDeviceByPrintedSerialNumber(conn, device.PrintedSerialNumber).SendOTP;
            Assert.True(api.SendOtp(conn, partner, user.LoginName, null, null, (short)SendOtpDeliveryMethod.Call));
            var call = new InterfaceDevice().FindDeviceByPrintedSerialNumber(conn, device.PrintedSerialNumber).SendOTP;
            var received = Twilio();
            Assert.Contains(otp, received);
            Assert.Contains(string.Join(";", call.ToCharArray()), received);

            // A device of the email passcode type is sent by mail too.
            var emailDevice = new InterfaceDevice().FindDeviceByPrintedSerialNumber(conn, device.PrintedSerialNumber);
            emailDevice.OTPType = (int)OtpType.EmailOTP;
            Assert.True(new InterfaceDevice().UpdateDevice(conn, emailDevice));
            mails = Mails().Length;
            Assert.True(api.SendOtp(conn, partner, user.LoginName, null, null, (short)SendOtpDeliveryMethod.Email), api.ErrorMsg);
            Assert.Contains(new InterfaceDevice().FindDeviceByPrintedSerialNumber(conn, device.PrintedSerialNumber).SendOTP, MailsSince(mails));
        }
    
        [Fact]
        public void SendOtpWithoutTemplatesOfTheTenantUsesTheSystemTemplates()
        {
            var (conn, partner, user, device) = Seed(false);
            var templates = new NotificationTemplateService();
            var copies = templates.GetTemplatesForPartner(conn, partner.Id, null, true);
            Assert.NotEmpty(copies);
            foreach (var copy in copies)
                Assert.True(templates.DeleteTemplate(conn, copy.Id));
            var api = new AuthServerApi();
            int mails = Mails().Length;
            Assert.True(api.SendOtp(conn, partner, user.LoginName, null, null, (short)SendOtpDeliveryMethod.Email));
            Assert.Contains("Your passcode is " + new InterfaceDevice().FindDeviceByPrintedSerialNumber(conn, device.PrintedSerialNumber).SendOTP, MailsSince(mails));
            Assert.True(api.SendOtp(conn, partner, user.LoginName, null, null, (short)SendOtpDeliveryMethod.Sms));
            var otp = new InterfaceDevice().FindDeviceByPrintedSerialNumber(conn, device.PrintedSerialNumber).SendOTP;
            Assert.Contains("Your passcode is " + otp, Twilio());
            Assert.True(api.ValidateOtp(conn, partner, user.LoginName, otp, device.PrintedSerialNumber), api.ErrorMsg);
        }

        [Fact]
        public void ActivationTestSmsAndLockedAccountReachTheUser()
        {
            var (conn, partner, user, device) = Seed();
            Template(conn, partner.Id, NotificationTemplateEnum.ActivateDevice, NotificationTransportEnum.Email, "Activate {{token.printedSerialNumber}}");
            Template(conn, partner.Id, NotificationTemplateEnum.ActivateDevice, NotificationTransportEnum.Sms, "Token for {{user.cellPhone}}");
            Template(conn, partner.Id, NotificationTemplateEnum.AccountLocked, NotificationTransportEnum.Email, "Locked: {{lockReason}}");
            var api = new AuthServerApi();
            int mails = Mails().Length;
            Assert.True(api.SendDeviceActivation(conn, partner, user.LoginName, device.PrintedSerialNumber, null, SendDeviceActivationMethodsEnum.Email, null));
            Assert.True(api.SendDeviceActivation(conn, partner, user.LoginName, device.PrintedSerialNumber, null, SendDeviceActivationMethodsEnum.Sms, null));
            Assert.True(api.TestSendSms(conn, partner, user, "Test of " + partner.PartnerName, null, SendOtpDeliveryMethod.Sms));
            Assert.False(api.ValidateOtp(conn, partner, user.LoginName, "000000", device.PrintedSerialNumber));
            Assert.Equal("The passcode 000000 is not valid.", api.ErrorMsg);
            Assert.False(api.ValidateOtp(conn, partner, user.LoginName, "000000", device.PrintedSerialNumber));
            var mail = MailsSince(mails);
            Assert.Contains("Activate " + device.PrintedSerialNumber, mail);
            Assert.Contains("Locked: Token " + device.PrintedSerialNumber + " disabled", mail);
            var sms = Twilio();
            Assert.Contains("Token for " + user.CellPhone, sms);
            Assert.Contains("Test of " + partner.PartnerName, sms);
        }

        [Fact]
        public void PasswordRecoveryMailCarriesTheCodeThatChangesThePassword()
        {
            var (conn, partner, user, _) = Seed();
            var api = new AuthServerApi();
            int mails = Mails().Length;
            Assert.True(api.SendPasswordRecoveryEmail(conn, partner, user.Email, null, null, "https://mfa.example/SetPassword.aspx", true));
            var mail = MailsSince(mails);
            var link = System.Text.RegularExpressions.Regex.Match(mail.Replace("=\r\n", "").Replace("=3D", "="), @"Rid=([^&]+)&Mid=([^<\s]+)");
            Assert.True(link.Success, mail);
            Assert.False(api.PasswordRecoveryChangePassword(conn, partner, null, null, null, null, link.Groups[1].Value, "forged", "New#Pass2", false));
            mails = Mails().Length;
            Assert.True(api.PasswordRecoveryChangePassword(conn, partner, null, null, null, null, link.Groups[1].Value, link.Groups[2].Value, "New#Pass2", false));
            Assert.Contains("Your login password has been changed", MailsSince(mails));
            Assert.Equal("New#Pass2", new InterfacePartnerUser().GetPartnerUser(conn, user.Id).LoginPassword);
        }
    
        [Fact]
        public void PushIsSentApprovedCheckedAndCancelled()
        {
            var (conn, partner, user, _) = Seed();
            var phone = Device(conn, user, 9, Constants.MobileUsage.FlagsEnum.PushYesNo);
            foreach (var token in new[] { "fcm-a-" + phone.PrintedSerialNumber, "fcm-b-" + phone.PrintedSerialNumber })
                new InterfaceMobilePushNotification().InsertMobilePushNotification(conn, new TableMobilePushNotification
                {
                    PartnerId = partner.Id, PushType = 1, PartnerUser = user.LoginName, PartnerUserId = user.Id, DeviceId = phone.Id,
                    RelyingPartnerEndpoint = "", Device = "phone", Token = token, CreateDate = DateTime.Now
                });
            var api = new AuthServerApi();
            bool Push(out string id) => api.SendPushMessage(conn, partner, user.LoginName, null, (short)SendPushMessageDeliveryMethod.PushAppQuestion, "Bank", null, "Sign in", null, null, null, out id);
            Assert.True(Push(out var reqId), api.ErrorMsg);
            var appReqId = new InterfacePartnerUser().GetPartnerUser(conn, user.Id).PushToken;
            Assert.False(api.IsUserPushAuthenticated(conn, partner, user.LoginName, reqId));
            Assert.True(api.ValidatePushMessageToken(conn, partner, appReqId, "fcm-a-" + phone.PrintedSerialNumber, true), api.ErrorMsg);
            Assert.True(api.IsUserPushAuthenticated(conn, partner, user.LoginName, reqId));

            Assert.True(Push(out reqId));
            Assert.True(api.CancelPushMessage(conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword, user.LoginName, reqId, true, false));
            Assert.True(Push(out reqId));
            api.CancelPushMessageInternal(conn, partner, new InterfacePartnerUser().GetPartnerUser(conn, user.Id));
            Assert.False(api.IsUserPushAuthenticated(conn, partner, user.LoginName, reqId));

            var sent = Newtonsoft.Json.Linq.JArray.Parse(Get("STANDIN_API_PORT", "15080", "received")).Select(r => r["request"])
                .Where(r => r.ToString().Contains(phone.PrintedSerialNumber)).Select(r => r["payload"]["pushRequest"]).ToList();
            Assert.Equal(appReqId, (string)sent[0]["appReqId"]);
            Assert.Equal(new[] { "tap_auth_push_request", "tap_auth_push_update", "tap_auth_push_request", "tap_auth_push_update", "tap_auth_push_request", "tap_auth_push_update" }, sent.Select(r => (string)r["type"]));
            Assert.Equal(new[] { "Accepted", "Timed Out", "Timed Out" }, sent.Where(r => r["statusUpdate"] != null).Select(r => (string)r["statusUpdate"]));
        }
    
        [Fact]
        public void TransactionCodeGoesOutAndApprovesTheTransaction()
        {
            var (conn, partner, user, _) = Seed();
            Template(conn, partner.Id, NotificationTemplateEnum.TransactionStatusSms, NotificationTransportEnum.Sms, "Transaction of " + partner.PartnerName + " {{status}}");
            Template(conn, partner.Id, NotificationTemplateEnum.ActivateDeviceSms, NotificationTransportEnum.Sms, "Activate with {{token.activationCode}}");
            var api = new AuthServerApi();
            int mails = Mails().Length;
            var tx = api.CreateTransaction(conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword, user.LoginName, "Pay 100 to " + partner.PartnerName, "ref-1", true, true);
            var sent = $"Pay 100 to {partner.PartnerName}: approval code {tx.ApprovalCode}"; // the default template
            Assert.Contains(sent, MailsSince(mails));
            Assert.Contains(sent, Twilio());
            bool Update(string code) => api.UpdateTransactionStatus(conn, partner.AuthServerLoginName, partner.AuthServerLoginPassword, user.LoginName, code, "ref-1", true, false, AuthServerTransactionStatusEnum.Approved);
            Assert.False(Update("00000000"));
            Assert.DoesNotContain("Transaction of " + partner.PartnerName, Twilio());
            Assert.True(Update(tx.ApprovalCode));
            Assert.Contains("Transaction of " + partner.PartnerName, Twilio());
            Assert.DoesNotContain("Activate with", Twilio());
        }
    
        [Fact]
        public void TemplatesAreKeptAndNotificationsGoOutByMailAndSms()
        {
            var (conn, partner, user, _) = Seed();
            var templates = new NotificationTemplateService();
            var mail = Template(conn, partner.Id, NotificationTemplateEnum.SecurityAlert, NotificationTransportEnum.Email, "Alert v1", "alert");
            Assert.Null(Template(conn, partner.Id, NotificationTemplateEnum.SecurityAlert, NotificationTransportEnum.Email, "Alert again", "alert"));
            var stale = templates.GetTemplate(conn, mail.Id);
            mail.Body = "Alert for {{user.fullName}}";
            Assert.True(templates.UpdateTemplate(conn, mail));
            stale.Body = "lost update";
            Assert.False(templates.UpdateTemplate(conn, stale));
            var sms = Template(conn, partner.Id, NotificationTemplateEnum.SecurityAlert, NotificationTransportEnum.Sms, "SMS alert from {{tenant.name}}");
            Assert.Equal(new[] { "Alert for {{user.fullName}}", "SMS alert from {{tenant.name}}" },
                templates.GetTemplatesForPartner(conn, partner.Id).Where(t => t.TemplateCode == "SecurityAlert").Select(t => t.Body).OrderBy(b => b));

            var service = new NotificationService();
            int mails = Mails().Length;
            Assert.True(service.SendEmail(conn, partner.Id, NotificationTemplateEnum.SecurityAlert, new[] { user.Email }, new PelreZa.Services.Notification.PlaceholderBuilder { User = user }.ToDictionary()).Success);
            Assert.True(service.SendSms(conn, partner.Id, NotificationTemplateEnum.SecurityAlert, user.CellPhone, null).Success);
            Assert.Contains("Subject: SecurityAlert for Ann Lee", MailsSince(mails));
            Assert.Contains("SMS alert from " + partner.PartnerName, Twilio());
            Assert.True(templates.DeleteTemplate(conn, sms.Id));
            Assert.Null(templates.GetTemplate(conn, sms.Id));
        }
    
        [Fact]
        public void WrongOrMissingCredentialsAndUnknownTokensSendNothing()
        {
            var (conn, partner, user, _) = Seed();
            var api = new AuthServerApi();
            var before = Twilio();
            partner.SMSGatewayPassword = "wrong-token";
            Assert.False(api.TestSendSms(conn, partner, user, "Refused " + partner.PartnerName, null, SendOtpDeliveryMethod.Sms));
            partner.SMSGatewayUsername = null;
            partner.Update(conn);
            var voice = new NotificationService().SendVoice(conn, partner.Id, NotificationTemplateEnum.IvrOtpMessage, user.CellPhone, null);
            Assert.Equal("Twilio credentials (Account SID / Auth Token) are not configured.", voice.ErrorMessage);
            Assert.Equal(before, Twilio());

            var phone = Device(conn, user, 9, Constants.MobileUsage.FlagsEnum.PushYesNo);
            new InterfaceMobilePushNotification().InsertMobilePushNotification(conn, new TableMobilePushNotification
            {
                PartnerId = partner.Id, PushType = 1, PartnerUser = user.LoginName, PartnerUserId = user.Id, DeviceId = phone.Id,
                RelyingPartnerEndpoint = "", Device = "phone", Token = "not a token!", CreateDate = DateTime.Now
            });
            Assert.False(api.SendPushMessage(conn, partner, user.LoginName, null, (short)SendPushMessageDeliveryMethod.PushAppQuestion, "Bank", null, null, null, null, null, out _));
            Assert.Equal(Constants.AuditResultCode.PushFailure, api.ErrorCode);

            user.Email = null;
            Assert.False(new NotificationService().SendOtpEmail(conn, partner, user, "123456", null));
        }

        [Fact]
        public void LicenceMonitorReportsTheMissingLicenceAndSendsNoAlert()
        {
            int mails = Mails().Length;
            var monitor = new Services.LicenseMonitor.LicenseMonitorService();
            Assert.Equal(-1, monitor.GetDaysUntilExpiration());
            Assert.False(monitor.CheckAndNotifyLicenseExpiration(Open(), out var status));
            Assert.StartsWith("Failed to read license file:", status);
            Assert.Equal(mails, Mails().Length);
        }
    }
}
