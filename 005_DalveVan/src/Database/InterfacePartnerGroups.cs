/*
 * Reads and writes partner groups and their member rows, using SQL built with string.Format and
 * run through Util.ExecSql or the TablePartnerGroups helpers. Every method runs
 * PerformHouseKeeping, catches any exception, stores a tagged message in SLastError and signals
 * failure with false or null. The three write methods each wrap their work in their own
 * transaction on conn and roll back on any exception.
 */
using System;
using System.Data;
using System.Linq;
using DalveVan.Enums;

namespace DalveVan.Database
{
  /// <summary>
  /// Summary description for InterfacePartnerGroups.
  /// </summary>
  public class InterfacePartnerGroups : LastErrorBase
  {
    public bool DeletePartnerGroups(Connection conn, int nPartnerId, params int[] groupIds)
    {
      // housekeeping
      this.PerformHouseKeeping();

      // For groupIds {3, 7} this gives "3, 7", so both deletes use IN (3, 7); an empty array
      // yields the text IN ().
      string sGroupIds = String.Join(", ", groupIds);

      try
      {
        conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
        // Member rows in PartnerGroupsUser are deleted before the groups themselves, and both
        // deletes share one transaction, so a failure in either is rolled back together with the
        // other.
        string stemp = string.Format("DELETE FROM [PartnerGroupsUser] WHERE [Partner Id] = {0} AND [Group Id] IN ({1})", nPartnerId, sGroupIds);
        Util.ExecSql(conn, stemp, 60);
        stemp        = string.Format("DELETE FROM [PartnerGroups] WHERE [Partner Id] = {0} AND [Id] IN ({1})", nPartnerId, sGroupIds);
        Util.ExecSql(conn, stemp, 60);
        conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerGroups.deletePartnerGroups()] " + e.Message;
        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
        return false;
      }
      return true;
    }

    public TablePartnerGroups FindGroupByGroupName(Connection conn, int partnerId, string groupName)
    {
      // housekeeping
      this.PerformHouseKeeping();
      TablePartnerGroups partnerGroups = new TablePartnerGroups();

      try
      {
        // The object is handed back only when IsGroupNameInUse reports true; a name not in use and
        // a database error both give null.
        if (partnerGroups.IsGroupNameInUse(conn, partnerId, groupName)) return partnerGroups;
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerGroups.getPartnerGroups()] " + e.Message;
      }
      return null;
    }

    public TablePartnerGroups GetPartnerGroups(Connection conn, int groupId)
    {
      // housekeeping
      this.PerformHouseKeeping();
      TablePartnerGroups partnerGroups = new TablePartnerGroups();

      try
      {
        // The lookup filters on group id alone, not partner, and the result of Select is not
        // checked, so a missing group still returns an object; null comes only from an exception.
        partnerGroups.Select(conn, string.Format("SELECT * FROM PartnerGroups WHERE [Id] = {0}", groupId));
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerGroups.getPartnerGroups()] " + e.Message;
        partnerGroups = null;
      }
      return partnerGroups;
    }

    public DataSet GetPartnerGroupsList(Connection conn, int partnerId)
    {
      // housekeeping
      this.PerformHouseKeeping();
      TablePartnerGroups partnerGroups = new TablePartnerGroups();
      // ds stays null when the query throws, so callers must check for null rather than for an
      // empty DataSet.
      DataSet ds = null;

      try
      {
        ds = partnerGroups.GetDataSet(conn, string.Format("SELECT * FROM [PartnerGroups] WHERE [Partner Id] = {0} ORDER BY Description ASC", partnerId));
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerGroups.getPartnerList()] " + e.Message;
      }
      return ds;
    }

    public bool InsertPartnerGroups(Connection conn, TablePartnerGroups partnerGroups)
    {
      // housekeeping
      this.PerformHouseKeeping();

      try
      {
        // BeginTrans is inside the try, so a failure while starting the transaction also leads to
        // the rollback call below.
        conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
        partnerGroups.Add(conn);
        conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
        }
      catch (Exception e)
      {
        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerGroups.insertPartnerGroups()] " + e.Message;
        return false;
      }
      return true;
    }

    public bool IsGroupNameInUse(Connection conn, int partnerId, string groupName)
    {
      // do housekeeping
      this.PerformHouseKeeping();

      try
      {
        TablePartnerGroups partnerGroups = new TablePartnerGroups();
        // false covers both a name not in use and a database error; only the error sets
        // SLastError.
        return partnerGroups.IsGroupNameInUse(conn, partnerId, groupName);
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerGroups.deletePartnerGroups()] " + e.Message;
        return false;
      }
    }

    public bool UpdatePartnerGroups(Connection conn, TablePartnerGroups partnerGroups)
    {
      // housekeeping
      this.PerformHouseKeeping();

      try
      {
        conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
        partnerGroups.Update(conn);
        conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
      }
      catch (Exception e)
      {
        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerGroups.updatePartnerGroups()] " + e.Message;
        return false;
      }
      return true;
    }
  }
}
