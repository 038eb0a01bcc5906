/*
 * Whether enrollment covers the user only, the device only, or both.
 */
namespace DalveVan.Enums
{
    public enum EnrollUserOptionsEnum
    {
        UserOnly = 0,
        DeviceOnly = 1,
        UserAndDevice = 2
    }
}
