using System;
using DalveVan.Constants;
using DalveVan.Models;
using DalveVan.Services.Audit;

namespace DalveVan {
    /**
     * @brief Class used by all service calls for server authentication functions.
     */
    public partial class AuthServerApi
    {
        #region private methods

        //------------------------------------------------------------------------------
        // Name: LogSendOtpNoCellPhoneProvider
        // Desc: Generates non-error alert for Cell Provider not being sent
        // Parms: 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogSendOtpNoCellPhoneProvider(int partnerId, int partnerUserId, AuditAction action = null )
        {
            // Sets ErrorMsg and ErrorCode, then writes a Severe audit record. A caller can pass
            // its own action; when it passes none, the record is logged under SendOTP.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_NO_CELL_PROVIDER");
            ErrorCode = AuditResultCode.SMSSendError;
            // The `??` fallback means the optional action only changes the audit action. The
            // result code and severity stay fixed as SMSSendError and Severe.
            WriteAuditRecord(action ?? AuditAction.SendOTP, AuditResultCode.SMSSendError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogSendOtpNoDevice
        // Desc: Generates non-error alert for No device being sent
        // Parms: 
        //      deliveryMethod is type of transmission
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogSendOtpNoDevice( string deliveryMethod, int partnerId, int partnerUserId )
        {
            // Only "%1" is replaced. String.Replace treats a null deliveryMethod as empty, so the
            // placeholder is simply removed from the message.
            ErrorMsg = GetSystemMessage( "ASAPI_PARTNER_USER_NO_DEVICE_FOR_SENDOTP" ).Replace( "%1", deliveryMethod );
            ErrorCode = AuditResultCode.DeviceInvalid;
            // Logged as a Warning with DeviceInvalid, the same code used when the partner user
            // itself is missing.
            WriteAuditRecord(AuditAction.SendOTP, AuditResultCode.DeviceInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogSendOtpNoPartnerUser
        // Desc: Generates non-error alert for no partner user for send OTP
        // Parms: 
        //      printedSerialNumber is user serial number
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogSendOtpNoPartnerUser( string printedSerialNumber, int partnerId )
        {
            // The partner user could not be found, so there is no user id to record.
            ErrorMsg = GetSystemMessage( "ASAPI_NO_PARTNER_USER_FOR_SENDOTP" ).Replace( "%1", printedSerialNumber );
            ErrorCode = AuditResultCode.DeviceInvalid;
            // A null partnerUserId is passed, so this record is tied only to the partner.
            WriteAuditRecord( AuditAction.SendOTP, AuditResultCode.DeviceInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, null );
        }

        //------------------------------------------------------------------------------
        // Name: LogSendOtpEmailFailed
        // Desc: Generates non-error alert for Email not being sent
        // Parms: 
        //      message is error response
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogSendOtpEmailFailed( string message, int partnerId, int partnerUserId)
        {
            // The delivery error text is placed into "%1" exactly as given. A null message removes
            // the placeholder instead of throwing.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_EMAIL_FAILED").Replace("%1", message);
            ErrorCode = AuditResultCode.EmailSendError;
            WriteAuditRecord(AuditAction.SendOTP, AuditResultCode.EmailSendError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogSendOtpEmailFailedNoDevices
        // Desc: Generates non-error alert for Email not being sent
        // Parms: 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogSendOtpEmailFailedNoDevices( int partnerId, int partnerUserId )
        {
            // This template has no placeholder, so the text comes from the system message alone.
            ErrorMsg = GetSystemMessage( "ASAPI_PARTNER_USER_SEND_OTP_EMAIL_FAILED_NO_DEVICES" );
            ErrorCode = AuditResultCode.EmailSendError;
            WriteAuditRecord(AuditAction.SendOTP, AuditResultCode.EmailSendError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogSendOtpEmailOK
        // Desc: Generates non-error alert for email sent TO...
        // Parms: 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogSendOtpEmailOK( int partnerId, int partnerUserId )
        {
            // A successful send still goes through the shared ErrorMsg/ErrorCode fields, with
            // ErrorCode set to Success. Callers reading these fields after a send will see the
            // success text.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_EMAIL_OK");
            ErrorCode = AuditResultCode.Success;
            WriteAuditRecord(AuditAction.SendOTP, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogSendOtpSmsFailedNoDevices
        // Desc: Generates non-error alert for sms message not sent with no devices
        // Parms: 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogSendOtpSmsFailedNoDevices( int partnerId, int partnerUserId )
        {
            // Sets ErrorMsg and ErrorCode and writes a Severe SendOTP record. Note that ErrorCode
            // and the code passed to WriteAuditRecord are set separately here.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED_NO_DEVICES");
            ErrorCode = AuditResultCode.SMSSendError;
            WriteAuditRecord(AuditAction.SendOTP, AuditResultCode.SMSSendError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogSendOtpSmsMessageTruncated
        // Desc: Generates non-error alert for sms message truncated on send
        // Parms: 
        //      message is the AuthServerPartner.PartnerInstanceName + OTP (or whatever was given)
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogSendOtpSmsMessageTruncated( string message, int partnerId, int partnerUserId, AuditAction action = null )
        {
            // Only the message length goes into the text, not the message itself. For example, a
            // message of 172 characters gives "%1" = "172". Reading Length means a null message
            // throws NullReferenceException before anything is set or written.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_SMS_MESSAGE_TRUNCATED").Replace("%1", message.Length.ToString());
            ErrorCode = AuditResultCode.SMSSendError;
            // When no action is supplied, this defaults to SendPushMessage, not SendOTP. This is
            // unlike the other SMS helpers. Severity is ActionRequired.
            WriteAuditRecord(action ?? AuditAction.SendPushMessage, AuditResultCode.SMSSendError, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerCreateSendPushOK
        // Desc: Generates non-error alert for SendPush message creation
        // Parms: 
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerCreateSendPushOK( string pushToken, int seconds, string deliveryMethod, int partnerId, int partnerUserId )
        {
            // The placeholders are replaced in order %1, %2, %3. If pushToken itself contains "%2"
            // or "%3", the later Replace calls will rewrite that text too. seconds is formatted as
            // a plain integer, for example 60 gives "60".
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_CREATE_SENDPUSH_OK").Replace("%1", pushToken).Replace("%2", seconds.ToString()).Replace("%3", deliveryMethod);
            ErrorCode = AuditResultCode.Success;
            // Success record under SendPushMessage, with the partner and user ids.
            WriteAuditRecord(AuditAction.SendPushMessage, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerCreateSendPushCancelOK
        // Desc: Generates non-error alert for SendPush cancel message creation
        // Parms: 
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerCreateSendPushCancelOK( string pushToken, int partnerId, int partnerUserId )
        {
            // The cancel message is logged under SendPushMessage, not CancelPushMessage, with a
            // Success result.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_CREATE_SENDPUSHCANCEL_OK").Replace("%1", pushToken);
            ErrorCode = AuditResultCode.Success;
            WriteAuditRecord(AuditAction.SendPushMessage, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerPushAutoCanceledByOTP
        // Desc: Sets the error state for a sent push that has been canceled by an OTP
        // Parms: 
        //      int of the partner id
        //      int of the partnerUser id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerPushAutoCanceledByOTP( int partnerId, int partnerUserId )
        {
            // Sets the error state only; no audit record is written here. The partnerId and
            // partnerUserId parameters are not read.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_PUSH_AUTO_CANCELED_BY_OTP");
            // PushAutoCanceled is left in ErrorCode for the caller to report.
            ErrorCode = AuditResultCode.PushAutoCanceled;
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerPushCanceled
        // Desc: Generates non-error alert for sent push has been canceled
        // Parms: 
        //      bool flag for automatic cancel by a new push
        //      int of the partner id
        //      int of the partnerUser id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerPushCanceled( bool isAuto, string pushToken, int partnerId, int partnerUserId )
        {
            // isAuto picks between two templates: one for cancellation by a newer push, one for
            // cancellation through the API. Both put the push token into "%1".
            ErrorMsg = isAuto ? GetSystemMessage("ASAPI_PARTNER_PUSH_AUTO_CANCELED_BY_NEW_PUSH").Replace("%1", pushToken) : GetSystemMessage("ASAPI_PARTNER_PUSH_CANCELED_BY_API").Replace("%1", pushToken);
            // Both branches use PushFailure with Information severity, so the audit code alone
            // does not tell an automatic cancel from an API cancel. Only the message text does.
            ErrorCode = AuditResultCode.PushFailure;
            WriteAuditRecord(AuditAction.CancelPushMessage, AuditResultCode.PushFailure, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerPushCanceledFailed
        // Desc: Generates non-error alert for a failed cancel of a sent push
        // Parms: 
        //      int of the partner id
        //      int of the partnerUser id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerPushCanceledFailed( string pushToken, int partnerId, int partnerUserId )
        {
            // The cancel attempt itself failed. This is logged at Warning, one level above the
            // successful cancel in LogPartnerPushCanceled.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_PUSH_CANCELED_FAILED").Replace("%1", pushToken);
            ErrorCode = AuditResultCode.PushFailure;
            WriteAuditRecord(AuditAction.CancelPushMessage, AuditResultCode.PushFailure, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerSendOTPPushExpired
        // Desc: Generates non-error alert for push expired
        // Parms: 
        //      pushDate is a date object
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerSendOTPPushExpired( DateTime pushDate, int partnerId, int partnerUserId )
        {
            // DateTime.ToString() with no format uses the current thread culture. The same
            // pushDate can therefore appear as different text depending on the server's culture
            // settings.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_EXPIRED").Replace("%1", pushDate.ToString());
            ErrorCode = AuditResultCode.PushExpiredFailure;
            // An expired push is recorded under AuthVerifyPushLogin, because it is found while the
            // login is being verified.
            WriteAuditRecord(AuditAction.AuthVerifyPushLogin, AuditResultCode.PushExpiredFailure, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerSendOTPPushFailed
        // Desc: Generates non-error alert for send push message failed
        // Parms: 
        //      string errorMessage from the exception 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerSendOTPPushFailed( string errorMessage, int partnerId, int partnerUserId, AuditAction action = null, AuditResultCode resultCode = null, AuditSeverity severity = AuditSeverity.ActionRequired )
        {
            // All three of action, resultCode and severity can be overridden. When left out, they
            // default to AuthVerifyPushLogin, PushExpiredFailure and ActionRequired.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_FAILED").Replace("%1", errorMessage);
            // The same `resultCode ??` expression is used for ErrorCode and for the audit record,
            // so the two always agree.
            ErrorCode = resultCode ?? AuditResultCode.PushExpiredFailure;
            WriteAuditRecord(action ?? AuditAction.AuthVerifyPushLogin, resultCode ?? AuditResultCode.PushExpiredFailure, severity, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerSendOTPPushInvalid
        // Desc: Generates non-error alert for OTP push invalid
        // Parms: 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerSendOTPPushInvalid( int partnerId, int partnerUserId )
        {
            // No placeholder; this is a fixed message for an invalid push.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_INVALID");
            ErrorCode = AuditResultCode.PushBadInvalid;
            WriteAuditRecord(AuditAction.AuthVerifyPushLogin, AuditResultCode.PushBadInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerSendOTPPushInvalidTokenType
        // Desc: Generates non-error alert for OTP push invalid token type
        // Parms: 
        //      pushTokenType is type of token may have a unique identifier
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerSendOTPPushInvalidTokenType( string pushTokenType, int partnerId, int partnerUserId )
        {
            // Sets the error state only; nothing is written to the audit log, and the id
            // parameters are not read.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_INVALID_TOKEN_TYPE").Replace("%1", pushTokenType);
            ErrorCode = AuditResultCode.PushBadTokenTypeFailure;
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerSendOTPPushInvalidUserToken
        // Desc: Generates non-error alert for OTP push invalid
        // Parms: 
        //      authOtp is authentication otp for the current user
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerSendOTPPushInvalidUserToken( string authOtp, int partnerId, int partnerUserId )
        {
            // The authOtp value is placed into ErrorMsg as is. No audit record is written here,
            // and the id parameters are not read.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_INVALID_USER_TOKEN").Replace("%1", authOtp);
            ErrorCode = AuditResultCode.PushExpiredFailure;
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerSendOTPPushTooEarly
        // Desc: Generates non-error alert for OTP push too early on auth
        // Parms: 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerSendOTPPushTooEarly( int partnerId, int partnerUserId )
        {
            // ErrorCode is assigned before ErrorMsg here, the reverse of the other helpers. Both
            // are set before the record is written, so the record is the same either way.
            ErrorCode = AuditResultCode.PushBadTooEarly;
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_TOO_EARLY");
            WriteAuditRecord(AuditAction.AuthVerifyPushLogin, AuditResultCode.PushBadTooEarly, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserAccountDisabled
        // Desc: Generates non-error alert for login by partner user is disabled
        // Parms: 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserAccountDisabled( int partnerId, int partnerUserId, AuditAction action = null )
        {
            // The account is disabled. When no action is supplied, this defaults to
            // CreateServerChallenge.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_DISABLED");
            ErrorCode = AuditResultCode.PartnerUserLoginDisabled;
            // ActionRequired severity marks this as a case an administrator should look at.
            WriteAuditRecord(action ?? AuditAction.CreateServerChallenge, AuditResultCode.PartnerUserLoginDisabled, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserAccountIdMissing
        // Desc: Generates non-error alert for login by partner user that is missing account id
        // Parms: 
        //      deviceId is a AuthServerPartnerDevice.Id from
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserAccountIdMissing( string deviceId, int partnerId, int partnerUserId )
        {
            // The device id goes into "%1". This template is shared with
            // LogProvisionPartnerUserAccountIdMissing.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_ID_MISSING").Replace("%1", deviceId);
            ErrorCode = AuditResultCode.PartnerLoginFailed;
            // ErrorCode (PartnerLoginFailed) and the audited result code (PartnerUserLoginFailed)
            // are different values, so callers and audit readers see different codes for the same
            // event.
            WriteAuditRecord(AuditAction.LoginFailed, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogProvisionPartnerUserAccountIdMissing
        // Desc: Generates non-error alert for login by partner user that is missing account id
        // Parms: 
        //      deviceId is a AuthServerPartnerDevice.Id from
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogProvisionPartnerUserAccountIdMissing( string deviceId, int partnerId, int partnerUserId )
        {
            // Same text and codes as LogPartnerUserAccountIdMissing; only the audit action,
            // DeviceProvisioning, is different.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_ID_MISSING").Replace("%1", deviceId);
            ErrorCode = AuditResultCode.PartnerLoginFailed;
            WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserCancelPushInvalidToken
        // Desc: Generates non-error alert for cancel push message with invalid token
        // Parms: 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserCancelPushInvalidToken( int partnerId, int partnerUserId, AuditAction action = null )
        {
            // No push token was found for the user. When no action is supplied, this defaults to
            // SendPushMessage even though the name speaks of a cancel.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_CANCEL_PUSH_INVALID_TOKEN");
            ErrorCode = AuditResultCode.NoPushTokenForUser;
            WriteAuditRecord(action ?? AuditAction.SendPushMessage, AuditResultCode.NoPushTokenForUser, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserChangePasswordFailed 
        // Desc: Generates non-error alert when trying to change password
        // Parms: 
        //      username is the partner user's login name
        //      lastErrorMessage is the error response - Added to WriteAuditRecord at the end
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserChangePasswordFailed( string username, string lastErrorMessage, int partnerId, int partnerUserId, AuditAction action = null )
        {
            // lastErrorMessage is appended after a single space. If it is null or empty, the
            // message ends with a trailing space. For example, "Change failed for bob" + " " +
            // "timeout".
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_CHANGE_PASSWORD_FAILED").Replace("%1", username) + " " + lastErrorMessage;
            ErrorCode = AuditResultCode.UpdateUserFailed;
            // The caller may pass its own action. Result code UpdateUserFailed and severity
            // ActionRequired are fixed.
            WriteAuditRecord(action ?? AuditAction.ChangeUserPassword, AuditResultCode.UpdateUserFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserChangeUserPasswordNoAdmin 
        // Desc: Generates non-error alert when trying to change partner
        //          user's password by user who isn't an administrator
        // Parms: 
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserChangeUserPasswordNoAdmin( int partnerId, int partnerUserId, AuditAction action = null )
        {
            // The caller is not an administrator. This uses the same code and severity as a failed
            // password change, so only the message text tells the two apart.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_CHANGE_USER_PASSWORD_NO_ADMIN");
            ErrorCode = AuditResultCode.UpdateUserFailed;
            WriteAuditRecord(action ?? AuditAction.ChangeUserPassword, AuditResultCode.UpdateUserFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserCreateTransactionFailed
        // Desc: Generates failure audit record when creating a partner
        //          user's transaction fails
        // Parms: 
        //      authServerPartnerUserLoginName is the name of a author server user
        //      lastErrorMessage is the message from the transaction attempt cycle
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserCreateTransactionFailed(
            string authServerPartnerUserLoginName,
            string lastErrorMessage,
            int partnerId,
            int partnerUserId)
        {
            // The login name fills "%1", and the transaction error is appended after a space.
            // Severity is Severe, under TransactionProcessing.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_CREATE_TRANSACTION_FALURE").Replace("%1", authServerPartnerUserLoginName) + " " + lastErrorMessage;
            ErrorCode = AuditResultCode.CreateTransactionFailed;
            WriteAuditRecord(AuditAction.TransactionProcessing, AuditResultCode.CreateTransactionFailed, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeleteFailed
        // Desc: Generates failure audit record when deleting a partner
        //          user fails
        // Parms: 
        //      authServerPartnerUserLoginName is the name of a author server user
        //      lastErrorMessage is the message from the transaction attempt cycle
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeleteFailed( string authServerPartnerUserLoginName, string lastErrorMessage, int partnerId, int partnerUserId )
        {
            // Same layout as the transaction failure, with the name in "%1" and the error
            // appended, but recorded under DeleteUser with DeleteUserFailed.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DELETE_FAILED").Replace("%1", authServerPartnerUserLoginName) + " " + lastErrorMessage;
            ErrorCode = AuditResultCode.DeleteUserFailed;
            WriteAuditRecord(AuditAction.DeleteUser, AuditResultCode.DeleteUserFailed, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeleteOK 
        // Desc: Generates success audit record when a partner user
        //          is deleted
        // Parms: 
        //      authServerPartnerUserLoginName is the name of a author server user
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeleteOK( string authServerPartnerUserLoginName, int partnerId )
        {
            // Only ErrorMsg is set; ErrorCode keeps whatever value it held before this call.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DELETE_OK").Replace("%1", authServerPartnerUserLoginName);
            // The modified-object record does not carry ErrorMsg. It gets string.Empty and the
            // fixed label "User Delete", and the login name is passed as the final argument.
            AuditService.WriteModifiedObjectAuditRecord(AuditResultCode.Success, 
                AuditObjectType.PartnerUser, 
                AuditObjectAction.Delete, 
                AuditAction.DeleteUser, 
                AuditSeverity.Success, 
                AuditType.ServerAuth, 
                string.Empty, 
                "User Delete", 
                IpAddressData, 
                null, 
                null,
                partnerId,
                null,
                authServerPartnerUserLoginName
            );
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeleteRelatedOK
        // Desc: Generates non-error alert when users related items are
        //          successfully deleted.
        // Parms: 
        //      authServerPartnerUserLoginName is the name of a author server user
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeleteRelatedOK( string authServerPartnerUserLoginName, int partnerId )
        {
            // Same as LogPartnerUserDeleteOK: ErrorMsg is set from the related-items template and
            // ErrorCode is not changed.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DELETE_RELATED_OK").Replace("%1", authServerPartnerUserLoginName);

            // Writes exactly the same modified-object record as LogPartnerUserDeleteOK. The audit
            // log therefore cannot tell deletion of the user from deletion of related items; only
            // ErrorMsg differs.
            AuditService.WriteModifiedObjectAuditRecord(AuditResultCode.Success, 
                AuditObjectType.PartnerUser, 
                AuditObjectAction.Delete, 
                AuditAction.DeleteUser, 
                AuditSeverity.Success, 
                AuditType.ServerAuth, 
                string.Empty, 
                "User Delete", 
                IpAddressData, 
                null, 
                null,
                partnerId,
                null,
                authServerPartnerUserLoginName
            );
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeviceDeleteFailed
        // Desc: Generates failure audit record for unsuccesful a partner user's device
        //      deactivation
        // Parms: 
        //      printedSerialNumber is the device serial #
        //      lastErrorMessage is the error message from the delete operation.
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeviceDeleteFailed(
            string printedSerialNumber,
            string lastErrorMessage,
            int partnerId,
            int partnerUserId )
        {
            // The serial number fills "%1", and the delete error is appended after a space. The
            // failure is classed as DatabaseError.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_DELETE_FAILED").Replace("%1", printedSerialNumber) + " " + lastErrorMessage;
            ErrorCode = AuditResultCode.DatabaseError;
            WriteAuditRecord(AuditAction.DeleteDevice, AuditResultCode.DatabaseError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeviceDeleteWrongUser
        // Desc: Generates failure audit record for unsuccesful a partner user's device
        //      deactivation because the owner doesn't match
        // Parms: 
        //      printedSerialNumber is the device serial #
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeviceDeleteWrongUser(
            string printedSerialNumber,
            int partnerId,
            int partnerUserId )
        {
            // The device belongs to a different user. This is reported as DeviceInUse at Severe,
            // under DeleteDevice.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_DELETE_WRONG_USER").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceInUse;
            WriteAuditRecord(AuditAction.DeleteDevice, AuditResultCode.DeviceInUse, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeviceExceedeMaxFailedOTPRequests
        // Desc: Generates non-error alert for OTP validation
        // Parms: 
        //      printedSerialNumber is a user's device serial number
        //      requests is the max requests
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeviceExceedeMaxFailedOTPRequests( string printedSerialNumber, string requests, int partnerId, int partnerUserId )
        {
            // requests is already a string and is inserted as is. Because "%1" is replaced first,
            // a serial number containing "%2" would be rewritten by the second Replace.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_EXCEEDED_MAX_FAILED_OTP_REQUESTS").Replace("%1", printedSerialNumber).Replace("%2", requests);
            ErrorCode = AuditResultCode.MaximumFailedOTPRequestsExceeded;
            // Recorded under OTPValidation at ActionRequired.
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.MaximumFailedOTPRequestsExceeded, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeviceExceededMaxUses
        // Desc: Generates non-error alert for OTP validation if the max card uses are
        //      exceeded
        // Parms: 
        //      printedSerialNumber is a user's device serial number
        //      maxUses is the long val of max uses
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeviceExceededMaxUses( string printedSerialNumber, long maxUses, int partnerId, int partnerUserId )
        {
            // maxUses is formatted with the current culture's default long format, for example 500
            // gives "500".
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_EXCEEDED_MAX_USES").Replace("%1", printedSerialNumber).Replace("%2", maxUses.ToString());
            // When soft fail is on, the same record is still written, with " WARNING ONLY"
            // appended to the end of the text. The code and severity do not change.
            if( SoftFailMaxUsesWarningOnly() )
            {
                // Appended after both placeholders are replaced, so the suffix always ends the
                // message.
                ErrorMsg += " WARNING ONLY";
            }
            ErrorCode = AuditResultCode.MaximumCardUsesExceeded;

            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.MaximumCardUsesExceeded, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeviceFailedOTPValidation
        // Desc: Generates non-error alert for OTP validation
        // Parms: 
        //      errorMessage is the error
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeviceFailedOTPValidation( string errorMessage, int partnerId, int partnerUserId )
        {
            // The caller's text is used as the message directly; no template is looked up.
            ErrorMsg = errorMessage;
            // Every caller of this helper gets MaximumFailedOTPRequestsExceeded at Severe,
            // whatever the errorMessage says.
            ErrorCode = AuditResultCode.MaximumFailedOTPRequestsExceeded;
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.MaximumFailedOTPRequestsExceeded, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeviceInvalid
        // Desc: Generates non-error alert for OTP validation if the device is invalid
        // Parms: 
        //      printedSerialNumber is a user's device serial number
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeviceInvalid( string printedSerialNumber, int partnerId, int partnerUserId )
        {
            // Invalid device during OTP validation, logged at Warning.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_INVALID").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceInvalid;
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.DeviceInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeviceMissing
        // Desc: Generates non-error alert for OTP validation if the device is missing
        // Parms: 
        //      printedSerialNumber is a user's device serial number
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        //      AuditSeverity
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeviceMissing( string printedSerialNumber, int partnerId, int partnerUserId, AuditAction action = null, AuditSeverity severity = AuditSeverity.Warning)
        {
            // The caller may supply the action and severity. When left out, they default to
            // OTPValidation and Warning. The result code is always DeviceNotFound.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_MISSING").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceNotFound;
            WriteAuditRecord(action ?? AuditAction.OTPValidation, AuditResultCode.DeviceNotFound, severity, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeviceTypeInvalid
        // Desc: Generates non-error alert for OTP validation if the device type is missing
        // Parms: 
        //      printedSerialNumber is a user's device serial number
        //      deviceType is the device type
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeviceTypeInvalid( string printedSerialNumber, string deviceType, int partnerId, int partnerUserId )
        {
            // "%1" is the serial number and "%2" is the device type. As in the other
            // two-placeholder helpers, "%1" is replaced first.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_TYPE_INVALID").Replace("%1", printedSerialNumber).Replace("%2", deviceType);
            ErrorCode = AuditResultCode.DeviceTypeInvalid;
            // Logged at Severe, a higher level than the invalid-device case.
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.DeviceTypeInvalid, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDeviceUpdateFailed
        // Desc: Sets the error state when a partner user's device update fails
        // Parms: 
        //      printedSerialNumber is a user's device serial number
        //      lastErrorMessage is the error from the update operation.
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        //      partnerUserId is AuthServerPartnerUser.Id
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDeviceUpdateFailed( string printedSerialNumber, string lastErrorMessage, int partnerId, int partnerUserId, AuditAction action = null, AuditSeverity severity = AuditSeverity.ActionRequired )
        {
            // Only the error state is set. The action and severity parameters are accepted but not
            // used, and no audit record is written.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_UPDATE_FAILED").Replace("%1", printedSerialNumber) + " " + lastErrorMessage;
            ErrorCode = AuditResultCode.DatabaseError;
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserDuplicateLoginName
        // Desc: Generates non-error alert for Partner user login that results in duplicate
        //      LogName
        // Parms: 
        //      ssoIdentity is a user's identification string
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserDuplicateLoginName(
            string ssoIdentity,
            int partnerId )
        {
            // No partner user id exists yet at enrollment, so the record uses a null
            // partnerUserId.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DUPLICATE_LOGIN_NAME").Replace("%1", ssoIdentity);
            ErrorCode = AuditResultCode.InvalidPartnerUserLogin;
            // Recorded under EnrollUser, with InvalidPartnerUserLogin at ActionRequired.
            WriteAuditRecord(AuditAction.EnrollUser, AuditResultCode.InvalidPartnerUserLogin, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, null);
        }

        //------------------------------------------------------------------------------
        // Name: LogPartnerUserEnrollFailed
        // Desc: Generates failure audit record for an unsuccessful partner user
        //      enrollment
        // Parms: 
        //      companyName is the partners compnay name
        //      firstname, lastname, emailAddress are pretty ,explanitory
        //      message is the error message
        //      partnerId is AuthServerPartner.Id ( owner of partnerUser )
        // Return: 
        //      None  
        //------------------------------------------------------------------------------
        private void LogPartnerUserEnrollFailed( string companyName, string firstName, string lastName, string emailAddress, string message, int partnerId )
        {
            // Five placeholders are replaced in order %1 to %5. A value containing a later
            // placeholder, such as a company name with "%3", will be rewritten by a later Replace
            // call. Null values remove their placeholder.
            ErrorMsg = GetSystemMessage("ASAPI_ENROLL_PARTNER_USER_FAILED").Replace("%1", companyName).Replace("%2", firstName).Replace("%3", lastName).Replace("%4", emailAddress).Replace("%5", message);
            ErrorCode = AuditResultCode.EnrollPartnerUserFailed;
            // Logged under EnrollCompany rather than EnrollUser, with no partner user id.
            WriteAuditRecord(AuditAction.EnrollCompany, AuditResultCode.EnrollPartnerUserFailed, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, null);
        }

        #endregion
    }
}
