/*
 * Returns one fixed localized audit label looked up by key; isCommaDelimited does not change it.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class PartnerApiRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return SyleLioMessageUtility.GetSystemMessage("GEN_LabelPartnerApi");
    }
  }
}
