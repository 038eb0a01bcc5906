/*
 * Filter on device assignment: assigned, unassigned, or All (-1).
 */
namespace DalveVan.Enums
{
    public enum DeviceStatusEnum
    {
        All = -1,
        Assigned = 0,
        Unassigned = 1
    }
}
