namespace DalveVan.Database
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using DalveVan.Extensions;

    /// <summary>
    /// Summary description for TablePartnerSSORolesUsers.
    /// </summary>
    public class TablePartnerSSORolesUsers
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets partner id
        /// </summary>
        public int PartnerId { get; set; }

        /// <summary>
        /// Gets or sets sso user id
        /// </summary>
        public int PartnerUserId { get; set; }

        /// <summary>
        /// Gets or sets session role id
        /// </summary>
        public int RoleId { get; set; }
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
            // Same insert pattern as the activation table: the identity comes back through the @Id
            // output parameter.
            const string SqlTextAdd = "INSERT INTO PartnerSSORolesUsers ([Partner Id],\r\n" +
                                      "                                                          [Role Id],\r\n" +
                                      "                                                          [Partner User Id]) \r\n" +
                                      "                        VALUES (@PartnerId,\r\n" +
                                      "                                @RoleId,\r\n" +
                                      "                                @PartnerUserId)\r\n" +
                                      "                        SET @Id = SCOPE_IDENTITY();";
            // Retries only on deadlock error 1205, at most 11 attempts in all, then throws.
            int deadlockRetryCount = 0;

            bool deadLockRetry = true;
            while (deadLockRetry)
            {
                deadLockRetry = false;
                if (conn.SqlConn == null)
                {
                    throw new Exception("TablePartnerSSORolesUsers:Add()-> Connection is null");
                }

                var cmd = new SqlCommand(SqlTextAdd, conn.SqlConn);
                var parameter = new SqlParameter("@Id", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };
                cmd.Parameters.Add(parameter);
                this.SetParameters(cmd, true);

                try
                {
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        cmd.Transaction = conn.GetSqlTransaction(1);
                    }

                    cmd.ExecuteScalar();
                    // A DBNull identity makes this cast throw InvalidCastException, which this
                    // catch does not handle.
                    this.Id = (int)parameter.Value;
                    return;
                }
                catch (SqlException excep)
                {
                    deadLockRetry = true;

                    string errorMsg = "Error in TablePartnerSSORolesUsers:Add()-> " + excep.Message;

                    // Error 1205 is SQL Server's deadlock victim error. Retrying sends the same
                    // values again once the competing transaction has moved on.
                    if (excep.Number == 1205)
                    {
                        deadlockRetryCount++;

                        if (deadlockRetryCount > 10)
                        {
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
        /// Retrieves the appropriate row from the TablePartnerSSORolesUsers class.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="sql">
        /// sql text, or null/empty to select by id
        /// </param>
        /// <returns>
        /// true if a row was found
        /// else false
        /// </returns>
        public bool Select(Connection conn, string sql)
        {
            const string SqlText = "SELECT * \r\n" +
                                     "                                     FROM PartnerSSORolesUsers \r\n" +
                                     "                                     WHERE [Id] = @Id";
            bool retVal = false;

            // Unlike the activation table's select, an empty string also falls back to the select
            // by Id.
            if (sql.IsNullOrEmpty())
            {
                sql = SqlText;
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerSSORolesUsers:Select()-> Connection is null");
            }
            var cmd = new SqlCommand(sql, conn.SqlConn);
            // @Id is always bound, even for caller SQL that does not use it; SQL Server ignores
            // unused parameters.
            cmd.AddAndSetParameterInt("Id", this.Id);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    cmd.Transaction = conn.GetSqlTransaction(1);
                }
                using (SqlDataReader dataReader = cmd.ExecuteReader())
                {
                    // Only the first row is loaded; when nothing matches, the properties stay as they
                    // were.
                    if (dataReader.Read())
                    {
                        retVal = true;
                        this.ReadDataReader(dataReader);
                    }
                    dataReader.Close();
                }
            }
            catch (Exception excep)
            {
                throw new Exception(
                    "Error in TablePartnerSSORolesUsers:Select()-> " + excep.Message);
            }
            finally
            {
                cmd.Dispose();
            }

            return retVal;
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
            this.Id = dataReader["Id"].ToInt32();
            this.PartnerId = dataReader["Partner Id"].ToInt32();
            this.RoleId = dataReader["Role Id"].ToInt32();
            this.PartnerUserId = dataReader["Partner User Id"].ToInt32();
        }

        /// <summary>
        /// Sets the parameters for this table,
        /// based on the properties set in this class.
        /// </summary>
        /// <param name="command">
        /// sql database command
        /// </param>
        /// <param name="isAdd">true if add false if update</param>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            // Add receives @Id as output; binding it here as well would duplicate the parameter.
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", this.Id);
            }

            command.AddAndSetParameterInt("PartnerId", this.PartnerId);
            command.AddAndSetParameterInt("RoleId", this.RoleId);
            command.AddAndSetParameterInt("PartnerUserId", this.PartnerUserId);
        }
        #endregion
    }
}
