/*
 * Returns one fixed localized audit label for this object type, the same for single items and
 * lists.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class PartnerRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return SyleLioMessageUtility.GetSystemMessage("GEN_LabelPartner2");
    }
  }
}
