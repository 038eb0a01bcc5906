using System.Collections.Generic;

namespace DalveVan.Services.Dashboard
{
    /// <summary>
    /// Represents an dashboard item factory pattern implementation. Responsible for providing
    /// all rules.
    /// </summary>
    public class DashboardItemFactory
    {
        /// <summary>
        /// Rules are checked through Applies; no lookup table is used, so the list order decides
        /// which rule is found first if two rules claim the same item.
        /// </summary>
        private readonly List<IDashboardItemRule> _rules = new List<IDashboardItemRule>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardItemFactory"/> class.
        /// </summary>
        public DashboardItemFactory()
        {
            // Each rule instance is created once per factory and reused, so a rule's cached
            // Connection and Dataset are shared across calls made through the same factory.
            _rules.Add(new AuthenticationsDashboardItemRule());
            _rules.Add(new AuthenticationsByApiKeyAndIpDashboardItemRule());
            _rules.Add(new AuthenticationsByDateRangeDailyDashboardItemRule());
            _rules.Add(new AuthenticationsByDateRangeMonthlyDashboardItemRule());
            _rules.Add(new AuthenticationsByDateRangeWeeklyDashboardItemRule());
            _rules.Add(new SystemAlertsDashboardItemRule());
            _rules.Add(new TokensDashboardItemRule());
            _rules.Add(new UsersDashboardItemRule());
        }

        /// <summary>
        /// Gets the rules.
        /// </summary>
        /// <value>
        /// The <see cref="IDashboardItemRule"/> rules.
        /// </value>
        public List<IDashboardItemRule> Rules
        {
            get { return _rules; }
        }
    }
}
