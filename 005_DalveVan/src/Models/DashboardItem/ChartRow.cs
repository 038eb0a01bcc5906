/*
 * Holds one labelled value of a chart; ToString renders it as a two-element literal, so name
 * Enabled and value 3 give ['Enabled', 3].
 */
using System.Web;

namespace DalveVan.Models.DashboardItem
{
    public class ChartRow
    {
        public ChartRow(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set;  }
        public int Value { get; set;  }

        public override string ToString()
        {
            return string.Format("['{0}', {1}]", Name, Value);
        }
    }
}
