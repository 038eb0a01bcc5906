/*
 * Sends templated notifications by email, SMS or voice call on behalf of a partner (tenant) and
 * writes an audit record for each send. Every templated send path ends in SendNotification, which
 * fetches the effective template, builds placeholders with BuildPlaceholders, renders body and
 * subject, dispatches to SendEmailInternal, SendSmsInternal or SendVoiceInternal, and then calls
 * LogNotification. The OTP, activation and password-reset helpers fill placeholders through
 * PlaceholderBuilder, run the shared path and reduce its result to a boolean plus an error
 * message. SendEmailDirect is the exception: it skips templates, placeholders and auditing. SMS
 * and voice reload the partner's Twilio settings from the database on every send.
 */
using Newtonsoft.Json;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Models;
using DalveVan.Extensions;
using DalveVan.Services.Notification.Interfaces;
using DalveVan.Services.Notification.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security;
using System.Threading.Tasks;
using System.Web.Configuration;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;
using DalveVan.Services.Email;

// Placeholder builder for consistent placeholder resolution
using PelreZa.Services.Notification;

namespace DalveVan.Services.Notification
{
    /// <summary>
    /// Notification service for SMTP/SMS/Voice notifications
    /// </summary>
    public class NotificationService : LastErrorBase, INotificationService
    {
        /// <summary>
        /// Looks up and renders templates. Each constructor sets it, falling back to a new
        /// NotificationTemplateService, so it is never null afterwards.
        /// </summary>
        private readonly INotificationTemplateService _templateService;
        /// <summary>
        /// Does the SMTP work for both templated and direct email. Each service instance creates
        /// its own, whichever constructor runs.
        /// </summary>
        private readonly EmailService _emailService;

        /// <summary>
        /// Initializes a new instance of NotificationService
        /// </summary>
        public NotificationService()
        {
            _templateService = new NotificationTemplateService();
            _emailService = new EmailService();
        }

        /// <summary>
        /// Initializes a new instance of NotificationService with custom template service
        /// </summary>
        /// <param name="templateService">Template service to use</param>
        public NotificationService(INotificationTemplateService templateService)
        {
            // A null argument falls back to the default template service, so the null-check inside
            // SendNotification is never needed for this field.
            _templateService = templateService ?? new NotificationTemplateService();
            _emailService = new EmailService();
        }

        /// <inheritdoc/>
        public NotificationResult SendNotification(Connection conn, NotificationRequest request)
        {
            // A null request is rejected before any database access and without setting SLastError
            // or writing an audit record.
            if (request == null)
            {
                return NotificationResult.Failed("Request cannot be null.");
            }

            // Only emptiness is checked here. The addresses or phone numbers themselves are passed
            // on to the transports exactly as given.
            if (request.Recipients == null || !request.Recipients.Any())
            {
                return NotificationResult.Failed("At least one recipient is required.");
            }

            try
            {
                // Determine notification type from transport enum
                var notificationType = request.NotificationType ?? NotificationTransportEnum.Email;

                // Get the template - tenant-scoped first, then system default
                var template = _templateService.GetEffectiveTemplate(
                    conn,
                    request.PartnerId,
                    request.TemplateCode,
                    notificationType,
                    request.TemplateName);

                // A missing template is the one validation failure here that also sets SLastError.
                // Nothing is sent and no audit record is written.
                if (template == null)
                {
                    var error = $"No template found for code '{request.TemplateCode}' and type '{notificationType}'.";
                    SLastError = error;
                    return NotificationResult.Failed(error);
                }

                // Build placeholders and render template
                var placeholders = BuildPlaceholders(conn, request);

                // Extract QR code data URI before rendering - we need to handle it specially
                string qrCodeDataUri = null;
                // The data URI is taken out of the dictionary while the templates render, so
                // neither body nor subject receives that value.
                if (placeholders.TryGetValue("token.qrCodeDataUri", out string qrVal))
                {
                    qrCodeDataUri = qrVal;
                    placeholders.Remove("token.qrCodeDataUri"); // Remove to prevent HTML escaping
                }

                // The same placeholder dictionary renders both body and subject. A request subject
                // override replaces the template's subject text, but it still passes through
                // placeholder substitution.
                var renderedBody = _templateService.RenderTemplate(template, placeholders);
                var renderedSubject = _templateService.RenderSubject(
                    request.SubjectOverride ?? template.Subject,
                    placeholders);

                // Restore QR code placeholder for attachment
                if (qrCodeDataUri != null)
                {
                    // The value is put back after rendering so SendEmailInternal can find it and
                    // attach the image inline.
                    placeholders["token.qrCodeDataUri"] = qrCodeDataUri;
                }

                // If preview only, return without sending
                if (request.PreviewOnly)
                {
                    // Preview mode returns before any transport runs and before LogNotification,
                    // so a preview sends nothing and leaves no audit record.
                    return NotificationResult.Preview(renderedBody, renderedSubject);
                }

                // Send via appropriate transport
                NotificationResult result;

                // The transport helpers catch their own exceptions and return Failed results. Send
                // errors therefore reach LogNotification below instead of the outer catch, and
                // they do not set SLastError.
                switch (notificationType)
                {
                    case NotificationTransportEnum.Email:
                        result = SendEmailInternal(template, request, renderedBody, renderedSubject, placeholders);
                        break;

                    case NotificationTransportEnum.Sms:
                        result = SendSmsInternal(conn, request, renderedBody);
                        break;

                    case NotificationTransportEnum.Voice:
                        result = SendVoiceInternal(conn, request, renderedBody);
                        break;

                    case NotificationTransportEnum.Push:
                        // Push still goes through LogNotification, whose default branch records it
                        // under the SendOTP action.
                        result = NotificationResult.Failed("Push notifications not yet implemented in this service.");
                        break;

                    default:
                        result = NotificationResult.Failed($"Unsupported notification type: {notificationType}");
                        break;
                }

                // Log the notification to audit records
                LogNotification(conn, request, template, result, notificationType, renderedSubject);

                return result;
            }
            catch (Exception ex)
            {
                // Reached by exceptions from template lookup, placeholder building (which may
                // query the database) or rendering. SLastError gets the raw message, the result
                // gets a prefixed one, and no audit record is written.
                SLastError = ex.Message;
                return NotificationResult.Failed("Error sending notification: " + ex.Message);
            }
        }

        /// <inheritdoc/>
        public Task<NotificationResult> SendNotificationAsync(Connection conn, NotificationRequest request)
        {
            // Runs the synchronous pipeline on a thread-pool thread. That thread uses the same
            // connection object and the same service instance as the caller.
            return Task.Run(() => SendNotification(conn, request));
        }

        /// <inheritdoc/>
        public NotificationResult SendEmail(
            Connection conn,
            int partnerId,
            NotificationTemplateEnum templateCode,
            IEnumerable<string> recipients,
            Dictionary<string, string> placeholders,
            IpAddressData ipAddressData = null,
            string templateName = null)
        {
            // A null recipient sequence becomes an empty list, so SendNotification fails it with
            // the recipient error. Null placeholders become an empty dictionary, leaving
            // BuildPlaceholders to supply any defaults.
            var request = new NotificationRequest
            {
                PartnerId = partnerId,
                TemplateCode = templateCode,
                Recipients = recipients?.ToList() ?? new List<string>(),
                Placeholders = placeholders ?? new Dictionary<string, string>(),
                NotificationType = NotificationTransportEnum.Email,
                IpAddressData = ipAddressData,
                TemplateName = templateName
            };

            return SendNotification(conn, request);
        }

        /// <inheritdoc/>
        public NotificationResult SendEmailDirect(
            string fromAddress,
            string fromName,
            string subject,
            string body,
            IEnumerable<string> recipients,
            string recipientName = null,
            string bcc = null,
            bool isHtml = false)
        {
            try
            {
                // Sends straight through the email service at high priority. No template,
                // placeholder or audit step runs. Any exception becomes a Failed result with
                // SLastError set to the raw message.
                _emailService.Send(
                    fromAddress,
                    fromName,
                    subject,
                    body,
                    recipients,
                    recipientName,
                    bcc,
                    mailPriority: MailPriority.High,
                    isBodyHtml: isHtml);

                return NotificationResult.Succeeded();
            }
            catch (Exception ex)
            {
                SLastError = ex.Message;
                return NotificationResult.Failed("Error sending email: " + ex.Message);
            }
        }

        /// <inheritdoc/>
        public NotificationResult SendSms(
            Connection conn,
            int partnerId,
            NotificationTemplateEnum templateCode,
            string phoneNumber,
            Dictionary<string, string> placeholders,
            IpAddressData ipAddressData = null,
            string templateName = null)
        {
            // The single phone number becomes the only recipient; SendSmsInternal reads just the
            // first entry in any case.
            var request = new NotificationRequest
            {
                PartnerId = partnerId,
                TemplateCode = templateCode,
                Recipients = new List<string> { phoneNumber },
                Placeholders = placeholders ?? new Dictionary<string, string>(),
                NotificationType = NotificationTransportEnum.Sms,
                IpAddressData = ipAddressData,
                TemplateName = templateName
            };

            return SendNotification(conn, request);
        }

        /// <inheritdoc/>
        public NotificationResult SendVoice(
            Connection conn,
            int partnerId,
            NotificationTemplateEnum templateCode,
            string phoneNumber,
            Dictionary<string, string> placeholders,
            IpAddressData ipAddressData = null,
            string templateName = null)
        {
            // Built the same way as SendSms but marked for voice, so SendNotification routes it to
            // SendVoiceInternal.
            var request = new NotificationRequest
            {
                PartnerId = partnerId,
                TemplateCode = templateCode,
                Recipients = new List<string> { phoneNumber },
                Placeholders = placeholders ?? new Dictionary<string, string>(),
                NotificationType = NotificationTransportEnum.Voice,
                IpAddressData = ipAddressData,
                TemplateName = templateName
            };

            return SendNotification(conn, request);
        }

        /// <inheritdoc/>
        public IEnumerable<NotificationResult> SendBulkNotification(
            Connection conn,
            IEnumerable<NotificationRequest> requests)
        {
            var results = new List<NotificationResult>();

            // Requests are processed one at a time on the same connection, giving one result per
            // request in input order. A null entry produces a "Request cannot be null." failure
            // and the loop continues, but a null sequence throws from the foreach.
            foreach (var request in requests)
            {
                results.Add(SendNotification(conn, request));
            }

            return results;
        }

        /// <inheritdoc/>
        public bool SendOtpEmail(
            Connection conn,
            TablePartner partner,
            TablePartnerUser user,
            string otp,
            IpAddressData ipAddressData)
        {
            // This check runs before any template lookup, so a user with no email fails without
            // touching the database. The message is left in SLastError.
            if (user.Email.IsNullOrEmpty())
            {
                SLastError = "User does not have an email address configured.";
                return false;
            }

            // The builder's dictionary is passed as caller-supplied placeholders.
            // BuildPlaceholders never overwrites an existing key, so these values win over any
            // database or system defaults.
            var builder = new PlaceholderBuilder
            {
                User = user,
                Tenant = partner,
                Otp = otp
            };
            var placeholders = builder.ToDictionary();

            // partner.Id scopes the template lookup, and it is also the partner recorded in the
            // audit entry.
            var result = SendEmail(
                conn,
                partner.Id,
                NotificationTemplateEnum.SendOtp,
                new List<string> { user.Email },
                placeholders,
                ipAddressData);

            // Callers receive only a boolean, so the detailed error is copied into SLastError for
            // them to read.
            if (!result.Success)
            {
                SLastError = result.ErrorMessage;
            }

            return result.Success;
        }

        /// <inheritdoc/>
        public bool SendOtpSms(
            Connection conn,
            TablePartner partner,
            TablePartnerUser user,
            string otp,
            IpAddressData ipAddressData)
        {
            // Mirrors the email check but requires a cell phone number, again failing before any
            // template work.
            if (user.CellPhone.IsNullOrEmpty())
            {
                SLastError = "User does not have a cell phone number configured.";
                return false;
            }

            var builder = new PlaceholderBuilder
            {
                User = user,
                Tenant = partner,
                Otp = otp
            };
            var placeholders = builder.ToDictionary();

            // The SMS OTP uses its own template code. The phone number becomes the single
            // recipient passed to SendSmsInternal.
            var result = SendSms(
                conn,
                partner.Id,
                NotificationTemplateEnum.SendOtpSms,
                user.CellPhone,
                placeholders,
                ipAddressData);

            if (!result.Success)
            {
                SLastError = result.ErrorMessage;
            }

            return result.Success;
        }

        /// <inheritdoc/>
        public bool SendActivationEmail(
            Connection conn,
            TablePartnerUser user,
            TableDevice device,
            IpAddressData ipAddressData,
            ref string preview,
            ref string errorMsg)
        {
            // Unlike the other helpers, this one reports errors through the errorMsg ref parameter
            // rather than SLastError.
            if (user.Email.IsNullOrEmpty())
            {
                errorMsg = "User does not have an email address configured.";
                return false;
            }

            var builder = new PlaceholderBuilder
            {
                User = user,
                Token = device
            };
            var placeholders = builder.ToDictionary();

            // Only this helper sets PartnerUserId, so BuildPlaceholders may load the user from the
            // database when the builder's dictionary lacks user.firstName. A non-empty incoming
            // preview string switches to preview mode, in which nothing is sent or audited.
            var request = new NotificationRequest
            {
                PartnerId = user.PartnerId,
                PartnerUserId = user.Id,
                TemplateCode = NotificationTemplateEnum.ActivateDevice,
                NotificationType = NotificationTransportEnum.Email,
                Recipients = new List<string> { user.Email },
                Placeholders = placeholders,
                IpAddressData = ipAddressData,
                PreviewOnly = !preview.IsNullOrEmpty()
            };

            var result = SendNotification(conn, request);

            // In preview mode the rendered body replaces the caller's preview string. In send
            // mode, preview keeps whatever it held on entry.
            if (request.PreviewOnly)
            {
                preview = result.RenderedBody;
            }

            if (!result.Success)
            {
                errorMsg = result.ErrorMessage;
            }

            return result.Success;
        }

        /// <inheritdoc/>
        public bool SendPasswordResetEmail(
            Connection conn,
            TablePartnerUser user,
            string resetUrl,
            IpAddressData ipAddressData)
        {
            // The tenant comes from user.PartnerId, because no separate partner object is passed
            // to this helper.
            if (user.Email.IsNullOrEmpty())
            {
                SLastError = "User does not have an email address configured.";
                return false;
            }

            var builder = new PlaceholderBuilder
            {
                User = user,
                ResetUrl = resetUrl
            };
            var placeholders = builder.ToDictionary();

            // The reset URL reaches the template only through the builder's dictionary;
            // BuildPlaceholders adds no URL of its own.
            var result = SendEmail(
                conn,
                user.PartnerId,
                NotificationTemplateEnum.PasswordReset,
                new List<string> { user.Email },
                placeholders,
                ipAddressData);

            if (!result.Success)
            {
                SLastError = result.ErrorMessage;
            }

            return result.Success;
        }

        /// <summary>
        /// Extracts the image bytes and MIME type from a QR code data URI
        /// </summary>
        public bool TryGetQrCodeAttachment(string qrCode, out byte[] imageBytes, out string mimeType)
        {
            imageBytes = null;
            mimeType = null;

            // Only strings starting with data:image/ are accepted. Anything else, including null,
            // returns false with both outputs still null.
            if (qrCode == null || !qrCode.StartsWith("data:image/"))
            {
                return false;
            }

            var commaIndex = qrCode.IndexOf(',');
            if (commaIndex < 0)
            {
                return false;
            }

            // Skips the five-character "data:" prefix. For "data:image/png;base64,XYZ" the header
            // is "image/png;base64", and the MIME type is the part before the semicolon,
            // "image/png". A header without a semicolon is used whole.
            var header = qrCode.Substring(5, commaIndex - 5);
            var semicolonIndex = header.IndexOf(';');
            mimeType = semicolonIndex >= 0 ? header.Substring(0, semicolonIndex) : header;

            try
            {
                // Everything after the first comma is decoded as Base64. On a FormatException the
                // method returns false, although mimeType already holds the parsed value.
                imageBytes = Convert.FromBase64String(qrCode.Substring(commaIndex + 1));
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #region Private Methods

        /// <summary>
        /// Builds placeholders from the request, adding defaults from database if needed
        /// </summary>
        private Dictionary<string, string> BuildPlaceholders(Connection conn, NotificationRequest request)
        {
            // Copies the caller's entries into a new dictionary, so the additions below never
            // change request.Placeholders.
            var placeholders = new Dictionary<string, string>(
                request.Placeholders ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));

            // Get the template to know which placeholders are expected
            var templateCode = request.TemplateCode.ToString();
            // The enum member name of the template code selects which placeholders this template
            // declares.
            var validPlaceholders = TemplatePlaceholders.GetPlaceholdersForTemplate(templateCode);

            // Build a set of valid placeholder keys (without braces)
            var validKeys = new HashSet<string>(
                validPlaceholders.Select(p => p.Placeholder.Trim('{', '}')),
                StringComparer.OrdinalIgnoreCase);

            // Helper to add placeholder only if it's valid for this template
            void AddIfValid(string key, string value)
            {
                // A value is added only when the template declares the key and the dictionary has
                // no entry for it. Caller values are never overwritten, and undeclared keys are
                // never added. Example: with {user.email} declared and user.email already
                // supplied, the database value is ignored.
                if (validKeys.Contains(key) && !placeholders.ContainsKey(key))
                {
                    placeholders[key] = value;
                }
            }

            // Add system placeholders
            AddIfValid("currentDate", DateTime.Now.ToString("yyyy-MM-dd"));
            // Date and time come from two separate DateTime.Now reads in server local time,
            // formatted as a four-digit-year ISO date and 24-hour time.
            AddIfValid("currentTime", DateTime.Now.ToString("HH:mm:ss"));
            // Missing configuration values become empty strings, so a declared key is always
            // filled even when nothing is configured.
            AddIfValid("serverUrl", DalveVan.Configuration.SyleLioConfiguration.AuthorizationServerUrl ?? "");
            AddIfValid("supportEmail", DalveVan.Configuration.SyleLioConfiguration.SupportToEmailAddress ?? "");
            AddIfValid("supportPhone", DalveVan.Configuration.SyleLioConfiguration.SupportContactPhoneNumber ?? "");

            // IP address placeholder from request
            var ipAddress = request.IpAddressData?.ToString() ?? "";
            // Both key spellings get the same text from IpAddressData.ToString(), or an empty
            // string when no IP data was given.
            AddIfValid("user.ipAddress", ipAddress);
            AddIfValid("ipAddress", ipAddress);

            // Add user placeholders if user ID provided and not already set
            if (request.PartnerUserId.HasValue && !placeholders.ContainsKey("user.firstName"))
            {
                // Reached only when a user id is set and the caller did not supply user.firstName.
                // One database read fills all six user keys, each still subject to AddIfValid.
                var userInterface = new InterfacePartnerUser();
                var user = userInterface.GetPartnerUser(conn, request.PartnerUserId.Value);
                if (user != null)
                {
                    AddIfValid("user.firstName", user.FirstName ?? "");
                    AddIfValid("user.lastName", user.LastName ?? "");
                    // The full name comes from Util.CreateFullUserName rather than simple
                    // concatenation. SendEmailInternal later reuses this key as the recipient
                    // display name.
                    AddIfValid("user.fullName", Util.CreateFullUserName(user.FirstName, user.LastName));
                    AddIfValid("user.loginName", user.LoginName ?? "");
                    AddIfValid("user.email", user.Email ?? "");
                    AddIfValid("user.cellPhone", user.CellPhone ?? "");
                }
            }

            // Add partner/tenant placeholders
            if (!placeholders.ContainsKey("tenant.name"))
            {
                // Skipped when the caller supplied tenant.name. A partner that cannot be found
                // just leaves both tenant keys unset instead of failing the send.
                var partnerInterface = new InterfacePartner();
                var partner = partnerInterface.GetPartner(conn, request.PartnerId);
                if (partner != null)
                {
                    AddIfValid("tenant.name", partner.PartnerName ?? "");
                    AddIfValid("tenant.domain", partner.DomainName ?? "");
                }
            }

            // The result may still hold keys the template does not declare, because
            // caller-supplied entries are copied without filtering.
            return placeholders;
        }

        /// <summary>
        /// Sends email via SMTP
        /// </summary>
        private NotificationResult SendEmailInternal(
            NotificationTemplate template,
            NotificationRequest request,
            string renderedBody,
            string renderedSubject,
            Dictionary<string, string> placeholders)
        {
            try
            {
                // Resolve from address - template override or default
                var fromAddress = request.FromAddressOverride
                    ?? template.FromAddress
                    ?? DalveVan.Configuration.SyleLioConfiguration.DefaultFromEmailAddress;

                // The sender name follows the same order as the address: request override, then
                // template, then configured default. Only null falls through to the next choice;
                // an empty string is kept.
                var fromName = request.FromNameOverride
                    ?? template.FromName
                    ?? DalveVan.Configuration.SyleLioConfiguration.DefaultFromEmailName;

                // Check if body is HTML
                var isHtml = template.ContentFormat == NotificationContentFormatEnum.Html;

                // Get recipient name from placeholders if available
                string recipientName = null;
                // The display name for the To header comes from user.fullName when present,
                // whether the caller supplied it or the database lookup added it.
                if (placeholders.TryGetValue("user.fullName", out string fullNameVal))
                {
                    recipientName = fullNameVal;
                }

                // Check for QR codes to attach as inline images
                string qrCodeDataUri = null;
                // The data URI is only found here because SendNotification restored it after
                // rendering.
                if (placeholders.TryGetValue("token.qrCodeDataUri", out string qrVal))
                {
                    qrCodeDataUri = qrVal;
                }

                LinkedResource qrCodeResource = null;
                // An image is attached only when a data URI exists, the rendered body mentions the
                // "qrcode-image" content id, and the URI decodes successfully. If any condition
                // fails, the mail is sent without the image.
                if (qrCodeDataUri != null && 
                    renderedBody != null && 
                    renderedBody.Contains("qrcode-image") && 
                    TryGetQrCodeAttachment(qrCodeDataUri, out var qrImageBytes, out var qrMimeType))
                {
                    // The content id matches the marker the body was checked for, so the body's
                    // reference to it resolves to this inline image.
                    qrCodeResource = new LinkedResource(new MemoryStream(qrImageBytes), qrMimeType)
                    {
                        ContentId = "qrcode-image"
                    };
                }

                // Send the email
                _emailService.Send(
                    fromAddress,
                    fromName,
                    renderedSubject,
                    renderedBody,
                    request.Recipients,
                    recipientName,
                    request.BccAddresses,
                    mailPriority: MailPriority.High,
                    isBodyHtml: isHtml,
                    linkedResource: qrCodeResource);

                // Only email results carry the rendered body, subject and template id; SMS and
                // voice results carry just the provider Sid.
                var result = NotificationResult.Succeeded();
                result.RenderedBody = renderedBody;
                result.RenderedSubject = renderedSubject;
                result.TemplateId = template.Id;

                return result;
            }
            catch (Exception ex)
            {
                // The failure goes back to SendNotification, which still writes the failed audit
                // record.
                return NotificationResult.Failed("Email send failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends SMS via configured provider (Twilio)
        /// </summary>
        private NotificationResult SendSmsInternal(Connection conn, NotificationRequest request, string renderedBody)
        {
            try
            {
                var partnerInterface = new InterfacePartner();
                // The partner is read from the database again for each send to get its gateway
                // settings.
                var partner = partnerInterface.GetPartner(conn, request.PartnerId);

                if (partner == null)
                {
                    return NotificationResult.Failed("Partner not found.");
                }

                // A partner with no gateway provider fails before any Twilio call.
                if (partner.SMSGatewayProvider == null)
                {
                    return NotificationResult.Failed("SMS gateway not configured for this partner.");
                }

                // Only the first recipient gets the SMS, and any further recipients are ignored.
                // The recipient list is known to be non-empty from the earlier check in
                // SendNotification.
                var toPhone = request.Recipients.First();

                // Twilio integration
                if (partner.SMSGatewayProvider == (short)SmsProvidersEnum.Twilio)
                {
                    // TwilioClient.Init stores process-wide static credentials taken from the
                    // partner's gateway username and password. It must run before
                    // MessageResource.Create, which uses them.
                    TwilioClient.Init(partner.SMSGatewayUsername, partner.SMSGatewayPassword);

                    // The sender number comes from the partner's SMSGatewayProviderSpecific2
                    // setting, and the rendered body is sent as the message text.
                    var message = MessageResource.Create(
                        new PhoneNumber(toPhone),
                        from: new PhoneNumber(partner.SMSGatewayProviderSpecific2),
                        body: renderedBody
                    );

                    // The Twilio message Sid is returned on the result as the provider reference.
                    return NotificationResult.Succeeded(message.Sid);
                }

                // Any provider value other than Twilio is rejected, with its numeric value
                // included in the message.
                return NotificationResult.Failed($"SMS provider {partner.SMSGatewayProvider} not supported.");
            }
            catch (Exception ex)
            {
                return NotificationResult.Failed("SMS send failed: " + ex.Message);
            }
        }



        /// <summary>
        /// Sends voice message via configured provider (Twilio)
        /// </summary>
        private NotificationResult SendVoiceInternal(Connection conn, NotificationRequest request, string renderedBody)
        {
            try
            {
                var partnerInterface = new InterfacePartner();
                var partner = partnerInterface.GetPartner(conn, request.PartnerId);

                if (partner == null)
                {
                    return NotificationResult.Failed("Partner not found.");
                }

                if (partner.SMSGatewayProvider == null)
                {
                    return NotificationResult.Failed("Voice gateway not configured for this partner.");
                }

                // Voice is only handled when the provider is Twilio; every other configured value
                // is rejected with its number in the message.
                if (partner.SMSGatewayProvider != (short)SmsProvidersEnum.Twilio)
                {
                    return NotificationResult.Failed($"Voice provider {partner.SMSGatewayProvider} not supported.");
                }

                // Unlike the SMS path, voice checks credentials and the sender number up front and
                // returns clear failures before calling Twilio.
                if (partner.SMSGatewayUsername.IsNullOrEmpty() || partner.SMSGatewayPassword.IsNullOrEmpty())
                {
                    return NotificationResult.Failed("Twilio credentials (Account SID / Auth Token) are not configured.");
                }

                if (partner.SMSGatewayProviderSpecific2.IsNullOrEmpty())
                {
                    return NotificationResult.Failed("Twilio From phone number is not configured.");
                }

                // As with SMS, only the first recipient is called.
                var toPhone = request.Recipients.First();

                TwilioClient.Init(partner.SMSGatewayUsername, partner.SMSGatewayPassword);

                // Voice call: speak the body text to the recipient using Twilio's TTS.
                // Escape XML special chars to avoid breaking the TwiML payload.
                var speakText = SecurityElement.Escape(renderedBody ?? string.Empty);
                // The escaped text sits inside a single Say element. For example, "A & B" becomes
                // "A &amp; B", and Twilio reads it back as "A & B".
                var twiml = new Twilio.Types.Twiml($"<Response><Say>{speakText}</Say></Response>");

                // Starting the call with inline TwiML needs no hosted callback URL. The call Sid
                // is returned as the provider reference.
                var call = CallResource.Create(
                    to: new PhoneNumber(toPhone),
                    from: new PhoneNumber(partner.SMSGatewayProviderSpecific2),
                    twiml: twiml
                );

                return NotificationResult.Succeeded(call.Sid);
            }
            catch (Exception ex)
            {
                return NotificationResult.Failed("Voice send failed: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Writes an audit record for a notification send (success or failure).
        /// Failures to write the audit record are swallowed — never break the actual notification send.
        /// </summary>
        private void LogNotification(
            Connection conn,
            NotificationRequest request,
            NotificationTemplate template,
            NotificationResult result,
            NotificationTransportEnum notificationType,
            string subject)
        {
            try
            {
                DalveVan.Constants.AuditAction action;
                // Maps the transport to an audit action. Push and any unknown type fall to the
                // SendOTP action.
                switch (notificationType)
                {
                    case NotificationTransportEnum.Email:
                        action = DalveVan.Constants.AuditAction.SendEmail;
                        break;
                    case NotificationTransportEnum.Sms:
                        action = DalveVan.Constants.AuditAction.SendSms;
                        break;
                    case NotificationTransportEnum.Voice:
                        action = DalveVan.Constants.AuditAction.SendVoice;
                        break;
                    default:
                        action = DalveVan.Constants.AuditAction.SendOTP;
                        break;
                }

                // Every recipient is listed, comma-separated, even though SMS and voice deliver
                // only to the first.
                var recipientsCsv = string.Join(", ", request.Recipients);
                var message = result.Success
                    ? $"Notification sent. Template: {request.TemplateCode} | Type: {notificationType} | To: {recipientsCsv}"
                    : $"Notification failed. Template: {request.TemplateCode} | Type: {notificationType} | To: {recipientsCsv} | Error: {result.ErrorMessage}";

                // Truncate the audit detail to 450 characters
                if (message.Length > 450)
                {
                    // Keeps the stored text at 450 characters at most. For example, a
                    // 500-character message becomes its first 447 characters plus "...", exactly
                    // 450.
                    message = message.Substring(0, 447) + "...";
                }

                // A failure is recorded with the DiagnosticTrace result code and Severe severity.
                // A missing user id is recorded as 0, and the audit type is always
                // ServerPartnerAdmin.
                DalveVan.Services.Audit.AuditService.WriteAuditRecord(
                    action: action,
                    resultCode: result.Success
                        ? DalveVan.Constants.AuditResultCode.Success
                        : DalveVan.Constants.AuditResultCode.DiagnosticTrace,
                    severity: result.Success
                        ? DalveVan.Constants.AuditSeverity.Information
                        : DalveVan.Constants.AuditSeverity.Severe,
                    type: DalveVan.Constants.AuditType.ServerPartnerAdmin,
                    result: message,
                    partnerId: request.PartnerId,
                    partnerUserId: request.PartnerUserId ?? 0,
                    ipAddressData: request.IpAddressData);
            }
            catch
            {
                // Never let audit recording failure break the notification send.
            }
        }


    }
}
