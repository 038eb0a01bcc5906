using System.Collections.Generic;

namespace DalveVan.Constants
{
    /// <summary>
    /// Items a user can place on the dashboard; Id is stored in [PartnerUserDashboard].[DashboardItemId].
    /// All returns the shared instances, so IsSelected set on them stays set.
    /// </summary>
    public sealed class DashboardItem
    {
        private DashboardItem(int id)
        {
            Id = id;
        }

        public int Id { get; }
        public bool IsSelected { get; set; }

        public static readonly DashboardItem Authentications = new DashboardItem(1);
        public static readonly DashboardItem SystemAlerts = new DashboardItem(2);
        public static readonly DashboardItem Tokens = new DashboardItem(3);
        public static readonly DashboardItem Users = new DashboardItem(4);
        public static readonly DashboardItem AuthenticationsByApiKeyAndIp = new DashboardItem(5);
        public static readonly DashboardItem AuthenticationsByDateRangeDaily = new DashboardItem(6);
        public static readonly DashboardItem AuthenticationsByDateRangeWeekly = new DashboardItem(7);
        public static readonly DashboardItem AuthenticationsByDateRangeMonthly = new DashboardItem(8);

        public static IEnumerable<DashboardItem> All { get; } = new[]
        {
            Authentications, SystemAlerts, Tokens, Users, AuthenticationsByApiKeyAndIp,
            AuthenticationsByDateRangeDaily, AuthenticationsByDateRangeWeekly, AuthenticationsByDateRangeMonthly
        };
    }

    /// <summary>
    /// How a dashboard item is drawn; Id is stored in [PartnerUserDashboard].[DashboardChartTypeId].
    /// </summary>
    public sealed class DashboardChartType
    {
        private DashboardChartType(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public static readonly DashboardChartType Grid = new DashboardChartType(1);
    }

    /// <summary>
    /// Status filter of the audit list.
    /// </summary>
    public sealed class AuthServerAuditStatus
    {
        private AuthServerAuditStatus(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public static readonly AuthServerAuditStatus OpenOnly = new AuthServerAuditStatus(1);
    }
}
