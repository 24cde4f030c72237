// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum AdventureType
    {
        AdventureType_ShouLieDao, AdventureType_XunBaoTu, CASTLE_TYPE_EXP, Type_1, Type_2, HUNT, ADVENTURE_VIP, ADVENTURE_NORMAL, ADVENTURE_HUNT
    }
}
