namespace DalveVan {
    internal partial class SyleLioMessages {
        
        internal static string NAV_JOB_TAB_PRINT {
            get {
                return ResourceManager.GetString("NAV_JOB_TAB_PRINT", resourceCulture);
            }
        }
        
        internal static string NAV_JOB_TAB_UPDATE {
            get {
                return ResourceManager.GetString("NAV_JOB_TAB_UPDATE", resourceCulture);
            }
        }
        
        internal static string NAV_SSO_ROLES_TAB_NEW {
            get {
                return ResourceManager.GetString("NAV_SSO_ROLES_TAB_NEW", resourceCulture);
            }
        }
        
        internal static string NAV_SSO_ROLES_TAB_UPDATE {
            get {
                return ResourceManager.GetString("NAV_SSO_ROLES_TAB_UPDATE", resourceCulture);
            }
        }
        
        internal static string NAV_SSO_TAB {
            get {
                return ResourceManager.GetString("NAV_SSO_TAB", resourceCulture);
            }
        }
        
        internal static string NAV_SSO_TAB_APP_SETTINGS {
            get {
                return ResourceManager.GetString("NAV_SSO_TAB_APP_SETTINGS", resourceCulture);
            }
        }
        
        internal static string NAV_SSO_TAB_NEW {
            get {
                return ResourceManager.GetString("NAV_SSO_TAB_NEW", resourceCulture);
            }
        }
        
        internal static string NAV_SSO_TAB_POLICIES {
            get {
                return ResourceManager.GetString("NAV_SSO_TAB_POLICIES", resourceCulture);
            }
        }
        
        internal static string NAV_SSO_TAB_ROLES {
            get {
                return ResourceManager.GetString("NAV_SSO_TAB_ROLES", resourceCulture);
            }
        }
        
        internal static string NAV_SSO_TAB_UPDATE {
            get {
                return ResourceManager.GetString("NAV_SSO_TAB_UPDATE", resourceCulture);
            }
        }
        
        internal static string NAV_USER_TAB {
            get {
                return ResourceManager.GetString("NAV_USER_TAB", resourceCulture);
            }
        }
        
        internal static string NAV_USER_TAB_DELETE {
            get {
                return ResourceManager.GetString("NAV_USER_TAB_DELETE", resourceCulture);
            }
        }
        
        internal static string NAV_USER_TAB_EXPORT_REPORT {
            get {
                return ResourceManager.GetString("NAV_USER_TAB_EXPORT_REPORT", resourceCulture);
            }
        }
        
        internal static string NAV_USER_TAB_IMPORT {
            get {
                return ResourceManager.GetString("NAV_USER_TAB_IMPORT", resourceCulture);
            }
        }
        
        internal static string NAV_USER_TAB_MEMEBER_OF {
            get {
                return ResourceManager.GetString("NAV_USER_TAB_MEMEBER_OF", resourceCulture);
            }
        }
        
        internal static string NAV_USER_TAB_NEW {
            get {
                return ResourceManager.GetString("NAV_USER_TAB_NEW", resourceCulture);
            }
        }
        
        internal static string NAV_USER_TAB_UPDATE {
            get {
                return ResourceManager.GetString("NAV_USER_TAB_UPDATE", resourceCulture);
            }
        }
        
        internal static string OWI_DOMAIN_NAME_DOES_NOT_EXIST {
            get {
                return ResourceManager.GetString("OWI_DOMAIN_NAME_DOES_NOT_EXIST", resourceCulture);
            }
        }
        
        internal static string OWI_DOMAIN_NAME_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("OWI_DOMAIN_NAME_NOT_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string OWI_DUPLICATE_AUTHSERVERNAME {
            get {
                return ResourceManager.GetString("OWI_DUPLICATE_AUTHSERVERNAME", resourceCulture);
            }
        }
        
        internal static string OWI_DUPLICATE_DOMAIN_NAME {
            get {
                return ResourceManager.GetString("OWI_DUPLICATE_DOMAIN_NAME", resourceCulture);
            }
        }
        
        internal static string OWI_DUPLICATE_EMAIL {
            get {
                return ResourceManager.GetString("OWI_DUPLICATE_EMAIL", resourceCulture);
            }
        }
        
        internal static string OWI_DUPLICATE_USERNAME {
            get {
                return ResourceManager.GetString("OWI_DUPLICATE_USERNAME", resourceCulture);
            }
        }
        
        internal static string OWI_INVALID_AUTHSERVERNAME {
            get {
                return ResourceManager.GetString("OWI_INVALID_AUTHSERVERNAME", resourceCulture);
            }
        }
        
        internal static string OWI_INVALID_DOMAIN_NAME {
            get {
                return ResourceManager.GetString("OWI_INVALID_DOMAIN_NAME", resourceCulture);
            }
        }
        
        internal static string OWI_INVALID_EMAIL {
            get {
                return ResourceManager.GetString("OWI_INVALID_EMAIL", resourceCulture);
            }
        }
        
        internal static string OWI_INVALID_LOGINNAME {
            get {
                return ResourceManager.GetString("OWI_INVALID_LOGINNAME", resourceCulture);
            }
        }
        
        internal static string OWI_INVALID_PARTNERID_DELETE {
            get {
                return ResourceManager.GetString("OWI_INVALID_PARTNERID_DELETE", resourceCulture);
            }
        }
        
        internal static string OWI_INVALID_PASSWORD {
            get {
                return ResourceManager.GetString("OWI_INVALID_PASSWORD", resourceCulture);
            }
        }
        
        internal static string OWI_LOGIN_FAILED {
            get {
                return ResourceManager.GetString("OWI_LOGIN_FAILED", resourceCulture);
            }
        }
        
        internal static string OWI_MAXIMUM_ACCOUNT_USERS_EXCEEDED {
            get {
                return ResourceManager.GetString("OWI_MAXIMUM_ACCOUNT_USERS_EXCEEDED", resourceCulture);
            }
        }
        
        internal static string OWI_MAXIMUM_USERS_EXCEEDED {
            get {
                return ResourceManager.GetString("OWI_MAXIMUM_USERS_EXCEEDED", resourceCulture);
            }
        }
        
        internal static string OWI_NO_EMAIL_FOR_ADMIN {
            get {
                return ResourceManager.GetString("OWI_NO_EMAIL_FOR_ADMIN", resourceCulture);
            }
        }
        
        internal static string OWI_NO_USERNAME {
            get {
                return ResourceManager.GetString("OWI_NO_USERNAME", resourceCulture);
            }
        }
        
        internal static string OWI_USER_NOT_FOUND {
            get {
                return ResourceManager.GetString("OWI_USER_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string PamApplicationKeyHeader {
            get {
                return ResourceManager.GetString("PamApplicationKeyHeader", resourceCulture);
            }
        }
        
        internal static string PamAuthenticationMode {
            get {
                return ResourceManager.GetString("PamAuthenticationMode", resourceCulture);
            }
        }
        
        internal static string PamAuthenticationModeHeader {
            get {
                return ResourceManager.GetString("PamAuthenticationModeHeader", resourceCulture);
            }
        }
        
        internal static string PamAuthenticationServerHeader {
            get {
                return ResourceManager.GetString("PamAuthenticationServerHeader", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationAllowPushAuthenticationText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationAllowPushAuthenticationText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationCACertFileText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationCACertFileText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationCancelButtonText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationCancelButtonText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationCreateButtonText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationCreateButtonText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationDisplayEchoVerificationCodeText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationDisplayEchoVerificationCodeText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationDownloadButtonText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationDownloadButtonText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationEnableDebuggingText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationEnableDebuggingText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationGenerateButtonText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationGenerateButtonText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationHeaderText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationHeaderText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationHostText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationHostText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationIncludeCommentsText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationIncludeCommentsText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationKeyIdentifierText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationKeyIdentifierText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationKeyNameText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationKeyNameText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationKeyTokenText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationKeyTokenText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationOneTimePasscodeTypeText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationOneTimePasscodeTypeText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationPathText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationPathText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationPortText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationPortText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationPreviewText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationPreviewText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationProxyLoginText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationProxyLoginText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationProxyPasswordText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationProxyPasswordText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationProxyPortText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationProxyPortText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationProxyServerText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationProxyServerText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationPushAppNameText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationPushAppNameText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationPushReasonText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationPushReasonText", resourceCulture);
            }
        }
        
        internal static string PAMFileConfigurationSendOneTimePasscodeText {
            get {
                return ResourceManager.GetString("PAMFileConfigurationSendOneTimePasscodeText", resourceCulture);
            }
        }
        
        internal static string PamMiscellaneousHeader {
            get {
                return ResourceManager.GetString("PamMiscellaneousHeader", resourceCulture);
            }
        }
        
        internal static string PamNoValidApplicationKeysFoundText {
            get {
                return ResourceManager.GetString("PamNoValidApplicationKeysFoundText", resourceCulture);
            }
        }
        
        internal static string PamOneTimePasscodeHeader {
            get {
                return ResourceManager.GetString("PamOneTimePasscodeHeader", resourceCulture);
            }
        }
        
        internal static string PamProxyServerHeader {
            get {
                return ResourceManager.GetString("PamProxyServerHeader", resourceCulture);
            }
        }
        
        internal static string PamPushAuthenticationHeader {
            get {
                return ResourceManager.GetString("PamPushAuthenticationHeader", resourceCulture);
            }
        }
        
        internal static string PartnerUserLicenseAcknowledgmentAccountText {
            get {
                return ResourceManager.GetString("PartnerUserLicenseAcknowledgmentAccountText", resourceCulture);
            }
        }
        
        internal static string PartnerUserLicenseAcknowledgmentFilterUsersText {
            get {
                return ResourceManager.GetString("PartnerUserLicenseAcknowledgmentFilterUsersText", resourceCulture);
            }
        }
        
        internal static string PartnerUserLicenseAcknowledgmentPageHeader {
            get {
                return ResourceManager.GetString("PartnerUserLicenseAcknowledgmentPageHeader", resourceCulture);
            }
        }
        
        internal static string PartnerUserLicenseAcknowledgmentPageSizeText {
            get {
                return ResourceManager.GetString("PartnerUserLicenseAcknowledgmentPageSizeText", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_ACCOUNT_LOCKED {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_ACCOUNT_LOCKED", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_INVALID_CREDS {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_INVALID_CREDS", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_INVALID_CREDS_FORMAT_MISMATCH {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_INVALID_CREDS_FORMAT_MISMATCH", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_INVALID_CREDS_REST_MODE {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_INVALID_CREDS_REST_MODE", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_NO_PASSCODE {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_NO_PASSCODE", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_NO_PASSWORD {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_NO_PASSWORD", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_NO_USERNAME {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_NO_USERNAME", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_NOT_AUTHORIZED {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_NOT_AUTHORIZED", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_PARTNER_NOT_FOUND {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_PARTNER_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_FAILED_PARTNER_OTP_INVALID {
            get {
                return ResourceManager.GetString("PI_LOGIN_FAILED_PARTNER_OTP_INVALID", resourceCulture);
            }
        }
        
        internal static string PI_LOGIN_PARTNER_USER_NO_OTP {
            get {
                return ResourceManager.GetString("PI_LOGIN_PARTNER_USER_NO_OTP", resourceCulture);
            }
        }
        
        internal static string PI_PARTNER_USER_DEVICE_NOT_FOUND {
            get {
                return ResourceManager.GetString("PI_PARTNER_USER_DEVICE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string PI_PARTNERUSER_IMPORT_BATCH_DESCRIPTION {
            get {
                return ResourceManager.GetString("PI_PARTNERUSER_IMPORT_BATCH_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PI_PARTNERUSER_IMPORT_DEVICE_ALREADY_ASSIGNED {
            get {
                return ResourceManager.GetString("PI_PARTNERUSER_IMPORT_DEVICE_ALREADY_ASSIGNED", resourceCulture);
            }
        }
        
        internal static string PI_PARTNERUSER_IMPORT_DEVICE_NOT_FOUND {
            get {
                return ResourceManager.GetString("PI_PARTNERUSER_IMPORT_DEVICE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string PI_PARTNERUSER_IMPORT_RECORD_EMPTY {
            get {
                return ResourceManager.GetString("PI_PARTNERUSER_IMPORT_RECORD_EMPTY", resourceCulture);
            }
        }
        
        internal static string PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH {
            get {
                return ResourceManager.GetString("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH", resourceCulture);
            }
        }
        
        internal static string PI_PARTNERUSER_IMPORT_RESULT_ERROR {
            get {
                return ResourceManager.GetString("PI_PARTNERUSER_IMPORT_RESULT_ERROR", resourceCulture);
            }
        }
        
        internal static string PI_PARTNERUSER_IMPORT_RESULT_SUCCESS_ADD {
            get {
                return ResourceManager.GetString("PI_PARTNERUSER_IMPORT_RESULT_SUCCESS_ADD", resourceCulture);
            }
        }
        
        internal static string PI_PARTNERUSER_IMPORT_RESULT_SUCCESS_UPD {
            get {
                return ResourceManager.GetString("PI_PARTNERUSER_IMPORT_RESULT_SUCCESS_UPD", resourceCulture);
            }
        }
        
        internal static string PolicyAddFailed {
            get {
                return ResourceManager.GetString("PolicyAddFailed", resourceCulture);
            }
        }
        
        internal static string PolicyAddSucceeded {
            get {
                return ResourceManager.GetString("PolicyAddSucceeded", resourceCulture);
            }
        }
        
        internal static string PolicyDeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("PolicyDeleteConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string PolicyDeleteFailed {
            get {
                return ResourceManager.GetString("PolicyDeleteFailed", resourceCulture);
            }
        }
        
        internal static string PolicyDeleteSucceeded {
            get {
                return ResourceManager.GetString("PolicyDeleteSucceeded", resourceCulture);
            }
        }
        
        internal static string PolicyUpdateFailed {
            get {
                return ResourceManager.GetString("PolicyUpdateFailed", resourceCulture);
            }
        }
        
        internal static string PolicyUpdateSucceeded {
            get {
                return ResourceManager.GetString("PolicyUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string PSI_DEVICE_ACTIVATION_EMAIL_FROM_EMAIL_ADDRESS {
            get {
                return ResourceManager.GetString("PSI_DEVICE_ACTIVATION_EMAIL_FROM_EMAIL_ADDRESS", resourceCulture);
            }
        }
        
        internal static string PSI_DEVICE_ACTIVATION_EMAIL_FROM_EMAIL_FROM_NAME {
            get {
                return ResourceManager.GetString("PSI_DEVICE_ACTIVATION_EMAIL_FROM_EMAIL_FROM_NAME", resourceCulture);
            }
        }
        
        internal static string PSI_INVALID_ENCRYPTION_ENDPOINT {
            get {
                return ResourceManager.GetString("PSI_INVALID_ENCRYPTION_ENDPOINT", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_EXCEPTION {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_INVALID_OTP {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_INVALID_OTP", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_INVALID_PASSWORD {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_INVALID_PASSWORD", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_MATRIX_CHALLENGE_ERROR {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_MATRIX_CHALLENGE_ERROR", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_NO_CLIENT_IP {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_NO_CLIENT_IP", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_NO_CLIENT_IP_NOTFOUND {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_NO_CLIENT_IP_NOTFOUND", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_NO_DB_CONNECTION {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_NO_DB_CONNECTION", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_NO_USER_FOR_CLIENT {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_NO_USER_FOR_CLIENT", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_NO_USER_NAME {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_NO_USER_NAME", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_NO_USER_OTP_DEVICE {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_NO_USER_OTP_DEVICE", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_NO_USER_PASSWORD {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_NO_USER_PASSWORD", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_OCRA_CHALLENGE_ERROR {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_OCRA_CHALLENGE_ERROR", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_OTP_CHALLENGE_QUESTION_MATIX_PROMPT {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_OTP_CHALLENGE_QUESTION_MATIX_PROMPT", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_OTP_CHALLENGE_QUESTION_PROMPT {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_OTP_CHALLENGE_QUESTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_OTP_OCRA_CHALLENGE_QUESTION_PROMPT {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_OTP_OCRA_CHALLENGE_QUESTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_SENDOTP_CHALLENGE_QUESTION_PROMPT {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_SENDOTP_CHALLENGE_QUESTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string RADAPI_REPLY_SENDOTP_ERROR {
            get {
                return ResourceManager.GetString("RADAPI_REPLY_SENDOTP_ERROR", resourceCulture);
            }
        }
        
        internal static string RoleAddFailed {
            get {
                return ResourceManager.GetString("RoleAddFailed", resourceCulture);
            }
        }
        
        internal static string RoleAddSucceeded {
            get {
                return ResourceManager.GetString("RoleAddSucceeded", resourceCulture);
            }
        }
        
        internal static string RoleDeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("RoleDeleteConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string RoleDeleteFailed {
            get {
                return ResourceManager.GetString("RoleDeleteFailed", resourceCulture);
            }
        }
        
        internal static string RoleDeleteSucceeded {
            get {
                return ResourceManager.GetString("RoleDeleteSucceeded", resourceCulture);
            }
        }
        
        internal static string RoleUpdateFailed {
            get {
                return ResourceManager.GetString("RoleUpdateFailed", resourceCulture);
            }
        }
        
        internal static string RoleUpdateSucceeded {
            get {
                return ResourceManager.GetString("RoleUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string SecurityKeyAdded {
            get {
                return ResourceManager.GetString("SecurityKeyAdded", resourceCulture);
            }
        }
        
        internal static string SecurityKeyDeleted {
            get {
                return ResourceManager.GetString("SecurityKeyDeleted", resourceCulture);
            }
        }
        
        internal static string SecurityKeyDeletedFailed {
            get {
                return ResourceManager.GetString("SecurityKeyDeletedFailed", resourceCulture);
            }
        }
        
        internal static string SSO_CREDENTIALS_NOT_SAVED_NO_RECORD {
            get {
                return ResourceManager.GetString("SSO_CREDENTIALS_NOT_SAVED_NO_RECORD", resourceCulture);
            }
        }
        
        internal static string SSO_CREDENTIALS_SAVED {
            get {
                return ResourceManager.GetString("SSO_CREDENTIALS_SAVED", resourceCulture);
            }
        }
        
        internal static string SSO_INTERNAL_ERROR_MSG {
            get {
                return ResourceManager.GetString("SSO_INTERNAL_ERROR_MSG", resourceCulture);
            }
        }
        
        internal static string SSO_NO_CERT {
            get {
                return ResourceManager.GetString("SSO_NO_CERT", resourceCulture);
            }
        }
        
        internal static string SsoAddSaml2AppFailed {
            get {
                return ResourceManager.GetString("SsoAddSaml2AppFailed", resourceCulture);
            }
        }
        
        internal static string SsoAddSaml2AppSucceeded {
            get {
                return ResourceManager.GetString("SsoAddSaml2AppSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoAddSaml2AppTemplateFailed {
            get {
                return ResourceManager.GetString("SsoAddSaml2AppTemplateFailed", resourceCulture);
            }
        }
        
        internal static string SsoAddSaml2AppTemplateSucceeded {
            get {
                return ResourceManager.GetString("SsoAddSaml2AppTemplateSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoAppAddFailed {
            get {
                return ResourceManager.GetString("SsoAppAddFailed", resourceCulture);
            }
        }
        
        internal static string SsoAppAddSucceeded {
            get {
                return ResourceManager.GetString("SsoAppAddSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoAppUpdateFailed {
            get {
                return ResourceManager.GetString("SsoAppUpdateFailed", resourceCulture);
            }
        }
        
        internal static string SsoAppUpdateSucceeded {
            get {
                return ResourceManager.GetString("SsoAppUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoDeleteSaml2AppTemplateFailed {
            get {
                return ResourceManager.GetString("SsoDeleteSaml2AppTemplateFailed", resourceCulture);
            }
        }
        
        internal static string SsoDeleteSaml2AppTemplateSucceeded {
            get {
                return ResourceManager.GetString("SsoDeleteSaml2AppTemplateSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoDeleteSaml2CustomAppSucceeded {
            get {
                return ResourceManager.GetString("SsoDeleteSaml2CustomAppSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoDeleteSaml2CustomAppTemplateFailed {
            get {
                return ResourceManager.GetString("SsoDeleteSaml2CustomAppTemplateFailed", resourceCulture);
            }
        }
        
        internal static string SsoImportFailed {
            get {
                return ResourceManager.GetString("SsoImportFailed", resourceCulture);
            }
        }
        
        internal static string SsoImportSucceeded {
            get {
                return ResourceManager.GetString("SsoImportSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoImportWarning {
            get {
                return ResourceManager.GetString("SsoImportWarning", resourceCulture);
            }
        }
        
        internal static string SSOPOLICYCLIENTIPOK {
            get {
                return ResourceManager.GetString("SSOPOLICYCLIENTIPOK", resourceCulture);
            }
        }
        
        internal static string SSOPOLICYCLIENTIPOK_NORESTRICTION {
            get {
                return ResourceManager.GetString("SSOPOLICYCLIENTIPOK_NORESTRICTION", resourceCulture);
            }
        }
        
        internal static string SSOPOLICYNODAILYACCCESSLOGGED {
            get {
                return ResourceManager.GetString("SSOPOLICYNODAILYACCCESSLOGGED", resourceCulture);
            }
        }
        
        internal static string SSOPOLICYNODAILYACCCESSOK {
            get {
                return ResourceManager.GetString("SSOPOLICYNODAILYACCCESSOK", resourceCulture);
            }
        }
        
        internal static string SSOPOLICYVIOLATIONINVALIDCLIENTIP {
            get {
                return ResourceManager.GetString("SSOPOLICYVIOLATIONINVALIDCLIENTIP", resourceCulture);
            }
        }
        
        internal static string SSOPOLICYVIOLATIONNDAILYACCCESS {
            get {
                return ResourceManager.GetString("SSOPOLICYVIOLATIONNDAILYACCCESS", resourceCulture);
            }
        }
        
        internal static string SSOTIMEPOLICYEXCPRTIONIGNORED {
            get {
                return ResourceManager.GetString("SSOTIMEPOLICYEXCPRTIONIGNORED", resourceCulture);
            }
        }
        
        internal static string SSOTIMEPOLICYOK {
            get {
                return ResourceManager.GetString("SSOTIMEPOLICYOK", resourceCulture);
            }
        }
        
        internal static string SSOTIMEPOLICYVIOLATION {
            get {
                return ResourceManager.GetString("SSOTIMEPOLICYVIOLATION", resourceCulture);
            }
        }
        
        internal static string SSOTIMEPOLICYVIOLATIONEXCEPTION {
            get {
                return ResourceManager.GetString("SSOTIMEPOLICYVIOLATIONEXCEPTION", resourceCulture);
            }
        }
        
        internal static string SSOTIMEPOLICYVIOLATIONIGNORED {
            get {
                return ResourceManager.GetString("SSOTIMEPOLICYVIOLATIONIGNORED", resourceCulture);
            }
        }
        
        internal static string SsoUpdateFailed {
            get {
                return ResourceManager.GetString("SsoUpdateFailed", resourceCulture);
            }
        }
        
        internal static string SsoUpdateSaml2AppFailed {
            get {
                return ResourceManager.GetString("SsoUpdateSaml2AppFailed", resourceCulture);
            }
        }
        
        internal static string SsoUpdateSaml2AppSucceeded {
            get {
                return ResourceManager.GetString("SsoUpdateSaml2AppSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoUpdateSaml2AppTemplateFailed {
            get {
                return ResourceManager.GetString("SsoUpdateSaml2AppTemplateFailed", resourceCulture);
            }
        }
        
        internal static string SsoUpdateSaml2AppTemplateSucceeded {
            get {
                return ResourceManager.GetString("SsoUpdateSaml2AppTemplateSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoUpdateSucceeded {
            get {
                return ResourceManager.GetString("SsoUpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string SsoUploadFailed {
            get {
                return ResourceManager.GetString("SsoUploadFailed", resourceCulture);
            }
        }
    }
}
