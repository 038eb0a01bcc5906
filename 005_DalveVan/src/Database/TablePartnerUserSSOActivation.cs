namespace DalveVan.Database
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using DalveVan.Extensions;

    /// <summary>
    /// Summary description for TablePartnerUserSSOActivation.
    /// </summary>
    public class TablePartnerUserSSOActivation
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets id of the partner user activates SecureSSO
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets partner id.
        /// </summary>
        public int PartnerId { get; set; }

        /// <summary>
        /// Gets or sets partner user id
        /// </summary>
        public int PartnerUserId { get; set; }

        /// <summary>
        /// Gets or sets password for the account
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets client ip address from which SecureSSO is activated.
        /// </summary>
        public string ProvisionClientIpAddress { get; set; }

        /// <summary>
        /// Gets or sets date/time on which SecureSSO is activated.
        /// </summary>
        public DateTime? ProvisionDate { get; set; }

        /// <summary>
        /// Gets or sets unique recovery security word
        /// </summary>
        public string Recovery { get; set; }

        /// <summary>
        /// Gets or sets secure sso option
        /// </summary>
        public int? SecureSSOOption { get; set; }

        /// <summary>
        /// Gets or sets session token expiration.
        /// </summary>
        public DateTime? SessionTokenExpiration { get; set; }

        /// <summary>
        /// Gets or sets session token type.
        /// </summary>
        public short? SessionTokenType { get; set; }

        /// <summary>
        /// Gets or sets SecureSSO session token.
        /// </summary>
        public string SSOMobileSessionToken { get; set; }

        /// <summary>
        /// Gets or sets SSO name of user.
        /// </summary>
        public string SSOName { get; set; }

        /// <summary>
        /// Gets or sets unique identifier
        /// </summary>
        public string UniqueId { get; set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Adds record to the database table.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        public void Add(Connection conn)
        {
            // Inserts one row and reads the new identity back through the @Id output parameter;
            // SCOPE_IDENTITY returns only the identity made in this batch, so a trigger insert
            // into another table does not change it.
            const string SqlTextAdd = "INSERT INTO PartnerUserSSOActivation ([Partner Id],\r\n" +
                                      "                                                              [Partner User Id],\r\n" +
                                      "                                                              [Recovery],\r\n" +
                                      "                                                              [Password],\r\n" +
                                      "                                                              [Provision Date],\r\n" +
                                      "                                                              [Provision Client IP Address],\r\n" +
                                      "                                                              [Unique Id],\r\n" +
                                      "                                                              [Secure SSO Option],\r\n" +
                                      "                                                              [SSO Name],\r\n" +
                                      "                                                              [SSO Mobile Session Token],\r\n" +
                                      "                                                              [Session Token Type],\r\n" +
                                      "                                                              [Session Token Expiration]) \r\n" +
                                      "                        VALUES (@PartnerId,\r\n" +
                                      "                                @PartnerUserId,\r\n" +
                                      "                                @Recovery,\r\n" +
                                      "                                @Password,\r\n" +
                                      "                                @ProvisionDate,\r\n" +
                                      "                                @ProvisionClientIpAddress,\r\n" +
                                      "                                @UniqueId,\r\n" +
                                      "                                @SecureSSOOption,\r\n" +
                                      "                                @SSOName,\r\n" +
                                      "                                @SSOMobileSessionToken,\r\n" +
                                      "                                @SessionTokenType,\r\n" +
                                      "                                @SessionTokenExpiration)\r\n" +
                                      "                        SET @Id = SCOPE_IDENTITY();";
            // Counts retries on error 1205 only; the loop gives up and throws once the count
            // passes 10, so at most 11 attempts are made.
            int deadlockRetryCount = 0;

            // The loop runs once by default; only the 1205 branch of the catch leaves this flag
            // true and so causes another pass.
            bool deadLockRetry = true;
            while (deadLockRetry)
            {
                // Cleared at the top so that a normal pass, or any path that does not reach the
                // catch, ends the loop.
                deadLockRetry = false;
                if (conn.SqlConn == null)
                {
                    throw new Exception("Add table PartnerUserSSOActivation Connection is null");
                }

                // A new command and output parameter are built on every pass, because the previous
                // command is disposed in the finally block.
                var cmd = new SqlCommand(SqlTextAdd, conn.SqlConn);
                var parameter = new SqlParameter("@Id", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };

                // Retrieve the Id generated from SQLServer
                cmd.Parameters.Add(parameter);
                // With isAdd true no @Id input is added, so the output parameter above is the only
                // @Id on the command.
                this.SetParameters(cmd, true);

                try
                {
                    // Enlists the command in transaction slot 1 when one is open; SqlClient
                    // rejects a command on a connection with a pending transaction unless the
                    // command is given that transaction.
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        cmd.Transaction = conn.GetSqlTransaction(1);
                    }

                    // The insert returns no result set, so the scalar result is ignored; the new
                    // id comes only from the output parameter.
                    cmd.ExecuteScalar();
                    // The cast assumes SCOPE_IDENTITY gave a value; a DBNull here throws
                    // InvalidCastException, which this catch does not handle.
                    this.Id = (int)parameter.Value;
                    return;
                }
                catch (SqlException excep)
                {
                    // Set before the error number is checked; every branch except the 1205 branch
                    // under the limit throws, so the flag only matters when that branch continues
                    // the loop.
                    deadLockRetry = true;

                    string errorMsg = "Error in PartnerUserSSOActivation:Add()-> " + excep.Message;

                    // Error 1205 is SQL Server's deadlock victim error. Retrying sends the same
                    // values again once the competing transaction has moved on.
                    if (excep.Number == 1205)
                    {
                        deadlockRetryCount++;

                        if (deadlockRetryCount > 10)
                        {
                            // The original SqlException is not kept as the inner exception;
                            // callers see only the message text.
                            throw new Exception(errorMsg);
                        }
                    }
                    else
                    {
                        throw new Exception(errorMsg);
                    }
                }
                finally
                {
                    cmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets PartnerUserSSOActivation info by partner user id.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="sql">
        /// SSQL code
        /// </param>
        /// <returns>
        /// true if successful
        /// else false
        /// </returns>
        public bool SelectByPartnerUserId(Connection conn, string sql)
        {
            // Default query used when the caller passes null. @PartnerId and @PartnerUserId are
            // always bound from this object, so a custom query may use those names.
            const string SqlText = "SELECT * \r\n" +
                                     "                                     FROM PartnerUserSSOActivation \r\n" +
                                     "                                     WHERE [Partner Id] = @PartnerId \r\n" +
                                     "                                       AND [Partner User Id] = @PartnerUserId";

            bool retVal = false;

            // Only null falls back to the default; an empty string is sent to the server as is.
            if (sql == null)
            {
                sql = SqlText;
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerUserSSOActivation:SelectByPartnerUserId()-> Connection is null");
            }
            SqlCommand cmd = new SqlCommand(sql, conn.SqlConn);
            cmd.AddAndSetParameterInt("PartnerId", this.PartnerId);
            cmd.AddAndSetParameterInt("PartnerUserId", this.PartnerUserId);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    cmd.Transaction = conn.GetSqlTransaction(1);
                }
                using (SqlDataReader dataReader = cmd.ExecuteReader())
                {
                    // Only the first row is read; any further matches are ignored and the properties
                    // stay as they were when there is no row.
                    if (dataReader.Read())
                    {
                        retVal = true;
                        ReadDataReader(dataReader);
                    }
                    // The reader is closed here on success, and by the using block if an
                    // exception is thrown first.
                    dataReader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerUserSSOActivation:SelectByPartnerUserId()-> " + ex.Message);
            }
            finally
            {
                cmd.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// Returns TablePartnerUserSSOActivation class based on mobile session token.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="mobileSessionToken">
        /// mobile session token
        /// </param>
        /// <param name="sessionIp">
        /// session IP address
        /// </param>
        /// <returns>
        /// true if successful
        /// else false
        /// </returns>
        public bool SelectBySessionToken(Connection conn, string mobileSessionToken, string sessionIp)
        {
            bool retVal = false;

            // By default the match uses the token alone; the IP filter is added only when a
            // session IP is given.
            string sql = "SELECT * \r\n" +
                              "                              FROM PartnerUserSSOActivation \r\n" +
                              "                              WHERE [SSO Mobile Session Token] = @SSOMobileSessionToken";

            // A null or empty sessionIp turns the IP check off instead of matching empty
            // addresses.
            if (!sessionIp.IsNullOrEmpty())
            {
                sql = "SELECT * \r\n" +
                      "                              FROM PartnerUserSSOActivation\r\n" +
                      "                              WHERE [SSO Mobile Session Token] = @SSOMobileSessionToken \r\n" +
                      "                                AND [Provision Client IP Address] = @ProvisionClientIpAddress";
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerUserSSOActivation:Select()-> Connection is null");
            }
            SqlCommand cmd = new SqlCommand(sql, conn.SqlConn);
            // An empty token is sent as NULL. NULL never matches with =, so an empty token finds
            // no row.
            cmd.AddAndSetParameterNVarchar("SSOMobileSessionToken", mobileSessionToken, 100, emptyToNull: true);

            // The parameter is bound only when the query text above references it; both checks
            // must stay in step.
            if (!sessionIp.IsNullOrEmpty())
            {
                cmd.AddAndSetParameterNVarchar("ProvisionClientIpAddress", sessionIp, 25, emptyToNull: true);
            }

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    cmd.Transaction = conn.GetSqlTransaction(1);
                }
                using SqlDataReader dataReader = cmd.ExecuteReader();

                if (dataReader.Read())
                {
                    retVal = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerUserSSOActivation:Select()-> " + ex.Message);
            }
            finally
            {
                cmd.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// Returns TablePartnerUserSsoActivation class based on sso name.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="partnerId">
        /// partner id
        /// </param>
        /// <param name="partnerUserSsoName">sso user name</param>
        /// <returns>
        /// true if successful
        /// else false
        /// </returns>
        public bool SelectBySsoName(Connection conn, int partnerId, string partnerUserSsoName)
        {
            bool retVal = false;

            // Match within one partner by SSO name; the name is bound with length 50, the same as
            // in SetParameters.
            string sql = "SELECT * \r\n" +
                               "                              FROM PartnerUserSSOActivation \r\n" +
                               "                              WHERE [Partner Id] = @PartnerId \r\n" +
                               "                                AND [SSO Name] = @SSOName";

            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerUserSSOActivation:SelectByPartnerUserId()-> Connection is null");
            }
            SqlCommand cmd = new SqlCommand(sql, conn.SqlConn);
            cmd.AddAndSetParameterInt("PartnerId", partnerId);
            // An empty name becomes NULL, so no row matches and the method returns false.
            cmd.AddAndSetParameterNVarchar("SSOName", partnerUserSsoName, 50, emptyToNull: true);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    cmd.Transaction = conn.GetSqlTransaction(1);
                }
                using SqlDataReader dataReader = cmd.ExecuteReader();

                if (dataReader.Read())
                {
                    retVal = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerUserSSOActivation:SelectByPartnerUserId()-> " + ex.Message);
            }
            finally
            {
                cmd.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// Returns TablePartnerUserSsoActivation class based on unique identifier.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="uniqueId">
        /// unique identifier
        /// </param>
        /// <returns>
        /// true if successful
        /// else false
        /// </returns>
        public bool SelectByUniqueIdentifier(Connection conn, string uniqueId)
        {
            bool retVal = false;

            string sql = "SELECT * \r\n" +
                      "                              FROM PartnerUserSSOActivation \r\n" +
                      "                              WHERE [Unique Id] = @UniqueId";

            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerUserSSOActivation:SelectByUniqueIdentifier()-> Connection is null");
            }
            SqlCommand cmd = new SqlCommand(sql, conn.SqlConn);
            // An empty unique id becomes NULL and matches no row.
            cmd.AddAndSetParameterNVarchar("UniqueId", uniqueId, 50, emptyToNull: true);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    cmd.Transaction = conn.GetSqlTransaction(1);
                }
                using SqlDataReader dataReader = cmd.ExecuteReader();

                if (dataReader.Read())
                {
                    retVal = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerUserSSOActivation:SelectByUniqueIdentifier()-> " + ex.Message);
            }
            finally
            {
                cmd.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// Updates the database table, based on the primary key.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        public void Update(Connection conn)
        {
            // Overwrites every column of the row with the same Id, including the partner and user
            // ids, so all properties must be loaded first, for example through a Select method.
            const string SqlText =
              "UPDATE PartnerUserSSOActivation  \r\n" +
              "                        SET [Partner Id] = @PartnerId, \r\n" +
              "                            [Partner User Id] = @PartnerUserId, \r\n" +
              "                            [Recovery] = @Recovery, \r\n" +
              "                            [Password] = @Password, \r\n" +
              "                            [Provision Date] = @ProvisionDate, \r\n" +
              "                            [Provision Client IP Address] = @ProvisionClientIpAddress, \r\n" +
              "                            [Unique Id] = @UniqueId, \r\n" +
              "                            [Secure SSO Option] = @SecureSSOOption, \r\n" +
              "                            [SSO Name] = @SSOName, \r\n" +
              "                            [SSO Mobile Session Token] = @SSOMobileSessionToken, \r\n" +
              "                            [Session Token Type] = @SessionTokenType, \r\n" +
              "                            [Session Token Expiration] = @SessionTokenExpiration \r\n" +
              "                        WHERE Id= @Id";

            // The Delete() text in this message and in the catch belongs to Update; keep that in
            // mind when searching logs.
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerUserSSOActivation:Delete()-> Connection is null");
            }

            var cmd = new SqlCommand(SqlText, conn.SqlConn);
            // isAdd false binds @Id from this.Id for the WHERE clause; if Id is still 0 and no row
            // has that id, nothing is updated and no error is raised.
            this.SetParameters(cmd, false);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    cmd.Transaction = conn.GetSqlTransaction(1);
                }

                cmd.ExecuteNonQuery();
            }

            catch (Exception excep)
            {
                throw new Exception(
                    "Error in TablePartnerUserSSOActivation:Delete()-> " + excep.Message);
            }
            finally
            {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Delete Session Token.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="sessionToken">
        /// session mobile token to be deleted
        /// </param>
        public void DeleteBySessionToken(Connection conn, string sessionToken)
        {
            // Deletes every row holding this token, not just one.
            const string SqlText =
              "DELETE FROM PartnerUserSSOActivation WHERE [SSO Mobile Session Token] = @SSOMobileSessionToken";
            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerUserSSOActivation:DeleteBySessionToken()-> Connection is null");
            }

            var cmd = new SqlCommand(SqlText, conn.SqlConn);
            // An empty token becomes NULL and deletes nothing.
            cmd.AddAndSetParameterNVarchar("SSOMobileSessionToken", sessionToken, 100, emptyToNull: true);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    cmd.Transaction = conn.GetSqlTransaction(1);
                }

                cmd.ExecuteNonQuery();
            }

            catch (Exception excep)
            {
                throw new Exception(
                    "Error in TablePartnerUserSSOActivation:DeleteBySessionToken()-> " + excep.Message);
            }
            finally
            {
                cmd.Dispose();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the properties of this class based on the passed in Datareader.
        /// </summary>
        /// <param name="dataReader">
        /// sql data reader
        /// </param>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            // Column names must match the table exactly, including the spaces; ToInt32 is used for
            // the columns read as non-nullable.
            this.Id = dataReader["Id"].ToInt32();
            this.PartnerId = dataReader["Partner Id"].ToInt32();
            this.PartnerUserId = dataReader["Partner User Id"].ToInt32();
            this.Recovery = dataReader["Recovery"].ToNullableString();
            this.Password = dataReader["Password"].ToNullableString();
            this.ProvisionDate = dataReader["Provision Date"].ToNullableDateTime();
            this.ProvisionClientIpAddress = dataReader["Provision Client IP Address"].ToNullableString();
            this.UniqueId = dataReader["Unique Id"].ToNullableString();
            this.SecureSSOOption = dataReader["Secure SSO Option"].ToNullableInt();
            this.SSOName = dataReader["SSO Name"].ToNullableString();
            this.SSOMobileSessionToken = dataReader["SSO Mobile Session Token"].ToNullableString();
            this.SessionTokenType = dataReader["Session Token Type"].ToNullableInt16();
            this.SessionTokenExpiration = dataReader["Session Token Expiration"].ToNullableDateTime();
        }

        /// <summary>
        /// Sets the parameters for this table,
        /// based on the properties set in this class.
        /// </summary>
        /// <param name="command">
        /// database command
        /// </param>
        /// <param name="isAdd">true if add false if update</param>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            // Updates need @Id for the WHERE clause; Add gets @Id as an output parameter instead,
            // so adding it here too would make a duplicate.
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", this.Id);
            }

            // Fields
            command.AddAndSetParameterInt("PartnerId", this.PartnerId);
            command.AddAndSetParameterInt("PartnerUserId", this.PartnerUserId);
            // String lengths here (50, 25, 100) are parameter sizes; the lookups bind the same
            // columns with the same sizes.
            command.AddAndSetParameterNVarchar("Recovery", this.Recovery, 50, emptyToNull: true);
            command.AddAndSetParameterNVarchar("Password", this.Password, 50, emptyToNull: true);
            // The trailing true on the nullable fields lets a null property be written as database
            // NULL.
            command.AddAndSetParameterDateTime("ProvisionDate", this.ProvisionDate, true);
            command.AddAndSetParameterNVarchar("ProvisionClientIpAddress", this.ProvisionClientIpAddress, 25, emptyToNull: true);
            command.AddAndSetParameterNVarchar("UniqueId", this.UniqueId, 50, emptyToNull: true);
            command.AddAndSetParameterInt("SecureSSOOption", this.SecureSSOOption, true);
            command.AddAndSetParameterNVarchar("SSOName", this.SSOName, 50, emptyToNull: true);
            command.AddAndSetParameterNVarchar("SSOMobileSessionToken", this.SSOMobileSessionToken, 100, emptyToNull: true);
            command.AddAndSetParameterSmallInt("SessionTokenType", this.SessionTokenType, true);
            command.AddAndSetParameterDateTime("SessionTokenExpiration", this.SessionTokenExpiration, true);
        }
        #endregion
    }
}
