using System;
using Google.Protobuf;
using Keysight.CdmProtobuf;

namespace CdmExample
{
    /// <summary>
    /// Builds a property tree, writes it to bytes, parses it back and prints the result.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var map = new PropertyMap();
            map.MapData["name"] = Value(new ScalarDataUnion { StringContent = "probe A" });
            map.MapData["impedance"] = Value(new ScalarDataUnion { ComplexDoubleContent = new ComplexDouble { ReContent = 50.0, ImContent = -0.25 } });
            map.MapData["taken"] = Value(new ScalarDataUnion { TimePointContent = new ChronoData { SecondsContent = 1765630000, FractionalContent = 500 } });

            var samples = new ArrayDataUnion { DoubleContent = new ArrayDouble(), Dataorder = "row-major" };
            samples.DoubleContent.DoubleContent.Add(new[] { 1.0, 2.0, 3.0, 4.0, 5.0, 6.0 });
            samples.Dimensions.Add(new uint[] { 2, 3 });
            map.MapData["samples"] = new PropertyNode { ValueType = new KVariant { ArrayData = samples } };

            var list = new PropertyList();
            list.ListData.Add(Value(new ScalarDataUnion { Int32Content = 7 }));
            list.ListData.Add(Value(new ScalarDataUnion { Int32Content = -12 }));
            map.MapData["counts"] = new PropertyNode { ListType = list };

            var tree = new PropertyNode { MapType = map };
            byte[] bytes = tree.ToByteArray();
            PropertyNode parsed = PropertyNode.Parser.ParseFrom(bytes);

            Console.WriteLine("Round trip equal: " + tree.Equals(parsed));
            Console.WriteLine("Bytes: " + bytes.Length);
            Console.WriteLine(parsed.ToString());
        }

        private static PropertyNode Value(ScalarDataUnion scalar)
        {
            return new PropertyNode { ValueType = new KVariant { ScalarData = scalar } };
        }
    }
}
