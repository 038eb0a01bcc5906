using System;
using System.Data;
using DalveVan.Database;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.Services.Dashboard
{
    /// <summary>
    /// Represents the system alerts dashboard item rule. Implements <see cref = "IDashboardItemRule"/>.
    /// </summary>
    /// <seealso cref="IDashboardItemRule"/>
    public class SystemAlertsDashboardItemRule : DashboardItemRule, IDashboardItemRule
    {
        /// <summary>
        /// Checks whether the current rule applies to the specified dashboard item.
        /// </summary>
        /// <param name="dashboardItem">The dashboard item.</param>
        /// <returns>Returns <b>true</b> if the rule applies to the specified dashboard item.
        /// Otherwise, returns <b>false</b>.</returns>
        public bool Applies(DashboardItem dashboardItem)
        {
            return dashboardItem == DashboardItem.SystemAlerts;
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
            // The date range arguments are ignored; the figures use the current week and month and
            // the current time, all converted to the caller's time zone.
            var interfacePartnerUserAudit = new Database.InterfacePartnerUserAudit();
            var startOfWeek = DateTimeExtensions.GetStartOfWeekDate().ConvertServerTimeToLocalTime(timeZone);
            var startOfMonth = DateTimeExtensions.GetStartOfMonthDate().ConvertServerTimeToLocalTime(timeZone);
            // The current moment goes through the same conversion as the week and month
            // boundaries, so all three values the query receives are in one time zone.
            var now = DateTime.Now.ConvertServerTimeToLocalTime(timeZone);
            return interfacePartnerUserAudit.GetSystemAlerts(partnerId, startOfWeek, startOfMonth, now);
        }
    }
}
