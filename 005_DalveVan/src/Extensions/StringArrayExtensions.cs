namespace DalveVan.Extensions
{
    /// <summary>
    /// Provides extensions for working with string arrays.
    /// </summary>
    public static class StringArrayExtensions
    {
        /// <summary>
        /// Returns an array of strings in JSON format.
        /// </summary>
        /// <returns>
        /// string of comma delimited json formatted strings
        /// </returns>
        public static string GetJson(this string[] value)
        {
            // A null array gives "[]". Items are quoted and escaped; {"a","b"} gives ["a", "b"].
            string json = "[";

            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    json += "\"" + value[i].JavaScriptStringEncode() + "\"";
                    if (i < value.Length - 1)
                    {
                        json += ", ";
                    }
                }
            }

            json += "]";
            return json;
        }
    }
}
