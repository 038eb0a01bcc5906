using System;
using System.Collections.Specialized;
using System.Configuration;
using DalveVan.Database;

namespace DalveVan.Configuration
{
    /// <summary>
    /// Settings of the MFA server, read from the host's config file: appSettings, and the
    /// appSecrets section (a NameValueSectionHandler section) for keys and connection values.
    /// Partner-level settings win over the config file when a partner's settings are given.
    /// </summary>
    public static class SyleLioConfiguration
    {
        public static string GetAppSecrets(string key)
        {
            var secrets = ConfigurationManager.GetSection("appSecrets") as NameValueCollection;
            return secrets?[key] ?? ConfigurationManager.AppSettings[key];
        }

        public static string GetConfigParameter(string key, string def)
        {
            var value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? def : value;
        }

        public static bool GetConfigParameterBool(string key, bool def = false)
        {
            var value = GetConfigParameter(key, null);
            if (value == null) return def;
            if (value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
            if (value == "0" || value.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
            return def;
        }

        public static int GetConfigParameterInt(string key, int def)
        {
            return int.TryParse(GetConfigParameter(key, null), out var value) ? value : def;
        }

        public static bool AllowLoginSsoName() => GetConfigParameterBool("Server.AllowLoginSSoName", false);
        public static bool AllowVpnPinAllowAlpha() => GetConfigParameterBool("System.AllowVpnPinAllowAlpha", false);
        public static bool AllowVpnPinReset() => GetConfigParameterBool("System.AllowVpnPinReset", false);
        public static int AllowVpnPinResetPinLength() => GetConfigParameterInt("System.AllowVpnPinResetPinLength", 6);
        public static int DefaultTotpTokenDriftUnits() => GetConfigParameterInt("System.DefaultTotpTokenDriftUnits", 2);
        public static int DefaultTokenExpirationIncrementDays() => GetConfigParameterInt("System.DefaultTokenExpirationIncrementDays", 365);
        public static int MaxAuthenticationHistoryRecordCount() => GetConfigParameterInt("System.MaxAuthenticationHistoryRecordCount", 100);
        public static bool ExceedTokenUsesWarningOnly() => GetConfigParameterBool("System.ExceedTokenUsesWarningOnly", false);
        public static string MobileProvisioningIssuer() => GetConfigParameter("System.MobileProvisioningIssuer", "PelreZa");

        public static bool FidoPasswordlessEnabled(TablePartnerSettings settings) =>
            settings?.FidoPasswordlessEnabled ?? GetConfigParameterBool("FIDO.PasswordlessEnabled", false);
        public static bool FidoSecondFactorEnabled(TablePartnerSettings settings) =>
            settings?.FidoSecondFactorEnabled ?? GetConfigParameterBool("FIDO.SecondFactorEnabled", false);
        public static bool FidoIsEnabled(TablePartnerSettings settings) =>
            FidoPasswordlessEnabled(settings) || FidoSecondFactorEnabled(settings);
        public static bool DisableMobileUserActivateChangeAllowUserDefinedNameOverride(TablePartnerSettings settings) =>
            settings?.DisableMobileUserActivateChangeAllowUserDefinedNameOverride ??
            GetConfigParameterBool("System.DisableMobileUserActivateChangeAllowUserDefinedNameOverride", false);
        public static string FidoSupportedReleases(TablePartnerSettings settings) =>
            settings?.FidoSupportedReleases ?? GetConfigParameter("System.FidoSupportedReleases", string.Empty);

        public static bool EnforceMaximumDevices => GetConfigParameterBool("Server.EnforceMaximumDevices", false);

        public static string ActivateDeviceUrl => GetConfigParameter("Server.ActivateDeviceUrl", string.Empty);
        public static string ApiServerBaseURL => GetConfigParameter("ApiServer.BaseURL", string.Empty);
        public static string ApiServerInternalBaseURL => GetConfigParameter("ApiServer.InternalBaseURL", string.Empty);
        public static string AuthorizationCallListenerUrl => GetConfigParameter("Authorization.CallListenerUrl", string.Empty);
        public static string AuthorizationProxyServerUrl => GetConfigParameter("Authorization.ProxyServerUrl", string.Empty);
        public static string AuthorizationServerUrl => GetConfigParameter("Authorization.ServerURL", string.Empty);
        public static string DefaultFromEmailAddress => GetConfigParameter("Email.DefaultFromEmailAddress", string.Empty);
        public static string DefaultFromEmailName => GetConfigParameter("Email.DefaultFromEmailName", string.Empty);
        public static string DefaultSMSProvider => GetConfigParameter("Sms.DefaultProvider", string.Empty);
        public static string DefaultSMSAccountId => GetConfigParameter("Sms.DefaultAccountId", string.Empty);
        public static string DefaultSMSAccountToken => GetAppSecrets("Sms.DefaultAccountToken") ?? string.Empty;
        public static string DefaultSMSAccountExtra => GetConfigParameter("Sms.DefaultAccountExtra", string.Empty);
        public static string DisableMobileUrlSecure => GetConfigParameter("Server.DisableMobileUrlSecure", string.Empty);
        public static string EnforceMobileTokenProvisioningExpiration => GetConfigParameter("Server.EnforceMobileTokenProvisioningExpiration", string.Empty);
        public static string EventLogSyncKey => GetAppSecrets("Server.EventLogSyncKey") ?? string.Empty;
        public static string HelpProductName => GetConfigParameter("Server.HelpProductName", string.Empty);
        public static string HideCopyright => GetConfigParameter("Server.HideCopyright", string.Empty);
        public static string IdpRootUrl => GetConfigParameter("Saml.IdpRootUrl", string.Empty);
        public static string IgnoreLoginU2FBadCert => GetConfigParameter("FIDO.IgnoreLoginU2FBadCert", string.Empty);
        public static string LdapBaseDN => GetConfigParameter("Ldap.BaseDN", string.Empty);
        public static string LdapUseTls => GetConfigParameter("Ldap.UseTls", string.Empty);
        public static string Login2FAMethods => GetConfigParameter("Server.Login2FAMethods", string.Empty);
        public static string MfaServerLicenseCode => GetConfigParameter("License.Code", string.Empty);
        public static string MfaServerLicenseValidationKey => GetConfigParameter("License.ValidationKey", string.Empty);
        public static string MfaServerLicenseFileName => GetConfigParameter("License.FileName", string.Empty);
        public static string MfaServerLicenseFilePath => GetConfigParameter("License.FilePath", string.Empty);
        public static string PageTitleIcon => GetConfigParameter("Server.PageTitleIcon", string.Empty);
        public static string PushServerEndPoint => GetConfigParameter("Server.PushServerEndPoint", string.Empty);
        public static string PushRelyingPartyAppAuthorizationUrl => GetConfigParameter("Server.PushRelyingPartyAppAuthorizationUrl", string.Empty);
        public static string StrictProvisioningOtp => GetConfigParameter("Server.StrictProvisioningOtp", string.Empty);
        public static string SupportContactPhoneNumber => GetConfigParameter("Support.ContactPhoneNumber", string.Empty);
        public static string SupportFromEmailAddress => GetConfigParameter("Support.FromEmailAddress", string.Empty);
        public static string SupportFromEmailName => GetConfigParameter("Support.FromEmailName", string.Empty);
        public static string SupportToEmailAddress => GetConfigParameter("Support.ToEmailAddress", string.Empty);
        public static string SupportToEmailName => GetConfigParameter("Support.ToEmailName", string.Empty);
    }
}
