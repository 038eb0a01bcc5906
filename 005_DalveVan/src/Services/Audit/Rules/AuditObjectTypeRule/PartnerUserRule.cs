/*
 * Gives the user audit label through the system message lookup, using the plural key for
 * comma-delimited lists.
 */
using DalveVan.Extensions;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class PartnerUserRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return (isCommaDelimited ? "GEN_LabelUsers" : "GEN_LabelUser").GetSystemMessage();
    }
  }
}
