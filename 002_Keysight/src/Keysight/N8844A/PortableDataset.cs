/*
 * A named collection of measurement definitions, property definitions and measurements, kept in
 * ObservableCollections so bound views see additions. ToString and ToJson both give indented
 * Json.NET output of the whole dataset.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Keysight.N8844A
{
    public class PortableDataset
    {
        public string Name { get; set; }
        /// <summary>
        /// All three collections start empty, not null, so callers can add without checking;
        /// Json.NET writes each one as an array.
        /// </summary>
        public ObservableCollection<MeasurementDefinitionWithId> MeasurementDefinitions { get; set; } = new ObservableCollection<MeasurementDefinitionWithId>();
        public ObservableCollection<PropertyDefinitionWithId> PropertyDefinitions { get; set; } = new ObservableCollection<PropertyDefinitionWithId>();
        public ObservableCollection<PortableMeasurement> PortableMeasurements { get; set; } = new ObservableCollection<PortableMeasurement>();

        public override string ToString()
        {
            return ToJson();
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }

}
