/*
 * Sorts device types into token families by comparing them against fixed sets of enum values. Each
 * check returns false for any value outside its set. The enum checks hold the rules, and the
 * TableDevice overloads cast the stored DeviceType number to the enum and delegate to them, so a
 * family is changed in one place. Families overlap: the soft-token set is the mobile set plus
 * Desktop, so a mobile device passes both checks.
 */
using DalveVan.Database;
using DalveVan.Enums;

namespace DalveVan.Extensions
{
    public static class DeviceTypeExtensions
    {

        #region Aliases

        public static bool IsNone(
                this DeviceTypesEnum deviceType
            )
        {
            // Only None passes; every other member, and any undefined number cast into the enum,
            // gives false.
            return deviceType == DeviceTypesEnum.None;
        }

        /// <summary>
        /// Check whether device is of type SyleLio Desktop Authenticator.
        /// </summary>
        public static bool IsTokenDesktopToken(
                this DeviceTypesEnum deviceType
            )
        {
            // Desktop also counts as a soft token but not as a mobile token.
            return deviceType == DeviceTypesEnum.Desktop;
        }

        /// <summary>
        /// Check whether device is Hard-token (FOB, Treo, Electronic Card, Smart Card)
        /// </summary>
        public static bool IsTokenHardToken(
                this DeviceTypesEnum deviceType
            )
        {

            // The four stacked cases share one return. None of these values appears in the soft,
            // mobile or virtual sets, so a hard token passes no other family check.
            switch (deviceType)
            {
                case DeviceTypesEnum.FOB:
                case DeviceTypesEnum.ElectronicCard:
                case DeviceTypesEnum.SmartCard:
                case DeviceTypesEnum.Treo:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Check whether device is of type FIDO KeyRing.
        /// </summary>
        public static bool IsTokenFidoKeyRing(
                this DeviceTypesEnum deviceType
            )
        {
            // FIDO belongs to no other family here, so a FIDO device gives false for every other
            // check.
            return deviceType == DeviceTypesEnum.FIDO;
        }


        /// <summary>
        /// Check whether device is a mobile token (SyleLio Authenticator Mobile, Google Authenticator, Nymi Band).
        /// </summary>
        public static bool IsTokenMobileToken(
                this DeviceTypesEnum deviceType
            )
        {
            // Keep this list in step with IsTokenSoftToken, which repeats these three values and
            // adds Desktop.
            return
                deviceType == DeviceTypesEnum.SyleLioAuthenticatorMobile ||
                deviceType == DeviceTypesEnum.GoogleAuthenticator ||
                deviceType == DeviceTypesEnum.NymiBand;
        }

        /// <summary>
        /// Check whether device is a soft token (Mobile, Desktop)
        /// </summary>
        public static bool IsTokenSoftToken(
                this DeviceTypesEnum deviceType
            )
        {
            // For example, NymiBand gives true here and in IsTokenMobileToken, while Desktop gives
            // true here only.
            return
                deviceType == DeviceTypesEnum.SyleLioAuthenticatorMobile ||
                deviceType == DeviceTypesEnum.GoogleAuthenticator ||
                deviceType == DeviceTypesEnum.Desktop ||
                deviceType == DeviceTypesEnum.NymiBand;
        }

        /// <summary>
        /// Check whether device is Virtual Token (SMS OR Voice Call)
        /// </summary>
        public static bool IsTokenVirtualMobileToken(
                this DeviceTypesEnum deviceType
            )
        {

            // CellPhoneVoiceNoOTP counts as virtual alongside SMS and voice, so this check cannot
            // tell the two voice values apart.
            switch (deviceType)
            {
                case DeviceTypesEnum.CellPhoneSMS:
                case DeviceTypesEnum.CellPhoneVoice:
                case DeviceTypesEnum.CellPhoneVoiceNoOTP:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region Alias

        public static bool IsTokenDesktopToken(
                this TableDevice device
            )
        {
            // The cast does no range check, so a stored number with no enum member reaches the
            // enum method and falls through to false.
            return ((DeviceTypesEnum)device.DeviceType).IsTokenDesktopToken();
        }

        public static bool IsTokenHardToken(
                this TableDevice device
            )
        {
            return ((DeviceTypesEnum)device.DeviceType).IsTokenHardToken();
        }

        public static bool IsTokenFidoKeyRing(
                this TableDevice device
            )
        {
            return ((DeviceTypesEnum)device.DeviceType).IsTokenFidoKeyRing();
        }


        public static bool IsTokenMobileToken(
                this TableDevice device
            )
        {
            return ((DeviceTypesEnum)device.DeviceType).IsTokenMobileToken();
        }

        public static bool IsTokenSoftToken(
                this TableDevice device
            )
        {
            return ((DeviceTypesEnum)device.DeviceType).IsTokenSoftToken();
        }

        public static bool IsTokenVirtualMobileToken(
                this TableDevice device
            )
        {
            return ((DeviceTypesEnum)device.DeviceType).IsTokenVirtualMobileToken();
        }

        #endregion
    }
}
