/*
 * Device states stored as short; All is -2 and New is -1.
 */
namespace DalveVan.Enums
{
    public enum DeviceEnabledStatusEnum : short
    {
        All = -2,
        New = -1,
        Enabled = 0,
        Disabled = 1,
        TestMode = 2,
        OTPLocked = 3,
        Deleted = 4
    }
}
