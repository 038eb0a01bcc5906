/*
 * Shapes a pie chart's data: a first list of column titles, then one [name, value] pair per row in
 * the order the rows were added.
 */
using System.Collections.Generic;
using System.Web;

namespace DalveVan.Models.DashboardItem
{
    public class PieChartItem : ChartItem
    {
        public List<List<object>> FormattedData
        {
            get
            {
                var data = new List<List<object>>();
                var columns = new List<object>();
                // Unlike BarChartItem, there is no Header entry and rows with the same name are
                // not merged, so each row is one slice.
                foreach (var column in Columns) columns.Add(column.Title);
                data.Add(columns);

                foreach (var row in Rows)
                {
                    columns = new List<object>();
                    columns.Add(row.Name);
                    columns.Add(row.Value);
                    
                    data.Add(columns);
                }

                return data;
            }
        }

        public override string Title { get { return "Pie Chart"; } }
    }
}
