/*
 * Source of a partner user import: Text is 0, ActiveDirectory 1.
 */
namespace DalveVan.Enums
{
    public enum ImportPartnerUserImportTypeEnum
    {
        Text,
        ActiveDirectory
    }
}
