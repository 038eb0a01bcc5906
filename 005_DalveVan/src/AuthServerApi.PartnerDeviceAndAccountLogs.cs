using DalveVan.AuthServerAPI.Database.tables;
using DalveVan.Constants;
using DalveVan.Extensions;
using DalveVan.Services.Audit;
using System;
using System.Collections.Concurrent;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// Logs the Partner Device disabled Error
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        /// <param name="action">Action</param>
        private void LogPartnerDeviceDisabled(string printedSerialNumber, int partnerId, int? partnerUserId = null, AuditAction action = null)
        {
            // Each helper sets ErrorMsg and ErrorCode for the caller's response, then writes an
            // audit record with the same text and code. When no action is given, the record is
            // filed under ActivateDevice.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_DISABLED").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceDisabled;
            WriteAuditRecord(action ?? AuditAction.ActivateDevice, AuditResultCode.DeviceDisabled, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Device Expired Error
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerDeviceExpired(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_EXPIRED").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceExpired;
            WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.DeviceExpired, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Device Expired Allowed. This is not an error, but done under Error category to track it in
        /// Error logs
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerDeviceExpiredAllowed(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            // This uses the same DeviceExpired code as the refused case, so only the Warning
            // severity below tells an allowed expiry apart from a refused one in the log.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_EXPIRED_ALLOWED").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceExpired;
            WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.DeviceExpired, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Device No invalid mobile push type Error
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerDeviceNoInvalidMobilePushType(string pushType, string printedSerialNumber, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NO_INVALID_MOBILE_PUSH_TYPE").Replace("%1", pushType).Replace("%2", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceInvalid;
            WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Device No Android Device Error
        /// </summary>
        /// <param name="deviceCount">The device's count</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerDeviceNoAndroidDevice(int deviceCount, int partnerId, int partnerUserId)
        {
            // A count of exactly 1 picks the singular message. Any other value, including 0, picks
            // the plural one.
            ErrorMsg = GetSystemMessage(deviceCount == 1 ? "ASAPI_PARTNER_DEVICE_NO_ANDROID_DEVICE" : "ASAPI_PARTNER_DEVICE_NO_ANDROID_DEVICES");
            ErrorCode = AuditResultCode.DeviceInvalid;
            WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Device No Mobile Token for Push Error
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerDeviceNoMobileTokenForPush(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NO_MOBILE_TOKEN_FOR_PUSH").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceInvalid;
            WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Device Not Assigned Error
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        /// <param name="action">Action</param>
        private void LogPartnerDeviceNotAssigned(string printedSerialNumber, int? partnerId = null, int? partnerUserId = null, AuditAction action = null)
        {
            // No serial number placeholder check is made, so a null printedSerialNumber is passed
            // straight to Replace.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOT_ASSIGNED").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceNotAssigned;
            // partnerId and partnerUserId may both be null here, so the record can carry no
            // partner at all.
            WriteAuditRecord(action ?? AuditAction.CreateServerChallenge, AuditResultCode.DeviceNotAssigned, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Device Not Enabled Error
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        /// <param name="action">The action</param>
        private void LogPartnerDeviceNotEnabled(string printedSerialNumber, int partnerId, int partnerUserId, AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOT_ENABLED").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceDisabled;
            WriteAuditRecord(action ?? AuditAction.CreateServerChallenge, AuditResultCode.DeviceDisabled, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs Partner Device Not Valid Error
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        /// <param name="action">The action</param>
        /// <param name="severity">Severity</param>
        /// <param name="resultCode">Audit Result Code</param>
        private void LogPartnerDeviceNotValid(string printedSerialNumber, int partnerId, int? partnerUserId = null, AuditAction action = null
            , AuditSeverity severity = AuditSeverity.Severe, AuditResultCode resultCode = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOT_VALID").Replace("%1", printedSerialNumber);
            // A null resultCode falls back to DeviceInvalid. The record below uses the same
            // fallback so the response code and the audited code always match.
            ErrorCode = resultCode ?? AuditResultCode.DeviceInvalid;
            WriteAuditRecord(action ?? AuditAction.CreateServerChallenge, resultCode ?? AuditResultCode.DeviceInvalid, severity, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Device OTP Invalid
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        /// <param name="action">The action</param>
        private void LogPartnerDeviceOTPInvalid(string printedSerialNumber, int partnerId, int? partnerUserId = null, AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_OTP_INVALID").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.OTPInvalid;
            WriteAuditRecord(action ?? AuditAction.ActivateDevice, AuditResultCode.OTPInvalid, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Device Provisioned, and if provisioned before (reprovision), logs additional reprovisioned records
        /// </summary>
        /// <param name="originalProvisionDate">
        /// The device's provisioning date
        /// This parameter will only have a value if the device has been provisioned before (reprovision)
        /// </param>
        /// <param name="deviceId">The device ID</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerDeviceProvisioned(System.DateTime? originalProvisionDate, string deviceId, int partnerId, int partnerUserId)
        {
            // First audit entry
            AuditSeverity severity = AuditSeverity.Information;
            // Defaults for a first provisioning. The branch below overrides all three when an
            // earlier provisioning date exists.
            ErrorCode = AuditResultCode.Provisioned;
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_PROVISIONED");

            // Check if reprovisioned
            if (originalProvisionDate != null)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_REPROVISIONED");
                severity = AuditSeverity.Warning;
                ErrorCode = AuditResultCode.Reprovisioned;
            }
            // The device ID is substituted after the branch so that either template gets it.
            ErrorMsg = ErrorMsg.Replace("%1", deviceId);
            // This repeats the reprovision test instead of reading ErrorCode. Keep it in step with
            // the branch above, or the audited code and the returned code will differ.
            WriteAuditRecord(AuditAction.DeviceProvisioning, originalProvisionDate != null ? AuditResultCode.Reprovisioned : AuditResultCode.Provisioned, severity, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Directory Authentication Service Error
        /// </summary>
        /// <param name="errorMessage">The error message</param>
        /// <param name="partnerId">The partner ID</param>
        private void LogPartnerDirectoryAuthServiceError(string errorMessage, int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DIRECTORY_AUTH_SERVICE_ERROR").Replace("%1", errorMessage);
            ErrorCode = AuditResultCode.PartnerUserLoginFailed;
            WriteAuditRecord(AuditAction.DirectoryAuthentication, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId);
        }

        /// <summary>
        /// Logs Partner Enroll E-mail Failed
        /// </summary>
        /// <param name="companyName">Company name</param>
        /// <param name="firstName">First name</param>
        /// <param name="lastName">Last name</param>
        /// <param name="emailAddress">E-mail address</param>
        /// <param name="message">Message</param>
        /// <param name="partnerId">Partner ID</param>
        private void LogPartnerEnrollEmailFailed(string companyName, string firstName, string lastName, string emailAddress, string message, int partnerId)
        {
            // The caller's message is appended directly after the template, with no separator
            // added.
            ErrorMsg = GetSystemMessage("ASAPI_ENROLL_PARTNER_EMAIL_FAILED").Replace("%1", companyName).Replace("%2", firstName).Replace("%3", lastName).Replace("%4", emailAddress).Replace("%6", _callerIpAddress);
            ErrorMsg += message;
            ErrorCode = AuditResultCode.EnrollPartnerSendNotificationFailed;
            WriteAuditRecord(AuditAction.EnrollCompany, AuditResultCode.EnrollPartnerSendNotificationFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId);
        }

        /// <summary>
        /// Logs Partner Enroll Failed
        /// </summary>
        /// <param name="companyName">Company name</param>
        /// <param name="firstName">First name</param>
        /// <param name="lastName">Last name</param>
        /// <param name="emailAddress">E-mail address</param>
        /// <param name="lastErrorMessage">Last error message</param>
        /// <param name="partnerId">Partner ID</param>
        private void LogPartnerEnrollFailed(string companyName, string firstName, string lastName, string emailAddress, string lastErrorMessage, int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_ENROLL_PARTNER_FAILED").Replace("%1", companyName).Replace("%2", firstName).Replace("%3", lastName).Replace("%4", emailAddress).Replace("%5", lastErrorMessage);
            ErrorCode = AuditResultCode.EnrollPartnerFailed;
            WriteAuditRecord(AuditAction.EnrollCompany, AuditResultCode.EnrollPartnerFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId);
        }

        /// <summary>
        /// Logs the Partner IP mismatch
        /// </summary>
        /// <param name="action">The action</param>
        private void LogPartnerIPMismatch(AuditAction action = null)
        {
            // When no caller IP is known, the placeholder becomes an empty string.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_IP_MISMATCH").Replace("%1", !_callerIpAddress.IsNullOrEmpty() ? _callerIpAddress : string.Empty);
            ErrorCode = AuditResultCode.PartnerLoginFailed;
            // No partner or user ID is passed, because the partner could not be identified at this
            // point.
            WriteAuditRecord(action ?? AuditAction.LoginFailed, AuditResultCode.PartnerLoginFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg);
        }

        /// <summary>
        /// Logs the Partner login failure
        /// </summary>
        /// <param name="action">The action</param>
        private void LogPartnerLoginFailure(AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_LOGIN_FALURE");
            ErrorCode = AuditResultCode.PartnerLoginFailed;
            WriteAuditRecord(action ?? AuditAction.LoginFailed, AuditResultCode.PartnerLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg);
        }

        /// <summary>
        /// Logs the Partner Printed Serial Number Assigned to Different Partner Warning
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="action">Action</param>
        private void LogPartnerPrintedSerialNumberAssignedToDifferentPartner(string printedSerialNumber, int partnerId, int? partnerUserId = null
            , AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SERIAL_NUMBER_ASSIGNED_TO_DIFFERENT_PARTNER").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceAssignedToDifferentPartner;
            WriteAuditRecord(action ?? AuditAction.ActivateDevice, AuditResultCode.DeviceAssignedToDifferentPartner, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Printed Serial Number Missing warning
        /// </summary>
        /// <param name="partnerId">Partner ID</param>
        private void LogPartnerPrintedSerialNumberMissing(int partnerId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SERIAL_NUMBER_MISSING");
            ErrorCode = AuditResultCode.DeviceNotSpecified;
            WriteAuditRecord(AuditAction.GetDeviceInfo, AuditResultCode.DeviceNotSpecified, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId);
        }

        /// <summary>
        /// Logs the Partner Printed Serial Number Not Found Warning
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        /// <param name="action">Action</param>
        private void LogPartnerPrintedSerialNumberNotFound(string printedSerialNumber, int partnerId, int? partnerUserId = null
            , AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SERIAL_NUMBER_NOT_FOUND").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.DeviceNotFound;
            WriteAuditRecord(action ?? AuditAction.ActivateDevice, AuditResultCode.DeviceNotFound, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Printed Serial Number Not Specified Warning
        /// </summary>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        /// <param name="action">Action</param>
        private void LogPartnerPrintedSerialNumberNotSpecified(int partnerId, int? partnerUserId = null, AuditAction action = null)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SERIAL_NUMBER_NOT_SPECIFIED");
            ErrorCode = AuditResultCode.DeviceNotSpecified;
            WriteAuditRecord(action ?? AuditAction.ActivateDevice, AuditResultCode.DeviceNotSpecified, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Delete Stale Keys Failure
        /// </summary>
        /// <param name="partnerId">The partner ID</param>
        /// <param name="errorMessage">The error message</param>
        private void LogPartnerDeleteStaleKeys(int partnerId, string errorMessage)
        {
            ErrorMsg = GetSystemMessage("DeleteStaleKeysError").Replace("%1", errorMessage);
            ErrorCode = AuditResultCode.DeleteStaleKeysFailed;
            WriteAuditRecord(AuditAction.DeleteStaleKeys, AuditResultCode.DeleteStaleKeysFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId);
        }

        /// <summary>
        /// Logs the MFA bypass
        /// </summary>
        /// <param name="authServerPartnerUserLoginName">The auth server partner user login name</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerAccountBypassMFA(string authServerPartnerUserLoginName, int partnerId, int partnerUserId)
        {
            // The text is informational, but the record is stored under the PartnerUserLoginFailed
            // result code.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_ACCOUNT_BYPASS_MFA").Replace("%1", authServerPartnerUserLoginName);
            ErrorCode = AuditResultCode.PartnerUserLoginFailed;
            WriteAuditRecord(AuditAction.BypassMFA, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner account expired Error
        /// </summary>
        /// <param name="expirationDate">The expiration date</param>
        /// <param name="partnerId">The partner ID</param>
        /// <param name="partnerUserId">The partner user ID</param>
        private void LogPartnerAccountExpired(DateTime? expirationDate, int partnerId, int partnerUserId)
        {
            // A null expiration date formats as an empty string. A set one uses the current
            // culture's default date format.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_ACCOUNT_EXPIRED").Replace("%1", expirationDate.ToString());
            ErrorCode = AuditResultCode.AccountExpired;
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.AccountExpired, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Account is Already Provisioned error
        /// </summary>
        /// <param name="deviceId">The device ID</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerAccountIdAlreadyProvisioned(string deviceId, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_ACCOUNT_ID_ALREADY_PROVISIONED").Replace("%1", deviceId);
            ErrorCode = AuditResultCode.SSOActivationAccountAlreadyProvisioned;
            WriteAuditRecord(AuditAction.ActivateSSOAccount, AuditResultCode.SSOActivationAccountAlreadyProvisioned, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Account Id is Provisioned with Apps message
        /// </summary>
        /// <param name="deviceId">The device ID</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerAccountIdAppsProvisioned(string deviceId, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_ACCOUNT_ID_APPS_PROVISIONED").Replace("%1", deviceId);
            ErrorCode = AuditResultCode.SSOAccountProvisionApps;
            WriteAuditRecord(AuditAction.ActivateSSOAccount, AuditResultCode.SSOAccountProvisionApps, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Account Id is Not Provisioned message. This is a reply to the Partner Account Activation request with a provisioned SSO device
        /// </summary>
        /// <param name="deviceId">The device ID</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerAccountIdNotProvisioned(string deviceId, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_ACCOUNT_ID_NOT_PROVISIONED").Replace("%1", deviceId);
            ErrorCode = AuditResultCode.SSOActivationAccountAlreadyProvisioned;
            WriteAuditRecord(AuditAction.ActivateSSOAccount, AuditResultCode.SSOActivationAccountAlreadyProvisioned, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs Partner Account Provisioned
        /// </summary>
        /// <param name="deviceId">The device ID</param>
        /// <param name="partnerId">Partner ID</param>
        /// <param name="partnerUserId">Partner User ID</param>
        private void LogPartnerAccountProvisioned(string deviceId, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_ACCOUNT_PROVISIONED").Replace("%1", deviceId);
            ErrorCode = AuditResultCode.Provisioned;
            WriteAuditRecord(AuditAction.ActivateSSOAccount, AuditResultCode.Provisioned, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the success of the Change User Password verification
        /// </summary>
        /// <param name="loginName">The user login Name</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerChangeUserPasswordOK(string loginName, int partnerId, int partnerUserId, bool isRemote)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_CHANGE_USER_PASSWORD_OK").Replace("%1", loginName);
            ErrorCode = AuditResultCode.Success;

            // A remote password change writes a modified-object record against the user and
            // returns. Only that record is written, and ErrorMsg is returned to the caller but
            // never stored.
            if (isRemote)
            {
                AuditService.WriteModifiedObjectAuditRecord(AuditResultCode.Success, AuditObjectType.PartnerUser, AuditObjectAction.Update, AuditAction.ChangeUserPassword, AuditSeverity.Information, AuditType.ServerAuth, "", "User password changed.", IpAddressData, null, null, partnerId, partnerUserId, loginName);
                return;
            }

            WriteAuditRecord(AuditAction.ChangeUserPassword, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the success of the Password Recovery parameters verification
        /// </summary>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerRecoveryParamsOK(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_RECOVERY_PARMS_OK");
            ErrorCode = AuditResultCode.Success;
            WriteAuditRecord(AuditAction.PasswordRecovery, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the success of the Password Recovery parameters verification
        /// </summary>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerRecoveryPasswordChanged(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_RECOVERY_PASSWORD_CHANGED");
            ErrorCode = AuditResultCode.Success;
            WriteAuditRecord(AuditAction.PasswordRecovery, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Password Recovery parameters not found
        /// </summary>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerRecoveryTokenNotFound(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_RECOVERY_TOKEN_NOFOUND");
            ErrorCode = AuditResultCode.PartnerUserPasswordRecoveryTokenNotFound;
            WriteAuditRecord(AuditAction.PasswordRecovery, AuditResultCode.PartnerUserPasswordRecoveryTokenNotFound, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Create Send OTP success
        /// </summary>
        /// <param name="printedSerialNumber">The printed Serial Number</param>
        /// <param name="deliveryMethod">The Delivery Method</param>
        /// <param name="seconds">the expiration seconds</param>
        /// <param name="lastErrorMessage">the last error message</param>
        /// <param name="partnerId">The logged in partner id</param>
        /// <param name="partnerUserId">The logged in partner user id</param>
        private void LogPartnerCreateSendOTPOK(string printedSerialNumber, int seconds, string deliveryMethod, string lastErrorMessage, int partnerId, int partnerUserId)
        {
            // The template is a composite format string: {0} is the delivery method, {1} the
            // serial number and {2} the seconds. The last error message follows after a single
            // space, even when it is empty.
            var msg = string.Format(StringExtensions.GetSystemMessage("ASAPI_PARTNER_CREATE_SENDOTP_OK"), deliveryMethod, printedSerialNumber, seconds);
            ErrorMsg = msg + " " + lastErrorMessage;
            ErrorCode = AuditResultCode.Success;
            WriteAuditRecord(AuditAction.SendOTP, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Create Temp OTP success
        /// </summary>
        /// <param name="printedSerialNumber">The printed Serial Number</param>
        /// <param name="resultOtp">the result OTP</param>
        /// <param name="seconds">the expiration seconds</param>
        /// <param name="message">the last error message</param>
        /// <param name="partnerId">The logged in partner id</param>
        /// <param name="partnerUserId">The logged in partner user id</param>
        /// <param name="action">Action</param>
        private void LogPartnerCreateTempOTPOK(string printedSerialNumber, string resultOtp, int seconds, string message, int partnerId, int partnerUserId, AuditAction action)
        {
            // The extra message is appended before the placeholders are replaced. Any %1, %2 or %3
            // inside it is also substituted, including %1 with the plain OTP in ErrorMsg.
            var template = GetSystemMessage("ASAPI_PARTNER_CREATE_TEMPOTP_OK") + " " + message;
            // ErrorMsg keeps the OTP in clear text for the response to the caller.
            ErrorMsg = template.Replace("%1", resultOtp).Replace("%2", printedSerialNumber).Replace("%3", seconds.ToString());
            // The audit copy is built from the same template but with the OTP masked, so the plain
            // value never reaches the audit record. For example, "482913" is recorded as "******".
            var auditMsg = template.Replace("%1", MaskOtp(resultOtp)).Replace("%2", printedSerialNumber).Replace("%3", seconds.ToString());
            ErrorCode = AuditResultCode.Success;
            // The action comes from the caller and has no default here. Severity is ActionRequired
            // even though the result is Success.
            WriteAuditRecord(action, AuditResultCode.Success, AuditSeverity.ActionRequired, AuditType.ServerAuth, auditMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Replaces every character of an OTP with an asterisk for audit records
        /// </summary>
        /// <param name="otp">The OTP</param>
        /// <returns>The masked OTP</returns>
        private static string MaskOtp(string otp)
        {
            // Null or empty input is returned unchanged. Otherwise the result has the same length
            // as the OTP, so the digit count stays visible but the digits do not.
            return string.IsNullOrEmpty(otp) ? otp : new string('*', otp.Length);
        }

        /// <summary>
        /// Logs the Partner Send OTP Expired Error
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogSendOtpExpired(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_EXPIRED").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.SendOTPExpired;
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.SendOTPExpired, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Send OTP success
        /// </summary>
        /// <param name="printedSerialNumber">The printed Serial Number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerSendOTPOK(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_OK").Replace("%1", printedSerialNumber);
            // The record below reads ErrorCode.Code and ErrorMsg, so both must be assigned before
            // it is built.
            ErrorCode = AuditResultCode.Success;

            // The table row is built directly rather than through WriteAuditRecord. This lets it
            // carry the printed serial number and the Otp authentication method, and it records no
            // AuditAction.
            AuditService.WriteAuditRecord(new TablePartnerUserAudit
            {
                PartnerId = partnerId,
                PartnerUserId = partnerUserId,
                Type = (short)AuditType.ServerAuth.Id(),
                AuthenticationMethod = AuthenticationMethod.Otp,
                Severity = (short)AuditSeverity.Success.Id(),
                PrintedSerialNumber = printedSerialNumber,
                Result = ErrorMsg,
                ResultCode = ErrorCode.Code,
                RequestData = ApiRequestData,
                IPv4 = IpAddressData.IPv4,
                IPv6 = IpAddressData.IPv6
            });
        }

        /// <summary>
        /// Logs the Partner Temp OTP success
        /// </summary>
        /// <param name="printedSerialNumber">The printed Serial Number</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogPartnerTempOTPOK(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_TEMPOTP_OK").Replace("%1", printedSerialNumber);
            ErrorCode = AuditResultCode.Success;
        }

        /// <summary>
        /// Logs the Partner Send OTP Invalid Error
        /// </summary>
        /// <param name="printedSerialNumber">The device's serial number</param>
        /// <param name="authOtp">the auth otp</param>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogSendOtpInvalid(string printedSerialNumber, string authOtp, int partnerId, int partnerUserId)
        {
            // The serial number is substituted once into a shared template. The OTP is then filled
            // in two ways: in clear text for ErrorMsg and masked for the audit record.
            var template = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_INVALID").Replace("%1", printedSerialNumber);
            ErrorMsg = template.Replace("%2", authOtp);
            var auditMsg = template.Replace("%2", MaskOtp(authOtp));
            ErrorCode = AuditResultCode.OTPInvalid;
            WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.OTPInvalid, AuditSeverity.Warning, AuditType.ServerAuth, auditMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Logs the Partner Send OTP Invalid Otp Type Error
        /// </summary>
        /// <param name="partnerId">The logged in partner ID</param>
        /// <param name="partnerUserId">The logged in partner user ID</param>
        private void LogSendOtpInvalidOtpType(int partnerId, int partnerUserId)
        {
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_INVALID_OTP_TYPE");
            ErrorCode = AuditResultCode.OTPTypeInvalid;
            WriteAuditRecord(AuditAction.SendOTP, AuditResultCode.OTPTypeInvalid, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
        }
    }
}
