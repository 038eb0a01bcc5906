/*
 * Maps one PartnerUserTransaction row onto this object's properties and back. Add inserts the
 * properties as a new row and stores the database-generated identity in Id. Select loads the first
 * row of a query into the properties, and Update writes every property back to the row whose Id
 * matches. SetParameters feeds both writes and ReadDataReader feeds the read, so a column change
 * must reach the SQL text, SetParameters and ReadDataReader together. Every method puts its
 * command in the connection's open transaction when one exists.
 */
using System;
using System.Data;
using DalveVan.Extensions;
using SqlCommand = System.Data.SqlClient.SqlCommand;
using SqlDataReader = System.Data.SqlClient.SqlDataReader;
using SqlParameter = System.Data.SqlClient.SqlParameter;
using SqlException = System.Data.SqlClient.SqlException;

namespace DalveVan.Database;

public class TablePartnerUserTransaction
{
    public string ApprovalCode { get; set; }
    public string Approved { get; set; }
    public int Id { get; set; }
    public string Message { get; set; }
    public int PartnerId { get; set; }
    public int? PartnerUserId { get; set; }
    public DateTime? ReviewDate { get; set; }
    public DateTime TransactionDate { get; set; }
    public string TransactionReferenceCode { get; set; }

    public void Add(Connection conn)
    {
        // The review date column is spelled with two spaces here, in Update and in ReadDataReader
        // alike. The trailing SET returns the new identity through the @Id output parameter.
        var sql = @"INSERT INTO PartnerUserTransaction ([Partner Id],
                                                            [Partner User Id],
                                                            [Transaction Date],
                                                            [Approval Code],
                                                            [Message],
                                                            [Review  Date],
                                                            [Approved],
                                                            [Transaction Reference Code]) 
                        VALUES (@PartnerId,
                                @PartnerUserId,
                                @TransactionDate,
                                @ApprovalCode,
                                @Message,
                                @ReviewDate,
                                @Approved,
                                @TransactionReferenceCode)
                        SET @Id = SCOPE_IDENTITY();";
        // Despite its name, retry means done: it is set true before each attempt and only the
        // catch resets it to false, so a successful insert leaves after one pass.
        var attempts = 0;
        var retry = false;

        while (!retry)
        {
            retry = true;

            if (conn.SqlConn == null) throw new Exception("TablePartnerUserTransaction:Add()-> Connection is null");

            var command = new SqlCommand(sql, conn.SqlConn);
            var idParam = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
            command.Parameters.Add(idParam);
            SetParameters(command, true);

            try
            {
                // SqlClient refuses to run a command on a connection with a pending local
                // transaction unless the command carries that transaction.
                if (conn.GetSqlTransaction() != null) command.Transaction = conn.GetSqlTransaction();
                command.ExecuteScalar();
                Id = (int)idParam.Value;
            }
            catch (SqlException e)
            {
                retry = false;

                var errorMessage = "Error in TablePartnerUserTransaction:Add()-> " + e.Message;

                // Error 2601 is SQL Server's duplicate key on a unique index and is retried, while
                // any other SqlException is rethrown at once. Attempts starts at 0, so the
                // eleventh 2601 makes it 11 and throws, allowing at most eleven executions.
                if (e.Number == 2601)
                {
                    attempts++;
                    if (attempts > 10) throw new Exception(errorMessage);
                }
                else
                {
                    throw new Exception(errorMessage);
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
        var found = false;

        var strSql = @"SELECT * 
                                     FROM PartnerUserTransaction 
                                     WHERE [Id] = @Id";
        if (sql.IsNullOrEmpty()) sql = strSql;

        if (conn.SqlConn == null) throw new Exception("TablePartnerUserTransaction:Select()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);
        command.AddAndSetParameterInt("Id", Id);

        try
        {
            if (conn.GetSqlTransaction() != null) command.Transaction = conn.GetSqlTransaction();
            using var dataReader = command.ExecuteReader();
            if (dataReader.Read())
            {
                found = true;
                ReadDataReader(dataReader);
            }

            dataReader.Close();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TablePartnerUserTransaction:Select()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }

        return found;
    }

    /// <summary>
    /// Rewrites all columns of the row whose Id equals the Id property; a missing row simply
    /// changes nothing. Unlike Add, there is no retry here.
    /// </summary>
    public void Update(Connection conn)
    {
        var sql = @"UPDATE PartnerUserTransaction  
                           SET [Partner Id] = @PartnerId, 
                               [Partner User Id] = @PartnerUserId, 
                               [Transaction Date] = @TransactionDate, 
                               [Approval Code] = @ApprovalCode, 
                               [Message] = @Message, 
                               [Review  Date] = @ReviewDate, 
                               [Approved] = @Approved, 
                               [Transaction Reference Code] = @TransactionReferenceCode 
                           WHERE Id= @Id";
        if (conn.SqlConn == null) throw new Exception("TablePartnerUserTransaction:Update()-> Connection is null");

        var command = new SqlCommand(sql, conn.SqlConn);
        SetParameters(command, false);

        try
        {
            if (conn.GetSqlTransaction() != null) command.Transaction = conn.GetSqlTransaction();
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            throw new Exception("Error in TablePartnerUserTransaction:Update()-> " + e.Message);
        }
        finally
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// Id, PartnerId and TransactionDate use non-null conversions; the other columns accept
    /// database NULL.
    /// </summary>
    private void ReadDataReader(SqlDataReader dataReader)
    {
        Id = dataReader["Id"].ToInt32();
        PartnerId = dataReader["Partner Id"].ToInt32();
        PartnerUserId = dataReader["Partner User Id"].ToNullableInt();
        TransactionDate = dataReader["Transaction Date"].ToDateTime();
        ApprovalCode = dataReader["Approval Code"].ToNullableString();
        ReviewDate = dataReader["Review  Date"].ToNullableDateTime();
        Approved = dataReader["Approved"].ToNullableString();
        Message = dataReader["Message"].ToNullableString();
        TransactionReferenceCode = dataReader["Transaction Reference Code"].ToNullableString();
    }

    private void SetParameters(SqlCommand command, bool isAdd)
    {
        if (!isAdd) command.AddAndSetParameterInt("Id", Id);
        command.AddAndSetParameterInt("PartnerId", PartnerId);
        command.AddAndSetParameterInt("PartnerUserId", PartnerUserId, true);
        command.AddAndSetParameterDateTime("TransactionDate", TransactionDate);
        command.AddAndSetParameterNVarchar("ApprovalCode", ApprovalCode, 50, true);
        command.AddAndSetParameterDateTime("ReviewDate", ReviewDate, true);
        command.AddAndSetParameterNChar("Approved", Approved, 1, true);
        command.AddAndSetParameterNVarchar("TransactionReferenceCode", TransactionReferenceCode, 50, true);
        command.AddAndSetParameterNVarchar("Message", Message, 500, true);
    }
}
