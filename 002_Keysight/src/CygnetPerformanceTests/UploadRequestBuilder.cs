/*
 * Collects property values and scalar measurements for one named dataset and turns them into a
 * DatasetUploadRequest. Each Record call adds a value, and it adds a definition only the first
 * time its group and name pair appears, so repeated names share one definition while every value
 * is kept in call order. The typed property methods only choose a PropertyType and render the
 * value as text before passing it to the shared private recorder. Build copies the definition
 * dictionaries into new lists but passes the value lists themselves, so values recorded after
 * Build also appear in that request's single event.
 */
using System.Collections.Generic;
using System.Globalization;
using Keysight.N8844A;
using System.Linq;
using System;

namespace CygnetPerformanceTests
{
    public class UploadRequestBuilder
    {
        private string _datasetName;

        /// <summary>
        /// Definitions are keyed by group and name, so two groups sharing a name get one definition
        /// entry each.
        /// </summary>
        private Dictionary<(string, string), MeasurementDefinition> _measurementDefinitions = new Dictionary<(string, string), MeasurementDefinition>();
        /// <summary>
        /// Keyed the same way as the measurement definitions: one entry per group and name pair. A
        /// null group, which every overload without a group passes, is its own key and is distinct
        /// from an empty string.
        /// </summary>
        private Dictionary<(string, string), PropertyDefinition> _propertyDefinitions = new Dictionary<(string, string), PropertyDefinition>();

        /// <summary>
        /// Holds every recorded measurement, duplicates included, in call order. Build puts this
        /// list itself into the event, not a copy.
        /// </summary>
        private List<Measurement> _measurements = new List<Measurement>();
        /// <summary>
        /// Holds property values in call order. Like the measurement list, Build passes it by
        /// reference.
        /// </summary>
        private List<Property> _properties = new List<Property>();

        public UploadRequestBuilder(string datasetName)
        {
            _datasetName = datasetName;
        }

        /// <summary>
        /// Every call adds a property value, but a definition is stored only the first time a group
        /// and name are seen.
        /// </summary>
        private void RecordProperty(string group, string name, PropertyType type, string value) {
            // The definition is built before the lookup so that its group and name can form the
            // key. When the key already exists, this object is dropped and only its name and group
            // are reused for the value.
            var propertyDefinition = new PropertyDefinition {
                Name = name,
                Group = group,
                PropertyType = type,
            };
            // First definition wins: a later call with the same group and name but a different type
            // keeps the original definition.
            if (!this._propertyDefinitions.ContainsKey((propertyDefinition.Group, propertyDefinition.Name)))
            {
                this._propertyDefinitions[(propertyDefinition.Group, propertyDefinition.Name)] = propertyDefinition;
            }

            // The value carries only the definition's name and group, so it is tied to whichever
            // definition was stored first under that key.
            this._properties.Add(new Property {
                PropertyDefinitionName = propertyDefinition.Name,
                PropertyDefinitionGroup = propertyDefinition.Group,
                Value = value,
            });
        }

        /// <summary>
        /// Like every overload without a group, this files the value under a null group. It
        /// therefore shares a definition with other group-less records of the same name, whatever
        /// their type.
        /// </summary>
        public void RecordTextProperty(string propertyName, string value)
        {
            this.RecordTextProperty(null, propertyName, value);
        }

        public void RecordTextProperty(string propertyGroup, string propertyName, string value) {
            this.RecordProperty(propertyGroup, propertyName, PropertyType.Text, value);
        }


        public void RecordBooleanProperty(string propertyName, bool value) {
            this.RecordBooleanProperty(null, propertyName, value);
        }
        public void RecordBooleanProperty(string propertyGroup, string propertyName, bool value)
        {
            // bool.ToString gives "True" or "False", with a capital first letter.
            this.RecordProperty(propertyGroup, propertyName, PropertyType.Boolean, value.ToString());
        }

        public void RecordIntegerProperty(string propertyName, int value)
        {
            this.RecordIntegerProperty(null, propertyName, value);
        }

        public void RecordIntegerProperty(string propertyGroup, string propertyName, int value)
        {
            // The parameterless int.ToString formats with the current culture, unlike the decimal
            // overload's invariant culture.
            this.RecordProperty(propertyGroup, propertyName, PropertyType.Integer, value.ToString());
        }


        public void RecordDecimalProperty(string propertyName, double value)
        {
            this.RecordDecimalProperty(null, propertyName, value);
        }

        /// <summary>
        /// The value is formatted with the invariant culture, so the decimal separator is a point on
        /// every machine.
        /// </summary>
        public void RecordDecimalProperty(string propertyGroup, string propertyName, double value)
        {
            this.RecordProperty(propertyGroup, propertyName, PropertyType.Decimal, value.ToString(CultureInfo.InvariantCulture));
        }


        public void RecordDatetimeProperty(string propertyName, DateTime value)
        {
            this.RecordDatetimeProperty(null, propertyName, value);
        }

        /// <summary>
        /// The round-trip format ("o", ISO 8601) gives the same text on every machine.
        /// </summary>
        public void RecordDatetimeProperty(string propertyGroup, string propertyName, DateTime value)
        {
            this.RecordProperty(propertyGroup, propertyName, PropertyType.DateTime, value.ToString("o"));
        }


        public void RecordVersionProperty(string propertyName, Version value)
        {
            this.RecordVersionProperty(null, propertyName, value);
        }

        public void RecordVersionProperty(string propertyGroup, string propertyName, Version value)
        {
            this.RecordProperty(propertyGroup, propertyName, PropertyType.Version, value.ToString());
        }


        public void RecordScalarMeasurement(string name, double? lowerLimit, double? upperLimit, string units, double value)
        {
            this.RecordScalarMeasurement(null, name, lowerLimit, upperLimit, units, value);
        }
        public void RecordScalarMeasurement(string groupName, string name, double? lowerLimit, double? upperLimit, string units, double value)
        {
            // The definition, with its limits and units turned into a JObject through
            // ScalarConfiguration, is built on every call, even when an existing entry means it is
            // discarded.
            var measurementDefinition = new MeasurementDefinition
            {
                Group = groupName,
                Name = name,
                MeasurementType = "scalar",
                Configuration = new ScalarConfiguration
                {
                    LowerLimit = lowerLimit,
                    UpperLimit = upperLimit,
                    Units = units
                }.ToJObject()
            };
            // Limits and units from the first call for a group and name are kept; later calls with
            // other limits only add values.
            if (!this._measurementDefinitions.ContainsKey((measurementDefinition.Group, measurementDefinition.Name)))
            {
                this._measurementDefinitions[(measurementDefinition.Group, measurementDefinition.Name)] = measurementDefinition;
            }

            // Every call adds a value, including repeats of the same name, and each value is
            // wrapped as a ScalarMeasurement JObject.
            this._measurements.Add(new Measurement
            {
                MeasurementDefinitionGroup = measurementDefinition.Group,
                MeasurementDefinitionName = measurementDefinition.Name,
                Value = new ScalarMeasurement {
                    Value = value
                }.ToJObject()
            });
        }

        public DatasetUploadRequest Build() {
            // All values go into one MeasurementEvent. Calling Build twice gives two requests that
            // share the same value lists.
            return new DatasetUploadRequest
            {
                DatasetName = this._datasetName,
                MeasurementDefinitions = this._measurementDefinitions.Values.ToList(),
                PropertyDefinitions = this._propertyDefinitions.Values.ToList(),
                MeasurementEvents = new List<MeasurementEvent>
                {
                    new MeasurementEvent
                    {
                        Measurements = this._measurements,
                        Properties = this._properties
                    }
                }
            };
        }
    }
}
