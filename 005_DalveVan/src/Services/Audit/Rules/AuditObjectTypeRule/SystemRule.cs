/*
 * Returns one fixed localized audit label looked up by key, whatever isCommaDelimited says.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class SystemRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return SyleLioMessageUtility.GetSystemMessage("GEN_LabelSystemSettings");
    }
  }
}
