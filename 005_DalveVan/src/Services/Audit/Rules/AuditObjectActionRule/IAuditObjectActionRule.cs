/*
 * Rule producing an audit message for a result code, optionally comma-delimited.
 */
using DalveVan.Constants;


namespace DalveVan.Services.Audit.Rules.AuditObjectActionRule
{
    public interface IAuditObjectActionRule
    {
        string GetMessage(AuditResultCode auditResultCode, bool isCommaDelimited = false);
    }
}
