/*
 * JSON data objects for statistics, density estimates, datasets and properties, serialized with
 * Json.NET. Classes marked OptIn serialize only members carrying a JsonProperty attribute, under
 * the camel-case names given. Explanation has no attributes, so all of its public properties use
 * their C# names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Keysight.N8844A
{
    /// <summary>
    /// Count and OutlierCount are integers; the spread and the quantile values are doubles.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BaseStats
    {
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("outlierCount")]
        public int OutlierCount { get; set; }

        [JsonProperty("standardDeviation")]
        public double StandardDeviation { get; set; }

        [JsonProperty("minimum")]
        public double Minimum { get; set; }

        [JsonProperty("lowerQuantile")]
        public double LowerQuantile { get; set; }

        [JsonProperty("mean")]
        public double Mean { get; set; }

        [JsonProperty("median")]
        public double Median { get; set; }

        [JsonProperty("upperQuantile")]
        public double UpperQuantile { get; set; }

        [JsonProperty("maximum")]
        public double Maximum { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Point
    {
        [JsonProperty("x")]
        public double X { get; set; }

        [JsonProperty("y")]
        public double Y { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class KernelDensityEstimate
    {
        /// <summary>
        /// Points is not initialized, so it stays null unless set or present in the JSON.
        /// </summary>
        [JsonProperty("points")]
        public List<Point> Points { get; set; }
        
        [JsonProperty("baseStats")]
        public BaseStats BaseStats { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Baseline
    {
        [JsonProperty("kde")]
        public KernelDensityEstimate Kde { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Dataset
    {
        /// <summary>
        /// Id and Precomputed are non-nullable, so they are always written. In the client, Id comes
        /// from the local name cache, where -1 means the name was never cached.
        /// </summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty("precomputed", NullValueHandling = NullValueHandling.Ignore)]
        public bool Precomputed { get; set; }
    }

    /**
     * Summary statistics about a dataset.
     */
    [JsonObject(MemberSerialization.OptIn)]
    public class DatasetStatistics
    {
        /// <summary>
        /// AllowNull means each of these keys must be present in incoming JSON, though its value
        /// may be null.
        /// </summary>
        [JsonProperty("measurementCount", Required = Required.AllowNull)]
        public int MeasurementCount { get; set; }

        /// <summary>
        /// Json.NET writes the int keys of these dictionaries as JSON property name strings and
        /// parses them back to int when reading.
        /// </summary>
        [JsonProperty("measurementDefinitionCounts", Required = Required.AllowNull)]
        public Dictionary<int, int> MeasurementDefinitionCounts { get; set; }

        [JsonProperty("samplePropertyValues", Required = Required.AllowNull)]
        public Dictionary<int, string[]> SamplePropertyValues { get; set; }
    }

    public class Explanation
    {
        /// <summary>
        /// Without JsonProperty attributes these are serialized under their C# names, such as
        /// "IsRange".
        /// </summary>
        public bool IsRange { get; set; }
        public double FitnessScore { get; set; }
        public int PropertyDefinitionId { get; set; }
        public string Value { get; set; }
        public string MinimumValue { get; set; }
        public string MaximumValue { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Property
    {
        /// <summary>
        /// A null member is left out of the written JSON, so a property without a group serializes
        /// with no group key.
        /// </summary>
        [JsonProperty("propertyDefinitionName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PropertyDefinitionName { get; set; }

        [JsonProperty("propertyDefinitionGroup", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PropertyDefinitionGroup { get; set; }

        [JsonProperty("value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }
    }
}
