/*
 * Device import file layouts: generic CSV, OATH PSKC, or matrix CSV.
 */
namespace DalveVan.Enums
{
    public enum DeviceImportFileFormatEnum
    {
        GenericCSV = 0,
        OATH12PSKC = 1,
        MatrixCSV = 2
    }
}
