/*
 * Maps one row of the PartnerUserOTP table to properties and moves it in and out of SQL Server.
 * Add inserts the current property values and writes the generated identity back into Id, retrying
 * on duplicate-key errors. Select loads a row into the same properties, by Id or by
 * caller-supplied SQL that still binds @Id. Both commands join the connection's transaction slot 1
 * when it is open, so they can run inside a transaction begun elsewhere, as InsertPartnerUserOtp
 * does.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    public class TablePartnerUserOTP
    {
        /// <summary>
        /// Kept as text; IsTimeOtpUsed converts it to bigint in SQL when comparing counters.
        /// </summary>
        public string Counter { get; set; }

        public int Id { get; set; }

        public string OTP { get; set; }

        public int PartnerUserId { get; set; }

        public string PrintedSerialNumber { get; set; }

        public DateTime UsedDate { get; set; }

        public void Add(Connection conn)
        {
            var sql = @"INSERT INTO PartnerUserOTP ([Partner User Id],
                                                    [OTP],
                                                    [Used Date],
                                                    [Counter],
                                                    [Printed Serial Number]) 
                        VALUES (@PartnerUserId,
                                @OTP,
                                @UsedDate,
                                @Counter,
                                @PrintedSerialNumber)
                        SET @Id = SCOPE_IDENTITY();";

            var retrycount = 0;
            var ok = false;
            // Each pass builds a new command and parameters because the finally block disposes the
            // previous command.
            while (!ok)
            {
                ok = true;
                if (conn.SqlConn == null)
                {
                    throw new Exception("TablePartnerUserOTP:Add()-> Connection is null");
                }

                var command = new SqlCommand(sql, conn.SqlConn);

                // Receives the SCOPE_IDENTITY() value set at the end of the batch, the identity
                // generated by this INSERT.
                var paramOut = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
                command.Parameters.Add(paramOut);

                SetParameters(command, true);

                try
                {
                    if (conn.GetSqlTransaction(1) != null)
                    {
                        command.Transaction = conn.GetSqlTransaction(1);
                    }

                    command.ExecuteScalar();

                    // Id changes only after a successful insert, so a thrown error leaves the
                    // earlier Id in place.
                    Id = (int)paramOut.Value;
                }
                catch (SqlException ex)
                {
                    ok = false;
                    var message = "Error in TablePartnerUserOTP:Add()-> " + ex.Message;

                    // Only SQL Server error 2601, a duplicate key in a unique index, is retried.
                    // When retrycount reaches 11 it throws, so there are at most 11 attempts. Any
                    // other SqlException ends at once, wrapped in a plain Exception. Non-SQL
                    // exceptions pass through unwrapped.
                    if (ex.Number == 2601)
                    {
                        retrycount = retrycount + 1;
                        if (retrycount > 10)
                        {
                            throw new Exception(message);
                        }
                    }
                    else
                    {
                        throw new Exception(message);
                    }
                }
                finally
                {
                    command.Dispose();
                }
            }
        }

        public bool Select(Connection conn, string sql)
        {
            var retVal = false;

            var selectSql = @"SELECT * 
                                     FROM PartnerUserOTP 
                                     WHERE [Id] = @Id";

            if (sql.IsNullOrEmpty())
            {
                sql = selectSql;
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TablePartnerUserOTP:Select()-> Connection is null");
            }

            var command = new SqlCommand(sql, conn.SqlConn);
            command.AddAndSetParameterInt("Id", Id);

            try
            {
                if (conn.GetSqlTransaction(1) != null)
                {
                    command.Transaction = conn.GetSqlTransaction(1);
                }

                using (var dataReader = command.ExecuteReader())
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
                throw new Exception("Error in TablePartnerUserOTP:Select()-> " + ex.Message);
            }
            finally
            {
                command.Dispose();
            }

            return retVal;
        }

        private void ReadDataReader(SqlDataReader dataReader)
        {
            // The column names must match the bracketed names used in the INSERT in Add.
            Id = dataReader["Id"].ToInt32();
            PartnerUserId = dataReader["Partner User Id"].ToInt32();
            OTP = dataReader["OTP"].ToString();
            UsedDate = dataReader["Used Date"].ToDateTime();
            // These two columns are the same ones that SetParameters sends with the extra true
            // argument.
            Counter = dataReader["Counter"].ToNullableString();
            PrintedSerialNumber = dataReader["Printed Serial Number"].ToNullableString();
        }

        private void SetParameters(SqlCommand command, bool isAdd)
        {
            // Add has already registered @Id as an output parameter, so the input @Id is added
            // only when isAdd is false.
            if (isAdd == false)
            {
                command.AddAndSetParameterInt("Id", Id);
            }

            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId);
            // The lengths 50, 16 and 50 set the declared NVarchar sizes for OTP, Counter and
            // PrintedSerialNumber.
            command.AddAndSetParameterNVarchar("OTP", OTP, 50);
            command.AddAndSetParameterDateTime("UsedDate", UsedDate);
            command.AddAndSetParameterNVarchar("Counter", Counter, 16, true);
            command.AddAndSetParameterNVarchar("PrintedSerialNumber", PrintedSerialNumber, 50, true);
        }
    }
}
