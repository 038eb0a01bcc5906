using System.Collections.Generic;
using DalveVan.AuthServerAPI.Database.tables;
using DalveVan.Constants;
using DalveVan.Extensions;
using DalveVan.Models;
using DalveVan.Services.Audit.Rules.AuditObjectActionRule;
using DalveVan.Services.Audit.Rules.AuditObjectTypeRule;
using DalveVan.Utility;

namespace DalveVan.Services.Audit
{
    /// <summary>
    /// Exposes service methods for <see cref="AuditService"/>.
    /// </summary>
    public static class AuditService
    {
        /// <summary>
        /// Lookup table from action to message rule. An action that is missing here throws
        /// KeyNotFoundException in GetMessage.
        /// </summary>
        private static readonly Dictionary<AuditObjectAction, IAuditObjectActionRule> _auditObjectActionRuleDict =
            new Dictionary<AuditObjectAction, IAuditObjectActionRule>
            {
                { AuditObjectAction.Add, new AddRule() },
                { AuditObjectAction.Delete, new DeleteRule() },
                { AuditObjectAction.Update, new UpdateRule() },
                { AuditObjectAction.View, new ViewRule() }
            };

        /// <summary>
        /// Lookup table from object type to description rule. A type that is missing here throws
        /// KeyNotFoundException in GetDescription.
        /// </summary>
        private static readonly Dictionary<AuditObjectType, IAuditObjectTypeRule> _auditObjectTypeRuleDict =
            new Dictionary<AuditObjectType, IAuditObjectTypeRule>
            {
                { AuditObjectType.Batch, new BatchRule() },
                { AuditObjectType.Partner, new PartnerRule() },
                { AuditObjectType.PartnerApi, new PartnerApiRule() },
                { AuditObjectType.AuditLog, new AuditLogRule() },
                { AuditObjectType.PartnerUserFidoApp, new PartnerUserFidoAppRule() },
                { AuditObjectType.PartnerSettings, new PartnerSettingsRule() },
                { AuditObjectType.PartnerUser, new PartnerUserRule() },
                { AuditObjectType.Group, new PartnerUserGroupRule() },
                { AuditObjectType.Sso, new SsoRule() },
                { AuditObjectType.SsoRole, new SsoRoleRule() },
                { AuditObjectType.SsoPolicy, new SsoPolicyRule() },
                { AuditObjectType.SsoAppTemplate, new SsoAppTemplateRule() },
                { AuditObjectType.SsoCustomApp, new SsoCustomAppRule() },
                { AuditObjectType.System, new SystemRule() },
                { AuditObjectType.Token, new TokenRule() },
                { AuditObjectType.NotificationTemplate, new NotificationTemplateRule() }
            };

        /// <summary>
        /// Gets the value of execution of current API.
        /// </summary>
        public static object ApiAction { get; private set; }

        /// <summary>
        /// Writes into Audit log.
        /// </summary>
        /// <param name="audit">The table object of audit log.</param>
        public static void WriteAuditRecord(TablePartnerUserAudit audit)
        {
            audit.Add();
        }

        /// <summary>
        ///     Writes into Audit log.
        /// </summary>
        /// <param name="action">The action such as add, update, delete etc.</param>
        /// <param name="resultCode">The resulting code such success or failed.</param>
        /// <param name="severity">The severitiy of action such high, medium low etc.</param>
        /// <param name="type">The type of action such as partner or administrator or user action etc.</param>
        /// <param name="result">The result text of action such as Success, Failure etc.</param>
        /// <param name="partnerId">The identifier of the partner.</param>
        /// <param name="partnerUserId">The identifier of the user.</param>
        /// <param name="ipAddressData">IP Address of the caller.</param>
        /// <param name="apiKeyName">The name of the API calling the system.</param>
        /// <param name="apiRequestData">The data sent by caller in request.</param>
        public static void WriteAuditRecord(
            AuditAction action, AuditResultCode resultCode,
            AuditSeverity severity, AuditType type,
            string result, int? partnerId = null, int? partnerUserId = null,
            IpAddressData ipAddressData = null, string apiKeyName = null, string apiRequestData = null)
        {
            // Empty optional values are stored as null; the IP fields are null when ipAddressData
            // is null.
            var tablePartnerUserAudit = new TablePartnerUserAudit();
            tablePartnerUserAudit.PartnerId = partnerId;
            tablePartnerUserAudit.PartnerUserId = partnerUserId;
            tablePartnerUserAudit.Action = action.Id;
            tablePartnerUserAudit.Result = result;
            tablePartnerUserAudit.ResultCode = resultCode.Code;
            tablePartnerUserAudit.Severity = (short)severity.Id();
            tablePartnerUserAudit.Type = (short)type.Id();
            tablePartnerUserAudit.IPv4 = ipAddressData?.IPv4;
            tablePartnerUserAudit.IPv6 = ipAddressData?.IPv6;
            tablePartnerUserAudit.ApiKeyName = apiKeyName;
            tablePartnerUserAudit.RequestData = apiRequestData;

            tablePartnerUserAudit.Add();
        }

        /// <summary>
        ///     Writes into Audit log.
        /// </summary>
        /// <param name="resultCode">The resulting code such success or failed.</param>
        /// <param name="objectType">Type of the object used in audit log.</param>
        /// <param name="objectAction">The action performed on specified object.</param>
        /// <param name="action">The action such as add, update, delete etc.</param>
        /// <param name="result">The result text of action such as Success, Failure etc.</param>
        /// <param name="severity">The severitiy of action such high, medium low etc.</param>
        /// <param name="type">The type of action such as partner or administrator or user action etc.</param>
        /// <param name="objectName">The name of affected object.</param>
        /// <param name="message">Extra details about audit record.</param>
        /// <param name="ipAddressData">IP Address of the caller.</param>
        /// <param name="partnerId">The identifier of the partner.</param>
        /// <param name="partnerUserId">The identifier of the user.</param>
        /// <param name="partnerName">The name of the partner.</param>
        /// <param name="apiKeyName">The name of the API calling the system.</param>
        /// <param name="apiRequestData">The data sent by caller in API request.</param>
        public static void WriteModifiedObjectAuditRecord(AuditResultCode resultCode, AuditObjectType objectType, AuditObjectAction objectAction,
            AuditAction action, AuditSeverity severity, AuditType type, string objectName, string message, IpAddressData ipAddressData = null,
            string apiKeyName = null, string apiRequestData = null, int? partnerId = null,
            int? partnerUserId = null, string partnerName = null)
        {
            // objectName must not be null. A comma anywhere in the name selects the plural
            // wording, even when it belongs to a single name.
            string objectDescription = GetDescription(objectType, objectName.Contains(","));
            string result = GetMessage(objectAction, resultCode, objectName.Contains(","));
            // Placeholders: %1 is the object description, %2 is the name, and %3 is the partner
            // name, or empty when there is none. message is appended straight after, with no
            // separator, and must not be null.
            result = result.Replace("%1", objectDescription).Replace("%2", objectName).Replace("%3", partnerName.IsNullOrEmpty()
                                                                                                         ? string.Empty
                                                                                                         : partnerName) + message;
            var tablePartnerUserAudit = new TablePartnerUserAudit
            {
                PartnerId = partnerId,
                PartnerUserId = partnerUserId,
                Action = action.Id,
                Result = result,
                ResultCode = resultCode.Code,
                Severity = (short)severity.Id(),
                Type = (short)type.Id(),
                IPv4 = ipAddressData?.IPv4,
                IPv6 = ipAddressData?.IPv6,
                ApiKeyName = apiKeyName,
                RequestData = apiRequestData
            };

            tablePartnerUserAudit.Add();
        }

        private static string GetDescription(AuditObjectType objectType, bool isCommaDelimited)
        {
            return _auditObjectTypeRuleDict[objectType].GetDescription(isCommaDelimited);
        }

        private static string GetMessage(AuditObjectAction objectAction, AuditResultCode resultCode, bool isCommaDelimited)
        {
            return _auditObjectActionRuleDict[objectAction].GetMessage(resultCode, isCommaDelimited);
        }
    }
}
