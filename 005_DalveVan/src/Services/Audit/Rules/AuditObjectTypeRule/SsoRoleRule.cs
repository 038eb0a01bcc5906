/*
 * Returns one fixed localized audit label for this object type, looked up by key; isCommaDelimited
 * is ignored.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class SsoRoleRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return SyleLioMessageUtility.GetSystemMessage("frmTitleClientSSOPolicyDetailAdd_aspxlpdivSettings");

    }
  }
}
