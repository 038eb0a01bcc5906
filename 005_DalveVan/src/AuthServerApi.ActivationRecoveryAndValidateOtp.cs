/*
 * Handles three account flows: sending a device activation message by SMS or email, finishing a
 * password recovery by checking a signed link and storing a new password, and validating an OTP by
 * forwarding to ValidateOtpInternal. The first two resolve a partner id, with -1 standing in when
 * no partner is given, then load the partner user, its settings and related records through the
 * Interface* classes. On the checks shown, a failed lookup or check writes an audit log entry and
 * the method returns false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using DalveVan.Crypto;
using DalveVan.AuthServerAPI.Database.Interfaces.PartnerUser;
using DalveVan.Configuration;
using DalveVan.Constants;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Services.Email;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        #region Send Device Activation

        /// <summary>
        /// Sends the activation for the device with the given printed serial number to the named
        /// partner user, using the user's cellphone for SMS and the user's email for any other
        /// delivery method; returns true only when the send call reports success.
        /// </summary>
        public bool SendDeviceActivation(Connection conn,
            TablePartner partner, 
            string authServerPartnerUserLoginName, 
            string printedSerialNumber,
            string serverEndPoint,
            SendDeviceActivationMethodsEnum deliveryMethod,
            string templateName)
        {
            // parameter checks
            int nPartnerId = -1;

            // A null partner leaves the id at -1, and that value is passed on to the user and
            // settings lookups and to every log call below.
            if (partner != null)
                nPartnerId = partner.Id;

            // An empty login name ends the call before any database lookup is made.
            if (StringExtensions.IsNullOrEmpty(authServerPartnerUserLoginName))
            {
                LogPartnerPrintedSerialNumberNotSpecified(nPartnerId, null, AuditAction.SendDeviceActivation);
                return false;
            }

            //retrieve the partner user
            var interfacePartnerUser = new InterfacePartnerUser();
            // The user is searched within the resolved partner id, so the same login name under
            // another partner is not found.
            var partnerUser = interfacePartnerUser.FindPartnerUser(conn, nPartnerId, authServerPartnerUserLoginName);
            int nPartnerUserId = partnerUser == null ? -1 : partnerUser.Id;
            if (partnerUser == null)
            {
                LogPartnerUserLoginFailure(authServerPartnerUserLoginName, nPartnerId, AuditAction.SendDeviceActivation, AuditSeverity.Warning);
                return false;
            }

            //retrieve the partner settings from the partner
            var partnerSettings = new InterfacePartnerSettings().FindPartnerSettingsByPartnerId(conn, nPartnerId) ?? new InterfacePartnerSettings().GetDefaultSettings();

            //retrieve the device information
            var device = new InterfaceDevice().FindDeviceByPrintedSerialNumber(conn, printedSerialNumber);
            // An unknown serial number fails here, before any delivery is attempted.
            if (device == null)
            {
                LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, nPartnerId, nPartnerUserId, AuditAction.SendDeviceActivation);
                return false;
            }

            // for partner specific devices the partnerid must not be null
            if (device.PartnerId != null)
            {
                // Only devices bound to a partner are checked; a device with a null PartnerId
                // passes for any partner.
                if (device.PartnerId != nPartnerId)
                {
                    LogPartnerPrintedSerialNumberAssignedToDifferentPartner(printedSerialNumber, nPartnerId, nPartnerUserId, AuditAction.AssignDevice);
                    return false;
                }
            }

            // Any value other than Sms falls through to the email branch.
            if (deliveryMethod == SendDeviceActivationMethodsEnum.Sms)
            {
                //check for a cellphone associated with the user
                if (partnerUser.CellPhone.IsNullOrEmpty())
                {
                    LogPartnerUserSendActivationSMSNoMobilePhone(nPartnerId, nPartnerUserId);
                    return false;
                }

                var strSubject = string.Empty;
                // The subject returned through the out parameter is used only to label the failure
                // log entry.
                if (!interfacePartnerUser.SendActivationSms(conn, partnerUser, partner, partnerSettings, device, out strSubject, templateName))
                {
                    LogSMSSendError(strSubject, nPartnerId, nPartnerUserId);
                    return false;
                }
            }
            else
            {
                //check for a email associated with the user
                if (partnerUser.Email.IsNullOrEmpty())
                {
                    LogPartnerUserSendActivationEmailNoEmailAddress(nPartnerId, nPartnerUserId);
                    return false;
                }

                var emailBodyText = string.Empty;
                var strSubject = string.Empty;
                // Uses the ActivateDevice template and the caller's IpAddressData; the body and
                // subject come back through the ref parameters, and the subject is used in the
                // failure log.
                if (!interfacePartnerUser.SendActivationEmail(conn, partnerUser, partnerSettings, device, NotificationTemplateEnum.ActivateDevice, false, IpAddressData, ref emailBodyText, ref strSubject, templateName))
                {
                    LogEmailSendError(strSubject, nPartnerId, nPartnerUserId);
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Forgot Password

        /// <summary>
        /// Completes a password recovery: rid picks the user by recovery token, mid must equal the
        /// signature rebuilt from that token and its expiry, and newPassword is then stored and a
        /// notification email is sent.
        /// </summary>
        public bool PasswordRecoveryChangePassword(Connection conn, 
            TablePartner partner, 
            string defaultFromEmailAddress, 
            string defaultFromEmailName, 
            string subject, 
            string body, 
            string rid, 
            string mid,
            string newPassword,
            bool bHtml)
        {
            // parameter checks
            int nPartnerId = -1;

            if (partner != null)
                nPartnerId = partner.Id;

            //locate the partner user record
            var interfacePartnerUser = new InterfacePartnerUser();
            // The lookup passes -1 rather than nPartnerId, so the partner argument does not narrow
            // which user the token can match.
            var partnerUser = interfacePartnerUser.FindPartnerUserByRecoveryPassword(conn, -1, rid);
            int nPartnerUserId = partnerUser == null ? -1 : partnerUser.Id;
            if (partnerUser == null)
            {
                LogPartnerRecoveryTokenNotFound(nPartnerId, nPartnerUserId);
                return false;
            }

            //validate the verification code
            var verificationCode = EncryptionTools.CreateSignature(string.Format("{0}{1}", partnerUser.PasswordRecoveryToken, partnerUser.PasswordRecoveryTokenExpirationDate));
            // The signed text is the token followed by the expiry date's default string form, so a
            // change in how that date formats makes links already sent fail here. The comparison
            // is an exact, case-sensitive match against mid.
            if (verificationCode.Equals(mid))
            {
                //additionally make sure the link has not expired
                if (System.DateTime.Compare(DateTime.Now, partnerUser.PasswordRecoveryTokenExpirationDate.Value) >= 0)
                {
                    LogPartnerRecoveryTokenNotFound(nPartnerId, nPartnerUserId);
                    return false;
                }

                // From here on the link is accepted; the steps below change stored data.
                LogPartnerRecoveryParamsOK(nPartnerId, nPartnerUserId);

                var partnerSettings = new InterfacePartnerSettings();

                //get the partner key provider info
                var partnerKeyProviderInfo = partnerSettings.GetKeyProviderInfo(conn, partnerUser.PartnerId);

                //retrieve the password rules that apply to this partner
                var tPartnerSettings = partnerSettings.FindPartnerSettingsByPartnerId(conn, partnerUser.PartnerId);
                // With 90 expiration days set, the new expiry is now plus 90 days; without
                // settings or a day count, the user's existing expiration date is kept.
                if (tPartnerSettings != null)
                {
                    if (tPartnerSettings.PasswordExpirationDays != null)
                        partnerUser.PasswordExpirationDate = DateTime.Now.AddDays((double)tPartnerSettings.PasswordExpirationDays);
                }

                // How the password is stored depends on the partner's key provider: local
                // encryption, remote encryption, or the plain value for None. The first two are
                // Base64 encoded.
                switch (partnerKeyProviderInfo.KeyProvider)
                {
                    case KeyManagementProviderEnum.SyleLioLocal:
                        {
                            partnerUser.LoginPassword =
                                partnerKeyProviderInfo.LocalEncVariableStringDataToBase64(newPassword);
                            break;
                        }
                    case KeyManagementProviderEnum.SyleLio:
                    case KeyManagementProviderEnum.SafeNet:
                    case KeyManagementProviderEnum.FutureEx:
                    case KeyManagementProviderEnum.nCipher:
                    case KeyManagementProviderEnum.Townsend:
                    case KeyManagementProviderEnum.CloudHsm:
                    case KeyManagementProviderEnum.Kms:
                        {
                            partnerUser.LoginPassword =
                                partnerKeyProviderInfo.RemoteEncVariableStringDataToBase64(newPassword);
                            break;
                        }
                    case KeyManagementProviderEnum.None:
                        {
                            partnerUser.LoginPassword = newPassword;
                            break;
                        }
                    default:
                        // A provider value not listed above stops the recovery with an exception
                        // before anything is saved.
                        throw new ArgumentOutOfRangeException();
                }

                // Save the user data
                if (!interfacePartnerUser.UpdatePassword(conn, partnerUser))
                {
                    // The error text from the update call is logged with the ids.
                    LogPartnerUserSendPasswordRecoveryFailed(interfacePartnerUser.GetLastError(), nPartnerId, nPartnerUserId);
                    return false;
                }

                // The new password is already saved at this point, so a false result below means
                // only that the notification was not sent.
                LogPartnerRecoveryPasswordChanged(nPartnerId, nPartnerUserId);

                // Without a primary email address no notification can be sent, and the method
                // reports failure even though the password changed.
                if (partnerUser.Email.IsNullOrEmpty())
                {
                    LogPartnerUserSendPasswordRecoveryFailedNoEmail(partnerUser.LoginName, nPartnerId, nPartnerUserId);
                    return false;
                }

                var recipients = new List<string>();

                // The primary address is always a recipient, and an extra address is added when a
                // separate email record exists for the user.
                recipients.Add(partnerUser.Email);

                //Get Email object into collection 
                InterfacePartnerUserEmail objPartnerUserEmail = new InterfacePartnerUserEmail();
                // Id greater than zero marks that an extra record was loaded.
                objPartnerUserEmail.Load(partnerUser.Id);

                //Check Email object is not empty
                if (objPartnerUserEmail.Id > 0)
                {
                    //Add retrived Email into recipients
                    recipients.Add(objPartnerUserEmail.EmailAddress);
                }

                //Get username
                string strUserFullName = Util.CreateFullUserName(partnerUser.FirstName, partnerUser.LastName, " ", false);

                // set email body - default email body
                if (body.IsNullOrEmpty())
                    body = "\nYour login password has been changed. If you did not make this change please contact you administrator or login to the system immediately!!!\n";
                // set email subject
                if (subject.IsNullOrEmpty())
                    subject = "[PelreZa] Password Change";
                // get partner email password
                var partnerEmailPassword = GetPartnerEmailPassword(partnerKeyProviderInfo, !StringExtensions.IsNullOrEmpty(partner.SMTPServerPassword)? partner.SMTPServerPassword : string.Empty);

                // Errors thrown while sending are caught and logged with their message instead of
                // being passed to the caller.
                try
                {
                    var objEmailService = new EmailService();
                    // Empty sender address or name values fall back to the configured defaults.
                    // The SMTP host, port, SSL flag and credentials come from the partner record,
                    // with the password prepared through GetPartnerEmailPassword.
                    objEmailService.Send(
                        !StringExtensions.IsNullOrEmpty(defaultFromEmailAddress) ? defaultFromEmailAddress : SyleLioConfiguration.DefaultFromEmailAddress,
                        !StringExtensions.IsNullOrEmpty(defaultFromEmailName) ? defaultFromEmailName : SyleLioConfiguration.DefaultFromEmailName,
                        subject,
                        body, recipients, strUserFullName, string.Empty, MailPriority.High,
                        bHtml, partner.SmtpServerHost, partner.SmtpPort, partner.EnableSsl, partner.SMTPServerUsername, partnerEmailPassword);
                }
                catch (Exception e)
                {
                    LogPartnerUserSendPasswordEmailFailed(e.Message, nPartnerId, nPartnerUserId, AuditAction.PasswordRecovery);
                    return false;
                }

                return true;
            }
            // A signature mismatch is logged the same way as a missing token.
            LogPartnerRecoveryTokenNotFound(nPartnerId, nPartnerUserId);
            return false;
        }

        #endregion

        #region One Time Password

        /// <summary>
        /// Plain OTP check: a code count of 0 tells the shared routine that no offline codes are
        /// requested.
        /// </summary>
        public bool ValidateOtp(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string authOtp, string printedSerialNumber)
        {
            return ValidateOtpInternal(conn, partner, authServerPartnerUserLoginName, authOtp, printedSerialNumber, 0);
        }

        /// <summary>
        /// Validates an OTP as a request for offline codes
        /// </summary>
        public bool ValidateOtpOfflineCodes(
            Connection conn, TablePartner tPartner,
            string authServerPartnerUserLoginName,
            string authOtp,
            string printedSerialNumber,
            short nCodes)
        {
            // Same check as ValidateOtp, but passes the requested number of offline codes through.
            return ValidateOtpInternal(conn, tPartner, authServerPartnerUserLoginName, authOtp,  printedSerialNumber, nCodes);
        }

        #endregion
    }
}
