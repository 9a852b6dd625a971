// Stand-in for the measurement repository server (see RepositoryServer.cs): its one in-memory store.
using Keysight.KS6800A;
using Keysight.N8844A;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeasurementRepositoryServer
{
    public class StoredDataset
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<FieldDefinition> Fields { get; } = new List<FieldDefinition>();
        public List<StoredEvent> Events { get; } = new List<StoredEvent>();
    }

    /// <summary>
    /// The values of one event by field name, and the id of each of its measurements.
    /// </summary>
    public class StoredEvent
    {
        public Dictionary<string, JToken> Values { get; } = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, int> MeasurementIds { get; } = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    }

    public class StoredAttachment
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public byte[] Content { get; set; }
        public HashSet<int> MeasurementIds { get; } = new HashSet<int>();
    }

    /// <summary>
    /// Datasets get ids in creation order and field definitions in first-seen order; names match
    /// without regard to case. Callers lock the store around each use.
    /// </summary>
    public class RepositoryStore
    {
        private static readonly Dictionary<PropertyType, string> FieldTypeOfProperty = new Dictionary<PropertyType, string>
        {
            { PropertyType.Boolean, "bool" }, { PropertyType.DateTime, "timestamp" }, { PropertyType.Decimal, "double" },
            { PropertyType.Integer, "int32" }, { PropertyType.Text, "string8" }, { PropertyType.Version, "version" }
        };

        private readonly Dictionary<string, int> _fieldIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private int _nextDatasetId = 1;
        private int _nextMeasurementId = 1;

        public List<StoredDataset> Datasets { get; } = new List<StoredDataset>();
        public List<StoredAttachment> Attachments { get; } = new List<StoredAttachment>();
        public List<UrlFavorites> Favorites { get; } = new List<UrlFavorites>();
        public int NextAttachmentId { get; set; } = 1;

        public StoredDataset Find(string name)
        {
            return Datasets.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public StoredDataset Find(long id)
        {
            return Datasets.FirstOrDefault(d => d.Id == id);
        }

        public int FieldId(string fieldName)
        {
            if (!_fieldIds.TryGetValue(fieldName, out int id))
            {
                id = _fieldIds.Count + 1;
                _fieldIds[fieldName] = id;
            }
            return id;
        }

        public StoredDataset Create(string name)
        {
            var dataset = new StoredDataset { Id = _nextDatasetId++, Name = name };
            Datasets.Add(dataset);
            return dataset;
        }

        /// <summary>
        /// Creates the dataset or adds to it: fields not yet defined, then one stored event per
        /// event of the request.
        /// </summary>
        public StoredDataset Upload(Keysight.KS6800A.DatasetUploadRequest request)
        {
            var dataset = Find(request.DatasetName) ?? Create(request.DatasetName);
            foreach (var field in request.FieldDefinitions ?? new List<FieldDefinition>())
            {
                FieldId(field.Name);
                if (FindField(dataset, field.Name) == null)
                {
                    dataset.Fields.Add(field);
                }
            }
            foreach (var measurementEvent in request.MeasurementEvents ?? new List<Keysight.KS6800A.MeasurementEvent>())
            {
                var stored = new StoredEvent();
                foreach (var fieldValue in measurementEvent.FieldValues)
                {
                    stored.Values[fieldValue.FieldName] = fieldValue.Value;
                    if (FindField(dataset, fieldValue.FieldName)?.IsMeasurement == true)
                    {
                        stored.MeasurementIds[fieldValue.FieldName] = _nextMeasurementId++;
                    }
                }
                dataset.Events.Add(stored);
            }
            return dataset;
        }

        public static FieldDefinition FindField(StoredDataset dataset, string fieldName)
        {
            return dataset.Fields.FirstOrDefault(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The legacy request in the dataframe form: "group:name" field names, each part escaped.
        /// </summary>
        public static Keysight.KS6800A.DatasetUploadRequest FromLegacy(Keysight.N8844A.DatasetUploadRequest request)
        {
            var fields = request.MeasurementDefinitions.Select(d => new FieldDefinition
            {
                Name = FieldName(d.Group, d.Name),
                FieldType = d.MeasurementType == "scalar" ? "double" : d.MeasurementType,
                IsMeasurement = true,
                Configuration = d.Configuration
            }).Concat(request.PropertyDefinitions.Select(d => new FieldDefinition
            {
                Name = FieldName(d.Group, d.Name),
                FieldType = FieldTypeOfProperty[d.PropertyType],
                Configuration = new JObject()
            }));
            var events = request.MeasurementEvents.Select(e => new Keysight.KS6800A.MeasurementEvent
            {
                FieldValues = e.Measurements.Select(m => new FieldValue { FieldName = FieldName(m.MeasurementDefinitionGroup, m.MeasurementDefinitionName), Value = m.Value["value"] ?? m.Value })
                    .Concat(e.Properties.Select(p => new FieldValue { FieldName = FieldName(p.PropertyDefinitionGroup, p.PropertyDefinitionName), Value = p.Value })).ToList()
            });
            return new Keysight.KS6800A.DatasetUploadRequest { DatasetName = request.DatasetName, FieldDefinitions = fields.ToList(), MeasurementEvents = events.ToList() };
        }

        public static string FieldName(string group, string name)
        {
            return string.IsNullOrWhiteSpace(group) ? Uri.EscapeDataString(name) : Uri.EscapeDataString(group) + ":" + Uri.EscapeDataString(name);
        }

        public static (string Group, string Name) SplitFieldName(string fieldName)
        {
            int split = fieldName.IndexOf(':');
            return split < 0 ? (null, Uri.UnescapeDataString(fieldName))
                : (Uri.UnescapeDataString(fieldName.Substring(0, split)), Uri.UnescapeDataString(fieldName.Substring(split + 1)));
        }

        public Keysight.N8844A.Dataset Legacy(StoredDataset dataset)
        {
            return new Keysight.N8844A.Dataset { Id = dataset.Id, Name = dataset.Name };
        }

        public List<MeasurementDefinitionWithId> MeasurementDefinitions(StoredDataset dataset)
        {
            return dataset.Fields.Where(f => f.IsMeasurement).Select(f => new MeasurementDefinitionWithId
            {
                Id = FieldId(f.Name),
                Group = SplitFieldName(f.Name).Group,
                Name = SplitFieldName(f.Name).Name,
                MeasurementType = f.FieldType == "double" ? "scalar" : f.FieldType,
                Configuration = f.Configuration,
                ReferenceInformation = string.Empty
            }).ToList();
        }

        public List<PropertyDefinitionWithId> PropertyDefinitions(StoredDataset dataset)
        {
            return dataset.Fields.Where(f => !f.IsMeasurement).Select(f => new PropertyDefinitionWithId
            {
                Id = FieldId(f.Name),
                Group = SplitFieldName(f.Name).Group,
                Name = SplitFieldName(f.Name).Name,
                PropertyType = FieldTypeOfProperty.FirstOrDefault(p => p.Value == f.FieldType).Key,
                ReferenceInformation = string.Empty
            }).ToList();
        }

        /// <summary>
        /// A stored scalar is a bare number; its legacy value is the object that holds it under "value".
        /// </summary>
        public static JObject MeasurementValue(JToken value)
        {
            return value as JObject ?? new JObject { { "value", value } };
        }

        public IEnumerable<MeasurementWithId> Measurements(StoredDataset dataset)
        {
            return dataset.Events.SelectMany(e => e.MeasurementIds.Select(m => new MeasurementWithId
            {
                Id = m.Value,
                MeasurementDefinitionGroup = SplitFieldName(m.Key).Group,
                MeasurementDefinitionName = SplitFieldName(m.Key).Name,
                Value = MeasurementValue(e.Values[m.Key])
            }));
        }

        public PortableDataset Export(StoredDataset dataset)
        {
            var portable = new PortableDataset { Name = dataset.Name };
            MeasurementDefinitions(dataset).ForEach(portable.MeasurementDefinitions.Add);
            PropertyDefinitions(dataset).ForEach(portable.PropertyDefinitions.Add);
            foreach (var storedEvent in dataset.Events)
            {
                var properties = storedEvent.Values.Where(v => FindField(dataset, v.Key)?.IsMeasurement == false).Select(v => new PortableProperty
                {
                    Group = SplitFieldName(v.Key).Group,
                    Name = SplitFieldName(v.Key).Name,
                    Value = v.Value.ToString()
                });
                foreach (var measurement in storedEvent.MeasurementIds.Keys)
                {
                    var portableMeasurement = new PortableMeasurement
                    {
                        MeasurementDefinitionName = SplitFieldName(measurement).Name,
                        Properties = new System.Collections.ObjectModel.ObservableCollection<PortableProperty>(properties)
                    };
                    portableMeasurement.Value.Add(MeasurementValue(storedEvent.Values[measurement]));
                    portable.PortableMeasurements.Add(portableMeasurement);
                }
            }
            return portable;
        }

        /// <summary>
        /// One event per value of each portable measurement, with the measurement's properties.
        /// </summary>
        public StoredDataset Import(PortableDataset portable)
        {
            var request = new Keysight.N8844A.DatasetUploadRequest
            {
                DatasetName = portable.Name,
                MeasurementDefinitions = portable.MeasurementDefinitions.Cast<MeasurementDefinition>().ToList(),
                PropertyDefinitions = portable.PropertyDefinitions.Cast<PropertyDefinition>().ToList(),
                MeasurementEvents = new List<Keysight.N8844A.MeasurementEvent>()
            };
            foreach (var portableMeasurement in portable.PortableMeasurements)
            {
                var definition = portable.MeasurementDefinitions.First(d => d.Name == portableMeasurement.MeasurementDefinitionName);
                foreach (var value in portableMeasurement.Value)
                {
                    var measurementEvent = new Keysight.N8844A.MeasurementEvent();
                    measurementEvent.Measurements.Add(new Measurement { MeasurementDefinitionGroup = definition.Group, MeasurementDefinitionName = definition.Name, Value = value });
                    measurementEvent.Properties.AddRange((portableMeasurement.Properties ?? new System.Collections.ObjectModel.ObservableCollection<PortableProperty>())
                        .Select(p => new Property { PropertyDefinitionGroup = p.Group, PropertyDefinitionName = p.Name, Value = p.Value }));
                    request.MeasurementEvents.Add(measurementEvent);
                }
            }
            return Upload(FromLegacy(request));
        }

        /// <summary>
        /// Moves the events of one dataset into the other and drops it. A field paired with a
        /// destination field is stored under that field, taking over its configuration where the
        /// pair says so; any other field is carried over as it is.
        /// </summary>
        public void Merge(StoredDataset source, StoredDataset destination, DatasetMergePair pair)
        {
            var targetNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var field in source.Fields)
            {
                int id = FieldId(field.Name);
                var measurementPair = pair.MeasurementTypeMergePairs?.FirstOrDefault(p => p.MeasurementTypeToMergeId == id);
                var propertyPair = pair.PropertyTypeMergePairs?.FirstOrDefault(p => p.PropertyTypeToMergeId == id);
                long? destinationId = field.IsMeasurement ? measurementPair?.DestinationMeasurementTypeId : propertyPair?.DestinationPropertyTypeId;
                bool overwrite = field.IsMeasurement ? measurementPair?.SourceMetadataOverwritesDestination == true : propertyPair?.SourceMetadataOverwritesDestination == true;
                var target = destination.Fields.FirstOrDefault(f => destinationId != null && FieldId(f.Name) == destinationId);
                if (target == null)
                {
                    target = FindField(destination, field.Name);
                    if (target == null)
                    {
                        destination.Fields.Add(field);
                        target = field;
                    }
                }
                else if (overwrite)
                {
                    target.Configuration = field.Configuration;
                }
                targetNames[field.Name] = target.Name;
            }
            foreach (var storedEvent in source.Events)
            {
                var moved = new StoredEvent();
                foreach (var value in storedEvent.Values)
                {
                    moved.Values[targetNames.GetValueOrDefault(value.Key, value.Key)] = value.Value;
                }
                foreach (var measurement in storedEvent.MeasurementIds)
                {
                    moved.MeasurementIds[targetNames.GetValueOrDefault(measurement.Key, measurement.Key)] = measurement.Value;
                }
                destination.Events.Add(moved);
            }
            Datasets.Remove(source);
        }
    }
}
