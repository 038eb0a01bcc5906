namespace DalveVan.Services.Notification.Models
{
    using System;
    using DalveVan.Enums;

    /// <summary>
    /// Represents a record of a sent notification for auditing purposes.
    /// </summary>
    public class NotificationLog
    {
        /// <summary>
        /// Gets or sets the unique identifier of this log entry.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the partner ID associated with this notification.
        /// </summary>
        public int PartnerId { get; set; }

        /// <summary>
        /// Gets or sets the partner user ID associated with this notification.
        /// </summary>
        public int? PartnerUserId { get; set; }

        /// <summary>
        /// Gets or sets the template ID that was used.
        /// </summary>
        public int? TemplateId { get; set; }

        /// <summary>
        /// Gets or sets the template code that was used.
        /// </summary>
        public string TemplateCode { get; set; }

        /// <summary>
        /// Gets or sets the notification type (Email or SMS).
        /// </summary>
        public NotificationTransportEnum NotificationType { get; set; }

        /// <summary>
        /// Gets or sets the recipient's email address or phone number.
        /// </summary>
        public string RecipientAddress { get; set; }

        /// <summary>
        /// Gets or sets the subject line (for email).
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the delivery status.
        /// </summary>
        public NotificationStatusEnum Status { get; set; }

        /// <summary>
        /// Gets or sets any error message if delivery failed.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the date the notification was sent.
        /// </summary>
        public DateTime? SentDate { get; set; }

        /// <summary>
        /// Gets or sets the date the notification was delivered (if tracking available).
        /// </summary>
        public DateTime? DeliveredDate { get; set; }

        /// <summary>
        /// Gets or sets the date this log entry was created.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the IP address of the request that triggered the notification.
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Gets or sets the external message ID (for Twilio SMS tracking).
        /// </summary>
        public string ExternalMessageId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationLog"/> class.
        /// </summary>
        public NotificationLog()
        {
            // CreatedDate is stamped in UTC here, so it is not on the same clock as the local
            // DateTime.Now values the license monitor uses.
            this.CreatedDate = DateTime.UtcNow;
            // A new log entry starts as Pending and stays there until a send outcome is written to
            // Status.
            this.Status = NotificationStatusEnum.Pending;
        }
    }
}
