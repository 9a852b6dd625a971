using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Keysight.KS6800A
{
    /// <summary>
    /// A dataset of the dataframe service; Type is "standard" for an ordinary dataset.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Dataset
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class DatasetMetadata
    {
        [JsonProperty("dataset")]
        public Dataset Dataset { get; set; }

        [JsonProperty("fieldDefinitions")]
        public List<FieldDefinition> FieldDefinitions { get; set; }
    }

    /// <summary>
    /// A column of a dataset: a measurement or a property, named "group:name" with both parts
    /// escaped.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class FieldDefinition
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("fieldType")]
        public string FieldType { get; set; }

        [JsonProperty("isIndex")]
        public bool IsIndex { get; set; }

        [JsonProperty("isMeasurement")]
        public bool IsMeasurement { get; set; }

        [JsonProperty("configuration")]
        public JObject Configuration { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class DatasetUploadRequest
    {
        [JsonProperty("datasetName")]
        public string DatasetName { get; set; }

        [JsonProperty("fieldDefinitions")]
        public List<FieldDefinition> FieldDefinitions { get; set; }

        [JsonProperty("measurementEvents")]
        public List<MeasurementEvent> MeasurementEvents { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class MeasurementEvent
    {
        [JsonProperty("fieldValues")]
        public List<FieldValue> FieldValues { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class FieldValue
    {
        [JsonProperty("fieldName")]
        public string FieldName { get; set; }

        [JsonProperty("value")]
        public JToken Value { get; set; }
    }

    /// <summary>
    /// The value of a double field.
    /// </summary>
    public class DoubleFieldValue
    {
        public double Value { get; set; }

        public static DoubleFieldValue FromJToken(JToken token)
        {
            return new DoubleFieldValue() { Value = token.Value<double>() };
        }

        public JToken ToJToken()
        {
            return new JValue(Value);
        }
    }

    /// <summary>
    /// Selects events of a dataset: GlobalFilter maps field names to the value each must have.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LoadRequest
    {
        [JsonProperty("datasetName")]
        public string DatasetName { get; set; }

        [JsonProperty("fieldsToLoad")]
        public List<string> FieldsToLoad { get; set; }

        [JsonProperty("globalFilter")]
        public JObject GlobalFilter { get; set; }
    }
}
