namespace DalveVan.Services.Notification.Models
{
    using System;
    using DalveVan.Enums;

    /// <summary>
    /// Represents a notification template.
    /// </summary>
    public class NotificationTemplate
    {
        /// <summary>
        /// Gets or sets the unique identifier for the template.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the partner ID this template belongs to.
        /// </summary>
        public int? PartnerId { get; set; }

        /// <summary>
        /// Gets or sets the template code/name for lookup (e.g., "MagicLinkAuthentication").
        /// </summary>
        public string TemplateCode { get; set; }

        /// <summary>
        /// Gets or sets the display name of the template.
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        /// Gets or sets the notification type (Email or SMS).
        /// </summary>
        public NotificationTransportEnum NotificationType { get; set; }

        /// <summary>
        /// Gets or sets the content format for email templates (Markdown or PlainText).
        /// </summary>
        public NotificationContentFormatEnum ContentFormat { get; set; }

        /// <summary>
        /// Gets or sets the From email address (optional - uses partner default if null).
        /// </summary>
        public string FromAddress { get; set; }

        /// <summary>
        /// Gets or sets the From name/display name (optional - uses partner NetworkName if null).
        /// </summary>
        public string FromName { get; set; }

        /// <summary>
        /// Gets or sets the subject line template (for email only).
        /// Supports placeholders like {FirstName}, {LoginName}, etc.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the body template with placeholders.
        /// For email: Markdown or HTML content.
        /// For SMS: Plain text.
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this template is active.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a system-defined template.
        /// </summary>
        public bool IsSystemTemplate { get; set; }

        /// <summary>
        /// Gets or sets comma-separated list of admin roles that can use this template.
        /// If null or empty, role restrictions don't apply.
        /// </summary>
        public string TargetRoles { get; set; }

        /// <summary>
        /// Gets or sets the notification priority.
        /// </summary>
        public NotificationPriorityEnum Priority { get; set; }

        /// <summary>
        /// Gets or sets a JSON schema describing available placeholders for this template.
        /// Used for validation and UI display purposes.
        /// </summary>
        public string PlaceholderSchema { get; set; }

        /// <summary>
        /// Gets or sets the date the template was created.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the user ID that created the template.
        /// </summary>
        public int? CreatedByUserId { get; set; }

        /// <summary>
        /// Gets or sets the date the template was last modified.
        /// </summary>
        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the user ID that last modified the template.
        /// </summary>
        public int? ModifiedByUserId { get; set; }

        /// <summary>
        /// Gets or sets the version number for versioning/audit purposes.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a default template for the partner.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationTemplate"/> class.
        /// </summary>
        public NotificationTemplate()
        {
            // New templates are active, custom and non-default until set otherwise, so a freshly
            // built template is usable at once.
            this.IsActive = true;
            this.IsSystemTemplate = false;
            this.IsDefault = false;
            // The default format is plain text, so Markdown has to be chosen explicitly.
            this.ContentFormat = NotificationContentFormatEnum.PlainText;
            this.Priority = NotificationPriorityEnum.Normal;
            // Versioning starts at 1, not 0.
            this.Version = 1;
            // CreatedDate is in UTC, while ModifiedDate is left null until the template is first
            // changed.
            this.CreatedDate = DateTime.UtcNow;
        }
    }
}
