/*
 * These methods turn outcomes of OTP checks, transactions, user updates, message delivery, device
 * lookups and database calls into a text message and a result code. Each one overwrites the shared
 * ErrorMsg and ErrorCode, so when several run in one request, the values from the last call are
 * the ones left. Most messages come from GetSystemMessage templates whose %1, %2 and %3
 * placeholders are filled by chained Replace calls. Every method except LogPartnerUserTimeOTP then
 * writes a ServerAuth audit record through WriteAuditRecord, reusing the message and code it just
 * set.
 */
using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Enums;
using DalveVan.Extensions;
using System;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Web;
namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// Puts the printed serial number in %1 and the rejected OTP in %2, then records OTPInvalid
        /// with Warning severity under the OTPValidation action.
        /// </summary>
        private void LogPartnerUserTempOTPInvalid(string printedSerialNumber, string authOtp, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TEMP_OTP_INVALID.ToString()).Replace("%1", printedSerialNumber).Replace("%2", authOtp);
            ErrorCode = AuditResultCode.OTPInvalid;
            // Record an audit trail
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.OTPInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// The drift window arrives already formatted as a string and fills %2. TimeDriftInvalid is
        /// used both for ErrorCode and for the audit record.
        /// </summary>
        private void LogPartnerUserTimeDriftLow(string printedSerialNumber, string timeDriftWindow, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TIME_DRIFT_LOW.ToString()).Replace("%1", printedSerialNumber).Replace("%2", timeDriftWindow);
            ErrorCode = AuditResultCode.TimeDriftInvalid;
            // Record an audit trail
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.TimeDriftInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Picks the success message by comparing two time-step counters and returns the matching
        /// severity. It writes no audit record itself, so the returned severity is the only sign of
        /// drift besides the message text.
        /// </summary>
        private AuditSeverity LogPartnerUserTimeOTP(string printedSerialNumber, long timeCounterCurrent, long timeCounter, int partnerId, int partnerUserId)
        {
            AuditSeverity logSeverity;
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TIME_OTP_OK.ToString()).Replace("%1", printedSerialNumber);
            logSeverity = AuditSeverity.Success;
            // A current counter below the accepted counter means the OTP came from a later time
            // step. For example, current 1000 and accepted 1001 gives the positive-drift message
            // and Warning. Current 1002 and accepted 1001 gives the negative-drift message. Equal
            // counters keep the plain OK message and Success.
            if (timeCounterCurrent < timeCounter)
            {
                ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TIME_OTP_OK_WITH_POS_DRIFT.ToString()).Replace("%1", printedSerialNumber);
                logSeverity = AuditSeverity.Warning;
            }
            else if (timeCounterCurrent > timeCounter)
            {
                ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TIME_OTP_OK_WITH_NEG_DRIFT.ToString()).Replace("%1", printedSerialNumber);
                logSeverity = AuditSeverity.Warning;
            }
            // Drift changes only the message and severity, and the result code stays Success in
            // all three branches.
            ErrorCode = AuditResultCode.Success;
            return logSeverity;
        }

        /// <summary>
        /// Fills three placeholders: serial number, OTP and the counter, which is already a string.
        /// </summary>
        private void LogPartnerUserTimeOTPAlreadyUsed(string printedSerialNumber, string authOtp, string timeCounter, string lastErrorMessage, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TIME_OTP_ALREADY_USED.ToString()).Replace("%1", printedSerialNumber).Replace("%2", authOtp).Replace("%3", timeCounter);
            // The extra reason is added after a single space only when it has text, so a null or
            // empty value leaves the template message as it is.
            if (!string.IsNullOrEmpty(lastErrorMessage))
            {                // Append more specific failure reason
                ErrorMsg += " " + lastErrorMessage;
            }
            ErrorCode = AuditResultCode.OTPInvalid;
            // Record an audit trail
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.OTPInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Same shape as the invalid-OTP log but uses the outside-window template, and still
        /// reports OTPInvalid with Warning.
        /// </summary>
        private void LogPartnerUserTimeOTPOutsideWindow(string printedSerialNumber, string authOtp, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TIME_OTP_OUTSIDE_WINDOW.ToString()).Replace("%1", printedSerialNumber).Replace("%2", authOtp);
            ErrorCode = AuditResultCode.OTPInvalid;
            // Record an audit trail
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.OTPInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Writes a diagnostic line comparing the submitted OTP with the calculated one. The key
        /// itself appears as "***", and at most a SHA-256 fingerprint of the decrypted key is
        /// included.
        /// </summary>
        private void LogPartnerUserTimeOTPdebug(KeyManagement km, OTPShaEnum hmacSha, string printedSerialNumber, string authOtp, string resultOtp, string secretKey, string timeCounter, string lastErrorMessage, int partnerId, int partnerUserId)
        {
            // When secretKey is null, this placeholder text is logged in the keySha256 field and
            // no decryption is attempted.
            String resultKeyHex = "hex key";
            if (secretKey != null)
            {
                // Sets the byte length handed to decryption from the hash choice: 20 by default,
                // 32 for Sha256, 64 for Sha512. Any other enum value keeps 20.
                int keyByteLength = 20;
                switch (hmacSha)
                {
                    case OTPShaEnum.Sha256:
                        keyByteLength = 32;
                        break;
                    case OTPShaEnum.Sha512:
                        keyByteLength = 64;
                        break;
                }
                byte[] decryptedSecretKey;
                // The provider chooses the path. SyleLioLocal uses LocalDec, any other non-default
                // provider uses RemoteDec, and the enum's default value treats the stored string's
                // bytes as the key.
                if (km.KeyProvider == KeyManagementProviderEnum.SyleLioLocal)
                {
                    decryptedSecretKey = km.LocalDec(secretKey.ToByte(), keyByteLength);
                }
                else if (km.KeyProvider != default(KeyManagementProviderEnum))
                {
                    decryptedSecretKey = km.RemoteDec(secretKey.ToByte(), keyByteLength);
                }
                else
                {
                    // In the default-provider branch, the bytes from ToByte are copied into a new
                    // array of the same length, and keyByteLength is not applied.
                    decryptedSecretKey = new byte[secretKey.ToByte().Length];
                    Array.Copy(secretKey.ToByte(), decryptedSecretKey, secretKey.ToByte().Length);
                }
                // Log only a fingerprint of the key, never the key itself
                using (SHA256 sha = SHA256.Create())
                {
                    // Only this hash, converted to hex, reaches ErrorMsg. The SHA256 instance is
                    // disposed by the using block.
                    resultKeyHex = sha.ComputeHash(decryptedSecretKey).ToHex();
                }
            }
            // Field order is fixed: serial, masked key, key hash, hash algorithm, counter,
            // submitted OTP, calculated OTP. Anything parsing this text depends on it.
            ErrorMsg = string.Format("psn={0}  key={1} keySha256={2} sha={3} counter={4} otpvalidate={5} calculatedotp={6}", printedSerialNumber, "***", resultKeyHex, hmacSha, timeCounter, authOtp, resultOtp);
            ErrorCode = AuditResultCode.OTPInvalid;
            // Record an audit trail
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.OTPInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// The free-form message fills %1 and the approval code fills %2, recorded as a Success
        /// under TransactionProcessing.
        /// </summary>
        private void LogPartnerUserTransactionAddedOK(string message, string approvalCode, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TRANSACTION_ADDED_OK.ToString()).Replace("%1", message).Replace("%2", approvalCode);
            ErrorCode = AuditResultCode.Success;
            // Record an audit trail
            WriteAuditRecord(AuditAction.TransactionProcessing, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Everything after partnerId is optional. A null action falls back to FindDevice, a null
        /// result code to BogusUniqueDeviceId, and severity defaults to Severe. partnerUserId may
        /// be null and is passed through unchanged.
        /// </summary>
        private void LogPartnerUserUniqueDeviceMissing(string uniqueId, int partnerId, int? partnerUserId = null, AuditAction action = null, AuditSeverity severity = AuditSeverity.Severe, AuditResultCode resultCode = null)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_UNIQUE_DEVICE_MISSING.ToString()).Replace("%1", uniqueId);
            // The same null fallback is applied again in the audit call below, so ErrorCode and
            // the recorded result code always agree.
            ErrorCode = resultCode ?? AuditResultCode.BogusUniqueDeviceId;
            // Record an audit trail
            WriteAuditRecord(action ?? AuditAction.FindDevice, resultCode ?? AuditResultCode.BogusUniqueDeviceId, severity, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        private void LogPartnerUserUpdateFailed(string loginName, string lastErrorMessage, int partnerId, int partnerUserId)
        {
            // The last error text is always appended after a space. A null value concatenates as
            // empty and leaves a trailing space.
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_UPDATE_FAILED.ToString()).Replace("%1", loginName) + " " + lastErrorMessage;
            ErrorCode = AuditResultCode.UpdateUserFailed;
            // Record an audit trail
            WriteAuditRecord(AuditAction.UpdateUser, AuditResultCode.UpdateUserFailed, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Success counterpart of the update-failed log, using the same UpdateUser action with
        /// Success severity.
        /// </summary>
        private void LogPartnerUserUpdateOK(string loginName, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_UPDATE_OK.ToString()).Replace("%1", loginName);
            ErrorCode = AuditResultCode.Success;
            // Record an audit trail
            WriteAuditRecord(AuditAction.UpdateUser, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Uses a fixed template with no placeholders and records the mismatch as Severe under
        /// TransactionProcessing.
        /// </summary>
        private void LogPartnerUserUpdateTransactionApprovalCodeMismatch(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.UTI_TRANSACTION_APPROVAL_MISMATCH.ToString());
            ErrorCode = AuditResultCode.UpdateTransactionApprovalCodeMismatch;
            // Record an audit trail
            WriteAuditRecord(AuditAction.TransactionProcessing, AuditResultCode.UpdateTransactionApprovalCodeMismatch, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

        /// <summary>
        /// No placeholders. The result code recorded is UpdateTransactionReferenceCodeNotSpecified,
        /// the same one used by the reference-not-specified log below.
        /// </summary>
        private void LogPartnerUserUpdateTransactionApprovalCodeNotSpecified(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.UTI_TRANSACTION_APPROVAL_CODE_NOT_SPECIFIED.ToString());
            ErrorCode = AuditResultCode.UpdateTransactionReferenceCodeNotSpecified;
            // Record an audit trail
            WriteAuditRecord(AuditAction.TransactionProcessing, AuditResultCode.UpdateTransactionReferenceCodeNotSpecified, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

        /// <summary>
        /// The reference code that was looked up fills %1, so the audit record shows which
        /// reference was not found.
        /// </summary>
        private void LogPartnerUserUpdateTransactionReferenceNotFound(string transactionReferenceCode, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.UTI_TRANSACTION_REFERENCE_NOT_FOUND.ToString()).Replace("%1", transactionReferenceCode);
            ErrorCode = AuditResultCode.UpdateTransactionReferenceCodeNotFound;
            // Record an audit trail
            WriteAuditRecord(AuditAction.TransactionProcessing, AuditResultCode.UpdateTransactionReferenceCodeNotFound, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

        /// <summary>
        /// Fixed message with no placeholders, recorded as Severe.
        /// </summary>
        private void LogPartnerUserUpdateTransactionReferenceNotSpecified(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.UTI_TRANSACTION_REFERENCE_NOT_SPECIFIED.ToString());
            ErrorCode = AuditResultCode.UpdateTransactionReferenceCodeNotSpecified;
            // Record an audit trail
            WriteAuditRecord(AuditAction.TransactionProcessing, AuditResultCode.UpdateTransactionReferenceCodeNotSpecified, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

        /// <summary>
        /// Rejected selects the rejected template, and every other status value selects the
        /// approved template. Either way the reference code fills %1 and the outcome is recorded as
        /// Success.
        /// </summary>
        private void LogPartnerUserUpdateTransactionStatusCompleted(AuthServerTransactionStatusEnum transactionStatus, string transactionReferenceCode, int partnerId, int partnerUserId)
        {

            ErrorMsg = transactionStatus == AuthServerTransactionStatusEnum.Rejected ?
                    GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TRANSACTION_STATUS_REJECTED_OK.ToString()).Replace("%1", transactionReferenceCode) :
                    GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_TRANSACTION_STATUS_APPROVED_OK.ToString()).Replace("%1", transactionReferenceCode);

            ErrorCode = AuditResultCode.Success;
            // Record an audit trail
            WriteAuditRecord(AuditAction.TransactionProcessing, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

        /// <summary>
        /// Fixed message. Records UpdateTransactionStatusFailed as Severe.
        /// </summary>
        private void LogPartnerUserUpdateTransactionStatusFailed(int partnerId, int partnerUserId)
        {

            ErrorMsg = GetSystemMessage(AuthServerApiMessages.UPDATE_TRANSACTION_STATUS_FAILED.ToString());
            ErrorCode = AuditResultCode.UpdateTransactionStatusFailed;
            // Record an audit trail
            WriteAuditRecord(AuditAction.TransactionProcessing, AuditResultCode.UpdateTransactionStatusFailed, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

        /// <summary>
        /// Fixed message for a status value that is not accepted, recorded as Severe under
        /// TransactionProcessing.
        /// </summary>
        private void LogPartnerUserUpdateTransactionStatusInvalid(int partnerId, int partnerUserId)
        {

            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_UPDATE_TRANSACTION_STATUS_INVALID.ToString());
            ErrorCode = AuditResultCode.UpdateTransactionStatusInvalid;
            // Record an audit trail
            WriteAuditRecord(AuditAction.TransactionProcessing, AuditResultCode.UpdateTransactionStatusInvalid, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

        /// <summary>
        /// The caller's text becomes ErrorMsg without any template. It is recorded under
        /// SendDeviceActivation with ActionRequired severity.
        /// </summary>
        private void LogEmailSendError(string message, int partnerId, int partnerUserId)
        {
            ErrorMsg = message;
            ErrorCode = AuditResultCode.EmailSendError;
            // Record an audit trail
            WriteAuditRecord(AuditAction.SendDeviceActivation, AuditResultCode.EmailSendError, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

        /// <summary>
        /// Same as the email case but with SMSSendError. The message is taken verbatim and recorded
        /// with ActionRequired severity.
        /// </summary>
        private void LogSMSSendError(string message, int partnerId, int partnerUserId)
        {
            ErrorMsg = message;
            ErrorCode = AuditResultCode.SMSSendError;
            // Record an audit trail
            WriteAuditRecord(AuditAction.SendDeviceActivation, AuditResultCode.SMSSendError, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }
        /// <summary>
        /// Fixed message recorded as Severe under DeviceProvisioning with
        /// PushTokenAlreadyExistsForDevice.
        /// </summary>
        private void LogPushTokenAlreadyExistsForPartnerUser(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PUSH_TOKEN_ALREADY_EXISTS_FOR_PARTNER_USER.ToString());
            ErrorCode = AuditResultCode.PushTokenAlreadyExistsForDevice;
            // Record an audit trail
            WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.PushTokenAlreadyExistsForDevice, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// The error detail fills %1 of the template, and the failure is recorded as a Warning
        /// under UpdateDeviceUserDefinedName.
        /// </summary>
        private void LogUpdateFIDODeviceUserDefinedNameError(int partnerId, int partnerUserId, string errorMessage)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.UpdateDeviceUserDefinedNameError.ToString()).Replace("%1", errorMessage);
            ErrorCode = AuditResultCode.UpdateDeviceUserDefinedNameFailed;
            // Record an audit trail
            WriteAuditRecord(AuditAction.UpdateDeviceUserDefinedName, AuditResultCode.UpdateDeviceUserDefinedNameFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

        /// <summary>
        /// The rejected delivery method fills %1. A null action falls back to SendOTP, and a null
        /// result code to SendOTPInvalidDeliveryMethod, for both ErrorCode and the audit record.
        /// </summary>
        private void LogInvalidDeliveryMethod(string deliveryMethod, int partnerId, int partnerUserId, AuditAction action = null, AuditResultCode resultCode = null)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_SEND_OTP_INVALID_DELIVERY.ToString()).Replace("%1", deliveryMethod);
            ErrorCode = resultCode ?? AuditResultCode.SendOTPInvalidDeliveryMethod;
            // Record an audit trail
            WriteAuditRecord(action ?? AuditAction.SendOTP, resultCode ?? AuditResultCode.SendOTPInvalidDeliveryMethod, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
        /// <summary>
        /// Only the action can be overridden, defaulting to SendOTP. The result code is always
        /// SMSSendError, the same code the SMS send-failure log uses.
        /// </summary>
        private void LogInvalidCellPhone(int partnerId, int partnerUserId, AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage(AuthServerApiMessages.ASAPI_PARTNER_USER_SEND_OTP_INVALID_CellPhone.ToString());
            ErrorCode = AuditResultCode.SMSSendError;
            // Record an audit trail
            WriteAuditRecord(action ?? AuditAction.SendOTP, AuditResultCode.SMSSendError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// The exception text is stored verbatim as ErrorMsg. The action must be supplied by the
        /// caller because it has no default here.
        /// </summary>
        private void LogDatabaseException(int partnerId, int partnerUserId, AuditAction action, string exception)
        {
            ErrorMsg = exception;
            ErrorCode = AuditResultCode.DatabaseError;
            // Record an audit trail
            WriteAuditRecord(action, AuditResultCode.DatabaseError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);

        }

    }
}
