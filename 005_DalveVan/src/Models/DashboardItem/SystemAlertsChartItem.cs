/*
 * Counts open system alerts by severity for this week, last week and this month, and renders them
 * as a grouped bar chart in which each value is followed by a link to the audit page filtered to
 * that severity and period. The constructor localizes the severity and period labels once, because
 * the formatting overrides map cell positions back to a severity and a date range by comparing
 * those display strings. Values, column titles and links line up by index, so the column order and
 * the order of AddRow calls within each period must agree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.Models.DashboardItem
{
    public class SystemAlertsChartItem : BarChartItem
    {
        /// <summary>
        /// Time zone name passed to the date conversions when the link ranges are built.
        /// </summary>
        private string TimeZone { get; }
        /// <summary>
        /// These labels are localized with the same message names the constructor uses for columns
        /// and rows, so the equality checks in PopulateFormattedRows can map a title back to its
        /// severity or period.
        /// </summary>
        private string Severe { get; }
        private string ActionRequired { get; }
        private string Warning { get; }
        public string ThisWeek { get; }
        public string LastWeek { get; }
        public string ThisMonth { get; }

        public SystemAlertsChartItem(DataSet dataSet, string timeZone)
        {
            TimeZone = timeZone;
            Severe = GetSystemMessage("GEN_LabelAuditSeveritySevere");
            ActionRequired = GetSystemMessage("GEN_LabelAuditSeverityActionRequired");
            Warning = GetSystemMessage("GEN_LabelAuditSeverityWarning");
            ThisWeek = GetSystemMessage("DashboardLabelThisWeek");
            LastWeek = GetSystemMessage("DashboardLabelLastWeek");
            ThisMonth = GetSystemMessage("DashboardLabelThisMonth");

            var actionRequiredThisWeekCount = dataSet.Tables[0].Rows[0]["ActionRequiredThisWeekCount"].ToInt32();
            var actionRequiredLastWeekCount = dataSet.Tables[0].Rows[0]["ActionRequiredLastWeekCount"].ToInt32();
            var actionRequiredThisMonthCount = dataSet.Tables[0].Rows[0]["ActionRequiredThisMonthCount"].ToInt32();
            
            var severeThisWeekCount = dataSet.Tables[0].Rows[0]["SevereThisWeekCount"].ToInt32();
            var severeLastWeekCount = dataSet.Tables[0].Rows[0]["SevereLastWeekCount"].ToInt32();
            var severeThisMonthCount = dataSet.Tables[0].Rows[0]["SevereThisMonthCount"].ToInt32();
            
            var warningThisWeekCount = dataSet.Tables[0].Rows[0]["WarningThisWeekCount"].ToInt32();
            var warningLastWeekCount = dataSet.Tables[0].Rows[0]["WarningLastWeekCount"].ToInt32();
            var warningThisMonthCount = dataSet.Tables[0].Rows[0]["WarningThisMonthCount"].ToInt32();
            
            // A positive value in any of the nine counts draws the chart; if all are zero the
            // constructor returns with no columns or rows.
            HasData = actionRequiredThisWeekCount > 0 || actionRequiredLastWeekCount > 0 || actionRequiredThisMonthCount > 0 || severeThisWeekCount > 0 || severeLastWeekCount > 0 || severeThisMonthCount > 0 || warningThisWeekCount > 0 || warningLastWeekCount > 0 || warningThisMonthCount > 0;

            if (!HasData) return;

            // The column order ActionRequired, Severe, Warning must match the order of the three
            // AddRow calls in each period, because values are paired to columns by position.
            AddColumn("GEN_LabelAuditSeverityActionRequired", "string");
            AddColumn("GEN_LabelAuditSeveritySevere", "string");
            AddColumn("GEN_LabelAuditSeverityWarning", "string");

            AddRow("DashboardLabelThisWeek", actionRequiredThisWeekCount);
            AddRow("DashboardLabelThisWeek", severeThisWeekCount);
            AddRow("DashboardLabelThisWeek", warningThisWeekCount);
            
            AddRow("DashboardLabelLastWeek", actionRequiredLastWeekCount);
            AddRow("DashboardLabelLastWeek", severeLastWeekCount);
            AddRow("DashboardLabelLastWeek", warningLastWeekCount);
            
            AddRow("DashboardLabelThisMonth", actionRequiredThisMonthCount);
            AddRow("DashboardLabelThisMonth", severeThisMonthCount);
            AddRow("DashboardLabelThisMonth", warningThisMonthCount);
            
        }

        protected override void PopulateFormattedColumns(List<List<object>> data)
        {
            var columns = new List<object>();
            columns.Add("Header");
            // Each severity title is followed by a URL_COLUMN placeholder, so three severities
            // give Header plus six entries, with a link slot after each value.
            for (int index = 0; index < Columns.Count(); index++)
            {
                columns.Add(Columns.ElementAt(index).Title);
                columns.Add("URL_COLUMN");
            }

            data.Add(columns);
        }
        
        protected override void PopulateFormattedRows(List<List<object>> data)
        {
            // Period boundaries are computed in server time and then shifted into the given time
            // zone, together with the current time.
            var startOfWeek = DateTimeExtensions.GetStartOfWeekDate();
            var startOfMonth = DateTimeExtensions.GetStartOfMonthDate();
            startOfWeek = DateTimeExtensions.ConvertServerTimeToLocalTime(startOfWeek, TimeZone);
            startOfMonth = DateTimeExtensions.ConvertServerTimeToLocalTime(startOfMonth, TimeZone);
            var localNow = DateTimeExtensions.ConvertServerTimeToLocalTime(DateTime.Now, TimeZone);

            foreach(var rowTitle in Rows.Select(row => row.Name).Distinct())
            {
                var matchedRows = Rows.Where(row => row.Name == rowTitle);

                var row = new List<object>();
                row.Add(rowTitle); // single row with multiple values
                
                // The index-th value in a merged row belongs to the index-th column, which is how
                // the severity for its link is found.
                for (int index = 0; index < matchedRows.Count(); index++)
                {
                    var val = matchedRows.ElementAt(index).Value;
                    var severity = Columns.ElementAt(index).Title;

                    var auditSeverity = severity.Equals(Severe)
                        ? Constants.AuditSeverity.Severe
                        : severity.Equals(ActionRequired)
                            ? Constants.AuditSeverity.ActionRequired
                            : severity.Equals(Warning)
                                ? Constants.AuditSeverity.Warning
                                : (Constants.AuditSeverity)(-1);

                    DateTime localStartDate;
                    DateTime localEndDate;

                    // Any row that is neither this week nor last week is treated as this month,
                    // running from the start of the month to now.
                    if (rowTitle.Equals(ThisWeek))
                    {
                        localStartDate = startOfWeek;
                        localEndDate = localNow;
                    }
                    else if (rowTitle.Equals(LastWeek))
                    {
                        // Last week covers the seven days before this week's start: a week
                        // starting on the 10th gives the 3rd to the 9th.
                        localStartDate = startOfWeek.AddDays(-7);
                        localEndDate = startOfWeek.AddDays(-1);
                    }
                    else
                    {
                        localStartDate = startOfMonth;
                        localEndDate = localNow;
                    }
                    
                    // Each value is followed by its link, giving [period, v1, url1, v2, url2, v3,
                    // url3] to match the header.
                    row.Add(val); // add value
                    row.Add(AuditUrl(val, auditSeverity, localStartDate, localEndDate)); // add link if not 0
                }

                data.Add(row);
            }
        }

        /// <summary>
        /// A zero count yields an empty string, so that cell has no link. Otherwise the URL filters
        /// audits by severity id, open-only status, and start and end dates formatted in the
        /// current culture and URL-encoded.
        /// </summary>
        public static string AuditUrl(object value, Constants.AuditSeverity severity, DateTime startDate, DateTime endDate)
        {
            if (value.ToInt32() == 0) return string.Empty;
            return "/audit.aspx?Severity=" + severity.Id() + "&Status=" + Constants.AuthServerAuditStatus.OpenOnly.Id + "&Start=" + HttpUtility.UrlEncode(startDate.ToString()) + "&End=" + HttpUtility.UrlEncode(endDate.ToString()); 
        }
        
        public override string Title
        {
            get { return GetSystemMessage("frmTitleHome_aspxLabelCol4"); }
        }

    }
}
