/*
 * Key management results: zero is Success, and errors start at 9000.
 */
namespace DalveVan.Enums
{
    public enum KeyManagementResultCodeEnum
    {
        Success = 0,
        NoKeySpecified = 9000,
        NoSerialSpecified = 9001,
        NotSupported = 9002
    }
}
