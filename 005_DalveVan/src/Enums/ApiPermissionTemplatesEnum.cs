/*
 * Preset API permission sets numbered from 1, covering named integrations plus Everything (10) and
 * Nothing (11).
 */
namespace DalveVan.Enums
{
    public enum ApiPermissionTemplatesEnum
    {
        ServicePass = 1,
        ServicePassNoFido = 2,
        ServicePassNoMobile = 3,
        Radius = 4,
        Adfs = 5,
        Wlm = 6,
        Pam = 7,
        EventLogSync = 8,
        DirectorySync = 9,
        Everything = 10,
        Nothing = 11
    }
}
