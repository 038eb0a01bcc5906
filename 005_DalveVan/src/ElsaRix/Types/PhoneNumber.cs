using System;
using PhoneNumbers;

namespace ElsaRix.Types
{
    /// <summary>
    /// A parsed telephone number (parsing and formatting by libphonenumber).
    /// </summary>
    public class PhoneNumber
    {
        private static readonly PhoneNumberUtil Util = PhoneNumberUtil.GetInstance();
        private readonly PhoneNumbers.PhoneNumber _number;

        private PhoneNumber(PhoneNumbers.PhoneNumber number)
        {
            _number = number;
        }

        /// <summary>"+15551234567".</summary>
        public string E164 => Util.Format(_number, PhoneNumberFormat.E164);

        /// <summary>International form for display, e.g. "+1 555-123-4567".</summary>
        public string Display => Util.Format(_number, PhoneNumberFormat.INTERNATIONAL);

        /// <summary>
        /// Parses a number; without a leading '+' it is read in the given region. Returns the number
        /// (null when it is not a valid number), the error text (null on success) and the trimmed input.
        /// </summary>
        public static (PhoneNumber pn, string error, string raw) TryCreate(string number, string region)
        {
            var raw = number?.Trim();
            if (string.IsNullOrEmpty(raw))
                return (null, "No phone number given", raw);
            try
            {
                var parsed = Util.Parse(raw, region);
                return Util.IsValidNumber(parsed)
                    ? (new PhoneNumber(parsed), null, raw)
                    : (null, "Invalid phone number: " + raw, raw);
            }
            catch (NumberParseException ex)
            {
                return (null, ex.Message, raw);
            }
        }

        /// <summary>Parses a stored E.164 number; null when it is empty or not a valid number.</summary>
        public static PhoneNumber FromE164(string e164)
        {
            return TryCreate(e164, null).pn;
        }
    }
}
