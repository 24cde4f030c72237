// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum TalentType
    {
        T1, T2, T3, ATTACK_TALENT, GENERAL_TALENT, DEFENSE_TALENT
    }
}
