namespace DalveVan {
    internal partial class SyleLioMessages {
        
        internal static string ASAPI_PARTNER_RECOVERY_TOKEN_NOFOUND {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_RECOVERY_TOKEN_NOFOUND", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_EXPIRED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_EXPIRED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_PUSH_EXPIRED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_PUSH_EXPIRED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_PUSH_EXPIRED_FRIENDLY {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_PUSH_EXPIRED_FRIENDLY", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_PUSH_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_PUSH_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_PUSH_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_PUSH_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_PUSH_INVALID_TOKEN_TYPE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_PUSH_INVALID_TOKEN_TYPE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_PUSH_INVALID_USER_TOKEN {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_PUSH_INVALID_USER_TOKEN", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_PUSH_TOO_EARLY {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_PUSH_TOO_EARLY", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SENDOTP_SMS_RECEIVE_AUTH {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SENDOTP_SMS_RECEIVE_AUTH", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SERIAL_NUMBER_ASSIGNED_TO_DIFFERENT_PARTNER {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SERIAL_NUMBER_ASSIGNED_TO_DIFFERENT_PARTNER", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SERIAL_NUMBER_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SERIAL_NUMBER_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SERIAL_NUMBER_NOT_FOUND {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SERIAL_NUMBER_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_SERIAL_NUMBER_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_SERIAL_NUMBER_NOT_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_TEMPOTP_EXPIRED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_TEMPOTP_EXPIRED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_TEMPOTP_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_TEMPOTP_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_ADD_DEVICE_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_ADD_DEVICE_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_CHALLENGEDATA_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_CHALLENGEDATA_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_CHALLENGEDATA_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_CHALLENGEDATA_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_ERROR_PREPARING_SIGN_DATA {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_ERROR_PREPARING_SIGN_DATA", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_ORIGIN_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_ORIGIN_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_ORIGIN_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_ORIGIN_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_PARAMS_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_PARAMS_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_PARAMS_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_PARAMS_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_REGDATA_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_REGDATA_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION_ALLOW {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION_ALLOW", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION_BAD_SIG {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION_BAD_SIG", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION_BAD_SIG_ALLOW {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION_BAD_SIG_ALLOW", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_REGDATA_INVALID_KEYHANDLE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_REGDATA_INVALID_KEYHANDLE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_REGDATA_INVALID_PUBKEY {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_REGDATA_INVALID_PUBKEY", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_REGDATA_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_REGDATA_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_REGDATA_NO_CONTROL_BYTE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_REGDATA_NO_CONTROL_BYTE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_SESSIONID_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_SESSIONID_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_SESSIONID_NOT_FOUND {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_SESSIONID_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_SIGNDATA_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_SIGNDATA_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_SIGNDATA_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_SIGNDATA_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_UPDATE_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_UPDATE_FIDO_DEVICE_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_UPDATE_FIDO_DEVICE_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_VERSION_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_VERSION_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_U2F_VERSION_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_U2F_VERSION_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ACCCOUNT_NOT_VALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ACCCOUNT_NOT_VALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ACCOUNT_DISABLED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ACCOUNT_DISABLED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ACCOUNT_ID_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ACCOUNT_ID_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ACCOUNT_ID_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ACCOUNT_ID_NOT_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ACCOUNT_PROVISIONED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ACCOUNT_PROVISIONED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ACCOUNT_REPROVISIONED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ACCOUNT_REPROVISIONED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_AUTHID_VALIDATION_ERROR {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_AUTHID_VALIDATION_ERROR", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_CANCEL_PUSH_INVALID_TOKEN {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_CANCEL_PUSH_INVALID_TOKEN", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_CHANGE_PASSWORD_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_CHANGE_PASSWORD_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_CHANGE_USER_PASSWORD_NO_ADMIN {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_CHANGE_USER_PASSWORD_NO_ADMIN", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_CREATE_TRANSACTION_FALURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_CREATE_TRANSACTION_FALURE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DELETE_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DELETE_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DELETE_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DELETE_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DELETE_PUSH_ACCOUNT_TOKEN_MISSING_OR_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DELETE_PUSH_ACCOUNT_TOKEN_MISSING_OR_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DELETE_RELATED_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DELETE_RELATED_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_DELETE_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_DELETE_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_DELETE_WRONG_USER {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_DELETE_WRONG_USER", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_EXCEEDED_MAX_FAILED_OTP_REQUESTS {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_EXCEEDED_MAX_FAILED_OTP_REQUESTS", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_EXCEEDED_MAX_USES {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_EXCEEDED_MAX_USES", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_EXTERNAL_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_EXTERNAL_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_NOT_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_TYPE_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_TYPE_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DEVICE_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DEVICE_UPDATE_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_DUPLICATE_LOGIN_NAME {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_DUPLICATE_LOGIN_NAME", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ENROLLMENT_FAILURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ENROLLMENT_FAILURE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ENROLLMENT_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ENROLLMENT_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ENROLLMENT_OK_EMAIL_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ENROLLMENT_OK_EMAIL_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_ERROR_UPDATING_PUSH {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_ERROR_UPDATING_PUSH", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_EVENT_OTP_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_EVENT_OTP_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_EVENT_OTP_OUTSIDE_WINDOW {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_EVENT_OTP_OUTSIDE_WINDOW", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_EVENT_OTP_OUTSIDE_WINDOW_EXTERNAL {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_EVENT_OTP_OUTSIDE_WINDOW_EXTERNAL", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_EVENTLOG_SYNC_MESSAGE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_EVENTLOG_SYNC_MESSAGE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_EXTERNAL_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_EXTERNAL_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FIDO_COUNTER_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FIDO_COUNTER_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FIDO_ENROLL_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FIDO_ENROLL_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FIDO_NO_USER_PRESENCE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FIDO_NO_USER_PRESENCE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FIDO_SIGNDATA_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FIDO_SIGNDATA_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FIDO_SIGNDATA_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FIDO_SIGNDATA_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FIDO_SIGNDATA_RAW_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FIDO_SIGNDATA_RAW_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FIDO_U2F_INVALID_APPID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FIDO_U2F_INVALID_APPID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FINDUSER_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FINDUSER_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FINDUSER_FILETER_NOT_VALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FINDUSER_FILETER_NOT_VALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_FORGOT_PASSWORD_SENDFAILURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_FORGOT_PASSWORD_SENDFAILURE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_HAS_NO_REGISTERED_PUSH_DEVICES {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_HAS_NO_REGISTERED_PUSH_DEVICES", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_HAS_NO_REGISTERED_PUSH_DEVICES_TO_CANCEL {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_HAS_NO_REGISTERED_PUSH_DEVICES_TO_CANCEL", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_INVALID_AUTHID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_INVALID_AUTHID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_INVALID_AUTHID_MOBILE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_INVALID_AUTHID_MOBILE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_LOGIN_DEVICE_FAILURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_LOGIN_DEVICE_FAILURE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_LOGIN_FALURE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_LOGIN_FALURE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_LOGIN_FALURE_PASSWORD_EXPIRED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_LOGIN_FALURE_PASSWORD_EXPIRED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_LOGIN_MISSING {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_LOGIN_MISSING", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_LOGIN_NOT_VALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_LOGIN_NOT_VALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_MATRIX_OTP_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_MATRIX_OTP_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_MATRIX_OTP_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_MATRIX_OTP_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_MODIFY_PUSH_ACCOUNT_TOKEN_MISSING_OR_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_MODIFY_PUSH_ACCOUNT_TOKEN_MISSING_OR_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_NO_CHALLENGE_DEVICES {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_NO_CHALLENGE_DEVICES", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_NO_DEVICE_FOR_SENDOTP {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_NO_DEVICE_FOR_SENDOTP", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_NO_DEVICES {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_NO_DEVICES", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_NO_LONGER_EXISTS_FOR_DEVICE {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_NO_LONGER_EXISTS_FOR_DEVICE", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_NO_PARTNER_USER_FOR_SENDOTP {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_NO_PARTNER_USER_FOR_SENDOTP", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_NO_U2F_DEVICE_FOR_USER {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_NO_U2F_DEVICE_FOR_USER", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_NOT_IN_SYLELIO_MISMATCH {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_NOT_IN_SYLELIO_MISMATCH", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_OCRA_OTP_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_OCRA_OTP_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_OCRA_OTP_OUTSIDE_WINDOW {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_OCRA_OTP_OUTSIDE_WINDOW", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_OTP_ALREADY_USED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_OTP_ALREADY_USED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_OTP_ALREADY_USED_EXTERNAL {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_OTP_ALREADY_USED_EXTERNAL", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_OTP_INVALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_OTP_INVALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_OTP_VALID {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_OTP_VALID", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_PUSH_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_PUSH_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_PUSH_MESSAGE_INVALID_APPNAME {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_PUSH_MESSAGE_INVALID_APPNAME", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_PUSH_MESSAGE_INVALID_ENDPOINT {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_PUSH_MESSAGE_INVALID_ENDPOINT", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_PUSH_NO_TOKENS_USER {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_PUSH_NO_TOKENS_USER", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_PUSH_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_PUSH_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_RECEIVE_OTP_SMS_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_RECEIVE_OTP_SMS_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_RECEIVE_OTP_SMS_SUCCESS {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_RECEIVE_OTP_SMS_SUCCESS", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_RECEIVE_OTP_VOICE_FAILED {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_RECEIVE_OTP_VOICE_FAILED", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_RECEIVE_OTP_VOICE_SUCCESS {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_RECEIVE_OTP_VOICE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_DEVICE_CODE_EMAIL_SENT_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_DEVICE_CODE_EMAIL_SENT_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_DEVICE_CODE_SMS_SENT_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_DEVICE_CODE_SMS_SENT_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_EMAIL_NO_EMAILADDR {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_EMAIL_NO_EMAILADDR", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_EMAIL_SENT_OK {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_EMAIL_SENT_OK", resourceCulture);
            }
        }
        
        internal static string ASAPI_PARTNER_USER_SEND_ACTIVATION_NO_CELLPHONE_COLUMN {
            get {
                return ResourceManager.GetString("ASAPI_PARTNER_USER_SEND_ACTIVATION_NO_CELLPHONE_COLUMN", resourceCulture);
            }
        }
    }
}
