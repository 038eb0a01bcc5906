#pragma warning disable 1591

namespace DalveVan {
    internal partial class SyleLioMessages {
        
        internal static string frmTitleIdentityProvider_aspxMsgPasswordTooShort {
            get {
                return ResourceManager.GetString("frmTitleIdentityProvider_aspxMsgPasswordTooShort", resourceCulture);
            }
        }
        
        internal static string frmTitleIdentityProvider_aspxMsgSingleFactorIsNotAllowedForAllUsers {
            get {
                return ResourceManager.GetString("frmTitleIdentityProvider_aspxMsgSingleFactorIsNotAllowedForAllUsers", resourceCulture);
            }
        }
        
        internal static string frmTitleIdentityProvider_aspxMsgSSOIsNotEnabled {
            get {
                return ResourceManager.GetString("frmTitleIdentityProvider_aspxMsgSSOIsNotEnabled", resourceCulture);
            }
        }
        
        internal static string frmTitleIdentityProvider_aspxMsgUserLoggedIn {
            get {
                return ResourceManager.GetString("frmTitleIdentityProvider_aspxMsgUserLoggedIn", resourceCulture);
            }
        }
        
        internal static string frmTitleIdentityProvider_aspxMsgUsernameBlank {
            get {
                return ResourceManager.GetString("frmTitleIdentityProvider_aspxMsgUsernameBlank", resourceCulture);
            }
        }
        
        internal static string frmTitleIdentityProvider_aspxToolTipSendEmailOTP {
            get {
                return ResourceManager.GetString("frmTitleIdentityProvider_aspxToolTipSendEmailOTP", resourceCulture);
            }
        }
        
        internal static string frmTitleIdentityProvider_aspxToolTipSendSMSOTP {
            get {
                return ResourceManager.GetString("frmTitleIdentityProvider_aspxToolTipSendSMSOTP", resourceCulture);
            }
        }
        
        internal static string frmTitleIdentityProviderPrefix {
            get {
                return ResourceManager.GetString("frmTitleIdentityProviderPrefix", resourceCulture);
            }
        }
        
        internal static string frmTitleImportDevice_aspx {
            get {
                return ResourceManager.GetString("frmTitleImportDevice_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleImportDevice2_aspx {
            get {
                return ResourceManager.GetString("frmTitleImportDevice2_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleImportDevice2_aspxLabelDivMapFields {
            get {
                return ResourceManager.GetString("frmTitleImportDevice2_aspxLabelDivMapFields", resourceCulture);
            }
        }
        
        internal static string frmTitleImportDevice2_aspxLabelDivSampleData {
            get {
                return ResourceManager.GetString("frmTitleImportDevice2_aspxLabelDivSampleData", resourceCulture);
            }
        }
        
        internal static string frmTitleImportDevice2_aspxLabelFileHasHeaderRecord {
            get {
                return ResourceManager.GetString("frmTitleImportDevice2_aspxLabelFileHasHeaderRecord", resourceCulture);
            }
        }
        
        internal static string frmTitleImportDevice2_aspxMsgImportInfo {
            get {
                return ResourceManager.GetString("frmTitleImportDevice2_aspxMsgImportInfo", resourceCulture);
            }
        }
        
        internal static string frmTitleImportDevice2_aspxMsgImportInfo2 {
            get {
                return ResourceManager.GetString("frmTitleImportDevice2_aspxMsgImportInfo2", resourceCulture);
            }
        }
        
        internal static string frmTitleImportPartner_aspxLabelDivSampleADData {
            get {
                return ResourceManager.GetString("frmTitleImportPartner_aspxLabelDivSampleADData", resourceCulture);
            }
        }
        
        internal static string frmTitleImportPartner_aspxLabelDivSampleData {
            get {
                return ResourceManager.GetString("frmTitleImportPartner_aspxLabelDivSampleData", resourceCulture);
            }
        }
        
        internal static string frmTitleImportPartnerUserImport2_aspxLabelDivMapFields {
            get {
                return ResourceManager.GetString("frmTitleImportPartnerUserImport2_aspxLabelDivMapFields", resourceCulture);
            }
        }
        
        internal static string frmTitleImportPartnerUserImport2_aspxLabelDivSampleData {
            get {
                return ResourceManager.GetString("frmTitleImportPartnerUserImport2_aspxLabelDivSampleData", resourceCulture);
            }
        }
        
        internal static string frmTitleJobPrintDetail_aspxLabelPrintedStartSN {
            get {
                return ResourceManager.GetString("frmTitleJobPrintDetail_aspxLabelPrintedStartSN", resourceCulture);
            }
        }
        
        internal static string frmTitleJobPrintDetail_aspxLabelUnits {
            get {
                return ResourceManager.GetString("frmTitleJobPrintDetail_aspxLabelUnits", resourceCulture);
            }
        }
        
        internal static string frmTitleJobPrintDetailAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleJobPrintDetailAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleJobPrintDetailUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleJobPrintDetailUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleJobs_aspx {
            get {
                return ResourceManager.GetString("frmTitleJobs_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleLogin_aspx {
            get {
                return ResourceManager.GetString("frmTitleLogin_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleLogin_aspxAlwaysUsePasskeyKey {
            get {
                return ResourceManager.GetString("frmTitleLogin_aspxAlwaysUsePasskeyKey", resourceCulture);
            }
        }
        
        internal static string frmTitleLogin_aspxAlwaysUseSecurityKey {
            get {
                return ResourceManager.GetString("frmTitleLogin_aspxAlwaysUseSecurityKey", resourceCulture);
            }
        }
        
        internal static string frmTitleLogin_aspxLabelDomain {
            get {
                return ResourceManager.GetString("frmTitleLogin_aspxLabelDomain", resourceCulture);
            }
        }
        
        internal static string frmTitleLogin_aspxLabelPassword {
            get {
                return ResourceManager.GetString("frmTitleLogin_aspxLabelPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleLogin_aspxLabelUsername {
            get {
                return ResourceManager.GetString("frmTitleLogin_aspxLabelUsername", resourceCulture);
            }
        }
        
        internal static string frmTitleMobileOTA_aspx {
            get {
                return ResourceManager.GetString("frmTitleMobileOTA_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleMobileOTA_aspxLabelAndroid {
            get {
                return ResourceManager.GetString("frmTitleMobileOTA_aspxLabelAndroid", resourceCulture);
            }
        }
        
        internal static string frmTitleMobileOTA_aspxLabeliOS {
            get {
                return ResourceManager.GetString("frmTitleMobileOTA_aspxLabeliOS", resourceCulture);
            }
        }
        
        internal static string frmTitleMobileOTA_aspxLabelWhy {
            get {
                return ResourceManager.GetString("frmTitleMobileOTA_aspxLabelWhy", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetail_aspxLabelMemberOf {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetail_aspxLabelMemberOf", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetail_aspxLabelMemeberGroups {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetail_aspxLabelMemeberGroups", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelAdminPriv {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelAdminPriv", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelAlternateEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelAlternateEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelbtlSendEmailToUser {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelbtlSendEmailToUser", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelbtlTestCall {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelbtlTestCall", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelbtlTestSms {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelbtlTestSms", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelbtlVpnPasswordReset {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelbtlVpnPasswordReset", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelBypassMFA {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelBypassMFA", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelCellPhone {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelCellPhone", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelDisabled {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelDisabled", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelDisabledDate {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelDisabledDate", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelDivLoginCredentials {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelDivLoginCredentials", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelDivUserCredentials {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelDivUserCredentials", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelDivUserHistory {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelDivUserHistory", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelDivUserMobileSSO {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelDivUserMobileSSO", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelDivUserPriviledges {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelDivUserPriviledges", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelDivUserStatus {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelDivUserStatus", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelDivUserTimeZone {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelDivUserTimeZone", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelFailedUsernamePasswordLoginAttempts {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelFailedUsernamePasswordLoginAttempts", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelFirstName {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelFirstName", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelLastName {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelLastName", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelLoginName {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelLoginName", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelLoginPassword {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelLoginPassword", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelLoginPin {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelLoginPin", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelMobileSSOActivationCode {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelMobileSSOActivationCode", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelMobileSSOActivationDate {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelMobileSSOActivationDate", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelMobileSSOSecureSSOOptions {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelMobileSSOSecureSSOOptions", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelPrimaryEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelPrimaryEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelSMSEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelSMSEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelSSOFederationName {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelSSOFederationName", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelSuperAdminPriv {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelSuperAdminPriv", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelUserAddedOnDate {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelUserAddedOnDate", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelUserRole {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelUserRole", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelUseSMSEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelUseSMSEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxLabelVIP {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxLabelVIP", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxMsgNewPasswordCreated {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxMsgNewPasswordCreated", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxToolTipGenerateNewPassword {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxToolTipGenerateNewPassword", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailAdd_aspxToolTipShowHidePassword {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailAdd_aspxToolTipShowHidePassword", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailDelete_aspx {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailDelete_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxLabelAdminPasswordChanged {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxLabelAdminPasswordChanged", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxLabelAdminPinChangedDown {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxLabelAdminPinChangedDown", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxLabelAdminPinChangedUp {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxLabelAdminPinChangedUp", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxLabelUpdateUser {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxLabelUpdateUser", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxLabelUserNotFound {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxLabelUserNotFound", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgCannotSendEmailNoEmailForAccount {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgCannotSendEmailNoEmailForAccount", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgEmailSent {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgEmailSent", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgFailedLoginAttemptsReset {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgFailedLoginAttemptsReset", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgInvalidAlphaPin {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgInvalidAlphaPin", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgInvalidAlternateEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgInvalidAlternateEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgInvalidCellPhone {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgInvalidCellPhone", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgInvalidEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgInvalidEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgInvalidPin {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgInvalidPin", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgInvalidSMSEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgInvalidSMSEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgInvalidUsername {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgInvalidUsername", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgInvalidUsernameStartCharacters {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgInvalidUsernameStartCharacters", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgMobileDeviceReset {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgMobileDeviceReset", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgMobileTestSendError {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgMobileTestSendError", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgMobileTestSendSmsError {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgMobileTestSendSmsError", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgMobileTestSendSuccess {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgMobileTestSendSuccess", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgNewPasswordCreated {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgNewPasswordCreated", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgNoAdminEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgNoAdminEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgNoSMSEmail {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgNoSMSEmail", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgPasswordNoLongerValid {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgPasswordNoLongerValid", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgPinNoLongerValid {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgPinNoLongerValid", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgPinNoLongerValidAlpha {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgPinNoLongerValidAlpha", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgSendUserPasswordChangeEmailFailed {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgSendUserPasswordChangeEmailFailed", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgSmallPasssword {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgSmallPasssword", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgTokenNotEligible {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgTokenNotEligible", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgUsernameInUse {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgUsernameInUse", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgVpnPasswordReset {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgVpnPasswordReset", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgVpnPasswordResetNotAllowedAdminUser {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgVpnPasswordResetNotAllowedAdminUser", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgVpnPasswordResetNotAllowedNewUser {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgVpnPasswordResetNotAllowedNewUser", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserDetailUpdate_aspxMsgVpnPasswordRetIsActive {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserDetailUpdate_aspxMsgVpnPasswordRetIsActive", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserGroupDetailUpdate_aspxLabelUserNotFound {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserGroupDetailUpdate_aspxLabelUserNotFound", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspx {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgADGroupsUpdated {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgADGroupsUpdated", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgADImportError {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgADImportError", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgADImportNoDomain {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgADImportNoDomain", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgADImportNoDomainComponent {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgADImportNoDomainComponent", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgADImportNoOrganizationalUnit {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgADImportNoOrganizationalUnit", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgADImportNoPassword {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgADImportNoPassword", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgADImportNoUsername {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgADImportNoUsername", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgADNoUsersToImportError {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgADNoUsersToImportError", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgExceptionOccurred {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgExceptionOccurred", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImport_aspxMsgFileTooLarge {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImport_aspxMsgFileTooLarge", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportADLabelEndpoint {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportADLabelEndpoint", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportHplADFilterOptions {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportHplADFilterOptions", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportLabelADDomainComponent {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportLabelADDomainComponent", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportLabelADFilterOptions {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportLabelADFilterOptions", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportLabelADFilterType {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportLabelADFilterType", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportLabelADOrganizationalUnit {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportLabelADOrganizationalUnit", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportLabelADPassword {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportLabelADPassword", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportLabelADUsername {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportLabelADUsername", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportLabelImportFile {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportLabelImportFile", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportLabelImportFileEncrytion {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportLabelImportFileEncrytion", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportLabelImportFileType {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportLabelImportFileType", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportMsgNoFileSpecified_aspx {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportMsgNoFileSpecified_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUserImportPart2_aspx {
            get {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart2_aspx", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
