// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public class S2C_GodOwnInfo : ProtoMessage
    {
    }
}
