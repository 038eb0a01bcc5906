/*
 * Returns one fixed localized audit label for this object type from the system messages, ignoring
 * isCommaDelimited.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class SsoPolicyRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return SyleLioMessageUtility.GetSystemMessage("frmTitleClientSSOPolicyDetailAdd_aspxdivPolicySettings");
    }
  }
}
