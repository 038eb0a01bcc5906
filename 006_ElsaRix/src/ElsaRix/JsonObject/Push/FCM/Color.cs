/*
 * Models a color as four float components. Values are stored without clamping, so a value outside
 * 0 to 1 is sent as given.
 */
using Newtonsoft.Json;
using ElsaRix.JSON;
using ElsaRix.JsonObject.Push.FCM;

/// <summary>
/// Represents color.  Values are floating point components with values
/// between 0 and 1.
/// 
/// Reference: https://github.com/googleapis/googleapis/blob/master/google/type/color.proto
///
/// The contents of this file were auto-generated on Wed, Mar 24, 2021 7:36:21 PM
/// by http://json2csharp.com. It has since been modified.
/// </summary>
namespace ElsaRix.JsonObject.Push.FCM
{
    public class Color : JsonObject<Color>
    {
        /// <summary>
        /// A component of exactly 0 is dropped as a default. For example, opaque black (red 0,
        /// green 0, blue 0, alpha 1) serializes as just {"alpha":1.0}, and reading it back yields 0
        /// for the missing components.
        /// </summary>
        private float red;
        private float green;
        private float blue;
        /// <summary>
        /// Alpha is always written and starts at 1 (opaque), so a fully transparent color is sent
        /// as alpha 0.
        /// </summary>
        private float alpha = 1f;

        /// <summary>
        /// The red color component
        /// </summary>
        [JsonProperty("red", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public float Red { get => red; set => red = value; }

        /// <summary>
        /// The green color component
        /// </summary>
        [JsonProperty("green", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public float Green { get => green; set => green = value; }

        /// <summary>
        /// The blue color component
        /// </summary>
        [JsonProperty("blue", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public float Blue { get => blue; set => blue = value; }

        /// <summary>
        /// The alpha color component.
        /// </summary>
        [JsonProperty("alpha", DefaultValueHandling = DefaultValueHandling.Include)]
        public float Alpha { get => alpha; set => alpha = value; }
    }
}
