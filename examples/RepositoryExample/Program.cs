using System;
using System.Linq;
using System.Threading.Tasks;
using Keysight.N8844A;

namespace RepositoryExample
{
    /// <summary>
    /// Runs the client's jobs against the measurement repository at the URL given as the argument.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var client = new ExtendedClient(args.Length > 0 ? args[0] : "http://127.0.0.1:5080");
            var capabilities = await client.GetMeasurementRepositoryCapabilities();
            Console.WriteLine("Version: " + await client.GetVersionAsync() + ", handles eye: " + capabilities.CanHandleMeasurementType("Eye")
                + ", handles spectrum: " + capabilities.CanHandleMeasurementType("spectrum"));
            Console.WriteLine("User: " + (await client.GetCurrentUserAsync()).Name);

            var request = new DatasetUploadRequestFactory("bench")
                .AddScalarMeasurementDefinition("voltage", c => c.Units("V").LowerLimit(4.75).UpperLimit(5.25), "supply")
                .AddScalarMeasurementDefinition("current", c => c.Units("A").LowerLimit(0).UpperLimit(2), "supply")
                .AddPropertyDefinition("serial", PropertyType.Text)
                .AddMeasurementEvents(events =>
                {
                    events.AddEvent(5.01, 1.2, "SN-001");
                    events.AddEvent(4.98, 1.1, "SN-002");
                    events.AddEvent(5.10, 0.9, "SN-003");
                })
                .Build();
            var response = await client.CreateUpdateDatasetAsync(request);
            Console.WriteLine("Uploaded " + response.Dataset.Name + " with id " + response.Dataset.Id);
            foreach (var dataset in await client.GetDatasetsAsync())
            {
                Console.WriteLine("Dataset " + dataset.Id + ": " + dataset.Name);
            }
            int datasetId = response.Dataset.Id;
            foreach (var definition in await client.GetMeasurementDefinitionsAsync(datasetId))
            {
                Console.WriteLine("Measurement definition " + definition.Id + ": " + definition.Group + "/" + definition.Name + " (" + definition.MeasurementType + ") " + definition.Configuration.ToString(Newtonsoft.Json.Formatting.None));
            }
            var serial = await client.GetPropertyDefinitionByNameAsync(datasetId, "serial");
            Console.WriteLine("Property definition " + serial.Id + ": " + serial.Name + " (" + serial.PropertyType + ")");
            var exists = await client.QueryForMeasurementExistenceByKeyAsync(datasetId, response.MeasurementDefinitions[0].Id, serial.Id, new[] { "SN-002", "SN-999" });
            Console.WriteLine("SN-002 exists: " + exists[0] + ", SN-999 exists: " + exists[1]);

            var withAttachment = new DatasetUploadRequestFactory("scope shots")
                .AddScalarMeasurementDefinition("rise time", c => c.Units("s"))
                .AddMeasurementEvents(events => events.AddEvent(1.5e-9).WithAttachments(1))
                .AddAttachment(1, "shot.csv", "t,v\n0,0\n1,5\n")
                .Build();
            var attachedResponse = await client.CreateUpdateDatasetAsync(withAttachment);
            var measurement = (await client.GetAllMeasurementsAsync(attachedResponse.Dataset.Id)).Single();
            foreach (var attachment in await client.GetAttachmentsAsync(measurement.Id))
            {
                Console.WriteLine("Measurement " + measurement.Id + " has attachment " + attachment.Id + " of " + attachment.Size + " bytes");
            }

            var portable = await client.ExportDatasetAsync(datasetId);
            Console.WriteLine("Exported " + portable.Name + " with " + portable.PortableMeasurements.Count + " measurements");
            portable.Name = "bench copy";
            var copy = await client.ImportDatasetAsync(portable);
            Console.WriteLine("Imported as " + copy.Name + " with id " + copy.Id);
            await client.MergeDatasetsAsync(new DatasetMergePair { DatasetToMergeId = copy.Id, DestinationDatasetId = datasetId });
            Console.WriteLine("Merged back; " + response.Dataset.Name + " has " + (await client.GetAllMeasurementsAsync(datasetId)).Count + " measurements");

            var favorite = await client.AddAnUrl(new UrlFavorites { Url = "http://127.0.0.1/report", TimeStamp = DateTime.UtcNow });
            var readBack = await client.GetFavoriteUrl(favorite.Id.Value);
            Console.WriteLine("Favourite " + readBack.Id + ": " + readBack.Url + ", expired a minute ago: " + readBack.IsExpired(DateTime.UtcNow.AddMinutes(-1)));

            try
            {
                await client.GetDatasetByNameAsync("no such dataset");
            }
            catch (Exception exception)
            {
                Console.WriteLine("Error: " + exception.Message);
            }
        }
    }
}
