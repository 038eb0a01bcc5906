/*
 * A closed set of three one-time passcode delivery kinds, each a single shared instance with a
 * fixed numeric id and display name. The private constructor stops other instances from being
 * made, and the two Find overloads look up one entry in All.
 */
using System.Linq;

namespace DalveVan.Constants
{
    public sealed class OneTimePasscodeType
    {
        public static readonly OneTimePasscodeType SMS = new OneTimePasscodeType(1, "SMS");
        public static readonly OneTimePasscodeType Email = new OneTimePasscodeType(2, "Email");
        public static readonly OneTimePasscodeType Voice = new OneTimePasscodeType(3, "Voice");
        /// <summary>
        /// All must stay below SMS, Email and Voice, because static fields initialise in text
        /// order; placed above them, it would hold three nulls.
        /// </summary>
        public static readonly OneTimePasscodeType[] All = new OneTimePasscodeType[] { SMS, Email, Voice };
        private OneTimePasscodeType(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
        public static OneTimePasscodeType Find(int id)
        {
            // Gives null when no entry matches, e.g. Find(4).
            return All.SingleOrDefault(otpType => otpType.Id == id);
        }
        public static OneTimePasscodeType Find(string name)
        {
            return All.SingleOrDefault(otpType => otpType.Name == name);
        }

        public int Id { get; }
        public string Name { get; }
    }
}
