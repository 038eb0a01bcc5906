/*
 * Runs the server side of mobile push authentication in three ways: provisioning a mobile
 * authenticator device for push, replacing its push token, and sending a push, SMS or voice
 * question to a partner user. Each method is a straight chain of checks against device, partner
 * user and partner records, loaded through the Interface* classes on the given connection. The
 * first failed check sets ErrorMsg (and in most branches ErrorCode), writes an audit record or
 * calls a Log* helper, and returns null or false. Provisioning returns the device's
 * PushProvisionToken, which the update method later requires before it swaps the stored push
 * token. ErrorMsg and ErrorCode are instance state, so callers read them after a failed call.
 */
using System;
using System.Linq;
using DalveVan.Configuration;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Constants;
using static DalveVan.Configuration.SyleLioConfiguration;

namespace DalveVan
{
	public partial class AuthServerApi
	{
		#region Public Instance Methods

		#region Mobile Push Methods

		#region Provisioning Methods

		/// <summary>
		/// Processes a mobile push provisioning request. This is taken from an outside web service call for provisioning. Validates
		/// the device, the assigned user and the partner, marks the device as updated and writes the mobile push notification
		/// record. Failures are written as audit records.
		/// </summary>
		/// <param name="conn">The conn.</param>
		/// <param name="authUser">The authentication user.</param>
		/// <param name="authPassword">The authentication password.</param>
		/// <param name="deviceId">The device identifier.</param>
		/// <param name="pushType">Type of the push.</param>
		/// <param name="relyingPartnerUrl">The relying partner URL.</param>
		/// <param name="deviceName">Name of the device.</param>
		/// <param name="token">The token.</param>
		/// <returns>ProvisionMobile, or null on failure.</returns>
		public ProvisionMobile ProvisionMobilePushNotification(Connection conn,
			string authUser, string authPassword, string deviceId,
			int pushType, string relyingPartnerUrl, string deviceName, string token)
		{
			// Both ids start at -1 so that audit records written before the device is resolved
			// carry no real ids. They are filled in as each lookup succeeds.
			int partnerUserId = -1;
			int partnerId = -1;
			InterfaceDevice dbDevice = new InterfaceDevice();
			// The device is looked up by its unique identifier with -1 passed as the user id,
			// since no user is known at this point.
			TableDevice device = dbDevice.FindDeviceByUniqueIdentifier(conn, -1, deviceId);
			// A missing device and an empty deviceId both end here, with deviceId substituted for
			// "%1" in the system message.
			if (device == null || deviceId.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_UNIQUE_DEVICE_MISSING").Replace("%1", deviceId);
				ErrorCode = AuditResultCode.DeviceInvalid;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid, AuditSeverity.Warning,
					AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return null;
			}

			// From here on, partnerId comes from the device record, so every later audit row is
			// tied to the device's partner.
			partnerId = device.PartnerId.Value;
			// Only mobile authenticator devices can be provisioned for push. Any other device type
			// is rejected with Severe severity.
			if (device.DeviceType != (int)DeviceType.MobileAuthenticatorId)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOT_VALID")
				.Replace("%1", device.PrintedSerialNumber);
				ErrorCode = AuditResultCode.DeviceInvalid;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid, AuditSeverity.Severe,
					AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return null;
			}


			// The device's MobileUsage must report that it is push capable.
			if (!device.MobileUsage.IsPushCapable())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOT_AUTHORIZED_FOR_PUSH")
				.Replace("%1", device.PrintedSerialNumber);
				ErrorCode = AuditResultCode.DeviceInvalid;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid, AuditSeverity.Severe,
					AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return null;
			}

			// Provisioning needs a device that is already assigned to a partner user. Without one
			// there is no user to bind the push record to.
			if ((!device.AssignedPartnerUserId.HasValue))
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOT_ASSIGNED")
				.Replace("%1", device.PrintedSerialNumber);
				ErrorCode = AuditResultCode.DeviceNotAssigned;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid, AuditSeverity.Severe,
					AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return null;
			}

			partnerUserId = device.AssignedPartnerUserId.Value;
			//if S/A Caller can authenticate with device.PartnerId and try finding a user with the provided credentials
			//otherwise somone is trying to do a COP operatin with stolen S/A credntials
			InterfacePartnerUser partnerUserDb = new InterfacePartnerUser();
			TablePartnerUser partnerUserTmp;
			// When the device's usage requires credentials, authUser and authPassword must log in
			// as a user of the device's partner. That user must also be the one the device is
			// assigned to.
			if (device.MobileUsage.RequireCredentials())
			{
				partnerUserTmp = partnerUserDb.FindPartnerUser(conn, partnerId, authUser, authPassword);
				if (partnerUserTmp == null)
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_LOGIN_FALURE");
					ErrorCode = AuditResultCode.PartnerUserLoginFailed;
					WriteAuditRecord(
						AuditAction.DeviceProvisioning, AuditResultCode.PartnerUserLoginFailed,
						AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
					return null;
				}

				// A valid login as a different user of the same partner is rejected as
				// DeviceInUse. This audit record is written without a partnerUserId.
				if (partnerUserId != partnerUserTmp.Id)
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_DEVICE_DELETE_WRONG_USER")
					.Replace("%1", device.PrintedSerialNumber);
					ErrorCode = AuditResultCode.DeviceInUse;
					WriteAuditRecord(
						AuditAction.DeviceProvisioning, AuditResultCode.DeviceInUse,
						AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId);
					return null;
				}
			}

			// The assigned user is reloaded by id on both paths, so that a device that skips
			// credentials still gets its user checked for existence and disabled state.
			partnerUserTmp = partnerUserDb.GetPartnerUser(conn, device.AssignedPartnerUserId.Value);
			if (partnerUserTmp == null)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_NO_LONGER_EXISTS_FOR_DEVICE")
				.Replace("%1", device.PrintedSerialNumber);
				ErrorCode = AuditResultCode.DeviceInvalid;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid,
					AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return null;
			}

			partnerUserId = partnerUserTmp.Id;
			// A non-null DisabledDate marks the user account as disabled.
			if (partnerUserTmp.DisabledDate != null)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_DISABLED");
				ErrorCode = AuditResultCode.PartnerUserLoginDisabled;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.PartnerUserLoginDisabled,
					AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return null;
			}

			// The result carries the relying party URL, the user's login name and the device's
			// PushProvisionToken. UpdateMobilePushNotification later demands that token as its
			// provisionToken argument.
			ProvisionMobile result = new ProvisionMobile
			{
				RelyingParty = relyingPartnerUrl,
				Username = partnerUserTmp.LoginName,
				ProvisionToken = device.PushProvisionToken
			};

			// ========================================================
			// Get and verify the partner
			InterfacePartner dbPartner = new InterfacePartner();
			// The partner is fetched by the device's partner id, and its DomainName becomes
			// result.Account.
			TablePartner partner = dbPartner.GetPartner(conn, partnerId);
			if (partner == null)
			{
				ErrorMsg = $"PartnerId {device.PartnerId} not found";
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.PartnerLoginFailed,
					AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return null;
			}

			result.Account = partner.DomainName;
			// ========================================================
			// Validate provisioning status
			bool provisionOk = true;
			// A device that was never provisioned always passes. A provisioned device passes only
			// if it has no recorded OTP validation and strict push provisioning is off. Example:
			// ProvisionDate set and LastOTPValidation null, with strict mode off, means
			// re-provisioning is allowed; turning strict mode on rejects it.
			if (device.ProvisionDate != null)
			{
				if (device.LastOTPValidation != null || (Util.IsStrictProvisioningPushSet()))
				{
					provisionOk = false;
				}
			}

			if (!provisionOk)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_ALREADY_PROVISIONED")
					.Replace("%1", deviceId);
				ErrorCode = AuditResultCode.DeviceAlreadyProvisioned;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DeviceAlreadyProvisioned,
					AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return null;
			}
			// ========================================================
			// Handle the provisioning
			device.Update(conn);

			// The notification record links the device, partner and user to the caller's push
			// type, endpoint, device name and push token. PartnerUser holds the login name taken
			// from the result.
			TableMobilePushNotification table = new TableMobilePushNotification();
			InterfaceMobilePushNotification dbPush = new InterfaceMobilePushNotification();
			table.PartnerUser = result.Username;
			table.DeviceId = device.Id;
			table.PartnerId = partnerId;
			table.PartnerUserId = partnerUserId;
			table.PushType = pushType;
			table.RelyingPartnerEndpoint = relyingPartnerUrl;
			table.Device = deviceName;
			table.Token = token;
			// CreateDate is stored in server local time.
			table.CreateDate = DateTime.Now;
			try
			{
				// Any exception from the insert is caught and recorded as a DatabaseError audit
				// with the exception message, and the method returns null.
				dbPush.InsertMobilePushNotification(conn, table);
			}
			catch (Exception ex)
			{
				ErrorCode = AuditResultCode.DatabaseError;
				ErrorMsg = ex.Message;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DatabaseError,
					AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return null;
			}

			return result;
		}

		/// <summary>
		/// Processes a mobile push update request. This is taken from an outside web service call for provisioning.
		/// Validates the device, its provision token, the partner and the assigned user, then replaces the old
		/// push token with the new one.
		/// </summary>
		/// <param name="conn">The conn.</param>
		/// <param name="pushType">Type of the push.</param>
		/// <param name="oldToken">The old token.</param>
		/// <param name="newToken">The new token.</param>
		/// <param name="deviceId">The device identifier.</param>
		/// <param name="provisionToken">The provision token.</param>
		/// <returns>System.Boolean.</returns>
		public bool UpdateMobilePushNotification(Connection conn, int pushType, string oldToken, string newToken,
		string deviceId, string provisionToken)
		{
			int partnerUserId = -1;
			int partnerId = -1;
			InterfaceDevice dbDevice = new InterfaceDevice();
			// The same unique-identifier lookup as provisioning is used, again with no user id.
			TableDevice device = dbDevice.FindDeviceByUniqueIdentifier(conn, -1, deviceId);
			if (device == null || deviceId.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_UNIQUE_DEVICE_MISSING").Replace("%1", deviceId);
				ErrorCode = AuditResultCode.DeviceInvalid;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid, AuditSeverity.Warning,
					AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return false;
			}

			partnerId = device.PartnerId.Value;
			// The caller must supply the exact PushProvisionToken stored on the device.
			// string.Equals compares ordinally and is case sensitive.
			if (!device.PushProvisionToken.Equals(provisionToken))
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_MODIFY_PUSH_ACCOUNT_TOKEN_MISSING_OR_INVALID");
				ErrorCode = AuditResultCode.DeviceInvalid;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid, AuditSeverity.Warning,
					AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return false;
			}

			// As in provisioning, an unassigned device cannot have its push token changed.
			if (device.AssignedPartnerUserId == null)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOT_ASSIGNED").
				Replace("%1", device.PrintedSerialNumber);
				ErrorCode = AuditResultCode.DeviceNotAssigned;
				WriteAuditRecord(AuditAction.DeviceProvisioning, AuditResultCode.DeviceNotAssigned,
				AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return false;
			}

			// ========================================================
			// Get and verify the partner
			InterfacePartner db = new InterfacePartner();
			TablePartner partner = db.GetPartner(conn, partnerId);
			if (partner == null)
			{
				ErrorMsg = $"PartnerId {device.PartnerId.Value} not found";
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.PartnerNotFound,
					AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return false;
			}

			// The partner must pass the API permission check for the mobile-push-app permission
			// set. If it does not, the method returns false at once, with no audit record written
			// here.
			if (!CheckAPIPermission(conn, partner, ApiPermissionsExtensions.ImpliedPermissionsForMobilePushAppOnly,
				AuditAction.PushAuthValidation))
				return false;

			// This is the same value the device gave, since the partner was fetched by that id.
			partnerId = partner.Id;

			InterfacePartnerUser dbUser = new InterfacePartnerUser();
			TablePartnerUser user = dbUser.GetPartnerUser(conn, device.AssignedPartnerUserId.Value);
			if (user == null)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_NO_LONGER_EXISTS_FOR_DEVICE")
				.Replace("%1", device.PrintedSerialNumber);
				ErrorCode = AuditResultCode.DeviceInvalid;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DeviceInvalid,
					AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return false;
			}

			// partnerUserId is set only after the user is confirmed to exist, so the earlier
			// failure audits keep -1.
			partnerUserId = device.AssignedPartnerUserId.Value;
			InterfaceMobilePushNotification dbPush = new InterfaceMobilePushNotification();
			try
			{
				// The token swap is keyed by partner, push type and old token, not by device id.
				// Any database exception is caught and audited as DatabaseError, and the method
				// returns false.
				dbPush.UpdateMobilePushNotification(conn, partnerId, pushType, oldToken, newToken);
			}
			catch (Exception ex)
			{
				ErrorMsg = ex.Message;
				ErrorCode = AuditResultCode.DatabaseError;
				WriteAuditRecord(
					AuditAction.DeviceProvisioning, AuditResultCode.DatabaseError,
					AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partnerId, partnerUserId);
				return false;
			}

			return true;
		}

		#endregion Provisioning Methods

		/// <summary>
		/// Sends an authentication question to a partner user through the push app, SMS or a voice
		/// call. It checks the user, delivery method, target device, phone settings and account
		/// state, builds the payload, and then dispatches. pushToken is set to the user's Salt only
		/// once the payload is built, and the method returns the result of the chosen sender.
		/// </summary>
		public bool SendPushMessage(Connection conn, TablePartner partner, string authServerPartnerUserLoginName,
			string printedSerialNumber, short deliveryMethodIn, string fromAppName, string fromAccount, string fromReason,
			string fromRelyingPartyUrl, string voiceCallSendMessage, string alternateAddress, out string pushToken, string templateName = null)
		{
			int partnerId = partner?.Id ?? -1;
			// pushToken stays empty on every failure that happens before the payload is built.
			pushToken = string.Empty;

			//
			// Check the device user
			if (authServerPartnerUserLoginName.IsNullOrEmpty())
			{
				LogPartnerUserLoginDeviceFailure(partnerId, AuditAction.SendPushMessage);
				return false;
			}

			// Database/Business Layer Context
			InterfacePartnerUser db = new InterfacePartnerUser();
			// The user is found by login name within the partner. A null password is passed
			// because no credentials are checked here.
			TablePartnerUser user = db.FindPartnerUser(conn, partnerId, authServerPartnerUserLoginName, null);
			int partnerUserId = user?.Id ?? -1;

			if (user == null)
			{
				LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.SendPushMessage);
				return false;
			}

			// ========================================================
			// Now validate the request Parameters

			// Delivery method
			// Still use traditional parsing here for logging purposes
			SendPushMessageDeliveryMethod sendPushMessageDeliveryMethod;
			try
			{
				sendPushMessageDeliveryMethod = (SendPushMessageDeliveryMethod)deliveryMethodIn;
			}
			catch (Exception)
			{
				LogInvalidDeliveryMethod(
									deliveryMethodIn.ToString(), partnerId, partnerUserId, AuditAction.SendPushMessage);
				return false;
			}

			// Printed Serial Number
			int deviceId = -1;
			bool allPrintedSerialNumberDevicesDisabled = true;
			InterfaceDevice deviceDb = new InterfaceDevice();
			// The device list is fetched before branching because the path with no serial number
			// scans it.
			TableDevice[] tables = deviceDb.FindDeviceByPrintedSerialNumber(conn, partnerUserId, printedSerialNumber);
			// When a serial number is given and matches printed serial numbers, only the first
			// match decides. If nothing matches, the value is retried as a unique identifier. That
			// fallback device counts only if it is a push-capable mobile authenticator; otherwise
			// deviceId stays -1 and the flag stays true, so the request is refused as disabled.
			if (!printedSerialNumber.IsNullOrEmpty())
			{
				if (tables == null || (!tables.Any()))
				{
					TableDevice table = deviceDb.FindDeviceByUniqueIdentifier(conn, partnerUserId, printedSerialNumber);
					if (table == null)
					{
						LogPartnerPrintedSerialNumberNotFound(
							printedSerialNumber, partnerId, partnerUserId, AuditAction.SendPushMessage);
						return false;
					}

					bool pushDevice = (table.IsMobileAuthenticator() && table.MobileUsage.IsPushCapable());
					if (pushDevice)
					{
						allPrintedSerialNumberDevicesDisabled = table.IsDisabled();
						deviceId = table.Id;
					}
				}
				else
				{
					deviceId = tables.First().Id;
					// With several matches, the first device's Status alone decides whether the
					// request is treated as disabled.
					allPrintedSerialNumberDevicesDisabled = tables.First().Status.Value == (int)DeviceEnabledStatusEnum.Disabled;
				}
			}
			else
			{
				//Verify at least one mobile atuthenticator device is not disabled
				foreach (TableDevice table in tables)
				{
					if (table.IsMobileAuthenticator() && table.MobileUsage.IsPushCapable() && table.IsEnabled())
					{
						allPrintedSerialNumberDevicesDisabled = false;
						break;
					}
				}
			}

			if (allPrintedSerialNumberDevicesDisabled)
			{
				LogPartnerDeviceDisabled(printedSerialNumber, partnerId, partnerUserId, AuditAction.SendPushMessage);
				return false;
			}

			// Determine cellphone number
			if ((sendPushMessageDeliveryMethod == SendPushMessageDeliveryMethod.PushSmsQuestion)
				|| (sendPushMessageDeliveryMethod == SendPushMessageDeliveryMethod.PushVoice))
			{
				// SMS and voice delivery need both a user cell phone and an SMS gateway provider
				// on the partner.
				if (user.CellPhone.IsNullOrEmpty())
				{
					LogInvalidCellPhone(partnerId, partnerUserId, AuditAction.SendPushMessage);
					return false;
				}

				if (!partner.SMSGatewayProvider.HasValue)
				{
					LogSendOtpNoCellPhoneProvider(partnerId, partnerUserId, AuditAction.SendPushMessage);
					return false;
				}

				// A non-empty alternateAddress replaces the cell phone on the loaded user object.
				// This happens only after the user's own number passed the check above.
				if (!alternateAddress.IsNullOrEmpty())
				{
					if ((sendPushMessageDeliveryMethod == SendPushMessageDeliveryMethod.PushSmsQuestion)
						|| (sendPushMessageDeliveryMethod == SendPushMessageDeliveryMethod.PushVoice))
					{
						user.CellPhone = alternateAddress;
					}
				}
			}

			// Column iDisabled_DATE on PARTNER_USER table
			if (user.DisabledDate != null)
			{
				// The disabled-account check comes after the device checks, so a disabled device
				// is reported ahead of a disabled account.
				LogPartnerUserAccountDisabled(
										partnerId, partnerUserId, AuditAction.SendPushMessage);
				return false;
			}

			// ========================================================
			// Get the partner settings.
			InterfacePartnerSettings dbS = new InterfacePartnerSettings();
			// When the partner has no settings row, default settings are used.
			TablePartnerSettings table1 = dbS.FindPartnerSettingsByPartnerId(conn, partnerId) ?? dbS.GetDefaultSettings();

			// Relying Party
			if (fromRelyingPartyUrl.IsNullOrEmpty())
			{
				// An empty relying party URL is built from the configured app authorization URL
				// plus the partner id. For example, partner 7 gives "<appUrl>?Id=7". If no app URL
				// is configured, it stays empty.
				string appUrl = PushRelyingPartyAppAuthorizationUrl;
				if (!appUrl.IsNullOrEmpty())
				{
					fromRelyingPartyUrl = string.Format("{0}?Id={1}", appUrl, partnerId);
				}
			}
			// Send push message - delivery methods 
			if ((sendPushMessageDeliveryMethod != SendPushMessageDeliveryMethod.PushAppQuestion)
				&& (sendPushMessageDeliveryMethod != SendPushMessageDeliveryMethod.PushSmsQuestion)
				&& (sendPushMessageDeliveryMethod != SendPushMessageDeliveryMethod.PushVoice))
			{
				// Only PushAppQuestion, PushSmsQuestion and PushVoice continue. Any other value,
				// including one that matches no enum member, is logged with
				// SendPushInvalidDeliveryMethod.
				LogInvalidDeliveryMethod(sendPushMessageDeliveryMethod.ToString(), partnerId, partnerUserId, AuditAction.SendPushMessage, AuditResultCode.SendPushInvalidDeliveryMethod);
				return false;
			}

			// Push Endpoint
			string endpoint = string.Empty;
			// App pushes need an app name and a configured PushServerEndPoint. SMS and voice leave
			// endpoint empty.
			if (sendPushMessageDeliveryMethod == SendPushMessageDeliveryMethod.PushAppQuestion)
			{
				if (fromAppName.IsNullOrEmpty())
				{
					LogPartnerUserPushMessageInvalidAppName(
										partnerId, partnerUserId);
					return false;
				}

				endpoint = PushServerEndPoint;
				if (endpoint.IsNullOrEmpty())
				{
					LogPartnerUserPushMessageInvalidEndpoint(partnerId, partnerUserId);
					return false;
				}
			}

			//Invalidate any old push message
			if (sendPushMessageDeliveryMethod == SendPushMessageDeliveryMethod.PushAppQuestion)
			{
				// For app pushes, CancelPushMessage is called for the user before the new message,
				// to invalidate an earlier outstanding push.
				CancelPushMessage(conn, partner, user, false, true, AuditAction.SendPushMessage);
			}

			// The lifetime falls back to 60 seconds when the settings leave it null. For example,
			// 120 gives a validUntil two minutes from now in local time.
			int smsOTPLifeTimeSeconds = table1.SMSOTPLifeTimeSeconds ?? 60;
			DateTime validUntil = DateTime.Now.AddSeconds(smsOTPLifeTimeSeconds);

			string message = fromAppName;
			// Voice calls speak voiceCallSendMessage. App and SMS questions use fromAppName as the
			// message.
			switch (sendPushMessageDeliveryMethod)
			{
				case SendPushMessageDeliveryMethod.PushAppQuestion:
					message = fromAppName;
					break;
				case SendPushMessageDeliveryMethod.PushSmsQuestion:
					message = fromAppName;
					break;
				case SendPushMessageDeliveryMethod.PushVoice:
					message = voiceCallSendMessage;
					break;
			}

			string payload;
			// The helper receives the user, expiry, message details and deviceId, and returns the
			// payload to send. When it returns false, this method returns false without sending.
			if (
				!SendPushMessageSetExpirationAndPayload(conn, user, validUntil, smsOTPLifeTimeSeconds,
					sendPushMessageDeliveryMethod, message, fromAppName, fromAccount, fromReason,
					fromRelyingPartyUrl, deviceId, out payload))
			{
				return false;
			}

			// Salt is read after the payload helper has run with this user object, and is handed
			// back to the caller as pushToken.
			pushToken = user.Salt;

			// SMS and voice go out through the SMS sender with the partner settings and template
			// name. App questions go to the push endpoint resolved above.
			switch (sendPushMessageDeliveryMethod)
			{
				case SendPushMessageDeliveryMethod.PushSmsQuestion:
				case SendPushMessageDeliveryMethod.PushVoice:
					return SendPushSmsMessageOut(conn,
						partner, user, table1,
						payload, sendPushMessageDeliveryMethod, templateName, fromAppName, fromAccount, fromReason);
				default:
					return SendPushAppMessageOut(payload, endpoint);
			}
		}

		#endregion Mobile Push Methods

		#endregion Public Instance Methods
	}
}
