using System;
using System.Data;
using System.Collections.Generic;
using DalveVan.Database;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.Services.Dashboard
{
    /// <summary>
    /// Represents the authentications by date range, grouped by month, dashboard item rule.
    /// Implements <see cref = "IDashboardItemRule"/>.
    /// </summary>
    /// <seealso cref="IDashboardItemRule"/>
    public class AuthenticationsByDateRangeMonthlyDashboardItemRule : DashboardItemRule, IDashboardItemRule
    {
        /// <summary>
        /// Checks whether the current rule applies to the specified dashboard item.
        /// </summary>
        /// <param name="dashboardItem">The dashboard item.</param>
        /// <returns>Returns <b>true</b> if the rule applies to the specified dashboard item.
        /// Otherwise, returns <b>false</b>.</returns>
        public bool Applies(DashboardItem dashboardItem)
        {
            return dashboardItem == DashboardItem.AuthenticationsByDateRangeMonthly;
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
            // Each call adds its table to the inherited Dataset, which persists for the life of
            // this rule instance.
            var model = new Database.InterfacePartnerUserAudit();
            try
            {
                // If Connect returns false, the method returns null after the finally block closes
                // the connection.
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
                    // Both dates must have values; a missing one throws inside the try block and
                    // is rewrapped with only its message.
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
            var dictionary = new Dictionary<Tuple<int, int, string>, int>();
            foreach (DataRow row in rows)
            {
                var resultCode = row["ResultCode"].ToInt32();
                // The time of day is kept here, but only month and year go into the key, so it
                // does not matter.
                var @dateTime = row["Date"].ToDateTime();
                var type = resultCode == AuditResultCode.Success.Code ? "success" : "failed";

                // Buckets by month and year together, so the same month in different years stays
                // separate.
                var key = new Tuple<int, int, string>(@dateTime.Month, @dateTime.Year, type);
                if (dictionary.ContainsKey(key))
                {
                    dictionary[key] += 1;
                }
                else
                {
                    dictionary.Add(key, 1);
                }
            }

            // Snapping to the first of the month makes the loop include the month that contains
            // startDate. For example, a start of 20 January and an end of 5 March gives January,
            // February and March.
            startDate = new DateTime(startDate.Year, startDate.Month, 1);
            while (startDate <= endDate)
            {
                var rowFailure = dataTable.NewRow();
                // The label uses the current culture's month name, such as "March 2024" under
                // English, so the text depends on the thread culture while the count lookup uses
                // numbers.
                var dateStr = string.Format("{0} {1}", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(startDate.Month), startDate.Year);
                rowFailure["Date"] = dateStr;
                rowFailure["Type"] = "failed";
                var keyFailed = new Tuple<int, int, string>(@startDate.Month, @startDate.Year, "failed");
                rowFailure["Count"] = dictionary.ContainsKey(keyFailed) ? dictionary[keyFailed] : 0;
                dataTable.Rows.Add(rowFailure);

                var rowSuccess = dataTable.NewRow();
                rowSuccess["Date"] = dateStr;
                rowSuccess["Type"] = "success";
                var keySuccess = new Tuple<int, int, string>(@startDate.Month, @startDate.Year, "success");
                rowSuccess["Count"] = dictionary.ContainsKey(keySuccess) ? dictionary[keySuccess] : 0;
                dataTable.Rows.Add(rowSuccess);

                startDate = startDate.AddMonths(1);
            }
        }
    }
}
