using System.Collections.Generic;
using System.Threading.Tasks;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Models;
using DalveVan.Services.Notification.Models;

namespace DalveVan.Services.Notification.Interfaces
{
    /// <summary>
    /// Main notification service interface for the unified messaging system.
    /// Supports Email, SMS, Voice, and Push notifications.
    /// </summary>
    public interface INotificationService
    {
        // ==================== Core Notification Methods ====================

        /// <summary>
        /// Sends a notification request with template support.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="request">Notification request details.</param>
        /// <returns>Notification result with success status and message.</returns>
        NotificationResult SendNotification(Connection conn, NotificationRequest request);

        /// <summary>
        /// Sends a notification request asynchronously.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="request">Notification request details.</param>
        /// <returns>Task with notification result.</returns>
        Task<NotificationResult> SendNotificationAsync(Connection conn, NotificationRequest request);

        // ==================== Convenience Methods ====================

        /// <summary>
        /// Sends an email notification using a system template.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID for template lookup.</param>
        /// <param name="templateCode">System template code.</param>
        /// <param name="recipients">Email recipients.</param>
        /// <param name="placeholders">Placeholder values for template rendering.</param>
        /// <param name="ipAddressData">IP address data for geolocation.</param>
        /// <param name="templateName">Template name (optional).</param>
        /// <returns>Notification result.</returns>
        NotificationResult SendEmail(
            Connection conn,
            int partnerId,
            NotificationTemplateEnum templateCode,
            IEnumerable<string> recipients,
            Dictionary<string, string> placeholders,
            IpAddressData ipAddressData = null,
            string templateName = null);

        /// <summary>
        /// Sends an email directly without using a template.
        /// Uses default sender settings from SMTP configuration.
        /// </summary>
        /// <param name="fromAddress">From email address (uses default if null).</param>
        /// <param name="fromName">From display name (uses default if null).</param>
        /// <param name="subject">Email subject.</param>
        /// <param name="body">Email body.</param>
        /// <param name="recipients">Email recipients.</param>
        /// <param name="recipientName">Recipient display name (optional).</param>
        /// <param name="bcc">BCC recipients (optional).</param>
        /// <param name="isHtml">Whether body is HTML.</param>
        /// <returns>Notification result.</returns>
        NotificationResult SendEmailDirect(
            string fromAddress,
            string fromName,
            string subject,
            string body,
            IEnumerable<string> recipients,
            string recipientName = null,
            string bcc = null,
            bool isHtml = false);

        /// <summary>
        /// Sends an SMS notification using a system template.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID for template lookup.</param>
        /// <param name="templateCode">System template code.</param>
        /// <param name="phoneNumber">Recipient phone number.</param>
        /// <param name="placeholders">Placeholder values for template rendering.</param>
        /// <param name="ipAddressData">IP address data for geolocation.</param>
        /// <param name="templateName">Template name (optional).</param>
        /// <returns>Notification result.</returns>
        NotificationResult SendSms(
            Connection conn,
            int partnerId,
            NotificationTemplateEnum templateCode,
            string phoneNumber,
            Dictionary<string, string> placeholders,
            IpAddressData ipAddressData = null,
            string templateName = null);

        /// <summary>
        /// Sends a voice notification using a system template.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID for template lookup.</param>
        /// <param name="templateCode">System template code.</param>
        /// <param name="phoneNumber">Recipient phone number.</param>
        /// <param name="placeholders">Placeholder values for template rendering.</param>
        /// <param name="ipAddressData">IP address data for geolocation.</param>
        /// <param name="templateName">Template name (optional).</param>
        /// <returns>Notification result.</returns>
        NotificationResult SendVoice(
            Connection conn,
            int partnerId,
            NotificationTemplateEnum templateCode,
            string phoneNumber,
            Dictionary<string, string> placeholders,
            IpAddressData ipAddressData = null,
            string templateName = null);

        // ==================== Bulk Operations ====================

        /// <summary>
        /// Sends multiple notifications in bulk.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="requests">List of notification requests.</param>
        /// <returns>Collection of notification results.</returns>
        IEnumerable<NotificationResult> SendBulkNotification(Connection conn, IEnumerable<NotificationRequest> requests);

        // ==================== Integration Methods ====================

        /// <summary>
        /// Sends OTP via email.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partner">Partner details.</param>
        /// <param name="user">User to send OTP to.</param>
        /// <param name="otp">OTP value to send.</param>
        /// <param name="ipAddressData">IP address data.</param>
        /// <returns>True if email sent successfully.</returns>
        bool SendOtpEmail(
            Connection conn,
            TablePartner partner,
            TablePartnerUser user,
            string otp,
            IpAddressData ipAddressData);

        /// <summary>
        /// Sends OTP via SMS.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partner">Partner details.</param>
        /// <param name="user">User to send OTP to.</param>
        /// <param name="otp">OTP value to send.</param>
        /// <param name="ipAddressData">IP address data.</param>
        /// <returns>True if SMS sent successfully.</returns>
        bool SendOtpSms(
            Connection conn,
            TablePartner partner,
            TablePartnerUser user,
            string otp,
            IpAddressData ipAddressData);

        /// <summary>
        /// Sends device activation email.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="user">User to send activation to.</param>
        /// <param name="device">Device being activated.</param>
        /// <param name="ipAddressData">IP address data.</param>
        /// <param name="preview">Activation preview code (output).</param>
        /// <param name="errorMsg">Error message if failed (output).</param>
        /// <returns>True if activation email sent successfully.</returns>
        bool SendActivationEmail(
            Connection conn,
            TablePartnerUser user,
            TableDevice device,
            IpAddressData ipAddressData,
            ref string preview,
            ref string errorMsg);

        /// <summary>
        /// Sends password reset email.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="user">User requesting password reset.</param>
        /// <param name="resetUrl">Password reset URL.</param>
        /// <param name="ipAddressData">IP address data.</param>
        /// <returns>True if password reset email sent successfully.</returns>
        bool SendPasswordResetEmail(
            Connection conn,
            TablePartnerUser user,
            string resetUrl,
            IpAddressData ipAddressData);

        // ==================== Error Handling ====================

        /// <summary>
        /// Gets the last error message from notification operations.
        /// </summary>
        /// <returns>Last error message.</returns>
        string GetLastError();
    }
}
