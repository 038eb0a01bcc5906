namespace DalveVan.Database
{
    using System;
    using System.Data;
    using System.Text;

    using DalveVan.Enums;
    using DalveVan.Extensions;

    /// <summary>
    /// Summary description for interfacePartnerSSORoles.
    /// </summary>
    public class InterfacePartnerSsoRoles : LastErrorBase
    {
        #region Public Methods
        /// <summary>
        /// Deletes the given session roles assigned to a Partner.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="partnerId">
        /// partner id
        /// </param>
        /// <param name="partnerSsoRolesIds">partner session roles id</param>
        public bool DeletePartnerSsoRoles(Connection conn, int partnerId, params int[] partnerSsoRolesIds)
        {
            // Deletes the roles and their dependent rows in one transaction, children first so
            // that foreign keys, if any, are never left pointing at a deleted role.
            this.PerformHouseKeeping();
            bool retVal = true;

            // With no ids the join is empty and IN () is invalid SQL; the failure is caught,
            // rolled back and reported as false.
            string ids = string.Join(", ", partnerSsoRolesIds);

            try
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);

                // Rows here are matched on Partner Group Id against the role ids, so a role id is
                // used as a group id in this table.
                Util.ExecSql(conn, $"DELETE FROM [PartnerUserSSO] WHERE [Partner Id] = {partnerId} AND [Partner Group Id] IN ({ids})", 60);
                Util.ExecSql(conn, $"DELETE FROM [PartnerSSORolesUsers] WHERE [Partner Id] = {partnerId} AND [Role Id] IN ({ids})", 60);
                // Filtered by partner like the statements above, so role ids belonging to another
                // partner are left untouched.
                Util.ExecSql(conn, $"DELETE FROM [PartnerSSORoles] WHERE [Partner Id] = {partnerId} AND [Id] IN ({ids})", 60);

                // Committed only after all three deletes succeed; any failure rolls back all of
                // them.
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            }
            catch (Exception excep)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                               " [interfacePartnerSSORoles.deletePartnerSSORoles()] " + excep.Message;
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                retVal = false;
            }

            return retVal;
        }
        
        /// <summary>
        /// Gets the (dataset)list of session role for a given user.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="partnerId">partner id</param>
        /// <param name="partnerUserId">
        /// partner user id
        /// </param>
        /// <returns>
        /// data set of role names
        /// </returns>
        public DataSet GetPartnerUserSsoRolesList(Connection conn, int partnerId, int partnerUserId)
        {
            this.PerformHouseKeeping();

            var table = new TablePartnerSSORoles();

            DataSet dataSet = null;

            try
            {
                StringBuilder sqlText = new StringBuilder();
                // Joins roles to users by role id and partner id, returning only role names; the
                // two ints are formatted into the SQL text.
                sqlText.Append(
                  "SELECT [Name] " +
                  "FROM [PartnerSSORoles], [PartnerSSORolesUsers], [PartnerUser] " +
                  "WHERE [PartnerSSORoles].[Partner Id] = [PartnerSSORolesUsers].[Partner Id] " +
                  "AND [PartnerSSORoles].[Id] = [PartnerSSORolesUsers].[Role Id] " +
                  "AND [PartnerUser].[Id] = [PartnerSSORolesUsers].[Partner User Id] " +
                  "AND " + $"[PartnerUser].[Id] = {partnerUserId} " + "AND " +
                  $"[PartnerSSORoles].[Partner Id] = {partnerId}");

                dataSet = table.GetDataSet(
                  conn,
                  sqlText.ToString());
            }
            catch (Exception excep)
            {
                this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") +
                              " [InterfacePartnerSsoRoles.GetPartnerUserSsoRolesList()] " + excep.Message;
            }

            // Null means the query failed, and SLastError then holds the reason.
            return dataSet;
        }

        /// <summary>
        /// Returns the PartnerSSORoles based on the id.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="partnerSsoRolesId">session role id</param>
        /// <returns>
        /// the matching role, or null if none
        /// </returns>
        public TablePartnerSSORoles FindPartnerSsoRolesById(Connection conn, int partnerSsoRolesId)
        {
            // Housekeeping is done here, as in the other methods, so an SLastError from an
            // earlier call is cleared.
            this.PerformHouseKeeping();

            var table = new TablePartnerSSORoles();

            string sqlText = string.Format(
              "SELECT * FROM PartnerSSORoles WHERE [Id] = {0}",
              partnerSsoRolesId);

            try
            {
                if (!table.Select(conn, sqlText))
                {
                    table = null;
                }
            }
            catch (Exception excep)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                             " [interfacePartnerSSORoles.findPartnerSsoRolesById()] " + excep.Message;
                table = null;
            }

            return table;
        }

        /// <summary>
        /// Gets the session roles for a given partner and session role name.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="partnerId">partner id</param>
        /// <param name="roleName">
        /// session role name
        /// </param>
        /// <returns>
        /// the matching role, or null if none
        /// </returns>
        public TablePartnerSSORoles GetPartnerSsoAppRolesByPartnerIdByRoleName(
          Connection conn,
          int partnerId,
          string roleName)
        {
            this.PerformHouseKeeping();

            var table = new TablePartnerSSORoles();

            try
            {
                if (!table.GetPartnerSsoAppPoliciesByPartnerIdByRoleName(conn, partnerId, roleName))
                {
                    table = null;
                }
            }
            catch (Exception excep)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                             " [InterfacePartnerSsoRoles.GetPartnerSsoAppRolesByPartnerIdByRoleName()] " +
                             excep.Message;
                table = null;
            }

            return table;
        }

        /// <summary>
        /// Gets PartnerSSORoles list based on the filter.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="filter">
        /// filter
        /// </param>
        /// <returns>
        /// data set of roles
        /// </returns>
        public DataSet GetPartnerSsoRolesList(Connection conn, string filter)
        {
            this.PerformHouseKeeping();

            var table = new TablePartnerSSORoles();

            DataSet dataSet = null;

            try
            {
                // The filter is run as given; whatever the caller passes becomes the query text.
                dataSet = table.GetDataSet(conn, filter);
            }
            catch (Exception excep)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                             " [interfacePartnerSSORoles.getPartnerSSORolesList()] " + excep.Message;
            }

            return dataSet;
        }

        /// <summary>
        /// Inserts session roles.
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="partnerSsoRoles">
        /// partnerSsoRoles
        /// </param>
        public bool InsertPartnerSsoRoles(Connection conn, TablePartnerSSORoles partnerSsoRoles)
        {
            this.PerformHouseKeeping();

            try
            {
                partnerSsoRoles.Add(conn);
            }
            catch (Exception excep)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                               " [interfacePartnerSSORoles.insertPartnerSSORoles()] " + excep.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates session roles .
        /// </summary>
        /// <param name="conn">
        /// database connection
        /// </param>
        /// <param name="partnerSsoRoles">
        /// partnerSsoRoles
        /// </param>
        public bool UpdatePartnerSsoRoles(Connection conn, TablePartnerSSORoles partnerSsoRoles)
        {
            this.PerformHouseKeeping();

            try
            {
                partnerSsoRoles.Update(conn);
            }
            catch (Exception excep)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") +
                               " [interfacePartnerSSORoles.updatePartnerSSORoles()] " + excep.Message;
                return false;
            }

            return true;
        }
        #endregion
    }
}
