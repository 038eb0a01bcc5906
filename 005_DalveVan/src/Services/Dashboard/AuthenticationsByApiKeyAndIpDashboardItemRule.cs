namespace DalveVan.Services.Dashboard
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using DalveVan.Constants;
    using DalveVan.Database;
    using DalveVan.Extensions;

    /// <summary>
    /// This rule processes API authentication request rows and transforms them into daily aggregated results,
    /// counted per date and result type ("success" or "failed").
    /// Optionally filters results by API key name and/or originating IP address when those filters are set in session.
    /// </summary>
    public class AuthenticationsByApiKeyAndIpDashboardItemRule : DashboardItemRule, IDashboardItemRule
    {
        /// <summary>
        /// Determines whether this rule applies to the specified dashboard item.
        /// </summary>
        public bool Applies(DashboardItem dashboardItem)
        {
            // The rule is picked by exact enum equality with this dashboard item.
            return dashboardItem == DashboardItem.AuthenticationsByApiKeyAndIp;
        }

        /// <summary>
        /// Retrieves and processes the authentication data for the specified partner within the given date range,
        /// applying any session-level filters for API key name and/or originating IP address.
        /// </summary>
        /// <param name="partnerId">The identifier of the partner requesting the data.</param>
        /// <param name="timeZone">The client's time zone (not directly used in this implementation).</param>
        /// <param name="startDate">The start of the requested date range.</param>
        /// <param name="endDate">The end of the requested date range.</param>
        /// <returns>A processed <see cref="DataSet"/> containing aggregated authentication data.</returns>
        public DataSet GetDataSet(int partnerId, string timeZone, DateTime? startDate = null, DateTime? endDate = null)
        {
            var interfacePartnerUserAudit = new InterfacePartnerUserAudit();
            try
            {
                if (Connection.Connect(false))
                {
                    Connection.OpenConnection();

                    // Read optional filters from session (set by the AJAX handler)
                    string apiKeyName = null;
                    string ipAddress = null;
                    // Filters are optional; with no HTTP context or session, both stay null and
                    // the data is not filtered.
                    if (HttpContext.Current?.Session != null)
                    {
                        apiKeyName = HttpContext.Current.Session["FilterApiKeyName"]?.ToString();
                        ipAddress = HttpContext.Current.Session["FilterIpAddress"]?.ToString();
                    }

                    // Get the raw, unprocessed API authentication data
                    DataSet dataSet = interfacePartnerUserAudit.GetAuthenticationRequestsByApiKeyAndIp(
                        this.Connection,
                        partnerId,
                        startDate,
                        endDate,
                        apiKeyName: apiKeyName,
                        ipAddress: ipAddress);

                    // Prepare a new DataTable to separate data into two sets of rows: "failed" and "success".
                    DataTable dataTable = new DataTable("AuthenticationsByApiKeyAndIp");
                    DataColumn dtColumn = new DataColumn
                    {
                        DataType = System.Type.GetType("System.DateTime"),
                        ColumnName = "Date"
                    };
                    dataTable.Columns.Add(dtColumn);

                    dtColumn = new DataColumn
                    {
                        DataType = System.Type.GetType("System.Int32"),
                        ColumnName = "Count"
                    };
                    dataTable.Columns.Add(dtColumn);

                    dtColumn = new DataColumn
                    {
                        DataType = System.Type.GetType("System.String"),
                        ColumnName = "Type"
                    };
                    dataTable.Columns.Add(dtColumn);

                    // Parse the data into a new DataTable grouped by Date and result type ("success" or "failed")
                    this.ParseRows(
                        dataTable: dataTable,
                        rows: dataSet.Tables[0].Rows,
                        startDate: startDate.Value,
                        endDate: endDate.Value);

                    // Add processed data tables to the final result set
                    if (this.Dataset.Tables.Contains(dataTable.TableName))
                        this.Dataset.Tables.Remove(dataTable.TableName);
                    this.Dataset.Tables.Add(dataTable);
                    return this.Dataset;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in AuthenticationsByApiKeyAndIpDashboardItemRule:GetDataSet()-> " + ex.Message);
            }
            finally
            {
                // The finally block closes the connection on every path, including when Connect
                // returns false.
                this.Connection.CloseConnection();
            }

            // This is reached only when Connect fails.
            return null;
        }

        /// <summary>
        /// Processes the raw database rows into a grouped format suitable for dashboard presentation.
        /// </summary>
        private void ParseRows(DataTable dataTable, DataRowCollection rows, DateTime startDate, DateTime endDate)
        {
            var dictionary = new Dictionary<Tuple<DateTime, string>, int>();

            foreach (DataRow row in rows)
            {
                var resultCode = row["ResultCode"].ToInt32();
                // Time of day is dropped so rows group by calendar day, using the date as stored
                // without any time-zone conversion.
                var date = row["Date"].ToDateTime().Date;
                var resultType = resultCode == AuditResultCode.Success.Code ? "success" : "failed";

                var key = new Tuple<DateTime, string>(date, resultType);

                if (dictionary.ContainsKey(key))
                {
                    dictionary[key] += 1;
                }
                else
                {
                    dictionary.Add(key, 1);
                }
            }

            // Every day in the range gets both a failed and a success row, with 0 where there is
            // no data, so charts have no gaps; a start after the end gives no rows.
            for (; startDate.Date <= endDate.Date; startDate = startDate.AddDays(1))
            {
                var failedRow = dataTable.NewRow();
                // .Date strips any time from startDate, because the keys were built from dates
                // with no time.
                failedRow["Date"] = startDate.Date;
                failedRow["Type"] = "failed";
                var failedKey = new Tuple<DateTime, string>(startDate.Date, "failed");
                failedRow["Count"] = dictionary.ContainsKey(failedKey) ? dictionary[failedKey] : 0;

                dataTable.Rows.Add(failedRow);

                var successRow = dataTable.NewRow();
                successRow["Date"] = startDate.Date;
                successRow["Type"] = "success";
                var successKey = new Tuple<DateTime, string>(startDate.Date, "success");
                successRow["Count"] = dictionary.ContainsKey(successKey) ? dictionary[successKey] : 0;

                dataTable.Rows.Add(successRow);
            }
        }
    }
}
