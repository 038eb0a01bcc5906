/*
 * Returns one fixed localized audit label for this object type; the result is the same whatever
 * isCommaDelimited is.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class SsoAppTemplateRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return SyleLioMessageUtility.GetSystemMessage("frmTitleSSOApps_aspxdivSSOSystemAppTemplate");
    }
  }
}
