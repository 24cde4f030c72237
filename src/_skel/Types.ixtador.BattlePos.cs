// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum BattlePos
    {
        TopFront, MiddleFront, BottomFront, TopBack, MiddleBack, BottomBack
    }
}
