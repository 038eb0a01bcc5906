/*
 * Maps one EamConfig row onto this object and back, using ADO.NET commands on the SqlConnection
 * held by the passed Connection. Add inserts the properties and stores the new identity in Id.
 * Select and SelectByPartnerId fill every property from the first matching row through
 * ReadDataReader. Update and Delete target the row whose key is Id, so Id must first be set by Add
 * or a select. Each method enlists its command in the connection's transaction when
 * GetSqlTransaction(1) returns one, and SetParameters is the one place that binds the writable
 * columns for both insert and update.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// Microsoft Entra configuration for a partner (row in EamConfig).
    /// </summary>
    public class TableEamConfig
    {
        #region Properties
        /// <summary>
        /// Identity key of the row. It defaults to zero until Add, a select or the caller assigns
        /// it, and Select, Update and Delete all filter on it.
        /// </summary>
        public int Id { get; set; }
        public int PartnerId { get; set; }
        public bool Enabled { get; set; }
        public string ClientId { get; set; }
        public string EntraOpenIdConfigurationUrl { get; set; }
        /// <summary>
        /// SetParameters binds this column with size -1, while the other string columns get fixed
        /// sizes.
        /// </summary>
        public string RedirectUris { get; set; }
        public string Acr { get; set; }
        /// <summary>
        /// Stored through a 512-length nvarchar parameter; this class applies no transformation to
        /// it on write or read.
        /// </summary>
        public string ClientSecret { get; set; }
        /// <summary>
        /// Add writes neither timestamp. CreatedAt is filled only by a select. Update sets [Updated
        /// At] on the server, but this property changes only when the row is selected again.
        /// </summary>
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        #endregion

        #region Public Methods

        public void Add(Connection conn)
        {
            const string query = "INSERT INTO EamConfig ([Partner Id],\r\n" +
                                 "                                               [Enabled],\r\n" +
                                 "                                               [Client Id],\r\n" +
                                 "                                               [Entra OpenId Configuration Url],\r\n" +
                                 "                                               [Redirect Uris],\r\n" +
                                 "                                               [Acr],\r\n" +
                                 "                                               [Client Secret])\r\n" +
                                 "                        VALUES (@PartnerId,\r\n" +
                                 "                                @Enabled,\r\n" +
                                 "                                @ClientId,\r\n" +
                                 "                                @EntraOpenIdConfigurationUrl,\r\n" +
                                 "                                @RedirectUris,\r\n" +
                                 "                                @Acr,\r\n" +
                                 "                                @ClientSecret)\r\n" +
                                 "                        SET @Id = SCOPE_IDENTITY();";
            // attempts counts only duplicate-key failures (SQL Server error 2601); retry drives
            // the do-while loop.
            int attempts = 0;
            bool retry = false;

            do
            {
                // Reset on each pass so that only a caught 2601 error loops again; a successful
                // execute leaves the loop after one pass.
                retry = false;

                if (conn.SqlConn == null)
                {
                    throw new Exception("TableEamConfig:Add()-> Connection is null");
                }

                // A fresh command and parameter set is built on every pass because the finally
                // block disposes the previous command.
                SqlCommand command = new SqlCommand(query, conn.SqlConn);
                SqlParameter idParam = new SqlParameter("@Id", SqlDbType.Int);
                idParam.Direction = ParameterDirection.Output;
                command.Parameters.Add(idParam);
                // isAdd true skips the @Id input binding, since @Id here is already the output
                // parameter added above.
                SetParameters(command, isAdd: true);

                try
                {
                    // The command joins the connection's current transaction when one exists;
                    // otherwise the insert runs on its own.
                    if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                    command.ExecuteScalar();
                    // The output parameter is read only after execution, and the cast expects it
                    // to hold an int.
                    this.Id = (int)idParam.Value;
                }
                catch (SqlException ex)
                {
                    retry = true;
                    string error_msg = "Error in TableEamConfig:Add()-> " + ex.Message;
                    // Error 2601 is SQL Server's duplicate key in a unique index, and the loop
                    // re-runs the same insert with unchanged values. Trace: the first ten 2601
                    // errors bring attempts to 10 and loop; the eleventh makes attempts 11 > 10
                    // and throws, so there are at most eleven executions.
                    if (ex.Number == 2601)
                    {
                        attempts++;
                        if (attempts > 10)
                        {
                            throw new Exception(error_msg);
                        }
                    }
                    else
                    {
                        // Any other SQL error ends the loop at once and is rethrown as a plain
                        // Exception that carries only the message text. Exceptions that are not
                        // SqlException are not caught here and leave unchanged.
                        throw new Exception(error_msg);
                    }
                }
                finally
                {
                    command.Dispose();
                }
            } while (retry);
        }

        public bool Select(Connection conn, string sql)
        {
            bool ret = false;

            const string originalQuery = "SELECT * \r\n" +
                                         "                                     FROM EamConfig \r\n" +
                                         "                                     WHERE [Id] = @Id";
            if (sql.IsNullOrEmpty()) { sql = originalQuery; }

            if (conn.SqlConn == null)
            {
                throw new Exception("TableEamConfig:Select()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            command.AddAndSetParameterInt("Id", this.Id);

            try
            {
                if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                using (var dataReader = command.ExecuteReader())
                {
                    // Only the first row is read; any further rows from a custom query are
                    // ignored.
                    if (dataReader.Read())
                    {
                        ret = true;
                        ReadDataReader(dataReader);
                    }
                    dataReader.Close();
                }
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped with the method name prepended, including a
                // missing-column or conversion error from ReadDataReader.
                throw new Exception("Error in TableEamConfig:Select()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Load the config for the given partner.
        /// </summary>
        public bool SelectByPartnerId(Connection conn, int partnerId)
        {
            // When several rows share the partner, the first row the server returns is loaded;
            // there is no ORDER BY to fix which one that is.
            bool ret = false;

            const string sql = "SELECT * \r\n" +
                               "                        FROM EamConfig \r\n" +
                               "                        WHERE [Partner Id] = @PartnerId";
            if (conn.SqlConn == null)
            {
                throw new Exception("TableEamConfig:SelectByPartnerId()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(sql, conn.SqlConn);
            command.AddAndSetParameterInt("PartnerId", partnerId);

            try
            {
                if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                using (var dataReader = command.ExecuteReader())
                {
                    if (dataReader.Read())
                    {
                        ret = true;
                        ReadDataReader(dataReader);
                    }
                    dataReader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableEamConfig:SelectByPartnerId()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Overwrites every writable column of the row keyed by Id and stamps [Updated At] with the
        /// server's UTC time; the UpdatedAt property is not changed here. A missing row affects
        /// zero rows and raises no error, since the ExecuteNonQuery count is not checked.
        /// </summary>
        public void Update(Connection conn)
        {
            const string query = "UPDATE EamConfig \r\n" +
                                 "                        SET [Partner Id] = @PartnerId, \r\n" +
                                 "                            [Enabled] = @Enabled, \r\n" +
                                 "                            [Client Id] = @ClientId, \r\n" +
                                 "                            [Entra OpenId Configuration Url] = @EntraOpenIdConfigurationUrl, \r\n" +
                                 "                            [Redirect Uris] = @RedirectUris, \r\n" +
                                 "                            [Acr] = @Acr, \r\n" +
                                 "                            [Client Secret] = @ClientSecret, \r\n" +
                                 "                            [Updated At] = SYSUTCDATETIME() \r\n" +
                                 "                        WHERE [Id] = @Id";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableEamConfig:Update()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(query, conn.SqlConn);
            // isAdd false adds @Id so the WHERE clause can match the row.
            SetParameters(command, isAdd: false);

            try
            {
                if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableEamConfig:Update()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Removes the row keyed by Id. The object's properties keep their values afterwards, and a
        /// missing row is not reported.
        /// </summary>
        public void Delete(Connection conn)
        {
            const string query = "DELETE FROM EamConfig WHERE [Id] = @Id";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableEamConfig:Delete()-> Connection is null");
            }

            SqlCommand command = new SqlCommand(query, conn.SqlConn);
            command.AddAndSetParameterInt("Id", this.Id);

            try
            {
                if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TableEamConfig:Delete()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Copies columns into the properties by their spaced names. The names must match the table
        /// exactly, or the reader indexer throws and the calling method rewraps the error.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            this.Id = dataReader["Id"].ToInt32();
            this.PartnerId = dataReader["Partner Id"].ToInt32();
            this.Enabled = dataReader["Enabled"].ToBoolean();
            this.ClientId = dataReader["Client Id"].ToNullableString();
            this.EntraOpenIdConfigurationUrl = dataReader["Entra OpenId Configuration Url"].ToNullableString();
            this.RedirectUris = dataReader["Redirect Uris"].ToNullableString();
            this.Acr = dataReader["Acr"].ToNullableString();
            this.ClientSecret = dataReader["Client Secret"].ToNullableString();
            this.CreatedAt = dataReader.GetValueOrDefault<DateTime?>("Created At");
            this.UpdatedAt = dataReader.GetValueOrDefault<DateTime?>("Updated At");
        }

        /// <summary>
        /// The parameter names here must match the @ placeholders in both the INSERT and the UPDATE
        /// text, so a column added to either query needs a binding here.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd) { command.AddAndSetParameterInt("Id", this.Id); }
            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterBit("Enabled", Enabled);
            command.AddAndSetParameterNVarchar("ClientId", ClientId, 256, true);
            command.AddAndSetParameterNVarchar("EntraOpenIdConfigurationUrl", EntraOpenIdConfigurationUrl, 1000, true);
            command.AddAndSetParameterNVarchar("RedirectUris", RedirectUris, -1, true);
            command.AddAndSetParameterNVarchar("Acr", Acr, 256, true);
            command.AddAndSetParameterNVarchar("ClientSecret", ClientSecret, 512, true);
        }
        #endregion
    }
}
