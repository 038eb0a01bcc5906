/*
 * Maps one row of the PartnerSSOApps table, which holds a partner's SSO application settings, onto
 * a plain object and moves it to and from SQL Server. Add inserts the properties and reads the new
 * identity back into Id, and Update rewrites every column of the row with that Id. Select and the
 * two lookup methods, by SP issuer and by app name, load the first matching row into the
 * properties through ReadDataReader, while GetDataSet returns raw rows in a DataSet without
 * touching the properties. SetParameters and ReadDataReader hold the column mapping shared by
 * these methods. Each method requires conn.SqlConn to be set and joins the connection's
 * transaction when GetSqlTransaction(1) returns one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// An instance is a mutable record of one row; each successful load overwrites every property,
    /// and Update writes all of them back, so unset properties are stored as they stand.
    /// </summary>
    public class TablePartnerSSOApps
    {
        public int Id { get; set; }
        public int PartnerId { get; set; }
        public short? SSOAllowableInitiation { get; set; }
        public int SSOAppId { get; set; }
        public string SSOAppImageURL { get; set; }
        public string SSOAppName { get; set; }
        public short? SSOAppType { get; set; }
        public string SSOAssertionConsumerServiceURL { get; set; }
        /// <summary>
        /// Kept as text and bound with a size of 10; this class never parses it into a time value.
        /// </summary>
        public string SSOAssertionTimeSpanHHMMSS { get; set; }
        public string SSOAttributeListValuePairs { get; set; }
        public string SSOAudienceURI { get; set; }
        public string SSOIdPIssuer { get; set; }
        public string SSORelayState { get; set; }
        public string SSOSPIssuer { get; set; }
        public string SSOSPLoginURL { get; set; }
        public string SSOSPLogoutURL { get; set; }
        public string SSOSPLogoutBinding { get; set; }
        public bool? SSORequireSignedLogoutRequests { get; set; }
        public bool? SSOSignLogoutResponses { get; set; }
        public short? SSOSubjectSource { get; set; }
        public short? SSOSubjectType { get; set; }
        public int? StockAppId { get; set; }

        #region Methods

        public void Add(Connection conn)
        {
            // Column names contain spaces and must match the table exactly, except [PartnerId],
            // which has none. The trailing SET returns SCOPE_IDENTITY() through the @Id output
            // parameter, so the new key arrives without a second query.
            const string sql = @"INSERT INTO PartnerSSOApps ([PartnerId],
                                        [SSO App Id],
                                        [SSO App Name],
                                        [SSO Subject Type],
                                        [SSO Subject Source],
                                        [SSO SP Login URL],
                                        [SSO SP Logout URL],
                                        [SSO SP Logout Binding],
                                        [SSO Require Signed Logout Requests],
                                        [SSO Sign Logout Responses],
                                        [SSO Attribute List Value Pairs],
                                        [SSO IdP Issuer],
                                        [SSO SP Issuer],
                                        [SSO App Image URL],
                                        [SSO Audience URI],
                                        [SSO Assertion Consumer Service URL],
                                        [SSO Relay State],
                                        [SSO Assertion Time Span_HH_MM_SS],
                                        [Stock App Id],
                                        [SSO Allowable Initiation],
                                        [SSO App Type]) 
            VALUES (@PartnerId,
                    @SSOAppId,
                    @SSOAppName,
                    @SSOSubjectType,
                    @SSOSubjectSource,
                    @SSOSPLoginURL,
                    @SSOSPLogoutURL,
                    @SSOSPLogoutBinding,
                    @SSORequireSignedLogoutRequests,
                    @SSOSignLogoutResponses,
                    @SSOAttributeListValuePairs,
                    @SSOIdPIssuer,
                    @SSOSPIssuer,
                    @SSOAppImageURL,
                    @SSOAudienceURI,
                    @SSOAssertionConsumerServiceURL,
                    @SSORelayState,
                    @SSOAssertionTimeSpanHHMMSS,
                    @StockAppId,
                    @SSOAllowableInitiation,
                    @SSOAppType)
            SET @Id = SCOPE_IDENTITY();";

            // numAttempts counts only duplicate-key failures (error 2601); any other SQL error
            // throws at once and ends the loop.
            int numAttempts = 0;
            var addOk = false;

            while (!addOk)
            {
                // Each pass assumes success; only the catch block clears the flag to ask for
                // another pass.
                addOk = true;
                bool _need_dispose = true;
                if (conn.SqlConn == null)
                {
                    throw new Exception("TablePartnerSSOApps:Add()-> Connection is null");
                }
                // A new command is built on every pass because the one from the previous pass was
                // disposed in finally.
                var command = new SqlCommand(sql, conn.SqlConn);

                var _idParameter = new SqlParameter("@Id", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };

                command.Parameters.Add(_idParameter);

                // isAdd is true so @Id, already added as the output parameter, is not added a
                // second time as an input.
                SetParameters(command, true);

                try
                {
                    // A command on a connection with a pending local transaction must be enlisted
                    // in it, or SqlClient refuses to run it.
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        command.Transaction = conn.GetSqlTransaction(1);
                    }

                    // The scalar result is ignored; the id is taken from the output parameter
                    // below.
                    command.ExecuteScalar();

                    // Set full value of Primary Key
                    Id = (int)_idParameter.Value;
                }
                catch (SqlException ex)
                {
                    addOk = false;
                    var errorString = "Error in TablePartnerSSOApps:Add()-> " + ex.Message;

                    // On error 2601, a duplicate key in a unique index, the identical insert is
                    // tried again. The 11th such failure takes numAttempts to 11, which exceeds 10
                    // and throws, so at most 11 executions happen.
                    if (ex.Number == 2601)
                    {
                        numAttempts++;
                        if (numAttempts > 10)
                        {
                            throw new Exception(errorString);
                        }
                    }
                    else
                    {
                        // Any other SQL error is rethrown immediately as a plain Exception with
                        // the method prefix and the original message; non-SQL exceptions are not
                        // caught here and pass out unchanged.
                        throw new Exception(errorString);
                    }
                }
                finally
                {
                    // _need_dispose is never set to false, so the command is disposed on every
                    // pass.
                    if (_need_dispose)
                    {
                        command.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Runs sql, or a select of every row and column of PartnerSSOApps when sql is null or
        /// empty, and returns the rows in a new DataSet. No parameters are bound and the object's
        /// properties are neither read nor changed, so a custom query must carry any values in its
        /// own text.
        /// </summary>
        public DataSet GetDataSet(Connection conn, String sql)
        {
            DataSet ds = null;

            if (sql.IsNullOrEmpty())
            {
                sql = "SELECT * FROM PartnerSSOApps";
            }
            bool _need_dispose = true;
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerSSOApps:GetDataSet()-> Connection is null");
            }
            // The adapter builds its SelectCommand from sql on this connection; Fill opens and
            // closes the connection itself only when it finds it closed.
            var da = new SqlDataAdapter(sql, conn.SqlConn);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    da.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                }

                ds = new DataSet();
                // The rows land in a DataTable named Table0, so callers can reach it by that name
                // or as the first table.
                da.Fill(ds, "Table0");
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerSSOApps:GetDataSet()-> " + ex.Message);
            }
            finally
            {
                if (_need_dispose)
                {
                    // Disposing the adapter does not clear the DataSet it filled, which is still
                    // returned below.
                    da.Dispose();
                }
            }
            if(ds == null)
            {
                throw new Exception("Error in TablePartnerSSOApps:GetDataSet()-> Invalid Connection type.");
            }
            return ds;
        }

        /// <summary>
        /// Finds the first row whose [SSO SP Issuer] equals spIssuer, narrowed to one partner when
        /// partnerId has a value, and loads it into the properties. Returns false and leaves the
        /// properties as they were when nothing matches.
        /// </summary>
        public bool GetPartnerSsoAppByPartnerIdBySpIssuer(Connection conn, int? partnerId, String spIssuer)
        {
            bool found = false;

            var sql = "SELECT * FROM PartnerSSOApps WHERE [SSO SP Issuer] = @SSOSPIssuer";
            if (partnerId != null)
            {
                // partnerId is an int?, so it is written into the SQL text as a number: with
                // partnerId 7 the query ends in AND [PartnerId] = 7. A null partnerId leaves the
                // search open across every partner.
                sql += $" AND [PartnerId] = {partnerId}";
            }
            bool _need_dispose = true;
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerSSOApps:GetPartnerSsoAppByPartnerIdBySpIssuer()-> Connection is null");
            }
            var command = new SqlCommand(sql, conn.SqlConn);

            // The issuer is bound as an nvarchar parameter of size 100, the same size
            // SetParameters uses when writing this column.
            command.AddAndSetParameterNVarchar("SSOSPIssuer", spIssuer, 100);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                using (var dataReader = command.ExecuteReader())
                {
                    // The query has no ORDER BY, so when several rows match, which one loads is
                    // left to the server.
                    if (dataReader.Read())
                    {
                        found = true;
                        ReadDataReader(dataReader);
                    }

                    dataReader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerSSOApps:GetPartnerSsoAppByPartnerIdBySpIssuer()-> " + ex.Message);
            }
            finally
            {
                if (_need_dispose)
                {
                    command.Dispose();
                }
            }
            return found;
        }

        /// <summary>
        /// Same pattern as the issuer lookup, keyed on partner and [SSO App Name]; here partnerId
        /// cannot be null, so the partner filter is always part of the query.
        /// </summary>
        public bool GetPartnerSsoAppByPartnerIdByAppName(Connection conn, int partnerId, String appName)
        {
            bool found = false;

            // partnerId is interpolated as an integer literal, so 12 gives [PartnerId] = 12, while
            // the app name is bound as the @SSOAppName parameter.
            var sql = $"SELECT * FROM PartnerSSOApps WHERE [PartnerId] = {partnerId} AND [SSO App Name] = @SSOAppName";
            bool _need_dispose = true;
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerSSOApps:GetPartnerSsoAppByPartnerIdByAppName()-> Connection is null");
            }
            var command = new SqlCommand(sql, conn.SqlConn);

            command.AddAndSetParameterNVarchar("SSOAppName", appName, 100);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                // The using declaration disposes the reader when the try block ends, also on an
                // exception; the Close call below only releases it earlier on the normal path.
                using var dataReader = command.ExecuteReader();
                if (dataReader.Read())
                {
                    found = true;
                    ReadDataReader(dataReader);
                }

                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerSSOApps:GetPartnerSsoAppByPartnerIdByAppName()-> " + ex.Message);
            }
            finally
            {
                if (_need_dispose)
                {
                    command.Dispose();
                }
            }
            return found;
        }

        public bool Select(Connection conn, String sql)
        {
            var found = false;

            const string sqlDefault = @"SELECT * 
                                     FROM PartnerSSOApps
                                     WHERE [Id] = @Id";
            if (sql.IsNullOrEmpty())
            {
                sql = sqlDefault;
            }
            bool _need_dispose = true;
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerSSOApps:Select()-> Connection is null");
            }
            var command = new SqlCommand(sql, conn.SqlConn);

            // @Id is bound from the current Id even when a custom query is passed, so such a query
            // may use it.
            command.AddAndSetParameterInt("Id", Id);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                using var dataReader = command.ExecuteReader();
                if (dataReader.Read())
                {
                    found = true;
                    ReadDataReader(dataReader);
                }

                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerSSOApps:Select()-> " + ex.Message);
            }
            finally
            {
                if (_need_dispose)
                {
                    command.Dispose();
                }
            }
            return found;
        }

        /// <summary>
        /// Writes every property to the row whose Id equals the current Id; if no row has that Id
        /// nothing changes and no error is raised, since the affected row count is not checked.
        /// </summary>
        public void Update(Connection conn)
        {
            const string sql = @"UPDATE PartnerSSOApps  
            SET [PartnerId] = @PartnerId, 
                [SSO App Id] = @SSOAppId, 
                [SSO App Name] = @SSOAppName, 
                [SSO Subject Type] = @SSOSubjectType, 
                [SSO Subject Source] = @SSOSubjectSource, 
                [SSO SP Login URL] = @SSOSPLoginURL, 
                [SSO SP Logout URL] = @SSOSPLogoutURL, 
                [SSO SP Logout Binding] = @SSOSPLogoutBinding,
                [SSO Require Signed Logout Requests] = @SSORequireSignedLogoutRequests,
                [SSO Sign Logout Responses] = @SSOSignLogoutResponses,
                [SSO Attribute List Value Pairs] = @SSOAttributeListValuePairs, 
                [SSO IdP Issuer] = @SSOIdPIssuer, 
                [SSO SP Issuer] = @SSOSPIssuer, 
                [SSO App Image URL] = @SSOAppImageURL,
                [SSO Audience URI] = @SSOAudienceURI, 
                [SSO Assertion Consumer Service URL] = @SSOAssertionConsumerServiceURL, 
                [SSO Relay State] = @SSORelayState, 
                [SSO Assertion Time Span_HH_MM_SS] = @SSOAssertionTimeSpanHHMMSS, 
                [Stock App Id] = @StockAppId, 
                [SSO Allowable Initiation] = @SSOAllowableInitiation, 
                [SSO App Type] = @SSOAppType 
            WHERE Id = @Id";
            bool _need_dispose = true;
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerSSOApps:Update()-> Connection is null");
            }
            var command = new SqlCommand(sql, conn.SqlConn);
            // isAdd false makes SetParameters bind @Id as an input for the WHERE clause.
            SetParameters(command, false);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerSSOApps:Update()-> " + ex.Message);
            }
            finally
            {
                if (_need_dispose)
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Overwrites every property from the reader's current row, so the caller must have got
        /// true from Read first. Most text columns go through ToNullableString, while the logout
        /// binding and the two logout-signing flags are read with GetValueOrDefault. A new column
        /// must be added here, in SetParameters and in both SQL statements.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["PartnerId"].ToInt32();
            SSOAppId = dataReader["SSO App Id"].ToInt32();
            SSOAppName = dataReader["SSO App Name"].ToNullableString();
            SSOSubjectType = dataReader["SSO Subject Type"].ToNullableInt16();
            SSOSubjectSource = dataReader["SSO Subject Source"].ToNullableInt16();
            SSOSPLoginURL = dataReader["SSO SP Login URL"].ToNullableString();
            SSOSPLogoutURL = dataReader["SSO SP Logout URL"].ToNullableString();
            SSOSPLogoutBinding = dataReader.GetValueOrDefault<string>("SSO SP Logout Binding");
            SSORequireSignedLogoutRequests = dataReader.GetValueOrDefault<bool?>("SSO Require Signed Logout Requests");
            SSOSignLogoutResponses = dataReader.GetValueOrDefault<bool?>("SSO Sign Logout Responses");
            SSOAttributeListValuePairs = dataReader["SSO Attribute List Value Pairs"].ToNullableString();
            SSOIdPIssuer = dataReader["SSO IdP Issuer"].ToNullableString();
            SSOSPIssuer = dataReader["SSO SP Issuer"].ToNullableString();
            SSOAppImageURL = dataReader["SSO App Image URL"].ToNullableString();
            SSOAudienceURI = dataReader["SSO Audience URI"].ToNullableString();
            SSOAssertionConsumerServiceURL = dataReader["SSO Assertion Consumer Service URL"].ToNullableString();
            SSORelayState = dataReader["SSO Relay State"].ToNullableString();
            SSOAssertionTimeSpanHHMMSS = dataReader["SSO Assertion Time Span_HH_MM_SS"].ToNullableString();
            StockAppId = dataReader["Stock App Id"].ToNullableInt();
            SSOAllowableInitiation = dataReader["SSO Allowable Initiation"].ToNullableInt16();
            SSOAppType = dataReader["SSO App Type"].ToNullableInt16();
        }

        private void SetParameters(SqlCommand command, bool isAdd)
        {

            // Id is bound only for Update, whose WHERE clause uses it; Add supplies @Id itself as
            // an output parameter.
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", Id);
            }
            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterInt("SSOAppId", SSOAppId);
            // SSOAttributeListValuePairs is sent as varchar, and the other text fields as nvarchar.
            command.AddAndSetParameterNVarchar("SSOAppName", SSOAppName, 100, true);
            // The short? properties are bound as smallint, and the int? ones as int.
            command.AddAndSetParameterSmallInt("SSOSubjectType", SSOSubjectType, true);
            command.AddAndSetParameterSmallInt("SSOSubjectSource", SSOSubjectSource, true);
            command.AddAndSetParameterNVarchar("SSOSPLoginURL", SSOSPLoginURL, 250, true);
            command.AddAndSetParameterNVarchar("SSOSPLogoutURL", SSOSPLogoutURL, 250, true);
            command.AddAndSetParameterNVarchar("SSOSPLogoutBinding", SSOSPLogoutBinding, 100, true);
            command.AddAndSetParameterBit("SSORequireSignedLogoutRequests", SSORequireSignedLogoutRequests, true);
            command.AddAndSetParameterBit("SSOSignLogoutResponses", SSOSignLogoutResponses, true);
            // Size -1 is the size SqlClient uses for a varchar(max) parameter, so the attribute
            // list has no fixed length here.
            command.AddAndSetParameterVarchar("SSOAttributeListValuePairs", SSOAttributeListValuePairs, -1, true);
            command.AddAndSetParameterNVarchar("SSOIdPIssuer", SSOIdPIssuer, 100, true);
            command.AddAndSetParameterNVarchar("SSOSPIssuer", SSOSPIssuer, 100, true);
            // The image URL gets the widest fixed size, 500; the other URLs and the relay state
            // use 250.
            command.AddAndSetParameterNVarchar("SSOAppImageURL", SSOAppImageURL, 500, true);
            command.AddAndSetParameterNVarchar("SSOAudienceURI", SSOAudienceURI, 250, true);
            command.AddAndSetParameterNVarchar("SSOAssertionConsumerServiceURL", SSOAssertionConsumerServiceURL, 250, true);
            command.AddAndSetParameterNVarchar("SSORelayState", SSORelayState, 250, true);
            // The time span is bound as text of at most 10 characters; nothing here checks its
            // format or range.
            command.AddAndSetParameterNVarchar("SSOAssertionTimeSpanHHMMSS", SSOAssertionTimeSpanHHMMSS, 10, true);
            command.AddAndSetParameterInt("StockAppId", StockAppId, true);
            command.AddAndSetParameterSmallInt("SSOAllowableInitiation", SSOAllowableInitiation, true);
            command.AddAndSetParameterSmallInt("SSOAppType", SSOAppType, true);
        }
        #endregion Methods
    }
}
