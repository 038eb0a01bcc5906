namespace DalveVan {
    internal partial class SyleLioMessages {

        internal static string DeviceDeleteFailed {
            get {
                return ResourceManager.GetString("DeviceDeleteFailed", resourceCulture);
            }
        }
        
        internal static string DeviceDeleteSucceeded {
            get {
                return ResourceManager.GetString("DeviceDeleteSucceeded", resourceCulture);
            }
        }
        
        internal static string DeviceRemoveFidoTokenConfirmationMessage {
            get {
                return ResourceManager.GetString("DeviceRemoveFidoTokenConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string DeviceRemoveFidoTokenHeaderMessage {
            get {
                return ResourceManager.GetString("DeviceRemoveFidoTokenHeaderMessage", resourceCulture);
            }
        }
        
        internal static string DeviceUpdateFailed {
            get {
                return ResourceManager.GetString("DeviceUpdateFailed", resourceCulture);
            }
        }
        
        internal static string DeviceUpdateSucceeded {
            get {
                return ResourceManager.GetString("DeviceUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_BATCH_DESCRIPTION {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_BATCH_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_DUPLICATE_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_DUPLICATE_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_EXPIRATION_DATE_INVALID {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_EXPIRATION_DATE_INVALID", resourceCulture);
            }
        }

        internal static string DI_DEVICE_IMPORT_MAX_MATRIX_COLUMNS_INVALID_LENGTH {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_MAX_MATRIX_COLUMNS_INVALID_LENGTH", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_MAX_MATRIX_COLUMNS_NOT_NUMERIC {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_MAX_MATRIX_COLUMNS_NOT_NUMERIC", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_MAX_MATRIX_ROWS_INVALID_LENGTH {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_MAX_MATRIX_ROWS_INVALID_LENGTH", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_MAX_MATRIX_ROWS_NOT_NUMERIC {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_MAX_MATRIX_ROWS_NOT_NUMERIC", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_MAX_USES_INVALID_LENGTH {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_MAX_USES_INVALID_LENGTH", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_MAX_USES_NOT_NUMERIC {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_MAX_USES_NOT_NUMERIC", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_RESULT_ADD {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_RESULT_ADD", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_RESULT_ERROR {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_RESULT_ERROR", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_SECRET_KEY_INVALID_LENGTH {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_SECRET_KEY_INVALID_LENGTH", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_SECRET_KEY_INVALID_LENGTH_BASE64 {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_SECRET_KEY_INVALID_LENGTH_BASE64", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_STARTING_COUNTER_INVALID_LENGTH {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_STARTING_COUNTER_INVALID_LENGTH", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_IMPORT_STARTING_COUNTER_NOT_NUMERIC {
            get {
                return ResourceManager.GetString("DI_DEVICE_IMPORT_STARTING_COUNTER_NOT_NUMERIC", resourceCulture);
            }
        }
        
        internal static string DI_DEVICE_NOT_FOUND {
            get {
                return ResourceManager.GetString("DI_DEVICE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string DI_INVALID_MESSASGE_ID {
            get {
                return ResourceManager.GetString("DI_INVALID_MESSASGE_ID", resourceCulture);
            }
        }
        
        internal static string DI_INVALID_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("DI_INVALID_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        internal static string DI_NO_DEVICE_TYPE_SPECIFIED {
            get {
                return ResourceManager.GetString("DI_NO_DEVICE_TYPE_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string DI_SERIAL_NUMBER_MISSING {
            get {
                return ResourceManager.GetString("DI_SERIAL_NUMBER_MISSING", resourceCulture);
            }
        }
        
        internal static string FidoSecurityKeyRingAlreadyExists {
            get {
                return ResourceManager.GetString("FidoSecurityKeyRingAlreadyExists", resourceCulture);
            }
        }
        
        internal static string FileConfigurationChooseButtonText {
            get {
                return ResourceManager.GetString("FileConfigurationChooseButtonText", resourceCulture);
            }
        }
        
        internal static string FileConfigurationConfigurationSettingsText {
            get {
                return ResourceManager.GetString("FileConfigurationConfigurationSettingsText", resourceCulture);
            }
        }
        
        internal static string FileConfigurationFileTypeText {
            get {
                return ResourceManager.GetString("FileConfigurationFileTypeText", resourceCulture);
            }
        }
        
        internal static string FileConfigurationPageHeaderText {
            get {
                return ResourceManager.GetString("FileConfigurationPageHeaderText", resourceCulture);
            }
        }
        
        internal static string FormatBadImportFieldCellPhoneEmpty {
            get {
                return ResourceManager.GetString("FormatBadImportFieldCellPhoneEmpty", resourceCulture);
            }
        }
        
        internal static string FormatBadImportFieldEmailAddressEmpty {
            get {
                return ResourceManager.GetString("FormatBadImportFieldEmailAddressEmpty", resourceCulture);
            }
        }
        
        internal static string FormatBadImportFieldEmailAddressError {
            get {
                return ResourceManager.GetString("FormatBadImportFieldEmailAddressError", resourceCulture);
            }
        }
        
        internal static string frmSite2MasterPage_aspxLabel {
            get {
                return ResourceManager.GetString("frmSite2MasterPage_aspxLabel", resourceCulture);
            }
        }
        
        internal static string frmTitleAbout_aspx {
            get {
                return ResourceManager.GetString("frmTitleAbout_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleAbout_aspxLabelExpirationNoLimit {
            get {
                return ResourceManager.GetString("frmTitleAbout_aspxLabelExpirationNoLimit", resourceCulture);
            }
        }
        
        internal static string frmTitleAbout_aspxLabelLicenseFileName {
            get {
                return ResourceManager.GetString("frmTitleAbout_aspxLabelLicenseFileName", resourceCulture);
            }
        }
        
        internal static string frmTitleAbout_aspxLabelLicensePath {
            get {
                return ResourceManager.GetString("frmTitleAbout_aspxLabelLicensePath", resourceCulture);
            }
        }
        
        internal static string frmTitleAbout_aspxLabelUsage {
            get {
                return ResourceManager.GetString("frmTitleAbout_aspxLabelUsage", resourceCulture);
            }
        }
        
        internal static string frmTitleAbout_aspxLabelUsageStatement {
            get {
                return ResourceManager.GetString("frmTitleAbout_aspxLabelUsageStatement", resourceCulture);
            }
        }
        
        internal static string frmTitleAbout_aspxLabelUsageStatementNoLimit {
            get {
                return ResourceManager.GetString("frmTitleAbout_aspxLabelUsageStatementNoLimit", resourceCulture);
            }
        }
        
        internal static string frmTitleAbout_aspxMsgNoUserData {
            get {
                return ResourceManager.GetString("frmTitleAbout_aspxMsgNoUserData", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspx {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelAccountName {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelAccountName", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelDeviceId {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelDeviceId", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelInstallFido2Instructions {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelInstallFido2Instructions", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelInstallGoogleLink {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelInstallGoogleLink", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelInstallInitialInstructions {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelInstallInitialInstructions", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelInstallInitialInstructionsCapcha {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelInstallInitialInstructionsCapcha", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelInstallInitialInstructionsGoodTokenId {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelInstallInitialInstructionsGoodTokenId", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelInstallInitialInstructionsGoodTokenIdCapcha {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelInstallInitialInstructionsGoodTokenIdCapcha", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelQRCodeLink {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelQRCodeLink", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxLabelVerifyOtp {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxLabelVerifyOtp", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgActivatePasskey {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgActivatePasskey", resourceCulture);
            }
        }

        internal static string frmTitleActivate_aspxMsgActivateSecurityKey {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgActivateSecurityKey", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgGoodIsGood {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgGoodIsGood", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgIneligableDeviceId {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgIneligableDeviceId", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgInvalidDeviceId {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgInvalidDeviceId", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgInvalidDeviceIdUrl {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgInvalidDeviceIdUrl", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgInvalidExpiredTokenId {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgInvalidExpiredTokenId", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgNoAccountName {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgNoAccountName", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgNoDeviceId {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgNoDeviceId", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgTooManyActivations {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgTooManyActivations", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxMsgTooManyVerifications {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxMsgTooManyVerifications", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxTokenActivateType {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxTokenActivateType", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxTokenActivateTypeFidoPasskey {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxTokenActivateTypeFidoPasskey", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxTokenActivateTypeFidoSecurityKey {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxTokenActivateTypeFidoSecurityKey", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxTokenActivateTypeMobileAuthenticatorToken {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxTokenActivateTypeMobileAuthenticatorToken", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxToolTipAccountName {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxToolTipAccountName", resourceCulture);
            }
        }
        
        internal static string frmTitleActivate_aspxToolTipDeviceId {
            get {
                return ResourceManager.GetString("frmTitleActivate_aspxToolTipDeviceId", resourceCulture);
            }
        }
        
        internal static string frmTitleAddMessageNotification_aspx {
            get {
                return ResourceManager.GetString("frmTitleAddMessageNotification_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleAudit_aspx {
            get {
                return ResourceManager.GetString("frmTitleAudit_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleAudit_aspxButtonDeleteCheckedItems {
            get {
                return ResourceManager.GetString("frmTitleAudit_aspxButtonDeleteCheckedItems", resourceCulture);
            }
        }
        
        internal static string frmTitleAudit_aspxMsgMaxItemDisplayed {
            get {
                return ResourceManager.GetString("frmTitleAudit_aspxMsgMaxItemDisplayed", resourceCulture);
            }
        }
        
        internal static string frmTitleAudit_aspxMsgNoItemsChecked {
            get {
                return ResourceManager.GetString("frmTitleAudit_aspxMsgNoItemsChecked", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetail_aspxLabelAllowableDrift {
            get {
                return ResourceManager.GetString("frmTitleBatchDetail_aspxLabelAllowableDrift", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetail_aspxLabelBatchTotal {
            get {
                return ResourceManager.GetString("frmTitleBatchDetail_aspxLabelBatchTotal", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetail_aspxLabelComments {
            get {
                return ResourceManager.GetString("frmTitleBatchDetail_aspxLabelComments", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetail_aspxLabelCreatedOn {
            get {
                return ResourceManager.GetString("frmTitleBatchDetail_aspxLabelCreatedOn", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetail_aspxLabelDescription {
            get {
                return ResourceManager.GetString("frmTitleBatchDetail_aspxLabelDescription", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetail_aspxLabelDeviceStatus {
            get {
                return ResourceManager.GetString("frmTitleBatchDetail_aspxLabelDeviceStatus", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetail_aspxLabelLastUpdated {
            get {
                return ResourceManager.GetString("frmTitleBatchDetail_aspxLabelLastUpdated", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetail_aspxLabelLastUpdatedBy {
            get {
                return ResourceManager.GetString("frmTitleBatchDetail_aspxLabelLastUpdatedBy", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetailAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleBatchDetailAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetailUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleBatchDetailUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleBatchDetailUpdate_aspxMsgDescriptionInvalid {
            get {
                return ResourceManager.GetString("frmTitleBatchDetailUpdate_aspxMsgDescriptionInvalid", resourceCulture);
            }
        }
        
        internal static string frmTitleBatches_aspx {
            get {
                return ResourceManager.GetString("frmTitleBatches_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspx {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxLabelBody {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxLabelBody", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxLabelCopy {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxLabelCopy", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxLabelDefaultSubject {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxLabelDefaultSubject", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxLabelDistributionList {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxLabelDistributionList", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxLabelEmailFormat {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxLabelEmailFormat", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxLabelSubject {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxLabelSubject", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxMsgNeedBody {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxMsgNeedBody", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxMsgNeedSubject {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxMsgNeedSubject", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxMsgSendIssueError {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxMsgSendIssueError", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxMsgSendIssueErrorNoAdmins {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxMsgSendIssueErrorNoAdmins", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxMsgSent {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxMsgSent", resourceCulture);
            }
        }
        
        internal static string frmTitleBroadcastMessage_aspxMsgSentWithWarning {
            get {
                return ResourceManager.GetString("frmTitleBroadcastMessage_aspxMsgSentWithWarning", resourceCulture);
            }
        }
        
        internal static string frmTitleCardDetailPrintIt_aspx {
            get {
                return ResourceManager.GetString("frmTitleCardDetailPrintIt_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleCardDetailPrintIt_aspxMsgInvalidRequest {
            get {
                return ResourceManager.GetString("frmTitleCardDetailPrintIt_aspxMsgInvalidRequest", resourceCulture);
            }
        }
        
        internal static string frmTitleCardPrintDetail_aspxLabelPrintedStartSN {
            get {
                return ResourceManager.GetString("frmTitleCardPrintDetail_aspxLabelPrintedStartSN", resourceCulture);
            }
        }
        
        internal static string frmTitleCardPrintDetail_aspxMsgPrintJobStart {
            get {
                return ResourceManager.GetString("frmTitleCardPrintDetail_aspxMsgPrintJobStart", resourceCulture);
            }
        }

        internal static string frmTitleCardPrintDetailPrint_aspx {
            get {
                return ResourceManager.GetString("frmTitleCardPrintDetailPrint_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspx {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxLabelConfirmPassword {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxLabelConfirmPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxLabelNewPassword {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxLabelNewPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxLabelOldPassword {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxLabelOldPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxMsgCurrentPasswordIsIncorrect {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxMsgCurrentPasswordIsIncorrect", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxMsgCurrentPasswordMissing {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxMsgCurrentPasswordMissing", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxMsgNoUser {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxMsgNoUser", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxMsgPasswordExpired {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxMsgPasswordExpired", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxMsgPasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxMsgPasswordsDoNotMatch", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxMsgPasswordsSame {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxMsgPasswordsSame", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxMsgSameCurrentPassword {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxMsgSameCurrentPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleChangePassword_aspxMsgSmallPasssword {
            get {
                return ResourceManager.GetString("frmTitleChangePassword_aspxMsgSmallPasssword", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelAuthServerLoginName {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelAuthServerLoginName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelAuthServerLoginPassword {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelAuthServerLoginPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelConfirmConsequences {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelConfirmConsequences", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelConfirmDelete {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelConfirmDelete", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelDivGeneralInfo {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelDivGeneralInfo", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelDivIPAuthentication {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelDivIPAuthentication", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelDivLoginCredentials {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelDivLoginCredentials", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelDivPortal2faMethods {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelDivPortal2faMethods", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelDivRadiusSettings {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelDivRadiusSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelDivStatus {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelDivStatus", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelDomainName {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelDomainName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelLastUpdated {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelLastUpdated", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelLastUpdatedBy {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelLastUpdatedBy", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelLicenseType {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelLicenseType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelName {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelpdivLicenseKey {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelpdivLicenseKey", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelpdivLicenseType {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelpdivLicenseType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelPrintedSerialNumberPrefix {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelPrintedSerialNumberPrefix", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelPushApp {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelPushApp", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelPushIvr {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelPushIvr", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelPushOtp {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelPushOtp", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelPushSms {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelPushSms", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelRadiusClientIPAddress {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelRadiusClientIPAddress", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelRadiusClientSecret {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelRadiusClientSecret", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelRadiusPort {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelRadiusPort", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelSendEmailOtp {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelSendEmailOtp", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelSendSmsOtp {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelSendSmsOtp", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelSendVoiceOtp {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelSendVoiceOtp", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxLabelServerIPAddress {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxLabelServerIPAddress", resourceCulture);
            }
        }
        
        internal static string frmTitleClientDetailAdd_aspxlableLicenseKey {
            get {
                return ResourceManager.GetString("frmTitleClientDetailAdd_aspxlableLicenseKey", resourceCulture);
            }
        }
    }
}
