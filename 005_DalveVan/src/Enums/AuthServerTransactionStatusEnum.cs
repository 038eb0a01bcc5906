/*
 * Auth server transaction states Open, Approved and Rejected (0 to 2); All is -1.
 */
namespace DalveVan.Enums
{
    public enum AuthServerTransactionStatusEnum
    {
        All = -1,
        Open = 0,
        Approved = 1,
        Rejected = 2
    }
}
