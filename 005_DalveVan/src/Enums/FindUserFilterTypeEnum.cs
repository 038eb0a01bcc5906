/*
 * User search filter kinds numbered from 1, so zero names no member.
 */
namespace DalveVan.Enums
{
    public enum FindUserFilterTypeEnum
    {
        //1
        LoginName = 1,

        //2
        Email,

        //3
        Name,

        //4
        Raw
    }
}
