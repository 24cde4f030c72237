// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum ArmyBattleState
    {
        ABS_DEAD, ABS_NORMAL, ABS_WAIT, AFTER_BATTLE, IN_BATTLE, WAITING, DEST, DEAD
    }
}
