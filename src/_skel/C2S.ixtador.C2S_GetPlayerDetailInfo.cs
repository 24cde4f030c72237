// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public class C2S_GetPlayerDetailInfo : ProtoMessage
    {
    }
}
