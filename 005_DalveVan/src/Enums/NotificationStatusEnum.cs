using System.ComponentModel;


namespace DalveVan.Enums
{
    /// <summary>
    /// Tracks the delivery status of notification requests.
    /// </summary>
    public enum NotificationStatusEnum
    {
        /// <summary>
        /// Notification is queued and awaiting delivery.
        /// </summary>
        [Description("Pending")]
        Pending = 1,

        /// <summary>
        /// Notification has been sent to the provider.
        /// </summary>
        [Description("Sent")]
        Sent = 2,

        /// <summary>
        /// Notification delivery failed.
        /// </summary>
        [Description("Failed")]
        Failed = 3,

        /// <summary>
        /// Notification was successfully delivered to recipient.
        /// </summary>
        [Description("Delivered")]
        Delivered = 4,

        /// <summary>
        /// Notification bounced (email returned).
        /// </summary>
        [Description("Bounced")]
        Bounced = 5,

        /// <summary>
        /// Notification was cancelled before delivery.
        /// </summary>
        [Description("Cancelled")]
        Cancelled = 6
    }
}
