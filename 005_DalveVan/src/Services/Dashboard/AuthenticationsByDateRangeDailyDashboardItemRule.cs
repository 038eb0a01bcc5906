using System;
using System.Data;
using System.Collections.Generic;
using DalveVan.Database;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.Services.Dashboard
{
    /// <summary>
    /// Represents the authentications by date range, grouped by day, dashboard item rule.
    /// Implements <see cref = "IDashboardItemRule"/>.
    /// </summary>
    /// <seealso cref="IDashboardItemRule"/>
    public class AuthenticationsByDateRangeDailyDashboardItemRule : DashboardItemRule, IDashboardItemRule
    {
        /// <summary>
        /// Checks whether the current rule applies to the specified dashboard item.
        /// </summary>
        /// <param name="dashboardItem">The dashboard item.</param>
        /// <returns>Returns <b>true</b> if the rule applies to the specified dashboard item.
        /// Otherwise, returns <b>false</b>.</returns>
        public bool Applies(DashboardItem dashboardItem)
        {
            return dashboardItem == DashboardItem.AuthenticationsByDateRangeDaily;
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
            // Each call replaces its table in the inherited Dataset, which is created once per
            // rule instance.
            var model = new Database.InterfacePartnerUserAudit();
            try
            {
                // When Connect returns false nothing is queried and the method falls through to
                // return null, so callers must handle a null DataSet.
                if (Connection.Connect(false))
                {
                    Connection.OpenConnection();
                    var response = model.GetAuthenticationRequests(Connection, partnerId, startDate, endDate);

                    var dataTable = new DataTable("AuthenticationsDailyByDateRange");
                    var column = new DataColumn();
                    column.DataType = typeof(DateTime);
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
                    // startDate and endDate must both be supplied here: Value on a null DateTime?
                    // throws, and the catch rewraps that as a plain Exception carrying only the
                    // message.
                    ParseRows(dataTable, rows, startDate.Value, endDate.Value);
                    if (Dataset.Tables.Contains(dataTable.TableName))
                        Dataset.Tables.Remove(dataTable.TableName);
                    Dataset.Tables.Add(dataTable);

                    return Dataset;
                }
            }
            catch (Exception ex)
            {
                // The original stack trace and exception type are dropped; only the message text
                // survives in the new exception.
                throw new Exception(@"Error in AuthenticationsByDateRangeDashboardItemRule:GetDataSet()-> " + ex.Message);
            }
            finally
            {
                // Runs on success, failure and the no-connection path alike, so the connection is
                // closed even when Connect returned false.
                Connection.CloseConnection();
            }

            return null;
        }

        private void ParseRows(DataTable dataTable, DataRowCollection rows, DateTime startDate, DateTime endDate)
        {
            // Counts are keyed by calendar day and outcome, so rows later in the same day fold
            // into one bucket.
            var dictionary = new Dictionary<Tuple<DateTime, string>, int>();
            foreach (DataRow row in rows)
            {
                var resultCode = row["ResultCode"].ToInt32();
                var @dateTime = row["Date"].ToDateTime().Date;
                var type = resultCode == AuditResultCode.Success.Code ? "success" : "failed";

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

            // Emits one failed row and one success row for every day from startDate to endDate
            // inclusive, with zero where no request fell on that day. For example, 1 to 3 March
            // gives six rows.
            while (startDate.Date <= endDate.Date)
            {
                var rowFailure = dataTable.NewRow();
                // The day key uses startDate.Date, so a start time of day is ignored in the
                // lookup, and the loop likewise compares calendar days against endDate.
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

                startDate = startDate.AddDays(1);
            }
        }
    }
}
