using DalveVan.Constants;
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectActionRule
{
    /// <summary>
    /// ViewRule returns a string corresponding to
    /// "View" object action in audit trail depending on whether
    /// multiple objects are viewed or a single object is viewed.
    /// </summary>
    public class ViewRule : IAuditObjectActionRule
    {
        /// <summary>
        /// GetMessage method returns string mapping to
        /// "View" object action.
        /// </summary>
        /// <param name="auditResultCode">Audit Result Code Enum</param>
        /// <param name="isCommaDelimited">Checks if objects are multiple objects or single object</param>
        /// <returns>Object Action string Ex: View OR Viewed OR Failed to view</returns>
        public string GetMessage(AuditResultCode auditResultCode, bool isCommaDelimited = false)
        {
            // isCommaDelimited is ignored, so viewing several objects uses the same wording as
            // viewing one.
            return SyleLioMessageUtility.GetSystemMessage(auditResultCode == AuditResultCode.Success ? "GEN_LabelAuditActionViewObjectSuccess" : "GEN_LabelAuditActionViewObjectFailed");
        }
    }
}
