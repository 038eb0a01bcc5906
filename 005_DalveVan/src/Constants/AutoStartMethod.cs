/*
 * Class-based enumeration of three automatic start methods, each with an Id, a short code and a
 * user-facing description; the two Find overloads look an instance up in All by either key.
 */
using System.Linq;

namespace DalveVan.Constants
{
    public sealed class AutoStartMethod
    {
        // no-op factory implementation to enforce the enum semantics
        private AutoStartMethod(int id, string code, string description)
        {
            Id = id;
            Code = code;
            Description = description;
        }

        public static readonly AutoStartMethod PelreZaMobileApp = new AutoStartMethod(1, "PUSHAPP", "Push a question to my PelreZa mobile app");

        public static readonly AutoStartMethod SMSQuestion = new AutoStartMethod(2, "PUSHSMS", "Send me a SMS question");

        public static readonly AutoStartMethod Voice = new AutoStartMethod(3, "PUSHVOICE", "Call me with a question");
        public int Id { get; }
        public string Code { get; }
        public string Description { get; }


        public static readonly AutoStartMethod[] All = {PelreZaMobileApp, SMSQuestion, Voice};

        /// <summary>
        /// Returns null for any Id outside 1 to 3.
        /// </summary>
        public static AutoStartMethod Find(int id)
        {
            return All.SingleOrDefault(autoStartMethod => autoStartMethod.Id == id);
        }
        /// <summary>
        /// Code comparison is exact and case-sensitive: "PUSHSMS" returns SMSQuestion, while
        /// "pushsms" or null returns null.
        /// </summary>
        public static AutoStartMethod Find(string code)
        {
            return All.SingleOrDefault(autoStartMethod => autoStartMethod.Code == code);
        }
    }
}
