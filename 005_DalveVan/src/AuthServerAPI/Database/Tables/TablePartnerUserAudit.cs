/*
 * Maps one row of the PartnerUserAudit table onto an object and moves it between the database and
 * callers. ReadDataReader fills the object from a single reader row, GetDataSetRecord fills it
 * from a row of a filled DataSet, and the Set*Parameters overrides bind its properties to
 * SqlCommand parameters for the insert, update, select and delete statements. Property setters
 * adjust values as they come in: setting Action also sets AuthenticationMethod, Result is cut to
 * the column length, and empty IP strings become null. Static helpers read a partner user's recent
 * authentication history, with a simpler fallback query, and return raw DataSets for
 * caller-supplied SQL.
 */
using System;
using System.Collections.Generic;
using DalveVan.Constants;
using DalveVan.Database;
using DalveVan.Extensions;
using DalveVan.Utility;
using DalveVan.Configuration;

namespace DalveVan.AuthServerAPI.Database.tables
{
    /// <summary>
    /// Entity and data-access object in one class. The protected overrides are the hooks declared
    /// by the PelreZaRepository base class, and the public methods run the SQL text that uses the
    /// parameters those hooks bind.
    /// </summary>
    public class TablePartnerUserAudit : PelreZaRepository
    {
        /// <summary>
        /// Longest Result text kept. SetResult truncates to this length and the same value is
        /// passed as the Result parameter size on insert and update.
        /// </summary>
        private const int MAX_RESULT_COL_LEN  = 2500;
        private const int MAX_IPV4_COL_LEN    =   15;
        /// <summary>
        /// Longest full IPv6 text: eight groups of four hex digits plus seven colons, 8*4+7 = 39.
        /// </summary>
        private const int MAX_IPV6_COL_LEN    =   39;
        private const int MAX_API_KEY_NAME_COL_LEN =  500;
        private const int MAX_REQUEST_DATA_COL_LEN =  1000;
        private const int MAX_PSN_COL_LEN     =   50;

        // Properties
        public int Id { get; set; }        
        /// <summary>
        /// Setting Action also sets AuthenticationMethod through SetAction, so any
        /// AuthenticationMethod that must differ from the derived one has to be assigned after
        /// Action.
        /// </summary>
        public int Action { get { return action; } set { SetAction(value); } }
        /// <summary>
        /// Virtual so a subclass can change how an action maps to an authentication method. The
        /// derived value comes from the AuditAction found for the number.
        /// </summary>
        protected virtual void SetAction(int value)
        {
            this.action = value;
            this.AuthenticationMethod = AuthenticationMethodExtension.GetByAuditAction(AuditAction.Find(action));
        }
        /// <summary>
        /// Builds a message key from a fixed prefix and the AuditAction name, then returns the
        /// system message text encoded for HTML and JavaScript. For example, an action whose Name
        /// is Login looks up "GEN_LabelAuditActionLogin".
        /// </summary>
        public string ActionName { get { return SyleLioMessageUtility.GetHtmlEncodedJavaScriptSystemMessage("GEN_LabelAuditAction" + AuditAction.Find(action).Name); } }
        public string ApiKeyName { get; set; }
        public Int16? Archive { get; set; }
        public DateTime? DateResolved { get; set; }
        /// <summary>
        /// Empty input is stored as null, so IPv4 holds either null or a non-empty string, and the
        /// IPv6 and IPAddress getters depend on that.
        /// </summary>
        public string IPv4
        {
            get { return iPv4; }
            set { iPv4 = value.IsNullOrEmpty() ? null : value; }
        }

        /// <summary>
        /// Returns the stored IPv6 if there is one. Otherwise it returns the stored IPv4 converted
        /// by IpAddressUtil.Ipv4ToIpv6, and otherwise null. SetAddParameters and
        /// SetUpdateParameters read this getter, so a record that has only an IPv4 value writes a
        /// converted value into the IPv6 column as well.
        /// </summary>
        public string IPv6 
        {
            get 
            {
                if (!this.iPv6.IsNullOrEmpty())
                {
                    return this.iPv6;
                }
                else if (!this.iPv4.IsNullOrEmpty())
                {
                    return IpAddressUtil.Ipv4ToIpv6(this.iPv4);
                }

                return null;
            }
            set { iPv6 = value.IsNullOrEmpty() ? null : value; }
            
        }

        /// <summary>
        /// Display text built from the stored fields, not the IPv6 getter, so no converted value
        /// appears here. With both set it returns "v4 (v6)". With only IPv6 set it returns IPv6.
        /// Otherwise it returns IPv4, which may be null.
        /// </summary>
        public string IPAddress
        {
            get
            {
                if (!this.iPv6.IsNullOrEmpty())
                {
                    if (!this.iPv4.IsNullOrEmpty())
                    {
                        return this.iPv4 + " (" + this.iPv6 + ")";
                    }

                    return this.iPv6;
                }

                return this.iPv4;
            }
        }

        public int? PartnerId { get; set; }
        public int? PartnerUserId { get; set; }
        public DateTime? RemoteSyncDate { get; set; }
        public string RequestData { get; set; }
        public int? ResolvedPartnerUserId { get; set; }
        /// <summary>
        /// Assignments go through SetResult, so a read or a property set can never hold more than
        /// MAX_RESULT_COL_LEN characters.
        /// </summary>
        public string Result { get { return result; } set { SetResult(value); } }
        /// <summary>
        /// Truncates rather than rejects. A 3000-character value keeps its first 2500 characters,
        /// while null, empty and short values are stored as given.
        /// </summary>
        protected virtual void SetResult(string value)
        {
            if (!value.IsNullOrEmpty() && (value.Length > MAX_RESULT_COL_LEN))
            {
                this.result = value.Substring(0, MAX_RESULT_COL_LEN);
            }
            else
            {
                this.result = value;
            }
        }
        public int ResultCode { get; set; }
        public Int16 Severity { get; set; }
        /// <summary>
        /// Defaults to the local time at construction, so a new audit entry is stamped when the
        /// object is created, not when it is inserted.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Now;
        public Int16 Type { get; set; }
        /// <summary>
        /// Has its own setter as well as the one called from SetAction. Assigning it after Action
        /// replaces the value derived from the action, which is what the history reader relies on.
        /// </summary>
        public AuthenticationMethod AuthenticationMethod { get { return authenticationMethod; } set { SetAuthenticationMethod(value); } }
        public string AuthenticationMethodName { get { return this.AuthenticationMethod.Name(); } }
        protected virtual void SetAuthenticationMethod(AuthenticationMethod value)
        {
            this.authenticationMethod = value;
        }
        /// <summary>
        /// Reads return "N/A" for null, empty or whitespace values. This shown value is also what
        /// the insert and update parameters send, so a blank serial number is written as "N/A", not
        /// NULL.
        /// </summary>
        public string PrintedSerialNumber
        {
            get
            { return this.printedSerialNumber.IsNullOrWhiteSpace() ? "N/A" : this.printedSerialNumber; }
            set { this.printedSerialNumber = value; }
        }
        public string UserLoginName { get; set; }
        public string UserEmail { get; set; }
        public string SsoIdentity { get; set; }


        // Fields
        protected string result;
        private AuthenticationMethod authenticationMethod;
        private string iPv4;
        private string iPv6;
        private int action;
        private string printedSerialNumber;

        // Constructors
        public TablePartnerUserAudit() { }
        /// <summary>
        /// Starts an entry already tied to a partner. Every other property keeps its default, and
        /// Date is the current time.
        /// </summary>
        public TablePartnerUserAudit(int partnerId) 
        {
            this.PartnerId = partnerId;
        }

        // Methods
        #region ReadDataReader() - Sets the data items from the ReadDataReader
        protected override void ReadDataReader(System.Data.SqlClient.SqlDataReader dataReader)
        {
            // Uses only the first row. If there is none, the method returns and leaves every
            // property unchanged.
            if (!dataReader.Read()) return;

            Id = dataReader["Id"].ToInt32();
            Action = dataReader["Action"].ToInt32();
            // Calls SetResult directly, which applies the same truncation as the Result property.
            SetResult(dataReader["Result"].ToString());
            ResultCode = dataReader["ResultCode"].ToInt32();
            Severity = dataReader["Severity"].ToInt16();
            Date = dataReader["Date"].ToDateTime();
            Type = dataReader["Type"].ToInt16();
            PartnerUserId = dataReader["Partner User Id"].ToNullableInt();
            PartnerId = dataReader["Partner Id"].ToNullableInt();
            // Checked for DBNull explicitly so a NULL column stays null and does not become a
            // converted number.
            Archive = dataReader["Archive"] == DBNull.Value ? (Int16?)null : dataReader["Archive"].ToInt16();
            DateResolved = dataReader["Date Resolved"].ToNullableDateTime();
            ResolvedPartnerUserId = dataReader["Resolved Partner User Id"].ToNullableInt();
            RemoteSyncDate = dataReader["RemoteSyncDate"].ToNullableDateTime();
            // Uses the property setters, so an empty column value becomes null here as well.
            IPv4 = dataReader["IPv4"].ToNullableString();
            IPv6 = dataReader["IPv6"].ToNullableString();
            ApiKeyName = dataReader["ApiKeyName"].ToNullableString();
            RequestData = dataReader["RequestData"].ToNullableString();
            PrintedSerialNumber = dataReader["PrintedSerialNumber"].ToNullableString();
        }
        #endregion ReadDataReader() - Sets the data items from the ReadDataReader

        #region SetAddParameters() - Set the add parameters
        /// <summary>
        /// Parameter names do not always match column names: PartnerUserId binds [Partner User Id]
        /// and AuthenticationMethod binds [AuthenticationMethodId] in the SQL text in Add. Renaming
        /// one side means changing both.
        /// </summary>
        protected override void SetAddParameters(System.Data.SqlClient.SqlCommand command)
        {
            // Id is declared without a value. The insert statement assigns SCOPE_IDENTITY() to @Id
            // so that this parameter carries the new row's identity.
            SqlCommandExtensions.AddParameterInt(command, "Id", true);
            command.AddAndSetParameterInt("Action", Action);
            command.AddAndSetParameterNText("Result", Result, MAX_RESULT_COL_LEN);
            command.AddAndSetParameterInt("ResultCode", ResultCode);
            command.AddAndSetParameterSmallInt("Severity", Severity);
            command.AddAndSetParameterDateTime("Date", Date);
            command.AddAndSetParameterSmallInt("Type", Type);
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId, true);
            command.AddAndSetParameterInt("PartnerId", PartnerId, true);
            command.AddAndSetParameterSmallInt("Archive", Archive, true);
            command.AddAndSetParameterDateTime("DateResolved", DateResolved, true);
            command.AddAndSetParameterInt("ResolvedPartnerUserId", ResolvedPartnerUserId, true);
            command.AddAndSetParameterDateTime("RemoteSyncDate", RemoteSyncDate, true);
            // Passes null when the value is empty. IPv6 on the next line goes through its getter,
            // so it may hold a value converted from IPv4.
            command.AddAndSetParameterChar("IPv4", !this.IPv4.IsNullOrEmpty() ? this.IPv4 : null, MAX_IPV4_COL_LEN, true);
            command.AddAndSetParameterChar("IPv6", !this.IPv6.IsNullOrEmpty() ? this.IPv6 : null, MAX_IPV6_COL_LEN, true);
            command.AddAndSetParameterNVarchar("ApiKeyName", ApiKeyName, MAX_API_KEY_NAME_COL_LEN, true);
            command.AddAndSetParameterNVarchar("RequestData", RequestData, MAX_REQUEST_DATA_COL_LEN, true);
            // Stores the numeric id of the enum value. It is read back by the history query as
            // [AuthenticationMethodId].
            command.AddAndSetParameterInt("AuthenticationMethod", AuthenticationMethod.Id(), true);
            command.AddAndSetParameterNVarchar("PrintedSerialNumber", this.PrintedSerialNumber,  MAX_PSN_COL_LEN, true); 
        }
        #endregion SetAddParameters() - Set the add parameters

        #region SetDeleteParameters() - Set the delete parameters
        /// <summary>
        /// Delete and select both key only on Id, so Id must already be set to the row's identity.
        /// </summary>
        protected override void SetDeleteParameters(System.Data.SqlClient.SqlCommand command)
        {
            command.AddAndSetParameterInt("Id", Id);
        }
        #endregion SetDeleteParameters() - Set the delete parameters

        #region SetSelectParameters() - Set the select parameters
        protected override void SetSelectParameters(System.Data.SqlClient.SqlCommand command)
        {
            command.AddAndSetParameterInt("Id", Id);
        }
        #endregion SetSelectParameters() - Set the select parameters

        #region SetUpdateParameters() - Set the update parameters
        /// <summary>
        /// Binds the same set as SetAddParameters, with Id given a value here because the UPDATE
        /// filters on it.
        /// </summary>
        protected override void SetUpdateParameters(System.Data.SqlClient.SqlCommand command)
        {
            command.AddAndSetParameterInt("Id", Id);
            command.AddAndSetParameterInt("Action", Action);
            command.AddAndSetParameterNText("Result", Result, MAX_RESULT_COL_LEN);
            command.AddAndSetParameterInt("ResultCode", ResultCode);
            command.AddAndSetParameterSmallInt("Severity", Severity);
            command.AddAndSetParameterDateTime("Date", Date);
            command.AddAndSetParameterSmallInt("Type", Type);
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId, true);
            command.AddAndSetParameterInt("PartnerId", PartnerId, true);
            command.AddAndSetParameterSmallInt("Archive", Archive, true);
            command.AddAndSetParameterDateTime("DateResolved", DateResolved, true);
            command.AddAndSetParameterInt("ResolvedPartnerUserId", ResolvedPartnerUserId, true);
            command.AddAndSetParameterDateTime("RemoteSyncDate", RemoteSyncDate, true);
            command.AddAndSetParameterChar("IPv4", !this.IPv4.IsNullOrEmpty() ? this.IPv4 : null, MAX_IPV4_COL_LEN, true);
            command.AddAndSetParameterChar("IPv6", !this.IPv6.IsNullOrEmpty() ? this.IPv6 : null, MAX_IPV6_COL_LEN, true);
            command.AddAndSetParameterNVarchar("ApiKeyName", ApiKeyName, MAX_API_KEY_NAME_COL_LEN, true);
            command.AddAndSetParameterNVarchar("RequestData", RequestData, MAX_REQUEST_DATA_COL_LEN, true);
            command.AddAndSetParameterInt("AuthenticationMethod", AuthenticationMethod.Id(), true);
            command.AddAndSetParameterNVarchar("PrintedSerialNumber", this.PrintedSerialNumber, MAX_PSN_COL_LEN, true);
        }
        #endregion SetUpdateParameters() - Set the update parameters

        /// <summary>
        /// Inserts the current property values and, on success, sets Id from the identity returned
        /// by the statement. Any exception from the insert is caught and discarded, so after a
        /// failure Id keeps its earlier value and the caller gets no exception.
        /// </summary>
        internal void Add()
        {
            const string sql = "INSERT INTO [PartnerUserAudit] ([Action]" +
                                                        "\r\n                        , [Result]" +
                                                        "\r\n                        , [ResultCode]" +
                                                        "\r\n                        , [Severity]" +
                                                        "\r\n                        , [Date]" +
                                                        "\r\n                        , [Type]" +
                                                        "\r\n                        , [Partner User Id]" +
                                                        "\r\n                        , [Partner Id]" +
                                                        "\r\n                        , [Archive]" +
                                                        "\r\n                        , [Date Resolved]" +
                                                        "\r\n                        , [Resolved Partner User Id]" +
                                                        "\r\n                        , [RemoteSyncDate]" +
                                                        "\r\n                        , [IPv4]" +
                                                        "\r\n                        , [IPv6]" +
                                                        "\r\n                        , [ApiKeyName]" +
                                                        "\r\n                        , [RequestData]" +
                                                        "\r\n                        , [AuthenticationMethodId]" +
                                                        "\r\n                        , [PrintedSerialNumber]) " +
                            "\r\n                        VALUES (@Action" +
                            "\r\n                            , @Result" +
                            "\r\n                            , @ResultCode" +
                            "\r\n                            , @Severity" +
                            "\r\n                            , @Date" +
                            "\r\n                            , @Type" +
                            "\r\n                            , @PartnerUserId" +
                            "\r\n                            , @PartnerId" +
                            "\r\n                            , @Archive" +
                            "\r\n                            , @DateResolved" +
                            "\r\n                            , @ResolvedPartnerUserId" +
                            "\r\n                            , @RemoteSyncDate" +
                            "\r\n                            , @IPv4" +
                            "\r\n                            , @IPv6" +
                            "\r\n                            , @ApiKeyName" +
                            "\r\n                            , @RequestData" +
                            "\r\n                            , @AuthenticationMethod" +
                            "\r\n                            , @PrintedSerialNumber)" +
                            "\r\n                        SET @Id = SCOPE_IDENTITY();";
            try
            {
                Id = Add(sql);
            }
            catch (System.Exception)
            {
            }
        }

        public TablePartnerUserAudit Get(string sql, int partnerId)
        {
            PartnerId = partnerId;

            List<System.Data.SqlClient.SqlParameter> parameters = new List<System.Data.SqlClient.SqlParameter>() { new System.Data.SqlClient.SqlParameter("@PartnerId", partnerId) };
            GetDataReader(sql, parameters.ToArray());

            return this;
        }

        /// <summary>
        /// Fills a table named "Table0", which is the name GetDataSetRecord reads. With no SQL
        /// given it selects every audit row joined to its PartnerUser row, so unmatched audit rows
        /// still appear with null user columns.
        /// </summary>
        public static System.Data.DataSet GetDataSet(Connection conn, string sql)
        {
            if (sql.IsNullOrEmpty())
                sql = "SELECT * " +
                        "\r\n                        FROM [PartnerUserAudit] [partnerUserAudit]" +
                        "\r\n                        LEFT OUTER JOIN [PartnerUser] [partnerUser] ON [partnerUserAudit].[Partner User Id] = [partnerUser].[Id]";

            System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(sql, conn.SqlConn);
            if (conn.SqlConn == null)
            {
                throw new System.Exception("TablePartnerUserAudit:GetDataSet()-> Connection is null");
            }
            else
            {
                using (System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(command))
                {
                    try
                    {
                        // Enlists the command in the connection's transaction when there is one.
                        // SqlClient refuses to run a command on a connection with a pending local
                        // transaction unless the command is given that transaction.
                        if (conn.GetSqlTransaction(1) != null)
                            adapter.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                        System.Data.DataSet ds = new System.Data.DataSet();
                        adapter.Fill(ds, "Table0");
                        return ds;
                    }
                    catch (System.Exception dse)
                    {
                        throw new System.Exception("Error in TablePartnerUserAudit:GetDataSet()-> " + dse.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Opens its own read-only connection for the call and names the filled table dataSetName.
        /// GetDataSetRecord reads only "Table0", so results meant for it must use that name.
        /// </summary>
        public System.Data.DataSet GetDataSet(string sql, string dataSetName)
        {
            System.Data.DataSet ds = null;

            using (Connection connection = PelreZaReadOnlyRepository.GetConnection())
            {
                using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(sql, connection.SqlConn))
                {
                    using (System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(command))
                    {
                        try
                        {
                            if (connection.GetSqlTransaction(1) != null)
                                adapter.SelectCommand.Transaction = connection.GetSqlTransaction(1);

                            ds = new System.Data.DataSet();
                            adapter.Fill(ds, dataSetName);
                        }
                        catch (System.Exception dse)
                        {
                            throw new System.Exception("Error in TablePartnerUserAudit:GetDataSet()-> " + dse.Message);
                        }
                    }
                    if (ds == null)
                    {
                        throw new System.Exception("Error in TablePartnerUserAudit:GetDataSet()-> Invalid Connection type.");
                    }

                    return ds;
                }
            }
        }

        /// <summary>
        /// Returns whatever integer the base ExecuteScalar gives for the SQL, so the statement
        /// should yield a single count value.
        /// </summary>
        public int RecordCount(string sql)
        {
            return this.ExecuteScalar(sql);
        }

        /// <summary>
        /// Rewrites every mapped column of the row whose Id matches, using the current property
        /// values. That includes the "N/A" shown for a blank serial number and any IPv6 value
        /// derived from IPv4.
        /// </summary>
        public void Update()
        {
            const string sql = "UPDATE [PartnerUserAudit] " +
                                            "\r\n                        SET [Action] = @Action" +
                                            "\r\n                          , [Result] = @Result " +
                                            "\r\n                          , [ResultCode] = @ResultCode " +
                                            "\r\n                          , [Severity] = @Severity " +
                                            "\r\n                          , [Date] = @Date " +
                                            "\r\n                          , [Type] = @Type " +
                                            "\r\n                          , [Partner User Id] = @PartnerUserId " +
                                            "\r\n                          , [Partner Id] = @PartnerId " +
                                            "\r\n                          , [Archive] = @Archive " +
                                            "\r\n                          , [Date Resolved] = @DateResolved " +
                                            "\r\n                          , [Resolved Partner User Id] = @ResolvedPartnerUserId " +
                                            "\r\n                          , [RemoteSyncDate] = @RemoteSyncDate " +
                                            "\r\n                          , [IPv4] = @IPv4 " +
                                            "\r\n                          , [IPv6] = @IPv6 " +
                                            "\r\n                          , [ApiKeyName] = @ApiKeyName " +
                                            "\r\n                          , [RequestData] = @RequestData " +
                                            "\r\n                          , [AuthenticationMethodId] = @AuthenticationMethod " +
                                            "\r\n                          , [PrintedSerialNumber] = @PrintedSerialNumber " +
                                            "\r\n                        WHERE [Id] = @Id";
            Update(sql);
        }

        /// <summary>
        /// Changes only RemoteSyncDate for this Id on the caller's connection. Set RemoteSyncDate
        /// and Id before calling.
        /// </summary>
        public void UpdateEventLogSyncComplete(Connection connection)
        {
            string sql = "UPDATE [PartnerUserAudit] " +
                                            "\r\n                        SET [RemoteSyncDate] = @RemoteSyncDate " +
                                            "\r\n                        WHERE [Id] = @Id";
            Update(connection, sql);
        }

        public static IEnumerable<TablePartnerUserAudit> GetLatestUserAuthenticationHistory(int partnerUserId, string timeZone)
        {
            List<System.Data.SqlClient.SqlParameter> parameters = new List<System.Data.SqlClient.SqlParameter>() { new System.Data.SqlClient.SqlParameter("@PartnerUserId", partnerUserId) };
            // The CTE numbers rows by ascending Date, and the outer TOP(n) with ORDER BY Date DESC
            // then keeps the n latest. Reads run at READ UNCOMMITTED, and the batch sets READ
            // COMMITTED again at the end so the isolation level does not stay changed on the
            // connection.
            String sql = string.Format(
                "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;" +
                        "\r\n                         WITH AuthenticationHistoryCTE(" +
                        "\r\n                              [row_id]" +
                        "\r\n\t                         ,[Date]" +
                        "\r\n\t                         ,[Action]" +
                        "\r\n\t                         ,[AuthenticationMethodId]" +
                        "\r\n\t                         ,[Result]" +
                        "\r\n\t                         ,[ResultCode]" +
                        "\r\n\t                         ,[Severity]" +
                        "\r\n\t                         ,[PrintedSerialNumber]" +
                        "\r\n\t                         ,[IPv4]" +
                        "\r\n\t                         ,[IPv6]" +
                            "\r\n                        ,[ApiKeyName]" +
                        "\r\n                         )" +
                        "\r\n                         AS" +
                        "\r\n                         (" +
                        "\r\n                             SELECT ROW_NUMBER() OVER(ORDER BY[Date]) as 'row_id'" +
                        "\r\n                                 ,[Date]" +
                        "\r\n                                 ,[Action]" +
                        "\r\n                                 ,[AuthenticationMethodId]" +
                        "\r\n                                 ,[Result]" +
                        "\r\n                                 ,[ResultCode]" +
                        "\r\n                                 ,[Severity]" +
                        "\r\n                                 ,[PrintedSerialNumber]" +
                        "\r\n                                 ,[IPv4]" +
                        "\r\n                                 ,[IPv6]" +
                                    "\r\n                        ,[ApiKeyName]" +
                        "\r\n                             FROM [dbo].[PartnerUserAudit]" +
                        "\r\n                             WHERE [Partner User Id] = @{0} AND" +
                        "\r\n                                   AuthenticationMethodId<> {1}" +
                        "\r\n                          )" +
                        "\r\n                          SELECT TOP({2})" +
                        "\r\n\t                          [row_id]" +
                        "\r\n\t                         ,[Date]" +
                        "\r\n\t                         ,[Action]" +
                        "\r\n\t                         ,[AuthenticationMethodId]" +
                        "\r\n\t                         ,[Result]" +
                        "\r\n\t                         ,[ResultCode]" +
                        "\r\n\t                         ,[Severity]" +
                        "\r\n\t                         ,[PrintedSerialNumber]" +
                        "\r\n\t                         ,[IPv4]" +
                        "\r\n\t                         ,[IPv6]" +
                                    "\r\n                        ,[ApiKeyName]" +
                        "\r\n                         FROM AuthenticationHistoryCTE" +
                        "\r\n                     " +
                        "\r\n                         ORDER BY[Date] DESC;" +
                        "\r\n                         SET TRANSACTION ISOLATION LEVEL READ COMMITTED;", "PartnerUserId", AuthenticationMethod.None.Id(), SyleLioConfiguration.MaxAuthenticationHistoryRecordCount());

            // If the CTE query fails for any reason, a plain TOP query with the same filter and
            // ordering is tried. Failures of that second query propagate to the caller.
            try
            {
                return GetUserAuthenticationHistoryItems(timeZone, sql, parameters.ToArray());
            }
            catch (System.Exception)
            {
                // The placeholders are in a different order here: {0} is the row limit, {1} is the
                // parameter name, and {2} is the None id.
                sql = string.Format("SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;" +
                        "\r\n                           SELECT TOP({0})" +
                        "\r\n                                [Date]" +
                        "\r\n                               ,[Action]" +
                        "\r\n                               ,[AuthenticationMethodId]" +
                        "\r\n                               ,[Result]" +
                        "\r\n                               ,[ResultCode]" +
                        "\r\n                               ,[Severity]" +
                        "\r\n                               ,[PrintedSerialNumber]" +
                        "\r\n                               ,[IPv4]" +
                        "\r\n                               ,[IPv6]" +
                        "\r\n                               ,[ApiKeyName]" +
                        "\r\n                           FROM [dbo].[PartnerUserAudit]" +
                        "\r\n                           WHERE [Partner User Id] = @{1} AND" +
                        "\r\n                                 AuthenticationMethodId<> {2}" +
                        "\r\n                           ORDER BY[Date] DESC;" +
                        "\r\n                         SET TRANSACTION ISOLATION LEVEL READ COMMITTED;", SyleLioConfiguration.MaxAuthenticationHistoryRecordCount(), "PartnerUserId", AuthenticationMethod.None.Id());

                // A new SqlParameter is needed because the first one is already in the failed
                // command's parameter collection, and SqlClient will not add a parameter that
                // belongs to another collection.
                parameters = new List<System.Data.SqlClient.SqlParameter>() { new System.Data.SqlClient.SqlParameter("@PartnerUserId", partnerUserId) };

                return GetUserAuthenticationHistoryItems(timeZone, sql, parameters.ToArray());
            }

        }

        /// <summary>
        /// Runs the query on a fresh read-only connection and builds one object per row, filling
        /// only the columns that both history queries return. The reader is closed and the
        /// connection closed in finally, whether or not reading succeeds.
        /// </summary>
        private static List<TablePartnerUserAudit> GetUserAuthenticationHistoryItems(string timeZone, string sql, params System.Data.SqlClient.SqlParameter[] parameters)
        {
            List<TablePartnerUserAudit> authenticationHistory = new List<TablePartnerUserAudit>();
            System.Data.SqlClient.SqlDataReader dataReader = null;

            using (Connection connection = PelreZaReadOnlyRepository.GetConnection())
            {
                using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(sql, connection.SqlConn))
                {
                    foreach (var p in parameters)
                    {
                        command.Parameters.Add(p);
                        command.Parameters[p.ParameterName ?? ""].Value = p.Value;
                    }

                    try
                    {
                        // Allows five seconds before the command times out. A timeout in the first
                        // query leads GetLatestUserAuthenticationHistory to try its fallback.
                        command.CommandTimeout = 5;
                        dataReader = command.ExecuteReader();

                        while (dataReader.Read())
                        {
                            // Order in this initializer matters. Action is set first and derives a
                            // method, and AuthenticationMethod then replaces that with the stored
                            // value. A NULL Date fails the DateTime cast and is reported as the
                            // wrapped exception.
                            authenticationHistory.Add(new TablePartnerUserAudit
                            {
                                Action = dataReader["Action"].ToInt32(),
                                AuthenticationMethod = (AuthenticationMethod)dataReader["AuthenticationMethodId"].ToInt32(),
                                Date = ((DateTime)dataReader["Date"]).ConvertServerTimeToLocalTime(timeZone),
                                Result = dataReader["Result"].ToString(),
                                ResultCode = dataReader["ResultCode"].ToInt32(),
                                Severity = dataReader["Severity"].ToInt16(),
                                PrintedSerialNumber = dataReader["PrintedSerialNumber"].ToString(),
                                IPv4 = dataReader["IPv4"].ToString().Trim(),
                                IPv6 = dataReader["IPv6"].ToString().Trim(),
                                ApiKeyName = dataReader["ApiKeyName"].ToString().Trim()
                            });
                        }
                    }
                    catch (System.Exception dse)
                    {
                        // Wraps the failure with only the inner message, so the original exception
                        // type and stack trace are not passed on.
                        throw new System.Exception("Unable to get item from the database -> " + dse.Message);
                    }
                    finally
                    {
                        if (dataReader != null)
                        {
                            dataReader.Close();
                        }
                        connection.CloseConnection();
                    }

                    return authenticationHistory;
                }
            }           
        }

        /// <summary>
        /// Returns true when the AuthenticationMethod table has at least one row and false when it
        /// is empty. A missing table or any other query error is thrown as an exception, not
        /// returned as false.
        /// </summary>
        public bool IsAuthenticationMethodTableAvailable(Connection conn)
        {
            bool success = false;

            if (conn.SqlConn == null)
                throw new System.Exception("SELECT :table : Connection is null");

            System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("SELECT TOP(1) * FROM AuthenticationMethod WITH (NOLOCK)", conn.SqlConn);
            try
            {
                // Same transaction enlistment rule as in GetDataSet. Without it, ExecuteReader
                // would fail while a local transaction is open on the connection.
                if (conn.GetSqlTransaction(1) != null)
                    command.Transaction = conn.GetSqlTransaction(1);

                using System.Data.SqlClient.SqlDataReader dataReader = command.ExecuteReader(); // Get the values from the table.
                if (dataReader.Read())
                {
                    success = true;
                }
                dataReader.Close();

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Error in tablePartnerUserAudit:SelectRemote()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return success;
        }

        /// <summary>
        /// Copies row nItem (zero-based) of the "Table0" table into this instance and returns false
        /// once nItem passes the last row. A negative nItem is not checked and fails at the row
        /// indexer.
        /// </summary>
        public bool GetDataSetRecord(System.Data.DataSet ds, int nItem)
        {
            if (ds == null)
            {
                throw new System.Exception("Error - Did not call GetDataSet() first.");
            }

            // Get the first table
            System.Data.DataTable table;
            table = ds.Tables["Table0"];

            // See if the index goes past the end of the result set
            if (nItem > table.Rows.Count - 1)
            {
                return false;
            }

            // Every column is tested through ToString(), and DBNull gives an empty string. Empty
            // non-nullable numbers therefore become -1 and empty nullable ones null: a NULL
            // Severity becomes -1, a NULL Partner Id becomes null.
            if (table.Rows[nItem]["Id"].ToString().Length > 0)
            {
                Id = Convert.ToInt32(table.Rows[nItem]["Id"].ToString());
            }
            else
            {
                Id = -1;
            }

            if (table.Rows[nItem]["Action"].ToString().Length > 0)
            {
                Action = Convert.ToInt32(table.Rows[nItem]["Action"].ToString());
            }
            else
            {
                Action = -1;
            }

            if (table.Rows[nItem]["ResultCode"].ToString().Length > 0)
            {
                ResultCode = Convert.ToInt32(table.Rows[nItem]["ResultCode"].ToString());
            }
            else
            {
                ResultCode = -1;
            }

            if (table.Rows[nItem]["Result"].ToString().Length > 0)
            {
                // Goes through the Result setter, so text longer than MAX_RESULT_COL_LEN is
                // truncated here as well.
                Result = Convert.ToString(table.Rows[nItem]["Result"].ToString());
            }
            else
            {
                Result = null;
            }

            if (table.Rows[nItem]["ApiKeyName"].ToString().Length > 0)
            {
                ApiKeyName = Convert.ToString(table.Rows[nItem]["ApiKeyName"].ToString());
            }
            else
            {
                ApiKeyName = null;
            }

            if (table.Rows[nItem]["IPv4"].ToString().Length > 0)
            {
                IPv4 = Convert.ToString(table.Rows[nItem]["IPv4"].ToString());
            }
            else
            {
                IPv4 = null;
            }

            if (table.Rows[nItem]["IPv6"].ToString().Length > 0)
            {
                IPv6 = Convert.ToString(table.Rows[nItem]["IPv6"].ToString());
            }
            else
            {
                IPv6 = null;
            }

            if (table.Rows[nItem]["PrintedSerialNumber"].ToString().Length > 0)
            {
                PrintedSerialNumber = Convert.ToString(table.Rows[nItem]["PrintedSerialNumber"].ToString());
            }
            else
            {
                // Storing null means the PrintedSerialNumber getter later shows "N/A", and an
                // Update would write "N/A".
                PrintedSerialNumber = null;
            }

            if (table.Rows[nItem]["Severity"].ToString().Length > 0)
            {
                Severity = Convert.ToInt16(table.Rows[nItem]["Severity"].ToString());
            }
            else
            {
                Severity = -1;
            }

            // If Date is empty, the property keeps its previous value and is not cleared. Reusing
            // one instance across rows can carry the date over from an earlier row.
            if (table.Rows[nItem]["Date"].ToString().Length > 0)
            {
                // Parses the DataRow's string form of the date, which uses the current culture on
                // both sides, so it reads back the value DataRow.ToString produced.
                Date = DateTime.Parse(table.Rows[nItem]["Date"].ToString());
            }

            if (table.Rows[nItem]["Type"].ToString().Length > 0)
            {
                Type = Convert.ToInt16(table.Rows[nItem]["Type"].ToString());
            }
            else
            {
                Type = -1;
            }

            if (table.Rows[nItem]["Partner User Id"].ToString().Length > 0)
            {
                PartnerUserId = Convert.ToInt32(table.Rows[nItem]["Partner User Id"].ToString());
            }
            else
            {
                PartnerUserId = null;
            }

            if (table.Rows[nItem]["Partner Id"].ToString().Length > 0)
            {
                PartnerId = Convert.ToInt32(table.Rows[nItem]["Partner Id"].ToString());
            }
            else
            {
                PartnerId = null;
            }

            if (table.Rows[nItem]["Archive"].ToString().Length > 0)
            {
                Archive = Convert.ToInt16(table.Rows[nItem]["Archive"].ToString());
            }
            else
            {
                Archive = null;
            }

            // Empty values clear the nullable dates to null, unlike Date above.
            if (table.Rows[nItem]["Date Resolved"].ToString().Length > 0)
            {
                DateResolved = DateTime.Parse(table.Rows[nItem]["Date Resolved"].ToString());
            }
            else
            {
                DateResolved = null;
            }

            if (table.Rows[nItem]["Resolved Partner User Id"].ToString().Length > 0)
            {
                ResolvedPartnerUserId = Convert.ToInt32(table.Rows[nItem]["Resolved Partner User Id"].ToString());
            }
            else
            {
                ResolvedPartnerUserId = null;
            }

            if (table.Rows[nItem]["RemoteSyncDate"].ToString().Length > 0)
            {
                RemoteSyncDate = DateTime.Parse(table.Rows[nItem]["RemoteSyncDate"].ToString());
            }
            else
            {
                RemoteSyncDate = null;
            }


            return true;
        }
    }
}
