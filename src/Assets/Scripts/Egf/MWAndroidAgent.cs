using UnityEngine;

// The Android side of the platform: the platform the client logs in through, the server it plays on, and the
// account switch of the sign-in bridge.
public class MWAndroidAgent : MonoBehaviour
{
    public static string MOBILE_SERVER_NAME
    {
        get { return WebComm.m_gameServer; }
    }

    public static ixtador.PlatformUser.PlatformType GetPlatformType()
    {
        return ixtador.PlatformUser.PlatformType.PLATFORM_SQALIYUN;
    }

    public static void ChangeAccount()
    {
        Globals.Instance.AndroidJoy7Manager.doSwitchAccount();
    }
}
