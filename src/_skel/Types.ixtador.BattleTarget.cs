// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public class BattleTarget : ProtoMessage
    {
    }
}
