/*
 * Apns and Fcm alias iOs (0) and Android (1), so each pair compares equal.
 */
namespace DalveVan.Enums
{
    public enum PushTypeEnum
    {
        iOs,// = 0,

        Android,// = 1
        Apns = iOs,
        Fcm = Android
    }
}
