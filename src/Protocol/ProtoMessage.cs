using ProtoBuf;

namespace ixtador
{
    // Base of every protocol message and table config: keeps the fields this client does not know.
    public class ProtoMessage : IExtensible
    {
        private IExtension m_extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref m_extensionObject, createIfMissing);
        }
    }
}
