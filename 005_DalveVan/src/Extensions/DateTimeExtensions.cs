/*
 * Moves DateTime values between a named time zone and the server's local zone, computes week and
 * month start dates from the server clock, and turns database values into dates. Both zone
 * conversions swallow every exception and return the input unchanged, so a bad zone id raises no
 * error.
 */
using System;

namespace DalveVan.Extensions
{
    public static class DateTimeExtensions
    {
        public static DateTime ConvertLocalTimeToServerTime(this DateTime value, string localTimeZoneId)
        {

            var dt = value;
            try
            {

                // An unknown or null id throws here and is caught below, leaving dt equal to the
                // input.
                var tZone = TimeZoneInfo.FindSystemTimeZoneById(localTimeZoneId);
                dt = TimeZoneInfo.ConvertTime(value, tZone, TimeZoneInfo.Local);
            }
            catch { }
            return dt;
        }

        public static DateTime ConvertServerTimeToLocalTime(this DateTime value, string browserTimeZoneId)
        {

            var dt = value;
            try
            {
                // The source zone comes from the value's Kind, not from a parameter.
                dt = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(value, browserTimeZoneId);
            }
            catch { }
            return dt;
        }

        public static DateTime GetStartOfWeekDate()
        {

            DateTime sToday = DateTime.Now;
            int iDayOfWeek = (int)sToday.DayOfWeek;
            // Renumbers days so Monday is 0 and Sunday is 6. A Wednesday (3) becomes 2 and steps
            // back two days, and a Sunday steps back six.
            if (iDayOfWeek == (int)DayOfWeek.Sunday)
            {
                iDayOfWeek = 6; //sunday
            }
            else
            {
                iDayOfWeek--; //Monday = 0
            }

            DateTime sStart = sToday.AddDays(-iDayOfWeek);

            return new DateTime(sStart.Year, sStart.Month, sStart.Day);
        }

        public static DateTime GetStartOfMonthDate()
        {

            DateTime sToday = DateTime.Now;

            return new DateTime(sToday.Year, sToday.Month, 1);
        }

        /// <summary>
        /// The same date at 23:59:59.
        /// </summary>
        public static DateTime ForceTimeToEndOfDay(this DateTime value)
        {
            // Midnight of the next day minus one second; on the last day DateTime allows, AddDays
            // throws.
            return value.Date.AddDays(1).AddSeconds(-1);
        }

        public static DateTime ToDateTime(this object value)
        {
            // A database null gives MinValue here but null in ToNullableDateTime. Other values are
            // parsed from their string form with the current culture and throw FormatException if
            // unparsable.
            if (value.IsDBNull()) return DateTime.MinValue;

            return Convert.ToDateTime(value.ToString());
        }

        public static DateTime? ToNullableDateTime(this object value)
        {
            if (value.IsDBNull()) return null;

            return Convert.ToDateTime(value.ToString());
        }
    }
}
