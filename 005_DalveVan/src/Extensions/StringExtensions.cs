using System;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using DalveVan.Enums;

namespace DalveVan.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Accepts an enum member name, e.g. "PushVoice" gives "PUSH VOICE"; any text that does not
        /// parse is returned as it is.
        /// </summary>
        public static string ConvertPushDeliveryMethodToString(this string deliveryMethodIn)
        {
            try
            {
                // Enum.Parse also accepts numeric text, so "99" parses even without a matching
                // member and then shows as "UNKNOWN".
                var dm = (SendPushMessageDeliveryMethod)Enum.Parse(typeof(SendPushMessageDeliveryMethod), deliveryMethodIn);
                return dm.ConvertPushDeliveryMethodToString();
            }
            catch (Exception)
            {
                return deliveryMethodIn;
            }
        }

        /// <summary>
        /// Returns -1 both for empty input and for text that is not a valid short, so -1 cannot be
        /// told apart from a real -1.
        /// </summary>
        public static short ConvertToInt16(this string value)
        {
            short id = -1;
            if (value.IsNullOrEmpty())
            {
                return id;
            }

            // Returns the id when done or -1 when error
            if (!Int16.TryParse(value, out id))
            {
                return -1;
            }

            return id;
        }

        /// <summary>
        /// Creates a Zero Padded string.
        /// </summary>
        /// <param name="value">The value to Zero Padded.</param>
        /// <param name="length">The length to make.</param>
        /// <returns>
        /// A Zero Padded string.
        /// </returns>
        public static string CreateZeroPaddedString(this string value, int length)
        {
            // instead of throwing an error, just return the original value
            if (value.Length >= length)
            {
                return value;
            }

            return value.PadLeft(length, '0');
        }

        /// <summary>
        /// Reads the string as decimal and gives 16 upper-case hex digits, e.g. "255" gives
        /// "00000000000000FF". BitConverter is little-endian on these platforms, so the reverse
        /// puts the most significant byte first.
        /// </summary>
        public static string DecToHex(this string value)
        {
            string sHex = string.Empty;
            if (value.Length == 0)
            {
                return sHex;
            }

            // Non-decimal text throws FormatException, and a value above ulong.MaxValue throws
            // OverflowException.
            sHex = BitConverter.GetBytes(Convert.ToUInt64(value, 10)).Reverse().ToHex().PadLeft(16, '0').ToUpper();

            return sHex;
        }

        public static byte[] FromBase64ForUrl(this string base64ForUrlInput)
        {
            // Restores the '=' padding removed by ToBase64ForUrl, e.g. length 6 needs 2 pad chars.
            // A length of 4n+1 still fails to decode.
            int padChars = (base64ForUrlInput.Length % 4 == 0) ? 0 : (4 - base64ForUrlInput.Length % 4);
            StringBuilder sb = new StringBuilder(base64ForUrlInput, base64ForUrlInput.Length + padChars);
            sb.Append(string.Empty.PadRight(padChars, '='));
            sb.Replace('-', '+').Replace('_', '/');
            return System.Convert.FromBase64String(sb.ToString());
        }

        public static string FromUrlBase64(this string value)
        {
            // ASCII decoding turns bytes above 127 into '?', so only ASCII text round-trips.
            return Encoding.ASCII.GetString(value.FromBase64ForUrl());
        }

        /// <summary>
        /// returns an ID from the string.
        /// </summary>
        /// <param name="value">sort key.</param>
        /// <returns>
        /// int
        /// </returns>
        public static int ConvertIdToInt32(this string value)
        {
            // -1 marks both empty input and unparsable input.
            int id = -1;
            if (value.IsNullOrEmpty())
            {
                return id;
            }

            // Returns the id when done or -1 when error
            if (!int.TryParse(value, out id))
            {
                return -1;
            }

            return id;
        }

        /// <summary>
        /// Format grid body so that it is JScript friendly.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string FormatDataForJScript(this string value)
        {
            // Newlines become spaces while carriage returns and tabs are escaped. Double quotes
            // are not escaped, so the result is only for single-quoted script strings.
            return value.Replace("\\", "\\\\").Replace("\n", " ").Replace("\t", "\\t").Replace("\r", "\\r").Replace("'", "\\'");
        }

        /// <summary>
        /// Gets the URL To Activate the device
        /// </summary>
        /// <param name="value">The token Id.</param>
        /// <returns>Abstract_url_item containing a Url</returns>
        public static string GetActivateUrl(this string value)
        {
            // An empty setting returns error text in place of a URL, so callers cannot tell a
            // failure from a link without checking the text.
            string strUrl = DalveVan.Configuration.SyleLioConfiguration.ActivateDeviceUrl;

            if (strUrl.IsNullOrEmpty())
            {
                return "Cannot format login Url. ConfigurationManager.AppSettings[\"System.ActivateDeviceURL\"] is not set";
            }

            return strUrl + "?tokenId=" + HttpUtility.UrlEncode(value);
        }

        /// <summary>
        /// Gets System message.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System messages</returns>
        public static string GetSystemMessage(this string value)
        {
            string message;
            // A non-empty result string is returned in preference to the message text from the
            // lookup.
            var resultString = DalveVan.Util.GetSystemMessage("DalveVan.SyleLioMessages", value, out message);
            if (resultString.Length > 0)
            {
                return resultString;
            }

            return message;
        }

        /// <summary>
        /// Gets the user login URL.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>login url string</returns>
        public static string GetUserLoginUrl(this string value)
        {
            string strUrl = DalveVan.Configuration.SyleLioConfiguration.AuthorizationServerUrl;

            if (strUrl.IsNullOrEmpty())
            {
                return "Cannot format login Url. ConfigurationManager.AppSettings[\"Authorization.ServerURL\"] is not set";
            }

            return strUrl.Replace("/AuthServer/", "") + "?d=" + HttpUtility.UrlEncode(value);
        }

        /// <summary>
        /// Html decode
        /// </summary>
        /// <param name="value">The html decode.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string HtmlDecode(this string value)
        {
           return  HttpUtility.HtmlDecode(value);
        }

        /// <summary>
        /// HTML encode
        /// </summary>
        /// <param name="value">The string to encode.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string HtmlEncode(this string value)
        {
            return HttpUtility.HtmlEncode(value);
        }

        /// <summary>
        /// URL encode;  URLEncodes the specified string with the specified encoding.
        /// </summary>
        /// <param name="value">The string to encode.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string HtmlUrlEncode(this string value, Encoding encoding = null)
        {
            // A null encoding defaults to UTF-8.
            return HttpUtility.UrlEncode(value, encoding ?? Encoding.UTF8);
        }

        /// <summary>
        /// returns true if the email address provided is valid.
        /// </summary>
        /// <param name="value">The string to check for a valid email address.</param>
        /// <returns>
        /// <c>true</c> if [is valid email] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEmailValid(this string value)
        {
            if (value.IsNullOrEmpty())
            {
                return false;
            }

            // Only ASCII letters are accepted, and each domain label is 1 to 63 characters. A bare
            // host such as "a@b" passes because a dot is not required.
            return Regex.IsMatch(value, @"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$");
        }

        /// <summary>
        /// Determines whether [is qr code message body place holder present] [the specified value].
        /// </summary>
        /// <param name="value">The message body.</param>
        /// <returns>
        ///   <c>true</c> if [is qr code message body place holder present] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsQrCodeMessageBodyPlaceHolderPresent(this string value)
        {
            // check for both % and <> types of placeholders tags
            if (value.IndexOf("%qrcode%", StringComparison.Ordinal) != -1)
            {
                return true;
            }

            return value.IndexOf("<qrcode/>", StringComparison.Ordinal) != -1;
        }

        /// <summary>
        /// Determines whether [is base32 token key message body place holder present] [the specified value].
        /// </summary>
        /// <param name="value">The message body.</param>
        /// <returns>
        ///   <c>true</c> if [is base32 token key message body place holder present] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsBase32TokenKeyMessageBodyPlaceHolderPresent(this string value)
        {
            // check for both % and <> types of placeholders tags
            if (value.IndexOf("%tokenkey%", StringComparison.Ordinal) != -1)
            {
                return true;
            }

            return value.IndexOf("<tokenkey/>", StringComparison.Ordinal) != -1;
        }

        /// <summary>
        /// Determines whether [is token key message body place holder present] [the specified value].
        /// </summary>
        /// <param name="value">The message body.</param>
        /// <returns>
        ///   <c>true</c> if [is token key message body place holder present] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTokenKeyMessageBodyPlaceHolderPresent(this string value)
        {
            // check for both % and <> types of placeholders tags
            if (value.IndexOf("%tokenkey%", StringComparison.Ordinal) != -1)
            {
                return true;
            }

            return value.IndexOf("<tokenkey/>", StringComparison.Ordinal) != -1;
        }

        /// <summary>
        /// Determines whether the specified value is either null or empty.
        /// </summary>
        /// <param name="value">The string value.</param>
        /// <returns>
        /// <c>true</c> if the specified value is either null or empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Determines whether [is password strong] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if [is password strong] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPasswordStrong(this string value)
        {
            // the following regex means the master pin needs to be at
            // least 15 characters, with a lowercase, an uppercase and a digit
            return Regex.IsMatch(value, "^.*(?=.{15,})(?=.*\\d)(?=.*[a-z])(?=.*[A-Z]).*$");
        }

        /// <summary>
        /// Determines whether [is string an int].
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <returns>
        /// <c>true</c> if [is string an int] [the specified input string]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsStringAnInt(this string input)
        {
            // char.IsDigit accepts Unicode digits, and there is no length limit, so a true result
            // does not mean int.Parse will succeed.
            return !string.IsNullOrEmpty(input) && input.All(char.IsDigit);
        }

        /// <summary>
        /// Determines whether [is valid long].
        /// </summary>
        /// <param name="value">The string value.</param>
        /// <returns>
        /// <c>true</c> if [is valid long] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidLong(this string value)
        {
            long result;
            return long.TryParse(value, out result);
        }

        /// <summary>
        /// Determines whether [is valid SQL string] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if [is valid SQL string] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidSqlString(this string value)
        {
            // return false if we find bad characters in the given string
            return value.IndexOfAny(new[] { '\'', ';' }) == -1;
        }

        /// <summary>
        /// Determines whether [is valid SQL string raw] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if [is valid SQL string raw] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidSqlStringRaw(this string value)
        {
            string sqlString = value.ToUpper();
            return !sqlString.Contains("SELECT") && !sqlString.Contains("INSERT") && !sqlString.Contains("UPDATE") && !sqlString.Contains("DELETE") && !sqlString.Contains("CREATE");
        }

        /// <summary>
        /// Javascripts the string encode.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string JavaScriptStringEncode(this string value)
        {
            return HttpUtility.JavaScriptStringEncode(value);
        }

        /// <summary>
        /// Converts the given string to mask with the specified characters as not masked
        /// </summary>
        /// <param name="value">Given value</param>
        /// <param name="charToShow">Number of unmasked chars</param>
        /// <param name="maskChar">The maskchar.</param>
        /// <returns>
        /// Masked string
        /// </returns>
        public static string Mask(this string value, int charToShow, char maskChar)
        {
            if (value.IsNullOrEmpty())
            {
                return null;
            }

            StringBuilder result = new StringBuilder(value.Length);
            // charToShow now holds the number of leading characters to mask, e.g. "123456789" with
            // 4 shown masks 5 and gives "*****6789".
            charToShow = value.Length - charToShow;

            // if charToShow is zero or lesser return original string
            if (charToShow <= 0)
            {
                // When the string is no longer than the count to show, it is returned unmasked.
                return value;
            }

            for (int step = 0; step < value.Length; step++)
            {
                result.Append(step < charToShow ? maskChar : value[step]);
            }

            return result.ToString();
        }

        /// <summary>
        /// Removes the extension.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string RemoveExtension(this string value)
        {
            int pos = value.LastIndexOf('.');
            // A dot at position 0 is treated as part of the name, so ".config" stays the same;
            // "a.b.c" becomes "a.b".
            if (pos == -1 || pos == 0)
            {
                return value;
            }

            return value.Substring(0, pos);
        }

        /// <summary>
        /// Removes the embedded string from the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startTag">The start tag.</param>
        /// <param name="endTag">The end tag.</param>
        /// <returns></returns>
        public static string RemoveMessageBodySection(this string value, string startTag, string endTag)
        {
            try
            {
                int iFoundStart = value.IndexOf(startTag, StringComparison.Ordinal);

                if (iFoundStart == -1)
                {
                    return value;
                }

                // Finds the first end tag anywhere, even before the start tag; a negative length
                // then throws inside Remove and the original value is returned.
                int iFoundEnd = value.IndexOf(endTag, StringComparison.Ordinal);

                if (iFoundEnd == -1)
                {
                    return value;
                }

                // The length covers the end tag too, so "x[s]y[e]z" with tags "[s]" and "[e]"
                // gives "xz". Only the first section is removed.
                int index = iFoundEnd - iFoundStart + endTag.Length;
                return value.Remove(iFoundStart, index);
            }
            catch (Exception)
            {
                return value;
            }
        }

        /// <summary>
        /// Strips the invalid character from the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string StripInvalidChars(this string value)
        {
            return value.Replace("'", string.Empty).Replace(" ", string.Empty);
        }

        /// <summary>
        /// Converts the string to a Base 64 string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string ToBase64(this string value)
        {
            // ASCII encoding turns characters above 127 into '?', so non-ASCII text does not
            // round-trip.
            return Convert.ToBase64String(new ASCIIEncoding().GetBytes(value));
        }

        /// <summary>
        /// Converts a string to a Boolean value based on rules outlined in ToInt32
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// bool
        /// </returns>
        public static bool ToBoolean(this string value)
        {
            // Only numeric text works: "1" or "5" gives true, "0" gives false, and "true" throws
            // FormatException.
            return !value.IsNullOrEmpty() && Convert.ToBoolean(value.ToInt32());
        }

        /// <summary>
        /// Converts a string of HEX digits to a byte array
        /// </summary>
        /// <param name="value">The string to convert</param>
        /// <returns>A byte array</returns>
        public static byte[] ToByte(this string value)
        {
            if (value == null)
            {
                return null;
            }

            // An odd-length string silently drops the last character; non-hex pairs throw
            // FormatException.
            byte[] bb = new byte[value.Length / 2];
            // ReSharper disable once LoopCanBeConvertedToQuery
            for (int i = 0; i < value.Length / 2; i++)
            {
                bb[i] = Convert.ToByte(value.Substring(2 * i, 2), 16);
            }

            return bb;
        }

        /// <summary>
        /// Converts a string to a short
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// short
        /// </returns>
        public static short ToInt16(this string value)
        {
            // Empty gives 0, but invalid text throws, unlike ConvertToInt16, which returns -1.
            return value.IsNullOrEmpty() ? (short)0 : Convert.ToInt16(value);
        }

        /// <summary>
        /// Converts a string to an int
        /// </summary>
        /// <param name="value">The string containing a number.</param>
        /// <returns>
        /// int
        /// </returns>
        public static int ToInt32(this string value)
        {
            return value.IsNullOrEmpty() ? 0 : Convert.ToInt32(value);
        }

        /// <summary>
        /// Converts a string to an unsigned 32-bit integer
        /// </summary>
        /// <param name="value">The string containing a number.</param>
        /// <returns>The unsigned 32-bit integer</returns>
        public static uint ToUInt32(this string value)
        {
            return value.IsNullOrEmpty() ? 0 : Convert.ToUInt32(value);
        }

        /// <summary>
        /// Converts a string to a 64 bit integer
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// long
        /// </returns>
        public static long ToInt64(this string value)
        {
            return value.IsNullOrEmpty() ? 0 : Convert.ToInt64(value);
        }

        /// <summary>
        /// Converts a string to the MD5 hash of itself
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// byte array
        /// </returns>
        public static byte[] ToMd5Hash(this string value)
        {
            byte[] sourceBytes = Encoding.UTF8.GetBytes(value);

            using (var md5 = MD5.Create()) return md5.ComputeHash(sourceBytes);
        }

        /// <summary>
        /// Converts a notification transport name to a notification transport enum.
        /// </summary>
        /// <param name="value">notification transport as a string.</param>
        /// <returns>NotificationTransportEnum.</returns>
        public static NotificationTransportEnum ToNotificationTransport(this string value)
        {
            if (value.IsNullOrEmpty())
            {
                return NotificationTransportEnum.None;
            }

            try
            {
                // Case-sensitive, and numeric text parses to an enum value even if no member has
                // that number.
                return (NotificationTransportEnum)Enum.Parse(typeof(NotificationTransportEnum), value);
            }
            catch (Exception)
            {
                return NotificationTransportEnum.None;
            }
        }

        /// <summary>
        /// Converts an object to a string
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string ToString(this object value)
        {
            // Instance ToString always wins over this extension in normal call syntax, so it only
            // runs when called as StringExtensions.ToString(value).
            return value.IsDBNull() ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Converts the string to a base 64 url encoded string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string ToUrlBase64(this string value)
        {
            return new ASCIIEncoding().GetBytes(value).ToBase64ForUrl();
        }

        /// <summary>
        /// Updates the message body place holder with the given value.
        /// </summary>
        /// <param name="bodyIn">The message body.</param>
        /// <param name="placeholderName">Name of the token key placeholder.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string UpdateMessageBodyPlaceHolder(this string bodyIn, string placeholderName, string value)
        {
            // Replaces every occurrence of both tag styles, case-sensitively; a null value removes
            // the tags.
            return bodyIn
                .Replace("<" + placeholderName + "/>", value)
                .Replace("%" + placeholderName + "%", value);
        }

        /// <summary>
        /// Urls the encode.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>string</returns>
        public static string UrlEncode(this string value)
        {
            return HttpUtility.UrlEncode(value);
        }
    }
}
