using System.ComponentModel;


namespace DalveVan.Enums
{
    /// <summary>
    /// Specifies the delivery channel for notifications.
    /// </summary>
    public enum NotificationTransportEnum
    {
        /// <summary>
        /// No delivery channel specified.
        /// </summary>
        [Description("None")]
        None = 0,

        /// <summary>
        /// Email delivery via SMTP or email gateway.
        /// </summary>
        [Description("Email")]
        Email = 1,

        /// <summary>
        /// SMS delivery via SMS gateway provider.
        /// </summary>
        [Description("SMS")]
        Sms = 2,

        /// <summary>
        /// Voice call delivery via IVR provider.
        /// </summary>
        [Description("Voice")]
        Voice = 3,

        /// <summary>
        /// Push notification delivery via mobile push service.
        /// </summary>
        [Description("Push")]
        Push = 4
    }
}
