/*
 * Kinds of email sent: OTP, enrollment, forgot password, and device activation instructions.
 */
namespace DalveVan.Enums
{
    public enum EmailActionsEnum
    {
        SendOtp = 0,
        SendEnrollment = 1,
        SendForgotPassword = 2,
        SendDeviceActivationInstructions = 3
    }
}
