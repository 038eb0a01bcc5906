using System;
using System.Data;

namespace DalveVan.Extensions
{
    /// <summary>
    /// The int extensions class provides class object extensions for working with integers.
    /// </summary>
    public static class IntExtensions
    {
        /// <summary>
        /// Converts a short to a Boolean.
        /// </summary>
        /// <param name="value">The short value.</param>
        /// <returns>bool</returns>
        public static bool ToBoolean(this short value)
        {
            // Round-trips through text, so any value other than 1 (including -1 or 2) gives false.
            return value.ToString().ToInt16() == 1;
        }

        /// <summary>
        /// Converts to boolean.
        /// NOTE: this works for numeric and Boolean fields
        /// </summary>
        public static bool ToBoolean(this object value)
        {
            // DBNull reads as false rather than throwing, so a NULL database column behaves like
            // an unset flag.
            if (value.IsDBNull())
            {
                return false;
            }

            if (value is bool)
            {
                return (bool)value;
            }
            // Any other object is compared by its lower-cased text, so only "1" and "true" give
            // true; "0", "y" or "yes" give false.
            var s = value.ToString().ToLower();
            return s == "1" || s == "true";
        }

        /// <summary>
        /// Converts to null boolean.
        /// NOTE: this works for numeric and Boolean fields so 'C' comes back as false.
        /// </summary>
        public static bool? ToNullableBool(this object value)
        {
            if (value.IsDBNull())
            {
                return null;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            // Unlike DBNull, any non-null value that is not "1" or "true" gives false, never null.
            var s = value.ToString().ToLower();
            return s == "1" || s == "true";
        }

        /// <summary>
        /// Converts to int16.
        /// </summary>
        public static short ToInt16(this object value)
        {
            // DBNull becomes 0; a non-numeric value still throws from the string conversion.
            return value.IsDBNull() ? (short)0 : value.ToString().ToInt16();
        }

        /// <summary>
        /// Converts to int32.
        /// </summary>
        public static int ToInt32(this object value)
        {
            return value.IsDBNull() ? 0 : value.ToString().ToInt32();
        }

        /// <summary>
        /// Converts to unsiged int32.
        /// </summary>
        public static uint ToUInt32(this object value)
        {
            // A negative value throws OverflowException from the string conversion rather than
            // wrapping.
            return value.IsDBNull() ? 0 : value.ToString().ToUInt32();
        }

        /// <summary>
        /// Converts to an int.
        /// </summary>
        public static int? ToNullableInt(this object value)
        {
            // Only DBNull yields null; an empty string becomes 0 through the string conversion.
            return value.IsDBNull() ? (int?)null : value.ToString().ToInt32();
        }

        /// <summary>
        /// Converts to an short.
        /// </summary>
        public static short? ToNullableInt16(this object value)
        {
            return value.IsDBNull() ? (short?)null : value.ToString().ToInt16();
        }
    }
}
