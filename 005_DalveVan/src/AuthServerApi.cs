/*
 * Decides whether a partner's API request may proceed, and records each decision in the audit log.
 * The public entry points first find the partner, either by API login name and password or, for
 * mobile, by partner id or login name. They then test the partner's API access keys against the
 * requested permissions. Unless the request is flagged as an admin request, they finally check the
 * caller against the partner's server IP list. Access keys hold semicolon-separated numbers that
 * are compared with the numeric enum values. Results are left on the instance in ErrorCode,
 * ErrorMsg and ApiKeyName rather than returned, and every audit write also reads this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DalveVan.Configuration;
using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Models;
using DalveVan.Services.Audit;
using DalveVan.Utility;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// Fills the %1 placeholder of the IP mismatch message; when it is empty, an empty string
        /// is substituted instead.
        /// </summary>
        protected readonly string _callerIpAddress = string.Empty;
        private readonly string _timeServer = string.Empty;

        private bool _validateAsPartOfActivate;
        private AuditAction _validateOtpOverride = AuditAction.OTPValidation;

        public AuthServerApi()
        {
            AdminAuthRequest = false;
        }

        /// <summary>
        /// Outcome of the most recent check. Each failure path sets a specific code here before
        /// auditing, so callers read it after a false or null result.
        /// </summary>
        public AuditResultCode ErrorCode { get; set; } = AuditResultCode.Success;
        public short EventWindowOverrideUnits { get; set; } = 50;

        /// <summary>
        ///     Caller's ip address and default request metadata
        /// </summary>
        public IpAddressData IpAddressData { get; set; } = new IpAddressData();

        public string OcraServerCode { get; set; } = string.Empty;
        public string OfflineCodes { get; set; } = string.Empty;

        /// <summary>
        ///     Remote Instant Activation Link
        /// </summary>
        public string SpMobileRemoteInstantActivationLink { get; private set; } = string.Empty;

        public short TimeWindowOverrideUnits { get; set; } = 50;

        /// <summary>
        /// Looks up the access key stored for this partner's id and login password, then grants
        /// access if any one requested permission appears in the key's access rights. The action
        /// argument is not consulted here; audits are always recorded as ApiAccessCheck.
        /// </summary>
        public bool CheckAPIPermission(Connection conn, TablePartner partner,
            ApiPermissionsEnum[] requestedPermissions, AuditAction action)
        {
            var partnerApi = new TablePartnerApi();
            if (partnerApi.FindPartnerAccessKey(conn, partner.Id, partner.AuthServerLoginPassword))
            {
                var requestedPermissionAsString = string.Empty;
                ApiKeyName = partnerApi.Description.ToString();
                foreach (var requestedPermission in requestedPermissions)
                {
                    if (IsApiPrivilegeAllowedPartner(partnerApi.AccessRights, requestedPermission))
                    {
                        partnerApi.UpdateLastAccess(conn, IpAddressData.ToString());
                        ErrorCode = AuditResultCode.Success;
                        // The success audit is written only when the configuration flag is on or
                        // the key has no description, so a key without a name always leaves a
                        // success record.
                        if (SyleLioConfiguration.GetConfigParameterBool("Server.LogSuccessfulApiCheck", false) ||
                            ApiKeyName.IsNullOrEmpty())
                        {
                            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_SUCCESS").Replace("%1",
                                partner.AuthServerLoginName).Replace("%2", ApiKeyName);
                            ErrorCode = AuditResultCode.Success;
                            WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.Success,
                                AuditSeverity.Success,
                                AuditType.ServerAuth, ErrorMsg, partner.Id);
                        }

                        // Clearing ErrorMsg after the audit leaves no message behind for the
                        // caller on success.
                        ErrorMsg = string.Empty;
                        return true;
                    }

                    // Denied permission names build up comma-separated; for example, A and B both
                    // denied give "A, B". This text is used only when nothing matched, because a
                    // match returns early.
                    if (!requestedPermissionAsString.IsNullOrEmpty())
                        requestedPermissionAsString += ", ";
                    requestedPermissionAsString += requestedPermission.ToString();
                }

                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE").Replace("%1", partner.AuthServerLoginName)
                    .Replace("%2", ApiKeyName)
                    .Replace("%3", requestedPermissionAsString);
                ErrorCode = AuditResultCode.PartnerLoginFailed;
                WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.PartnerLoginFailed, AuditSeverity.Severe,
                    AuditType.ServerAuth, ErrorMsg, partner.Id);
                ErrorMsg = string.Empty;
                return false;
            }

            // No access key matched the partner id and stored password, so every requested
            // permission is joined into the message, because none was checked.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE_2").Replace("%1", partner.AuthServerLoginName)
                .Replace("%2", string.Join(", ", requestedPermissions));
            ErrorCode = AuditResultCode.PartnerLoginFailed;
            WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.PartnerLoginFailed, AuditSeverity.Severe,
                AuditType.ServerAuth, ErrorMsg, partner.Id);
            ErrorMsg = string.Empty;
            return false;
        }

        /// <summary>
        /// Mobile variant: tries every access key registered for the partner id, with no password,
        /// and succeeds on the first key that grants any requested permission.
        /// </summary>
        public bool CheckAPIPermissionForMobile(Connection conn, int partnerId, string partnerName,
            ApiPermissionsEnum[] requestedPermissions, AuditAction action)
        {
            var tPartnerApi = new TablePartnerApi();
            var apiKeys = tPartnerApi.FindPartnerAccessKeys(partnerId);
            var requestedPermissionAsString = string.Join(", ", requestedPermissions);

            // Wraps the joined names into a sentence; for example, A and B give "Request requires
            // A, B but none permitted."
            requestedPermissionAsString = requestedPermissions.Length == 1
                ? $"Request requires {requestedPermissionAsString} but none permitted."
                : $"Request requires {requestedPermissionAsString} but none permitted.";
            // A partner with no keys at all fails at once with a dedicated message, before any
            // permission is tested.
            if (!apiKeys.Any())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE_MOBILE_NOAPIKEYSFOUND");
                ErrorCode = AuditResultCode.PartnerLoginFailed;
                WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.PartnerLoginFailed, AuditSeverity.Severe,
                    AuditType.ServerAuth, ErrorMsg, partnerId);

                ErrorMsg = string.Empty;
                return false;
            }

            // Keys are tried in the order they are returned, and within each key the permissions
            // in request order. Only the key that grants access has its last-access time updated.
            foreach (var apiKey in apiKeys)
            {
                // ApiKeyName is overwritten for each key, so it ends up naming the key that
                // granted access, or the last key tried if none did.
                ApiKeyName = apiKey.Description.ToString();
                foreach (var requestedPermission in requestedPermissions)
                    if (IsApiPrivilegeAllowedPartner(apiKey.AccessRights, requestedPermission))
                    {
                        apiKey.UpdateLastAccess(conn, IpAddressData.ToString());
                        ErrorCode = AuditResultCode.Success;
                        if (SyleLioConfiguration.GetConfigParameterBool("Server.LogSuccessfulApiCheck", false) ||
                            ApiKeyName.IsNullOrEmpty())
                        {
                            // The placeholders here are the key name first and then the partner
                            // name; a null partner name becomes empty.
                            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_SUCCESS").Replace("%1", ApiKeyName)
                                .Replace("%2", partnerName ?? "");
                            WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.Success, AuditSeverity.Success,
                                AuditType.ServerAuth, ErrorMsg, partnerId);
                        }

                        ErrorMsg = string.Empty;
                        return true;
                    }
            }

            // Reached only after every key has been tried, so %1 names the last key examined.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE_2").Replace("%1", ApiKeyName)
                .Replace("%2", requestedPermissionAsString);
            ErrorCode = AuditResultCode.PartnerLoginFailed;
            WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.PartnerLoginFailed, AuditSeverity.Severe,
                AuditType.ServerAuth, ErrorMsg, partnerId);
            ErrorMsg = string.Empty;
            return false;
        }

        /// <summary>
        /// When true, the partner server IP list check in both IsApiRequestAuthorized paths is
        /// skipped.
        /// </summary>
        public bool AdminAuthRequest { get; set; }
        public bool AdminCheckOtp { get; set; }
        /// <summary>
        /// Forwarded with every audit record, so it must be set before WriteAuditRecord is called
        /// for the record to carry the key name.
        /// </summary>
        public string ApiKeyName { get; set; }
        /// <summary>
        /// Passed through unchanged to each audit record written by this instance.
        /// </summary>
        public string ApiRequestData { get; set; }
        public int PushSecondsRemaining { get; private set; }
        public string ErrorMsg { get; set; }

        /// <summary>
        /// Single-permission convenience overload of the array version below.
        /// </summary>
        public TablePartner IsApiRequestAuthorized(Connection conn, string authServerPartnerLoginName,
            string authServerPartnerLoginPassword, ApiPermissionsEnum requestedPermission, AuditAction action)
        {
            return IsApiRequestAuthorized(conn, authServerPartnerLoginName, authServerPartnerLoginPassword,
                new[] { requestedPermission }, action);
        }

        /// <summary>
        /// Returns the partner when the login credentials resolve to an access key granting a
        /// requested permission and the caller passes the IP check. It returns null otherwise.
        /// </summary>
        public TablePartner IsApiRequestAuthorized(Connection conn, string authServerPartnerLoginName,
            string authServerPartnerLoginPassword,
            ApiPermissionsEnum[] requestedPermissions, AuditAction action)
        {
            // A missing login name or password is audited under the caller's action, without a
            // partner id, before any database lookup.
            if (authServerPartnerLoginName.IsNullOrEmpty() || authServerPartnerLoginPassword.IsNullOrEmpty())
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE_AuthServerPartnerLogin")
                    .Replace("%1", authServerPartnerLoginName)
                    .Replace("%2", authServerPartnerLoginPassword.IsNullOrEmpty() ? authServerPartnerLoginPassword : "********");
                ErrorCode = AuditResultCode.ApiAccessViolation;
                WriteAuditRecord(action, AuditResultCode.ApiAccessViolation, AuditSeverity.Severe,
                    AuditType.ServerAuth, ErrorMsg);
                // "403" replaces the audited text, so the caller receives a bare status string
                // instead of the message.
                ErrorMsg = "403";
                return null;
            }

            var tPartner = CheckAPIPermission(conn, authServerPartnerLoginName, authServerPartnerLoginPassword,
                requestedPermissions);
            // On this path ErrorMsg is whatever the private check left: empty after a denial, or
            // the partner-not-found text.
            if (tPartner == null) return null;
            // The IP check runs only for non-admin requests whose partner has a non-empty
            // ServerIPList; a partner without a list accepts any caller.
            if (!AdminAuthRequest && !tPartner.ServerIPList.IsNullOrEmpty() && !ValidateClientIp(tPartner.ServerIPList))
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_IP_MISMATCH")
                    .Replace("%1", !_callerIpAddress.IsNullOrEmpty() ? _callerIpAddress : string.Empty);
                ErrorCode = AuditResultCode.ApiAccessViolation;
                // This audit uses ApiAccessCheck rather than the caller's action and is marked
                // ActionRequired, not Severe.
                WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.ApiAccessViolation,
                    AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, tPartner.Id);
                ErrorMsg = "403";
                return null;
            }

            ErrorMsg = string.Empty;
            return tPartner;
        }

        /// <summary>
        ///     Check if api is authorized for mobile, this would create a partner for the requesting device.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partnerId"></param>
        /// <param name="requestedPermission"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public TablePartner IsApiRequestAuthorizedForMobile(Connection conn, int partnerId,
            ApiPermissionsEnum requestedPermission, AuditAction action)
        {
            // Passes no login name, so the array overload can resolve the partner only through a
            // positive partnerId.
            return IsApiRequestAuthorizedForMobile(conn, partnerId, new[] { requestedPermission }, action);
        }

        /// <summary>
        ///     Check if api is authorized for mobile, this would create a partner for the requesting device.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partnerId"></param>
        /// <param name="requestedPermissions"></param>
        /// <param name="action"></param>
        /// <param name="authServerPartnerLoginName"></param>
        /// <param name="authServerPartnerLoginPassword"></param>
        /// <returns></returns>
        public TablePartner IsApiRequestAuthorizedForMobile(Connection conn, int partnerId,
            ApiPermissionsEnum[] requestedPermissions, AuditAction action, string authServerPartnerLoginName = null,
            string authServerPartnerLoginPassword = null)
        {
            TablePartner tPartner;

            var interfacePartner = new InterfacePartner();

            // A login name is used only when partnerId is exactly 0. A positive id wins even when
            // a name is supplied. A zero id with no name, or any negative id, fails.
            if (partnerId == 0 && !authServerPartnerLoginName.IsNullOrEmpty())
            {
                tPartner = interfacePartner.GetPartnerIdByLoginName(conn, authServerPartnerLoginName);
                if (tPartner == null)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE_3");
                    ErrorCode = AuditResultCode.ApiAccessViolation;
                    WriteAuditRecord(action, AuditResultCode.ApiAccessViolation, AuditSeverity.Severe,
                        AuditType.ServerAuth, ErrorMsg);
                    ErrorMsg = "403";
                    return null;
                }
            }
            else
            {
                if (partnerId > 0)
                    tPartner = interfacePartner.GetPartner(conn, partnerId);
                else
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE_3");
                    ErrorCode = AuditResultCode.ApiAccessViolation;
                    WriteAuditRecord(action, AuditResultCode.ApiAccessViolation, AuditSeverity.Severe,
                        AuditType.ServerAuth, ErrorMsg);
                    ErrorMsg = "403";
                    return null;
                }
            }

            // Catches a lookup that found nothing as well as a partner record whose Id is 0.
            if (tPartner == null || tPartner.Id == 0)
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE_3");
                ErrorCode = AuditResultCode.ApiAccessViolation;
                WriteAuditRecord(action, AuditResultCode.ApiAccessViolation, AuditSeverity.Severe,
                    AuditType.ServerAuth, ErrorMsg);
                ErrorMsg = "403";
                return null;
            }

            // CheckAPIPermissionForMobile already writes its own ApiAccessCheck failure audit, so
            // a denial leaves two records: that one and this one under the caller's action.
            if (!CheckAPIPermissionForMobile(conn, tPartner.Id, tPartner.PartnerName, requestedPermissions, action))
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE_MOBILE")
                    .Replace("%1", string.Join(", ", requestedPermissions)).Replace("%2", tPartner.PartnerName);
                ErrorCode = AuditResultCode.ApiAccessViolation;
                WriteAuditRecord(action, AuditResultCode.ApiAccessViolation, AuditSeverity.Severe,
                    AuditType.ServerAuth, ErrorMsg);
                ErrorMsg = "403";
                return null;
            }

            // The same IP allow-list rule as the login-name path, applied after the permissions
            // pass.
            if (!AdminAuthRequest && !tPartner.ServerIPList.IsNullOrEmpty() && !ValidateClientIp(tPartner.ServerIPList))
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_IP_MISMATCH")
                    .Replace("%1", !_callerIpAddress.IsNullOrEmpty() ? _callerIpAddress : string.Empty);
                ErrorCode = AuditResultCode.ApiAccessViolation;
                WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.ApiAccessViolation,
                    AuditSeverity.ActionRequired, AuditType.ServerAuth, ErrorMsg, tPartner.Id);
                ErrorMsg = "403";
                return null;
            }

            ErrorMsg = string.Empty;
            return tPartner;
        }

        /// <summary>
        /// Finds an access key by API login name and password and returns the partner owning it
        /// when one requested permission is granted. It returns null otherwise. On the not-found
        /// paths ErrorMsg keeps the message; other failures clear it.
        /// </summary>
        private TablePartner CheckAPIPermission(Connection conn, string authServerPartnerLoginName,
            string authServerPartnerLoginPassword, ApiPermissionsEnum[] requestedPermissions)
        {
            var partnerApi = new TablePartnerApi();
            // Names are joined with " | " here; for example, A and B give "Request requires A | B
            // but none permitted."
            var requestedPermissionAsString = string.Join(" | ", requestedPermissions);

            requestedPermissionAsString = requestedPermissions.Length == 1
                ? $"Request requires {requestedPermissionAsString} but none permitted."
                : $"Request requires {requestedPermissionAsString} but none permitted.";
            if (partnerApi.FindPartnerAccessKeyByAccessLogin(conn, authServerPartnerLoginName,
                    authServerPartnerLoginPassword))
            {
                ApiKeyName = partnerApi.Description.ToString();
                // A request for exactly GetLicense and nothing else is handled first, and its
                // partner-not-found message names GetLicense directly.
                if (requestedPermissions.Length == 1 && requestedPermissions[0] == ApiPermissionsEnum.GetLicense &&
                    IsApiPrivilegeAllowedPartner(partnerApi.AccessRights, ApiPermissionsEnum.GetLicense))
                {
                    partnerApi.UpdateLastAccess(conn, IpAddressData.ToString());
                    // Success logging is governed by System.LogApiKeyPermissionSuccess, a
                    // different flag from the partner-based checks. A nameless key does not force
                    // a record here.
                    if (SyleLioConfiguration.GetConfigParameterBool("System.LogApiKeyPermissionSuccess", false))
                    {
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_SUCCESS")
                            .Replace("%1", authServerPartnerLoginName).Replace("%2", ApiKeyName);
                        ErrorCode = AuditResultCode.Success;
                        WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.Success, AuditSeverity.Success,
                            AuditType.ServerAuth, ErrorMsg, partnerApi.PartnerId);
                    }

                    var licensePartner = new InterfacePartner().GetPartner(conn, partnerApi.PartnerId);
                    if (licensePartner == null)
                    {
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE")
                            .Replace("%1", $"Id={partnerApi.PartnerId} {authServerPartnerLoginName}")
                            .Replace("%2", "GetLicense")
                            .Replace("%3", "Partner not found");
                        ErrorCode = AuditResultCode.ApiAccessViolation;
                        WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.ApiAccessViolation,
                            AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerApi.PartnerId);
                        // ErrorMsg is not cleared, so the partner-not-found text reaches the
                        // caller.
                        return null;
                    }

                    return licensePartner;
                }

                // Only the first granted permission matters; the last-access update and the
                // partner lookup happen once, for that permission.
                foreach (var requestedPermission in requestedPermissions)
                {
                    if (!IsApiPrivilegeAllowedPartner(partnerApi.AccessRights, requestedPermission)) continue;

                    partnerApi.UpdateLastAccess(conn, IpAddressData.ToString());
                    if (SyleLioConfiguration.GetConfigParameterBool("System.LogApiKeyPermissionSuccess", false))
                    {
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_SUCCESS")
                            .Replace("%1", authServerPartnerLoginName).Replace("%2", ApiKeyName);
                        ErrorCode = AuditResultCode.Success;
                        WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.Success, AuditSeverity.Success,
                            AuditType.ServerAuth, ErrorMsg, partnerApi.PartnerId);
                    }

                    var tPartner = new InterfacePartner().GetPartner(conn, partnerApi.PartnerId);
                    if (tPartner == null)
                    {
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE")
                            .Replace("%1", $"Id={partnerApi.PartnerId} {authServerPartnerLoginName}")
                            .Replace("%2", requestedPermissionAsString)
                            .Replace("%3", "Partner not found");
                        ErrorCode = AuditResultCode.ApiAccessViolation;
                        WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.ApiAccessViolation,
                            AuditSeverity.Severe, AuditType.ServerAuth, ErrorMsg, partnerApi.PartnerId);
                        return null;
                    }

                    return tPartner;
                }

                // The key was found but grants none of the permissions. %1 is the key name here,
                // and %3 is the login name.
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE").Replace("%1", ApiKeyName)
                    .Replace("%2", requestedPermissionAsString)
                    .Replace("%3", authServerPartnerLoginName);
                ErrorCode = AuditResultCode.ApiAccessViolation;
                WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.ApiAccessViolation, AuditSeverity.Severe,
                    AuditType.ServerAuth, ErrorMsg, partnerApi.PartnerId);
                ErrorMsg = string.Empty;
                return null;
            }

            // The credentials matched no key, so ApiKeyName was not set by this call and still
            // holds whatever an earlier call left. This audit carries no partner id.
            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_API_LOGIN_FAILURE_2").Replace("%1", ApiKeyName)
                .Replace("%2", requestedPermissionAsString);
            ErrorCode = AuditResultCode.ApiAccessViolation;
            WriteAuditRecord(AuditAction.ApiAccessCheck, AuditResultCode.ApiAccessViolation, AuditSeverity.Severe,
                AuditType.ServerAuth, ErrorMsg);
            ErrorMsg = string.Empty;
            return null;
        }

        private bool CheckAPIPermission(Connection conn, TablePartner tPartner,
            ApiPermissionsEnum requestedPermission, AuditAction action)
        {
            return CheckAPIPermission(conn, tPartner, new[] { requestedPermission }, action);
        }

        private bool CheckAPIPermissionForMobile(Connection conn, int partnerId, string partnerName,
            ApiPermissionsEnum requestedPermission, AuditAction action)
        {
            return CheckAPIPermissionForMobile(conn, partnerId, partnerName, new[] { requestedPermission }, action);
        }

        /// <summary>
        /// Parses an access key such as "4;12" into the list 4, 12. An entry whose conversion
        /// throws is dropped, and the rest are kept.
        /// </summary>
        private static List<int> GetPermissions(string accessKey)
        {
            var permissions = new List<int>();
            foreach (var entry in accessKey.Split(';'))
                try
                {
                    permissions.Add(entry.ToInt32());
                }
                catch
                {
                    // entries that are not numbers are skipped
                }

            return permissions;
        }

        /// <summary>
        /// An empty or null key grants nothing; the guard also keeps a null from reaching Split.
        /// </summary>
        private bool IsApiPrivilegeAllowedPartner(string accessKey, ApiPermissionsEnum requestedAccess)
        {
            if (accessKey.IsNullOrEmpty())
                return false;
            return IsPermissionAllowed(GetPermissions(accessKey), requestedAccess);
        }

        /// <summary>
        /// Compares the enum's integer value with the parsed entries. With the list 4, 12, a
        /// permission whose value is 12 is allowed, and an empty list always yields false.
        /// </summary>
        public static bool IsPermissionAllowed(List<int> permissions, ApiPermissionsEnum permission)
        {
            if (!permissions.Any())
                return false;
            try
            {
                return permissions.Contains((int)permission);
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// When verifyCredentials is false, this returns true without touching the database.
        /// Otherwise it fails only when LogonPartner returns null, after logging a partner login
        /// failure.
        /// </summary>
        public bool CheckServer(Connection conn, string authServerPartnerLoginName,
            string authServerPartnerLoginPassword, bool verifyCredentials = true)
        {
            var interfacePartner = new InterfacePartner();
            if (verifyCredentials &&
                interfacePartner.LogonPartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword) == null)
            {
                LogPartnerLoginFailure(null);
                return false;
            }

            return true;
        } //CheckServer

        /// <summary>
        /// Looks up the named message text; callers then fill its %1, %2 and %3 placeholders with
        /// Replace.
        /// </summary>
        public string GetSystemMessage(string messageName)
        {
            return messageName.GetSystemMessage();
        }

        /// <summary>
        /// Forwards the record to the audit service together with the instance's request metadata,
        /// key name and request data. It returns true whatever the outcome.
        /// </summary>
        public bool WriteAuditRecord(AuditAction action, AuditResultCode resultCode, AuditSeverity severity,
            AuditType type, string result, int? partnerId = null, int? partnerUserId = null)
        {
            DalveVan.Services.Audit.AuditService.WriteAuditRecord(action, resultCode, severity, type, result,
                partnerId, partnerUserId, this.IpAddressData, ApiKeyName, ApiRequestData);

            return true;
        }

        /// <summary>
        /// Strict expiration is the default. Only "false" in any case, or "0", turns it off; any
        /// other value, including an empty one, keeps it on.
        /// </summary>
        private static bool GetEnforceMobileTokenProvisioningExpiration()
        {
            var useStrictExpiration = true;
            var enforceMobileTokenProvisioningExpiration =
                SyleLioConfiguration.EnforceMobileTokenProvisioningExpiration;
            if (!enforceMobileTokenProvisioningExpiration.IsNullOrEmpty())
                if (enforceMobileTokenProvisioningExpiration.Equals("false", StringComparison.OrdinalIgnoreCase)
                    || enforceMobileTokenProvisioningExpiration.Equals("0"))
                    useStrictExpiration = false;

            return useStrictExpiration;
        }

        private static bool GetEnforceMaximumDevices()
        {
            return SyleLioConfiguration.EnforceMaximumDevices;
        }

        /// <summary>
        /// Hosted installs take MaxDevices from the partner settings, where a missing or
        /// non-positive value gives 0. Other installs prefer the license token count and fall back
        /// to the user count. For example, MaxTokens 0 and MaxUsers 25 give 25, and both at 0 give
        /// 0.
        /// </summary>
        private static int GetEffectiveMaxDevices(TablePartnerSettings partnerSettings)
        {
            var mfaServerLicense = Util.GetMfaServerLicense();
            // The license file is read on every call, so the values always reflect the current
            // file.
            mfaServerLicense.ReadLicenseFile();

            //Hosted uses maximum devices in PartnerSettings, non-hosted uses license tokens followed by users
            if (mfaServerLicense.HostedInstall)
            {
                //Hosted Install uses PartnerSettings
                if (partnerSettings == null || partnerSettings.MaxDevices == null ||
                    partnerSettings.MaxDevices.Value <= 0)
                    return 0; //Hosted installation defaults to 0, invalid values are set to 0 

                return partnerSettings.MaxDevices.Value;
            }

            if (mfaServerLicense.MaxTokens > 0)
                return mfaServerLicense.MaxTokens; //Range is 1 to infinity

            if (mfaServerLicense.MaxUsers <= 0)
                return 0;

            return mfaServerLicense.MaxUsers; //Range is 1 to infinity
        }

        /// <summary>
        /// Decrypts the stored Base64 password with the key manager. An empty input gives an empty
        /// string. The local provider decrypts locally, None yields empty, and any other provider
        /// decrypts remotely.
        /// </summary>
        private string GetPartnerEmailPassword(KeyManagement keyManager, string password)
        {
            if (password.IsNullOrEmpty())
                return string.Empty;
            return keyManager.KeyProvider == KeyManagementProviderEnum.SyleLioLocal
                ? keyManager.LocalDecVariableStringFromBase64(password)
                : keyManager.KeyProvider == KeyManagementProviderEnum.None
                    ? string.Empty
                    : keyManager.RemoteDecVariableStringFromBase64(password);
        }

        /// <summary>
        /// Unlike the expiration setting, this defaults to off: only "true" in any case, or "1",
        /// enables it.
        /// </summary>
        private static bool IsStrictProvisioningOtpSet()
        {
            var enforceMobileTokenProvisioningOtp = SyleLioConfiguration.StrictProvisioningOtp;
            return !enforceMobileTokenProvisioningOtp.IsNullOrEmpty() && (enforceMobileTokenProvisioningOtp.Equals("true",
                                                                              StringComparison.OrdinalIgnoreCase) ||
                                                                          enforceMobileTokenProvisioningOtp.Equals("1"));
        }
    }
}
