/*
 * Three fixed permission sets, each a superset of the one before. The mobile push app set holds
 * the two app push permissions, the push set adds SMS and voice, and the validate OTP set adds
 * ValidateOtp to all four push permissions.
 */
using DalveVan.Enums;

namespace DalveVan.Extensions
{
    public static class ApiPermissionsExtensions
    {

        #region Other Emphemeral Fields

        public static readonly ApiPermissionsEnum[] ImpliedPermissionsForMobilePushAppOnly = new ApiPermissionsEnum[] {
                    ApiPermissionsEnum.SendPushApp,
                    ApiPermissionsEnum.SendPushU2FApp
                };

        /// <summary>
        /// Keep this list in step with the validate OTP set below, which repeats all four of these
        /// entries.
        /// </summary>
        public static ApiPermissionsEnum[] ImpliedPermissionsForPush = new ApiPermissionsEnum[] {
                    ApiPermissionsEnum.SendPushApp,
                    ApiPermissionsEnum.SendPushSms,
                    ApiPermissionsEnum.SendPushU2FApp,
                    ApiPermissionsEnum.SendPushVoice
                };

        public static readonly ApiPermissionsEnum[] ImpliedPermissionsForValidateOtp = new ApiPermissionsEnum[] {
                    ApiPermissionsEnum.SendPushApp,
                    ApiPermissionsEnum.SendPushSms,
                    ApiPermissionsEnum.SendPushU2FApp,
                    ApiPermissionsEnum.SendPushVoice,
                    ApiPermissionsEnum.ValidateOtp
                };

        #endregion
    }
}
