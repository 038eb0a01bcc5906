namespace DalveVan.Services.Notification.Models
{
    using DalveVan.Enums;

    /// <summary>
    /// Filter criteria for querying notification templates.
    /// </summary>
    public class TemplateQueryFilter
    {
        /// <summary>
        /// Gets or sets the partner ID to filter by.
        /// </summary>
        public int? PartnerId { get; set; }

        /// <summary>
        /// Gets or sets the template code to filter by.
        /// </summary>
        public NotificationTemplateEnum? TemplateCode { get; set; }

        /// <summary>
        /// Gets or sets the notification type to filter by.
        /// </summary>
        public NotificationTransportEnum? NotificationType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to filter by active status.
        /// If null, returns both active and inactive templates.
        /// </summary>
        public bool? IsActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to filter by system template status.
        /// If null, returns both system and custom templates.
        /// </summary>
        public bool? IsSystemTemplate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to filter by default status.
        /// </summary>
        public bool? IsDefault { get; set; }

        /// <summary>
        /// Gets or sets the admin role to filter by (checks TargetRoles).
        /// </summary>
        public string TargetRole { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include system default templates
        /// when querying for partner-specific templates.
        /// </summary>
        public bool IncludeSystemDefaults { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of results to return.
        /// </summary>
        public int MaxResults { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateQueryFilter"/> class.
        /// </summary>
        public TemplateQueryFilter()
        {
            // System default templates are included unless the caller turns them off, so partner
            // queries can fall back to them.
            this.IncludeSystemDefaults = true;
            // A MaxResults of 0 is the starting value; any limit has to be set explicitly.
            this.MaxResults = 0;
        }
    }
}
