/*
 * Lets an authenticated partner manage devices: delete them, assign or unassign them to a partner
 * user, enable or disable them, look them up by printed serial number or unique id, rename FIDO
 * entries, purge stale FIDO sessions and issue temporary OTPs. Most public methods run the same
 * chain: partner logon and client IP check (or an already-validated partner), partner settings,
 * partner user lookup, serial number checks, device lookup, ownership checks, then a write through
 * InterfaceDevice and a success audit record. Failures go through the Log helpers, which set
 * ErrorMsg and ErrorCode on the instance and write an audit record, so callers read those after a
 * false, null or empty result. Methods that take a Connection use the caller's connection;
 * DeleteStaleKeys and UpdateFIDODeviceUserDefinedName open and close their own.
 */
using System;
using System.Linq;

using LogicNP.CryptoLicensing;

using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Models;
using DalveVan.Services.Audit;
using DalveVan.Configuration;
using DalveVan.AuthServerAPI.Database.tables;
using DalveVan.Extensions;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// Logs the partner on from the raw login name and password itself, unlike DeviceAssignment
        /// and DeviceStatusUpdate, which receive an already-validated TablePartner. Returns true
        /// only when the delete call succeeds, and that path writes a Delete audit record.
        /// </summary>
        public bool DeleteDevice(Connection conn, string authServerPartnerLoginName, string authServerPartnerLoginPassword, string authServerPartnerUserLoginName, string printedSerialNumber)
        {
            // Validate the partner.

            InterfacePartner ifPartner = new InterfacePartner();
            InterfacePartnerSettings ifPartnerSettings = new InterfacePartnerSettings();

            TablePartner partner = ifPartner.LogonPartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword);
            // Falls back to -1 so the value can go into log calls; once the null check below
            // passes, it always equals partner.Id.
            int iPartnerID = partner?.Id ?? -1;

            if (partner == null)
            {
                // Log no partner/password specified, failure and return failure.
                this.LogPartnerLoginFailure(AuditAction.DeleteDevice);

                return false;
            }

            // An empty ServerIPList accepts any client address. Unlike ValidatePartner, this check
            // also runs for admin requests.
            if (!partner.ServerIPList.IsNullOrEmpty())
            {
                // Validate client IP.
                if (!this.ValidateClientIp(partner.ServerIPList))
                {
                    this.LogPartnerIPMismatch(AuditAction.DeleteDevice);

                    return false;
                }
            }

            // Falls back to default settings when the partner has no settings row of its own.
            TablePartnerSettings partnerSettings = ifPartnerSettings.FindPartnerSettingsByPartnerId(conn, partner.Id) ?? ifPartnerSettings.GetDefaultSettings();

            KeyManagement keyMgmt = new KeyManagement(KeyManagementProviderEnum.None);

            if (partnerSettings.EncyptionType != null)
            {
                // Enum.Parse accepts either a member name or a numeric string. A stored value that
                // matches no KeyManagementProviderEnum member makes it throw, and nothing in this
                // method catches that.
                keyMgmt.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString());

                keyMgmt.SetInfo();
            }

            // Find the partner user.
            InterfacePartnerUser ifPartnerUser = new InterfacePartnerUser();
            TablePartnerUser partnerUser = ifPartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, false);
            int partnerUserId = partnerUser?.Id ?? -1;

            if (partnerUser == null)
            {
                // Log no partner/password specified, failure and return failure.
                this.LogPartnerUserLoginFailure(authServerPartnerUserLoginName, iPartnerID, AuditAction.DeleteDevice);

                return false;
            }

            // The empty check comes before CheckPrintedSerialNumberValue, so a missing serial gets
            // its own "not specified" audit entry.
            if (printedSerialNumber.IsNullOrEmpty())
            {
                this.LogPartnerPrintedSerialNumberNotSpecified(iPartnerID, partnerUserId, AuditAction.DeleteDevice);

                return false;
            }

            if (!CheckPrintedSerialNumberValue(partner, partnerUser, AuditType.ServerAuth, AuditAction.AssignDevice, printedSerialNumber))
            {
                return false;
            }

            // Find device for partner user.
            InterfaceDevice ifDevice = new InterfaceDevice();
            // This overload returns a single TableDevice. GetDeviceInfo and CreateTemporaryOtp use
            // the overload that takes an id and returns a collection.
            TableDevice device = ifDevice.FindDeviceByPrintedSerialNumber(conn, printedSerialNumber);

            if (device == null)
            {
                this.LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, iPartnerID, partnerUserId, AuditAction.DeleteDevice);

                return false;
            }

            // A device with no PartnerId passes this check. A device owned by another partner is
            // rejected unless the request is an admin request.
            if (device.PartnerId.HasValue)
            {
                if (device.PartnerId != partner.Id && !this.AdminAuthRequest)
                {
                    this.LogPartnerPrintedSerialNumberAssignedToDifferentPartner(printedSerialNumber, iPartnerID, null, AuditAction.DeleteDevice);

                    return false;
                }
            }

            // Verify device is really assigned to the partner user and the device is not being actively used by another partner user.
            if (device.AssignedPartnerUserId.HasValue
                && device.AssignedPartnerUserId.Value != partnerUser.Id)
            {
                // A device assigned to nobody can be deleted by any user of the partner. One
                // assigned to a different user of the partner is refused.
                this.LogPartnerUserDeviceDeleteWrongUser(printedSerialNumber, iPartnerID, partnerUserId);

                return false;
            }

            // Deletes under the device's own PartnerId rather than the caller's, so an admin
            // request acting for another partner removes the row under its owning partner.
            if (ifDevice.DeleteDevice(conn, device.PartnerId.Value, new[] { device.Id }))
            {
                // device updated

                AuditService.WriteModifiedObjectAuditRecord(
                    AuditResultCode.Success,
                    AuditObjectType.Token,
                    AuditObjectAction.Delete,
                    AuditAction.DeleteDevice,
                    AuditSeverity.Information,
                    AuditType.ServerAuth,
                    printedSerialNumber,
                    String.Empty,
                    this.IpAddressData,
                    this.ApiKeyName,
                    this.ApiRequestData,
                    partner.Id);

                // The audit record names the deleted device by its printed serial number.
                return true;
            }
            else
            {
                // update failure
                this.LogPartnerUserDeviceDeleteFailed(printedSerialNumber, ifDevice.GetLastError(), iPartnerID, partnerUserId);

                return false;
            }
        }

        /// <summary>
        /// Opens its own connection and deletes stale FIDO sessions for one partner. An exception
        /// is logged with its message and yields false. If Connect returns false, the deletion is
        /// skipped and no exception is raised, so the method still returns true.
        /// </summary>
        public bool DeleteStaleKeys(int partnerId)
        {
            var conn = new Connection();

            try
            {
                // Connect must report success before OpenConnection and the delete are attempted.
                if (conn.Connect(false))
                {
                    conn.OpenConnection();

                    new InterfaceDeviceFIDOApp().DeleteStaleSessions(conn, partnerId);
                }
            }
            catch (Exception e)
            {
                this.LogPartnerDeleteStaleKeys(partnerId, e.Message);

                return false;
            }
            finally
            {
                // Runs on every path, including after the catch has chosen false, so the
                // connection is closed and disposed even when the delete throws.
                conn.CloseConnection();
                conn.Dispose();
            }
            return true;
        }

        /// <summary>
        /// With assign true, binds the device to the partner user and sets it to Enabled. With
        /// assign false, clears the assignment and leaves Status as it was. allowReassignment lets
        /// a device held by another user move to this one. partner must not be null, because
        /// partner.Id is read before any other step.
        /// </summary>
        public bool DeviceAssignment(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string printedSerialNumber, bool assign, bool allowReassignment)
        {
            // Validate the partner user.

            InterfacePartnerSettings ifPartnerSettings = new InterfacePartnerSettings();

            TablePartnerSettings partnerSettings = ifPartnerSettings.FindPartnerSettingsByPartnerId(conn, partner.Id) ?? ifPartnerSettings.GetDefaultSettings();

            KeyManagement keyMgmt = new KeyManagement(KeyManagementProviderEnum.None);
            int iPartnerID = partner?.Id ?? -1;

            if (partnerSettings.EncyptionType != null)
            {
                keyMgmt.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString());

                keyMgmt.SetInfo();
            }

            // Find the partner user.
            InterfacePartnerUser ifPartnerUser = new InterfacePartnerUser();
            // The (string)null cast selects the FindPartnerUser overload whose fourth parameter is
            // a string.
            TablePartnerUser partnerUser = ifPartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, (string)null);
            int partnerUserId = partnerUser?.Id ?? -1;

            if (partnerUser == null)
            {
                // Log no partner/password specified, failure and return failure.
                this.LogPartnerUserLoginFailure(authServerPartnerUserLoginName, iPartnerID, AuditAction.AssignDevice);

                return false;
            }

            if (printedSerialNumber.IsNullOrEmpty())
            {
                this.LogPartnerPrintedSerialNumberNotSpecified(iPartnerID, partnerUserId, AuditAction.AssignDevice);

                return false;
            }

            if (!CheckPrintedSerialNumberValue(partner, partnerUser, AuditType.ServerAuth, AuditAction.AssignDevice, printedSerialNumber))
            {
                return false;
            }

            // Find device for partner user.
            InterfaceDevice ifDevice = new InterfaceDevice();
            TableDevice device = ifDevice.FindDeviceByPrintedSerialNumber(conn, printedSerialNumber);

            if (device == null)
            {
                this.LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, iPartnerID, partnerUserId, AuditAction.AssignDevice);

                return false;
            }

            if (device.PartnerId.HasValue)
            {
                if (device.PartnerId != partner.Id && !this.AdminAuthRequest)
                {
                    this.LogPartnerPrintedSerialNumberAssignedToDifferentPartner(printedSerialNumber, iPartnerID, partnerUserId, AuditAction.AssignDevice);

                    return false;
                }
            }

            // The in-use check and the device limit apply only to assignment. Unassigning skips
            // both, so any user of the owning partner can clear a device's assignment.
            if (assign)
            {
                // Make sure the device is not in use.
                if (device.AssignedPartnerUserId.HasValue && !allowReassignment)
                {
                    if (device.AssignedPartnerUserId.Value != partnerUser.Id)
                    {
                        this.LogPartnerDeviceAlreadyInUse(printedSerialNumber, iPartnerID, partnerUserId, AuditAction.AssignDevice);

                        return false;
                    }
                }

                // The limit is checked only when global enforcement is on and the device is
                // currently unassigned. Moving an already-assigned device does not raise the
                // partner's assigned count, so it is not checked.
                if (GetEnforceMaximumDevices())
                {
                    if (device.AssignedPartnerUserId == null)
                    {
                        var iMaxDevices = GetEffectiveMaxDevices(partnerSettings);

                        // A limit of zero or below means no limit. Example: with a limit of 5 and
                        // a partner count of 5, the check 5 >= 5 rejects the request. With a count
                        // of 4, the assignment goes through and the count becomes 5.
                        if (iMaxDevices > 0)
                        {
                            // Counts assigned devices across the whole partner, not per user.
                            var iPartnerDeviceCount = ifDevice.GetAssignedDeviceCountByPartnerId(conn, iPartnerID);

                            if (iPartnerDeviceCount >= iMaxDevices)
                            {
                                this.LogPartnerMaximumDevicesExceeded(iPartnerDeviceCount, iMaxDevices, iPartnerID, partnerUserId, AuditAction.AssignDevice);

                                return false;
                            }
                        }
                    }
                }

                device.AssignedPartnerUserId = partnerUser.Id;
                // Every successful assignment also re-enables the device, even one that had been
                // disabled through DeviceStatusUpdate.
                device.Status = (short)DeviceEnabledStatusEnum.Enabled;
            }
            else
            {
                device.AssignedPartnerUserId = null;
            }

            // Saves the whole device row. The audit text says whether the serial was assigned to
            // or removed from the user, and the record carries the user's login name.
            if (ifDevice.UpdateDevice(conn, device))
            {
                // device updated

                AuditService.WriteModifiedObjectAuditRecord(
                    AuditResultCode.Success,
                    AuditObjectType.Token,
                    AuditObjectAction.Update,
                    AuditAction.AssignDevice,
                    AuditSeverity.Information,
                    AuditType.ServerAuth,
                    String.Empty,
                    assign ? device.PrintedSerialNumber + " assigned to user." : device.PrintedSerialNumber + " removed from user.",
                    this.IpAddressData,
                    null,
                    null,
                    partner.Id,
                    null,
                    partnerUser.LoginName);

                return true;
            }
            else
            {
                // update failure
                this.LogPartnerUserDeviceUpdateFailed(printedSerialNumber, ifDevice.GetLastError(), iPartnerID, partnerUserId, AuditAction.AssignDevice, AuditSeverity.Severe);

                return false;
            }
        }

        /// <summary>
        /// Runs the same validation chain as DeviceAssignment, then sets Status to Enabled or
        /// Disabled. The device must be unassigned or assigned to this user, and the assignment
        /// itself is not changed.
        /// </summary>
        public bool DeviceStatusUpdate(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string printedSerialNumber, bool enable)
        {
            // Validate the partner user.

            InterfacePartnerSettings ifPartnerSettings = new InterfacePartnerSettings();

            TablePartnerSettings partnerSettings = ifPartnerSettings.FindPartnerSettingsByPartnerId(conn, partner.Id) ?? ifPartnerSettings.GetDefaultSettings();

            KeyManagement keyMgmt = new KeyManagement(KeyManagementProviderEnum.None);
            int iPartnerID = partner?.Id ?? -1;

            if (partnerSettings.EncyptionType != null)
            {
                keyMgmt.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString());

                keyMgmt.SetInfo();
            }

            // Find the partner user.
            InterfacePartnerUser ifPartnerUser = new InterfacePartnerUser();
            TablePartnerUser partnerUser = ifPartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, (string)null);
            int partnerUserId = partnerUser?.Id ?? -1;

            if (partnerUser == null)
            {
                // Log no partner/password specified, failure and return failure.
                this.LogPartnerUserLoginFailure(authServerPartnerUserLoginName, iPartnerID, AuditAction.UpdateDeviceStatus);

                return false;
            }

            if (printedSerialNumber.IsNullOrEmpty())
            {
                this.LogPartnerPrintedSerialNumberNotSpecified(iPartnerID, partnerUserId, AuditAction.UpdateDeviceStatus);

                return false;
            }

            if (!CheckPrintedSerialNumberValue(partner, partnerUser, AuditType.ServerAuth, AuditAction.UpdateDeviceStatus, printedSerialNumber))
            {
                return false;
            }

            // Find device for partner user.
            InterfaceDevice ifDevice = new InterfaceDevice();
            TableDevice device = ifDevice.FindDeviceByPrintedSerialNumber(conn, printedSerialNumber);

            if (device == null)
            {
                this.LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, iPartnerID, partnerUserId, AuditAction.UpdateDeviceStatus);

                return false;
            }

            if (device.PartnerId.HasValue)
            {
                if (device.PartnerId != partner.Id && !this.AdminAuthRequest)
                {
                    this.LogPartnerPrintedSerialNumberAssignedToDifferentPartner(printedSerialNumber, iPartnerID, partnerUserId, AuditAction.UpdateDeviceStatus);

                    return false;
                }
            }

            // Verify device is really assigned to the partner user and the device is not being actively used by another partner user.
            if (device.AssignedPartnerUserId.HasValue
                && device.AssignedPartnerUserId.Value != partnerUser.Id)
            {
                // A device held by another user is reported with the same "already in use" result
                // code that assignment uses, tagged with the UpdateDeviceStatus action.
                this.LogPartnerDeviceAlreadyInUse(printedSerialNumber, iPartnerID, partnerUserId, AuditAction.UpdateDeviceStatus);

                return false;
            }

            // Only Status changes here. AssignedPartnerUserId keeps its value.
            device.Status = (short)(enable ? DeviceEnabledStatusEnum.Enabled : DeviceEnabledStatusEnum.Disabled);

            if (ifDevice.UpdateDevice(conn, device))
            {
                // device updated
                AuditService.WriteModifiedObjectAuditRecord(
                    AuditResultCode.Success,
                    AuditObjectType.Token,
                    AuditObjectAction.Update,
                    AuditAction.UpdateDeviceStatus,
                    AuditSeverity.Information,
                    AuditType.ServerAuth,
                    device.PrintedSerialNumber,
                    enable ? "Token enabled." : "Token disabled.",
                    this.IpAddressData,
                    null,
                    null,
                    partner.Id);

                return true;
            }
            else
            {
                // update failure
                this.LogPartnerUserDeviceUpdateFailed(printedSerialNumber, ifDevice.GetLastError(), iPartnerID, partnerUserId, AuditAction.UpdateDeviceStatus, AuditSeverity.Severe);

                return false;
            }
        }

        /// <summary>
        /// The update is keyed by deviceId alone. partnerId and partnerUserId are used only when
        /// logging an exception. As in DeleteStaleKeys, a failed Connect skips the update and the
        /// method still returns true.
        /// </summary>
        public bool UpdateFIDODeviceUserDefinedName(int partnerId, int partnerUserId, int deviceId, string name)
        {
            var conn = new Connection();

            try
            {
                if (conn.Connect(false))
                {
                    conn.OpenConnection();

                    new InterfaceDeviceFIDOApp().UpdateUserDefinedNameForId(conn, deviceId, name);
                }
            }
            catch (Exception e)
            {
                this.LogUpdateFIDODeviceUserDefinedNameError(partnerId, partnerUserId, e.Message);

                return false;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Treats the unique id as a serial number for the format check. Returns null whenever the
        /// id is empty, fails that check, is unknown or belongs to another partner.
        /// </summary>
        public TableDevice FindDeviceByUniqueId(Connection conn, TablePartner partner, string uniqueId)
        {
            int iPartnerID = partner?.Id ?? -1;

            if (uniqueId.IsNullOrEmpty())
            {
                this.LogPartnerUserUniqueDeviceMissing(uniqueId, iPartnerID);

                return null;
            }

            if (!CheckPrintedSerialNumberValue(partner, null, AuditType.ServerAuth, AuditAction.FindDevice, uniqueId))
            {
                return null;
            }

            // Find device for partner user
            InterfaceDevice ifDevice = new InterfaceDevice();
            TableDevice device = ifDevice.FindDeviceByUniqueIdentifier(conn, -1, uniqueId);
            // There is no admin bypass here. A device whose PartnerId is null is also dropped:
            // with iPartnerID 12, the lifted comparison null != 12 is true.
            if (device != null && device.PartnerId != iPartnerID)
            {
                device = null;
            }

            if (device != null)
            {
                AuditService.WriteModifiedObjectAuditRecord(
                    AuditResultCode.Success,
                    AuditObjectType.Token,
                    AuditObjectAction.View,
                    AuditAction.FindDevice,
                    AuditSeverity.Information,
                    AuditType.ServerAuth,
                    uniqueId,
                    "Token " + device.PrintedSerialNumber + " found.",
                    this.IpAddressData,
                    null,
                    null,
                    partner.Id);

                return device;
            }
            else
            {
                // Unknown ids and devices owned by another partner both end here and are logged as
                // "not found", so the caller cannot tell the two cases apart.
                this.LogPartnerPrintedSerialNumberNotFound(uniqueId, iPartnerID, null, AuditAction.FindDevice);

                return null;
            }
        }

        /// <summary>
        /// Validates the partner through ValidatePartner, then returns the first device matching
        /// the serial. An empty serial and a serial with no match are logged with the same
        /// "missing" message.
        /// </summary>
        public TableDevice GetDeviceInfo(Connection conn, string authServerPartnerLoginName, string authServerPartnerLoginPassword, string printedSerialNumber)
        {
            var ifPartner = new InterfacePartner();
            var partner = this.ValidatePartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword, AuditAction.GetDeviceInfo);

            if (partner == null)
            {
                return null;
            }

            var iPartnerID = partner.Id;

            if (printedSerialNumber.IsNullOrEmpty())
            {
                this.LogPartnerPrintedSerialNumberMissing(iPartnerID);

                return null;
            }

            if (!CheckPrintedSerialNumberValue(partner, null, AuditType.ServerAuth, AuditAction.GetDeviceInfo, printedSerialNumber))
            {
                return null;
            }

            // Find device for partner user
            var ifDevice = new InterfaceDevice();
            // If several devices share the serial, only the first is checked for ownership and
            // returned.
            var devices = ifDevice.FindDeviceByPrintedSerialNumber(conn, -1, printedSerialNumber);

            if (devices == null || !devices.Any())
            {
                this.LogPartnerPrintedSerialNumberMissing(iPartnerID);

                return null;
            }

            // A first device with a null PartnerId never equals partner.Id, so it is returned only
            // for admin requests.
            if (partner.Id != devices.First().PartnerId && !this.AdminAuthRequest)
            {
                this.LogPartnerDeviceNotValid(printedSerialNumber, iPartnerID, null, AuditAction.GetDeviceInfo);

                return null;
            }

            return devices.First();
        }

        /// <summary>
        /// Returns an empty string on any failure. On success it returns the new OTP in clear text
        /// and stores it on the device along with expirationDate. bPushOtp only changes the audit
        /// action, and nSeconds appears only in the success log.
        /// </summary>
        public string CreateTemporaryOtp(Connection conn, int partnerId, int partnerUserId, string printedSerialNumber, DateTime expirationDate, int nSeconds, bool bPushOtp = false)
        {
            var auditAction = (bPushOtp ? AuditAction.SendPushMessage : AuditAction.TemporaryOTP);
            var deviceInterface = new InterfaceDevice();
            // Unlike DeleteDevice, this lookup also passes partnerUserId.
            var deviceArray = deviceInterface.FindDeviceByPrintedSerialNumber(conn, partnerUserId, printedSerialNumber);

            // A null result is logged as "no devices" when no serial was given, and as "device
            // missing" for a named serial.
            if (deviceArray == null)
            {
                if (printedSerialNumber.IsNullOrEmpty())
                {
                    this.LogPartnerUserNoDevices(string.Empty, partnerId, partnerUserId, auditAction);
                }
                else
                {
                    this.LogPartnerUserDeviceMissing(printedSerialNumber, partnerId, partnerUserId, auditAction);
                }

                return string.Empty;
            }
            else if (deviceArray.Any() == false)
            {
                this.LogPartnerUserNoDevices(string.Empty, partnerId, partnerUserId, auditAction);

                return string.Empty;
            }

            var device = deviceArray.First();

            // A device owned by another partner is reported as "no devices", at Severe level.
            if (device.PartnerId.Value != partnerId)
            {
                this.LogPartnerUserNoDevices(string.Empty, partnerId, partnerUserId, auditAction, AuditSeverity.Severe);

                return string.Empty;
            }

            int otpLength = 6;

            // Temporary OTPs for FIDO2 devices are off unless "FIDO2.AllowTemporaryOTP" is set.
            // When enabled, their length comes from "FIDO2.AllowTemporaryOTPLength", default 10.
            // Other device types use the device's own OTPLength.
            if (device.DeviceType == (int)DeviceTypeEnum.FIDO2)
            {
                if (SyleLioConfiguration.GetConfigParameterBool("FIDO2.AllowTemporaryOTP", false) == false)
                {
                    // feature is disabled
                    return string.Empty;
                }

                // configured by admin
                otpLength = SyleLioConfiguration.GetConfigParameterInt("FIDO2.AllowTemporaryOTPLength", 10);
            }
            else
            {
                otpLength = device.OTPLength;
            }
            string temporaryOtp = Util.GenerateRandomOtp(otpLength);

            device.TempOTP = temporaryOtp;
            device.TempOTPExpirationDate = expirationDate;

            // If the device update fails, the generated OTP is discarded and an empty string is
            // returned.
            if (!deviceInterface.UpdateDevice(conn, device))
            {
                this.LogPartnerUserDeviceUpdateFailed(device.PrintedSerialNumber, deviceInterface.GetLastError(), partnerId, partnerUserId, auditAction, AuditSeverity.ActionRequired);

                return string.Empty;
            }

            // Keeps only the length for the log. An 8-digit OTP is logged as "********", and a
            // null OTP would give an empty mask.
            string maskedOtp = new string('*', temporaryOtp?.Length ?? 0);

            this.LogPartnerCreateTempOTPOK(device.PrintedSerialNumber, maskedOtp, nSeconds, deviceInterface.GetLastError(), partnerId, partnerUserId, auditAction);

            return temporaryOtp;
        }

        /// <summary>
        /// Does the same logon and IP check as DeleteDevice's inline code, except that admin
        /// requests skip the IP check. Returns null after logging on either failure.
        /// </summary>
        private TablePartner ValidatePartner(Connection conn, string authServerPartnerLoginName, string authServerPartnerLoginPassword, AuditAction action)
        {
            InterfacePartner ifPartner = new InterfacePartner();

            TablePartner partner = ifPartner.LogonPartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword);

            if (partner == null)
            {
                // Log no partner/password specified, failure and return failure.
                this.LogPartnerLoginFailure(action);

                return null;
            }

            if (!this.AdminAuthRequest && !partner.ServerIPList.IsNullOrEmpty())
            {
                // Validate client IP.
                if (!this.ValidateClientIp(partner.ServerIPList))
                {
                    this.LogPartnerIPMismatch(action);

                    return null;
                }
            }

            return partner;
        }

        /// <summary>
        /// Copies ErrorMsg and ErrorCode from the instance as they are at call time, so it has to
        /// run after whatever set them. Enum-based fields are stored as shorts through Id().
        /// </summary>
        private void LogAuthenticationHistory(int partnerUserId, AuthenticationMethod authenticationMethod, AuditSeverity severity, string printedSerialNumber = null, int? partnerId = null)
        {
            var audit = new TablePartnerUserAudit
            {
                PartnerId = partnerId,
                PartnerUserId = partnerUserId,
                Type = (short)AuditType.ServerAuth.Id(),
                AuthenticationMethod = authenticationMethod,
                Severity = (short)severity.Id(),
                PrintedSerialNumber = printedSerialNumber,
                Result = this.ErrorMsg,
                ResultCode = this.ErrorCode.Code,
                RequestData = this.ApiRequestData,
                IPv4 = this.IpAddressData.IPv4,
                IPv6 = this.IpAddressData.IPv6,
                ApiKeyName = this.ApiKeyName,
            };

            AuditService.WriteAuditRecord(audit);
        }

        private void LogDeviceNotChallengeDevice(string printedSerialNumber, int partnerId, int partnerUserId)
        {
            // The system message text is looked up by key, and its "%1" placeholder takes the
            // serial number.
            this.ErrorMsg = this.GetSystemMessage("ASAPI_DEVICE_NOT_CHALLENGE_DEVICE").Replace("%1", printedSerialNumber);
            this.ErrorCode = AuditResultCode.DeviceIsNotAChallengeDevice;

            this.WriteAuditRecord(AuditAction.CreateServerChallenge, AuditResultCode.DeviceIsNotAChallengeDevice, AuditSeverity.Information, AuditType.ServerAuth, this.ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// With no action given, the record is filed under ActivateDevice at Severe level.
        /// </summary>
        private void LogPartnerDeviceAlreadyInUse(string printedSerialNumber, int partnerId, int? partnerUserId = null, AuditAction action = null, AuditSeverity severity = AuditSeverity.Severe)
        {
            this.ErrorMsg = this.GetSystemMessage("ASAPI_PARTNER_DEVICE_ALREADY_IN_USE").Replace("%1", printedSerialNumber);
            this.ErrorCode = AuditResultCode.DeviceInUse;

            this.WriteAuditRecord(action ?? AuditAction.ActivateDevice, AuditResultCode.DeviceInUse, severity, AuditType.ServerAuth, this.ErrorMsg, partnerId, partnerUserId);
        }

        private void LogPartnerMaximumDevicesExceeded(int assignedDeviceCount, int maxDevices, int partnerId, int? partnerUserId = null, AuditAction action = null, AuditSeverity severity = AuditSeverity.Warning)
        {
            // "%1" takes the current assigned count and "%2" the limit. A rejection with 5 of 5
            // fills both with "5".
            this.ErrorMsg = this.GetSystemMessage("ASAPI_PARTNER_MAXIMUM_DEVICES_EXCEEDED").Replace("%1", assignedDeviceCount.ToString()).Replace("%2", maxDevices.ToString());
            this.ErrorCode = AuditResultCode.MaximumDevicesExceeded;

            this.WriteAuditRecord(action ?? AuditAction.AssignDevice, AuditResultCode.MaximumDevicesExceeded, severity, AuditType.ServerAuth, this.ErrorMsg, partnerId, partnerUserId);
        }

        /// <summary>
        /// Always records the DeviceProvisioning action at Severe level. The device id fills "%1"
        /// in the message.
        /// </summary>
        private void LogPartnerDeviceAlreadyProvisioned(string deviceId, int partnerId, int partnerUserId)
        {
            this.ErrorMsg = this.GetSystemMessage("ASAPI_PARTNER_DEVICE_ALREADY_PROVISIONED").Replace("%1", deviceId);
            this.ErrorCode = AuditResultCode.DeviceAlreadyProvisioned;

            this.WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.DeviceAlreadyProvisioned, AuditSeverity.Severe, AuditType.ServerAuth, this.ErrorMsg, partnerId, partnerUserId);
        }
    }
}
