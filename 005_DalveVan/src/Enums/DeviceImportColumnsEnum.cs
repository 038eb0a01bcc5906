/*
 * Columns a device import file can map, numbered 0 to 10. The secret key comes as hex or Base64,
 * and there are four Matrix columns.
 */
namespace DalveVan.Enums
{
    public enum DeviceImportColumnsEnum
    {
        RFIDTag = 0,
        PrintedSerialNumber = 1,
        SecretKeyHex = 2,
        SecretKeyBase64 = 3,
        StartingCounter = 4,
        ExpirationDate = 5,
        MaxUses = 6,
        MatrixValues = 7,
        MatrixRows = 8,
        MatrixColumns = 9,
        MatrixRowHeader = 10
    }
}
