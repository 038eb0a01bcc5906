/*
 * Holds the checks run while a partner user's OTP is validated, plus the steps that store, list
 * and remove mobile push-notification records. The Check* wrappers all funnel into CheckValue or
 * CheckValueRaw, which set the shared ErrorMsg and ErrorCode and write a severe audit record when
 * an input value fails its string test. Most Verify* and Is* helpers return false after writing an
 * audit entry through a Log* helper, so callers only test the bool. The push methods report
 * database trouble by catching exceptions and setting ErrorCode to DatabaseError rather than
 * throwing. VerifyDeviceTypeOCRA also leaves the computed server challenge in OcraServerCode for
 * later use.
 */
using System;
using System.Data;

using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Extensions;

using VConstants = DalveVan.Constants;
using VDatabase = DalveVan.Database;
using VCrypto = DalveVan.Crypto;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        #region Fields


        #endregion

        #region Private methods

        /// <summary>
        /// Unlike the other wrappers, this one goes through CheckValueRaw, so the filter value is
        /// tested with IsValidSqlStringRaw instead of IsValidSqlString; a failure is recorded as
        /// BogusFindUserFilter.
        /// </summary>
        private bool CheckFilterRawValue(TablePartner partner, TablePartnerUser partnerUser,
            AuditType auditType, AuditAction auditAction, string loginName)
        {
            return CheckValueRaw(partner,
                partnerUser,
                AuditResultCode.BogusFindUserFilter,
                auditType,
                auditAction,
                loginName,
                "ASAPI_FRUADULENT_FINDUSER_FILTER_VALUE");
        }

        /// <summary>
        /// Tests a login name with CheckValue; a rejected value is recorded under the
        /// BogusSerialNumber result code and the login-name message resource.
        /// </summary>
        private bool CheckLoginNameValue(TablePartner partner, TablePartnerUser partnerUser,
           AuditType auditType, AuditAction auditAction, string loginName)
        {
            return CheckValue(partner,
                partnerUser,
                AuditResultCode.BogusSerialNumber,
                auditType,
                auditAction,
                loginName,
                "ASAPI_FRUADULENT_LoginName");
        }

        /// <summary>
        /// Tests a submitted OTP with CheckValue; a rejected value is recorded as BogusOTP.
        /// </summary>
        private bool CheckOtpValue(TablePartner partner, TablePartnerUser partnerUser,
            AuditType auditType, AuditAction auditAction, string otp)
        {
            return CheckValue(partner,
                partnerUser,
                AuditResultCode.BogusOTP,
                auditType,
                auditAction,
                otp,
                "ASAPI_FRUADULENT_OTP");
        }

        /// <summary>
        /// Tests a physical device id with CheckValue; a rejected value is recorded as
        /// BogusPhysicalDeviceId.
        /// </summary>
        private bool CheckPhysicalDeviceIdValue(TablePartner partner, TablePartnerUser partnerUser,
            AuditType auditType, AuditAction auditAction, string printedSerialNumber)
        {
            return CheckValue(partner,
                partnerUser,
                AuditResultCode.BogusPhysicalDeviceId,
                auditType,
                auditAction,
                printedSerialNumber,
                "ASAPI_FRUADULENT_PHYSICAL_DEVICE_ID");
        }

        /// <summary>
        /// Tests a printed serial number with CheckValue; a rejected value is recorded as
        /// BogusSerialNumber.
        /// </summary>
        private bool CheckPrintedSerialNumberValue(TablePartner partner, TablePartnerUser partnerUser,
            AuditType auditType, AuditAction auditAction, string printedSerialNumber)
        {
            return CheckValue(partner,
                partnerUser,
                AuditResultCode.BogusSerialNumber,
                auditType,
                auditAction,
                printedSerialNumber,
                "ASAPI_FRUADULENT_SERIAL_NUMBER");
        }

        /// <summary>
        /// Shared body of most Check* wrappers: returns true to let the caller continue and false
        /// to stop it, in which case ErrorMsg, ErrorCode and an audit record describe the rejected
        /// value.
        /// </summary>
        private bool CheckValue(TablePartner partner, TablePartnerUser partnerUser, AuditResultCode resultCode,
            AuditType auditType, AuditAction auditAction, string checkValue, string resourceMessage)
        {
            // A null or empty value is treated as "nothing to check" and passes, so callers must
            // enforce presence separately.
            if (checkValue.IsNullOrEmpty())
                return true;

            // Only a value that fails IsValidSqlString is reported; anything else falls through to
            // true.
            if (!checkValue.IsValidSqlString())
            {
                // Either entity may be absent at this stage, so -1 is written to the audit record
                // in place of a missing id.
                int partnerId = partner?.Id ?? -1;
                int partnerUserId = partnerUser?.Id ?? -1;

                // The message resource carries a %1 placeholder that is replaced with the
                // offending value, so the audit text shows exactly what was sent.
                ErrorMsg = GetSystemMessage(resourceMessage).Replace("%1", checkValue);
                ErrorCode = resultCode;
    
                WriteAuditRecord(auditAction,
                                 resultCode,
                                 AuditSeverity.Severe,
                                 auditType,
                                 ErrorMsg,
                                 partnerId,
                                 partnerUserId);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Same contract as CheckValue, but the ids are resolved before the test and the value is
        /// judged by IsValidSqlStringRaw.
        /// </summary>
        private bool CheckValueRaw(TablePartner partner, TablePartnerUser partnerUser, AuditResultCode resultCode,
           AuditType auditType, AuditAction auditAction, string checkValue, string resourceMessage)
        {
            int partnerId = partner?.Id ?? -1;
            int partnerUserId = partnerUser?.Id ?? -1;

            // Empty input passes here too; for example a null filter returns true without touching
            // ErrorMsg or ErrorCode.
            if ((checkValue.IsNullOrEmpty()) || (checkValue.IsValidSqlStringRaw()))
                return true;

            ErrorMsg = GetSystemMessage(resourceMessage).Replace("%1", checkValue);
            ErrorCode = resultCode;

            WriteAuditRecord(auditAction,
                             resultCode,
                             AuditSeverity.Severe,
                             auditType,
                             ErrorMsg,
                             partnerId,
                             partnerUserId);

            return false;
        }

        /// <summary>
        /// Recomputes the expected client response from the key, device and OATH helper and
        /// compares it with the supplied code using ordinal string equality, so case and whitespace
        /// must match exactly.
        /// </summary>
        private bool VerifyClientChallenge(KeyManagement keyManagement, TableDevice device, OathAuthenticationApi oathAuthenticationApi, string clientCode)
        {
            return (clientCode == CalculateClientChallenge(keyManagement, device, oathAuthenticationApi));
        }

        /// <summary>
        /// Fails when the device has no assigned user at all, or when it belongs to a different
        /// user than the one being authenticated.
        /// </summary>
        private bool VerifyDeviceAssignedUser(TableDevice device, int partnerId, int partnerUserId)
        {
            if (device.AssignedPartnerUserId == null)
            {
                LogPartnerDeviceNotAssigned(device.PrintedSerialNumber,
                                            partnerId,
                                            partnerUserId,
                                            AuditAction.OTPValidation);

                return false;
            }

            // A device assigned to someone else is logged with Severe severity, while an
            // unassigned device uses the helper's default severity.
            if (device.AssignedPartnerUserId != partnerUserId)
            {
                LogPartnerDeviceNotValid(device.PrintedSerialNumber,
                                         partnerId,
                                         partnerUserId,
                                         AuditAction.OTPValidation,
                                         AuditSeverity.Severe);

                return false;
            }

            return true;
        }

        /// <summary>
        /// The rules depend on _validateAsPartOfActivate: during activation only a Deleted device
        /// is refused; otherwise the device must be Enabled, with one exception for New devices.
        /// </summary>
        private bool VerifyDeviceStatus(TableDevice device, int partnerId, int partnerUserId, string printedSerialNumber)
        {
            // Activation path: New, Enabled or any status other than Deleted is accepted.
            if (_validateAsPartOfActivate)
            {
                if (device.Status == (int)Enums.DeviceEnabledStatusEnum.Deleted)
                {
                    LogPartnerDeviceDisabled(device.PrintedSerialNumber,
                                             partnerId,
                                             partnerUserId,
                                             AuditAction.OTPValidation);

                    return false;
                }
            }
            else
            {
                // Normal path: an Enabled device passes straight away.
                if (device.Status != (int)Enums.DeviceEnabledStatusEnum.Enabled)
                {
                    // A non-Enabled device is refused unless it is New and a printed serial number
                    // was supplied. For example, status New with serial "ABC" passes, status New
                    // with an empty serial fails, and any other non-Enabled status fails whatever
                    // the serial.
                    if ((device.Status != (int)Enums.DeviceEnabledStatusEnum.New) 
                        || (printedSerialNumber.IsNullOrEmpty())) // Can bypass above if NotSetup && they pass in a serial number or email address.
                    {
                        LogPartnerDeviceNotEnabled(device.PrintedSerialNumber,
                                                   partnerId,
                                                   partnerUserId,
                                                   AuditAction.OTPValidation);

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Verifies an OCRA-type device: builds a server challenge, checks the client's answer
        /// against it, and on success records the OTP attempt through UpdateSuccessfulOtpAttempt on
        /// the given connection.
        /// </summary>
        public bool VerifyDeviceTypeOCRA(Connection conn, TableDevice device, int partnerId, int partnerUserId, string authOtp, KeyManagement keyManagement)
        {
            OathAuthenticationApi _oathAuthenticationApi = new OathAuthenticationApi();
            // The server challenge is computed and stored in OcraServerCode before the OTP is
            // examined, so it is set even when authOtp is empty and the method returns false.
            OcraServerCode = CalculateServerChallenge(keyManagement, device, _oathAuthenticationApi);

            // An empty OTP and a wrong OTP end in the same "outside window" log entry and a false
            // result.
            if (!authOtp.IsNullOrEmpty())
            {
                if (VerifyClientChallenge(keyManagement, device, _oathAuthenticationApi, authOtp))
                {
                    LogPartnerUserOCRAOTPOK(device.PrintedSerialNumber, partnerId, partnerUserId);
                    UpdateSuccessfulOtpAttempt(conn, device);

                    return true;
                }

                LogPartnerUserOCRAOTPOutsideWindow(device.PrintedSerialNumber,
                                                   authOtp,
                                                   partnerId,
                                                   partnerUserId);
            }
            else
            {
                LogPartnerUserOCRAOTPOutsideWindow(device.PrintedSerialNumber,
                                                   authOtp,
                                                   partnerId,
                                                   partnerUserId);
            }


            return false;
        }

        /// <summary>
        /// Only writes an audit entry and returns nothing, so an expired account does not stop the
        /// caller by itself.
        /// </summary>
        private void VerifyExpirationDate(DateTime? expirationDate, int partnerId, int partnerUserId)
        {
            // With a null expirationDate the lifted comparison is false, so accounts without an
            // expiry are never logged as expired.
            if (expirationDate < DateTime.Now)
            {
                LogPartnerAccountExpired(expirationDate,
                                         partnerId,
                                         partnerUserId);
            }
        }

        /// <summary>
        /// Fails only when both the login name and the printed serial number are empty; either one
        /// alone is enough to continue.
        /// </summary>
        private bool VerifyLoginNameAndPrintedSerialNumber(string authServerPartnerUserLoginName, string printedSerialNumber, int partnerId)
        {
            if ((authServerPartnerUserLoginName.IsNullOrEmpty()) && (printedSerialNumber.IsNullOrEmpty()))
            {
                LogPartnerUserLoginDeviceFailure(partnerId,
                                                 AuditAction.OTPValidation);
                return false;
            }

            return true;
        }


        /// <summary>
        /// An empty serial is logged as "no devices" with Severe severity, passing an empty string
        /// as the serial for the log entry.
        /// </summary>
        private bool VerifyPrintedSerialNumber(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            if (printedSerialNumber.IsNullOrEmpty())
            {
                LogPartnerUserNoDevices(string.Empty,
                                        partnerId,
                                        partnerUserId,
                                        AuditAction.OTPValidation,
                                        AuditSeverity.Severe);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the OTP that was sent to the user out of band. Returns true only on an exact
        /// match within the expiry; an expired code is cleared from the device and the method
        /// returns false.
        /// </summary>
        private bool VerifySendOTP(Connection conn, TableDevice device, TableDevice[] devices, int partnerId, int partnerUserId, string authOtp, DateTime lastOtpValidationDate, KeyManagement keyManagement, int numberOfflineCodes)
        {
            // No pending sent OTP means this route does not apply, and nothing is logged.
            if (device.SendOTP.IsNullOrEmpty())
                return false;

            InterfaceDevice _device = new InterfaceDevice();

            // Expired codes are wiped and saved so they cannot be retried later, even if the user
            // sent the right value.
            if (device.SendOTPExpirationDate < DateTime.Now)
            {
                LogSendOtpExpired(device.PrintedSerialNumber, partnerId, partnerUserId);

                device.SendOTP = null;
                device.SendOTPExpirationDate = null;

                if (!_device.UpdateDevice(conn, device, false))
                {
                    LogPartnerUserDeviceUpdateFailed(device.PrintedSerialNumber,
                                                     _device.GetLastError(),
                                                     partnerId, 
                                                     partnerUserId,
                                                     null,
                                                     AuditSeverity.ActionRequired);
                }
            }
            else
            {
                // A mismatch is only logged; the code stays on the device, so the user can retry
                // until it expires.
                if (authOtp != device.SendOTP)
                {
                    LogSendOtpInvalid(device.PrintedSerialNumber, authOtp, partnerId, partnerUserId);
                }
                else
                {
                    // A successful match consumes the code, stamps the validation time and resets
                    // the failure counter before saving.
                    device.SendOTP = null;
                    device.SendOTPExpirationDate = null;
                    device.LastOTPValidation = lastOtpValidationDate;
                    device.FailedOTPRequests = 0;

                    if (!_device.UpdateDevice(conn, device, false))
                    {
                        LogPartnerUserDeviceUpdateFailed(device.PrintedSerialNumber,
                                                         _device.GetLastError(),
                                                         partnerId, 
                                                         partnerUserId,
                                                         null,
                                                         AuditSeverity.ActionRequired);
                    }

                    // Success is logged and offline codes are generated even when UpdateDevice
                    // failed just above, so the result is true regardless of whether the save
                    // worked.
                    LogPartnerSendOTPOK(device.PrintedSerialNumber, partnerId, partnerUserId);
                    GenerateOffLineCodes(keyManagement, devices, numberOfflineCodes);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same pattern as VerifySendOTP but for the device's temporary OTP, with the expiry
        /// audited directly as a warning under SendOTPExpired.
        /// </summary>
        private bool VerifyTemporaryOTP(Connection conn, TableDevice device, TableDevice[] devices, int partnerId, int partnerUserId, string authOtp, DateTime lastOtpValidationDate, KeyManagement keyManagement, int numberOfflineCodes)
        {
            bool tempOTPOk = false;

            if (device.TempOTP.IsNullOrEmpty())
                return false;

            // When the temporary OTP has expired the flag is set, which skips the comparison below
            // and takes the branch that clears the expired code and returns false.
            if (device.TempOTPExpirationDate < DateTime.Now)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_TEMPOTP_EXPIRED").Replace("%1", device.PrintedSerialNumber);
                ErrorCode = VConstants.AuditResultCode.SendOTPExpired;

                WriteAuditRecord(VConstants.AuditAction.OTPValidation,
                                                     VConstants.AuditResultCode.SendOTPExpired,
                                                     VConstants.AuditSeverity.Warning,
                                                     VConstants.AuditType.ServerAuth,
                                                     ErrorMsg,
                                                     partnerId,
                                                     partnerUserId);

                tempOTPOk = true;
            }

            InterfaceDevice _device = new InterfaceDevice();

            // Not expired: compare the submitted OTP with the stored temporary one.
            if (!tempOTPOk)
            {
                if (authOtp != device.TempOTP)
                {
                    LogPartnerUserTempOTPInvalid(device.PrintedSerialNumber,
                                                 authOtp, partnerId, partnerUserId);
                }
                else
                {
                    device.TempOTP = null;
                    device.TempOTPExpirationDate = null;
                    device.LastOTPValidation = lastOtpValidationDate;
                    device.FailedOTPRequests = 0;

                    if (!_device.UpdateDevice(conn, device, false))
                    {
                        LogPartnerUserDeviceUpdateFailed(device.PrintedSerialNumber,
                                                         _device.GetLastError(),
                                                         partnerId,
                                                         partnerUserId,
                                                         null,
                                                         AuditSeverity.ActionRequired);
                    }

                    LogPartnerTempOTPOK(device.PrintedSerialNumber, partnerId, partnerUserId);
                    GenerateOffLineCodes(keyManagement, devices, numberOfflineCodes);

                    return true;
                }
            }
            else
            {
                // Expired branch: remove the stale code and its expiry from the device and save
                // it; the method then returns false.
                device.TempOTP = null;
                device.TempOTPExpirationDate = null;

                if (!_device.UpdateDevice(conn, device, false))
                {
                    LogPartnerUserDeviceUpdateFailed(device.PrintedSerialNumber,
                                                     _device.GetLastError(),
                                                     partnerId,
                                                     partnerUserId,
                                                     null,
                                                     AuditSeverity.ActionRequired);
                }
            }

            return false;
        }


        /// <summary>
        /// Checks the caller's address, taken as text from IpAddressData, against the partner's
        /// configured IP list through Util.ValidateClientIp.
        /// </summary>
        private bool ValidateClientIp(string partnerIpList)
        {
            return Util.ValidateClientIp(partnerIpList, IpAddressData.ToString());
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns the flag unchanged, but when bypass is requested it first writes a warning audit
        /// record naming the login, so every bypass leaves a trace.
        /// </summary>
        private bool IsBypassMFAEnabled(bool bypassMFA, string authServerPartnerUserLoginName, int partnerId, int partnerUserId)
        {
            if (!bypassMFA) return false;

            // Log a warning audit record and continue.
            LogPartnerAccountBypassMFA(authServerPartnerUserLoginName,
                                       partnerId,
                                       partnerUserId);

            return true;
        }

        /// <summary>
        /// Any disabled date, past or future, marks the user as disabled; only a null date counts
        /// as enabled.
        /// </summary>
        private bool IsPartnerUserEnabled(DateTime? disabledDate, int partnerId, int partnerUserId)
        {
            if (disabledDate.HasValue == false)
                return true;

            LogPartnerUserAccountDisabled(partnerId,
                                          partnerUserId,
                                          AuditAction.OTPValidation);

            return false;
        }


        #endregion

        #region Push

        /// <summary>
        /// Delete a mobile device.
        /// </summary>
        /// <param name="uniqueDeviceId"></param>
        /// <returns></returns>
        public bool DeleteMobilePushNotification(Connection conn, string uniqueDeviceId, string provisionToken)
        {
            // Both ids start at -1 and are filled in only as lookups succeed, so early audit
            // records carry -1 for what is not yet known.
            int partnerUserId = -1, partnerId = -1;

            InterfaceDevice _device = new InterfaceDevice();
            // The lookup runs before the empty-id check below, and -1 is passed as the partner
            // filter argument.
            TableDevice device = _device.FindDeviceByUniqueIdentifier(conn, -1, uniqueDeviceId);

            // A missing device and an empty id are reported the same way, as DeviceInvalid with
            // the id in the message.
            if ((device == null) || (uniqueDeviceId.IsNullOrEmpty()))
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_UNIQUE_DEVICE_MISSING").Replace("%1", uniqueDeviceId);
                ErrorCode = AuditResultCode.DeviceInvalid;

                WriteAuditRecord(AuditAction.DeviceProvisioning,
                                 AuditResultCode.DeviceInvalid,
                                 AuditSeverity.Warning,
                                 AuditType.ServerAuth,
                                 ErrorMsg,
                                 partnerId,
                                 partnerUserId);

                return false;
            }

            // From here on, audit records carry the device's partner id.
            partnerId = device.PartnerId.Value;

            // The caller must prove ownership with the token stored at provisioning. A null stored
            // token, a null argument or any case difference all fail, because string Equals is
            // ordinal.
            if ((device.PushProvisionToken == null) || !device.PushProvisionToken.Equals(provisionToken))
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DELETE_PUSH_ACCOUNT_TOKEN_MISSING_OR_INVALID");
                ErrorCode = AuditResultCode.DeviceInvalid;

                WriteAuditRecord(AuditAction.DeviceProvisioning,
                                 AuditResultCode.DeviceInvalid,
                                 AuditSeverity.Warning,
                                 AuditType.ServerAuth,
                                 ErrorMsg,
                                 partnerId,
                                 partnerUserId);

                return false;
            }

            // Some devices can be created without a partner user.
            if (device.AssignedPartnerUserId.HasValue == false)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOT_ASSIGNED").Replace("%1", device.PrintedSerialNumber);
                ErrorCode = AuditResultCode.DeviceNotAssigned;

                WriteAuditRecord(AuditAction.DeviceProvisioning,
                                 AuditResultCode.DeviceNotAssigned,
                                 AuditSeverity.Severe,
                                 AuditType.ServerAuth,
                                 ErrorMsg,
                                 partnerId == -1 ? device.PartnerId.Value : partnerId,
                                 partnerUserId);

                return false;
            }
            else 
            {
                // The device is assigned, but the user row may have been removed, so it is
                // reloaded to confirm it still exists before anything is deleted.
                InterfacePartnerUser _partnerUser = new InterfacePartnerUser();
                TablePartnerUser partnerUser = _partnerUser.GetPartnerUser(conn, device.AssignedPartnerUserId.Value);
                if (partnerUser == null)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_NO_LONGER_EXISTS_FOR_DEVICE").Replace("%1", device.PrintedSerialNumber);
                    ErrorCode = AuditResultCode.DeviceInvalid;

                    WriteAuditRecord(AuditAction.DeviceProvisioning,
                                     AuditResultCode.DeviceInvalid,
                                     AuditSeverity.ActionRequired,
                                     AuditType.ServerAuth,
                                     ErrorMsg,
                                     partnerId == -1 ? device.PartnerId.Value : partnerId,
                                     partnerUserId);

                    return false;
                }
            }

            // The user id is only recorded once the device is known to be assigned to a user who
            // still exists.
            partnerUserId = device.AssignedPartnerUserId.Value;

            InterfaceMobilePushNotification _mobilePushNotification = new InterfaceMobilePushNotification();
            // Push records are removed by partner id and device id; any exception becomes a
            // DatabaseError audit record and a false result.
            try
            {
                _mobilePushNotification.DeleteMobilePushNotificationByDeviceId(conn, device.PartnerId.Value, device.Id);
            }
            catch (Exception ex)
            {
                ErrorCode = AuditResultCode.DatabaseError;
                ErrorMsg = ex.Message;

                WriteAuditRecord(AuditAction.DeviceProvisioning,
                                 AuditResultCode.DatabaseError,
                                 AuditSeverity.ActionRequired,
                                 AuditType.ServerAuth,
                                 ErrorMsg,
                                 partnerId,
                                 partnerUserId);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Mobile transactions for a partner user.
        /// </summary>
        /// <param name="partnerId"></param>
        /// <param name="partnerUserId"></param>
        /// <returns>Null on error. ErrorCode will be set.</returns>
        public DataSet GetPushNotificationList(Connection conn, int partnerId, int partnerUserId, int pushType, string relyingPartnerUrl, int deviceId, string requestingMobileToken)
        {
            // Stays null unless the data layer returns a set, so null signals a failed query.
            DataSet dataSet = null;

            try
            {
                InterfaceMobilePushNotification _mobilePushNotification = new InterfaceMobilePushNotification();

                dataSet = _mobilePushNotification.GetPushNotificationList(conn, partnerId, partnerUserId, pushType, deviceId, requestingMobileToken);
                // Besides null, an empty first table is also flagged as NoPushTokenForUser, but
                // only when no requesting mobile token was given. The set is still returned in
                // that case, so callers must check ErrorCode as well as null.
                if (dataSet == null)
                {
                    ErrorCode = VConstants.AuditResultCode.DatabaseError;
                    ErrorMsg = "get message from oImpi";
                }
                else if ((dataSet.Tables[0].Rows.Count == 0) && (requestingMobileToken.IsNullOrEmpty()))
                {
                    ErrorCode = VConstants.AuditResultCode.NoPushTokenForUser;
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_PUSH_NO_TOKENS_USER");
                }
            }
            catch (Exception ex)
            {
                ErrorCode = VConstants.AuditResultCode.DatabaseError;
                ErrorMsg = ex.Message;
            }

            // If reading Tables[0] throws, dataSet was already assigned, so a non-null set can
            // come back together with a DatabaseError code.
            return dataSet;
        }

        /// <summary>
        /// Insert a mobile account.
        /// </summary>
        /// <returns></returns>
        public bool InsertMobilePushNotification(Connection conn, TablePartner partner, string username, int pushType, string relyingPartnerUrl, string deviceName, string token)
        {
            // Builds a new push-notification row from the arguments and inserts it; partner must
            // not be null because its Id is read outside the try block.
            TableMobilePushNotification mobilePushNotification = new TableMobilePushNotification();
            InterfaceMobilePushNotification interfaceMobilePushNotification = new InterfaceMobilePushNotification();

            mobilePushNotification.PartnerUser = username;
            mobilePushNotification.PartnerId = partner.Id;
            mobilePushNotification.PushType = pushType;
            mobilePushNotification.RelyingPartnerEndpoint = relyingPartnerUrl;
            mobilePushNotification.Device = deviceName;
            mobilePushNotification.Token = token;
            // The creation time is stamped with local server time.
            mobilePushNotification.CreateDate = DateTime.Now;
            
            // Insert failures set ErrorCode and ErrorMsg and return false; unlike the delete path,
            // no audit record is written here.
            try
            {
                interfaceMobilePushNotification.InsertMobilePushNotification(conn, mobilePushNotification);
            }
            catch (Exception ex)
            {
                ErrorCode = VConstants.AuditResultCode.DatabaseError;
                ErrorMsg = ex.Message;

                return false;
            }

            return true;
        }
        #endregion
    }
}
