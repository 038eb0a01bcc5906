/*
 * Wraps batch database work so callers get a bool, a TableBatch, null or a DataSet instead of an
 * exception. Every failure is caught and recorded in SLastError as the general database error
 * message, a bracketed method tag and the exception's message. Most methods first call
 * PerformHouseKeeping.
 */
using System;
using System.Data;
using DalveVan.Database;
using DalveVan.Extensions;
using SqlDataReader = System.Data.SqlClient.SqlDataReader;
using DalveVan.Enums;

namespace DalveVan;

public class InterfaceBatch : LastErrorBase
{
    public bool DeleteBatch(Connection conn, bool keepDevices, params int[] batchIds)
    {
        PerformHouseKeeping();

        var success = true;

        // The ids are joined into the IN lists: for example, { 3, 7 } gives IN (3, 7). An empty
        // array gives IN (), which SQL Server rejects, so the call rolls back and returns false.
        var batchIdsStr = string.Join<int>(", ", batchIds);

        try
        {
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);
            
            // Devices are detached or deleted before the batches, so no device row is left
            // pointing at a removed batch id. The transaction makes the device and batch changes
            // succeed or fail together.
            if(keepDevices)
            {
                Util.ExecSql(conn, "UPDATE [DEVICE] SET [Batch Id] = NULL WHERE [Batch Id] IN (" + batchIdsStr + ")", 60);
            }
            else
            {
                Util.ExecSql(conn, "DELETE FROM [DEVICE] WHERE [Batch Id] IN (" + batchIdsStr + ")", 60);
            }

            Util.ExecSql(conn, "DELETE FROM [Batch] WHERE [Id] IN (" + batchIdsStr + ")", 60);

            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);

        }
        catch (Exception ex)
        {
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceBatch.deleteBatch()] " +
                         ex.Message;
            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
            success = false;
        }

        return success;
    }

    /// <summary>
    /// Returns null both when no batch has this id and when the query fails; only SLastError tells
    /// the two apart.
    /// </summary>
    public TableBatch FindBatchById(Connection conn, int batchId)
    {
        var batch = new TableBatch();

        var sql = string.Format("SELECT * FROM Batch WHERE [Id] = {0}", batchId);

        try
        {
            if (!batch.Select(conn, sql))
            {
                batch = null;
            }
        }
        catch (Exception ex)
        {
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceBatch.findDeviceById()] " +
                         ex.Message;
            batch = null;
        }

        return batch;
    }

    public DataSet GetBatchList(Connection conn, string filter)
    {
        PerformHouseKeeping();

        var batch = new TableBatch();
        DataSet ds = null;

        try
        {
            ds = batch.GetDataSet(conn, filter);
        }
        catch (Exception ex)
        {
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceBatch.getBatchList()] " + ex.Message;
        }

        return ds;
    }

    public bool InsertBatch(Connection conn, TableBatch batch)
    {
        PerformHouseKeeping();
        
        try
        {
            batch.Add(conn);
        }
        catch (Exception ex)
        {
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceBatch.insertBatch()] " +
                         ex.Message;
            return false;
        }

        return true;
    }

    public bool UpdateBatch(Connection conn, TableBatch batch)
    {
        PerformHouseKeeping();

        try
        {
            // LastUpdated is stamped with local time on the caller's object before saving, so it
            // stays changed even if Update throws.
            batch.LastUpdated = DateTime.Now;
            batch.Update(conn);
        }
        catch (Exception ex)
        {
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceBatch.updateBatch()] " +
                         ex.Message;
            return false;
        }

        return true;
    }

}
