/*
 * Returns one fixed localized audit label for this object type; isCommaDelimited changes nothing.
 */
using DalveVan.Utility;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class BatchRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return SyleLioMessageUtility.GetSystemMessage("GEN_LabelBatch");
    }
  }
}
