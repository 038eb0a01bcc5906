/*
 * Maps one row of the Batch table to properties and moves it to and from SQL Server through the
 * Connection wrapper's SqlConnection. Add inserts the row and puts the generated identity into Id.
 * Select loads the row whose key equals Id, Update writes every column back keyed on Id, and
 * GetDataSet returns any query's rows as a DataSet. Add and Update both take their parameters from
 * SetParameters, and Select fills properties through ReadDataReader, so a column change needs
 * matching edits in the SQL text, SetParameters and ReadDataReader. Every command joins the
 * connection's open transaction when there is one.
 */
using DalveVan.Extensions;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DalveVan.Database
{
    /// <summary>
    /// Instances are plain mutable records. No method here clears the properties, so a Select that
    /// finds no row leaves the earlier values in place.
    /// </summary>
    public class TableBatch
    {
        /// <summary>
        /// Kept as Int16 so it is sent through AddAndSetParameterSmallInt and read back with
        /// ToNullableInt16; changing the type means changing both of those calls.
        /// </summary>
        public Int16? BatchTotal { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// CreatedOn and LastUpdated are not filled by any method here, so Add and Update store
        /// whatever the caller set.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string Description { get; set; }
        public DateTime? FinishDate { get; set; }
        public int? JobId { get; set; }
        /// <summary>
        /// Zero until Add or Select assigns it. Select and Update use it as the row key, so it must
        /// be set before either is called.
        /// </summary>
        public int Id { get; set; }
        public DateTime LastUpdated { get; set; }
        public string LastUpdatedByFirstName { get; set; }
        public string LastUpdatedByLastName { get; set; }
        public int PartnerId { get; set; }
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Inserts this batch and stores the new identity in Id. The retry loop works as in
        /// TableJob.Add: one pass on success, and up to 11 attempts while deadlock error 1205 repeats.
        /// </summary>
        public void Add(Connection conn)
        {
            string addCommandString = @"INSERT INTO Batch ([Partner Id],
                                           [Job Id],
                                           [Batch Total],
                                           [Start Date],
                                           [Finish Date],
                                           [Created On],
                                           [Last Updated],
                                           [Last Updated By First Name],
                                           [Last Updated Last Name],
                                           [Description],
                                           [Comments]) 
                        VALUES (@PartnerId,
                                @JobId,
                                @BatchTotal,
                                @StartDate,
                                @FinishDate,
                                @CreatedOn,
                                @LastUpdated,
                                @LastUpdatedByFirstName,
                                @LastUpdatedByLastName,
                                @Description,
                                @Comments)
                        SET @Id = SCOPE_IDENTITY();";

            // restart works in reverse: true ends the loop, and the catch sets it to false to run
            // another attempt. deadlockCounter counts deadlock failures across all attempts.
            int deadlockCounter = 0;
            bool restart = false;
            while (!restart)
            {
                restart = true;
                // Checked inside the loop, so each retry checks the connection again before it
                // builds a command.
                if (conn.SqlConn == null)
                {
                    throw new Exception("TableBatch:Add()-> Connection is null");
                }
                // Each attempt builds a new command and parameter set, and the using block
                // disposes them when that attempt ends.
                using (SqlCommand command = new SqlCommand(addCommandString, conn.SqlConn))
                {
                    // The output parameter receives SCOPE_IDENTITY(), the identity made by this
                    // INSERT in this scope, so rows inserted elsewhere, for example by triggers,
                    // do not change it.
                    SqlParameter outputParameter = new SqlParameter("@Id", SqlDbType.Int);
                    outputParameter.Direction = ParameterDirection.Output;
                    command.Parameters.Add(outputParameter);

                    // isAdd is true, so SetParameters does not add an input @Id; the output
                    // parameter already uses that name.
                    SetParameters(command, true);
                    // Only SqlException is caught below. Any other exception thrown here, such as
                    // a failed cast of the output value, leaves the method unwrapped and without a
                    // retry.
                    try
                    {
                        // SqlClient needs the command's Transaction to be set when its connection
                        // has a pending local transaction, so the shared transaction is attached
                        // on every attempt.
                        if (conn.GetSqlTransaction() != null)
                        {
                            command.Transaction = conn.GetSqlTransaction();
                        }
                        // The scalar result is ignored. The key comes from the output parameter,
                        // which is filled once the batch has run.
                        command.ExecuteScalar();
                        // If the new row gets identity 42, the output value is 42 and Id becomes
                        // 42.
                        Id = (int)outputParameter.Value;
                    }
                    catch (SqlException e)
                    {
                        restart = false;
                        string message = "Error in TableBatch:Add()-> " + e.Message;
                        // Only deadlock error 1205 is retried, up to 10 times. Any other
                        // error throws at once with only its message.
                        if (e.Number == 1205)
                        {
                            deadlockCounter++;
                            if (deadlockCounter > 10)
                            {
                                throw new Exception(message);
                            }
                        }
                        else
                        {
                            throw new Exception(message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// sql runs exactly as given, with no parameters. A null or empty value selects every row
        /// of Batch.
        /// </summary>
        public DataSet GetDataSet(Connection conn, string sql)
        {
            DataSet retVal = null;

            if (sql.IsNullOrEmpty())
            {
                sql = "SELECT * FROM Batch";
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TableBatch:GetDataSet()-> Connection is null");
            }

            // If the connection is closed, Fill opens it and closes it again afterwards.
            using (SqlDataAdapter dataAdapter = new SqlDataAdapter(sql, conn.SqlConn))
            {
                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        dataAdapter.SelectCommand.Transaction = conn.GetSqlTransaction();
                    }
                    retVal = new DataSet();
                    // The rows go into one table named "Table0", so callers read
                    // retVal.Tables["Table0"] or Tables[0].
                    dataAdapter.Fill(retVal, "Table0");
                }
                catch (Exception e)
                {
                    // Any failure is rethrown with only its message. The original exception is not
                    // kept as the inner exception.
                    throw new Exception("Error in TableBatch:GetDataSet()-> " + e.Message);
                }
            }
            if (retVal == null) 
            {
                throw new Exception("Error in TableBatch:GetDataSet()-> Invalid Connection type.");
            }
            return retVal;
        }

        public bool Select(Connection conn, string sql)
        {
            bool retVal = false;
            string selectCommandString = "SELECT * FROM Batch WHERE [Id] = @Id";

            if (sql.IsNullOrEmpty())
            {
                sql = selectCommandString;
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TableBatch:Select()-> Connection is null");
            }

            using (SqlCommand command = new SqlCommand(sql, conn.SqlConn))
            {
                // Bound whatever the query text is, so a custom query can also filter on @Id.
                command.AddAndSetParameterInt("Id", Id);
                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        command.Transaction = conn.GetSqlTransaction();
                    }
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        // Only the first row is read. Any further rows from a custom query are
                        // ignored.
                        if (dataReader.Read())
                        {
                            retVal = true;
                            ReadDataReader(dataReader);
                        }
                        dataReader.Close();
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Error in TableBatch:Select()-> " + e.Message);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Rewrites every column of the row whose key equals Id. There is no deadlock retry here,
        /// and the affected-row count is discarded, so an Id that matches no row raises no error.
        /// </summary>
        public void Update(Connection conn)
        {
            string updateCommandString = @"UPDATE Batch  
                        SET [Partner Id] = @PartnerId, 
                            [Job Id] = @JobId, 
                            [Batch Total] = @BatchTotal, 
                            [Start Date] = @StartDate, 
                            [Finish Date] = @FinishDate, 
                            [Created On] = @CreatedOn, 
                            [Last Updated] = @LastUpdated, 
                            [Last Updated By First Name] = @LastUpdatedByFirstName, 
                            [Last Updated Last Name] = @LastUpdatedByLastName, 
                            [Description] = @Description, 
                            [Comments] = @Comments 
                        WHERE Id= @Id";

           if (conn.SqlConn == null)
            {
                throw new Exception("TableBatch:Delete()-> Connection is null");
            }

            using (SqlCommand command = new SqlCommand(updateCommandString, conn.SqlConn))
            {
                // isAdd is false, so SetParameters adds @Id as an input parameter for the WHERE
                // clause.
                SetParameters(command, false);
                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        command.Transaction = conn.GetSqlTransaction();
                    }
                    command.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    throw new Exception("Error in TableBatch:Delete()-> " + e.Message);
                }
            }
        }

        /// <summary>
        /// Column names must match the columns returned by SELECT *. A custom Select query that
        /// leaves out any of these columns makes the string indexer throw, and Select wraps that
        /// error. Id, Partner Id, Created On and Last Updated use non-nullable converters; every
        /// other column uses a nullable one.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToInt32();
            JobId = dataReader["Job Id"].ToNullableInt();

            BatchTotal = dataReader["Batch Total"].ToNullableInt16();
            StartDate = dataReader["Start Date"].ToNullableDateTime();
            FinishDate = dataReader["Finish Date"].ToNullableDateTime();
            CreatedOn = dataReader["Created On"].ToDateTime();
            LastUpdated = dataReader["Last Updated"].ToDateTime();
            LastUpdatedByFirstName = dataReader["Last Updated By First Name"].ToNullableString();
            LastUpdatedByLastName = dataReader["Last Updated Last Name"].ToNullableString();
            Description = dataReader["Description"].ToNullableString();
            Comments = dataReader["Comments"].ToNullableString();
        }

        private void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", Id);
            }
            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterInt("JobId", JobId, true);
            command.AddAndSetParameterSmallInt("BatchTotal", BatchTotal, true);
            command.AddAndSetParameterDateTime("StartDate", StartDate, true);
            command.AddAndSetParameterDateTime("FinishDate", FinishDate, true);
            command.AddAndSetParameterDateTime("CreatedOn", CreatedOn);
            command.AddAndSetParameterDateTime("LastUpdated", LastUpdated);
            command.AddAndSetParameterNVarchar("LastUpdatedByFirstName", LastUpdatedByFirstName, 50, true);
            command.AddAndSetParameterNVarchar("LastUpdatedByLastName", LastUpdatedByLastName, 50, true);
            command.AddAndSetParameterNVarchar("Description", Description, 200, true);
            command.AddAndSetParameterNVarchar("Comments", Comments, 3000, true);
        }
    }
}
