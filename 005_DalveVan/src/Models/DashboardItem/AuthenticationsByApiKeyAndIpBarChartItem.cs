/*
 * Builds a daily bar chart from the first table of a DataSet, with one row per record labelled by
 * its date as MM/dd/yyyy.
 */
using DalveVan.Extensions;
using System.Data;

namespace DalveVan.Models.DashboardItem
{
  public class AuthenticationsByApiKeyAndIpBarChartItem : BarChartItem
  {
    public AuthenticationsByApiKeyAndIpBarChartItem(DataSet dataSet)
    {
      // A null set, no tables or no rows leaves HasData false, and the chart gets no columns or
      // rows.
      HasData = dataSet?.Tables != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0;
      if (!HasData) return;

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
        return GetSystemMessage("DashboardItemAuthenticationsByApiKeyAndIpTitle");
      }
    }

  }
}
