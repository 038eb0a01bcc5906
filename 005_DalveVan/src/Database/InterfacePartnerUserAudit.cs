/*
 * Reads the PartnerUserAudit table for reports, dashboards and remote sync. Each method builds SQL
 * text by string formatting, runs it through a GetDataSet or Get method of TablePartnerUserAudit,
 * and returns a DataSet, a list of strings or TablePartnerUserAudit objects. Authentication
 * queries keep only ServerAuth rows for one partner whose action is OTPValidation or
 * AuthVerifyPushLogin, optionally narrowed by day range, API key name or IP address. Dashboard
 * methods compute this-week, last-week and this-month counts in one SQL batch, and the sync
 * methods fetch unsynced rows in Id order, filtered by severity flags. The methods shown keep no
 * fields of their own, so each call builds its own query and table object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DalveVan.AuthServerAPI.Database.tables;
using DalveVan.Constants;
using DalveVan.Extensions;
using TablePartnerUserAudit = DalveVan.AuthServerAPI.Database.tables.TablePartnerUserAudit;

namespace DalveVan.Database
{
    /// <summary>
    /// Query layer over PartnerUserAudit: every public method builds one self-contained SQL
    /// statement or batch and hands it to TablePartnerUserAudit to execute.
    /// </summary>
    public class InterfacePartnerUserAudit : DalveVan.LastErrorBase
    {
        /// <summary>
        /// Gets authentication requests for a specific partner within a date range.
        /// </summary>
        /// <param name="connection">Database connection object</param>
        /// <param name="partnerId">Partner ID</param>
        /// <param name="startDate">Start date for the report</param>
        /// <param name="endDate">End date for the report</param>
        /// <returns>DataSet containing authentication requests</returns>
        public DataSet GetAuthenticationRequests(Connection connection, int partnerId, DateTime? startDate, DateTime? endDate)
        {
            // Both dates are formatted with yyyy-MM-dd, so their time parts are dropped and the
            // range covers whole days inclusively. For example, a startDate at 15:45 still matches
            // rows from midnight of that day. startDate and endDate must both have values, because
            // .Value throws InvalidOperationException on a null Nullable.
            string print = string.Format(@"SELECT * 
                         FROM [PartnerUserAudit] [partnerUserAudit]
                         WHERE [partnerUserAudit].[Type] = {0} 
                           AND [partnerUserAudit].[Partner Id] = {1} 
                           AND [partnerUserAudit].[Action] IN ({2}, {3}) 
                           AND [partnerUserAudit].[Date] >= CONVERT(datetime, '{4:yyyy-MM-dd} 00:00:00:000')
                           AND [partnerUserAudit].[Date] <= CONVERT(datetime, '{5:yyyy-MM-dd} 23:59:59:999')",
                                                        AuditType.ServerAuth.Id(),
                                                        partnerId,
                                                        AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id,
                                                        startDate.Value, endDate.Value);

            // Uses the static GetDataSet overload that takes the caller's connection, unlike the
            // dashboard and sync methods below, which create a TablePartnerUserAudit instance and
            // call its instance overload.
            return DalveVan.AuthServerAPI.Database.tables.TablePartnerUserAudit.GetDataSet(connection, print);
        }

        /// <summary>
        /// Gets authentication requests for a specific partner within a date range, filtered by API key name and/or IP address.
        /// </summary>
        /// <param name="connection">Database connection object</param>
        /// <param name="partnerId">Partner ID</param>
        /// <param name="startDate">Start date for the report</param>
        /// <param name="endDate">End date for the report</param>
        /// <param name="apiKeyName">Optional API key name filter</param>
        /// <param name="ipAddress">Optional IP address filter</param>
        /// <returns>DataSet containing filtered authentication requests</returns>
        public DataSet GetAuthenticationRequestsByApiKeyAndIp(Connection connection, int partnerId, DateTime? startDate, DateTime? endDate, string apiKeyName = null, string ipAddress = null)
        {
            // Build additional WHERE conditions
            string apiKeyCondition = "";
            // Both conditions start empty, so an unused filter formats as an empty string into its
            // placeholder and adds nothing to the WHERE clause.
            string ipAddressCondition = "";
            
            // Null, empty or whitespace-only filters are ignored, so calling this with neither
            // filter returns the same rows as GetAuthenticationRequests.
            if (!string.IsNullOrWhiteSpace(apiKeyName))
            {
                // Support both specific API key names and NULL values
                if (apiKeyName == "__NULL__")
                {
                    // The literal value __NULL__ acts as a marker that selects rows with no API
                    // key name, since comparing a column to NULL with = never matches in SQL.
                    apiKeyCondition = "AND [partnerUserAudit].[ApiKeyName] IS NULL";
                }
                else
                {
                    // Each single quote in the name is doubled so the value stays inside its SQL
                    // string literal. For example, O'Neil is written as 'O''Neil'.
                    apiKeyCondition = "AND [partnerUserAudit].[ApiKeyName] = '" + apiKeyName.Replace("'", "''") + "'";
                }
            }
            
            if (!string.IsNullOrWhiteSpace(ipAddress))
            {
                // One address is matched against both the IPv4 and IPv6 columns, so the caller
                // does not need to know which kind it passes. The quote doubling is applied
                // separately to each copy.
                ipAddressCondition = "AND ([partnerUserAudit].[IPv4] = '" + ipAddress.Replace("'", "''") + "' OR [partnerUserAudit].[IPv6] = '" + ipAddress.Replace("'", "''") + "')";
            }

            // This is the same base query as GetAuthenticationRequests, with placeholders 6 and 7
            // carrying the optional API key and IP conditions, each of which already begins with
            // AND.
            string print = string.Format(@"SELECT * 
                         FROM [PartnerUserAudit] [partnerUserAudit]
                         WHERE [partnerUserAudit].[Type] = {0} 
                           AND [partnerUserAudit].[Partner Id] = {1} 
                           AND [partnerUserAudit].[Action] IN ({2}, {3}) 
                           AND [partnerUserAudit].[Date] >= CONVERT(datetime, '{4:yyyy-MM-dd} 00:00:00:000')
                           AND [partnerUserAudit].[Date] <= CONVERT(datetime, '{5:yyyy-MM-dd} 23:59:59:999')
                           {6}
                           {7}",
                                                        AuditType.ServerAuth.Id(),
                                                        partnerId,
                                                        AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id,
                                                        startDate.Value, endDate.Value,
                                                        apiKeyCondition,
                                                        ipAddressCondition);

            return DalveVan.AuthServerAPI.Database.tables.TablePartnerUserAudit.GetDataSet(connection, print);
        }

        /// <summary>
        /// Gets distinct API key names used in authentications for a specific partner.
        /// </summary>
        /// <param name="connection">Database connection object</param>
        /// <param name="partnerId">Partner ID</param>
        /// <returns>List of distinct API key names</returns>
        public List<string> GetDistinctApiKeyNames(Connection connection, int partnerId)
        {
            // Returns each non-null, non-empty API key name used by this partner's ServerAuth OTP
            // or push-login rows, sorted by SQL Server and deduplicated by DISTINCT. There is no
            // date filter, so the list covers the whole history.
            string print = string.Format(@"SELECT DISTINCT [ApiKeyName]
                         FROM [PartnerUserAudit]
                         WHERE [Type] = {0} 
                           AND [Partner Id] = {1}
                           AND [Action] IN ({2}, {3})
                           AND [ApiKeyName] IS NOT NULL
                           AND [ApiKeyName] <> ''
                         ORDER BY [ApiKeyName]",
                                        AuditType.ServerAuth.Id(),
                                        partnerId,
                                        AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id);

            // The static overload is called with the caller's connection, as in the request
            // queries above.
            DataSet result = DalveVan.AuthServerAPI.Database.tables.TablePartnerUserAudit.GetDataSet(connection, print);
            
            var apiKeyNames = new List<string>();
            // The null-conditional test handles a null DataSet: result?.Tables.Count is then null,
            // and null > 0 is false, so an empty list comes back instead of an exception.
            if (result?.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in result.Tables[0].Rows)
                {
                    if (row["ApiKeyName"] != DBNull.Value)
                    {
                        // The list keeps the SQL ORDER BY order, because rows are appended in the
                        // sequence the DataTable holds them.
                        apiKeyNames.Add(row["ApiKeyName"].ToString());
                    }
                }
            }
            
            return apiKeyNames;
        }

        /// <summary>
        /// Gets distinct IP addresses used in authentications for a specific partner.
        /// </summary>
        /// <param name="connection">Database connection object</param>
        /// <param name="partnerId">Partner ID</param>
        /// <returns>List of distinct IP addresses</returns>
        public List<string> GetDistinctIpAddresses(Connection connection, int partnerId)
        {
            // IPv4 and IPv6 values are merged into a single IpAddress column, so one list shows
            // both kinds, sorted as text. UNION already removes duplicates across the two halves.
            // The same four filter values are passed twice because each half of the UNION needs
            // its own placeholders, 0 to 3 and 4 to 7.
            string print = string.Format(@"SELECT DISTINCT IpAddress
                         FROM (
                             SELECT [IPv4] AS IpAddress
                             FROM [PartnerUserAudit]
                             WHERE [Type] = {0} 
                               AND [Partner Id] = {1}
                               AND [Action] IN ({2}, {3})
                               AND [IPv4] IS NOT NULL
                               AND [IPv4] <> ''
                             UNION
                             SELECT [IPv6] AS IpAddress
                             FROM [PartnerUserAudit]
                             WHERE [Type] = {4} 
                               AND [Partner Id] = {5}
                               AND [Action] IN ({6}, {7})
                               AND [IPv6] IS NOT NULL
                               AND [IPv6] <> ''
                         ) AS CombinedIps
                         ORDER BY IpAddress",
                                        AuditType.ServerAuth.Id(),
                                        partnerId,
                                        AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id,
                                        AuditType.ServerAuth.Id(),
                                        partnerId,
                                        AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id);

            // As in GetDistinctApiKeyNames, the connection-taking static overload runs the query.
            DataSet result = DalveVan.AuthServerAPI.Database.tables.TablePartnerUserAudit.GetDataSet(connection, print);
            
            var ipAddresses = new List<string>();
            // A null DataSet or an empty first table yields an empty list, not null.
            if (result?.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in result.Tables[0].Rows)
                {
                    if (row["IpAddress"] != DBNull.Value)
                    {
                        ipAddresses.Add(row["IpAddress"].ToString());
                    }
                }
            }
            
            return ipAddresses;
        }

        /// <summary>
        /// Returns a single-row DataSet named Authentications holding nine counts: successful,
        /// failed and all authentication requests for this week, last week and this month.
        /// mondayStart is taken as the first day of the current week and monthStart as the first
        /// day of the current month.
        /// </summary>
        public DataSet GetAuthentications(int partnerId, DateTime mondayStart, DateTime monthStart)
        {
            TablePartnerUserAudit tablePartnerUserAudit = new TablePartnerUserAudit();
            // For example, if mondayStart is a Monday, lastWeekStart is the Monday seven days
            // earlier and lastWeekEnd is the Sunday six days after that, which is the day before
            // mondayStart.
            DateTime lastWeekStart = mondayStart.AddDays(-7);
            DateTime lastWeekEnd = lastWeekStart.AddDays(6);
            // The CTE keeps this partner's ServerAuth rows but drops every row whose ResultCode is
            // PushBadTooEarly, so those rows count in no column. Successful means ResultCode
            // equals Success and failed means any other code, so each All count is the sum of its
            // Successful and Failed counts. This-week and this-month windows have no upper bound,
            // so they run from their start day to the newest row. Last week is bounded by
            // lastWeekStart and lastWeekEnd. The format needs 39 arguments, indexes 0 to 38, which
            // are supplied in the same order as the subqueries.
            string computePrint = string.Format(@"DECLARE @AuthenticationCountTable TABLE (SuccessfulRequestsThisWeekCount INT, 
							                                          FailedRequestsThisWeekCount INT, 
						                                              AllRequestsThisWeekCount INT,
						                                              SuccessfulRequestsLastWeekCount INT,
						                                              FailedRequestsLastWeekCount INT,
						                                              AllRequestsLastWeekCount INT,
						                                              SuccessfulRequestsThisMonthCount INT,
						                                              FailedRequestsThisMonthCount INT,
						                                              AllRequestsThisMonthCount INT);

                        WITH AuthenticationHistoryCTE(
                             [Date]
	                        ,[Action]
	                        ,[ResultCode]
                        )
                        AS
                        (
                            SELECT [Date]
                                  ,[Action]
                                  ,[ResultCode]
                            FROM [dbo].[PartnerUserAudit]
                            WHERE [partnerUserAudit].[Type] = {0}
                              AND [partnerUserAudit].[Partner Id] = {1}
                              AND [partnerUserAudit].[ResultCode] <> {2}
                        )

                        INSERT INTO @AuthenticationCountTable (SuccessfulRequestsThisWeekCount,
							                                   FailedRequestsThisWeekCount,
						                                       AllRequestsThisWeekCount,
						                                       SuccessfulRequestsLastWeekCount,
						                                       FailedRequestsLastWeekCount,
						                                       AllRequestsLastWeekCount,
						                                       SuccessfulRequestsThisMonthCount,
						                                       FailedRequestsThisMonthCount,
						                                       AllRequestsThisMonthCount)
                        SELECT 
	                        (SELECT Count(*) 
	                         FROM AuthenticationHistoryCTE authenticationTable
	                         WHERE authenticationTable.[ResultCode] = {3} 
                               AND authenticationTable.[Action] IN ({4}, {5}) 
                               AND authenticationTable.[Date] >= CONVERT(datetime, '{6:yyyy-MM-dd} 00:00:00.000')),
	                        (SELECT Count(*) 
	                         FROM AuthenticationHistoryCTE authenticationTable
	                         WHERE authenticationTable.[ResultCode] <> {7} 
                               AND authenticationTable.[Action] IN ({8}, {9}) 
                               AND authenticationTable.[Date] >= CONVERT(datetime, '{10:yyyy-MM-dd} 00:00:00.000')),
	                        (SELECT Count(*) 
	                         FROM AuthenticationHistoryCTE authenticationTable
	                         WHERE authenticationTable.[Action] IN ({11}, {12}) 
                               AND authenticationTable.[Date] >= CONVERT(datetime, '{13:yyyy-MM-dd} 00:00:00.000')),
	                        (SELECT Count(*) 
	                         FROM AuthenticationHistoryCTE authenticationTable
	                         WHERE authenticationTable.[ResultCode] = {14} 
                               AND authenticationTable.[Action] IN ({15}, {16}) 
                               AND (authenticationTable.[Date] >= CONVERT(datetime, '{17:yyyy-MM-dd} 00:00:00.00') AND authenticationTable.[Date] <= CONVERT(datetime, '{18:yyyy-MM-dd} 23:59:59.99'))),
	                        (SELECT Count(*) 
	                         FROM AuthenticationHistoryCTE authenticationTable
	                         WHERE authenticationTable.[ResultCode] <> {19} 
                               AND authenticationTable.[Action] IN ({20}, {21}) 
                               AND (authenticationTable.[Date] >= CONVERT(datetime, '{22:yyyy-MM-dd} 00:00:00.00') AND authenticationTable.[Date] <= CONVERT(datetime, '{23:yyyy-MM-dd} 23:59:59.99'))),
	                        (SELECT Count(*) 
	                         FROM AuthenticationHistoryCTE authenticationTable
	                         WHERE authenticationTable.[Action] IN ({24}, {25}) 
                               AND (authenticationTable.[Date] >= CONVERT(datetime, '{26:yyyy-MM-dd} 00:00:00.00') AND authenticationTable.[Date] <= CONVERT(datetime, '{27:yyyy-MM-dd} 23:59:59.999'))),
	                        (SELECT Count(*) 
	                         FROM AuthenticationHistoryCTE authenticationTable
	                         WHERE authenticationTable.[ResultCode] = {28} 
                               AND authenticationTable.[Action] IN ({29}, {30}) 
                               AND authenticationTable.[Date] >= CONVERT(datetime, '{31:yyyy-MM-dd} 00:00:00.000')),
	                        (SELECT Count(*) 
	                         FROM AuthenticationHistoryCTE authenticationTable
	                         WHERE authenticationTable.[ResultCode] <> {32} 
                               AND authenticationTable.[Action] IN ({33}, {34}) 
                               AND authenticationTable.[Date] >= CONVERT(datetime, '{35:yyyy-MM-dd} 00:00:00.000')),
	                        (SELECT Count(*) 
	                         FROM AuthenticationHistoryCTE authenticationTable
	                         WHERE authenticationTable.[Action] IN ({36}, {37}) 
                               AND authenticationTable.[Date] >= CONVERT(datetime, '{38:yyyy-MM-dd} 00:00:00.000'))

                        SELECT * FROM @AuthenticationCountTable
                        ",
                        AuditType.ServerAuth.Id(),
                        partnerId,
                        AuditResultCode.PushBadTooEarly.Code,
                        AuditResultCode.Success.Code, AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id, mondayStart,
                        AuditResultCode.Success.Code, AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id, mondayStart,
                        AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id, mondayStart,
                        AuditResultCode.Success.Code, AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id, lastWeekStart, lastWeekEnd,
                        AuditResultCode.Success.Code, AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id, lastWeekStart, lastWeekEnd,
                        AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id, lastWeekStart, lastWeekEnd,
                        AuditResultCode.Success.Code, AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id, monthStart,
                        AuditResultCode.Success.Code, AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id, monthStart,
                        AuditAction.OTPValidation.Id, AuditAction.AuthVerifyPushLogin.Id, monthStart
            );

            // The instance overload takes the batch and a table name. The table variable's final
            // SELECT * is the batch's result set, with its columns in the order the table was
            // declared.
            return tablePartnerUserAudit.GetDataSet(computePrint, "Authentications");
        }
        /// <summary>
        /// Returns a single-row DataSet named SystemAlerts with counts of ActionRequired, Severe
        /// and Warning rows for this week, last week and this month. Unlike GetAuthentications, the
        /// this-week and this-month windows end at the end parameter's day.
        /// </summary>
        public DataSet GetSystemAlerts(int partnerId, DateTime mondayStart, DateTime monthStart, DateTime end)
        {
            TablePartnerUserAudit tablePartnerUserAudit = new TablePartnerUserAudit();
            // Last week is computed the same way as in GetAuthentications, from the Monday seven
            // days before mondayStart through the following Sunday.
            DateTime lastWeekStart = mondayStart.AddDays(-7);
            DateTime lastWeekEnd = lastWeekStart.AddDays(6);
            // The CTE counts every audit type for the partner, not only ServerAuth, but keeps only
            // rows with no Date Resolved and no Archive value, so resolving or archiving a row
            // removes it from every count. The INSERT names its columns in the same order as the
            // nine subqueries, so each count lands in its named column even though the table
            // variable declares them in a different order. There are 28 placeholders, 0 to 27,
            // matched by the argument list below.
            string computePrint = string.Format(@"DECLARE @SystemAlertsTable TABLE (ActionRequiredThisWeekCount INT, 
							                                           ActionRequiredLastWeekCount INT, 
							                               ActionRequiredThisMonthCount INT,
								                           SevereThisWeekCount INT,
								                           SevereLastWeekCount INT,
								                           SevereThisMonthCount INT,
								                           WarningThisWeekCount INT,
								                           WarningLastWeekCount INT,
								                           WarningThisMonthCount INT);

                         WITH SystemAlertsCTE(
                              [Date]
	                         ,[Severity]
                         )
                         AS
                         (
                             SELECT [Date]
                                   ,[Severity]
                             FROM [dbo].[PartnerUserAudit]
                             WHERE [partnerUserAudit].[Partner Id] = {0}
	                           AND [Date Resolved] IS NULL  
	                           AND [Archive] IS NULL
                         )

                         INSERT INTO @SystemAlertsTable (ActionRequiredThisWeekCount,
							                             SevereThisWeekCount,
								                         WarningThisWeekCount,
								                         ActionRequiredLastWeekCount,
								                         SevereLastWeekCount,
								                         WarningLastWeekCount,
								                         ActionRequiredThisMonthCount,
								                         SevereThisMonthCount,
								                         WarningThisMonthCount)
                        SELECT 
	                        (SELECT Count(*) 
	                         FROM SystemAlertsCTE systemAlertsTable
	                         WHERE systemAlertsTable.[Severity] = {1} 
                               AND (systemAlertsTable.[Date] >= CONVERT(datetime,'{2:yyyy-MM-dd} 00:00:00:000') AND systemAlertsTable.[Date] <= CONVERT(datetime,'{3:yyyy-MM-dd} 23:59:59.999'))),
	                        (SELECT Count(*) 
	                         FROM SystemAlertsCTE systemAlertsTable
	                         WHERE systemAlertsTable.[Severity] = {4} 
                               AND (systemAlertsTable.[Date] >= CONVERT(datetime,'{5:yyyy-MM-dd} 00:00:00:000') AND systemAlertsTable.[Date] <= CONVERT(datetime,'{6:yyyy-MM-dd} 23:59:59.999'))),
	                        (SELECT Count(*) 
	                         FROM SystemAlertsCTE systemAlertsTable
	                         WHERE systemAlertsTable.[Severity] = {7} 
                               AND (systemAlertsTable.[Date] >= CONVERT(datetime,'{8:yyyy-MM-dd} 00:00:00:000') AND systemAlertsTable.[Date] <= CONVERT(datetime,'{9:yyyy-MM-dd} 23:59:59.999'))),
	                        (SELECT Count(*) 
	                         FROM SystemAlertsCTE systemAlertsTable
	                         WHERE systemAlertsTable.[Severity] = {10} 
                               AND (systemAlertsTable.[Date] >= CONVERT(datetime,'{11:yyyy-MM-dd} 00:00:00:000') AND systemAlertsTable.[Date] <= CONVERT(datetime,'{12:yyyy-MM-dd} 23:59:59.999'))),
	                        (SELECT Count(*) 
	                         FROM SystemAlertsCTE systemAlertsTable
	                         WHERE systemAlertsTable.[Severity] = {13} 
                               AND (systemAlertsTable.[Date] >= CONVERT(datetime,'{14:yyyy-MM-dd} 00:00:00:000') AND systemAlertsTable.[Date] <= CONVERT(datetime,'{15:yyyy-MM-dd} 23:59:59.999'))),
	                        (SELECT Count(*) 
	                         FROM SystemAlertsCTE systemAlertsTable
	                         WHERE systemAlertsTable.[Severity] = {16} 
                               AND (systemAlertsTable.[Date] >= CONVERT(datetime,'{17:yyyy-MM-dd} 00:00:00:000') AND systemAlertsTable.[Date] <= CONVERT(datetime,'{18:yyyy-MM-dd} 23:59:59.999'))),
	                        (SELECT Count(*) 
	                         FROM SystemAlertsCTE systemAlertsTable
	                         WHERE systemAlertsTable.[Severity] = {19} 
                               AND (systemAlertsTable.[Date] >= CONVERT(datetime,'{20:yyyy-MM-dd} 00:00:00:000') AND systemAlertsTable.[Date] <= CONVERT(datetime,'{21:yyyy-MM-dd} 23:59:59.999'))),
	                        (SELECT Count(*) 
	                         FROM SystemAlertsCTE systemAlertsTable
	                         WHERE systemAlertsTable.[Severity] = {22} 
                               AND (systemAlertsTable.[Date] >= CONVERT(datetime,'{23:yyyy-MM-dd} 00:00:00:000') AND systemAlertsTable.[Date] <= CONVERT(datetime,'{24:yyyy-MM-dd} 23:59:59.999'))),
	                        (SELECT Count(*) 
	                         FROM SystemAlertsCTE systemAlertsTable
	                         WHERE systemAlertsTable.[Severity] = {25} 
                               AND (systemAlertsTable.[Date] >= CONVERT(datetime,'{26:yyyy-MM-dd} 00:00:00:000') AND systemAlertsTable.[Date] <= CONVERT(datetime,'{27:yyyy-MM-dd} 23:59:59.999')))

                        SELECT * FROM @SystemAlertsTable
                        ",
                        partnerId,
                        AuditSeverity.ActionRequired.Id(),
                        mondayStart, end,
                        AuditSeverity.Severe.Id(),
                        mondayStart, end,
                        AuditSeverity.Warning.Id(),
                        mondayStart, end,
                        AuditSeverity.ActionRequired.Id(),
                        lastWeekStart, lastWeekEnd,
                        AuditSeverity.Severe.Id(),
                        lastWeekStart, lastWeekEnd,
                        AuditSeverity.Warning.Id(),
                        lastWeekStart, lastWeekEnd,
                        AuditSeverity.ActionRequired.Id(),
                        monthStart, end,
                        AuditSeverity.Severe.Id(),
                        monthStart, end,
                        AuditSeverity.Warning.Id(),
                        monthStart, end
            );

            // The result table is named SystemAlerts in the returned DataSet.
            return tablePartnerUserAudit.GetDataSet(computePrint, "SystemAlerts");
        }
        /// <summary>
        /// Returns the single lowest-Id row for the partner that has no RemoteSyncDate yet and
        /// matches any of the selected severities, or null when there is none. Each severity flag
        /// selects its severity only when it equals the string "1". The flags are read with Equals,
        /// so a null flag throws NullReferenceException.
        /// </summary>
        public TablePartnerUserAudit SelectPartnerUserAuditListRemote(Int32 partnerId, String auditSuccess, String auditError, String auditWarning, String auditActionRequired, String auditInfo)
        {
            TablePartnerUserAudit tablePartnerUserAudit = new TablePartnerUserAudit(partnerId);
	        // This text uses the named placeholder @PartnerId, and partnerId is passed alongside
	        // the SQL to Get below.
	        String szSQL = "SELECT TOP (1) * FROM PartnerUserAudit WHERE [Partner Id] = @PartnerId AND RemoteSyncDate IS NULL";
	
	        // A partnerId of -1 selects rows whose Partner Id is NULL instead of a real partner,
	        // and this replacement text has no placeholder.
	        if (partnerId == -1)
	        {
		        szSQL = "SELECT TOP(1) * FROM PartnerUserAudit WHERE [Partner Id] IS NULL AND RemoteSyncDate IS NULL  ";
	        }
	
		
	        // Each selected flag adds one Severity term, and the terms are joined with OR. If no
	        // flag is "1", szWhere stays empty and rows of every severity qualify.
	        String szWhere = String.Empty;								
	        // SUCCESS
	        if (auditSuccess.Equals("1"))
	        {
		        szWhere += String.Format("[Severity] =  {0}", DalveVan.Constants.EnumExtensions.Id(AuditSeverity.Success));
	        }
	
	        // Error
	        if (auditError.Equals("1"))
	        {
		        // OR is added only when an earlier term exists, so the first selected severity
		        // never starts with a dangling OR.
		        if (!szWhere.IsNullOrEmpty()) 
                    szWhere += " OR ";
		        szWhere += String.Format(" [Severity] =  {0}", DalveVan.Constants.EnumExtensions.Id(AuditSeverity.Severe));
	        }
	
	        // Warning
	        if (auditWarning.Equals("1"))	
            {
		        if (!szWhere.IsNullOrEmpty()) 
                    szWhere += " OR ";
		        szWhere += String.Format(" [Severity] =  {0}", DalveVan.Constants.EnumExtensions.Id(AuditSeverity.Warning));
	        }

	        // Action Required
	        if (auditActionRequired.Equals("1"))	
	        {
		        if (!szWhere.IsNullOrEmpty()) 
                    szWhere += " OR ";
		        szWhere += String.Format(" [Severity] =  {0}", DalveVan.Constants.EnumExtensions.Id(AuditSeverity.ActionRequired));
	        }

	        // Info
	        if (auditInfo.Equals("1"))
	        {
		        if (!szWhere.IsNullOrEmpty()) 
                    szWhere += " OR ";
		        szWhere += String.Format(" [Severity] =  {0}", DalveVan.Constants.EnumExtensions.Id(AuditSeverity.Information));
	        }
			
	        // The OR list is wrapped in parentheses so it combines with the partner and sync
	        // conditions as one group. For example, with auditError and auditInfo set to "1", it
	        // appends AND ( [Severity] = Severe OR  [Severity] = Information).
	        if (!szWhere.IsNullOrEmpty())
	        {
		        szSQL = szSQL + " AND (" + szWhere + ") ";
	        }

	        // Ordering by Id makes TOP (1) pick the oldest pending row, so repeated calls work
	        // through the backlog in insertion order.
	        szSQL = szSQL + " ORDER BY Id";

	        // No row read leaves Id 0: null then tells the caller that nothing is pending.
	        tablePartnerUserAudit.Get(szSQL, partnerId);
	        return tablePartnerUserAudit.Id > 0 ? tablePartnerUserAudit : null;
        }

        /// <summary>
        /// Get Auth Logs to send as part of RemoteSync Job
        /// </summary>
        public List<TablePartnerUserAudit> SelectPartnerUserAuditListRemoteMultiple(
        int partnerId,
        string auditSuccess,
        string auditError,
        string auditWarning,
        string auditActionRequired,
        string auditInfo,
        int maxRecords = 1,
        DateTime? startDateUtc = null,
        DateTime? endDateUtc = null, 
        bool ignoreSyncStatus = false
    )
    {
        // Always returns a list; when no rows match, the list is empty.
        var result = new List<TablePartnerUserAudit>();

        // maxRecords is clamped to the range 1 to 5000 before it goes into TOP. For example, 0
        // becomes 1 and 10000 becomes 5000.
        if (maxRecords < 1) maxRecords = 1;
        if (maxRecords > 5000) maxRecords = 5_000;

        // Build severity condition (using table alias [pua])
        string severityWhere = string.Empty;

        // Severity flags work as in SelectPartnerUserAuditListRemote, but each term uses the [pua]
        // alias, because the joined PartnerUser tables also make bare column names ambiguous.
        if (auditSuccess.Equals("1"))
        {
            severityWhere += $"[pua].[Severity] = {DalveVan.Constants.EnumExtensions.Id(AuditSeverity.Success)}";
        }

        if (auditError.Equals("1"))
        {
            if (!severityWhere.IsNullOrEmpty()) severityWhere += " OR ";
            severityWhere += $"[pua].[Severity] = {DalveVan.Constants.EnumExtensions.Id(AuditSeverity.Severe)}";
        }

        if (auditWarning.Equals("1"))
        {
            if (!severityWhere.IsNullOrEmpty()) severityWhere += " OR ";
            severityWhere += $"[pua].[Severity] = {DalveVan.Constants.EnumExtensions.Id(AuditSeverity.Warning)}";
        }

        if (auditActionRequired.Equals("1"))
        {
            if (!severityWhere.IsNullOrEmpty()) severityWhere += " OR ";
            severityWhere += $"[pua].[Severity] = {DalveVan.Constants.EnumExtensions.Id(AuditSeverity.ActionRequired)}";
        }

        if (auditInfo.Equals("1"))
        {
            if (!severityWhere.IsNullOrEmpty()) severityWhere += " OR ";
            severityWhere += $"[pua].[Severity] = {DalveVan.Constants.EnumExtensions.Id(AuditSeverity.Information)}";
        }

        // With no flag selected this clause is empty, so rows of every severity are returned.
        string severityClause = !severityWhere.IsNullOrEmpty() ? " AND (" + severityWhere + ")" : string.Empty;

        // Partner filter (using alias [pua])
        string partnerFilter = partnerId == -1
            ? "[pua].[Partner Id] IS NULL"
            : $"[pua].[Partner Id] = {partnerId}";

        // Sync / Date filters
        string syncClause = ignoreSyncStatus ? string.Empty : "AND [pua].[RemoteSyncDate] IS NULL";

        // The UTC bounds are converted with DateTime.ToLocalTime, which treats an Unspecified Kind
        // as UTC and leaves a Local Kind unchanged. The Date column is therefore compared in the
        // server's local time.
        DateTime? startDateUtcValue =
            startDateUtc.HasValue
                ? startDateUtc.Value.ToLocalTime() 
                : (DateTime?)null;

        DateTime? endDateUtcValue =
            endDateUtc.HasValue
                ? endDateUtc.Value.ToLocalTime() 
                : (DateTime?)null;

        // Unlike the report queries, these bounds keep hours down to milliseconds, so the range is
        // exact rather than whole days. Either bound can be omitted independently.
        string dateStartClause = startDateUtcValue.HasValue
            ? $"AND [pua].[Date] >= CONVERT(datetime, '{startDateUtcValue.Value:yyyy-MM-dd HH:mm:ss.fff}')"
            : string.Empty;

        string dateEndClause = endDateUtcValue.HasValue
            ? $"AND [pua].[Date] <= CONVERT(datetime, '{endDateUtcValue.Value:yyyy-MM-dd HH:mm:ss.fff}')"
            : string.Empty;

        // Final SQL
        string szSQL = $@"SELECT TOP ({maxRecords}) 
                            [pua].[Id],
                            [pua].[Action],
                            [pua].[Result],
                            [pua].[ResultCode],
                            [pua].[Severity],
                            [pua].[Date],
                            [pua].[Type],
                            [pua].[Partner User Id],
                            [pua].[Partner Id],
                            [pua].[Archive],
                            [pua].[Date Resolved],
                            [pua].[Resolved Partner User Id],
                            [pua].[RemoteSyncDate],
                            [pua].[IPv4],
                            [pua].[IPv6],
                            [pua].[ApiKeyName],
                            [pua].[RequestData],
                            [pua].[PrintedSerialNumber],
                            [pua].[AuthenticationMethodId],
                            [pu].[Login Name] AS UserLoginName,
                            [pu].[Email] AS UserEmail,
                            [pssa].[SSO Name] AS SsoIdentity
                         FROM [PartnerUserAudit] [pua]
                         LEFT JOIN [PartnerUser] [pu] ON [pua].[Partner User Id] = [pu].[Id]
                         LEFT JOIN [PartnerUserSSOActivation] [pssa] ON [pu].[Id] = [pssa].[Partner User Id] AND [pu].[Partner Id] = [pssa].[Partner Id]
                         WHERE {partnerFilter} 
                           {syncClause}
                           {severityClause}
                           {dateStartClause}
                           {dateEndClause}
                         ORDER BY [pua].[Id]";

        // The query combines partnerFilter, where -1 selects rows with a NULL Partner Id, with
        // syncClause, which is dropped when ignoreSyncStatus is true so already synced rows are
        // returned as well. It also adds the optional severity and date clauses. The LEFT JOINs
        // add the user's login name, email and SSO name, leaving them NULL when no matching user
        // or activation row exists.
        var tablePartnerUserAudit = new TablePartnerUserAudit(partnerId);
        // The instance overload runs the SQL and names the result table RemoteSync.
        DataSet ds = tablePartnerUserAudit.GetDataSet(szSQL, "RemoteSync");

        // A null DataSet or an empty first table leaves the result list empty.
        if (ds?.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // Each row becomes a new entity in Id order. Text columns use ?.ToString(); a NULL
                // column arrives as DBNull.Value, whose ToString returns an empty string, so those
                // properties hold empty strings rather than null. IPv4, IPv6 and ApiKeyName are
                // also trimmed.
                var item = new TablePartnerUserAudit
                {
                    Id = row["Id"].ToInt32(),
                    Action = row["Action"].ToInt32(),
                    Result = row["Result"]?.ToString() ?? String.Empty,
                    ResultCode = row["ResultCode"].ToInt32(),
                    Severity = row["Severity"].ToInt16(),
                    Date = row["Date"].ToDateTime(),
                    Type = row["Type"].ToInt16(),
                    PartnerUserId = row["Partner User Id"].ToNullableInt(),
                    PartnerId = row["Partner Id"].ToNullableInt(),
                    Archive = row["Archive"].ToNullableInt16(),
                    DateResolved = row["Date Resolved"].ToNullableDateTime(),
                    ResolvedPartnerUserId = row["Resolved Partner User Id"].ToNullableInt(),
                    RemoteSyncDate = row["RemoteSyncDate"].ToNullableDateTime(),
                    IPv4 = row["IPv4"]?.ToString()?.Trim(),
                    IPv6 = row["IPv6"]?.ToString()?.Trim(),
                    ApiKeyName = row["ApiKeyName"]?.ToString()?.Trim(),
                    RequestData = row["RequestData"]?.ToString(), 
                    PrintedSerialNumber = row["PrintedSerialNumber"]?.ToString(),
                    UserLoginName = row["UserLoginName"]?.ToString(),
                    UserEmail = row["UserEmail"]?.ToString(),
                    SsoIdentity = row["SsoIdentity"]?.ToString()
                };

                // Optional AuthenticationMethod mapping
                if (ds.Tables[0].Columns.Contains("AuthenticationMethodId") &&
                    row["AuthenticationMethodId"] != DBNull.Value)
                {
                    // The stored integer is cast straight to AuthenticationMethod. When the column
                    // is NULL, the property keeps its default value.
                    item.AuthenticationMethod =
                        (AuthenticationMethod)row["AuthenticationMethodId"].ToInt32();
                }

                // The list keeps the SQL ORDER BY Id order, so callers see the oldest rows first.
                result.Add(item);
            }
        }

        return result;
    }
	        /// <summary>
        /// Gets latest authentication history for a specific user
        /// </summary>
        /// <param name="partnerUserId">Partner User ID</param>
        /// <param name="timeZone">Time Zone</param>
        /// <returns>Latest partner user audit entries</returns>
        public static IEnumerable<TablePartnerUserAudit> GetLatestUserAuthenticationHistory(int partnerUserId, string timeZone)
        {
            // A static pass-through to the table class, so callers can use it without creating an
            // instance of this class.
            return TablePartnerUserAudit.GetLatestUserAuthenticationHistory(partnerUserId, timeZone);
        }
    }
}
