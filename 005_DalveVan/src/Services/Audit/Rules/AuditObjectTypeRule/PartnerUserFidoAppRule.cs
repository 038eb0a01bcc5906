using DalveVan.Extensions;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
    /// <summary>
    /// PartnerUserFidoAppRule returns a string corresponding to
    /// "PartnerUserFidoApp" object in audit trail depending on whether
    /// multiple objects are being audited or a single object is being audited.
    /// </summary>
    public class PartnerUserFidoAppRule : IAuditObjectTypeRule
    {
        /// <summary>
        /// GetMessage method returns string mapping to
        /// "PartnerUserFidoApp" object.
        /// </summary>
        /// <param name="isCommaDelimited">Checks if objects are multiple objects or single object to
        /// return object description accordingly</param>
        /// <returns>Object Description string User FIDO2 key or User FIDO2 keys</returns>
        public string GetDescription(bool isCommaDelimited = false)
        {
            // The plural key is chosen when the name contains a comma; either key is then resolved
            // as a system message.
            return (isCommaDelimited
                        ? "GEN_LabelFido2Keys"
                        : "GEN_LabelFido2Key").GetSystemMessage();
        }
    }
}
