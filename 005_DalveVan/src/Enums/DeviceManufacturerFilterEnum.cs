/*
 * Device list filter by kind: FIDO, soft or hard OTP tokens; All is -1.
 */
namespace DalveVan.Enums
{
    public enum DeviceManufacturerFilterEnum
    {
        All = -1,
        FIDO = 0,
        SoftOTPTokens = 1,
        HardOTPTokens = 2
    }
}
