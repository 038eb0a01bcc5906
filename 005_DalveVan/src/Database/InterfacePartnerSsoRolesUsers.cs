namespace DalveVan.Database
{
    using System;
    using System.Collections;

    using DalveVan.Enums;

    /// <summary>
    /// Summary description for interfacePartnerSSORolesUsers.
    /// </summary>
    public class InterfacePartnerSsoRolesUsers : LastErrorBase
    {
        #region Public Methods
        /// <summary>
        /// Returns the PartnerSSORolesUsers table based on the uer then Role id.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="partnerId">
        /// partner id
        /// </param>
        /// <param name="partnerSsoRolesId">session role id</param>
        /// <param name="ssoUserId">
        /// sso user id
        /// </param>
        /// <returns>
        /// the matching row, or null if none
        /// </returns>
        public TablePartnerSSORolesUsers GetPartnerSsoRolesUsersByPartnerIdByPartnerUserid(
            Connection conn,
            int partnerId,
            int partnerSsoRolesId,
            int ssoUserId)
        {
            // Clears state before the lookup; on failure the reason is left in SLastError.
            this.PerformHouseKeeping();

            var table = new TablePartnerSSORolesUsers();

            try
            {
                // The three ints are formatted straight into the SQL text; as ints they cannot
                // carry quotes. The Select call also binds @Id, which this query does not use.
                string filter = string.Format(
                  "SELECT * \r\n" +
                  "                                FROM PartnerSSORolesUsers \r\n" +
                  "                                WHERE PartnerSSORolesUsers.[Role Id] = {0}\r\n" +
                  "                                  AND PartnerSSORolesUsers.[Partner Id] = {1}\r\n" +
                  "                                  AND PartnerSSORolesUsers.[Partner User Id] = {2}",
                  partnerSsoRolesId,
                  partnerId,
                  ssoUserId);

                // A missing row and a database error both give null; only an error sets
                // SLastError.
                if (!table.Select(conn, filter))
                {
                    table = null;
                }
            }
            catch (Exception excep)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                             " [InterfacePartnerSsoRolesUsers.GetPartnerSsoRolesUsersByPartnerIdByPartnerUserid()] " +
                             excep.Message;
                table = null;
            }

            return table;
        }

        /// <summary>
        /// Replaces the users assigned to the given role.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="partnerId">
        /// partner id
        /// </param>
        /// <param name="roleId">session role id</param>
        /// <param name="ssoUserIds">
        /// sso user ids
        /// </param>
        /// <returns>
        /// true if successful
        /// else false
        /// </returns>
        public bool UpdateAllPartnerPoliciesUsers(
            Connection conn,
            int partnerId,
            int roleId,
            ArrayList ssoUserIds)
        {
            // Replaces the role's membership as a whole: delete all, then insert the list, inside
            // transaction slot 1 so that a failure leaves the old members in place.
            this.PerformHouseKeeping();

            try
            {
                // Begun before the delete, so both the delete and every insert run in slot 1,
                // which Add picks up through GetSqlTransaction(1).
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);

                var table = new TablePartnerSSORolesUsers();

                string sqlText = "DELETE \r\n" +
                                 "                             FROM PartnerSSORolesUsers \r\n" +
                                 "                             WHERE [Partner Id] = " + partnerId + " \r\n" +
                                 "                               AND [Role Id] = " + roleId;
                Util.ExecSql(conn, sqlText, 60);

                // Every element must be a boxed int, or the foreach cast throws and rolls back. An
                // empty list leaves the role with no users. Duplicate ids are passed to Add
                // unchanged.
                foreach (int ssoUserId in ssoUserIds)
                {
                    // One object is reused; Add overwrites its Id each time, so after the loop it
                    // holds only the last inserted id.
                    table.PartnerId = partnerId;
                    table.RoleId = roleId;
                    table.PartnerUserId = ssoUserId;
                    table.Add(conn);
                }
            }
            catch (Exception excep)
            {
                // Rollback runs before SLastError is set, and the method returns false instead of
                // throwing.
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                             " [InterfacePartnerSsoRolesUsers.UpdateAllPartnerPoliciesUsers()] " + excep.Message;
                return false;
            }

            // Commit happens only after every insert succeeds.
            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            return true;
        }
        #endregion
    }
}
