// SCAFFOLD: empty declaration, to be replaced by the real type
namespace SE
{
    public enum ERROR_CODE
    {
        _ERR_HUMAN_SKILL_LEVEL_MAX, _ERR_HUMAN_HONOR_NOT_ENOUGH
    }
}
