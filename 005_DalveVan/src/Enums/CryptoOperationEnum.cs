/*
 * Selects whether a crypto operation encrypts (0) or decrypts (1).
 */
namespace DalveVan.Enums
{
    public enum CryptoOperationEnum
    {
        Encrypt = 0,
        Decrypt = 1
    }
}
