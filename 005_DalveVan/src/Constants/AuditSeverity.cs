/*
 * Audit severity levels from Success (0) to Severe (4); All is -1.
 */
namespace DalveVan.Constants
{
    public enum AuditSeverity
    {
        All = -1,
        Success = 0,
        Information = 1,
        Warning = 2,
        ActionRequired = 3,
        Severe = 4
    }
}
