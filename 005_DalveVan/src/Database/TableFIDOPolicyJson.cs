/*
 * Loads, inserts and updates one FIDOPolicyJson row, held in the Id, Json and PartnerId properties
 * of the instance. Add and Update bind those properties through SetParameters, and
 * SelectByPartnerId copies the first matching row back into them through ReadDataReader. Each
 * command joins the transaction returned by conn.GetSqlTransaction(1) when one exists, and
 * failures are rethrown as a plain Exception whose message names the class and method.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.Database;

public class TableFIDOPolicyJson
{
    public int Id { get; set; }
    public string Json { get; set; }
    public int? PartnerId { get; set; }

    public void Add(Connection conn)
    {
        const string sql = @"INSERT INTO FIDOPolicyJson ([partner_id], 
                                                    [json]) 
                        VALUES (@PartnerId, 
                                @Json)
                        SET @Id = SCOPE_IDENTITY();";

        var errorCount = 0;
        var insertSuccess = false;
        // Each pass builds a fresh command because the previous one is disposed in finally;
        // insertSuccess is set true up front so only the catch can force another pass.
        while (!insertSuccess)
        {
            insertSuccess = true;
            if (conn.SqlConn == null) throw new Exception("TableFIDOPolicyJson:Add()-> Connection is null");

            var command = new SqlCommand(sql, conn.SqlConn);

            var outputIdParam = new SqlParameter("@Id", SqlDbType.Int)
                { Direction = ParameterDirection.Output };
            command.Parameters.Add(outputIdParam);

            SetParameters(command, true);
            try
            {
                if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

                command.ExecuteScalar();

                // The output parameter receives SCOPE_IDENTITY() from the same batch, so Id
                // becomes the key the database gave this insert.
                Id = (int)outputIdParam.Value;
            }
            catch (SqlException e)
            {
                insertSuccess = false;
                var errMsg = "Error in TableFIDOPolicyJson:Add()-> " + e.Message;
                // Only error 2601 is retried: errorCount reaches 11 on the eleventh such failure,
                // so at most eleven attempts run before the wrapped exception is thrown; any other
                // SqlException is wrapped and thrown at once.
                if (e.Number == 2601) // PK Duplicate
                {
                    errorCount++;
                    if (errorCount > 10) throw new Exception(errMsg);
                }
                else
                {
                    throw new Exception(errMsg);
                }
            }
            finally
            {
                command.Dispose();
            }
        }
    }

    public bool SelectByPartnerId(Connection conn, int partnerId)
    {
        var found = false;
        const string sql = @"SELECT * 
                        FROM FIDOPolicyJson 
                        WHERE [partner_id] = @PartnerId";
            
        if (conn.SqlConn == null)  throw new Exception("TableFIDOPolicyJson:SelectByPartnerId()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);
        command.AddAndSetParameterInt("PartnerId", partnerId, true);
        
        try
        {
            if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

            using var dataReader = command.ExecuteReader();

            // Only the first matching row is read; when none matches, found stays false and the
            // properties keep their previous values.
            if (dataReader.Read())
            {
                found = true;
                ReadDataReader(dataReader);
            }

            dataReader.Close();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableFIDOPolicyJson:SelectByPartnerId()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }

        return found;
    }

    public void Update(Connection conn)
    {
        const string sql = @"UPDATE FIDOPolicyJson  
                        SET [partner_id] = @PartnerId, 
                            [json] = @Json 
                        WHERE Id = @Id";
        if (conn.SqlConn == null) throw new Exception("TableFIDOPolicyJson:Update()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);
        SetParameters(command, false);
        try
        {
            if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TableFIDOPolicyJson:Update()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }
    }


    private void ReadDataReader(SqlDataReader dataReader)
    {
        Id = dataReader["Id"].ToInt32();
        // partner_id and json are read through the nullable converters, matching the int?
        // PartnerId and a Json that may be absent; Id is converted as a plain int.
        PartnerId = dataReader["partner_id"].ToNullableInt();
        Json = dataReader["json"].ToNullableString();
    }

    private void SetParameters(SqlCommand command, bool isAdd)
    {
        // Id is bound only for Update, where it selects the row; on insert the key comes back
        // through the @Id output parameter instead.
        if (!isAdd) command.AddAndSetParameterInt("Id", Id);

        command.AddAndSetParameterInt("PartnerId", PartnerId, true);
        command.AddAndSetParameterNVarchar("Json", Json, -1, true);
    }
}
