// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum PVPState
    {
        PVPState_SignIn, PVPState_JijieHuosaizhong, PVPState_Fanbisaizhong, PVPState_SignEnd
    }
}
