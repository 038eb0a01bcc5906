using System;
using System.Data;
using System.Data.Common;

namespace DalveVan.Extensions
{
    /// <summary>
    /// Provides extention methods for working with database data rows
    /// </summary>
    public static class DataRowExtensions
    {
        /// <summary>
        /// Gets the value of a column as a <see cref="System.Int32" />.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="value">The name (Header) of the column.</param>
        public static int GetInt32(this DataRow dataRow, string value)
        {
            // Direct cast, so the column must hold an Int32; a smallint or bigint column throws
            // InvalidCastException. A missing column throws from the indexer.
            return dataRow[value] == DBNull.Value ? 0 : (int)dataRow[value];
        }

        /// <summary>
        /// Returns the nullable of the int32.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="value">The value.</param>
        ///   <returns>
        /// A <see cref="System.Int32" /> that represents this instance.
        /// </returns>
        public static int? GetInt32Nullable(this DataRow dataRow, string value)
        {
            return dataRow[value] == DBNull.Value ? null : (int?)dataRow[value];
        }

        /// <summary>
        /// Gets the value of a column as a <see cref="System.String" />.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="value">The name (Header) of the column.</param>
        ///   <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public static string GetString(this DataRow dataRow, string value)
        {
            // A non-string column type throws InvalidCastException rather than being converted.
            return dataRow[value] == DBNull.Value ? null : (string)dataRow[value];
        }

        /// <summary>
        /// Gets the value of a column as a DateTime.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="value">The name (Header) of the column.</param>
        ///   <returns>
        /// A <see cref="System.DateTime" /> that represents this instance.
        /// </returns>
        public static DateTime? GetDateTime(this DataRow dataRow, string value)
        {
            // Goes through ToString and DateTime.Parse using the current culture, so a stored
            // DateTime becomes text and is read back.
            return dataRow[value] == DBNull.Value ? null : (DateTime?)DateTime.Parse(dataRow[value].ToString());
        }
    }
}
