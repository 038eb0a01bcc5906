using System.Collections.Generic;

namespace DalveVan.Constants
{
    /// <summary>
    /// The authentication method an audited action stands for; actions that authenticate no one give None.
    /// </summary>
    public static class AuthenticationMethodExtension
    {
        private static readonly Dictionary<AuditAction, AuthenticationMethod> Methods = new Dictionary<AuditAction, AuthenticationMethod>
        {
            { AuditAction.OTPValidation, AuthenticationMethod.Otp },
            { AuditAction.TemporaryOTP, AuthenticationMethod.TempOtp },
            { AuditAction.PushAuthValidation, AuthenticationMethod.Push },
            { AuditAction.AuthVerifyPushLogin, AuthenticationMethod.Push },
            { AuditAction.BypassMFA, AuthenticationMethod.BypassMFA },
            { AuditAction.ValidateAppU2F, AuthenticationMethod.U2F },
            { AuditAction.ValidateAppUAF, AuthenticationMethod.UAF },
            { AuditAction.ValidateAppFido2, AuthenticationMethod.FIDO2_2FA },
            { AuditAction.AdminFidoPasswordlessLogin, AuthenticationMethod.PasswordlessFido },
            { AuditAction.DirectoryAuthentication, AuthenticationMethod.Credentials }
        };

        public static AuthenticationMethod GetByAuditAction(AuditAction action)
        {
            return action != null && Methods.TryGetValue(action, out var method) ? method : AuthenticationMethod.None;
        }
    }
}
