/*
 * Reads the mobile, hard, desktop and FIDO token counts from the first row of the first table and
 * shows them as a pie chart with a device label column and a numeric count column.
 */
using System.Data;
using System.Web;
using DalveVan.Extensions;

namespace DalveVan.Models.DashboardItem
{
    public class TokensCountChartItem : PieChartItem
    {
        public TokensCountChartItem(DataSet dataSet)
        {
            var mobileTokensCount = dataSet.Tables[0].Rows[0]["MobileTokensCount"].ToInt32();
            var hardTokensCount = dataSet.Tables[0].Rows[0]["HardTokensCount"].ToInt32();
            var desktopTokensCount = dataSet.Tables[0].Rows[0]["DesktopTokensCount"].ToInt32();
            var fidoTokensCount = dataSet.Tables[0].Rows[0]["FidoTokenCount"].ToInt32();
            // If all four counts are zero the constructor stops, leaving no columns or rows, so
            // FormattedData holds only an empty header list.
            HasData = mobileTokensCount > 0 || hardTokensCount > 0 || desktopTokensCount > 0 || fidoTokensCount > 0;

            if (!HasData) return;
            
            AddColumn("GEN_LabelDevices", "string");
            AddColumn("GEN_LabelCount", "number");
            
            AddRow("DashboardLabelStatsMobileTokens", mobileTokensCount);
            AddRow("DashboardLabelStatsHardTokens", hardTokensCount);
            AddRow("DashboardLabelStatsDesktopTokens", desktopTokensCount);
            AddRow("DashboardLabelStatsFidoTokens", fidoTokensCount);
        }
        
        public override string Title
        {
            get { return GetSystemMessage("frmTitleHome_aspxLabelCol4"); }
        }

    }
}
