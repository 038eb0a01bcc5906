using DalveVan.Constants;
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectActionRule
{
    /// <summary>
    /// UpdateRule returns a string corresponding to
    /// "Update" object action in audit trail depending on whether
    /// multiple objects are updated or a single object is updated.
    /// </summary>
    public class UpdateRule : IAuditObjectActionRule
    {
        /// <summary>
        /// GetMessage method returns string mapping to
        /// "Update" object action.
        /// </summary>
        /// <param name="auditResultCode">Audit Result Code Enum</param>
        /// <param name="isCommaDelimited">Checks if objects are multiple objects or single object</param>
        /// <returns>Object Action string Ex: Update OR Updated OR Failed to update</returns>
        public string GetMessage(AuditResultCode auditResultCode, bool isCommaDelimited = false)
        {
            if (isCommaDelimited)
            {
                // Plural keys are used for comma-separated names; every code that is not Success
                // maps to the failed message.
                return SyleLioMessageUtility.GetSystemMessage(auditResultCode == AuditResultCode.Success ? "GEN_LabelAuditActionUpdateObjectsSuccess" : "GEN_LabelAuditActionUpdateObjectsFailed");
            }
            // Single-object wording is used; codes other than Success use the failed key.
            return SyleLioMessageUtility.GetSystemMessage(auditResultCode == AuditResultCode.Success ? "GEN_LabelAuditActionUpdateObjectSuccess" : "GEN_LabelAuditActionUpdateObjectFailed");
        }
    }
}
