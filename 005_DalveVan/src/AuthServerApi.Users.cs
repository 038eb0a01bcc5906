/*
 * Handles partner users for the auth server API: looking up one user or a filtered list, updating,
 * deleting, authenticating against the partner's configured directory, changing a password with an
 * email notice, and enrolling users and devices. Each call creates its own InterfacePartnerUser
 * for data access and reports each outcome through an audit write or a Log* helper before
 * returning the user, true, or null/false. The methods share instance state from the rest of the
 * partial class: IpAddressData, ApiKeyName, ApiRequestData, ErrorMsg and AdminAuthRequest. The
 * credentials overload of ValidateUser logs the partner on and checks the client IP, then hands
 * off to the partner overload, which picks the directory from the partner settings.
 */
using System;
using System.Collections.Generic;
using DalveVan.Configuration;
using DalveVan.Models;
using DalveVan.Constants;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Crypto;
using DalveVan.Services.Audit;
using DalveVan.Services.Notification.Interfaces;
using System.Data;
using DalveVan.Extensions;
using DalveVan.Services.Notification;
using DalveVan.AuthServerAPI.Database.Interfaces.PartnerUser;
using DalveVan.Utility;
using ElsaRix.Types;
using PelreZa.Services.Notification;


namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// Returns the partner's user with the given login name, or null, and audits either
        /// outcome. The configuration value read here is a comma-delimited list of partner ids
        /// whose lookup failures are not logged.
        /// </summary>
        public TablePartnerUser FindUser(Connection conn, TablePartner partner, string authServerPartnerUserLoginName)
        {
            // The -1 fallback gives audit calls and the list check an integer even when partner is
            // null.
            int partnerId = partner?.Id ?? -1;
            if (authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                // When the name is empty and the partner id is not in the configured list, the
                // failure is logged and the lookup is skipped.
                if (!Util.IsIntInDelimitedString(SyleLioConfiguration.GetConfigParameter("Server.LogResultCodeFindUser9001PartnerBlackList", ""), partnerId, ','))
                {
                    LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.FindUser, AuditSeverity.Warning);
                    return null;
                }
            }

            InterfacePartnerUser intfPartnerUser = new();

            // The lookup is scoped to the partner id, so the same login name under another partner
            // is never returned.
            TablePartnerUser partnerUser = intfPartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName);
            if (partnerUser is not null)
            {
                // The success audit carries the login name, caller IP, API key name and request
                // data, and both the partner and user ids.
                AuditService.WriteModifiedObjectAuditRecord(AuditResultCode.Success, AuditObjectType.PartnerUser, AuditObjectAction.View, AuditAction.FindUser, AuditSeverity.Information, AuditType.ServerAuth, authServerPartnerUserLoginName, string.Empty, IpAddressData, ApiKeyName, ApiRequestData, partnerId, partnerUser.Id);
                return partnerUser;
            }

            // A failed lookup is logged under the same list rule as the empty-name check.
            if (!Util.IsIntInDelimitedString(SyleLioConfiguration.GetConfigParameter("Server.LogResultCodeFindUser9001PartnerBlackList", ""), partnerId, ','))
            {
                LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.FindUser, AuditSeverity.Warning);
            }
            return null;
        }

        /// <summary>
        /// Works like FindUser, but passes checkEmail through to the lookup.
        /// </summary>
        public TablePartnerUser FindUserEx(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, bool checkEmail)
        {
            int partnerId = partner?.Id ?? -1;
            if (authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                if (!Util.IsIntInDelimitedString(SyleLioConfiguration.GetConfigParameter("Server.LogResultCodeFindUser9001PartnerBlackList", ""), partnerId, ','))
                {
                    LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.FindUser, AuditSeverity.Warning);
                    return null;
                }
            }

            InterfacePartnerUser intfPartnerUser = new();
            TablePartnerUser partnerUser = intfPartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, checkEmail);
            if (partnerUser is not null)
            {
                // Unlike FindUser, the login name goes in the trailing argument, and the API key
                // and request data are passed as null.
                AuditService.WriteModifiedObjectAuditRecord(AuditResultCode.Success, AuditObjectType.PartnerUser, AuditObjectAction.View, AuditAction.FindUser, AuditSeverity.Information, AuditType.ServerAuth, string.Empty, string.Empty, IpAddressData, null, null, partnerId, partnerUser.Id, authServerPartnerUserLoginName);
                return partnerUser;
            }

            if (!Util.IsIntInDelimitedString(SyleLioConfiguration.GetConfigParameter("Server.LogResultCodeFindUser9001PartnerBlackList", ""), partnerId, ','))
            {
                LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.FindUser, AuditSeverity.Warning);
            }
            return null;
        }

        /// <summary>
        /// Builds a SQL query over the partner's users and returns a DataSet holding only Id and
        /// Login Name. On a validation failure it sets ErrorMsg and returns null. On a data-layer
        /// failure it logs the layer's last error and returns null.
        /// </summary>
        public DataSet FindUsers(Connection conn, TablePartner partner, string queryValue, FindUserFilterTypeEnum filterType)
        {
            int partnerId = partner?.Id ?? -1;
            InterfacePartnerUser intfPartnerUser = new();
            // Raw filters are validated by CheckFilterRawValue. Every other filter type is
            // validated by CheckFilterNameValue.
            if (filterType != FindUserFilterTypeEnum.Raw)
            {
                if (!CheckFilterNameValue(partner, null, AuditType.ServerAuth, AuditAction.FindUsers, queryValue))
                {
                    // The system message's %1 placeholder is replaced with a fixed token before it
                    // is stored in ErrorMsg.
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FINDUSER_FILETER_NOT_VALID").Replace("%1", "YRLOGGED");
                    return null;
                }
            }
            else if (!CheckFilterRawValue(partner, null, AuditType.ServerAuth, AuditAction.FindUsers, queryValue))
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_FINDUSER_FILETER_NOT_VALID").Replace("%1", "YRLOGGED");
                return null;
            }

            // Doubling single quotes keeps the value inside the T-SQL string literal; for example,
            // O'Brien becomes O''Brien. A null value stays null and adds nothing when
            // concatenated.
            string safeQueryValue = queryValue?.Replace("'", "''");

            // The clause ends in AND, so every branch below must append a predicate to complete
            // the WHERE clause.
            string strQuery = $"SELECT [Id], [Login Name] FROM PartnerUser WHERE [Partner Id] = {partnerId} AND ";
            switch (filterType)
            {
                case FindUserFilterTypeEnum.Name:
                    {
                        strQuery += @" ([Login Name] LIKE '" + safeQueryValue + @"' 
                                OR [First Name] LIKE '" + safeQueryValue + @"' 
                                OR [Last Name] LIKE '" + safeQueryValue + @"' 
                                OR [Email] LIKE '%" + safeQueryValue + @"' 
                                OR [Cell Phone] LIKE '" + safeQueryValue + @"')";
                        break;
                    }
                case FindUserFilterTypeEnum.Email:
                    {
                        strQuery += @"[Email] LIKE '" + safeQueryValue + @"'";
                        break;
                    }
                case FindUserFilterTypeEnum.Raw:
                    {
                        // The Raw value is appended as given, without quote doubling, so the
                        // caller's text is the entire predicate.
                        strQuery += queryValue;
                        break;
                    }
                default:
                    {
                        // Any filter type not handled above, including login-name filtering, falls
                        // back to matching the login name.
                        strQuery += @"[Login Name] LIKE '" + safeQueryValue + @"'";
                        break;
                    }
            }

            // A null DataSet is the only failure signal here; an empty result set still counts as
            // success.
            DataSet dsRetVal = intfPartnerUser.GetPartnerUserList(conn, strQuery);
            if (dsRetVal is not null)
            {
                // The audit detail records both the filter text and the filter type.
                AuditService.WriteModifiedObjectAuditRecord(AuditResultCode.Success, AuditObjectType.PartnerUser, AuditObjectAction.View, AuditAction.FindUsers, AuditSeverity.Information, AuditType.ServerAuth, string.Empty, $"Filter query={queryValue}. Filter type={filterType}.", IpAddressData, null, null, partnerId);
                return dsRetVal;
            }

            LogPartnerUserFindUserFailed(intfPartnerUser.GetLastError(), partnerId);
            return null;
        }
        /// <summary>
        /// Loads the stored user by login name, copies into it each non-empty field from
        /// partnerUserIn (trimmed), and saves it. A null or empty field in partnerUserIn leaves the
        /// stored value unchanged. The disabled date, password and SSO name are applied only under
        /// the conditions below.
        /// </summary>
        public bool UpdateUser(Connection conn, TablePartner partner, TablePartnerUser partnerUserIn, bool setDisabledDate, string ssoIdentity = null)
        {
            int partnerId = partner?.Id ?? -1;

            InterfacePartnerUser intfPartnerUser = new();
            InterfacePartnerUserSsoActivation intfPartnerUserSsoActivation = new();

            // A missing login name becomes an empty string, so the lookup below decides whether
            // the update can go on.
            string authServerPartnerUserLoginName = !partnerUserIn.LoginName.IsNullOrEmpty() ? partnerUserIn.LoginName : string.Empty;

            // The false argument is passed to the same parameter that FindUserEx exposes as
            // checkEmail.
            TablePartnerUser partnerUser = intfPartnerUser.FindPartnerUser(conn, partnerId, authServerPartnerUserLoginName, false);
            int partnerUserId = partnerUser?.Id ?? -1;

            if (partnerUser is null)
            {
                LogPartnerUserNotInSyleLioMismatch(authServerPartnerUserLoginName, partnerId, AuditAction.UpdateUser);
                return false;
            }

            if (!partnerUserIn.Email.IsNullOrEmpty())
            {
                partnerUser.Email = partnerUserIn.Email.Trim();
            }

            if (!partnerUserIn.FirstName.IsNullOrEmpty())
            {
                partnerUser.FirstName = partnerUserIn.FirstName.Trim();
            }

            if (!partnerUserIn.LastName.IsNullOrEmpty())
            {
                partnerUser.LastName = partnerUserIn.LastName.Trim();
            }

            if (!partnerUserIn.CellPhone.IsNullOrEmpty())
            {
                // "US" is the default region, so a number without a country code is read as a US
                // number. If no number is parsed, the raw text is stored instead of the E.164
                // form.
                var (phoneNumber, iso, raw) = PhoneNumber.TryCreate(partnerUserIn.CellPhone, "US");
                partnerUser.CellPhone = (phoneNumber?.E164) ?? raw;
            }

            // The disabled state must be captured before the overwrite below, or a re-enable could
            // not be detected.
            var wasDisabled = partnerUser.DisabledDate != null;
            if (setDisabledDate)
            {
                // With setDisabledDate, a null input date also overwrites the stored value, and
                // that is how an account is re-enabled.
                partnerUser.DisabledDate = partnerUserIn.DisabledDate;
            }
            // For example, with a stored disabled date, a null input date and setDisabledDate
            // true, nowEnabled is true. If the flag is false, nowEnabled is false whatever the
            // dates are.
            var nowEnabled = setDisabledDate && wasDisabled && partnerUser.DisabledDate == null;
            if (!partnerUserIn.LoginPassword.IsNullOrEmpty())
            {
                // Passwords of users with any admin role cannot be changed through this call.
                if (SyleLioUserRoleUtility.GetAdminRole(partnerUser) != AdminRoleEnum.None)
                {
                    LogPartnerUserChangeUserPasswordNoAdmin(partnerId, partnerUserId, AuditAction.UpdateUser);
                    return false;
                }

                bool passwordIsValid = false;
                string strErrorMessage = string.Empty;


                (passwordIsValid, strErrorMessage) = InterfacePartnerUser.CheckPasswordIsValid(false, partnerUserIn.LoginPassword);
                if (!passwordIsValid)
                {
                  
                    LogPartnerUserChangePasswordFailed(authServerPartnerUserLoginName, strErrorMessage, partnerId, partnerUserId, AuditAction.UpdateUser);
                    return false;
                }

                if (!intfPartnerUser.SetUserPassword(conn, partnerUser, partnerUserIn.LoginPassword))
                {
                    LogPartnerUserChangePasswordFailed(authServerPartnerUserLoginName, intfPartnerUser.GetLastError(), partnerId, partnerUserId, AuditAction.UpdateUser);
                    return false;
                }
            }

            // The SSO activation record may be null. It is still passed to UpdatePartnerUser
            // below.
            TablePartnerUserSSOActivation partnerUserSsoActivation = intfPartnerUserSsoActivation.GetPartnerUseSsoActivationByPartnerUserId(conn, partnerId, partnerUserId);

            // The SSO name changes only when an activation record exists and a non-empty identity
            // was supplied.
            if (partnerUserSsoActivation is not null && !ssoIdentity.IsNullOrEmpty())
            {
                partnerUserSsoActivation.SSOName = ssoIdentity;
            }

            if (intfPartnerUser.UpdatePartnerUser(conn, partnerUser, partnerUserSsoActivation, true))
            {
                // Follow-up steps after a re-enable run only once the save has succeeded. The
                // failed-attempt counter is reset only when it is above zero, and the unlock
                // notification is sent either way.
                if (nowEnabled)
                {
                    if (partnerUser.FailedUsernamePasswordLoginAttempts > 0) intfPartnerUser.ResetFailedUsernamePasswordAttempts(conn, partnerUser);
                    intfPartnerUser.SendAccountUnlockedNotification(conn, partnerUser, IpAddressData);
                }
                LogPartnerUserUpdateOK(partnerUser.LoginName, partnerId, partnerUserId);
                return true;
            }

            LogPartnerUserUpdateFailed(partnerUser.LoginName, intfPartnerUser.GetLastError(), partnerId, partnerUserId);

            return false;
        }

        /// <summary>
        /// Removes the partner user found by login name. deleteRelated is passed to the data layer
        /// and also selects which success log entry is written.
        /// </summary>
        public bool DeleteUser(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, bool deleteRelated)
        {
            InterfacePartnerUser intfPartnerUser = new();
            TablePartnerUser partnerUser = intfPartnerUser.FindPartnerUser(conn, partner.Id, authServerPartnerUserLoginName, false);
            int partnerId = partner?.Id ?? -1;
            int partnerUserId = partnerUser?.Id ?? -1;

            if (partnerUser is null)
            {
                // A missing user is audited with the DeleteUserFailed result code, so it is
                // distinguishable from other mismatches.
                LogPartnerUserNotInSyleLioMismatch(authServerPartnerUserLoginName, partnerId, AuditAction.DeleteUser, AuditResultCode.DeleteUserFailed);
                return false;
            }

            if (intfPartnerUser.DeletePartnerUser(conn, partner.Id, partnerUser.Id, deleteRelated))
            {
                if (deleteRelated)
                {
                    LogPartnerUserDeleteRelatedOK(authServerPartnerUserLoginName, partnerId);
                }
                else
                {
                    LogPartnerUserDeleteOK(authServerPartnerUserLoginName, partnerId);
                }
                return true;
            }

            LogPartnerUserDeleteFailed(authServerPartnerUserLoginName, intfPartnerUser.GetLastError(), partnerId, partnerUserId);
            return false;
        }

        /// <summary>
        /// Authenticates a user against the directory named in the partner settings. The local
        /// store uses LogonPartnerUser plus password expiry. Active Directory and any other value
        /// (LDAP) need a matching local record after the directory accepts the credentials. Returns
        /// that user or null.
        /// </summary>
        public TablePartnerUser ValidateUser(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string authServerPartnerUserPassword, bool ignoreLogin2FactorAuth, LoginUserTypeEnum loginType, bool remote)
        {
            int partnerId = partner?.Id ?? -1;
            InterfacePartnerSettings intfPartnerSettings = new();
            InterfacePartnerUser intfPartnerUser = new();

            TablePartnerSettings partnerSettings = intfPartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerId);
            // A partner with no stored settings falls back to the defaults, so partnerSettings is
            // never null below.
            partnerSettings ??= intfPartnerSettings.GetDefaultSettings();

            if (partnerSettings.DirectoryAuthType == (short)AuthenticationDirectoryEnum.SyleLio)
            {
                TablePartnerUser partnerUser = intfPartnerUser.LogonPartnerUser(conn, partnerId, authServerPartnerUserLoginName, authServerPartnerUserPassword, ignoreLogin2FactorAuth, loginType, remote, IpAddressData);
                if (partnerUser is null)
                {
                    // PinResetMode is read from the same InterfacePartnerUser instance after the
                    // failed logon, and it decides the audit result code.
                    AuditResultCode auditResultCode = intfPartnerUser.PinResetMode ? AuditResultCode.PinResetMode : AuditResultCode.PartnerUserLoginFailed;
                    LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.LoginFailed, AuditSeverity.Warning, auditResultCode);
                    return null;
                }

                // With no expiration policy, a successful logon is accepted whatever the user's
                // stored expiration date is.
                if (partnerSettings.PasswordExpirationDays is null)
                {
                    LogPartnerUserLoginSucceded(partnerId, partnerUser.Id);
                    return partnerUser;
                }

                // Under a policy, a missing expiration date also counts as expired. The check uses
                // local time, so an expiry of 10:00 rejects a login at exactly 10:00, because
                // Compare returns 0.
                if (partnerUser.PasswordExpirationDate is null || DateTime.Compare(DateTime.Now, partnerUser.PasswordExpirationDate.Value) >= 0)
                {
                    LogPartnerUserLoginFailurePasswordExpired(authServerPartnerUserLoginName, partnerId, partnerUser.Id);
                    return null;
                }
                LogPartnerUserLoginSucceded(partnerId, partnerUser.Id);
                return partnerUser;
            }

            if (partnerSettings.DirectoryAuthType == (short)AuthenticationDirectoryEnum.ActiveDirectory)
            {
                string probeDomain;

                try
                {
                    // probeDomain, the second output of SplitDomain, serves both as the account
                    // name for AuthenticateUser and as the login name for the local lookup below.
                    Util.SplitDomain(authServerPartnerUserLoginName, out var domain, out probeDomain);

                    if (domain.IsNullOrEmpty())
                    {
                        // When the login name carries no domain, the partner's endpoint is used,
                        // or "." if no endpoint is set.
                        domain = partnerSettings.DirectoryAuthEndPoint.IsNullOrEmpty() ? "." : partnerSettings.DirectoryAuthEndPoint.ToString();
                    }

                    if (!DomainAuthentication.AuthenticateUser(domain, probeDomain, authServerPartnerUserPassword, out var message))
                    {
                        LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.LoginFailed, AuditSeverity.Warning);
                        return null;
                    }

                }
                catch (Exception ex)
                {
                    LogPartnerDirectoryAuthServiceError(partnerSettings.DirectoryAuthEndPoint + " " + ex.Message, partnerId);
                    return null;
                }

                // Directory success alone is not enough; the user must also exist locally under
                // the probeDomain value.
                TablePartnerUser partnerUser = intfPartnerUser.FindPartnerUser(conn, partnerId, probeDomain, false);
                if (partnerUser is not null)
                {
                    return partnerUser;
                }
                LogPartnerUserNotInSyleLioMismatch(authServerPartnerUserLoginName, partnerId, AuditAction.DirectoryAuthentication, AuditResultCode.PartnerUserLoginFailed);
                return null;
            }

            // Any directory type other than the two above is authenticated over LDAP against
            // DirectoryAuthEndPoint.
            string strServerMessage = string.Empty;
            int nLdapError = 0;

            if (!Util.AuthenticateLdapUser(partnerSettings.DirectoryAuthEndPoint.ToString(), authServerPartnerUserLoginName, authServerPartnerUserPassword, ref strServerMessage, ref nLdapError))
            {
                // A failure with a server message is audited as Severe. A failure without one is
                // audited as Warning.
                AuditSeverity auditSeverity = !strServerMessage.IsNullOrEmpty() ? AuditSeverity.Severe : AuditSeverity.Warning;
                LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.LoginFailed, auditSeverity);
                return null;
            }

            // The local lookup uses the full login name as entered, unlike the Active Directory
            // branch.
            TablePartnerUser partnerUser2 = intfPartnerUser.FindPartnerUser(conn, partnerId, authServerPartnerUserLoginName, false);
            if (partnerUser2 is not null)
            {
                LogPartnerUserLoginSucceded(partnerId, partnerUser2.Id);
                return partnerUser2;
            }

            LogPartnerUserNotInSyleLioMismatch(authServerPartnerUserLoginName, partnerId, AuditAction.DirectoryAuthentication, AuditResultCode.PartnerUserLoginFailed);
            return null;
        }

        /// <summary>
        /// Logs the partner on with its own credentials, then validates the user through the
        /// partner overload. An admin auth request skips the IP check, and so does a partner with
        /// an empty ServerIPList. Otherwise the client IP must pass ValidateClientIp.
        /// </summary>
        public TablePartnerUser ValidateUser(Connection conn, string authServerPartnerLoginName, string authServerPartnerLoginPassword, string authServerPartnerUserLoginName, string authServerPartnerUserPassword, bool ignoreLogin2FactorAuth, LoginUserTypeEnum loginType, bool remote)
        {
            InterfacePartner intfPartner = new();

            TablePartner partner = intfPartner.LogonPartner(conn, authServerPartnerLoginName, authServerPartnerLoginPassword);
            if (partner is null)
            {
                LogPartnerLoginFailure(AuditAction.DirectoryAuthentication);
                return null;
            }

            if (AdminAuthRequest)
            {
                return ValidateUser(conn, partner, authServerPartnerUserLoginName, authServerPartnerUserPassword, ignoreLogin2FactorAuth, loginType, remote);
            }

            if (partner.ServerIPList.IsNullOrEmpty())
            {
                return ValidateUser(conn, partner, authServerPartnerUserLoginName, authServerPartnerUserPassword, ignoreLogin2FactorAuth, loginType, remote);
            }

            if (ValidateClientIp(partner.ServerIPList))
            {
                return ValidateUser(conn, partner, authServerPartnerUserLoginName, authServerPartnerUserPassword, ignoreLogin2FactorAuth, loginType, remote);
            }

            LogPartnerIPMismatch(AuditAction.DirectoryAuthentication);
            return null;
        }

        /// <summary>
        /// Changes a user's password and emails a notice. It returns true only when both the change
        /// (if one applies) and the email succeed. Users with an admin role are refused.
        /// </summary>
        public bool ChangeUserPassword(Connection conn, TablePartner partner, string username, string defaultFromEmailAddress, string defaultFromEmailName, string subject, string body, string newPassword, bool bHtml, AuthenticationDirectoryEnum directory, bool remote)
        {
            // partner.Id is read directly, so this method needs a non-null partner.
            int partnerId = partner.Id;

            InterfacePartnerUser intfPartnerUser = new();
            TablePartnerUser partnerUser = intfPartnerUser.FindPartnerUser(conn, partner.Id, username, false);
            if (partnerUser is null)
            {
                LogPartnerUserNotInSyleLioMismatch(username, partnerId);
                return false;
            }

            int partnerUserId = partnerUser.Id;

            if (SyleLioUserRoleUtility.GetAdminRole(partnerUser) != AdminRoleEnum.None)
            {
                LogPartnerUserChangeUserPasswordNoAdmin(partnerId, partnerUserId);
                return false;
            }

            // The password is stored only when the directory is the enum's default value. For any
            // other directory, the method only sends the notice.
            if (directory == default(AuthenticationDirectoryEnum))
            {
                if (!intfPartnerUser.SetUserPassword(conn, partnerUser, newPassword) || !intfPartnerUser.UpdatePassword(conn, partnerUser))
                {
                    LogPartnerUserChangePasswordFailed(username, intfPartnerUser.GetLastError(), partnerId, partnerUserId);
                    return false;
                }
            }

            // At this point the password has already been stored, so a false return from here on
            // does not undo the change.
            if (partnerUser.Email.IsNullOrEmpty())
            {
                LogPartnerUserSendPasswordChangeFailedNoEmail(partnerUser.LoginName, partnerId, partnerUserId);
                return false;
            }

            // The primary address is always a recipient. A secondary address is added only when
            // InterfacePartnerUserEmail loads a record with a positive Id.
            List<string> strToList = [];

            string strTo = partnerUser.Email;

            strToList.Add(strTo);

            InterfacePartnerUserEmail intfPartnerUserEmail = new();
            intfPartnerUserEmail.Load(partnerUser.Id);
            if (intfPartnerUserEmail.Id > 0)
            {
                strToList.Add(intfPartnerUserEmail.EmailAddress);
            }

            try
            {
                var notificationService = new NotificationService();

                // The placeholders are built before the branch, but only the template path below
                // uses them.
                var placeholders = new PlaceholderBuilder
                    {
                        User = partnerUser,
                        Tenant = partner,
                        Success = true,
                    }
                    .ToDictionary();

                // A caller-supplied body is sent directly as the message. Otherwise the
                // PasswordChanged template is rendered for the partner.
                if (!body.IsNullOrEmpty())
                {
                    var toFullName = Util.CreateFullUserName(partnerUser.FirstName, partnerUser.LastName, " ", false);

                    // An empty from address, from name or subject falls back to a configured or
                    // fixed default.
                    var bResult = notificationService.SendEmailDirect(
                        !defaultFromEmailAddress.IsNullOrEmpty() ? defaultFromEmailAddress : SyleLioConfiguration.DefaultFromEmailAddress,
                        !defaultFromEmailName.IsNullOrEmpty() ? defaultFromEmailName : SyleLioConfiguration.DefaultFromEmailName,
                        !subject.IsNullOrEmpty() ? subject : "[PelreZa] Password Change",
                        body,
                        strToList,
                        toFullName,
                        null,
                        bHtml
                        );

                    if (!bResult.Success)
                    {
                        LogPartnerUserSendPasswordEmailFailed(bResult.ErrorMessage, partnerId, partnerUserId);
                        return false;
                    }
                }
                else
                {
                    var result = notificationService.SendEmail(
                        conn,
                        partnerId,
                        NotificationTemplateEnum.PasswordChanged,
                        strToList,
                        placeholders,
                        IpAddressData
                        );

                    if (!result.Success)
                    {
                        LogPartnerUserSendPasswordEmailFailed(result.ErrorMessage, partnerId, partnerUserId);
                        return false;
                    }
                }

                LogPartnerChangeUserPasswordOK(partnerUser.LoginName, partnerId, partnerUserId, remote);
                return true;
            }
            catch (Exception ex)
            {
                LogPartnerUserSendPasswordEmailFailed(ex.Message, partnerId, partnerUserId);
            }
            return false;
        }

        /// <summary>
        /// Enrolls a user, a device, or both, depending on options. Before delegating to
        /// InterfacePartnerUser.EnrollUser, it checks the login name, duplicate login and SSO
        /// names, reuse of the printed serial number, and the partner's device limit. Key
        /// management comes from the partner's encryption type.
        /// </summary>
        public bool EnrollUser(Connection conn, TablePartner partner, string firstName, string lastName, string loginName, string loginPassword, string email, string cellPhone, string deviceType, 
                               string otpType, string otpLength, string otpWindow, string otppin, string secretKey, string expDate, string startingCounter, string counter, DeviceEnabledStatusEnum deviceStatus, 
                               UserStatusEnum userStatus, string groupName, string ssoIdentity, string timeDrift, string psn, 
                               ref string deviceId, int options, MobileUsage mobileUsage, string softTokenIssuer, string softTokenUserDefinedName, bool bPreview, 
                               ref string preview, NotificationTransportEnum notificationMethod, bool remote, AdminRoleEnum userRole, string userActivationTemplateName = null, string deviceActivationTemplateName = null)
        {
            int partnerId = partner?.Id ?? -1;
            // A login name, when given, is always validated. It may be omitted only for DeviceOnly
            // enrollment.
            if (!loginName.IsNullOrEmpty())
            {
                if (!CheckLoginNameValue(partner, null, AuditType.ServerAuth, AuditAction.EnrollUser, loginName))
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_LOGIN_NOT_VALID").Replace("%1", "YRLOGGED");
                    return false;
                }
            }
            else if (options != (int)EnrollUserOptionsEnum.DeviceOnly)
            {
                LogPartnerUserLoginMissing(loginName, partnerId);
                return false;
            }

            InterfacePartnerUser intfPartnerUser = new();

            if (options == (int)EnrollUserOptionsEnum.UserOnly || options == (int)EnrollUserOptionsEnum.UserAndDevice)
            {
                // The duplicate checks run only when a user is being created.
                if (intfPartnerUser.FindPartnerUser(conn, partner.Id, loginName, false) is not null)
                {
                    LogPartnerUserDuplicateLoginName(loginName, partnerId);
                    return false;
                }

                if (SyleLioConfiguration.GetConfigParameterBool("Server.AllowLoginSSoName", false))
                {
                    if (ssoIdentity.IsNullOrEmpty())
                    {
                        // When the setting is on, an empty SSO identity defaults to the login
                        // name, so the second lookup then repeats the first.
                        ssoIdentity = loginName;
                    }
                    if (intfPartnerUser.FindPartnerUser(conn, partner.Id, ssoIdentity, false) is not null)
                    {
                        LogPartnerUserDuplicateLoginName(ssoIdentity, partnerId);
                        return false;
                    }
                }
            }

            // For device enrollments, a printed serial number that already matches a device blocks
            // the enrollment. An empty serial number skips this check.
            if ((options == (int)EnrollUserOptionsEnum.DeviceOnly || options == (int)EnrollUserOptionsEnum.UserAndDevice) && !psn.IsNullOrEmpty() && new InterfaceDevice().FindDeviceByPrintedSerialNumber(conn, psn) is not null)
            {
                LogPartnerDeviceAlreadyInUse(psn, partnerId, null, AuditAction.EnrollUser, AuditSeverity.ActionRequired);
                return false;
            }

            InterfacePartnerSettings intfPartnerSettings = new();
            TablePartnerSettings partnerSettings = intfPartnerSettings.FindPartnerSettingsByPartnerId(conn, partner.Id);

            partnerSettings ??= intfPartnerSettings.GetDefaultSettings();

            KeyManagement keyManagement = new(KeyManagementProviderEnum.None);

            // The device limit check runs only for options 1 or 2, and only when
            // GetEnforceMaximumDevices is true.
            if ((options == 1 || options == 2) && GetEnforceMaximumDevices())
            {
                int effectiveMaxDevices = GetEffectiveMaxDevices(partnerSettings);
                // A limit of zero or less means no cap. With a cap of 10 and 10 devices assigned,
                // the >= comparison rejects the enrollment.
                if (effectiveMaxDevices > 0)
                {
                    int assignedDevices = new InterfaceDevice().GetAssignedDeviceCountByPartnerId(conn, partnerId);
                    if (assignedDevices >= effectiveMaxDevices)
                    {
                        LogPartnerMaximumDevicesExceeded(assignedDevices, effectiveMaxDevices, partnerId, null, AuditAction.EnrollUser, AuditSeverity.Warning);
                        return false;
                    }
                }
            }

            // The encryption type's text form is parsed into KeyManagementProviderEnum. Enum.Parse
            // throws ArgumentException if it matches no member.
            if (partnerSettings.EncyptionType.HasValue)
            {
                keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString());

                // SetInfo is called only after KeyProvider is set. Without an encryption type, the
                // provider stays None.
                keyManagement.SetInfo();
            }

            EnrollUserReturnCodeEnum enrollUserReturnCodeEnum = intfPartnerUser.EnrollUser(conn, keyManagement, partnerId, firstName, lastName, loginName, loginPassword, email, cellPhone, deviceType, otpType, otpLength, otpWindow, otppin, secretKey, expDate, startingCounter, counter, deviceStatus, userStatus, groupName, ssoIdentity, timeDrift, psn, userRole, ref deviceId, options, mobileUsage, softTokenIssuer, softTokenUserDefinedName, bPreview, ref preview, notificationMethod, IpAddressData, false, userActivationTemplateName, deviceActivationTemplateName);

            if (enrollUserReturnCodeEnum == EnrollUserReturnCodeEnum.Success)
            {
                LogPartnerUserEnrollmentOK(loginName, partnerId);
                if (remote)
                {
                    // Remote callers get an audit message chosen by options. Device messages
                    // include the deviceId returned by the enrollment.
                    string strMessage = "User added.";
                    if (options == (int)EnrollUserOptionsEnum.DeviceOnly)
                    {
                        strMessage = loginName.IsNullOrEmpty() ? "Token " + deviceId + " added." : "Token " + deviceId + " added for user.";
                    }
                    else if (options == (int)EnrollUserOptionsEnum.UserAndDevice)
                    {
                        strMessage = "User and token " + deviceId + " added.";
                    }

                    AuditService.WriteModifiedObjectAuditRecord(AuditResultCode.Success, AuditObjectType.PartnerUser, AuditObjectAction.Add, AuditAction.EnrollUser, AuditSeverity.Information, AuditType.ServerAuth, string.Empty, strMessage, IpAddressData, null, null, partnerId, null, loginName);
                }
                else
                {
                    WriteAuditRecord(AuditAction.EnrollUser, AuditResultCode.Success, AuditSeverity.Success, AuditType.ServerAuth, ErrorMsg, partnerId, null);
                }
                return true;
            }

            if (enrollUserReturnCodeEnum == EnrollUserReturnCodeEnum.Failure)
            {
                LogPartnerUserEnrollmentFailure(lastName, intfPartnerUser.GetLastError(), partnerId);
                return false;
            }

            // Any return code other than Success or Failure is logged as an enrollment email
            // failure, yet the method still returns true.
            LogPartnerUserEnrollmentEmailFailed(loginName, email, intfPartnerUser.GetLastError(), partnerId);

            return true;
        }

        /// <summary>
        /// Delegates to CheckValue, so a rejected filter value is audited with the
        /// BogusFindUserFilter result code and the message key given here.
        /// </summary>
        private bool CheckFilterNameValue(TablePartner partner, TablePartnerUser partnerUser, AuditType auditType, AuditAction auditAction, string loginName)
        {
            return CheckValue(partner, partnerUser, AuditResultCode.BogusFindUserFilter, auditType, auditAction, loginName,
                "ASAPI_FRUADULENT_FINDUSER_FILTER_VALUE");
        }
    }
}
