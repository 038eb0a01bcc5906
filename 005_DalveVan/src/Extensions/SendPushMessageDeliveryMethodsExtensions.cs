using DalveVan.Enums;

namespace DalveVan.Extensions
{
    /// <summary>
    /// The Send Push Message Delivery Methods extensions class for any SendPushMessageDeliveryMethod variable.
    /// </summary>
    public static class SendPushMessageDeliveryMethodsExtensions
    {
        /// <summary>
        /// Converts the push delivery method to a 'nice' string.
        /// </summary>
        /// <param name="deliveryMethod">The push delivery method.</param>
        /// <param name="isThisFido2Push">if set to true, then this is a FIDO push.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string ConvertPushDeliveryMethodToString(this SendPushMessageDeliveryMethod deliveryMethod, bool isThisFido2Push = false)
        {
            // The FIDO2 flag only changes the app-question label; the SMS and voice labels ignore
            // it.
            switch (deliveryMethod)
            {
                case SendPushMessageDeliveryMethod.PushSmsQuestion:
                    return "PUSH SMS";
                case SendPushMessageDeliveryMethod.PushVoice:
                    return "PUSH VOICE";
                case SendPushMessageDeliveryMethod.PushAppQuestion:
                    return isThisFido2Push ? "FIDO2 APP QUESTION" : "APP QUESTION";
                default:
                    return "UNKNOWN";
            }
        }
    }
}
