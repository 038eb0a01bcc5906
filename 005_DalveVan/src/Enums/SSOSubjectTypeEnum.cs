/*
 * Subject directory kind: SyleLioDirectory 0, ActiveDirectory 1, Constant 2.
 */
namespace DalveVan.Enums
{
    public enum SSOSubjectTypeEnum
    {
        SyleLioDirectory = 0,

        ActiveDirectory = 1,

        Constant = 2
    }
}
