/*
 * Wraps the per-item chart models that the dashboard view renders; the constructor stores the
 * given sequence without enumerating it.
 */
using System.Collections.Generic;
using System.Web;
using DalveVan.Models.DashboardItem;

namespace DalveVan.Models.DashboardItem
{
    public class DashboardViewModel
    {
        public DashboardViewModel(IEnumerable<DashboardItemViewModel> dashboardItemViewModels)
        {
            UserDashboardItems = dashboardItemViewModels;
        }

        public IEnumerable<DashboardItemViewModel> UserDashboardItems { get; set; }
    }
}
