/*
 * Groups that device types fall into: FIDO, mobile, desktop or hard tokens.
 */
namespace DalveVan.Enums
{
    public enum DeviceTypeGroupEnum
    {
        FIDO = 0,
        MobileTokens = 1,
        DesktopTokens = 2,
        HardTokens = 3
    }
}
