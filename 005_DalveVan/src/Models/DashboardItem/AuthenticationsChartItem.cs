/*
 * Reads successful and failed request counts for this week, last week and this month from the
 * first row of the first table and lays them out as a grouped bar chart. Each period becomes one
 * bar group holding a successful value and then a failed value, matching the two columns added
 * first.
 */
using System.Data;
using System.Web;
using DalveVan.Extensions;

namespace DalveVan.Models.DashboardItem
{
    public class AuthenticationsChartItem : BarChartItem
    {
        public AuthenticationsChartItem(DataSet dataSet)
        {
            var successfulRequestsThisWeekCount = dataSet.Tables[0].Rows[0]["SuccessfulRequestsThisWeekCount"].ToInt32();
            var failedRequestsThisWeekCount= dataSet.Tables[0].Rows[0]["FailedRequestsThisWeekCount"].ToInt32();
            
            var successfulRequestsLastWeekCount = dataSet.Tables[0].Rows[0]["SuccessfulRequestsLastWeekCount"].ToInt32();
            var failedRequestsLastWeekCount = dataSet.Tables[0].Rows[0]["FailedRequestsLastWeekCount"].ToInt32();

            var successfulRequestsThisMonthCount = dataSet.Tables[0].Rows[0]["SuccessfulRequestsThisMonthCount"].ToInt32();
            var failedRequestsThisMonthCount = dataSet.Tables[0].Rows[0]["FailedRequestsThisMonthCount"].ToInt32();

            // A positive value in any of the six counts is enough to draw the chart; if all are
            // zero the constructor returns with no columns or rows.
            HasData = successfulRequestsThisWeekCount > 0 || successfulRequestsLastWeekCount > 0 || successfulRequestsThisMonthCount > 0 || failedRequestsThisWeekCount > 0 || failedRequestsLastWeekCount > 0 || failedRequestsThisMonthCount > 0;

            if (!HasData) return;

            AddColumn("DashboardColumnSuccessfulRequests", "string");
            AddColumn("DashboardColumnFailedRequests", "string");

            // The two rows share one label, so BarChartItem merges them into a single row. Adding
            // the successful count before the failed one keeps each value under its matching
            // column, so 12 and 3 become [This Week, 12, 3].
            AddRow("DashboardLabelThisWeek", successfulRequestsThisWeekCount);
            AddRow("DashboardLabelThisWeek", failedRequestsThisWeekCount);
            
            AddRow("DashboardLabelLastWeek", successfulRequestsLastWeekCount);
            AddRow("DashboardLabelLastWeek", failedRequestsLastWeekCount);
            
            AddRow("DashboardLabelThisMonth", successfulRequestsThisMonthCount);
            AddRow("DashboardLabelThisMonth", failedRequestsThisMonthCount);
            
        }
        
        public override string Title
        {
            get { return GetSystemMessage("frmTitleHome_aspxLabelCol2"); }
        }

    }
}
