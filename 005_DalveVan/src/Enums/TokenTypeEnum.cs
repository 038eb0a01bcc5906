namespace DalveVan.Enums
{
    /// <summary>
    /// OTP validation's names for the stored OTP types (OTPTypesEnum codes; e-mail and SMS tokens
    /// take the OTPType codes).
    /// </summary>
    public enum TokenTypeEnum
    {
        Hotp_Event = (int)OTPTypesEnum.Event,
        HotpAlt_Event = (int)OTPTypesEnum.Event256,
        Hotp_Event_Nist = (int)OTPTypesEnum.Event512,
        Hotp_Event_Nist_Alt = (int)OTPTypesEnum.DynamicCvcEvent256,
        Hotp_Event_Crypto = (int)OTPTypesEnum.DynamicCvcEvent,
        Hotp_Time = (int)OTPTypesEnum.Time,
        Hotp_Time_Pin = (int)OTPTypesEnum.TimeAndPasssword,
        Ocra_Crypto = (int)OTPTypesEnum.OCRA,
        Ocra_Nist = (int)OTPTypesEnum.OCRAAndPIN,
        Matrix_OTP = (int)OTPTypesEnum.Matrix,
        SMSOTP = (int)OTPType.SMS,
        EmailOTP = (int)OTPType.Email
    }
}
