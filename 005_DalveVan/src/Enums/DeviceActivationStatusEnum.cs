/*
 * Device activation states New, Provisioned and Activated, numbered 0 to 2.
 */
namespace DalveVan.Enums
{
    public enum DeviceActivationStatusEnum
    {
        New = 0,
        Provisioned = 1,
        Activated = 2
    }
}
