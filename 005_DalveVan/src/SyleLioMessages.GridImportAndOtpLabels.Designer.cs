namespace DalveVan {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class SyleLioMessages {

        internal static string GEN_LabelFido2Key {
            get {
                return ResourceManager.GetString("GEN_LabelFido2Key", resourceCulture);
            }
        }

        internal static string GEN_LabelFido2Keys {
            get {
                return ResourceManager.GetString("GEN_LabelFido2Keys", resourceCulture);
            }
        }

        internal static string GEN_LabelFidoAttestationCert {
            get {
                return ResourceManager.GetString("GEN_LabelFidoAttestationCert", resourceCulture);
            }
        }

        internal static string GEN_LabelFIDODeviceFido2 {
            get {
                return ResourceManager.GetString("GEN_LabelFIDODeviceFido2", resourceCulture);
            }
        }

        internal static string GEN_LabelFIDODeviceFidoU2f {
            get {
                return ResourceManager.GetString("GEN_LabelFIDODeviceFidoU2f", resourceCulture);
            }
        }

        internal static string GEN_LabelFIDODeviceFidoUafV1 {
            get {
                return ResourceManager.GetString("GEN_LabelFIDODeviceFidoUafV1", resourceCulture);
            }
        }

        internal static string GEN_LabelFIDODeviceStatusAuthCompleted {
            get {
                return ResourceManager.GetString("GEN_LabelFIDODeviceStatusAuthCompleted", resourceCulture);
            }
        }

        internal static string GEN_LabelFIDODeviceStatusAuthInit {
            get {
                return ResourceManager.GetString("GEN_LabelFIDODeviceStatusAuthInit", resourceCulture);
            }
        }

        internal static string GEN_LabelFIDODeviceStatusEnrollCompleted {
            get {
                return ResourceManager.GetString("GEN_LabelFIDODeviceStatusEnrollCompleted", resourceCulture);
            }
        }

        internal static string GEN_LabelFIDODeviceStatusEnrollInitCompleted {
            get {
                return ResourceManager.GetString("GEN_LabelFIDODeviceStatusEnrollInitCompleted", resourceCulture);
            }
        }

        internal static string GEN_LabelFIDODeviceStatusNone {
            get {
                return ResourceManager.GetString("GEN_LabelFIDODeviceStatusNone", resourceCulture);
            }
        }

        internal static string GEN_LabelFIDOECDSA256 {
            get {
                return ResourceManager.GetString("GEN_LabelFIDOECDSA256", resourceCulture);
            }
        }

        internal static string GEN_LabelFidoU2F {
            get {
                return ResourceManager.GetString("GEN_LabelFidoU2F", resourceCulture);
            }
        }

        internal static string GEN_LabelFidoUAF {
            get {
                return ResourceManager.GetString("GEN_LabelFidoUAF", resourceCulture);
            }
        }

        internal static string GEN_LabelFidoVersion {
            get {
                return ResourceManager.GetString("GEN_LabelFidoVersion", resourceCulture);
            }
        }

        internal static string GEN_LabelFilter {
            get {
                return ResourceManager.GetString("GEN_LabelFilter", resourceCulture);
            }
        }

        internal static string GEN_LabelFilterComparatorAny {
            get {
                return ResourceManager.GetString("GEN_LabelFilterComparatorAny", resourceCulture);
            }
        }

        internal static string GEN_LabelFilterComparatorBeginsWith {
            get {
                return ResourceManager.GetString("GEN_LabelFilterComparatorBeginsWith", resourceCulture);
            }
        }

        internal static string GEN_LabelFilterComparatorContains {
            get {
                return ResourceManager.GetString("GEN_LabelFilterComparatorContains", resourceCulture);
            }
        }

        internal static string GEN_LabelFilterComparatorIs {
            get {
                return ResourceManager.GetString("GEN_LabelFilterComparatorIs", resourceCulture);
            }
        }

        internal static string GEN_LabelGenericRadius {
            get {
                return ResourceManager.GetString("GEN_LabelGenericRadius", resourceCulture);
            }
        }

        internal static string GEN_LabelGlobalTemplate {
            get {
                return ResourceManager.GetString("GEN_LabelGlobalTemplate", resourceCulture);
            }
        }

        internal static string GEN_LabelGridAction {
            get {
                return ResourceManager.GetString("GEN_LabelGridAction", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionApps {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionApps", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionAssignToken {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionAssignToken", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionCheckOTP {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionCheckOTP", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionConfigure {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionConfigure", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionCopy {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionCopy", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionCreateOTP {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionCreateOTP", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionDelete {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionDelete", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionEdit {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionEdit", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionEmailActivation {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionEmailActivation", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionImportDevices {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionImportDevices", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionInfo {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionInfo", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionNew {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionNew", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionResetToken {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionResetToken", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionStart {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionStart", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionSyncDevice {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionSyncDevice", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionSyncToken {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionSyncToken", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionUsers {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionUsers", resourceCulture);
            }
        }

        internal static string GEN_LabelGridActionView {
            get {
                return ResourceManager.GetString("GEN_LabelGridActionView", resourceCulture);
            }
        }

        internal static string GEN_LabelGridAllow {
            get {
                return ResourceManager.GetString("GEN_LabelGridAllow", resourceCulture);
            }
        }

        internal static string GEN_LabelGridAttributeName {
            get {
                return ResourceManager.GetString("GEN_LabelGridAttributeName", resourceCulture);
            }
        }

        internal static string GEN_LabelGridAttributevalue {
            get {
                return ResourceManager.GetString("GEN_LabelGridAttributevalue", resourceCulture);
            }
        }

        internal static string GEN_LabelGridLastAuthenticationDate {
            get {
                return ResourceManager.GetString("GEN_LabelGridLastAuthenticationDate", resourceCulture);
            }
        }

        internal static string GEN_LabelGridLastAuthenticationIPAddress {
            get {
                return ResourceManager.GetString("GEN_LabelGridLastAuthenticationIPAddress", resourceCulture);
            }
        }

        internal static string GEN_LabelGridLastAuthenticationMethodName {
            get {
                return ResourceManager.GetString("GEN_LabelGridLastAuthenticationMethodName", resourceCulture);
            }
        }

        internal static string GEN_LabelGridLastAuthenticationResult {
            get {
                return ResourceManager.GetString("GEN_LabelGridLastAuthenticationResult", resourceCulture);
            }
        }

        internal static string GEN_LabelGridLastAuthenticationResultCode {
            get {
                return ResourceManager.GetString("GEN_LabelGridLastAuthenticationResultCode", resourceCulture);
            }
        }

        internal static string GEN_LabelGridNotificationActiveStatus {
            get {
                return ResourceManager.GetString("GEN_LabelGridNotificationActiveStatus", resourceCulture);
            }
        }

        internal static string GEN_LabelGridNotificationDefaultTemplate {
            get {
                return ResourceManager.GetString("GEN_LabelGridNotificationDefaultTemplate", resourceCulture);
            }
        }

        internal static string GEN_LabelGridNotificationMaxLength {
            get {
                return ResourceManager.GetString("GEN_LabelGridNotificationMaxLength", resourceCulture);
            }
        }

        internal static string GEN_LabelGridNotificationName {
            get {
                return ResourceManager.GetString("GEN_LabelGridNotificationName", resourceCulture);
            }
        }

        internal static string GEN_LabelGridNotificationType {
            get {
                return ResourceManager.GetString("GEN_LabelGridNotificationType", resourceCulture);
            }
        }

        internal static string GEN_LabelGroup {
            get {
                return ResourceManager.GetString("GEN_LabelGroup", resourceCulture);
            }
        }

        internal static string GEN_LabelGroupDescription {
            get {
                return ResourceManager.GetString("GEN_LabelGroupDescription", resourceCulture);
            }
        }

        internal static string GEN_LabelGroupName {
            get {
                return ResourceManager.GetString("GEN_LabelGroupName", resourceCulture);
            }
        }

        internal static string GEN_LabelGroups {
            get {
                return ResourceManager.GetString("GEN_LabelGroups", resourceCulture);
            }
        }

        internal static string GEN_LabelGroupUserCount {
            get {
                return ResourceManager.GetString("GEN_LabelGroupUserCount", resourceCulture);
            }
        }

        internal static string GEN_LabelHelpDeskPlusRole {
            get {
                return ResourceManager.GetString("GEN_LabelHelpDeskPlusRole", resourceCulture);
            }
        }

        internal static string GEN_LabelHelpDeskRole {
            get {
                return ResourceManager.GetString("GEN_LabelHelpDeskRole", resourceCulture);
            }
        }

        internal static string GEN_LabelHmacSha1 {
            get {
                return ResourceManager.GetString("GEN_LabelHmacSha1", resourceCulture);
            }
        }

        internal static string GEN_LabelHmacSha256 {
            get {
                return ResourceManager.GetString("GEN_LabelHmacSha256", resourceCulture);
            }
        }

        internal static string GEN_LabelHmacSha512 {
            get {
                return ResourceManager.GetString("GEN_LabelHmacSha512", resourceCulture);
            }
        }

        internal static string GEN_LabelHome {
            get {
                return ResourceManager.GetString("GEN_LabelHome", resourceCulture);
            }
        }

        internal static string GEN_LabelHours {
            get {
                return ResourceManager.GetString("GEN_LabelHours", resourceCulture);
            }
        }

        internal static string GEN_LabelIcon {
            get {
                return ResourceManager.GetString("GEN_LabelIcon", resourceCulture);
            }
        }

        internal static string GEN_LabelImport {
            get {
                return ResourceManager.GetString("GEN_LabelImport", resourceCulture);
            }
        }

        internal static string GEN_LabelImportADLDAP {
            get {
                return ResourceManager.GetString("GEN_LabelImportADLDAP", resourceCulture);
            }
        }

        internal static string GEN_LabelImportCellPhone {
            get {
                return ResourceManager.GetString("GEN_LabelImportCellPhone", resourceCulture);
            }
        }

        internal static string GEN_LabelImportDeviceAdditionalInfo {
            get {
                return ResourceManager.GetString("GEN_LabelImportDeviceAdditionalInfo", resourceCulture);
            }
        }

        internal static string GEN_LabelImportDeviceResult {
            get {
                return ResourceManager.GetString("GEN_LabelImportDeviceResult", resourceCulture);
            }
        }

        internal static string GEN_LabelImportDeviceSerialNumber {
            get {
                return ResourceManager.GetString("GEN_LabelImportDeviceSerialNumber", resourceCulture);
            }
        }

        internal static string GEN_LabelImporteMail {
            get {
                return ResourceManager.GetString("GEN_LabelImporteMail", resourceCulture);
            }
        }

        internal static string GEN_LabelImportFirstName {
            get {
                return ResourceManager.GetString("GEN_LabelImportFirstName", resourceCulture);
            }
        }

        internal static string GEN_LabelImportLastName {
            get {
                return ResourceManager.GetString("GEN_LabelImportLastName", resourceCulture);
            }
        }

        internal static string GEN_LabelImportPartnerUserAdditionalInfo {
            get {
                return ResourceManager.GetString("GEN_LabelImportPartnerUserAdditionalInfo", resourceCulture);
            }
        }

        internal static string GEN_LabelImportPartnerUserDeviceSerialNumber {
            get {
                return ResourceManager.GetString("GEN_LabelImportPartnerUserDeviceSerialNumber", resourceCulture);
            }
        }

        internal static string GEN_LabelImportPartnerUserName {
            get {
                return ResourceManager.GetString("GEN_LabelImportPartnerUserName", resourceCulture);
            }
        }

        internal static string GEN_LabelImportPartnerUserNotificationStatus {
            get {
                return ResourceManager.GetString("GEN_LabelImportPartnerUserNotificationStatus", resourceCulture);
            }
        }

        internal static string GEN_LabelImportPartnerUserResult {
            get {
                return ResourceManager.GetString("GEN_LabelImportPartnerUserResult", resourceCulture);
            }
        }

        internal static string GEN_LabelImportPassword {
            get {
                return ResourceManager.GetString("GEN_LabelImportPassword", resourceCulture);
            }
        }

        internal static string GEN_LabelImportRecordNumber {
            get {
                return ResourceManager.GetString("GEN_LabelImportRecordNumber", resourceCulture);
            }
        }

        internal static string GEN_LabelImportSelect {
            get {
                return ResourceManager.GetString("GEN_LabelImportSelect", resourceCulture);
            }
        }

        internal static string GEN_LabelImportTextFile {
            get {
                return ResourceManager.GetString("GEN_LabelImportTextFile", resourceCulture);
            }
        }

        internal static string GEN_LabelImportUsername {
            get {
                return ResourceManager.GetString("GEN_LabelImportUsername", resourceCulture);
            }
        }

        internal static string GEN_LabelJobs {
            get {
                return ResourceManager.GetString("GEN_LabelJobs", resourceCulture);
            }
        }

        internal static string GEN_LabelJobStatus {
            get {
                return ResourceManager.GetString("GEN_LabelJobStatus", resourceCulture);
            }
        }

        internal static string GEN_LabelJobStatusCompleted {
            get {
                return ResourceManager.GetString("GEN_LabelJobStatusCompleted", resourceCulture);
            }
        }

        internal static string GEN_LabelJobStatusCompletedWithWarning {
            get {
                return ResourceManager.GetString("GEN_LabelJobStatusCompletedWithWarning", resourceCulture);
            }
        }

        internal static string GEN_LabelJobStatusFailed {
            get {
                return ResourceManager.GetString("GEN_LabelJobStatusFailed", resourceCulture);
            }
        }

        internal static string GEN_LabelJobStatusInProgress {
            get {
                return ResourceManager.GetString("GEN_LabelJobStatusInProgress", resourceCulture);
            }
        }

        internal static string GEN_LabelJobStatusNew {
            get {
                return ResourceManager.GetString("GEN_LabelJobStatusNew", resourceCulture);
            }
        }

        internal static string GEN_LabelJobType {
            get {
                return ResourceManager.GetString("GEN_LabelJobType", resourceCulture);
            }
        }

        internal static string GEN_LabelJobTypeCreateDevices {
            get {
                return ResourceManager.GetString("GEN_LabelJobTypeCreateDevices", resourceCulture);
            }
        }

        internal static string GEN_LabelJobTypeImportDevices {
            get {
                return ResourceManager.GetString("GEN_LabelJobTypeImportDevices", resourceCulture);
            }
        }

        internal static string GEN_LabelJobTypePrintMatrixCard {
            get {
                return ResourceManager.GetString("GEN_LabelJobTypePrintMatrixCard", resourceCulture);
            }
        }

        internal static string GEN_LabelLastActivityDate {
            get {
                return ResourceManager.GetString("GEN_LabelLastActivityDate", resourceCulture);
            }
        }

        internal static string GEN_LabelLastOTPValidation {
            get {
                return ResourceManager.GetString("GEN_LabelLastOTPValidation", resourceCulture);
            }
        }

        internal static string GEN_LabelLastPushValidation {
            get {
                return ResourceManager.GetString("GEN_LabelLastPushValidation", resourceCulture);
            }
        }

        internal static string GEN_LabelLastUpdated {
            get {
                return ResourceManager.GetString("GEN_LabelLastUpdated", resourceCulture);
            }
        }

        internal static string GEN_LabelLastUpdateDate {
            get {
                return ResourceManager.GetString("GEN_LabelLastUpdateDate", resourceCulture);
            }
        }

        internal static string GEN_LabelLastUpdatedBy {
            get {
                return ResourceManager.GetString("GEN_LabelLastUpdatedBy", resourceCulture);
            }
        }

        internal static string GEN_LabelLdap {
            get {
                return ResourceManager.GetString("GEN_LabelLdap", resourceCulture);
            }
        }

        internal static string GEN_LabelLDAPAuth {
            get {
                return ResourceManager.GetString("GEN_LabelLDAPAuth", resourceCulture);
            }
        }

        internal static string GEN_LabelLicenseType {
            get {
                return ResourceManager.GetString("GEN_LabelLicenseType", resourceCulture);
            }
        }

        internal static string GEN_LabelLicenseTypeFullShort {
            get {
                return ResourceManager.GetString("GEN_LabelLicenseTypeFullShort", resourceCulture);
            }
        }

        internal static string GEN_LabelLoginName {
            get {
                return ResourceManager.GetString("GEN_LabelLoginName", resourceCulture);
            }
        }

        internal static string GEN_LabelMinutes {
            get {
                return ResourceManager.GetString("GEN_LabelMinutes", resourceCulture);
            }
        }

        internal static string GEN_LabelName {
            get {
                return ResourceManager.GetString("GEN_LabelName", resourceCulture);
            }
        }

        internal static string GEN_LabelNew {
            get {
                return ResourceManager.GetString("GEN_LabelNew", resourceCulture);
            }
        }

        internal static string GEN_LabelNewApplicationKey {
            get {
                return ResourceManager.GetString("GEN_LabelNewApplicationKey", resourceCulture);
            }
        }

        internal static string GEN_LabelNewSSOSAML2App {
            get {
                return ResourceManager.GetString("GEN_LabelNewSSOSAML2App", resourceCulture);
            }
        }

        internal static string GEN_LabelNewSSOWebformApp {
            get {
                return ResourceManager.GetString("GEN_LabelNewSSOWebformApp", resourceCulture);
            }
        }

        internal static string GEN_LabelNewToken {
            get {
                return ResourceManager.GetString("GEN_LabelNewToken", resourceCulture);
            }
        }

        internal static string GEN_LabelNoAdministratorRole {
            get {
                return ResourceManager.GetString("GEN_LabelNoAdministratorRole", resourceCulture);
            }
        }

        internal static string GEN_LabelOCRAOTPType {
            get {
                return ResourceManager.GetString("GEN_LabelOCRAOTPType", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceType {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceType", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeAll {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeAll", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeBlackberry {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeBlackberry", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeDesktop {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeDesktop", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeDuplicate {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeDuplicate", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeElectronicCard {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeElectronicCard", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeEmail {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeEmail", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeFIDO {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeFIDO", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeFOB {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeFOB", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeGoogleAuthenticator {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeGoogleAuthenticator", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeMatrixCard {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeMatrixCard", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeNone {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeNone", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeNymiBand {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeNymiBand", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeSmartCard {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeSmartCard", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeSmartPhone {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeSmartPhone", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeSMS {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeSMS", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeSyleLio {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeSyleLio", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeTreo {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeTreo", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDeviceTypeVoiceSMS {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDeviceTypeVoiceSMS", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDigits10 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDigits10", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDigits3 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDigits3", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDigits4 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDigits4", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDigits5 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDigits5", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDigits6 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDigits6", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPDigits8 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPDigits8", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPLength {
            get {
                return ResourceManager.GetString("GEN_LabelOTPLength", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPType {
            get {
                return ResourceManager.GetString("GEN_LabelOTPType", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypedCvcEvent {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypedCvcEvent", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypedCvcTime {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypedCvcTime", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeEvent {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeEvent", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeEvent256 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeEvent256", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeEvent512 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeEvent512", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeFido2FA {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeFido2FA", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeFidoU2F {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeFidoU2F", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeFidoUserVerification {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeFidoUserVerification", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeMatrix {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeMatrix", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeOCRA {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeOCRA", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeOCRAHiSense {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeOCRAHiSense", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeOCRAHiSensePIN {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeOCRAHiSensePIN", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeOCRAPIN {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeOCRAPIN", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeOffLine {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeOffLine", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeTime {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeTime", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeTime256 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeTime256", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeTime512 {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeTime512", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeTimePIN {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeTimePIN", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeU2F {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeU2F", resourceCulture);
            }
        }

        internal static string GEN_LabelOTPTypeUAF {
            get {
                return ResourceManager.GetString("GEN_LabelOTPTypeUAF", resourceCulture);
            }
        }

        internal static string GEN_LabelPageSize10 {
            get {
                return ResourceManager.GetString("GEN_LabelPageSize10", resourceCulture);
            }
        }

        internal static string GEN_LabelPageSize100 {
            get {
                return ResourceManager.GetString("GEN_LabelPageSize100", resourceCulture);
            }
        }

        internal static string GEN_LabelPageSize15 {
            get {
                return ResourceManager.GetString("GEN_LabelPageSize15", resourceCulture);
            }
        }

        internal static string GEN_LabelPageSize20 {
            get {
                return ResourceManager.GetString("GEN_LabelPageSize20", resourceCulture);
            }
        }

        internal static string GEN_LabelPageSize200 {
            get {
                return ResourceManager.GetString("GEN_LabelPageSize200", resourceCulture);
            }
        }

        internal static string GEN_LabelPageSize25 {
            get {
                return ResourceManager.GetString("GEN_LabelPageSize25", resourceCulture);
            }
        }

        internal static string GEN_LabelPageSize50 {
            get {
                return ResourceManager.GetString("GEN_LabelPageSize50", resourceCulture);
            }
        }

        internal static string GEN_LabelPageSize75 {
            get {
                return ResourceManager.GetString("GEN_LabelPageSize75", resourceCulture);
            }
        }

        internal static string GEN_LabelPartner {
            get {
                return ResourceManager.GetString("GEN_LabelPartner", resourceCulture);
            }
        }

        internal static string GEN_LabelPartner2 {
            get {
                return ResourceManager.GetString("GEN_LabelPartner2", resourceCulture);
            }
        }

        internal static string GEN_LabelPartnerApi {
            get {
                return ResourceManager.GetString("GEN_LabelPartnerApi", resourceCulture);
            }
        }

        internal static string GEN_LabelPartnerUserDisabled {
            get {
                return ResourceManager.GetString("GEN_LabelPartnerUserDisabled", resourceCulture);
            }
        }

        internal static string GEN_LabelPartnerUserEnabled {
            get {
                return ResourceManager.GetString("GEN_LabelPartnerUserEnabled", resourceCulture);
            }
        }

        internal static string GEN_LabelPartnerUsers {
            get {
                return ResourceManager.GetString("GEN_LabelPartnerUsers", resourceCulture);
            }
        }

        internal static string GEN_LabelPartnerUserUnassigned {
            get {
                return ResourceManager.GetString("GEN_LabelPartnerUserUnassigned", resourceCulture);
            }
        }

        internal static string GEN_LabelPasswordsExpireEvery120Days {
            get {
                return ResourceManager.GetString("GEN_LabelPasswordsExpireEvery120Days", resourceCulture);
            }
        }

        internal static string GEN_LabelPasswordsExpireEvery150Days {
            get {
                return ResourceManager.GetString("GEN_LabelPasswordsExpireEvery150Days", resourceCulture);
            }
        }

        internal static string GEN_LabelPasswordsExpireEvery180Days {
            get {
                return ResourceManager.GetString("GEN_LabelPasswordsExpireEvery180Days", resourceCulture);
            }
        }

        internal static string GEN_LabelPasswordsExpireEvery30Days {
            get {
                return ResourceManager.GetString("GEN_LabelPasswordsExpireEvery30Days", resourceCulture);
            }
        }

        internal static string GEN_LabelPasswordsExpireEvery60Days {
            get {
                return ResourceManager.GetString("GEN_LabelPasswordsExpireEvery60Days", resourceCulture);
            }
        }
    }
}
