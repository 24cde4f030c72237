// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador.pb
{
    public class LoginReturnRes : ProtoMessage
    {
    }
}
