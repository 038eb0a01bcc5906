namespace DalveVan.Enums
{
    /// <summary>
    /// Columns of a user import (same order as UserImportColumnsEnum).
    /// </summary>
    public enum TABLE_ENUM
    {
        FIRSTNAME,
        LASTNAME,
        USERNAME,
        PASSWORD,
        SEND_ACT_EMAIL,
        SEND_ACT_CELLPHONE,
        PIN,
        SERIALNUMBER,
        SSOID,
        ALIAS
    }
}
