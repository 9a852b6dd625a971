// Stand-in for the measurement repository server that MeasurementRepositoryClient, ExtendedClient
// and DataframeDbClient talk to, which can't be had here. A small ASP.NET Core program, bound to
// loopback with --urls, with one in-memory store behind every endpoint: the dataframe endpoints
// under /dataframe and the legacy ones under /api. Nothing is answered that was not computed from
// what was stored; a dataset, id or name that is not stored answers 404.
using Keysight.N8844A;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MeasurementRepositoryServer
{
    public static class RepositoryServer
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        /// <summary>
        /// The server with a new, empty store; args as for any ASP.NET Core program, --urls among them.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var store = new RepositoryStore();

            // The dataframe service
            app.MapGet("/dataframe/datasets", () => Locked(store, () => Json(store.Datasets.Select(d => new Keysight.KS6800A.Dataset { Name = d.Name, Type = "standard" }))));
            // The client escapes a whole name into one segment; ASP.NET Core leaves %2F escaped in a route value.
            app.MapGet("/dataframe/datasets/{name}/metadata", (string name) => Locked(store, () =>
            {
                var dataset = store.Find(Uri.UnescapeDataString(name));
                return dataset == null ? Results.NotFound() : Json(new Keysight.KS6800A.DatasetMetadata
                {
                    Dataset = new Keysight.KS6800A.Dataset { Name = dataset.Name, Type = "standard" },
                    FieldDefinitions = dataset.Fields
                });
            }));
            app.MapPut("/dataframe/datasets/{name}", async (string name, HttpRequest request) =>
            {
                var upload = await Read<Keysight.KS6800A.DatasetUploadRequest>(request);
                upload.DatasetName = Uri.UnescapeDataString(name);
                return Locked(store, () => { store.Upload(upload); return Results.Ok(); });
            });
            app.MapPost("/dataframe/datasets/{name}/check", async (string name, HttpRequest request) =>
            {
                var load = await Read<Keysight.KS6800A.LoadRequest>(request);
                return Locked(store, () =>
                {
                    var dataset = store.Find(Uri.UnescapeDataString(name));
                    return dataset == null ? Results.NotFound() : Json(dataset.Events.Any(e => load.GlobalFilter.Properties().All(
                        p => e.Values.TryGetValue(p.Name, out var value) && value.ToString() == p.Value.ToString())));
                });
            });

            // The legacy endpoints
            app.MapGet("/api/configuration/version", () => Json(typeof(RepositoryServer).Assembly.GetName().Version.ToString()));
            app.MapGet("/api/utility/users", () => Json(new User { Name = Environment.UserName }));
            app.MapPut("/api/datasets/upload", async (HttpRequest request) =>
            {
                var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(request.ContentType).Boundary).Value;
                var reader = new MultipartReader(boundary, request.Body);
                var upload = JsonConvert.DeserializeObject<DatasetUploadRequest>(await new StreamReader((await reader.ReadNextSectionAsync()).Body).ReadToEndAsync());
                var attachments = new Dictionary<int, StoredAttachment>();
                MultipartSection section;
                while ((section = await reader.ReadNextSectionAsync()) != null)
                {
                    var content = new MemoryStream();
                    await section.Body.CopyToAsync(content);
                    attachments[int.Parse(section.Headers["Content-ID"])] = new StoredAttachment
                    {
                        Name = ContentDispositionHeaderValue.Parse(section.ContentDisposition).FileName.Value,
                        Content = content.ToArray()
                    };
                }
                return Locked(store, () =>
                {
                    foreach (var attachment in attachments.Values)
                    {
                        attachment.Id = store.NextAttachmentId++;
                        store.Attachments.Add(attachment);
                    }
                    var dataset = store.Upload(RepositoryStore.FromLegacy(upload));
                    var events = dataset.Events.Skip(dataset.Events.Count - upload.MeasurementEvents.Count).ToList();
                    for (int i = 0; i < events.Count; i++)
                    {
                        foreach (int reference in upload.MeasurementEvents[i].AttachmentReferences)
                        {
                            attachments[reference].MeasurementIds.UnionWith(events[i].MeasurementIds.Values);
                        }
                    }
                    return Json(new DatasetUploadResponse
                    {
                        Dataset = store.Legacy(dataset),
                        MeasurementDefinitions = store.MeasurementDefinitions(dataset),
                        PropertyDefinitions = store.PropertyDefinitions(dataset),
                        ParseErrors = new List<ParseError>()
                    });
                });
            });
            app.MapGet("/api/attachments/{measurementId}/info-list", (int measurementId) => Locked(store, () =>
                Json(store.Attachments.Where(a => a.MeasurementIds.Contains(measurementId)).Select(Info))));
            app.MapGet("/api/attachments/all-info", () => Locked(store, () => Json(store.Attachments.Select(Info))));
            app.MapDelete("/api/attachments/{measurementId}/detach", (int measurementId) => Locked(store, () =>
            {
                if (!store.Datasets.Any(d => d.Events.Any(e => e.MeasurementIds.ContainsValue(measurementId))))
                {
                    return Results.NotFound();
                }
                store.Attachments.ForEach(a => a.MeasurementIds.Remove(measurementId));
                return Results.Ok();
            }));
            app.MapDelete("/api/attachments/{attachmentId}/delete", (int attachmentId) => Locked(store, () =>
                store.Attachments.RemoveAll(a => a.Id == attachmentId) == 0 ? Results.NotFound() : Results.Ok()));
            app.MapGet("/api/url-favorites/{id}", (int id) => Locked(store, () =>
            {
                var favorite = store.Favorites.FirstOrDefault(f => f.Id == id);
                return favorite == null ? Results.NotFound() : Json(favorite);
            }));
            app.MapPost("/api/url-favorites", async (HttpRequest request) =>
            {
                var favorite = await Read<UrlFavorites>(request);
                return Locked(store, () =>
                {
                    favorite.Id = store.Favorites.Count + 1;
                    store.Favorites.Add(favorite);
                    return Json(favorite);
                });
            });
            app.MapGet("/api/datasets/{id}/measurement-definitions/group", (int id) => OnDataset(store, id, dataset =>
                Json(store.MeasurementDefinitions(dataset).GroupBy(d => d.Group ?? string.Empty)
                    .Select(g => new Dictionary<string, List<MeasurementDefinitionWithId>> { { g.Key, g.ToList() } }))));
            app.MapGet("/api/datasets/portable/{id}", (int id) => OnDataset(store, id, dataset => Json(store.Export(dataset))));
            app.MapPost("/api/datasets/portable", async (HttpRequest request) =>
            {
                var portable = await Read<PortableDataset>(request);
                return Locked(store, () => store.Find(portable.Name) != null
                    ? Results.Conflict("A dataset exists with the name " + portable.Name)
                    : Json(store.Legacy(store.Import(portable))));
            });
            app.MapPost("/api/datasets/merge", async (HttpRequest request) =>
            {
                var pair = await Read<DatasetMergePair>(request);
                return Locked(store, () =>
                {
                    var source = store.Find(pair.DatasetToMergeId);
                    var destination = store.Find(pair.DestinationDatasetId);
                    if (source == null || destination == null)
                    {
                        return Results.NotFound();
                    }
                    if (source == destination)
                    {
                        return Results.BadRequest("A dataset cannot be merged into itself");
                    }
                    store.Merge(source, destination, pair);
                    return Results.Ok();
                });
            });
            app.MapGet("/api/datasets/{id}/measurements", (int id) => OnDataset(store, id, dataset => Json(store.Measurements(dataset))));
            return app;
        }

        private static LegacyAttachment Info(StoredAttachment attachment)
        {
            return new LegacyAttachment { Id = attachment.Id, Size = attachment.Content.Length };
        }

        private static IResult OnDataset(RepositoryStore store, int id, Func<StoredDataset, IResult> answer)
        {
            return Locked(store, () =>
            {
                var dataset = store.Find(id);
                return dataset == null ? Results.NotFound() : answer(dataset);
            });
        }

        private static IResult Locked(RepositoryStore store, Func<IResult> answer)
        {
            lock (store)
            {
                return answer();
            }
        }

        private static IResult Json(object value)
        {
            return Results.Content(JsonConvert.SerializeObject(value), "application/json");
        }

        private static async Task<T> Read<T>(HttpRequest request)
        {
            return JsonConvert.DeserializeObject<T>(await new StreamReader(request.Body).ReadToEndAsync());
        }
    }
}
