/*
 * Looks up, inserts and approves partner user transactions by their reference code, turning every
 * failure into a false or null result with SLastError set. InsertPartnerUserTransaction and
 * UpdatePartnerUserTransactionStatus both run the reference lookup first: the insert uses it to
 * reject duplicates and the update to find the row to change. Each then writes inside a
 * transaction that is rolled back on error.
 */
using System;
using DalveVan.Database;
using DalveVan.Extensions;
using DalveVan.Enums;

namespace DalveVan;

public class InterfacePartnerUserTransaction : LastErrorBase
{
    public TablePartnerUserTransaction GetPartnerUserTransactionTranactionByRefrence(Connection conn,
                                                                                     int partnerUserId,
                                                                                     string reference)
    {
        PerformHouseKeeping();
        // Quotes are doubled so the reference stays one string literal, and a null reference
        // matches an empty one. For reference AB'1 and partnerUserId 42 the query ends with =
        // 'AB''1' AND [Partner User Id] = 42, the trailing space separating the two clauses.
        var sql = "SELECT * FROM PartnerUserTransaction WHERE [Transaction Reference Code] = '" +
                  (reference ?? string.Empty).Replace("'", "''") + "' ";

        // A partnerUserId of -1 drops the user filter and searches every user's transactions.
        if (partnerUserId != -1)
        {
            sql += string.Format("AND [Partner User Id] = {0}", partnerUserId);
        }

        // Null means either no match or a failed query, and this method sets SLastError only in
        // the second case.
        var tablePartnerUserTransaction = new TablePartnerUserTransaction();

        try
        {
            if (!tablePartnerUserTransaction.Select(conn, sql))
            {
                tablePartnerUserTransaction = null;
            }
        }
        catch (Exception ex)
        {

            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserTransaction.GetPartnerUserTransactionTranactionByRefrence()] " +
                         ex.Message;
            tablePartnerUserTransaction = null;
        }

        return tablePartnerUserTransaction;
    }

    public bool InsertPartnerUserTransaction(Connection conn,
                                             TablePartnerUserTransaction partnerUserTransaction)
    {
        PerformHouseKeeping();

        try
        {
            // SLastError is cleared so that a null lookup followed by a message means the query
            // failed, while null with no message means the reference is free.
            SLastError = string.Empty;
            // A null PartnerUserId makes .Value throw, which the catch turns into a false result.
            var existingTransaction = GetPartnerUserTransactionTranactionByRefrence(conn,
                                                              partnerUserTransaction.PartnerUserId.Value,
                                                              partnerUserTransaction.TransactionReferenceCode);

            if (existingTransaction == null && !string.IsNullOrEmpty(SLastError))
            {
                return false;
            }

            if (existingTransaction != null)
            {
                SLastError =
                    GetSystemMessage("UTI_TRANSACTION_REFERENCE_DUPLICATE")
                        .Replace("%1", partnerUserTransaction.TransactionReferenceCode);
                return false;
            }

            // Only the insert runs inside the transaction; the duplicate check above ran before it
            // began.
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

            partnerUserTransaction.Add(conn);

            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
        }
        catch (Exception ex)
        {
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserTransaction.InsertPartnerUserTransaction()] " +
                         ex.Message;
            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
            return false;
        }
        return true;
    }

    public bool UpdatePartnerUserTransactionStatus(Connection conn,
                                                   int partnerUserId,
                                                   string approvalCode,
                                                   string reference,
                                                   AuthServerTransactionStatusEnum transactionStatus)
    {

        PerformHouseKeeping();

        // The reference and the approval code must both be given before any database work is done.
        if (reference.IsNullOrEmpty())
        {
            SLastError = GetSystemMessage("UTI_TRANSACTION_REFERENCE_NOT_SPECIFIED");
            return false;
        }

        if (approvalCode.IsNullOrEmpty())
        {
            SLastError = GetSystemMessage("UTI_TRANSACTION_APPROVAL_CODE_NOT_SPECIFIED");
            return false;
        }

        // Any lookup failure, including a database error, is reported below as reference not
        // found, replacing the lookup's own message.
        var tablePartnerUserTransaction = GetPartnerUserTransactionTranactionByRefrence(conn, partnerUserId, reference);

        if (tablePartnerUserTransaction == null)
        {
            SLastError = GetSystemMessage("UTI_TRANSACTION_REFERENCE_NOT_FOUND");
            SLastError = SLastError.Replace("%1", reference);
            return false;
        }

        // string.Equals compares ordinally and case-sensitively, so the stored code must match
        // exactly.
        if (!string.Equals(tablePartnerUserTransaction.ApprovalCode, approvalCode))
        {
            SLastError = GetSystemMessage("UTI_TRANSACTION_APPROVAL_MISMATCH");
            return false;
        }

        try
        {
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

            // Any status other than Approved or Rejected leaves Approved unchanged but still
            // stamps ReviewDate and saves the row.
            if (transactionStatus == AuthServerTransactionStatusEnum.Approved)
            {
                tablePartnerUserTransaction.Approved = "Y";
            }
            else if (transactionStatus == AuthServerTransactionStatusEnum.Rejected)
            {
                tablePartnerUserTransaction.Approved = "N";
            }

            tablePartnerUserTransaction.ReviewDate = DateTime.Now;
            tablePartnerUserTransaction.Update(conn);
            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
        }
        catch (Exception ex)
        {
            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
            SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserTransaction.UpdatePartnerUserTransactionStatus()] " +
                         ex.Message;
            return false;
        }

        return true;
    }
}
