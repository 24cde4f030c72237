/*
 * Each model, when built, scans the assembly of ProtoMessage for types that carry [ProtoContract]
 * themselves and keeps those whose share equals its own index; a type's key is its place in that
 * list. Serialize has RuntimeTypeModel.Default write the value into a memory buffer and then
 * copies its fields, as raw wire data, into the outer writer. Deserialize goes the other way: it
 * copies the fields of the message being read into a buffer and has the default model build an
 * object of the type for that key from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;

namespace ixtador
{
    // One of the eight models that Packet combines: it claims a fixed share of the game's [ProtoContract]
    // types (by a stable hash of the type name) and hands their (de)serialisation on to the runtime model.
    public abstract class mw_proto_serializer_base : TypeModel
    {
        public const int SHARE_COUNT = 8;

        private List<Type> m_types = new List<Type>();
        private Dictionary<Type, int> m_keys = new Dictionary<Type, int>();

        /// <summary>
        /// The attribute check does not look at base types; since GetShare depends only on the full
        /// name, each such type is held by exactly one of the eight models, with keys in the order
        /// GetTypes returns.
        /// </summary>
        protected mw_proto_serializer_base(int share)
        {
            foreach (Type type in typeof(ProtoMessage).Assembly.GetTypes())
            {
                if (Attribute.IsDefined(type, typeof(ProtoContractAttribute), false) && GetShare(type) == share)
                {
                    m_keys[type] = m_types.Count;
                    m_types.Add(type);
                }
            }
        }

        public static int GetShare(Type type)
        {
            // FNV-1a over the full name: the same share in every run
            uint hash = 2166136261;
            foreach (char c in type.FullName)
            {
                // The uint product wraps modulo 2^32 (C# arithmetic is unchecked by default),
                // which is what FNV-1a needs.
                hash = (hash ^ c) * 16777619;
            }
            // A uint modulo 8, so the share is always 0 to 7.
            return (int)(hash % SHARE_COUNT);
        }

        protected override int GetKeyImpl(Type type)
        {
            int key;
            // -1 for any type that belongs to another share or is not a contract.
            return m_keys.TryGetValue(type, out key) ? key : -1;
        }

        protected override void Serialize(int key, object value, ProtoWriter dest)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The value is written as a whole message; the reader then replays it from the
                // start, bounded by the buffer's length so CopyFields stops at its end.
                RuntimeTypeModel.Default.Serialize(ms, value);
                ms.Position = 0;
                using (ProtoReader reader = ProtoReader.Create(ms, RuntimeTypeModel.Default, null, ms.Length))
                {
                    CopyFields(reader, dest);
                }
            }
        }

        protected override object Deserialize(int key, object value, ProtoReader source)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (ProtoWriter writer = ProtoWriter.Create(ms, RuntimeTypeModel.Default, null))
                {
                    CopyFields(source, writer);
                    // Closing the writer before rewinding makes sure its buffered bytes are in ms
                    // before the default model reads it.
                    writer.Close();
                }
                ms.Position = 0;
                // value is passed on, so an existing instance is filled in; m_types[key] picks the
                // type to build.
                return RuntimeTypeModel.Default.Deserialize(ms, value, m_types[key]);
            }
        }

        // Copies the remaining fields of the message being read, as they are on the wire.
        private static void CopyFields(ProtoReader reader, ProtoWriter writer)
        {
            int field;
            // ReadFieldHeader gives 0 at the end of the message, which ends the copy.
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                WireType wireType = reader.WireType;
                ProtoWriter.WriteFieldHeader(field, wireType, writer);
                switch (wireType)
                {
                    // ReadUInt64 and WriteUInt64 follow the wire type set by the field headers, so
                    // both varints and 64-bit fixed fields keep their encoding.
                    case WireType.Variant:
                    case WireType.Fixed64:
                        ProtoWriter.WriteUInt64(reader.ReadUInt64(), writer);
                        break;
                    case WireType.Fixed32:
                        ProtoWriter.WriteUInt32(reader.ReadUInt32(), writer);
                        break;
                    case WireType.String:
                        // Length-delimited fields, nested messages included, are copied as their
                        // raw bytes.
                        ProtoWriter.WriteBytes(ProtoReader.AppendBytes(null, reader), writer);
                        break;
                }
            }
        }
    }

    public class mw_proto_serializer0 : mw_proto_serializer_base
    {
        public mw_proto_serializer0() : base(0) { }
    }

    public class mw_proto_serializer1 : mw_proto_serializer_base
    {
        public mw_proto_serializer1() : base(1) { }
    }

    public class mw_proto_serializer2 : mw_proto_serializer_base
    {
        public mw_proto_serializer2() : base(2) { }
    }

    public class mw_proto_serializer3 : mw_proto_serializer_base
    {
        public mw_proto_serializer3() : base(3) { }
    }

    public class mw_proto_serializer4 : mw_proto_serializer_base
    {
        public mw_proto_serializer4() : base(4) { }
    }

    public class mw_proto_serializer5 : mw_proto_serializer_base
    {
        public mw_proto_serializer5() : base(5) { }
    }

    public class mw_proto_serializer6 : mw_proto_serializer_base
    {
        public mw_proto_serializer6() : base(6) { }
    }

    public class mw_proto_serializer7 : mw_proto_serializer_base
    {
        public mw_proto_serializer7() : base(7) { }
    }
}
