/*
 * Gives the notification template audit label through the system message lookup, switching to the
 * plural key when isCommaDelimited is true.
 */
using DalveVan.Extensions;

namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
  public class NotificationTemplateRule : IAuditObjectTypeRule
  {
    public string GetDescription(bool isCommaDelimited = false)
    {
      return (isCommaDelimited ? "GEN_NotificationTemplates" : "GEN_NotificationTemplate").GetSystemMessage();
    }
  }
}
