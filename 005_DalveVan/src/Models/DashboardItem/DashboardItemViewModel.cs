/*
 * Carries one chart to the view: the container it renders into, the chart type and its nested row
 * data.
 */
using System.Collections.Generic;
using System.Web;

namespace DalveVan.Models.DashboardItem
{
    public class DashboardItemViewModel
    {
        public string ContainerName { get; set; }
        public string ChartType { get; set; }
        public List<List<object>> Data { get; set; }
    }
}
