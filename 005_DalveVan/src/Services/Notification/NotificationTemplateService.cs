/*
 * Stores, looks up and renders notification templates kept in the NotificationTemplate table,
 * working through a shared Connection and reporting failures by setting SLastError and returning
 * null, false or a count instead of throwing. Resolution for a partner, template code and
 * transport falls back in steps: a named partner template, the partner's default, any active
 * partner template, an active system row with no partner, and finally an unsaved in-memory
 * template. Writes check name uniqueness, and before an insert or update that marks a partner
 * template as default they clear the flag on that partner's other templates for the same code and
 * transport; updates use a Version column for optimistic concurrency. Rendering swaps {{key}},
 * %key% and <key/> markers for values from a case-insensitive dictionary. Onboarding copies system
 * rows to a new partner through a stored procedure when one exists, otherwise through a manual
 * loop over AddTemplate.
 */
namespace DalveVan.Services.Notification
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text.RegularExpressions;
    using DalveVan.Configuration;
    using DalveVan.Database;
    using DalveVan.Enums;
    using DalveVan.Extensions;
    using DalveVan.Services.Notification.Interfaces;
    using DalveVan.Services.Notification.Models;
    using PelreZa.Services.Notification;

    /// <summary>
    /// Service implementation for managing notification templates
    /// Uses SQL commands for database operations and supports placeholder rendering
    /// </summary>
    public class NotificationTemplateService : LastErrorBase, INotificationTemplateService
    {
        #region Table and Stored Procedure Names

        private const string TableName = "NotificationTemplate";

        #endregion

        #region CRUD Operations

        /// <summary>
        /// Loads one row by Id whatever its IsActive, PartnerId or IsDefault values. Returns null
        /// when no row matches or when the query throws, and SLastError tells those two cases
        /// apart. DeleteTemplate and SetTemplateAsDefault depend on this to fetch a row before they
        /// change it.
        /// </summary>
        public NotificationTemplate GetTemplate(Connection conn, int id)
        {
            try
            {
                using (var cmd = new SqlCommand("SELECT * FROM [NotificationTemplate] WHERE [Id] = @Id", conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@Id", id);
                    using (var reader = cmd.ExecuteReader())
                    {
                        // Only the first row read is mapped and returned.
                        if (reader.Read())
                        {
                            return MapFromReader(reader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SLastError = "Error getting template: " + ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Exact lookup of an active row for one partner, or for system rows when partnerId is
        /// null. It never falls back from a partner to the system level; GetEffectiveTemplate does
        /// that. The template code is matched as its enum name text and the transport as a short.
        /// With no ORDER BY, SQL Server decides which row comes back when several active rows share
        /// these values.
        /// </summary>
        public NotificationTemplate GetTemplate(Connection conn, int? partnerId, NotificationTemplateEnum templateCode, NotificationTransportEnum notificationType)
        {
            try
            {
                string templateCodeStr = templateCode.ToString();
                // Two SQL texts are needed because "[PartnerId] = NULL" never matches in SQL, so a
                // null partner has to be tested with IS NULL and bind no @PartnerId parameter.
                string sql = partnerId.HasValue
                    ? @"SELECT * FROM [NotificationTemplate] 
                         WHERE [PartnerId] = @PartnerId 
                         AND [TemplateCode] = @TemplateCode 
                         AND [NotificationType] = @NotificationType
                         AND [IsActive] = 1"
                    : @"SELECT * FROM [NotificationTemplate] 
                         WHERE [PartnerId] IS NULL 
                         AND [TemplateCode] = @TemplateCode 
                         AND [NotificationType] = @NotificationType
                         AND [IsActive] = 1";

                using (var cmd = new SqlCommand(sql, conn.SqlConn))
                {
                    // Binds the command to the connection's current transaction, so a lookup made
                    // partway through a transaction, as in the manual onboarding loop, can see
                    // rows inserted earlier in that transaction.
                    cmd.Transaction = conn.GetSqlTransaction();
                    if (partnerId.HasValue)
                    {
                        cmd.Parameters.AddWithValue("@PartnerId", partnerId.Value);
                    }
                    cmd.Parameters.AddWithValue("@TemplateCode", templateCodeStr);
                    // The cast to short matches how MapFromReader reads this column back with
                    // GetInt16.
                    cmd.Parameters.AddWithValue("@NotificationType", (short)notificationType);

                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            return MapFromReader(reader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SLastError = "Error getting template: " + ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Builds the WHERE clause from the filter's set fields only, joined with AND, with every
        /// value passed as a parameter. It returns an empty list when nothing matches. On an
        /// exception it returns whatever rows were read before the failure and sets SLastError, so
        /// callers cannot tell a partial list from a complete one by the return value alone. A null
        /// filter fails on the first property read and yields an empty list.
        /// </summary>
        public IEnumerable<NotificationTemplate> QueryTemplates(Connection conn, TemplateQueryFilter filter)
        {
            var templates = new List<NotificationTemplate>();
            try
            {
                var whereClauses = new List<string>();
                var parameters = new List<SqlParameter>();

                // The partner condition has four outcomes. PartnerId 7 with IncludeSystemDefaults
                // gives partner 7 rows plus system rows. PartnerId 7 without it gives partner 7
                // rows only. No PartnerId without it gives system rows only. No PartnerId with it
                // adds no partner condition at all, so rows of every partner come back;
                // CreateDefaultTemplatesManually relies on this and filters afterwards.
                if (filter.PartnerId.HasValue)
                {
                    if (filter.IncludeSystemDefaults)
                    {
                        whereClauses.Add("([PartnerId] = @PartnerId OR [PartnerId] IS NULL)");
                    }
                    else
                    {
                        whereClauses.Add("[PartnerId] = @PartnerId");
                    }
                    parameters.Add(new SqlParameter("@PartnerId", filter.PartnerId.Value));
                }
                else if (!filter.IncludeSystemDefaults)
                {
                    whereClauses.Add("[PartnerId] IS NULL");
                }

                if (filter.TemplateCode.HasValue)
                {
                    whereClauses.Add("[TemplateCode] = @TemplateCode");
                    parameters.Add(new SqlParameter("@TemplateCode", filter.TemplateCode.Value.ToString()));
                }

                if (filter.NotificationType.HasValue)
                {
                    whereClauses.Add("[NotificationType] = @NotificationType");
                    parameters.Add(new SqlParameter("@NotificationType", (short)filter.NotificationType.Value));
                }

                if (filter.IsActive.HasValue)
                {
                    whereClauses.Add("[IsActive] = @IsActive");
                    parameters.Add(new SqlParameter("@IsActive", filter.IsActive.Value));
                }

                if (filter.IsSystemTemplate.HasValue)
                {
                    whereClauses.Add("[IsSystemTemplate] = @IsSystemTemplate");
                    parameters.Add(new SqlParameter("@IsSystemTemplate", filter.IsSystemTemplate.Value));
                }

                if (filter.IsDefault.HasValue)
                {
                    whereClauses.Add("[IsDefault] = @IsDefault");
                    parameters.Add(new SqlParameter("@IsDefault", filter.IsDefault.Value));
                }

                if (!filter.TargetRole.IsNullOrEmpty())
                {
                    // Match templates that have no role restriction OR include the specified role
                    whereClauses.Add("([TargetRoles] IS NULL OR [TargetRoles] LIKE @TargetRole)");
                    parameters.Add(new SqlParameter("@TargetRole", "%" + filter.TargetRole + "%"));
                }

                // When no filter field is set, no WHERE is emitted and every row in the table is
                // returned.
                string whereClause = whereClauses.Count > 0 ? "WHERE " + string.Join(" AND ", whereClauses) : "";
                // MaxResults of zero or less means no limit. Because it is an int, it is written
                // straight into the SQL text: a value of 25 gives "SELECT TOP 25 * FROM ...".
                string topClause = filter.MaxResults > 0 ? $"TOP {filter.MaxResults}" : "";

                // SQL Server sorts NULL lowest, so with PartnerId DESC the partner rows come
                // before the system rows, and each group is ordered by name.
                string sql = $"SELECT {topClause} * FROM [NotificationTemplate] {whereClause} ORDER BY [PartnerId] DESC, [TemplateName]";

                using (var cmd = new SqlCommand(sql, conn.SqlConn))
                {
                    cmd.Transaction = conn.GetSqlTransaction();
                    // The parameter objects are created fresh on each call, so adding them to this
                    // one command is fine.
                    cmd.Parameters.AddRange(parameters.ToArray());
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            templates.Add(MapFromReader(reader));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SLastError = "Error querying templates: " + ex.Message;
            }
            return templates;
        }

        /// <summary>
        /// Runs three steps in order: the duplicate-name check, clearing any existing partner
        /// default, then the insert. The new Id is taken from the OUTPUT clause and written into
        /// the object that was passed in, and that same instance is returned. The method returns
        /// null on a duplicate name or on any exception. ClearDefaultFlag records its own errors
        /// and does not stop the insert.
        /// </summary>
        public NotificationTemplate AddTemplate(Connection conn, NotificationTemplate template)
        {
            try
            {
                // Duplicate name check for same template code + notification type + partner
                if (TemplateNameExists(conn, template.PartnerId, template.TemplateCode, template.NotificationType, template.TemplateName))
                {
                    SLastError = $"A template with the name '{template.TemplateName}' already exists for this template code and notification type.";
                    return null;
                }

                // If setting as default, clear any existing default for this template code/type/partner
                if (template.IsDefault && template.PartnerId.HasValue)
                {
                    // System templates, whose PartnerId is null, are stored with whatever
                    // IsDefault they carry; no other rows are cleared for them.
                    ClearDefaultFlag(conn, template.PartnerId.Value, template.TemplateCode, template.NotificationType);
                }

                using (var cmd = new SqlCommand(
                    @"INSERT INTO [NotificationTemplate] 
                    ([PartnerId], [TemplateCode], [TemplateName], [NotificationType], [ContentFormat],
                     [FromAddress], [FromName], [Subject], [Body], [IsActive], [IsSystemTemplate],
                     [TargetRoles], [Priority], [PlaceholderSchema], [CreatedDate], [CreatedByUserId], [Version], [IsDefault])
                    OUTPUT INSERTED.[Id]
                    VALUES 
                    (@PartnerId, @TemplateCode, @TemplateName, @NotificationType, @ContentFormat,
                     @FromAddress, @FromName, @Subject, @Body, @IsActive, @IsSystemTemplate,
                     @TargetRoles, @Priority, @PlaceholderSchema, @CreatedDate, @CreatedByUserId, @Version, @IsDefault)",
                    conn.SqlConn))
                {
                    cmd.Transaction = conn.GetSqlTransaction();
                    cmd.Parameters.AddWithValue("@PartnerId", (object)template.PartnerId ?? DBNull.Value);
                    // TemplateCode is stored exactly as the model's string. Lookups elsewhere use
                    // the enum's ToString(), so a row is only found by GetTemplate and
                    // GetEffectiveTemplate when this text equals an enum name.
                    cmd.Parameters.AddWithValue("@TemplateCode", template.TemplateCode);
                    cmd.Parameters.AddWithValue("@TemplateName", template.TemplateName);
                    cmd.Parameters.AddWithValue("@NotificationType", (short)template.NotificationType);
                    cmd.Parameters.AddWithValue("@ContentFormat", (short)template.ContentFormat);
                    cmd.Parameters.AddWithValue("@FromAddress", (object)template.FromAddress ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@FromName", (object)template.FromName ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Subject", (object)template.Subject ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Body", template.Body);
                    cmd.Parameters.AddWithValue("@IsActive", template.IsActive);
                    cmd.Parameters.AddWithValue("@IsSystemTemplate", template.IsSystemTemplate);
                    cmd.Parameters.AddWithValue("@TargetRoles", (object)template.TargetRoles ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Priority", (short)template.Priority);
                    cmd.Parameters.AddWithValue("@PlaceholderSchema", (object)template.PlaceholderSchema ?? DBNull.Value);
                    // CreatedDate and Version come from the caller and are not set here.
                    cmd.Parameters.AddWithValue("@CreatedDate", template.CreatedDate);
                    cmd.Parameters.AddWithValue("@CreatedByUserId", (object)template.CreatedByUserId ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Version", template.Version);
                    cmd.Parameters.AddWithValue("@IsDefault", template.IsDefault);

                    // ExecuteScalar returns the first column of the first row, which is the Id
                    // emitted by OUTPUT INSERTED.[Id].
                    template.Id = (int)cmd.ExecuteScalar();
                }
                return template;
            }
            catch (Exception ex)
            {
                SLastError = "Error adding template: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Optimistic concurrency update. The WHERE clause needs both the Id and the Version the
        /// caller loaded, and the database raises Version by one. For example, a copy loaded at
        /// Version 3 updates the row to Version 4 and its own Version becomes 4. A second copy
        /// still holding 3 then affects zero rows and gets the conflict message. PartnerId,
        /// TemplateCode, NotificationType, IsSystemTemplate and the Created* fields are never
        /// changed here.
        /// </summary>
        public bool UpdateTemplate(Connection conn, NotificationTemplate template)
        {
            try
            {
                // Duplicate name check for same template code + notification type + partner (excluding self)
                if (TemplateNameExists(conn, template.PartnerId, template.TemplateCode, template.NotificationType, template.TemplateName, template.Id))
                {
                    SLastError = $"A template with the name '{template.TemplateName}' already exists for this template code and notification type.";
                    return false;
                }

                // If setting as default, clear any existing default for this template code/type/partner (excluding self)
                if (template.IsDefault && template.PartnerId.HasValue)
                {
                    // Clearing the other defaults happens before the update statement runs.
                    ClearDefaultFlag(conn, template.PartnerId.Value, template.TemplateCode, template.NotificationType, template.Id);
                }

                using (var cmd = new SqlCommand(
                    @"UPDATE [NotificationTemplate] SET
                    [TemplateName] = @TemplateName,
                    [ContentFormat] = @ContentFormat,
                    [FromAddress] = @FromAddress,
                    [FromName] = @FromName,
                    [Subject] = @Subject,
                    [Body] = @Body,
                    [IsActive] = @IsActive,
                    [TargetRoles] = @TargetRoles,
                    [Priority] = @Priority,
                    [PlaceholderSchema] = @PlaceholderSchema,
                    [ModifiedDate] = @ModifiedDate,
                    [ModifiedByUserId] = @ModifiedByUserId,
                    [IsDefault] = @IsDefault,
                    [Version] = [Version] + 1
                    WHERE [Id] = @Id AND [Version] = @Version",
                    conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@Id", template.Id);
                    cmd.Parameters.AddWithValue("@TemplateName", template.TemplateName);
                    cmd.Parameters.AddWithValue("@ContentFormat", (short)template.ContentFormat);
                    cmd.Parameters.AddWithValue("@FromAddress", (object)template.FromAddress ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@FromName", (object)template.FromName ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Subject", (object)template.Subject ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Body", template.Body);
                    cmd.Parameters.AddWithValue("@IsActive", template.IsActive);
                    cmd.Parameters.AddWithValue("@TargetRoles", (object)template.TargetRoles ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Priority", (short)template.Priority);
                    cmd.Parameters.AddWithValue("@PlaceholderSchema", (object)template.PlaceholderSchema ?? DBNull.Value);
                    // ModifiedDate is always set to the current UTC time here; any value set on
                    // the object is not written.
                    cmd.Parameters.AddWithValue("@ModifiedDate", DateTime.UtcNow);
                    cmd.Parameters.AddWithValue("@ModifiedByUserId", (object)template.ModifiedByUserId ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@IsDefault", template.IsDefault);
                    cmd.Parameters.AddWithValue("@Version", template.Version);

                    int rowsAffected = cmd.ExecuteNonQuery();
                    // Zero rows means either that no row has this Id or that its Version has moved
                    // on. The two cases get the same message.
                    if (rowsAffected == 0)
                    {
                        SLastError = "Template not found or has been modified by another user (version conflict).";
                        return false;
                    }
                    // Keeps the in-memory Version in step with the row, so a later update from the
                    // same object matches the WHERE clause.
                    template.Version++;
                }
                return true;
            }
            catch (Exception ex)
            {
                SLastError = "Error updating template: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads the row first so that system templates can be refused. A missing Id and a system
        /// template both return false, with different SLastError messages. The DELETE's row count
        /// is not checked once the row has been found.
        /// </summary>
        public bool DeleteTemplate(Connection conn, int id)
        {
            try
            {
                // First check if it's a system template
                var template = GetTemplate(conn, id);
                if (template == null)
                {
                    SLastError = "Template not found.";
                    return false;
                }

                if (template.IsSystemTemplate)
                {
                    SLastError = "System templates cannot be deleted.";
                    return false;
                }

                using (var cmd = new SqlCommand("DELETE FROM [NotificationTemplate] WHERE [Id] = @Id", conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@Id", id);
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                SLastError = "Error deleting template: " + ex.Message;
                return false;
            }
        }

        #endregion

        #region Template Resolution

        /// <summary>
        /// Same as the named overload with no template name, so resolution starts at the partner's
        /// default template.
        /// </summary>
        public NotificationTemplate GetEffectiveTemplate(Connection conn, int? partnerId, NotificationTemplateEnum templateCode, NotificationTransportEnum notificationType)
        {
            return GetEffectiveTemplate(conn, partnerId, templateCode, notificationType, null);
        }

        /// <summary>
        /// Fallback chain, tried in order: a named active partner template when a name and a
        /// partner are both given, then the partner's active default, then the partner's active row
        /// with the lowest Id, then an active system row, and finally the hard-coded template. This
        /// means the method never returns null. For example, a partner with two active non-default
        /// Email rows, Ids 12 and 15, resolves to 12. A lookup that throws sets SLastError and the
        /// chain moves on to the next step.
        /// </summary>
        public NotificationTemplate GetEffectiveTemplate(Connection conn, int? partnerId, NotificationTemplateEnum templateCode, NotificationTransportEnum notificationType, string templateName)
        {
            // If templateName is specified, try to get that specific named template first
            if (!templateName.IsNullOrEmpty() && partnerId.HasValue)
            {
                var namedTemplate = GetTemplateByName(conn, partnerId.Value, templateCode, notificationType, templateName);
                if (namedTemplate != null) return namedTemplate;
            }

            // Look for partner-specific DEFAULT template first
            if (partnerId.HasValue)
            {
                var partnerDefault = GetDefaultTemplate(conn, partnerId.Value, templateCode, notificationType);
                if (partnerDefault != null) return partnerDefault;

                // If no default, try any partner-specific template
                var partnerTemplate = GetFirstActiveTemplate(conn, partnerId.Value, templateCode, notificationType);
                if (partnerTemplate != null) return partnerTemplate;
            }

            // Fall back to system-level template
            var systemTemplate = GetTemplate(conn, null, templateCode, notificationType);
            // The system step uses the exact-match GetTemplate with a null partner, so only rows
            // whose PartnerId IS NULL are considered here.
            if (systemTemplate != null) return systemTemplate;

            // Return hard-coded default as last resort
            return GetHardCodedDefaultTemplate(templateCode, notificationType);
        }

        /// <summary>
        /// Returns an active row flagged IsDefault for the partner, code and transport, or null.
        /// Without an ORDER BY, TOP 1 picks an arbitrary row when more than one is flagged. An
        /// inactive default is not returned, and resolution then moves on to
        /// GetFirstActiveTemplate.
        /// </summary>
        private NotificationTemplate GetDefaultTemplate(Connection conn, int partnerId, NotificationTemplateEnum templateCode, NotificationTransportEnum notificationType)
        {
            try
            {
                string templateCodeStr = templateCode.ToString();
                string sql = @"SELECT TOP 1 * FROM [NotificationTemplate] 
                             WHERE [PartnerId] = @PartnerId 
                             AND [TemplateCode] = @TemplateCode 
                             AND [NotificationType] = @NotificationType
                             AND [IsActive] = 1
                             AND [IsDefault] = 1";

                using (var cmd = new SqlCommand(sql, conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@PartnerId", partnerId);
                    cmd.Parameters.AddWithValue("@TemplateCode", templateCodeStr);
                    cmd.Parameters.AddWithValue("@NotificationType", (short)notificationType);

                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read()) return MapFromReader(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                SLastError = "Error getting default template: " + ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Exact-name lookup among the partner's active rows. Whether the comparison is case
        /// sensitive depends on the database collation of the TemplateName column.
        /// </summary>
        private NotificationTemplate GetTemplateByName(Connection conn, int partnerId, NotificationTemplateEnum templateCode, NotificationTransportEnum notificationType, string templateName)
        {
            try
            {
                string templateCodeStr = templateCode.ToString();
                string sql = @"SELECT TOP 1 * FROM [NotificationTemplate] 
                             WHERE [PartnerId] = @PartnerId 
                             AND [TemplateCode] = @TemplateCode 
                             AND [NotificationType] = @NotificationType
                             AND [TemplateName] = @TemplateName
                             AND [IsActive] = 1";

                using (var cmd = new SqlCommand(sql, conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@PartnerId", partnerId);
                    cmd.Parameters.AddWithValue("@TemplateCode", templateCodeStr);
                    cmd.Parameters.AddWithValue("@NotificationType", (short)notificationType);
                    cmd.Parameters.AddWithValue("@TemplateName", templateName);

                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read()) return MapFromReader(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                SLastError = "Error getting template by name: " + ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Takes the active partner row with the lowest Id, so the result stays the same from one
        /// call to the next while those rows are unchanged.
        /// </summary>
        private NotificationTemplate GetFirstActiveTemplate(Connection conn, int partnerId, NotificationTemplateEnum templateCode, NotificationTransportEnum notificationType)
        {
            try
            {
                string templateCodeStr = templateCode.ToString();
                string sql = @"SELECT TOP 1 * FROM [NotificationTemplate] 
                             WHERE [PartnerId] = @PartnerId 
                             AND [TemplateCode] = @TemplateCode 
                             AND [NotificationType] = @NotificationType
                             AND [IsActive] = 1
                             ORDER BY [Id] ASC";

                using (var cmd = new SqlCommand(sql, conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@PartnerId", partnerId);
                    cmd.Parameters.AddWithValue("@TemplateCode", templateCodeStr);
                    cmd.Parameters.AddWithValue("@NotificationType", (short)notificationType);

                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read()) return MapFromReader(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                SLastError = "Error getting first active template: " + ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Clears IsDefault on the partner's rows for one code and transport, optionally skipping
        /// one Id so that the row being saved keeps its flag. The code arrives as the model's
        /// string, not as the enum. Errors are written to SLastError and not rethrown, so the
        /// calling method carries on with its own write.
        /// </summary>
        private void ClearDefaultFlag(Connection conn, int partnerId, string templateCode, NotificationTransportEnum notificationType, int? excludeTemplateId = null)
        {
            try
            {
                // Two SQL texts are used so that @ExcludeId is only referenced when a value has
                // been supplied for it.
                string sql = excludeTemplateId.HasValue
                    ? @"UPDATE [NotificationTemplate] SET [IsDefault] = 0 
                         WHERE [PartnerId] = @PartnerId 
                         AND [TemplateCode] = @TemplateCode 
                         AND [NotificationType] = @NotificationType
                         AND [Id] <> @ExcludeId
                         AND [IsDefault] = 1"
                    : @"UPDATE [NotificationTemplate] SET [IsDefault] = 0 
                         WHERE [PartnerId] = @PartnerId 
                         AND [TemplateCode] = @TemplateCode 
                         AND [NotificationType] = @NotificationType
                         AND [IsDefault] = 1";

                using (var cmd = new SqlCommand(sql, conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@PartnerId", partnerId);
                    cmd.Parameters.AddWithValue("@TemplateCode", templateCode);
                    cmd.Parameters.AddWithValue("@NotificationType", (short)notificationType);
                    if (excludeTemplateId.HasValue)
                    {
                        cmd.Parameters.AddWithValue("@ExcludeId", excludeTemplateId.Value);
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                SLastError = "Error clearing default flag: " + ex.Message;
            }
        }

        /// <summary>
        /// Sets a template as the default for its template code and notification type.
        /// Clears any existing default first.
        /// </summary>
        public bool SetTemplateAsDefault(Connection conn, int templateId)
        {
            try
            {
                // The row is loaded to get the partner, code and transport that ClearDefaultFlag
                // needs. A missing Id returns false.
                var template = GetTemplate(conn, templateId);
                if (template == null)
                {
                    SLastError = "Template not found.";
                    return false;
                }

                // ClearDefaultFlag needs a partner Id, so system rows are refused before anything
                // is changed.
                if (!template.PartnerId.HasValue)
                {
                    SLastError = "Cannot set system templates as default. Only partner-specific templates can be set as default.";
                    return false;
                }

                // Other defaults are cleared first, excluding this Id, and then this row is
                // flagged. An inactive row can be flagged too, but GetDefaultTemplate requires
                // IsActive = 1, so resolution would skip it.
                ClearDefaultFlag(conn, template.PartnerId.Value, template.TemplateCode, template.NotificationType, templateId);

                // Version is not raised here, unlike in UpdateTemplate.
                using (var cmd = new SqlCommand(
                    @"UPDATE [NotificationTemplate] SET [IsDefault] = 1, [ModifiedDate] = @ModifiedDate WHERE [Id] = @Id",
                    conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@Id", templateId);
                    cmd.Parameters.AddWithValue("@ModifiedDate", DateTime.UtcNow);
                    cmd.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                SLastError = "Error setting template as default: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Clears the default flag on a specific template.
        /// </summary>
        public bool ClearTemplateDefault(Connection conn, int templateId)
        {
            try
            {
                // Clears the flag on one row by Id. Because the row count is not checked, the
                // method returns true even when no row has that Id.
                using (var cmd = new SqlCommand(
                    @"UPDATE [NotificationTemplate] SET [IsDefault] = 0, [ModifiedDate] = @ModifiedDate WHERE [Id] = @Id",
                    conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@Id", templateId);
                    cmd.Parameters.AddWithValue("@ModifiedDate", DateTime.UtcNow);
                    cmd.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                SLastError = "Error clearing template default: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds an unsaved template with Id 0 and IsSystemTemplate set. Its subject and body
        /// state that no template was found and name the code and transport. The sender address and
        /// name come from configuration, with fixed fallbacks used when those settings are null. It
        /// is the last step of GetEffectiveTemplate and the fallback in ResetToSystemDefault.
        /// </summary>
        private static NotificationTemplate GetHardCodedDefaultTemplate(NotificationTemplateEnum templateCode, NotificationTransportEnum notificationType)
        {
            string bodyText = $"Error: no valid message found. template {templateCode} notification type {notificationType}. Create a custom template.";
            string subjectText = $"Error: no valid subject found. template {templateCode} notification type {notificationType} Create a custom template.";
            return new NotificationTemplate
            {
                Id = 0,
                PartnerId = null,
                TemplateCode = templateCode.ToString(),
                TemplateName = $"System Default {templateCode} ({notificationType})",
                NotificationType = notificationType,
                ContentFormat = NotificationContentFormatEnum.PlainText,
                FromAddress = SyleLioConfiguration.DefaultFromEmailAddress ?? "noreply@mailer.example",
                FromName = SyleLioConfiguration.DefaultFromEmailName ?? "PelreZa",
                Subject = subjectText,
                Body = bodyText,
                IsActive = true,
                IsSystemTemplate = true,
                Priority = NotificationPriorityEnum.Normal,
                CreatedDate = DateTime.UtcNow,
                Version = 1
            };
        }

        #endregion

        #region Placeholder Rendering

        /// <summary>
        /// Regex to match all recognized placeholder formats in notification templates:
        /// - {{key}} — double-brace format
        /// - %key% — percent-delimited format
        /// - &lt;key/&gt; — XML self-closing format
        /// </summary>
        private static readonly Regex AllPlaceholderPattern = new Regex(
            @"\{\{([^}]+)\}\}|%([^%]+)%|<([A-Za-z0-9_.]+)/>",
            RegexOptions.IgnoreCase | RegexOptions.Compiled,
            TimeSpan.FromSeconds(2));

        /// <summary>
        /// A null template or an empty body gives an empty string. Otherwise the body is passed
        /// through RenderPlaceholders.
        /// </summary>
        public string RenderTemplate(NotificationTemplate template, Dictionary<string, string> placeholders)
        {
            if (template == null || template.Body.IsNullOrEmpty()) return string.Empty;
            return RenderPlaceholders(template.Body, placeholders);
        }

        /// <summary>
        /// Same as RenderTemplate but for a subject string; null or empty gives an empty string.
        /// </summary>
        public string RenderSubject(string subject, Dictionary<string, string> placeholders)
        {
            if (subject.IsNullOrEmpty()) return string.Empty;
            return RenderPlaceholders(subject, placeholders);
        }

        /// <summary>
        /// Returns a fixed list of placeholder names for an editor to offer. Every code gets the
        /// thirteen common names, and the codes in the switch get extra ones; any other code gets
        /// the common names only. Rendering does not consult this list: RenderPlaceholders replaces
        /// any marker whose key is in the supplied dictionary.
        /// </summary>
        public IEnumerable<string> GetAvailablePlaceholders(NotificationTemplateEnum templateCode)
        {
            // Common placeholders available in all templates
            var placeholders = new List<string>
            {
                "user.firstName",
                "user.lastName",
                "user.fullName",
                "user.loginName",
                "user.email",
                "user.cellPhone",
                "tenant.name",
                "tenant.domain",
                "serverUrl",
                "currentDate",
                "currentTime",
                "supportEmail",
                "supportPhone"
            };

            // Add template-specific placeholders based on template code
            switch (templateCode)
            {
                // All four OTP-style codes, whichever channel they use, share the same two extra
                // names.
                case NotificationTemplateEnum.SendOtp:
                case NotificationTemplateEnum.SendTemporaryOtp:
                case NotificationTemplateEnum.SendOtpSms:
                case NotificationTemplateEnum.IvrOtpMessage:
                    placeholders.AddRange(new[] { "otp", "otp.expirationMinutes" });
                    break;

                // The device activation codes share the token.* names.
                case NotificationTemplateEnum.ActivateDevice:
                case NotificationTemplateEnum.DeviceProvisioning:
                case NotificationTemplateEnum.ActivateDeviceSms:
                    placeholders.AddRange(new[] { "token.printedSerialNumber", "token.activationCode", "token.activationUrl", "token.qrCodeUrl", "token.type" });
                    break;

                case NotificationTemplateEnum.PasswordReset:
                    placeholders.AddRange(new[] { "resetUrl", "resetToken", "resetExpirationMinutes" });
                    break;

                case NotificationTemplateEnum.Enroll:
                case NotificationTemplateEnum.LoginInformation:
                    placeholders.AddRange(new[] { "password", "loginUrl" });
                    break;

                // The account lock, unlock and access codes share one set of names.
                case NotificationTemplateEnum.AccountLocked:
                case NotificationTemplateEnum.AccountUnlocked:
                case NotificationTemplateEnum.AccountAccess:
                    placeholders.AddRange(new[] { "ipAddress", "location", "browser", "lockReason", "lockDate", "failedAttempts", "maxAttempts" });
                    break;

                case NotificationTemplateEnum.LicenseExpiring:
                    placeholders.AddRange(new[] { "daysRemaining", "expirationDate", "licenseType", "maxUsers", "productVersion" });
                    break;

                // Only the yes/no SMS push code adds the transaction names.
                case NotificationTemplateEnum.PushYesNoSms:
                    placeholders.AddRange(new[] { "transactionRef", "transactionMessage", "approvalCode" });
                    break;
            }

            return placeholders;
        }

        #endregion

        #region Partner Onboarding

        /// <summary>
        /// Creates default notification templates for a new partner by calling the stored procedure.
        /// The stored procedure copies system default templates (PartnerId IS NULL) to the new partner.
        /// </summary>
        public int CreateDefaultTemplatesForPartner(Connection conn, int partnerId, int? createdByUserId = null)
        {
            // First check if NotificationTemplate table exists
            if (!NotificationTemplateTableExists(conn))
            {
                // Silent skip for new databases - this is normal
                return 0;
            }

            // Try stored procedure first
            int result = TryCreateTemplatesViaStoredProcedure(conn, partnerId, createdByUserId);

            // If stored procedure fails or doesn't exist, try manual creation
            if (result < 0)
            {
                // A negative result means the stored procedure is missing or threw, so the manual
                // copy runs instead. Before this point, a missing NotificationTemplate table makes
                // the method return 0 without setting SLastError. An exception thrown out of the
                // manual path is reported as 0 created.
                try
                {
                    return CreateDefaultTemplatesManually(conn, partnerId, createdByUserId);
                }
                catch (Exception ex)
                {
                    SLastError = $"Error creating default templates for partner {partnerId}: {ex.Message}";
                    return 0;
                }
            }

            // A zero or positive count from the procedure is returned as it is, including 0 when
            // the procedure gave back nothing that parses as an integer. In that case the manual
            // path does not run.
            return result;
        }

        /// <summary>
        /// Checks if the NotificationTemplate table exists.
        /// </summary>
        private bool NotificationTemplateTableExists(Connection conn)
        {
            // Looks the table up by name alone in INFORMATION_SCHEMA.TABLES, so a table of that
            // name in any schema counts. Any exception returns false, so a connection error here
            // looks like a missing table and onboarding returns 0.
            try
            {
                using (var cmd = new SqlCommand(
                    "SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'NotificationTemplate'",
                    conn.SqlConn))
                {
                    // The transaction is only assigned when the connection has one.
                    var trans = conn.GetSqlTransaction();
                    if (trans != null)
                        cmd.Transaction = trans;
                    
                    // ExecuteScalar returns null when the query yields no rows, which becomes
                    // false.
                    return cmd.ExecuteScalar() != null;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if a stored procedure exists.
        /// </summary>
        private bool StoredProcedureExists(Connection conn, string procedureName)
        {
            // Looks the name up in sys.procedures, so a procedure of that name in any schema
            // counts. Any exception returns false, which sends onboarding to the manual path.
            try
            {
                using (var cmd = new SqlCommand(
                    "SELECT 1 FROM sys.procedures WHERE name = @ProcedureName",
                    conn.SqlConn))
                {
                    var trans = conn.GetSqlTransaction();
                    if (trans != null)
                        cmd.Transaction = trans;
                    
                    cmd.Parameters.AddWithValue("@ProcedureName", procedureName);
                    return cmd.ExecuteScalar() != null;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Attempts to create templates using stored procedure.
        /// Returns number of templates created, or -1 if procedure failed/doesn't exist.
        /// </summary>
        private int TryCreateTemplatesViaStoredProcedure(Connection conn, int partnerId, int? createdByUserId)
        {
            try
            {
                // Check if the stored procedure exists first
                if (!StoredProcedureExists(conn, "usp_CreateDefaultTemplatesForPartner"))
                {
                    return -1; // Procedure doesn't exist, use manual method
                }

                using (var cmd = new SqlCommand(
                    "EXEC dbo.usp_CreateDefaultTemplatesForPartner @PartnerId, @CreatedByUserId",
                    conn.SqlConn))
                {
                    var trans = conn.GetSqlTransaction();
                    if (trans != null)
                        cmd.Transaction = trans;

                    cmd.Parameters.AddWithValue("@PartnerId", partnerId);
                    cmd.Parameters.AddWithValue("@CreatedByUserId", (object)createdByUserId ?? DBNull.Value);

                    // The first column of the first result row is read as the created count. If it
                    // is null or does not parse as an integer, the result is 0.
                    var result = cmd.ExecuteScalar();
                    if (result != null && int.TryParse(result.ToString(), out int count))
                    {
                        return count;
                    }
                    return 0;
                }
            }
            catch (SqlException sqlEx)
            {
                SLastError = $"Stored procedure failed (will use manual creation): {sqlEx.Message}";
                return -1;
            }
            catch (Exception ex)
            {
                SLastError = $"Stored procedure failed (will use manual creation): {ex.Message}";
                return -1;
            }
        }

        /// <summary>
        /// Creates default templates manually by calling AddTemplate for each system template.
        /// </summary>
        private int CreateDefaultTemplatesManually(Connection conn, int partnerId, int? createdByUserId)
        {
            // Counts only the rows that AddTemplate actually inserted. When an exception stops the
            // loop early, the count reached so far is returned.
            int count = 0;

            try
            {
                // Get all system templates using QueryTemplates
                var systemFilter = new TemplateQueryFilter
                {
                    PartnerId = null,
                    IncludeSystemDefaults = true,
                    IsActive = true
                };

                // With PartnerId null and IncludeSystemDefaults true, QueryTemplates adds no
                // partner condition, so this returns active rows of every partner. The PartnerId
                // == null check below keeps only the system rows.
                var systemTemplates = QueryTemplates(conn, systemFilter);

                foreach (var sysTemplate in systemTemplates)
                {
                    if (sysTemplate.PartnerId == null)
                    {
                        // Parse the template code
                        var templateCode = (NotificationTemplateEnum)Enum.Parse(typeof(NotificationTemplateEnum), sysTemplate.TemplateCode);

                        // Skip if partner already has this template
                        var existingTemplate = GetTemplate(conn, partnerId, templateCode, sysTemplate.NotificationType);
                        if (existingTemplate != null)
                        {
                            continue;
                        }

                        // Insert new template for partner
                        var newTemplate = new NotificationTemplate
                        {
                            PartnerId = partnerId,
                            TemplateCode = sysTemplate.TemplateCode,
                            TemplateName = sysTemplate.TemplateName,
                            NotificationType = sysTemplate.NotificationType,
                            ContentFormat = sysTemplate.ContentFormat,
                            FromAddress = sysTemplate.FromAddress,
                            FromName = sysTemplate.FromName,
                            Subject = sysTemplate.Subject,
                            Body = sysTemplate.Body,
                            IsActive = true,
                            IsSystemTemplate = false,
                            TargetRoles = sysTemplate.TargetRoles,
                            Priority = sysTemplate.Priority,
                            PlaceholderSchema = sysTemplate.PlaceholderSchema,
                            CreatedDate = DateTime.UtcNow,
                            CreatedByUserId = createdByUserId,
                            Version = 1
                        };

                        // AddTemplate returns null on a duplicate name or an error, and that row
                        // is skipped without stopping the loop.
                        if (AddTemplate(conn, newTemplate) != null)
                        {
                            count++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SLastError = $"Error manually creating default templates: {ex.Message}";
            }

            return count;
        }

        /// <summary>
        /// Checks if a partner already has any templates.
        /// </summary>
        public bool PartnerHasTemplates(Connection conn, int partnerId)
        {
            // Any row for the partner counts, whether active or not. An exception returns false,
            // which makes EnsureDefaultTemplatesExist go on to create templates.
            try
            {
                using (var cmd = new SqlCommand(
                    "SELECT TOP 1 1 FROM [NotificationTemplate] WHERE [PartnerId] = @PartnerId",
                    conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@PartnerId", partnerId);
                    return cmd.ExecuteScalar() != null;
                }
            }
            catch (Exception ex)
            {
                SLastError = $"Error checking if partner has templates: {ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// Ensures a partner has default templates, creating them if needed.
        /// </summary>
        public int EnsureDefaultTemplatesExist(Connection conn, int partnerId)
        {
            // A partner that already has even one template gets nothing more, so a partial set is
            // not filled in.
            if (PartnerHasTemplates(conn, partnerId))
            {
                return 0;
            }

            // No creating user is passed, so copied rows get a null CreatedByUserId.
            return CreateDefaultTemplatesForPartner(conn, partnerId);
        }

        #endregion

        #region Duplicate Detection

        /// <summary>
        /// Checks if a template with the same name already exists for the given template code, notification type, and partner.
        /// </summary>
        private bool TemplateNameExists(Connection conn, int? partnerId, string templateCode, NotificationTransportEnum notificationType, string templateName, int? excludeTemplateId = null)
        {
            // Counts rows with the same partner (or no partner), code, transport and name,
            // optionally excluding one Id. Four SQL texts cover a null partner, which needs IS
            // NULL, and the optional exclusion. On an exception it returns false, so AddTemplate
            // and UpdateTemplate carry on as if the name were free.
            try
            {
                string sql = partnerId.HasValue
                    ? excludeTemplateId.HasValue
                        ? @"SELECT COUNT(1) FROM [NotificationTemplate] 
                             WHERE [PartnerId] = @PartnerId 
                             AND [TemplateCode] = @TemplateCode 
                             AND [NotificationType] = @NotificationType
                             AND [TemplateName] = @TemplateName
                             AND [Id] <> @ExcludeId"
                        : @"SELECT COUNT(1) FROM [NotificationTemplate] 
                             WHERE [PartnerId] = @PartnerId 
                             AND [TemplateCode] = @TemplateCode 
                             AND [NotificationType] = @NotificationType
                             AND [TemplateName] = @TemplateName"
                    : excludeTemplateId.HasValue
                        ? @"SELECT COUNT(1) FROM [NotificationTemplate] 
                             WHERE [PartnerId] IS NULL 
                             AND [TemplateCode] = @TemplateCode 
                             AND [NotificationType] = @NotificationType
                             AND [TemplateName] = @TemplateName
                             AND [Id] <> @ExcludeId"
                        : @"SELECT COUNT(1) FROM [NotificationTemplate] 
                             WHERE [PartnerId] IS NULL 
                             AND [TemplateCode] = @TemplateCode 
                             AND [NotificationType] = @NotificationType
                             AND [TemplateName] = @TemplateName";

                using (var cmd = new SqlCommand(sql, conn.SqlConn))
                {
                    cmd.Transaction = conn.GetSqlTransaction();
                    if (partnerId.HasValue)
                        cmd.Parameters.AddWithValue("@PartnerId", partnerId.Value);
                    cmd.Parameters.AddWithValue("@TemplateCode", templateCode);
                    cmd.Parameters.AddWithValue("@NotificationType", (short)notificationType);
                    cmd.Parameters.AddWithValue("@TemplateName", templateName);
                    if (excludeTemplateId.HasValue)
                        cmd.Parameters.AddWithValue("@ExcludeId", excludeTemplateId.Value);

                    var result = cmd.ExecuteScalar();
                    // COUNT returns a single number, and any value above zero means a clash.
                    return result != null && Convert.ToInt32(result) > 0;
                }
            }
            catch (Exception ex)
            {
                SLastError = "Error checking template name uniqueness: " + ex.Message;
                return false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the content unchanged when there is no dictionary or the dictionary is empty. In
        /// that case even the built-in crlf key is not substituted.
        /// </summary>
        private static string RenderPlaceholders(string content, Dictionary<string, string> placeholders)
        {
            if (content.IsNullOrEmpty() || placeholders == null || placeholders.Count == 0)
                return content;

            var lookup = placeholders;
            // A dictionary with a different comparer is copied into a case-insensitive one. If it
            // holds keys that differ only by case, such as "OTP" and "otp", the copy constructor
            // throws ArgumentException, and that exception reaches the caller. A dictionary that
            // is already OrdinalIgnoreCase is used as it is, so the crlf entry below is added to
            // the caller's own dictionary.
            if (!placeholders.Comparer.Equals(StringComparer.OrdinalIgnoreCase))
            {
                lookup = new Dictionary<string, string>(placeholders, StringComparer.OrdinalIgnoreCase);
            }
            // Supplies a newline for the crlf key unless the caller has set one.
            if (!lookup.ContainsKey("crlf"))
                lookup["crlf"] = "\n";

            // Exactly one of the three regex groups captures the key, depending on which marker
            // form matched. For example, "Hi {{user.firstName}}, code %otp%<crlf/>" with
            // user.firstName = "Sam" and otp = "1234" gives "Hi Sam, code 1234\n". In "50% off
            // 20%" the percent form captures " off 20", which is not a key, so the text is left
            // unchanged. A match taking longer than the two-second timeout throws
            // RegexMatchTimeoutException.
            return AllPlaceholderPattern.Replace(content, match =>
            {
                string key;
                if (match.Groups[1].Success)
                    key = match.Groups[1].Value;
                else if (match.Groups[2].Success)
                    key = match.Groups[2].Value;
                else
                    key = match.Groups[3].Value;

                // An unknown key keeps the whole original marker text, so missing values stay
                // visible in the output.
                return lookup.TryGetValue(key, out var value) ? value : match.Value;
            });
        }

        /// <summary>
        /// Maps the current row by column name. Nullable columns go through IsDBNull, and the
        /// 16-bit columns are cast to their enums. A NULL in a non-null field such as Body or
        /// TemplateName throws here, and the exception is caught by the calling method's catch. A
        /// NULL IsDefault is read as false.
        /// </summary>
        private static NotificationTemplate MapFromReader(IDataReader reader)
        {
            var template = new NotificationTemplate
            {
                Id = reader.GetInt32(reader.GetOrdinal("Id")),
                PartnerId = reader.IsDBNull(reader.GetOrdinal("PartnerId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("PartnerId")),
                TemplateCode = reader.GetString(reader.GetOrdinal("TemplateCode")),
                TemplateName = reader.GetString(reader.GetOrdinal("TemplateName")),
                NotificationType = (NotificationTransportEnum)reader.GetInt16(reader.GetOrdinal("NotificationType")),
                ContentFormat = (NotificationContentFormatEnum)reader.GetInt16(reader.GetOrdinal("ContentFormat")),
                FromAddress = reader.IsDBNull(reader.GetOrdinal("FromAddress")) ? null : reader.GetString(reader.GetOrdinal("FromAddress")),
                FromName = reader.IsDBNull(reader.GetOrdinal("FromName")) ? null : reader.GetString(reader.GetOrdinal("FromName")),
                Subject = reader.IsDBNull(reader.GetOrdinal("Subject")) ? null : reader.GetString(reader.GetOrdinal("Subject")),
                Body = reader.GetString(reader.GetOrdinal("Body")),
                IsActive = reader.GetBoolean(reader.GetOrdinal("IsActive")),
                IsSystemTemplate = reader.GetBoolean(reader.GetOrdinal("IsSystemTemplate")),
                TargetRoles = reader.IsDBNull(reader.GetOrdinal("TargetRoles")) ? null : reader.GetString(reader.GetOrdinal("TargetRoles")),
                Priority = (NotificationPriorityEnum)reader.GetInt16(reader.GetOrdinal("Priority")),
                PlaceholderSchema = reader.IsDBNull(reader.GetOrdinal("PlaceholderSchema")) ? null : reader.GetString(reader.GetOrdinal("PlaceholderSchema")),
                CreatedDate = reader.GetDateTime(reader.GetOrdinal("CreatedDate")),
                CreatedByUserId = reader.IsDBNull(reader.GetOrdinal("CreatedByUserId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("CreatedByUserId")),
                ModifiedDate = reader.IsDBNull(reader.GetOrdinal("ModifiedDate")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("ModifiedDate")),
                ModifiedByUserId = reader.IsDBNull(reader.GetOrdinal("ModifiedByUserId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("ModifiedByUserId")),
                Version = reader.GetInt32(reader.GetOrdinal("Version")),
                IsDefault = !reader.IsDBNull(reader.GetOrdinal("IsDefault")) && reader.GetBoolean(reader.GetOrdinal("IsDefault"))
            };
            return template;
        }

        #endregion

        #region Template Placeholder Support

        /// <summary>
        /// Gets available placeholders for a template code.
        /// </summary>
        public List<PlaceholderInfo> GetPlaceholdersForTemplateCode(string templateCode)
        {
            // Delegates to TemplatePlaceholders with the code as a string. The result is separate
            // from the name list built by GetAvailablePlaceholders.
            return TemplatePlaceholders.GetPlaceholdersForTemplate(templateCode);
        }

        #endregion

        #region Reset to System Default

        /// <summary>
        /// Resets a partner's template to the system default.
        /// This copies the body, subject, and format from the system template (PartnerId = NULL)
        /// to the partner's template, keeping the template name and active status.
        /// </summary>
        public bool ResetToSystemDefault(Connection conn, int partnerId, string templateCode, NotificationTransportEnum notificationType, int? modifiedByUserId = null)
        {
            // The code string must parse as a NotificationTemplateEnum member, otherwise the
            // method returns false. An active system row supplies the content, or the hard-coded
            // template when there is none. The partner's active row is then updated, or a new
            // partner row is inserted when none exists. The result is whatever UpdateTemplate or
            // AddTemplate reports.
            try
            {
                // Parse the template code enum
                if (!Enum.TryParse<NotificationTemplateEnum>(templateCode, out var templateCodeEnum))
                {
                    SLastError = $"Invalid template code: {templateCode}";
                    return false;
                }

                // Get the system default template (PartnerId = NULL)
                var systemTemplate = GetTemplate(conn, null, templateCodeEnum, notificationType);
                if (systemTemplate == null)
                {
                    // If no system template exists, use hard-coded default
                    systemTemplate = GetHardCodedDefaultTemplate(templateCodeEnum, notificationType);
                }

                if (systemTemplate == null)
                {
                    SLastError = $"No system default template found for {templateCode} ({notificationType})";
                    return false;
                }

                // Get the partner's existing template
                var partnerTemplate = GetTemplate(conn, partnerId, templateCodeEnum, notificationType);

                // The update path copies only the content, subject, sender and format. The
                // template's name, IsActive, IsDefault, roles and priority are kept, and its
                // loaded Version means the update only conflicts with an edit made since that
                // load.
                if (partnerTemplate != null && partnerTemplate.Id > 0)
                {
                    // Update existing partner template with system default content
                    partnerTemplate.Body = systemTemplate.Body;
                    partnerTemplate.Subject = systemTemplate.Subject;
                    partnerTemplate.FromAddress = systemTemplate.FromAddress;
                    partnerTemplate.FromName = systemTemplate.FromName;
                    partnerTemplate.ContentFormat = systemTemplate.ContentFormat;
                    // UpdateTemplate writes its own UTC timestamp, so this value is not what gets
                    // stored.
                    partnerTemplate.ModifiedDate = DateTime.UtcNow;
                    partnerTemplate.ModifiedByUserId = modifiedByUserId;

                    return UpdateTemplate(conn, partnerTemplate);
                }
                else
                {
                    // Create new partner template based on system default
                    var newTemplate = new NotificationTemplate
                    {
                        PartnerId = partnerId,
                        TemplateCode = templateCode,
                        TemplateName = systemTemplate.TemplateName,
                        NotificationType = notificationType,
                        ContentFormat = systemTemplate.ContentFormat,
                        FromAddress = systemTemplate.FromAddress,
                        FromName = systemTemplate.FromName,
                        Subject = systemTemplate.Subject,
                        Body = systemTemplate.Body,
                        IsActive = true,
                        IsSystemTemplate = false,
                        IsDefault = true, // Reset to system default should mark it as default
                        Priority = systemTemplate.Priority,
                        CreatedDate = DateTime.UtcNow,
                        CreatedByUserId = modifiedByUserId,
                        Version = 1
                    };

                    // The insert result is reduced to a bool, and the new Id is not returned.
                    return AddTemplate(conn, newTemplate) != null;
                }
            }
            catch (Exception ex)
            {
                SLastError = $"Error resetting template to system default: {ex.Message}";
                return false;
            }
        }

        #endregion

        #region Partner Template Queries

        /// <summary>
        /// Gets all templates for a partner, optionally filtered by notification type.
        /// Returns all templates for the partner (not just enabled ones).
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="partnerId">Partner ID to filter by</param>
        /// <param name="notificationType">Optional notification type filter (Email, SMS, etc.)</param>
        /// <param name="includeInactive">Whether to include inactive templates</param>
        /// <returns>List of templates matching the criteria</returns>
        public List<NotificationTemplate> GetTemplatesForPartner(Connection conn, int partnerId, NotificationTransportEnum? notificationType = null, bool includeInactive = false)
        {
            // Matches this partner only, never system rows. includeInactive false limits the
            // result to active rows, while true drops the IsActive condition. Rows arrive ordered
            // by name as QueryTemplates sorts them, and they are copied into a new List.
            var filter = new TemplateQueryFilter
            {
                PartnerId = partnerId,
                NotificationType = notificationType,
                IsActive = includeInactive ? (bool?)null : true,
                IncludeSystemDefaults = false  // Exact partner match only
            };

            return new List<NotificationTemplate>(QueryTemplates(conn, filter));
        }

        /// <summary>
        /// Gets all templates for a partner across multiple notification types, ordered by template code then template name.
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="partnerId">Partner ID to filter by</param>
        /// <param name="notificationTypes">Notification types to include (e.g., Email, SMS, Push, etc.)</param>
        /// <param name="includeInactive">Whether to include inactive templates</param>
        /// <returns>List of templates ordered by TemplateCode, then TemplateName</returns>
        public List<NotificationTemplate> GetTemplatesForPartnerByTypes(Connection conn, int partnerId, NotificationTransportEnum[] notificationTypes, bool includeInactive = false)
        {
            // Runs one query per type and merges the results, so a type listed twice returns its
            // rows twice. A null array throws here, because this method has no catch.
            var allTemplates = new List<NotificationTemplate>();
            
            // Query for each notification type
            foreach (var type in notificationTypes)
            {
                var templates = GetTemplatesForPartner(conn, partnerId, type, includeInactive);
                allTemplates.AddRange(templates);
            }
            
            // Sort by TemplateCode then TemplateName for consistent ordering
            allTemplates.Sort((a, b) => 
            {
                // Sorts by code, then name, ignoring case. List.Sort does not keep the order of
                // rows that compare equal, so rows with the same code and name may come out in any
                // order.
                int codeCompare = string.Compare(a.TemplateCode, b.TemplateCode, StringComparison.OrdinalIgnoreCase);
                if (codeCompare != 0) return codeCompare;
                return string.Compare(a.TemplateName, b.TemplateName, StringComparison.OrdinalIgnoreCase);
            });
            
            return allTemplates;
        }

        #endregion

        #region Notification Type Display

        /// <summary>
        /// Gets display name for notification type
        /// </summary>
        public static string GetNotificationTypeDisplayName(NotificationTransportEnum notificationType)
        {
            // Maps the four named transports to labels. Any other value falls back to its enum
            // name.
            switch (notificationType)
            {
                case NotificationTransportEnum.Email:
                    return "Email";
                case NotificationTransportEnum.Sms:
                    return "SMS";
                case NotificationTransportEnum.Voice:
                    return "Voice/IVR";
                case NotificationTransportEnum.Push:
                    return "Push";
                default:
                    return notificationType.ToString();
            }
        }

        /// <summary>
        /// Gets maximum body length for a notification type (0 = no limit)
        /// </summary>
        public static int GetMaxBodyLength(NotificationTransportEnum notificationType)
        {
            // SMS and voice bodies are capped at 160 characters. Every other transport returns 0,
            // meaning no limit.
            switch (notificationType)
            {
                case NotificationTransportEnum.Sms:
                    return 160; // Standard SMS limit
                case NotificationTransportEnum.Voice:
                    return 160; // IVR prompt limit
                default:
                    return 0; // No limit
            }
        }

        #endregion
    }
}
