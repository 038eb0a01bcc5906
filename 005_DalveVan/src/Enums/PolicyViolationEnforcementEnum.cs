/*
 * Policy violation handling, from Ignore at 0 through Log to Enforce at 2.
 */
namespace DalveVan.Enums
{
    public enum PolicyViolationEnforcementEnum
    {

        Ignore = 0,

        Log = 1,

        Enforce = 2
    }
}
