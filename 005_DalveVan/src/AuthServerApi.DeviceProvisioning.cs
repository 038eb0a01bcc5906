/*
 * Provisioning for devices and SSO accounts on the server side, in four flows. An over-the-air
 * mobile or synchronizer device is provisioned and returned with its secret fields converted. A
 * token's secret can be shown as Base32 text. A token can be enabled and given a QR code or
 * activation URL. An SSO account can be activated with a pin. Each flow looks up the device or
 * activation row, checks the partner, user and device state in a fixed order, then picks a
 * KeyManagement provider from the partner's settings, falling back to default settings. Failures
 * return null, most of them after an audit log helper or after setting ErrorMsg and ErrorCode.
 */
using DalveVan.Configuration;
using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// The checks run in order: device lookup, partner and API permission, device type, expiry,
        /// credentials when the mobile usage requires them, push and OATH re-provisioning rules,
        /// then status. After that it writes a push row when push was requested, saves the device,
        /// converts the secret fields through key management and returns the device. Every failure
        /// returns null, and nothing is saved to the device row unless the final update is reached.
        /// </summary>
        public TableDevice ProvisionDevice(
            Connection conn,
            string authServerPartnerUserLoginName,
            string authServerPartnerUserPassword,
            string deviceId,
            string physicalDeviceId,
            bool addMobileToken,
            string mobileNotificationToken,
            string apnsTopic,
            int pushType,
            string deviceName,
            string relyingPartnerUrl,
            out ProvisionMobile provisionMobile)
        {
            // The out parameter is filled before the first return, so callers get an empty
            // ProvisionMobile rather than an unassigned value on every early failure path.
            provisionMobile = new ProvisionMobile();
            if (deviceId.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_NOT_SPECIFIED");
                ErrorCode = AuditResultCode.DeviceNotSpecified;
                return null;

            }
            // Both ids start at -1 and are passed to the log helpers with that value until the
            // device row supplies the real partner and user.
            int authServerPartnerUserId = -1;
            int authServerPartnerId = -1;

            InterfaceDevice interfaceDevice = new InterfaceDevice();
            // The lookup runs with user id -1 because no user is known yet; the found device row
            // is what supplies both the partner and the assigned user.
            TableDevice device = interfaceDevice.FindDeviceByUniqueIdentifier(conn, authServerPartnerUserId, deviceId);
            if (device == null)
            {
                LogPartnerUserUniqueDeviceMissing(deviceId, authServerPartnerId, authServerPartnerUserId, AuditAction.DeviceProvisioning, AuditSeverity.Warning, AuditResultCode.DeviceInvalid);
                return null;

            }
            // PartnerId is read with .Value, so a device row without a partner id throws
            // InvalidOperationException here instead of returning null.
            authServerPartnerId = device.PartnerId.Value;
            // A device not assigned to a single user cannot be provisioned over the air; the log
            // call still carries user id -1 at this point.
            if (!device.AssignedPartnerUserId.HasValue)
            {
                LogProvisionPartnerUserAccountIdMissing(deviceId, authServerPartnerId, authServerPartnerUserId);
                return null;
            }
            authServerPartnerUserId = device.AssignedPartnerUserId.Value;
            // Obtain the partner name for start of processing 
            // Unable to locate partner name - return gracefully
            //   This condition is not acceptable 
            //   because we need the partner name
            //   to check the API permission
            InterfacePartner interfacePartner = new InterfacePartner();
            // The partner row is needed for its name, which keys the API permission check below.
            TablePartner partner = interfacePartner.GetPartner(conn, authServerPartnerId);
            if (partner == null)
            {
                LogPartnerUserAccountIdMissing(deviceId, authServerPartnerId, authServerPartnerUserId);
                return null;
            }
            // Permission is checked for ProvisionTokenOta under the partner's name; this path
            // returns null without setting ErrorMsg itself.
            if (!CheckAPIPermissionForMobile(conn, authServerPartnerId, partner.PartnerName, ApiPermissionsEnum.ProvisionTokenOta, AuditAction.DeviceProvisioning))
            {
                return null;
            }

            ///
            /// Error if device type is not mobile or synchronizer
            /// 
            if (device.DeviceType != (int)DeviceTypeEnum.MobileDevice && device.DeviceType != (int)DeviceTypeEnum.Synchronizer)
            {
                // Only MobileDevice and Synchronizer types pass; any other type is logged with
                // Severe severity and refused.
                LogPartnerDeviceNotValid(device.PrintedSerialNumber, authServerPartnerId, authServerPartnerUserId, AuditAction.DeviceProvisioning, AuditSeverity.Severe);
                return null;
            }

            // An expired device is refused only when GetEnforceMobileTokenProvisioningExpiration
            // returns true; otherwise the expiry is logged as allowed and provisioning continues.
            if (device.IsExpired())
            {
                if (GetEnforceMobileTokenProvisioningExpiration())
                {
                    LogPartnerDeviceExpired(device.PrintedSerialNumber, authServerPartnerId, authServerPartnerUserId);
                    return null;
                }
                LogPartnerDeviceExpiredAllowed(device.PrintedSerialNumber, authServerPartnerId, authServerPartnerUserId);
            }

            //
            // Obtain partnerId and partnerUserId
            //
            authServerPartnerId = device.PartnerId.Value;
            if (!device.AssignedPartnerUserId.HasValue)
            {
                // 1. Bad inventory table , or
                // 2. This card is not assigned to one user but for use by several users
                //    In this case - do not allow card to be used through device check
                //      first insure authentication prior to device check
                LogPartnerDeviceNotValid(device.PrintedSerialNumber, authServerPartnerId, authServerPartnerUserId, AuditAction.DeviceProvisioning, AuditSeverity.Severe);
                return null;
            }
            authServerPartnerUserId = device.AssignedPartnerUserId.Value;

            InterfacePartnerUser interfacePartnerUser = new InterfacePartnerUser();
            TablePartnerUser interfacePartnerUserRet;
            // Credentials are checked only when the mobile usage demands them and the device is a
            // MobileDevice. A synchronizer, or any usage that needs no credentials, skips login
            // and only looks up the assigned user's login name for the push record.
            if (device.MobileUsage.RequireCredentials() && device.DeviceType == (int)DeviceTypeEnum.MobileDevice)
            {
                //
                // Authenticate the user
                //
                if (authServerPartnerUserPassword.IsNullOrEmpty())
                {
                    // An empty password is treated as a login failure without any database lookup.
                    LogPartnerLoginFailure(AuditAction.DeviceProvisioning);
                    return null;
                }

                // FindPartnerUser is given partner id, login name and password and is treated as a
                // failed login when it returns null.
                interfacePartnerUserRet = interfacePartnerUser.FindPartnerUser(conn, device.PartnerId.Value, authServerPartnerUserLoginName, authServerPartnerUserPassword);
                if (interfacePartnerUserRet == null)
                {
                    LogPartnerLoginFailure(AuditAction.DeviceProvisioning);
                    return null;
                }

                //
                // Check if token is registered to the current user
                //
                if (authServerPartnerId != device.PartnerId.Value || authServerPartnerUserId != interfacePartnerUserRet.Id)
                {
                    // The authenticated user must be the user the device is assigned to. For
                    // example, a device assigned to user 42 with a login that resolves to user 7
                    // is refused with DeviceAssignedToDifferentPartner.
                    LogPartnerDeviceNotValid(device.PrintedSerialNumber, authServerPartnerId, authServerPartnerUserId, AuditAction.DeviceProvisioning, AuditSeverity.Severe, AuditResultCode.DeviceAssignedToDifferentPartner);
                    return null;
                }
            }
            else
            {
                // This placeholder stays in place when the assigned user row is missing, and it is
                // what gets written into PartnerUser of the push record later.
                authServerPartnerUserLoginName = "No User";
                TablePartnerUser user = interfacePartnerUser.GetPartnerUser(conn, authServerPartnerUserId);
                if (user != null)
                {
                    authServerPartnerUserLoginName = user.LoginName;
                }
            }

            // Get the mobile and account name - regardless of push or oath authenticator
            provisionMobile.MobileUsage = device.MobileUsage;

            //
            // Mobile only provisioning
            //
            DateTime? priorProvisionDate = null;
            // Only MobileDevice goes through the push and OATH re-provisioning rules and receives
            // a new ProvisionDate; a synchronizer keeps its ProvisionDate unchanged.
            if (device.DeviceType == (int)DeviceTypeEnum.MobileDevice)
            {
                //
                // Check if push was requested and the mobile usage supports push
                // 
                if (addMobileToken && device.MobileUsage.HasPushYesNo())
                {
                    // When push is requested and the mobile usage supports it, a notification
                    // token is mandatory.
                    if (mobileNotificationToken.IsNullOrEmpty())
                    {
                        LogPartnerDeviceNoMobileTokenForPush(device.PrintedSerialNumber, authServerPartnerId, authServerPartnerUserId);
                        return null;
                    }

                    bool validToProceed = true;
                    // A device that already has a ProvisionDate may be provisioned for push again
                    // unless strict push provisioning is set. For example, with ProvisionDate set
                    // and strict mode off, validToProceed stays true.
                    if (device.ProvisionDate != null && Util.IsStrictProvisioningPushSet())
                    {
                        validToProceed = false;
                    }
                    if (!validToProceed)
                    {
                        LogPartnerDeviceAlreadyProvisioned(deviceId, authServerPartnerId, authServerPartnerUserId);
                        return null;
                    }

                    //
                    // Check if device in mobile push table before proceeding
                    //   Error because we should not duplicate push ids in the provisioning phase
                    //
                    InterfaceMobilePushNotification interfaceMobilePushNotification = new InterfaceMobilePushNotification();
                    // A row for the same partner, user and token with Id above 0 blocks
                    // provisioning. With the null-conditional operator, a null result compares as
                    // false, so no existing row means the flow proceeds.
                    TableMobilePushNotification mobilePushNotification = interfaceMobilePushNotification.FindDevice(conn, authServerPartnerId, authServerPartnerUserId, mobileNotificationToken);
                    if (mobilePushNotification?.Id > 0)
                    {
                        LogPushTokenAlreadyExistsForPartnerUser(authServerPartnerId, authServerPartnerUserId);
                        return null;
                    }
                }


                if (device.MobileUsage.HasOath())
                {
                    bool validToProceed = true;
                    // OATH re-provisioning is refused when the device was provisioned before and
                    // either an OTP has since been validated or strict OTP provisioning is set. A
                    // device that was provisioned but never validated, with strict mode off, may
                    // be provisioned again.
                    if (device.ProvisionDate != null && (device.LastOTPValidation != null || IsStrictProvisioningOtpSet()))
                    {
                        validToProceed = false;
                    }
                    if (!validToProceed)
                    {
                        LogPartnerDeviceAlreadyProvisioned(deviceId, authServerPartnerId, authServerPartnerUserId);
                        return null;
                    }
                }

                if (device.ProvisionDate != null)
                {
                    // The earlier date is captured before it is overwritten so the final log can
                    // report this as a re-provisioning.
                    priorProvisionDate = device.ProvisionDate.Value;
                }
                // The new date exists only in memory until device.Update runs at the end; any
                // return before that leaves the stored date unchanged.
                device.ProvisionDate = DateTime.Now;
            }

            InterfacePartnerSettings interfacePartnerSettings = new InterfacePartnerSettings();
            // When the partner has no settings row, default settings are used instead.
            TablePartnerSettings settings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, authServerPartnerId);
            settings = settings ?? interfacePartnerSettings.GetDefaultSettings();
            KeyManagement keyManagement = new KeyManagement(KeyManagementProviderEnum.None);
            // EncyptionType names a KeyManagementProviderEnum member by its string form;
            // Enum.Parse throws ArgumentException if the text matches no member.
            if (settings.EncyptionType != null)
            {
                keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), settings.EncyptionType.ToString());
                // SetInfo follows the provider assignment; the same order is used in
                // ProvisionSSOAccount.
                keyManagement.SetInfo();
            }


            // The disabled check comes after the ProvisionDate change above, so returning here
            // discards that change along with everything else.
            if (device.Status == (int)DeviceEnabledStatusEnum.Disabled)
            {
                LogPartnerDeviceDisabled(deviceId, authServerPartnerId, authServerPartnerUserId, AuditAction.DeviceProvisioning);
                return null;
            }


            //
            // Mobile activation is complete ... save changes and continue
            //
            device.PhysicalDeviceId = physicalDeviceId;
            // Any status other than Disabled, including New, becomes Enabled.
            device.Status = (int)DeviceEnabledStatusEnum.Enabled;

            // For a MobileDevice these conditions were already enforced above. For a synchronizer
            // that block did not run, so an empty token here simply skips the push record instead
            // of failing.
            if (addMobileToken && device.MobileUsage.HasPushYesNo() && !mobileNotificationToken.IsNullOrEmpty())
            {
                ///
                /// pushType:
                /// 0-FCM
                /// 1-APNS
                /// 
                if (pushType != (int)PushTypeEnum.Apns && pushType != (int)PushTypeEnum.Fcm)
                {
                    // The push type is validated only here, before anything is inserted; values
                    // other than the Apns and Fcm members are refused.
                    LogPartnerDeviceNoInvalidMobilePushType(pushType.ToString(), device.PrintedSerialNumber, authServerPartnerId, authServerPartnerUserId);
                    return null;
                }


                // The push record is tied to the partner, to the user's login name and id, and to
                // the device id, along with the caller's token, topic, device name and relying
                // party URL.
                TableMobilePushNotification mobileDevice = new TableMobilePushNotification();
                InterfaceMobilePushNotification interfaceMobilePushNotification = new InterfaceMobilePushNotification();
                mobileDevice.PartnerUser = authServerPartnerUserLoginName;
                mobileDevice.PartnerId = authServerPartnerId;
                // Type of push token FCM (0) or APNS (1)
                mobileDevice.PushType = pushType;
                //
                // Relying Party Web Service URl
                //
                mobileDevice.RelyingPartnerEndpoint = relyingPartnerUrl;
                //
                // Device...
                //
                mobileDevice.Device = deviceName;
                mobileDevice.Token = mobileNotificationToken;
                //
                // Required for APNS topic
                // Not used for FCM
                // 
                mobileDevice.ApnsTopic = apnsTopic;
                //
                // Provisioning
                // Create - the entry into the TableMobilePushNotification Table

                mobileDevice.CreateDate = DateTime.Now;

                //
                // For faster access to table - we also backlink device id and user id
                //
                mobileDevice.DeviceId = device.Id;
                mobileDevice.PartnerUserId = authServerPartnerUserId;

                try
                {
                    // Any exception from the insert is turned into a DatabaseError code, with the
                    // exception's message as ErrorMsg.
                    interfaceMobilePushNotification.InsertMobilePushNotification(conn, mobileDevice);
                }
                catch (Exception ex)
                {
                    ErrorCode = AuditResultCode.DatabaseError;
                    ErrorMsg = ex.Message;
                    return null;
                }

                // The user row is read again to put its login name into the response; a missing
                // row writes an audit record with PartnerUserNotFound.
                TablePartnerUser user = interfacePartnerUser.GetPartnerUser(conn, authServerPartnerUserId);
                if (user == null)
                {
                    ErrorMsg = $"PartnerUserId {authServerPartnerUserId} not found";
                    WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.PartnerUserNotFound, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, authServerPartnerId, authServerPartnerUserId);
                    return null;
                }
                provisionMobile.Username = user.LoginName;
                // The device's push provisioning token goes back to the mobile, and Exportable is
                // always false on this path.
                provisionMobile.ProvisionToken = device.PushProvisionToken;
                provisionMobile.RelyingParty = relyingPartnerUrl;
                provisionMobile.MobileUsage = device.MobileUsage;
                provisionMobile.Exportable = false;
                InterfacePartner interfacePartner1 = new InterfacePartner();
                // The partner is read again only to use its DomainName as the account label in the
                // response.
                TablePartner authServerPartner = interfacePartner1.GetPartner(conn, authServerPartnerId);
                if (authServerPartner == null)
                {
                    ErrorMsg = $"PartnerId {authServerPartnerId} not found";
                    WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.PartnerUserNotFound, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, authServerPartnerId, authServerPartnerUserId);
                    return null;
                }
                provisionMobile.Account = authServerPartner.DomainName;
            }


            //
            // Final actions - on device table
            //
            device.Update(conn);

            //
            // Return the response to the caller
            //
            device.SecretKey = OathAuthenticationApi.GetData(keyManagement, device.SecretKey);
            // These conversions run after device.Update, so the database keeps its stored form and
            // only the returned object carries the GetData output for SecretKey and both challenge
            // keys.
            device.SecretKeyChallengeClient = OathAuthenticationApi.GetData(keyManagement, device.SecretKeyChallengeClient);
            device.SecretKeyChallengeServer = OathAuthenticationApi.GetData(keyManagement, device.SecretKeyChallengeServer);

            // priorProvisionDate is null on a first mobile provisioning and for every
            // synchronizer, since only the mobile branch fills it.
            LogPartnerDeviceProvisioned(priorProvisionDate, deviceId, authServerPartnerId, authServerPartnerUserId);
            return device;
        }

        //==================================================================================================
        //======================================================== LOGIN SERVER SIDE
        //==================================================================================================

        //==================================================================================================
        public string GetDisplayableBase32SecretKey(
            Connection conn,
            TablePartner partner,
            string authServerPartnerUserLoginName,
            string printedSerialNumber)
        {
            //-----------------------------------
            int partnerId = partner?.Id ?? -1;
            // Returns the device's OTP secret as Base32 text without changing any row. It resolves
            // an optional user by login name, validates the printed serial number, finds the
            // device, picks the first Android, mobile or mobile SSO entry, checks the partner,
            // then converts and encodes the secret.
            InterfacePartnerSettings interfaceSettings = new InterfacePartnerSettings();
            int userId = -1;
            TablePartnerUser userRow = null;

            InterfacePartnerUser interfacePartnerUser = new InterfacePartnerUser();

            //
            /// obtain the partnerUserId for the
            /// 1.) hdid of the device OR ...
            /// 2.) loginNmae - if hdid is missing
            /// 
            if (!authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                // With a login name, the user must exist and must not be disabled. Without one,
                // userId stays -1 and userRow stays null for the device lookups.
                userRow = interfacePartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName);
                userId = userRow?.Id ?? -1;

                //
                // User doesn't exist
                //
                if (userRow == null)
                {
                    LogPartnerLoginFailure(AuditAction.DeviceProvisioning);
                    return null;
                }

                //
                // User account disabled - return gracefully
                //
                if (userRow.DisabledDate != null)
                {
                    LogPartnerUserAccountDisabled(partnerId, userId, AuditAction.DeviceProvisioning);
                    return null;
                }
            }


            //
            // Verify the printed serial number is legitimately specified
            // 
            if (!CheckPrintedSerialNumberValue(partner, userRow, AuditType.ServerAuth, _validateOtpOverride, printedSerialNumber))
            {
                // CheckPrintedSerialNumberValue does its own validation for the partner and user;
                // a false result just ends the call with null.
                return null;
            }


            //
            // Look up the device
            //   Devices can have multiple inventory table entries with a single printed number, but
            //   each specific UI (HDID UID) identifies a single inventory table entry.
            //
            InterfaceDevice interfaceDevice = new InterfaceDevice();
            TableDevice[] deviceList;
            // A match on the unique identifier is wrapped as a one-element list; otherwise every
            // row for the printed serial number is fetched. Only a null list is reported missing
            // here, while an empty array reaches the type filter and is logged there with length
            // 0.
            TableDevice device = interfaceDevice.FindDeviceByUniqueIdentifier(conn, userId, printedSerialNumber);
            if (device != null)
            {
                deviceList = new TableDevice[] { device };
            }
            else
            {
                deviceList = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, userId, printedSerialNumber);
            }
            if (deviceList == null)
            {
                LogPartnerUserDeviceMissing(printedSerialNumber, partnerId, userId, AuditAction.DeviceProvisioning, AuditSeverity.Warning);
                return null;
            }

            //
            // Filter to android
            //
            TableDevice device2 = deviceList.FirstOrDefault(x => x.DeviceType == (int)DeviceTypeEnum.AndroidDevice || x.DeviceType == (int)DeviceTypeEnum.MobileDevice || x.DeviceType == (int)DeviceTypeEnum.MobileSso);
            // The first entry of any of the three listed types wins, so the order of the returned
            // list decides which row is used when several match.
            if (device2 == null)
            {
                LogPartnerDeviceNoAndroidDevice(deviceList.Length, partnerId, userId);
                return null;
            }

            //
            // Verify correct partner id against partner on the mobile inventory table
            //
            if (partner.Id != device2.PartnerId.Value)
            {
                // The device must belong to the partner passed in; a device from any other partner
                // is refused with DeviceAssignedToDifferentPartner.
                LogPartnerDeviceNotValid(device2.PrintedSerialNumber, partnerId, userId, AuditAction.DeviceProvisioning, AuditSeverity.Severe, AuditResultCode.DeviceAssignedToDifferentPartner);
                return null;
            }

            //
            // Store the userid - if nonzero
            //
            if (device2.AssignedPartnerUserId.HasValue)
            {
                // The device's assigned user replaces the login-derived id. For example, a login
                // resolving to user 7 on a device assigned to user 9 gives userId 9 for the log
                // calls that follow.
                userId = device2.AssignedPartnerUserId.Value;
            }

            //
            // Lookup settings
            //
            if (userRow == null && userId != -1)
            {
                userRow = interfacePartnerUser.GetPartnerUser(conn, userId);
            }

            TablePartnerSettings settings = interfaceSettings.FindPartnerSettingsByPartnerId(conn, partner.Id);
            settings = settings ?? interfaceSettings.GetDefaultSettings();
            KeyManagement keyManagement;
            if (settings.EncyptionType != null)
            {
                // The provider comes from the partner settings string, or None when no encryption
                // type is set.
                keyManagement = new KeyManagement((KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), settings.EncyptionType.ToString()));
            }
            else
            {
                keyManagement = new KeyManagement(KeyManagementProviderEnum.None);
            }
            // GetByteData returns the secret as bytes under the chosen provider, and Base32Url
            // encodes those bytes into the displayable string.
            byte[] bytes = OathAuthenticationApi.GetByteData(keyManagement, device2.SecretKey);

            //
            // Handle secret key encoding
            //
            Base32Url base32 = new Base32Url(true, true);
            return base32.Encode(bytes);
        }

        /// <summary>
        /// Enables a token and returns its QR code URL or activation URL. It runs the same user,
        /// serial and device checks as GetDisplayableBase32SecretKey, adds a physical device id
        /// check, refuses already provisioned or disabled devices, and saves the provisioning
        /// fields. A secure-mode mobile device gets a service-provider QR or activation URL; other
        /// soft tokens get an OTP QR or otpauth URL. Hardware tokens, SearchQ1 and smart cards are
        /// saved and then return null.
        /// </summary>
        public string ProvisionGoogleDeviceQR(
            Connection conn,
            TablePartner partner,
            string authServerPartnerUserLoginName,
            string printedSerialNumber,
            string physicalDeviceId,
            string accountName,
            bool googleUrl = true,
            string customChartUrl = null,
            bool viewMode = false,
            bool autoEnable = true)
        {
            //-----------------------------------
            int partnerId = partner?.Id ?? -1;
            InterfacePartnerSettings interfaceSettings = new InterfacePartnerSettings();
            string qrCodeUrl;
            int userId = -1;
            TablePartnerUser userRow = null;

            InterfacePartnerUser interfacePartnerUser = new InterfacePartnerUser();

            //
            /// obtain the partnerUserId for the
            /// 1.) printed serial number of the device OR ...
            /// 2.) loginNmae - if printed serial number is missing
            /// 
            if (!authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                userRow = interfacePartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName);
                // With a login name, the user must exist and must not be disabled; otherwise
                // userId stays -1 for the lookups that follow.
                userId = userRow?.Id ?? -1;

                //
                // User doesn't exist
                //
                if (userRow == null)
                {
                    LogPartnerLoginFailure(AuditAction.DeviceProvisioning);
                    return null;
                }

                //
                // User account disabled - return gracefully
                //
                if (userRow.DisabledDate != null)
                {
                    LogPartnerUserAccountDisabled(partnerId, userId, AuditAction.DeviceProvisioning);
                    return null;
                }
            }


            //
            // Verify the physical device id 
            // 
            if (!CheckPhysicalDeviceIdValue(partner, userRow, AuditType.ServerAuth, _validateOtpOverride, physicalDeviceId))
            {
                // The physical device id is validated before the printed serial number, and a
                // failure ends the call with null.
                return null;
            }

            //
            // Verify the printed serial number is legitimately specified
            // 
            if (!CheckPrintedSerialNumberValue(partner, userRow, AuditType.ServerAuth, _validateOtpOverride, printedSerialNumber))
            {
                return null;
            }

            //
            // Look up the device
            //   Devices can have multiple inventory table entries with a single printed number, but
            //   each specific UI (HDID UID) identifies a single inventory table entry.
            //
            InterfaceDevice interfaceDevice = new InterfaceDevice();
            TableDevice[] deviceList;
            // The device is looked up first by unique identifier and then by printed serial
            // number, as in GetDisplayableBase32SecretKey; a null list means no device was found.
            TableDevice device = interfaceDevice.FindDeviceByUniqueIdentifier(conn, userId, printedSerialNumber);
            if (device != null)
            {
                deviceList = new TableDevice[] { device };
            }
            else
            {
                deviceList = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, userId, printedSerialNumber);
            }
            if (deviceList == null)
            {
                LogPartnerUserDeviceMissing(printedSerialNumber, partnerId, userId, AuditAction.DeviceProvisioning, AuditSeverity.Warning);
                return null;
            }

            //
            // Filter to android
            //
            TableDevice device2 = deviceList.FirstOrDefault(x => x.DeviceType == (int)DeviceTypeEnum.AndroidDevice || x.DeviceType == (int)DeviceTypeEnum.MobileDevice || x.DeviceType == (int)DeviceTypeEnum.MobileSso);
            // Only the first Android, mobile or mobile SSO entry is used; when there is none, the
            // log records how many rows were found.
            if (device2 == null)
            {
                LogPartnerDeviceNoAndroidDevice(deviceList.Length, partnerId, userId);
                return null;
            }

            //
            // Verify correct partner id against partner on the mobile inventory table
            //
            if (partner.Id != device2.PartnerId.Value)
            {
                LogPartnerDeviceNotValid(device2.PrintedSerialNumber, partnerId, userId, AuditAction.DeviceProvisioning, AuditSeverity.Severe, AuditResultCode.DeviceAssignedToDifferentPartner);
                return null;
            }


            //
            // Store the userid - if nonzero
            //
            if (device2.AssignedPartnerUserId.HasValue)
            {
                // The device's assigned user, when present, replaces the login-derived id.
                userId = device2.AssignedPartnerUserId.Value;
            }

            //
            // Lookup settings
            //
            if (userRow == null && userId != -1)
            {
                // Without a login name, the assigned user's row is loaded so its login name can
                // label the OTP account below.
                userRow = interfacePartnerUser.GetPartnerUser(conn, userId);
            }

            TablePartnerSettings settings = interfaceSettings.FindPartnerSettingsByPartnerId(conn, partner.Id);
            settings = settings ?? interfaceSettings.GetDefaultSettings();
            KeyManagement keyManagement;
            if (settings.EncyptionType != null)
            {
                keyManagement = new KeyManagement((KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), settings.EncyptionType.ToString()));
            }
            else
            {
                keyManagement = new KeyManagement(KeyManagementProviderEnum.None);
            }

            //
            // Check if already provisioned
            //
            if (device2.IsAlreadyProvisioned())
            {
                // A device that reports itself as already provisioned is refused before anything
                // is changed.
                LogPartnerDeviceAlreadyProvisioned(device2.PrintedSerialNumber, partnerId, userId);
                return null;
            }

            //
            // Check if device enabled
            //
            if (device2.Status == (int)DeviceEnabledStatusEnum.Disabled || (device2.Status == (int)DeviceEnabledStatusEnum.New && !autoEnable))
            {
                // A disabled device is always refused, and a New device is refused only when
                // autoEnable is false. For example, a New device with autoEnable true passes and
                // is set to Enabled below.
                LogPartnerDeviceDisabled(device2.PrintedSerialNumber, partnerId, userId, AuditAction.DeviceProvisioning);
                return null;
            }

            //
            // Return the QR code to provision above device
            //

            // Always perform update provision date and enable token when qrCode is generated
            DateTime? priorProvisionDate = null;
            // In viewMode, ProvisionDate is left alone and priorProvisionDate stays null. A
            // MobileDevice never gets a ProvisionDate here; in this file only ProvisionDevice sets
            // it for mobile devices.
            if (!viewMode)
            {
                if (device2.ProvisionDate != null)
                {
                    priorProvisionDate = device2.ProvisionDate.Value;
                }
                if (device2.DeviceType != (int)DeviceTypeEnum.MobileDevice)
                {
                    device2.ProvisionDate = DateTime.Now;
                }
            }
            // The physical device id is written only when one was supplied, so an empty value
            // keeps the stored id.
            if (!physicalDeviceId.IsNullOrEmpty())
            {
                device2.PhysicalDeviceId = physicalDeviceId;
            }

            // The secure mobile flow is on when DisableMobileUrlSecure is null or empty. Any value
            // turns it off, and mobile devices then take the OTP QR path below.
            bool allowMobileSecureCaseLess = SyleLioConfiguration.DisableMobileUrlSecure.IsNullOrEmpty();
            if (device2.DeviceType == (int)DeviceTypeEnum.MobileDevice && allowMobileSecureCaseLess)
            {
                // Always update the userDefinedName - not specific to google type of account
                if (!accountName.IsNullOrEmpty())
                {
                    // A supplied account name fills an empty alias, and replaces an existing one
                    // only when the configuration allows the override. Without an account name,
                    // "Token " plus the serial number fills an empty alias and never replaces a
                    // set one.
                    if (device2.TokenAlias.IsNullOrEmpty())
                    {
                        device2.TokenAlias = accountName;
                    }
                    else if (SyleLioConfiguration.DisableMobileUserActivateChangeAllowUserDefinedNameOverride(null))
                    {
                        // User is allowed to override user defined name
                        device2.TokenAlias = accountName;
                    }
                }
                else
                {
                    string newName = $"Token {device2.SerialNumber}";
                    if (device2.TokenAlias.IsNullOrEmpty())
                    {
                        device2.TokenAlias = newName;
                    }
                }
            }
            // The device is enabled and saved before any URL is built, even in viewMode and for
            // the types that return null just below.
            device2.Status = (int)DeviceEnabledStatusEnum.Enabled;
            device2.UpdateDeviceProvisioning(conn);
            //
            // Done with provisioning 
            //

            //
            // the following devices do no need QR code regneration
            //
            if (device2.DeviceType == (int)DeviceTypeEnum.HardwareToken || device2.DeviceType == (int)DeviceTypeEnum.SearchQ1 || device2.DeviceType == (int)DeviceTypeEnum.SmartCard)
            {
                // For these types, null follows a successful update, and the provisioned log at
                // the end is not written.
                return null;
            }

            if (device2.DeviceType == (int)DeviceTypeEnum.MobileDevice && allowMobileSecureCaseLess)
            {
                // With googleUrl, the QR URL is built on the fixed chart root or on customChartUrl
                // when one is given; without it, the activation URL is returned directly.
                if (googleUrl)
                {
                    if (customChartUrl == null)
                    {
                        qrCodeUrl = QrCodeUtil.GetSpQrCodeUrl(device2, urlRoot: "https://chart.googleapis.com/chart?");
                    }
                    else
                    {
                        qrCodeUrl = QrCodeUtil.GetSpQrCodeUrl(device2, urlRoot: customChartUrl);
                    }
                }
                else
                {
                    // In this branch SpMobileRemoteInstantActivationLink is always set to the
                    // activation URL, whichever form is returned.
                    qrCodeUrl = device2.GetMobileActivationUrl();
                }

                // Set a temporary html string
                SpMobileRemoteInstantActivationLink = device2.GetMobileActivationUrl();
            }
            else
            {
                // The secret is converted and Base32-encoded the same way as in
                // GetDisplayableBase32SecretKey.
                byte[] bytes = OathAuthenticationApi.GetByteData(keyManagement, device2.SecretKey);

                Base32Url base32 = new Base32Url(true, true);
                string secretKeyB32 = base32.Encode(bytes);
                // ciHOTP gives HOTP and any other value starts as TOTP; the four special types
                // below then overwrite this.
                string type = device2.OTPType == (int)OTPType.ciHOTP ? "hotp" : "totp";
                // A null window size becomes 30. OTPLength is kept when it is 0 or more and
                // becomes 6 only when negative, so -1 gives 6 but 0 stays 0. The hash algorithm is
                // always SHA1.
                short window = device2.OTPWindowSize.GetValueOrDefault(30);
                int otpLength = device2.OTPLength > -1 ? device2.OTPLength : 6;
                string hashAlgorithm = "SHA1";

                // Only one of these four type overrides can apply; any other OTPType keeps the
                // hotp or totp value chosen above.
                if (device2.OTPType == (int)OTPTypeEnum.OfflineHotp)
                {
                    type = "hotpo";
                }
                else if (device2.OTPType == (int)OTPTypeEnum.PinTotp)
                {
                    type = "pintotp";
                }
                else if (device2.OTPType == (int)OTPTypeEnum.CscHotp)
                {
                    type = "cschotp";
                }
                else if (device2.OTPType == (int)OTPTypeEnum.CscTotp)
                {
                    type = "csctotp";
                }



                string account;

                //
                // Specifically set account
                // Otherwise fallback on user name
                // Otherwise fallback on device token serial number
                //
                if (!accountName.IsNullOrEmpty())
                {
                    account = accountName;
                }
                else
                {
                    // Without an account name, the user's login name is used, and without a user,
                    // "Token" plus the serial number. For example, serial 1234 gives "Token1234",
                    // or "Offline Token1234" for OfflineHotp.
                    account = userRow != null ? userRow.LoginName : $"{(device2.OTPType == (int)OTPTypeEnum.OfflineHotp ? "Offline " : string.Empty)}Token{device2.SerialNumber}";

                }

                // googleUrl selects a QR image URL on the chart root or custom root; otherwise a
                // plain otpauth URI is returned.
                if (googleUrl)
                {
                    if (customChartUrl == null)
                    {
                        qrCodeUrl = QrCodeUtil.GetQrCodeUrl(account, secretKeyB32, type, window, otpLength, hashAlgorithm, device2.MobileUsage, urlroot: "https://chart.googleapis.com/chart?");
                    }
                    else
                    {
                        qrCodeUrl = QrCodeUtil.GetQrCodeUrl(account, secretKeyB32, type, window, otpLength, hashAlgorithm, device2.MobileUsage, urlroot: customChartUrl);

                    }
                }
                else
                {
                    qrCodeUrl = QrCodeUtil.GetOtpauthUrl(account, secretKeyB32, type, window, otpLength, hashAlgorithm, device2.MobileUsage);
                }
            }

            // The log uses the printed serial number, with a null prior date in viewMode or when
            // the device had not been provisioned before.
            LogPartnerDeviceProvisioned(priorProvisionDate, device2.PrintedSerialNumber, partnerId, userId);
            return qrCodeUrl;
        }

        /// <summary>
        /// Activates an SSO account row found by deviceId. It checks the partner and the user, then
        /// converts the pin with the partner's key management. The first call stores the converted
        /// pin and a provision date; a repeat call succeeds only if the converted pin equals the
        /// stored Password, and it changes nothing. secureSsOoption receives the row's
        /// SecureSSOOption, or -1 when that is null.
        /// </summary>
        public TablePartnerUser ProvisionSSOAccount(
            Connection conn,
            string pin,
            string deviceId,
            string physicalDeviceId,
            ref int secureSsOoption)
        {
            if (deviceId.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_ID_NOT_SPECIFIED");
                ErrorCode = AuditResultCode.SSOAccountActivationIdNotSpecified;
                return null;

            }
            int authServerPartnerUserId = -1;
            int authServerPartnerId = -1;

            InterfacePartnerUser interfacePartnerUser = new InterfacePartnerUser();
            InterfacePartnerUserSsoActivation interfacePartnerUserSsoActivation = new InterfacePartnerUserSsoActivation();
            // The activation row, not a device row, supplies the partner and user ids used by the
            // checks that follow.
            TablePartnerUserSSOActivation deviceSsoActivation = interfacePartnerUserSsoActivation.FindAccountByUniqueIdentifier(conn, deviceId);
            if (deviceSsoActivation == null)
            {
                LogPartnerUserAccountIdMissing(deviceId, authServerPartnerId, authServerPartnerUserId);
                return null;

            }

            // Obtain the partner for start of processing 
            // Unable to locate partner - return gracefully
            authServerPartnerId = deviceSsoActivation.PartnerId;
            InterfacePartner interfacePartner = new InterfacePartner();
            TablePartner partner = interfacePartner.GetPartner(conn, authServerPartnerId);
            if (partner == null)
            {
                LogPartnerUserAccountIdMissing(deviceId, authServerPartnerId, authServerPartnerUserId);
                return null;
            }


            // The option is written before the user checks, so callers receive it even when a
            // later step returns null.
            secureSsOoption = deviceSsoActivation.SecureSSOOption.GetValueOrDefault(-1);
            //
            // Check User
            //
            authServerPartnerUserId = deviceSsoActivation.PartnerUserId;
            TablePartnerUser userRow = interfacePartnerUser.GetPartnerUser(conn, authServerPartnerUserId);

            //
            // User doesn't exist
            //
            if (userRow == null)
            {
                LogPartnerLoginFailure(AuditAction.ActivateSSOAccount);
                return null;
            }
            // Switch back to Id from UserId
            authServerPartnerUserId = userRow.Id;
            // From here on the user row's own id and partner id are used, so the settings and logs
            // below follow the user's partner.
            authServerPartnerId = userRow.PartnerId;

            //
            // User account disabled - return gracefully
            //
            if (userRow.DisabledDate != null)
            {
                LogPartnerUserAccountDisabled(authServerPartnerId, authServerPartnerUserId, AuditAction.ActivateSSOAccount);
                return null;
            }



            // Check Password 

            InterfacePartnerSettings interfacePartnerSettings = new InterfacePartnerSettings();
            TablePartnerSettings settings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, authServerPartnerId);
            settings = settings ?? interfacePartnerSettings.GetDefaultSettings();
            KeyManagement keyManagement = new KeyManagement(KeyManagementProviderEnum.None);
            if (settings.EncyptionType != null)
            {
                keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), settings.EncyptionType.ToString());
                keyManagement.SetInfo();
            }
            string convertedPin = pin;
            // The local provider and each listed remote provider convert the pin to Base64 through
            // their own routine. None, and any provider not listed, leaves the pin unchanged. Both
            // the stored Password and the repeat comparison use this converted form.
            switch (keyManagement.KeyProvider)
            {
                case KeyManagementProviderEnum.SyleLioLocal:
                    convertedPin = keyManagement.LocalEncVariableStringDataToBase64(pin);
                    break;
                case KeyManagementProviderEnum.SyleLio:
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.FutureEx:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.Townsend:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                    convertedPin = keyManagement.RemoteEncVariableStringDataToBase64(pin);
                    break;
                case KeyManagementProviderEnum.None:
                    break;
            }


            if (deviceSsoActivation.ProvisionDate != null)  // already made else first time
            {

                // Allow idempotent behaviour - succeed again only when the stored pin matches
                bool success = false;
                // A repeat call succeeds only with a non-empty stored password equal to the
                // converted pin; an empty stored password always makes a repeat fail.
                if (!deviceSsoActivation.Password.IsNullOrEmpty() && convertedPin.Equals(deviceSsoActivation.Password.ToString()))
                {
                    success = true;
                }

                //
                // Handle idempotent case
                //
                if (!success)
                {
                    LogPartnerAccountIdAlreadyProvisioned(deviceId, authServerPartnerId, authServerPartnerUserId);
                    return null;
                }

            }

            // Success.  Provision the deviceSsoActivation row...
            if (deviceSsoActivation.ProvisionDate == null)  // first time
            {
                // Only the first activation sets the date, stores the converted pin, saves the row
                // and logs it. A matching repeat call skips all of this and just returns the user
                // row.
                deviceSsoActivation.ProvisionDate = DateTime.Now;
                deviceSsoActivation.Password = convertedPin;
                deviceSsoActivation.Update(conn);

                LogPartnerAccountProvisioned(deviceId, authServerPartnerId, authServerPartnerUserId);
            }


            // Return the response to the caller
            return userRow;
        }

    }
    //==================================================================================================

}
