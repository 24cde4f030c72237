// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum JOB
    {
        TANK, ARCHER, MASTER, ASSASSIN
    }
}
