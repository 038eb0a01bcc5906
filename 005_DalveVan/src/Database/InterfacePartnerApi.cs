/*
 * Runs insert, fetch, existence-check, update and delete operations on the PartnerApi table for
 * callers that pass in a shared Connection. Every public method first calls PerformHouseKeeping,
 * then works through a TablePartnerApi row object or Util.ExecSql. The three writing methods wrap
 * their work in BeginTrans and CommitTrans on that connection and roll back inside their catch.
 * Errors surface as a false or null result, with the reason placed in SLastError from
 * LastErrorBase.
 */
using System;
using DalveVan.Extensions;
using DalveVan.Enums;

namespace DalveVan.Database;

public class InterfacePartnerApi : LastErrorBase
{
    public bool DeletePartnerApi(Connection conn, params int[] partnerKeyIds)
    {
        PerformHouseKeeping();

        // The ids are joined into literal SQL text, e.g. {3, 7} becomes "3, 7" and the statement
        // ends IN (3, 7); an empty array gives IN (), which SQL Server does not accept as valid
        // syntax.
        var partnerKeyIdSequence = string.Join(", ", partnerKeyIds);

        try
        {
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

            //Del row
            Util.ExecSql(conn, "DELETE FROM [PartnerApi] WHERE [Id] IN (" + partnerKeyIdSequence + ")");

            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
        }
        catch (Exception ex)
        {
            // The rollback comes before the message is built, so the transaction opened above on
            // the shared connection is ended whenever this catch runs.
            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                         " [InterfacePartnerApi.DeletePartnerApi()] " + ex.Message;
            return false;
        }

        return true;
    }

    public TablePartnerApi GetPartnerApi(Connection conn,
        int partnerId, int partnerApiId)
    {
        PerformHouseKeeping();
        var row = new TablePartnerApi();

        try
        {
            var sql = string.Format("SELECT * FROM PartnerApi WHERE [Partner Id] = {0} AND [Id] = {1}", partnerId, partnerApiId);
            row.Select(conn, sql);
        }
        catch (Exception ex)
        {
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                         " [InterfacePartnerApi.GetPartnerApi()] " + ex.Message;
            // Null here marks a failed query; on success the row object is returned with whatever
            // Select left in it.
            row = null;
        }

        return row;
    }
        
    public bool InsertPartnerApi(Connection conn, TablePartnerApi partnerApi)
    {
        PerformHouseKeeping();

        try
        {
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

            var tmpPkey = new TablePartnerApi();

            //***Validate Partner authentication server name***
            if (partnerApi.AccessLogin.IsNullOrEmpty())
            {
                // The transaction begun at the start is rolled back before this return.
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                SLastError = GetSystemMessage("OWI_INVALID_AUTHSERVERNAME");
                return false;
            }

            if (partnerApi.AccessLogin.IsNullOrEmpty())
            {
                SLastError = GetSystemMessage("OWI_INVALID_AUTHSERVERNAME");
                return false;
            }

            // The duplicate check looks for an existing key with the same partner and AccessLogin
            // inside the open transaction, and rolls back before returning so nothing is left
            // pending.
            if (tmpPkey.FindPartnerAccessKey(conn, partnerApi.PartnerId, partnerApi.AccessLogin))
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                SLastError = GetSystemMessage("OWI_DUPLICATE_AUTHSERVERNAME");
                return false;
            }

            //***Add record***
            partnerApi.CreatedDate = DateTime.Now;
            partnerApi.Add(conn);
            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
        }
        catch (Exception ex)
        {
            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                         " [InterfacePartnerApi.InsertPartnerApi()] " + ex.Message;
            return false;
        }

        return true;
    }

    public bool PartnerApiAlreadyExists(Connection conn, int partnerId, string keyName)
    {
        PerformHouseKeeping();
        var row = new TablePartnerApi();

        try
        {
            // Single quotes in keyName are doubled before it goes into the literal, e.g. it's
            // becomes it''s; a null keyName formats as an empty string, so the match is against
            // ''.
            var sql = string.Format("SELECT * FROM PartnerApi WHERE [Partner Id] = {0} AND [Description] = '{1}'", partnerId, keyName?.Replace("'", "''"));
            row.Select(conn, sql);
        }
        catch (Exception ex)
        {
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                         " [InterfacePartnerApi.GetPartnerApi()] " + ex.Message;
            row = null;
        }

        // The comparison is lifted over null: after a failed query row is null, so the result is
        // false, as it is for any Id of zero or less.
        return row?.Id > 0;
    }

    public bool UpdatePartnerApi(Connection conn, TablePartnerApi partnerApi)
    {
        PerformHouseKeeping();

        try
        {
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);
            partnerApi.Update(conn);
            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
        }
        catch (Exception ex)
        {
            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                         " [InterfacePartnerApi.UpatePartnerApi()] " + ex.Message;
            return false;
        }

        return true;
    }
}
