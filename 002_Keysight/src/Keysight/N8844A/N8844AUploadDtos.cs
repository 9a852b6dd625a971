using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace Keysight.N8844A
{
    [JsonObject(MemberSerialization.OptIn)]
    public class MeasurementDefinition
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("group")]
        public string Group { get; set; }

        /// <summary>
        /// Lowercase: "scalar", "waveform", "eye" or "constellation".
        /// </summary>
        [JsonProperty("measurementType")]
        public string MeasurementType { get; set; }

        [JsonProperty("configuration")]
        public JObject Configuration { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class MeasurementDefinitionWithId : MeasurementDefinition
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("referenceInformation")]
        public string ReferenceInformation { get; set; }
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PropertyType
    {
        Boolean,
        DateTime,
        Decimal,
        Integer,
        Text,
        Version
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class PropertyDefinition
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("group")]
        public string Group { get; set; }

        [JsonProperty("propertyType")]
        public PropertyType PropertyType { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class PropertyDefinitionWithId : PropertyDefinition
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("referenceInformation")]
        public string ReferenceInformation { get; set; }
    }

    /// <summary>
    /// The values of one event; attachment references are the reference ids of the request's
    /// attachments.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MeasurementEvent
    {
        [JsonProperty("measurements")]
        public List<Measurement> Measurements { get; set; } = new List<Measurement>();

        [JsonProperty("properties")]
        public List<Property> Properties { get; set; } = new List<Property>();

        [JsonProperty("attachmentReferences")]
        public List<int> AttachmentReferences { get; set; } = new List<int>();
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Measurement
    {
        [JsonProperty("measurementDefinitionName")]
        public string MeasurementDefinitionName { get; set; }

        [JsonProperty("measurementDefinitionGroup")]
        public string MeasurementDefinitionGroup { get; set; }

        [JsonProperty("value")]
        public JObject Value { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class MeasurementWithId : Measurement
    {
        [JsonProperty("id")]
        public int Id { get; set; }
    }

    /// <summary>
    /// A measurement value that knows its own JSON form.
    /// </summary>
    public interface IMeasurementValue
    {
        JObject ToJObject();
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ScalarMeasurement : IMeasurementValue
    {
        [JsonProperty("value")]
        public double Value { get; set; }

        public JObject ToJObject()
        {
            return JObject.FromObject(this);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ScalarConfiguration
    {
        [JsonProperty("units")]
        public string Units { get; set; }

        [JsonProperty("lowerLimit")]
        public double? LowerLimit { get; set; }

        [JsonProperty("upperLimit")]
        public double? UpperLimit { get; set; }

        public JObject ToJObject()
        {
            return JObject.FromObject(this);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class WaveformConfiguration
    {
        [JsonProperty("xUnits")]
        public string XUnits { get; set; }

        [JsonProperty("yUnits")]
        public string YUnits { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ConstellationConfiguration
    {
        [JsonProperty("centers")]
        public List<ConstellationCenter> Centers { get; set; } = new List<ConstellationCenter>();

        [JsonProperty("validDistance")]
        public double ValidDistance { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ConstellationCenter
    {
        [JsonProperty("x")]
        public double X { get; set; }

        [JsonProperty("y")]
        public double Y { get; set; }

        [JsonProperty("index")]
        public int Index { get; set; }

        [JsonProperty("symbol")]
        public string Symbol { get; set; }
    }

    /// <summary>
    /// Attachments are not part of the JSON; they travel as parts of their own in the multipart
    /// upload.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class DatasetUploadRequest
    {
        [JsonProperty("datasetName")]
        public string DatasetName { get; set; }

        [JsonProperty("propertyDefinitions")]
        public List<PropertyDefinition> PropertyDefinitions { get; set; }

        [JsonProperty("measurementDefinitions")]
        public List<MeasurementDefinition> MeasurementDefinitions { get; set; }

        [JsonProperty("measurementEvents")]
        public List<MeasurementEvent> MeasurementEvents { get; set; }

        public List<Attachment> Attachments { get; } = new List<Attachment>();
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class DatasetUploadResponse
    {
        [JsonProperty("dataset")]
        public Dataset Dataset { get; set; }

        [JsonProperty("measurementDefinitions")]
        public List<MeasurementDefinitionWithId> MeasurementDefinitions { get; set; }

        [JsonProperty("propertyDefinitions")]
        public List<PropertyDefinitionWithId> PropertyDefinitions { get; set; }

        [JsonProperty("parseErrors")]
        public List<ParseError> ParseErrors { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ParseError
    {
    }

    /// <summary>
    /// A file sent with an upload; events refer to it by its reference id. The factory opens a new
    /// stream of its content each time it is called.
    /// </summary>
    public class Attachment
    {
        public Attachment(int referenceId, string name, Func<Stream> contentFactory)
        {
            ReferenceId = referenceId;
            Name = name;
            ContentFactory = contentFactory;
        }

        public int ReferenceId { get; }
        public string Name { get; }
        public Func<Stream> ContentFactory { get; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class User
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
