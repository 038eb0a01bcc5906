/*
 * Enrollment outcome; SuccessEmailFailed (2) means enrollment succeeded but the email did not.
 */
namespace DalveVan.Enums
{
    public enum EnrollUserReturnCodeEnum
    {
        Success = 0,
        Failure = 1,
        SuccessEmailFailed = 2
    }
}
