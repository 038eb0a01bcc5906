/*
 * Models a fixed set of API permissions as a class-based enumeration. The private constructor lets
 * only the static fields below create instances, so each permission is one shared object that can
 * be compared by reference. Each instance pairs a numeric Id with a display name, the API method
 * string or strings it covers, and a category label. The All array lists every declared permission
 * and is the only collection Find searches. The smaller arrays group permissions into preset
 * bundles drawn from the same instances. Static fields initialize in textual order, so the arrays
 * must stay below the instances they reference.
 */
using System.Linq;

namespace DalveVan.Constants
{
    public sealed class ApiPermission
    {
        // no-op factory implementation to enforce the enum semantics
        private ApiPermission(int id, string permission, string method, string category)
        {
            // These descriptive values are fixed here; only IsSelected can change after
            // construction.
            Id = id;
            Permission = permission;
            Method = method;
            Category = category;
        }

        /// <summary>
        /// Free-text grouping label shared by several permissions, such as "Token Management"; Find
        /// does not use it.
        /// </summary>
        public string Category { get; }
        /// <summary>
        /// Key that Find matches against; every instance in All has a distinct value, so Find never
        /// meets two matches.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Mutable flag on a shared static instance: setting it on ApiPermission.FindUser changes
        /// what every other holder of that same object sees, including the entry in All and in
        /// every bundle array that lists it.
        /// </summary>
        public bool IsSelected { get; set; }
        /// <summary>
        /// May name one method, several separated by " | ", or a path whose last segment joins two
        /// endpoints with "|". It is therefore not a single identifier and not unique:
        /// SendOtpEmail, SendOtpSms and SendOtpVoice all carry "send_oath_otp".
        /// </summary>
        public string Method { get; }
        /// <summary>
        /// In every instance this equals the name of the static field holding it.
        /// </summary>
        public string Permission { get; }

        /// <summary>
        /// Ids are assigned out of declaration order and are not contiguous; for example 2 and 18
        /// belong to no instance, so Find returns null for them.
        /// </summary>
        public static readonly ApiPermission AddOathDevice = new ApiPermission(32, "AddOathDevice", "add_oath_device", "Token Management");

        public static readonly ApiPermission AddU2FDevice = new ApiPermission(31, "AddU2FDevice", "add_u2f_device", "Token Management");

        public static readonly ApiPermission AddUser = new ApiPermission(12, "AddUser", "add_user | add_oath_user", "Directory Management");


        public static readonly ApiPermission ChangeUserPassword = new ApiPermission(15, "ChangeUserPassword", "change_user_password", "Directory Management");

        public static readonly ApiPermission CheckSessionToken = new ApiPermission(6, "CheckSessionToken", "is_session_token_valid", "Session Management");

        public static readonly ApiPermission CreateServerChallenge = new ApiPermission(4, "CreateServerChallenge", "create_server_challenge", "Authentication");

        public static readonly ApiPermission CreateSessionToken = new ApiPermission(5, "CreateSessionToken", "create_session_token", "Session Management");

        public static readonly ApiPermission DeleteDevice = new ApiPermission(27, "DeleteDevice", "delete_device", "Token Management");
        public static readonly ApiPermission DeletePushAccount = new ApiPermission(19, "DeletePushAccount", "delete_push_user_device", "Push Token Management");


        public static readonly ApiPermission DeleteUser = new ApiPermission(14, "DeleteUser", "delete_user", "Directory Management");


        public static readonly ApiPermission DeviceActivation = new ApiPermission(29, "DeviceActivation", "active_oath_device", "Token Management");

        public static readonly ApiPermission DeviceAssignment = new ApiPermission(28, "DeviceAssignment", "assign_device | unassign_device", "Token Management");


        public static readonly ApiPermission DeviceStatus = new ApiPermission(26, "DeviceStatus", "enable_device | disable_device", "Token Management");


        public static readonly ApiPermission DirectorySync = new ApiPermission(44, "DirectorySync", "directory_sync_start", "Directory Management");
        public static readonly ApiPermission EventLogSync = new ApiPermission(45, "EventLogSync", "event_log_sync_start", "Event Log Management");

        public static readonly ApiPermission ExpireSessionToken = new ApiPermission(7, "ExpireSessionToken", "expire_session_token", "Session Management");

        public static readonly ApiPermission FidoU2FDelete = new ApiPermission(10, "FidoU2FDelete", "delete_key | delete_all_keys", "Token Management");
        public static readonly ApiPermission FidoU2FEnroll = new ApiPermission(8, "FidoU2FEnroll", "pre_enroll | enroll", "FIDO Authentication");
        public static readonly ApiPermission FidoU2FSign = new ApiPermission(9, "FidoU2FSign", "pre_sign | sign", "FIDO Authentication");
        public static readonly ApiPermission FindDevice = new ApiPermission(30, "FindDevice", "find_device", "Token Management");
        public static readonly ApiPermission FindUser = new ApiPermission(16, "FindUser", "find_user", "Directory Management");
        public static readonly ApiPermission FindUsers = new ApiPermission(17, "FindUsers", "find_users", "Directory Management");
        public static readonly ApiPermission GetVerifyMethods = new ApiPermission(39, "GetVerifyMethods", "get_verified_methods", "Authentication");
        public static readonly ApiPermission ProvisionTokenOta = new ApiPermission(20, "ProvisionTokenOta", "provision_device | provision_oath_device", "Token Management");
        public static readonly ApiPermission ProvisionTokenQr = new ApiPermission(21, "ProvisionTokenQr", "get_oath_device_qrcode", "Token Management");
        public static readonly ApiPermission SendDeviceActivation = new ApiPermission(24, "SendDeviceActivation", "send_device_activation", "Token Management");
        public static readonly ApiPermission SendOtpEmail = new ApiPermission(42, "SendOtpEmail", "send_oath_otp", "Authentication");
        public static readonly ApiPermission SendOtpSms = new ApiPermission(41, "SendOtpSms", "send_oath_otp", "Authentication");
        public static readonly ApiPermission SendOtpVoice = new ApiPermission(43, "SendOtpVoice", "send_oath_otp", "Authentication");
        public static readonly ApiPermission SendPasswordRecovery = new ApiPermission(25, "SendPasswordRecovery", "password_recovery_change_password", "Password Management");
        /// <summary>
        /// SendPushApp, SendPushOtp, SendPushSms, SendPushU2FApp and SendPushVoice carry this
        /// identical method string and differ only by Id and Permission.
        /// </summary>
        public static readonly ApiPermission SendPushApp = new ApiPermission(33, "SendPushApp", "send_push_message | update_push_user_device | tap_auth_response", "Push Authentication");
        public static readonly ApiPermission SendPushCancel = new ApiPermission(38, "SendPushCancel", "cancel_push_message", "Push Authentication");
        public static readonly ApiPermission SendPushOtp = new ApiPermission(36, "SendPushOtp", "send_push_message | update_push_user_device | tap_auth_response", "Push Authentication");
        public static readonly ApiPermission SendPushSms = new ApiPermission(37, "SendPushSms", "send_push_message | update_push_user_device | tap_auth_response", "Push Authentication");
        public static readonly ApiPermission SendPushU2FApp = new ApiPermission(35, "SendPushU2FApp", "send_push_message | update_push_user_device | tap_auth_response", "Push Authentication");
        public static readonly ApiPermission SendPushVoice = new ApiPermission(34, "SendPushVoice", "send_push_message | update_push_user_device | tap_auth_response", "Push Authentication");
        public static readonly ApiPermission SyncOtp = new ApiPermission(40, "SyncOtp", " sync_oath_device", "Token Management");
        public static readonly ApiPermission UpdateUser = new ApiPermission(13, "UpdateUser", "update_user", "Directory Management");

        public static readonly ApiPermission ValidateOtp = new ApiPermission(1, "ValidateOtp", "validate_oath_otp | is_user_push_authenticated", "Authentication");

        public static readonly ApiPermission ValidateOtpPin = new ApiPermission(3, "ValidateOtpPin", "validate_otp_pin_mode", "Authentication");


        public static readonly ApiPermission ValidateUser = new ApiPermission(11, "ValidateUser", "validate_user", "Directory Management");

        /// <summary>
        /// The four Fido2 permissions, Ids 49 to 52, carry route-like paths rather than snake_case
        /// method names.
        /// </summary>
        public static readonly ApiPermission Fido2Attestation = new ApiPermission(49, "Fido2Attestation", "api/fido/v2/attestation/options|result", "FIDO Authentication");
        public static readonly ApiPermission Fido2Assertion = new ApiPermission(50, "Fido2Assertion", "api/fido/v2/assertion/options|result", "FIDO Authentication");
        public static readonly ApiPermission Fido2List = new ApiPermission(51, "Fido2List", "api/fido/v2/authenticator/list", "FIDO Authentication");
        public static readonly ApiPermission Fido2Delete = new ApiPermission(52, "Fido2Delete", "api/fido/v2/authenticator/delete", "FIDO Authentication");

        /// <summary>
        /// An instance reaches Find only if it is listed here; a permission declared above but left
        /// out could never be returned. The 45 entries follow neither Id order nor declaration
        /// order.
        /// </summary>
        public static readonly ApiPermission[] All =
        {
            AddOathDevice,
            AddU2FDevice,
            AddUser,
            ChangeUserPassword,
            CheckSessionToken,
            CreateServerChallenge,
            CreateSessionToken,
            DeleteDevice,
            DeletePushAccount,
            DeleteUser,
            DeviceActivation,
            DeviceAssignment,
            DeviceStatus,
            DirectorySync,
            EventLogSync,
            ExpireSessionToken,
            Fido2Attestation,
            Fido2Assertion,
            Fido2List,
            Fido2Delete,
            FidoU2FDelete,
            FidoU2FEnroll,
            FidoU2FSign,
            FindDevice,
            FindUser,
            FindUsers,
            GetVerifyMethods,
            ProvisionTokenOta,
            ProvisionTokenQr,
            SendDeviceActivation,
            SendOtpEmail,
            SendOtpSms,
            SendOtpVoice,
            SendPasswordRecovery,
            SendPushApp,
            SendPushCancel,
            SendPushOtp,
            SendPushSms,
            SendPushU2FApp,
            SendPushVoice,
            SyncOtp,
            UpdateUser,
            ValidateOtp,
            ValidateOtpPin,
            ValidateUser
        };

        /// <summary>
        /// Bundle holding only the directory sync permission.
        /// </summary>
        public static readonly ApiPermission[] Directory =
        {
            DirectorySync
        };

        /// <summary>
        /// Bundle holding only the event log sync permission.
        /// </summary>
        public static readonly ApiPermission[] EventLog =
        {
            EventLogSync
        };

        /// <summary>
        /// Bundle of 12 lookup, OTP-send, push and validate permissions; it leaves out SendPushSms
        /// and SendPushCancel even though both are in All.
        /// </summary>
        public static readonly ApiPermission[] SpApps =
        {
            FindUser,
            GetVerifyMethods,
            SendOtpEmail,
            SendOtpSms,
            SendOtpVoice,
            SendPushApp,
            SendPushOtp,
            SendPushU2FApp,
            SendPushVoice,
            ValidateOtp,
            ValidateOtpPin,
            ValidateUser
        };

        /// <summary>
        /// The same 12 entries as SpApps plus Fido2Assertion, giving 13.
        /// </summary>
        public static readonly ApiPermission[] SpWlm =
        {
            FindUser,
            Fido2Assertion,
            GetVerifyMethods,
            SendOtpEmail,
            SendOtpSms,
            SendOtpVoice,
            SendPushApp,
            SendPushOtp,
            SendPushU2FApp,
            SendPushVoice,
            ValidateOtp,
            ValidateOtpPin,
            ValidateUser
        };

        /// <summary>
        /// Bundle of 23 permissions covering device enrolment and status, FIDO, password and user
        /// validation. The two variants below are separate hand-written lists, so adding an entry
        /// here does not add it to them.
        /// </summary>
        public static readonly ApiPermission[] ServicePass =
        {
            AddOathDevice,
            AddU2FDevice,
            ChangeUserPassword,
            DeviceActivation,
            DeviceAssignment,
            DeviceStatus,
            Fido2Attestation,
            Fido2Assertion,
            Fido2List,
            Fido2Delete,
            FidoU2FDelete,
            FidoU2FEnroll,
            FidoU2FSign,
            FindDevice,
            FindUser,
            ProvisionTokenOta,
            ProvisionTokenQr,
            SendPasswordRecovery,
            SyncOtp,
            ValidateOtp,
            ValidateOtpPin,
            ValidateUser,
            UpdateUser
        };

        /// <summary>
        /// ServicePass without its seven FIDO entries (Fido2Attestation, Fido2Assertion, Fido2List,
        /// Fido2Delete, FidoU2FDelete, FidoU2FEnroll, FidoU2FSign), leaving 16.
        /// </summary>
        public static readonly ApiPermission[] ServicePassNoFido =
        {
            AddOathDevice,
            AddU2FDevice,
            ChangeUserPassword,
            DeviceActivation,
            DeviceAssignment,
            DeviceStatus,
            FindDevice,
            FindUser,
            ProvisionTokenOta,
            ProvisionTokenQr,
            SendPasswordRecovery,
            SyncOtp,
            ValidateOtp,
            ValidateOtpPin,
            ValidateUser,
            UpdateUser
        };

        /// <summary>
        /// ServicePass without ProvisionTokenOta and ProvisionTokenQr, leaving 21 entries with
        /// every FIDO entry kept.
        /// </summary>
        public static readonly ApiPermission[] ServicePassNoMobile =
        {
            AddOathDevice,
            AddU2FDevice,
            ChangeUserPassword,
            DeviceActivation,
            DeviceAssignment,
            DeviceStatus,
            Fido2Attestation,
            Fido2Assertion,
            Fido2List,
            Fido2Delete,
            FidoU2FDelete,
            FidoU2FEnroll,
            FidoU2FSign,
            FindDevice,
            FindUser,
            SendPasswordRecovery,
            SyncOtp,
            ValidateOtp,
            ValidateOtpPin,
            ValidateUser,
            UpdateUser
        };

        /// <summary>
        /// Linear search over All by Id. Find(21) gives ProvisionTokenQr, and an unmatched Id such
        /// as 2 gives null. SingleOrDefault would throw InvalidOperationException if two entries
        /// shared an Id, so Ids must stay unique.
        /// </summary>
        public static ApiPermission Find(int id)
        {
            return All.SingleOrDefault(apiPermission => apiPermission.Id == id);
        }
    }
}
