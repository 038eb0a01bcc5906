/*
 * Shapes a chart's columns and rows into the nested lists the dashboard charts use: a header list
 * first, then one list per distinct row name. Subclasses can override either step, as the alerts
 * chart does to add link columns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace DalveVan.Models.DashboardItem
{
    public class BarChartItem : ChartItem
    {
        public List<List<object>> FormattedData
        {
            get
            {
                // The lists are rebuilt on every read, so any later change to Columns or Rows
                // shows up in the next result.
                var data = new List<List<object>>(); 
                PopulateFormattedColumns(data);
                PopulateFormattedRows(data);
                return data;
            }
        }

        protected virtual void PopulateFormattedColumns(List<List<object>> data)
        {
            var columns = new List<object>();
            columns.Add("Header");
            foreach (var column in Columns) columns.Add(column.Title);
            
            data.Add(columns);
        }

        protected virtual void PopulateFormattedRows(List<List<object>> data)
        {
            // Rows that share a name collapse into one list whose values follow the order they
            // were added, so (A,5),(A,2),(B,7) gives [A,5,2] and [B,7].
            foreach(var rowTitle in Rows.Select(row => row.Name).Distinct())
            {
                var matchedRows = Rows.Where(row => row.Name == rowTitle);

                var row = new List<object>();
                row.Add(rowTitle); // single row with multiple values
                
                foreach (var rowValue in matchedRows) row.Add(rowValue.Value);
                data.Add(row);
            }
        }

        public override string Title { get { return "Bar Chart"; } }
    }
}
