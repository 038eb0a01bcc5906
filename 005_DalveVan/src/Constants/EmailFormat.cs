/*
 * Class-based enumeration of the two email body formats, Text (Id 0) and Html (Id 1), resolved
 * from an Id by Find.
 */
using System.Linq;

namespace DalveVan.Constants
{
    public sealed class EmailFormat
    {
        // no-op factory implementation to enforce the enum semantics
        private EmailFormat(int id, string name)
        {
            Id = id;
            Name = name;
        }
        public int Id { get; }
        public string Name { get; }


        public static readonly EmailFormat Text = new EmailFormat(0, "Text");
        public static readonly EmailFormat Html = new EmailFormat(1, "Html");
        
        public static readonly EmailFormat[] All = {Text, Html};

        /// <summary>
        /// Returns null for any Id other than 0 or 1.
        /// </summary>
        public static EmailFormat Find(int id)
        {
            return All.SingleOrDefault(emailFormat => emailFormat.Id == id);
        }
    }
}
