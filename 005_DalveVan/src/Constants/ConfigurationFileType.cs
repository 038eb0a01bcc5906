/*
 * Class-based enumeration of two configuration file types, PAM (Id 1) and ADFS (Id 2), with Find
 * resolving an Id through All.
 */
using System.Linq;

namespace DalveVan.Constants
{
    public sealed class ConfigurationFileType
    {
        // no-op factory implementation to enforce the enum semantics
        private ConfigurationFileType(int id, string name)
        {
            Id = id;
            Name = name;
        }
        public int Id { get; }
        public string Name { get; }


        public static readonly ConfigurationFileType PAM = new ConfigurationFileType(1, "PAM");
        public static readonly ConfigurationFileType ADFS = new ConfigurationFileType(2, "ADFS");
        
        /// <summary>
        /// ADFS is listed first, so iterating All yields Id 2 before Id 1.
        /// </summary>
        public static readonly ConfigurationFileType[] All = {ADFS, PAM};

        /// <summary>
        /// Returns null for any Id other than 1 or 2, including 0.
        /// </summary>
        public static ConfigurationFileType Find(int id)
        {
            return All.SingleOrDefault(fileType => fileType.Id == id);
        }
    }
}
