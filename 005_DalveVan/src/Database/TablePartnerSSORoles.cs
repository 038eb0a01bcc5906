/*
 * Maps one row of PartnerSSORoles, a partner's named role, to an object with insert, update,
 * select, select-by-name and DataSet listing. Every command attaches transaction slot 1 of the
 * Connection when it is open, so these calls can share a transaction begun by a caller. Each
 * method throws a plain Exception when the connection is null or the SQL fails. Select and the
 * name lookup fill the object's properties from the first matching row, and GetDataSet returns
 * every row its query yields.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// Name is capped at 200 characters and Description at 2000 when sent to SQL. PartnerId is a
    /// non-nullable int here, unlike in the policy link table.
    /// </summary>
    public class TablePartnerSSORoles
    {
        public string Description { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int PartnerId { get; set; }

        public void Add(Connection conn)
        {
            string sqlStatement = @"INSERT INTO PartnerSSORoles ([Partner Id],
                                                     [Description],
                                                     [Name]) 
                        VALUES (@PartnerId,
                                @Description,
                                @Name)
                        SET @Id = SCOPE_IDENTITY();";

            int failedCount = 0;
            while (true)
            {
                if (conn.SqlConn == null)
                    throw new Exception("TablePartnerSSORoles:Add()-> Connection is null");

                var command = new SqlCommand(sqlStatement, conn.SqlConn);

                SqlParameter parameterId = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
                command.Parameters.Add(parameterId);


                // isAdd true leaves out the input @Id, because the output @Id is already on the
                // command.
                SetParameters(command, true);
                try
                {
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        command.Transaction = conn.GetSqlTransaction(1);
                    }

                    command.ExecuteScalar();
                    Id = (int)parameterId.Value;
                    break;
                }
                catch (SqlException sqlEx)
                {
                    var errsrt = string.Concat("Error in TablePartnerSSORoles:Add()-> ", sqlEx.Message);

                    // Duplicate key violation occurred.
                    if (sqlEx.Number == 2601)
                    {
                        failedCount = failedCount + 1;
                        if (failedCount > 10)
                            throw new Exception(errsrt);
                    }
                    else
                        throw new Exception(errsrt);
                }
                finally
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// With sql null or empty it lists every role of every partner; otherwise it runs the given
        /// query. The result table is named "Table0", and an error during Fill throws instead of
        /// returning null.
        /// </summary>
        public DataSet GetDataSet(Connection conn, string sql)
        {
            DataSet retVal = null;

            if (sql.IsNullOrEmpty()) sql = "SELECT * FROM PartnerSSORoles";

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerSSORoles:GetDataSet()-> Connection is null");

            SqlDataAdapter adapter = new SqlDataAdapter(sql, conn.SqlConn);
            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    adapter.SelectCommand.Transaction = conn.GetSqlTransaction(1);
                }

                retVal = new DataSet();
                adapter.Fill(retVal, "Table0");

            }
            catch (Exception ex)
            {
                throw new Exception(string.Concat("Error in TablePartnerSSORoles:GetDataSet()-> ", ex.Message));
            }
            finally
            {
                adapter.Dispose();
            }


            if (retVal == null)
                throw new Exception("Error in TablePartnerSSORoles:GetDataSet()-> Invalid Connection type.");
            return retVal;
        }

        /// <summary>
        /// Looks up a partner's role by name: the partner id is written into the SQL text as an int
        /// and the name is sent as a parameter. It fills this object from the first row found and
        /// returns true, or returns false with the properties unchanged.
        /// </summary>
        public bool GetPartnerSsoAppPoliciesByPartnerIdByRoleName(Connection conn, int partnerId, string roleName)
        {
            var retVal = false;

            var sqlStatement = string.Format(@"SELECT * FROM PartnerSSORoles WHERE [Partner Id] = {0} AND [Name] = @Name", partnerId);

            if (conn.SqlConn == null)
                throw new Exception("PartnerSSOAppsPolicies:GetPartnerSsoAppPoliciesByPartnerIdByRoleName()-> Connection is null");

            var command = new SqlCommand(sqlStatement, conn.SqlConn);
            // The role name is passed as a parameter, capped at 200 characters, the same cap
            // that Add and Update use for Name.
            command.AddAndSetParameterNVarchar("Name", roleName, 200);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                // The using declaration disposes the reader when the try block ends.
                using var dataReader = command.ExecuteReader();
                if (dataReader.Read())
                {
                    retVal = true;
                    ReadDataReader(dataReader);
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Concat("Error in PartnerSSOAppsPolicies:GetPartnerSsoAppPoliciesByPartnerIdByPolicyName()-> ", ex.Message));
            }
            finally
            {
                command.Dispose();
            }

            return retVal;
        }

        public bool Select(Connection conn, string sql)
        {
            bool retVal = false;

            string sqlStatement = @"SELECT * FROM PartnerSSORoles WHERE [Id] = @Id";
            if (sql.IsNullOrEmpty()) sql = sqlStatement;

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerSSORoles:Select()-> Connection is null");

            SqlCommand Command = new SqlCommand(sql, conn.SqlConn);
            Command.AddAndSetParameterInt("Id", Id);
            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    Command.Transaction = conn.GetSqlTransaction(1);
                }

                using (var dataReader = Command.ExecuteReader())
                {
                    if (dataReader.Read())
                    {
                        retVal = true;
                        ReadDataReader(dataReader);
                    }
                    dataReader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Concat("Error in TablePartnerSSORoles:Select()-> ", ex.Message));
            }
            finally
            {
                Command.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// Overwrites all three columns of the row whose Id matches. An Id with no row updates
        /// nothing and raises no error.
        /// </summary>
        public void Update(Connection conn)
        {
            string sqlStatement = @"UPDATE PartnerSSORoles  
                        SET [Partner Id] = @PartnerId, 
                            [Description] = @Description, 
                            [Name] = @Name 
                        WHERE Id= @Id";

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerSSORoles:Update()-> Connection is null");
            var command = new SqlCommand(sqlStatement, conn.SqlConn);
            SetParameters(command);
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
                throw new Exception(string.Concat("Error in TablePartnerSSORoles:Update()-> ", ex.Message));
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Name is read with ToString, so a DBNull name becomes an empty string, not null.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToInt32();
            Description = dataReader["Description"].ToNullableString();
            Name = dataReader["Name"].ToString();
        }

        /// <summary>
        /// Id is added only for Update, whose WHERE clause needs it; Add passes isAdd true to leave
        /// it out.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd = false)
        {
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", Id);
            }

            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterNVarchar("Description", Description, 2000, true);
            command.AddAndSetParameterNVarchar("Name", Name, 200);
        }
    }
}
