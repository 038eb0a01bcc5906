/*
 * Whether authentication is primary (0) or handles only the second factor (1).
 */
namespace DalveVan.Constants
{
    public enum AuthenticationMode
    {
        Primary = 0,
        SecondFactorOnly = 1
    }
}
