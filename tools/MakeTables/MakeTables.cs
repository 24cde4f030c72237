// Turns the readable table sources into the table files the game reads.
//   source: src/Data/ClientProto/<Name>.json, a JSON array of rows of the config class ixtador.<Name>
//           (field names as in src/Protocol/Configs.cs, enums by name, TFloat values as plain numbers)
//   output: src/Data/ClientProto/<Name>.protodata, the rows as protobuf messages one after another, each
//           with a base-128 varint length prefix (what ProtoData<T> reads)
// Run from the project root: dotnet run --project tools/MakeTables [folder]
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;
using ixtador;

public static class MakeTables
{
    public static int Main(string[] args)
    {
        string folder = args.Length > 0 ? args[0] : Path.Combine("src", "Data", "ClientProto");
        JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Error,
            Converters = { new TFloatConverter() },
        });
        string[] sources = Directory.GetFiles(folder, "*.json");
        Array.Sort(sources, StringComparer.Ordinal);
        foreach (string source in sources)
        {
            string name = Path.GetFileNameWithoutExtension(source);
            Type type = FindConfig(name);
            JArray rows = JArray.Parse(File.ReadAllText(source));
            using (FileStream output = File.Create(Path.ChangeExtension(source, ".protodata")))
            {
                foreach (JToken row in rows)
                {
                    Serializer.NonGeneric.SerializeWithLengthPrefix(output, row.ToObject(type, json), PrefixStyle.Base128, 0);
                }
            }
            Console.WriteLine("{0}: {1} rows", name, rows.Count);
        }
        return 0;
    }

    // The config class of a table file: ixtador.<Name>, the case aside ("DrugConfig" holds drugConfig rows).
    private static Type FindConfig(string name)
    {
        foreach (Type type in typeof(ProtoMessage).Assembly.GetTypes())
        {
            if (type.Namespace == "ixtador" && string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return type;
            }
        }
        throw new Exception("no config class ixtador." + name);
    }

    // A TFloat is written in the sources as the number it stands for.
    private class TFloatConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(TFloat);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            TFloat value = new TFloat();
            value.v = (int)Math.Round(Convert.ToDouble(reader.Value) * 1000);
            return value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((TFloat)value).ToFloat());
        }
    }
}
