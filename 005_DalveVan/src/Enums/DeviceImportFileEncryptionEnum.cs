/*
 * Import file encryption: none, AES at 128, 192 or 256 bits, or the PBE variant of each.
 */
namespace DalveVan.Enums
{
    public enum DeviceImportFileEncryptionEnum
    {
        None = 0,
        AES128 = 1,
        AES192 = 2,
        AES256 = 3,
        PBEAES128 = 4,
        PBEAES192 = 5,
        PBEAES256 = 6
    }
}
