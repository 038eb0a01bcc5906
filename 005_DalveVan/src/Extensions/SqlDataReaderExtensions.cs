using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace DalveVan.Extensions
{
    /// <summary>
    /// The SQL data reader extensions' class provides class object extensions for a <see cref="SqlDataReader" />.
    /// </summary>
    public static class SqlDataReaderExtensions
    {
        /// <summary>
        /// Determines whether the value is DBNull.
        /// </summary>
        /// <param name="value">The value.</param>
        public static bool IsDBNull(this object value)
        {
            // Also accepts null, which is not DBNull, so the callers then call ToString on it and
            // throw.
            return Convert.IsDBNull(value);
        }

        /// <summary>
        /// Returns a null string if the object value is DBNull
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.String</returns>
        public static string ToNullableString(this object value)
        {
            // Trims the text, which removes the right padding that fixed-width char columns
            // return.
            return value.IsDBNull() ? null : value.ToString().Trim();
        }

        /// <summary>
        /// Converts a value into a SqlDateTime.
        /// </summary>
        /// <param name="value">The value (as a string).</param>
        /// <returns><see cref="SqlDateTime"/></returns>
        public static SqlDateTime ToSqlDateTime(this object value)
        {
            // Parsing uses the current culture. A date before 1753 throws on the SqlDateTime
            // conversion.
            return value.IsDBNull() ? SqlDateTime.Null : (SqlDateTime)DateTime.Parse(value.ToString());
        }

        /// <summary>
        /// Converts a value into a SqlString.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><see cref="SqlString"/></returns>
        /// <remarks>
        /// Returns System.Data.SqlTypes.SqlString.Null if the object value is DBNull.
        /// </remarks>
        public static SqlString ToSqlString(this object value)
        {
            return value.IsDBNull() ? SqlString.Null : (SqlString)value.ToString();
        }

        /// <summary>
        /// Gets the VALUE for the given column name. If the column does not exist or is NULL, the defaultValue is returned
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="reader">The reader.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static T GetValueOrDefault<T>(this SqlDataReader reader, string columnName, T defaultValue = default(T))
        {
            // Only a missing column is caught; a type conversion error still throws to the caller.
            try
            {
                var index = reader.GetOrdinal(columnName);
                if(reader.IsDBNull(index))
                    return defaultValue;

                var val = reader.GetValue(index);
                var type = typeof(T);
                // Nullable<T> is unwrapped so int? and bool? columns use the same conversions as
                // int and bool.
                var underlyingType = Nullable.GetUnderlyingType(type) ?? type;
                if(underlyingType == typeof(bool))
                    return (T)(object)Convert.ToBoolean(val);
                if(underlyingType == typeof(int))
                    return (T)(object)Convert.ToInt32(val);
                if(underlyingType == typeof(string))
                    return (T)(object)val.ToString().Trim();
                if(underlyingType == typeof(DateTime))
                    return (T)(object)Convert.ToDateTime(val);
                if (underlyingType == typeof(short))
                    return (T)(object)Convert.ToInt16(val);
                
                return (T)Convert.ChangeType(val, underlyingType);
            }
            catch(IndexOutOfRangeException)
            {
                // GetOrdinal threw an exception, so the column does not exist
                return defaultValue;
            }
        }
    }
}
