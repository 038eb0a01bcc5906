using System;
using System.Data;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.Services.Dashboard
{
    /// <summary>
    /// Represents the users dashboard item rule. Implements <see cref = "IDashboardItemRule"/>.
    /// </summary>
    /// <seealso cref="IDashboardItemRule"/>
    public class UsersDashboardItemRule : DashboardItemRule, IDashboardItemRule
    {
        /// <summary>
        /// Checks whether the current rule applies to the specified dashboard item.
        /// </summary>
        /// <param name="dashboardItem">The dashboard item.</param>
        /// <returns>Returns <b>true</b> if the rule applies to the specified dashboard item.
        /// Otherwise, returns <b>false</b>.</returns>
        public bool Applies(DashboardItem dashboardItem)
        {
            return dashboardItem == DashboardItem.Users;
        }

        /// <summary>
        /// Gets the <see cref = "DataSet"/> based on the current rule for the specified dashboard item.
        /// </summary>
        /// <param name="partnerId">The partner identifier.</param>
        /// <param name="timeZone">The time zone.</param>
        /// <param name="startDate">The specified start date.</param>
        /// <param name="endDate">The specified end date.</param>
        /// <returns>
        /// Returns a <see cref = "DataSet"/> based on the current rule for the specified dashboard item.
        /// </returns>
        public DataSet GetDataSet(int partnerId, string timeZone, DateTime? startDate = null, DateTime? endDate = null)
        {
            // The date arguments are ignored; user counts use the start of the current week and
            // month, taken from server time and converted to timeZone.
            var interfacePartnerUser = new Database.InterfacePartnerUser();
            var startOfWeek = DateTimeExtensions.GetStartOfWeekDate().ConvertServerTimeToLocalTime(timeZone);
            var startOfMonth = DateTimeExtensions.GetStartOfMonthDate().ConvertServerTimeToLocalTime(timeZone);
            return interfacePartnerUser.GetUserCounts(partnerId, startOfWeek, startOfMonth);
        }
    }
}
