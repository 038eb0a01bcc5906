using DalveVan.Extensions;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
    /// <summary>
    /// AuditLogRule returns a string corresponding to
    /// "AuditLog" object in audit trail depending on whether
    /// multiple objects are being audited or a single object is being audited.
    /// </summary>
    public class AuditLogRule : IAuditObjectTypeRule
    {
        /// <summary>
        /// GetMessage method returns string mapping to
        /// "AuditLog" object.
        /// </summary>
        /// <param name="isCommaDelimited">Checks if objects are multiple objects or single object to
        /// return object description accordingly</param>
        /// <returns>Object Description string AuditLog or AuditLogs</returns>
        public string GetDescription(bool isCommaDelimited = false)
        {
            // The plural key is used when the name list holds a comma; the key is resolved through
            // the string extension.
            return (isCommaDelimited ? "GEN_LabelAuditLogs" : "GEN_LabelAuditLog").GetSystemMessage();
        }
    }
}
