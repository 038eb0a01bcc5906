using DalveVan.Constants;
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectActionRule
{
    /// <summary>
    /// DeleteRule returns a string corresponding to
    /// "Delete" object action in audit trail depending on whether
    /// multiple objects are deleted or a single object is deleted.
    /// </summary>
    public class DeleteRule : IAuditObjectActionRule
    {
        /// <summary>
        /// GetMessage method returns string mapping to
        /// "Delete" object action.
        /// </summary>
        /// <param name="auditResultCode">Audit Result Code Enum</param>
        /// <param name="isCommaDelimited">Checks if objects are multiple objects or single object</param>
        /// <returns>Object Action string Ex: Delete OR Deleted OR Failed to delete</returns>
        public string GetMessage(AuditResultCode auditResultCode, bool isCommaDelimited = false)
        {
            if (isCommaDelimited)
            {
                // Plural keys are used when several comma-separated objects were deleted; any code
                // other than Success gives the failed message.
                return SyleLioMessageUtility.GetSystemMessage(auditResultCode == AuditResultCode.Success ? "GEN_LabelAuditActionDeleteObjectsSuccess" : "GEN_LabelAuditActionDeleteObjectsFailed");
            }
            // Single-object wording is used; any result code other than Success is reported as a
            // failure.
            return SyleLioMessageUtility.GetSystemMessage(auditResultCode == AuditResultCode.Success ? "GEN_LabelAuditActionDeleteObjectSuccess" : "GEN_LabelAuditActionDeleteObjectFailed");
        }
    }
}
