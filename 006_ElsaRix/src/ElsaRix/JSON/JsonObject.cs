using Newtonsoft.Json;

namespace ElsaRix.JSON
{
    /// <summary>
    /// Base of the JSON models: Newtonsoft round-tripping of the runtime object, so derived types
    /// include their own properties.
    /// </summary>
    public class JsonObject<T> where T : class
    {
        /// <summary>
        /// Returns null for "null" input and throws on malformed JSON.
        /// </summary>
        public static T FromJson(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public string ToJson(Formatting formatting = Formatting.None)
        {
            return JsonConvert.SerializeObject(this, formatting);
        }
    }
}
