namespace DalveVan {
    internal partial class SyleLioMessages {
        
        internal static string frmTitleClientDetailAdd_aspxMsgMasterSeedInvalid {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxMsgMasterSeedInvalid", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailDetail_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientDetailDetail_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeyAdd_aspxLabelDivAccessRights {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeyAdd_aspxLabelDivAccessRights", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeyAdd_aspxMsgNoKeyName {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeyAdd_aspxMsgNoKeyName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeys_aspxMsgNoKeyName {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeys_aspxMsgNoKeyName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspxLabelAuthServerLoginName {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspxLabelAuthServerLoginName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspxLabelAuthServerLoginPassword {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspxLabelAuthServerLoginPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspxLabelCreatedOn {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspxLabelCreatedOn", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspxLabelDivLoginCredentials {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspxLabelDivLoginCredentials", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspxLabelKeyAlreadyExists {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspxLabelKeyAlreadyExists", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspxLabelKeyName {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspxLabelKeyName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspxLabelLastAccessedDate {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspxLabelLastAccessedDate", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspxLabelLastAccessedFrom {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspxLabelLastAccessedFrom", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdd_aspxLabelPermissionTemplates {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdd_aspxLabelPermissionTemplates", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysAdde_aspxLabelAddClient {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysAdde_aspxLabelAddClient", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailKeysUpdate_aspxLabelUpdateClient {
            get {
                return ResourceManager.GetString("frmTitleClientDetailKeysUpdate_aspxLabelUpdateClient", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspxLabelUpdateClient {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspxLabelUpdateClient", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspxMsgDuplicateSNPrefix {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspxMsgDuplicateSNPrefix", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspxMsgNoAuthServerLogin {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspxMsgNoAuthServerLogin", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspxMsgNoDomain {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspxMsgNoDomain", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspxMsgNoLicenseKey {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspxMsgNoLicenseKey", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspxMsgNoPartnerName {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspxMsgNoPartnerName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspxMsgNoPrintedSN {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspxMsgNoPrintedSN", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspxMsgSmallPasssword {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspxMsgSmallPasssword", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailUpdate_aspxMsgTooManyIPs {
            get {
                return ResourceManager.GetString("frmTitleClientDetailUpdate_aspxMsgTooManyIPs", resourceCulture);
            }
        }
        
        internal static string frmTitleClientRegisterSetupWizard_aspxMsgSuccess {
            get {
                return ResourceManager.GetString("frmTitleClientRegisterSetupWizard_aspxMsgSuccess", resourceCulture);
            }
        }
        
        internal static string frmTitleClientResiterSetupWizard {
            get {
                return ResourceManager.GetString("frmTitleClientResiterSetupWizard", resourceCulture);
            }
        }
        
        internal static string frmTitleClientResiterSetupWizardLabelName {
            get {
                return ResourceManager.GetString("frmTitleClientResiterSetupWizardLabelName", resourceCulture);
            }
        }
        
        internal static string frmTitleClients_aspx {
            get {
                return ResourceManager.GetString("frmTitleClients_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClients_aspx_aspxLabelFilterUsers {
            get {
                return ResourceManager.GetString("frmTitleClients_aspx_aspxLabelFilterUsers", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelAccountPasswordExpiration {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelAccountPasswordExpiration", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelAllowAdminsToActivateFido2Tokens {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelAllowAdminsToActivateFido2Tokens", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelAllowLoginEmailName {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelAllowLoginEmailName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelAllowLoginSsoName {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelAllowLoginSsoName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelAllowVpnPinAllowAlpha {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelAllowVpnPinAllowAlpha", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelAllowVpnPinReset {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelAllowVpnPinReset", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelAllowVpnPinResetPinLength {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelAllowVpnPinResetPinLength", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelAlwaysAllowMobileTokenResets {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelAlwaysAllowMobileTokenResets", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelCountPushTimeoutsAsRejected {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelCountPushTimeoutsAsRejected", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelCulture {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelCulture", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelDefaultTokenExpirationDays {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelDefaultTokenExpirationDays", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelDefaultTotpTokenDriftUnits {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelDefaultTotpTokenDriftUnits", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelEMailOTPLIfe {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelEMailOTPLIfe", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelEncryption {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelEncryption", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelEventLogOptions {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelEventLogOptions", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelEventLogSpoolEvents {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelEventLogSpoolEvents", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelEventLogSpoolLocation {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelEventLogSpoolLocation", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelExceedTokenUsesWarningOnly {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelExceedTokenUsesWarningOnly", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelExpirationDate {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelExpirationDate", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelFido2AllowTemporaryOTP {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelFido2AllowTemporaryOTP", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelFido2DefaultSendOtpLength {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelFido2DefaultSendOtpLength", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelFidoPasswordlessEnabled {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelFidoPasswordlessEnabled", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelFidoSecondFactorEnabled {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelFidoSecondFactorEnabled", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelHourAbreviation {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelHourAbreviation", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelIvrCancelKey {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelIvrCancelKey", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelIvrTimeout {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelIvrTimeout", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelLogEventOtpUsageInOtpTable {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelLogEventOtpUsageInOtpTable", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelLogSuccessfulApiCheck {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelLogSuccessfulApiCheck", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelMaxAuditRecordCount {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelMaxAuditRecordCount", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelMaxAuthenticationHistoryRecordCount {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelMaxAuthenticationHistoryRecordCount", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelMaxDevices {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelMaxDevices", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelMaxFailedUsernamePasswordLoginAttempts {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelMaxFailedUsernamePasswordLoginAttempts", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelMaxUsers {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelMaxUsers", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelMinuteAbreviation {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelMinuteAbreviation", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelMobileProvisioningIssuer {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelMobileProvisioningIssuer", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelSecondAbreviation {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelSecondAbreviation", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelSMSOTPLIfe {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelSMSOTPLIfe", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelTempOTPLIfe {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelTempOTPLIfe", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelTimeZone {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelTimeZone", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelUserAuth {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelUserAuth", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelUserAuthType {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelUserAuthType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelUserEndPoint {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelUserEndPoint", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelUserEndPointNotHosted {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelUserEndPointNotHosted", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxLabelUserFailedLogins {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxLabelUserFailedLogins", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivAccountLimits {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivAccountLimits", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivCultureTimeZone {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivCultureTimeZone", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivEventLogSync {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivEventLogSync", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivFido2Settings {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivFido2Settings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivFirstFactorAuth {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivFirstFactorAuth", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivPinManagement {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivPinManagement", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivPushIvrSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivPushIvrSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivSystemLogSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivSystemLogSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivTokenManagement {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivTokenManagement", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivUserAuthSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivUserAuthSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivUserOTPLifeTime {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivUserOTPLifeTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxlpdivUserSecuritySettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxlpdivUserSecuritySettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgDirEndPointConnectionOk {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgDirEndPointConnectionOk", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgInvalidDefaultTokenExpirationDays {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgInvalidDefaultTokenExpirationDays", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgInvalidDefaultTotpTokenDriftUnits {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgInvalidDefaultTotpTokenDriftUnits", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgInvalidIvrTimeout {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgInvalidIvrTimeout", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgInvalidMaxAuditRecordCount {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgInvalidMaxAuditRecordCount", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgInvalidMaxAuthenticationHistoryRecordCount {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgInvalidMaxAuthenticationHistoryRecordCount", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgInvalidMaxDevice {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgInvalidMaxDevice", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgInvalidMaxFailedOtpAttempts {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgInvalidMaxFailedOtpAttempts", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgInvalidMaxFailedUsernamePasswordAttempts {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgInvalidMaxFailedUsernamePasswordAttempts", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgInvalidMaxUsers {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgInvalidMaxUsers", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgNoNetworkConnection {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgNoNetworkConnection", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxMsgUserEndPointMissing {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxMsgUserEndPointMissing", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxUpdate {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxUpdate", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxUpdateLabelExpiration {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxUpdateLabelExpiration", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxUpdateLabelMaxDevices {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxUpdateLabelMaxDevices", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxUpdateLabelMaxFailedLogins {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxUpdateLabelMaxFailedLogins", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettings_aspxUpdateLabelMaxUsers {
            get {
                return ResourceManager.GetString("frmTitleClientSettings_aspxUpdateLabelMaxUsers", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelAction {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelAction", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelActionDeviceActivation {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelActionDeviceActivation", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelActionForgotPassword {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelActionForgotPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelActionSendOTP {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelActionSendOTP", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelActionUserEnrollment {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelActionUserEnrollment", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelBody {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelBody", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelDivEmailSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelDivEmailSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelDivSMTPSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelDivSMTPSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelEmailFormat {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelEmailFormat", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelFromAddress {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelFromAddress", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelFromName {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelFromName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelSMTPHost {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelSMTPHost", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelSMTPPassword {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelSMTPPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelSMTPPort {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelSMTPPort", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelSMTPUsername {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelSMTPUsername", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelSubject {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelSubject", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxLabelUseCustomSMTP {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxLabelUseCustomSMTP", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgEmailBodyTooBig {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgEmailBodyTooBig", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgInvalidFromEmailAddress {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgInvalidFromEmailAddress", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgInvalidPort {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgInvalidPort", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgInvalidSMTPServer {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgInvalidSMTPServer", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteDenied {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteDenied", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteFailed {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteFailed", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteSomeFailed {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteSomeFailed", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteSucceeded {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgTemplateDeleteSucceeded", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomize_aspxMsgTemplateEditDenied {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomize_aspxMsgTemplateEditDenied", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspx_aspxdivExtraParameters {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspx_aspxdivExtraParameters", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspx_aspxMsgErrorNoHtmlPasswordTag {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspx_aspxMsgErrorNoHtmlPasswordTag" +
                        "", resourceCulture);
            }
        }
    }
}
