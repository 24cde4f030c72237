// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum ROUND
    {
        ROUND_ONE, ROUND_TWO, ROUND_THREE, ROUND_FOUR, ROUND_FIVE
    }
}
