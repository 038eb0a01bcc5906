namespace DalveVan.Services.Notification.Models
{
    using System.Collections.Generic;
    using DalveVan.Enums;
    using DalveVan.Models;

    /// <summary>
    /// Represents a request to send a notification.
    /// </summary>
    public class NotificationRequest
    {
        /// <summary>
        /// Gets or sets the partner ID for context.
        /// </summary>
        public int PartnerId { get; set; }

        /// <summary>
        /// Gets or sets the partner user ID for context (optional).
        /// </summary>
        public int? PartnerUserId { get; set; }

        /// <summary>
        /// Gets or sets the template code to use.
        /// </summary>
        public NotificationTemplateEnum TemplateCode { get; set; }

        /// <summary>
        /// Gets or sets the notification type to send (Email or SMS).
        /// If null, uses the type from the template.
        /// </summary>
        public NotificationTransportEnum? NotificationType { get; set; }

        /// <summary>
        /// Gets or sets the list of recipients (email addresses or phone numbers).
        /// </summary>
        public List<string> Recipients { get; set; }

        /// <summary>
        /// Gets or sets the placeholder values to substitute into the template.
        /// </summary>
        public Dictionary<string, string> Placeholders { get; set; }

        /// <summary>
        /// Gets or sets the notification priority (overrides template default if set).
        /// </summary>
        public NotificationPriorityEnum? Priority { get; set; }

        /// <summary>
        /// Gets or sets optional BCC addresses for email.
        /// </summary>
        public string BccAddresses { get; set; }

        /// <summary>
        /// Gets or sets the IP address data for logging.
        /// </summary>
        public IpAddressData IpAddressData { get; set; }

        /// <summary>
        /// Gets or sets whether to validate templates only (no actual send).
        /// </summary>
        public bool PreviewOnly { get; set; }

        /// <summary>
        /// Gets or sets an ad-hoc template name (if not using a code).
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        /// Gets or sets an override for the From email address.
        /// Use sparingly - typically for system notifications with a dedicated notification address.
        /// </summary>
        public string FromAddressOverride { get; set; }

        /// <summary>
        /// Gets or sets an override for the From display name.
        /// </summary>
        public string FromNameOverride { get; set; }

        /// <summary>
        /// Gets or sets an override for the email subject.
        /// Useful for ad-hoc notifications like license expiration alerts.
        /// </summary>
        public string SubjectOverride { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationRequest"/> class.
        /// </summary>
        public NotificationRequest()
        {
            // Recipients and Placeholders start as empty collections, so callers can add to them
            // without a null check.
            this.Recipients = new List<string>();
            // Placeholder keys are matched exactly as added, because the dictionary uses the
            // default ordinal string comparer.
            this.Placeholders = new Dictionary<string, string>();
            // PreviewOnly defaults to false, so a request sends for real unless the caller asks
            // for a preview.
            this.PreviewOnly = false;
        }
    }
}
