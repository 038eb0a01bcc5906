/*
 * Stores which dashboard items a partner user has and the chart type for each, one row per user
 * and item in PartnerUserDashboard. Each public method first writes its arguments into this
 * instance's properties, because the base class's parameter hooks read them from there. It then
 * calls the base Add, Delete or Update, each of which opens and closes its own connection. Reads
 * go through GetItems, which builds a fresh instance per row and leaves this one untouched.
 * Because calls overwrite shared properties, two calls on one instance at the same time would mix
 * their parameter values.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.AuthServerAPI.Database.Tables
{
    public class TablePartnerUserDashboard : PelreZaRepository
    {
        /// <summary>
        /// These properties double as the values the parameter hooks send, so each must be set
        /// before the matching base call.
        /// </summary>
        public int DashboardChartTypeId { get; private set; }
        public int DashboardItemId { get; private set; }
        public int Id { get; private set; }
        public int PartnerUserId { get; private set; }

        /// <summary>
        /// Copies only the first row, if any, into this instance; on an empty result the properties
        /// keep their previous values.
        /// </summary>
        protected override void ReadDataReader(SqlDataReader dataReader)
        {
            if(!dataReader.Read())
                return;

            Id = dataReader["Id"].ToInt32();
            PartnerUserId = dataReader["PartnerUserId"].ToInt32();
            DashboardItemId = dataReader["DashboardItemId"].ToInt32();
            DashboardChartTypeId = dataReader["DashboardChartTypeId"].ToInt32();
        }

        protected override void SetAddParameters(SqlCommand command)
        {
            SqlCommandExtensions.AddParameterInt(command, "Id", true);

            // Chart type is not passed on insert, so a new row gets whatever the table assigns to
            // DashboardChartTypeId.
            SqlCommandExtensions.AddAndSetParameterInt(command, "DashboardItemId", DashboardItemId);
            SqlCommandExtensions.AddAndSetParameterInt(command, "PartnerUserId", PartnerUserId);
        }

        protected override void SetDeleteParameters(SqlCommand command)
        {
            SqlCommandExtensions.AddAndSetParameterInt(command, "PartnerUserId", PartnerUserId);
            SqlCommandExtensions.AddAndSetParameterInt(command, "DashboardItemId", DashboardItemId);
        }

        protected override void SetSelectParameters(SqlCommand command)
        {
            SqlCommandExtensions.AddAndSetParameterInt(command, "PartnerUserId", PartnerUserId);
        }

        protected override void SetUpdateParameters(SqlCommand command)
        {
            SqlCommandExtensions.AddAndSetParameterInt(command, "PartnerUserId", PartnerUserId);
            SqlCommandExtensions.AddAndSetParameterInt(command, "DashboardItemId", DashboardItemId);
            SqlCommandExtensions.AddAndSetParameterInt(command, "DashboardChartTypeId", DashboardChartTypeId);
        }

        /// <summary>
        /// Also stores partnerUserId on this instance, and returns an empty list when the user has
        /// no rows.
        /// </summary>
        public IEnumerable<TablePartnerUserDashboard> GetAll(int partnerUserId)
        {
            PartnerUserId = partnerUserId;

            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@PartnerUserId", partnerUserId)
            };

            var sql = @"SELECT Id
                              , PartnerUserId
                              , DashboardItemId 
                              , DashboardChartTypeId
                        FROM [PartnerUserDashboard] 
                        WHERE PartnerUserId = @PartnerUserId";

            return GetItems(sql, parameters.ToArray());
        }

        /// <summary>
        /// Returns a fixed set of four items, each with the grid chart type, without touching the
        /// database; PartnerUserId and Id stay 0.
        /// </summary>
        public IEnumerable<TablePartnerUserDashboard> GetLegacyItems()
        {
            return new List<TablePartnerUserDashboard>
            {
                new TablePartnerUserDashboard {DashboardItemId = DashboardItem.Authentications.Id, DashboardChartTypeId = DashboardChartType.Grid.Id},
                new TablePartnerUserDashboard {DashboardItemId = DashboardItem.SystemAlerts.Id, DashboardChartTypeId = DashboardChartType.Grid.Id},
                new TablePartnerUserDashboard {DashboardItemId = DashboardItem.Tokens.Id, DashboardChartTypeId = DashboardChartType.Grid.Id},
                new TablePartnerUserDashboard {DashboardItemId = DashboardItem.Users.Id, DashboardChartTypeId = DashboardChartType.Grid.Id},
            };
        }

        /// <summary>
        /// Makes the stored items match the requested set: with stored {1,2,3} and requested {2,4},
        /// items 1 and 3 are deleted and then 4 is added, leaving 2 and its chart type alone. Every
        /// delete and add runs on its own connection, so a failure partway through keeps the
        /// changes already made. A duplicated requested id is inserted twice, because the stored
        /// list is read once before any change.
        /// </summary>
        public void Update(int partnerUserId, int[] dashboardItemIds)
        {
            var result = GetAll(partnerUserId);
            var existingDashboardItems = result.Select(x => x.DashboardItemId);
            
            var deleteDashboardItems = existingDashboardItems.Where(x => !dashboardItemIds.Contains(x));
            foreach (var dashboardItemId in deleteDashboardItems)
            {
                Delete(partnerUserId, dashboardItemId);
            }

            var addDashboardItems = dashboardItemIds.Where(x => !existingDashboardItems.Contains(x));

            foreach (var dashboardItemId in addDashboardItems)
            {
                Add(partnerUserId, dashboardItemId);
            }
        }

        /// <summary>
        /// Changes chart types only for items the user already has: with rows for items 1 and 2 and
        /// a map {2:5, 9:1}, only item 2 is set to type 5 and key 9 is ignored.
        /// </summary>
        public void Update(int partnerUserId, Dictionary<int, int> dashboardItemChartTypes)
        {
            var partnerUserDashboardItems = GetAll(partnerUserId);

            foreach (var partnerUserDashboardItem in partnerUserDashboardItems)
            {
                if (dashboardItemChartTypes.ContainsKey(partnerUserDashboardItem.DashboardItemId))
                    Update(partnerUserId, partnerUserDashboardItem.DashboardItemId, dashboardItemChartTypes[partnerUserDashboardItem.DashboardItemId]);
            }
        }

        private void Add(int partnerUserId, int dashboardItemId)
        {
            PartnerUserId = partnerUserId;
            DashboardItemId = dashboardItemId;

            var sql = @"INSERT INTO [PartnerUserDashboard] (PartnerUserId,
                                                             DashboardItemId) 
                            VALUES (@PartnerUserId
                                  , @DashboardItemId) 
                            SET @Id = SCOPE_IDENTITY();";

            // The key produced by the insert is kept on this instance.
            Id = Add(sql);
        }

        private void Delete(int partnerUserId, int dashboardItemId)
        {
            PartnerUserId = partnerUserId;
            DashboardItemId = dashboardItemId;

            var sql = @"DELETE 
                        FROM [PartnerUserDashboard] 
                        WHERE PartnerUserId = @PartnerUserId 
                          AND DashboardItemId = @DashboardItemId";

            Delete(sql);
        }

        /// <summary>
        /// Reads every row into new instances, so this instance's properties do not change; any
        /// read failure surfaces as one wrapped exception carrying only the inner message.
        /// </summary>
        private List<TablePartnerUserDashboard> GetItems(string sql, params SqlParameter[] parameters)
        {
            var list = new List<TablePartnerUserDashboard>();

            SqlDataReader reader = null;

            using (var connection = GetConnection())
            {
                using (var command = new SqlCommand(sql, connection.SqlConn))
                {
                    foreach (var parameter in parameters)
                    {
                        command.Parameters.Add(parameter);
                        command.Parameters[parameter.ParameterName ?? ""].Value = parameter.Value;
                    }

                    try
                    {
                        reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            var item = new TablePartnerUserDashboard
                            {
                                Id = reader["Id"].ToInt32(),
                                PartnerUserId = reader["PartnerUserId"].ToInt32(),
                                DashboardItemId = reader["DashboardItemId"].ToInt32(),
                                DashboardChartTypeId = reader["DashboardChartTypeId"].ToInt32(),
                            };

                            list.Add(item);
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Unable to get item from the database -> " + e.Message);
                    }
                    finally
                    {
                        if (reader != null) reader.Close();

                        connection.CloseConnection();
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Updates every row matching the user and item pair; if none matches, nothing changes and
        /// no error is raised.
        /// </summary>
        public void Update(int partnerUserId, int dashboardItemId, int dashboardChartTypeId)
        {
            PartnerUserId = partnerUserId;
            DashboardItemId = dashboardItemId;
            DashboardChartTypeId = dashboardChartTypeId;

            var sql = @"UPDATE [PartnerUserDashboard] 
                         SET DashboardChartTypeId = @DashboardChartTypeId
                         WHERE PartnerUserId = @PartnerUserId
                           AND DashboardItemId = @DashboardItemId";

            Update(sql);
        }
    }
}
