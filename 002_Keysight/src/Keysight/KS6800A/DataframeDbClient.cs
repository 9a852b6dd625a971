using Keysight.Client;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Keysight.KS6800A
{
    /// <summary>
    /// Client of the dataframe service, which lives under "dataframe" below the repository's base
    /// URL. Datasets are addressed by their escaped names.
    /// </summary>
    public class DataframeDbClient : KeysightHttpClient
    {
        public DataframeDbClient(string baseUrl, string proxyUrl = null)
            : base(Join(baseUrl, "dataframe"), proxyUrl)
        {
        }

        public Task<List<Dataset>> GetDatasetsAsync(CancellationToken? cancellationToken = null)
        {
            return BasicGet<List<Dataset>>("datasets", cancellationToken);
        }

        /// <summary>
        /// Null when the service has no dataset of that name.
        /// </summary>
        public async Task<DatasetMetadata> GetDatasetMetadataAsync(string datasetName, CancellationToken? cancellationToken = null)
        {
            try
            {
                return await BasicGet<DatasetMetadata>($"datasets/{Uri.EscapeDataString(datasetName)}/metadata", cancellationToken).ConfigureAwait(ContinueOnCapturedContext);
            }
            catch (HttpException exception) when (exception.Status == 404)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the dataset, or adds the new field definitions and events to the one of that
        /// name.
        /// </summary>
        public Task CreateUpdateDatasetAsync(DatasetUploadRequest request, CancellationToken? cancellationToken = null)
        {
            return EmptyPut($"datasets/{Uri.EscapeDataString(request.DatasetName)}", cancellationToken, request);
        }

        /// <summary>
        /// Whether any stored event matches the request's GlobalFilter.
        /// </summary>
        public Task<bool> CheckMeasurementsAsync(string datasetName, LoadRequest request, CancellationToken? cancellationToken = null)
        {
            return BasicPost<bool>($"datasets/{Uri.EscapeDataString(datasetName)}/check", cancellationToken, request);
        }
    }
}
