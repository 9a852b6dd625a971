/*
 * Fluent builders that assemble a DatasetUploadRequest, together with an extended repository
 * client and a URL favorite record. DatasetUploadRequestFactory collects property and measurement
 * definitions in the order they are added. AddMeasurementEvents then passes those same lists to a
 * MeasurementEventsBuilder, whose AddEvent matches each positional value to a definition:
 * measurement definitions first, then property definitions. Definitions must therefore be added
 * before the events that use them, and in the order the event values will follow. The scalar,
 * waveform and constellation configuration builders each fill a configuration object and turn it
 * into the JObject stored on a definition, and ExtendedClient maps further REST paths onto its
 * base client's GET, POST and DELETE helpers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Keysight.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Keysight.N8844A
{
    /// <summary>
    /// Wraps one already parsed event and adds attachment reference ids to it.
    /// </summary>
    public class MeasurementEventBuilder
    {
        private MeasurementEvent _measurementEvent;
        private List<int> _attachmentReferences = new List<int>();
        public MeasurementEventBuilder(MeasurementEvent measurementEvent)
        {
            this._measurementEvent = measurementEvent;
        }

        public MeasurementEventBuilder WithAttachments(params int[] values)
        {
            // Calls accumulate: WithAttachments(1, 2) followed by WithAttachments(3) gives
            // references 1, 2 and 3.
            this._attachmentReferences.AddRange(values);
            return this;
        }

        public MeasurementEvent Build()
        {
            // Assigns the builder's own list rather than a copy, and returns the same event object
            // each time Build is called.
            this._measurementEvent.AttachmentReferences = this._attachmentReferences;
            return this._measurementEvent;
        }
    }


    /// <summary>
    /// Turns positional value arrays into MeasurementEvents. It keeps references to the factory's
    /// definition lists, and each AddEvent parses at once against the lists as they stand at that
    /// moment.
    /// </summary>
    public class MeasurementEventsBuilder
    {
        private readonly List<MeasurementDefinition> _measurementDefinitions;
        private readonly List<PropertyDefinition> _propertyDefinitions;
        private List<MeasurementEventBuilder> _measurementEvents = new List<MeasurementEventBuilder>();

        public MeasurementEventsBuilder(List<MeasurementDefinition> measurementDefinitions,
            List<PropertyDefinition> propertyDefinitions)
        {
            this._measurementDefinitions = measurementDefinitions;
            this._propertyDefinitions = propertyDefinitions;
        }

        public MeasurementEventBuilder AddEvent(params object[] values)
        {
            var measurementEvent = this.ParseValues(values);
            var eventBuilder = new MeasurementEventBuilder(measurementEvent);
            this._measurementEvents.Add(eventBuilder);
            return eventBuilder;
        }

        private MeasurementEvent ParseValues(object[] values)
        {
            var measurementEvent = new MeasurementEvent();

            // The index picks the definition. With 2 measurement definitions and 1 property
            // definition, values[0] and values[1] become measurements, values[2] becomes a
            // property under property definition 0, and a values[3] throws. Passing fewer values
            // than definitions is accepted, and the missing trailing ones are left out of the
            // event.
            for (var i = 0; i < values.Length; i++)
            {
                if (i < this._measurementDefinitions.Count)
                {
                    var measurement = this.ParseMeasurement(values[i], this._measurementDefinitions[i]);
                    measurementEvent.Measurements.Add(measurement);
                } else if (i < this._propertyDefinitions.Count + this._measurementDefinitions.Count)
                {
                    var property = this.ParseProperty(values[i], this._propertyDefinitions[i - this._measurementDefinitions.Count]);
                    measurementEvent.Properties.Add(property);
                } else
                {
                    throw new Exception("You're doing it wrong");
                }

            }

            return measurementEvent;
        }

        private Property ParseProperty(object value, PropertyDefinition propertyDefinition)
        {
            // Only strings are accepted, whatever the definition's PropertyType says. A value of 5
            // throws "Property value (5) was not a string", and a null value also fails this test.
            if (!(value is String))
            {
                throw new Exception("Property value (" + value + ") was not a string");
            }

            var stringValue = value as string;

            return new Property
            {
                Value = stringValue,
                PropertyDefinitionGroup = propertyDefinition.Group,
                PropertyDefinitionName = propertyDefinition.Name
            };
        }

        private Measurement ParseMeasurement(object value, MeasurementDefinition measurementDefinition)
        {
            var measurementObject = this.ParseMeasurementObject(value, measurementDefinition);

            // An empty group is turned into null, so "" and null are sent the same way.
            var group = string.IsNullOrEmpty(measurementDefinition.Group) ? null : measurementDefinition.Group;
            return new Measurement
            {
                MeasurementDefinitionName = measurementDefinition.Name,
                MeasurementDefinitionGroup = group,
                Value = measurementObject
            };
        }

        private JObject ParseMeasurementObject(object value, MeasurementDefinition measurementDefinition)
        {
            // Plain numbers are accepted only for "scalar" definitions and are widened to double,
            // so an int 7 becomes 7.0. Other numeric types, such as decimal, are not matched here.
            // A number given for a non-scalar definition matches none of the checks below and
            // throws.
            if ((value is double || value is int || value is long || value is float) && measurementDefinition.MeasurementType == "scalar")
            {
                var scalarObject = new ScalarMeasurement
                {
                    Value = Convert.ToDouble(value)
                };

                return scalarObject.ToJObject();
            }

            // Values that already know their JSON shape convert themselves, whatever the
            // definition's type.
            if (value is IMeasurementValue)
            {
                return ((IMeasurementValue)value).ToJObject();
            }

            // A JObject is passed through as it is, with no check against the definition.
            if (value is JObject)
            {
                return (JObject)value;
            }

            // A null value matches none of the checks, so value.GetType() here throws
            // NullReferenceException instead of this message.
            throw new Exception("Don't know how to handle measurement of type " + value.GetType() + " and measurement definition with measurement type " + measurementDefinition.MeasurementType);
        }

        public List<MeasurementEvent> Build()
        {
            // Each event builder's Build attaches its accumulated attachment references at this
            // point.
            return this._measurementEvents.Select(builder => builder.Build()).ToList();
        }
    }

    /// <summary>
    /// Sets only the fields whose methods are called. Unset limits and units keep
    /// ScalarConfiguration's defaults in the resulting JObject.
    /// </summary>
    public class ScalarConfigurationBuilder
    {
        private ScalarConfiguration _scalarConfiguration;

        public ScalarConfigurationBuilder()
        {
            this._scalarConfiguration = new ScalarConfiguration();
        }

        public ScalarConfigurationBuilder Units(string units)
        {
            this._scalarConfiguration.Units = units;
            return this;
        }

        public ScalarConfigurationBuilder LowerLimit(double lowerLimit)
        {
            this._scalarConfiguration.LowerLimit = lowerLimit;
            return this;
        }

        public ScalarConfigurationBuilder UpperLimit(double upperLimit)
        {
            this._scalarConfiguration.UpperLimit = upperLimit;
            return this;
        }

        public JObject Build()
        {
            return JObject.FromObject(this._scalarConfiguration);
        }
    }

    /// <summary>
    /// Follows the same pattern as the scalar builder, for the x and y axis units.
    /// </summary>
    public class WaveformConfigurationBuilder {
        private WaveformConfiguration _waveformConfiguration;

        public WaveformConfigurationBuilder() {
            this._waveformConfiguration = new WaveformConfiguration();
        }

        public WaveformConfigurationBuilder XUnits(string value) {
            this._waveformConfiguration.XUnits = value;
            return this;
        }

        public WaveformConfigurationBuilder YUnits(string value) {
            this._waveformConfiguration.YUnits = value;
            return this;
        }

        public JObject Build() {
            return JObject.FromObject(this._waveformConfiguration);
        }
    }

    public class ConstellationConfigurationBuilder
    {
        private ConstellationConfiguration _constellationConfiguration;

        public ConstellationConfigurationBuilder()
        {
            this._constellationConfiguration = new ConstellationConfiguration();
        }

        /// <summary>
        /// Centers are appended in call order. The index and symbol are stored as given, with no
        /// check for duplicates.
        /// </summary>
        public ConstellationConfigurationBuilder AddCenter(double x, double y, int centerIndex, string symbol)
        {
            this._constellationConfiguration.Centers.Add(new ConstellationCenter
            {
                X = x,
                Y = y,
                Index = centerIndex,
                Symbol = symbol
            });
            return this;
        }

        public ConstellationConfigurationBuilder ValidDistance(double validDistance)
        {
            this._constellationConfiguration.ValidDistance = validDistance;
            return this;
        }

        public JObject Build()
        {
            return JObject.FromObject(this._constellationConfiguration);
        }
    }

    /// <summary>
    /// Every Add method changes the same DatasetUploadRequest and returns this for chaining. Build
    /// returns that object itself, so later Add calls still change it.
    /// </summary>
    public class DatasetUploadRequestFactory
    {
        private DatasetUploadRequest _request;

        public DatasetUploadRequestFactory(string datasetName)
        {
            this._request = new DatasetUploadRequest
            {
                DatasetName = datasetName,
                PropertyDefinitions = new List<PropertyDefinition>(),
                MeasurementDefinitions = new List<MeasurementDefinition>(),
                MeasurementEvents = new List<MeasurementEvent>(),
            };
        }

        public DatasetUploadRequestFactory AddPropertyDefinition(string name, PropertyType propertyType, string group = null)
        {
            var propertyDefinition = new PropertyDefinition
            {
                Name = name,
                PropertyType = propertyType,
                Group = group
            };

            this._request.PropertyDefinitions.Add(propertyDefinition);

            return this;
        }

        /// <summary>
        /// Values can be scalars, double's etc, Keysight.N8844A.IMeasurementValue types and Strings for Properties
        /// </summary>
        public DatasetUploadRequestFactory AddMeasurementEvents(Action<MeasurementEventsBuilder> addAction)
        {
            // The builder reads the same lists the request holds, so only definitions added before
            // this call are matched, and definitions added later change nothing in events already
            // parsed. Each call appends its events after those from earlier calls.
            var builder = new MeasurementEventsBuilder(this._request.MeasurementDefinitions,
                this._request.PropertyDefinitions);
            addAction(builder);
            var measurementEvents = builder.Build();
            this._request.MeasurementEvents.AddRange(measurementEvents);
            return this;
        }

        public DatasetUploadRequestFactory AddAttachment(int referenceId, string name, string content)
        {
            // The content is captured as a string, and each call of the delegate returns a new
            // UTF-8 MemoryStream, so the attachment can be read more than once.
            var attachment = new Attachment(referenceId, name, () =>
            {
                return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(content));
            });
            this._request.Attachments.Add(attachment);
            return this;
        }

        public DatasetUploadRequestFactory AddConstellationMeasurementDefinition(string name, string group = null)
        {
            // The no-op action leaves the configuration at the builder's defaults: no centers and
            // no valid distance set.
            Action<ConstellationConfigurationBuilder> action = (Configuration) =>
            {

            };

            return this.AddConstellationMeasurementDefinition(name, action, group);
        }

        public DatasetUploadRequestFactory AddConstellationMeasurementDefinition(string name, Action<ConstellationConfigurationBuilder> configurationAction, string group = null)
        {
            var builder = new ConstellationConfigurationBuilder();
            configurationAction(builder);

            var measurementDefinition = new MeasurementDefinition
            {
                Name = name,
                Group = group,
                MeasurementType = "constellation",
                Configuration = builder.Build()
            };
            this._request.MeasurementDefinitions.Add(measurementDefinition);

            return this;
        }

        public DatasetUploadRequestFactory AddWaveformMeasurementDefinition(string name, string group = null) {
            Action<WaveformConfigurationBuilder> action = (Configuration) =>
            {

            };

            return this.AddWaveformMeasurementDefinition(name, action, group);
        }

        public DatasetUploadRequestFactory AddWaveformMeasurementDefinition(string name, Action<WaveformConfigurationBuilder> waveformConfigurationAction, string group = null) {
            var builder = new WaveformConfigurationBuilder();
            waveformConfigurationAction(builder);

            var measurementDefinition = new MeasurementDefinition {
                Name = name,
                Group = group,
                MeasurementType = "waveform",
                Configuration = builder.Build()
            };
            this._request.MeasurementDefinitions.Add(measurementDefinition);

            return this;
        }

        /// <summary>
        /// Registered with the "waveform" measurement type and an empty configuration object, with
        /// no axis units.
        /// </summary>
        public DatasetUploadRequestFactory AddEyeMeasurementDefinition(string name, string group = null) {
            var measurementDefinition = new MeasurementDefinition {
                Name = name,
                Group = group,
                MeasurementType = "waveform",
                Configuration = new JObject()
            };
            this._request.MeasurementDefinitions.Add(measurementDefinition);

            return this;
        }

        public DatasetUploadRequestFactory AddScalarMeasurementDefinition(string name, string group = null)
        {
            Action<ScalarConfigurationBuilder> action = (Configuration) =>
            {

            };

            return this.AddScalarMeasurementDefinition(name, action, group);
        }

        /// <summary>
        /// The configuration action runs on a fresh builder before the definition is made.
        /// Definitions are appended, so adding the same name twice gives two entries and shifts the
        /// positions AddEvent uses.
        /// </summary>
        public DatasetUploadRequestFactory AddScalarMeasurementDefinition(string name, Action<ScalarConfigurationBuilder> scalarConfigurationAction, string group = null)
        {
            var builder = new ScalarConfigurationBuilder();
            scalarConfigurationAction(builder);

            var measurementDefinition = new MeasurementDefinition
            {
                Name = name,
                Group = group,
                MeasurementType = "scalar",
                Configuration = builder.Build()
            };
            this._request.MeasurementDefinitions.Add(measurementDefinition);

            return this;
        }

        /// <summary>
        /// Returns the factory's request object itself, not a copy.
        /// </summary>
        public DatasetUploadRequest Build()
        {
            return this._request;
        }
    }


    /// <summary>
    /// Each method builds a relative path that the base client appends to the base URL. The method
    /// uses a typed helper when a body comes back and an empty helper when only the status matters.
    /// </summary>
    [Obsolete]
    public class ExtendedClient : MeasurementRepositoryClient {
        public ExtendedClient(string baseUrl) : base(baseUrl, null) {

        }

        public Task<List<LegacyAttachment>> GetAttachmentsAsync(int measurementId, CancellationToken? cancellationToken = null)
        {
            var path = $"attachments/{measurementId}/info-list";
            return this.BasicGet<List<LegacyAttachment>>(path, cancellationToken);
        }

        public Task<UrlFavorites> GetFavoriteUrl(long id, CancellationToken? cancellationToken = null) {
            // Ids above int.MaxValue do not survive this cast, whereas ExportDatasetAsync puts its
            // long id into the path as it is.
            var path = $"url-favorites/{(int)id}";
            return base.BasicGet<UrlFavorites>(path, cancellationToken, null);
        }

        public Task<UrlFavorites> AddAnUrl(UrlFavorites urlFavorite, CancellationToken? cancellationToken = null) {
            string path = "url-favorites";
            return this.BasicPost<UrlFavorites>(path, cancellationToken, urlFavorite);
        }

        public Task<ObservableCollection<Dictionary<string, ObservableCollection<MeasurementDefinitionWithId>>>> GetGroupedMeasurementDefinitionsAsync(int datasetId, CancellationToken? cancellationToken = null)
        {
            var path = $"datasets/{datasetId}/measurement-definitions/group";
            return this.BasicGet<ObservableCollection<Dictionary<string, ObservableCollection<MeasurementDefinitionWithId>>>>(path, cancellationToken);
        }

        public Task<Dataset> ImportDatasetAsync(PortableDataset portableDataset, CancellationToken? cancellationToken = null)
        {
            var path = "datasets/portable";
            return this.BasicPost<Dataset>(path, cancellationToken, portableDataset);
        }

        public Task MergeDatasetsAsync(DatasetMergePair datasetMergePair, CancellationToken? cancellationToken = null)
        {
            string path = ("datasets/merge");
            // Success is a 200 or a 204, and any response body is ignored.
            return this.EmptyPost(path, cancellationToken, datasetMergePair);
        }

        public Task<PortableDataset> ExportDatasetAsync(long datasetId, CancellationToken? cancellationToken = null)
        {
            var path = $"datasets/portable/{datasetId}";
            return this.BasicGet<PortableDataset>(path, cancellationToken);
        }

        public Task<ObservableCollection<MeasurementWithId>> GetAllMeasurementsAsync(int datasetId, CancellationToken? cancellationToken = null)
        {
            var path = $"datasets/{datasetId}/measurements";
            return this.BasicGet<ObservableCollection<MeasurementWithId>>(path, cancellationToken);
        }

        public Task<ObservableCollection<LegacyAttachment>> GetAllAttachments(CancellationToken? cancellationToken = null)
        {
            var path = "attachments/all-info";
            return this.BasicGet<ObservableCollection<LegacyAttachment>>(path, cancellationToken);
        }

        public Task DetachAllAttachmentsFromAMeasurement(int measurementId, CancellationToken? cancellationToken = null)
        {
            var path = $"attachments/{measurementId}/detach";
            // Both detach and delete use HTTP DELETE with no body; only the path differs.
            return this.EmptyDelete(path, cancellationToken);
        }

        public Task DeleteAttachmentAsync(int attachmentId, CancellationToken? cancellationToken = null)
        {
            var path = $"attachments/{attachmentId}/delete";
            return this.EmptyDelete(path, cancellationToken);
        }
    }


    public class UrlFavorites {
        public UrlFavorites() {
        }

        /// <summary>
        /// A null Id is left out of the JSON, so a favorite without an id is posted with no id
        /// field.
        /// </summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Id {
            get;
            set;
        }

        public string Url {
            get;
            set;
        }

        public string Configuration {
            get;
            set;
        }

        public DateTime? TimeStamp {
            get;
            set;
        }

        /// <summary>
        /// Returns true when there is no timestamp or when it is strictly earlier than expireTime.
        /// A timestamp equal to expireTime is not expired.
        /// </summary>
        public bool IsExpired(DateTime expireTime) {
            return !this.TimeStamp.HasValue || this.TimeStamp.Value < expireTime;
        }

        public string ToJson() {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns indented JSON of all four properties, with Id omitted when it is null.
        /// </summary>
        public override string ToString() {
            return this.ToJson();
        }
    }
}
