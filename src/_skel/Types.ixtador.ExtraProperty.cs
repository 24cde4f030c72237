// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum ExtraProperty
    {
        CRI, HIT, MATK, PATK, PEN, SPEED
    }
}
