/*
 * Keeps per-device failed-OTP counters and runs several auth-server API operations on a
 * caller-supplied Connection. These operations email a lockout notice when a token is disabled,
 * check a user's pending push challenge, enroll a new company with its first administrator, find
 * the partner that owns a device, and list the verification methods a user and API key allow. Data
 * is read and written through the Interface* data-access classes. Outcomes are reported through
 * the shared audit and log helpers and a bool or null return. Instance state shared with the rest
 * of the partial class includes AdminAuthRequest, ErrorMsg, ApiKeyName and IpAddressData. The
 * counter helpers come in pairs: success ones reset a device's count to zero, and failure ones
 * hand each device to UpdateFailedOtpAttempts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveVan.Configuration;
using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// Emails an account-locked notice for a token disabled after too many failed OTP attempts.
        /// It goes to the user and to the admin addresses the partner lookup returns. The method
        /// returns without sending when an id is not positive, the user is missing or has no email,
        /// or the partner is missing, and no exception from the try block reaches the OTP flow that
        /// calls it.
        /// </summary>
        private void SendAccountLockedNotificationForOtpFailure(Connection conn,
            TableDevice device, TablePartnerSettings partnerSettings, int partnerId, int partnerUserId)
        {
            try
            {
                // A zero or negative id means there is no user or tenant to address, so no lookup
                // is made at all.
                if (partnerUserId <= 0 || partnerId <= 0) return;

                var interfacePartnerUser = new InterfacePartnerUser();
                var user = interfacePartnerUser.GetPartnerUser(conn, partnerUserId);
                if (user == null || user.Email.IsNullOrEmpty()) return;

                var interfacePartner = new InterfacePartner();
                var partner = interfacePartner.GetPartner(conn, partnerId);
                if (partner == null) return;

                // Nullable counters stay null instead of becoming zero, so the template can tell
                // an unset value from a real count of zero. LockDate is local server time, and
                // missing support contact settings become empty strings.
                var builder = new PelreZa.Services.Notification.PlaceholderBuilder
                {
                    User = user,
                    Tenant = partner,
                    LockReason = $"Token {device.PrintedSerialNumber} disabled after exceeding the maximum number of failed OTP attempts",
                    LockDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    FailedAttempts = device.FailedOTPRequests.HasValue
                        ? (int?)device.FailedOTPRequests.GetValueOrDefault()
                        : null,
                    MaxAttempts = partnerSettings.MaxUserFailedLogins.HasValue
                        ? (int?)partnerSettings.MaxUserFailedLogins.GetValueOrDefault()
                        : null,
                    SupportEmail = SyleLioConfiguration.SupportToEmailAddress ?? string.Empty,
                    SupportPhone = SyleLioConfiguration.SupportContactPhoneNumber ?? string.Empty
                };

                var dict = builder.ToDictionary();

                var notificationService = new DalveVan.Services.Notification.NotificationService();

                // Recipients: user plus every partner admin (de-duplicated case-insensitively)
                var recipients = new List<string> { user.Email };
                var interfacePartnerUser2 = new InterfacePartnerUser();
                foreach (var adminEmail in interfacePartnerUser2.GetAdminEmailAddresses(conn, partner.Id))
                {
                    if (recipients.FindIndex(r => r.Equals(adminEmail, StringComparison.OrdinalIgnoreCase)) < 0)
                        recipients.Add(adminEmail);
                }

                // Sends with the partner's AccountLocked template and the placeholder dictionary
                // built above, passing the current request's IpAddressData.
                notificationService.SendEmail(
                    conn,
                    partner.Id,
                    NotificationTemplateEnum.AccountLocked,
                    recipients,
                    dict,
                    IpAddressData);
            }
            catch (Exception ex)
            {
                // Writing the audit record can itself throw; the inner catch keeps that second
                // failure from reaching the caller too.
                try
                {
                    WriteAuditRecord(AuditAction.SendEmail, AuditResultCode.EmailSendError, AuditSeverity.Warning,
                        AuditType.ServerPartnerAdmin,
                        "Exception sending AccountLocked notification for OTP failure: " + ex.Message,
                        partnerId, partnerUserId);
                }
                catch { /* swallow to never impact OTP flow */ }
            }
        }

/// <summary>
        /// Helper method to update failed OTP attempts for all devices excluding FIDO devices
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="interfaceDevice">Device interface</param>
        /// <param name="devices">Array of devices to process</param>
        /// <param name="partnerSettings">Partner settings</param>
        /// <returns>True if any device was updated, false otherwise</returns>
        private bool UpdateFailedOtpAttemptsAllDevices(Connection conn,
            InterfaceDevice interfaceDevice,
            TableDevice[] devices,
            TablePartnerSettings partnerSettings)
        {
            // The flag turns true once one device that is neither Fido2 nor Fido is handed to
            // UpdateFailedOtpAttempts; FIDO and FIDO2 devices are left untouched.
            var bFidoDevices = false;

            foreach (var device in devices)
            {
                if (device.OTPType != (int)OTPTypeEnum.Fido2 && device.OTPType != (int)OTPTypeEnum.Fido)
                {
                    bFidoDevices = true;
                    // Every qualifying device is processed, not just the first, and no per-device
                    // result is checked, so the return only says that a qualifying device was
                    // present.
                    UpdateFailedOtpAttempts(conn, interfaceDevice, device, partnerSettings);
                }
            }

            return bFidoDevices;
        }

        /// <summary>
        /// Helper method to update successful attempts for all push devices
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="partnerUser">Partner user</param>
        /// <returns>True if push devices were found, false otherwise</returns>
        private bool UpdateSuccessfulAttemptsAllPushDevices(Connection conn, TablePartnerUser partnerUser)
        {
            // True when at least one mobile authenticator with the push yes/no flag was found,
            // whatever the result of its counter reset.
            var bPushDevices = false;
            var interfaceDevice = new InterfaceDevice();
            // The devices come from the serial-number lookup called with this user's id; only
            // mobile authenticators with the push yes/no usage flag are reset below.
            var devices = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, partnerUser.Id, "");

            foreach (var device in devices)
            {
                if (device.DeviceType == (int)DeviceType.MobileAuthenticatorId && device.MobileUsage.HasPushYesNo())
                {
                    bPushDevices = true;
                    UpdateSuccessfulOtpAttempt(conn, device);
                }
            }

            return bPushDevices;
        }

        /// <summary>
        /// Helper method to update failed OTP attempts for all mobile authenticator push devices
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="interfaceDevice">Device interface</param>
        /// <param name="devices">Array of devices to process</param>
        /// <param name="partnerSettings">Partner settings</param>
        /// <returns>True if push devices were found, false otherwise</returns>
        private bool UpdateFailedOtpAttemptsAllMobileAuthenticatorDevices(Connection conn,
            InterfaceDevice interfaceDevice,
            TableDevice[] devices,
            TablePartnerSettings partnerSettings)
        {
            // Failure counterpart of UpdateSuccessfulAttemptsAllPushDevices: true once a
            // push-enabled mobile authenticator was handed to UpdateFailedOtpAttempts, using the
            // device array the caller supplies.
            var bPushDevices = false;

            foreach (var device in devices)
            {
                if (device.DeviceType == (int)DeviceType.MobileAuthenticatorId && device.MobileUsage.HasPushYesNo())
                {
                    bPushDevices = true;
                    UpdateFailedOtpAttempts(conn, interfaceDevice, device, partnerSettings);
                }
            }

            return bPushDevices;
        }

        /// <summary>
        /// Helper method to update successful OTP attempt for a single device
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="device">Device to update</param>
        /// <returns>True if update was successful, false otherwise</returns>
        private bool UpdateSuccessfulOtpAttempt(Connection conn, TableDevice device)
        {
            // A success sets the counter straight to zero rather than decrementing it, so one good
            // OTP clears every earlier failure on that device.
            string sql = $"UPDATE DEVICE SET [Failed OTP Requests] = 0 WHERE Id = {device.Id}";

            // -1 is logged as the user id when the device has no assigned user.
            var partnerUserId = -1;

            if (device.AssignedPartnerUserId != null) partnerUserId = device.AssignedPartnerUserId.Value;

            try
            {
                Util.ExecSql(conn, sql);
            }
            catch (Exception ex)
            {
                // A failed reset is audited as a severe OTP validation event and reported as
                // false; the bulk helpers in this class do not look at that result.
                WriteAuditRecord(AuditAction.OTPValidation,
                    AuditResultCode.MaximumFailedOTPRequestsExceeded,
                    AuditSeverity.Severe,
                    AuditType.ServerAuth,
                    "Error UpdateSuccessfulOtpAttempt()" + ex.Message,
                    device.PartnerId.Value,
                    partnerUserId);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Helper method to update successful attempts for all devices with active status, excluding FIDO devices
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="devices">Array of devices to process</param>
        /// <returns>True if any device was updated, false otherwise</returns>
        private bool UpdateSuccessfulOtpAttemptsAllDevices(Connection conn, TableDevice[] devices)
        {
            // Unlike the failure version, this one also requires the device to be enabled. For
            // example, a disabled HmacSha1 token keeps its failed count here, but would still be
            // incremented by UpdateFailedOtpAttemptsAllDevices.
            var bFidoDevices = false;

            foreach (var device in devices)
            {
                if (device.OTPType != (int)OTPTypeEnum.Fido2 && device.OTPType != (int)OTPTypeEnum.Fido &&
                    device.Status == (int)DeviceEnabledStatusEnum.Enabled)
                {
                    bFidoDevices = true;
                    UpdateSuccessfulOtpAttempt(conn, device);
                }
            }

            return bFidoDevices;
        }


        /// <summary>
        /// Maps an OTP type code to its HMAC hash: the SHA-256 HMAC and QR soft-token types give
        /// Sha256, the SHA-512 ones give Sha512, and every other code, unknown ones included, falls
        /// back to Sha1.
        /// </summary>
        private static OTPShaEnum GetHmacShaFromOtpType(int otpType)
        {
            var sha = OTPShaEnum.Sha1;
            switch (otpType)
            {
                case (int)OTPTypeEnum.HmacSha256:
                case (int)OTPTypeEnum.Soft4QRSha256:
                    sha = OTPShaEnum.Sha256;
                    break;
                case (int)OTPTypeEnum.HmacSha512:
                case (int)OTPTypeEnum.Soft4QRSha512:
                    sha = OTPShaEnum.Sha512;
                    break;
            }

            return sha;
        }

           /// <summary>
           /// Asks the configuration, on each call, whether going past a token's use limit only
           /// warns instead of failing.
           /// </summary>
           private static bool SoftFailMaxUsesWarningOnly()
        {
            return SyleLioConfiguration.ExceedTokenUsesWarningOnly();
        }

        /// <summary>
        /// Drift correction for soft tokens stays off unless the
        /// Server.UseDriftCorrectionForSoftTokens parameter is set to true.
        /// </summary>
        private static bool UseDriftCorrectionForSoftTokens()
        {
            return SyleLioConfiguration.GetConfigParameterBool("Server.UseDriftCorrectionForSoftTokens", false);
        }
        /// <summary>
        /// Decides whether the user's outstanding push request has been completed. It returns true
        /// only for a user who bypasses MFA, or for a matching, unexpired challenge in the
        /// no-app-token branch whose cleared state saves. Every other path logs its reason and
        /// returns false. Partner expiry is only logged and does not stop the check.
        /// </summary>
        public bool IsUserPushAuthenticated(Connection conn,
            TablePartner partner,
            string authServerPartnerUserLoginName,
            string authUserReqId)
        {
            var partnerId = partner?.Id ?? -1;
            var partnerUserId = -1;


            var interfacePartnerSettings = new InterfacePartnerSettings();
            // When the partner has no settings row, the defaults are used; partnerId is -1 when no
            // partner was given.
            var partnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerId) ??
                                  interfacePartnerSettings.GetDefaultSettings();

            var interfacePartnerUser = new InterfacePartnerUser();

            // validate username match the database
            if (authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                // An empty login name fails before any user lookup, so the audit has no user id.
                LogPartnerUserLoginDeviceFailure(partnerId, AuditAction.OTPValidation);
                return false;
            }

            var partnerUser = interfacePartnerUser.FindPartnerUser(conn, partnerId, authServerPartnerUserLoginName);
            partnerUserId = partnerUser?.Id ?? -1;

            // check if expired and log if closed to expire
            if (partnerUser != null)
            {
                // the account is disabled
                if (partnerUser.DisabledDate.HasValue)
                {
                    LogPartnerUserAccountDisabled(partnerId, partnerUserId, AuditAction.OTPValidation);
                    return false;
                }

                // A user flagged to bypass MFA is accepted without looking at any push state, and
                // the success is still audited.
                if (partnerUser.BypassMFA.ToBoolean())
                {
                    WriteAuditRecord(AuditAction.OTPValidation,
                        AuditResultCode.Success,
                        AuditSeverity.Success,
                        AuditType.ServerAuth,
                        GetSystemMessage("ASAPI_PARTNER_ACCOUNT_BYPASS_MFA"),
                        partnerId,
                        partnerUser.Id);
                    return true;
                }
            }
            else
            {
                LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId);
                return false;
            }

            // check close to expire
            if (partnerSettings.ExpirationDate != null && partnerSettings.ExpirationDate < DateTime.Now)
                LogPartnerAccountExpired(partnerSettings.ExpirationDate, partnerId, partnerUserId);

            // handle the SMS-PUSH option
            if (partnerUser.PushToken.IsNullOrEmpty())
            {
                // With no app push token, the pending request is tracked by SMSEmail,
                // PushTokenType and Salt; this branch needs SMSEmail to be non-empty to go on.
                if (!partnerUser.SMSEmail.IsNullOrEmpty())
                {
                    if (partnerUser.PushTokenType.IsNullOrEmpty())
                    {
                        // A pending request with no delivery type is logged as severe, its type is
                        // stored as null, and the check fails.
                        LogPartnerSendOTPPushInvalidTokenType(partnerUser.PushTokenType, partnerId,
                            partnerUserId);
                        LogAuthenticationHistory(partnerUserId,
                            AuthenticationMethod.Push,
                            AuditSeverity.Severe,
                            "",
                            partnerId);
                        partnerUser.PushTokenType = null;
                        UpdatePushRequestInfo(conn, partnerUser, AuditAction.AuthVerifyPushLogin);
                        return false;
                    }

                    // Because && binds tighter than ||, types "1" and "2" always need
                    // authUserReqId to equal Salt, while type "0" is compared only when a request
                    // id was given; any other type skips the comparison. Example: type "0" with an
                    // empty request id goes straight on to the expiry check.
                    if (partnerUser.PushTokenType.Equals("1")
                        || partnerUser.PushTokenType.Equals("2") || partnerUser.PushTokenType.Equals("0") &&
                        !authUserReqId.IsNullOrEmpty())
                        if (!authUserReqId.Equals(partnerUser.Salt))
                        {
                            LogPartnerSendOTPPushInvalidUserToken(authUserReqId, partnerId, partnerUserId);
                            LogAuthenticationHistory(partnerUserId,
                                AuthenticationMethod.Push,
                                AuditSeverity.Severe,
                                "",
                                partnerId);
                            return false;
                        }

                    try
                    {
                        // An expired request here fails without clearing any stored push state,
                        // unlike the app-token branch further down.
                        if (partnerUser.IsPushRequestExpired(out var requestDate))
                        {
                            LogPartnerSendOTPPushExpired(requestDate, partnerId, partnerUserId);
                            return false;
                        }

                        // ErrorMsg gets the success text before the state is saved, with %1
                        // replaced by the delivery method name.
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_PUSH_OK").Replace("%1",
                            partnerUser.PushTokenType.ConvertPushDeliveryMethodToString());
                        // Clearing SMSEmail and Salt and saving them makes the challenge
                        // single-use; if the save fails the method returns false even though the
                        // challenge matched.
                        partnerUser.SMSEmail = null;
                        partnerUser.Salt = null; // challenge was used
                        if (!UpdatePushRequestInfo(conn, partnerUser, AuditAction.AuthVerifyPushLogin))
                            return false;

                        LogPartnerUserPushOK(partnerUser.PushTokenType.ConvertPushDeliveryMethodToString(),
                            partnerId, partnerUser.Id);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LogPartnerSendOTPPushFailed(ex.Message, partnerId, partnerUserId);
                        return false;
                    }
                }

                // Reached when neither a push token nor SMSEmail is set, so there is no request to
                // check.
                LogPartnerSendOTPPushInvalid(partnerId, partnerUserId);
                return false;
            }

            // With an app push token, an empty SMSEmail is treated the same way as no pending
            // request.
            if (partnerUser.SMSEmail.IsNullOrEmpty())
            {
                LogPartnerSendOTPPushInvalid(partnerId, partnerUserId);
                return false;
            }

            if (partnerUser.IsPushRequestExpired(out var date))
            {
                LogPartnerSendOTPPushExpired(date, partnerId, partnerUserId);

                // We no longer require a service call to reset the push state.
                // It is possible that the user may have used this challenge in mulitple factor authentication
                // and if the challenge fails due to hijacking, we cannot blindly reset the authentication challenge.
                // IT would be better if the authentication service would allow the challenge and its state to be passed in
                // as part of the API.
                partnerUser.SMSEmail = null;
                partnerUser.PushToken = null;
                partnerUser.PushTokenType = null;
                partnerUser.PushChallenge = null;
                partnerUser.Salt = null;
                // All five push fields are cleared before this save, so any later check finds no
                // challenge to validate.
                UpdatePushRequestInfo(conn, partnerUser, AuditAction.PushAuthValidation, AuditSeverity.Severe);
                return false;
            }


            // A pending, unexpired app push is never accepted by this method; it always returns
            // false, and logs the too-early case only when Server.LogResultCode9116 is set.
            if (SyleLioConfiguration.GetConfigParameterBool("Server.LogResultCode9116"))
                LogPartnerSendOTPPushTooEarly(partnerId, partnerUserId);

            return false;
        }

        /// <summary>
        /// Creates a new partner with generated API credentials and default settings, then enrolls
        /// its first administrator with one device and sends the activation email. The new
        /// credentials go back through the ref parameters. The new partner is deleted again only
        /// when user enrollment returns Failure.
        /// </summary>
        public bool EnrollCompany(Connection conn,
            string authServerPartnerLoginName,
            string authServerPartnerLoginPassword,
            string companyName,
            string companyDomain,
            string firstName,
            string lastName,
            string loginName,
            string loginPassword,
            IEnumerable<string> emailAddresses,
            string cellPhone,
            string deviceTypeId,
            string licenseType,
            bool bPreview,
            ref string preview,
            ref string previewSubject,
            ref string newAccountPartnerLoginName,
            ref string newAccountPartnerLoginPassword,
            KeyManagement km,
            MobileUsage mobileUsage = null)
        {
            var interfacePartner = new InterfacePartner();
            var partnerId = -1;

            TablePartner partner;

            // When AdminAuthRequest is set, no caller credentials are checked and partnerId stays
            // -1 for logging. Otherwise the calling partner must log on and, if it has a server IP
            // list, the client IP must pass ValidateClientIp.
            if (!AdminAuthRequest)
            {
                // authenticate the partner login
                partner = interfacePartner.LogonPartner(conn, authServerPartnerLoginName,
                    authServerPartnerLoginPassword);
                if (partner == null)
                {
                    LogPartnerLoginFailure(AuditAction.EnrollCompany);
                    return false;
                }

                partnerId = partner.Id;

                if (!partner.ServerIPList.IsNullOrEmpty() && !ValidateClientIp(partner.ServerIPList))
                {
                    LogPartnerIPMismatch(AuditAction.EnrollCompany);
                    return false;
                }
            }

            var interfacePartnerSettings = new InterfacePartnerSettings();
            // The authenticated caller is needed only for the checks above; the variable now holds
            // the record being created.
            partner = new TablePartner();

            var partnerSettings = interfacePartnerSettings.GetDefaultSettings();

            // generate the AS login name
            partner.AuthServerLoginName = Util.GenerateStrongPassword(40, false);
            // Both values come from GenerateStrongPassword(40, false). They reach the ref outputs
            // before the insert, so the caller gets them even when the insert later fails.
            newAccountPartnerLoginName = partner.AuthServerLoginName;
            partner.AuthServerLoginPassword = Util.GenerateStrongPassword(40, false);
            newAccountPartnerLoginPassword = partner.AuthServerLoginPassword;

            // The serial prefix is the company name upper-cased, cut to its first four characters,
            // with spaces turned into underscores; "Acme Corp" gives "ACME" and "A b" gives "A_B".
            // The name is not trimmed first.
            partner.PrintedSerialNumberPrefix = companyName.Length > 4
                ? companyName.ToUpper().Substring(0, 4).Replace(" ", "_")
                : companyName.ToUpper().Replace(" ", "_");

            partner.PartnerName = companyName.Trim();
            partner.DomainName = companyDomain.Trim();
            partner.LastUpdated = DateTime.Now;
            partner.LastUpdatedByFirstName = firstName;
            partner.LastUpdatedByLastName = lastName;
            // An empty license type falls back to the Trial license name.
            partner.LicensedOptions = !licenseType.IsNullOrEmpty() ? licenseType : LicenseType.Trial.Name;
            partner.RadiusClientIPList = SyleLioConfiguration.Login2FAMethods;
            partnerSettings.DirectoryAuthEndPoint = string.Empty;
            partnerSettings.DirectoryAuthType = (short)AuthenticationDirectoryEnum.SyleLio;
            partnerSettings.EncyptionType = (short)km.KeyProvider;
            var interfacePartnerSSOSettings = new InterfacePartnerSsoSettings();
            var ssoSettings = interfacePartnerSSOSettings.GetDefaultSettings(km, partner.DomainName);

            // A failed insert is logged against the caller's partner id, or -1, and the method
            // stops before any user or device is made.
            if (!interfacePartner.InsertPartner(conn, km, partner, partnerSettings, ssoSettings))
            {
                LogPartnerEnrollFailed(companyName, firstName, lastName, emailAddresses.FirstOrDefault(),
                    interfacePartner.GetLastError(), partnerId);
                return false;
            }

            // Set the id to the newly created partner
            partnerId = partner.Id;

            var partnerUser = new InterfacePartnerUser();
            var qrCodeUrl = string.Empty;

            // create a desired device
            var deviceType = DeviceType.Find(deviceTypeId.ToInt32());
            // FIDO devices get the Fido2 OTP type, Nymi bands the Nymi type, and every other
            // device type HmacSha1.
            var otpType = deviceType == DeviceType.FIDO
                ? (short)OTPTypeEnum.Fido2
                : (deviceType == DeviceType.NymiBand ? (short)OTPTypeEnum.Nymi : (short)OTPTypeEnum.HmacSha1);

            if (mobileUsage == null)
            {
                // Without explicit usage flags, the device is enrolled for both OATH codes and
                // push yes/no.
                mobileUsage = new MobileUsage(MobileUsage.FlagsEnum.Oath | MobileUsage.FlagsEnum.PushYesNo);
            }

            var saveAdminEmail =
                preview; // save the users email admin notification template as it will be overwritten on the next call
            var saveAdminSubject =
                previewSubject; // save the users email admin notification template as it will be overwritten on the next call

            // The user is created as an enabled administrator with an enabled device in the new
            // partner, using only the first email address and no notification transport; bPreview
            // and preview are passed straight through.
            var enrollResult = partnerUser.EnrollUser(conn,
                    km,
                    partnerId,
                    firstName,
                    lastName,
                    loginName,
                    loginPassword,
                    emailAddresses.FirstOrDefault(),
                    cellPhone,
                    deviceTypeId,
                    otpType.ToString(),
                    "6",
                    "30",
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    "0",
                    "0",
                    DeviceEnabledStatusEnum.Enabled,
                    UserStatusEnum.Enabled,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    AdminRoleEnum.Administrator,
                    ref qrCodeUrl,
                    (int)EnrollUserOptionsEnum.UserAndDevice, // provision
                    mobileUsage,
                    string.Empty,
                    string.Empty,
                    bPreview,
                    ref preview,
                    NotificationTransportEnum.None,
                    IpAddressData);

            if (enrollResult == EnrollUserReturnCodeEnum.Success)
            {
                var activationMessage = string.Empty;
                if (deviceType == DeviceType.FIDO)
                    qrCodeUrl =
                        string.Empty; // clear the QR for FIDO devices because we no longer want to display that in activation instructions

                // The activation email goes to every address in emailAddresses with the template
                // text saved before enrollment. A send failure returns false but leaves the new
                // partner and user in place.
                if (!InterfacePartner.SendActivationEmail(firstName, lastName, loginName, loginPassword,
                        partner.DomainName,
                        qrCodeUrl,
                        saveAdminSubject,
                        saveAdminEmail,
                        emailAddresses,
                        false,
                        bPreview,
                        ref preview,
                        ref activationMessage))
                {
                    LogPartnerEnrollEmailFailed(companyName, firstName, lastName, emailAddresses.FirstOrDefault(),
                        activationMessage, partnerId);
                    return false;
                }

                LogPartnerUserEnrollOK(companyName, firstName, lastName, emailAddresses.FirstOrDefault(), partnerId);
            }

            // Only an explicit Failure rolls back by deleting the new partner; any other result
            // that is not Success returns true without an activation email.
            if (enrollResult == EnrollUserReturnCodeEnum.Failure)
            {
                interfacePartner.DeletePartner(conn, new[] { partnerId });
                LogPartnerUserEnrollFailed(companyName, firstName, lastName, emailAddresses.FirstOrDefault(),
                    partnerUser.GetLastError(), partnerId);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the partner that owns a device by the device's unique identifier. The device
        /// lookup runs with partnerId -1 because the owner is not known yet, and null is returned,
        /// after logging, when either the device or its partner is missing.
        /// </summary>
        public TablePartner GetPartner(Connection conn,
            string deviceId)
        {
            var partnerId = -1;
            var partnerUserId = -1;
            var interfaceDevice = new InterfaceDevice();
            var device = interfaceDevice.FindDeviceByUniqueIdentifier(conn, partnerId, deviceId);
            if (device == null)
            {
                LogPartnerUserUniqueDeviceMissing(deviceId, partnerUserId, partnerId,
                    AuditAction.DeviceProvisioning, AuditSeverity.Warning, AuditResultCode.DeviceInvalid);
                return null;
            }

            // From here the device supplies both ids for logging; an unassigned device is logged
            // with user id -1.
            partnerId = device.PartnerId.Value;
            partnerUserId = device.AssignedPartnerUserId ?? -1;

            var interfacePartner = new InterfacePartner();
            var partner = interfacePartner.GetPartner(conn, partnerId);
            if (partner == null)
            {
                LogPartnerUserAccountIdMissing(deviceId, partnerId, partnerUserId);
                return null;
            }

            return partner;
        }

        /// <summary>
        /// Lists, as fixed names in methods, the verification methods a user can use under the
        /// caller's API key. It returns false with methods left as {"ERROR"} when the named user is
        /// missing or disabled, the serial check fails, no device list is found, or an exception
        /// occurs.
        /// </summary>
        public bool GetVerifiedMethods(Connection conn,
            string authServerLoginName,
            string authServerLoginPassword,
            TablePartner partner,
            string authServerPartnerUserLoginName,
            string printedSerialNumber,
            out string[] methods)
        {
            methods = new[] { "ERROR" };
            var partnerId = partner?.Id ?? -1;
            var partnerUserId = -1;
            var noUserSpecified = authServerPartnerUserLoginName.IsNullOrEmpty();
            // Every flag starts true when no user is named, so only the API key's permissions
            // narrow the list. With a user, each flag starts false and is raised only by that
            // user's enabled devices and contact data.
            var supportsLogin = noUserSpecified;
            var supportsValidatePinReset = noUserSpecified;
            var supportsValidateOtp = noUserSpecified;
            var supportsFido2Attestation = noUserSpecified;
            var supportsPushApp = noUserSpecified;
            var supportsPushSms = noUserSpecified;
            var supportsPushVoice = noUserSpecified;
            var supportsSendSms = noUserSpecified;
            var supportsSendVoice = noUserSpecified;
            var supportsSendEmail = noUserSpecified;
            var supportsFido2Assertion = noUserSpecified;
            var hasPushDevice = noUserSpecified;
            var hasCellPhone = noUserSpecified;
            var hasOtpDevice = noUserSpecified;
            var hasEmail = noUserSpecified;
            var hasFido2Device = noUserSpecified;

            try
            {
                if (!authServerPartnerUserLoginName.IsNullOrEmpty())
                {
                    var interfacePartnerUser = new InterfacePartnerUser();
                    var partnerUser =
                        interfacePartnerUser.FindPartnerUser(conn, partnerId, authServerPartnerUserLoginName);
                    if (partnerUser == null)
                    {
                        LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId,
                            AuditAction.GetVerifiedMethods, AuditSeverity.Severe);
                        return false;
                    }

                    partnerUserId = partnerUser?.Id ?? -1;

                    if (partnerUser.DisabledDate.HasValue)
                    {
                        LogPartnerUserAccountDisabled(partnerId, partnerUserId, AuditAction.GetVerifiedMethods);
                        return false;
                    }

                    if (!CheckPrintedSerialNumberValue(partner, partnerUser, AuditType.ServerAuth,
                            _validateOtpOverride, printedSerialNumber))
                        return false;
                    var interfaceDevice = new InterfaceDevice();

                    // A partnerUserId of -1 switches the lookup from the user's devices to the
                    // partner's devices.
                    var devices = partnerUserId == -1
                        ? interfaceDevice.FindDeviceByPrintedSerialNumberAndByPartnerId(conn, partnerId,
                            printedSerialNumber)
                        : interfaceDevice.FindDeviceByPrintedSerialNumber(conn, partnerUserId, printedSerialNumber);

                    if (devices == null)
                    {
                        if (printedSerialNumber.IsNullOrEmpty())
                            LogPartnerUserNoDevices(authServerPartnerUserLoginName, partnerId,
                                partnerUserId, AuditAction.GetVerifiedMethods, AuditSeverity.Warning);
                        else
                            LogPartnerUserDeviceMissing(printedSerialNumber, partnerId, partnerUserId,
                                AuditAction.GetVerifiedMethods, AuditSeverity.Warning);

                        return false;
                    }

                    // Only enabled devices count. Web/voice APN or app devices and Nymi bands
                    // count as OTP devices. A mobile authenticator adds OTP with its OATH flag,
                    // and push with either push flag. A FIDO device sets the FIDO2 flag, and one
                    // device can set several flags.
                    foreach (var device in devices.Where(x => x.Status == (int)DeviceEnabledStatusEnum.Enabled))
                    {
                        if (device.DeviceType == (int)DeviceType.WebApnId || device.DeviceType == (int)DeviceType.VoiceApnId
                            || device.DeviceType == (int)DeviceType.WebAppId ||
                            device.DeviceType == (int)DeviceType.VoiceAppId ||
                            device.DeviceType == (int)DeviceType.NymiBand)
                        {
                            hasOtpDevice = true;
                        }
                        else if (device.IsMobileAuthenticator())
                        {
                            if (device.MobileUsage.HasOath())
                                hasOtpDevice = true;


                            if (device.MobileUsage.HasPushYesNo() || device.MobileUsage.HasPushWithFido())
                                hasPushDevice = true;
                        }
                        else if (device.DeviceType == (int)DeviceType.FIDO)
                        {
                            hasFido2Device = true;
                        }
                    }

                    hasCellPhone = !partnerUser.CellPhone.IsNullOrEmpty();
                    hasEmail = !partnerUser.Email.IsNullOrEmpty();
                }

                var apiPerms = new[]
                {
                    ApiPermissionsEnum.GetVerifyMethods,
                    ApiPermissionsEnum.SendPushApp,
                    ApiPermissionsEnum.SendPushVoice,
                    ApiPermissionsEnum.SendPushSms,
                    ApiPermissionsEnum.SendOtpSms,
                    ApiPermissionsEnum.SendOtpEmail,
                    ApiPermissionsEnum.SendOtpVoice,
                    ApiPermissionsEnum.ValidateOtp,
                    ApiPermissionsEnum.ValidateOtpPin,
                    ApiPermissionsEnum.ValidateUser,
                    ApiPermissionsEnum.Fido2Assertion,
                    ApiPermissionsEnum.Fido2Attestation
                };
                var interfacePartnerApi = new TablePartnerApi();
                // When the access login matches no key, the flags keep their starting values:
                // every method is listed if no user was named, and NONE if one was.
                if (interfacePartnerApi.FindPartnerAccessKeyByAccessLogin(conn, authServerLoginName,
                        authServerLoginPassword))
                {
                    ApiKeyName = interfacePartnerApi.Description.ToString();


                    foreach (var perm in apiPerms)
                    {
                        // Each method needs both the key's permission and the matching user
                        // capability; GetVerifyMethods adds nothing. Both FIDO2 flags follow the
                        // Fido2Attestation permission, and the Fido2Assertion entry has no case of
                        // its own.
                        var bAllow = IsApiPrivilegeAllowedPartner(interfacePartnerApi.AccessRights, perm);
                        switch (perm)
                        {
                            case ApiPermissionsEnum.GetVerifyMethods:
                                continue;
                            case ApiPermissionsEnum.SendPushApp:
                                supportsPushApp = hasPushDevice && bAllow;
                                break;
                            case ApiPermissionsEnum.SendPushVoice:
                                supportsPushVoice = hasCellPhone && bAllow; // requires cell phone number
                                break;
                            case ApiPermissionsEnum.SendPushSms:
                                supportsPushSms = hasCellPhone && bAllow; // requires cell phone number
                                break;
                            case ApiPermissionsEnum.SendOtpSms:
                                supportsSendSms = hasCellPhone && bAllow; // requires cell phone number
                                break;
                            case ApiPermissionsEnum.SendOtpEmail:
                                supportsSendEmail = hasEmail && bAllow; // requires email address
                                break;
                            case ApiPermissionsEnum.SendOtpVoice:
                                supportsSendVoice = hasCellPhone && bAllow; // requires cell phone number
                                break;
                            case ApiPermissionsEnum.ValidateOtp:
                                supportsValidateOtp = hasOtpDevice && bAllow;
                                break;
                            case ApiPermissionsEnum.ValidateOtpPin:
                                supportsValidatePinReset = hasOtpDevice && bAllow;
                                break;
                            case ApiPermissionsEnum.ValidateUser:
                                supportsLogin = hasOtpDevice && bAllow;
                                break;
                            case ApiPermissionsEnum.Fido2Attestation:
                                supportsFido2Attestation = hasFido2Device && bAllow;
                                supportsFido2Assertion = supportsFido2Attestation;
                                break;
                        }
                    }
                }


                // Names are added in this fixed order; e.g. a user with an OATH-and-push mobile
                // authenticator, a cell phone and no email, under a key allowing all, gets
                // SEND_SMS, SEND_VOICE, PUSH_APP, PUSH_VOICE, PUSH_SMS, VALIDATE_OTP,
                // VALIDATE_USER, PIN_RESET.
                var supported = new List<string>();
                if (supportsSendSms)
                    supported.Add("SEND_SMS");
                if (supportsSendVoice)
                    supported.Add("SEND_VOICE");
                if (supportsSendEmail)
                    supported.Add("SEND_EMAIL");
                if (supportsPushApp)
                    supported.Add("PUSH_APP");
                if (supportsPushVoice)
                    supported.Add("PUSH_VOICE");
                if (supportsPushSms)
                    supported.Add("PUSH_SMS");
                if (supportsValidateOtp)
                    supported.Add("VALIDATE_OTP");
                if (supportsLogin)
                    supported.Add("VALIDATE_USER");
                if (supportsValidatePinReset)
                    supported.Add("PIN_RESET");
                if (supportsFido2Attestation)
                    supported.Add("FIDO2_ATTESTATION");
                if (supportsFido2Assertion)
                    supported.Add("FIDO2_ASSERTION");

                // An empty result becomes the single entry NONE, so a true return never comes with
                // an empty array.
                if (supported.Count == 0)
                    supported.Add("NONE");

                methods = supported.ToArray();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, from the database or elsewhere, is logged as a database exception
                // and leaves methods as {"ERROR"} with a false return.
                LogDatabaseException(partnerId, partnerUserId, AuditAction.GetVerifiedMethods, ex.Message);
            }

            return false;
        }
    }
}
