/*
 * Maps rows of the PartnerUserSSO table, which link a partner to an optional user, app policy and
 * group, to and from SQL Server through the Connection wrapper. Add inserts the properties and
 * receives the new identity in Id through an output parameter, retrying on duplicate-key errors as
 * TablePartnerSSOSettings.Add does. Select loads the first row matching Id through ReadDataReader.
 * GetDataSet returns a whole query result as a DataSet instead of filling the object. Every
 * command joins the connection's transaction when GetSqlTransaction(1) returns one.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using DalveVan.Extensions;

namespace DalveVan.Database
{
    public class TablePartnerUserSSO
    {
        #region Properties
        public int? AppPolicyId { get; set; }
        public int Id { get; set; }
        public int? PartnerGroupId { get; set; }
        /// <summary>
        /// The only non-nullable link. SetParameters writes it without the third argument and
        /// ReadDataReader reads it with ToInt32, unlike the three optional ids.
        /// </summary>
        public int PartnerId { get; set; }
        public int? PartnerUserId { get; set; }
        #endregion Properties

        #region SQL Transactions
        public void Add(Connection conn)
        {
            string sqlStr = @"INSERT INTO PartnerUserSSO ([Partner Id],
                                                    [Partner User Id],
                                                    [App Policy Id],
                                                    [Partner Group Id]) 
                        VALUES (@PartnerId,
                                @PartnerUserId,
                                @AppPolicyId,
                                @PartnerGroupId)
                        SET @Id = SCOPE_IDENTITY();";
            // Same retry scheme as the other Add: error 2601 reruns the insert with a new command
            // up to ten times. The eleventh such failure, or any other SqlException, is rethrown
            // as a plain Exception.
            int count = 0;
            bool cont = false;

            while (!cont)
            {
                cont = true;

                if (conn.SqlConn == null){ throw new Exception("Add table PartnerUserSSO Connection is null"); }
                using (SqlCommand command = new SqlCommand(sqlStr, conn.SqlConn))
                {
                    SqlParameter parameter = new SqlParameter("@Id", SqlDbType.Int);
                    parameter.Direction = ParameterDirection.Output;
                    command.Parameters.Add(parameter);

                    SetParameters(command, true);
                    try
                    {
                        if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                        command.ExecuteScalar();
                        Id = (int)parameter.Value;
                    }
                    catch (SqlException sqlEx)
                    {
                        cont = false;
                        string strErr = "Error in TablePartnerUserSSO:Add()-> " + sqlEx.Message;

                        if (sqlEx.Number == 2601) //Duplicate key
                        {
                            count++;
                            if (count > 10) { throw new Exception(strErr); }
                        }
                        else { throw new Exception(strErr); }
                    }
                }
            }
        }
        public DataSet GetDataSet(Connection conn, string sql)
        {
            DataSet dataSet = null;
            // Only null selects the whole table; an empty string is handed to the adapter
            // unchanged. The adapter's query has no parameters, so any filtering must be written
            // into the text.
            if (sql == null) { sql = "SELECT * FROM PartnerUserSSO"; }

            if (conn.SqlConn == null){ throw new Exception("TablePartnerUserSSO.GetDataSet()-> Connection is null"); }
            using (SqlDataAdapter dataAdapter = new SqlDataAdapter(sql, conn.SqlConn))
            {
                try
                {
                    if (conn.GetSqlTransaction(1) != null) { dataAdapter.SelectCommand.Transaction = conn.GetSqlTransaction(1); }

                    dataSet = new DataSet();
                    // Fill opens the connection if it is closed and closes it again afterwards.
                    // The result is stored in the DataSet under the table name Table0.
                    dataAdapter.Fill(dataSet, "Table0");
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in TablePartnerUserSSO:GetDataSet()-> " + ex.Message);
                }
            }

            if (dataSet == null){ throw new Exception("Error in TablePartnerUserSSO:GetDataSet()-> Invalid Connection type."); }
            return dataSet;
        }
        public bool Select(Connection conn, string sql)
        {
            bool isFound = false;
            string sqlStr = "SELECT * FROM PartnerUserSSO WHERE [Id] = @Id";
            // Here only null falls back to the Id lookup, whereas TablePartnerSSOSettings.Select
            // also replaces an empty string. A custom query receives the @Id parameter as well.
            if (sql == null) { sql = sqlStr; }

            if (conn.SqlConn == null){ throw new Exception("TablePartnerUserSSO:Select()-> Connection is null"); }
            using (SqlCommand command = new SqlCommand(sql, conn.SqlConn))
            {
                command.AddAndSetParameterInt("Id", Id);

                try
                {
                    if (conn.GetSqlTransaction(1) != null) { command.Transaction = conn.GetSqlTransaction(1); }
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        // Only the first row is loaded. With no match, isFound stays false and the
                        // properties are left unchanged.
                        if (dataReader.Read())
                        {
                            isFound = true;
                            ReadDataReader(dataReader);
                        }

                        dataReader.Close();
                    }
                }
                catch (Exception ex)
                {                    
                    throw new Exception("Error in tablePartnerUserSSO:Select()-> " + ex.Message);
                }
            }

            return isFound;
        }
        #endregion SQL Transactions

        #region Read/ Set Methods
        /// <summary>
        /// Column names must appear in the reader's result, so a custom query passed to Select has
        /// to return all five of them.
        /// </summary>
        private void ReadDataReader(SqlDataReader dataReader)
        {
            Id = dataReader["Id"].ToInt32();
            PartnerId = dataReader["Partner Id"].ToInt32();
            PartnerUserId = dataReader["Partner User Id"].ToNullableInt();
            AppPolicyId = dataReader["App Policy Id"].ToNullableInt();
            PartnerGroupId = dataReader["Partner Group Id"].ToNullableInt();
        }
        private void SetParameters(SqlCommand command, bool isAdd)
        {
            // @Id is added only when isAdd is false, because Add supplies @Id itself as an output
            // parameter.
            if (isAdd == false) { command.AddAndSetParameterInt("Id", Id); }
            command.AddAndSetParameterInt("PartnerId", PartnerId);
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId, true);
            command.AddAndSetParameterInt("AppPolicyId", AppPolicyId, true);
            command.AddAndSetParameterInt("PartnerGroupId", PartnerGroupId, true);
        }
        #endregion Read/ Set Methods
    }
}
