/*
 * Turns the first table of a data set into a bar chart with one row per Date value, each row
 * carrying its Count.
 */
using System.Data;
using System.Web;
using DalveVan.Extensions;

namespace DalveVan.Models.DashboardItem
{
    public class AuthenticationsByDateRangeMonthlyBarChartItem : BarChartItem
    {
        public AuthenticationsByDateRangeMonthlyBarChartItem(DataSet dataSet)
        {
            HasData = true;
            AddColumn("DashboardColumnSuccessfulRequests", "string");
            AddColumn("DashboardColumnFailedRequests", "string");

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
               // Passing false keeps the raw date text as the row label instead of looking it up
               // as a message name.
               AddRow(row["Date"].ToString(), row["Count"].ToInt32(), false);
            }
        }

        public override string Title
        {
            get { return GetSystemMessage("DashboardItemAuthenticationsByDateRangeMonthlyTitle"); }
        }
    }
}
