using System;
using System.Data;
using DalveVan.Database;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.Services.Dashboard
{
    /// <summary>
    /// Represents the authentications dashboard item rule.
    /// </summary>
    public class AuthenticationsDashboardItemRule : DashboardItemRule, IDashboardItemRule
    {
        /// <summary>
        /// Checks whether the current rule applies to the specified dashboard item.
        /// </summary>
        /// <param name="dashboardItem">The dashboard item.</param>
        /// <returns>Returns <b>true</b> if the rule applies to the specified dashboard item.
        /// Otherwise, returns <b>false</b>.</returns>
        public bool Applies(DashboardItem dashboardItem)
        {
            return dashboardItem == DashboardItem.Authentications;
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
            // startDate and endDate are ignored; the figures always cover the current week and
            // month, with both boundaries shifted into the caller's time zone.
            var interfacePartnerUserAudit = new Database.InterfacePartnerUserAudit();
            // Boundaries come from server time and are then converted to the given zone, so
            // timeZone must be a value that ConvertServerTimeToLocalTime accepts.
            var startOfWeek = DateTimeExtensions.GetStartOfWeekDate().ConvertServerTimeToLocalTime(timeZone);
            var startOfMonth = DateTimeExtensions.GetStartOfMonthDate().ConvertServerTimeToLocalTime(timeZone);
            return interfacePartnerUserAudit.GetAuthentications(partnerId, startOfWeek, startOfMonth);
        }
    }
}
