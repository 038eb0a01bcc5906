namespace DalveVan.Enums
{
    /// <summary>
    /// Send-OTP and activation names for the stored OTP types: the OATH ones take OTPTypesEnum
    /// codes, e-mail and SMS tokens the OTPType codes; types with no code there get their own.
    /// </summary>
    public enum OtpType
    {
        OathHotp = (int)OTPTypesEnum.Event,
        HotpSixDigitCode = (int)OTPTypesEnum.Event,
        Oath30 = (int)OTPTypesEnum.Time,
        TimePass = (int)OTPTypesEnum.Time,
        PinPass = (int)OTPTypesEnum.TimeAndPasssword,
        OathOCRAChallengeResponse = (int)OTPTypesEnum.OCRA,
        OathOCRAPIN = (int)OTPTypesEnum.OCRAAndPIN,
        OathOCRAMatrix = (int)OTPTypesEnum.Matrix,
        QRCode = (int)OTPTypesEnum.DynamicCvcEvent,
        ExtQrCode = (int)OTPTypesEnum.DynamicCvcTime,
        Extended = (int)OTPTypesEnum.DynamicCvcTimeAndPasssword,
        SmsOTP = (int)OTPType.SMS,
        EmailOTP = (int)OTPType.Email,
        EmailOathHotp = 200,
        EmailOath30 = 201,
        EmailOath6 = 202,
        AsyncOtp = 203,
        HotpReverse = 204,
        TotpReverse = 205,
        IntTimePass = 206,
        SmartCode = 207,
        NoOtp = 208,
        Questions = 209
    }
}
