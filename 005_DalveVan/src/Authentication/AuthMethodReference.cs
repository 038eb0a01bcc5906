/*
 * String constants naming authentication methods: short amr codes such as pwd, otp and mfa, two
 * SAML 2.0 authentication context class URNs for password and multi-factor ACR, two EAM ACR
 * values, and the amr claim's full attribute name and friendly name.
 */
namespace DalveVan.Authentication
{
    public static class AuthMethodReference
    {
        public const string Password = "pwd";
        public const string OneTimePassword = "otp";
        public const string Sms = "sms";
        public const string Telephone = "tel";
        public const string HardwareKey = "hwk";
        public const string SoftwareKey = "swk";
        public const string Fido = "fido";
        public const string MultiFactor = "mfa";
        public const string Fingerprint = "fpt";
        public const string Face = "face";
        public const string AcrPassword = @"urn:oasis:names:tc:SAML:2.0:ac:classes:Password";
        public const string AcrMultiFactor = @"urn:oasis:names:tc:SAML:2.0:ac:classes:MobileTwoFactorContract";
        public const string EamAcrPossessionOrInherence = "possessionorinherence";
        public const string EamAcrKnowledgeOrPossessionOrInherence = "knowledgeorpossessionorinherence";
        public const string AmrAttributeName = @"http://schemas.microsoft.com/claims/authnmethodsreferences"; //ADFS
        public const string AmrAttributeFriendlyName = "amr";
    }
}
