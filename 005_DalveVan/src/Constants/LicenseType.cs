/*
 * Class-based enumeration of three license types, each with an Id, a display name and a short
 * email template key, resolved from an Id by Find.
 */
using System.Linq;

namespace DalveVan.Constants
{
    public sealed class LicenseType
    {
        // no-op factory implementation to enforce the enum semantics
        private LicenseType(int id, string name, string emailTemplateName)
        {
            Id = id;
            Name = name;
            EmailTemplateName = emailTemplateName;
        }
        public int Id { get; }
        public string EmailTemplateName { get; }
        public string Name { get; }


        /// <summary>
        /// The template key is separate from the display name: Trial shows "Trial Edition -
        /// Evaluation License" but carries "trial".
        /// </summary>
        public static readonly LicenseType SubscriptionYearly = new LicenseType(0, "Subscription - Yearly", "full");
        public static readonly LicenseType Trial = new LicenseType(1, "Trial Edition - Evaluation License", "trial");
        public static readonly LicenseType SubscriptionMonthly = new LicenseType(2, "Subscription - Monthly", "monthly");
        
        public static readonly LicenseType[] All = {SubscriptionYearly, Trial, SubscriptionMonthly};

        /// <summary>
        /// Ids run 0 to 2; any other Id returns null.
        /// </summary>
        public static LicenseType Find(int id)
        {
            return All.SingleOrDefault(licenseType => licenseType.Id == id);
        }
    }
}
