/*
 * Access time rule: no restriction, no access, or a specific time range.
 */
namespace DalveVan.Enums
{
    public enum AccessTimeRestrictionsEnum
    {
        NoRestriction = 0,
        NoAccess = 1,
        SpecificTimeRange = 2
    }
}
