using System.IO;
using System.Text;
using DalveVan.Constants;
using DalveVan.Services.ADFS;
using DalveVan.Services.PAM;
using DalveVan.Services.WLM;
using Xunit;

namespace DalveVan.Tests
{
    public class ConfigurationFileTests
    {
        private static Stream Text(string s) => new MemoryStream(Encoding.UTF8.GetBytes(s));

        private static PAMConfigurationFileCreateCommand Pam(bool debug, bool comments, string proxy) =>
            new PAMConfigurationFileCreateCommand("mfa.example", "/AuthServer/REST/OATH/OathServer.aspx", 0, "acme", "k3y", "/etc/ca.pem",
                true, OneTimePasscodeType.Voice.Id, true, debug, comments, false, "Linux", "Login", proxy, 0, "pu", "pp",
                "auth_mode_1fa_2fa", "try_first_pass", "Pass: ", null, null);

        [Fact]
        public void AdfsFileTextIsWrittenAndReadBack()
        {
            var command = new ADFSConfigurationFileCreateCommand("https://mfa.example/", "acme", "k3y", true, "sc", "dns", false, 7, 30, true,
                null, true, false, true, true, false, true, false, true, "App", "Sign in", null, null, null, null, null, null,
                AutoStartMethod.Voice, AuthenticationMode.SecondFactorOnly);
            var service = new ADFSConfigurationFileService();
            var text = service.Generate(command);
            Assert.Contains("'SupportText=", text);
            Assert.Contains("AuthenticationMode=S", text);

            var file = service.Load(Text(text));
            Assert.Equal("https://mfa.example/", file.AuthServerUrl);
            Assert.Equal("acme", file.LoginName);
            Assert.True(file.AllowSms && file.AllowCall && file.TraceOn && !file.AllowEmail);
            Assert.Equal(7, file.SessionDays);
            Assert.Same(AutoStartMethod.Voice, file.AutoStartMethod);
            Assert.Equal(AuthenticationMode.SecondFactorOnly, file.AuthenticationMode);
            Assert.Null(file.SupportText);
        }

        [Fact]
        public void PamModuleLineEndsWithoutContinuationAndFillsDefaults()
        {
            var text = new PAMConfigurationFileService().GeneratePamConfig(Pam(false, false, "proxy.example"));
            Assert.StartsWith("auth      required        pam_pelreza.so \\", text);
            Assert.Contains("port=443 \\", text);
            Assert.Contains("send_otp_method=Voice \\", text);
            Assert.Contains("proxy_port=8080 \\", text);
            Assert.EndsWith("proxy_password=pp ", text);
            Assert.DoesNotContain("debug", text);
        }

        [Fact]
        public void PamConfFileIsReadBackWithItsOptions()
        {
            var service = new PAMConfigurationFileService();
            var file = service.Load(Text(service.Generate(Pam(false, true, null))));
            Assert.Equal("mfa.example", file.Host);
            Assert.Equal(443, file.Port);
            Assert.Equal("acme", file.LoginName);
            Assert.Equal("k3y", file.LoginKey);
            Assert.Equal(OneTimePasscodeType.Voice.Id, file.OneTimePasscodeTypeId);
            Assert.True(file.AllowPushNotification);
            Assert.Null(file.ProxyServer);
            Assert.False(file.EnableDebug);
            Assert.Contains("#auth_mode_2fa", file.Comments);
            Assert.DoesNotContain("#auth_mode_1fa_2fa", file.Comments);

            Assert.True(service.Load(Text(service.Generate(Pam(true, false, null)))).EnableDebug);
        }

        [Fact]
        public void WlmIniIsWrittenAndReadBack()
        {
            var service = new WlmConfigurationFileService();
            var wlm = service.Load("https://mfa.example/", "acme", "k3y", false, true, false, false, false, true, false, true, false, true,
                "acme.example", true, "", "Sign in", AutoStartMethod.PelreZaMobileApp, true);
            var text = service.Generate(wlm);
            Assert.Contains("'PushAppName=", text);

            var file = service.Load(Text(text));
            Assert.Equal("acme", file.LoginName);
            Assert.True(file.AllowSms && file.AllowPushApp && file.AllowPushVoice && file.AllowFido2SecurityKey);
            Assert.False(file.AllowPushSms || file.AllowFido2Passwordless);
            Assert.Equal("acme.example", file.Fido2Origin);
            Assert.Null(file.PushAppName);
            Assert.Same(AutoStartMethod.PelreZaMobileApp, file.AutoStartMethod);
            Assert.True(file.AllowUserToChangePassword);
        }
    }
}
