/*
 * Checks the request-building side without a server: the JSON that the fluent
 * DatasetUploadRequestFactory and each definition configurator produce, the multipart body made
 * from a request, UploadRequestBuilder's single-event recording, the JSON round trips of a
 * portable dataset, and the checks run when events are added. ExampleRequest is public and static,
 * and yields one request covering scalar, waveform, eye and constellation definitions, a property
 * and an attachment.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CygnetPerformanceTests;
using Keysight.N8844A;
using Keysight.N8844A.Internal;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Part002
{
    public class RequestBuilderTests
    {
        public static DatasetUploadRequest ExampleRequest()
        {
            // The first event supplies three values, for voltage, trace and eye, and no property
            // value. The second supplies all four values and then "SN-2" for serial.
            return new DatasetUploadRequestFactory("bench")
                .AddScalarMeasurementDefinition("voltage", c => c.Units("V").LowerLimit(0.5).UpperLimit(1.5), "power")
                .AddWaveformMeasurementDefinition("trace", c => c.XUnits("s").YUnits("V"))
                .AddEyeMeasurementDefinition("eye")
                .AddConstellationMeasurementDefinition("iq", c => c.AddCenter(1, -1, 0, "00").ValidDistance(0.25))
                .AddPropertyDefinition("serial", PropertyType.Text)
                .AddMeasurementEvents(events =>
                {
                    // WithAttachments(7) refers to the reference id 7 given to AddAttachment
                    // below.
                    events.AddEvent(1.25, new JObject { { "samples", new JArray(1, 2) } }, new ScalarMeasurement { Value = 3 }).WithAttachments(7);
                    events.AddEvent(2, new JObject(), new JObject(), new JObject(), "SN-2");
                })
                .AddAttachment(7, "log.txt", "hello attachment")
                .Build();
        }

        [Fact]
        public void FactoryBuildsTheRequestAndItsMultipartBody()
        {
            var request = ExampleRequest();
            Assert.Equal("bench", request.DatasetName);
            var voltage = request.MeasurementDefinitions[0];
            Assert.Equal(("voltage", "power", "scalar"), (voltage.Name, voltage.Group, voltage.MeasurementType));
            Assert.Equal(JObject.Parse("{ 'units': 'V', 'lowerLimit': 0.5, 'upperLimit': 1.5 }"), voltage.Configuration, JToken.EqualityComparer);
            Assert.Equal(JObject.Parse("{ 'xUnits': 's', 'yUnits': 'V' }"), request.MeasurementDefinitions[1].Configuration, JToken.EqualityComparer);
            // An eye definition without a configurator comes out as type "waveform" with an empty
            // configuration.
            Assert.Equal(("eye", "waveform", 0), (request.MeasurementDefinitions[2].Name, request.MeasurementDefinitions[2].MeasurementType, request.MeasurementDefinitions[2].Configuration.Count));
            // AddCenter(1, -1, 0, "00") appears as x, y, index and symbol.
            Assert.Equal(JObject.Parse("{ 'centers': [ { 'x': 1.0, 'y': -1.0, 'index': 0, 'symbol': '00' } ], 'validDistance': 0.25 }"),
                request.MeasurementDefinitions[3].Configuration, JToken.EqualityComparer);
            Assert.Equal(("serial", PropertyType.Text), (request.PropertyDefinitions[0].Name, request.PropertyDefinitions[0].PropertyType));

            var first = request.MeasurementEvents[0];
            Assert.Equal(1.25, (double)first.Measurements[0].Value["value"]);
            Assert.Equal("power", first.Measurements[0].MeasurementDefinitionGroup);
            // Only definitions given a group pass it on to their measurements. trace has none, so
            // it gets null.
            Assert.Null(first.Measurements[1].MeasurementDefinitionGroup);
            Assert.Equal(new JArray(1, 2), first.Measurements[1].Value["samples"], JToken.EqualityComparer);
            Assert.Equal(3.0, (double)first.Measurements[2].Value["value"]);
            Assert.Equal(new[] { 7 }, first.AttachmentReferences);
            // An event that supplied no property value gets no property entry at all, rather than
            // a null one.
            Assert.Empty(first.Properties);
            var second = request.MeasurementEvents[1];
            Assert.Equal(("serial", "SN-2"), (second.Properties.Single().PropertyDefinitionName, second.Properties.Single().Value));
            Assert.Equal(7, request.Attachments.Single().ReferenceId);

            // Splitting on "--" plus the boundary gives a preamble, the JSON part, one part per
            // attachment, and the closing "--\r\n". With one attachment that makes 4 pieces.
            var factory = new DatasetUploadMultipartRequestFactory();
            string body = new StreamReader(factory.CreateContent(request)).ReadToEnd();
            var parts = body.Split("--" + factory.Boundary);
            Assert.Equal(4, parts.Length);
            Assert.Contains("Content-Type: application/json", parts[1]);
            // The part body starts at the blank line that ends its headers, and JObject.Parse
            // skips the leading whitespace.
            var json = JObject.Parse(parts[1].Substring(parts[1].IndexOf("\r\n\r\n")));
            Assert.Equal("bench", (string)json["datasetName"]);
            Assert.Equal(2, ((JArray)json["measurementEvents"]).Count);
            // Attachments travel as their own parts, so the JSON part leaves out the attachments
            // field.
            Assert.Null(json["attachments"]);
            // Each attachment part carries its reference id as Content-ID and its file name in its
            // headers. The content is followed by CRLF before the next delimiter.
            Assert.Contains("Content-ID: 7", parts[2]);
            Assert.Contains("filename=log.txt", parts[2]);
            Assert.EndsWith("\r\n\r\nhello attachment\r\n", parts[2]);
            Assert.Equal("--\r\n", parts[3]);
        }

        [Fact]
        public void UploadRequestBuilderBuildsOneEventAndKeepsTheFirstDefinitionOfAGroupAndName()
        {
            // Every Record call adds to one event. The repeated cpu/load record keeps the first
            // definition's units "%" and limits 0 and 100, but its value 44 is still recorded.
            // other/load is a separate definition because its group differs.
            var builder = new UploadRequestBuilder("perf");
            builder.RecordScalarMeasurement("cpu", "load", 0, 100, "%", 42);
            builder.RecordScalarMeasurement("other", "load", null, null, "ms", 43);
            builder.RecordScalarMeasurement("cpu", "load", 1, 2, "s", 44);
            builder.RecordTextProperty("host", "alpha");
            // "host" again without a group adds no new definition, leaving it Text, yet "True" is
            // still recorded as a value.
            builder.RecordBooleanProperty("host", true);
            builder.RecordTextProperty("lab", "host", "beta");
            builder.RecordVersionProperty("build", new Version(1, 2, 3));
            // The current culture is given a comma decimal separator only around
            // RecordDecimalProperty. The recorded "0.5" shows the number is formatted
            // independently of that culture.
            var culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = comma;
            builder.RecordDecimalProperty("ratio", 0.5);
            CultureInfo.CurrentCulture = culture;
            var request = builder.Build();

            Assert.Equal("perf", request.DatasetName);
            Assert.Equal(new[] { ("cpu", "load"), ("other", "load") }, request.MeasurementDefinitions.Select(d => (d.Group, d.Name)));
            var load = request.MeasurementDefinitions[0];
            Assert.Equal("scalar", load.MeasurementType);
            Assert.Equal(JObject.Parse("{ 'units': '%', 'lowerLimit': 0.0, 'upperLimit': 100.0 }"), load.Configuration, JToken.EqualityComparer);
            Assert.Equal(new[] { (null, PropertyType.Text), ("lab", PropertyType.Text), (null, PropertyType.Version), (null, PropertyType.Decimal) },
                request.PropertyDefinitions.Select(p => (p.Group, p.PropertyType)));
            var single = request.MeasurementEvents.Single();
            Assert.Equal(new[] { 42.0, 43.0, 44.0 }, single.Measurements.Select(m => (double)m.Value["value"]));
            Assert.Equal("other", single.Measurements[1].MeasurementDefinitionGroup);
            Assert.Equal(new[] { "alpha", "True", "beta", "1.2.3", "0.5" }, single.Properties.Select(p => p.Value));
        }

        [Fact]
        public void PortableDatasetJsonRoundTrips()
        {
            var dataset = new PortableDataset { Name = "copy" };
            dataset.MeasurementDefinitions.Add(new MeasurementDefinitionWithId { Id = 3, Name = "voltage", MeasurementType = "scalar", Configuration = new JObject { { "units", "V" } } });
            dataset.PropertyDefinitions.Add(new PropertyDefinitionWithId { Id = 4, Name = "serial", PropertyType = PropertyType.Text });
            var measurement = new PortableMeasurement { MeasurementDefinitionName = "voltage", Properties = new System.Collections.ObjectModel.ObservableCollection<PortableProperty> { new PortableProperty { Name = "serial", Value = "SN-1" } } };
            measurement.Value.Add(new ScalarMeasurement { Value = 1.5 }.ToJObject());
            dataset.PortableMeasurements.Add(measurement);

            var json = JObject.Parse(dataset.ToJson());
            // PropertyType is written by name ("Text"), and a property without a group writes no
            // "group" key at all, so the indexer returns null.
            Assert.Equal("Text", (string)json["PropertyDefinitions"][0]["propertyType"]);
            Assert.Null(json["PortableMeasurements"][0]["Properties"][0]["group"]);
            // Serializing the deserialized copy must give the same JSON text, so nothing is lost
            // or reordered.
            var back = Newtonsoft.Json.JsonConvert.DeserializeObject<PortableDataset>(dataset.ToJson());
            Assert.Equal(dataset.ToJson(), back.ToJson());
            // The FromJObject/ToJObject and FromJson/ToJson pairs must round trip too.
            var copied = PortableMeasurement.FromJObject(measurement.ToJObject());
            Assert.Equal(1.5, (double)copied.Value.Single()["value"]);
            Assert.Equal("SN-1", PortableProperty.FromJson(measurement.Properties[0].ToJson()).Value);
        }

        [Fact]
        public void EventValuesAreCheckedAgainstTheDefinitions()
        {
            // Each AddEvent lists values for s, then w, then p. A fourth value throws. A
            // non-string property value throws with the value in its message. A double where the
            // waveform expects an object throws.
            var factory = new DatasetUploadRequestFactory("checks")
                .AddScalarMeasurementDefinition("s")
                .AddWaveformMeasurementDefinition("w")
                .AddPropertyDefinition("p", PropertyType.Integer);
            Assert.Throws<Exception>(() => factory.AddMeasurementEvents(e => e.AddEvent(1, new JObject(), "x", "one too many")));
            Assert.Equal("Property value (5) was not a string",
                Assert.Throws<Exception>(() => factory.AddMeasurementEvents(e => e.AddEvent(1, new JObject(), 5))).Message);
            Assert.StartsWith("Don't know how to handle measurement of type System.Double",
                Assert.Throws<Exception>(() => factory.AddMeasurementEvents(e => e.AddEvent(1, 2.0))).Message);
            // A long is accepted for the scalar and stored as 3.0. Build then yields exactly one
            // event, so the rejected calls above left nothing behind.
            factory.AddMeasurementEvents(e => e.AddEvent(3L));
            Assert.Equal(3.0, (double)factory.Build().MeasurementEvents.Single().Measurements.Single().Value["value"]);
        }

        [Fact]
        public void LimitsLeftUnsetStayNull()
        {
            // Only the limits that were set get values. Unset ones appear as explicit JSON nulls,
            // not as missing keys.
            var configuration = new DatasetUploadRequestFactory("limits").AddScalarMeasurementDefinition("s", c => c.Units("A").UpperLimit(2))
                .Build().MeasurementDefinitions.Single().Configuration;
            Assert.Equal(JTokenType.Null, configuration["lowerLimit"].Type);
            Assert.Equal(2.0, (double)configuration["upperLimit"]);
            var builder = new UploadRequestBuilder("limits");
            // With nulls passed, this overload writes all three configuration keys as null.
            builder.RecordScalarMeasurement("s", null, null, null, 1);
            Assert.Equal(JObject.Parse("{ 'units': null, 'lowerLimit': null, 'upperLimit': null }"),
                builder.Build().MeasurementDefinitions.Single().Configuration, JToken.EqualityComparer);
        }
    }
}
