/*
 * Exercises the repository clients end to end against an in-process RepositoryServer bound to a
 * loopback port the OS picks. xUnit makes a new instance for each test, so InitializeAsync starts
 * a fresh server with an empty store every time and points an ExtendedClient at its first bound
 * URL, and DisposeAsync shuts that server down. As a result, ids in every test start from 1. Two
 * helpers upload fixed datasets, one without and one with attachments, and most tests build on
 * them before querying, merging, exporting or deleting. The last tests use a bare subclass of the
 * base HTTP client against a separate minimal web app to pin down how status codes, unreadable
 * bodies, timeouts and synchronization contexts are handled.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Keysight.Client;
using Keysight.N8844A;
using MeasurementRepositoryServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;

#pragma warning disable CS0612, CS0618 // the clients are marked obsolete

namespace Tests.Part002
{
    /// <summary>
    /// The clients against the repository stand-in, a new one with an empty store for each test.
    /// </summary>
    public class RepositoryClientTests : IAsyncLifetime
    {
        /// <summary>
        /// Server, URL and client are set in InitializeAsync for each test and are never shared
        /// between tests.
        /// </summary>
        private WebApplication _server;
        private string _url;
        private ExtendedClient _client;

        public async Task InitializeAsync()
        {
            // Port 0 makes the OS choose a free port, so the address the test uses is only known
            // after StartAsync.
            _server = RepositoryServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            // Urls holds the bound address only once the server has started, which is why this
            // line follows StartAsync.
            _url = _server.Urls.First();
            _client = new ExtendedClient(_url);
        }

        public async Task DisposeAsync()
        {
            // Disposing the server stops it and releases the port bound for this test.
            await _server.DisposeAsync();
        }

        /// <summary>
        /// Uploads two scalar definitions in group "supply" and one text property, then two events.
        /// Ids come out as voltage 1, current 2 and serial 3. Names are matched without regard to
        /// case, so the name parameter lets a test aim a second upload at the same dataset
        /// ("bench") or at a new one.
        /// </summary>
        private Task<DatasetUploadResponse> UploadBench(string name = "Bench")
        {
            return _client.CreateUpdateDatasetAsync(new DatasetUploadRequestFactory(name)
                .AddScalarMeasurementDefinition("voltage", c => c.Units("V").LowerLimit(4.5).UpperLimit(5.5), "supply")
                .AddScalarMeasurementDefinition("current", c => c.Units("A"), "supply")
                .AddPropertyDefinition("serial", PropertyType.Text)
                .AddMeasurementEvents(events =>
                {
                    // Values follow definition order and then property order: 5.0 goes to voltage,
                    // 1.0 to current and "SN-1" to serial.
                    events.AddEvent(5.0, 1.0, "SN-1");
                    events.AddEvent(4.9, 1.1, "SN-2");
                })
                .Build());
        }

        /// <summary>
        /// Uploads dataset "shots" with an ungrouped scalar, an ungrouped waveform and a property
        /// in group "setup". The first event references two attachments, which sends the request as
        /// multipart.
        /// </summary>
        private Task<DatasetUploadResponse> UploadWithAttachment()
        {
            return _client.CreateUpdateDatasetAsync(new DatasetUploadRequestFactory("shots")
                .AddScalarMeasurementDefinition("rise")
                .AddWaveformMeasurementDefinition("trace")
                .AddPropertyDefinition("probe", PropertyType.Text, "setup")
                .AddMeasurementEvents(events =>
                {
                    // WithAttachments names the reference ids 1 and 2 declared by AddAttachment
                    // below. Both measurements of this event become linked to both attachments.
                    events.AddEvent(1.5, new Newtonsoft.Json.Linq.JObject { { "y", new Newtonsoft.Json.Linq.JArray(1, 2) } }, "P1").WithAttachments(1, 2);
                    // This event references no attachments, so its measurements, at indexes 2 and
                    // 3, list none.
                    events.AddEvent(1.6, new Newtonsoft.Json.Linq.JObject(), "P2");
                })
                .AddAttachment(1, "a.csv", "0,1")
                .AddAttachment(2, "b.txt", "longer content")
                .Build());
        }

        [Fact]
        public async Task VersionAndCapabilitiesComeFromTheServer()
        {
            // Both the version endpoint and the capabilities must report the server assembly's
            // version. Capability lookup must accept "Constellation" and reject "spectrum".
            var capabilities = await _client.GetMeasurementRepositoryCapabilities();
            string version = typeof(RepositoryServer).Assembly.GetName().Version.ToString();
            Assert.Equal(version, await _client.GetVersionAsync());
            Assert.Equal(version, capabilities.Version);
            Assert.True(capabilities.CanHandleMeasurementType("Constellation"));
            Assert.False(capabilities.CanHandleMeasurementType("spectrum"));
        }

        [Fact]
        public async Task UploadWithoutAttachmentsAnswersTheIds()
        {
            var response = await UploadBench();
            // In this fresh store the property id continues after the definition ids: voltage 1,
            // current 2, serial 3.
            Assert.Equal((1, "Bench", false), (response.Dataset.Id, response.Dataset.Name, response.Dataset.Precomputed));
            Assert.Equal(new[] { (1, "supply", "voltage", "scalar"), (2, "supply", "current", "scalar") },
                response.MeasurementDefinitions.Select(d => (d.Id, d.Group, d.Name, d.MeasurementType)));
            // Configuration comes back as JSON, so the limit set by UpperLimit(5.5) is read by
            // key.
            Assert.Equal(5.5, (double)response.MeasurementDefinitions[0].Configuration["upperLimit"]);
            Assert.Equal((3, "serial", PropertyType.Text), (response.PropertyDefinitions.Single().Id, response.PropertyDefinitions.Single().Name, response.PropertyDefinitions.Single().PropertyType));
            Assert.Empty(response.ParseErrors);

            // A second upload to the same name adds its events.
            await UploadBench("bench");
            // Two uploads of two events with two measurements each give 2 × 2 × 2 = 8
            // measurements. "bench" matched "Bench", so all of them landed in dataset 1.
            Assert.Equal(8, (await _client.GetAllMeasurementsAsync(1)).Count);
        }

        [Fact]
        public async Task UploadWithAttachmentsGoesAsMultipart()
        {
            var response = await UploadWithAttachment();
            Assert.Equal("shots", response.Dataset.Name);
            Assert.Equal(new[] { "scalar", "waveform" }, response.MeasurementDefinitions.Select(d => d.MeasurementType));
            Assert.Equal(("setup", "probe"), (response.PropertyDefinitions.Single().Group, response.PropertyDefinitions.Single().Name));
            var measurements = await _client.GetAllMeasurementsAsync(response.Dataset.Id);
            // Attachment sizes are content lengths: "0,1" has 3 characters and "longer content"
            // has 14.
            Assert.Equal(new long[] { 3, 14 }, (await _client.GetAttachmentsAsync(measurements[0].Id)).Select(a => a.Size));
            // Index 2 is the first measurement of the second event, which referenced no
            // attachments.
            Assert.Empty(await _client.GetAttachmentsAsync(measurements[2].Id));
        }

        [Fact]
        public async Task DatasetsAreListedAndFoundByIdAndName()
        {
            await UploadBench();
            await UploadBench("rig/7");
            await UploadWithAttachment();
            // Datasets are listed in creation order, with ids 1, 2 and 3.
            Assert.Equal(new[] { (1, "Bench"), (2, "rig/7"), (3, "shots") }, (await _client.GetDatasetsAsync()).Select(d => (d.Id, d.Name)));
            Assert.Equal(2, (await _client.GetDatasetByNameAsync("rig/7")).Id);
            Assert.Equal(2, (await _client.GetMeasurementDefinitionsAsync(2)).Count);
            Assert.Equal("shots", (await _client.GetDatasetByIdAsync(3)).Name);
            // Lookup by name ignores case, so "BENCH" finds dataset 1.
            Assert.Equal(1, (await _client.GetDatasetByNameAsync("BENCH")).Id);
            // A missed lookup by name or by id surfaces as a plain Exception carrying these
            // messages, not as an HttpException.
            Assert.Equal("No dataset exists with the name nothing", (await Assert.ThrowsAsync<Exception>(() => _client.GetDatasetByNameAsync("nothing"))).Message);
            Assert.Equal("No dataset exists with the id 9", (await Assert.ThrowsAsync<Exception>(() => _client.GetDatasetByIdAsync(9))).Message);
            // Asking for the definitions of a missing dataset also throws a plain Exception.
            await Assert.ThrowsAsync<Exception>(() => _client.GetMeasurementDefinitionsAsync(9));
        }

        [Fact]
        public async Task DefinitionsAreFoundAllByIdAndByName()
        {
            await UploadBench();
            Assert.Equal(2, (await _client.GetMeasurementDefinitionsAsync(1)).Count);
            Assert.Equal("current", (await _client.GetMeasurementDefinitionByIdAsync(1, 2)).Name);
            // Definition names match without case as well. "serial" is a property, not a
            // measurement definition, so that lookup yields null instead of throwing.
            Assert.Equal(1, (await _client.GetMeasurementDefinitionByNameAsync(1, "Voltage")).Id);
            Assert.Null(await _client.GetMeasurementDefinitionByNameAsync(1, "serial"));
            Assert.Equal(3, (await _client.GetPropertyDefinitionsAsync(1)).Single().Id);
            Assert.Equal(PropertyType.Text, (await _client.GetPropertyDefinitionByNameAsync(1, "SERIAL")).PropertyType);
        }

        [Fact]
        public async Task MeasurementExistenceIsAnsweredPerKeyValue()
        {
            await UploadBench();
            // The answers line up with the keys in request order: SN-2 and SN-1 exist, and SN-3
            // does not. Putting 42 where the serial property's id 3 stood makes the query throw.
            Assert.Equal(new[] { true, false, true }, await _client.QueryForMeasurementExistenceByKeyAsync(1, 1, 3, new[] { "SN-2", "SN-3", "SN-1" }));
            await Assert.ThrowsAsync<Exception>(() => _client.QueryForMeasurementExistenceByKeyAsync(1, 1, 42, new[] { "SN-1" }));
        }

        [Fact]
        public async Task CurrentUserLoginAndLogout()
        {
            await _client.LoginAsync("id", "secret");
            // The name reported after login is the OS account running the tests, not the id passed
            // to LoginAsync.
            Assert.Equal(Environment.UserName, (await _client.GetCurrentUserAsync()).Name);
            await _client.LogoutAsync();
        }

        [Fact]
        public async Task AttachmentsAreListedDetachedAndDeleted()
        {
            var response = await UploadWithAttachment();
            var measurements = await _client.GetAllMeasurementsAsync(response.Dataset.Id);
            var all = await _client.GetAllAttachments();
            // These are server attachment ids, and in a fresh store they match the reference ids 1
            // and 2.
            Assert.Equal(new int?[] { 1, 2 }, all.Select(a => a.Id));
            // Both measurements of the referencing event carry the attachments.
            Assert.Equal(2, (await _client.GetAttachmentsAsync(measurements[1].Id)).Count);

            // Detaching from one measurement leaves the other measurement of the same event
            // linked.
            await _client.DetachAllAttachmentsFromAMeasurement(measurements[0].Id);
            Assert.Empty(await _client.GetAttachmentsAsync(measurements[0].Id));
            Assert.Equal(2, (await _client.GetAttachmentsAsync(measurements[1].Id)).Count);
            // Deleting attachment 1 leaves only attachment 2. Repeating the delete, or detaching
            // from measurement 99 that doesn't exist, answers 404 as an HttpException.
            await _client.DeleteAttachmentAsync(1);
            Assert.Equal(new int?[] { 2 }, (await _client.GetAllAttachments()).Select(a => a.Id));
            Assert.Equal(404, (await Assert.ThrowsAsync<HttpException>(() => _client.DeleteAttachmentAsync(1))).Status);
            Assert.Equal(404, (await Assert.ThrowsAsync<HttpException>(() => _client.DetachAllAttachmentsFromAMeasurement(99))).Status);
        }

        [Fact]
        public async Task UrlFavoritesAreAddedAndReadBack()
        {
            var stamp = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);
            // The first favorite in a fresh store gets id 1.
            var added = await _client.AddAnUrl(new UrlFavorites { Url = "http://127.0.0.1/a", Configuration = "{}", TimeStamp = stamp });
            Assert.Equal(1, added.Id);
            var read = await _client.GetFavoriteUrl(1);
            // The read-back time is converted to UTC, so the comparison doesn't depend on which
            // DateTimeKind the returned value carries.
            Assert.Equal(("http://127.0.0.1/a", "{}", stamp), (read.Url, read.Configuration, read.TimeStamp.Value.ToUniversalTime()));
            // IsExpired is false at the stamp itself and true one tick later, so expiry starts
            // strictly after TimeStamp. A favorite with no TimeStamp counts as expired even at
            // DateTime.MinValue.
            Assert.False(read.IsExpired(stamp));
            Assert.True(read.IsExpired(stamp.AddTicks(1)));
            Assert.True(new UrlFavorites().IsExpired(DateTime.MinValue));
            Assert.Equal(404, (await Assert.ThrowsAsync<HttpException>(() => _client.GetFavoriteUrl(2))).Status);
        }

        [Fact]
        public async Task MeasurementDefinitionsAreGrouped()
        {
            await UploadWithAttachment();
            await UploadBench();
            // Bench is dataset 2 here because it was uploaded second. Its definitions come back as
            // a single dictionary keyed by group, in upload order. Dataset 1's ungrouped
            // definitions sit under an empty group name.
            var groups = await _client.GetGroupedMeasurementDefinitionsAsync(2);
            Assert.Equal(new[] { "voltage", "current" }, groups.Single()["supply"].Select(d => d.Name));
            Assert.Equal(new[] { "rise", "trace" }, (await _client.GetGroupedMeasurementDefinitionsAsync(1)).Single()[""].Select(d => d.Name));
        }

        [Fact]
        public async Task DatasetIsExportedAndImported()
        {
            await UploadBench();
            // Export flattens every measurement of the dataset: 2 events × 2 definitions = 4
            // portable measurements, each naming its definition and carrying its event's property
            // values.
            var portable = await _client.ExportDatasetAsync(1);
            Assert.Equal("Bench", portable.Name);
            Assert.Equal(4, portable.PortableMeasurements.Count);
            var first = portable.PortableMeasurements[0];
            Assert.Equal(("voltage", 5.0, "SN-1"), (first.MeasurementDefinitionName, (double)first.Value.Single()["value"], first.Properties.Single().Value));

            // The rename lets the first import succeed. Importing again under the now-taken name
            // "Bench 2" is refused with 409 at the end of this test.
            portable.Name = "Bench 2";
            var imported = await _client.ImportDatasetAsync(portable);
            Assert.Equal((2, "Bench 2"), (imported.Id, imported.Name));
            var again = await _client.ExportDatasetAsync(2);
            // Re-exporting dataset 2 must give the same definition ids and the same measurement
            // values as the export it was imported from.
            Assert.Equal(portable.MeasurementDefinitions.Select(d => d.Id), again.MeasurementDefinitions.Select(d => d.Id));
            Assert.Equal(portable.PortableMeasurements.Select(m => m.Value.Single().ToString()), again.PortableMeasurements.Select(m => m.Value.Single().ToString()));
            Assert.Equal(409, (await Assert.ThrowsAsync<HttpException>(() => _client.ImportDatasetAsync(portable))).Status);
        }

        [Fact]
        public async Task MergeMovesTheEventsAsThePairsSay()
        {
            await UploadBench();
            // Dataset 2 holds "volts" in mV and "temperature", with one event of 5000.0 and 25.0.
            await _client.CreateUpdateDatasetAsync(new DatasetUploadRequestFactory("other")
                .AddScalarMeasurementDefinition("volts", c => c.Units("mV"))
                .AddScalarMeasurementDefinition("temperature")
                .AddMeasurementEvents(events => events.AddEvent(5000.0, 25.0))
                .Build());
            var definitions = await _client.GetMeasurementDefinitionsAsync(2);
            // Only "volts" is paired, with voltage (id 1), and its metadata overwrites the
            // destination's. "temperature" has no pair and still arrives in dataset 1, as the next
            // check shows.
            await _client.MergeDatasetsAsync(new DatasetMergePair
            {
                DatasetToMergeId = 2,
                DestinationDatasetId = 1,
                MeasurementTypeMergePairs = new System.Collections.Generic.List<MeasurementTypeMergePair>
                {
                    new MeasurementTypeMergePair { MeasurementTypeToMergeId = definitions[0].Id, DestinationMeasurementTypeId = 1, SourceMetadataOverwritesDestination = true }
                }
            });
            var measurements = await _client.GetAllMeasurementsAsync(1);
            // The moved event is appended after Bench's four measurements. volts lands as voltage
            // at index 4, keeping its raw value of 5000.0.
            Assert.Equal(new[] { "voltage", "current", "voltage", "current", "voltage", "temperature" }, measurements.Select(m => m.MeasurementDefinitionName));
            Assert.Equal(5000.0, (double)measurements[4].Value["value"]);
            var merged = await _client.ExportDatasetAsync(1);
            // Because the source metadata overwrites the destination, voltage now carries the
            // source units "mV".
            Assert.Equal("mV", (string)merged.MeasurementDefinitions.First(d => d.Name == "voltage").Configuration["units"]);
            // The source dataset is gone after the merge.
            Assert.Equal(404, (await Assert.ThrowsAsync<HttpException>(() => _client.ExportDatasetAsync(2))).Status);
            var itself = new DatasetMergePair { DatasetToMergeId = 1, DestinationDatasetId = 1 };
            // Merging a dataset into itself is refused with 400 and leaves the 6 measurements
            // unchanged.
            Assert.Equal(400, (await Assert.ThrowsAsync<HttpException>(() => _client.MergeDatasetsAsync(itself))).Status);
            Assert.Equal(6, (await _client.GetAllMeasurementsAsync(1)).Count);
        }

        [Fact]
        public async Task AllMeasurementsOfADatasetHaveTheirIds()
        {
            await UploadBench();
            var measurements = await _client.GetAllMeasurementsAsync(1);
            // Measurement ids run event by event and then definition by definition, so index 3 is
            // the second event's current reading, 1.1.
            Assert.Equal(new[] { 1, 2, 3, 4 }, measurements.Select(m => m.Id));
            Assert.Equal(("supply", "current", 1.1), (measurements[3].MeasurementDefinitionGroup, measurements[3].MeasurementDefinitionName, (double)measurements[3].Value["value"]));
            // An unknown dataset id answers 404 as an HttpException here, unlike the plain
            // Exception thrown by the by-id dataset lookup.
            Assert.Equal(404, (await Assert.ThrowsAsync<HttpException>(() => _client.GetAllMeasurementsAsync(5))).Status);
        }

        [Fact]
        public async Task RequestsGoThroughTheDebugProxy()
        {
            // repository.invalid never resolves: only the proxy, here the stand-in, can answer.
            var proxied = new MeasurementRepositoryClient("http://repository.invalid/", _url);
            // BaseUrl is the given host with "api" appended after its trailing slash.
            Assert.Equal("http://repository.invalid/api", proxied.BaseUrl);
            Assert.Equal(await _client.GetVersionAsync(), await proxied.GetVersionAsync());
            // An empty dataset list shows the request was answered through the second URL, since
            // the host itself can't answer.
            Assert.Empty(await proxied.GetDatasetsAsync());
            // Without the second URL, the same host fails with HttpRequestException.
            await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => new MeasurementRepositoryClient("http://repository.invalid/").GetVersionAsync());
        }

        /// <summary>
        /// Exposes the base client's protected BasicGet and FileGet, and counts handlers that are
        /// still alive. CreateHttpClientHandler adds one and the handler's Dispose removes one, so
        /// a count of 0 after requests means as many handlers were disposed as were created.
        /// </summary>
        private class PlainClient : KeysightHttpClient
        {
            public PlainClient(string baseUrl) : base(baseUrl) { }

            public int OpenHandlers;

            public Task<User> Get(string path) => BasicGet<User>(path);

            public Task<Stream> Download(string path) => FileGet(path, null);

            protected override HttpClientHandler CreateHttpClientHandler()
            {
                OpenHandlers++;
                return new CountedHandler(this);
            }

            private class CountedHandler : HttpClientHandler
            {
                private readonly PlainClient _client;

                public CountedHandler(PlainClient client) { _client = client; }

                protected override void Dispose(bool disposing)
                {
                    _client.OpenHandlers--;
                    base.Dispose(disposing);
                }
            }
        }

        /// <summary>
        /// Counts Post calls, so the test can tell whether any continuation was sent back to this
        /// context. base.Post still queues the callback to the thread pool, so the work runs either
        /// way.
        /// </summary>
        private class CountingContext : SynchronizationContext
        {
            public int Posts;

            public override void Post(SendOrPostCallback callback, object state)
            {
                Posts++;
                base.Post(callback, state);
            }
        }

        [Fact]
        public async Task StatusCodesBecomeResultsOrHttpExceptions()
        {
            // A separate minimal app lets each endpoint give one exact response shape. "await
            // using" disposes it when the test ends.
            await using var listener = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            listener.MapGet("/ok", () => Results.Content("{ \"name\": \"ann\" }", "application/json"));
            listener.MapGet("/forbidden", () => Results.StatusCode(403));
            listener.MapGet("/broken", () => Results.Content("boom", statusCode: 500));
            listener.MapGet("/garbage", () => Results.Content("not json"));
            listener.MapGet("/none", () => Results.NoContent());
            listener.MapGet("/empty", () => Results.Ok());
            // Waits 3 s, well past the 200 ms timeout set later, to force a cancellation.
            listener.MapGet("/slow", async () => { await Task.Delay(3000); return Results.Ok(); });
            await listener.StartAsync();
            var client = new PlainClient(listener.Urls.First() + "/");

            Assert.Equal("ann", (await client.Get("ok")).Name);
            var forbidden = await Assert.ThrowsAsync<HttpException>(() => client.Get("forbidden"));
            // 403 gets a fixed message of its own.
            Assert.Equal((403, "You are not allowed to perform that operation"), (forbidden.Status, forbidden.Message));
            var broken = await Assert.ThrowsAsync<HttpException>(() => client.Get("broken"));
            // Other error statuses carry the status name and the body. The download error later in
            // this test carries the body without the status name.
            Assert.Equal((500, "Error received from the server(InternalServerError): boom"), (broken.Status, broken.Message));
            var garbage = await Assert.ThrowsAsync<HttpException>(() => client.Get("garbage"));
            // A 200 whose body isn't JSON still throws HttpException, keeping status 200 and
            // quoting the body.
            Assert.StartsWith("Could not deserialize the response body.  Actual response:\nnot json", garbage.Message);
            Assert.Equal(200, garbage.Status);
            // A 204 and a 200 with an empty body both come back as null instead of throwing.
            Assert.Null(await client.Get("none"));
            Assert.Null(await client.Get("empty"));
            Assert.Equal(404, (await Assert.ThrowsAsync<HttpException>(() => client.Get("missing"))).Status);
            // FileGet returns the raw body stream without deserializing it.
            Assert.Equal("{ \"name\": \"ann\" }", new StreamReader(await client.Download("ok")).ReadToEnd());
            var brokenFile = await Assert.ThrowsAsync<HttpException>(() => client.Download("broken"));
            Assert.Equal((500, "Error received from the server: boom"), (brokenFile.Status, brokenFile.Message));

            client.Timeout = TimeSpan.FromMilliseconds(200);
            // A timeout surfaces as OperationCanceledException or a subtype of it. OpenHandlers
            // back at 0 shows the handler was disposed on the cancelled path too.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => client.Get("slow"));
            Assert.Equal(0, client.OpenHandlers);

            // Nothing is posted back to the caller's context, so a caller that blocks on the task there doesn't deadlock.
            var previous = SynchronizationContext.Current;
            // The context is installed only around the call that starts the request and is
            // restored before awaiting, so the test's own await doesn't go through it. A Posts
            // count of 0 shows that no continuation inside GetDatasetsAsync resumed through it.
            var context = new CountingContext();
            SynchronizationContext.SetSynchronizationContext(context);
            var datasets = _client.GetDatasetsAsync();
            SynchronizationContext.SetSynchronizationContext(previous);
            Assert.Empty(await datasets);
            Assert.Equal(0, context.Posts);
        }
    }
}
