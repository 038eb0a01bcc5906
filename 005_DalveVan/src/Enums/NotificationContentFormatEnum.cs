using System.ComponentModel;


namespace DalveVan.Enums
{
    /// <summary>
    /// Specifies the content format for notification messages.
    /// </summary>
    public enum NotificationContentFormatEnum
    {
        /// <summary>
        /// Plain text content. Used for SMS and plain text emails.
        /// </summary>
        [Description("Plain Text")]
        PlainText = 1,

        /// <summary>
        /// HTML content with markup. Used for rich email notifications.
        /// The application defines the HTML header and structure.
        /// </summary>
        [Description("HTML")]
        Html = 2
    }
}
