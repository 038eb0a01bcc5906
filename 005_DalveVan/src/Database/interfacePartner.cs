/*
 * Manages partner records in the database: looks them up by id, domain name or auth-server login
 * name, lists them, creates them with their settings rows and default notification templates,
 * updates them, deletes them with their dependent rows, checks login credentials, and renders and
 * sends a welcome email from a template. Most instance methods call PerformHouseKeeping first and
 * put failure text into SLastError, returning false or null to signal the failure. Inserts,
 * updates and deletes run inside a transaction opened through conn.SqlTransactionRequest,
 * committed at the end of the try block and rolled back in the catch. The static email method does
 * not use the caller's connection: it opens its own, and reports errors through a ref string
 * instead of SLastError.
 */
using DalveVan.Extensions;
using DalveVan.Configuration;
using DalveVan.Services.Notification;
using DalveVan.Services.Email;
using DalveVan.Crypto;
using DalveVan.Enums;
using System;
using System.Data;
using System.Net.Mail;
using System.DirectoryServices.Protocols;
using System.Web.SessionState;
using System.Linq;
using System.Collections.Generic;

namespace DalveVan.Database
{
    public class InterfacePartner : LastErrorBase
    {
        /// <summary>Delete a partner</summary>
        public bool DeletePartner (Connection conn, params int[] partnerIds)
        {
            // Runs before any database work, as in every other instance method here except
            // LogonPartner.
            PerformHouseKeeping();

            // Stays true unless the catch runs, so the caller learns of failure only through this
            // flag and SLastError.
            var bSuccess = true;

            // The ids are joined into one comma-separated list and spliced into every IN (...)
            // clause below. For example, {3, 7} gives "3, 7". An empty array gives "IN ()", which
            // the server rejects, so control goes to the catch.
            var partnerIdString = string.Join(", ", partnerIds);

            // Dependent rows are deleted before the rows they point at. The PartnerUserEmail and
            // PartnerUserOTP deletes find their rows through a subquery on PartnerUser, so they
            // must run before PartnerUser is emptied. Otherwise the subquery would match nothing
            // and those rows would be left behind.
            try
            {
                //begin database transaction
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

                //delete all offline email table entries
                Util.ExecSql(conn, "DELETE FROM [PartnerUserEmail] WHERE [PartnerUserId] IN (SELECT DISTINCT [Id] FROM [PartnerUser] WHERE [Partner Id] IN (" + partnerIdString + "))");

                //delete all offline otp table entries
                Util.ExecSql(conn, "DELETE FROM [PartnerUserOTP] WHERE [Partner User Id] IN (SELECT DISTINCT [Id] FROM [PartnerUser] WHERE [Partner Id] IN (" + partnerIdString + "))");

                //delete all partner settings entries
                Util.ExecSql(conn, "DELETE FROM [PartnerSettings] WHERE [Partner Id] IN (" + partnerIdString + ")");

                //delete all partner enterprise integration entries
                Util.ExecSql(conn, "DELETE FROM [PartnerSSOSettings] WHERE [Partner Id] IN (" + partnerIdString + ")");

                //delete all partner user audit entries
                Util.ExecSql(conn, "DELETE FROM [PartnerUserAudit] WHERE [Partner Id] IN (" + partnerIdString + ")");

                //delete all users device entries
                Util.ExecSql(conn, "DELETE FROM [Device] WHERE [Partner Id] IN (" + partnerIdString + ")");

                //delete all partner user entries
                Util.ExecSql(conn, "DELETE FROM [PartnerUser] WHERE [Partner Id] IN (" + partnerIdString + ")");

                //delete the partner
                Util.ExecSql(conn, "DELETE FROM [Partner] WHERE [Id] IN (" + partnerIdString + ")");

                //end database transaction
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
            }
            catch (Exception ex)
            {
                // The bracketed method tag and the exception text are appended so the message
                // shows which operation failed.
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.deletePartner()] " + ex.Message;

                // Undoes every delete already run in this transaction, so a failure partway never
                // leaves a partner with only some of its child rows removed.
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>Get default partner name</summary>
        public TablePartner GetDefaultDomain (Connection conn)
        {
            PerformHouseKeeping();

            TablePartner partner = new TablePartner();

            // On success SelectDefaultDomainName fills this instance, which is then returned.
            if (!partner.SelectDefaultDomainName(conn))
            {
                // The %1 placeholder in the system message is replaced with the literal word
                // Default.
                SLastError = GetSystemMessage("OWI_DOMAIN_NAME_DOES_NOT_EXIST").Replace("%1", "Default");
                // A null return tells the caller to read SLastError.
                partner = null;
            }

            return partner;
        }

        /// <summary>Get partner </summary>
        public TablePartner GetDomain (Connection conn, string domain)
        {
            PerformHouseKeeping();

            TablePartner partner = new TablePartner();

            // An empty domain and an unknown domain produce different messages, and both return
            // null.
            if (!domain.IsNullOrEmpty())
            {
                // When a row matches, this instance has been filled by SelectDomainName and is
                // returned directly.
                if (partner.SelectDomainName(conn, domain))
                {
                    return partner;
                }
                else
                {
                    // The requested domain name is substituted for %1 in the message.
                    SLastError = GetSystemMessage("OWI_DOMAIN_NAME_DOES_NOT_EXIST").Replace("%1", domain);
                }
            }
            else
            {
                SLastError = GetSystemMessage("OWI_DOMAIN_NAME_NOT_SPECIFIED");
            }

            return null;
        }

        /// <summary>Get a partner</summary>
        public TablePartner GetPartner (Connection conn, int partnerId)
        {
            PerformHouseKeeping();

            TablePartner partner = new TablePartner();

            try
            {
                // partnerId is an int, so the formatted query contains only digits, for example
                // "SELECT * FROM Partner WHERE [Id] = 42".
                partner.Select(conn, string.Format("SELECT * FROM Partner WHERE [Id] = {0}", partnerId));
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.getPartnerList()] " + ex.Message;
                // Null is returned only when Select throws. The object from the try is returned
                // otherwise.
                partner = null;
            }

            return partner;
        }

        /// <summary>Get a partner</summary>
        public TablePartner GetPartnerIdByLoginName (Connection conn, string loginName)
        {
            // Returns the whole partner row found by auth-server login name, not just its id, or
            // null when the name is empty or unknown.
            PerformHouseKeeping();

            TablePartner partner = new TablePartner();

            if (!loginName.IsNullOrEmpty())
            {
                if (partner.SelectAutherserverLoginName(conn, loginName))
                {
                    return partner;
                }
                else
                {
                    // Reuses the domain-not-found message, with the login name substituted for %1.
                    SLastError = GetSystemMessage("OWI_DOMAIN_NAME_DOES_NOT_EXIST").Replace("%1", loginName);
                }
            }
            else
            {
                SLastError = GetSystemMessage("OWI_DOMAIN_NAME_NOT_SPECIFIED");
            }

            return null;
        }

        /// <summary>Get partner list</summary>
        public DataSet GetPartnerList (Connection conn, string filter)
        {
            PerformHouseKeeping();

            TablePartner partner = new TablePartner();
            DataSet ds = null;

            try
            {
                // filter is passed through unchanged to GetDataSet.
                ds = partner.GetDataSet(conn, filter);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.getPartnerList()] " + ex.Message;
            }

            // Stays null when GetDataSet threw, so callers should check for null before reading
            // tables.
            return ds;
        }

        /// <summary>Create partner</summary>
        public bool InsertPartner (Connection conn, KeyManagement keyManagement, TablePartner partner, TablePartnerSettings partnerSettings, TablePartnerSSOSettings partnerSsoSettings)
        {
            string sBehaviour = string.Empty;

            PerformHouseKeeping();

            try
            {
                sBehaviour = "starting email processing";

                //begin database transaction
                sBehaviour += "-start transaction";
                // The uniqueness lookups below run inside this transaction, and each early return
                // rolls it back before leaving.
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);
                /////////////////////
                //process the partner
                /////////////////////
                TablePartner checkPartner = new TablePartner();

                if (!partner.AuthServerLoginName.IsNullOrEmpty())
                {
                    if (!partner.AuthServerLoginName.IsNullOrEmpty())
                    {
                        // Any existing row with this auth-server login name blocks creation,
                        // because the new partner has no id yet to compare with.
                        if (checkPartner.SelectAutherserverLoginName(conn, partner.AuthServerLoginName))
                        {
                            SLastError = GetSystemMessage("OWI_DUPLICATE_AUTHSERVERNAME");
                            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                            return false;
                        }
                    }
                    else
                    {
                        SLastError = GetSystemMessage("OWI_INVALID_AUTHSERVERNAME");
                        return false;
                    }
                }
                else
                {
                    SLastError = GetSystemMessage("OWI_INVALID_AUTHSERVERNAME");
                    conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                    return false;
                }

                if (!partner.DomainName.IsNullOrEmpty())
                {
                    // Domain names must also be unique. A match ends the insert with a rollback.
                    if (checkPartner.SelectDomainName(conn, partner.DomainName))
                    {
                        SLastError = GetSystemMessage("OWI_DUPLICATE_DOMAIN_NAME");
                        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                        return false;
                    }
                }
                else
                {
                    SLastError = GetSystemMessage("OWI_INVALID_DOMAIN_NAME");
                    conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                    return false;
                }

                // Timestamped here so that the stored row carries its creation time as its last
                // update.
                partner.LastUpdated = DateTime.Now;

                //generate master key
                sBehaviour = "-creating master key";
                // The master seed is generated through keyManagement before the row is added, so
                // it is saved with the new partner.
                partner.MasterSeed = OathAuthenticationApi.CreateMasterKey(keyManagement);
                sBehaviour += "-master key created";

                // Gives an unset provider an explicit None value. The configured default below may
                // still replace it.
                if (!partner.SMSGatewayProvider.HasValue)
                {
                    partner.SMSGatewayProvider = (short?)SmsProvidersEnum.None;
                }

                //get default values
                string sms_provider = SyleLioConfiguration.DefaultSMSProvider;
                // Only TWILIO or CELLTRUST, matched case-insensitively, change the provider. Any
                // other configured value leaves the caller's provider, or None, in place.
                if (!sms_provider.IsNullOrEmpty())
                {
                    if ((sms_provider.Equals("TWILIO", StringComparison.OrdinalIgnoreCase))
                      || (sms_provider.Equals("CELLTRUST", StringComparison.OrdinalIgnoreCase)))
                    {
                        var sms_accountid = SyleLioConfiguration.DefaultSMSAccountId;
                        var sms_accounttoken = SyleLioConfiguration.DefaultSMSAccountToken;
                        var sms_accountextra = SyleLioConfiguration.DefaultSMSAccountExtra;

                        // Configured credentials replace the partner's values only when non-empty,
                        // so blank configuration keeps whatever the caller supplied.
                        if (!sms_accountid.IsNullOrEmpty())
                        {
                            partner.SMSGatewayUsername = sms_accountid;
                        }

                        if (!sms_accounttoken.IsNullOrEmpty())
                        {
                            partner.SMSGatewayPassword = sms_accounttoken;
                        }

                        // The extra configured value goes into ProviderSpecific2 for Twilio but
                        // ProviderSpecific1 for CellTrust.
                        if (sms_provider.Equals("TWILIO", StringComparison.OrdinalIgnoreCase))
                        {
                            partner.SMSGatewayProvider = (short?)SmsProvidersEnum.Twilio;
                            if (!sms_accountextra.IsNullOrEmpty())
                            {
                                partner.SMSGatewayProviderSpecific2 = sms_accountextra;
                            }
                        }
                        else
                        {
                            partner.SMSGatewayProvider = (short?)SmsProvidersEnum.CellTrust;
                            if (!sms_accountextra.IsNullOrEmpty())
                            {
                                partner.SMSGatewayProviderSpecific1 = sms_accountextra;
                            }
                        }
                    }
                }

                //add partner to database
                sBehaviour += "-adding partner";
                // The settings rows below read partner.Id after this call, so they depend on Add
                // having assigned the new id.
                partner.Add(conn);

                //add the partner settings to the database
                sBehaviour += "-adding partnersettings";
                // Both settings objects are optional. A null one is skipped, and no settings row
                // is written for it.
                if (partnerSettings != null)
                {
                    partnerSettings.PartnerId = partner.Id;
                    partnerSettings.Add(conn);
                }

                //add the partner enterprise integration data to the database
                sBehaviour += "-adding partnerssosettings";
                if (partnerSsoSettings != null)
                {
                    partnerSsoSettings.PartnerId = partner.Id;
                    partnerSsoSettings.Add(conn);
                }

                //create default notification templates for the new partner
                sBehaviour += "-creating default notification templates";
                try
                {
                    var templateService = new NotificationTemplateService();
                    // Runs on the same connection and transaction as the partner rows, using the
                    // id just created.
                    var createdCount = templateService.CreateDefaultTemplatesForPartner(conn, partner.Id);
                    // The count appears in the error text only if a later step, such as the
                    // commit, fails.
                    sBehaviour += $"-created {createdCount} templates";
                }
                catch (Exception ex)
                {
                    // Don't fail partner creation if template creation fails
                    sBehaviour += $"-template creation warning: {ex.Message}";
                }

                //end database transaction
                sBehaviour += "-adding committing";
                // Reached only after every required row was added. Template failures caught above
                // do not stop the commit.
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
            }
            catch (Exception ex)
            {
                // rollback transaction
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);

                //error occured
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.InsertPartner()] " + sBehaviour + " " + ex.Message;
                // The rollback above undoes the partner and settings rows added so far in this
                // transaction.
                return false;
            }

            return true;
        }

        /// <summary>Check if serial number prefix is in use</summary>
        public bool IsSerialNumberPrefixInUse(Connection conn, int partnerId, string prefix)
        {
            PerformHouseKeeping();

            TablePartner partner = new TablePartner();

            // An empty prefix counts as in use, so callers treat it as unavailable without
            // querying the database.
            return prefix.IsNullOrEmpty() ? true : partner.SerialNumberPrefixInUse(conn, partnerId, prefix);
        }

        /// <summary>Logon a partner</summary>
        public TablePartner LogonPartner(Connection conn, string authServerLoginName, string authServerLoginPassword)
        {
            var partner = new TablePartner();

            // Rejects only when both values are empty. An empty name with a password still goes on
            // to the lookup.
            if (authServerLoginName.IsNullOrEmpty() && authServerLoginPassword.IsNullOrEmpty())
            {
                // The trailing digit tells the causes apart: 1 means both values are blank, 2
                // means the password did not match, and 3 means no partner has that login name.
                SLastError = GetSystemMessage("PI_LOGIN_FAILED") + "1";

                return null;
            }

            if (partner.SelectAutherserverLoginName(conn, authServerLoginName))
            {
                // string.Equals here is ordinal and case-sensitive, so the password must match the
                // stored value exactly.
                if (!partner.AuthServerLoginPassword.Equals(authServerLoginPassword))
                {
                    SLastError = GetSystemMessage("PI_LOGIN_FAILED") + "2";

                    partner = null;
                }
            }
            else
            {
                SLastError = GetSystemMessage("PI_LOGIN_FAILED") + "3";

                partner = null;
            }

            return partner;
        }

        /// <summary>Send email to user(s) to download app and activate in phone</summary>
        public static bool SendActivationEmail(
                            string firstName,                          // First name of user
                            string lastName,                           // Last name of user
                            string loginName,                          // User's login name
                            string loginPassword,                      // User's password.  If SAML, pass null.
                            string domain,                             // User's domain
                            string mobileDeviceActivationId,           // Mobile device activation ID.   If exists, pass to add link to activate device
                            string subject,                            // Email subject (not used; the template's subject is sent)
                            string message,                            // Email message body (not used; the template's body is sent)
                            IEnumerable<string> userEmailAddresses,    // List of user's email addresses to send to (can be single or multiple)
                            bool htmlFormat,                              // Indicate if HTML format also
                            bool bPreview,                             // If TRUE, just return the email content that would be sent
                            ref string preview,                        // Returns the rendered email content
                            ref string errorMsg)                       // Error message return
        {
            // Errors are reported through errorMsg and the return value. No SLastError exists in a
            // static context.
            try
            {
                // Build the placeholder map
                var builder2 = new PelreZa.Services.Notification.PlaceholderBuilder
                {
                    User = new TablePartnerUser { FirstName = firstName, LastName = lastName, LoginName = loginName },
                    Tenant = new TablePartner { DomainName = domain },
                    Password = loginPassword ?? string.Empty,
                    LoginUrl = domain.GetUserLoginUrl() ?? string.Empty,
                    ActivateDeviceUrl = !mobileDeviceActivationId.IsNullOrEmpty() ? mobileDeviceActivationId.GetActivateUrl() : null,
                };

                // Turns the builder's user, tenant, password and URL values into the name-to-value
                // map used to fill the template's body and subject.
                var placeholders = builder2.ToDictionary();

                // Resolve the notification template
                var templateService = new NotificationTemplateService();
                // A separate connection, independent of any caller transaction. The finally block
                // closes it on every path.
                var tempConn = new Connection();
                var renderMessage = default(string);
                var renderSubject = default(string);

                try
                {
                    // If Connect returns false, no template is read, and the rendered body and
                    // subject stay null.
                    if (tempConn.Connect(false))
                    {
                        tempConn.OpenConnection();

                        // The null second argument is passed as-is when looking up the
                        // TenantWelcome email template.
                        var template = templateService.GetEffectiveTemplate(
                            tempConn, null,
                            NotificationTemplateEnum.TenantWelcome,
                            NotificationTransportEnum.Email);

                        if (template != null)
                        {
                            renderMessage = templateService.RenderTemplate(template, placeholders);
                            renderSubject = templateService.RenderSubject(template.Subject, placeholders);
                            // The template's content format overrides the caller's htmlFormat. The
                            // caller's value is kept only when no template was found.
                            htmlFormat = template.ContentFormat == NotificationContentFormatEnum.Html;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Template resolution failed, so nothing is sent
                    errorMsg = ex.Message;
                    // Returns before anything is sent. The finally block still closes the
                    // temporary connection.
                    return false;
                }
                finally
                {
                    tempConn.CloseConnection();
                }

                // Check if preview was requested.
                preview = renderMessage;

                // In preview mode only the rendered body is returned through preview, and no email
                // is sent.
                if (!bPreview)
                {
                    // Build name
                    string name = Util.CreateFullUserName(firstName, lastName);

                    // Send the email via the email service
                    var emailService = new EmailService();
                    // Sends one message to all given addresses with High priority and no BCC. The
                    // sender address and name come from configuration.
                    emailService.Send(
                        fromEmailAddress: SyleLioConfiguration.DefaultFromEmailAddress,
                        fromEmailName: SyleLioConfiguration.DefaultFromEmailName,
                        subject: renderSubject,
                        body: renderMessage,
                        recipientEmailAddresses: userEmailAddresses,
                        recipientName: name,
                        bcc: string.Empty,
                        mailPriority: MailPriority.High,
                        isBodyHtml: htmlFormat);
                }
            }
            catch (Exception ex)
            {
                // Catches failures in building placeholders and in sending, which the inner catch
                // does not cover.
                errorMsg = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>Update partner</summary>
        public bool UpdatePartner (Connection conn, TablePartner partner)
        {
            PerformHouseKeeping();

            // A single lookup object is reused for both the login-name check and the domain check.
            TablePartner check_partner = new TablePartner();

            if (!partner.AuthServerLoginName.IsNullOrEmpty())
            {
                if (!partner.AuthServerLoginName.IsNullOrEmpty())
                {
                    // A match counts as a duplicate only when it belongs to a different partner,
                    // so saving a partner under its own unchanged name passes.
                    if (check_partner.SelectAutherserverLoginName(conn, partner.AuthServerLoginName))
                    {
                        if (check_partner.Id != partner.Id)
                        {
                            SLastError = GetSystemMessage("OWI_DUPLICATE_AUTHSERVERNAME");
                            return false;
                        }
                    }
                }
                else
                {
                    SLastError = GetSystemMessage("OWI_INVALID_AUTHSERVERNAME");
                    return false;
                }
            }
            else
            {
                SLastError = GetSystemMessage("OWI_INVALID_AUTHSERVERNAME");
                return false;
            }

            if (!partner.DomainName.IsNullOrEmpty())
            {
                // The same rule applies to domains: the partner's own row may hold the name, but
                // any other row blocks the update.
                if (check_partner.SelectDomainName(conn, partner.DomainName))
                {
                    if (check_partner.Id != partner.Id)
                    {
                        SLastError = GetSystemMessage("OWI_DUPLICATE_DOMAIN_NAME");
                        return false;
                    }
                }
            }
            else
            {
                SLastError = GetSystemMessage("OWI_INVALID_DOMAIN_NAME");
                return false;
            }

            try
            {
                // Refreshed on every successful validation, before the write.
                partner.LastUpdated = DateTime.Now;

                // update the partner
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);
                // Runs inside its own transaction. The uniqueness checks above are done before
                // this transaction begins.
                partner.Update(conn);
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
            }
            catch (Exception ex)
            {
                // Rolls back the update so a failed write leaves the stored row unchanged.
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);

                //error occured
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartner.updatePartner()] " + ex.Message;
                return false;
            }

            return true;
        }
    }
}
