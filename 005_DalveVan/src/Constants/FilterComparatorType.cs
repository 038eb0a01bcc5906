/*
 * Class-based enumeration of filter comparisons, with Ids 0 to 3: None (displayed as "All"),
 * Contains, BeginsWith and Is, resolved from an Id by Find.
 */
using System.Linq;

namespace DalveVan.Constants
{
    public sealed class FilterComparatorType
    {
        // no-op factory implementation to enforce the enum semantics
        private FilterComparatorType(int id, string name)
        {
            Id = id;
            Name = name;
        }
        public int Id { get; }
        public string Name { get; }


        public static readonly FilterComparatorType None = new FilterComparatorType(0, "All");
        public static readonly FilterComparatorType Contains = new FilterComparatorType(1, "Contains");
        public static readonly FilterComparatorType BeginsWith = new FilterComparatorType(2, "Begins With");
        public static readonly FilterComparatorType Is = new FilterComparatorType(3, "Is");
        
        public static readonly FilterComparatorType[] All = {None, Contains, BeginsWith, Is};

        /// <summary>
        /// Find(0) returns None, whose Name is "All", while an Id below 0 or above 3 returns null.
        /// </summary>
        public static FilterComparatorType Find(int id)
        {
            return All.SingleOrDefault(filterComparorType => filterComparorType.Id == id);
        }
    }
}
