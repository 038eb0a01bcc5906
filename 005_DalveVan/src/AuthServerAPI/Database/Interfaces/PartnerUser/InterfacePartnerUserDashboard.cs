/*
 * Exposes a partner user's dashboard choices and delegates storage to a TablePartnerUserDashboard
 * that is created on first use. BuildDashboardItemGrid marks the DashboardItem.All list with the
 * items the user has stored.
 */
using System.Collections.Generic;
using System.Linq;
using DalveVan.AuthServerAPI.Database.Tables;
using DalveVan.Constants;

namespace DalveVan.AuthServerAPI.Database.Interfaces.PartnerUser
{
    public class InterfacePartnerUserDashboard
    {
        TablePartnerUserDashboard _tablePartnerUserDashboard;

        #region Private Properties

        /// <summary>
        /// Creates the table object on first access and reuses it for every later call.
        /// </summary>
        private TablePartnerUserDashboard TablePartnerUserDashboard
        {
            get
            {
                if (_tablePartnerUserDashboard == null)
                    _tablePartnerUserDashboard = new TablePartnerUserDashboard();

                return _tablePartnerUserDashboard;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets IsSelected on each item of DashboardItem.All according to whether the user has a
        /// stored row with that item's Id. With null or no rows, every item is unselected. Example:
        /// rows for ids 2 and 5 select only those two items.
        /// </summary>
        public IEnumerable<DashboardItem> BuildDashboardItemGrid(int partnerUserId)
        {
            var partnerUser = new InterfacePartnerUserDashboard();
            var partnerUserDashboards = partnerUser.GetAll(partnerUserId);
            var dashboardItems = DashboardItem.All;

            if (partnerUserDashboards == null || !partnerUserDashboards.Any())
            {
                foreach (var x in dashboardItems)
                    x.IsSelected = false;

                return dashboardItems;
            }

            var dashboadItemIds = partnerUserDashboards.Select(x => x.DashboardItemId);

            foreach (var x in dashboardItems)
                x.IsSelected = dashboadItemIds.Contains(x.Id);

            return dashboardItems;
        }

        public IEnumerable<TablePartnerUserDashboard> GetAll(int partnerUserId)
        {
            return TablePartnerUserDashboard.GetAll(partnerUserId);
        }

        public IEnumerable<TablePartnerUserDashboard> GetLegacyItems()
        {
            return TablePartnerUserDashboard.GetLegacyItems();
        }

        public void Update(int partnerUserId, int[] dashboardItemIds)
        {
            TablePartnerUserDashboard.Update(partnerUserId, dashboardItemIds);
        }
        public void Update(int partnerUserId, Dictionary<int,int> dashboardItemChartTypes)
        {
            TablePartnerUserDashboard.Update(partnerUserId, dashboardItemChartTypes);
        }

        #endregion

    }
}
