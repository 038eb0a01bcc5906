/*
 * Partner user accounts are counted, looked up, created, bulk-imported, updated and deleted here,
 * and login passwords are checked and changed. Stored passwords pass through the tenant's key
 * provider. GetPasswordType then splits the decrypted text into a brace prefix and a payload, so a
 * clear-text attempt can be hashed the same way and compared in constant time by
 * PasswordTextEquals. EnrollUser and ImportPartnerUsers begin a transaction on the caller's
 * Connection, insert through InsertPartnerUser and InterfaceDevice, and commit or roll back;
 * activation email or SMS goes out only after a commit. Errors are reported through SLastError,
 * inherited from LastErrorBase, next to a bool, null or enum result, and PinResetMode is instance
 * state left by the latest login or password check. A failed password check feeds
 * IncrementFailedUsernamePasswordAttempts, which can disable the account and notify the user and
 * the tenant admins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DalveVan.AuthServerAPI.Database.Interfaces.PartnerUser;
using DalveVan.Configuration;
using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Models;
using DalveVan.Services.Email;
using DalveVan.Services.Notification;
using DalveVan.Services.Notification.Models;
using DalveVan.Utility;
using ElsaRix.Types;
using PelreZa.Services.Notification;

namespace DalveVan.Database
{
    /// <summary>
    /// Partner user data access and account operations.
    /// </summary>
    public class InterfacePartnerUser : LastErrorBase
    {
        /// <summary>
        /// Set by the password-checking overload of FindPartnerUser, by LogonPartnerUser, and by
        /// the private SetUserPassword when enforceResetMode is true. It becomes true when the
        /// decrypted stored password carries the reset prefix; FindPartnerUser first sets it from a
        /// missing PasswordExpirationDate and then overwrites it when a stored password exists. It
        /// reflects only the latest such call on this instance, so read it straight after the call
        /// whose outcome it should explain.
        /// </summary>
        public bool PinResetMode { get; private set; }

        /// <summary>
        /// Get a count of the number of Users enabled.
        /// </summary>
        /// <returns></returns>
        public int CountPartnerUsersEnabled(Connection conn, int partnerId = -1, DateTime? startDate = null, DateTime? endDate = null)
        {
            // The row object only serves as a handle to run the count statement built below
            // through RecordCount on the caller's connection.
            TablePartnerUser tPartnerUser = new TablePartnerUser();

            // Enabled means no Disabled Date, so accounts locked by
            // IncrementFailedUsernamePasswordAttempts or enrolled with a Disabled status are left
            // out of the count. The partner id and the dates are formatted straight into the SQL
            // text.
            string sqlCmd = "SELECT Count(*) FROM PartnerUser WHERE [Disabled Date] IS NULL ";
            // A partnerId of -1 means every partner; InsertPartnerUser relies on this to get the
            // server-wide total it compares with the license limit.
            if (partnerId != -1)
                sqlCmd += $" AND [Partner Id] = {partnerId}";
            if (startDate.HasValue)
            {
                // A start date adds one condition; when both dates are given the two conditions
                // are grouped in parentheses. With start S and end E the text ends "IS NULL AND (
                // [Created Date] >= 'S' AND [Created Date] <= 'E' )".
                sqlCmd += " AND ";
                // The bracket opens only when both bounds exist; the closing step below uses the
                // same test, so the parentheses always pair.
                if (startDate.HasValue && endDate.HasValue)
                {
                    sqlCmd += " ( ";
                }

                // Dates are written as yyyy-MM-dd, so the time of day is dropped from each bound
                // before the database compares it with Created Date.
                sqlCmd += $" [Created Date] >= '{startDate.Value:yyyy-MM-dd}'";
            }

            // An end date on its own brings its own AND and no parentheses, since the opening
            // bracket needs both values.
            if (endDate.HasValue)
                sqlCmd += $" AND [Created Date] <= '{endDate.Value:yyyy-MM-dd}'";

            if (startDate.HasValue && endDate.HasValue)
            {
                sqlCmd += " ) ";
            }

            // RecordCount runs the finished statement on conn and its value is returned unchanged.
            return tPartnerUser.RecordCount(conn, sqlCmd);
        }

        /// <summary>
        /// Deletes a Partner User.
        /// </summary>
        /// <param name="partnerId"></param>
        /// <param name="partnerUserId"></param>
        /// <param name="deleteRelated"></param>
        /// <returns></returns>
        public bool DeletePartnerUser(Connection conn, int partnerId, int partnerUserId, bool deleteRelated)
        {
            // Called first, as in the other public data methods of this class.
            PerformHouseKeeping();

            // Dependent rows are changed before the PartnerUser row itself. No transaction is
            // begun here, so each statement takes effect as it runs; when the caller holds no
            // transaction on conn, a failure partway through leaves the earlier statements
            // applied.
            try
            {

                // Remove the device association
                string query = $"UPDATE [Device] SET [Assigned Partner User Id] = NULL WHERE [Assigned Partner User Id] = {partnerUserId} {(partnerId != -1 ? $" AND [Partner Id] = {partnerId}" : string.Empty)}";
                // Devices are kept and only unassigned from the user. The partner filter is added
                // only when partnerId is not -1; for user 42 and partner 7 the condition reads
                // "[Assigned Partner User Id] = 42  AND [Partner Id] = 7".
                Util.ExecSql(conn, query, 60);

                // Audit and OTP history are removed only when deleteRelated is true; otherwise
                // those rows stay behind with the deleted user's id in them.
                if (deleteRelated)
                {
                    // We can't delete devices that are valid. So the device needs to be unassigned and left on
                    // partner user delete.
                    query = $"DELETE FROM [PartnerUserAudit] WHERE [Partner User Id] = {partnerUserId} {(partnerId != -1 ? $" AND [Partner Id] = {partnerId}" : string.Empty)}";
                    // Audit rows carry the same optional partner filter as the device update
                    // above.
                    Util.ExecSql(conn, query, 60);

                    // OTP rows are matched on the user id alone, with no partner filter.
                    query= $"DELETE FROM [PartnerUserOTP] WHERE [Partner User Id] = {partnerUserId}";
                    Util.ExecSql(conn, query, 60);
                }

                // Cleanup additional partnerUser emails
                query = $"DELETE FROM [PartnerUserEmail] WHERE [PartnerUserId] = {partnerUserId}";
                // Alternate email rows are always removed, whatever deleteRelated says;
                // SendActivationEmail reads these rows through InterfacePartnerUserEmail.
                Util.ExecSql(conn, query, 60);

                // Finally delete the partner user account
                query = $"DELETE FROM [PartnerUser] WHERE [Id] = {partnerUserId}";
                // The account row goes last, after the statements that remove or unlink rows
                // referring to it.
                Util.ExecSql(conn, query, 60);
            }
            catch (Exception ex)
            {
                // Any failing statement ends the method here with false; the text joins the
                // GEN_DATABASE_ERROR system message, a method tag and the exception message.
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUser.deletePartnerUser()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check the password against the password or PIN policy.
        /// </summary>
        /// <param name="adminUser"></param>
        /// <param name="loginPassword">The login password before it gets encrypted</param>
        /// <returns></returns>
        public static (bool, string) CheckPasswordIsValid(bool adminUser, string loginPassword)
        {
            // The configured reset-PIN length is only quoted in the PIN policy message; the PIN
            // check itself is left to Util.IsPinOk.
            var minPasswordLength = Util.GetVpnResetPinLength();
            bool isPasswordValid = true;
            // This text is returned on success too; EnrollUser copies the message into SLastError
            // whether or not the check passes.
            string lastError = $"Password is ok";

            // Null or empty input fails before any trimming, with the blank-password message.
            if (loginPassword.IsNullOrEmpty() || loginPassword is null)
            {
                lastError = $"Password violates policy. Password cannot be blank";
                return (false, lastError);
            }
            else
            {
                // Trimming happens before the checks, so surrounding spaces never count toward
                // strength or PIN length. Input made only of spaces gets past the blank test and
                // reaches the checks as an empty string.
                loginPassword = loginPassword.Trim();

                // Admins must meet the strong-password rule; anyone else is judged against the PIN
                // rule.
                if (adminUser)
                {
                    // check password complexity. admin user, so must be strong password
                    isPasswordValid = loginPassword.IsPasswordStrong();
                    // IsPasswordStrong alone decides validity; the length quoted here comes from
                    // MinimumPasswordLength.
                    lastError = $"Password violates policy. Password must be at least {MinimumPasswordLength} characters long and contain at least one upper case letter, one lower case letter, one number and one special character.";
                }
                else
                {
                    // check pin complexity. portal user, so only must be number/alphanumeric
                    var expectedPinFormat = Util.GetVpnResetPinAllowAlpha() ? "alpha numeric" : "numeric";
                    // Util.IsPinOk decides validity; the wording of the message only reflects the
                    // allow-alpha setting, "alpha numeric" when letters are allowed and "numeric"
                    // otherwise.
                    isPasswordValid = Util.IsPinOk(loginPassword);
                    lastError = $"PIN violates policy. PIN must be {minPasswordLength} characters long. Format must be {expectedPinFormat}.";

                }
            }
            // The message always belongs to the branch taken, whatever the result, so callers must
            // test the bool rather than the text.
            return (isPasswordValid, lastError);
        }

        /// <summary>
        /// Length of the random printable login name EnrollUser creates when the caller supplies
        /// none.
        /// </summary>
        private const short DefaultLoginNameLength = 20;
        /// <summary>
        /// Length of generated passwords when no PIN rule applies; ImportPartnerUsers also uses it
        /// for generated login names.
        /// </summary>
        private const short DefaultPasswordLength = 25;
        /// <summary>
        /// Only quoted in the admin policy message of CheckPasswordIsValid.
        /// </summary>
        private const short MinimumPasswordLength = 15;




        /// <summary>
        /// Decrypt the user's login password.
        /// </summary>
        private string DecryptUserPassword(KeyManagement keyManagement, TablePartnerUser partnerUser)
        {
            // An empty result is the failure signal: the private SetUserPassword treats empty
            // clear text as an error already recorded in SLastError.
            string loginPassword = string.Empty;

            try
            {

                // A missing stored password becomes an empty string, and a present one is trimmed
                // before decryption.
                var encryptedPassword = partnerUser.LoginPassword.IsNullOrEmpty() ? string.Empty : partnerUser.LoginPassword.Trim();

                // The provider decides the route: None means the stored text is used as it is, the
                // local branch calls LocalDecVariableStringFromBase64, and every listed remote
                // provider shares RemoteDecVariableStringFromBase64. Each branch expects the
                // base64 form EncryptUserPassword writes.
                switch (keyManagement.KeyProvider)
                {
                    case KeyManagementProviderEnum.None:
                        loginPassword = encryptedPassword;
                        break;

                    case KeyManagementProviderEnum.SyleLioLocal:
                        loginPassword = keyManagement.LocalDecVariableStringFromBase64(encryptedPassword);
                        break;

                  case KeyManagementProviderEnum.Kms:
                  case KeyManagementProviderEnum.SyleLio:
                  case KeyManagementProviderEnum.SafeNet:
                  case KeyManagementProviderEnum.FutureEx:
                  case KeyManagementProviderEnum.nCipher:
                  case KeyManagementProviderEnum.Townsend:
                  case KeyManagementProviderEnum.CloudHsm:
                      loginPassword = keyManagement.RemoteDecVariableStringFromBase64(encryptedPassword);
                      break;

                  default:
                      // An unlisted provider records an error and leaves the result empty instead
                      // of throwing.
                      SLastError = string.Format("Internal decryption error. Decryption method {0} not supported", keyManagement.KeyProvider);
                      break;
                }
            }
            catch (Exception e)
            {
                // Any decryption exception is caught here; the caller sees an empty string and
                // this message.
                SLastError = "Internal Error decrypting password. " + e.Message;
            }

            return loginPassword;
        }

        /// <summary>
        /// Encrypt the user's login password with the key provider and store it on the user.
        /// </summary>
        private bool EncryptUserPassword(KeyManagement keyManagement, TablePartnerUser partnerUser, string loginPassword)
        {
            try
            {
                // The result is written straight onto partnerUser.LoginPassword rather than
                // returned. With None, LoginPassword is not assigned and keeps whatever value it
                // already held.
                switch (keyManagement.KeyProvider)
                {
                    case KeyManagementProviderEnum.SyleLioLocal:
                        partnerUser.LoginPassword = keyManagement.LocalEncVariableStringDataToBase64(loginPassword);
                        break;

                  case KeyManagementProviderEnum.Kms:
                  case KeyManagementProviderEnum.SyleLio:
                  case KeyManagementProviderEnum.SafeNet:
                  case KeyManagementProviderEnum.FutureEx:
                  case KeyManagementProviderEnum.nCipher:
                  case KeyManagementProviderEnum.Townsend:
                  case KeyManagementProviderEnum.CloudHsm:
                      // All remote providers share one call. A provider added to the enum needs a
                      // case here, in DecryptUserPassword, and in the inline switches of
                      // FindPartnerUser, LogonPartnerUser, ImportPartnerUsers and
                      // SendActivationEmail.
                      partnerUser.LoginPassword = keyManagement.RemoteEncVariableStringDataToBase64(loginPassword);
                      break;

                    case KeyManagementProviderEnum.None:
                        break;

                    default:
                        // An unknown provider fails with false and a message;
                        // partnerUser.LoginPassword is left as it was.
                        SLastError = string.Format("Internal encryption error. Encryption method {0} not supported", keyManagement.KeyProvider);
                        return false;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the key provider become a false return with the message recorded
                // in SLastError.
                SLastError = "Internal Error encrypting password. " + e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Create a user account and a device. If the device type is changed each routine will be called different 
        /// from the default.
        /// </summary>
        public EnrollUserReturnCodeEnum EnrollUser(Connection conn, KeyManagement keyManagement, int partnerId, string firstName, string lastName, string loginName, string loginPassword,
          string email, string mobileNumber, string deviceType, string otpType, string otpLength, string otpWindow, string otpPin, string secretKey, string expDate, string startingCounter, string counter,
          DeviceEnabledStatusEnum deviceStatus, UserStatusEnum userStatus, string groupName, string ssoIdentity, string timeDrift, string printedSerialNumber, AdminRoleEnum userRole, ref string deviceId,
          int options, MobileUsage mobileUsage, string softTokenIssuer, string softTokenUserDefinedName, bool isPreview, ref string preview, NotificationTransportEnum notificationMethod, IpAddressData ipAddressData, 
          bool byPassLicenseCheck = false, 
          string userActivationTemplateName = null,
          string deviceActivationTemplateName = null)
        {
            // PartnerId -1 marks an account that is not saved; in the device-only path it stays so
            // when no user matches the login name.
            var partnerUser = new TablePartnerUser {PartnerId = -1};

            // Saved by InsertPartnerUser together with the user, carrying the trimmed ssoIdentity.
            var partnerUserSsoActivation = new TablePartnerUserSSOActivation();

            // Device and settings stay null unless a device is created; the notification switch
            // after the commit relies on partnerSettings staying null for user-only enrollment.
            TableDevice device = null;

            TablePartnerSettings partnerSettings = null;

            // The transaction is begun first thing in the try; from then on every failure path
            // rolls back before returning, so with UserAndDevice a user row is never kept when its
            // device insert fails.
            try
            {
                // Turn off auto commit
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

                // One device interface serves the device-only and combined paths below.
                var interfaceDevice = new InterfaceDevice();

                // Only the login name is trimmed here; a null or empty name is replaced later by a
                // random one.
                if (!loginName.IsNullOrEmpty())
                    loginName = loginName.Trim();

                // options is compared as an int with the enum values. A value matching none of
                // them creates neither user nor device, yet still commits and returns Success.
                if (options == (int)EnrollUserOptionsEnum.UserOnly || options == (int)EnrollUserOptionsEnum.UserAndDevice)
                {
                    // Needed only when a PIN has to be generated for a non-admin user.
                    var minPasswordLength = Util.GetVpnResetPinLength();

                    // Any role other than None counts as admin, which switches both validation and
                    // generation to the strong-password rules.
                    partnerUser.AdminPrivilege = SyleLioUserRoleUtility.ConvertAdminRoleToAdminPriv(userRole);
                    var isAdminUser = (AdminRoleEnum.None != userRole);


                    // A supplied password is trimmed and validated; an empty one is replaced by a
                    // generated secret.
                    if (!loginPassword.IsNullOrEmpty())
                    {
                        loginPassword = loginPassword.Trim();

                        var (valid, message) = CheckPasswordIsValid(isAdminUser, loginPassword);
                        // The policy message lands in SLastError even when the password is valid,
                        // so a later success can still carry "Password is ok".
                        SLastError = message;
                        if (!valid)
                        {
                            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                            return EnrollUserReturnCodeEnum.Failure;
                        }
                    }
                    else
                    {
                        // Non-admins get a PIN of the configured length when reset PINs are
                        // allowed, with letters or digits only according to the allow-alpha
                        // setting. Admins, and every user when reset PINs are off, get a
                        // DefaultPasswordLength (25) character password.
                        if (Util.IsVpnResetPinAllowed() && !isAdminUser)
                        {
                            loginPassword = Util.GetVpnResetPinAllowAlpha() ? Util.GenerateStrongPassword(minPasswordLength, false) : Util.GenerateStrongNumericPassword(minPasswordLength);
                        }
                        else
                        {
                            loginPassword = Util.GenerateStrongPassword(DefaultPasswordLength, true);
                        }
                    }

                    if (!firstName.IsNullOrEmpty())
                        partnerUser.FirstName = firstName.Trim();

                    if (!lastName.IsNullOrEmpty())
                        partnerUser.LastName = lastName.Trim();

                    if (!email.IsNullOrEmpty())
                        partnerUser.Email = email.Trim();

                    if (!mobileNumber.IsNullOrEmpty())
                    {
                        // Parsed with "US" as the default region; a parsed number is stored in
                        // E.164 form, otherwise the fallbackCandidate returned by TryCreate is
                        // stored as given.
                        var (pn, error, fallbackCandidate) = PhoneNumber.TryCreate(mobileNumber, "US");
                        // If we have no valid phone number object, keep the input
                        partnerUser.CellPhone = pn?.E164 ?? fallbackCandidate;
                    }

                    // Enrollment never creates super admins; admin rights come only from userRole.
                    partnerUser.SuperAdminPrivilege = "N";

                    // A disabled user gets the current time as DisabledDate, which keeps it out of
                    // CountPartnerUsersEnabled and so out of later license counts.
                    if (userStatus == UserStatusEnum.Disabled)
                        partnerUser.DisabledDate = DateTime.Now;

                    // A missing login name becomes 20 random printable characters;
                    // InsertPartnerUser may still append a number if that name is taken.
                    partnerUser.LoginName = loginName.IsNullOrEmpty() ? RandomNumbers.GenPrintableRandomValue(DefaultLoginNameLength) : loginName;

                    // Encryption writes LoginPassword on partnerUser; until this call the
                    // generated or supplied password exists only in the local variable.
                    if (!EncryptUserPassword(keyManagement, partnerUser, loginPassword))
                    {
                        // Last error is already set
                        SLastError = "Error changing password. Error=" + GetLastError();
                        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                        return EnrollUserReturnCodeEnum.Failure;
                    }

                    // The partner id is set only now, just before the insert, so
                    // InsertPartnerUser's license and uniqueness checks see the real tenant.
                    partnerUser.PartnerId = partnerId;

                    // ssoIdentity must not be null: Trim would throw, and the outer catch would
                    // roll back and return Failure.
                    partnerUserSsoActivation.SSOName = ssoIdentity.Trim();

                    // Add the partner user.
                    if (!InsertPartnerUser(conn, partnerUser, partnerUserSsoActivation, byPassLicenseCheck))
                    {
                        // InsertPartnerUser has already set SLastError, so only the rollback is
                        // needed here.
                        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                        return EnrollUserReturnCodeEnum.Failure;
                    }

                    // Group membership is optional, but a named group that cannot be found fails
                    // the whole enrollment and undoes the user insert.
                    if (!groupName.IsNullOrEmpty())
                    {
                        var interfacePartnerGroups = new InterfacePartnerGroups();
                        var partnerGroups = interfacePartnerGroups.FindGroupByGroupName(conn, partnerId, groupName);
                        if (partnerGroups != null)
                        {
                            // partnerUser.Id was filled in by the insert inside InsertPartnerUser,
                            // so the link points at the new account.
                            var tPartnerGroupsUser = new TablePartnerGroupsUser
                            {
                                PartnerId = partnerId,
                                GroupId = partnerGroups.Id,
                                PartnerUserId = partnerUser.Id
                            };
                            try
                            {
                                tPartnerGroupsUser.Add(conn);
                            }
                            catch (Exception ex)
                            {
                                SLastError = "Error adding group " + groupName + ". Error=" + ex.Message;
                                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                                return EnrollUserReturnCodeEnum.Failure;
                            }
                        }
                        else
                        {
                            // Group does not exist
                            SLastError = "Error adding group " + groupName + ". Group does not exist.";
                            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                            return EnrollUserReturnCodeEnum.Failure;
                        }
                    }
                }
                else
                {
                    // Find the user
                    var findTPartnerUser = FindPartnerUser(conn, partnerId, loginName);

                    // The device-only path attaches the device to an existing account found by
                    // login name, or by SSO alias or email when configuration allows. A missing
                    // account is replaced by an empty row whose PartnerId is -1, and the device is
                    // then assigned to that row's Id.
                    if (findTPartnerUser is null)
                    {
                        // None was found, use an empty user
                        findTPartnerUser = new TablePartnerUser {PartnerId = -1};
                    }

                    // From here partnerUser is the found account, so the notifications below
                    // address that user.
                    partnerUser = findTPartnerUser;
                }

                // Device creation runs for device-only and combined enrollment, after any user
                // insert, so the user's id is known.
                if (options == (int)EnrollUserOptionsEnum.DeviceOnly || options == (int)EnrollUserOptionsEnum.UserAndDevice)
                {
                    // Add the default device.
                    var interfacePartnerSettings = new InterfacePartnerSettings();
                    // Loaded only on this path; a null result here means no notification is sent
                    // after the commit.
                    partnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerId);

                    // String parameters are converted to short for the device fields; how bad text
                    // converts is left to ConvertToInt16.
                    device = interfaceDevice.CreateDefaultDevice(conn, keyManagement, partnerId, -1, -1, deviceType.ConvertToInt16(), otpType.ConvertToInt16(), otpWindow.ConvertToInt16(),
                      otpLength.ConvertToInt16(), deviceId, otpPin, null, null, null, (short)deviceStatus, 5, mobileUsage, softTokenIssuer, softTokenUserDefinedName);

                    // Override the starting counter, if specified
                    if (startingCounter.IsNullOrEmpty())
                    {
                        // Both counters default to "0" when not supplied and are always assigned,
                        // overriding whatever CreateDefaultDevice set.
                        startingCounter = "0";
                    }
                    device.StartingCounter = startingCounter;

                    // Override the counter, if specified
                    if (counter.IsNullOrEmpty())
                    {
                        counter = "0";
                    }
                    device.NextCounter = counter;

                    // Override secretKey, if specified
                    if (!secretKey.IsNullOrEmpty())
                    {
                        // A supplied secret key replaces the generated one after passing through
                        // OathAuthenticationApi.SetData with the tenant's key management.
                        device.SecretKey = OathAuthenticationApi.SetData(keyManagement, secretKey);
                    }

                    // Set the serial number if needed
                    if (!printedSerialNumber.IsNullOrEmpty())
                    {
                        device.PrintedSerialNumber = printedSerialNumber;
                    }

                    // Set the time drift if needed
                    if (!timeDrift.IsNullOrEmpty())
                    {
                        // Time drift is changed only when the caller gives one.
                        device.TimeDrift = timeDrift.ConvertToInt16();
                    }

                    // Set the time expiration when needed
                    if (!expDate.IsNullOrEmpty())
                    {
                        try
                        {
                            // DateTime.Parse follows the server's current culture; text it rejects
                            // is ignored, leaving the expiration CreateDefaultDevice set.
                            device.SecretKeyExpiration = DateTime.Parse(expDate);
                        }
                        catch (Exception exce)
                        {
                            // ignored
                        }
                    }

                    // In the device-only path this is the found account's Id; otherwise it is the
                    // user inserted above.
                    device.AssignedPartnerUserId = partnerUser.Id;

                    // A failed device insert also undoes the user insert, since both sit in the
                    // same transaction.
                    if (!interfaceDevice.InsertDevice(conn, device))
                    {
                        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                        SLastError = interfaceDevice.GetLastError();
                        return EnrollUserReturnCodeEnum.Failure;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including the null Trim noted above, undoes every insert of this
                // call.
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                SLastError = e.Message;
                return EnrollUserReturnCodeEnum.Failure;
            }

            // Commit add
            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);

            // The commit above comes before any message is sent, so a failed notification never
            // undoes the account or device. deviceId is written back only for the device paths;
            // for user-only enrollment the caller's value is left unchanged.
            if (options == (int)EnrollUserOptionsEnum.DeviceOnly || options == (int)EnrollUserOptionsEnum.UserAndDevice)
            {
                deviceId = device.UniqueIdentifier;
            }

            // Success unless a notification below fails, which turns into SuccessEmailFailed; an
            // unknown transport falls out of the switch and keeps Success.
            var rc = EnrollUserReturnCodeEnum.Success;

            switch (notificationMethod)

            {
                case NotificationTransportEnum.None:
                    return rc;

                case NotificationTransportEnum.Email:
                    // Both email sends share this error buffer, so the second overwrites the
                    // first.
                    var lastError = string.Empty;
                    // Send the email
                    if (partnerSettings != null)
                    {
                        // partnerSettings is only loaded on device paths, so user-only enrollment
                        // sends no email at all and still returns Success. The account email goes
                        // first, and only when a user was created.
                        if (options == (int)EnrollUserOptionsEnum.UserOnly || options == (int)EnrollUserOptionsEnum.UserAndDevice)
                        {
                            // A failed account email skips the device email and reports
                            // SuccessEmailFailed.
                            if (!SendActivationEmail(conn, partnerUser, partnerSettings, device, NotificationTemplateEnum.Enroll, isPreview, ipAddressData, ref preview, ref lastError, userActivationTemplateName))
                            {
                                SLastError = lastError;
                                return EnrollUserReturnCodeEnum.SuccessEmailFailed;
                            }
                        }
                        // The device email follows on every device path; device is non-null here
                        // because partnerSettings is only set on the path that creates it.
                        if (!SendActivationEmail(conn, partnerUser, partnerSettings, device, NotificationTemplateEnum.ActivateDevice, isPreview, ipAddressData, ref preview, ref lastError, deviceActivationTemplateName))
                        {
                            SLastError = lastError;
                            return EnrollUserReturnCodeEnum.SuccessEmailFailed;
                        }
                    }

                    break;

              // SMS sends only the device activation message, and its failure is reported as
              // SuccessEmailFailed as well.
              case NotificationTransportEnum.Sms:
                // Send SMS
                if (null != partnerSettings)
                {
                  var interfacePartner = new InterfacePartner();
                  // The partner row is needed because SendActivationSms checks its SMS gateway
                  // provider; a missing partner skips the SMS without an error.
                  var partner = interfacePartner.GetPartner(conn, partnerId);
                  if (partner != null)
                  {
                    if (!SendActivationSms(conn, partnerUser, partner, partnerSettings, device, out var lastError1, deviceActivationTemplateName))
                    {
                      SLastError = lastError1;
                      return EnrollUserReturnCodeEnum.SuccessEmailFailed;
                    }
                  }
                }

                break;
            }

            return rc;
        }

        /// <summary>
        /// Find the partnerUser given the partner id and login name etc
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partnerId"></param>
        /// <param name="loginName"></param>
        /// <param name="loginPassword"></param>
        /// <returns></returns>
        public TablePartnerUser FindPartnerUser(Connection conn, int partnerId, string loginName, string loginPassword)
        {
            // On a match, SelectCheckUniqueLogonUser leaves the found account in this same object,
            // which is what the method returns.
            var tPartnerUser = new TablePartnerUser();
            var foundRecord = false;

            // The exact login name is tried first; the SSO alias only when that fails and
            // AllowLoginSsoName is on.
            if (tPartnerUser.SelectCheckUniqueLogonUser(conn, partnerId, loginName))
            {
                foundRecord = true;
            }
            else
            {
                if (SyleLioConfiguration.AllowLoginSsoName())
                {
                    var partnerUserSsoActivation = new InterfacePartnerUserSsoActivation();
                    var result = partnerUserSsoActivation.FindAccountBySsoName(conn, partnerId, loginName);
                    if (result != null)
                    {
                        // The alias row gives the user id; GetPartnerUser may return null, which
                        // counts as not found.
                        tPartnerUser = GetPartnerUser(conn, result.PartnerUserId);
                        if (tPartnerUser != null)
                        {
                            foundRecord = true;
                        }
                    }
                }
            }


            // With no password this is a plain lookup: the account is returned with no credential
            // check and no counter change, which is how ImportPartnerUsers finds duplicates.
            // Otherwise PinResetMode is first set from a missing PasswordExpirationDate.
            if (foundRecord)
            {
                // login name/alias exists
                if (loginPassword.IsNullOrEmpty())
                    return tPartnerUser;

                // determine if reset mode
                PinResetMode = !tPartnerUser.PasswordExpirationDate.HasValue;

                // validate password clear text
                if (!tPartnerUser.LoginPassword.IsNullOrEmpty())
                {
                    // Only reached when the account has a stored password; an account without one
                    // drops through to the final null.
                    var interfacePartnerSettings = new InterfacePartnerSettings();
                    // Key management and settings are both read per tenant; the settings are used
                    // only for the lockout counter.
                    var keyManagement = interfacePartnerSettings.GetKeyProviderInfo(conn, partnerId);
                    var tPartnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerId);

                    // Stays as stored when the provider is None; other providers decrypt it first.
                    var loginPasswordAlreadyDecrypted = tPartnerUser.LoginPassword;

                    // Only the local provider uses LocalDecVariableStringFromBase64; every
                    // provider other than None takes the remote call, so unlike
                    // DecryptUserPassword no provider is rejected here.
                    if (keyManagement.KeyProvider == KeyManagementProviderEnum.SyleLioLocal)
                    {
                        loginPasswordAlreadyDecrypted = keyManagement.LocalDecVariableStringFromBase64(tPartnerUser.LoginPassword);
                    }
                    else if (keyManagement.KeyProvider != KeyManagementProviderEnum.None)
                    {
                        loginPasswordAlreadyDecrypted = keyManagement.RemoteDecVariableStringFromBase64(tPartnerUser.LoginPassword);
                    }

                    // The decrypted stored text is split into format and payload; for salted
                    // formats the salt is split off as well.
                    var existingDbPassword = GetPasswordType(loginPasswordAlreadyDecrypted);
                    // This overwrites the preliminary value from the expiration date, so the
                    // stored prefix has the final say.
                    PinResetMode = existingDbPassword.PasswordFormat == PartnerUserPasswordFormatEnum.Reset;

                    if (loginPassword.IsNullOrEmpty())
                        return tPartnerUser;

                    var passwordParms = GetPasswordType(loginPassword);
                    // A stored password in reset form refuses every login here, with PinResetMode
                    // already true for the caller to read.
                    if (existingDbPassword.PasswordFormat == PartnerUserPasswordFormatEnum.Reset)
                    {
                        SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS_REST_MODE");
                        return null;
                    }

                    // the supplied password must be clear text, it is hashed the same way as the stored password
                    if (passwordParms.PasswordFormat != PartnerUserPasswordFormatEnum.PlainText)
                    {
                        // A supplied value with a recognised hash prefix is refused, so a stored
                        // hash cannot be sent in place of the password; "{pt}" or no prefix both
                        // count as plain text.
                        SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS_FORMAT_MISMATCH");
                        return null;
                    }

                    // A hashed stored value makes the clear attempt go through the same algorithm
                    // and salt. For stored "{ssha256}X", GetSshaFields split X into hash and
                    // 8-byte salt, and the attempt is hashed with that salt and base64 encoded
                    // before the comparison.
                    if (existingDbPassword.PasswordFormat != passwordParms.PasswordFormat)
                    {
                        passwordParms.PasswordText = HashLoginPasswordB64(existingDbPassword, passwordParms.PasswordText);
                    }

                    // PasswordTextEquals takes the same time wherever the texts differ; a match
                    // clears the failure counter before the account is returned.
                    if (PasswordTextEquals(existingDbPassword.PasswordText, passwordParms.PasswordText))
                    {
                        // Username/Password is OK. Reset the Count
                        ResetFailedUsernamePasswordAttempts(conn, tPartnerUser);
                        return tPartnerUser;
                    }

                  // Without tenant settings a wrong password is not counted toward lockout.
                  if (tPartnerSettings != null)
                  {
                    // Increment the count                           
                    if (IncrementFailedUsernamePasswordAttempts(conn, tPartnerUser, tPartnerSettings, null))
                    {
                      // The counter is raised with a null IpAddressData for the audit record; true
                      // means this failure reached the limit and the account is now locked.
                      SLastError = GetSystemMessage("PI_LOGIN_FAILED_ACCOUNT_LOCKED");
                      if (SLastError.IsNullOrEmpty())
                        SLastError = "Account has been locked due to too many failed login attempts. Contact your administrator.";
                      // The configured locked-account message is used, or the built-in wording
                      // when that message is blank.
                      return null;
                    }
                  }
                }
            }
            else
            {
                // login name/alias does not exist
                SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS");
            }
            // Reached for an unknown name, an account with no stored password, or a wrong password
            // that did not lock the account; only the unknown-name case sets SLastError in this
            // method.
            return null;
        }

        /// <summary>
        /// Finds the account with the login name / alias. If it exist return the account otherwise return 
        /// a new account.
        /// </summary>
        /// <returns></returns>
        public TablePartnerUser FindPartnerUser(Connection conn, int partnerId, string loginName, bool checkEmail = false)
        {
            // On a login name match this object becomes the result.
            var tPartnerUser = new TablePartnerUser();

            // A login name match wins over SSO alias and email.
            if (tPartnerUser.SelectCheckUniqueLogonUser(conn, partnerId, loginName))
            {
                return tPartnerUser;
            }

            // Try finding sso account
            if (SyleLioConfiguration.GetConfigParameterBool("Server.AllowLoginSSoName", false))
            {
                // This overload reads the "Server.AllowLoginSSoName" key directly, off by default,
                // while the password overload asks AllowLoginSsoName().
                var partnerUserSsoActivation = new InterfacePartnerUserSsoActivation();
                var result = partnerUserSsoActivation.FindAccountBySsoName(conn, partnerId, loginName);
                if (result != null)
                {
                    tPartnerUser = GetPartnerUser(conn, result.PartnerUserId);
                    if (tPartnerUser != null)
                    {
                        return tPartnerUser;
                    }
                }
            }

            // GetPartnerUser may have left tPartnerUser null, so a fresh object is made before the
            // email lookup.
            tPartnerUser = new TablePartnerUser();

            // A true checkEmail from the caller forces the email lookup; otherwise the
            // "Server.AllowEmailAsAccountAlias" setting decides, off by default.
            if (!checkEmail)
            {
                // Allows email addresses to be used for logins
                checkEmail = SyleLioConfiguration.GetConfigParameterBool("Server.AllowEmailAsAccountAlias", false);
            }

            if (!checkEmail)
            {
                // Neither switch is on, so only the login name and SSO alias were searched.
                return null;
            }

            // SelectCheckUniqueLogonUserOrEmail fills the fresh object on a match, which is then
            // returned; otherwise null.
            return tPartnerUser.SelectCheckUniqueLogonUserOrEmail(conn, partnerId, loginName) ? tPartnerUser : null;
        }

        /// <summary>
        /// Finds account with email address.
        /// </summary>
        /// <returns></returns>
        public TablePartnerUser FindPartnerUserByEmail(Connection conn, int partnerId, string emailName)
        {
            // Input rejected by IsValidSqlString gives null without setting SLastError, the same
            // result as no match.
            if (!emailName.IsValidSqlString())
            {
                return null;
            }

            var tPartnerUser = new TablePartnerUser();
            // The value is looked up with LoginByEmail as the login type.
            if (!tPartnerUser.SelectLogonUser(conn, partnerId, emailName, LoginUserTypeEnum.LoginByEmail))
            {
                return null;
            }

            return tPartnerUser;
        }

        /// <summary>
        /// Returns the account SelectLogonUserEx finds for id, or null when IsValidSqlString
        /// rejects id or nothing matches; SLastError is not set in either case.
        /// </summary>
        public TablePartnerUser FindPartnerUserByEmailOrLoginName(Connection conn, int partnerId, string id)
        {
            if (!id.IsValidSqlString())
            {
                return null;
            }

            var tPartnerUser = new TablePartnerUser();
            if (!tPartnerUser.SelectLogonUserEx(conn, partnerId, id))
            {
                tPartnerUser = null;
            }

            return tPartnerUser;
        }

        /// <summary>
        /// Find the partner user by the internal identifier.
        /// </summary>
        /// <returns></returns>
        public TablePartnerUser FindPartnerUserByIv(Connection conn, string internalId)
        {
            // Same guard as the other finders: rejected input and no match both give null.
            if (!internalId.IsValidSqlString())
            {
                return null;
            }

            var tPartnerUser = new TablePartnerUser();
            // SelectByIV takes no partner id, so the lookup is not limited to one tenant.
            if (!tPartnerUser.SelectByIV(conn, internalId))
            {
                tPartnerUser = null;
            }

            return tPartnerUser;
        }

        /// <summary>
        /// Find the partner user by the mobile number.
        /// </summary>
        /// <returns></returns>
        public TablePartnerUser FindPartnerUserByMobileNumberInternalIdNotNull(Connection conn, int partnerId, string mobile)
        {
            // The number is matched as given; EnrollUser and the import store numbers in E.164
            // form when parsing succeeds, so callers should pass that form.
            if (!mobile.IsValidSqlString())
            {
                return null;
            }

            var tPartnerUser = new TablePartnerUser();
            // Only numbers on accounts whose internal id is not null can match, as the select's
            // name states.
            if (!tPartnerUser.SelectBySmsMobileNumberInternalIdNotNull(conn, partnerId, mobile))
            {
                tPartnerUser = null;
            }

            return tPartnerUser;
        }

        /// <summary>
        /// Find the partner user by the push token.
        /// </summary>
        /// <returns></returns>
        public TablePartnerUser FindPartnerUserByPushToken(Connection conn, int partnerId, string internalId)
        {
            if (!internalId.IsValidSqlString())
            {
                return null;
            }

            var tPartnerUser = new TablePartnerUser();
            // Push tokens are matched within the given partner.
            if (!tPartnerUser.SelectByPushToken(conn, partnerId, internalId))
            {
                tPartnerUser = null;
            }

            return tPartnerUser;
        }

        /// <summary>
        /// Find the partner user by the recovery I.
        /// </summary>
        /// <returns></returns>
        public TablePartnerUser FindPartnerUserByRecoveryPassword(Connection conn, int partnerId, string recoveryId)
        {
            if (!recoveryId.IsValidSqlString())
            {
                return null;
            }

            var tPartnerUser = new TablePartnerUser();
            // Recovery ids are matched within the given partner; a failed select gives null.
            if (!tPartnerUser.SelectByRecoveryId(conn, partnerId, recoveryId))
            {
                tPartnerUser = null;
            }

            return tPartnerUser;
        }

        /// <summary>
        /// Get the partner user using the partner user's unique identifier.
        /// </summary>
        /// <returns></returns>
        public TablePartnerUser Get(int partnerUserId)
        {
            PerformHouseKeeping();

            // This overload owns its connection: it is created here and closed and disposed in
            // finally, whatever the outcome.
            Connection conn = new Connection();
            var tPartnerUser = new TablePartnerUser();

            try
            {
                tPartnerUser.Id = partnerUserId;

                // OpenConnection runs only when Connect(false) reports success; the select below
                // is attempted either way.
                if (conn.Connect(false))
                {
                    conn.OpenConnection();
                }

                // Select loads by the Id set above; false means no such account and gives null.
                if (!tPartnerUser.Select(conn, null))
                {
                    tPartnerUser = null;
                }

            }
            catch (Exception ex)
            {
                // On any exception null is returned and the error recorded; the finally block
                // still releases the connection.
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.Get()] " + ex.Message;
                tPartnerUser = null;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
            return tPartnerUser;
        }

        /// <summary>
        /// Get a partner user.
        /// </summary>
        /// <returns></returns>
        public TablePartnerUser GetPartnerUser(Connection conn, int partnerUserId)
        {
            PerformHouseKeeping();

            var tPartnerUser = new TablePartnerUser();

            try
            {
                // Uses the caller's connection and leaves it open.
                tPartnerUser.Id = partnerUserId;

                if (!tPartnerUser.Select(conn, null))
                {
                    tPartnerUser = null;
                }
            }
            catch (Exception ex)
            {
                // Null comes back both for no match and for a database error; only the error sets
                // SLastError.
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.GetPartnerList()] " + ex.Message;
                tPartnerUser = null;
            }
            return tPartnerUser;
        }

        /// <summary>
        /// Get list of all email addresses matching user search criteria
        /// </summary>
        /// <returns></returns>
        public DataSet GetPartnerUserAdminList(Connection conn)
        {
            PerformHouseKeeping();

            // Spans every tenant: any row whose Admin or Super Admin Privilege is 'Y', in either
            // case, and has an email; DISTINCT drops repeated addresses.
            var filter = "SELECT DISTINCT Email FROM [PartnerUser] WHERE (UPPER([Admin Privilege]) = 'Y' OR UPPER([Super Admin Privilege]) = 'Y') AND Email IS NOT NULL";

            var tPartnerUser = new TablePartnerUser();

            DataSet dsEmailAddresses = null;
            try
            {
                // The data set stays null when the query fails, with SLastError set.
                dsEmailAddresses = tPartnerUser.GetDataSet(conn, filter);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.GetPartnerUserAdminList()] " + ex.Message;
            }
            return dsEmailAddresses;
        }

        /// <summary>
        /// Get a list of partner users using a filter.
        /// </summary>
        /// <returns></returns>
        public DataSet GetPartnerUserList(Connection conn, string filter)
        {
            PerformHouseKeeping();

            var tPartnerUser = new TablePartnerUser();

            DataSet dsPartnerUser = null;
            try
            {
                // The filter text is handed to GetDataSet unchanged; building it is up to the
                // caller.
                dsPartnerUser = tPartnerUser.GetDataSet(conn, filter);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.GetPartnerUserList()] " + ex.Message;
            }
            return dsPartnerUser;
        }

        /// <summary>
        /// Get a list of partner users.
        /// </summary>
        /// <returns></returns>
        public DataSet GetPartnerUsers(int partnerId)
        {
            PerformHouseKeeping();

            var tPartnerUser = new TablePartnerUser();

            DataSet dsPartnerUser = null;
            try
            {
                // No connection is passed; the partner id is all GetDataSet receives. Null is
                // returned on failure with SLastError set.
                dsPartnerUser = tPartnerUser.GetDataSet(partnerId);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.GetPartnerUsers()] " + ex.Message;
            }
            return dsPartnerUser;
        }

        /// <summary>
        /// Parse the supplied user password.
        /// </summary>
        /// <param name="password">A base64 string encoded by the {xxxx} format.</param>
        /// <returns>Password Text coded with the correct password format.</returns>
        public PartnerUserPassword GetPasswordType(string password)
        {
            // password must not be null: Trim runs outside the try, so a null throws to the
            // caller.
            password = password.Trim();

            try
            {
                // Prefixes match only at position 0 and ignore case under the current culture, so
                // "{PT}secret" and "{pt}secret" both give PlainText "secret".
                if (password.IndexOf(PartnerUserPassword.Pt, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    password = password.Remove(0, PartnerUserPassword.Pt.Length);
                    return new PartnerUserPassword(password, PartnerUserPasswordFormatEnum.PlainText);
                }

                // Reset keeps its prefix in the text, unlike every other format; callers test only
                // PasswordFormat.
                if (password.IndexOf(PartnerUserPassword.Reset, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return new PartnerUserPassword(password, PartnerUserPasswordFormatEnum.Reset);
                }

                // Salted formats hand the rest of the text to GetSshaFields, which splits hash and
                // salt; invalid base64 throws into the catch below.
                if (password.IndexOf(PartnerUserPassword.Ssha256, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    password = password.Remove(0, PartnerUserPassword.Ssha256.Length);
                    return GetSshaFields(password, PartnerUserPasswordFormatEnum.Ssha256);
                }

                if (password.IndexOf(PartnerUserPassword.Ssha384, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    password = password.Remove(0, PartnerUserPassword.Ssha384.Length);
                    return GetSshaFields(password, PartnerUserPasswordFormatEnum.Ssha384);
                }

                if (password.IndexOf(PartnerUserPassword.Ssha512, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    password = password.Remove(0, PartnerUserPassword.Ssha512.Length);
                    return GetSshaFields(password, PartnerUserPasswordFormatEnum.Ssha512);
                }

                // Unsalted hashes keep the base64 payload as given. "{ssha…}" and "{sha…}" differ
                // at the third character, so the order of the tests between them does not change
                // the result.
                if (password.IndexOf(PartnerUserPassword.Sha256, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    password = password.Remove(0, PartnerUserPassword.Sha256.Length);
                    return new PartnerUserPassword(password, PartnerUserPasswordFormatEnum.Sha256);
                }

                if (password.IndexOf(PartnerUserPassword.Sha384, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    password = password.Remove(0, PartnerUserPassword.Sha384.Length);
                    return new PartnerUserPassword(password, PartnerUserPasswordFormatEnum.Sha384);
                }

                if (password.IndexOf(PartnerUserPassword.Sha512, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    password = password.Remove(0, PartnerUserPassword.Sha512.Length);
                    return new PartnerUserPassword(password, PartnerUserPasswordFormatEnum.Sha512);
                }

                if (password.IndexOf(PartnerUserPassword.Md5, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    password = password.Remove(0, PartnerUserPassword.Md5.Length);
                    return new PartnerUserPassword(password, PartnerUserPasswordFormatEnum.Md5);
                }
            }
            catch (Exception ex)
            {
                // continue
            }

            // Unknown or absent prefixes mean plain text. After a caught exception the text is
            // what remained once the prefix was cut off, so "{ssha256}!!" gives PlainText "!!".
            return new PartnerUserPassword(password, PartnerUserPasswordFormatEnum.PlainText);
        }

        /// <summary>
        /// Get the daily server report user counts.
        /// </summary>
        /// <returns></returns>
        public DataSet GetUserCounts(int partnerId, DateTime mondayStart, DateTime monthStart)
        {
            // Only used to run the statement through GetDataSet.
            var tPartnerUser = new TablePartnerUser();

            // Last week the starts at Monday.
            var lastWeekBegin = mondayStart.AddDays(-7);

            // Eight counts for one partner are computed in one round trip, "last week" running
            // from seven days before mondayStart to mondayStart with both ends included. Argument
            // {0} is the partner id, {1} and {5} mondayStart, {2}/{3} and {6}/{7} the last-week
            // bounds, {4} and {8} monthStart. Enabled counts filter on Created Date with no
            // Disabled Date; disabled counts filter on Disabled Date itself. PartnerUserCount
            // counts enabled users only. Dates are formatted yyyy-MM-dd, so times are dropped.
            var sqlStatement = string.Format(@"DECLARE @PartnerUserTable TABLE (PartnerUserCount INT, 
							                             EnabledPartnerUserCountThisWeek INT, 
							                             EnabledPartnerUserCountLastWeek INT,
								                         EnabledPartnerUserCountThisMonth INT,
								                         DisabledPartnerUserCount INT,
								                         DisabledPartnerUserCountThisWeek INT,
								                         DisabledPartnerUserCountLastWeek INT,
								                         DisabledPartnerUserCountThisMonth INT);

                        WITH PartnerUserCTE(
                             [Created Date]
	                        ,[Disabled Date]
                        )
                        AS
                        (
                            SELECT [Created Date]
                                  ,[Disabled Date]
                            FROM [dbo].[PartnerUser]
                            WHERE [partnerUser].[Partner Id] = {0}
                        )

                        INSERT INTO @PartnerUserTable (PartnerUserCount,
							                           EnabledPartnerUserCountThisWeek,
							                           EnabledPartnerUserCountLastWeek,
							                           EnabledPartnerUserCountThisMonth,
							                           DisabledPartnerUserCount,
							                           DisabledPartnerUserCountThisWeek,
							                           DisabledPartnerUserCountLastWeek,
							                           DisabledPartnerUserCountThisMonth)
                        SELECT 
	                        (SELECT Count(*) 
	                         FROM PartnerUserCTE partnerUserTable
	                         WHERE partnerUserTable.[Disabled Date] IS NULL),
	                        (SELECT Count(*) 
	                         FROM PartnerUserCTE partnerUserTable
	                         WHERE partnerUserTable.[Disabled Date] IS NULL AND partnerUserTable.[Created Date] >= '{1:yyyy-MM-dd}'),
	                        (SELECT Count(*) 
	                         FROM PartnerUserCTE partnerUserTable
	                         WHERE partnerUserTable.[Disabled Date] IS NULL AND (partnerUserTable.[Created Date] >= '{2:yyyy-MM-dd}' AND partnerUserTable.[Created Date] <= '{3:yyyy-MM-dd}')),
	                        (SELECT Count(*) 
	                         FROM PartnerUserCTE partnerUserTable
	                         WHERE partnerUserTable.[Disabled Date] IS NULL AND partnerUserTable.[Created Date] >= '{4:yyyy-MM-dd}'),
	                        (SELECT Count(*) 
	                         FROM PartnerUserCTE partnerUserTable
	                         WHERE partnerUserTable.[Disabled Date] IS NOT NULL),
	                        (SELECT Count(*) 
	                         FROM PartnerUserCTE partnerUserTable
	                         WHERE partnerUserTable.[Disabled Date] IS NOT NULL AND partnerUserTable.[Disabled Date] >= '{5:yyyy-MM-dd}'),
	                        (SELECT Count(*) 
	                         FROM PartnerUserCTE partnerUserTable
	                         WHERE partnerUserTable.[Disabled Date] IS NOT NULL AND (partnerUserTable.[Disabled Date] >= '{6:yyyy-MM-dd}' AND partnerUserTable.[Disabled Date] <= '{7:yyyy-MM-dd}')),
	                        (SELECT Count(*) 
	                         FROM PartnerUserCTE partnerUserTable
	                         WHERE partnerUserTable.[Disabled Date] IS NOT NULL AND partnerUserTable.[Disabled Date] >= '{8:yyyy-MM-dd}')

                        SELECT * FROM @PartnerUserTable
                        ", partnerId, mondayStart, lastWeekBegin, mondayStart, monthStart, mondayStart, lastWeekBegin, mondayStart, monthStart);

            // The single result row comes back in a table named Users.
            return tPartnerUser.GetDataSet(sqlStatement, "Users");
        }

        /// <summary>
        /// Import device for a partner into the database.
        /// </summary>
        public InterfaceDevice.ImportDeviceStats ImportPartnerUsers(Connection conn, KeyManagement keyManagement, TablePartnerUser currentUser, int partnerId, int groupId, DataTable alImportDataFullDataTable,
            ArrayList alImportDataMap, ImportResults importErrorMap, bool ignoreFirstRecord, bool sendAccountInfo, bool sendDeviceCode, NotificationTransportEnum transport, TableDevice deviceTemplate, bool allowErrors, bool mergeDuplicateUsers,
            IpAddressData ipAddressData,
            string userActivationTemplateName = null,
            string deviceActivationTemplateName = null)
        {
            // One link row object serves every imported row; its three ids are overwritten before
            // each Add.
            var tPartnerGroupsUserGroupId = new TablePartnerGroupsUser();

            // One SSO activation object is shared by all rows: SSOName is set only when a row has
            // an SSO column, and InsertPartnerUser rewrites its user id, partner id and unique id
            // on each insert.
            var tPartnerUserSso = new TablePartnerUserSSOActivation();

            var retData = new InterfaceDevice.ImportDeviceStats();

            // Result texts are fetched once and reused for every row of the result map.
            var unknownUserString = GetSystemMessage("PI_PARTNERUSER_IMPORT_RESULT_ERROR");
            var addSucccessString = GetSystemMessage("PI_PARTNERUSER_IMPORT_RESULT_SUCCESS_ADD");
            var updSucccessString = GetSystemMessage("PI_PARTNERUSER_IMPORT_RESULT_SUCCESS_UPD");

            // Recorded in the stats before any check, so they are present even when the run stops
            // early.
            retData.OptionSendEmail = (sendAccountInfo | sendDeviceCode);
            retData.OptionCommitWithErrors = allowErrors;

            var generateSoftwareToken = false;
            var batchId = 0;
            var deviceOtpLocked = false;
            var includesUserMobilePhoneData = false;
            // The column map is scanned only when notifications are requested, to make sure the
            // chosen transport has a source column.
            if (sendAccountInfo | sendDeviceCode)
            {
                foreach (TABLE_ENUM i in alImportDataMap)
                {
                    if (i == TABLE_ENUM.SEND_ACT_CELLPHONE)
                    {
                        includesUserMobilePhoneData = true;
                    }

                    if (i == TABLE_ENUM.SEND_ACT_EMAIL)
                    {
                        // deviceOtpLocked is set when the map contains SEND_ACT_EMAIL; only the
                        // email check below reads it.
                        deviceOtpLocked = true;
                    }
                }

                // Both transport checks return before any transaction begins, with
                // UnexpectedException set and nothing written.
                if (transport == NotificationTransportEnum.Email && !deviceOtpLocked)
                {
                    retData.UnexpectedException = true;
                    SLastError = GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_NO_EMAIL_COLUMN");
                    return retData;
                }

                if (transport == NotificationTransportEnum.Sms && !includesUserMobilePhoneData)
                {
                    retData.UnexpectedException = true;
                    SLastError = GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_NO_CELLPHONE_COLUMN");
                    return retData;
                }
            }

            // Device with an OTP type need a batch id
            if (deviceTemplate.DeviceType == (short)DeviceTypeEnum.Desktop || deviceTemplate.DeviceType == (short)DeviceTypeEnum.R_Series ||
                deviceTemplate.DeviceType == (short)DeviceTypeEnum.AndroidMobileAuth || deviceTemplate.DeviceType == (short)DeviceTypeEnum.ReactiveTexting ||
                deviceTemplate.DeviceType == (short)DeviceTypeEnum.SureVVmobileID || deviceTemplate.DeviceType == (short)DeviceTypeEnum.ActiveTexting ||
                deviceTemplate.DeviceType == (short)DeviceTypeEnum.NymiAndroidMobileAuth)
            {
                // Only these device types get a new device generated for each row; deviceTemplate
                // must be non-null because its type is read unconditionally.
                generateSoftwareToken = true;
            }

            // The transaction is begun first in the try; every user, group link, device and batch
            // written below sits in it, and whether it commits is decided after the last row.
            try
            {
                // Commit at the end.
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

                // A batch row is created only when devices will be generated, and its id goes into
                // each of them.
                if (generateSoftwareToken)
                {
                    // Create a batch id
                    var interfaceBatch = new InterfaceBatch();
                    // One timestamp fills all four batch dates.
                    var now = DateTime.Now;
                    var tBatch = new TableBatch
                    {
                        CreatedOn = now,
                        LastUpdated = now,
                        FinishDate = now,
                        StartDate = now,
                        PartnerId = partnerId,
                        Description = GetSystemMessage("PI_PARTNERUSER_IMPORT_BATCH_DESCRIPTION")
                    };

                    // The importing user's name is recorded on the batch only when a current user
                    // is given.
                    if (currentUser != null)
                    {
                        tBatch.LastUpdatedByFirstName = currentUser.FirstName;
                        tBatch.LastUpdatedByLastName = currentUser.LastName;
                    }

                    // A failed batch insert aborts the import before any row is read.
                    if (!interfaceBatch.InsertBatch(conn, tBatch))
                    {
                        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                        retData.UnexpectedException = true;
                        SLastError = interfaceBatch.GetLastError();
                        return retData;
                    }

                    batchId = tBatch.Id;
                }


                // One device interface serves every row, and its GetLastError feeds the per-row
                // error messages.
                var interfaceDevice = new InterfaceDevice();

                // Go through all the rows and insert into user and device.
                foreach (DataRow dr in alImportDataFullDataTable.Select("selected=true"))
                {
                    // Only rows whose "selected" column is true are imported; others are skipped
                    // with no result entry. tDevice is the TablePartnerUser built from this row;
                    // the device itself is tokenTemplate.
                    var tDevice = new TablePartnerUser();
                    TableDevice tokenTemplate = null;
                    if (generateSoftwareToken)
                    {
                        // A new device per row, built from the template with the batch id, status
                        // 0 and the default TOTP drift units; its owner, PIN and alias are filled
                        // in after the user is saved.
                        tokenTemplate = interfaceDevice.CreateDefaultDevice(conn, keyManagement, partnerId, batchId, -1, deviceTemplate.DeviceType,
                          (short)deviceTemplate.OTPType, deviceTemplate.OTPWindowSize.Value, (short)deviceTemplate.OTPLength, null, deviceTemplate.PIN, deviceTemplate.Manufacturer,
                          deviceTemplate.ManufacturingDate, deviceTemplate.DeviceVersion, 0, (short)Util.GetDefaultTotpTokenDriftUnits(), deviceTemplate.MobileUsage,
                          deviceTemplate.MobileTokenIssuerName, deviceTemplate.TokenAlias);
                    }

                    tDevice.PartnerId = partnerId;

                    string iv = null;
                    string alias = string.Empty;
                    string printedSerialNumber = null;
                    var invalidData = false;
                    // Incremented before each read, so map entry n reads column n of the row and
                    // column 0 is never read; a map of FIRSTNAME then SEND_ACT_EMAIL reads columns
                    // 1 and 2.
                    var fieldIndex = 0;

                    foreach (TABLE_ENUM importColumn in alImportDataMap)
                    {
                        var importValue = string.Empty;

                        fieldIndex++;
                        // A DataRow returns DBNull.Value rather than null for an empty cell, and
                        // its ToString is empty, so such cells import as "".
                        if (dr[fieldIndex] != null)
                        {
                            // Trimming happens before double quotes become spaces, so a value
                            // written as "Ann" with surrounding quotes becomes " Ann " with both
                            // spaces kept.
                            importValue = dr[fieldIndex].ToString().Trim().Replace('\"', ' ');
                        }

                        // Every column follows one pattern: an over-long value adds a result row
                        // naming the column, its length, its limit and the value, marks the row
                        // invalid and stops reading the rest of the row.
                        if (importColumn == TABLE_ENUM.FIRSTNAME)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.FirstName, importValue))
                            {
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Invalid Field Size",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.FirstName.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.FirstName).ToString())
                                        .Replace("%4", importValue));
                                invalidData = true;
                                break;
                            }

                            // GetTrimmedField only turns null or empty into ""; the value was
                            // already trimmed above.
                            tDevice.FirstName = GetTrimmedField(importValue);
                        }
                        else if (importColumn == TABLE_ENUM.LASTNAME)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.LastName, importValue))
                            {
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Invalid Field Size",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.LastName.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.LastName).ToString())
                                        .Replace("%4", importValue));
                                invalidData = true;
                                break;
                            }

                            tDevice.LastName = GetTrimmedField(importValue);
                        }
                        else if (importColumn == TABLE_ENUM.USERNAME)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.Username, importValue))
                            {
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Invalid Field Size",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.Username.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.Username).ToString())
                                        .Replace("%4", importValue));
                                invalidData = true;
                                break;
                            }

                            tDevice.LoginName = GetTrimmedField(importValue);
                        }
                        else if (importColumn == TABLE_ENUM.PASSWORD)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.Password, importValue))
                            {
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Invalid Field Size",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.Password.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.Password).ToString())
                                        .Replace("%4", importValue));
                                invalidData = true;
                                break;
                            }

                            // Kept in clear text until the provider encryption further down.
                            tDevice.LoginPassword = GetTrimmedField(importValue);
                        }
                        else if (importColumn == TABLE_ENUM.SEND_ACT_CELLPHONE)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.CellPhone, importValue))
                            {
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Invalid Field Size",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.CellPhone.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.CellPhone).ToString())
                                        .Replace("%4", importValue));
                                invalidData = true;
                                break;
                            }


                            // Required, so make sure the field is populated
                            importValue = importValue.Trim();
                            // The cell phone is required whenever its column is mapped; an empty
                            // cell invalidates the row.
                            if (importValue.IsNullOrEmpty())
                            {
                                // Missing cell phone
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Cell Phone",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("FormatBadImportFieldCellPhoneEmpty"));
                                invalidData = true;
                                break;
                            }

                            // Parsed with "US" as the default region; unlike EnrollUser, an
                            // unparseable number rejects the row instead of keeping the raw text.
                            var (pn, error, fallbackCandidate) = PhoneNumber.TryCreate(importValue, "US");
                            if (pn == null)
                            {
                                // Invalid cell phone
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Cell Phone",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("frmTitlePartnerUserDetailUpdate_aspxMsgInvalidCellPhone"));
                                invalidData = true;
                                break;
                            }

                            // Only a parsed number gets here, so the stored value is always the
                            // E.164 form.
                            tDevice.CellPhone = pn?.E164;
                        }
                        else if (importColumn == TABLE_ENUM.SEND_ACT_EMAIL)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.Email, importValue))
                            {
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Invalid Field Size",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.Email.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.Email).ToString())
                                        .Replace("%4", importValue));
                                invalidData = true;
                                break;
                            }

                            // Required, so make sure the field is populated
                            importValue = importValue.Trim();
                            // The email is required whenever its column is mapped and must also
                            // pass IsEmailValid.
                            if (importValue.IsNullOrEmpty())
                            {
                                // Missing Email Address
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Email Address",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("FormatBadImportFieldEmailAddressEmpty"));
                                invalidData = true;
                                break;
                            }

                            if (!importValue.IsEmailValid())
                            {
                                // Invalid Email Address
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Email Address",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("FormatBadImportFieldEmailAddressError").Replace("%1", importValue));
                                invalidData = true;
                                break;
                            }

                            // Emails are stored lowercased.
                            tDevice.Email = GetTrimmedField(importValue.ToLower());
                        }
                        else if (importColumn == TABLE_ENUM.PIN)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.Pin, importValue))
                            {
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Invalid Field Size",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.Pin.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.Pin).ToString())
                                        .Replace("%4", importValue));
                                invalidData = true;
                                break;
                            }

                            // The PIN column goes to iv and is later copied, cut to 50 characters,
                            // onto the generated device.
                            iv = importValue;
                        }
                        else if (importColumn == TABLE_ENUM.ALIAS)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.TokenAlias, importValue))
                            {
                                importErrorMap.addRow(unknownUserString,
                                    -1,
                                    "Invalid Field Size",
                                    -1,
                                    string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.TokenAlias.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.TokenAlias).ToString())
                                        .Replace("%4", importValue));
                                invalidData = true;
                                break;
                            }

                            // The alias is applied only to a generated device, after the user is
                            // saved.
                            alias = importValue;
                        }
                        else if (importColumn == TABLE_ENUM.SSOID)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.SsoName, importValue))
                            {
                                importErrorMap.addRow(unknownUserString, -1, "Invalid Field Size", -1, string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.SsoName.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.SsoName).ToString())
                                        .Replace("%4", importValue));
                                invalidData = true;
                                break;
                            }

                            // Written to the shared SSO object that the next InsertPartnerUser
                            // call uses.
                            tPartnerUserSso.SSOName = GetTrimmedField(importValue);
                        }
                        else if (importColumn == TABLE_ENUM.SERIALNUMBER)
                        {
                            if (!CheckImportFieldLength(UserImportColumnsEnum.SerialNumber, importValue))
                            {
                                importErrorMap.addRow(unknownUserString, -1, "Invalid Field Size", -1, string.Empty,
                                    GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                                        .Replace("%1", UserImportColumnsEnum.SerialNumber.ToString())
                                        .Replace("%2", importValue.Length.ToString())
                                        .Replace("%3", GetMaxImportFieldSize(UserImportColumnsEnum.SerialNumber).ToString())
                                        .Replace("%4", importValue));
                                retData.UserAddErrorCount++;
                                invalidData = true;
                                break;
                            }

                            // A serial number is kept only when the template type is None, which
                            // switches this row from creating a device to assigning an existing
                            // one.
                            if (deviceTemplate.DeviceType == (short)DeviceTypesEnum.None)
                            {
                                printedSerialNumber = importValue;
                            }
                        }
                    }

                    // A row with no first name, last name, login name or email is reported as
                    // empty and skipped; this test runs before the invalidData check.
                    if (tDevice.FirstName.IsNullOrEmpty() && tDevice.LastName.IsNullOrEmpty() && tDevice.LoginName.IsNullOrEmpty() && tDevice.Email.IsNullOrEmpty())
                    {
                        importErrorMap.addRow(unknownUserString, -1, "Missing", -1, string.Empty, GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_EMPTY"));
                        retData.UserAddErrorCount++;
                        continue;
                    }

                    // Rows with a field error were already reported inside the column loop; only
                    // the error count is raised here.
                    if (invalidData)
                    {
                        // Discard the invalid row, record has already been flagged
                        retData.UserAddErrorCount++;
                        continue;
                    }

                    // Every imported user gets the partner's time zone, read again for each row.
                    tDevice.TimeZone = Util.GetPartnerTimeZone(conn, partnerId);

                    // Imported users never receive admin or super admin rights.
                    tDevice.AdminPrivilege = "N";
                    tDevice.SuperAdminPrivilege = "N";

                    var generatePassword = tDevice.LoginPassword.IsNullOrEmpty();
                    if (!generatePassword)
                    {
                        if (tDevice.LoginPassword.IsNullOrEmpty())
                        {
                            generatePassword = true;
                        }
                    }


                    // Missing passwords are generated: with reset PINs allowed, a PIN of the
                    // configured length with letters or digits only according to the allow-alpha
                    // setting, otherwise a DefaultPasswordLength character password.
                    if (generatePassword)
                    {
                        if (Util.IsVpnResetPinAllowed())
                        {
                            // Generate pin
                            var minPasswordLength = Util.GetVpnResetPinLength();
                            tDevice.LoginPassword = Util.GetVpnResetPinAllowAlpha() ? Util.GenerateStrongPassword(minPasswordLength, true) : Util.GenerateStrongNumericPassword(minPasswordLength);
                        }
                        else
                        {
                            // Generate password
                            tDevice.LoginPassword = Util.GenerateStrongPassword(DefaultPasswordLength, true);
                        }
                    }

                    // The provider switch mirrors EncryptUserPassword, except that an unknown
                    // provider throws, which the outer catch turns into a rollback of the whole
                    // import.
                    var encryptedPassword = tDevice.LoginPassword;

                    switch (keyManagement.KeyProvider)
                    {
                        case KeyManagementProviderEnum.SyleLioLocal:
                            encryptedPassword = keyManagement.LocalEncVariableStringDataToBase64(encryptedPassword);
                            break;

                      case KeyManagementProviderEnum.Kms:
                      case KeyManagementProviderEnum.SyleLio:
                      case KeyManagementProviderEnum.SafeNet:
                      case KeyManagementProviderEnum.FutureEx:
                      case KeyManagementProviderEnum.nCipher:
                      case KeyManagementProviderEnum.Townsend:
                      case KeyManagementProviderEnum.CloudHsm:
                          encryptedPassword = keyManagement.RemoteEncVariableStringDataToBase64(encryptedPassword);
                          break;

                        case KeyManagementProviderEnum.None:
                            break;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    tDevice.LoginPassword = encryptedPassword;

                    // A missing login name becomes a generated DefaultPasswordLength character
                    // string; InsertPartnerUser may still append a number.
                    if (tDevice.LoginName.IsNullOrEmpty())
                        tDevice.LoginName = Util.GenerateStrongPassword(DefaultPasswordLength, false);

                    var returnResult = false;
                    TablePartnerUser tPartnerUsers = null;

                    var duplicateFound = false;
                    // With merging on, the login name is looked up through the password overload
                    // of FindPartnerUser with a null password, which returns the account without a
                    // credential check.
                    if (mergeDuplicateUsers)
                    {
                        // See if this is a duplicate user
                        tPartnerUsers = FindPartnerUser(conn, partnerId, tDevice.LoginName, null);
                        if (tPartnerUsers != null)
                        {
                            // duplicate, update the fields requested
                            if (!tDevice.FirstName.IsNullOrEmpty())
                            {
                                // Only non-empty imported values overwrite the existing account's
                                // names, phone and email.
                                tPartnerUsers.FirstName = tDevice.FirstName;
                            }

                            if (!tDevice.LastName.IsNullOrEmpty())
                            {
                                tPartnerUsers.LastName = tDevice.LastName;
                            }

                            // The existing account's password is replaced by this row's encrypted
                            // one whenever the existing account already has a password; by now the
                            // row always has one, supplied or generated.
                            if (!tPartnerUsers.LoginPassword.IsNullOrEmpty())
                            {
                                tPartnerUsers.LoginPassword = tDevice.LoginPassword;
                            }

                            if (!tDevice.CellPhone.IsNullOrEmpty())
                            {
                                tPartnerUsers.CellPhone = tDevice.CellPhone;
                            }

                            if (!tDevice.Email.IsNullOrEmpty())
                            {
                                tPartnerUsers.Email = tDevice.Email;
                            }


                            duplicateFound = true;
                        }
                    }

                    var returnPartnerUserId = -1;

                    string userFullName;

                    if (duplicateFound)
                    {
                        // For merged users the existing account's id and names are used in the
                        // results; the update skips the SSO row and passes false, so it joins the
                        // import transaction.
                        returnPartnerUserId = tPartnerUsers.Id;
                        userFullName = Util.CreateFullUserName(tPartnerUsers.FirstName, tPartnerUsers.LastName);

                        // Do not do anything with sso id, we can't merge different incoming sso ids with the user
                        returnResult = UpdatePartnerUser(conn, tPartnerUsers, null, false);

                        // An account with no first or last name is shown by its login name in the
                        // results.
                        if (userFullName.Trim().IsNullOrEmpty())
                        {
                            userFullName = tPartnerUsers.LoginName;
                        }
                    }
                    else
                    {
                        userFullName = Util.CreateFullUserName(tDevice.FirstName, tDevice.LastName);
                        // New users go through InsertPartnerUser with the license check on, so
                        // once a tenant or server limit is reached every further new row fails
                        // with that message.
                        returnResult = InsertPartnerUser(conn, tDevice, tPartnerUserSso, false);
                        if (returnResult)
                        {
                            // tDevice.Id was filled by the insert; on failure the id stays -1 in
                            // the result row.
                            returnPartnerUserId = tDevice.Id;
                        }


                        if (userFullName.Trim().IsNullOrEmpty())
                        {
                            userFullName = tDevice.LoginName;
                        }
                    }

                    // A failed insert or update is reported with whatever SLastError holds, and
                    // the row is skipped.
                    if (!returnResult)
                    {
                        importErrorMap.addRow(unknownUserString, returnPartnerUserId, userFullName, -1, string.Empty, SLastError);
                        retData.UserAddErrorCount++;
                        continue;
                    }

                    // -1 means no group; otherwise the user is linked, and a link failure skips
                    // device work for this row while the user stays in the transaction.
                    if (groupId != -1)
                    {
                        tPartnerGroupsUserGroupId.PartnerId = partnerId;
                        tPartnerGroupsUserGroupId.GroupId = groupId;
                        tPartnerGroupsUserGroupId.PartnerUserId = returnPartnerUserId;
                        try
                        {
                            tPartnerGroupsUserGroupId.Add(conn);
                        }
                        catch (Exception ex)
                        {
                            importErrorMap.addRow(unknownUserString, returnPartnerUserId, userFullName, -1, "", ex.Message);
                            retData.UserAddErrorCount++;
                            continue;
                        }
                    }

                    // Add device

                    if (printedSerialNumber.IsNullOrEmpty())
                    {
                        // Using a template to create device...update with extra values

                        if (tokenTemplate != null)
                        {
                            // The generated device is assigned to the saved or merged account.
                            tokenTemplate.AssignedPartnerUserId = returnPartnerUserId;

                            if (!iv.IsNullOrEmpty())
                            {
                                // The PIN is cut to 50 characters, the same limit the import
                                // applies to the PIN column.
                                tokenTemplate.PIN = iv.Length > 50 ? iv.Substring(0, 50) : iv;
                            }

                            if (!alias.IsNullOrEmpty())
                            {
                                tokenTemplate.TokenAlias = alias;
                            }

                            // Table tokens get a 5 by 8 grid, so 40 positions are generated, the
                            // row header text is set, and the OTP type is forced to TimeBased.
                            if (tokenTemplate.DeviceType == (short)DeviceTypeEnum.R_TableToken)
                            {
                                // Use the default size
                                tokenTemplate.MatrixRows = 5;
                                tokenTemplate.MatrixColumns = 8;
                                tokenTemplate.MatrixRowHeader = "ABCDEFG";
                                tokenTemplate.MatrixCardValue = Util.GenerateStrongMatrixPositions((short)(tokenTemplate.MatrixRows.Value * tokenTemplate.MatrixColumns.Value));
                                tokenTemplate.OTPType = (short)OTPTypeEnum.TimeBased;
                            }

                            // A device insert failure is reported and counted, but the user
                            // written above stays in the transaction.
                            if (!interfaceDevice.InsertDevice(conn, tokenTemplate))
                            {
                                importErrorMap.addRow(unknownUserString, returnPartnerUserId, userFullName, -1, tokenTemplate.PrintedSerialNumber, interfaceDevice.GetLastError());
                                retData.UserAddErrorCount++;
                                continue;
                            }
                            else
                            {
                                // The result row carries the new device id;
                                // SendPartnerUserLoginEmail later reads PartnerUserId and DeviceId
                                // from these rows.
                                importErrorMap.addRow(addSucccessString, returnPartnerUserId, userFullName, tokenTemplate.Id, tokenTemplate.PrintedSerialNumber, string.Empty);
                                retData.UserAddSuccessCount++;
                            }
                        }
                        else
                        {
                            // No device for this row: the result only tells whether the user was
                            // added or merged.
                            if (!duplicateFound)
                            {
                                importErrorMap.addRow(addSucccessString, returnPartnerUserId, userFullName, -1, null, null);
                                retData.UserAddSuccessCount++;
                            }
                            else
                            {
                                // No device, but user was merged
                                importErrorMap.addRow(updSucccessString, returnPartnerUserId, userFullName, -1, null, null);
                                retData.UserAddDuplicateCount++;
                            }
                        }
                    }
                    else
                    {
                        // Using an existing device, assign it to the user
                        int findUserId;
                        int findPartnerUserPartnerId;
                        // The existing device must be checked against the account it will go to,
                        // the merged one or the new one.
                        if (duplicateFound)
                        {
                            findUserId = tPartnerUsers.Id;
                            findPartnerUserPartnerId = tPartnerUsers.PartnerId;
                        }
                        else
                        {
                            findUserId = tDevice.Id;
                            findPartnerUserPartnerId = tDevice.PartnerId;
                        }

                        // Looked up by printed serial number alone; the partner comparison below
                        // then limits it to this tenant.
                        var findDevice = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, printedSerialNumber);
                        var errorString = string.Empty;

                        if (findDevice != null)
                        {
                            // A device of another tenant, or with no tenant, gets the not-found
                            // message; commas in the message are replaced with spaces.
                            if (findDevice.PartnerId == null || findDevice.PartnerId != findPartnerUserPartnerId)
                            {
                                errorString = GetSystemMessage("PI_PARTNERUSER_IMPORT_DEVICE_NOT_FOUND").Replace("%1", printedSerialNumber).Replace(",", " ");
                            }
                            else
                            {
                                // A device already assigned to a different user is refused; the
                                // message names that user, or leaves the name blank when the user
                                // cannot be loaded.
                                if (findDevice.AssignedPartnerUserId.HasValue && findDevice.AssignedPartnerUserId != findUserId)
                                {
                                    var findPartnerUser = GetPartnerUser(conn, findDevice.AssignedPartnerUserId.Value);
                                    var existbyName = string.Empty;
                                    if (findPartnerUser != null)
                                    {
                                        existbyName = Util.CreateFullUserName(findPartnerUser.FirstName, findPartnerUser.LastName);
                                    }

                                    errorString = GetSystemMessage("PI_PARTNERUSER_IMPORT_DEVICE_ALREADY_ASSIGNED").Replace("%1", printedSerialNumber).Replace(",", " ").Replace("%2", existbyName);
                                }
                            }
                        }
                        else
                        {
                            errorString = GetSystemMessage("PI_PARTNERUSER_IMPORT_DEVICE_NOT_FOUND").Replace("%1", printedSerialNumber).Replace(",", " ");
                        }

                        if (!errorString.IsNullOrEmpty())
                        {
                            importErrorMap.addRow(unknownUserString, returnPartnerUserId, userFullName, -1, printedSerialNumber, errorString);
                            retData.UserAddErrorCount++;
                            continue;
                        }

                        // Assigns a SN present in the system to this acct
                        findDevice.AssignedPartnerUserId = findUserId;
                        // The existing device moves to this account with its status reset to New;
                        // UpdateDeviceNoNewTran keeps the change inside the import transaction.
                        findDevice.Status = (short)DeviceEnabledStatusEnum.New;

                        if (!interfaceDevice.UpdateDeviceNoNewTran(conn, findDevice))
                        {
                            importErrorMap.addRow(unknownUserString, returnPartnerUserId, userFullName, findDevice.Id, findDevice.PrintedSerialNumber, interfaceDevice.GetLastError());
                            retData.UserAddErrorCount++;
                        }
                        else
                        {
                            if (!duplicateFound)
                            {
                                importErrorMap.addRow(addSucccessString, returnPartnerUserId, userFullName, findDevice.Id, findDevice.PrintedSerialNumber, "");
                                retData.UserAddSuccessCount++;
                            }
                            else
                            {
                                importErrorMap.addRow(updSucccessString, returnPartnerUserId, userFullName, findDevice.Id, findDevice.PrintedSerialNumber, "");
                                retData.UserAddDuplicateCount++;
                            }
                        }
                    }

                }

                // With allowErrors off, a single failed row rolls back every row, including those
                // reported as added. Notifications go out only after a commit.
                if (allowErrors || retData.UserAddErrorCount == 0)
                {
                    conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);

                    if (sendAccountInfo | sendDeviceCode)
                    {
                        var interfacePartner = new InterfacePartner();
                        var partner = interfacePartner.GetPartner(conn, partnerId);
                        // The send result is not checked; per-row outcomes land in importErrorMap
                        // and in the email counters of retData.
                        SendPartnerUserLoginEmail(conn, partner, importErrorMap, sendAccountInfo, sendDeviceCode, transport, retData, ipAddressData, userActivationTemplateName,
                            deviceActivationTemplateName);
                    }
                }
                else
                {
                    // Rollback this batch, something is critically wrong
                    conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                }
            }
            catch (Exception e)
            {
                // Any exception rolls back everything; rows already written to importErrorMap stay
                // there, so the map can list rows that were never saved.
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                retData.UnexpectedException = true;
                SLastError = e.Message;
            }

            return retData;
        }

        /// <summary>
        /// Insert a new partner user after checking the license limits, the login name and the admin email.
        /// </summary>
        /// <returns></returns>
        public bool InsertPartnerUser(Connection conn, TablePartnerUser partnerUser, TablePartnerUserSSOActivation partnerUserSsoActivation, bool byPassLicenseCheck = false)
        {
            // Called first, as in the other public data methods.
            PerformHouseKeeping();

            // License limits are skipped only when the caller asks; EnrollUser passes its
            // byPassLicenseCheck argument on, and ImportPartnerUsers always checks.
            if (!byPassLicenseCheck)
            {
                var license = Util.GetMfaServerLicense();
                // A license read that leaves LastError set blocks every insert.
                license.ReadLicenseFile();
                if (!license.LastError.IsNullOrEmpty())
                {
                    SLastError = license.LastError;
                    return false;
                }

                var interfacePartnerSettings = new InterfacePartnerSettings();
                // Tenant settings supply MaxUsers; without them no user is added.
                var tPartnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerUser.PartnerId);
                if (tPartnerSettings == null)
                {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSettings.FindPartnerSettingsByPartnerId()] " + interfacePartnerSettings.GetLastError();
                    return false;
                }

                // On hosted installs the tenant limit applies unless
                // "Server.EnforceMaxTenantLicensedUsers" is turned off. With MaxUsers 50 and 50
                // enabled users the insert is refused, with 50 and 50 placed in the message.
                if (license.HostedInstall && SyleLioConfiguration.GetConfigParameterBool("Server.EnforceMaxTenantLicensedUsers", true))
                {
                    var tenantUserCount = CountPartnerUsersEnabled(conn, partnerUser.PartnerId);
                    if (tenantUserCount >= tPartnerSettings.MaxUsers)
                    {
                        SLastError = GetSystemMessage("OWI_MAXIMUM_ACCOUNT_USERS_EXCEEDED")
                            .Replace("%1", tenantUserCount.ToString())
                            .Replace("%2", tPartnerSettings.MaxUsers.ToString());

                        // SendMaxUsersEmail belongs to this instance, so support gets at most one
                        // email per InterfacePartnerUser object, however many inserts it refuses.
                        if (SendMaxUsersEmail)
                        {
                            SendLicenseEmailToSupport(conn, partnerUser);
                            SendMaxUsersEmail = false;
                        }

                        return false;
                    }
                }

                // Every tenant's enabled users count toward the server license; a license MaxUsers
                // of 0 or less means no server-wide limit.
                var totalUserCount = CountPartnerUsersEnabled(conn);
                if (license.MaxUsers > 0 && totalUserCount >= license.MaxUsers)
                {
                    SLastError = GetSystemMessage("OWI_MAXIMUM_USERS_EXCEEDED")
                        .Replace("%1", totalUserCount.ToString())
                        .Replace("%2", license.MaxUsers.ToString());
                    return false;
                }
            }

            var interfacePartnerUserSsoActivation = new InterfacePartnerUserSsoActivation();

            // A missing SSO row is replaced, so every new user still gets one.
            if (partnerUserSsoActivation == null)
            {
                partnerUserSsoActivation = new TablePartnerUserSSOActivation();
            }

            // Callers encrypt before inserting, so this tests the stored form of the password.
            if (!partnerUser.LoginPassword.IsValidSqlString())
            {
                SLastError = GetSystemMessage("OWI_INVALID_PASSWORD");
                return false;
            }

            // A blank login name is refused here; EnrollUser and the import generate one before
            // calling.
            if (partnerUser.LoginName.IsNullOrEmpty())
            {
                SLastError = GetSystemMessage("OWI_NO_USERNAME");
                return false;
            }

            var existingUser = new TablePartnerUser();
            var uniqueNameFound = false;

            // Make sure for admin privilege users the email address is set
            if (partnerUser.IsUserAdmin() || partnerUser.IsUserSuperAdmin())
            {
                // Admin and super admin accounts need an email, and no account of the tenant may
                // already log in with that email; unlike UpdatePartnerUser, any match counts,
                // since the new user has no id yet.
                if (partnerUser.Email.IsNullOrEmpty())
                {
                    SLastError = GetSystemMessage("OWI_NO_EMAIL_FOR_ADMIN");
                    return false;
                }

                if (partnerUser.Email.IsNullOrEmpty())
                {
                    SLastError = GetSystemMessage("OWI_NO_EMAIL_FOR_ADMIN");
                    return false;
                }

                // Duplicate email alias addresses on admins are not allowed
                if (existingUser.SelectLogonUser(conn, partnerUser.PartnerId, partnerUser.Email, LoginUserTypeEnum.LoginByEmail))
                {
                    SLastError = GetSystemMessage("OWI_DUPLICATE_EMAIL");
                    return false;
                }
            }

            try
            {
                // Find a free login name, adding a number when the name is taken
                for (var attempt = 0; attempt < 100; attempt++)
                {
                    // Tries the name itself, then the name with 1 to 99 appended, taking the first
                    // free one: when "ann" and "ann1" are taken, "ann2" is stored. The caller's
                    // partnerUser.LoginName is changed to the chosen name.
                    var candidateName = partnerUser.LoginName;
                    if (attempt != 0)
                    {
                        candidateName += attempt.ToString();
                    }

                    if (!existingUser.SelectCheckUniqueLogonUser(conn, partnerUser.PartnerId, candidateName))
                    {
                        uniqueNameFound = true;
                        partnerUser.LoginName = candidateName;
                        break;
                    }
                }

                // All 100 candidates are taken: the insert is refused with the original login name
                // in the message.
                if (!uniqueNameFound)
                {
                    SLastError = GetSystemMessage("OWI_DUPLICATE_USERNAME").Replace("%1", partnerUser.LoginName);
                    return false;
                }

                partnerUser.CreatedDate = DateTime.Now;
                // The creation date is set just before Add, which fills partnerUser.Id for the SSO
                // row below.
                partnerUser.Add(conn);

                partnerUserSsoActivation.PartnerUserId = partnerUser.Id;
                partnerUserSsoActivation.PartnerId = partnerUser.PartnerId;
                partnerUserSsoActivation.UniqueId = Util.GenerateUniqueIdentifier();
                // The SSO row gets a fresh unique identifier and the new user's ids; it is
                // inserted even when SSOName is empty.
                interfacePartnerUserSsoActivation.InsertPartnerUserSsoActivation(conn, partnerUserSsoActivation);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUser.InsertPartnerUser()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tell the support team that the tenant needs more licenses.
        /// </summary>
        private void SendLicenseEmailToSupport(Connection conn, TablePartnerUser partnerUser)
        {
            try
            {
                // Without the partner row no email is sent.
                var interfacePartner = new InterfacePartner();
                var tPartner = interfacePartner.GetPartner(conn, partnerUser.PartnerId);
                if (tPartner != null)
                {
                    var emailService = new EmailService();
                    // The body lists the company name, the domain name and the server URL on
                    // separate lines.
                    var body = new StringBuilder("Company Name:" + tPartner.PartnerName);
                    body.AppendLine("\nDomain Name:" + tPartner.DomainName);
                    body.AppendLine("\nAuthorization System:" + SyleLioConfiguration.AuthorizationServerUrl);

                    // Sent with high priority to the configured support address with fixed subject
                    // text; any exception is swallowed so the refused insert still returns its
                    // license message.
                    emailService.Send(SyleLioConfiguration.SupportFromEmailAddress, SyleLioConfiguration.SupportFromEmailName, "PelreZa Production Support - Needs more licenses", body.ToString(),
                        new List<string> { SyleLioConfiguration.SupportToEmailAddress }, SyleLioConfiguration.SupportToEmailName, null, MailPriority.High, false, null, null, null, null, null, null);
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Determine if the login name is empty or already used by another account.
        /// </summary>
        /// <returns></returns>
        public bool IsUserNameInUse(Connection conn, TablePartnerUser partnerUser)
        {
            var existingUser = new TablePartnerUser();

            // An empty name counts as in use, though no message is set; UpdatePartnerUser tests
            // for empty names before calling this.
            if (partnerUser.LoginName.IsNullOrEmpty())
            {
                return true;
            }

            if (existingUser.SelectCheckUniqueLogonUser(conn, partnerUser.PartnerId, partnerUser.LoginName))
            {
                // Finding the account's own row is not a conflict, which lets an update keep its
                // name.
                if (existingUser.Id == partnerUser.Id)
                {
                    return false;
                }

                // Another account holds the name; the duplicate message names it.
                SLastError = GetSystemMessage("OWI_DUPLICATE_USERNAME").Replace("%1", partnerUser.LoginName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determine if the input field is less than than the maximum field size in the database.
        /// </summary>
        /// <param name="field"></param>
        /// <param name="importData"></param>
        /// <returns></returns>
        private static bool CheckImportFieldLength(UserImportColumnsEnum field, string importData)
        {
            // Only known fields have a maximum size
            if ((int) field >= 0 && (int) field <= 9)
            {
                // Enum values 0 to 9 are checked against GetMaxImportFieldSize, and a value may
                // equal the limit, so a 100-character email passes and a 101-character one fails.
                return !(importData.Length > GetMaxImportFieldSize(field));
            }

            // Columns outside that range always fail the length check.
            return false;
        }

        /// <summary>
        /// Returns the id of the user's first device for which IsTokenMobileToken,
        /// IsTokenDesktopToken, IsTokenVirtualMobileToken or IsTokenFidoKeyRing is true, that has
        /// no LastOTPValidation, is not OTPLocked and has not expired; -1 when none qualifies or
        /// any error occurs. It creates, opens, closes and disposes its own connection.
        /// </summary>
        private int FindEligibleSoftToken(int partnerUserId)
        {
            Connection conn = new Connection();
            var interfaceDevice = new InterfaceDevice();

            try
            {
                if (conn.Connect(false))
                {
                    conn.OpenConnection();
                    // Called with the user id and an empty serial number, and the result is walked
                    // as a list of that user's devices.
                    var findTokens = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, partnerUserId, string.Empty);
                    if (findTokens != null)
                    {
                        foreach (var token in findTokens)
                        {
                            if (token.IsTokenMobileToken() || token.IsTokenDesktopToken() || token.IsTokenVirtualMobileToken() || token.IsTokenFidoKeyRing())
                            {
                                if (!token.LastOTPValidation.HasValue)
                                {
                                    var status = token.Status;
                                    if (!(status.HasValue && status == (short) DeviceEnabledStatusEnum.OTPLocked))
                                    {
                                        // Devices are tried in the order returned; the first that
                                        // passes every test wins.
                                        if (!token.IsExpired())
                                        {
                                            // try selecting this token
                                            return token.Id;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // ignore
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }

            return -1;
        }

        /// <summary>
        /// Format the invalid import field size message.
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private string FormatBadImportFieldSizeError(UserImportColumnsEnum field, string data)
        {
            // Fills %1 with the column name, %2 with the value's length, %3 with the column limit
            // and %4 with the value, the same text ImportPartnerUsers builds inline.
            var lastError = GetSystemMessage("PI_PARTNERUSER_IMPORT_RECORD_INVALID_FIELD_LENGTH")
                .Replace("%1", field.ToString())
                .Replace("%2", data.Length.ToString())
                .Replace("%3", GetMaxImportFieldSize(field).ToString())
                .Replace("%4", data);
            return lastError;
        }

        /// <summary>
        /// Construct an activation QR/URL
        /// </summary>
        /// <param name="uniqueIdentifier"></param>
        /// <returns></returns>
        private string GetActivationUrl(string uniqueIdentifier)
        {
            // The activation URL gets the token id as its query value, and the result ends with a
            // newline.
            return SyleLioConfiguration.ActivateDeviceUrl + "?TokenId=" + uniqueIdentifier + "\n";
        }

        /// <summary>
        /// Return Maximum Import Field Size
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private static short GetMaxImportFieldSize(UserImportColumnsEnum field)
        {
            // Character limits per import column, used by CheckImportFieldLength and the error
            // messages; -1 for any other column.
            switch (field)
            {
                case UserImportColumnsEnum.FirstName:
                    return 50;
                case UserImportColumnsEnum.LastName:
                    return 50;
                case UserImportColumnsEnum.Username:
                    return 50;
                case UserImportColumnsEnum.Password:
                    return 50;
                case UserImportColumnsEnum.Email:
                    return 100;
                case UserImportColumnsEnum.CellPhone:
                    return 20;
                case UserImportColumnsEnum.Pin:
                    return 50;
                case UserImportColumnsEnum.SerialNumber:
                    return 50;
                case UserImportColumnsEnum.SsoName:
                    return 50;
                case UserImportColumnsEnum.TokenAlias:
                    return 40;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Get the SSHA fields
        /// </summary>
        /// <param name="password"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        private PartnerUserPassword GetSshaFields(string password, PartnerUserPasswordFormatEnum format)
        {
            // The last 8 bytes of the decoded value are the salt and the rest is the hash: a
            // 40-byte value gives a 32-byte hash and an 8-byte salt.
            int saltLength = 8;
            var salt = new byte[saltLength];

            // Invalid base64 throws a FormatException, which GetPasswordType catches.
            var inputBin = Convert.FromBase64String(password);
            // The hash is followed by the salt
            if (inputBin.Length <= salt.Length)
            {
                // Eight bytes or fewer cannot hold both parts, so the result is marked Invalid,
                // and HashLoginPasswordB64 then returns the attempt unchanged.
                return new PartnerUserPassword(password, salt, PartnerUserPasswordFormatEnum.Invalid);
            }

            var hashBin = new byte[inputBin.Length - salt.Length];
            Array.Copy(inputBin, 0, hashBin, 0, inputBin.Length - salt.Length);
            Array.Copy(inputBin, hashBin.Length, salt, 0, salt.Length);

            // The hash is re-encoded alone, so it compares directly with HashLoginPasswordB64
            // output.
            password = Convert.ToBase64String(hashBin);

            return new PartnerUserPassword(password, salt, format);
        }

        /// <summary>
        /// Trim a field so the DB does not complain about bad data
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>

        private string GetTrimmedField(string input)
        {
            // Returns the input unchanged, or "" for null or empty; no trimming happens here.
            var outputString = string.Empty;

            if (!input.IsNullOrEmpty())
            {
                outputString = input;
            }

            return outputString;
        }

        /// <summary>
        /// Hash the password given the password hashing method then create a base 64 string
        /// of the password hash.
        /// </summary>
        /// <param name="partnerUserPassword"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        private string HashLoginPasswordB64(PartnerUserPassword partnerUserPassword, string password)
        {
            // An exception leaves this empty, and an empty text never matches a non-empty stored
            // hash in PasswordTextEquals.
            string hashBase64Password = string.Empty;

            try
            {
                byte[] hash;
                switch (partnerUserPassword.PasswordFormat)
                {
                    // Formats without a hash return the attempt untouched.
                    case PartnerUserPasswordFormatEnum.PlainText:
                    case PartnerUserPasswordFormatEnum.Reset:
                        return password;

                    case PartnerUserPasswordFormatEnum.Sha256:
                        hash = password.CreateSha256Hash(true);
                        break;

                    case PartnerUserPasswordFormatEnum.Sha384:
                        hash = password.CreateSha384Hash(true);
                        break;

                    case PartnerUserPasswordFormatEnum.Sha512:
                        hash = password.CreateSha512Hash(true);
                        break;

                    case PartnerUserPasswordFormatEnum.Ssha256:
                        // Salted hashes reuse the salt taken from the stored value, so the same
                        // clear text gives the same bytes as the stored hash.
                        hash = password.CreateSsha256Hash(partnerUserPassword.PasswordHashSalt, true);
                        break;

                    case PartnerUserPasswordFormatEnum.Ssha384:
                        hash = password.CreateSsha384Hash(partnerUserPassword.PasswordHashSalt, true);
                        break;

                    case PartnerUserPasswordFormatEnum.Ssha512:
                        hash = password.CreateSsha512Hash(partnerUserPassword.PasswordHashSalt, true);
                        break;

                    case PartnerUserPasswordFormatEnum.Md5:
                        hash = password.ToMd5Hash();
                        break;

                    // Invalid and unknown formats also return the attempt untouched.
                    case PartnerUserPasswordFormatEnum.Invalid:
                        return password;

                    default:
                        return password;
                }

                // The raw hash bytes are base64 encoded: a 32-byte SHA-256 hash becomes 44
                // characters.
                hashBase64Password = Convert.ToBase64String(hash);
            }
            catch (Exception e)
            {
                // ignore
            }

            return hashBase64Password;
        }

        /// <summary>
        /// Invite these Partner Users to log in
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partner"></param>
        /// <param name="importErrors"></param>
        /// <param name="includeAccountInfo"></param>
        /// <param name="includeDeviceCode"></param>
        /// <param name="stats"></param>
        private bool SendPartnerUserLoginEmail(Connection conn,
            TablePartner partner,
            ImportResults importErrors,
            bool includeAccountInfo,
            bool includeDeviceCode,
            NotificationTransportEnum transport,
            InterfaceDevice.ImportDeviceStats stats,
            IpAddressData ipAddressData,
            string userActivationTemplateName,
            string deviceActivationTemplateName)
        {
            InterfaceDevice interfaceDevice = new InterfaceDevice();
            InterfacePartnerSettings interfacePartnerSettings = new InterfacePartnerSettings();

            // Walks every row of the import results, including error rows; a PartnerUserId of "-1"
            // marks a user that was never saved, and such rows are skipped.
            for (var i = 0; i < importErrors.Tables[0].Rows.Count; i++)
            {
                // Try to find the email to send the invite request
                if (!importErrors.Tables[0].Rows[i]["PartnerUserId"].ToString().Equals("-1"))
                {
                    try
                    {
                        // A value that does not convert gives -1 and a NOUSER message on the row.
                        var userId = importErrors.Tables[0].Rows[i]["PartnerUserId"].ToString().ConvertIdToInt32();
                        if (userId == -1)
                        {
                            importErrors.updateRowMessage(i, "Cannot send notification to the user. ERROR NOUSER");
                            stats.EmailErrorCount++;
                            continue;
                        }

                        var deviceId = importErrors.Tables[0].Rows[i]["DeviceId"].ToString().ConvertIdToInt32();

                        var partnerUser = GetPartnerUser(conn, userId);
                        TableDevice activationDevice = null;

                        if (partnerUser == null)
                        {
                            importErrors.updateRowMessage(i, $"User Missing = {userId}");
                            stats.EmailErrorCount++;
                            continue;
                        }

                        // For device codes the row's device id is replaced by the user's first
                        // eligible soft token, which may be a different device from the one
                        // created in this import.
                        if (deviceId != -1 && includeDeviceCode)
                        {
                            deviceId = FindEligibleSoftToken(partnerUser.Id);

                            activationDevice = interfaceDevice.FindDeviceById(conn, deviceId);
                            // A missing token is reported; when account info is also requested,
                            // processing goes on without a device.
                            if (activationDevice == null)
                            {
                                importErrors.updateRowMessage(i, $"{"We cannot send a device activation notification to the user. "}. Missing token = {deviceId}");
                                stats.EmailErrorCount++;
                                if (!includeAccountInfo)
                                {
                                    continue;
                                }
                            }

                            // Virtual mobile tokens get no activation message; the row is
                            // reported, and the account email can still go out when requested.
                            if (activationDevice.IsTokenVirtualMobileToken())
                            {
                                // Invalid - Skip
                                activationDevice = null;
                                importErrors.updateRowMessage(i, $"We cannot send a device activation notification for a virtual token.. ");
                                stats.EmailErrorCount++;
                                if (!includeAccountInfo)
                                {
                                    continue;
                                }
                            }
                        }

                        var lastError = string.Empty;

                        // Missing tenant settings fall back to GetDefaultSettings.
                        var tPartnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerUser.PartnerId) ?? interfacePartnerSettings.GetDefaultSettings();

                        if (transport == NotificationTransportEnum.Email)
                        {
                            string preview = string.Empty;

                            // A user without an email gets an error on the row and nothing is
                            // sent.
                            if (partnerUser.Email.IsNullOrEmpty())
                            {
                                importErrors.updateRowMessage(i, GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_EMAIL_NO_EMAILADDR"));
                                stats.EmailErrorCount++;
                            }
                            else
                            {
                                var rc = true;

                                // Account email first; the device email below is attempted only
                                // when this one succeeded or was not requested.
                                if (includeAccountInfo)
                                {
                                    rc = SendActivationEmail(conn, partnerUser, tPartnerSettings, activationDevice, NotificationTemplateEnum.Enroll, false, ipAddressData, ref preview, ref lastError, userActivationTemplateName);
                                    if (rc)
                                    {
                                        importErrors.updateRowMessage(i, GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_EMAIL_SENT_OK"));
                                        stats.EmailSuccessCount++;
                                    }
                                    else
                                    {
                                        importErrors.updateRowMessage(i, lastError);
                                        stats.EmailErrorCount++;
                                    }
                                }

                                if (includeDeviceCode && rc)
                                {
                                    // rc is reset so the outcome below depends only on the device
                                    // send.
                                    rc = false;
                                    if (activationDevice == null)
                                    {
                                        importErrors.updateRowMessage(i, $"{"We cannot send a device activation notification to the user. "}. Missing token = {deviceId}");
                                        stats.EmailErrorCount++;
                                        // With no device the row ends here with an error.
                                        continue;
                                    }
                                    else
                                    {
                                        rc = SendActivationEmail(conn, partnerUser, tPartnerSettings, activationDevice, NotificationTemplateEnum.ActivateDevice, false, ipAddressData, ref preview, ref lastError, deviceActivationTemplateName);
                                        if (rc)
                                        {
                                            importErrors.updateRowMessage(i, GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_DEVICE_CODE_EMAIL_SENT_OK"));
                                            stats.EmailSuccessCount++;
                                        }
                                        else
                                        {
                                            importErrors.updateRowMessage(i, lastError);
                                            stats.EmailErrorCount++;
                                        }
                                    }
                                }
                            }
                        }
                        else if (transport == NotificationTransportEnum.Sms)
                        {
                            // SMS carries only device activation, so a request for account info
                            // alone is refused per row; account info together with a device code
                            // sends just the device SMS.
                            if (includeAccountInfo && !includeDeviceCode)
                            {
                                importErrors.updateRowMessage(i, $"SMS Notifications cannot be used to send account info. ");
                                stats.EmailErrorCount++;
                                continue;
                            }

                            // A user without a cell phone gets an error on the row and nothing is
                            // sent.
                            if (partnerUser.CellPhone.IsNullOrEmpty())
                            {
                                importErrors.updateRowMessage(i, GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_NO_MOBILEPHONE"));
                                stats.EmailErrorCount++;
                            }
                            else
                            {
                                // The device may be null here; SendActivationSms then sends
                                // without token details. SMS outcomes are counted in the email
                                // counters.
                                var rc = SendActivationSms(conn, partnerUser, partner, tPartnerSettings, activationDevice, out lastError, deviceActivationTemplateName);
                                if (rc)
                                {
                                    importErrors.updateRowMessage(i, GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_DEVICE_CODE_SMS_SENT_OK"));
                                    stats.EmailSuccessCount++;
                                }
                                else
                                {
                                    importErrors.updateRowMessage(i, lastError);
                                    stats.EmailErrorCount++;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception on a row is written onto that row and counted, and the
                        // loop goes on.
                        importErrors.updateRowMessage(i,
                            $"Invalid field - PartnerUserId = {importErrors.Tables[0].Rows[i]["PartnerUserId"]} DeviceId = {importErrors.Tables[0].Rows[i]["DeviceId"]} Err = {ex.Message}");
                        stats.EmailErrorCount++;
                    }
                }
            }

            // Always true; the outcomes live in importErrors and stats.
            return true;
        }

        /// <summary>
        /// Set the password by encrypting it first.
        /// </summary>
        /// <param name="keyManagement"></param>
        /// <param name="newPassword"></param>
        /// <param name="partnerUser"></param>
        /// <param name="enforceResetMode"></param>
        /// <returns></returns>
        private bool SetUserPassword(KeyManagement keyManagement, string newPassword, TablePartnerUser partnerUser, bool enforceResetMode)
        {
            // Null or empty new passwords are refused before any decryption.
            if (newPassword.IsNullOrEmpty())
            {
                SLastError = "Invalid new password. Cannot be set to null";
                return false;
            }

            if (partnerUser is null)
            {
                SLastError = "partnerUser == NULL";
                return false;
            }

            // The current clear text is needed both to block reuse and to learn the stored format
            // and salt.
            var existingClearText = DecryptUserPassword(keyManagement, partnerUser);
            // Empty means decryption failed or nothing is stored; either way the change is
            // refused, with SLastError as DecryptUserPassword left it.
            if (existingClearText.IsNullOrEmpty())
            {
                // Error already set
                return false;
            }

            // Compared with the whole decrypted text, prefix included, and case counts.
            if (newPassword.Equals(existingClearText))
            {
                SLastError = $"Policy violation. New password cannot be used. Choose another password.";
                return false;
            }

            var existingPassword = GetPasswordType(existingClearText);
            var newPasswordTokens = GetPasswordType(newPassword);

            // Reset mode blocks the change only when asked, and PinResetMode is updated only on
            // this path.
            if (enforceResetMode)
            {
                PinResetMode = existingPassword.PasswordFormat == PartnerUserPasswordFormatEnum.Reset;

                if (existingPassword.PasswordFormat == PartnerUserPasswordFormatEnum.Reset)
                {
                    SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS_REST_MODE");
                    return false;
                }
            }

            // When the stored password is hashed, the new one must be clear text and is hashed
            // with the stored format and salt before encryption.
            if (existingPassword.PasswordFormat != newPasswordTokens.PasswordFormat)
            {
                // the supplied password must be encrypted, simulate encryption by hashing
                if (newPasswordTokens.PasswordFormat != PartnerUserPasswordFormatEnum.PlainText)
                {
                    SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS_FORMAT_MISMATCH");
                    return false;
                }

                newPasswordTokens.PasswordText = HashLoginPasswordB64(existingPassword, newPasswordTokens.PasswordText);
            }

            // Same format: the new text goes to encryption as given, and EncryptUserPassword
            // writes it onto partnerUser.
            return EncryptUserPassword(keyManagement, partnerUser, newPasswordTokens.PasswordText);
        }

        /// <summary>
        /// Increment the number of failed username password attempts and locks the account
        /// if the threshold is passed.
        /// </summary>
        public bool IncrementFailedUsernamePasswordAttempts(Connection conn, TablePartnerUser partnerUser, TablePartnerSettings partnerSettings, IpAddressData ipAddressData)
        {
            // The incremented count is written at once through
            // UpdateFailedUsernamePasswordLoginAttempts, before the limit is checked.
            partnerUser.FailedUsernamePasswordLoginAttempts++;
            partnerUser.UpdateFailedUsernamePasswordLoginAttempts(conn);

            var auditApi = new AuthServerApi
            {
                IpAddressData = ipAddressData
            };

            // A tenant with no configured limit locks after 10 failures.
            var maxAttempts = partnerSettings.MaxFailedUsernamePasswordLoginAttempts ?? 10;

            // Customizable audit message with placeholders
            var auditMsg = GetSystemMessage("AUDIT_FAILED_USERNAME_PASSWORD_LOGIN_ATTEMPT");
            // A blank template falls back to built-in wording; otherwise %1 is the attempt number
            // and %2 the limit, so the third failure under a limit of 10 fills in "3" and "10".
            if (auditMsg.IsNullOrEmpty())
            {
                auditMsg = $"Failed username/password login attempt. Attempt {partnerUser.FailedUsernamePasswordLoginAttempts} of {maxAttempts}.";
            }
            else
            {
                auditMsg = auditMsg
                    .Replace("%1", $@"{partnerUser.FailedUsernamePasswordLoginAttempts}")
                    .Replace("%2", $@"{maxAttempts}");
            }

            auditApi.WriteAuditRecord(
                AuditAction.LoginFailed,
                AuditResultCode.PartnerUserLoginFailed,
                AuditSeverity.Warning,
                AuditType.ServerPartnerAdmin,
                auditMsg,
                partnerUser.PartnerId,
                partnerUser.Id
            );

            // Below the limit only the audit record is written: with limit 10, attempts 1 to 9
            // return false and the tenth locks the account.
            if (partnerUser.FailedUsernamePasswordLoginAttempts < maxAttempts)
                return false;

            // Lock the account - set disabled date
            partnerUser.DisabledDate = DateTime.Now;
            // Locking sets DisabledDate to now and saves the whole row through Update, which also
            // takes the account out of the enabled counts.
            partnerUser.Update(conn);

            // Customizable audit message for account locked
            var lockMsg = GetSystemMessage("AUDIT_USER_DISABLED_MAX_FAILED_LOGIN_ATTEMPTS");
            if (lockMsg.IsNullOrEmpty())
            {
                lockMsg = $"User account disabled due to exceeding maximum failed username/password login attempts.";
            }

            auditApi.WriteAuditRecord(
                AuditAction.LoginFailed,
                AuditResultCode.MaximumLoginPartnerUserAttemptsExceeded,
                AuditSeverity.ActionRequired,
                AuditType.ServerPartnerAdmin,
                lockMsg,
                partnerUser.PartnerId,
                partnerUser.Id
            );

            // The notification is attempted after the lock is saved; its failures are handled
            // inside and never undo the lock.
            SendAccountLockedNotification(conn, partnerUser, maxAttempts, ipAddressData);

            // True tells callers to report the locked-account message.
            return true;
        }

        /// <summary>
        /// Compare two password texts in a time that does not depend on where they differ.
        /// </summary>
        private static bool PasswordTextEquals(string expected, string supplied)
        {
            // A null on either side never matches.
            if (expected == null || supplied == null)
            {
                return false;
            }

            // Every position up to the longer length is visited, so the running time depends only
            // on the lengths, not on where the texts differ.
            var length = Math.Max(expected.Length, supplied.Length);
            // A length difference alone makes diff non-zero: "ab" against "abc" gives 2 ^ 3 = 1.
            var diff = expected.Length ^ supplied.Length;
            for (var i = 0; i < length; i++)
            {
                // Positions past the end of the shorter text compare as 0.
                var a = i < expected.Length ? expected[i] : 0;
                var b = i < supplied.Length ? supplied[i] : 0;
                // "abc" against "abd" leaves diff = 'c' ^ 'd' = 7, so they do not match.
                diff |= a ^ b;
            }

            return diff == 0;
        }

        /// <summary>
        /// Reset the failed login attempt counter back to zero
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partnerUser"></param>
        public void ResetFailedUsernamePasswordAttempts(Connection conn, TablePartnerUser partnerUser)
        {
            // A count of zero or below skips the database write, so an ordinary successful login
            // does not update the row.
            if (partnerUser.FailedUsernamePasswordLoginAttempts <= 0)
                return;

            partnerUser.ResetFailedUsernamePasswordLoginAttempts(conn);
        }

        /// <summary>
        /// Notify the user and the tenant admins that the account was locked.
        /// </summary>
        private void SendAccountLockedNotification(Connection conn, TablePartnerUser partnerUser, int maxAttempts, IpAddressData ipAddressData)
        {
            try
            {
                // Nothing is sent when the user has no email, and the admins are not told either.
                if (partnerUser.Email.IsNullOrEmpty())
                    return;

                var interfacePartner = new InterfacePartner();
                var tPartner = interfacePartner.GetPartner(conn, partnerUser.PartnerId);
                if (tPartner == null)
                    return;

                // Lock placeholders: the reason text, the lock time as yyyy-MM-dd HH:mm:ss, the
                // attempt count and limit, and support contacts that default to empty.
                var tokens = new PlaceholderBuilder
                {
                    User = partnerUser,
                    Tenant = tPartner,
                    LockReason = "Exceeded maximum number of failed password attempts",
                    LockDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    FailedAttempts = partnerUser.FailedUsernamePasswordLoginAttempts,
                    MaxAttempts = maxAttempts,
                    SupportEmail = SyleLioConfiguration.SupportToEmailAddress ?? string.Empty,
                    SupportPhone = SyleLioConfiguration.SupportContactPhoneNumber ?? string.Empty
                }.ToDictionary();

                // The locked user's address comes first.
                var emailAddresses = new List<string> { partnerUser.Email };

                // Add the tenant admins, without duplicates
                foreach (var adminEmail in GetAdminEmailAddresses(conn, partnerUser.PartnerId))
                {
                    // An admin address equal to one already listed, ignoring case, is skipped, so
                    // nobody gets two copies.
                    if (emailAddresses.FindIndex(address => address.Equals(adminEmail, StringComparison.OrdinalIgnoreCase)) < 0)
                    {
                        emailAddresses.Add(adminEmail);
                    }
                }

                var notificationService = new NotificationService();
                // A failed send is recorded as an audit warning rather than raised.
                var notificationResult = notificationService.SendEmail(conn, tPartner.Id, NotificationTemplateEnum.AccountLocked, emailAddresses, tokens, ipAddressData, null);
                if (!notificationResult.Success)
                {
                    new AuthServerApi { IpAddressData = ipAddressData }.WriteAuditRecord(AuditAction.SendEmail, AuditResultCode.EmailSendError, AuditSeverity.Warning, AuditType.ServerPartnerAdmin,
                        "Failed to send AccountLocked notification to " + partnerUser.LoginName + ": " + notificationResult.ErrorMessage, partnerUser.PartnerId, partnerUser.Id);
                }
            }
            catch (Exception e)
            {
                // An exception is audited too, and a failure of that audit write is swallowed, so
                // the lock never fails because of the notification.
                try
                {
                    new AuthServerApi { IpAddressData = ipAddressData }.WriteAuditRecord(AuditAction.SendEmail, AuditResultCode.EmailSendError, AuditSeverity.Warning, AuditType.ServerPartnerAdmin,
                        "Exception sending AccountLocked notification: " + e.Message, partnerUser.PartnerId, partnerUser.Id);
                }
                catch
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Notify the user and the tenant admins that the account was unlocked.
        /// </summary>
        public void SendAccountUnlockedNotification(Connection conn, TablePartnerUser partnerUser, IpAddressData ipAddressData)
        {
            try
            {
                // Like the locked notice, nothing is sent without a user email or a partner row.
                if (partnerUser.Email.IsNullOrEmpty())
                    return;

                var interfacePartner = new InterfacePartner();
                var tPartner = interfacePartner.GetPartner(conn, partnerUser.PartnerId);
                if (tPartner == null)
                    return;

                // Only user, tenant and support placeholders; no lock details.
                var tokens = new PlaceholderBuilder
                {
                    User = partnerUser,
                    Tenant = tPartner,
                    SupportEmail = SyleLioConfiguration.SupportToEmailAddress ?? string.Empty,
                    SupportPhone = SyleLioConfiguration.SupportContactPhoneNumber ?? string.Empty
                }.ToDictionary();

                var emailAddresses = new List<string> { partnerUser.Email };

                // Add the tenant admins, without duplicates
                foreach (var adminEmail in GetAdminEmailAddresses(conn, partnerUser.PartnerId))
                {
                    if (emailAddresses.FindIndex(address => address.Equals(adminEmail, StringComparison.OrdinalIgnoreCase)) < 0)
                    {
                        emailAddresses.Add(adminEmail);
                    }
                }

                var notificationService = new NotificationService();
                // A failed send becomes an audit warning; exceptions are audited below, and a
                // failing audit write is swallowed.
                var notificationResult = notificationService.SendEmail(conn, tPartner.Id, NotificationTemplateEnum.AccountUnlocked, emailAddresses, tokens, ipAddressData, null);
                if (!notificationResult.Success)
                {
                    new AuthServerApi { IpAddressData = ipAddressData }.WriteAuditRecord(AuditAction.SendEmail, AuditResultCode.EmailSendError, AuditSeverity.Warning, AuditType.ServerPartnerAdmin,
                        "Failed to send AccountUnlocked notification to " + partnerUser.LoginName + ": " + notificationResult.ErrorMessage, partnerUser.PartnerId, partnerUser.Id);
                }
            }
            catch (Exception e)
            {
                try
                {
                    new AuthServerApi { IpAddressData = ipAddressData }.WriteAuditRecord(AuditAction.SendEmail, AuditResultCode.EmailSendError, AuditSeverity.Warning, AuditType.ServerPartnerAdmin,
                        "Exception sending AccountUnlocked notification: " + e.Message, partnerUser.PartnerId, partnerUser.Id);
                }
                catch
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Get the email addresses of the enabled admins of a tenant.
        /// </summary>
        /// <returns></returns>
        public List<string> GetAdminEmailAddresses(Connection conn, int partnerId)
        {
            var adminEmails = new List<string>();

            try
            {
                var tPartnerUser = new TablePartnerUser();
                // Only enabled accounts of this tenant that have an email and whose Admin
                // Privilege is 'Y' or 'S', in either case; DISTINCT drops repeated addresses.
                var sqlCmd = "SELECT DISTINCT [Email] FROM [PartnerUser] "
                             + $"WHERE [Partner Id] = {partnerId} "
                             + "AND [Disabled Date] IS NULL AND [Email] IS NOT NULL AND (UPPER([Admin Privilege]) = 'Y' OR UPPER([Admin Privilege]) = 'S')";

                var dsEmails = tPartnerUser.GetDataSet(conn, sqlCmd);
                // A null data set or one without tables gives an empty list.
                if (dsEmails?.Tables.Count > 0)
                {
                    foreach (DataRow row in dsEmails.Tables[0].Rows)
                    {
                        var email = row["Email"]?.ToString();
                        // Empty email values are dropped.
                        if (!email.IsNullOrEmpty())
                        {
                            adminEmails.Add(email);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }

            // Errors are swallowed, and whatever was gathered, possibly nothing, is returned.
            return adminEmails;
        }

        /// <summary>
        /// Cleared after the first max users email, so only one email goes to the support team
        /// </summary>
        private bool SendMaxUsersEmail = true;

        /// <summary>
        /// Create a user session with user device login with a current valid token.
        /// </summary>
        public TablePartnerUser LogonPartnerUser(Connection conn, int partnerId, string loginName, string loginPassword, bool bypassOtpDeviceCheck, LoginUserTypeEnum loginType,
            bool remoteLogin, IpAddressData ipAddressData)
        {
            // A blank name or password fails before any database work.
            if (loginName.IsNullOrEmpty())
            {
                SLastError = GetSystemMessage("PI_LOGIN_FAILED_NO_USERNAME");
                return null;
            }

            if (loginPassword.IsNullOrEmpty())
            {
                SLastError = GetSystemMessage("PI_LOGIN_FAILED_NO_PASSWORD");
                return null;
            }

            var partnerUserTable = new TablePartnerUser();

            var auditInterface = new AuthServerApi
            {
                IpAddressData = ipAddressData
            };

            // loginType decides how SelectLogonUser reads loginName; a miss clears
            // partnerUserTable so that only the alias path below can fill it.
            if (!partnerUserTable.SelectLogonUser(conn, partnerId, loginName, loginType))
            {
                // Login not found as a login name, second try - see if it is an sso alias
                partnerUserTable = null;
                // The SSO alias is tried only for remote logins with AllowLoginSsoName on.
                if (remoteLogin)
                {
                    if (SyleLioConfiguration.AllowLoginSsoName())
                    {
                        var partnerUserSsoActivation = new InterfacePartnerUserSsoActivation();
                        var result = partnerUserSsoActivation.FindAccountBySsoName(conn, partnerId, loginName);
                        if (result != null)
                        {
                            partnerUserTable = GetPartnerUser(conn, result.PartnerUserId);
                        }
                    }
                }
            }

            if (partnerUserTable != null)
            {
                // Only admins, or any user on a remote login, go on; a local login by a non-admin
                // is refused and audited below.
                if (partnerUserTable.GetAdminRole() != AdminRoleEnum.None || remoteLogin)
                {
                    var interfacePartnerSettings = new InterfacePartnerSettings();
                    var keyManagement = interfacePartnerSettings.GetKeyProviderInfo(conn, partnerId);
                    var tPartnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerId);

                    // Decryption matches the password overload of FindPartnerUser: the local call
                    // for the local provider, the remote call for every other provider but None.
                    var loginPasswordAlreadyDecrypted = partnerUserTable.LoginPassword;

                    if (keyManagement.KeyProvider == KeyManagementProviderEnum.SyleLioLocal)
                    {
                        loginPasswordAlreadyDecrypted = keyManagement.LocalDecVariableStringFromBase64(partnerUserTable.LoginPassword);
                    }
                    else if (keyManagement.KeyProvider != KeyManagementProviderEnum.None)
                    {
                        loginPasswordAlreadyDecrypted = keyManagement.RemoteDecVariableStringFromBase64(partnerUserTable.LoginPassword);
                    }

                    var existingDbPassword = GetPasswordType(loginPasswordAlreadyDecrypted);
                    var passwordParms = GetPasswordType(loginPassword);
                    // Set before the reset check, so the caller can tell why the login was
                    // refused.
                    PinResetMode = existingDbPassword.PasswordFormat == PartnerUserPasswordFormatEnum.Reset;
                    if (existingDbPassword.PasswordFormat == PartnerUserPasswordFormatEnum.Reset)
                    {
                        SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS_REST_MODE");
                        return null;
                    }

                    // the supplied password must be clear text, it is hashed the same way as the stored password
                    if (passwordParms.PasswordFormat != PartnerUserPasswordFormatEnum.PlainText)
                    {
                        // A supplied value with a hash prefix is refused; only clear text, with
                        // "{pt}" or no prefix, can log in.
                        SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS_FORMAT_MISMATCH");
                        return null;
                    }

                    // A hashed stored value makes the attempt go through the same algorithm and
                    // salt before comparing.
                    if (existingDbPassword.PasswordFormat != passwordParms.PasswordFormat)
                    {
                        passwordParms.PasswordText = HashLoginPasswordB64(existingDbPassword, passwordParms.PasswordText);
                    }

                    // On a mismatch the failure counter grows only when tenant settings exist; the
                    // locked message replaces the invalid-credentials one when this attempt
                    // reached the limit.
                    if (!PasswordTextEquals(existingDbPassword.PasswordText, passwordParms.PasswordText))
                    {
                        // Username/Password is NOT OK. Increment the count
                        if (tPartnerSettings != null && IncrementFailedUsernamePasswordAttempts(conn, partnerUserTable, tPartnerSettings, ipAddressData))
                        {
                            SLastError = GetSystemMessage("PI_LOGIN_FAILED_ACCOUNT_LOCKED");
                            if (SLastError.IsNullOrEmpty())
                                SLastError = "Account has been locked due to too many failed login attempts. Contact your administrator.";
                            return null;
                        }
                        else
                        {
                            SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS");
                            return null;
                        }
                    }

                    // Username/Password is OK. Reset the Count
                    ResetFailedUsernamePasswordAttempts(conn, partnerUserTable);

                    var partner = new InterfacePartner();
                    var tPartner = partner.GetPartner(conn, partnerUserTable.PartnerId);
                    // The failure counter has already been reset, so a login refused here still
                    // clears earlier failures.
                    if (tPartner == null)
                    {
                        SLastError = GetSystemMessage("PI_LOGIN_FAILED_PARTNER_NOT_FOUND");
                        return null;
                    }

                    // Bypassing the device check records the login date now; the normal path
                    // leaves that to ValidatePartnerUserOtp after the OTP is checked.
                    if (bypassOtpDeviceCheck)
                    {
                        partnerUserTable.UpdateLastLoginDate(conn);
                        return partnerUserTable;
                    }

                    var partnerDevice = new InterfaceDevice();
                    // A null result means the user has no device; such a login is refused and
                    // audited as action required.
                    var tDevice = partnerDevice.FindDeviceByPrintedSerialNumber(conn, partnerUserTable.Id, (string) null);
                    if (tDevice == null)
                    {
                        SLastError = GetSystemMessage("PI_LOGIN_PARTNER_USER_NO_OTP");
                        auditInterface.WriteAuditRecord(AuditAction.LoginWithoutOTP, AuditResultCode.NoAdminDeviceDefined, AuditSeverity.ActionRequired, AuditType.ServerPartnerAdmin, SLastError, partnerUserTable.PartnerId, partnerUserTable.Id);
                        partnerUserTable = null;
                    }
                }
                // else not an admin and not a remote login
                else
                {
                    // Non-admin local logins are refused and audited with the not-authorized
                    // result.
                    SLastError = GetSystemMessage("PI_LOGIN_FAILED_NOT_AUTHORIZED");
                    auditInterface.WriteAuditRecord(AuditAction.LoginFailed, AuditResultCode.PartnerUserLoginFailedNotAdmin, AuditSeverity.ActionRequired, AuditType.ServerPartnerAdmin, SLastError, partnerUserTable.PartnerId, partnerUserTable.Id);
                    partnerUserTable = null;
                }
            }
            // else no LoginName or alias found
            else
            {
                // An unknown name or alias gets the generic invalid-credentials message.
                SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS");
            }

            // Null on any failure; otherwise the loaded account, whose OTP is still to be checked
            // unless bypassOtpDeviceCheck was set.
            return partnerUserTable;
        }

        /// <summary>
        /// Send the activation email for this newly added partner device and user.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partnerUser"></param>
        /// <param name="partnerSettings"></param>
        /// <param name="device"></param>
        /// <param name="template"></param>
        /// <param name="previewOnly"></param>
        /// <param name="preview"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool SendActivationEmail(Connection conn, TablePartnerUser partnerUser, TablePartnerSettings partnerSettings, TableDevice device, NotificationTemplateEnum template,
            bool previewOnly, IpAddressData ipAddressData, ref string preview, ref string errorMsg, string templateName)
        {
            var interfacePartnerSettings = new InterfacePartnerSettings();
            var partner = new InterfacePartner();
            // A separate instance is used only for GetPasswordType, so this object's state is left
            // alone.
            var userInterface = new InterfacePartnerUser();


            // Key management is read outside the try, so an exception there reaches the caller
            // instead of becoming errorMsg.
            var keyManagement = interfacePartnerSettings.GetKeyProviderInfo(conn, partnerSettings.PartnerId);
            try
            {
                var tPartner = partner.GetPartner(conn, partnerSettings.PartnerId);
                if (tPartner == null)
                {
                    errorMsg = GetSystemMessage($"Internal error. Could not find tPartnerSettings.Partner_Id={partnerSettings.PartnerId}");
                    return false;
                }

                // Placeholders shared by all templates; the switch below adds template-specific
                // ones.
                var placeholderBuilder = new PlaceholderBuilder
                {
                    User = partnerUser,
                    Tenant = tPartner,
                    ServerUrl = SyleLioConfiguration.AuthorizationServerUrl ?? string.Empty
                };

                // Templates not listed send with only the shared placeholders.
                switch (template)
                {
                    case NotificationTemplateEnum.Enroll:
                    case NotificationTemplateEnum.LoginInformation:
                        // The account email carries the user's clear password, so the stored value
                        // is decrypted with the tenant provider; an unknown provider throws into
                        // the catch below.
                        var password = partnerUser.LoginPassword;

                        switch (keyManagement.KeyProvider)
                        {
                            case KeyManagementProviderEnum.SyleLioLocal:
                                password = keyManagement.LocalDecVariableStringFromBase64(password);
                                break;

                          case KeyManagementProviderEnum.Kms:
                          case KeyManagementProviderEnum.SyleLio:
                          case KeyManagementProviderEnum.SafeNet:
                          case KeyManagementProviderEnum.FutureEx:
                          case KeyManagementProviderEnum.nCipher:
                          case KeyManagementProviderEnum.Townsend:
                          case KeyManagementProviderEnum.CloudHsm:
                              password = keyManagement.RemoteDecVariableStringFromBase64(password);
                              break;

                            case KeyManagementProviderEnum.None:
                                break;

                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        // A password in reset form is not mailed; the send is refused with the
                        // reset message.
                        if (userInterface.GetPasswordType(password).PasswordFormat == PartnerUserPasswordFormatEnum.Reset)
                        {
                            errorMsg = GetSystemMessage("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_ERROR_PASSWORD_RESET");
                            return false;
                        }

                        placeholderBuilder.Password = password;

                        // Admin and super admin accounts also get the login URL built from the
                        // tenant domain.
                        if (partnerUser.IsUserAdmin() || partnerUser.IsUserSuperAdmin())
                        {
                            placeholderBuilder.LoginUrl = tPartner.DomainName.GetUserLoginUrl();
                        }

                        break;

                    case NotificationTemplateEnum.ActivateDevice:
                        // A null device sends the device template with only the shared
                        // placeholders.
                        if (device != null)
                        {
                            var deviceActivationMessage = string.Empty;

                            // Instruction text depends on device type; any other type gets none.
                            switch (device.DeviceType)
                            {
                                case (int) DeviceTypeEnum.Desktop:
                                    deviceActivationMessage = GetSystemMessage("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_DESKTOP");
                                    break;
                                case (int) DeviceTypeEnum.AndroidMobileAuth:
                                    deviceActivationMessage = GetSystemMessage("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_ANDROID");
                                    break;
                                case (int) DeviceTypeEnum.NymiAndroidMobileAuth:
                                    deviceActivationMessage = GetSystemMessage("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_NYMI_ANDROID");
                                    break;
                                case (int) DeviceTypeEnum.SureVVmobileID:
                                    deviceActivationMessage = GetSystemMessage("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_SYLELIO");
                                    break;
                                case (int) DeviceTypeEnum.ReactiveTexting:
                                case (int) DeviceTypeEnum.ActiveTexting:
                                    deviceActivationMessage = GetSystemMessage("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_SMS");
                                    break;
                                case (int) DeviceTypeEnum.HardwareToken:
                                case (int) DeviceTypeEnum.HardwareTokenSmartCard:
                                case (int) DeviceTypeEnum.R_TableToken:
                                case (int) DeviceTypeEnum.R_Series:
                                case (int) DeviceTypeEnum.RB_Series:
                                    deviceActivationMessage = GetSystemMessage("ASAPI_ENROLL_PARTNER_USER_ACTIVATION_HARD_TOKEN");
                                    break;
                                default:
                                    deviceActivationMessage = string.Empty;
                                    break;
                            }

                            placeholderBuilder.Token = device;
                            placeholderBuilder.Instructions = deviceActivationMessage;

                            // Both links fall back to empty when the device returns null.
                            placeholderBuilder.ActivateTokenLink = device.GetTokenActivationQrCodeUrl() ?? string.Empty;

                            placeholderBuilder.ActivateMobileTokenLink = device.GetMobileActivationUrl() ?? string.Empty;

                            if (!device.UniqueIdentifier.IsNullOrEmpty())
                            {
                                // For the listed mobile and texting types with a UniqueIdentifier,
                                // a displayable base32 secret and a QR code image in base64 are
                                // added.
                                if (device.DeviceType == (int) DeviceTypeEnum.AndroidMobileAuth ||
                                    device.DeviceType == (int) DeviceTypeEnum.SureVVmobileID ||
                                    device.DeviceType == (int) DeviceTypeEnum.ReactiveTexting ||
                                    device.DeviceType == (int) DeviceTypeEnum.ActiveTexting ||
                                    device.DeviceType == (int) DeviceTypeEnum.NymiAndroidMobileAuth)
                                {
                                    var androidService = new AuthServerApi
                                    {
                                        AdminAuthRequest = true,
                                        IpAddressData = ipAddressData
                                    };
                                    // Generate this only for emails, QR codes are not allowed to be displayed in SMS messages
                                    var tokenKey = androidService.GetDisplayableBase32SecretKey(conn, tPartner, partnerUser.LoginName, device.PrintedSerialNumber);
                                    placeholderBuilder.TokenKey = tokenKey ?? string.Empty;

                                    var qrGoogleData = androidService.ProvisionGoogleDeviceQR(conn,
                                        tPartner, partnerUser.LoginName, device.PrintedSerialNumber, string.Empty, device.PrintedSerialNumber, false, null, false, true);

                                    // An empty provisioning string leaves the QR placeholder
                                    // empty.
                                    placeholderBuilder.QrCode = !qrGoogleData.IsNullOrEmpty() ? QrCodeUtil.RenderQrCodeBase64(qrGoogleData) : string.Empty;
                                }
                            }
                        }

                        break;
                }

                var tokens = placeholderBuilder.ToDictionary();

                // Preview renders the effective template with the placeholders and returns true
                // without sending; when no template is found the preview reads "Template not
                // found".
                if (previewOnly)
                {
                    var templateService = new NotificationTemplateService();
                    var tpl = templateService.GetEffectiveTemplate(conn, partnerSettings.PartnerId, template, NotificationTransportEnum.Email, templateName);
                    if (tpl != null)
                        preview = templateService.RenderTemplate(tpl, tokens);
                    else
                        preview = "Template not found";
                    return true;
                }

                NotificationService notificationService1 = new NotificationService();
                var emailAddresses = new List<string>();

                // Send to primary address always
                emailAddresses.Add(partnerUser.Email);

                // Send to an alternate addres if it exists
                var email = new InterfacePartnerUserEmail();
                // An alternate address receives the same email when a PartnerUserEmail row with a
                // positive Id is loaded for the user.
                email.Load(partnerUser.Id);
                if (email.Id > 0)
                {
                    emailAddresses.Add(email.EmailAddress);
                }

                var notificationResult = notificationService1.SendEmail(conn, partnerSettings.PartnerId, template, emailAddresses, tokens, ipAddressData, templateName);
                if (!notificationResult.Success)
                {
                    // The message key depends on the template: Enroll uses the account activation
                    // message, every other template the device one.
                    errorMsg = GetSystemMessage(NotificationTemplateEnum.Enroll == template
                            ? "ASAPI_ENROLL_PARTNER_USER_ACTIVATION_EXCEPTION"
                            : "ASAPI_ENROLL_PARTNER_USER_DEVICE_ACTIVATION_EXCEPTION") +
                        notificationResult.ErrorMessage;
                    return false;
                }
            }
            catch (Exception e)
            {
                // Exceptions get the same template-based message plus the exception text.
                errorMsg = GetSystemMessage(NotificationTemplateEnum.Enroll == template
                        ? "ASAPI_ENROLL_PARTNER_USER_ACTIVATION_EXCEPTION"
                        : "ASAPI_ENROLL_PARTNER_USER_DEVICE_ACTIVATION_EXCEPTION") +
                    e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Send the activation sms for this newly added partner device and user
        /// </summary>
        /// <returns>true on success/false on error</returns>
        public bool SendActivationSms(Connection conn, TablePartnerUser partnerUser, TablePartner partner, TablePartnerSettings partnerSettings, TableDevice device, out string errorMsg,
            string templateName)
        {
            // errorMsg is filled on success too, with the OK message built at the end.
            errorMsg = string.Empty;

            // A partner without an SMS gateway provider cannot send, and nothing else is
            // attempted.
            if (!partner.SMSGatewayProvider.HasValue)
            {
                errorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_FAILED_INVALID_PROVIDER");
                return false;
            }

            try
            {
                var interfacePartnerSettings = new InterfacePartnerSettings();
                var keyManagement = interfacePartnerSettings.GetKeyProviderInfo(conn, partnerSettings.PartnerId);

                // Token placeholders are filled only for a device with a UniqueIdentifier.
                var placeholderBuilder = new PlaceholderBuilder
                {
                    User = partnerUser,
                    Token = (device != null && !device.UniqueIdentifier.IsNullOrEmpty()) ? device : null
                };

                var placeholderDictionary = placeholderBuilder.ToDictionary();

                // The display form of the number, when CellPhoneNumber gives one, replaces the
                // user.cellPhone placeholder; the raw CellPhone is still the destination.
                var userMobile = partnerUser.CellPhoneNumber?.Display ?? partnerUser.CellPhone;
                if (userMobile != null)
                {
                    placeholderDictionary["user.cellPhone"] = userMobile;
                }

                // If activating a soft token, include all the details that could be needed
                if (device != null)
                {
                    if (!device.UniqueIdentifier.IsNullOrEmpty())
                    {
                        // Reactivation deviceType is 1 but uses the activation code
                        string tokenSerialNumber;
                        // The value put into deviceid and tokenid depends on type: Desktop uses
                        // the unique identifier, the mobile ID type its activation URL, and every
                        // other type its secret key, decoded through the key provider and encoded
                        // with Base32Url.
                        if (device.DeviceType == (int) DeviceTypeEnum.Desktop)
                        {
                            tokenSerialNumber = device.UniqueIdentifier;
                        }
                        else if (device.DeviceType == (int) DeviceTypeEnum.SureVVmobileID)
                        {
                            tokenSerialNumber = device.GetMobileActivationUrl();
                        }
                        else
                        {
                            var tokenSecretKey = OathAuthenticationApi.GetByteData(keyManagement, device.SecretKey);
                            var tempEncoding = new Base32Url(true, true);
                            tokenSerialNumber = tempEncoding.Encode(tokenSecretKey);
                        }

                        // Override the device placeholders with the token value
                        placeholderDictionary["deviceid"] = tokenSerialNumber;
                        placeholderDictionary["tokenid"] = tokenSerialNumber;
                    }
                }

                // Always the ActivateDevice template, whatever the caller's purpose.
                var notificationService = new NotificationService();
                var notificationResult = notificationService.SendSms(
                    conn,
                    partnerSettings.PartnerId,
                    NotificationTemplateEnum.ActivateDevice,
                    partnerUser.CellPhone,
                    placeholderDictionary,
                    null,
                    templateName
                );

                if (!notificationResult.Success)
                {
                    errorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_FAILED") + notificationResult.ErrorMessage;
                    return false;
                }

                // %1 becomes "OK", %2 the message id or "N/A", and %3 the destination number.
                errorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_OK")
                    .Replace("%1", "OK")
                    .Replace("%2", notificationResult.MessageId ?? "N/A")
                    .Replace("%3", partnerUser.CellPhone);

                return true;
            }
            catch (Exception e)
            {
                // Exceptions become a false return with the failure message and the exception
                // text.
                errorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_ACTIVATION_SMS_FAILED") + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Set the recovery info for this user.
        /// </summary>
        /// <returns></returns>
        public bool SetPartnerUserRecovery(Connection conn, TablePartnerUser partnerUser, double minutes)
        {
            PerformHouseKeeping();

            try
            {
                // Expiry is now plus minutes, so 30 gives a token valid for half an hour and a
                // negative value gives a token that has already expired.
                partnerUser.PasswordRecoveryTokenExpirationDate = DateTime.Now.AddMinutes(minutes);
                // A fresh 50-character token replaces any earlier one.
                partnerUser.PasswordRecoveryToken = Util.GenerateStrongPassword(50, false);
                // Only the recovery fields are written, through UpdateRecoveryToken.
                partnerUser.UpdateRecoveryToken(conn);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUser.SetPartnerUserRecovery()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changes the password on partnerUser with the tenant's key provider, then sets
        /// PasswordExpirationDate from the tenant policy. Nothing is saved here, so UpdatePassword
        /// or UpdatePartnerUser must follow; false means the private overload refused the change
        /// and SLastError says why.
        /// </summary>
        public bool SetUserPassword(Connection conn, TablePartnerUser partnerUser, string newPassword, bool enforceResetMode = false)
        {
            // Get the password expiration policy
            var interfacePartnerSettings = new InterfacePartnerSettings();
            // Missing tenant settings fall back to GetDefaultSettings.
            var tPartnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerUser.PartnerId) ?? interfacePartnerSettings.GetDefaultSettings();

            // Get Enryption/Decryption type
            var keyManagement = new KeyManagement(KeyManagementProviderEnum.None);
            // A null encryption type leaves the None provider, so the password is stored as given.
            if (tPartnerSettings.EncyptionType != null)
            {
                // The setting's text must equal an enum member name; Enum.Parse throws on anything
                // else, and nothing here catches it.
                keyManagement.KeyProvider = (KeyManagementProviderEnum) Enum.Parse(typeof(KeyManagementProviderEnum), tPartnerSettings.EncyptionType.ToString());
                keyManagement.SetInfo();
            }

            var rc = SetUserPassword(keyManagement, newPassword, partnerUser, enforceResetMode);
            if (!rc)
            {
                return false;
            }

            // Set the password expiration date
            if (tPartnerSettings.PasswordExpirationDays.HasValue)
            {
                // With 90 days configured the password expires 90 days from now; without a setting
                // the existing expiration stays.
                partnerUser.PasswordExpirationDate = DateTime.Now.AddDays(tPartnerSettings.PasswordExpirationDays.Value);
            }

            return true;
        }

        /// <summary>
        /// Update the tPartnerUser table.
        /// </summary>
        ///<param name="partnerUserSsoActivation">The SSO ID is in this table not the other one.</param> 
        /// <returns></returns>
        public bool UpdatePartnerUser(Connection conn, TablePartnerUser partnerUser, TablePartnerUserSSOActivation partnerUserSsoActivation, bool useTransaction = true)
        {
            PerformHouseKeeping();

            // Login name and password must pass IsValidSqlString before the blank check runs.
            if (!partnerUser.LoginName.IsValidSqlString())
            {
                SLastError = GetSystemMessage("OWI_INVALID_LOGINNAME");
                return false;
            }

            if (!partnerUser.LoginPassword.IsValidSqlString())
            {
                SLastError = GetSystemMessage("OWI_INVALID_PASSWORD");
                return false;
            }

            TablePartnerUser dupPartnerUser = new TablePartnerUser();

            if (partnerUser.LoginName.IsNullOrEmpty())
            {
                SLastError = GetSystemMessage("OWI_NO_USERNAME");
                return false;
            }

            // IsUserNameInUse sets SLastError when another account holds the name.
            if (IsUserNameInUse(conn, partnerUser))
            {
                return false;
            }

            // Make sure for admin privilege users the email address is set
            if (partnerUser.IsUserAdmin() || partnerUser.IsUserSuperAdmin())
            {

                if (partnerUser.Email.IsNullOrEmpty())
                {
                    SLastError = GetSystemMessage("OWI_NO_EMAIL_FOR_ADMIN");
                    return false;
                }

                if (partnerUser.Email.IsNullOrEmpty())
                {
                    SLastError = GetSystemMessage("OWI_NO_EMAIL_FOR_ADMIN");
                    return false;
                }

                // Duplicate email alias addresses on admins are not allowed
                if (dupPartnerUser.SelectLogonUser(conn, partnerUser.PartnerId, partnerUser.Email, LoginUserTypeEnum.LoginByEmail))
                {
                    // A match on the account itself is not a duplicate email.
                    if (partnerUser.Id != dupPartnerUser.Id)
                    {
                        SLastError = GetSystemMessage("OWI_DUPLICATE_EMAIL");
                        return false;
                    }
                }
            }

            try
            {
                // ImportPartnerUsers passes false so the update joins its open transaction; with
                // true the user and SSO updates commit together.
                if (useTransaction)
                {
                    conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);
                }
                partnerUser.Update(conn);
                // The SSO row is updated only when one is given.
                if (partnerUserSsoActivation != null)
                {
                    partnerUserSsoActivation.Update(conn);
                }
                if (useTransaction)
                {
                    conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUser.UpdatePartnerUser()] " + ex.Message;
                if (useTransaction)
                {
                    // Rolled back only when the transaction was begun here.
                    conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update the password of this user.
        /// </summary>
        /// <returns></returns>
        public bool UpdatePassword(Connection conn, TablePartnerUser partnerUser)
        {
            PerformHouseKeeping();

            try
            {
                // The recovery expiry is cleared on the object before UpdatePassword writes it.
                partnerUser.PasswordRecoveryTokenExpirationDate = null;
                partnerUser.UpdatePassword(conn);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUser.UpdatePassword()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate the partner user OTP. error is set depending on if OTP is valid.
        /// </summary>
        public bool ValidatePartnerUserOtp(Connection conn, TablePartnerUser partnerUser, string loginOtp, bool allowBlankOtp, bool bypassAudit, IpAddressData ipAddressData, out AuditResultCode errorCode, out int pushRemainingSeconds)
        {
            // Both outs are set on every path: the push seconds start at 0 and errorCode is set
            // before each return.
            pushRemainingSeconds = 0;

            if (partnerUser.LoginName.IsNullOrEmpty())
            {
                SLastError = GetSystemMessage("PI_LOGIN_FAILED_NO_USERNAME");
                errorCode = AuditResultCode.PartnerUserLoginFailed;
                return false;
            }

            if (!partnerUser.LoginName.IsValidSqlString())
            {
                SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS");
                errorCode = AuditResultCode.PartnerUserLoginFailed;
                return false;
            }

            // allowBlankOtp skips both OTP checks, so an empty OTP reaches ValidateOtp.
            if (!allowBlankOtp)
            {
                if (loginOtp.IsNullOrEmpty())
                {
                    SLastError = GetSystemMessage("PI_LOGIN_FAILED_NO_PASSCODE");
                    errorCode = AuditResultCode.PartnerUserLoginFailed;
                    return false;
                }

                if (!loginOtp.IsValidSqlString())
                {
                    SLastError = GetSystemMessage("PI_LOGIN_FAILED_INVALID_CREDS");
                    errorCode = AuditResultCode.PartnerUserLoginFailed;
                    return false;
                }
            }

            var partner = new InterfacePartner();

            var tPartner = partner.GetPartner(conn, partnerUser.PartnerId);
            // Without the partner row the OTP cannot be checked, and the partner-level error code
            // is returned.
            if (tPartner == null)
            {
                SLastError = GetSystemMessage("PI_LOGIN_FAILED_PARTNER_NOT_FOUND");
                errorCode = AuditResultCode.PartnerLoginFailed;
                return false;
            }

            var validateOtpService = new AuthServerApi
            {
                AdminAuthRequest = true,
                IpAddressData = ipAddressData
            };
            // ValidateOtp gets the partner row and the login name, and checks the OTP as given.
            var otpValidated = validateOtpService.ValidateOtp(conn, tPartner, partnerUser.LoginName, loginOtp, null);
            // The error code and push seconds are copied whatever the result, so callers see them
            // on failure too.
            errorCode = validateOtpService.ErrorCode;
            pushRemainingSeconds = validateOtpService.PushSecondsRemaining;
            if (!otpValidated)
            {
                // The Otp is not valid
                SLastError = GetSystemMessage("PI_LOGIN_FAILED_PARTNER_OTP_INVALID");

                if (!bypassAudit)
                {
                    var auditType = AuditType.ServerPartnerAdmin;
                    // Super admins are audited under ServerAdmin; SuperAdminPrivilege must not be
                    // null here.
                    if (partnerUser.SuperAdminPrivilege.Equals("Y", StringComparison.OrdinalIgnoreCase))
                    {
                        auditType = AuditType.ServerAdmin;
                    }

                    validateOtpService.WriteAuditRecord(AuditAction.OTPValidation, AuditResultCode.PartnerUserLoginFailedInvalidOTP, AuditSeverity.ActionRequired, auditType,
                        SLastError, partnerId: partnerUser.PartnerId, partnerUserId: partnerUser.Id);
                }
                
                return false;
            }

            try
            {
                // A failure to record the login date is ignored; the OTP result stands.
                partnerUser.UpdateLastLoginDate(conn);
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// Parsed form of a stored or supplied password, produced by GetPasswordType: the payload
        /// text, its format and, for salted formats, the salt.
        /// </summary>
        public class PartnerUserPassword
        {
            #region Public Static Readonly Prefixes (string)

            /// <summary>
            /// GetPasswordType matches these prefixes at the start of the text, ignoring case.
            /// </summary>
            public static readonly string Md5 = "{md5}";
            
            public static readonly string Pt = "{pt}";

            public static readonly string Reset = "{reset}";

            public static readonly string Sha256 = "{sha256}";

            public static readonly string Sha384 = "{sha384}";

            public static readonly string Sha512 = "{sha512}";

            public static readonly string Ssha256 = "{ssha256}";

            public static readonly string Ssha384 = "{ssha384}";

            public static readonly string Ssha512 = "{ssha512}";

            #endregion

            /// <summary>
            /// Standard constructor
            /// </summary>
            public PartnerUserPassword(string passwordText, PartnerUserPasswordFormatEnum passwordFormat)
            {
                PasswordText = passwordText;
                PasswordFormat = passwordFormat;
                // Unsalted formats carry no salt.
                PasswordHashSalt = null;
            }

            /// <summary>
            /// Constructor for when a salt is required.
            /// </summary>
            public PartnerUserPassword(string passwordText, byte[] passwordHashSalt, PartnerUserPasswordFormatEnum passwordFormat)
            {
                PasswordText = passwordText;
                PasswordFormat = passwordFormat;
                // Used by GetSshaFields, which passes the salt it split off the stored hash.
                PasswordHashSalt = passwordHashSalt;
            }

            /// <summary>
            /// Base 64 encoded string.
            /// </summary>
            public string PasswordText { get; set; }

            /// <summary>
            /// Starting hash salt.
            /// </summary>
            public byte[] PasswordHashSalt { get; set; }

            /// <summary>
            /// Password format enum.
            /// </summary>
            public PartnerUserPasswordFormatEnum PasswordFormat { get; set; }
        }
    }
}
