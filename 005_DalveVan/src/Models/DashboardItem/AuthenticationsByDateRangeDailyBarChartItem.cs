/*
 * Builds a daily bar chart from the first table of a DataSet, labelling each row with its date as
 * MM/dd/yyyy.
 */
using DalveVan.Extensions;
using System.Data;

namespace DalveVan.Models.DashboardItem
{
  public class AuthenticationsByDateRangeDailyBarChartItem : BarChartItem
  {
    public AuthenticationsByDateRangeDailyBarChartItem(DataSet dataSet)
    {
      // Reports data even for an empty table; a null DataSet or one with no tables throws in the
      // loop below.
      HasData = true;
      AddColumn("DashboardColumnSuccessfulRequests", "string");
      AddColumn("DashboardColumnFailedRequests", "string");

      foreach (DataRow dr in dataSet.Tables[0].Rows)
      {
        AddRow($"{dr["Date"].ToDateTime():MM/dd/yyyy}",
          dr["Count"].ToInt32(), false);
      }

    }

    public override string Title
    {
      get
      {
        return GetSystemMessage("DashboardItemAuthenticationsByDateRangeDailyTitle");
      }
    }
  }
}
