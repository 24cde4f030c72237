using System.Collections.Generic;
using System.IO;
using ProtoBuf;

// A table file: protobuf messages of T, one after another, each prefixed with its length (base-128 varint).
public class ProtoData<T>
{
    private List<T> m_rows = new List<T>();

    public ProtoData(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            while (stream.Position < stream.Length)
            {
                m_rows.Add(Serializer.DeserializeWithLengthPrefix<T>(stream, PrefixStyle.Base128));
            }
        }
    }

    public int Count
    {
        get { return m_rows.Count; }
    }

    public T this[int index]
    {
        get { return m_rows[index]; }
    }
}
