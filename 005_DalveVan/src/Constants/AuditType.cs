/*
 * Kinds of audit entry; All is -1, and the others run from 0 to 4.
 */
namespace DalveVan.Constants
{
    public enum AuditType
    {
        All = -1,
        ManufacturingAdmin = 0,
        ServerAdmin = 1,
        ServerPartnerAdmin = 2, // authserver admin
        ServerAuth = 3, // authserver authentication
        BypassMFA = 4
    }
}
