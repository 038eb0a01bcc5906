/*
 * Gives the audit label from the GEN_LabelDevice keys, plural when isCommaDelimited is true and
 * singular otherwise.
 */
using DalveVan.Extensions;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class TokenRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return (isCommaDelimited ? "GEN_LabelDevices" : "GEN_LabelDevice").GetSystemMessage();
    }
  }
}
