using DalveVan.Database;


namespace DalveVan.Services.LicenseMonitor
{
    /// <summary>
    /// Service for monitoring license expiration and sending notifications.
    /// </summary>
    public interface ILicenseMonitorService
    {
        /// <summary>
        /// Checks if the license is within the notification threshold and sends
        /// notifications to SuperAdmin users who haven't been notified recently for this threshold.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="statusMessage">Status message for logging.</param>
        /// <returns>True if notifications were sent, false otherwise.</returns>
        bool CheckAndNotifyLicenseExpiration(Connection conn, out string statusMessage);

        /// <summary>
        /// Gets the number of days until license expiration.
        /// </summary>
        /// <returns>Days until expiration, or int.MaxValue if no expiration date.</returns>
        int GetDaysUntilExpiration();

        /// <summary>
        /// Checks if a notification should be sent based on the current days until expiration.
        /// </summary>
        /// <param name="daysUntilExpiration">Days until license expiration.</param>
        /// <returns>True if notification is needed.</returns>
        bool ShouldSendNotification(int daysUntilExpiration);
    }
}
