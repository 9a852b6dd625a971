/*
 * A measurement as a list of JSON value objects plus a definition name and its properties, with
 * JObject and string round-trip helpers. PortableMeasurement uses default Json.NET serialization
 * of its public properties. PortableProperty opts in to lowercase keys and omits null members.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Keysight.N8844A
{
    public class PortableMeasurement
    {
        /// <summary>
        /// Value starts as an empty list, but Properties has no initializer, so it is null unless
        /// set or deserialized.
        /// </summary>
        public List<JObject> Value { get; set; } = new List<JObject>();

        public string MeasurementDefinitionName { get; set; }

        public ObservableCollection<PortableProperty> Properties { get; set; }

        public JObject ToJObject()
        {
            // Uses the default serializer, so the keys are the C# property names, and FromJObject
            // reads the same shape back.
            return JObject.FromObject(this);
        }

        public static PortableMeasurement FromJObject(JObject jObject)
        {
            return jObject.ToObject<PortableMeasurement>();
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class PortableProperty
    {
        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty("value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }

        [JsonProperty("group", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Group { get; set; }

        public string ToJson()
        {
            // No indentation, unlike the ToJson methods on the dataset types, so the output fits
            // on one line.
            return JsonConvert.SerializeObject(this);
        }

        public static PortableProperty FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PortableProperty>(data);
        }
    }

}
