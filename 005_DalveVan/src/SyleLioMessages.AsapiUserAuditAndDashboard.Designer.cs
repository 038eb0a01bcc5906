namespace DalveVan {
    internal partial class SyleLioMessages {
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_NO_EMAIL_COLUMN {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_NO_EMAIL_COLUMN", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_FAILED_ERROR {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_FAILED_ERROR", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_FAILED_INVALID_PROVIDER {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_FAILED_INVALID_PROVIDER", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_NO_MOBILEPHONE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_NO_MOBILEPHONE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_DEVICE_ACTIVATION_EMAIL_NO_EMAILADDR {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_DEVICE_ACTIVATION_EMAIL_NO_EMAILADDR", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_CALL_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_CALL_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_EMAIL_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_EMAIL_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_EMAIL_FAILED_NO_DEVICES {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_EMAIL_FAILED_NO_DEVICES", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_EMAIL_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_EMAIL_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_INVALID_CELL_PHONE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_INVALID_CELL_PHONE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_INVALID_CELL_PHONE_LONG {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_INVALID_CELL_PHONE_LONG", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_INVALID_CELL_PHONE_SHORT {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_INVALID_CELL_PHONE_SHORT", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_INVALID_CellPhone {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_INVALID_CellPhone", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_INVALID_DELIVERY {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_INVALID_DELIVERY", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_INVALID_OTP_TYPE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_INVALID_OTP_TYPE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_NO_CELL_PROVIDER {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_NO_CELL_PROVIDER", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED_ERROR {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED_ERROR", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED_INVALID_PROVIDER {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED_INVALID_PROVIDER", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED_NO_DEVICES {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED_NO_DEVICES", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_SMS_MESSAGE_TRUNCATED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_SMS_MESSAGE_TRUNCATED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_OTP_SMS_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_OTP_SMS_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_PASSWORD_CHANGE_FAILED_NO_EMAIL {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_PASSWORD_CHANGE_FAILED_NO_EMAIL", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_FAILED_BAD_CREDS {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_FAILED_BAD_CREDS", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_FAILED_NO_EMAIL {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_FAILED_NO_EMAIL", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_NO_ADMIN {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_NO_ADMIN", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_NOT_SYLELIO {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_NOT_SYLELIO", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_PUSH_CALL_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_PUSH_CALL_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_PUSH_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_PUSH_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_PUSH_FAILED_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_PUSH_FAILED_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_PUSH_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_PUSH_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_ADD {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_ADD", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_ADD_ERROR {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_ADD_ERROR", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_BEGIN {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_BEGIN", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_COMPLETED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_COMPLETED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_FAILURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_FAILURE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_MESSAGE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_MESSAGE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_NO_EVENTS_SELECTED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_NO_EVENTS_SELECTED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_NOT_CHANGED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_NOT_CHANGED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_STARTED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_STARTED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_SUCCEEDED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_SUCCEEDED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_UPDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SYNC_UPDATED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SYNC_UPDATED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TEMP_OTP_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TEMP_OTP_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TIME_DRIFT_LOW {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TIME_DRIFT_LOW", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TIME_OTP_ALREADY_USED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TIME_OTP_ALREADY_USED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TIME_OTP_ALREADY_USED_EXTERNAL {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TIME_OTP_ALREADY_USED_EXTERNAL", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TIME_OTP_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TIME_OTP_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TIME_OTP_OK_WITH_NEG_DRIFT {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TIME_OTP_OK_WITH_NEG_DRIFT", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TIME_OTP_OK_WITH_POS_DRIFT {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TIME_OTP_OK_WITH_POS_DRIFT", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TIME_OTP_OUTSIDE_WINDOW {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TIME_OTP_OUTSIDE_WINDOW", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TOKEN_INFO_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TOKEN_INFO_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_TRANSACTION_ADDED_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_TRANSACTION_ADDED_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_UNIQUE_DEVICE_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_UNIQUE_DEVICE_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_UNIQUE_ID_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_UNIQUE_ID_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_UPDATE_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_UPDATE_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_UPDATE_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_UPDATE_TRANSACTION_STATUS_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_UPDATE_TRANSACTION_STATUS_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_VALID_AUTHID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_VALID_AUTHID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PUSH_TOKEN_ALREADY_EXISTS_FOR_PARTNER_USER {
            get {
                return ResourceManager.GetString("ASAPI_PUSH_TOKEN_ALREADY_EXISTS_FOR_PARTNER_USER", resourceCulture);
            }
        }
        
        internal static string ASAPI_U2F_ENROLL_INIT_FIDO_DEVICE_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_U2F_ENROLL_INIT_FIDO_DEVICE_FAILED", resourceCulture);
            }
        }
        
        internal static string AUDIT_FAILED_USERNAME_PASSWORD_LOGIN_ATTEMPT {
            get {
                return ResourceManager.GetString("AUDIT_FAILED_USERNAME_PASSWORD_LOGIN_ATTEMPT", resourceCulture);
            }
        }
        
        internal static string AUDIT_USER_DISABLED_MAX_FAILED_LOGIN_ATTEMPTS {
            get {
                return ResourceManager.GetString("AUDIT_USER_DISABLED_MAX_FAILED_LOGIN_ATTEMPTS", resourceCulture);
            }
        }
        
        internal static string AuditDeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("AuditDeleteConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string AuditDeleteFailed {
            get {
                return ResourceManager.GetString("AuditDeleteFailed", resourceCulture);
            }
        }
        
        internal static string AuditDeleteSucceeded {
            get {
                return ResourceManager.GetString("AuditDeleteSucceeded", resourceCulture);
            }
        }
        
        internal static string AuthServerAPISOA_InvalidDeviceConfig {
            get {
                return ResourceManager.GetString("AuthServerAPISOA_InvalidDeviceConfig", resourceCulture);
            }
        }
        
        internal static string AuthServerAPISOA_InvalidDeviceConfigNoAuthServerURLInWeconfig {
            get {
                return ResourceManager.GetString("AuthServerAPISOA_InvalidDeviceConfigNoAuthServerURLInWeconfig", resourceCulture);
            }
        }
        
        internal static string BatchAddFailed {
            get {
                return ResourceManager.GetString("BatchAddFailed", resourceCulture);
            }
        }
        
        internal static string BatchAddSucceeded {
            get {
                return ResourceManager.GetString("BatchAddSucceeded", resourceCulture);
            }
        }
        
        internal static string BatchDeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("BatchDeleteConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string BatchDeleteFailed {
            get {
                return ResourceManager.GetString("BatchDeleteFailed", resourceCulture);
            }
        }
        
        internal static string BatchDeleteSucceeded {
            get {
                return ResourceManager.GetString("BatchDeleteSucceeded", resourceCulture);
            }
        }
        
        internal static string BatchUpdateFailed {
            get {
                return ResourceManager.GetString("BatchUpdateFailed", resourceCulture);
            }
        }
        
        internal static string BatchUpdateSucceeded {
            get {
                return ResourceManager.GetString("BatchUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string ChartType {
            get {
                return ResourceManager.GetString("ChartType", resourceCulture);
            }
        }
        
        internal static string ChartTypeSelectionsSaved {
            get {
                return ResourceManager.GetString("ChartTypeSelectionsSaved", resourceCulture);
            }
        }
        
        internal static string ClientAddFailed {
            get {
                return ResourceManager.GetString("ClientAddFailed", resourceCulture);
            }
        }
        
        internal static string ClientAddSucceeded {
            get {
                return ResourceManager.GetString("ClientAddSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeEmailUpdateFailed {
            get {
                return ResourceManager.GetString("ClientCustomizeEmailUpdateFailed", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeEmailUpdateSucceeded {
            get {
                return ResourceManager.GetString("ClientCustomizeEmailUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeSmsUpdateFailed {
            get {
                return ResourceManager.GetString("ClientCustomizeSmsUpdateFailed", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeSmsUpdateSucceeded {
            get {
                return ResourceManager.GetString("ClientCustomizeSmsUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeU2FAddFailed {
            get {
                return ResourceManager.GetString("ClientCustomizeU2FAddFailed", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeU2FAddSucceeded {
            get {
                return ResourceManager.GetString("ClientCustomizeU2FAddSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeU2FDeleteFailed {
            get {
                return ResourceManager.GetString("ClientCustomizeU2FDeleteFailed", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeU2FDeleteSucceeded {
            get {
                return ResourceManager.GetString("ClientCustomizeU2FDeleteSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeU2FUpdateFailed {
            get {
                return ResourceManager.GetString("ClientCustomizeU2FUpdateFailed", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeU2FUpdateSucceeded {
            get {
                return ResourceManager.GetString("ClientCustomizeU2FUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeUAFUpdateFailed {
            get {
                return ResourceManager.GetString("ClientCustomizeUAFUpdateFailed", resourceCulture);
            }
        }
        
        internal static string ClientCustomizeUAFUpdateSucceeded {
            get {
                return ResourceManager.GetString("ClientCustomizeUAFUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientDetailKeysAddFailed {
            get {
                return ResourceManager.GetString("ClientDetailKeysAddFailed", resourceCulture);
            }
        }
        
        internal static string ClientDetailKeysAddSucceeded {
            get {
                return ResourceManager.GetString("ClientDetailKeysAddSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientDetailKeysSaveFailed {
            get {
                return ResourceManager.GetString("ClientDetailKeysSaveFailed", resourceCulture);
            }
        }
        
        internal static string ClientDetailKeysSaveSucceeded {
            get {
                return ResourceManager.GetString("ClientDetailKeysSaveSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientSettingsUpdateFailed {
            get {
                return ResourceManager.GetString("ClientSettingsUpdateFailed", resourceCulture);
            }
        }
        
        internal static string ClientSettingsUpdateSucceeded {
            get {
                return ResourceManager.GetString("ClientSettingsUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardAddFailed {
            get {
                return ResourceManager.GetString("ClientSetupWizardAddFailed", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateBodyText {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateBodyText", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateCancelButtonText {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateCancelButtonText", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateHeader {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateHeader", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateLicenseTypeHeader {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateLicenseTypeHeader", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateLicenseTypeText {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateLicenseTypeText", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateSaveBodyFailed {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateSaveBodyFailed", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateSaveButtonText {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateSaveButtonText", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateSaveSubjectFailed {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateSaveSubjectFailed", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateSaveSucceeded {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateSaveSucceeded", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardEmailTemplateSubjectText {
            get {
                return ResourceManager.GetString("ClientSetupWizardEmailTemplateSubjectText", resourceCulture);
            }
        }
        
        internal static string ClientSetupWizardSendEmailFailed {
            get {
                return ResourceManager.GetString("ClientSetupWizardSendEmailFailed", resourceCulture);
            }
        }
        
        internal static string ClientUpdateFailed {
            get {
                return ResourceManager.GetString("ClientUpdateFailed", resourceCulture);
            }
        }
        
        internal static string ClientUpdateSucceeded {
            get {
                return ResourceManager.GetString("ClientUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string ConfirmationOverflowMessage {
            get {
                return ResourceManager.GetString("ConfirmationOverflowMessage", resourceCulture);
            }
        }
        
        internal static string DashboardColumnDisabledUsers {
            get {
                return ResourceManager.GetString("DashboardColumnDisabledUsers", resourceCulture);
            }
        }
        
        internal static string DashboardColumnDisabledUsersGraph {
            get {
                return ResourceManager.GetString("DashboardColumnDisabledUsersGraph", resourceCulture);
            }
        }
        
        internal static string DashboardColumnEnabledUsers {
            get {
                return ResourceManager.GetString("DashboardColumnEnabledUsers", resourceCulture);
            }
        }
        
        internal static string DashboardColumnFailedRequests {
            get {
                return ResourceManager.GetString("DashboardColumnFailedRequests", resourceCulture);
            }
        }
        
        internal static string DashboardColumnLicensedUsers {
            get {
                return ResourceManager.GetString("DashboardColumnLicensedUsers", resourceCulture);
            }
        }
        
        internal static string DashboardColumnNewUsers {
            get {
                return ResourceManager.GetString("DashboardColumnNewUsers", resourceCulture);
            }
        }
        
        internal static string DashboardColumnNewUsersGraph {
            get {
                return ResourceManager.GetString("DashboardColumnNewUsersGraph", resourceCulture);
            }
        }
        
        internal static string DashboardColumnSuccessfulRequests {
            get {
                return ResourceManager.GetString("DashboardColumnSuccessfulRequests", resourceCulture);
            }
        }
        
        internal static string DashboardItemAuthenticationsByApiKeyAndIpInvalidApiKeyErrorMessage {
            get {
                return ResourceManager.GetString("DashboardItemAuthenticationsByApiKeyAndIpInvalidApiKeyErrorMessage", resourceCulture);
            }
        }
        
        internal static string DashboardItemAuthenticationsByApiKeyAndIpInvalidIpAddressErrorMessage {
            get {
                return ResourceManager.GetString("DashboardItemAuthenticationsByApiKeyAndIpInvalidIpAddressErrorMessage", resourceCulture);
            }
        }
        
        internal static string DashboardItemAuthenticationsByApiKeyAndIpTitle {
            get {
                return ResourceManager.GetString("DashboardItemAuthenticationsByApiKeyAndIpTitle", resourceCulture);
            }
        }
        
        internal static string DashboardItemAuthenticationsByDateRangeDailyTitle {
            get {
                return ResourceManager.GetString("DashboardItemAuthenticationsByDateRangeDailyTitle", resourceCulture);
            }
        }
        
        internal static string DashboardItemAuthenticationsByDateRangeMonthlyTitle {
            get {
                return ResourceManager.GetString("DashboardItemAuthenticationsByDateRangeMonthlyTitle", resourceCulture);
            }
        }
        
        internal static string DashboardItemAuthenticationsByDateRangeStartDateCannotBeInTheFutureErrorMessage {
            get {
                return ResourceManager.GetString("DashboardItemAuthenticationsByDateRangeStartDateCannotBeInTheFutureErrorMessage", resourceCulture);
            }
        }
        
        internal static string DashboardItemAuthenticationsByDateRangeStartDatePastEndDateErrorMessage {
            get {
                return ResourceManager.GetString("DashboardItemAuthenticationsByDateRangeStartDatePastEndDateErrorMessage", resourceCulture);
            }
        }
        
        internal static string DashboardItemAuthenticationsByDateRangeWeeklyTitle {
            get {
                return ResourceManager.GetString("DashboardItemAuthenticationsByDateRangeWeeklyTitle", resourceCulture);
            }
        }
        
        internal static string DashboardLabelApiKey {
            get {
                return ResourceManager.GetString("DashboardLabelApiKey", resourceCulture);
            }
        }
        
        internal static string DashboardLabelIpAddress {
            get {
                return ResourceManager.GetString("DashboardLabelIpAddress", resourceCulture);
            }
        }
        
        internal static string DashboardLabelLastWeek {
            get {
                return ResourceManager.GetString("DashboardLabelLastWeek", resourceCulture);
            }
        }
        
        internal static string DashboardLabelNoDataAvailable {
            get {
                return ResourceManager.GetString("DashboardLabelNoDataAvailable", resourceCulture);
            }
        }
        
        internal static string DashboardLabelNoDataFound {
            get {
                return ResourceManager.GetString("DashboardLabelNoDataFound", resourceCulture);
            }
        }
        
        internal static string DashboardLabelStatsDesktopTokens {
            get {
                return ResourceManager.GetString("DashboardLabelStatsDesktopTokens", resourceCulture);
            }
        }
        
        internal static string DashboardLabelStatsFidoTokens {
            get {
                return ResourceManager.GetString("DashboardLabelStatsFidoTokens", resourceCulture);
            }
        }
        
        internal static string DashboardLabelStatsHardTokens {
            get {
                return ResourceManager.GetString("DashboardLabelStatsHardTokens", resourceCulture);
            }
        }
        
        internal static string DashboardLabelStatsMobileTokens {
            get {
                return ResourceManager.GetString("DashboardLabelStatsMobileTokens", resourceCulture);
            }
        }
        
        internal static string DashboardLabelThisMonth {
            get {
                return ResourceManager.GetString("DashboardLabelThisMonth", resourceCulture);
            }
        }
        
        internal static string DashboardLabelThisWeek {
            get {
                return ResourceManager.GetString("DashboardLabelThisWeek", resourceCulture);
            }
        }
        
        internal static string DashboardLabelTotalUsers {
            get {
                return ResourceManager.GetString("DashboardLabelTotalUsers", resourceCulture);
            }
        }
        
        internal static string DeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("DeleteConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string DeleteNoItemsSelected {
            get {
                return ResourceManager.GetString("DeleteNoItemsSelected", resourceCulture);
            }
        }
        
        internal static string DeleteStaleKeysError {
            get {
                return ResourceManager.GetString("DeleteStaleKeysError", resourceCulture);
            }
        }
        
        internal static string DeviceAddFailed {
            get {
                return ResourceManager.GetString("DeviceAddFailed", resourceCulture);
            }
        }
        
        internal static string DeviceAddSucceeded {
            get {
                return ResourceManager.GetString("DeviceAddSucceeded", resourceCulture);
            }
        }
        
        internal static string DeviceDeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("DeviceDeleteConfirmationMessage", resourceCulture);
            }
        }
    }
}
