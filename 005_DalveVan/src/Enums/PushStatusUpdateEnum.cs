/*
 * Push reply outcomes: Accepted 0, Rejected 1, Timedout 2.
 */
namespace DalveVan.Enums
{
    public enum PushStatusUpdateEnum
    {
        Accepted,

        Rejected,

        Timedout
    }
}
