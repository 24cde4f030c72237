// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public class mw_proto_serializer1 : ProtoMessage
    {
    }
}
