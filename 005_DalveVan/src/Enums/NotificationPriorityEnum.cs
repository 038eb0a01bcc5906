using System.ComponentModel;


namespace DalveVan.Enums
{
    /// <summary>
    /// Specifies the priority level of notifications.
    /// </summary>
    public enum NotificationPriorityEnum
    {
        /// <summary>
        /// Low priority. May be delayed during high-volume periods.
        /// </summary>
        [Description("Low")]
        Low = 1,

        /// <summary>
        /// Normal priority. Standard delivery timing.
        /// </summary>
        [Description("Normal")]
        Normal = 2,

        /// <summary>
        /// High priority. Delivered as soon as possible.
        /// </summary>
        [Description("High")]
        High = 3
    }
}
