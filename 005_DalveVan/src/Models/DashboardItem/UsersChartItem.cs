/*
 * Reads partner user counts from the first row of the first table and lays them out as a grouped
 * bar chart with four groups: this week, last week, this month and totals. Each group holds an
 * enabled count followed by a disabled count, matching the two columns.
 */
using System.Data;
using System.Web;
using DalveVan.Extensions;

namespace DalveVan.Models.DashboardItem
{
    public class UsersChartItem : BarChartItem
    {
        public UsersChartItem(DataSet dataSet)
        {
            var enabledPartnerUserCountThisWeek = dataSet.Tables[0].Rows[0]["EnabledPartnerUserCountThisWeek"].ToInt32();
            var enabledPartnerUserCountLastWeek = dataSet.Tables[0].Rows[0]["EnabledPartnerUserCountLastWeek"].ToInt32();
            var enabledPartnerUserCountThisMonth = dataSet.Tables[0].Rows[0]["EnabledPartnerUserCountThisMonth"].ToInt32();
     
            var disabledPartnerUserCountThisWeek = dataSet.Tables[0].Rows[0]["DisabledPartnerUserCountThisWeek"].ToInt32();
            var disabledPartnerUserCountLastWeek = dataSet.Tables[0].Rows[0]["DisabledPartnerUserCountLastWeek"].ToInt32();
            var disabledPartnerUserCountThisMonth = dataSet.Tables[0].Rows[0]["DisabledPartnerUserCountThisMonth"].ToInt32();
     
            var partnerUserCount = dataSet.Tables[0].Rows[0]["PartnerUserCount"].ToInt32();
            var disabledPartnerUserCount = dataSet.Tables[0].Rows[0]["DisabledPartnerUserCount"].ToInt32();

            // The total counts are part of this check, so the chart still shows when every period
            // count is zero but users exist.
            HasData = enabledPartnerUserCountThisWeek > 0 || enabledPartnerUserCountLastWeek > 0 || enabledPartnerUserCountThisMonth > 0 || disabledPartnerUserCountThisWeek > 0 || disabledPartnerUserCountLastWeek > 0 || disabledPartnerUserCountThisMonth > 0 || partnerUserCount > 0 || disabledPartnerUserCount > 0;

            if (!HasData) return;

            AddColumn("DashboardColumnNewUsersGraph", "string");
            AddColumn("DashboardColumnDisabledUsersGraph", "string");

            // Rows are added in pairs under one label, enabled before disabled, and BarChartItem
            // merges each pair, so 4 and 1 this week give [This Week, 4, 1].
            AddRow("DashboardLabelThisWeek", enabledPartnerUserCountThisWeek);
            AddRow("DashboardLabelThisWeek", disabledPartnerUserCountThisWeek);
            
            AddRow("DashboardLabelLastWeek", enabledPartnerUserCountLastWeek);
            AddRow("DashboardLabelLastWeek", disabledPartnerUserCountLastWeek);
            
            AddRow("DashboardLabelThisMonth", enabledPartnerUserCountThisMonth);
            AddRow("DashboardLabelThisMonth", disabledPartnerUserCountThisMonth);
            
            // The totals group pairs the overall partner user count with the overall disabled
            // count rather than with period figures.
            AddRow("DashboardLabelTotalUsers", partnerUserCount);
            AddRow("DashboardLabelTotalUsers", disabledPartnerUserCount);
            
        }
        
        public override string Title
        {
            get { return GetSystemMessage("frmTitleHome_aspxLabelCol1"); }
        }
    }
}
