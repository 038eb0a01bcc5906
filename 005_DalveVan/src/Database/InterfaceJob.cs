/*
 * Reads and writes print-matrix-card jobs, which are stored as a parent row in Job and a child row
 * in JOBPRINTMATRIXCARDS linked by JobId. Lookups return a loaded table object or null. Write
 * methods return false after an exception and leave the reason in SLastError. Insert and update
 * wrap both rows in one transaction on the passed connection, so the parent and child are saved or
 * rolled back together.
 */
using System;
using DalveVan.Enums;

namespace DalveVan.Database;

public class InterfaceJob : LastErrorBase
{
    public TableJob FindJobById(Connection conn, int jobId)
    {
        var table = new TableJob();
        var strQuery = $"SELECT * FROM Job WHERE [Id] = {jobId}";

        try
        {
            // A false Select (no matching row) yields null but leaves SLastError untouched; only
            // the catch below records an error.
            if (table.Select(conn, strQuery) == false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceJob.FindJobById()] {ex.Message}";

            table = null;
        }

        return table;
    }

    public TableJobPrintMatrixCards FindPrintMatrixCardJobById(Connection conn, int jobId)
    {
        var table = new TableJobPrintMatrixCards();
        var strQuery = $"SELECT * FROM JOBPRINTMATRIXCARDS WHERE [JobId] = {jobId}";

        try
        {
            if (table.Select(conn, strQuery) == false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceJob.FindPrintMatrixCardJobById()] {ex.Message}";

            table = null;
        }

        return table;
    }

    public bool InsertPrintMatrixCardJob(Connection conn, TableJob job, TableJobPrintMatrixCards jobPrint)
    {
        PerformHouseKeeping();

        var retVal = true;

        conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

        try
        {
            job.Type = (int)JobTypesEnum.PrintMatrixCards;
            // One captured timestamp feeds both fields, so a new job has CreatedOn exactly equal
            // to LastUpdated.
            var dtNow = DateTime.Now;
            job.LastUpdated = dtNow;
            job.CreatedOn = dtNow;
            job.Status = (int)JobStatusEnum.New;
            job.Add(conn);

            // This relies on job.Id holding the new key once job.Add returns, which is why the
            // child row is inserted only after the parent.
            jobPrint.JobId = job.Id;
            jobPrint.Add(conn);

            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceJob.InsertPrintMatrixCardJob()] {ex.Message}";

            // Rolling back also undoes the Job row already added when the child insert fails.
            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);

            retVal = false;
        }

        return retVal;
    }

    public bool UpdatePrintMatrixCardJob(Connection conn, TableJob job, TableJobPrintMatrixCards jobPrint)
    {
        PerformHouseKeeping();

        var retVal = true;

        conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

        try
        {
            job.LastUpdated = DateTime.Now;
            job.Update(conn);

            jobPrint.Update(conn);

            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceJob.UpdatePrintMatrixCardJob()] {ex.Message}";

            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);

            retVal = false;
        }

        return retVal;
    }
}
