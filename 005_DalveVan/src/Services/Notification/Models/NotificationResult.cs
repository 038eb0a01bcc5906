namespace DalveVan.Services.Notification.Models
{
    using DalveVan.Enums;

    /// <summary>
    /// Represents the result of a notification send operation.
    /// </summary>
    public class NotificationResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether the notification was sent successfully.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Gets or sets the external message ID (for tracking).
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// Gets or sets any error message if the send failed.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the notification status.
        /// </summary>
        public NotificationStatusEnum Status { get; set; }

        /// <summary>
        /// Gets or sets the rendered subject (for email preview/validation).
        /// </summary>
        public string RenderedSubject { get; set; }

        /// <summary>
        /// Gets or sets the rendered body (for email preview/validation).
        /// </summary>
        public string RenderedBody { get; set; }

        /// <summary>
        /// Gets or sets the template ID that was used (if applicable).
        /// </summary>
        public int? TemplateId { get; set; }

        /// <summary>
        /// Gets or sets the notification log ID.
        /// </summary>
        public long? NotificationLogId { get; set; }

        /// <summary>
        /// Creates a successful result.
        /// </summary>
        /// <param name="messageId">The external message ID.</param>
        /// <returns>A successful result.</returns>
        public static NotificationResult Succeeded(string messageId = null)
        {
            // A success always reports Sent; the message ID stays null when the transport gives no
            // external ID.
            return new NotificationResult
            {
                Success = true,
                Status = NotificationStatusEnum.Sent,
                MessageId = messageId,
            };
        }

        /// <summary>
        /// Creates a failed result.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>A failed result.</returns>
        public static NotificationResult Failed(string errorMessage)
        {
            // A failure always reports Failed, and MessageId is left null.
            return new NotificationResult
            {
                Success = false,
                Status = NotificationStatusEnum.Failed,
                ErrorMessage = errorMessage,
            };
        }

        /// <summary>
        /// Creates a preview result (for validation without sending).
        /// </summary>
        /// <param name="renderedBody">The rendered body.</param>
        /// <param name="renderedSubject">The rendered subject (for email).</param>
        /// <returns>A preview result.</returns>
        public static NotificationResult Preview(string renderedBody, string renderedSubject = null)
        {
            // A preview counts as Success but stays Pending, so callers must not read Success as
            // proof that anything was delivered.
            return new NotificationResult
            {
                Success = true,
                Status = NotificationStatusEnum.Pending,
                RenderedBody = renderedBody,
                RenderedSubject = renderedSubject,
            };
        }
    }
}
