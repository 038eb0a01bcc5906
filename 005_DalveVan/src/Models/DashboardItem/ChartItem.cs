/*
 * Base for every dashboard chart: it keeps the column and row lists that subclasses fill in their
 * constructors, and it localizes titles and labels through the system message lookup.
 */
using System.Collections.Generic;
using System.Web;

namespace DalveVan.Models.DashboardItem
{
    public abstract class ChartItem
    {
        public abstract string Title { get; }

        public List<ChartColumn> Columns = new List<ChartColumn>();

        public List<ChartRow> Rows = new List<ChartRow>();

        public virtual bool HasData { get; set; }

        protected void AddColumn(string title, string type)
        {
            Columns.Add(new ChartColumn(GetSystemMessage(title), type));
        }

        protected virtual void AddRow(string name, int value, bool useResourceMessage = true)
        {
            // Pass useResourceMessage as false when name is already display text, such as a date,
            // rather than a message name.
            Rows.Add(new ChartRow(useResourceMessage ? GetSystemMessage(name) : name, value));
        }

       
        protected string GetSystemMessage(string messageName)
        {
            return Utility.SyleLioMessageUtility.GetSystemMessage(messageName);
        }
    }
}
