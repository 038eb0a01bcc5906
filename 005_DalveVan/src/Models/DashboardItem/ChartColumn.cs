/*
 * Holds a chart column's displayed title and its type, with two constants giving the type names
 * used by the chart items.
 */
using System;

namespace DalveVan.Models.DashboardItem
{
    public class ChartColumn
    {
        public const string CHARTCOLUMNTYPENUMBER = "number";
        public const string CHARTCOLUMNTYPESTRING = "string";

        public ChartColumn(string title, string type)
        {
            Title = title;
            Type = type;
        }

        public string Title { get; set; }
        public string Type { get; set; }
    }
}
