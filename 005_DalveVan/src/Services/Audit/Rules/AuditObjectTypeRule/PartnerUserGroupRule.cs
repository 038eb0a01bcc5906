/*
 * Gives the group audit label from the system message lookup, using the plural key when
 * isCommaDelimited is true.
 */
using DalveVan.Extensions;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class PartnerUserGroupRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return (isCommaDelimited ? "GEN_LabelGroups" : "GEN_LabelGroup").GetSystemMessage();
    }
  }
}
