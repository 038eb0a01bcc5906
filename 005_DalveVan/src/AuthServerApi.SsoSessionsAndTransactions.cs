/*
 * Handles SSO device provisioning, secure session tokens and partner-user transactions that carry
 * approval codes, as part of AuthServerApi. Each public entry point checks identity before doing
 * any work: a device id and stored PIN, a partner logon plus the caller IP, or a partner-user
 * lookup. Rejections are recorded through ErrorMsg, ErrorCode or the audit helpers and returned as
 * null or false. The session-token methods share GetSessionTokenBySessionTokenId, which requires
 * partner settings before it looks up a token, and each caller then checks that the token's
 * PartnerId matches the calling partner. Transactions store an approval code derived from the
 * partner master seed and the message, and a later status update must present the same reference
 * and code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DalveVan.AuthServerAPI.Database.Interfaces.PartnerUser;
using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Services.Notification;
using DalveVan.Utility;

namespace DalveVan
{
    public partial class AuthServerApi
    {
		#region Provision Sso Apps

		/// <summary>
		/// Returns the partner user's distinct SSO apps with an added StatusDisplay column. The
		/// device id must resolve to an activation record and its partner must exist. The record
		/// must have been provisioned, the decrypted stored password must equal the supplied PIN,
		/// and the user must exist and not be disabled. Every rejection returns null.
		/// </summary>
		public System.Data.DataSet ProvisionSsoApps(Connection conn, string partnerUserPin, string deviceId, string physicalDeviceId)
        {
			// A null or empty device id is rejected before any database access.
			if (deviceId.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_ID_NOT_SPECIFIED");
				ErrorCode = AuditResultCode.SSOAccountActivationIdNotSpecified;
				return null;
			}

			// Both ids stay -1 until they are resolved, so early audit calls record -1 for
			// whichever id is not yet known.
			var partnerUserId = -1;
            var partnerId = -1;

			var interfacePartnerUser = new InterfacePartnerUser();
			var interfacePartnerUserSsoActivation = new InterfacePartnerUserSsoActivation();

			// The device id is matched as the activation record's unique identifier; that record
			// supplies the partner id, the stored password and the partner user id used below.
			var account = interfacePartnerUserSsoActivation.FindAccountByUniqueIdentifier(conn, deviceId);

			if (account == null)
			{
                LogPartnerUserAccountIdMissing(deviceId, partnerId, partnerUserId);
				return null;
			}

			partnerId = account.PartnerId;

			var interfacePartner = new InterfacePartner();
			if (interfacePartner.GetPartner(conn, partnerId) == null)
			{
                LogPartnerUserAccountIdMissing(deviceId, partnerId, partnerUserId);
                return null;
			}
			// Get the partner encryption info
			var interfacePartnerSettings = new InterfacePartnerSettings();
			// Falls back to default settings when the partner has no settings row of its own.
			var partnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerId) ?? interfacePartnerSettings.GetDefaultSettings();

			// Starts with provider None, so the stored password is compared as stored unless the
			// settings name an encryption type.
			var keyManagement = new KeyManagement(KeyManagementProviderEnum.None);

			if (partnerSettings.EncyptionType != null)
			{
				// The encryption type's string form must match a KeyManagementProviderEnum member
				// name, or Enum.Parse throws, and nothing here catches it. SetInfo runs after the
				// provider is assigned and before any decrypt call.
				keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString());
				keyManagement.SetInfo();
			}

            // An account that was never provisioned is rejected before any decryption or PIN
            // comparison takes place.
            if (account.ProvisionDate == null)
            {
                LogPartnerAccountIdNotProvisioned(deviceId, partnerId, partnerUserId);
                return null;
            }

			var partnerUserPassword = account.Password.ToString();

			// SyleLioLocal decrypts in process, the listed providers decrypt through the remote
			// key provider, and None leaves the value untouched. Any other enum value throws. A
			// new provider must be added to this switch or provisioning fails for its partners.
			switch (keyManagement.KeyProvider)
			{
				case KeyManagementProviderEnum.SyleLioLocal:
					partnerUserPassword = keyManagement.LocalDecVariableStringFromBase64(account.Password.ToString());
					break;
				case KeyManagementProviderEnum.SyleLio:
				case KeyManagementProviderEnum.SafeNet:
				case KeyManagementProviderEnum.FutureEx:
				case KeyManagementProviderEnum.nCipher:
				case KeyManagementProviderEnum.Townsend:
				case KeyManagementProviderEnum.CloudHsm:
				case KeyManagementProviderEnum.Kms:
					partnerUserPassword = keyManagement.RemoteDecVariableStringFromBase64(account.Password.ToString());
					break;
				case KeyManagementProviderEnum.None:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// string.Equals is ordinal and case-sensitive, and a null partnerUserPin simply fails
			// the comparison.
			if (!partnerUserPassword.Equals(partnerUserPin))
			{
                LogPartnerUserLoginFailure(deviceId, partnerId, AuditAction.LoginFailed, AuditSeverity.Severe);
                return null;
			}

			// The user is loaded through the activation record's PartnerUserId, not through any
			// name supplied by the caller.
			var partnerUser = interfacePartnerUser.GetPartnerUser(conn, account.PartnerUserId);

			if (partnerUser == null)
			{
                LogPartnerLoginFailure(AuditAction.ActivateSSOAccount);
				return null;
			}

			partnerUserId = partnerUser.Id;

			if (partnerUser.DisabledDate != null)
			{
                LogPartnerUserAccountDisabled(partnerId, partnerUserId, AuditAction.ActivateSSOAccount);
                return null;
			}

            var interfacePartnerUserSso = new InterfacePartnerUserSso();

			// Queried with the user's own PartnerId and Id; a null DataSet is returned as null
			// without an audit record in this method.
			var returnApps = interfacePartnerUserSso.GetDistinctPartnerSsoUserAppsByPartnerIdByPartnerUserId(conn, partnerUser.PartnerId, partnerUser.Id);

			if (returnApps == null)
				return null;

			// Determine the policy
			returnApps.Tables[0].Columns.Add("StatusDisplay");
			foreach (DataRow tempRow in returnApps.Tables[0].Rows)
			{
				var partnerSsoAppsId = (int)tempRow["PartnerSSOAppsSSOAppId"];
				tempRow.BeginEdit();

				// A fresh SSOUtil per row, carrying the caller IP, evaluates that app's policy as
				// an IdP-initiated sign-on.
				var ssoUtility = new SSOUtil
				{
					ClientIP = _callerIpAddress
				};

				// The user's time zone wins, and the partner setting is used only when it is null
				// or empty. Example: user TimeZone "" and partner setting X gives X.
				var tempTimeZone = !partnerUser.TimeZone.IsNullOrEmpty()
					? partnerUser.TimeZone
					: partnerSettings.TimeZone.ToString();

				// A failed policy only marks the row "NO"; the app stays in the returned set.
				if (ssoUtility.ValidatePolicy(conn, partnerUser, partnerSsoAppsId, SSOInitiatorEnum.IdP, tempTimeZone))
				{
					tempRow["StatusDisplay"] = "OK";
				}
				else
				{
					tempRow["StatusDisplay"] = "NO";
				}
				tempRow.AcceptChanges();
			}

			LogPartnerAccountIdAppsProvisioned(deviceId, partnerId, partnerUserId);
			return returnApps;
		}



		#endregion


		#region FIND ACCOUNT



		/// <summary>
		/// Loads the activation row by session token, passing an empty second argument. A false
		/// select or any exception yields null, so callers see not-found and database errors the
		/// same way.
		/// </summary>
		public TablePartnerUserSSOActivation FindAccount(Connection conn, string sessionToken)
		{
			var userAccount = new TablePartnerUserSSOActivation();
			try
			{
				var selectStatus = userAccount.SelectBySessionToken(conn, sessionToken, String.Empty);
				if (selectStatus == false)
				{
					userAccount = null;
				}
			}
			catch (Exception) { userAccount = null; }
			return userAccount;

		}
		#endregion


		#region CREATE SESSION TOKEN
		/// <summary>
		/// Authenticates through FindPartnerUserByUsername, which writes its own audit record and
		/// message. A failure there, or a null session, sets SessionTokenCreationFailed, replacing
		/// the more specific code the helper set.
		/// </summary>
		public TablePartnerUserSSOActivation CreateSessionToken(Connection conn, TablePartner partner, string partnerUsername, string partnerUserPassword, short durationMinutes, SecureSSOSessionTokenTypeEnum tokenType, string mobileIp = null)
		{
			TablePartnerUser partnerUser = FindPartnerUserByUsername(conn, partner.Id, partnerUsername, partnerUserPassword);
			if (partnerUser == null)
			{
				ErrorCode = AuditResultCode.SessionTokenCreationFailed;
				return null;
			}

			var tok = new InterfacePartnerUserSsoActivation();
			var token = tok.CreateSecureSsoSession(conn, partner.Id, partnerUser.Id, durationMinutes, tokenType, mobileIp);
			if (token == null)
			{
				ErrorCode = AuditResultCode.SessionTokenCreationFailed;
			}
			
			return token;

		}

		#endregion

		#region DELETE SESSION TOKEN
		/// <summary>
		/// When a login name is given, that user must exist under the partner, or false is returned
		/// without setting ErrorCode. The token lookup uses only the token id and the partner. The
		/// result of the delete call is not checked, so true means the token was found and the
		/// delete was issued.
		/// </summary>
		public bool DeleteTokenSession(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string sessionTokenId)
		{
			TablePartnerUserSSOActivation token;
			//If user is not null, then this is an update request for single user account. If user is null
			//This is an update request for the entire group.
			if (!authServerPartnerUserLoginName.IsNullOrEmpty())
			{
				var ipu = new InterfacePartnerUser();
				TablePartnerUser partnerUser = ipu.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, false);

				if (partnerUser == null || partnerUser.PartnerId != partner.Id)
				{
					return false;
				}
			}
			// Passes an empty mobile IP rather than null to the lookup.
			token = GetSessionTokenBySessionTokenId(conn, partner, sessionTokenId, string.Empty);

			// Tokens whose PartnerId differs from the calling partner are refused, even if the id
			// exists.
			if (token == null || token.PartnerId != partner.Id)
			{
				ErrorCode = AuditResultCode.SessionTokenDeleteFailed;
				return false;
			}
			token.DeleteBySessionToken(conn, sessionTokenId);
			return true;
		}

		#endregion

		#region EXPIRE SESSION TOKEN
		/// <summary>
		/// Expires rather than deletes: the row stays, but its expiration is cleared to null. The
		/// same optional user check as DeleteTokenSession runs first.
		/// </summary>
		public bool ExpireTokenSession(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string sessionTokenId, string mobileIp = null)
		{
			//If user is not null, then this is an update request for single user account. If user is null
			//This is an update request for the entire group.
			if (!authServerPartnerUserLoginName.IsNullOrEmpty())
			{
				var ipu = new InterfacePartnerUser();
				TablePartnerUser partnerUser = ipu.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, false);

				if (partnerUser == null || partnerUser.PartnerId != partner.Id)
				{
					return false;
				}
			}
			var token = GetSessionTokenBySessionTokenId(conn, partner, sessionTokenId, mobileIp);

			if (token == null || token.PartnerId != partner.Id)
			{
				ErrorCode = AuditResultCode.SessionTokenDeleteFailed;
				return false;

			}

			// A null expiration is the expired state; IsSessionTokenValidBySessionTokenId returns
			// false for it before any time comparison.
			token.SessionTokenExpiration = null;
			var ipusa = new InterfacePartnerUserSsoActivation();
			var success = ipusa.UpdatePartnerUserSSoActivation(conn, token);
			if (!success)
			{
				ErrorCode = AuditResultCode.SessionTokenDeleteFailed;
			}
			
			return success;
		}

		#endregion

		#region VALIDATE SESSION TOKEN
		/// <summary>
		/// A token counts as valid only if it was found for this partner, has an expiration, and
		/// that expiration is still ahead of local DateTime.Now. When a login name is given, that
		/// user must also exist under the partner.
		/// </summary>
		public bool IsSessionTokenValidBySessionTokenId(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string sessionTokenId, string mobileIp = null)
		{
			var te = GetSessionTokenBySessionTokenId(conn, partner, sessionTokenId, mobileIp);
			if (te == null || te.PartnerId != partner.Id)
			{
				ErrorCode = AuditResultCode.SessionTokenInvalid;
				return false;
			}
			// A null expiration returns false without setting ErrorCode, unlike the other invalid
			// cases.
			if (!te.SessionTokenExpiration.HasValue)
			{
				return false;
			}

			//If user is not null, then this is an update request for single user account. If user is null
			//This is an update request for the entire group.
			if (!authServerPartnerUserLoginName.IsNullOrEmpty())
			{
				var ipu = new InterfacePartnerUser();
				TablePartnerUser partnerUser = ipu.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, false);

				if (partnerUser == null || partnerUser.PartnerId != partner.Id)
				{
					ErrorCode = AuditResultCode.SessionTokenInvalid;
					return false;
				}
			}
			// Compared against local DateTime.Now, so the stored expiration must be on the same
			// local time basis. Example: expiration 10:05:00 and now 10:04:30 gives 30 seconds, so
			// the token is valid; at exactly 10:05:00 the difference is 0 and it is invalid.
			var diff = te.SessionTokenExpiration.Value - DateTime.Now;
			if (diff.TotalSeconds <= 0)
			{
				ErrorCode = AuditResultCode.SessionTokenInvalid;
			}
			
			return diff.TotalSeconds > 0;
		}

		#endregion

		#region UTILITY
		/// <summary>
		/// Returns the user only when the name is present, the name and password match, and the
		/// user is not disabled. Each failure sets ErrorMsg and ErrorCode and writes a
		/// CreateSessionToken audit record with its own severity.
		/// </summary>
		TablePartnerUser FindPartnerUserByUsername(Connection conn, int partnerId, string partnerUserName, string partnerUserPassword)
		{


			if (partnerUserName.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_DEVICE_FAILURE");
				ErrorCode = AuditResultCode.PartnerUserLoginFailed;
				WriteAuditRecord(AuditAction.CreateSessionToken, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId);
				return null;
			}
			var ipu = new InterfacePartnerUser();
			TablePartnerUser partnerUser = ipu.FindPartnerUser(conn, partnerId, partnerUserName, partnerUserPassword);

			if (partnerUser != null)
			{
				if (partnerUser.DisabledDate != null)
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_DISABLED");
					ErrorCode = AuditResultCode.PartnerUserLoginDisabled;
					WriteAuditRecord(AuditAction.CreateSessionToken, AuditResultCode.PartnerUserLoginDisabled, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUser.Id);
					return null;
				}
			}
			else
			{
				// %1 in the system message is replaced with the attempted user name.
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_FALURE").Replace("%1", partnerUserName);
				ErrorCode = AuditResultCode.PartnerUserLoginFailed;
				WriteAuditRecord(AuditAction.CreateSessionToken, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId);
				return null;
			}
			
			return partnerUser;
		}

		/// <summary>
		/// Returns null when the partner has no settings, even if the token exists; otherwise looks
		/// the token up by id and mobile IP. The callers check partner ownership.
		/// </summary>
		TablePartnerUserSSOActivation GetSessionTokenBySessionTokenId(Connection conn, TablePartner partner, string sessionTokenId, string mobileIp = null)
		{
			var partnerSettings = GetPartnerSettings(conn, partner.Id);

			if (partnerSettings == null)
			{
				return null;
			}
			var tok = new InterfacePartnerUserSsoActivation();
			return tok.FindAccountByMobileSessionToken(conn, sessionTokenId, mobileIp);
		}

		#endregion


		#region CREATE TRANSACTION
		
		/// <summary>
		/// Creates a transaction in this order: partner logon, optional IP allow-list check, user
		/// lookup by name, approval code generation, insert, optional notifications, then a success
		/// audit. Returns the inserted record, or null on any rejection or insert failure.
		/// </summary>
		public TablePartnerUserTransaction CreateTransaction(Connection conn, string authServerPartnerLoginName, string authServerPartnerLoginPassword, string authServerPartnerUserLoginName, string message, string transactionReferenceCode, bool pushSms, bool pushEmail)
		{
			var ip = new InterfacePartner();
			var ip2 = new InterfacePartnerSettings();
			var partner = ip.LogonPartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword);
			// Captured before the null check so that audit helpers receive -1 when the logon
			// fails.
			int partnerId = partner?.Id ?? -1;
			if (partner == null)
			{
                LogPartnerLoginFailure(AuditAction.TransactionProcessing);
                return null;
			}

            // The IP check applies only when the partner has a non-empty ServerIPList.
            if (!partner.ServerIPList.IsNullOrEmpty() && !ValidateClientIp(partner.ServerIPList))
			{
                LogPartnerIPMismatch();
				return null;
			}

			var partnerSetting = ip2.FindPartnerSettingsByPartnerId(conn, partner.Id) ?? ip2.GetDefaultSettings();
			KeyManagement keyManagement = new KeyManagement(KeyManagementProviderEnum.None);

			if (partnerSetting.EncyptionType != null)
			{
				keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), partnerSetting.EncyptionType.ToString());
				keyManagement.SetInfo();
			}

			var ipu = new InterfacePartnerUser();
			// A null password is passed here, so the user is found by login name within the
			// partner alone.
			var partnerUser = ipu.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, null);
			int partnerUserId = partnerUser?.Id ?? -1;
			if (partnerUser == null)
			{
                LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.TransactionProcessing);
				return null;
			}

			var ipt = new InterfacePartnerUserTransaction();
			var ptut = new TablePartnerUserTransaction();
			var oa = new OathAuthenticationApi();
			ptut.Message = message;
			ptut.TransactionDate = DateTime.Now;
			ptut.TransactionReferenceCode = transactionReferenceCode;
			ptut.PartnerId = partner.Id;
			ptut.PartnerUserId = partnerUser.Id;

			// The secret key comes from the trimmed partner MasterSeed. HotpMessage then computes
			// the approval code over the message text with a length argument of 8.
			var secretKey = oa.DeriveMibaSecretKeyFromMasterKey(partner.MasterSeed.Trim());

			byte[] secretKeyBytes = secretKey.ToByte();
			
			var value = oa.HotpMessage(secretKeyBytes, message, false, 8);

			ptut.ApprovalCode = value;
			// Notifications run only after the insert succeeds, so a failed insert never reaches
			// the user.
			if (!ipt.InsertPartnerUserTransaction(conn, ptut))
			{
				LogPartnerUserCreateTransactionFailed(authServerPartnerUserLoginName, ipt.GetLastError(), partnerId, partnerUserId );
				return null;
			}

			if (pushSms || pushEmail)
			{
				var notificationTemplateService = new NotificationTemplateService();
				var smsTemplate = notificationTemplateService.GetEffectiveTemplate(conn, partner.Id, NotificationTemplateEnum.SendOtpSms, NotificationTransportEnum.Sms);
				string smsBody;
				// Without an SMS template, the raw message becomes the body and the approval code
				// is not added to it.
				if (smsTemplate != null)
				{
					var placeholderValues = new PelreZa.Services.Notification.PlaceholderBuilder
					{
						Transaction = message,
						ApprovalCode = ptut.ApprovalCode
					}.ToDictionary();

					smsBody = notificationTemplateService.RenderTemplate(smsTemplate, placeholderValues);
				}
				else
				{
					smsBody = message;
				}


				if (pushSms)
				{
					SendSms(conn, partner, partnerUser, null, smsBody, SendOtpDeliveryMethod.Sms);
				}
				if (pushEmail)
				{
					// The primary address goes first. A second address from the partner-user email
					// record is added when Load finds a record with Id above zero.
					var emailAddressesToSend = new List<string>();
					var partnerUserEmailAddressPrimary = partnerUser.Email; //email from partneruser
					emailAddressesToSend.Add(partnerUserEmailAddressPrimary);

					// search for more emails to send
					var partnerUserEmail = new InterfacePartnerUserEmail();
					partnerUserEmail.Load(partnerUser.Id);
					if (partnerUserEmail.Id > 0)
					{
						emailAddressesToSend.Add(partnerUserEmail.EmailAddress); // email from partner_user_email
					}
					
					// The email uses the SendOtp email template with the same body text. The SMTP
					// password goes through GetPartnerEmailPassword with the partner's key
					// provider info, or is an empty string when none is stored.
					var emailTemplate = notificationTemplateService.GetEffectiveTemplate(conn, partner.Id, NotificationTemplateEnum.SendOtp, NotificationTransportEnum.Email);
					var keyManagement2 = ip2.GetKeyProviderInfo(conn, partnerUser.PartnerId);
					var partnerEmailPassword = GetPartnerEmailPassword(keyManagement2, !partner.SMTPServerPassword.IsNullOrEmpty() ? partner.SMTPServerPassword : string.Empty);
					SendEmail(emailTemplate, partnerUser.FirstName, partnerUser.LastName, emailAddressesToSend, smsBody, 
						partner.SmtpServerHost, partner.SmtpPort, partner.EnableSsl, partner.SMTPServerUsername, partnerEmailPassword);
				}
			}
			LogPartnerUserTransactionAddedOK(message, ptut.ApprovalCode, partnerId, partnerUserId);
			return ptut;
		}
		#endregion

		#region UPDATE TRANSACTION STATUS

		/// <summary>
		/// Sets a transaction's status after the same partner logon, IP and user checks as
		/// CreateTransaction. The stored approval code for that user and reference must equal the
		/// supplied one before the update runs. Returns true only after a successful update;
		/// notifications are sent after it.
		/// </summary>
		public bool UpdateTransactionStatus(Connection conn, string authServerPartnerLoginName, string authServerPartnerLoginPassword, string authServerPartnerUserLoginName, string approvalCode, string transactionReferenceCode, bool pushSms, bool pushEmail, AuthServerTransactionStatusEnum transactionStatus)
		{
			//Validate Partner
			var ip = new InterfacePartner();
			var ip2 = new InterfacePartnerSettings();
			var partner = ip.LogonPartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword);
			int partnerId = partner?.Id ?? -1;
			if (partner == null)
			{
                LogPartnerLoginFailure(AuditAction.TransactionProcessing);
				return false;
			}

            if (!partner.ServerIPList.IsNullOrEmpty() && !ValidateClientIp(partner.ServerIPList))
			{
                // Unlike CreateTransaction, this passes TransactionProcessing to the IP mismatch
                // audit.
                LogPartnerIPMismatch(AuditAction.TransactionProcessing);
				return false;
			}

			var partnerSetting = ip2.FindPartnerSettingsByPartnerId(conn, partnerId) ?? ip2.GetDefaultSettings();
			KeyManagement keyManagement = new KeyManagement(KeyManagementProviderEnum.None);

			if (partnerSetting.EncyptionType != null)
			{
				keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), partnerSetting.EncyptionType.ToString());
				keyManagement.SetInfo();
			}

			var ipu = new InterfacePartnerUser();
			var partnerUser = ipu.FindPartnerUser(conn, partnerId, authServerPartnerUserLoginName, null);
			int partnerUserId = partnerUser?.Id ?? -1;
			if (partnerUser == null)
			{
                LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.TransactionProcessing);
                return false;
			}
			
			//Validate inputs
			if (transactionStatus == AuthServerTransactionStatusEnum.All || transactionStatus == AuthServerTransactionStatusEnum.Open)
			{
				LogPartnerUserUpdateTransactionStatusInvalid(partnerId, partnerUserId);
				return false;
			}

			if (approvalCode.IsNullOrEmpty())
			{
				LogPartnerUserUpdateTransactionApprovalCodeNotSpecified(partnerId, partnerUserId);
				return false;
			}

			if (transactionReferenceCode.IsNullOrEmpty())
			{
				LogPartnerUserUpdateTransactionReferenceNotSpecified(partnerId, partnerUserId);
				return false;
			}

			var ipt = new InterfacePartnerUserTransaction();
			// The lookup is scoped to this user's id, so a reference belonging to another user is
			// reported as not found.
			var ptut = ipt.GetPartnerUserTransactionTranactionByRefrence(conn, partnerUserId, transactionReferenceCode);
			if (ptut == null)
			{
				LogPartnerUserUpdateTransactionReferenceNotFound(transactionReferenceCode, partnerId, partnerUserId);
				return false;
			}
			// Ordinal, case-sensitive comparison of the stored and supplied codes.
			if (!ptut.ApprovalCode.Equals(approvalCode))
			{
				LogPartnerUserUpdateTransactionApprovalCodeMismatch(partnerId, partnerUserId);
				return false;
			}
			
			if (!ipt.UpdatePartnerUserTransactionStatus(conn, partnerUserId, approvalCode, transactionReferenceCode, transactionStatus))
			{
				LogPartnerUserUpdateTransactionStatusFailed(partnerId, partnerUserId);
				return false;
			}

			if (pushSms || pushEmail)
			{
				var notificationTemplateService = new NotificationTemplateService();
				var smsTemplate = notificationTemplateService.GetEffectiveTemplate(conn, partner.Id, NotificationTemplateEnum.TransactionStatusSms, NotificationTransportEnum.Sms);
				// Rejected maps to the rejected message, and every other allowed status uses the
				// approved message.
				var status = transactionStatus == AuthServerTransactionStatusEnum.Rejected ? GetSystemMessage("PSI_TRANSACTION_STATUS_REJECTED") : GetSystemMessage("PSI_TRANSACTION_STATUS_APPROVED");
				string smsBody;
				if (smsTemplate != null)
				{
					var placeholderValues = new PelreZa.Services.Notification.PlaceholderBuilder
					{
						Status = status
					}.ToDictionary();

					smsBody = notificationTemplateService.RenderTemplate(smsTemplate, placeholderValues);
				}
				else
				{
					smsBody = status;
				}


				if (pushSms)
				{
					SendSms(conn, partner, partnerUser, null, smsBody, SendOtpDeliveryMethod.Sms);
				}
				if (pushEmail)
				{
					var emailAddressesToSend = new List<string>();
					var partnerUserEmailAddressPrimary = partnerUser.Email; //email from partneruser
					emailAddressesToSend.Add(partnerUserEmailAddressPrimary);

					// search for more emails to send
					var partnerUserEmail = new InterfacePartnerUserEmail();
					partnerUserEmail.Load(partnerUserId);
					if (partnerUserEmail.Id > 0)
					{
						emailAddressesToSend.Add(partnerUserEmail.EmailAddress); // email from partner_user_email
					}

					
					// Email again uses the SendOtp email template, here carrying the status text
					// as its body.
					var emailTemplate = notificationTemplateService.GetEffectiveTemplate(conn, partner.Id, NotificationTemplateEnum.SendOtp, NotificationTransportEnum.Email);
					var keyManagement2 = ip2.GetKeyProviderInfo(conn, partnerId);
					var partnerEmailPassword = GetPartnerEmailPassword(keyManagement2, !partner.SMTPServerPassword.IsNullOrEmpty() ? partner.SMTPServerPassword : string.Empty);
					SendEmail(emailTemplate, partnerUser.FirstName, partnerUser.LastName, emailAddressesToSend, smsBody, 
						partner.SmtpServerHost, partner.SmtpPort, partner.EnableSsl, partner.SMTPServerUsername, partnerEmailPassword);
				}
			}
			LogPartnerUserUpdateTransactionStatusCompleted(transactionStatus, transactionReferenceCode, partnerId, partnerUserId);
			return true;
		}
		#endregion

		#region UTILITY

		/// <summary>
		/// Logs the partner on, then enforces the IP allow-list unless the request is an admin auth
		/// request, the list is empty, or the call is an anonymous mobile request. Each failure
		/// sets ErrorMsg, sets ErrorCode to PartnerLoginFailed and writes an audit record under the
		/// given action.
		/// </summary>
		protected TablePartner ValidatePartner(Connection conn, string authServerPartnerLoginName, string authServerPartnerLoginPassword, AuditAction action, bool anonymousMobileRequest = false)
		{
			var ip = new InterfacePartner();
			var partner = ip.LogonPartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword);
			if (partner == null)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_LOGIN_FALURE");
				ErrorCode = AuditResultCode.PartnerLoginFailed;
				WriteAuditRecord(action, AuditResultCode.PartnerLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg);
				return null;
			}
			if (!AdminAuthRequest && !partner.ServerIPList.IsNullOrEmpty() && !anonymousMobileRequest && !ValidateClientIp(partner.ServerIPList))
			{
				// The caller IP replaces %1, or an empty string does when no IP is known.
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_IP_MISMATCH").Replace("%1", !_callerIpAddress.IsNullOrEmpty() ? _callerIpAddress : string.Empty);
				ErrorCode = AuditResultCode.PartnerLoginFailed;
				WriteAuditRecord(action, AuditResultCode.PartnerLoginFailed, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg);
				return null;
			}
			return partner;
		}

		#endregion
	}
}
