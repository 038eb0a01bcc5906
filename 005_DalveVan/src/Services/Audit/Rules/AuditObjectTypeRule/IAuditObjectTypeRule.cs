/*
 * Rule giving an audit object type's description, optionally comma-delimited.
 */
namespace DalveVan.Services.Audit.Rules.AuditObjectTypeRule
{
    public interface IAuditObjectTypeRule
    {
        string GetDescription(bool isCommaDelimited = false);
    }
}
