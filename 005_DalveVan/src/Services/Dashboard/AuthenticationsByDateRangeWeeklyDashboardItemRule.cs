using System;
using System.Data;
using System.Collections.Generic;
using DalveVan.Database;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.Services.Dashboard
{
    /// <summary>
    /// Represents the authentications by date range, grouped by week, dashboard item rule.
    /// Implements <see cref = "IDashboardItemRule"/>.
    /// </summary>
    /// <seealso cref="IDashboardItemRule"/>
    public class AuthenticationsByDateRangeWeeklyDashboardItemRule : DashboardItemRule, IDashboardItemRule
    {
        /// <summary>
        /// Checks whether the current rule applies to the specified dashboard item.
        /// </summary>
        /// <param name="dashboardItem">The dashboard item.</param>
        /// <returns>Returns <b>true</b> if the rule applies to the specified dashboard item.
        /// Otherwise, returns <b>false</b>.</returns>
        public bool Applies(DashboardItem dashboardItem)
        {
            return dashboardItem == DashboardItem.AuthenticationsByDateRangeWeekly;
        }

        /// <summary>
        /// Gets the <see cref = "DataSet"/> based on the current rule for the specified dashboard item.
        /// </summary>
        /// <param name="partnerId">The partner identifier.</param>
        /// <param name="timeZone">The time zone.</param>
        /// <param name="startDate">The specified start date.</param>
        /// <param name="endDate">The specified end date.</param>
        /// <returns>
        /// Returns a <see cref = "DataSet"/> based on the current rule for the specified dashboard item.
        /// </returns>
        public DataSet GetDataSet(int partnerId, string timeZone, DateTime? startDate = null, DateTime? endDate = null)
        {
            var model = new Database.InterfacePartnerUserAudit();
            try
            {
                // When Connect fails, nothing is added and null is returned.
                if (Connection.Connect(false))
                {
                    Connection.OpenConnection();
                    var response = model.GetAuthenticationRequests(Connection, partnerId, startDate, endDate);

                    var dataTable = new DataTable("AuthenticationsDailyByDateRange");
                    var column = new DataColumn();
                    column.DataType = typeof(string);
                    column.ColumnName = "Date";
                    dataTable.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = typeof(int);
                    column.ColumnName = "Count";
                    dataTable.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = typeof(string);
                    column.ColumnName = "Type";
                    dataTable.Columns.Add(column);

                    var rows = response.Tables[0].Rows;
                    // Both dates must be non-null; Value throws otherwise and the catch rewraps
                    // the error.
                    ParseRows(dataTable, rows, startDate.Value, endDate.Value);
                    if (Dataset.Tables.Contains(dataTable.TableName))
                        Dataset.Tables.Remove(dataTable.TableName);
                    Dataset.Tables.Add(dataTable);

                    return Dataset;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(@"Error in AuthenticationsByDateRangeDashboardItemRule:GetDataSet()-> " + ex.Message);
            }
            finally
            {
                Connection.CloseConnection();
            }

            return null;
        }

        private void ParseRows(DataTable dataTable, DataRowCollection rows, DateTime startDate, DateTime endDate)
        {
            var dictionary = new Dictionary<Tuple<DateTime, string>, int>();
            foreach (DataRow row in rows)
            {
                var resultCode = row["ResultCode"].ToInt32();
                var @dateTime = row["Date"].ToDateTime().Date;
                var type = resultCode == AuditResultCode.Success.Code ? "success" : "failed";

                // Moves each request back to the Monday on or before its date, so every week runs
                // Monday to Sunday. For example, a request on Thursday the 7th counts under Monday
                // the 4th.
                while (@dateTime.DayOfWeek != DayOfWeek.Monday)
                    @dateTime = @dateTime.AddDays(-1);
                var key = new Tuple<DateTime, string>(@dateTime, type);
                if (dictionary.ContainsKey(key))
                {
                    dictionary[key] += 1;
                }
                else
                {
                    dictionary.Add(key, 1);
                }
            }

            while (startDate.Date <= endDate.Date)
            {
                // Steps startDate back one day at a time until it reaches a Monday, so the first
                // bucket is the week that contains the requested start, and it may begin before
                // the requested start.
                if (startDate.DayOfWeek != DayOfWeek.Monday)
                {
                    startDate = startDate.AddDays(-1);
                    continue;
                }

                var rowFailure = dataTable.NewRow();
                // The Date column of this table is string-typed, so this DateTime is stored as
                // text in the current culture's format.
                rowFailure["Date"] = startDate.Date;
                rowFailure["Type"] = "failed";
                var keyFailed = new Tuple<DateTime, string>(startDate.Date, "failed");
                rowFailure["Count"] = dictionary.ContainsKey(keyFailed) ? dictionary[keyFailed] : 0;
                dataTable.Rows.Add(rowFailure);

                var rowSuccess = dataTable.NewRow();
                rowSuccess["Date"] = startDate.Date;
                rowSuccess["Type"] = "success";
                var keySuccess = new Tuple<DateTime, string>(startDate.Date, "success");
                rowSuccess["Count"] = dictionary.ContainsKey(keySuccess) ? dictionary[keySuccess] : 0;
                dataTable.Rows.Add(rowSuccess);

                // Once aligned to Monday, stepping by seven keeps every later bucket on a Monday.
                // Weeks continue while the Monday is on or before endDate.
                startDate = startDate.AddDays(7);
            }
        }
    }
}
