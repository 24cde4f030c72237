// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum ArmyActivityType
    {
        ARMY_DONATION, ARMY_FOOD
    }
}
