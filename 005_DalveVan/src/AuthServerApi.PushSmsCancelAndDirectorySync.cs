/*
 * Sends one-time-password prompts, cancels pending push requests and copies a directory's user
 * list into the partner's user records, all as part of the partial AuthServerApi class. SMS
 * prompts go through the templated notification service, while voice prompts place a call whose
 * callback URL carries a signed request id that is also saved on the user. Cancelling checks the
 * request id stored on the user, optionally sends a timed-out status to the mobile app, then
 * clears the stored push state. Directory sync runs in numbered groups, writing an audit record
 * for each group, for each user and at the start and end of the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using Org.BouncyCastle.Crypto.Parameters;
using DalveVan.Configuration;
using DalveVan.Constants;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Services.Notification;
using DalveVan.Services.Notification.Models;
using PelreZa.Services.Notification;
using ElnoLia.TwilioServer;

namespace DalveVan
{
    #region AuthServerApi
    public partial class AuthServerApi
    {
        #region Send 0TP

        /// <summary>
        /// Returns true once an SMS or call is handed off, and also for the app-question method,
        /// which is only logged. It returns false for any other method and for every failure;
        /// failures inside the try block are logged and fall through to the final return.
        /// </summary>
        private bool SendPushSmsMessageOut(
            Connection conn,
            TablePartner partner,
            TablePartnerUser partnerUser,
            TablePartnerSettings partnerSettings,
            string message,
            SendPushMessageDeliveryMethod deliveryMethod,
            string templateName = null,
            string appName = null,
            string account = null,
            string reason = null
        )
        {
            // Ids fall back to -1 so log calls still get a value when partner or user is null.
            var partnerId = partner?.Id ?? -1;
            var partnerUserId = partnerUser?.Id ?? -1;
            var httpCallbackUrl = string.Empty;

            // Only these two methods reach the gateway; PushSmsQuestion goes through the
            // notification service and PushVoice places a call.
            if (deliveryMethod == SendPushMessageDeliveryMethod.PushSmsQuestion ||
                deliveryMethod == SendPushMessageDeliveryMethod.PushVoice)
            {
                try
                {
                    if (deliveryMethod == SendPushMessageDeliveryMethod.PushSmsQuestion)
                    {
                        // Messages longer than 160 characters are cut to their first 160, and the
                        // cut is logged. A null message throws here and ends in the outer catch.
                        if (message.Length > 160)
                        {
                            LogSendOtpSmsMessageTruncated(message, partnerId, partnerUserId);
                            message = message.Substring(0, 160);
                        }
                    }

                    // The provider must be set for both methods; the Twilio check below applies
                    // only to voice, because the SMS branch returns first.
                    if (partner.SMSGatewayProvider == null)
                    {
                        LogSendOtpNoCellPhoneProvider(partnerId, partnerUserId);
                        return false;
                    }
                    else
                    {
                        // The SMS branch always returns here, success or not, so none of the
                        // call-building code below runs for it.
                        if (deliveryMethod == SendPushMessageDeliveryMethod.PushSmsQuestion)
                        {
                            // DB-driven templating: resolve body and render tokens.
                            var notificationService = new NotificationService();
                            // The builder turns user, tenant and message fields into the token map
                            // used to render the PushYesNoSms template.
                            var placeholders = new PlaceholderBuilder
                            {
                                User = partnerUser,
                                Tenant = partner,
                                Message = message,
                                AppName = appName,
                                Account = account,
                                Reason = reason
                            }.ToDictionary();

                            var notificationRequest = new NotificationRequest
                            {
                                PartnerId = partnerId,
                                PartnerUserId = partnerUserId,
                                TemplateCode = NotificationTemplateEnum.PushYesNoSms,
                                NotificationType = NotificationTransportEnum.Sms,
                                Recipients = new List<string> { partnerUser.CellPhone },
                                Placeholders = placeholders,
                                IpAddressData = IpAddressData,
                                TemplateName = templateName
                            };

                            // The result's Success flag decides the return value; ErrorMessage
                            // goes into the failure log.
                            var result = notificationService.SendNotification(conn, notificationRequest);
                            if (result.Success)
                            {
                                LogPartnerUserSendPushOK(null, null, partnerUser.CellPhone, deliveryMethod, partnerId, partnerUserId);
                                return true;
                            }

                            LogPartnerUserSendOTPSMSFailed(deliveryMethod.ConvertPushDeliveryMethodToString(), string.Empty, result.ErrorMessage, partnerId, partnerUserId);
                            return false;
                        }
                        // Voice calls are placed only when the provider is the Twilio enum value;
                        // any other provider is logged and rejected.
                        if (partner.SMSGatewayProvider != (int)SmsProvidersEnum.Twilio)
                        {
                            LogPartnerUserSendOTPSMSFailedInvalidProvider(partnerId, partnerUserId);
                            return false;
                        }
                    }

                    // The proxy URL wins over the server URL; if both are empty the callback base
                    // stays empty and becomes just "/" below.
                    var proxyServerUrl = SyleLioConfiguration.AuthorizationProxyServerUrl;

                    if (!proxyServerUrl.IsNullOrEmpty())
                        httpCallbackUrl = proxyServerUrl;
                    else
                    {
                        var localHttpCallbackUrl = SyleLioConfiguration.AuthorizationServerUrl;

                        if (!localHttpCallbackUrl.IsNullOrEmpty()) httpCallbackUrl = localHttpCallbackUrl;
                    }

                    // Adds a slash only when it is missing, so "Listener.aspx" is appended as a
                    // path segment and never run into the host or folder name.
                    httpCallbackUrl = httpCallbackUrl.EndsWith(@"/") ? httpCallbackUrl : httpCallbackUrl + @"/";

                    // Make the HTTP request to the speaking cell provider
                    var twilioRestClient =
                        new TwilioRestClient(partner.SMSGatewayUsername, partner.SMSGatewayPassword);

                    var cellCallerId = partner.SMSGatewayProviderSpecific2; // CLID Number
                    var cellCalledId = partnerUser.CellPhone; // Called Number
                    // This random key is the per-call request id; it goes into the callback URL,
                    // into the signature and onto the user record, so all three must use the same
                    // value.
                    var requestClid = Util.GenerateRandomAccessKey(3, 5, '-');

                    // The timestamp is formatted with the invariant culture so that the text
                    // signed here matches the text sent as "dt".
                    var dateTime = System.DateTime.Now.ToString(CultureInfo.InvariantCulture);
                    httpCallbackUrl += "Listener.aspx?id=" + requestClid.UrlEncode();
                    var signature = Util.CreateSmsSignature(requestClid, partner, dateTime);

                    // DB-driven templating: resolve body and render tokens.
                    // For IVR we generate requestClid and need it available as a placeholder.
                    var ivrNotificationService = new NotificationTemplateService();
                    var ivrTemplate = ivrNotificationService.GetEffectiveTemplate(
                        conn,
                        partner.Id,
                        NotificationTemplateEnum.IvrOtpMessage,
                        NotificationTransportEnum.Voice);

                    // Message order: the caller's message, else the IVR template body, else the
                    // system default. An empty template body passes the first check, so the second
                    // check restores the default.
                    var resolvedMessage = (!message.IsNullOrEmpty())
                        ? message
                        : (ivrTemplate?.Body ?? GetSystemMessage("PSI_SEND_IVR_DEFAULT_MESSAGE"));

                    if (resolvedMessage.IsNullOrEmpty())
                        resolvedMessage = GetSystemMessage("PSI_SEND_IVR_DEFAULT_MESSAGE");

                    // The date and message are sent in URL-safe Base64, so free text adds no extra
                    // query separators. The signature and the fixed "i=1" are appended as they
                    // are.
                    httpCallbackUrl += "&sig=" + signature + "&dt=" + dateTime.ToUrlBase64() + "&msg=" + resolvedMessage.ToUrlBase64() + "&i=1";

                    // Place the outbound call through Twilio
                    var call = new PhoneCall
                    {
                        Caller = cellCallerId,
                        Called = cellCalledId
                    };

                    // The call is placed before the request id is stored, so a false return from
                    // the next block can still follow a call that went out.
                    var twilioCallResponse = twilioRestClient.PlaceCall(call, httpCallbackUrl);

                    // Storing the id as the user's IV lets the callback's "id" value be matched to
                    // this user later.
                    try
                    {
                        partnerUser.IV = requestClid;
                        partnerUser.UpdateIV(conn);
                    }
                    catch (Exception ex)
                    {
                        // Here the failure is reported through ErrorMsg, with the request id and
                        // exception text put in place of %1 and %2, and no audit log call is made.
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_PUSH_CALL_FAILED").Replace("%1", requestClid).Replace("%2", ex.Message);
                        return false;
                    }

                    LogPartnerUserSendPushOK(twilioCallResponse, null, partnerUser.CellPhone, deliveryMethod, partnerId, partnerUserId);
                    return true;
                }
                catch (Exception ex)
                {
                    // The callback URL built so far is logged with the error; it may be empty if
                    // the failure came before it was built.
                    LogPartnerUserSendOTPSMSFailed(deliveryMethod.ConvertPushDeliveryMethodToString(), httpCallbackUrl, ex.Message, partnerId, partnerUserId);
                }
            }
            else if (deliveryMethod == SendPushMessageDeliveryMethod.PushAppQuestion)
            {
                // The app-question method is logged as not supported, yet returns true, so callers
                // treat it as sent.
                LogPartnerUserSendPushFailedNotSupported(deliveryMethod.ConvertPushDeliveryMethodToString(), partnerId, partnerUserId);
                return true;
            }
            // Reached by unknown delivery methods and after any exception caught above.
            return false;
        }

        /// <summary>
        /// Clears the user's stored push request through the record's own method. A database
        /// exception is logged with DatabaseError under the given action and severity and turned
        /// into false.
        /// </summary>
        protected bool ResetPushRequestInfo(Connection conn, TablePartnerUser partnerUser,
            AuditAction action, AuditSeverity severity)
        {
            try
            {
                partnerUser.ResetPushRequestInfo(conn);
            }
            catch (Exception ex)
            {
                LogPartnerSendOTPPushFailed(ex.Message, partnerUser.PartnerId, partnerUser.Id, action,
                    AuditResultCode.DatabaseError, severity);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern as ResetPushRequestInfo, but it saves the push request state and defaults
        /// to Warning severity.
        /// </summary>
        protected bool UpdatePushRequestInfo(Connection conn, TablePartnerUser partnerUser,
            AuditAction action, AuditSeverity severity = AuditSeverity.Warning)
        {
            try
            {
                partnerUser.UpdatePushRequestInfo(conn);
            }
            catch (Exception ex)
            {
                LogPartnerSendOTPPushFailed(ex.Message, partnerUser.PartnerId, partnerUser.Id, action,
                    AuditResultCode.DatabaseError, severity);
                return false;
            }

            return true;
        }
        #endregion
        #region Cancel Push
        /// <summary>
        /// Loads the user's devices and passes them all to the shared routine that updates
        /// failed-OTP attempts, returning its result.
        /// </summary>
        protected bool UpdateRejectPushAuthentication(Connection conn, TablePartnerUser partnerUser, TablePartnerSettings partnerSettings)
        {
            // Get user MAs
            var interfaceDevice = new InterfaceDevice();
            // The device lookup is called with an empty printed serial number for this user id.
            var deviceMas = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, partnerUser.Id, "");

            return UpdateFailedOtpAttemptsAllMobileAuthenticatorDevices(conn, interfaceDevice, deviceMas, partnerSettings);
        }
        /// <summary>
        /// Cancels without the token and request-id checks of the public overload. It always sends
        /// the Timedout status, then resets the push state with Warning severity, and it discards
        /// both results.
        /// </summary>
        public void CancelPushMessageInternal(
            Connection conn,
            TablePartner partner,
            TablePartnerUser partnerUser)
        {
            CancelPushMessagesSendUserMessage(conn, partner, partnerUser, PushStatusUpdateEnum.Timedout);
            ResetPushRequestInfo(conn, partnerUser, AuditAction.CancelPushMessage, AuditSeverity.Warning);
        }

        /// <summary>
        /// Returns false only when the user has no push token. Otherwise it returns true whether or
        /// not the mobile message or the reset succeeded.
        /// </summary>
        private bool CancelPushMessage(
            Connection conn,
            TablePartner partner,
            TablePartnerUser partnerUser,
            bool sendMessageToMobile,
            bool auto,
            AuditAction action)
        {
            var partnerId = partner?.Id ?? -1;
            var partnerUserId = partnerUser?.Id ?? -1;

            // A missing token is logged only for manual cancels (auto false), so automatic cancels
            // leave no audit entry for it.
            if (partnerUser != null && partnerUser.PushToken.IsNullOrEmpty())
            {
                if (!auto)
                {
                    LogPartnerUserCancelPushInvalidToken(partnerId, partnerUserId);
                }

                // Silently discard the operation
                return false;
            }

            // The mobile status update is optional; its outcome is only logged and does not change
            // the return value.
            if (sendMessageToMobile)
            {
                if (CancelPushMessagesSendUserMessage(conn, partner, partnerUser, PushStatusUpdateEnum.Timedout))
                {
                    LogPartnerPushCanceled(auto, partnerUser.PushToken, partnerId, partnerUserId);
                }
                else
                {
                    LogPartnerPushCanceledFailed(partnerUser.PushToken, partnerId, partnerUserId);
                }
            }

            // The reset always runs on this path, with Severe severity, so the pending request is
            // cleared even if telling the app failed.
            ResetPushRequestInfo(conn, partnerUser, action, AuditSeverity.Severe);
            return true;
        }

        /// <summary>
        /// The partner is checked first, then the user login name, then the user lookup, then the
        /// request id. Each failed check returns false, and only the request-id check also clears
        /// the push state.
        /// </summary>
        public bool CancelPushMessage(
            Connection conn,
            string authServerPartnerLoginName,
            string authServerPartnerLoginPassword,
            string authServerPartnerUserLoginName,
            string authnUserReqId,
            bool sendMessageToMobile,
            bool auto)
        {
            // The partner check is audited under SendPushMessage and not under the cancel action.
            var partner = ValidatePartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword, AuditAction.SendPushMessage);
            if (partner == null) return false;
            var partnerId = partner.Id;

            if (authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                LogPartnerUserLoginDeviceFailure(partnerId);
                return false;
            }

            var interfacePartnerUser = new InterfacePartnerUser();
            var partnerUser = interfacePartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, (string)null);

            if (partnerUser == null)
            {
                LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.SendPushMessage, AuditSeverity.Warning);
                return false;
            }

            var partnerUserId = partnerUser.Id;

            // The user's Salt field holds the id of the pending request. An empty Salt or one that
            // differs from authnUserReqId (compared case-sensitively) counts as an invalid token
            // and clears the push state.
            if (partnerUser.Salt.IsNullOrEmpty() || !partnerUser.Salt.Equals(authnUserReqId))
            {
                LogPartnerUserCancelPushInvalidToken(partnerId, partnerUserId);
                ResetPushRequestInfo(conn, partnerUser, AuditAction.CancelPushMessage, AuditSeverity.Severe);
                return false;
            }

            // Passes false as the auto flag only if the caller did; a manual cancel logs a missing
            // token, an automatic one does not.
            return CancelPushMessage(conn, partner, partnerUser, sendMessageToMobile, auto, AuditAction.CancelPushMessage);
        }
        #endregion
        #region Bulk Registration

        /// <summary>
        /// Groups are numbered from 1. Group 1 writes the begin record, every group writes started
        /// and succeeded records, and the group with lastGroup set writes completed. Per-user
        /// errors are logged and skipped; false is returned only when an exception escapes the
        /// loop.
        /// </summary>
        public bool SyncDirectory(Connection conn, TablePartner partner, SyncDirectoryUser[] adusers, short groupNumber, bool lastGroup)
        {
            var partnerId = partner.Id;

            try
            {
                // Example: a run of three groups calls with 1/false, 2/false, 3/true, so begin is
                // written once and completed once.
                if (groupNumber == 1)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_BEGIN");
                    ErrorCode = AuditResultCode.Success;
                    WriteAuditRecord(AuditAction.UserSynchronization, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId);
                }

                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_STARTED").Replace("%1", groupNumber.ToString());
                ErrorCode = AuditResultCode.Success;
                WriteAuditRecord(AuditAction.UserSynchronization, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId);

                var interfacePartnerUser = new InterfacePartnerUser();

                // ErrorMsg and ErrorCode are overwritten for every user, so afterwards they hold
                // only the last status written.
                foreach (var spuser in adusers)
                {
                    // Entries whose username is empty or the literal text "null" in any letter
                    // case are skipped with no audit record.
                    if (!spuser.Username.IsNullOrEmpty() && !spuser.Username.Equals("null", StringComparison.OrdinalIgnoreCase))
                    {
                        // Existing users are updated and then skipped by continue; only users not
                        // found here reach the add block below.
                        var partnerUser = interfacePartnerUser.FindPartnerUser(conn, partner.Id, spuser.Username, false);
                        if (partnerUser != null)
                        {
                            try
                            {
                                // No write happens unless at least one of the four fields differs,
                                // so unchanged users cost only an audit record.
                                if (IsUserChanged(spuser, partnerUser))
                                {
                                    // Empty directory values keep the stored value, so sync can
                                    // change a field but never clear it.
                                    partnerUser.FirstName = !spuser.GivenName.IsNullOrEmpty() ? spuser.GivenName : partnerUser.FirstName;
                                    partnerUser.Email = !spuser.Email.IsNullOrEmpty() ? spuser.Email : partnerUser.Email;
                                    if (!spuser.MobileNumber.IsNullOrEmpty())
                                    {
                                        // Numbers are parsed with "US" as the default region. When
                                        // parsing fails, the directory's text is stored as given.
                                        var (pn, _, raw) = ElsaRix.Types.PhoneNumber.TryCreate(spuser.MobileNumber, "US");
                                        partnerUser.CellPhone = pn?.E164 ?? raw;
                                    }
                                    partnerUser.LastName = !spuser.SirName.IsNullOrEmpty() ? spuser.SirName : partnerUser.LastName;
                                    // The change test compares the directory's raw phone text with
                                    // the stored value. If the text is formatted differently from
                                    // the stored E.164 form, the user counts as changed on every
                                    // run, even for the same number.
                                    partnerUser.Update(conn);

                                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_UPDATED");
                                }
                                else
                                {
                                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_NOT_CHANGED");
                                }

                                // Both the updated and not-changed messages use %1 for the
                                // username.
                                ErrorMsg = ErrorMsg.Replace("%1", spuser.Username);
                                ErrorCode = AuditResultCode.Success;
                                WriteAuditRecord(AuditAction.UserSynchronization, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId);
                                // Continue skips the add block, which would otherwise create a
                                // duplicate login.
                                continue;
                            }
                            catch (Exception ex)
                            {
                                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_UPDATE_ERROR").Replace("%1", spuser.Username) + " " + ex.Message;
                                ErrorCode = AuditResultCode.SyncUserFailed;
                                WriteAuditRecord(AuditAction.UserSynchronization, AuditResultCode.SyncUserFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId);
                                continue;
                            }
                        }

                        // New users get every directory field as given, with empty values kept.
                        // The phone number is parsed even when empty, and the raw text is stored
                        // if parsing fails.
                        try
                        {
                            ElsaRix.Types.PhoneNumber pn;
                            string raw;
                            (pn, _, raw) = ElsaRix.Types.PhoneNumber.TryCreate(spuser.MobileNumber, "US");

                            // New users get "N" for both privilege flags and a random 15-character
                            // password encrypted for this partner, so they cannot sign in with a
                            // known password.
                            partnerUser = new TablePartnerUser
                            {
                                LoginName = spuser.Username,
                                FirstName = spuser.GivenName,
                                Email = spuser.Email,
                                CellPhone = pn?.E164 ?? raw,
                                LastName = spuser.SirName,
                                AdminPrivilege = @"N",
                                SuperAdminPrivilege = @"N",
                                PartnerId = partner.Id,
                                LoginPassword = Util.EncryptSyleLioBase64String(conn, partner.Id, Util.GenerateStrongPassword(15, false))
                            };
                            // An insert failure is caught per user, so one bad entry does not stop
                            // the rest of the group.
                            partnerUser.Add(conn);

                            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_ADD").Replace("%1", spuser.Username);
                            ErrorCode = AuditResultCode.Success;
                            WriteAuditRecord(AuditAction.UserSynchronization, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId);
                        }
                        catch (Exception ex)
                        {
                            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_ADD_ERROR").Replace("%1", spuser.Username) + " " + ex.Message;
                            ErrorCode = AuditResultCode.SyncUserFailed;
                            WriteAuditRecord(AuditAction.UserSynchronization, AuditResultCode.SyncUserFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId);
                        }
                    }
                }

                // Written after every group, even if some users in it failed.
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_SUCCEEDED").Replace("%1", groupNumber.ToString());
                ErrorCode = AuditResultCode.Success;
                WriteAuditRecord(AuditAction.UserSynchronization, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId);

                // The completed record depends only on the caller's flag, not on any count of
                // groups received.
                if (lastGroup)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_COMPLETED");
                    ErrorCode = AuditResultCode.Success;
                    WriteAuditRecord(AuditAction.UserSynchronization, AuditResultCode.Success, AuditSeverity.Information, AuditType.ServerAuth, ErrorMsg, partnerId);
                }
            }
            catch (Exception ex)
            {
                // Reached only for failures outside the per-user try blocks, such as in the audit
                // writes or a null user array. The group is then reported as failed and false is
                // returned.
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SYNC_FAILURE").Replace("%1", ex.Message);
                ErrorCode = AuditResultCode.SyncUserFailed;
                WriteAuditRecord(AuditAction.UserSynchronization, AuditResultCode.SyncUserFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops at the first field that differs; the directory surname is compared against the
        /// stored last name.
        /// </summary>
        private static bool IsUserChanged(SyncDirectoryUser spuser, TablePartnerUser partnerUser)
        {
            return IsUserItemChanged(spuser.GivenName, partnerUser.FirstName) ||
                IsUserItemChanged(spuser.Email, partnerUser.Email) ||
                IsUserItemChanged(spuser.MobileNumber, partnerUser.CellPhone) ||
                IsUserItemChanged(spuser.SirName, partnerUser.LastName);
        }

        /// <summary>
        /// Null and empty are both treated as empty before comparing, so null versus "" is not a
        /// change.
        /// </summary>
        private static bool IsUserItemChanged(string spuserEntry, string partnerUserEntry)
        {
            var spuserEntryValue = string.Empty;
            var partnerUserEntryValue = string.Empty;

            if (!spuserEntry.IsNullOrEmpty())
                spuserEntryValue = spuserEntry;

            if (!partnerUserEntry.IsNullOrEmpty())
                partnerUserEntryValue = partnerUserEntry;

            // string.Equals here is ordinal and case-sensitive, so "abc" against "ABC" counts as
            // changed.
            return !spuserEntryValue.Equals(partnerUserEntryValue);
        }
        #endregion
    }
    #endregion
}
