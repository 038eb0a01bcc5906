namespace DalveVan {
    internal partial class SyleLioMessages {
        
        internal static string GEN_LabelAuditActionCreateSessionToken {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionCreateSessionToken", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteDevice {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteDevice", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteKeyU2F {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteKeyU2F", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteObject {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteObject", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteObjectFailed {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteObjectFailed", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteObjects {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteObjects", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteObjectsFailed {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteObjectsFailed", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteObjectsSuccess {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteObjectsSuccess", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteObjectSuccess {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteObjectSuccess", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteStaleKeys {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteStaleKeys", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeleteUser {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeleteUser", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeregisterAppFido2 {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeregisterAppFido2", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeregisterAppUAF {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeregisterAppUAF", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDeviceProvisioning {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDeviceProvisioning", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionDirectoryAuthentication {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionDirectoryAuthentication", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionEnrollAppFido2 {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionEnrollAppFido2", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionEnrollAppU2F {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionEnrollAppU2F", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionEnrollAppUAF {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionEnrollAppUAF", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionEnrollCompany {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionEnrollCompany", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionEnrollUser {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionEnrollUser", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionEventLogSynchronization {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionEventLogSynchronization", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionExpireSessionToken {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionExpireSessionToken", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionFindDevice {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionFindDevice", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionFindUser {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionFindUser", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionFindUsers {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionFindUsers", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionForgotPassword {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionForgotPassword", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionGetDeviceInfo {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionGetDeviceInfo", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionGetRadiusInfo {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionGetRadiusInfo", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionGetServerTime {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionGetServerTime", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionGetVerifiedMethods {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionGetVerifiedMethods", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionIdentityProviderLogin {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionIdentityProviderLogin", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionIdentityProviderLogoff {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionIdentityProviderLogoff", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionLicenseAcknowledgment {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionLicenseAcknowledgment", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionLogin {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionLogin", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionLoginFailed {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionLoginFailed", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionLoginWithoutOTP {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionLoginWithoutOTP", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionNotificationTemplate {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionNotificationTemplate", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionOTPValidation {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionOTPValidation", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionPasswordRecovery {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionPasswordRecovery", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionPushAuthValidation {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionPushAuthValidation", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionReceiveSmsReply {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionReceiveSmsReply", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionRenewSessionToken {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionRenewSessionToken", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionReSyncDevice {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionReSyncDevice", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionSendDeviceActivation {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionSendDeviceActivation", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionSendEmail {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionSendEmail", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionSendOTP {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionSendOTP", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionSendPushMessage {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionSendPushMessage", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionSendSms {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionSendSms", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionSendVoice {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionSendVoice", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionServerConfiguration {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionServerConfiguration", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionTemporaryOTP {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionTemporaryOTP", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionTrace {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionTrace", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionTransactionProcessing {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionTransactionProcessing", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionUpdateDeviceStatus {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionUpdateDeviceStatus", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionUpdateDeviceUserDefinedName {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionUpdateDeviceUserDefinedName", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionUpdateObject {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionUpdateObject", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionUpdateObjectFailed {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionUpdateObjectFailed", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionUpdateObjectsFailed {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionUpdateObjectsFailed", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionUpdateObjectsSuccess {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionUpdateObjectsSuccess", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionUpdateObjectSuccess {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionUpdateObjectSuccess", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionUpdateUser {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionUpdateUser", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionUserSynchronization {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionUserSynchronization", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionValidateAppFido2 {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionValidateAppFido2", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionValidateAppU2F {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionValidateAppU2F", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionValidateAppUAF {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionValidateAppUAF", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionViewObject {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionViewObject", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionViewObjectFailed {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionViewObjectFailed", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionViewObjectSuccess {
            get {
                return ResourceManager.GetString("GEN_LabelAuditActionViewObjectSuccess", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditApiKeyName {
            get {
                return ResourceManager.GetString("GEN_LabelAuditApiKeyName", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditDate {
            get {
                return ResourceManager.GetString("GEN_LabelAuditDate", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditEndDate {
            get {
                return ResourceManager.GetString("GEN_LabelAuditEndDate", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditIPv4 {
            get {
                return ResourceManager.GetString("GEN_LabelAuditIPv4", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditIPv6 {
            get {
                return ResourceManager.GetString("GEN_LabelAuditIPv6", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditLog {
            get {
                return ResourceManager.GetString("GEN_LabelAuditLog", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditLogs {
            get {
                return ResourceManager.GetString("GEN_LabelAuditLogs", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditRequestData {
            get {
                return ResourceManager.GetString("GEN_LabelAuditRequestData", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditResult {
            get {
                return ResourceManager.GetString("GEN_LabelAuditResult", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditResultCode {
            get {
                return ResourceManager.GetString("GEN_LabelAuditResultCode", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditResultResolved {
            get {
                return ResourceManager.GetString("GEN_LabelAuditResultResolved", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditSeverity {
            get {
                return ResourceManager.GetString("GEN_LabelAuditSeverity", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditSeverityActionRequired {
            get {
                return ResourceManager.GetString("GEN_LabelAuditSeverityActionRequired", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditSeverityAll {
            get {
                return ResourceManager.GetString("GEN_LabelAuditSeverityAll", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditSeverityInformation {
            get {
                return ResourceManager.GetString("GEN_LabelAuditSeverityInformation", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditSeveritySevere {
            get {
                return ResourceManager.GetString("GEN_LabelAuditSeveritySevere", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditSeveritySuccess {
            get {
                return ResourceManager.GetString("GEN_LabelAuditSeveritySuccess", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditSeverityWarning {
            get {
                return ResourceManager.GetString("GEN_LabelAuditSeverityWarning", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditStartDate {
            get {
                return ResourceManager.GetString("GEN_LabelAuditStartDate", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditType {
            get {
                return ResourceManager.GetString("GEN_LabelAuditType", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditTypeAll {
            get {
                return ResourceManager.GetString("GEN_LabelAuditTypeAll", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditTypeManufacturingAdmin {
            get {
                return ResourceManager.GetString("GEN_LabelAuditTypeManufacturingAdmin", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditTypeServerAdmin {
            get {
                return ResourceManager.GetString("GEN_LabelAuditTypeServerAdmin", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditTypeServerAuth {
            get {
                return ResourceManager.GetString("GEN_LabelAuditTypeServerAuth", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditTypeServerPartnerAdmin {
            get {
                return ResourceManager.GetString("GEN_LabelAuditTypeServerPartnerAdmin", resourceCulture);
            }
        }
        
        internal static string GEN_LabelBatch {
            get {
                return ResourceManager.GetString("GEN_LabelBatch", resourceCulture);
            }
        }
        
        internal static string GEN_LabelBatchComments {
            get {
                return ResourceManager.GetString("GEN_LabelBatchComments", resourceCulture);
            }
        }
        
        internal static string GEN_LabelBatchCount {
            get {
                return ResourceManager.GetString("GEN_LabelBatchCount", resourceCulture);
            }
        }
        
        internal static string GEN_LabelBatches {
            get {
                return ResourceManager.GetString("GEN_LabelBatches", resourceCulture);
            }
        }
        
        internal static string GEN_LabelBroadcastMessage {
            get {
                return ResourceManager.GetString("GEN_LabelBroadcastMessage", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClientDomainName {
            get {
                return ResourceManager.GetString("GEN_LabelClientDomainName", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClientName {
            get {
                return ResourceManager.GetString("GEN_LabelClientName", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClients {
            get {
                return ResourceManager.GetString("GEN_LabelClients", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClientSSOPolicyIdentityType {
            get {
                return ResourceManager.GetString("GEN_LabelClientSSOPolicyIdentityType", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClientSSOPolicyName {
            get {
                return ResourceManager.GetString("GEN_LabelClientSSOPolicyName", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClientSSOPolicyViolationAction {
            get {
                return ResourceManager.GetString("GEN_LabelClientSSOPolicyViolationAction", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClientSSORoleDescription {
            get {
                return ResourceManager.GetString("GEN_LabelClientSSORoleDescription", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClientSSORoleName {
            get {
                return ResourceManager.GetString("GEN_LabelClientSSORoleName", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClientUnassigned {
            get {
                return ResourceManager.GetString("GEN_LabelClientUnassigned", resourceCulture);
            }
        }
        
        internal static string GEN_LabelClientWizard {
            get {
                return ResourceManager.GetString("GEN_LabelClientWizard", resourceCulture);
            }
        }
        
        internal static string GEN_LabelColumn {
            get {
                return ResourceManager.GetString("GEN_LabelColumn", resourceCulture);
            }
        }
        
        internal static string GEN_LabelCopy {
            get {
                return ResourceManager.GetString("GEN_LabelCopy", resourceCulture);
            }
        }
        
        internal static string GEN_LabelCount {
            get {
                return ResourceManager.GetString("GEN_LabelCount", resourceCulture);
            }
        }
        
        internal static string GEN_LabelCreatedOn {
            get {
                return ResourceManager.GetString("GEN_LabelCreatedOn", resourceCulture);
            }
        }
        
        internal static string GEN_LabelCurrentFailedAttempts {
            get {
                return ResourceManager.GetString("GEN_LabelCurrentFailedAttempts", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDefaultTemplate {
            get {
                return ResourceManager.GetString("GEN_LabelDefaultTemplate", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeleteGridHeader {
            get {
                return ResourceManager.GetString("GEN_LabelDeleteGridHeader", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDescription {
            get {
                return ResourceManager.GetString("GEN_LabelDescription", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDevice {
            get {
                return ResourceManager.GetString("GEN_LabelDevice", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceAllowOtpAndPush {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceAllowOtpAndPush", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceAllowOtpOnly {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceAllowOtpOnly", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceAllowPushOnly {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceAllowPushOnly", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceAssigned {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceAssigned", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceExpirationDate {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceExpirationDate", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportEncryptionAES128 {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportEncryptionAES128", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportEncryptionAES192 {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportEncryptionAES192", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportEncryptionAES256 {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportEncryptionAES256", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportEncryptionNone {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportEncryptionNone", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportEncryptionPBEAES128 {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportEncryptionPBEAES128", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportEncryptionPBEAES192 {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportEncryptionPBEAES192", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportEncryptionPBEAES256 {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportEncryptionPBEAES256", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImporteSecretKeyBase64 {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImporteSecretKeyBase64", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImporteSecretKeyHex {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImporteSecretKeyHex", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportFileGenericCSV {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportFileGenericCSV", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportFileMatrixCSV {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportFileMatrixCSV", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportFileOATH12PSKC {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportFileOATH12PSKC", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportMatrixGridColumns {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportMatrixGridColumns", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportMatrixGridRowHeader {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportMatrixGridRowHeader", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportMatrixGridRows {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportMatrixGridRows", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportMatrixGridValues {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportMatrixGridValues", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportMaxUses {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportMaxUses", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportRFIDTag {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportRFIDTag", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportSerialNumber {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportSerialNumber", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceImportStartingCounter {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceImportStartingCounter", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceManufacturerHisense {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceManufacturerHisense", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceManufacturerPlugUp {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceManufacturerPlugUp", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceManufacturerScram {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceManufacturerScram", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceManufacturerSDI {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceManufacturerSDI", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceManufacturerSonavation {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceManufacturerSonavation", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceManufacturerSyleLio {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceManufacturerSyleLio", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceManufacturerYubico {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceManufacturerYubico", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDevicePushRequiresNoUserAuthentication {
            get {
                return ResourceManager.GetString("GEN_LabelDevicePushRequiresNoUserAuthentication", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDevicePushRequiresUserAuthentication {
            get {
                return ResourceManager.GetString("GEN_LabelDevicePushRequiresUserAuthentication", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDevices {
            get {
                return ResourceManager.GetString("GEN_LabelDevices", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceStatus {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceStatus", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceStatusAll {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceStatusAll", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceStatusDisabled {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceStatusDisabled", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceStatusEnabled {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceStatusEnabled", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceStatuses {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceStatuses", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceStatusNew {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceStatusNew", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceStatusTestMode {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceStatusTestMode", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceTransports {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceTransports", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceType {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceType", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDeviceUserStatus {
            get {
                return ResourceManager.GetString("GEN_LabelDeviceUserStatus", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDisabledDate {
            get {
                return ResourceManager.GetString("GEN_LabelDisabledDate", resourceCulture);
            }
        }
        
        internal static string GEN_LabelDynamicTimePinOTPType {
            get {
                return ResourceManager.GetString("GEN_LabelDynamicTimePinOTPType", resourceCulture);
            }
        }
        
        internal static string GEN_LabelEmailTemplate {
            get {
                return ResourceManager.GetString("GEN_LabelEmailTemplate", resourceCulture);
            }
        }
        
        internal static string GEN_LabelEncryptionKms {
            get {
                return ResourceManager.GetString("GEN_LabelEncryptionKms", resourceCulture);
            }
        }
        
        internal static string GEN_LabelEncryptionNone {
            get {
                return ResourceManager.GetString("GEN_LabelEncryptionNone", resourceCulture);
            }
        }
        
        internal static string GEN_LabelEncryptionSoftware {
            get {
                return ResourceManager.GetString("GEN_LabelEncryptionSoftware", resourceCulture);
            }
        }
        
        internal static string GEN_LabelEncryptionSoftwareLocal {
            get {
                return ResourceManager.GetString("GEN_LabelEncryptionSoftwareLocal", resourceCulture);
            }
        }
        
        internal static string GEN_LabelEncryptionTownsend {
            get {
                return ResourceManager.GetString("GEN_LabelEncryptionTownsend", resourceCulture);
            }
        }
        
        internal static string GEN_LabelEntrustGuardianRadius {
            get {
                return ResourceManager.GetString("GEN_LabelEntrustGuardianRadius", resourceCulture);
            }
        }
        
        internal static string GEN_LabelEventOTPType {
            get {
                return ResourceManager.GetString("GEN_LabelEventOTPType", resourceCulture);
            }
        }
        
        internal static string GEN_LabelExportEventLogLocal {
            get {
                return ResourceManager.GetString("GEN_LabelExportEventLogLocal", resourceCulture);
            }
        }
        
        internal static string GEN_LabelExportEventLogNone {
            get {
                return ResourceManager.GetString("GEN_LabelExportEventLogNone", resourceCulture);
            }
        }
        
        internal static string GEN_LabelExportEventLogRemote {
            get {
                return ResourceManager.GetString("GEN_LabelExportEventLogRemote", resourceCulture);
            }
        }
    }
}
