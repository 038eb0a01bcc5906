/*
 * Builds and sends push-notification payloads for partner users, reporting failures through the
 * class's ErrorMsg and ErrorCode. SendPushMessageSetExpirationAndPayload stamps a new request
 * token, challenge token, delivery type and expiry onto the partner user. For app pushes it also
 * looks up the user's APNs and FCM device tokens, optionally adds FIDO assertion options, and
 * serializes a request payload; it then saves the user record. CancelPushMessagesSendUserMessage
 * builds a status-update payload with SendPushMessageCancelPayload and posts it through
 * SendPushAppMessageOut. GetPushTokensJson flattens the device query result into a plain string
 * array for both payload builders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using DalveVan.Configuration;
using DalveVan.Constants;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Utility;
using ElsaRix;
using ElsaRix.JsonObject.Push.FIDO.V2;
using ElsaRix.JsonObject.Push.PelreZa;
using ElsaRix.JSON.Type;
using ElsaRix.RestClient;
using TablePartner = DalveVan.Database.TablePartner;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// This function is here to be used by SendPushMessage function.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="authPushServerUrl"></param>
        /// <returns></returns>
        private bool SendPushAppMessageOut(string msg, string authPushServerUrl)
        {
            // The try covers both the HTTP call and JSON parsing, so a malformed reply or a
            // transport exception ends in PushFailure and a false return.
            try
            {
                // When the call fails, returnJson is still read and appended to the error message;
                // when it succeeds, it holds the reply body that is parsed below.
                if (RestJsonClientHelper.SendRestJson(msg, authPushServerUrl, out string returnJson))
                {
                    dynamic resultsJson = JsonConvert.DeserializeObject(returnJson);

                    // A reply that has no errorCode field leaves ErrorMsg and ErrorCode unchanged
                    // and still reaches the final return false.
                    if (resultsJson["errorCode"] != null)
                    {
                        // Only a value whose text is "0" counts as success; a numeric 0 and a
                        // string "0" both qualify because ToString is compared.
                        if (resultsJson["errorCode"].ToString().Equals("0"))
                            return true;

                        // The server's errorMessage is appended only when present, but ErrorCode
                        // is set to PushFailure either way.
                        if (resultsJson["errorMessage"] != null)
                            ErrorMsg = $"{GetSystemMessage("ASAPI_PARTNER_USER_SEND_PUSH_FAILED")} {resultsJson["errorMessage"].ToString()}";

                        ErrorCode = AuditResultCode.PushFailure;
                    }
                }
                else
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_PUSH_FAILED") + " " + returnJson;
                    ErrorCode = AuditResultCode.PushFailure;
                }
            }
            catch (Exception e)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_PUSH_FAILED") + " " + e.Message;
                ErrorCode = AuditResultCode.PushFailure;
            }

            return false;
        }

        protected bool CancelPushMessagesSendUserMessage(Connection conn, TablePartner partner, TablePartnerUser partnerUser,
            PushStatusUpdateEnum statusUpdate, string mobileDeviceToken = null)
        {
            // With no configured push endpoint, nothing is built or sent; the failure is logged
            // against the partner and user.
            var txPushServerUrl = SyleLioConfiguration.PushServerEndPoint;

            if (txPushServerUrl.IsNullOrEmpty())
            {
                LogPartnerUserPushMessageInvalidEndpoint(partner.Id, partnerUser.Id);
                return false;
            }

            var mobilePushNotification = new InterfaceMobilePushNotification();

            // The name of the device holding mobileDeviceToken is carried in the payload as
            // UpdatedByDevice.
            string deviceName = mobilePushNotification.FindMobileDeviceNameByToken(conn
                , partnerUser.PartnerId, partnerUser.Id, mobileDeviceToken);

            // The relying party filter is passed as empty here; false means the user had no
            // matching APNs or FCM tokens.
            if (!SendPushMessageCancelPayload(conn, partnerUser, string.Empty, mobileDeviceToken, deviceName, statusUpdate, out string msgOut))
                return false;

            return SendPushAppMessageOut(msgOut, txPushServerUrl);
        }

        private string[] GetPushTokensJson(Connection conn, int partnerId, int partnerUserId, int pushType,
            string relyingParty, int deviceId, string requestingMobileToken = null)
        {
            // Callers pass 0 for the list they send as APNs tokens and 1 for the list sent as FCM
            // tokens; deviceId -1 is used by the cancel path.
            var dataSet = GetPushNotificationList(conn, partnerId, partnerUserId, pushType, relyingParty, deviceId
                , requestingMobileToken);

            // A null data set becomes an empty array, so callers can test Length instead of
            // checking for null.
            if (dataSet == null)
                return (new string[0]);

            // The array is sized from the first table's row count, and each row's token column is
            // copied in row order.
            var rval = new string[dataSet.Tables[0].Rows.Count];
            int i = 0;

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                rval[i] = row["token"].ToString();
                i++;
            }

            return rval;
        }

        private bool SendPushMessageCancelPayload(Connection conn, TablePartnerUser partnerUser, string fromRelyingPartyUrl,
            string requestingMobileToken, string device, PushStatusUpdateEnum statusUpdate, out string msgOut)
        {
            msgOut = string.Empty;

            //database info.
            var partnerId = partnerUser?.PartnerId ?? -1;
            // A null partnerUser maps to ids of -1 for the token queries.
            var partnerUserId = partnerUser?.Id ?? -1;

            var apnsDeviceTokenArray = GetPushTokensJson(conn, partnerId, partnerUserId, 0
                , fromRelyingPartyUrl, -1, requestingMobileToken); 

            var fcmRegistrationTokenArray = GetPushTokensJson(conn, partnerId, partnerUserId, 1
                , fromRelyingPartyUrl, -1, requestingMobileToken); 

            // With no tokens of either kind there is nothing to send, so the caller returns false.
            if ((apnsDeviceTokenArray.Length == 0) && (fcmRegistrationTokenArray.Length == 0))
                return false;

            // Any status other than Rejected or Timedout, including Accepted, is sent as
            // "Accepted".
            string statusCode = "Accepted";

            switch (statusUpdate)
            {
                case PushStatusUpdateEnum.Rejected:
                    statusCode = "Rejected";
                    break;
                case PushStatusUpdateEnum.Timedout:
                    statusCode = "Timed Out";
                    break;
            }

            //Here we send the push mesaage.  This is pretty straight forward as we already have all the key tokens.
            var sendPushMessage = new SendPushMessage()
            {
                Type = "send_push_message",
                FcmRegistrationTokenList = new List<string>(fcmRegistrationTokenArray),
                ApnsDeviceTokenList = new List<string>(apnsDeviceTokenArray),
                Payload = new SendPushMessagePayload()
                {
                    PushRequest = new MfaPushRequest()
                    {
                        Type = "tap_auth_push_update",
                        AppReqId = partnerUser.PushToken,
                        StatusUpdate = statusCode,
                        UpdatedByDevice = device
                    }
                }
            };

            // Formatting.None produces compact single-line JSON for the push server.
            var tmpMsgOut = sendPushMessage.ToJson(Formatting.None);

            // msgOut is assigned only after logging succeeds, so it stays empty on every false
            // return.
            LogPartnerCreateSendPushCancelOK(partnerUser.PushToken, partnerId, partnerUserId);

            msgOut = tmpMsgOut;
            return true;
        }

        private bool SendPushMessageSetExpirationAndPayload(Connection conn, TablePartnerUser partnerUser, DateTime expirationDate,
            int seconds, SendPushMessageDeliveryMethod deliveryMethod, string msgIn, string fromAppname, string fromAccount, string fromReason,
            string fromRelyingPartyUrl, int deviceId, out string msgOut)
        { 
            //database info.
            var partnerId = partnerUser?.PartnerId ?? -1;
            var partnerUserId = partnerUser?.Id ?? -1;

            //Need to set some shit here so all the stuff is in this object.
            partnerUser.PushToken = Util.GenerateRandomAccessKey(3, 5, '-'); 
            // The delivery method is stored as its numeric enum value in text form, for example
            // "2" for a member whose value is 2.
            partnerUser.PushTokenType =((int)deliveryMethod).ToString();
            partnerUser.Salt = Util.GenerateRandomAccessKey(1, 15, '-');  //Challenge Token used to link push requests back to mobile devices.
            // The expiry is kept as the text of DateTime.ToBinary, which DateTime.FromBinary can
            // restore together with its Kind.
            partnerUser.SMSEmail = expirationDate.ToBinary().ToString();

            msgOut = string.Empty;
            // Set when the user has a FIDO push device; it changes the delivery method label
            // written to the success log.
            bool fidoPushRequired = false;

            var expiresSeconds = seconds;
            
            //handle the push pieces now.
            switch (deliveryMethod)
            {
                // Voice, SMS question and any unlisted method forward msgIn unchanged; only
                // PushAppQuestion builds JSON here.
                case SendPushMessageDeliveryMethod.PushVoice:
                    msgOut = msgIn;
                    break;
                case SendPushMessageDeliveryMethod.PushSmsQuestion:
                    msgOut = msgIn;
                    break;
                case SendPushMessageDeliveryMethod.PushAppQuestion:
                    //Need to convert device tokens to a JsonArray of strings.
                    var apnsDeviceTokenArray = GetPushTokensJson(conn, partnerId, partnerUserId, 0
                        , fromRelyingPartyUrl, deviceId, string.Empty);
                    
                    var fcmRegistrationTokenArray = GetPushTokensJson(conn, partnerId, partnerUserId, 1
                        , fromRelyingPartyUrl, deviceId, string.Empty);

                    // Returning here skips UpdatePushRequestInfo, so the tokens just generated on
                    // partnerUser are not saved by this method.
                    if ((apnsDeviceTokenArray.Length == 0) && (fcmRegistrationTokenArray.Length == 0))
                    {
                        LogPartnerUserHasNoRegisteredPushDevices(partnerId, partnerUserId);
                        return false;
                    }

                    // AuthnAccount falls back to the user's LoginName when fromAccount is null or
                    // empty.
                    var pushRequest = new MfaPushRequest
                    {
                        Type = "tap_auth_push_request",
                        AuthnAccount = fromAccount.IsNullOrEmpty() ? partnerUser.LoginName : fromAccount,
                        AppName = fromAppname,
                        AuthnReason = fromReason,
                        TimeoutSeconds = expiresSeconds
                    };

                    // A fresh 32-byte random challenge, base64url encoded, is sent as
                    // AuthnChallenge and stored on the user for later matching.
                    partnerUser.PushChallenge = Base64UrlData.Random(32);
                    
                    /*
                     * Start FIDO Check
                     *
                     * To determine if FIDO Push, need to look up the
                     * device list for all users.
                     * If FIDO tokens then we can send the FIDO parameters
                     * in the push.
                     */
                    if (TableDevice.UserHasFidoPushDevice(conn, partnerUser.Id))
                    {
                        // A secure SSO session of the FIDO server type is created so that its
                        // mobile session token can authorize the internal assertion-options call.
                        var interfacePartnerUserSsoActivation = new InterfacePartnerUserSsoActivation();
                        var partnerUserSsoActivation = interfacePartnerUserSsoActivation.CreateSecureSsoSession(
                            conn, partnerUser.PartnerId, partnerUser.Id, 1,
                            SecureSSOSessionTokenTypeEnum.SyleLioFidoServer, null);
                        
                        // The async request is awaited synchronously through Result, which blocks
                        // this thread until the API server answers.
                        var assertionOptionsResult =  RestJsonClient.SendApiServerRequest<AssertionOptionsRequest, AssertionOptionsResponse>(
                            $"{SyleLioConfiguration.ApiServerInternalBaseURL}api/fido/v2/assertion/options"
                            , new AssertionOptionsRequest()
                            {
                                FidoType = "Fido2Push"
                            }, partnerUserSsoActivation.SSOMobileSessionToken).Result;
                        // Options are attached only when at least one allowed credential is
                        // returned. Timeout is in milliseconds, so 60 seconds becomes 60000.
                        if (assertionOptionsResult != null && assertionOptionsResult.AllowCredentials != null &&
                            assertionOptionsResult.AllowCredentials.Any())
                        {
                            assertionOptionsResult.Timeout = (ulong)expiresSeconds * 1000;
                            pushRequest.AssertionOptions = assertionOptionsResult;
                        }

                        // This is set for any user with a FIDO push device, even when no assertion
                        // options were attached.
                        fidoPushRequired = true;
                    }
                    /*
                     * End FIDO Checke
                     */
                    
                    pushRequest.AppReqId = partnerUser.PushToken;
                    pushRequest.AuthnServer = fromRelyingPartyUrl;
                    pushRequest.ApiServerBaseUrl = SyleLioConfiguration.ApiServerBaseURL;
                    pushRequest.AuthnChallenge = partnerUser.PushChallenge;
                    // The list of unique push identifiers for the user's devices is included so
                    // the app can match the request to a device.
                    pushRequest.TokenIdList = TableDevice.SelectPushUniqueIdentifierListByUserId(conn, partnerUserId);

                    var sendPushMessage = new SendPushMessage()
                    {
                        Type = "send_push_message",
                        FcmRegistrationTokenList = new List<string>(fcmRegistrationTokenArray),
                        ApnsDeviceTokenList = new List<string>(apnsDeviceTokenArray),
                        Payload = new SendPushMessagePayload()
                        {
                            PushRequest = pushRequest
                        }
                    };

                    // The complete request, including the device token lists, is serialized as
                    // compact JSON into msgOut.
                    msgOut = sendPushMessage.ToJson(Formatting.None);

                    break;

                default:
                    msgOut = msgIn;
                    break;
            }

            // This saves the new PushToken, Salt, PushChallenge, PushTokenType and expiry on the
            // user; if saving fails, the method returns false and the success log is skipped.
            if (!UpdatePushRequestInfo(conn, partnerUser
                    , AuditAction.SendPushMessage, AuditSeverity.ActionRequired))
                return false;

            // The logged method label depends on fidoPushRequired, so a FIDO-capable app push is
            // recorded differently from a plain one.
            LogPartnerCreateSendPushOK(partnerUser.PushToken, seconds,
                SendPushMessageDeliveryMethodsExtensions.ConvertPushDeliveryMethodToString(deliveryMethod, fidoPushRequired),
                partnerId, partnerUserId);

            return true;
        }
    }
}
