/*
 * Starts FIDO U2F enrollment, looks up facets and checks U2F sign responses for a partner's users.
 * EnrollAppU2FInit stores a new FIDO app record in the Init state under a session id. It also
 * fills the caller's ref list with sign data for the user's existing FIDO devices. ValidateAppU2F
 * later finds that record by the base64 session id, checks the browser client data against the
 * stored challenge hash, verifies the signature with the stored public key and requires the device
 * counter to increase. GetU2FFacetList reads the partner's stored U2F facets for an app id.
 * Failures found in this code set ErrorMsg and ErrorCode and write an audit record before
 * returning null or false.
 */
#pragma warning disable CS1591
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System.Data;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Security;
using DalveVan.Database;
using DalveVan.Extensions;
using DalveVan.Utility;
using DalveVan.Constants;
using DalveVan.FIDO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto;

namespace DalveVan
{
    /// <summary>
    /// Class AuthServerApi
    /// </summary>
    public partial class AuthServerApi
    {
        /// <summary>
        /// Enrolls the application U2F initialize.
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <param name="partner">The partner.</param>
        /// <param name="authServerPartnerUserLoginName">The partner user login name.</param>
        /// <param name="appId">The application identifier.</param>
        /// <param name="fidoDevices">The fido application devices.</param>
        /// <returns>TableDeviceFIDOApp.</returns>
        public TableDeviceFIDOApp EnrollAppU2FInit(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string appId, ref List<TableDeviceFIDOApp> fidoDevices)
        {
            // An empty app id is rejected before any user lookup or insert, so no Init record is
            // ever written for it; CheckAppIdValue then applies its own checks and a rejection
            // also returns null.
            if (appId.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FIDO_U2F_INVALID_APPID");
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidAppID;
                WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidAppID, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id);
                return null;
            }

            if (!CheckAppIdValue(partner, null, AuditType.ServerAuth, AuditAction.EnrollAppU2F, appId)) return null;

            InterfacePartnerUser interfaceUser = new InterfacePartnerUser();
            // Enrollment finds the user by login name only, unlike ValidateAppU2F, which also
            // accepts a push token.
            TablePartnerUser user = interfaceUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName);
            if (user is null)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_FALURE").Replace("%1", authServerPartnerUserLoginName);
                ErrorCode = AuditResultCode.PartnerUserLoginFailed;
                WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id);
                return null;
            }

            InterfaceDeviceFIDOApp deviceFidoApp = new InterfaceDeviceFIDOApp();
            // The new record starts in the Init state and belongs to this user. LastCounter is set
            // to -1 so that a first signed counter of 0 passes the strict increase check in
            // ValidateAppU2F (0 > -1).
            TableDeviceFIDOApp fidoAppDevice = deviceFidoApp.CreateDefaultDeviceFidoApp(partner.Id, appId);
            fidoAppDevice.State = (short)FIDODeviceWorkFlowState.Init;
            fidoAppDevice.PartnerUserId = user.Id;
            fidoAppDevice.LastCounter = -1;
            if (deviceFidoApp.InsertDeviceFidoApp(conn, fidoAppDevice) == false)
            {
                // The session id of the record that failed to insert goes into the message, so the
                // audit entry names that session along with the database error text.
                ErrorMsg = GetSystemMessage("ASAPI_U2F_ENROLL_INIT_FIDO_DEVICE_FAILED").Replace("%1", fidoAppDevice.SessionIdB64.ToString()).Replace("%2", deviceFidoApp.GetLastError());
                ErrorCode = AuditResultCode.DatabaseError;
                WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.DatabaseError, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id);
                return null;
            }

            // Sign data is built from all of the user's FIDO devices for this partner, user and
            // app id. It replaces the caller's list through the ref parameter only on success; on
            // earlier null returns the list is left as passed.
            List<TableDevice> fidoDevicesList = GetFidoDevices(conn, user, null);
            fidoDevices = GetSignDataObjects(conn, fidoDevicesList, partner.Id, user.Id, appId);
            return fidoAppDevice;
        }

        /// <summary>
        /// Gets the U2F facet list.
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <param name="authServerPartnerLoginName">The partner login name.</param>
        /// <param name="authServerPartnerLoginPassword">The partner login password.</param>
        /// <param name="appId">The application identifier.</param>
        /// <returns>The facet list.</returns>
        public List<string> GetU2FFacetList(Connection conn, string authServerPartnerLoginName, string authServerPartnerLoginPassword, string appId)
        {
            // Partner credentials are checked first, and a failure there or a missing settings row
            // returns null before the app id is examined.
            TablePartner partner = ValidatePartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword, AuditAction.EnrollAppU2F);
            if (partner is null) return null;

            TablePartnerSettings partnerSettings = GetPartnerSettings(conn, partner.Id);
            if (partnerSettings == null) return null;

            if (appId.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FIDO_U2F_INVALID_APPID");
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidAppID;
                WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidAppID, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id);
                return null;
            }

            List<string> facetList = new List<string>();
            TableFIDOFacetList fidoFacet = new TableFIDOFacetList();
            // Only rows of the U2F facet list type for this partner and app id are read.
            DataSet dataset = fidoFacet.GetDataSetByPartnerIdByAppId(conn, partner.Id, appId, (short)Enums.FacetListTypeEnum.U2F);
            // With no matching rows the result is an empty list rather than null, so null means a
            // rejected request while an empty list means no facets are configured.
            for (int row = 0; row < dataset.Tables[0].Rows.Count; row++)
            {
                // Each row contributes its "Facet App" value when it is not DBNull and otherwise
                // falls back to that row's AppId. For example, a row with a null facet and AppId
                // "X" adds "X", so the list always has one entry per row.
                facetList.Add(!DBNull.Value.Equals(dataset.Tables[0].Rows[row]["Facet App"]) ? dataset.Tables[0].Rows[row]["Facet App"].ToString() : dataset.Tables[0].Rows[row]["AppId"].ToString());
            }

            return facetList;
        }

        /// <summary>
        /// validates the fido u2f
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <param name="partner">The partner.</param>
        /// <param name="authServerPartnerUserLoginName">The partner user login name or push token.</param>
        /// <param name="b64SessionId">The session identifier.</param>
        /// <param name="b64BrowserData">The browser data.</param>
        /// <param name="b64SignData">The sign data.</param>
        /// <returns>true if the user was authenticated.</returns>
        public bool ValidateAppU2F(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string b64SessionId, string b64BrowserData, string b64SignData)
        {
            // The settings are needed later for the expiration check, the push lifetime and the
            // failed-attempt update, so a missing row stops validation at once.
            TablePartnerSettings partnerSettings = GetPartnerSettings(conn, partner.Id);
            if (partnerSettings == null) return false;

            // The same string is tried first as a login name and then as a push token, so it must
            // not be empty.
            if (authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_DEVICE_FAILURE");
                ErrorCode = AuditResultCode.PartnerUserLoginFailed;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id);
                return false;
            }

            DateTime expirationDate = default;
            bool finishPushEnrollment = false;
            InterfacePartnerUser interfaceUser = new InterfacePartnerUser();
            // A login-name match skips all push checks. Only a push-token match sets
            // finishPushEnrollment, checks the token type and expiry, and clears the push request
            // after a successful signature.
            TablePartnerUser user = interfaceUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName);
            if (user is null)
            {
                user = interfaceUser.FindPartnerUserByPushToken(conn, partner.Id, authServerPartnerUserLoginName);
                if (user is null)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_FALURE").Replace("%1", authServerPartnerUserLoginName);
                    ErrorCode = AuditResultCode.AuthnReqIdInvalid;
                    WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.AuthnReqIdInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id);
                    return false;
                }

                finishPushEnrollment = true;

                string responseTimeInfo = string.Empty;
                // Only the exact strings "1" and "2" are accepted as push token types; any other
                // value, including an empty one, is rejected here.
                if (!user.PushTokenType.Equals("1") && !user.PushTokenType.Equals("2"))
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_INVALID_TOKEN_TYPE").Replace("%1", user.PushTokenType);
                    ErrorCode = AuditResultCode.PushBadTokenTypeFailure;
                    WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PushBadTokenTypeFailure, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                    return false;
                }

                bool expired;
                // SMSEmail holds the pending push expiry (see the assignment further down). When
                // it is empty there is no pending request, so the request is treated as expired
                // and reported as an invalid request.
                if (user.SMSEmail.IsNullOrEmpty())
                {
                    responseTimeInfo = "Invalid Request";
                    expired = true;
                }
                else
                {
                    // IsPushRequestExpired supplies the expiry it compared against, and that value
                    // goes into the message only when the request has expired.
                    expired = user.IsPushRequestExpired(out DateTime pushExpirationDate);
                    if (expired)
                    {
                        responseTimeInfo = pushExpirationDate.ToString();
                    }
                }

                if (expired)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_EXPIRED").Replace("%1", responseTimeInfo);
                    ErrorCode = AuditResultCode.PushExpiredFailure;
                    WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PushExpiredFailure, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                    ResetPushRequestInfo(conn, user, AuditAction.ValidateAppU2F, AuditSeverity.Severe);     // reset the push request info. We don't want to reuse a push request record.
                    return false;
                }
            }

            // The disabled check applies to users found by either login name or push token.
            if (user.DisabledDate != null)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_DISABLED");
                ErrorCode = AuditResultCode.PartnerUserLoginDisabled;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserLoginDisabled, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            // The session id format is checked only when one was supplied. A missing session id
            // falls through to its own check below, which runs after the sign data check, so
            // missing sign data is reported first.
            if (!b64SessionId.IsNullOrEmpty() && !CheckSessionIdNumberValue(partner, user, AuditType.ServerAuth, AuditAction.EnrollAppU2F, b64SessionId)) return false;

            if (b64SignData.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_SIGNDATA_MISSING");
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidRegData;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidRegData, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            if (b64SessionId.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_SESSIONID_MISSING");
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidSessionIdData;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidSessionIdData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            byte[] signDataObject;
            try
            {
                // Any decoding exception, not just a format error, is reported as invalid sign
                // data.
                signDataObject = b64SignData.FromBase64ForUrl();
            }
            catch (Exception)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_SIGNDATA_INVALID");
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidSignData;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidSignData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            if (b64BrowserData.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_CHALLENGEDATA_MISSING");
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidChallenge;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidChallenge, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            InterfaceDeviceFIDOApp fidoApp = new InterfaceDeviceFIDOApp();
            // The session lookup is limited to this partner, and the record must also belong to
            // this user. A session started by another user of the same partner is rejected in the
            // same way as an unknown one.
            TableDeviceFIDOApp fidoAppDevice = fidoApp.FindDeviceBySessionId(conn, partner.Id, b64SessionId);
            if (fidoAppDevice is null || fidoAppDevice.PartnerUserId != user.Id)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_SESSIONID_NOT_FOUND").Replace("%1", b64SessionId);
                if (!fidoApp.GetLastError().IsNullOrEmpty())
                {
                    // The lookup's own error text is appended only when the lookup reported one,
                    // so a plain not-found gives just the base message.
                    ErrorMsg += "Error=" + fidoApp.GetLastError();
                }
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidSessionIdData;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidSessionIdData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            string clientChallengeData = string.Empty;
            InterfaceDevice interfaceDevice = new InterfaceDevice();
            // The record's DeviceId is cast to int, and the device it names must still exist
            // before the client data or signature is looked at.
            TableDevice device = interfaceDevice.FindDeviceById(conn, (int)fidoAppDevice.DeviceId);
            if (device is null)
            {
                ErrorMsg = GetSystemMessage("ASAPI_DEVICE_ID_NOT_FOUND").Replace("%1", fidoAppDevice.DeviceId.ToString());
                ErrorCode = AuditResultCode.DeviceNotFound;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.DeviceNotFound, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            // The browser data is checked against the record's app id friendly name and the
            // challenge hash stored at enrollment. clientChallengeData is filled so that the
            // failure message can show what the client sent.
            if (!ValidateClientData(conn, partner.Id, false, b64BrowserData, fidoAppDevice.AppIdFriendlyName, fidoAppDevice.ChallengeHashB64, ref clientChallengeData))
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_CHALLENGEDATA_INVALID").Replace("%1", clientChallengeData).Replace("%2", device.PrintedSerialNumber);
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidChallenge;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidChallenge, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            if (partnerSettings.ExpirationDate < DateTime.Now)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_ACCOUNT_EXPIRED").Replace("%1", partnerSettings.ExpirationDate.ToString());
                ErrorCode = AuditResultCode.AccountExpired;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.AccountExpired, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
            }

            // Status is nullable, and a null status compares unequal to Enabled, so a device with
            // no status is rejected along with disabled ones.
            if ((int?)device.Status != (int)Enums.DeviceEnabledStatusEnum.Enabled)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOT_ENABLED").Replace("%1", device.PrintedSerialNumber);
                ErrorCode = AuditResultCode.DeviceDisabled;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.DeviceDisabled, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            // The raw bytes are parsed into presence, counter and signature parts; a null result
            // means the payload could not be parsed.
            FIDOSignResponse signResponse = FIDOHelper.ProcessSignResponsePayload(signDataObject);
            if (signResponse is null)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FIDO_SIGNDATA_RAW_FAILED").Replace("%1", device.PrintedSerialNumber).Replace("%2", signDataObject.ToString());
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidSignDataInvalid;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidSignDataInvalid, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            // check the presence of User
            if (!IsBitSet(signResponse.UserPresence, 0))
            {
                // In U2F, bit 0 of the user-presence byte shows that the user touched the
                // authenticator; without it the response is rejected before the signature is
                // checked.
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FIDO_NO_USER_PRESENCE");
                ErrorCode = AuditResultCode.PartnerUserFIDOU2FNoUserPresence;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FNoUserPresence, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                return false;
            }

            // validate the signature
            byte[] hashBytes = SyleLioEncryptionUtility.CreateSha256Hash(b64BrowserData.FromBase64ForUrl());
            // The signature is checked with three inputs: the stored public key
            // (base64url-decoded), the SHA-256 hash of the decoded client data bytes, and the
            // stored app id hash. These must match what the authenticator signed over.
            bool userAuthenticated = signResponse.ValidateSignature(fidoAppDevice.AppIdECC256PublicCertB64.FromBase64ForUrl(), hashBytes, fidoAppDevice.AppIdHashB64.FromBase64ForUrl());

            // A single timestamp is used both for the device's last validation time and the FIDO
            // record's last update time, so the two stay equal.
            DateTime validationDate = DateTime.Now;
            bool isAuthValid = true;
            if (userAuthenticated)
            {
                // The four counter bytes are read as a big-endian integer. For example, the bytes
                // 00 00 01 02 give 258.
                int newDeviceCounter = (signResponse.Counter[0] << 24) + (signResponse.Counter[1] << 16) + (signResponse.Counter[2] << 8) + signResponse.Counter[3];
                int deviceCounter = fidoAppDevice.LastCounter;
                // The counter must strictly increase, so a reused response is rejected. With a
                // stored 258, a new 258 fails and 259 passes. On this rejection nothing is written
                // to the database.
                if (newDeviceCounter <= deviceCounter)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FIDO_COUNTER_INVALID").Replace("%1", device.PrintedSerialNumber).Replace("%2", newDeviceCounter.ToString()).Replace("%3", deviceCounter.ToString());
                    ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidSignDataInvalid;
                    WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidSignDataInvalid, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                    return false;
                }

                if (!isAuthValid)
                {
                    fidoAppDevice.State = (short)FIDODeviceWorkFlowState.Failed;
                }
                else
                {
                    // On success the validation time is recorded, the failed-attempt count is
                    // reset to 0, and the new counter is staged for saving.
                    device.LastOTPValidation = validationDate;
                    fidoAppDevice.LastCounter = newDeviceCounter;
                    device.FailedOTPRequests = 0;
                }

                // The device row is saved before the FIDO record's counter. If the counter update
                // then fails, the device changes are already stored.
                if (!interfaceDevice.UpdateDevice(conn, device, false))
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_UPDATE_FAILED").Replace("%1", device.PrintedSerialNumber) + " " + interfaceDevice.GetLastError();
                    ErrorCode = AuditResultCode.DatabaseError;
                    WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.DatabaseError, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                    return false;
                }

                fidoAppDevice.LastUpdateDate = validationDate;
                // Saving the counter makes the next validation compare against this value, which
                // is what rejects a replay of this same response.
                if (!fidoApp.UpdateDeviceCounter(conn, fidoAppDevice))
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_UPDATE_DEVICE_FAILED") + fidoApp.GetLastError();
                    ErrorCode = AuditResultCode.DatabaseError;
                    WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.DatabaseError, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
                    return false;
                }

                if (!isAuthValid)
                {
                    return false;
                }

                // The success message is also placed in ErrorMsg, with ErrorCode set to Success,
                // so callers should judge the outcome by the return value or ErrorCode rather than
                // by whether ErrorMsg is set.
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FIDO_SIGNDATA_OK").Replace("%1", device.PrintedSerialNumber).Replace("%2", fidoAppDevice.UserDefinedName).Replace("%3", fidoAppDevice.AppIdFriendlyName);
                ErrorCode = AuditResultCode.Success;
                WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);

                if (finishPushEnrollment) // if push enrollment option
                {
                    int pushLifeTime = partnerSettings.SMSOTPLifeTimeSeconds ?? 300; //If lifetime is not setup <- 300 seconds
                    expirationDate = expirationDate.AddSeconds(pushLifeTime);
                    user.SMSEmail = expirationDate.ToBinary().ToString(); // the expiration time is kept in the SMSEmail field
                    user.PushToken = null; // this cancels the received push request
                    user.PushTokenType = null;
                    user.PushChallenge = null;
                    // If this update fails, the method returns false even though the signature was
                    // accepted and the device and counter changes are already saved.
                    if (!UpdatePushRequestInfo(conn, user, AuditAction.ValidateAppU2F, AuditSeverity.Severe))    // push request status changed. So need to reflect the same in database.
                    {
                        return false;
                    }
                }

                 return true;
            }

            // Only a signature that fails verification reaches this point. It is audited as a
            // warning, the stored counter is left unchanged, and the device and settings are
            // passed to UpdateFailedOtpAttempts.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FIDO_SIGNDATA_FAILED").Replace("%1", device.PrintedSerialNumber);
            ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidSignDataInvalid;
            WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidSignDataInvalid, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id, user.Id);
            UpdateFailedOtpAttempts(conn, interfaceDevice, device, partnerSettings);

            return false;
        }
    }
}
