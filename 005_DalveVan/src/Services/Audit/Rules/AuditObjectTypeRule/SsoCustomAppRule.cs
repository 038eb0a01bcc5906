/*
 * Returns one fixed localized audit label for this object type from the system message lookup;
 * isCommaDelimited has no effect.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class SsoCustomAppRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return SyleLioMessageUtility.GetSystemMessage("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSAML2CustomApplication");
    }
  }
}
