/*
 * Reads the enabled, disabled and new token counts from the first row of the first table and, when
 * any is positive, shows them as three bars under one localized column.
 */
using System.Data;
using System.Web;
using DalveVan.Extensions;

namespace DalveVan.Models.DashboardItem
{
    public class TokensStatusChartItem : BarChartItem
    {
        public TokensStatusChartItem(DataSet dataSet)
        {
            var enabledTokensCount = dataSet.Tables[0].Rows[0]["EnabledTokenCount"].ToInt32();
            var disabledTokensCount = dataSet.Tables[0].Rows[0]["DisabledTokenCount"].ToInt32();
            var newTokensCount = dataSet.Tables[0].Rows[0]["NewTokenCount"].ToInt32();
            // When all three counts are zero the constructor stops on the next line, and Columns
            // and Rows stay empty.
            HasData = enabledTokensCount > 0 || disabledTokensCount > 0 || newTokensCount > 0;

            if (!HasData) return;
            
            AddColumn("GEN_LabelDevices", "string");
            AddRow("GEN_LabelDeviceStatusEnabled", enabledTokensCount);
            AddRow("GEN_LabelDeviceStatusDisabled", disabledTokensCount);
            AddRow("GEN_LabelDeviceStatusNew", newTokensCount);
            
        }
        
        public override string Title
        {
            get { return GetSystemMessage("frmTitleHome_aspxLabelCol4"); }
        }

    }
}
