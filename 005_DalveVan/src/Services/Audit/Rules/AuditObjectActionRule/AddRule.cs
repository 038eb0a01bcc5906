using DalveVan.Constants;
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectActionRule
{
    /// <summary>
    /// AddRule returns a string corresponding to
    /// "Add" object action in audit trail depending on whether
    /// multiple objects are added or a single object is added.
    /// </summary>
    public class AddRule : IAuditObjectActionRule
    {
        /// <summary>
        /// GetMessage method returns string mapping to
        /// "Add" object action.
        /// </summary>
        /// <param name="auditResultCode">Audit Result Code Enum</param>
        /// <param name="isCommaDelimited">Checks if objects are multiple objects or single object</param>
        /// <returns>Object Action string Ex: Add OR Added OR Failed to add</returns>
        public string GetMessage(AuditResultCode auditResultCode, bool isCommaDelimited = false)
        {
            if (isCommaDelimited)
            {
                // Plural message keys are used for comma-separated names; the success or failure
                // choice follows the result code.
                return SyleLioMessageUtility.GetSystemMessage(auditResultCode == AuditResultCode.Success ? "GEN_LabelAuditActionAddObjectsSuccess" : "GEN_LabelAuditActionAddObjectsFailed");
            }
            // Any result code other than Success selects the failed wording.
            return SyleLioMessageUtility.GetSystemMessage(auditResultCode == AuditResultCode.Success ? "GEN_LabelAuditActionAddObjectSuccess" : "GEN_LabelAuditActionAddObjectFailed");
        }
    }
}
