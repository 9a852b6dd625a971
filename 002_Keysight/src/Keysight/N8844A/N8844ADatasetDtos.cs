/*
 * Plain data objects for attachments and dataset merges, serialized with Json.NET. Each ToString
 * returns the same indented JSON as ToJson, so printing one serializes the whole object, including
 * any merge pair lists.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Keysight.N8844A
{
    public class LegacyAttachment
    {
        /// <summary>
        /// A null Id is left out of the JSON entirely, not written as null.
        /// </summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }
        public long Size { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        public override string ToString() { return ToJson(); }
    }

    public class DatasetMergePair
    {
        public long DatasetToMergeId { get; set; }
        public long DestinationDatasetId { get; set; }
        /// <summary>
        /// The lists have no initializer, so they stay null unless set or deserialized, and then
        /// serialize as null.
        /// </summary>
        public List<MeasurementTypeMergePair> MeasurementTypeMergePairs { get; set; }
        public List<PropertyTypeMergePair> PropertyTypeMergePairs { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        public override string ToString() { return ToJson(); }
    }

    public class MeasurementTypeMergePair
    {
        public long MeasurementTypeToMergeId { get; set; }
        /// <summary>
        /// The destination id is nullable, unlike the source id, so it can be absent; null is
        /// written as an explicit JSON null.
        /// </summary>
        public long? DestinationMeasurementTypeId { get; set; }
        public bool SourceMetadataOverwritesDestination { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        public override string ToString() { return ToJson(); }
    }

    public class PropertyTypeMergePair
    {
        public long PropertyTypeToMergeId { get; set; }
        public long? DestinationPropertyTypeId { get; set; }
        public bool SourceMetadataOverwritesDestination { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        public override string ToString() { return ToJson(); }
    }
}
