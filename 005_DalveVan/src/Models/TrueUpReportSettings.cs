/*
 * Immutable set of report options: ten include flags and a monthly fee, all fixed by the
 * constructor and exposed as get-only properties.
 */
using System.Web;
using System.Web.UI.WebControls;

namespace DalveVan.Models
{
  public class TrueUpReportSettings
  {
    /// <summary>
    /// Positional booleans must follow this parameter order, which differs from the alphabetical
    /// order of the properties below, and swapping two flags still compiles. No value is checked,
    /// so a zero or negative MonthlyFee is stored as given.
    /// </summary>
    public TrueUpReportSettings(bool includeNewUsers, bool includeExistingUsers, 
      bool includeDisabledUsers, bool includeLoginName, bool includeUserRole, 
      bool includeCreatedDate, bool includeLastLoginDate, bool includeUsername, 
      bool includeDisabledDate, bool includeProratedMonths, decimal monthlyFee)
    {
      IncludeNewUsers = includeNewUsers;
      IncludeExistingUsers = includeExistingUsers;
      IncludeDisabledUsers = includeDisabledUsers;
      IncludeLoginName = includeLoginName;
      IncludeUserRole = includeUserRole;
      IncludeCreatedDate = includeCreatedDate;
      IncludeLastLoginDate = includeLastLoginDate;
      IncludeUsername = includeUsername;
      IncludeDisabledDate = includeDisabledDate;
      IncludeProratedMonths = includeProratedMonths;
      MonthlyFee = monthlyFee;
    }

    public bool IncludeCreatedDate { get; }
    public bool IncludeDisabledDate { get; }
    public bool IncludeDisabledUsers { get; }
    public bool IncludeExistingUsers { get; }
    public bool IncludeLastLoginDate { get; }
    public bool IncludeLoginName { get; }
    public bool IncludeNewUsers { get; }
    public bool IncludeProratedMonths { get; }
    public bool IncludeUsername { get; }
    public bool IncludeUserRole { get; }
    public decimal MonthlyFee { get; }

  }
}
