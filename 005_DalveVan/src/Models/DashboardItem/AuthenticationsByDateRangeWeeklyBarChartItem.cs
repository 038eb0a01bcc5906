/*
 * Builds a bar chart from the first table of a data set, with one row per Date value holding its
 * Count and each row labelled as a week.
 */
using System.Data;
using System.Web;
using DalveVan.Extensions;

namespace DalveVan.Models.DashboardItem
{
    public class AuthenticationsByDateRangeWeeklyBarChartItem : BarChartItem
    {
        public AuthenticationsByDateRangeWeeklyBarChartItem(DataSet dataSet)
        {
            HasData = true;
            AddColumn("DashboardColumnSuccessfulRequests", "string");
            AddColumn("DashboardColumnFailedRequests", "string");

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
               // MM/dd/yyyy gives a two-digit month, two-digit day and four-digit year; false
               // keeps the built text from being looked up as a message name.
               AddRow("Week of " + row["Date"].ToDateTime().ToString("MM/dd/yyyy"), row["Count"].ToInt32(),  false);
            }
        }

        public override string Title
        {
            get { return GetSystemMessage("DashboardItemAuthenticationsByDateRangeWeeklyTitle"); }
        }
    }
}
