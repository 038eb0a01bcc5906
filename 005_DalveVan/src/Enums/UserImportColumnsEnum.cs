/*
 * User import columns, implicitly numbered 0 to 9 in declared order, from FirstName to TokenAlias.
 */
namespace DalveVan.Enums
{
    public enum UserImportColumnsEnum
    {
        FirstName,

        LastName,

        Username,

        Password,

        Email,

        CellPhone,

        Pin,

        SerialNumber,

        SsoName,

        TokenAlias
    }
}
