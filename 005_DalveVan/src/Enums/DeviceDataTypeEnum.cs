namespace DalveVan.Enums
{
    /// <summary>
    /// What a column of a device import file holds (the import's column map).
    /// </summary>
    public enum DeviceDataTypeEnum
    {
        RFID = 0,
        PrintedSerialNumber = 1,
        SecretKeyHex = 2,
        SecretKeyBase64 = 3,
        Counter = 4,
        DeviceExpirationDate = 5,
        DeviceMaxUses = 6,
        MatrixCardValue = 7,
        MatrixCardMaxRows = 8,
        MatrixCardMaxColumns = 9,
        MatrixCardRowHeader = 10
    }
}
