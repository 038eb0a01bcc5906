using System.Collections.Generic;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Services.Notification.Models;

namespace DalveVan.Services.Notification.Interfaces
{
    /// <summary>
    /// Service interface for managing notification templates (CRUD operations).
    /// </summary>
    public interface INotificationTemplateService
    {
        // ==================== Read Operations ====================

        /// <summary>
        /// Gets a notification template by ID.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="id">Template ID.</param>
        /// <returns>Template object or null if not found.</returns>
        NotificationTemplate GetTemplate(Connection conn, int id);

        /// <summary>
        /// Gets a notification template by partner, code, and type.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID (null for system template).</param>
        /// <param name="templateCode">Template code.</param>
        /// <param name="notificationType">Notification type.</param>
        /// <returns>Template object or null if not found.</returns>
        NotificationTemplate GetTemplate(
            Connection conn,
            int? partnerId,
            NotificationTemplateEnum templateCode,
            NotificationTransportEnum notificationType);

        /// <summary>
        /// Queries notification templates with filtering and pagination.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="filter">Query filter.</param>
        /// <returns>List of matching templates.</returns>
        IEnumerable<NotificationTemplate> QueryTemplates(Connection conn, TemplateQueryFilter filter);

        // ==================== Create Operations ====================

        /// <summary>
        /// Adds a new notification template.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="template">Template to add.</param>
        /// <returns>Added template with ID populated, or null on failure.</returns>
        NotificationTemplate AddTemplate(Connection conn, NotificationTemplate template);

        // ==================== Update Operations ====================

        /// <summary>
        /// Updates an existing notification template.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="template">Template with updated values.</param>
        /// <returns>True if update successful.</returns>
        bool UpdateTemplate(Connection conn, NotificationTemplate template);

        /// <summary>
        /// Deletes a notification template.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="id">Template ID to delete.</param>
        /// <returns>True if deletion successful.</returns>
        bool DeleteTemplate(Connection conn, int id);

        // ==================== Template Selection ====================

        /// <summary>
        /// Gets the effective template using partner override logic.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID.</param>
        /// <param name="templateCode">Template code.</param>
        /// <param name="notificationType">Notification type.</param>
        /// <returns>Effective template or null if none found.</returns>
        NotificationTemplate GetEffectiveTemplate(
            Connection conn,
            int? partnerId,
            NotificationTemplateEnum templateCode,
            NotificationTransportEnum notificationType);

        /// <summary>
        /// Gets a template by name, falling back to default if not found.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID.</param>
        /// <param name="templateCode">Template code.</param>
        /// <param name="notificationType">Notification type.</param>
        /// <param name="templateName">Template name to search for.</param>
        /// <returns>Template by name, or effective default template.</returns>
        NotificationTemplate GetEffectiveTemplate(
            Connection conn,
            int? partnerId,
            NotificationTemplateEnum templateCode,
            NotificationTransportEnum notificationType,
            string templateName);

        // ==================== Default Management ====================

        /// <summary>
        /// Sets a template as the partner's default for its template code.
        /// Clears the default flag on all other templates with the same code.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="templateId">Template ID to set as default.</param>
        /// <returns>True if successful.</returns>
        bool SetTemplateAsDefault(Connection conn, int templateId);

        /// <summary>
        /// Clears the default flag from a template without assigning a new default.
        /// System templates can end up with no default.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="templateId">Template ID to clear.</param>
        /// <returns>True if successful.</returns>
        bool ClearTemplateDefault(Connection conn, int templateId);

        // ==================== Utility Methods ====================

        /// <summary>
        /// Renders a template with placeholder values.
        /// </summary>
        /// <param name="template">Template to render.</param>
        /// <param name="placeholders">Dictionary of placeholder values.</param>
        /// <returns>Rendered content.</returns>
        string RenderTemplate(NotificationTemplate template, Dictionary<string, string> placeholders);

        /// <summary>
        /// Renders a subject line with placeholder values.
        /// </summary>
        /// <param name="subject">Subject template.</param>
        /// <param name="placeholders">Dictionary of placeholder values.</param>
        /// <returns>Rendered subject.</returns>
        string RenderSubject(string subject, Dictionary<string, string> placeholders);

        /// <summary>
        /// Gets the list of available placeholders for a template type.
        /// </summary>
        /// <param name="templateCode">Template code.</param>
        /// <returns>List of placeholder names.</returns>
        IEnumerable<string> GetAvailablePlaceholders(NotificationTemplateEnum templateCode);

        // ==================== Partner Onboarding ====================

        /// <summary>
        /// Creates default system templates for a new partner by copying from system templates.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID to create templates for.</param>
        /// <param name="createdByUserId">Admin user ID creating the partner (optional).</param>
        /// <returns>Number of templates created.</returns>
        int CreateDefaultTemplatesForPartner(Connection conn, int partnerId, int? createdByUserId = null);

        /// <summary>
        /// Checks if a partner has any templates configured.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID to check.</param>
        /// <returns>True if partner has templates.</returns>
        bool PartnerHasTemplates(Connection conn, int partnerId);

        /// <summary>
        /// Ensures partner has templates, creating defaults if needed.
        /// </summary>
        /// <param name="conn">Database connection.</param>
        /// <param name="partnerId">Partner ID to check/create templates for.</param>
        /// <returns>Number of templates (existing + created).</returns>
        int EnsureDefaultTemplatesExist(Connection conn, int partnerId);

        // ==================== Error Handling ====================

        /// <summary>
        /// Gets the last error message from template operations.
        /// </summary>
        /// <returns>Last error message.</returns>
        string GetLastError();
    }
}
