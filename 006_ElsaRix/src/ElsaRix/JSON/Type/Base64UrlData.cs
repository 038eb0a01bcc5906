using System;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace ElsaRix.JSON.Type
{
    /// <summary>
    /// Binary data that travels as Base64Url text (RFC 4648 section 5, without padding).
    /// </summary>
    public class Base64UrlData
    {
        public byte[] Data { get; }

        /// <summary>
        /// Decodes Base64Url text; null or text that is not Base64Url throws.
        /// </summary>
        public Base64UrlData(string base64UrlEncoded)
        {
            if (base64UrlEncoded == null)
                throw new ArgumentNullException(nameof(base64UrlEncoded));
            var base64 = base64UrlEncoded.Replace('-', '+').Replace('_', '/');
            Data = Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
        }

        public Base64UrlData(byte[] data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public string Base64UrlEncoded => Convert.ToBase64String(Data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        public static Base64UrlData Random(int length)
        {
            var data = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(data);
            return new Base64UrlData(data);
        }

        public override string ToString() => Base64UrlEncoded;
    }

    /// <summary>
    /// Writes a Base64UrlData as its Base64Url string and reads it back from one.
    /// </summary>
    public class DataJsonConverter<T> : JsonConverter where T : Base64UrlData
    {
        public override bool CanConvert(System.Type objectType) => typeof(T).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? null : Activator.CreateInstance(typeof(T), (string)reader.Value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((T)value)?.Base64UrlEncoded);
        }
    }
}
