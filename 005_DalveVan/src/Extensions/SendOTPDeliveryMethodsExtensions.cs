/*
 * Maps send-OTP delivery methods to display labels and checks whether a list of configured method
 * names allows a requested push or send-OTP method. Both checks scan the string array in order and
 * return true at the first entry whose name matches the requested enum value, ignoring case; names
 * that pair with nothing are skipped.
 */
using System;
using DalveVan.Enums;

namespace DalveVan.Extensions
{
    /// <summary>
    /// The Send OTP (SMS) Delivery Methods extensions class for any SendOtpDeliveryMethod variable.
    /// </summary>
    public static class SendOTPDeliveryMethodsExtensions
    {
        /// <summary>
        /// Converts the SMS delivery method to a 'nice' string.
        /// </summary>
        /// <param name="deliveryMethod">The SMS delivery method.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string ConvertSmsDeliveryMethodToString(this SendOtpDeliveryMethod deliveryMethod)
        {
            // Only Sms, Email and Call get a label; any other value, including an undefined cast
            // integer, falls to "UNKNOWN".
            switch (deliveryMethod)
            {
                case SendOtpDeliveryMethod.Sms:
                    return "SMS CODE";
                case SendOtpDeliveryMethod.Email:
                    return "EMAIL CODE";
                case SendOtpDeliveryMethod.Call:
                    return "VOICE CALL CODE";
                default:
                    return "UNKNOWN";
            }
        }

        /// <summary>
        /// deliveryMethods and its entries must be non-null, since each entry is dereferenced; an
        /// empty array gives false.
        /// </summary>
        public static bool IsPushDeliveryMethodAllowed(string[] deliveryMethods, SendPushMessageDeliveryMethod deliveryMethodSearch)
        {
            foreach (string delM in deliveryMethods)
            {
                // Example: {"sendsms", "PushApp"} with PushAppQuestion skips the first entry and
                // returns true on the second.
                if (delM.Equals("PUSHAPP", StringComparison.OrdinalIgnoreCase) && deliveryMethodSearch == SendPushMessageDeliveryMethod.PushAppQuestion)
                {
                    return true;
                }

                if (delM.Equals("PUSHSMSQUESTION", StringComparison.OrdinalIgnoreCase) && deliveryMethodSearch == SendPushMessageDeliveryMethod.PushSmsQuestion)
                {
                    return true;
                }

                if (delM.Equals("PUSHVOICE", StringComparison.OrdinalIgnoreCase) && deliveryMethodSearch == SendPushMessageDeliveryMethod.PushVoice)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan as the push check but over SENDSMS, SENDEMAIL and SENDVOICE, so a push name
        /// never allows a send-OTP method.
        /// </summary>
        public static bool IsSendOtpDeliveryMethodAllowed(string[] deliveryMethods, SendOtpDeliveryMethod deliveryMethodSearch)
        {
            foreach (string delM in deliveryMethods)
            {
                if (delM.Equals("SENDSMS", StringComparison.OrdinalIgnoreCase) && deliveryMethodSearch == SendOtpDeliveryMethod.Sms)
                {
                    return true;
                }

                if (delM.Equals("SENDEMAIL", StringComparison.OrdinalIgnoreCase) && deliveryMethodSearch == SendOtpDeliveryMethod.Email)
                {
                    return true;
                }

                if (delM.Equals("SENDVOICE", StringComparison.OrdinalIgnoreCase) && deliveryMethodSearch == SendOtpDeliveryMethod.Call)
                {
                    return true;
                }
            }

            // Reached when the array is empty or no entry pairs with the requested method.
            return false;
        }
    }
}
