/*
 * Manages the PartnerGroupsUser rows that link partner users to groups: single-row delete, lookup
 * and insert through TablePartnerGroupsUser, list and count queries, and two replace-all updates.
 * The replace-all methods delete every existing link on one side, a group or a user, then add one
 * row per id from the list, all inside one transaction on conn that is rolled back on any
 * exception. Failures are reported through SLastError, with false, null or zero as the return
 * value.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using DalveVan.Enums;

namespace DalveVan.Database
{
  public class InterfacePartnerGroupsUsers : LastErrorBase
  {
    public bool DeletePartnerGroups(Connection conn, TablePartnerGroupsUser partnerGroupsUser)
    {
      // housekeeping
      this.PerformHouseKeeping();

      try
      {
        // No transaction is opened here; the delete runs under whatever transaction the caller
        // holds on conn.
        partnerGroupsUser.Delete(conn);
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerGroupsUsers.DeletePartnerGroups()] " + e.Message;
        return false;
      }
      return true;
    }

    public TablePartnerGroupsUser GetPartnerUserGroupByGroupIdByPartnerUserId(Connection conn, int partnerId, int groupId, int partnerUserId)
    {
      // housekeeping
      this.PerformHouseKeeping();
      TablePartnerGroupsUser partnerGroupsUser = new TablePartnerGroupsUser();

      try
      {
        string sql = string.Format("SELECT * FROM [PartnerGroupsUser] WHERE [Partner Id] = {0} AND [Group Id] = {1} AND [Partner User Id] = {2}", partnerId, groupId, partnerUserId);
        // A false result from Select, meaning no matching row, is turned into null, so callers get
        // null for both a missing link and a database error.
        if (!partnerGroupsUser.Select(conn, sql)) partnerGroupsUser = null;
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerGroupsUsers.GetPartnerUserGroupByGroupIdByPartnerUserId()] " + e.Message;
        return null;
      }
      return partnerGroupsUser;
    }

    public DataSet GetPartnerUserGroupNamesList(Connection conn, int partnerId, int partnerUserId)
    {
      // housekeeping
      this.PerformHouseKeeping();
      TablePartnerGroupsUser partnerGroupsUser = new TablePartnerGroupsUser();
      DataSet ds = null;

      try
      {
        // The comma join with the [Id] = [Group Id] condition returns the names of every group the
        // user belongs to; the partner filter is applied to PartnerGroups only.
        ds = partnerGroupsUser.GetDataSet(conn, string.Format("SELECT [Group Name] FROM [PartnerGroups], [PartnerGroupsUser] WHERE [PartnerGroups].[Partner Id] = {0} AND [PartnerGroups].[Id] = [PartnerGroupsUser].[Group Id] AND [Partner User Id] = {1}", partnerId, partnerUserId));
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerGroupsUsers.GetPartnerGroupsUsersList()] " + e.Message;
      }
      return ds;
    }

    public DataSet GetPartnerGroupsUsersList(Connection conn, int partnerId, int groupId)
    {
      // housekeeping
      this.PerformHouseKeeping();
      TablePartnerGroupsUser partnerGroupsUser = new TablePartnerGroupsUser();
      DataSet ds = null;

      try
      {
        ds = partnerGroupsUser.GetDataSet(conn, string.Format("SELECT * FROM [PartnerGroupsUser] WHERE [Partner Id] = {0} AND [Group Id] = {1}", partnerId, groupId));
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerGroupsUsers.GetPartnerGroupsUsersList()] " + e.Message;
      }
      return ds;
    }

    public int GetUserCountByGroupId(Connection conn, int groupId)
    {
      // Unlike the other methods, this one does not call PerformHouseKeeping, and the count covers
      // the group id across all partners.
      TablePartnerGroupsUser partnerGroupsUser = new TablePartnerGroupsUser();

      string sql = string.Format("SELECT COUNT(*) FROM PartnerGroupsUser WHERE PartnerGroupsUser.[Group Id] = {0}",
                                  groupId);
      // count stays 0 when RecordCount throws, so an error looks the same as an empty group except
      // for SLastError.
      int count = 0;

      try
      {
        count = partnerGroupsUser.RecordCount(conn, sql);
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerGroupsUsers.GetUserCountByGroupId()] " + e.Message;
      }
      return count;
    }

    public bool InsertPartnerGroupsUsers(Connection conn, TablePartnerGroupsUser partnerGroupsUser)
    {
      // housekeeping
      this.PerformHouseKeeping();

      try
      {
        partnerGroupsUser.Add(conn);
      }
      catch (Exception e)
      {
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerGroupsUsers.InsertPartnerGroupsUsers()] " + e.Message;
        return false;
      }
      return true;
    }

    public bool UpdateAllPartnerGroupsUsers(Connection conn, int partnerId, int groupId, ArrayList partnerUserIds)
    {
      // housekeeping
      this.PerformHouseKeeping();

      try
      {
        conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
        TablePartnerGroupsUser partnerGroupsUser = new TablePartnerGroupsUser();

        // delete old user settings for this group
        StringBuilder sql = new StringBuilder();

        // Every link for the group is removed first, so the list passed in becomes the complete
        // membership rather than an addition to it.
        sql.Append(string.Format("DELETE FROM PartnerGroupsUser WHERE [Partner Id] = {0} AND [Group Id] = {1}", partnerId, groupId));
        Util.ExecSql(conn, sql.ToString(), 60);

        // add in the group's users
        foreach (int partnerUserId in partnerUserIds)
        {
          // The foreach unboxes each ArrayList element to int; an element that is not a boxed int
          // throws InvalidCastException, which the catch rolls back. For ids [4, 9] the group ends
          // with exactly two rows, written through this one reused object.
          partnerGroupsUser.PartnerId = partnerId;
          partnerGroupsUser.GroupId = groupId;
          partnerGroupsUser.PartnerUserId = partnerUserId;
          partnerGroupsUser.Add(conn);
        }
      }
      catch (Exception e)
      {
        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerGroupsUsers.UpdateAllPartnerGroupsUsers()] " + e.Message;
        return false;
      }
      // Commit sits after the try, so it runs only when the delete and every Add succeeded; an
      // empty list commits a group with no users.
      conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
      return true;
    }

    public bool UpdateAllPartnerUserGroups(Connection conn, int partnerId, int partnerUserId, ArrayList groupIds)
    {
      // housekeeping
      this.PerformHouseKeeping();

      try
      {
        conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
        TablePartnerGroupsUser partnerGroupsUser = new TablePartnerGroupsUser();

        // delete old group settings for this user
        StringBuilder sql = new StringBuilder();

        // Mirror of the method above with the sides swapped: all of this user's links within the
        // partner are cleared, then one row is added per group id.
        sql.Append(string.Format("DELETE FROM PartnerGroupsUser WHERE [Partner Id] = {0} AND [Partner User Id] = {1}", partnerId, partnerUserId));
        Util.ExecSql(conn, sql.ToString(), 60);

        // add in the user's groups
        foreach (int groupId in groupIds)
        {
          partnerGroupsUser.PartnerId = partnerId;
          partnerGroupsUser.GroupId = groupId;
          partnerGroupsUser.PartnerUserId = partnerUserId;
          partnerGroupsUser.Add(conn);
        }
      }
      catch (Exception e)
      {
        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
        this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerGroupsUsers.UpdateAllPartnerUserGroups()] " + e.Message;
        return false;
      }
      conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
      return true;
    }
  }
}
