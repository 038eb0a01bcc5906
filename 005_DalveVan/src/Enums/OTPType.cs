namespace DalveVan.Enums
{
    /// <summary>
    /// OTP type codes held in [Device].[OTP Type]; the codes shared with OTPTypesEnum keep its numbers.
    /// </summary>
    public enum OTPType
    {
        ciHOTP = 0,
        ciTOTP = 1,
        ciOCRA = 3,
        ciOCRAPIN = 4,
        ciFIDO = 8,
        CVC_TYPE = 10,
        CVC2_TYPE = 11,
        CVV_TYPE = 12,
        HMAC_SHA256 = 14,
        HMAC_SHA256_TOTP = 15,
        HMAC_SHA512 = 18,
        ciOffline = 22,
        ciFIDO2 = 24,
        ciHOTPServer = 100,
        ciTOTPServer = 101,
        ciOCRATime = 102,
        ciOCRAPINTime = 103,
        ciOCRAPINDefaultPin = 104,
        ciOCRATimeDefaultPin = 105,
        ciOCRAPINTimeDefaultPin = 106,
        ciFIDOMasterCardWebAuthn = 107,
        ciFIDOVisaDpa = 108,
        ciFIDOQuickAuth = 109,
        X509 = 110,
        SMS = 111,
        SMSAndVoice = 112,
        Email = 113
    }
}
