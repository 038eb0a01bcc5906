using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
    /// <summary>
    /// PartnerSettingsRule returns a string corresponding to
    /// "Settings" object in audit trail depending on whether
    /// multiple objects related to setting are being audited or a single object is being audited.
    /// </summary>
    public class PartnerSettingsRule : IAuditObjectTypeRule
    {
        /// <summary>
        /// GetMessage method returns string mapping to
        /// "Settings" object.
        /// </summary>
        /// <param name="isCommaDelimited">Checks if objects are multiple objects or single object to
        /// return object description accordingly</param>
        /// <returns>Object Description string Settings</returns>
        public string GetDescription(bool isCommaDelimited = false)
        {
            // isCommaDelimited is ignored; the same settings label is returned whether one object
            // or several are named.
            return SyleLioMessageUtility.GetSystemMessage("GEN_LabelSettings");
        }
    }
}
