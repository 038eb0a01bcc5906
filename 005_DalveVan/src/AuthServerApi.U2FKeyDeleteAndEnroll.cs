/*
 * Handles two partner-facing U2F security-key operations: deleting a partner user's registered
 * keys, and completing a key enrollment. Both find the partner user by login name within one
 * partner. Every failure path sets the shared ErrorMsg and ErrorCode members and writes an audit
 * record before returning false, so callers read those members after a false result. Deletion
 * checks the partner credentials itself and then picks a delete call by identifier type.
 * Enrollment takes an already resolved partner and runs these steps in order: find the device,
 * check the inputs, match a stored session row by session id, check the client data against that
 * row's challenge, parse the registration payload, verify the attestation signature, then save the
 * device and the session row.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;
using DalveVan.Extensions;
using DalveVan.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DalveVan.Database;
using DalveVan.Crypto;
using Newtonsoft.Json.Converters;
using DalveVan.Enums;
using DalveVan.Constants;
using DalveVan.FIDO;
using System.Web;

namespace DalveVan
{
	public partial class AuthServerApi
	{
		/// <summary>
		/// Returns true only when the chosen delete call reports success. Every earlier exit
		/// returns false with ErrorMsg and ErrorCode set by this method or by the helpers it calls.
		/// </summary>
		public bool DeleteSecurityKey(Connection conn, string authServerPartnerLoginName, string authServerPartnerLoginPassword, string authServerPartnerUserLoginName, string appId, string keyIdentifier, DeleteSecurityKeyIndicatorEnum keyIdentifierType)
		{
			TablePartner partner;

			InterfacePartnerUser interfacePartnerUser;
			TablePartnerUser partnerUser;
			int partnerUserId;

			InterfaceDeviceFIDOApp interfaceDeviceFIDOApp;
			bool deleteResult;

			// A null partner returns false here without another audit record from this method;
			// ValidatePartner is given the DeleteKeyU2F action.
			partner = ValidatePartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword, AuditAction.DeleteKeyU2F);
			if (partner == null) { return false; }

			// The settings object is only checked for existence; a partner with no settings cannot
			// delete keys.
			if (GetPartnerSettings(conn, partner.Id) == null) { return false; }

			if (authServerPartnerUserLoginName.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_DEVICE_FAILURE");
				ErrorCode = AuditResultCode.PartnerUserLoginFailed;
				WriteAuditRecord(AuditAction.DeleteKeyU2F, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id);
				return false;
			}
			interfacePartnerUser = new InterfacePartnerUser();
			interfaceDeviceFIDOApp = new InterfaceDeviceFIDOApp();

			// The lookup is scoped to partner.Id, so the same login name under a different partner
			// is not found.
			partnerUser = interfacePartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName);
			if (partnerUser == null)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_FALURE").Replace("%1", authServerPartnerUserLoginName);
				ErrorCode = AuditResultCode.PartnerUserLoginFailed;
				WriteAuditRecord(AuditAction.DeleteKeyU2F, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id);
				return false;
			}
			partnerUserId = partnerUser.Id;

			deleteResult = false;
			// appId must pass IsValidSqlStringRaw before any delete runs. If it fails,
			// deleteResult stays false and the method takes the generic delete-failure path below.
			if (appId.IsValidSqlStringRaw())
			{
				switch (keyIdentifierType)
				{
					case DeleteSecurityKeyIndicatorEnum.KeyHandle:
						{
							deleteResult = interfaceDeviceFIDOApp.DeleteDeviceByKeyHandle(conn, partnerUserId, appId, keyIdentifier);
						}
						break;
					case DeleteSecurityKeyIndicatorEnum.KeyName:
						{
							deleteResult = interfaceDeviceFIDOApp.DeleteDeviceByKeyName(conn, partnerUserId, appId, keyIdentifier);
						}
						break;
					case DeleteSecurityKeyIndicatorEnum.AllSecurityKeys:
						{
							// This case ignores keyIdentifier and targets every key the user has
							// under this appId.
							deleteResult = interfaceDeviceFIDOApp.DeleteAllDevices(conn, partnerUserId, appId);
						}
						break;
					default:
						{
							// An identifier type with no case here also ends in the delete-failure
							// audit.
							deleteResult = false;
						}
						break;
				}
			}
			if (deleteResult == true) { return true; }
			// The error text is whatever the FIDO app interface reports as its last error.
			ErrorMsg = interfaceDeviceFIDOApp.GetLastError();
			ErrorCode = AuditResultCode.PartnerUserFIDOU2FDeleteSecurityKeyFailed;
			WriteAuditRecord(AuditAction.DeleteKeyU2F, AuditResultCode.PartnerUserFIDOU2FDeleteSecurityKeyFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id);
			return false;
		}

		/// <summary>
		/// partner must be non-null, because partner.Id is read at once; this method does not check
		/// the partner's credentials. On success, ErrorMsg holds the enrollment-OK message and
		/// ErrorCode is Success.
		/// </summary>
		public bool EnrollAppU2F(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string printedSerialNumber, string securityKeyName, string b64RegistrationData, string b64SessionId, string b64ClientData, string u2Fversion)
		{
			TablePartnerSettings partnerSettings;

			int partnerUserId;
			InterfacePartnerUser interfacePartnerUser;
			InterfaceDevice interfaceDevice;
			TableDevice device;

			KeyManagement keyManager;

			byte[] registrationDataRaw;
			FIDOEnrollmentResponse fidoEnrollmentResponse;

			InterfaceDeviceFIDOApp interfaceDeviceFIDOApp;
			TableDeviceFIDOApp deviceFIDOApp;
			string invalidData;

			TableDeviceFIDOApp dummyDevice;

			partnerSettings = GetPartnerSettings(conn, partner.Id);
			if (partnerSettings == null) { return false; }

			// Stays -1 until the partner user is found, and is passed to the audit records written
			// after that.
			partnerUserId = -1;

			if (authServerPartnerUserLoginName.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_DEVICE_FAILURE");
				ErrorCode = AuditResultCode.PartnerUserLoginFailed;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id);
				return false;
			}
			interfacePartnerUser = new InterfacePartnerUser();
			interfaceDevice = new InterfaceDevice();
			device = null;

			// check the SessionId value
			if (!b64SessionId.IsNullOrEmpty() && !CheckSessionIdNumberValue(partner, null, AuditType.ServerAuth, AuditAction.EnrollAppU2F, b64SessionId) == true) { return false; }

			if (device == null)
			{
				// check the partner user.
				TablePartnerUser partnerUser;
				// The partner user must exist under this partner and must not be disabled; a
				// non-null DisabledDate blocks enrollment.
				partnerUser = interfacePartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName);
				if (partnerUser == null)
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_FALURE").Replace("%1", authServerPartnerUserLoginName);
					ErrorCode = AuditResultCode.PartnerUserLoginFailed;
					WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserLoginFailed, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id);
					return false;
				}
				partnerUserId = partnerUser.Id;

				// Ensure the account has not been disabled.
				if (partnerUser.DisabledDate != null)
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_ACCOUNT_DISABLED");
					ErrorCode = AuditResultCode.PartnerUserLoginDisabled;
					WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserLoginDisabled, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUser.Id);
					return false;
				}

				// check the printed serial number. They are optional for some workflows, for normal workflow if
				// specified then validate and if not specified lookup the partner user to find out
				if (!printedSerialNumber.IsNullOrEmpty())
				{
					// With a serial number, the device is looked up by this partner user's id and
					// that identifier. It must exist and must pass IsU2FDevice, or enrollment
					// stops.
					device = interfaceDevice.FindDeviceByUniqueIdentifier(conn, partnerUserId, printedSerialNumber);
					if (device == null)
					{
						ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_UNIQUE_DEVICE_MISSING").Replace("%1", printedSerialNumber);
						ErrorCode = AuditResultCode.BogusUniqueDeviceId;
						WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.BogusUniqueDeviceId, AuditSeverity.Warning, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUser.Id);
						return false;
					}

					if (IsU2FDevice(device) == false)
					{
						ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_NOTU2F").Replace("%1", printedSerialNumber);
						ErrorCode = AuditResultCode.InvalidDeviceConfig;
						WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.InvalidDeviceConfig, AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, partner.Id);
						return false;
					}
				}
				else
				{
					// lookup device.
					TableDevice[] devices;
					devices = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, partnerUserId, null); // specifying NULL printedSerialNumber returns all the U2F devices for a partner user
					if (devices != null)
					{
						// The first U2F device in the returned order is used, and non-U2F devices
						// are skipped. If none is found, device stays null; because no serial
						// number was given, enrollment later fails with the no-U2F-device error
						// after the signature checks.
						foreach (TableDevice dev in devices)
						{
							if (IsU2FDevice(dev) == true)
							{
								device = dev;
								break;
							}
						}
					}
				}
			}

			// if a device is found validate the state
			if (device != null)
			{
				// A disabled device blocks enrollment. Any other status is allowed through.
				if (device.Status == (int)DeviceEnabledStatusEnum.Disabled)
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_DEVICE_DISABLED").Replace("%1", device.PrintedSerialNumber);
					ErrorCode = AuditResultCode.DeviceDisabled;
					WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.DeviceDisabled, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
					return false;
				}
			}

			// The key manager starts with provider None. When partner settings give an encryption
			// type, its string form is parsed by name into KeyManagementProviderEnum; Enum.Parse
			// throws ArgumentException if no member matches. keyManager is only passed to
			// CreateDefaultDevice below.
			keyManager = new KeyManagement(KeyManagementProviderEnum.None);
			if (partnerSettings.EncyptionType != null)
			{
				keyManager.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString());
				keyManager.SetInfo();
			}

			// The required inputs are checked in this order: registration data, client data,
			// version, session id. The first missing one decides the error code that is reported.
			if (b64RegistrationData.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_REGDATA_MISSING");
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidRegData;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidRegData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			if (b64ClientData.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_CHALLENGEDATA_MISSING");
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidChallenge;
				WriteAuditRecord(AuditAction.ValidateAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidChallenge, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			if (b64RegistrationData.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_REGDATA_MISSING");
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidRegData;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidRegData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			if (u2Fversion.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_VERSION_MISSING");
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidVersion;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidVersion, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			// A version that is present but fails IsU2FVersionSupported gets the same error code
			// as a missing one, with the value put in the message.
			if (IsU2FVersionSupported(u2Fversion) == false)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_VERSION_INVALID").Replace("%1", u2Fversion);
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidVersion;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidVersion, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			if (b64SessionId.IsNullOrEmpty())
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_SESSIONID_MISSING");
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidSessionIdData;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidSessionIdData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			try
			{
				// Any exception from FromBase64ForUrl is reported as invalid registration data
				// rather than being passed up.
				registrationDataRaw = b64RegistrationData.FromBase64ForUrl();
			}
			catch (Exception)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_REGDATA_INVALID");
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidRegData;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidRegData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			interfaceDeviceFIDOApp = new InterfaceDeviceFIDOApp();
			// The session row is found by partner id and session id, not by user. It supplies the
			// app id friendly name, the challenge hash and the app id hash used below, and it
			// becomes the stored key record. When the interface reports a last error, that error
			// is appended to the not-found message.
			deviceFIDOApp = interfaceDeviceFIDOApp.FindDeviceBySessionId(conn, partner.Id, b64SessionId);
			if (deviceFIDOApp == null)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_SESSIONID_NOT_FOUND").Replace("%1", b64SessionId);
				if (!interfaceDeviceFIDOApp.GetLastError().IsNullOrEmpty()) { ErrorMsg += "Error=" + interfaceDeviceFIDOApp.GetLastError(); }
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidSessionIdData;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidSessionIdData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			invalidData = string.Empty;
			// ValidateClientData compares the client data with the stored app name and challenge
			// hash. On failure, invalidData fills %1 and the device serial fills %2; the serial is
			// empty when no device has been found.
			if (ValidateClientData(conn, partner.Id, true, b64ClientData, deviceFIDOApp.AppIdFriendlyName, deviceFIDOApp.ChallengeHashB64, ref invalidData) == false)
			{
				string serialNumber;
				serialNumber = string.Empty;
				if (device != null) { serialNumber = device.PrintedSerialNumber; }
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_CHALLENGEDATA_INVALID").Replace("%1", invalidData).Replace("%2", serialNumber);
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidChallenge;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidChallenge, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			// Look at the raw enrollment data and extract relevant data off it.
			fidoEnrollmentResponse = FIDOHelper.processEnrollmentResponsePayload(registrationDataRaw);
			// The parsed reserved byte must equal 0x05. Otherwise the message shows the actual
			// byte in lowercase hex, so a byte of 0x0A appears as "a".
			if (fidoEnrollmentResponse.ReservedRaw != (byte)0x05)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_REGDATA_NO_CONTROL_BYTE").Replace("%1", fidoEnrollmentResponse.ReservedRaw.ToString("x"));
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidRegData;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidRegData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			if (fidoEnrollmentResponse.KeyHandleRaw == null)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_REGDATA_INVALID_KEYHANDLE");
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidRegData;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidRegData, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}
			// The key handle and public key are stored re-encoded with ToBase64ForUrl. These
			// assignments change only the in-memory row, which is written by UpdateDevice after
			// the key is named.
			deviceFIDOApp.KeyHandleB64 = fidoEnrollmentResponse.KeyHandleRaw.ToBase64ForUrl();

			if (fidoEnrollmentResponse.PublicKeyRaw == null)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_REGDATA_INVALID_PUBKEY");
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidPubKey;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidPubKey, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}
			deviceFIDOApp.AppIdECC256PublicCertB64 = fidoEnrollmentResponse.PublicKeyRaw.ToBase64ForUrl();

			try
			{
				byte[] rootCertPubKeyData;
				byte[] signedData;
				string statusMsg;

				// The signature check gets the stored app id hash, decoded, and a SHA-256 hash of
				// the decoded client data. Any exception in this block, such as bad base64,
				// becomes the attestation-error code with the exception message. This keeps it
				// apart from the bad-signature code, whose message has statusMsg added.
				rootCertPubKeyData = deviceFIDOApp.AppIdHashB64.FromBase64ForUrl();
				signedData = SyleLioEncryptionUtility.CreateSha256Hash(b64ClientData.FromBase64ForUrl(), true);
				statusMsg = String.Empty;

				GetRootPemCerts(partner.Id, partnerUserId);
				if (!fidoEnrollmentResponse.ValidateSignature(rootCertPubKeyData, signedData, ref statusMsg))
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION_BAD_SIG").Replace("%1", string.Empty) + " " + statusMsg;
					ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidAttestationSig;
					WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidAttestationSig, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
					return false;
				}
			}
			catch (Exception ex)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_REGDATA_INVALID_ATTESTATION").Replace("%1", ex.Message);
				ErrorCode = AuditResultCode.PartnerUserFIDOU2FInvalidAttestationError;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.PartnerUserFIDOU2FInvalidAttestationError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			if (device == null)
			{
				// New Device: Check if device serial number is specified for enrollment else return an error. Only in the case of PartnerUserId is specified
				if (printedSerialNumber.IsNullOrEmpty())
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_NO_U2F_DEVICE_FOR_USER");
					ErrorCode = AuditResultCode.DeviceNotSpecified;
					WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.DeviceNotSpecified, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
					return false;
				}
				// The new device takes its partner id and version from the session row, with FIDO
				// device type, FIDOU2F OTP type and enabled status. It is then assigned to this
				// user and given the printed serial before insert.
				device = interfaceDevice.CreateDefaultDevice(conn, keyManager, deviceFIDOApp.PartnerId, -1, -1, (int)DeviceTypesEnum.FIDO, (int)OTPTypesEnum.FIDOU2F, 30, 256, null, string.Empty, null, null, deviceFIDOApp.Version.ToString(), (short)DeviceEnabledStatusEnum.Enabled, 5, MobileUsage.DEFAULT_NONE, string.Empty, string.Empty);
				{
					device.AssignedPartnerUserId = partnerUserId;
					device.PrintedSerialNumber = printedSerialNumber;
				}
				if (interfaceDevice.InsertDevice(conn, device) == false)
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_ADD_DEVICE_FAILED") + interfaceDevice.GetLastError();
					ErrorCode = AuditResultCode.DatabaseError;
					WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.DatabaseError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
					return false;
				}
			}
			else
			{
				// On an existing device, NextCounter is set to the string "-1" before the save. If
				// that save fails, enrollment stops before the session row is written.
				device.NextCounter = "-1";
				if (interfaceDevice.UpdateDevice(conn, device, false) == false)
				{
					ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_UPDATE_DEVICE_FAILED") + interfaceDevice.GetLastError();
					ErrorCode = AuditResultCode.DatabaseError;
					WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.DatabaseError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
					return false;
				}
			}

			// Links the session row to the user and the device; DeviceId comes from the inserted
			// or updated device.
			deviceFIDOApp.PartnerUserId = partnerUserId;
			deviceFIDOApp.DeviceId = device.Id;
			// EnrollCompleted marks the session row as an enrolled key.
			deviceFIDOApp.State = (int)DeviceFidoStatusEnum.EnrollCompleted;
			deviceFIDOApp.AttestationDERCert = fidoEnrollmentResponse.AttestationCertRaw.ToBase64ForUrl();
			deviceFIDOApp.SupportedTransports = fidoEnrollmentResponse.Transports;

			// Carries only the partner id, partner user id and app friendly name; these are the
			// values the naming helpers receive for this key.
			dummyDevice = new TableDeviceFIDOApp()
			{
				PartnerId = deviceFIDOApp.PartnerId,
				PartnerUserId = deviceFIDOApp.PartnerUserId,
				AppIdFriendlyName = deviceFIDOApp.AppIdFriendlyName,
			};
			// Naming rules: an empty name gets a generated default with the prefix "SecurityKey ".
			// A name already in use gets a default built from name + "_", so a taken "Work" is
			// generated from "Work_". Any other name is kept as given.
			if (securityKeyName.IsNullOrEmpty())
			{
				deviceFIDOApp.UserDefinedName = interfaceDeviceFIDOApp.GetDefaultSecurityKeyName(conn, dummyDevice, "SecurityKey ");
			}
			else
			{
				deviceFIDOApp.UserDefinedName = (interfaceDeviceFIDOApp.IsSecretKeyNameInUse(conn, dummyDevice, securityKeyName) == true) ? interfaceDeviceFIDOApp.GetDefaultSecurityKeyName(conn, dummyDevice, securityKeyName + "_") : securityKeyName;
			}

			// Saves the completed session row; a failure here is reported as a database error
			// after the device row has already been saved.
			if (interfaceDeviceFIDOApp.UpdateDevice(conn, deviceFIDOApp) == false)
			{
				ErrorMsg = GetSystemMessage("ASAPI_PARTNER_U2F_ADD_DEVICE_FAILED") + interfaceDeviceFIDOApp.GetLastError();
				ErrorCode = AuditResultCode.DatabaseError;
				WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.DatabaseError, AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
				return false;
			}

			// The success audit message fills %1–%5 with the device serial, key name, app friendly
			// name, key handle and session id.
			ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FIDO_ENROLL_OK").Replace("%1", device.PrintedSerialNumber).Replace("%2", deviceFIDOApp.UserDefinedName).Replace("%3", deviceFIDOApp.AppIdFriendlyName).Replace("%4", deviceFIDOApp.KeyHandleB64).Replace("%5", deviceFIDOApp.SessionIdB64);
			ErrorCode = AuditResultCode.Success;
			WriteAuditRecord(AuditAction.EnrollAppU2F, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partner.Id, partnerUserId);
			return (true);
		}
// End Class
	}
}
