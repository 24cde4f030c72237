// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum ArmyTitle
    {
        ARMYTITLE_BOSS, CHAIRMAN, VICE_CHAIRMAN, MEMBER, ARMY_TITLE_MEMBER, ArmyTitle_Member, LEADER_1, LEADER_2, AT_HuiZhang
    }
}
