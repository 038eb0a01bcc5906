using DalveVan.Enums;

namespace DalveVan.Extensions
{
    /// <summary>
    /// Each check takes a nullable OTP type code and returns false when it has no value.
    /// </summary>
    public static class OTPTypeExtensions
    {
        public static bool IsTokenFIDO(int? otpType)
        {
            return otpType.HasValue && (otpType.Value == (int)OTPType.ciFIDO || otpType.Value == (int)OTPType.ciFIDOMasterCardWebAuthn || otpType.Value == (int)OTPType.ciFIDOVisaDpa || otpType.Value == (int)OTPType.ciFIDO2 || otpType.Value == (int)OTPType.ciFIDOQuickAuth);
        }

        public static bool IsTokenOtpTypeCvc(int? otpType)
        {
            return otpType.HasValue && (otpType.Value == (int)OTPType.CVC_TYPE || otpType.Value == (int)OTPType.CVC2_TYPE || otpType.Value == (int)OTPType.CVV_TYPE);
        }

        /// <summary>
        /// Determines whether [is token event based] [the specified otp type].
        /// NOTE: some tokens can have different otpType based on their configuration.
        /// </summary>
        public static bool IsTokenEventBased(int? otpType)
        {
            // CVC_TYPE counts as event based here, while CVC2_TYPE is listed as time based, so the
            // two CVC variants differ.
            return (otpType.HasValue && (otpType.Value == (int)OTPType.ciHOTP || otpType.Value == (int)OTPType.ciOCRA || otpType.Value == (int)OTPType.ciHOTPServer || otpType.Value == (int)OTPType.CVC_TYPE));
        }

        /// <summary>
        /// Determines whether the device is Offline based.
        /// </summary>
        public static bool IsTokenOfflineBased(int? otpType)
        {
            return (otpType.HasValue && otpType.Value == (int)OTPType.ciOffline);
        }

        /// <summary>
        /// Determines whether the specified otp type is device pin based.
        /// NOTE: some tokens can have different otpType based on their configuration.
        /// </summary>
        public static bool IsTokenPinBased(int? otpType)
        {
            // CVV_TYPE appears twice; removing one comparison does not change the result.
            return (otpType.HasValue && (otpType.Value == (int)OTPType.CVV_TYPE || otpType.Value == (int)OTPType.ciOCRAPIN || otpType.Value == (int)OTPType.CVV_TYPE || otpType.Value == (int)OTPType.ciOCRAPINDefaultPin));
        }

        /// <summary>
        /// Determines whether [is token time based] [the specified otp type].
        /// NOTE: some tokens can have different otpType based on their configuration.
        /// </summary>
        public static bool IsTokenTimeBased(int? otpType)
        {
            // A type can fall in more than one group, e.g. ciOCRAPINTime is time based but is not
            // listed as pin based.
            return (otpType.HasValue &&
                    (otpType.Value == (int)OTPType.ciTOTP ||
                     otpType.Value == (int)OTPType.ciOCRATime ||
                     otpType.Value == (int)OTPType.ciOCRAPINTime ||
                     otpType.Value == (int)OTPType.CVC2_TYPE ||
                     otpType.Value == (int)OTPType.ciTOTPServer ||
                     otpType.Value == (int)OTPTypeEnum.PinTotp ||
                     otpType.Value == (int)OTPTypeEnum.Soft4QRSha256 ||
                     otpType.Value == (int)OTPTypeEnum.Soft4QRSha512 ||
                     otpType.Value == (int)OTPType.ciOCRAPINTimeDefaultPin ||
                     otpType.Value == (int)OTPType.ciOCRATimeDefaultPin));
        }
    }
}
