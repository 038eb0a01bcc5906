/*
 * Session token kinds numbered 0 to 3; the zero default is SyleLioSso.
 */
namespace DalveVan.Enums
{
    public enum SecureSSOSessionTokenTypeEnum
    {
        SyleLioSso = 0,

        SyleLioMobile = 1,

        SyleLioMobilePrivilege = 2,

        SyleLioFidoServer = 3
    }
}
