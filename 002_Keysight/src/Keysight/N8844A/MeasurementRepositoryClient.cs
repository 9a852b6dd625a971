/*
 * Presents a dataframe database client through the older measurement-repository API. Datasets and
 * field definitions are read through DataframeDbClient and converted into legacy Dataset,
 * MeasurementDefinitionWithId and PropertyDefinitionWithId objects. Legacy callers use integer
 * ids, which the remote side does not supply, so two Cache instances mint ids locally the first
 * time each name is seen. An id lookup that misses reloads the dataset list or the dataset's field
 * metadata and retries once. Group and name travel as one field name, built from the escaped
 * group, a colon and the escaped name. Version, current user and uploads with attachments still go
 * through the inherited HTTP helpers.
 */
using Keysight.KS6800A;

using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Keysight.N8844A
{
    /// <summary>
    /// Hands out small local integer ids for names, matched lowercased; an id is never reused or
    /// removed for the life of the cache.
    /// </summary>
    class Cache
    {
        public string GetNameFromId(int id)
        {
            string name = null;
            // An unknown id gives null, which the client's id-to-name lookups treat as a cache
            // miss.
            if(_idsToNames.TryGetValue(id, out name))
            {
                return name;
            }
            return null;
        }

        public int GetIdFromName(string name)
        {
            int id = -1;
            // A name that was never added gives -1; a null name throws on ToLower.
            if(_namesToIds.TryGetValue(name.ToLower(), out id))
            {
                return id;
            }
            return -1;
        }

        public void Add(string name)
        {
            var key = name.ToLower();
            // A repeated name is ignored, so the id handed out first stays fixed and the casing
            // stored first is kept.
            if(_namesToIds.ContainsKey(key))
            {
                return;
            }
            var id = idCounter++;
            _idsToNames[id] = name;
            _namesToIds[key] = id;
        }

        /// <summary>
        /// Keys are lowercased, so "Gain" and "gain" share one id; _idsToNames keeps the spelling
        /// of the first Add.
        /// </summary>
        Dictionary<string, int> _namesToIds = new Dictionary<string, int>();
        Dictionary<int, string> _idsToNames = new Dictionary<int, string>();
        /// <summary>
        /// Ids start at 1, so the -1 returned for an unknown name never matches a real id. Ids
        /// follow the order in which names are first added, so separate client instances can give
        /// one dataset different ids.
        /// </summary>
        int idCounter = 1;
    }

    [Obsolete]
    public class MeasurementRepositoryClient : Keysight.Client.KeysightHttpClient
    {
        DataframeDbClient _dfdbClient;
        Cache _datasetsCache = new Cache();
        /// <summary>
        /// One field cache serves every dataset: a field name that appears in two datasets gets a
        /// single id, and no two field names share an id within this client.
        /// </summary>
        Cache _fieldDefinitionsCache = new Cache();

        /// <summary>
        /// The inherited HTTP helpers use the base URL joined with "api", while the dataframe
        /// client gets the base URL unchanged.
        /// </summary>
        public MeasurementRepositoryClient(string baseUrl, string proxyUrl = null)
            : base(Client.KeysightHttpClient.Join(baseUrl, "api"), proxyUrl)
        {
            _dfdbClient = new DataframeDbClient(baseUrl, proxyUrl);
        }

        string ReplaceLocalHost(string url)
        {
            var uriBuilder = new UriBuilder(BaseUrl);
            var newUrl = new UriBuilder(url);
            newUrl.Host = uriBuilder.Host;
            return newUrl.ToString();

        }

        /// <summary>
        /// Only the version comes from the server; the type list and both flags are fixed values.
        /// </summary>
        public async Task<MeasurementRepositoryCapabilities> GetMeasurementRepositoryCapabilities()
        {
            var versionString = await GetVersionAsync().ConfigureAwait(ContinueOnCapturedContext);
            // A version string that does not parse throws here, so the call fails before any
            // capabilities object is built.
            var version = new Version(versionString); // just make sure the version can parse correctly
            var supportedMeasurementTypes = new string[] { "scalar", "waveform", "eye", "constellation" };
            var capabilities = new MeasurementRepositoryCapabilities(supportedMeasurementTypes) {
                Version = versionString,
                SupportsAnalysis = true,
                RequiresAuthentication = false,
            };
            return capabilities;
        }

        public async Task LoginAsync(string clientId, string clientSecret) { }

        public async Task<Dataset> GetDatasetByIdAsync(
            int datasetId,
            CancellationToken? cancellationToken = null)
        {
            // The first step may reload the whole dataset list; the second fetches by name and
            // adds that name to the cache again, which is a no-op for a name already present.
            var datasetName = await GetDatasetNameFromId(datasetId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            return await GetDatasetByNameAsync(datasetName, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
        }

        async Task<string> GetEscapedDatasetNameFromId(int datasetId, CancellationToken? cancellationToken)
        {
            // Example: a dataset named "My set" comes back as "My%20set".
            return Uri.EscapeDataString(await GetDatasetNameFromId(datasetId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext));
        }

        async Task<string> GetDatasetNameFromId(int datasetId, CancellationToken? cancellationToken)
        {
            // Example: on a fresh client, asking for id 3 misses, GetDatasetsAsync adds the
            // returned names as ids 1, 2, 3…, and the retry returns the third name. An id beyond
            // the list still throws after the reload.
            var name = _datasetsCache.GetNameFromId(datasetId);
            if (name == null)
            {
                await GetDatasetsAsync(cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
                name = _datasetsCache.GetNameFromId(datasetId);
                if (name == null)
                {
                    throw new Exception($"No dataset exists with the id {datasetId}");
                }
            }
            return name;
        }

        async Task<string> GetFieldNameFromId(int datasetId, int fieldId, CancellationToken? cancellationToken)
        {
            var name = _fieldDefinitionsCache.GetNameFromId(fieldId);
            if (name == null)            
            {
                // The reload adds every field name of this dataset, measurement and property
                // alike, through AddMetadataToIdCache; its return value is not needed. An id
                // minted while loading another dataset is found only if that dataset was loaded
                // earlier.
                await GetPropertyDefinitionsAsync(datasetId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
                name = _fieldDefinitionsCache.GetNameFromId(fieldId);
                if(name == null)
                {
                    throw new Exception($"No field exists with the id {fieldId}");
                }
            }
            return name;
        }

        public async Task<Dataset> GetDatasetByNameAsync(
            string datasetName,
            CancellationToken? cancellationToken = null)
        {
            var datasetMetadata = await _dfdbClient.GetDatasetMetadataAsync(datasetName, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            if(datasetMetadata != null)
            {
                // The name has to be cached before conversion, because ConvertNewDatasetToLegacy
                // reads the id from the cache and would otherwise set -1.
                _datasetsCache.Add(datasetMetadata.Dataset.Name);
                return ConvertNewDatasetToLegacy(datasetMetadata.Dataset);
            }
            else
            {
                throw new Exception("No dataset exists with the name " + datasetName);
            }
        }

        public async Task<List<Dataset>> GetDatasetsAsync(
            CancellationToken? cancellationToken = null)
        {
            var newDatasets = await _dfdbClient.GetDatasetsAsync(cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            // All names are added before the Select runs, so each converted Dataset gets a
            // positive id.
            foreach(var d in newDatasets)
            {
                _datasetsCache.Add(d.Name);
            }
            return newDatasets.Select((Keysight.KS6800A.Dataset dataset) => { return ConvertNewDatasetToLegacy(dataset); }).ToList();
        }
        
        Dataset ConvertNewDatasetToLegacy(Keysight.KS6800A.Dataset dataset)
        {
            if(dataset == null)
            {
                return null;
            }
            return new Dataset()
            {
                Id = _datasetsCache.GetIdFromName(dataset.Name),
                Name = dataset.Name,
                Precomputed = (dataset.Type != "standard")
            };
        }

        public Task<User> GetCurrentUserAsync(CancellationToken? cancellationToken = null)
        {
            return BasicGet<User>(@"utility/users", cancellationToken);
        }

        public async Task<List<bool>> QueryForMeasurementExistenceByKeyAsync(
            int datasetId,
            int measurementDefinitionId,
            int propertyDefinitionId,
            IEnumerable<string> values,
            CancellationToken? cancellationToken = null)
        {
            // One entry is added per value, in the same order as values. An empty sequence gives
            // an empty list, but the name lookups above still run and can throw.
            var result = new List<bool>();
            var datasetName = await GetDatasetNameFromId(datasetId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            var fieldName = await GetFieldNameFromId(datasetId, propertyDefinitionId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            foreach (var value in values)
            {
                // Checked before each request, so a long list can stop between remote calls.
                cancellationToken?.ThrowIfCancellationRequested();
                LoadRequest request = new LoadRequest()
                {
                    DatasetName = datasetName,
                    FieldsToLoad = new List<string> { fieldName },
                    GlobalFilter = new JObject { { fieldName, value } }
                };
                result.Add(await _dfdbClient.CheckMeasurementsAsync(datasetName, request, cancellationToken).ConfigureAwait(ContinueOnCapturedContext));
            }
            return result;
        }

        public async Task<List<MeasurementDefinitionWithId>> GetMeasurementDefinitionsAsync(
            int datasetId,
            CancellationToken? cancellationToken = null)
        {
            var datasetName = await GetDatasetNameFromId(datasetId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            var datasetMetadata = await _dfdbClient.GetDatasetMetadataAsync(datasetName, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            if(datasetMetadata != null)
            {
                // The cache must be filled before the Select, because the conversion reads each
                // field's id from it.
                AddMetadataToIdCache(datasetMetadata);
                return datasetMetadata.FieldDefinitions.Where((Keysight.KS6800A.FieldDefinition fd) => fd.IsMeasurement).Select(fd => ConvertFieldDefinitionToMeasurementDefinition(fd)).ToList();
            }
            // Null metadata gives an empty list here, whereas GetDatasetByNameAsync throws in that
            // case.
            return new List<MeasurementDefinitionWithId>();
        }

        void AddMetadataToIdCache(DatasetMetadata metadata)
        {
            foreach(var fieldDef in metadata.FieldDefinitions)
            {
                _fieldDefinitionsCache.Add(fieldDef.Name);
            }
        }

        MeasurementDefinitionWithId ConvertFieldDefinitionToMeasurementDefinition(Keysight.KS6800A.FieldDefinition fieldDefinition)
        {
            if(fieldDefinition == null)
            {
                return null;
            }
            return new MeasurementDefinitionWithId()
            {
                Configuration = fieldDefinition.Configuration,
                Group = ExtractGroup(fieldDefinition.Name),
                Name = ExtractName(fieldDefinition.Name),
                Id = _fieldDefinitionsCache.GetIdFromName(fieldDefinition.Name),
                MeasurementType = ConvertFieldTypeToMeasurementType(fieldDefinition.FieldType),
                ReferenceInformation = string.Empty
            };
        }

        string ExtractGroup(string name)
        {
            // The first raw colon is the separator, since ConvertName escapes any colon inside the
            // group or name as %3A. Example: "RF%20Tests:Gain%3AdB" gives group "RF Tests" and, in
            // ExtractName, name "Gain:dB".
            var splitIndex = name.IndexOf(':');
            if(splitIndex >= 0)
            {
                return Uri.UnescapeDataString(name.Substring(0, splitIndex));
            }
            else
            {
                return null;
            }
        }

        string ExtractName(string name)
        {
            var splitIndex = name.IndexOf(':');
            if(splitIndex >= 0)
            {
                return Uri.UnescapeDataString(name.Substring(splitIndex + 1));
            }
            else
            {
                // With no colon there is no group (ExtractGroup returns null), and the whole
                // string is the unescaped name.
                return Uri.UnescapeDataString(name);
            }
        }

        public async Task<MeasurementDefinitionWithId> GetMeasurementDefinitionByIdAsync(
            int datasetId,
            int measurementDefinitionId,
            CancellationToken? cancellationToken = null)
        {
            // Every call fetches the dataset's full metadata; the result is null when no
            // definition has the id.
            var definitions = await GetMeasurementDefinitionsAsync(datasetId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            return definitions.FirstOrDefault((MeasurementDefinitionWithId md) => md.Id == measurementDefinitionId);
        }

        public async Task<MeasurementDefinitionWithId> GetMeasurementDefinitionByNameAsync(
            int datasetId,
            string measurementDefinitionName,
            string measurementDefinitionGroup = null,
            CancellationToken? cancellationToken = null)
        {
            var definitions = await GetMeasurementDefinitionsAsync(datasetId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            // The comparison on Name is case-insensitive; the first match wins, and the result is
            // null when none matches.
            return definitions.FirstOrDefault((MeasurementDefinitionWithId md) => md.Name.ToLower() == measurementDefinitionName.ToLower());
        }

        public async Task<List<PropertyDefinitionWithId>> GetPropertyDefinitionsAsync(
            int datasetId,
            CancellationToken? cancellationToken = null)
        {
            var datasetName = await GetDatasetNameFromId(datasetId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            var datasetMetadata = await _dfdbClient.GetDatasetMetadataAsync(datasetName, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            if(datasetMetadata != null)
            {
                AddMetadataToIdCache(datasetMetadata);
                // ConvertFieldTypeToPropertyType throws on an unmapped type, so one such
                // non-measurement field makes the whole call throw.
                return datasetMetadata.FieldDefinitions.Where((Keysight.KS6800A.FieldDefinition fd) => !fd.IsMeasurement).Select(fd => ConvertFieldDefinitionToPropertyDefinition(fd)).ToList();
            }
            return new List<PropertyDefinitionWithId>();
        }
        
        PropertyDefinitionWithId ConvertFieldDefinitionToPropertyDefinition(Keysight.KS6800A.FieldDefinition fieldDefinition)
        {
            if(fieldDefinition == null)
            {
                return null;
            }
            return new PropertyDefinitionWithId()
            {
                Group = ExtractGroup(fieldDefinition.Name),
                Name = ExtractName(fieldDefinition.Name),
                Id = _fieldDefinitionsCache.GetIdFromName(fieldDefinition.Name),
                PropertyType = ConvertFieldTypeToPropertyType(fieldDefinition.FieldType),
                ReferenceInformation = string.Empty
            };
        }

        public async Task<PropertyDefinitionWithId> GetPropertyDefinitionByNameAsync(
            int datasetId,
            string propertyDefinitionName,
            string propertyDefinitionGroup = null,
            CancellationToken? cancellationToken = null)
        {
            var definitions = await GetPropertyDefinitionsAsync(datasetId, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            return definitions.FirstOrDefault((PropertyDefinitionWithId pd) => pd.Name.ToLower() == propertyDefinitionName.ToLower());
        }

        public Task<string> GetVersionAsync(CancellationToken? cancellationToken = null)
        {
            return BasicGet<string>(@"configuration/version", null);
        }
        
        public async Task<DatasetUploadResponse> CreateUpdateDatasetAsync(DatasetUploadRequest request, CancellationToken? cancellationToken = null)
        {
            // Without attachments the upload goes through the dataframe client and the response is
            // rebuilt from fresh reads; with attachments the request goes as multipart to the
            // legacy upload endpoint.
            if(request.Attachments.Count == 0)
            {
                var uploadRequest = ConvertDatasetUploadRequest(request);
                await _dfdbClient.CreateUpdateDatasetAsync(uploadRequest, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
                // This must come before the two calls below: it caches the dataset name, so
                // dataset.Id is a real id for the id-based lookups that follow.
                var dataset = await GetDatasetByNameAsync(request.DatasetName, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
                // Each of these two calls fetches the dataset metadata again, so this path makes
                // three metadata reads after the upload.
                var measurements = await GetMeasurementDefinitionsAsync(dataset.Id, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
                var properties = await GetPropertyDefinitionsAsync(dataset.Id, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
                return new DatasetUploadResponse() {
                    Dataset = dataset, 
                    MeasurementDefinitions = measurements,
                    PropertyDefinitions = properties,
                    ParseErrors = new List<ParseError>()
                };
            }
            else
            {
                var factory = new Internal.DatasetUploadMultipartRequestFactory();
                var content = factory.CreateContent(request);
                // The server's response, including any parse errors, is returned as deserialized.
                return await BasicMultipart<DatasetUploadResponse>("datasets/upload", factory.Boundary, content, cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            }
        }

        Keysight.KS6800A.DatasetUploadRequest ConvertDatasetUploadRequest(DatasetUploadRequest oldRequest)
        {
            var newRequest = new Keysight.KS6800A.DatasetUploadRequest()
            {
                DatasetName = oldRequest.DatasetName,
                FieldDefinitions = new List<Keysight.KS6800A.FieldDefinition>(),
                MeasurementEvents = new List<Keysight.KS6800A.MeasurementEvent>()
            };

            // Measurement definitions are added first and property definitions after them; IsIndex
            // is false for all of them.
            foreach(var measDef in oldRequest.MeasurementDefinitions)
            {
                newRequest.FieldDefinitions.Add(new Keysight.KS6800A.FieldDefinition()
                {
                    Name = ConvertName(measDef.Group, measDef.Name),
                    FieldType = ConvertMeasurementTypeToFieldType(measDef.MeasurementType),
                    IsIndex = false,
                    IsMeasurement = true,
                    Configuration = measDef.Configuration
                });
            }

            foreach (var propDef in oldRequest.PropertyDefinitions)
            {
                newRequest.FieldDefinitions.Add(new Keysight.KS6800A.FieldDefinition()
                {
                    Name = ConvertName(propDef.Group, propDef.Name),
                    FieldType = ConvertPropertyTypeToFieldType(propDef.PropertyType),
                    IsIndex = false,
                    IsMeasurement = false,
                    Configuration = new JObject()
                });
            }
            
            foreach (var measurementEvent in oldRequest.MeasurementEvents)
            {
                var q = new Keysight.KS6800A.MeasurementEvent()
                {
                    FieldValues = new List<FieldValue>()
                };
                foreach (var meas in measurementEvent.Measurements)
                {
                    q.FieldValues.Add(new FieldValue()
                    {
                        FieldName = ConvertName(meas.MeasurementDefinitionGroup, meas.MeasurementDefinitionName),
                        Value = ConvertMeasurementValue(meas.Value)
                    });
                }
                foreach (var prop in measurementEvent.Properties)
                {
                    q.FieldValues.Add(new FieldValue()
                    {
                        FieldName = ConvertName(prop.PropertyDefinitionGroup, prop.PropertyDefinitionName),
                        Value = prop.Value
                    });
                }
                newRequest.MeasurementEvents.Add(q);
            }

            return newRequest;
        }

        JToken ConvertMeasurementValue(JObject value)
        {
            // JObject.GetValue gives null when the "value" key is absent, which leads to the
            // exception below carrying the whole object's text.
            var jtoken = value.GetValue("value");
            if (jtoken != null)
            {
                // The token is passed through DoubleFieldValue and back to a JToken before it is
                // sent.
                return DoubleFieldValue.FromJToken(jtoken).ToJToken();
            }
            else
            {
                throw new Exception("Unrecognized measurement value: " + value);
            }
        }

        string ConvertName(string group, string name)
        {
            // Null, empty or whitespace groups add no prefix. Example: group " " with name "Gain
            // dB" gives "Gain%20dB"; group "RF" with name "a:b" gives "RF:a%3Ab".
            if(string.IsNullOrWhiteSpace(group))
            {
                return Uri.EscapeDataString(name);
            }
            else
            {
                return Uri.EscapeDataString(group) + ":" + Uri.EscapeDataString(name);
            }
        }

        string ConvertMeasurementTypeToFieldType(string measurementType)
        {
            // Matching is case-insensitive and other types pass through unchanged. With the
            // reverse mapping below, "Scalar" comes back as "scalar".
            if(measurementType.ToLowerInvariant() == "scalar")
            {
                return "double";
            }
            else
            {
                return measurementType;
            }
        }

        string ConvertFieldTypeToMeasurementType(string fieldType)
        {
            // Both scalar measurements and Decimal properties are stored as "double";
            // IsMeasurement is what tells them apart when reading back.
            if(fieldType.ToLowerInvariant() == "double")
            {
                return "scalar";
            }
            else
            {
                return fieldType;
            }
        }

        string ConvertPropertyTypeToFieldType(PropertyType propertyType)
        {
            // Each legacy property type maps to one field type; an enum value outside these cases
            // throws.
            switch(propertyType)
            {
                case PropertyType.Boolean:
                    return "bool";
                case PropertyType.DateTime:
                    return "timestamp";
                case PropertyType.Decimal:
                    return "double";
                case PropertyType.Integer:
                    return "int32";
                case PropertyType.Text:
                    return "string8";
                case PropertyType.Version:
                    return "version";
                default:
                    throw new Exception("Unrecognized propropertyType " + propertyType);
            }
        }

        PropertyType ConvertFieldTypeToPropertyType(string fieldType)
        {
            // Matching is exact and case-sensitive. Several widths collapse into one legacy type:
            // an "int64" field reads as Integer and is written back as "int32", and "float" reads
            // as Decimal and returns as "double".
            switch(fieldType)
            {
                case "bool":
                    return PropertyType.Boolean;
                case "timestamp":
                    return PropertyType.DateTime;
                case "double":
                case "float":
                    return PropertyType.Decimal;
                case "int64":
                case "int32":
                case "int16":
                case "int8":
                case "unsignedInt8":
                case "unsignedInt16":
                case "unsignedInt32":
                case "unsignedInt64":
                    return PropertyType.Integer;
                case "string8":
                    return PropertyType.Text;
                case "version":
                    return PropertyType.Version;
                default:
                    throw new Exception("Cannot convert new field type " + fieldType + " to a legacy property type");
            }
        }

        public Task LogoutAsync(CancellationToken? cancellationToken = null)
        {
            // Task.WhenAll with no tasks returns an already completed task, so logging out makes
            // no request.
            return Task.WhenAll();
        }
    }
}
