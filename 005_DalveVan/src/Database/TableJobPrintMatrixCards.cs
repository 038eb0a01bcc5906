/*
 * Maps one row of the JobPrintMatrixCards table onto a plain object and moves it to and from SQL
 * Server. The public properties hold the column values. Add inserts them and writes the new
 * identity back into Id. Select loads a row keyed by the current Id, and Update writes every
 * column back to the row with that Id. SetParameters and ReadDataReader are the shared halves of
 * this mapping, so a new column needs changes in both, in the SQL text of Add and in the SQL text
 * of Update. Each public method needs a Connection whose SqlConn is set, and joins the
 * connection's transaction when GetSqlTransaction(1) returns one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    /// <summary>
    /// An instance is a mutable record of one row; Id only identifies a stored row after Add or
    /// Select has set it, or after a caller assigns it before calling Select or Update.
    /// </summary>
    public class TableJobPrintMatrixCards
    {
        public int? Columns { get; set; }
        public int Id { get; set; }
        public int JobId { get; set; }
        public string Options { get; set; }
        public int OTPLength { get; set; }
        public int PartnerId { get; set; }
        public int? Rows { get; set; }
        public int? SerialNumberEnd { get; set; }
        public string SerialNumberPrefix { get; set; }
        public int? SerialNumberStart { get; set; }
        public int? Status { get; set; }
        public int? Units { get; set; }

        #region Methods

        public void Add(Connection conn)
        {
            // The trailing SET stores SCOPE_IDENTITY() into the @Id output parameter, so the
            // identity generated by this INSERT in this scope comes back in the same round trip
            // without a second query.
            const string sql = @"INSERT INTO JobPrintMatrixCards ([Job Id],
                                                         [Partner Id],
                                                         [Serial Number Prefix],
                                                         [Serial Number Start],
                                                         [Serial Number End],[Units],
                                                         [Status],
                                                         [OTP Length],
                                                         [Columns],
                                                         [Rows],
                                                         [Options]) 
                        VALUES (@JobId,
                                @PartnerId,
                                @SerialNumberPrefix,
                                @SerialNumberStart,
                                @SerialNumberEnd,
                                @Units,
                                @Status,
                                @OTPLength,
                                @Columns,
                                @Rows,
                                @Options)
                        SET @Id = SCOPE_IDENTITY();";

            // numAttempts counts only duplicate-key failures (error 2601); any other SQL error
            // ends the loop at once by throwing.
            int numAttempts = 0;
            var addOk = false;

            while (!addOk)
            {
                // Each pass assumes success; only the catch block clears this flag to ask for
                // another pass.
                addOk = true;
                bool _need_dispose = true;
                if (conn.SqlConn == null)
                {
                    throw new Exception("TableJobPrintMatrixCards:Add()-> Connection is null");
                }
                // A new command is built on every pass because the previous one is disposed in
                // finally.
                var command = new SqlCommand(sql, conn.SqlConn);

                var _idParameter = new SqlParameter("@Id", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };

                command.Parameters.Add(_idParameter);

                // isAdd is true so SetParameters leaves out @Id, which is already on the command
                // as the output parameter; adding it again would give two parameters with the same
                // name.
                SetParameters(command, true);

                try
                {
                    // When the connection has an open transaction the command must be enlisted in
                    // it, since SqlClient refuses to run a command without its Transaction set on
                    // a connection that has a pending local transaction.
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        command.Transaction = conn.GetSqlTransaction(1);
                    }

                    // The scalar result is ignored; the new id arrives through the output
                    // parameter instead.
                    command.ExecuteScalar();

                    // Set full value of Primary Key
                    Id = (int)_idParameter.Value;
                }
                catch (SqlException ex)
                {
                    addOk = false;
                    var errorString = "Error in TableJobPrintMatrixCards:Add()-> " + ex.Message;

                    // 2601 is SQL Server's duplicate key error for a unique index. The same
                    // statement with the same values runs again: the first failure sets
                    // numAttempts to 1, and the 11th failure makes it 11, which exceeds 10 and
                    // throws, so at most 11 executions happen.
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
                        // Any other SQL error is rethrown at once as a plain Exception whose text
                        // is the method prefix plus the original message; exceptions that are not
                        // SqlException are not caught here and pass out unchanged.
                        throw new Exception(errorString);
                    }
                }
                finally
                {
                    // _need_dispose is never set to false, so the command is disposed on every
                    // pass, whether it succeeded or failed.
                    if (_need_dispose)
                    {
                        command.Dispose();
                    }
                }
            }
        }

        public bool Select(Connection conn, String sql)
        {
            var found = false;

            const string sqlDefault = @"SELECT * 
                                     FROM JobPrintMatrixCards 
                                     WHERE [Id] = @Id";
            if (sql.IsNullOrEmpty())
            {
                sql = sqlDefault;
            }
            bool _need_dispose = true;
            if (conn.SqlConn == null)
            {
                throw new Exception("TableJobPrintMatrixCards:Select()-> Connection is null");
            }
            var command = new SqlCommand(sql, conn.SqlConn);

            command.AddAndSetParameterInt("Id", Id);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }
                // Only the first row is read; if a custom query matches several rows, which one
                // loads depends on that query's ordering.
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
                // Every failure, SQL or not, is rewrapped with the method name put in front of the
                // original message.
                throw new Exception("Error in TableJobPrintMatrixCards:Select()-> " + ex.Message);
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
        /// Writes all properties to the row whose Id equals the current Id. If no row has that Id,
        /// the statement changes nothing and no error is raised, because the affected row count is
        /// not checked.
        /// </summary>
        public void Update(Connection conn)
        {
            const string sql = @"UPDATE JobPrintMatrixCards  
                        SET [Job Id] = @JobId, 
                            [Partner Id] = @PartnerId, 
                            [Serial Number Prefix] = @SerialNumberPrefix, 
                            [Serial Number Start] = @SerialNumberStart,
                            [Serial Number End] = @SerialNumberEnd, 
                            [Units] = @Units, 
                            [Status] = @Status, 
                            [OTP Length] = @OTPLength, 
                            [Columns] = @Columns, 
                            [Rows] = @Rows, 
                            [Options] = @Options 
                        WHERE Id = @Id";
            bool _need_dispose = true;
            if (conn.SqlConn == null)
            {
                throw new Exception("TableJobPrintMatrixCards:Update()-> Connection is null");
            }
            var command = new SqlCommand(sql, conn.SqlConn);
            // isAdd false makes SetParameters also bind @Id as an input for the WHERE clause.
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
                throw new Exception("Error in TableJobPrintMatrixCards:Update()-> " + ex.Message);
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
        /// Copies the reader's current row into the properties, so the caller must already have
        /// called Read and got true. The column names must match the table exactly, spaces
        /// included.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToInt32();
            JobId = dataReader["Job Id"].ToInt32();
            SerialNumberPrefix = dataReader["Serial Number Prefix"].ToString();
            SerialNumberStart = dataReader["Serial Number Start"].ToNullableInt();
            SerialNumberEnd = dataReader["Serial Number End"].ToNullableInt();
            Units = dataReader["Units"].ToNullableInt();
            Status = dataReader["Status"].ToNullableInt();
            OTPLength = dataReader["OTP Length"].ToInt32();
            Columns = dataReader["Columns"].ToNullableInt();
            Rows = dataReader["Rows"].ToNullableInt();
            Options = dataReader["Options"].ToString();
        }

        /// <summary>
        /// Binds every column value as a named parameter; the names must match the placeholders in
        /// the Add and Update SQL text. Id is bound only when isAdd is false.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", Id);
            }
            command.AddAndSetParameterInt("JobId", JobId);
            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterNVarchar("SerialNumberPrefix", SerialNumberPrefix, 50, true);
            command.AddAndSetParameterInt("SerialNumberStart", SerialNumberStart, true);
            command.AddAndSetParameterInt("SerialNumberEnd", SerialNumberEnd, true);
            command.AddAndSetParameterInt("Units", Units, true);
            command.AddAndSetParameterInt("Status", Status, true);
            command.AddAndSetParameterInt("OTPLength", OTPLength, true);
            command.AddAndSetParameterInt("Columns", Columns, true);
            command.AddAndSetParameterInt("Rows", Rows, true);
            // Options gets size -1, the size SqlClient uses for an nvarchar(max) parameter.
            command.AddAndSetParameterNVarchar("Options", Options, -1, true);
        }
        #endregion Methods
    }
}
