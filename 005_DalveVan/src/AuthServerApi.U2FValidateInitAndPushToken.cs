/*
 * Prepares FIDO U2F sign data for a partner user's enrolled devices and settles the user's answer
 * to a push authentication request, with helpers for settings lookup, device filtering, root
 * certificate loading and version checks. ValidateAppU2FInit resolves the user, filters enabled
 * U2F devices through GetFidoDevices and checks the app id. It then has GetSignDataObjects stamp a
 * fresh session id and challenge on each matching app record. ValidatePushMessageToken finds the
 * user by the push auth id and reads an expiry stored in the user's SMSEmail field to choose
 * between accepted, rejected and timed out. Failures set ErrorMsg and ErrorCode inherited from
 * LastErrorBase, usually with an audit record, and callers get null or false.
 */
#region System
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Configuration;
using System.IO;
#endregion

#region Nebula
#endregion

#region SyleLio
using DalveVan.Extensions;
using DalveVan.Configuration;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Constants;
using DalveVan.FIDO;

using System.Security.Cryptography;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Utilities.IO.Pem;
#endregion

namespace DalveVan
{
    public partial class AuthServerApi : LastErrorBase
    {
        /// <summary>
        /// Returns the app records ready for signing, or null on failure. The checks run in a fixed
        /// order: login name, user lookup, disabled account, app id, app id value, enrolled
        /// devices. When settings are missing or CheckAppIdValue fails, this method sets no error
        /// of its own.
        /// </summary>
        public List<TableDeviceFIDOApp> ValidateAppU2FInit(Connection conn, TablePartner partner, string appId, string authServerPartnerUserLoginName, string printedSerialNumber = null)
        {
            // Settings only act as a gate here; GetPartnerSettings falls back to defaults, so null
            // means the default lookup also returned nothing.
            TablePartnerSettings settings = GetPartnerSettings(conn, partner.Id);
            if (settings == null)
                return null;

            // Never reassigned, so GetSignDataObjects receives -1 and its audit records carry -1
            // as the user id.
            int partnerUserId = -1;
            if (authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_DEVICE_FAILURE");
                ErrorCode = AuditResultCode.PartnerUserLoginFailed;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id, null);
                return null;
            }

            InterfacePartnerUser partnerUserInterface = new InterfacePartnerUser();
            // The name is tried as a login name first; if no user matches, the same string is
            // retried as a push token, so a caller may pass either.
            TablePartnerUser partnerUser = partnerUserInterface.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, (string)null);
            if (partnerUser == null)
            {
                partnerUser = partnerUserInterface.FindPartnerUserByPushToken(conn, partner.Id, authServerPartnerUserLoginName);
                if (partnerUser == null)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_FALURE").Replace("%1", authServerPartnerUserLoginName);

                    ErrorCode = AuditResultCode.AuthnReqIdInvalid;
                    WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.AuthnReqIdInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id, null);
                    return null;
                }
            }

            // Any non-null DisabledDate blocks the request, whatever its value.
            if (partnerUser.DisabledDate != null)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_DISABLED");
                ErrorCode = AuditResultCode.PartnerUserLoginDisabled;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserLoginDisabled, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUser.Id);
                return null;
            }

            // The device lookup runs before the app id checks, but its result is only examined
            // after them; an empty list is reported as no enrolled devices.
            List<TableDevice> userDevices = GetFidoDevices(conn, partnerUser, printedSerialNumber);
            
            if (appId.IsNullOrEmpty())            
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FIDO_U2F_INVALID_APPID");
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidAppID;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidAppID, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUser.Id);
                return null;  
            }

            // The user is passed as null, so the check works from the partner and app id alone.
            if (!CheckAppIdValue(partner, null, AuditType.ServerAuth, AuditAction.ValidateAppU2F, appId))
            {
                return null;
            }

            if (!userDevices.Any())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_NO_FIDO_ENROLLED_DEVICES");
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FNoEnrolledDevices;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FNoEnrolledDevices, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUser.Id);
                return null;
            }
            // Ok look up appRegistration record
            var authRegData = GetSignDataObjects(conn, userDevices, partner.Id, partnerUserId, appId);
            // Null means GetSignDataObjects hit an exception and already set the error. An empty
            // list means devices exist but none has a usable record for this app id, which falls
            // through to the no-enrolled-devices error below.
            if (authRegData == null)
                return null;
            if (authRegData.Any())
            {
                return authRegData;
            }

            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_NO_FIDO_ENROLLED_DEVICES");
            ErrorCode = AuditResultCode.PartnerUserFIDOU2FNoEnrolledDevices;
            WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FNoEnrolledDevices, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUser.Id);
            return null;
        }

        /// <summary>
        /// Returns false on timeout or failure, and true when the push was accepted or the user
        /// rejected it. A rejection leaves ErrorCode at Success with the rejection text in
        /// ErrorMsg, so true alone does not mean acceptance.
        /// </summary>
        public bool ValidatePushMessageToken(Connection conn, TablePartner partner, string authId, string deviceToken, bool pushAccepted)
        {
            TablePartnerSettings settings = GetPartnerSettings(conn, partner.Id);
            if (settings == null)
                return false;

            InterfacePartnerUser partnerUserInterface = new InterfacePartnerUser();
            // authId is matched against the user's stored push token; on acceptance the user is
            // saved with that token cleared.
            TablePartnerUser partnerUser = partnerUserInterface.FindPartnerUserByPushToken(conn, partner.Id, authId);
            if (partnerUser == null)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_INVALID_AUTHID").Replace("%1", authId);
                ErrorCode = AuditResultCode.PushAuthIdFailure;
                WriteAuditRecord(AuditAction.PushAuthValidation, AuditResultCode.PushAuthIdFailure, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, null);
                return false;
            }

            try
            {
                // expiredTime is overwritten on every path that reaches the expiry check;
                // pushStatusUpdate stays Accepted only on the success path, where it is passed to
                // the message cancellation.
                DateTime expiredTime = DateTime.Now;
                PushStatusUpdateEnum pushStatusUpdate = PushStatusUpdateEnum.Accepted;
                string message;
                // SMSEmail holds the push expiry as a DateTime.ToBinary value written as a decimal
                // string; an empty value is treated as an already-expired request.
                if (partnerUser.SMSEmail.IsNullOrEmpty())
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_AUTHID_VALIDATION_ERROR").Replace("%1", authId).Replace("%2", "Time Previously Expired.");
                    ErrorCode = AuditResultCode.PushExpiredFailure;
                    WriteAuditRecord(AuditAction.PushAuthValidation, AuditResultCode.PushExpiredFailure, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUser.Id);
                    return false;
                }
                else
                {
                    long expiredTimeVal;
                    // FromBinary restores the ticks and DateTimeKind that ToBinary encoded, the
                    // same form this method writes back below; text that is not a whole 64-bit
                    // number fails validation.
                    if (Int64.TryParse(partnerUser.SMSEmail, out expiredTimeVal))
                    {
                        expiredTime = DateTime.FromBinary(expiredTimeVal);
                    }
                    else
                    {
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_AUTHID_VALIDATION_ERROR").Replace("%1", authId).Replace("%2", "Invalid Time: " + partnerUser.SMSEmail);
                        ErrorCode = AuditResultCode.PushExpiredFailure;
                        WriteAuditRecord(AuditAction.PushAuthValidation, AuditResultCode.PushExpiredFailure, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUser.Id);
                        return false;
                    }
                }

                // A rejection is handled here even while time remains, and an acceptance at or
                // after the expiry counts as a timeout. Example: with the expiry at 10:05:00, an
                // acceptance arriving at exactly 10:05:00 still times out because the comparison
                // is >=.
                if ((DateTime.Now >= expiredTime) || (!pushAccepted))
                {
                    if(!pushAccepted)
                    { // Rejected
                        pushStatusUpdate = PushStatusUpdateEnum.Rejected;
                        message = "ASAPI_PARTNER_PUSH_REJECTED_BY_USER".GetSystemMessage();
                        UpdateRejectPushAuthentication(conn, partnerUser, settings);
                    }
                    else
                    { // Timed out
                        pushStatusUpdate = PushStatusUpdateEnum.Timedout;
                        message = "ASAPI_PARTNER_SENDOTP_PUSH_EXPIRED".GetSystemMessage().Replace("%1", expiredTime.ToString(CultureInfo.InvariantCulture));
                        // Timeouts go through the same rejection update as user rejections unless
                        // this parameter is set to false; a missing parameter counts as true.
                        if (SyleLioConfiguration.GetConfigParameterBool("System.CountPushTimeoutsAsRejected", true))
                        {
                            UpdateRejectPushAuthentication(conn, partnerUser, settings);
                        }
                    }
                    // The result code is chosen from pushAccepted rather than from
                    // pushStatusUpdate. The two agree, because an accepted push reaching this
                    // block can only be a timeout.
                    WriteAuditRecord(AuditAction.PushAuthValidation, pushAccepted ? AuditResultCode.PushExpiredFailure : AuditResultCode.PushRejectByUser, AuditSeverity.Severe, AuditType.ServerAuth, message, partner.Id, partnerUser.Id);
                    // The pending push request is reset before the devices' messages are
                    // cancelled, on both rejection and timeout.
                    partnerUser.ResetPushRequestInfo(conn);
                    // Update device pushNotification Failed or Timeout
                    CancelPushMessagesSendUserMessage(conn, partner, partnerUser, pushStatusUpdate, deviceToken);
                    ErrorMsg = message;
                    ErrorCode = (pushStatusUpdate == PushStatusUpdateEnum.Timedout) ? AuditResultCode.PushExpiredFailure : AuditResultCode.Success;
                    return (pushStatusUpdate != PushStatusUpdateEnum.Timedout);
                }

                // A null lifetime falls back to 300 seconds. It is added to the stored expiry, not
                // to now: an expiry of 10:05:00 accepted at 10:01:00 becomes 10:10:00.
                int pushExpirationTimeoutInSeconds = settings.SMSOTPLifeTimeSeconds ?? 300;

                expiredTime = expiredTime.AddSeconds(pushExpirationTimeoutInSeconds);

                // Writes the extended expiry back in the ToBinary form it was read in, and the
                // single Update saves it together with the cleared push token.
                partnerUser.SMSEmail = expiredTime.ToBinary().ToString();
                partnerUser.PushToken = null; // Blank this out to avoid harvesting of push notifications.
                partnerUser.Update(conn);

                message = GetSystemMessage("ASAPI_PARTNER_USER_VALID_AUTHID").Replace("%1", authId);
                WriteAuditRecord(AuditAction.PushAuthValidation, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, message, partner.Id, partnerUser.Id);
                // With no device token the accepted push ends here, with no last-used date update,
                // no successful-attempt update and no message cancellation.
                if (deviceToken.IsNullOrEmpty())
                    return true;

                InterfaceMobilePushNotification mobilePushNotificationInterface = new InterfaceMobilePushNotification();
                mobilePushNotificationInterface.UpdateMobilePushNotificationLastUsedDate(conn, partnerUser.PartnerId, partnerUser.Id, deviceToken);

                UpdateSuccessfulAttemptsAllPushDevices(conn, partnerUser);

                // Restored only on the in-memory object after Update saved it cleared, so
                // CancelPushMessagesSendUserMessage receives the user carrying the authId.
                partnerUser.PushToken = authId;
                CancelPushMessagesSendUserMessage(conn, partner, partnerUser, pushStatusUpdate, deviceToken);
                ErrorMsg = message;
                ErrorCode = AuditResultCode.Success;
                return true;
            }
            catch (Exception e)
            {
                // Any exception after the user is found, including from the database calls, ends
                // as PushAuthIdFailure with the exception text placed in the message.
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_AUTHID_VALIDATION_ERROR").Replace("%1", authId).Replace("%2", e.Message);
                ErrorCode = AuditResultCode.PushAuthIdFailure;
                WriteAuditRecord(AuditAction.PushAuthValidation, AuditResultCode.PushAuthIdFailure, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUser.Id);
            }

            return false;
        }
                
        /// <summary>
        /// Wraps CheckValue with the BogusFIDOAppId result code and its message key; a false result
        /// makes ValidateAppU2FInit stop.
        /// </summary>
        private bool CheckAppIdValue(TablePartner partner, TablePartnerUser partnerUser, AuditType auditType, AuditAction auditAction, string appId)
        {
            return CheckValue(partner, partnerUser, AuditResultCode.BogusFIDOAppId, auditType, auditAction, appId, "ASAPI_FRUADULENT_APPID");
        }

        /// <summary>
        /// The same check for a session id, reported under the BogusSerialNumber result code and a
        /// session-id message key.
        /// </summary>
        private bool CheckSessionIdNumberValue(TablePartner partner, TablePartnerUser partnerUser, AuditType auditType, AuditAction auditAction, string sessionId)
        {
            return CheckValue(partner, partnerUser, AuditResultCode.BogusSerialNumber, auditType, auditAction, sessionId, "ASAPI_FRUADULENT_SESSIONID");
        }

        /// <summary>
        /// Keeps the devices found for the user and printed serial number that pass IsU2FDevice and
        /// whose Status equals Enabled. A null lookup result gives an empty list, never null.
        /// </summary>
        private List<TableDevice> GetFidoDevices(Connection conn, TablePartnerUser partnerUser, string printedSerialumber)
        {
            List<TableDevice> devices = new List<TableDevice>();

            InterfaceDevice deviceInterface = new InterfaceDevice();
            
            TableDevice[] tableDevices = deviceInterface.FindDeviceByPrintedSerialNumber(conn, partnerUser.Id, printedSerialumber);
            if (tableDevices == null)
            {
                return devices;
            }

            foreach (var device in tableDevices)
            {
                if (IsU2FDevice(device))
                {
                    if (device.Status == (int)DeviceEnabledStatusEnum.Enabled)
                    {
                        devices.Add(device);
                    }
                }
            }

            return devices;
        }

        /// <summary>
        /// Partner-specific settings win; when the partner has none, the default settings are
        /// returned instead.
        /// </summary>
        private static TablePartnerSettings GetPartnerSettings(Connection conn, int partnerId)
        {
            InterfacePartnerSettings partnerSettingsInterface = new InterfacePartnerSettings();
            
            return partnerSettingsInterface.FindPartnerSettingsByPartnerId(conn, partnerId) ??
                   partnerSettingsInterface.GetDefaultSettings();

        }

        /// <summary>
        /// Reads up to ten root certificates named by the app settings keys FIDO.PEMRootCert1
        /// through FIDO.PEMRootCert10. Empty or missing keys are skipped, so the numbering may have
        /// gaps. Only the first PEM block of each file is parsed as an X.509 certificate.
        /// </summary>
        private List<X509Certificate> GetRootPemCerts(int partnerId, int partnerUserId)
        {
            List<X509Certificate> certs = new List<X509Certificate>();
            // Ok load the "Configured Certs"
            for (int i = 1; i <= 10; i++)
            {
                string idx = String.Format("FIDO.PEMRootCert{0}", i);

                string filename = ConfigurationManager.AppSettings[idx];
                if (filename.IsNullOrEmpty())
                    continue;
                try
                {
                    using (var fs = new FileStream(filename, FileMode.Open))
                    using (var reader = new StreamReader(fs))
                    {
                        var pemReader = new PemReader(reader);
                        var root = pemReader.ReadPemObject();
                        var cert = new X509CertificateParser().ReadCertificate(root.Content);
                        certs.Add(cert);
                        reader.Close();
                        reader.Dispose();
                        fs.Close();
                        fs.Dispose();
                    }
                }
                catch (Exception e)
                {
                    // A missing file or an unparsable certificate is audited under EnrollAppU2F
                    // and skipped. The list can therefore be shorter than the number of configured
                    // keys, or empty, and ErrorMsg keeps only the last such failure.
                    ErrorMsg = "Exception reading cert KeyName=" + idx + " File=" + filename + " Cert ignored. Error=" + e.Message;
                    ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidAttestationSig;
                    WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidAttestationSig, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
                }
            }

            return certs;
        }

        /// <summary>
        /// For each device, loads its app records for appId and stamps each enrolled one with a new
        /// session id and the device's challenge, saving each record as it goes. Returns null after
        /// auditing if anything throws; records saved before the exception keep their new values.
        /// </summary>
        private List<TableDeviceFIDOApp> GetSignDataObjects(Connection conn,List<TableDevice> userDevices, int partnerId, int partnerUserId, string appId)
        {
            List<TableDeviceFIDOApp> result = new List<TableDeviceFIDOApp>();

            InterfaceDeviceFIDOApp deviceFIDOAppInterface = new InterfaceDeviceFIDOApp();

            try
            {
                foreach (TableDevice device in userDevices)
                {
                    TableDeviceFIDOApp[] tableDeviceFIDOApps = deviceFIDOAppInterface.FindDevicesByIdAppId(conn, device.Id, appId);
                    if (tableDeviceFIDOApps == null)
                        continue;
                                        
                    // One challenge hash is drawn per device and shared by all of that device's
                    // app records, while each record gets its own new session id.
                    var challengeHash = deviceFIDOAppInterface.GetChallengeHashB64();

                    foreach (var fidoApp in tableDeviceFIDOApps)
                    {
                        // Records still in EnrollInit are left unchanged and kept out of the
                        // result.
                        if (fidoApp.State == (int)DeviceFidoStatusEnum.EnrollInit)
                            continue;

                        // Generate a new session id for the sign request.
                        fidoApp.SessionIdB64 = deviceFIDOAppInterface.GetSessionIdBase64();
                        fidoApp.ChallengeHashB64 = challengeHash;
                        fidoApp.Update(conn);

                        result.Add(fidoApp);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_ERROR_PREPARING_SIGN_DATA") + " " + ex.Message;
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FPrepareSignDataError;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FPrepareSignDataError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
                return null;
            }

            return result;
        }

        /// <summary>
        /// Tests bit pos counting from the least significant bit. Example: b = 0x05 at pos 2 gives
        /// 0x05 &amp; 0x04 = 0x04, so true; at pos 1 it gives 0x05 &amp; 0x02 = 0, so false.
        /// </summary>
        private static bool IsBitSet(byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }

        private static bool IsOriginValidFacet(Connection conn, int partnerId, string appId, string facetOrigin)
        {
            InterfaceFidoFacetList fidoFacetListInterface = new InterfaceFidoFacetList();
            // Asks the facet list store whether facetOrigin is an allowed U2F facet for this
            // partner and appId.
            return fidoFacetListInterface.IsOriginValidU2FFacet(conn, partnerId, appId, facetOrigin);
        }

        /// <summary>
        /// Accepts FIDO devices of any OTP type, and Desktop devices only when their OTP type is
        /// SMS, SMSAndVoice or Email; all other device types are rejected.
        /// </summary>
        private static bool IsU2FDevice(TableDevice device)
        {
            if (device.DeviceType != (int)DeviceTypesEnum.Desktop && device.DeviceType != (int)DeviceTypesEnum.FIDO)
                return false;

            if (device.DeviceType == (int)DeviceTypesEnum.Desktop && device.OTPType != (byte)OTPType.SMS && device.OTPType != (byte)OTPType.SMSAndVoice && device.OTPType != (byte)OTPType.Email)
                return false;
            
            return true;
        }

        private static bool IsU2FVersionSupported(string version)
        {
            // Check Configuration..
            string configuration = SyleLioConfiguration.FidoSupportedReleases(null);
            if (configuration.IsNullOrEmpty())
            {
                // With no configured releases, only the exact string U2F_V2 is supported.
                return version.Equals("U2F_V2");
            }

            // Otherwise the configuration is a semicolon-separated list matched exactly and
            // case-sensitively. For example, "U2F_V2;U2F_V3" accepts U2F_V3, but an entry with a
            // surrounding space would match nothing.
            return configuration.Split(';').Any(release => release == version);
        }
    }
}
