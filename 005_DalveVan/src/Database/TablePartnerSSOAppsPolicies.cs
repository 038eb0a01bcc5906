/*
 * Maps one row of the PartnerSSOAppsPolicies table onto an object that holds a start time, end
 * time and access type for each weekday, plus the partner, policy name, identity type, IP prefix
 * and single-factor flag. Add inserts the properties and writes the new identity back into Id, and
 * Select and Update both use Id as the row key, so Id must be set before either is called.
 * GetPartnerSsoAppPoliciesByPartnerIdByPolicyName loads the first row that matches a partner and a
 * policy name, and GetDataSet returns a raw result set. Each method checks the Connection's
 * SqlConn and joins the connection's current transaction when it has one. Add and Update share
 * SetParameters, and the two lookups share ReadDataReader, so the column lists stay aligned.
 */
using DalveVan.Extensions;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DalveVan.Database
{
    /// <summary>
    /// Each instance is both the row's data and the object whose methods read or write it: the
    /// lookups overwrite this instance's properties in place instead of returning a new object.
    /// </summary>
    public class TablePartnerSSOAppsPolicies
    {
        /// <summary>
        /// Sent to the database as a char parameter of size 1 in SetParameters.
        /// </summary>
        public string AllowSingleFactor { get; set; }
        public string AppPolicyName { get; set; }
        /// <summary>
        /// Each weekday has a nullable access type sent as smallint, and start and end times held
        /// as strings sent as varchar of size 5. The seven days are spelled out on separate lines
        /// in every statement, so a new column must be added to the INSERT, the UPDATE,
        /// SetParameters and ReadDataReader together.
        /// </summary>
        public short? FridayAccessType { get; set; }
        public string FridayEndTime { get; set; }
        public string FridayStartTime { get; set; }
        /// <summary>
        /// Set by Add from SCOPE_IDENTITY, or by a lookup from the row it reads. Select and Update
        /// use it as the key, and it stays 0 on a fresh instance until one of those sets it.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Sent as a varchar parameter of size 500.
        /// </summary>
        public string IPWhiteListPrefix { get; set; }
        public short? MondayAccessType { get; set; }
        public string MondayEndTime { get; set; }
        public string MondayStartTime { get; set; }
        public int PartnerId { get; set; }
        public short? PartnerUserIdentityType { get; set; }
        public short? SaturdayAccessType { get; set; }
        public string SaturdayEndTime { get; set; }
        public string SaturdayStartTime { get; set; }
        public short? SundayAccessType { get; set; }
        public string SundayEndTime { get; set; }
        public string SundayStartTime { get; set; }
        public short? ThursdayAccessType { get; set; }
        public string ThursdayEndTime { get; set; }
        public string ThursdayStartTime { get; set; }
        public short? TuesdayAccessType { get; set; }
        public string TuesdayEndTime { get; set; }
        public string TuesdayStartTime { get; set; }
        public short? WednesdayAccessType { get; set; }
        public string WednesdayEndTime { get; set; }
        public string WednesdayStartTime { get; set; }

        /// <summary>
        /// Inserts the current property values as a new row and stores the generated identity in
        /// Id. A SqlException with number 2601 causes the whole insert to be attempted again, and
        /// any other SqlException is rethrown at once.
        /// </summary>
        public void Add(Connection conn)
        {
            // SET @Id = SCOPE_IDENTITY() runs in the same batch as the INSERT, so it picks up the
            // identity created by this statement and returns it through the output parameter
            // rather than as a result set.
            string sql = "INSERT INTO PartnerSSOAppsPolicies ([Partner Id],\r\n                                                            [App Policy Name],\r\n                                                            [Partner User Identity Type],\r\n                                                            [Monday Start Time],\r\n                                                            [Monday End Time],\r\n                                                            [Tuesday Start Time],\r\n                                                            [Tuesday End Time],\r\n                                                            [Wednesday Start Time],\r\n                                                            [Wednesday End Time],\r\n                                                            [Thursday Start Time],\r\n                                                            [Thursday End Time],\r\n                                                            [Friday Start Time],\r\n                                                            [Friday End Time],\r\n                                                            [Saturday Start Time],\r\n                                                            [Saturday End Time],\r\n                                                            [Sunday Start Time],\r\n                                                            [Sunday End Time],\r\n                                                            [IP White List Prefix],\r\n                                                            [Allow Single Factor],\r\n                                                            [Monday Access Type],\r\n                                                            [Tuesday Access Type],\r\n                                                            [Wednesday Access Type],\r\n                                                            [Thursday Access Type],\r\n                                                            [Friday Access Type],\r\n                                                            [Saturday Access Type],\r\n                                                            [Sunday Access Type]) \r\n                        VALUES (@PartnerId,\r\n                                @AppPolicyName,\r\n                                @PartnerUserIdentityType,\r\n                                @MondayStartTime,\r\n                                @MondayEndTime,\r\n                                @TuesdayStartTime,\r\n                                @TuesdayEndTime,\r\n                                @WednesdayStartTime,\r\n                                @WednesdayEndTime,\r\n                                @ThursdayStartTime,\r\n                                @ThursdayEndTime,\r\n                                @FridayStartTime,\r\n                                @FridayEndTime,\r\n                                @SaturdayStartTime,\r\n                                @SaturdayEndTime,\r\n                                @SundayStartTime,\r\n                                @SundayEndTime,\r\n                                @IPWhiteListPrefix,\r\n                                @AllowSingleFactor,\r\n                                @MondayAccessType,\r\n                                @TuesdayAccessType,\r\n                                @WednesdayAccessType,\r\n                                @ThursdayAccessType,\r\n                                @FridayAccessType,\r\n                                @SaturdayAccessType,\r\n                                @SundayAccessType)\r\n                        SET @Id = SCOPE_IDENTITY();";
            int retryCount = 0;
            var addSucceded = false;

            // Each pass builds, runs and disposes a fresh command. The loop ends when an attempt
            // completes without a SqlException, or when the catch block throws.
            while (!addSucceded)
            {
                // The flag is assumed true for this attempt, and only the catch block sets it back
                // to false to force another pass.
                addSucceded = true;

                if (conn.SqlConn == null) { throw new Exception("TablePartnerSSOAppsPolicies:Add()-> Connection is null"); }
                // A new command is created on every pass, so a retry starts with an empty
                // parameter list instead of adding the same names a second time.
                SqlCommand command = new SqlCommand(sql, conn.SqlConn);

                // @Id is declared here as an output parameter, which is why SetParameters is
                // called with isAdd true so that it does not add a second Id parameter as input.
                SqlParameter returnValue = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
                command.Parameters.Add(returnValue);

                SetParameters(command, true);

                try
                {
                    // Joining the connection's open transaction lets this insert commit or roll
                    // back together with the caller's other statements.
                    if (conn.GetSqlTransaction() != null) { command.Transaction = conn.GetSqlTransaction(); }
                    // The scalar result is discarded; the new identity is read from the output
                    // parameter instead.
                    command.ExecuteScalar();
                    // The output value is unboxed straight to int. Any exception thrown here is
                    // not a SqlException, so it passes through the catch block unwrapped.
                    this.Id = (int)returnValue.Value;
                }
                catch (SqlException ex)
                {
                    addSucceded = false; // next iteration
                    var msg = "Error in TablePartnerSSOAppsPolicies:Add()-> " + ex.Message;
                    // SQL Server error 2601 is a duplicate key in a unique index. retryCount rises
                    // once per such failure and the method throws when it passes 10, so at most 11
                    // attempts run: attempt 11 makes retryCount 11, which is greater than 10.
                    if (ex.Number == 2601)
                    {
                        retryCount++;
                        if (retryCount > 10) { throw new Exception(msg); }
                    }
                    else
                    {
                        // Every other SQL error ends the loop immediately, as a plain Exception
                        // whose message is the SQL error text prefixed with the method name.
                        throw new Exception(msg);
                    }
                }
                finally
                {
                    // Runs on success, on retry and on throw, so every command created in the loop
                    // is disposed.
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills this instance from the first row whose partner and policy name match. It returns
        /// true when a row was found, and false with the properties left unchanged when none
        /// matched.
        /// </summary>
        public bool GetPartnerSsoAppPoliciesByPartnerIdByPolicyName(Connection conn, int partnerId, string policyName)
        {
            bool result = false;
            // partnerId is an int, so it is written into the text as a number. The policy name is
            // bound as an nvarchar parameter of size 100.
            var sql = $"SELECT * FROM PartnerSSOAppsPolicies WHERE [Partner Id] = {partnerId} AND [App Policy Name] = @AppPolicyName";

            if (conn.SqlConn == null) { throw new Exception("PartnerSSOAppsPolicies:GetPartnerSsoAppPoliciesByPartnerIdByPolicyName()-> Connection is null"); }
            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            command.AddAndSetParameterNVarchar("AppPolicyName", policyName, 100);

            try
            {
                if (conn.GetSqlTransaction() != null) { command.Transaction = conn.GetSqlTransaction(); }
                using SqlDataReader dataReader = command.ExecuteReader();

                // Only the first row is read; further matching rows are ignored, and the query has
                // no ORDER BY, so which row comes first is left to the database.
                if (dataReader.Read())
                {
                    result = true;
                    ReadDataReader(dataReader);
                }
                // The using declaration also disposes the reader when the try block ends, so this
                // Close just releases it before the end of the block.
                dataReader.Close();
            }
            catch (Exception ex)
            {
                // Any failure here, including a conversion error inside ReadDataReader, reaches
                // the caller as a plain Exception with the method name prefixed to the original
                // message.
                throw new Exception("Error in PartnerSSOAppsPolicies:GetPartnerSsoAppPoliciesByPartnerIdByPolicyName()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Runs the given sql text as it is and returns every row it yields. A null or empty sql
        /// falls back to selecting the whole table.
        /// </summary>
        public DataSet GetDataSet(Connection conn, string sql)
        {
            DataSet ds = null;

            if (sql.IsNullOrEmpty()) { sql = "SELECT * FROM PartnerSSOAppsPolicies"; }

            if (conn.SqlConn == null) { throw new Exception("TablePartnerSSOAppsPolicies:GetDataSet()-> Connection is null"); }
            SqlDataAdapter adapter = new SqlDataAdapter(sql, conn.SqlConn);

            try
            {
                // The adapter runs its SelectCommand, so that command is the one that must be
                // enlisted in the open transaction.
                if (conn.GetSqlTransaction() != null) { adapter.SelectCommand.Transaction = conn.GetSqlTransaction(); }
                ds = new DataSet();
                // The result table is named "Table0", so callers can read it as
                // ds.Tables["Table0"] or ds.Tables[0].
                adapter.Fill(ds, "Table0");
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerSSOAppsPolicies:GetDataSet()-> " + ex.Message);
            }
            finally
            {
                adapter.Dispose();
            }

            if (ds == null) { throw new Exception("Error in TablePartnerSSOAppsPolicies:GetDataSet()-> Invalid Connection type."); }

            return ds;
        }

        public bool Select(Connection conn, string sql)
        {
            bool result = false;
            var sqlSelect = "SELECT * \r\n" +
                            $"                                     FROM PartnerSSOAppsPolicies \r\n                                     WHERE [Id] = @Id";

            if (sql.IsNullOrEmpty()) { sql = sqlSelect; }

            if (conn.SqlConn == null) { throw new Exception("TablePartnerSSOAppsPolicies:Select()-> Connection is null"); }
            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            // Bound even when a custom sql is supplied, so a query that filters on @Id still works
            // with the current Id.
            command.AddAndSetParameterInt("Id", this.Id);

            try
            {
                if (conn.GetSqlTransaction() != null) { command.Transaction = conn.GetSqlTransaction(); }
                using (SqlDataReader dataReader = command.ExecuteReader())
                {
                    // As with the partner lookup, only the first row returned is copied into this
                    // instance.
                    if (dataReader.Read())
                    {
                        result = true;
                        ReadDataReader(dataReader);
                    }
                    dataReader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerSSOAppsPolicies:Select()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Overwrites every column of the row whose Id equals this.Id with the current property
        /// values, so a property left null or at its default is written as such. The affected-row
        /// count is not checked, so an Id that matches no row completes without an error.
        /// </summary>
        public void Update(Connection conn)
        {
            var sql = "UPDATE PartnerSSOAppsPolicies  \r\n" +
                      "                        SET [Partner Id] = @PartnerId, \r\n                            [App Policy Name] = @AppPolicyName, \r\n" +
                      "                            [Partner User Identity Type ]= @PartnerUserIdentityType, \r\n                            [Monday Start Time] = @MondayStartTime, \r\n                            [Monday End Time] = @MondayEndTime, \r\n                            [Tuesday Start Time] = @TuesdayStartTime, \r\n                            [Tuesday End Time] = @TuesdayEndTime, \r\n                            [Wednesday Start Time] = @WednesdayStartTime, \r\n                            [Wednesday End Time] = @WednesdayEndTime, \r\n                            [Thursday Start Time] = @ThursdayStartTime, \r\n                            [Thursday End Time] = @ThursdayEndTime, \r\n                            [Friday Start Time] = @FridayStartTime, \r\n                            [Friday End Time] = @FridayEndTime, \r\n                            [Saturday Start Time] = @SaturdayStartTime,\r\n                            [Saturday End Time] = @SaturdayEndTime, \r\n                            [Sunday Start Time] = @SundayStartTime, \r\n                            [Sunday End Time] = @SundayEndTime, \r\n                            [IP White List Prefix] = @IPWhiteListPrefix, \r\n                            [Allow Single Factor] = @AllowSingleFactor, \r\n                            [Monday Access Type] = @MondayAccessType, \r\n                            [Tuesday Access Type] = @TuesdayAccessType, \r\n                            [Wednesday Access Type] = @WednesdayAccessType, \r\n                            [Thursday Access Type] = @ThursdayAccessType, \r\n                            [Friday Access Type] = @FridayAccessType, \r\n                            [Saturday Access Type] = @SaturdayAccessType, \r\n                            [Sunday Access Type] = @SundayAccessType \r\n                        WHERE Id = @Id";

            if (conn.SqlConn == null) { throw new Exception("TablePartnerSSOAppsPolicies:Update()-> Connection is null"); }
            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            // isAdd false makes SetParameters add Id as an input parameter, which the WHERE Id =
            // @Id clause needs.
            SetParameters(command, false);

            try
            {
                if (conn.GetSqlTransaction() != null) { command.Transaction = conn.GetSqlTransaction(); }
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerSSOAppsPolicies:Update()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Copies the reader's current row into every property by column name; the names, spaces
        /// included, must match the table. The indexer of SqlDataReader throws
        /// IndexOutOfRangeException for a column the result set does not contain, and a lookup
        /// method wraps that exception.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            // Id and PartnerId go through ToInt32, while every other column uses a nullable
            // conversion.
            this.Id = dataReader["Id"].ToInt32();
            this.PartnerId = dataReader["Partner Id"].ToInt32();
            this.AppPolicyName = dataReader["App Policy Name"].ToNullableString();
            this.PartnerUserIdentityType = dataReader["Partner User Identity Type"].ToNullableInt16();
            this.MondayStartTime = dataReader["Monday Start Time"].ToNullableString();
            this.MondayEndTime = dataReader["Monday End Time"].ToNullableString();
            this.TuesdayStartTime = dataReader["Tuesday Start Time"].ToNullableString();
            this.TuesdayEndTime = dataReader["Tuesday End Time"].ToNullableString();
            this.WednesdayStartTime = dataReader["Wednesday Start Time"].ToNullableString();
            this.WednesdayEndTime = dataReader["Wednesday End Time"].ToNullableString();
            this.ThursdayStartTime = dataReader["Thursday Start Time"].ToNullableString();
            this.ThursdayEndTime = dataReader["Thursday End Time"].ToNullableString();
            this.FridayStartTime = dataReader["Friday Start Time"].ToNullableString();
            this.FridayEndTime = dataReader["Friday End Time"].ToNullableString();
            this.SaturdayStartTime = dataReader["Saturday Start Time"].ToNullableString();
            this.SaturdayEndTime = dataReader["Saturday End Time"].ToNullableString();
            this.SundayStartTime = dataReader["Sunday Start Time"].ToNullableString();
            this.SundayEndTime = dataReader["Sunday End Time"].ToNullableString();
            this.IPWhiteListPrefix = dataReader["IP White List Prefix"].ToNullableString();
            this.AllowSingleFactor = dataReader["Allow Single Factor"].ToNullableString();
            this.MondayAccessType = dataReader["Monday Access Type"].ToNullableInt16();
            this.TuesdayAccessType = dataReader["Tuesday Access Type"].ToNullableInt16();
            this.WednesdayAccessType = dataReader["Wednesday Access Type"].ToNullableInt16();
            this.ThursdayAccessType = dataReader["Thursday Access Type"].ToNullableInt16();
            this.FridayAccessType = dataReader["Friday Access Type"].ToNullableInt16();
            this.SaturdayAccessType = dataReader["Saturday Access Type"].ToNullableInt16();
            this.SundayAccessType = dataReader["Sunday Access Type"].ToNullableInt16();
        }

        /// <summary>
        /// Adds one parameter per column, with the names the INSERT and UPDATE texts refer to.
        /// Every column parameter passes a trailing true; Id and PartnerId do not.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            // Add declares @Id itself as an output parameter, so Id is added as an input here only
            // when updating.
            if (!isAdd) { command.AddAndSetParameterInt("Id", this.Id); }
            command.AddAndSetParameterInt("PartnerId", this.PartnerId);
            command.AddAndSetParameterNVarchar("AppPolicyName", this.AppPolicyName, 100, true);
            command.AddAndSetParameterSmallInt("PartnerUserIdentityType", this.PartnerUserIdentityType, true);
            // Each day's start and end times are bound as varchar with size 5.
            command.AddAndSetParameterVarchar("MondayStartTime", this.MondayStartTime, 5, true);
            command.AddAndSetParameterVarchar("MondayEndTime", this.MondayEndTime, 5, true);
            command.AddAndSetParameterVarchar("TuesdayStartTime", this.TuesdayStartTime, 5, true);
            command.AddAndSetParameterVarchar("TuesdayEndTime", this.TuesdayEndTime, 5, true);
            command.AddAndSetParameterVarchar("WednesdayStartTime", this.WednesdayStartTime, 5, true);
            command.AddAndSetParameterVarchar("WednesdayEndTime", this.WednesdayEndTime, 5, true);
            command.AddAndSetParameterVarchar("ThursdayStartTime", this.ThursdayStartTime, 5, true);
            command.AddAndSetParameterVarchar("ThursdayEndTime", this.ThursdayEndTime, 5, true);
            command.AddAndSetParameterVarchar("FridayStartTime", this.FridayStartTime, 5, true);
            command.AddAndSetParameterVarchar("FridayEndTime", this.FridayEndTime, 5, true);
            command.AddAndSetParameterVarchar("SaturdayStartTime", this.SaturdayStartTime, 5, true);
            command.AddAndSetParameterVarchar("SaturdayEndTime", this.SaturdayEndTime, 5, true);
            command.AddAndSetParameterVarchar("SundayStartTime", this.SundayStartTime, 5, true);
            command.AddAndSetParameterVarchar("SundayEndTime", this.SundayEndTime, 5, true);
            // The size of 500 matches the limit noted on the property, and the single-factor flag
            // on the next line is a char of size 1.
            command.AddAndSetParameterVarchar("IPWhiteListPrefix", this.IPWhiteListPrefix, 500, true);
            command.AddAndSetParameterChar("AllowSingleFactor", this.AllowSingleFactor, 1, true);
            // The seven access types are bound as smallint from their nullable short properties,
            // in the same order as the columns in the INSERT.
            command.AddAndSetParameterSmallInt("MondayAccessType", this.MondayAccessType, true);
            command.AddAndSetParameterSmallInt("TuesdayAccessType", this.TuesdayAccessType, true);
            command.AddAndSetParameterSmallInt("WednesdayAccessType", this.WednesdayAccessType, true);
            command.AddAndSetParameterSmallInt("ThursdayAccessType", this.ThursdayAccessType, true);
            command.AddAndSetParameterSmallInt("FridayAccessType", this.FridayAccessType, true);
            command.AddAndSetParameterSmallInt("SaturdayAccessType", this.SaturdayAccessType, true);
            command.AddAndSetParameterSmallInt("SundayAccessType", this.SundayAccessType, true);
        }
    }
}
