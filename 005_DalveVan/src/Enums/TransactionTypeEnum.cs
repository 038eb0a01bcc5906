/*
 * Transaction step kinds: BeginTrans 0, RollbackTrans 1, CommitTrans 2.
 */
namespace DalveVan.Enums
{
    public enum TransactionTypeEnum
    {
        BeginTrans,

        RollbackTrans,

        CommitTrans
    }
}
