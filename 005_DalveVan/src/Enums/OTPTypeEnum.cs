namespace DalveVan.Enums
{
    /// <summary>
    /// Names the AuthServerApi jobs give the stored OTP types (OTPTypesEnum codes). HmacSha1 and
    /// Nymi are SHA-1 time-based, the Soft4QR types the time-based SHA-256/512 ones.
    /// </summary>
    public enum OTPTypeEnum
    {
        HmacSha1 = (int)OTPTypesEnum.Time,
        TimeBased = (int)OTPTypesEnum.Time,
        Nymi = (int)OTPTypesEnum.Time,
        PinTotp = (int)OTPTypesEnum.TimeAndPasssword,
        Fido = (int)OTPTypesEnum.FIDOU2F,
        CscHotp = (int)OTPTypesEnum.DynamicCvcEvent,
        CscTotp = (int)OTPTypesEnum.DynamicCvcTime,
        HmacSha256 = (int)OTPTypesEnum.Event256,
        Soft4QRSha256 = (int)OTPTypesEnum.Time256,
        HmacSha512 = (int)OTPTypesEnum.Event512,
        Soft4QRSha512 = (int)OTPTypesEnum.Time512,
        OfflineHotp = (int)OTPTypesEnum.OffLine,
        Fido2 = (int)OTPTypesEnum.FIDO2_UV
    }
}
