/*
 * Returns one fixed localized audit label for this object type; isCommaDelimited is not used.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class SsoRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return SyleLioMessageUtility.GetSystemMessage("GEN_LabelSsoSettings");
    }
  }
}
