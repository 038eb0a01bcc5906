namespace DalveVan {
    using System.Diagnostics;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class SyleLioMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SyleLioMessages() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DalveVan.SyleLioMessages", typeof(SyleLioMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AccountDeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("AccountDeleteConfirmationMessage", resourceCulture);
            }
        }

        internal static string AccountsDeletedSuccessfully {
            get {
                return ResourceManager.GetString("AccountsDeletedSuccessfully", resourceCulture);
            }
        }

        internal static string AccountsDeleteFailed {
            get {
                return ResourceManager.GetString("AccountsDeleteFailed", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAllowCallText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAllowCallText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAllowEmailText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAllowEmailText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAllowOtpText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAllowOtpText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAllowPushAppText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAllowPushAppText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAllowPushAppU2FText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAllowPushAppU2FText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAllowPushCallText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAllowPushCallText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAllowPushOtpText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAllowPushOtpText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAllowPushSMSText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAllowPushSMSText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAllowSMSText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAllowSMSText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationApiAccessControlKeysText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationApiAccessControlKeysText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAuthenticationModeText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAuthenticationModeText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAuthServerUrlText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAuthServerUrlText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationAutoStartMethodText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationAutoStartMethodText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationCancelButtonText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationCancelButtonText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationCreateButtonText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationCreateButtonText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationDoNotShowAgainText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationDoNotShowAgainText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationDoNotShowCookieNameText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationDoNotShowCookieNameText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationDoNotShowDaysText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationDoNotShowDaysText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationDownloadButtonText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationDownloadButtonText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationGenerateButtonText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationGenerateButtonText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationGenericErrorResponseText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationGenericErrorResponseText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationHeaderText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationHeaderText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationKeyIdentifierText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationKeyIdentifierText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationKeyNameText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationKeyNameText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationKeyTokenText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationKeyTokenText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationMiscellaneousSettingsText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationMiscellaneousSettingsText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationNoValidApiAccessControlKeysFoundText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationNoValidApiAccessControlKeysFoundText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationNoValidAuthenticationMethodsText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationNoValidAuthenticationMethodsText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationPreviewButtonText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationPreviewButtonText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationPushAppNameText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationPushAppNameText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationPushAuthenticationReasonText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationPushAuthenticationReasonText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationRememberMyDeviceText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationRememberMyDeviceText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationRMDDNSButtonText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationRMDDNSButtonText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationRMDDNSText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationRMDDNSText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationSecureCookieNameText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationSecureCookieNameText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationSecuritySettingsText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationSecuritySettingsText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationSessionDaysText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationSessionDaysText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationSettingsHeaderText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationSettingsHeaderText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationSupportText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationSupportText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationPelreZaUseUserPrincipalNameText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationPelreZaUseUserPrincipalNameText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationPelreZaUseVerifyMethodText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationPelreZaUseVerifyMethodText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationTraceText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationTraceText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationUserInterfaceSettingsText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationUserInterfaceSettingsText", resourceCulture);
            }
        }

        internal static string ADFSFileConfigurationWaitForPushResponseText {
            get {
                return ResourceManager.GetString("ADFSFileConfigurationWaitForPushResponseText", resourceCulture);
            }
        }

        internal static string ApiKeyDeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("ApiKeyDeleteConfirmationMessage", resourceCulture);
            }
        }

        internal static string ApiKeysDeletedSuccessfully {
            get {
                return ResourceManager.GetString("ApiKeysDeletedSuccessfully", resourceCulture);
            }
        }

        internal static string ApiKeysDeleteFailed {
            get {
                return ResourceManager.GetString("ApiKeysDeleteFailed", resourceCulture);
            }
        }

        internal static string ASAPI_CHECKSERVER_HEARTBEAT_OK {
            get {
                return ResourceManager.GetString("ASAPI_CHECKSERVER_HEARTBEAT_OK", resourceCulture);
            }
        }

        internal static string ASAPI_DEVICE_ID_NOT_FOUND {
            get {
                return ResourceManager.GetString("ASAPI_DEVICE_ID_NOT_FOUND", resourceCulture);
            }
        }

        internal static string ASAPI_DEVICE_NOT_CHALLENGE_DEVICE {
            get {
                return ResourceManager.GetString("ASAPI_DEVICE_NOT_CHALLENGE_DEVICE", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_ACTIVATION_BODY {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_ACTIVATION_BODY", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_ACTIVATION_SUBJECT {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_ACTIVATION_SUBJECT", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_DOMAIN {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_DOMAIN", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_EMAIL_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_EMAIL_FAILED", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_FAILED", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_OK {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_OK", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_ANDROID {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_ANDROID", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_BLACKBERRY {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_BLACKBERRY", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_DESKTOP {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_DESKTOP", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_ERROR_PASSWORD_RESET {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_ERROR_PASSWORD_RESET", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_EXCEPTION {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_EXCEPTION", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_HARD_TOKEN {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_HARD_TOKEN", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_NYMI_ANDROID {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_NYMI_ANDROID", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_NYMI_IOS {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_NYMI_IOS", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_SMS {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_SMS", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_ACTIVATION_SYLELIO {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_SYLELIO", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_DEVICE_ACTIVATION_EXCEPTION {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_DEVICE_ACTIVATION_EXCEPTION", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_DEVICE_CODE {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_DEVICE_CODE", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_FAILED", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_PASSWORD {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_PASSWORD", resourceCulture);
            }
        }

        internal static string ASAPI_ENROLL_PARTNER_USER_USERNAME {
            get {
                return ResourceManager.GetString("ASAPI_ENROLL_PARTNER_USER_USERNAME", resourceCulture);
            }
        }

        internal static string ASAPI_FRUADULENT_APPID {
            get {
                return ResourceManager.GetString("ASAPI_FRUADULENT_APPID", resourceCulture);
            }
        }

        internal static string ASAPI_FRUADULENT_FINDUSER_FILTER_VALUE {
            get {
                return ResourceManager.GetString("ASAPI_FRUADULENT_FINDUSER_FILTER_VALUE", resourceCulture);
            }
        }

        internal static string ASAPI_FRUADULENT_OTP {
            get {
                return ResourceManager.GetString("ASAPI_FRUADULENT_OTP", resourceCulture);
            }
        }

        internal static string ASAPI_FRUADULENT_PHYSICAL_DEVICE_ID {
            get {
                return ResourceManager.GetString("ASAPI_FRUADULENT_PHYSICAL_DEVICE_ID", resourceCulture);
            }
        }

        internal static string ASAPI_FRUADULENT_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("ASAPI_FRUADULENT_SERIAL_NUMBER", resourceCulture);
            }
        }

        internal static string ASAPI_FRUADULENT_SESSIONID {
            get {
                return ResourceManager.GetString("ASAPI_FRUADULENT_SESSIONID", resourceCulture);
            }
        }

        internal static string ASAPI_FRUADULENT_UNIQUE_DEVICE_ID {
            get {
                return ResourceManager.GetString("ASAPI_FRUADULENT_UNIQUE_DEVICE_ID", resourceCulture);
            }
        }

        internal static string ASAPI_FRUADULENT_UNIQUE_ID {
            get {
                return ResourceManager.GetString("ASAPI_FRUADULENT_UNIQUE_ID", resourceCulture);
            }
        }

        internal static string ASAPI_GET_PARTNER_RADIUS_CLIENT_IP {
            get {
                return ResourceManager.GetString("ASAPI_GET_PARTNER_RADIUS_CLIENT_IP", resourceCulture);
            }
        }

        internal static string ASAPI_GET_RADIUS_CLIENT_FAILURE {
            get {
                return ResourceManager.GetString("ASAPI_GET_RADIUS_CLIENT_FAILURE", resourceCulture);
            }
        }

        internal static string ASAPI_NO_PARTNER_USER_FOR_SENDOTP {
            get {
                return ResourceManager.GetString("ASAPI_NO_PARTNER_USER_FOR_SENDOTP", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_ACCOUNT_BYPASS_MFA {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_ACCOUNT_BYPASS_MFA", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_ACCOUNT_DISABLED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_ACCOUNT_DISABLED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_ACCOUNT_EXPIRED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_ACCOUNT_EXPIRED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_ACCOUNT_ID_ALREADY_PROVISIONED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_ACCOUNT_ID_ALREADY_PROVISIONED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_ACCOUNT_ID_APPS_PROVISIONED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_ACCOUNT_ID_APPS_PROVISIONED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_ACCOUNT_ID_NOT_PROVISIONED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_ACCOUNT_ID_NOT_PROVISIONED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_API_LOGIN_FAILURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_API_LOGIN_FAILURE", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_API_LOGIN_FAILURE_2 {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_API_LOGIN_FAILURE_2", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_API_LOGIN_FAILURE_3 {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_API_LOGIN_FAILURE_3", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_API_LOGIN_FAILURE_AuthServerPartnerLogin {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_API_LOGIN_FAILURE_AuthServerPartnerLogin", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_API_LOGIN_FAILURE_MOBILE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_API_LOGIN_FAILURE_MOBILE", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_API_LOGIN_FAILURE_MOBILE_NOAPIKEYSFOUND {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_API_LOGIN_FAILURE_MOBILE_NOAPIKEYSFOUND", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_API_LOGIN_SUCCESS {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_API_LOGIN_SUCCESS", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_API_LOGIN_SUCCESS_2 {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_API_LOGIN_SUCCESS_2", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_CHANGE_USER_PASSWORD_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_CHANGE_USER_PASSWORD_OK", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_CREATE_SENDOTP_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_CREATE_SENDOTP_OK", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_CREATE_SENDPUSH_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_CREATE_SENDPUSH_OK", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_CREATE_SENDPUSHCANCEL_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_CREATE_SENDPUSHCANCEL_OK", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_CREATE_TEMPOTP_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_CREATE_TEMPOTP_OK", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_ALREADY_IN_USE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_ALREADY_IN_USE", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_ALREADY_PROVISIONED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_ALREADY_PROVISIONED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_DISABLED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_DISABLED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_EXPIRED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_EXPIRED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_EXPIRED_ALLOWED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_EXPIRED_ALLOWED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_IS_NOT_ANDROID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_IS_NOT_ANDROID", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NO_ANDROID_DEVICE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NO_ANDROID_DEVICE", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NO_ANDROID_DEVICES {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NO_ANDROID_DEVICES", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NO_INVALID_MOBILE_PUSH_TYPE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NO_INVALID_MOBILE_PUSH_TYPE", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NO_MOBILE_TOKEN_FOR_PUSH {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NO_MOBILE_TOKEN_FOR_PUSH", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NOT_ASSIGNED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NOT_ASSIGNED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NOT_AUTHORIZED_FOR_OTP {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NOT_AUTHORIZED_FOR_OTP", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NOT_AUTHORIZED_FOR_PUSH {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NOT_AUTHORIZED_FOR_PUSH", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NOT_ENABLED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NOT_VALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NOT_VALID", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_NOTU2F {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_NOTU2F", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_OTP_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_OTP_INVALID", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_PROVISIONED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_PROVISIONED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DEVICE_REPROVISIONED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DEVICE_REPROVISIONED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_DIRECTORY_AUTH_SERVICE_ERROR {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_DIRECTORY_AUTH_SERVICE_ERROR", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_EVENT_SYNC_FAILURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_EVENT_SYNC_FAILURE", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_EVENTLOG_SYNC_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_EVENTLOG_SYNC_FAILED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_EVENTLOG_SYNC_FAILURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_EVENTLOG_SYNC_FAILURE", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_EVENTLOG_SYNC_NO_EVENTS_SELECTED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_EVENTLOG_SYNC_NO_EVENTS_SELECTED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_EVENTLOG_SYNC_SUCCEEDED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_EVENTLOG_SYNC_SUCCEEDED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_IP_MISMATCH {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_IP_MISMATCH", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_LOGIN_FALURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_LOGIN_FALURE", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_NO_DEVICES_AVAILABLE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_NO_DEVICES_AVAILABLE", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_NO_FIDO_ENROLLED_DEVICES {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_NO_FIDO_ENROLLED_DEVICES", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_PUSH_AUTO_CANCELED_BY_NEW_PUSH {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_PUSH_AUTO_CANCELED_BY_NEW_PUSH", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_PUSH_AUTO_CANCELED_BY_OTP {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_PUSH_AUTO_CANCELED_BY_OTP", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_PUSH_CANCELED_BY_API {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_PUSH_CANCELED_BY_API", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_PUSH_CANCELED_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_PUSH_CANCELED_FAILED", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_PUSH_REJECTED_BY_USER {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_PUSH_REJECTED_BY_USER", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_RECOVERY_PARMS_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_RECOVERY_PARMS_OK", resourceCulture);
            }
        }

        internal static string ASAPI_PARTNER_RECOVERY_PASSWORD_CHANGED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_RECOVERY_PASSWORD_CHANGED", resourceCulture);
            }
        }
    }
}
