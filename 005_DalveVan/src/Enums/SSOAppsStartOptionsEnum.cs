/*
 * Where SSO apps may start: IdP, SP, both, or IdP-only with SP launch.
 */
namespace DalveVan.Enums
{
    public enum SSOAppsStartOptionsEnum
    {
        IdpOnly = 0,

        SPOnly = 1,

        IdPAndSP = 2,

        IdPOnlyAndSPLaunch = 3
    }
}
