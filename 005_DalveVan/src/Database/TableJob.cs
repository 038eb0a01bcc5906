/*
 * Maps one row of the Job table to properties and moves it to and from SQL Server through the
 * Connection wrapper. Add inserts the row and captures the generated identity into Id, Select
 * loads the row whose key equals Id, and Update rewrites every column of that row. SetParameters
 * builds the parameters for both Add and Update, and ReadDataReader fills the properties for
 * Select. A new column therefore needs matching changes in the SQL text, SetParameters and
 * ReadDataReader. Each command joins the connection's open transaction when there is one.
 */
using DalveVan.Extensions;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DalveVan.Database
{
    /// <summary>
    /// Holds one Job row as mutable properties. A failed Select does not reset them, so earlier
    /// values stay in place.
    /// </summary>
    public class TableJob
    {
        public DateTime? ActualDeliveryDate { get; set; }
        public DateTime? ActualUnitsShipped { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Assigned by Add from the new identity, or by Select from the row it reads. Select and
        /// Update use it as the key and need it set beforehand.
        /// </summary>
        public int Id { get; set; }
        public string JobName { get; set; }
        public DateTime LastUpdated { get; set; }
        public string LastUpdatedByFirstName { get; set; }
        public string LastUpdatedByLastName { get; set; }
        /// <summary>
        /// Sent as varchar, not nvarchar, with length -1, unlike the other string columns.
        /// </summary>
        public string Options { get; set; }
        public int PartnerId { get; set; }
        public string PurchaseOrder { get; set; }
        /// <summary>
        /// Status and Type are stored as nullable integers; no values are checked or interpreted
        /// here.
        /// </summary>
        public int? Status { get; set; }
        public int? Type { get; set; }
        public int? Units { get; set; }

        public void Add(Connection conn)
        {
            string addCommandString = @"INSERT INTO Job ([Partner Id],
                                         [Purchase Order],
                                         [Units],
                                         [Delivery Date],
                                         [Actual Delivery Date],
                                         [Actual Units Shipped],
                                         [Job Name],
                                         [Description],
                                         [Options],
                                         [Created On],
                                         [Last Updated],
                                         [Last Updated By First Name],
                                         [Last Updated By Last Name],
                                         [Status],
                                         [Type]) 
                        VALUES (@PartnerId,
                                @PurchaseOrder,
                                @Units,
                                @DeliveryDate,
                                @ActualDeliveryDate,
                                @ActualUnitsShipped,
                                @JobName,
                                @Description,
                                @Options,
                                @CreatedOn,
                                @LastUpdated,
                                @LastUpdatedByFirstName,
                                @LastUpdatedByLastName,
                                @Status,
                                @Type)
                        SET @Id = SCOPE_IDENTITY();";

            // The loop runs again only while restart is false. The deadlock branch below leaves it
            // false without throwing, and success leaves it true.
            int deadlockCounter = 0;
            bool restart = false;
            while (!restart)
            {
                // Set to true first, so an attempt that succeeds ends the loop.
                restart = true;
                if (conn.SqlConn == null)
                {
                    throw new Exception("TableJob:Add()-> Connection is null");
                }
                using (SqlCommand command = new SqlCommand(addCommandString, conn.SqlConn))
                {
                    // Filled by SET @Id = SCOPE_IDENTITY() at the end of the batch; the value is
                    // read from here, not from the scalar result.
                    SqlParameter outputParameter = new SqlParameter("@Id", SqlDbType.Int);
                    outputParameter.Direction = ParameterDirection.Output;
                    command.Parameters.Add(outputParameter);

                    // With isAdd true, the input @Id is skipped so that the output parameter is
                    // the only parameter with that name.
                    SetParameters(command, true);
                    try
                    {
                        // A command on a connection that has a pending local transaction must
                        // carry that transaction, so it is attached on every attempt.
                        if (conn.GetSqlTransaction() != null)
                        {
                            command.Transaction = conn.GetSqlTransaction();
                        }
                        command.ExecuteScalar();
                        // For example, a new row with identity 7 leaves Id at 7 for a later Select
                        // or Update.
                        Id = (int)outputParameter.Value;
                    }
                    catch (SqlException e)
                    {
                        // A deadlock lets the loop repeat with a new command; every other SQL
                        // error throws below, so the flag has no effect in that case.
                        restart = false;
                        string message = "Error in TableJob:Add()-> " + e.Message;
                        // SQL Server error 1205 means this insert was chosen as a deadlock victim.
                        // Only this error is retried. For example, failures 1 to 10 retry and the
                        // 11th throws, so there are at most 11 attempts.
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
                            // The new exception holds only the text; the SqlException, its error
                            // number and its stack trace are not attached.
                            throw new Exception(message);
                        }
                    }
                }
            }
        }

        public bool Select(Connection conn, string sql)
        {
            bool retVal = false;
            string selectCommandString = @"SELECT * 
                                     FROM Job 
                                     WHERE [Id] = @Id";

            if (sql.IsNullOrEmpty())
            {
                sql = selectCommandString;
            }

            if (conn.SqlConn == null)
            {
                throw new Exception("TableJob:Select()-> Connection is null");
            }

            using (SqlCommand command = new SqlCommand(sql, conn.SqlConn))
            {
                // Bound for both the default and a custom query.
                command.AddAndSetParameterInt("Id", Id);
                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        command.Transaction = conn.GetSqlTransaction();
                    }
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        // A single Read: later rows are never looked at, and no row means false
                        // with the properties unchanged.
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
                    throw new Exception("Error in TableJob:Select()-> " + e.Message);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes every column back for the row whose key equals Id. Failures are not retried, and
        /// the row count from ExecuteNonQuery is discarded, so a missing row goes unnoticed.
        /// </summary>
        public void Update(Connection conn)
        {
            string updateCommandString = @"UPDATE Job  
                        SET [Partner Id] = @PartnerId, 
                            [Purchase Order] = @PurchaseOrder, 
                            [Units] = @Units,
                            [Delivery Date] = @DeliveryDate, 
                            [Actual Delivery Date] = @ActualDeliveryDate, 
                            [Actual Units Shipped] = @ActualUnitsShipped,
                            [Job Name] = @JobName, 
                            [Description] = @Description, 
                            [Options] = @Options, 
                            [Created On] = @CreatedOn, 
                            [Last Updated] = @LastUpdated, 
                            [Last Updated By First Name] = @LastUpdatedByFirstName, 
                            [Last Updated By Last Name] = @LastUpdatedByLastName, 
                            [Status] = @Status, 
                            [Type] = @Type 
                        WHERE Id = @Id";

            if (conn.SqlConn == null)
            {
                throw new Exception("TableJob:Delete()-> Connection is null");
            }

            using (SqlCommand command = new SqlCommand(updateCommandString, conn.SqlConn))
            {
                // isAdd false adds @Id as an input so the WHERE clause can find the row.
                SetParameters(command, false);
                try
                {
                    if (conn.GetSqlTransaction() != null)
                    {
                        command.Transaction = conn.GetSqlTransaction();
                    }
                    // Any exception here, SQL or not, is wrapped below with only its message.
                    command.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    throw new Exception("Error in TableJob:Delete()-> " + e.Message);
                }
            }
        }

        /// <summary>
        /// Column names must match SELECT * from Job, including their spaces. A custom Select query
        /// that leaves out any of these columns makes the indexer throw.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToInt32();
            PurchaseOrder = dataReader["Purchase Order"].ToNullableString();
            Units = dataReader["Units"].ToNullableInt();
            DeliveryDate = dataReader["Delivery Date"].ToNullableDateTime();
            ActualDeliveryDate = dataReader["Actual Delivery Date"].ToNullableDateTime();
            ActualUnitsShipped = dataReader["Actual Units Shipped"].ToNullableDateTime();
            JobName = dataReader["Job Name"].ToNullableString();
            Description = dataReader["Description"].ToNullableString();
            Options = dataReader["Options"].ToNullableString();
            CreatedOn = dataReader["Created On"].ToDateTime();
            LastUpdated = dataReader["Last Updated"].ToDateTime();
            // Plain ToString is used for the two name columns. DBNull.ToString returns an empty
            // string, so a NULL name is read back as "" rather than null.
            LastUpdatedByFirstName = dataReader["Last Updated By First Name"].ToString();
            LastUpdatedByLastName = dataReader["Last Updated By Last Name"].ToString();
            Status = dataReader["Status"].ToNullableInt();
            Type = dataReader["Type"].ToNullableInt();
        }

        /// <summary>
        /// Parameter names leave out the @ and must match the placeholders in the Add and Update
        /// SQL. Add uses every parameter except Id; Update uses all of them.
        /// </summary>
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            if (!isAdd)
            {
                command.AddAndSetParameterInt("Id", Id);
            }
            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterNVarchar("PurchaseOrder", PurchaseOrder, 50, true);
            command.AddAndSetParameterInt("Units", Units, true);
            command.AddAndSetParameterDateTime("DeliveryDate", DeliveryDate, true);
            command.AddAndSetParameterDateTime("ActualDeliveryDate", ActualDeliveryDate, true);
            command.AddAndSetParameterDateTime("ActualUnitsShipped", ActualUnitsShipped, true);
            command.AddAndSetParameterNVarchar("JobName", JobName, 100,true);
            command.AddAndSetParameterNVarchar("Description", Description, 2500, true);
            // Length -1 is passed for Options, while the other strings use fixed lengths of 50,
            // 100 or 2500.
            command.AddAndSetParameterVarchar("Options", Options, -1, true);
            command.AddAndSetParameterDateTime("CreatedOn", CreatedOn);
            command.AddAndSetParameterDateTime("LastUpdated", LastUpdated);
            // Unlike the other strings, the two name parameters are passed without the trailing
            // true.
            command.AddAndSetParameterNVarchar("LastUpdatedByFirstName", LastUpdatedByFirstName, 50);
            command.AddAndSetParameterNVarchar("LastUpdatedByLastName", LastUpdatedByLastName, 50);
            command.AddAndSetParameterInt("Status", Status, true);
            command.AddAndSetParameterInt("Type", Type, true);
        }

    }
}
