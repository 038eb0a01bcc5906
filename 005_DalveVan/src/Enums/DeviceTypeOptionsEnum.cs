/*
 * Device type option contexts 0 to 5: filter list, imports, new, update, or All.
 */
namespace DalveVan.Enums
{
    public enum DeviceTypeOptionsEnum
    {
        FilterList = 0,
        ImportDevice = 1,
        ImportUser = 2,
        NewDevice = 3,
        UpdateDevice = 4,
        All = 5
    }
}
