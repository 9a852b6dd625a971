/*
 * Runs xUnit tests on the generated protobuf message classes of the CDM schema. Most tests
 * serialize a message to bytes and parse it back, either through RoundTrip or with hand-written
 * byte arrays, then compare content, oneof cases and exact output bytes. Other tests cover Clone,
 * MergeFrom, equality, JSON ToString and descriptor reflection. Tree builds a fresh nested
 * property tree for the tests that need one. NonDefaultValue and WireTypeOf let one test check
 * each field's wire tag by walking the descriptors.
 */
using System;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Keysight.CdmProtobuf;
using Xunit;

namespace Tests.Part003
{
    public class CdmMessageTests
    {
        /// <summary>
        /// Serializes the message and parses the bytes with the given parser, so the result is a
        /// new instance and assertions compare content, not references.
        /// </summary>
        private static T RoundTrip<T>(T message, MessageParser<T> parser) where T : IMessage<T>
        {
            return parser.ParseFrom(message.ToByteArray());
        }

        [Fact]
        public void EveryScalarKindRoundTripsInAKVariant()
        {
            var scalars = new[]
            {
                new ScalarDataUnion { StringContent = "text" },
                new ScalarDataUnion { FloatContent = 1.5f },
                new ScalarDataUnion { DoubleContent = -2.25 },
                new ScalarDataUnion { Int8Content = -8 },
                new ScalarDataUnion { Int16Content = -1600 },
                new ScalarDataUnion { Int32Content = -320000 },
                new ScalarDataUnion { Int64Content = -6400000000L },
                new ScalarDataUnion { UnsignedInt8Content = 200 },
                new ScalarDataUnion { UnsignedInt16Content = 60000 },
                new ScalarDataUnion { UnsignedInt32Content = 4000000000 },
                new ScalarDataUnion { UnsignedInt64Content = 18000000000000000000UL },
                new ScalarDataUnion { BoolContent = true },
                new ScalarDataUnion { ComplexFloatContent = new ComplexFloat { ReContent = 1, ImContent = 2 } },
                new ScalarDataUnion { ComplexDoubleContent = new ComplexDouble { ReContent = 3, ImContent = 4 } },
                new ScalarDataUnion { DurationContent = new ChronoData { SecondsContent = 5, FractionalContent = 6 } },
                new ScalarDataUnion { TimePointContent = new ChronoData { SecondsContent = 7, FractionalContent = 8 } },
            };
            Assert.Equal(16, scalars.Select(s => s.ContentCase).Distinct().Count());
            foreach (var scalar in scalars)
            {
                // Sets a second field next to the oneof, so the round trip checks that both fields
                // survive together.
                var variant = new KVariant { ScalarData = scalar, Wellknowntype = "unit" };
                var parsed = RoundTrip(variant, KVariant.Parser);
                Assert.Equal(variant, parsed);
                // Checks the restored oneof member directly, beyond the message-wide equality
                // above.
                Assert.Equal(scalar.ContentCase, parsed.ScalarData.ContentCase);
            }
        }

        [Fact]
        public void EveryArrayKindRoundTripsWithDimensionsAndDataOrder()
        {
            var arrays = new[]
            {
                new ArrayDataUnion { StringContent = new ArrayString { StringContent = { "a", "b" } } },
                new ArrayDataUnion { FloatContent = new ArrayFloat { FloatContent = { 1f, 2f } } },
                new ArrayDataUnion { DoubleContent = new ArrayDouble { DoubleContent = { 1.5, 2.5 } } },
                new ArrayDataUnion { Int8Content = new ArrayInt8 { Int8Content = ByteString.CopyFrom(0xFF, 0x01) } },
                new ArrayDataUnion { Int16Content = new ArrayInt16 { Int16Content = { -3, 4 } } },
                new ArrayDataUnion { Int32Content = new ArrayInt32 { Int32Content = { -5, 6 } } },
                new ArrayDataUnion { Int64Content = new ArrayInt64 { Int64Content = { -7L, 8L } } },
                new ArrayDataUnion { UnsignedInt8Content = new ArrayUnsignedInt8 { UnsignedInt8Content = ByteString.CopyFrom(9, 10) } },
                new ArrayDataUnion { UnsignedInt16Content = new ArrayUnsignedInt16 { UnsignedInt16Content = { 11, 12 } } },
                new ArrayDataUnion { UnsignedInt32Content = new ArrayUnsignedInt32 { UnsignedInt32Content = { 13, 14 } } },
                new ArrayDataUnion { UnsignedInt64Content = new ArrayUnsignedInt64 { UnsignedInt64Content = { 15, 16 } } },
                new ArrayDataUnion { BoolContent = new ArrayBool { BoolContent = { true, false } } },
                new ArrayDataUnion { ComplexFloatContent = new ArrayFloat { FloatContent = { 1f, -1f } } },
                new ArrayDataUnion { ComplexDoubleContent = new ArrayDouble { DoubleContent = { 2, -2 } } },
                new ArrayDataUnion { DurationContent = new ArrayChronoData { ChronoContent = { new ChronoData { SecondsContent = 1 }, new ChronoData { FractionalContent = 2 } } } },
                new ArrayDataUnion { TimePointContent = new ArrayChronoData { ChronoContent = { new ChronoData { SecondsContent = 3 }, new ChronoData { SecondsContent = 4 } } } },
            };
            Assert.Equal(16, arrays.Select(a => a.ContentCase).Distinct().Count());
            foreach (var array in arrays)
            {
                // Each array is changed in place so that every oneof case is tested alongside the
                // two fields that sit outside the oneof.
                array.Dataorder = "column-major";
                // Add with a collection appends both values, giving dimensions [1, 2].
                array.Dimensions.Add(new uint[] { 1, 2 });
                // Wraps the array in a KVariant so it travels through the variant's array field,
                // and reads it back from there.
                var parsed = RoundTrip(new KVariant { ArrayData = array }, KVariant.Parser).ArrayData;
                Assert.Equal(array, parsed);
                Assert.Equal(array.ContentCase, parsed.ContentCase);
                Assert.Equal(new uint[] { 1, 2 }, parsed.Dimensions);
                Assert.Equal("column-major", parsed.Dataorder);
            }
        }

        /// <summary>
        /// Builds a root map whose "list" entry holds a list of an int32 scalar and a one-element
        /// bool array, and whose "inner" entry holds a map with "deep" set to the string "x". Each
        /// node sets exactly one of ValueType, ListType or MapType. Each call returns new objects,
        /// so callers may change the result.
        /// </summary>
        private static PropertyNode Tree()
        {
            var list = new PropertyList();
            list.ListData.Add(new PropertyNode { ValueType = new KVariant { ScalarData = new ScalarDataUnion { Int32Content = 1 } } });
            list.ListData.Add(new PropertyNode { ValueType = new KVariant { ArrayData = new ArrayDataUnion { BoolContent = new ArrayBool { BoolContent = { true } } } } });
            var inner = new PropertyMap();
            inner.MapData["deep"] = new PropertyNode { ValueType = new KVariant { ScalarData = new ScalarDataUnion { StringContent = "x" } } };
            var map = new PropertyMap();
            map.MapData["list"] = new PropertyNode { ListType = list };
            map.MapData["inner"] = new PropertyNode { MapType = inner };
            return new PropertyNode { MapType = map };
        }

        [Fact]
        public void PropertyTreeRoundTrips()
        {
            var tree = Tree();
            var parsed = RoundTrip(tree, PropertyNode.Parser);
            Assert.Equal(tree, parsed);
            // Walks root to "inner" to "deep" to confirm the deepest leaf survived the round trip.
            Assert.Equal("x", parsed.MapType.MapData["inner"].MapType.MapData["deep"].ValueType.ScalarData.StringContent);
            Assert.Equal(2, parsed.MapType.MapData["list"].ListType.ListData.Count);
        }

        [Fact]
        public void CloneIsDeepMergeAddsAndEqualityFollowsContent()
        {
            var tree = Tree();
            var clone = tree.Clone();
            Assert.Equal(tree, clone);
            // Equal content must give equal hash codes.
            Assert.Equal(tree.GetHashCode(), clone.GetHashCode());
            clone.MapType.MapData["inner"].MapType.MapData["deep"].ValueType.ScalarData.StringContent = "y";
            Assert.NotEqual(tree, clone);
            Assert.Equal("x", tree.MapType.MapData["inner"].MapType.MapData["deep"].ValueType.ScalarData.StringContent);

            var target = new ArrayInt32 { Int32Content = { 1 } };
            // Merging appends repeated fields, so [1] merged with [2, 3] gives [1, 2, 3].
            target.MergeFrom(new ArrayInt32 { Int32Content = { 2, 3 } });
            Assert.Equal(new[] { 1, 2, 3 }, target.Int32Content);
            var scalar = new ScalarDataUnion { Int32Content = 1 };
            // Merging a message set to another oneof member replaces the current one: the int32
            // case becomes the double case.
            scalar.MergeFrom(new ScalarDataUnion { DoubleContent = 2 });
            Assert.Equal(ScalarDataUnion.ContentOneofCase.DoubleContent, scalar.ContentCase);
            // Equality compares which member is set, not only the number it holds.
            Assert.NotEqual(new ScalarDataUnion { FloatContent = 1 }, new ScalarDataUnion { DoubleContent = 1 });
        }

        [Fact]
        public void JsonTextAndDescriptorNameTheFields()
        {
            var variant = new KVariant { ScalarData = new ScalarDataUnion { UnsignedInt16Content = 42 } };
            // ToString renders JSON with camel-case field names, in this exact spacing.
            Assert.Equal("{ \"scalarData\": { \"unsignedInt16Content\": 42 } }", variant.ToString());
            var array = new ArrayDataUnion { Int8Content = new ArrayInt8 { Int8Content = ByteString.CopyFrom(1, 2) } };
            // The outer key is the ArrayDataUnion member and the inner key is the ArrayInt8 field.
            // Bytes 1, 2 appear as the base64 text "AQI=".
            Assert.Contains("\"int8Content\": { \"int8Content\": \"AQI=\" }", array.ToString());

            var file = CdmReflection.Descriptor;
            Assert.Equal(22, file.MessageTypes.Count);
            // Looking a type up by name returns the same descriptor instance that the generated
            // class exposes.
            Assert.Same(ScalarDataUnion.Descriptor, file.FindTypeByName<Google.Protobuf.Reflection.MessageDescriptor>("ScalarDataUnion"));
            Assert.Equal("ArrayBool", ArrayBool.Descriptor.Name);
            Assert.Equal("content", ScalarDataUnion.Descriptor.Oneofs.Single().Name);
            Assert.Equal(16, ScalarDataUnion.Descriptor.Oneofs.Single().Fields.Count);
            // Fields[1] selects a field by its number, not by its position, so this checks that
            // field 1 is packed.
            Assert.True(ArrayUnsignedInt64.Descriptor.Fields[1].IsPacked);
            // Lookup uses the schema's snake_case name, not the C# property name.
            var field = ScalarDataUnion.Descriptor.FindFieldByName("double_content");
            var message = new ScalarDataUnion();
            // Setting a oneof member through reflection also selects that member, as the property
            // setter does.
            field.Accessor.SetValue(message, 2.5);
            Assert.Equal(2.5, message.DoubleContent);
        }

        [Fact]
        public void AddedMessagesWriteEachFieldAsTheDescriptorSays()
        {
            // The classes of CdmMessages.cs: ScalarDataUnion and the Array* messages but ArrayDataUnion.
            foreach (var type in CdmReflection.Descriptor.MessageTypes.Where(t => t.Name == "ScalarDataUnion" || (t.Name.StartsWith("Array") && t.Name != "ArrayDataUnion")))
            {
                // A fresh message per field means the bytes hold only that one field.
                foreach (var field in type.Fields.InFieldNumberOrder())
                {
                    var message = (IMessage)Activator.CreateInstance(type.ClrType);
                    // Uses a non-default value so a singular field is sure to be written.
                    object value = NonDefaultValue(field);
                    // Repeated fields are filled by adding one element to the list the accessor
                    // returns.
                    if (field.IsRepeated)
                    {
                        ((System.Collections.IList)field.Accessor.GetValue(message)).Add(value);
                    }
                    else
                    {
                        field.Accessor.SetValue(message, value);
                    }
                    var input = new CodedInputStream(message.ToByteArray());
                    // A packed repeated field is written as one length-delimited block; every
                    // other field uses the wire type of its scalar type.
                    var wireType = field.IsRepeated && field.IsPacked ? WireFormat.WireType.LengthDelimited : WireTypeOf(field.FieldType);
                    // The type and field name in the message identify which field failed.
                    Assert.True(input.ReadTag() == WireFormat.MakeTag(field.FieldNumber, wireType), type.Name + "." + field.Name);
                    // Skipping the value and then reaching the end proves the message wrote
                    // exactly one field.
                    input.SkipLastField();
                    Assert.True(input.IsAtEnd, type.Name + "." + field.Name);
                }
            }
        }

        /// <summary>
        /// Returns a boxed value of the exact CLR type the accessor expects, for example 1u for
        /// UInt32. The default branch serves message-typed fields: an empty sub-message is still
        /// written as a length-delimited field.
        /// </summary>
        private static object NonDefaultValue(FieldDescriptor field)
        {
            switch (field.FieldType)
            {
                case FieldType.Double: return 1.0;
                case FieldType.Float: return 1f;
                case FieldType.Int32: return 1;
                case FieldType.Int64: return 1L;
                case FieldType.UInt32: return 1u;
                case FieldType.UInt64: return 1UL;
                case FieldType.Bool: return true;
                case FieldType.String: return "a";
                case FieldType.Bytes: return ByteString.CopyFrom(1);
                default: return Activator.CreateInstance(field.MessageType.ClrType);
            }
        }

        /// <summary>
        /// Doubles are 8 fixed bytes and floats 4. Strings, bytes and messages are length-prefixed.
        /// All other types used here (int32, int64, uint32, uint64, bool) are varints.
        /// </summary>
        private static WireFormat.WireType WireTypeOf(FieldType type)
        {
            switch (type)
            {
                case FieldType.Double: return WireFormat.WireType.Fixed64;
                case FieldType.Float: return WireFormat.WireType.Fixed32;
                case FieldType.String: case FieldType.Bytes: case FieldType.Message: return WireFormat.WireType.LengthDelimited;
                default: return WireFormat.WireType.Varint;
            }
        }

        [Fact]
        public void OneofIsReplacedOnSetAndOnParse()
        {
            var scalar = new ScalarDataUnion { StringContent = "a" };
            // Setting another member clears the string, which then reads as empty.
            scalar.Int64Content = 5;
            Assert.Equal(ScalarDataUnion.ContentOneofCase.Int64Content, scalar.ContentCase);
            Assert.Equal("", scalar.StringContent);
            scalar.ClearContent();
            Assert.Equal(ScalarDataUnion.ContentOneofCase.None, scalar.ContentCase);

            // Two different content fields in one stream: the last one wins.
            var bytes = new ScalarDataUnion { StringContent = "first" }.ToByteArray()
                .Concat(new ScalarDataUnion { BoolContent = true }.ToByteArray()).ToArray();
            // Concatenated messages parse as a merge, so the later member (bool) replaces the
            // earlier string.
            var parsed = ScalarDataUnion.Parser.ParseFrom(bytes);
            Assert.Equal(ScalarDataUnion.ContentOneofCase.BoolContent, parsed.ContentCase);
            Assert.True(parsed.BoolContent);
        }

        [Fact]
        public void DimensionsReadPackedAndUnpackedAndAppendOnMerge()
        {
            // Tag 130 (packed): 130 1, length 2, values 2 3. Tag 128 (unpacked): 128 1, value 4.
            var parsed = ArrayDataUnion.Parser.ParseFrom(new byte[] { 130, 1, 2, 2, 3, 128, 1, 4 });
            // The parser accepts both encodings and appends in stream order: [2, 3] then [4].
            Assert.Equal(new uint[] { 2, 3, 4 }, parsed.Dimensions);
            // The writer always emits the packed form: the tag, then length 3, then 2, 3, 4.
            Assert.Equal(new byte[] { 130, 1, 3, 2, 3, 4 }, parsed.ToByteArray());

            var target = new ArrayDataUnion { Dimensions = { 9 } };
            // Merging appends the source after the existing 9.
            target.MergeFrom(parsed);
            Assert.Equal(new uint[] { 9, 2, 3, 4 }, target.Dimensions);

            // Byte 10 is field 1 packed, with length 2 and values 1, 2. Byte 8 is field 1 as a
            // single varint with value 3.
            var packedInts = ArrayInt32.Parser.ParseFrom(new byte[] { 10, 2, 1, 2, 8, 3 });
            Assert.Equal(new[] { 1, 2, 3 }, packedInts.Int32Content);
        }

        [Fact]
        public void UnknownFieldsSurviveParseAndWrite()
        {
            // Field 9 (varint 77) is not part of ArrayString or ScalarDataUnion.
            var withUnknown = new byte[] { 10, 1, (byte)'a', 72, 77 };
            var array = ArrayString.Parser.ParseFrom(withUnknown);
            Assert.Equal(new[] { "a" }, array.StringContent);
            // The unknown field is written back byte for byte after the known field.
            Assert.Equal(withUnknown, array.ToByteArray());
            // Equality includes unknown fields, so a message built without field 9 is not equal.
            Assert.NotEqual(new ArrayString { StringContent = { "a" } }, array);

            // Byte 48 is field 6 as a varint with value 3. Varint 200, 1 decodes to 200, an
            // unknown field 25 with value 5.
            var scalar = ScalarDataUnion.Parser.ParseFrom(new byte[] { 48, 3, 200, 1, 5 });
            Assert.Equal(3, scalar.Int32Content);
            // Clone also copies the unknown fields.
            Assert.Equal(new byte[] { 48, 3, 200, 1, 5 }, scalar.Clone().ToByteArray());
        }

        [Fact]
        public void DefaultValuesAreNotWritten()
        {
            // Unset fields and empty repeated fields produce no bytes.
            Assert.Empty(new ArrayInt8().ToByteArray());
            Assert.Empty(new ArrayDouble().ToByteArray());
            Assert.Equal(0, new ArrayChronoData().CalculateSize());
            Assert.Empty(new ScalarDataUnion().ToByteArray());
            // A oneof field that is set is written even when it holds its default value.
            var zero = new ScalarDataUnion { Int32Content = 0 };
            // Field 6 is written with value 0.
            Assert.Equal(new byte[] { 48, 0 }, zero.ToByteArray());
            // Because the field is written even at zero, parsing brings back the int32 case rather
            // than None.
            Assert.Equal(ScalarDataUnion.ContentOneofCase.Int32Content, ScalarDataUnion.Parser.ParseFrom(zero.ToByteArray()).ContentCase);
        }
    }
}
