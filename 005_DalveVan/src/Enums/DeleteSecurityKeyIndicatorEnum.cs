/*
 * How the security keys to delete are chosen: by key handle, by key name, or all (99).
 */
namespace DalveVan.Enums
{
    public enum DeleteSecurityKeyIndicatorEnum
    {
        KeyHandle = 0,
        KeyName = 1,
        AllSecurityKeys = 99
    }
}
