// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum GetArmyType
    {
        GETARMYTYPE_LIST_REQUEST, GETARMYTYPE_FINDbd_REQUEST, GETARMYTYPE_INFO_REQUEST, COOK_LIST, MATCH_RESULT, INFO, LOG, REWARD, APPLY, GetPrivateInfo, SENDARMY, ARMYREG
    }
}
