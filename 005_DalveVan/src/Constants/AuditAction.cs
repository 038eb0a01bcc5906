/*
 * Defines a closed set of named audit action values and lets callers turn a stored Id back into
 * its instance. Each value pairs a numeric Id with a short Name and a readable Description. The
 * constructor is private, so the static properties below are the only instances that can exist,
 * and two references to the same action are always the same object. AllActions gathers those
 * instances and is the only list Find searches. Static initializers run in textual order, so every
 * property is created before AllActions is built, which keeps the array free of nulls.
 */
using System.Linq;

namespace DalveVan.Constants;

/// <summary>
/// Sealed with a private constructor, so neither subclasses nor outside code can add values. A new
/// action means adding a static property here and also adding it to AllActions by hand, or Find
/// will never return it.
/// </summary>
public sealed class AuditAction
    {
        /// <summary>
        /// Called only from the static initializers in this class. It stores the three values as
        /// given and checks nothing, so each Id being unique rests on the literals below.
        /// </summary>
        private AuditAction(int id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
        }

       
        /// <summary>
        /// Scans AllActions for the entry whose Id equals id and returns null when none matches.
        /// For example, Find(60) returns null because no action here uses 60, while Find(-1)
        /// returns All. SingleOrDefault throws InvalidOperationException if two entries share an
        /// id, so a duplicated Id literal would turn every lookup of that id into an exception
        /// instead of a pick.
        /// </summary>
        public static AuditAction Find(int id)
        {
            return AllActions.SingleOrDefault(auditAction => auditAction.Id == id);
        }

        /// <summary>
        /// Readable text with spaces and abbreviations spelled out; for example, BypassMFA has the
        /// Description "Bypass Multi Factor Authentication".
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// The numeric key Find matches on. The values here run from -1 to 70 with 60 unused, and
        /// they are not in declaration order, so an action is identified by its Id and not by its
        /// position in AllActions.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Equal to the property name in every instance here, unlike Description.
        /// </summary>
        public string Name { get; }

        public static AuditAction AdminFidoPasswordlessLogin { get; } = new AuditAction(63, "AdminFidoPasswordlessLogin", "Admin Login FIDO Passwordless");

        public static AuditAction AdminLogin { get; } = new AuditAction(11, "AdminLogin", "Admin Login");

        public static AuditAction AdminLogoff { get; } = new AuditAction(55, "AdminLogoff", "Admin Logoff");

        public static AuditAction LoginFailed { get; } = new AuditAction(4, "LoginFailed", "Login Failed");

        public static AuditAction SendOTP { get; } = new AuditAction(3, "SendOTP", "Send One Time Passcode");

        public static AuditAction TemporaryOTP { get; } = new AuditAction(16, "TemporaryOTP", "Temporary One Time Passcode");

        /// <summary>
        /// Id 0 belongs to this action, so an Id left at the default int value resolves through
        /// Find to OTPValidation rather than to null.
        /// </summary>
        public static AuditAction OTPValidation { get; } = new AuditAction(0, "OTPValidation", "One Time Passcode Validation");

        public static AuditAction LoginWithoutOTP { get; } = new AuditAction(5, "LoginWithoutOTP", "Login Without One Time Passcode");

        public static AuditAction SendPushMessage { get; } = new AuditAction(61, "SendPushMessage", "Send Push Message");

        public static AuditAction CancelPushMessage { get; } = new AuditAction(47, "CancelPushMessage", "Cancel Push Message");

        public static AuditAction PushAuthValidation { get; } = new AuditAction(34, "PushAuthValidation", "Push Auth Validation");

        public static AuditAction AuthVerifyPushLogin { get; } = new AuditAction(35, "AuthVerifyPushLogin", "Auth Verify Push Login");

        public static AuditAction BypassMFA { get; } = new AuditAction(58, "BypassMFA", "Bypass Multi Factor Authentication");

        public static AuditAction ExpireSessionToken { get; } = new AuditAction(32, "ExpireSessionToken", "Expire Session Token");

        public static AuditAction ValidateAppFido2 { get; } = new AuditAction(53, "ValidateAppFido2", "Validate App Fido2");

        public static AuditAction ValidateAppU2F { get; } = new AuditAction(25, "ValidateAppU2F", "Validate App U2F");

        public static AuditAction ActivateDevice { get; } = new AuditAction(9, "ActivateDevice", "Activate Device");

        public static AuditAction ActivateSSOAccount { get; } = new AuditAction(22, "ActivateSSOAccount", "Activate Single Sign On Account");

        public static AuditAction AddObject { get; } = new AuditAction(48, "AddObject", "Add Object");

        /// <summary>
        /// Holds the only negative Id, -1, so Find(-1) resolves here. It sits first in AllActions.
        /// </summary>
        public static AuditAction All { get; } = new AuditAction(-1, "All", "All");

        public static AuditAction ApiAccessCheck { get; } = new AuditAction(57, "ApiAccessCheck", "Api Access Check");

        public static AuditAction AssignDevice { get; } = new AuditAction(36, "AssignDevice", "Assign Device");

        public static AuditAction ChangePassword { get; } = new AuditAction(29, "ChangePassword", "Change Password");

        public static AuditAction ChangeUserPassword { get; } = new AuditAction(45, "ChangeUserPassword", "Change User Password");

        public static AuditAction CheckServerHeartBeat { get; } = new AuditAction(46, "CheckServerHeartBeat", "Check Server Heart Beat");

        public static AuditAction CreateServerChallenge { get; } = new AuditAction(10, "CreateServerChallenge", "Create Server Challenge");

        public static AuditAction CreateSessionToken { get; } = new AuditAction(30, "CreateSessionToken", "Create Session Token");

        public static AuditAction DeleteDevice { get; } = new AuditAction(43, "DeleteDevice", "Delete Device");

        public static AuditAction DeleteKeyU2F { get; } = new AuditAction(27, "DeleteKeyU2F", "Delete Key U2F");

        public static AuditAction DeleteObject { get; } = new AuditAction(50, "DeleteObject", "Delete Object");

        public static AuditAction DeleteStaleKeys { get; } = new AuditAction(65, "DeleteStaleKeys", "Deletes Stale Keys");

        public static AuditAction DeleteUser { get; } = new AuditAction(40, "DeleteUser", "Delete User");

        public static AuditAction DeregisterAppFido2 { get; } = new AuditAction(54, "DeregisterAppFido2", "Deregister App Fido2");

        public static AuditAction DeregisterAppUAF { get; } = new AuditAction(51, "DeregisterAppUAF", "Deregister App UAF");

        public static AuditAction DeviceProvisioning { get; } = new AuditAction(1, "DeviceProvisioning", "Device Provisioning");

        public static AuditAction DirectoryAuthentication { get; } = new AuditAction(18, "DirectoryAuthentication", "Directory Authentication");

        public static AuditAction EnrollAppFido2 { get; } = new AuditAction(52, "EnrollAppFido2", "Enroll App Fido2");

        public static AuditAction EnrollAppU2F { get; } = new AuditAction(23, "EnrollAppU2F", "Enroll App U2F");

        public static AuditAction EnrollAppUAF { get; } = new AuditAction(24, "EnrollAppUAF", "Enroll App UAF");

        public static AuditAction EnrollCompany { get; } = new AuditAction(21, "EnrollCompany", "Enroll Company");

        public static AuditAction EnrollUser { get; } = new AuditAction(6, "EnrollUser", "Enroll User");

        public static AuditAction EventLogSynchronization { get; } = new AuditAction(19, "EventLogSynchronization", "Event Log Synchronization");

        public static AuditAction FindDevice { get; } = new AuditAction(37, "FindDevice", "Find Device");

        public static AuditAction FindUser { get; } = new AuditAction(38, "FindUser", "Find User");

        public static AuditAction FindUsers { get; } = new AuditAction(39, "FindUsers", "Find Users");

        public static AuditAction ForgotPassword { get; } = new AuditAction(8, "ForgotPassword", "Forgot Password");

        public static AuditAction GetDeviceInfo { get; } = new AuditAction(14, "GetDeviceInfo", "Get Device Info");

        public static AuditAction GetRadiusInfo { get; } = new AuditAction(15, "GetRadiusInfo", "Get Radius Info");

        public static AuditAction GetServerTime { get; } = new AuditAction(2, "GetServerTime", "Get Server Time");

        public static AuditAction GetVerifiedMethods { get; } = new AuditAction(56, "GetVerifiedMethods", "Get Verified Methods");

        public static AuditAction IdentityProviderLogin { get; } = new AuditAction(20, "IdentityProviderLogin", "Identity Provider Login");

        public static AuditAction LicenseAcknowledgment { get; } = new AuditAction(59, "LicenseAcknowledgment", "License Acknowledgment");

        public static AuditAction PasswordRecovery { get; } = new AuditAction(28, "PasswordRecovery", "Password Recovery");

        public static AuditAction ReceiveSmsReply { get; } = new AuditAction(33, "ReceiveSmsReply", "Receive Sms Reply");

        public static AuditAction RenewSessionToken { get; } = new AuditAction(31, "RenewSessionToken", "Renew Session Token");

        public static AuditAction ReSyncDevice { get; } = new AuditAction(12, "ReSyncDevice", "ReSync Device");

        public static AuditAction SendDeviceActivation { get; } = new AuditAction(42, "SendDeviceActivation", "Send Device Activation");

        public static AuditAction ServerConfiguration { get; } = new AuditAction(13, "ServerConfiguration", "Server Configuration");

        public static AuditAction Trace { get; } = new AuditAction(62, "Trace", "Trace");

        public static AuditAction TransactionProcessing { get; } = new AuditAction(7, "TransactionProcessing", "Transaction Processing");

        public static AuditAction UpdateDeviceStatus { get; } = new AuditAction(44, "UpdateDeviceStatus", "Update Device Status");

        public static AuditAction UpdateDeviceUserDefinedName { get; } = new AuditAction(64, "UpdateDeviceUserDefinedName", "Update Device User Defined Name");

        public static AuditAction UpdateObject { get; } = new AuditAction(49, "UpdateObject", "Update Object");

        public static AuditAction UpdateUser { get; } = new AuditAction(41, "UpdateUser", "Update User");

        public static AuditAction UserSynchronization { get; } = new AuditAction(17, "UserSynchronization", "User Synchronization");

        public static AuditAction ValidateAppUAF { get; } = new AuditAction(26, "ValidateAppUAF", "Validate App UAF");

        /// <summary>
        /// These last five actions, Ids 66 through 70, are appended at the end of AllActions
        /// instead of in alphabetical place; array order has no effect on what Find returns.
        /// </summary>
        public static AuditAction IdentityProviderLogoff { get; } = new AuditAction(66, "IdentityProviderLogoff", "Identity Provider Logoff");
        public static AuditAction ViewObject { get; } = new AuditAction(67, "ViewObject", "View Object");
        public static AuditAction SendEmail{ get; } = new AuditAction(68, "SendEmail", "Send Email Notification");
        public static AuditAction SendSms { get; } = new AuditAction(69, "SendSms", "Send SMS Notification");
        public static AuditAction SendVoice { get; } = new AuditAction(70, "SendVoice", "Send Voice Notification");

        /// <summary>
        /// Declared after all the properties, so each slot holds an instance that already exists.
        /// Moving this field above them would fill the array with nulls and make Find throw
        /// NullReferenceException inside its lambda. The array has 71 entries, one per property.
        /// readonly fixes only the array reference, so its elements can still be assigned.
        /// </summary>
        public static readonly AuditAction[] AllActions =
        {
            All, ActivateDevice, ActivateSSOAccount,AddObject, AdminFidoPasswordlessLogin, AdminLogin, AdminLogoff, ApiAccessCheck, AssignDevice, AuthVerifyPushLogin, BypassMFA, CancelPushMessage,
            ChangePassword, ChangeUserPassword, CheckServerHeartBeat, CreateServerChallenge, CreateSessionToken, DeleteDevice, DeleteKeyU2F, DeleteObject, DeleteStaleKeys, DeleteUser,
            DeregisterAppFido2, DeregisterAppUAF, DeviceProvisioning, DirectoryAuthentication, EnrollAppFido2, EnrollAppU2F, EnrollAppUAF, EnrollCompany, EnrollUser, EventLogSynchronization, ExpireSessionToken,
            FindDevice, FindUser, FindUsers, ForgotPassword, GetDeviceInfo, GetRadiusInfo, GetServerTime, GetVerifiedMethods, IdentityProviderLogin, LicenseAcknowledgment, LoginFailed, LoginWithoutOTP,
            OTPValidation, PasswordRecovery, PushAuthValidation,ReceiveSmsReply, RenewSessionToken, ReSyncDevice, SendDeviceActivation,
            SendOTP, SendPushMessage, ServerConfiguration, TemporaryOTP, Trace, TransactionProcessing, UpdateDeviceStatus, UpdateDeviceUserDefinedName, UpdateObject, UpdateUser, UserSynchronization, ValidateAppFido2, ValidateAppU2F, 
            ValidateAppUAF, IdentityProviderLogoff, ViewObject, SendEmail
            , SendSms, SendVoice
        };        
    }
