/*
 * Job kinds, implicitly numbered 0 to 2 in declared order.
 */
namespace DalveVan.Enums
{
    public enum JobTypesEnum
    {
        PrintMatrixCards,
        ImportDevices,
        CreateDevices
    }
}
