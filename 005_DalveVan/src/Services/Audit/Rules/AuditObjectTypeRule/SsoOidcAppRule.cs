/*
 * Gives the audit description for SSO OIDC app objects, looked up by its system message key; the
 * isCommaDelimited flag is ignored.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
    public class SsoOidcAppRule : IAuditObjectTypeRule
    {
        public string GetDescription(bool isCommaDelimited = false)
        {
            return SyleLioMessageUtility.GetSystemMessage("AuditDescriptionSsoOidcApp");
        }
    }
}
