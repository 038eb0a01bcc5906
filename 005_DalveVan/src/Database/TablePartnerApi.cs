/*
 * Maps one row of the PartnerApi table, which holds partner API access logins, keys, rights and
 * last-access details, onto an object whose properties mirror the columns. Add inserts the current
 * property values and reads back the generated Id. Update and UpdateLastAccess write the current
 * values back by Id. Select and the two single-key Find methods load the first matching row into
 * this same instance through ReadDataReader. FindPartnerAccessKeys instead opens its own
 * connection through GetConnection and returns new instances. Every database failure is rethrown
 * as an Exception whose message names the method, and commands run on a caller's Connection join
 * its transaction slot 1 when one is open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    public class TablePartnerApi
    {
        public string AccessKey { get; set; }

        /// <summary>
        /// Only Add writes AccessLogin and AccessKey, together with CreatedDate and
        /// CreatedByPartnerUserId; Update leaves these columns unchanged.
        /// </summary>
        public string AccessLogin { get; set; }
        public string AccessRights { get; set; }
        public int CreatedByPartnerUserId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public DateTime? LastAccessedDate { get; set; }
        public string LastAccessedIP { get; set; }
        public int PartnerId { get; set; }

        /// <summary>
        /// The column "Last Accessed  Date" is written with two spaces, and every statement and
        /// reader in this class uses that exact spelling.
        /// </summary>
        public void Add(Connection conn)
        {
            const string sql = @"INSERT INTO PartnerApi ([Partner Id],
                                                [Created Date],
                                                [Created By Partner User Id],
                                                [Last Accessed  Date],
                                                [Last Accessed IP],
                                                [Description],
                                                [Access Login],
                                                [Access Key],
                                                [Access Rights]) 
                        VALUES (@PartnerId,
                                @CreatedDate,
                                @CreatedByPartnerUserId,
                                @LastAccessedDate,
                                @LastAccessedIP,
                                @Description,
                                @AccessLogin,
                                @AccessKey,
                                @AccessRights)
                        SET @Id = SCOPE_IDENTITY();";

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerApi:Add()-> Connection is null");

            var command = new SqlCommand(sql, conn.SqlConn);

            // @Id is registered as an output parameter and receives SCOPE_IDENTITY() after the
            // insert, which is why SetParameters is called with isAdd true and does not add a
            // second @Id.
            var sqlIdParameter = new SqlParameter("@Id", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            command.Parameters.Add(sqlIdParameter);

            SetParameters(command, true);

            try
            {
                if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

                command.ExecuteScalar();
                // Reading the output parameter copies the new identity into Id, so a later Update
                // or UpdateLastAccess on this object targets the inserted row.
                Id = (int)sqlIdParameter.Value;
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerApi:Add()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Returns false without querying when accessKey is null or empty. On a match, only the
        /// first row is read and it overwrites this object's properties.
        /// </summary>
        public bool FindPartnerAccessKey(Connection conn, int partnerId, string accessKey)
        {
            if (accessKey.IsNullOrEmpty())
                return false;

            var found = false;

            const string sql = @"SELECT * 
                        FROM PartnerApi 
                        WHERE [Access Key] = @AccessKey 
                          AND [Partner Id] = @PartnerId";

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerApi:FindPartnerAccessKey()-> Connection is null");

            var command = new SqlCommand(sql, conn.SqlConn);
            command.AddAndSetParameterInt("PartnerId", partnerId);
            command.AddAndSetParameterNVarchar("AccessKey", accessKey, 200, true);

            try
            {
                if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

                using var reader = command.ExecuteReader();

                if (reader.Read())
                {
                    found = true;
                    ReadDataReader(reader);
                }

                reader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerApi:FindPartnerAccessKey()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }


            return found;
        }

        /// <summary>
        /// Ignores this instance's state and returns a fully read list, possibly empty, built from
        /// a connection that GetItems opens and closes itself.
        /// </summary>
        public IEnumerable<TablePartnerApi> FindPartnerAccessKeys(int partnerId)
        {
            // New parameter objects are built on every call. ADO.NET does not allow one
            // SqlParameter to belong to more than one command's parameter collection.
            var param = new List<SqlParameter>
            {
                new SqlParameter("@PartnerId", partnerId)
            };

            const string sql = @"SELECT * 
                        FROM PartnerApi 
                        WHERE [Partner Id] = @PartnerId";

            return GetItems(sql, param.ToArray());
        }

        /// <summary>
        /// Matches on login and key only, with no partner filter. The empty-input check runs before
        /// the connection checks, so empty credentials return false even when conn is null.
        /// </summary>
        public bool FindPartnerAccessKeyByAccessLogin(Connection conn, string accessLogin, string accessKey)
        {
            if (accessKey.IsNullOrEmpty() || accessLogin.IsNullOrEmpty())
                return false;

            if (conn == null) throw new ArgumentNullException(nameof(conn));

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerApi:FindPartnerAccessKeyByAccessLogin()-> Connection is null");

            var found = false;
            var command = new SqlCommand(@"SELECT *
                                 FROM PartnerApi
                                 WHERE [Access Login] = @AccessLogin AND
                                       [Access Key] = @AccessKey", conn.SqlConn);
            command.AddAndSetParameterNVarchar("AccessLogin", accessLogin, 200, true);
            command.AddAndSetParameterNVarchar("AccessKey", accessKey, 200, true);

            try
            {
                if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

                using var reader = command.ExecuteReader();

                if (reader.Read())
                {
                    found = true;
                    ReadDataReader(reader);
                }

                reader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerApi:FindPartnerAccessKeyByAccessLogin()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }


            return found;
        }

        /// <summary>
        /// A null or empty sql loads the whole PartnerApi table. The result holds one table named
        /// "Table0", so callers can reach it as Tables[0].
        /// </summary>
        public DataSet GetDataSet(Connection conn, string sql)
        {
            if (conn == null) throw new ArgumentNullException(nameof(conn));

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerApi:GetDataSet()-> Connection is null");

            if (sql.IsNullOrEmpty())
                sql = "SELECT * FROM PartnerApi";

            var sqlAdapter = new SqlDataAdapter(sql, conn.SqlConn);
            DataSet ds = null;

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                    sqlAdapter.SelectCommand.Transaction = conn.GetSqlTransaction(1);

                ds = new DataSet();
                sqlAdapter.Fill(ds, "Table0");
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerApi:GetDataSet()-> " + ex.Message);
            }
            finally
            {
                sqlAdapter.Dispose();
            }

            if (ds != null) return ds;
            throw new Exception("Error in TablePartnerApi:GetDataSet()-> Invalid Connection type.");
        }

        public bool Select(Connection conn, string sql)
        {
            if (conn == null) throw new ArgumentNullException(nameof(conn));

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerApi:Select()-> Connection is null");

            if (sql.IsNullOrEmpty())
            {
                sql = @"SELECT * 
                        FROM PartnerApi 
                        WHERE [Id] = @Id";
            }

            var found = false;
            var command = new SqlCommand(sql, conn.SqlConn);

            try
            {
                command.AddAndSetParameterInt("Id", Id);

                if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        found = true;
                        ReadDataReader(reader);
                    }

                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerApi:Select()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return found;
        }

        /// <summary>
        /// SetParameters binds every column, including ones this statement does not reference; the
        /// SET list leaves creation date, creator, login and key untouched.
        /// </summary>
        public void Update(Connection conn)
        {
            if (conn == null) throw new ArgumentNullException(nameof(conn));

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerApi:Update()-> Connection is null");

            var command = new SqlCommand(@"UPDATE [PartnerApi]  
                                       SET [Partner Id] = @PartnerId, 
                                           [Last Accessed  Date] = @LastAccessedDate, 
                                           [Last Accessed IP] = @LastAccessedIP, 
                                           [Description] = @Description, 
                                           [Access Rights] = @AccessRights 
                                       WHERE Id = @Id", conn.SqlConn);

            SetParameters(command, false);

            try
            {
                if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerApi:Update()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Stamps the row identified by the current Id with the application's local DateTime.Now
        /// and the given address, which is bound as VARCHAR of size 50.
        /// </summary>
        public void UpdateLastAccess(Connection conn, string ipAddress)
        {
            if (conn == null) throw new ArgumentNullException(nameof(conn));

            if (conn.SqlConn == null)
                throw new Exception("TablePartnerApi:UpdateLastAccess()-> Connection is null");

            var command = new SqlCommand(@"UPDATE PartnerApi  
                                 SET [Last Accessed  Date] = @LastAccessedDate, 
                                     [Last Accessed IP] = @LastAccessedIP 
                                 WHERE Id = @Id", conn.SqlConn);

            try
            {
                command.AddAndSetParameterInt("Id", Id);
                command.AddAndSetParameterDateTime("LastAccessedDate", DateTime.Now);
                command.AddAndSetParameterVarchar("LastAccessedIP", ipAddress, 50, true);

                if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in TablePartnerApi:UpdateLastAccess()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }
        }

        /// <summary>
        /// Connect(false) must succeed before OpenConnection is called. On any failure the
        /// connection is closed before the wrapped exception is thrown, and on success the caller
        /// owns the open connection.
        /// </summary>
        private Connection GetConnection()
        {
            var conn = new Connection();

            try
            {
                if (!conn.Connect(false))
                {
                    throw new Exception("Unable to create a connection string to the database.");
                }

                conn.OpenConnection();
                return conn;
            }
            catch (Exception ex)
            {
                conn.CloseConnection();
                throw new Exception("Unable to create a connection string to the database. - " + ex.Message);
            }
        }

        /// <summary>
        /// Connection, command and reader all live only within this call. The reader is closed in
        /// the finally block before the connection is closed and then disposed by the using
        /// statement.
        /// </summary>
        private List<TablePartnerApi> GetItems(string sql, params SqlParameter[] parameters)
        {
            if (sql == null)
                throw new ArgumentNullException(nameof(sql));

            var items = new List<TablePartnerApi>();
            SqlDataReader reader = null;

            using (var conn = GetConnection())
            using (var command = new SqlCommand(sql, conn.SqlConn))
            {
                foreach (var parameter in parameters)
                {
                    command.Parameters.Add(parameter);
                    // After adding each parameter, its value is assigned again by name; a null
                    // name falls back to the empty key "".
                    command.Parameters[parameter.ParameterName ?? ""].Value = parameter.Value;
                }

                try
                {
                    reader = command.ExecuteReader();

                    while (reader.Read())
                    {
                        items.Add(new TablePartnerApi
                        {
                            Id = reader["Id"].ToInt32(),
                            PartnerId = reader["Partner Id"].ToInt32(),
                            CreatedDate = reader["Created Date"].ToDateTime(),
                            CreatedByPartnerUserId = reader["Created By Partner User Id"].ToInt32(),
                            LastAccessedDate = reader["Last Accessed  Date"].ToNullableDateTime(),
                            LastAccessedIP = reader["Last Accessed IP"].ToNullableString(),
                            Description = reader["Description"].ToNullableString(),
                            AccessLogin = reader["Access Login"].ToNullableString(),
                            AccessKey = reader["Access Key"].ToNullableString(),
                            AccessRights = reader["Access Rights"].ToNullableString()
                        });
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Unable to get item from the database -> " + ex.Message);
                }
                finally
                {
                    if (reader != null) reader.Close();
                    conn.CloseConnection();
                }
            }

            return items;
        }

        /// <summary>
        /// Nullable columns go through ToNullableDateTime or ToNullableString, while Id, Partner
        /// Id, the creator id and the creation date are converted as non-nullable values.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToInt32();
            CreatedDate = dataReader["Created Date"].ToDateTime();
            CreatedByPartnerUserId = dataReader["Created By Partner User Id"].ToInt32();
            LastAccessedDate = dataReader["Last Accessed  Date"].ToNullableDateTime();
            LastAccessedIP = dataReader["Last Accessed IP"].ToNullableString();
            Description = dataReader["Description"].ToNullableString();
            AccessLogin = dataReader["Access Login"].ToNullableString();
            AccessKey = dataReader["Access Key"].ToNullableString();
            AccessRights = dataReader["Access Rights"].ToNullableString();
        }

        private void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", Id);
            }

            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterDateTime("CreatedDate", CreatedDate);
            command.AddAndSetParameterInt("CreatedByPartnerUserId", CreatedByPartnerUserId);
            command.AddAndSetParameterDateTime("LastAccessedDate", LastAccessedDate, true);
            // Size limits are NVARCHAR 200 for login and key, NVARCHAR 500 for description,
            // VARCHAR 500 for rights and VARCHAR 50 for the address.
            command.AddAndSetParameterVarchar("LastAccessedIP", LastAccessedIP, 50, true);
            command.AddAndSetParameterNVarchar("Description", Description, 500, true);
            command.AddAndSetParameterNVarchar("AccessLogin", AccessLogin, 200, true);
            command.AddAndSetParameterNVarchar("AccessKey", AccessKey, 200, true);
            command.AddAndSetParameterVarchar("AccessRights", AccessRights, 500, true);
        }
    }
}
