/*
 * Applies tests a rule against an item; GetDataSet loads partner data over optional dates.
 */
using System;
using System.Data;
using DalveVan.Constants;


namespace DalveVan.Services.Dashboard
{
    public interface IDashboardItemRule
    {
        bool Applies(DashboardItem dashboardItem);

        DataSet GetDataSet(int partnerId, string timeZone, DateTime? startDate = null, DateTime? endDate = null);
    }
}
