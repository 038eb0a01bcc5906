/*
 * FIDO enrollment and authentication states; None is -1, and the FIDO2 in-progress states are 100
 * and 200.
 */
namespace DalveVan.Enums
{
    public enum DeviceFidoStatusEnum
    {
        None = -1,
        EnrollInit = 0,
        EnrollCompleted = 1,
        AuthInit = 2,
        AuthCompleted = 3,
        Fido2EnrollmentInProgress = 100,
        Fido2AuthenticationInProgress = 200
    }
}
