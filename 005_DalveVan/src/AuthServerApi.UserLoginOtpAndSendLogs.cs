/*
 * Builds the audit messages for partner-user events: enrollment, login, OTP checks, push and SMS
 * delivery, and password recovery. Most methods look up a message template with GetSystemMessage,
 * fill its %1 to %4 placeholders with string.Replace, set the shared ErrorMsg and ErrorCode
 * fields, and pass that text and code to WriteAuditRecord. ErrorMsg is overwritten by every method
 * here and ErrorCode by most, so a caller that reports them must read them right after the log
 * call and before logging anything else. Records include partnerUserId whenever the method
 * receives one; otherwise the shorter WriteAuditRecord overload is used. Delivery-method names in
 * the text come from extension methods in the imported Extensions namespace.
 */
using DalveVan.Extensions;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// Records that the user was enrolled but the notification email failed: %1 gets the login
        /// name, %2 the address, and lastErrorMessage is appended directly with no separator added.
        /// Severity is ActionRequired, not the Severe used by LogPartnerUserEnrollmentFailure.
        /// </summary>
        private void LogPartnerUserEnrollmentEmailFailed(string loginName, string email, string lastErrorMessage, int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ENROLLMENT_OK_EMAIL_FAILED");
            ErrorMsg = ErrorMsg.Replace("%1", loginName);
            ErrorMsg = ErrorMsg.Replace("%2", email);
            ErrorMsg += lastErrorMessage;
            ErrorCode = Constants.AuditResultCode.EnrollUserSendNotificationFailed;
            WriteAuditRecord(Constants.AuditAction.EnrollUser, Constants.AuditResultCode.EnrollUserSendNotificationFailed, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        /// <summary>
        /// Here the error text goes into the %2 placeholder instead of being appended, so where it
        /// appears depends on the template wording. The record is Severe with EnrollUserFailed
        /// under the EnrollUser action.
        /// </summary>
        private void LogPartnerUserEnrollmentFailure(string loginName, string lastErrorMessage, int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ENROLLMENT_FAILURE");
            ErrorMsg = ErrorMsg.Replace("%1", loginName);
            ErrorMsg = ErrorMsg.Replace("%2", lastErrorMessage);
            ErrorCode = Constants.AuditResultCode.EnrollUserFailed;
            WriteAuditRecord(Constants.AuditAction.EnrollUser, Constants.AuditResultCode.EnrollUserFailed, Constants.AuditSeverity.Severe, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        private void LogPartnerUserEnrollmentOK(string loginName, int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ENROLLMENT_OK");
            ErrorMsg = ErrorMsg.Replace("%1", loginName);
            WriteAuditRecord(Constants.AuditAction.EnrollUser, Constants.AuditResultCode.Success, Constants.AuditSeverity.Success, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        /// <summary>
        /// Logs a company enrollment under the EnrollCompany action, not EnrollUser. Four
        /// substitutions run in order: company name, first name, last name, email address.
        /// </summary>
        private void LogPartnerUserEnrollOK(string companyName, string firstName, string lastName, string emailAddress, int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_ENROLL_PARTNER_OK");
            ErrorMsg = ErrorMsg.Replace("%1", companyName);
            ErrorMsg = ErrorMsg.Replace("%2", firstName);
            ErrorMsg = ErrorMsg.Replace("%3", lastName);
            ErrorMsg = ErrorMsg.Replace("%4", emailAddress);
            ErrorCode = Constants.AuditResultCode.Success;
            WriteAuditRecord(Constants.AuditAction.EnrollCompany, Constants.AuditResultCode.Success, Constants.AuditSeverity.Success, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        
        private void LogPartnerUserEventOTPOK(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_EVENT_OTP_OK");
            ErrorMsg = ErrorMsg.Replace("%1", printedSerialNumber);
            ErrorCode = Constants.AuditResultCode.Success;
        }
        /// <summary>
        /// Reports an event-based OTP that fell outside the accepted window. windowSize is a short
        /// rendered with ToString, so a size of 10 appears as "10" in %3. It is logged as
        /// OTPInvalid at Warning under OTPValidation.
        /// </summary>
        private void LogPartnerUserEventOTPOutsideWindow(string printedSerialNumber, string authOtp, short windowSize, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_EVENT_OTP_OUTSIDE_WINDOW");
            ErrorMsg = ErrorMsg.Replace("%1", printedSerialNumber);
            ErrorMsg = ErrorMsg.Replace("%2", authOtp);
            ErrorMsg = ErrorMsg.Replace("%3", windowSize.ToString());
            ErrorCode = Constants.AuditResultCode.OTPInvalid;
            WriteAuditRecord(Constants.AuditAction.OTPValidation, Constants.AuditResultCode.OTPInvalid, Constants.AuditSeverity.Warning, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// The template is followed by one space and then lastErrorMessage. If lastErrorMessage is
        /// empty, the message ends with that trailing space.
        /// </summary>
        private void LogPartnerUserFindUserFailed(string lastErrorMessage, int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FINDUSER_FAILED") + " " + lastErrorMessage;
            ErrorCode = Constants.AuditResultCode.FindUsersFailed;
            WriteAuditRecord(Constants.AuditAction.FindUsers, Constants.AuditResultCode.FindUsersFailed, Constants.AuditSeverity.Severe, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        
        /// <summary>
        /// Uses the same result code and action as the cancel variant below but at Warning
        /// severity, whereas the cancel variant uses Information.
        /// </summary>
        private void LogPartnerUserHasNoRegisteredPushDevices(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_HAS_NO_REGISTERED_PUSH_DEVICES");
            ErrorCode = Constants.AuditResultCode.NoPushTokenForUser;
            WriteAuditRecord(Constants.AuditAction.SendPushMessage, Constants.AuditResultCode.NoPushTokenForUser, Constants.AuditSeverity.Warning, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// Shares NoPushTokenForUser and the SendPushMessage action with the method above. Only the
        /// message key and the Information severity differ, so audit queries must look at severity
        /// or text to tell the two apart.
        /// </summary>
        private void LogPartnerUserHasNoRegisteredPushDevicesToCancel(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_HAS_NO_REGISTERED_PUSH_DEVICES_TO_CANCEL");
            ErrorCode = Constants.AuditResultCode.NoPushTokenForUser;
            WriteAuditRecord(Constants.AuditAction.SendPushMessage, Constants.AuditResultCode.NoPushTokenForUser, Constants.AuditSeverity.Information, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// An auth id that does not match is recorded as BogusOTP under the AuthVerifyPushLogin
        /// action. The supplied value is echoed into %1 of the message.
        /// </summary>
        private void LogPartnerUserInvalidAuthId(string authOtp, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_INVALID_AUTHID");
            ErrorMsg = ErrorMsg.Replace("%1", authOtp);
            ErrorCode = Constants.AuditResultCode.BogusOTP;
            WriteAuditRecord(Constants.AuditAction.AuthVerifyPushLogin, Constants.AuditResultCode.BogusOTP, Constants.AuditSeverity.Warning, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// action is a reference type, so null is its only usable default; when omitted, the record
        /// is filed under SendPushMessage. No partnerUserId is available, so the shorter
        /// WriteAuditRecord overload is used.
        /// </summary>
        private void LogPartnerUserLoginDeviceFailure(int partnerId, Constants.AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_DEVICE_FAILURE");
            ErrorCode = Constants.AuditResultCode.PartnerUserLoginFailed;
            if (action == null)
                action = Constants.AuditAction.SendPushMessage;
            WriteAuditRecord(action, Constants.AuditResultCode.PartnerUserLoginFailed, Constants.AuditSeverity.Warning, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        private void LogPartnerUserLoginFailure(string authServerPartnerUserLoginName, int partnerId, Constants.AuditAction action = null, Constants.AuditSeverity severity = Constants.AuditSeverity.Severe, Constants.AuditResultCode resultCode = null)
        {
            // Defaults when only the login name and partnerId are given: action OTPValidation,
            // severity Severe, result PartnerUserLoginFailed. ErrorCode ends up equal to the
            // audited result code.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_FALURE");
            ErrorMsg = ErrorMsg.Replace("%1", authServerPartnerUserLoginName);
            // ErrorCode is assigned before resultCode receives its default further down, so this
            // branch supplies the same default itself. Either way, ErrorCode equals the code
            // written to the audit record.
            if (resultCode == null)
                ErrorCode = Constants.AuditResultCode.PartnerUserLoginFailed;
            else
                ErrorCode = resultCode;
            if (action == null)
                action = Constants.AuditAction.OTPValidation;
            if (resultCode == null)
                resultCode = Constants.AuditResultCode.PartnerUserLoginFailed;
            WriteAuditRecord(action, resultCode, severity, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        /// <summary>
        /// This uses the same message key as LogPartnerUserNotInSyleLioMismatch, but its defaults
        /// are login-failure ones: PartnerUserLoginFailed and OTPValidation.
        /// </summary>
        private void LogPartnerUserNotFound(string authServerPartnerUserLoginName, int partnerId, Constants.AuditAction action = null, Constants.AuditSeverity severity = Constants.AuditSeverity.Severe, Constants.AuditResultCode resultCode = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_NOT_IN_SYLELIO_MISMATCH");
            ErrorMsg = ErrorMsg.Replace("%1", authServerPartnerUserLoginName);
            // The null handling mirrors LogPartnerUserLoginFailure. ErrorCode is set first, then
            // resultCode is defaulted for the audit record, and both end up holding the same code.
            if (resultCode == null)
                ErrorCode = Constants.AuditResultCode.PartnerUserLoginFailed;
            else
                ErrorCode = resultCode;
            if (action == null)
                action = Constants.AuditAction.OTPValidation;
            if (resultCode == null)
                resultCode = Constants.AuditResultCode.PartnerUserLoginFailed;
            WriteAuditRecord(action, resultCode, severity, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        /// <summary>
        /// Password expiry is filed as LoginFailed with ActionRequired severity, not the Severe
        /// default of the general login-failure logger. It carries partnerUserId because the method
        /// receives it.
        /// </summary>
        private void LogPartnerUserLoginFailurePasswordExpired(string authServerPartnerUserLoginName, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_FALURE_PASSWORD_EXPIRED");
            ErrorMsg = ErrorMsg.Replace("%1", authServerPartnerUserLoginName);
            ErrorCode = Constants.AuditResultCode.PartnerUserLoginFailedPasswordExpired;
            WriteAuditRecord(Constants.AuditAction.LoginFailed, Constants.AuditResultCode.PartnerUserLoginFailedPasswordExpired, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// Success is logged under DirectoryAuthentication with Information severity rather than
        /// Success severity. The text comes from a page-style message key rather than an ASAPI_
        /// key.
        /// </summary>
        private void LogPartnerUserLoginSucceded(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("frmTitleEnterOTP_aspxMsgLoginOK");
            ErrorCode = Constants.AuditResultCode.Success;
            WriteAuditRecord(Constants.AuditAction.DirectoryAuthentication, Constants.AuditResultCode.Success, Constants.AuditSeverity.Information, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// A missing login during enrollment is recorded as InvalidPartnerUserLogin under
        /// EnrollUser. If loginName is null, string.Replace treats the null replacement as empty
        /// and simply removes %1.
        /// </summary>
        private void LogPartnerUserLoginMissing(string loginName, int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_MISSING");
            ErrorMsg = ErrorMsg.Replace("%1", loginName);
            ErrorCode = Constants.AuditResultCode.InvalidPartnerUserLogin;
            WriteAuditRecord(Constants.AuditAction.EnrollUser, Constants.AuditResultCode.InvalidPartnerUserLogin, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        
        private void LogPartnerUserMatrixOTPInvalid(string printedSerialNumber, string authOtp, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_MATRIX_OTP_INVALID");
            ErrorMsg = ErrorMsg.Replace("%1", printedSerialNumber);
            ErrorMsg = ErrorMsg.Replace("%2", authOtp);
            ErrorCode = Constants.AuditResultCode.OTPInvalid;
        }
        private void LogPartnerUserMatrixOTPOK(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_MATRIX_OTP_OK");
            ErrorMsg = ErrorMsg.Replace("%1", printedSerialNumber);
            ErrorCode = Constants.AuditResultCode.Success;
        }
        
        /// <summary>
        /// No challenge devices is logged at Information under CreateServerChallenge, while
        /// LogPartnerUserNoDevices defaults to Severe.
        /// </summary>
        private void LogPartnerUserNoChallengeDevices(string authServerPartnerUserLoginName, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_NO_CHALLENGE_DEVICES");
            ErrorMsg = ErrorMsg.Replace("%1", authServerPartnerUserLoginName);
            ErrorCode = Constants.AuditResultCode.NoChallengeDevicesDefined;
            WriteAuditRecord(Constants.AuditAction.CreateServerChallenge, Constants.AuditResultCode.NoChallengeDevicesDefined, Constants.AuditSeverity.Information, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// action defaults to CreateServerChallenge when null. severity defaults to Severe, but
        /// callers can pass another value. The result code is NoDevicesDefined whatever the
        /// arguments.
        /// </summary>
        private void LogPartnerUserNoDevices(string authServerPartnerUserLoginName, int partnerId, int partnerUserId, Constants.AuditAction action = null, Constants.AuditSeverity severity = Constants.AuditSeverity.Severe)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_NO_DEVICES");
            ErrorMsg = ErrorMsg.Replace("%1", authServerPartnerUserLoginName);
            ErrorCode = Constants.AuditResultCode.NoDevicesDefined;
            if (action == null)
                action = Constants.AuditAction.CreateServerChallenge;
            WriteAuditRecord(action, Constants.AuditResultCode.NoDevicesDefined, severity, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// Defaults here are password-update ones: result UpdateUserFailed and action
        /// ChangeUserPassword. Severity is fixed at ActionRequired, with no parameter to change it.
        /// As in the login loggers, ErrorCode is set before resultCode is defaulted, so both paths
        /// yield the same code.
        /// </summary>
        private void LogPartnerUserNotInSyleLioMismatch(string username, int partnerId, Constants.AuditAction action = null, Constants.AuditResultCode resultCode = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_NOT_IN_SYLELIO_MISMATCH");
            ErrorMsg = ErrorMsg.Replace("%1", username);
            if (resultCode == null)
                ErrorCode = Constants.AuditResultCode.UpdateUserFailed;
            else
                ErrorCode = resultCode;
            if (action == null)
                action = Constants.AuditAction.ChangeUserPassword;
            if (resultCode == null)
                resultCode = Constants.AuditResultCode.UpdateUserFailed;
            WriteAuditRecord(action, resultCode, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        /// <summary>
        /// OCRA success is written to the audit log under OTPValidation with Success severity and
        /// the token serial in %1.
        /// </summary>
        private void LogPartnerUserOCRAOTPOK(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_OCRA_OTP_OK");
            ErrorMsg = ErrorMsg.Replace("%1", printedSerialNumber);
            ErrorCode = Constants.AuditResultCode.Success;
            WriteAuditRecord(Constants.AuditAction.OTPValidation, Constants.AuditResultCode.Success, Constants.AuditSeverity.Success, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// Same shape as the event-OTP window failure, but no window size is passed, so only the
        /// serial and the OTP are substituted.
        /// </summary>
        private void LogPartnerUserOCRAOTPOutsideWindow(string printedSerialNumber, string authOtp, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_OCRA_OTP_OUTSIDE_WINDOW");
            ErrorMsg = ErrorMsg.Replace("%1", printedSerialNumber);
            ErrorMsg = ErrorMsg.Replace("%2", authOtp);
            ErrorCode = Constants.AuditResultCode.OTPInvalid;
            WriteAuditRecord(Constants.AuditAction.OTPValidation, Constants.AuditResultCode.OTPInvalid, Constants.AuditSeverity.Warning, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        private void LogPartnerUserOTPInvalid(string authOtp, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_OTP_INVALID");
            ErrorMsg = ErrorMsg.Replace("%1", authOtp);
            ErrorCode = Constants.AuditResultCode.OTPInvalid;
        }
        
        /// <summary>
        /// An unusable app name is classified as SendOTPInvalidDeliveryMethod at Severe under
        /// SendPushMessage.
        /// </summary>
        private void LogPartnerUserPushMessageInvalidAppName(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_PUSH_MESSAGE_INVALID_APPNAME");
            ErrorCode = Constants.AuditResultCode.SendOTPInvalidDeliveryMethod;
            WriteAuditRecord(Constants.AuditAction.SendPushMessage, Constants.AuditResultCode.SendOTPInvalidDeliveryMethod, Constants.AuditSeverity.Severe, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// %1 is filled with a fixed explanation instead of a caller value. The record is filed
        /// under CancelPushMessage rather than SendPushMessage.
        /// </summary>
        private void LogPartnerUserPushMessageInvalidEndpoint(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_PUSH_MESSAGE_INVALID_ENDPOINT");
            ErrorMsg = ErrorMsg.Replace("%1", "Server.PushServerEndPoint missing");
            ErrorCode = Constants.AuditResultCode.SendOTPInvalidDeliveryMethod;
            WriteAuditRecord(Constants.AuditAction.CancelPushMessage, Constants.AuditResultCode.SendOTPInvalidDeliveryMethod, Constants.AuditSeverity.Severe, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        private void LogPartnerUserPushOK(string tokenType, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_PUSH_OK");
            ErrorMsg = ErrorMsg.Replace("%1", tokenType.ConvertPushDeliveryMethodToString());
            ErrorCode = Constants.AuditResultCode.Success;
        }
        /// <summary>
        /// Missing contact data for device activation is split by channel: EmailSendError here and
        /// SMSSendError in the SMS variant, both at ActionRequired under SendDeviceActivation.
        /// </summary>
        private void LogPartnerUserSendActivationEmailNoEmailAddress(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_EMAIL_NO_EMAILADDR");
            ErrorCode = Constants.AuditResultCode.EmailSendError;
            WriteAuditRecord(Constants.AuditAction.SendDeviceActivation, Constants.AuditResultCode.EmailSendError, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        private void LogPartnerUserSendActivationSMSNoMobilePhone(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_NO_MOBILEPHONE");
            ErrorCode = Constants.AuditResultCode.SMSSendError;
            WriteAuditRecord(Constants.AuditAction.SendDeviceActivation, Constants.AuditResultCode.SMSSendError, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        
        /// <summary>
        /// ErrorMsg keeps only the template text, while the audit record receives the template plus
        /// the delivery method, URL and errorMessage. Example: deliveryMethod "Sms", authServerUrl
        /// "u" and errorMessage "timeout" make the audited text end with " Delivery Method=Sms
        /// URL=u timeout". action defaults to SendPushMessage.
        /// </summary>
        private void LogPartnerUserSendOTPSMSFailed(string deliveryMethod, string authServerUrl, string errorMessage, int partnerId, int partnerUserId, Constants.AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED");
            ErrorCode = Constants.AuditResultCode.SMSSendError;
            if (action == null)
                action = Constants.AuditAction.SendPushMessage;
            WriteAuditRecord(action, Constants.AuditResultCode.SMSSendError, Constants.AuditSeverity.Severe, Constants.AuditType.ServerAuth, ErrorMsg + " Delivery Method=" + deliveryMethod + " URL=" + authServerUrl + " " + errorMessage, partnerId, partnerUserId);
        }
        /// <summary>
        /// action defaults to SendPushMessage when null. The record is SMSSendError at
        /// ActionRequired, whereas the general SMS failure above is Severe.
        /// </summary>
        private void LogPartnerUserSendOTPSMSFailedInvalidProvider(int partnerId, int partnerUserId, Constants.AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_SMS_FAILED_INVALID_PROVIDER");
            ErrorCode = Constants.AuditResultCode.SMSSendError;
            if (action == null)
                action = Constants.AuditAction.SendPushMessage;
            WriteAuditRecord(action, Constants.AuditResultCode.SMSSendError, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// %1 is set to the literal OK, and the rest comes from the internal id, the phone number
        /// and the delivery method name.
        /// </summary>
        private void LogPartnerUserSendOTPSMSOK(ElnoLia.TwilioServer.PhoneCall call, Twilio.Rest.Api.V2010.Account.MessageResource message, string internalId, string cellPhone, Enums.SendOtpDeliveryMethod deliveryMethod, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_SMS_OK");
            ErrorMsg = ErrorMsg.Replace("%1", "OK");
            ErrorMsg = ErrorMsg.Replace("%2", internalId);
            ErrorMsg = ErrorMsg.Replace("%3", cellPhone);
            ErrorMsg = ErrorMsg.Replace("%4", deliveryMethod.ConvertSmsDeliveryMethodToString());

            // A provider status is appended only for Call and Sms, reading call or message
            // respectively. Example: Sms with message null adds " Sms Status=null". Any other
            // delivery method adds no suffix.
            if (deliveryMethod == Enums.SendOtpDeliveryMethod.Call)
                ErrorMsg += " PhoneCall Status=" + (call != null ? call.Status.ToString() : "null");
            else if (deliveryMethod == Enums.SendOtpDeliveryMethod.Sms)
                ErrorMsg += " Sms Status=" + (message != null ? message.Status.ToString() : "null");

            ErrorCode = Constants.AuditResultCode.Success;
            WriteAuditRecord(Constants.AuditAction.SendOTP, Constants.AuditResultCode.Success, Constants.AuditSeverity.Success, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// No email on file during a password change is logged as
        /// PartnerUserSendPasswordEmailFailed at ActionRequired under ChangeUserPassword.
        /// </summary>
        private void LogPartnerUserSendPasswordChangeFailedNoEmail(string loginName, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_PASSWORD_CHANGE_FAILED_NO_EMAIL");
            ErrorMsg = ErrorMsg.Replace("%1", loginName);
            ErrorCode = Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed;
            WriteAuditRecord(Constants.AuditAction.ChangeUserPassword, Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// The forgot-password page message, a space and errorMessage form the text. action
        /// defaults to ChangeUserPassword when null.
        /// </summary>
        private void LogPartnerUserSendPasswordEmailFailed(string errorMessage, int partnerId, int partnerUserId, Constants.AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("frmTitleForgotPassword_aspxMsgExceptionSendEmail") + " " + errorMessage;
            ErrorCode = Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed;
            if (action == null)
                action = Constants.AuditAction.ChangeUserPassword;
            WriteAuditRecord(action, Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// No template is used: errorMessage becomes ErrorMsg verbatim. The result is DatabaseError
        /// at Severe under PasswordRecovery whatever the message says.
        /// </summary>
        private void LogPartnerUserSendPasswordRecoveryFailed(string errorMessage, int partnerId, int partnerUserId)
        {
            ErrorMsg = errorMessage;
            ErrorCode = Constants.AuditResultCode.DatabaseError;
            WriteAuditRecord(Constants.AuditAction.PasswordRecovery, Constants.AuditResultCode.DatabaseError, Constants.AuditSeverity.Severe, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// Bad credentials during recovery are only a Warning. The record carries no partnerUserId,
        /// since the method receives none.
        /// </summary>
        private void LogPartnerUserSendPasswordRecoveryFailedBadCredentials(string loginName, int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_FAILED_BAD_CREDS");
            ErrorMsg = ErrorMsg.Replace("%1", loginName);
            ErrorCode = Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed;
            WriteAuditRecord(Constants.AuditAction.PasswordRecovery, Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed, Constants.AuditSeverity.Warning, Constants.AuditType.ServerAuth, ErrorMsg, partnerId);
        }
        /// <summary>
        /// No admin to contact and no email address during recovery share the result code and
        /// ActionRequired severity; only the message key differs.
        /// </summary>
        private void LogPartnerUserSendPasswordRecoveryFailedNoAdmin(string loginName, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_NO_ADMIN");
            ErrorMsg = ErrorMsg.Replace("%1", loginName);
            ErrorCode = Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed;
            WriteAuditRecord(Constants.AuditAction.PasswordRecovery, Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        private void LogPartnerUserSendPasswordRecoveryFailedNoEmail(string loginName, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_PASSWORD_RECOVERY_FAILED_NO_EMAIL");
            ErrorMsg = ErrorMsg.Replace("%1", loginName);
            ErrorCode = Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed;
            WriteAuditRecord(Constants.AuditAction.PasswordRecovery, Constants.AuditResultCode.PartnerUserSendPasswordEmailFailed, Constants.AuditSeverity.ActionRequired, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        private void LogPartnerUserSendPushFailedNotSupported(string deliveryMethod, int partnerId, int partnerUserId)
        {
            // %1 receives the unsupported delivery method string exactly as passed.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_PUSH_FAILED_NOT_SUPPORTED");
            ErrorMsg = ErrorMsg.Replace("%1", deliveryMethod);
            ErrorCode = Constants.AuditResultCode.PushFailure;
            // The result code is PushFailure, and the severity passed is Severe.
            WriteAuditRecord(Constants.AuditAction.SendPushMessage, Constants.AuditResultCode.PushFailure, Constants.AuditSeverity.Severe, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// Builds the push success text from the SEND_PUSH_OK template: %1 is set to OK, %3 to the
        /// phone number and %4 to the name from ConvertPushDeliveryMethodToString(false). For
        /// PushVoice, a phone call status is appended, shown as "null" when call is null.
        /// </summary>
        private void LogPartnerUserSendPushOK(ElnoLia.TwilioServer.PhoneCall call, Twilio.Rest.Api.V2010.Account.MessageResource messageResource, string cellPhone, Enums.SendPushMessageDeliveryMethod deliveryMethod, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_PUSH_OK");
            ErrorMsg = ErrorMsg.Replace("%1", "OK");
            ErrorMsg = ErrorMsg.Replace("%3", cellPhone);
            ErrorMsg = ErrorMsg.Replace("%4", deliveryMethod.ConvertPushDeliveryMethodToString(false));

            if (deliveryMethod == Enums.SendPushMessageDeliveryMethod.PushVoice)
                ErrorMsg += " PhoneCall Status=" + (call != null ? call.Status.ToString() : "null");

            if (deliveryMethod == Enums.SendPushMessageDeliveryMethod.PushVoice)
                ErrorMsg += " Sms Status=" + (messageResource != null ? messageResource.Status.ToString() : "null");

            ErrorCode = Constants.AuditResultCode.Success;
            WriteAuditRecord(Constants.AuditAction.SendPushMessage, Constants.AuditResultCode.Success, Constants.AuditSeverity.Success, Constants.AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
    }
}
