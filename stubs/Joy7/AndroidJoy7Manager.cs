// Stand-in for the Joy7 sign-in/pay bridge (AndroidJoy7Manager, the Unity side of the Joy7 Android SDK).
using System.Collections.Generic;
using UnityEngine;

public class AndroidJoy7Manager : MonoBehaviour
{
    public static AndroidJoy7Manager Instance;

    private bool m_isLogined;

    public bool IsLogined
    {
        get { return m_isLogined; }
    }

    // The SDK's sign-in. It has no screen of its own here: the account is the one typed into the game's login page.
    public void doLogin()
    {
        m_isLogined = true;
    }

    // The SDK's answer to a sign-in, { account, session }: handed on to the game's login.
    public void OnLogin(string[] args)
    {
        Globals.Instance.HttpServerList.LoginWithPlatformId(args[0], args[1]);
    }

    // Signs out of the SDK and goes back to the login.
    public void doSwitchAccount()
    {
        m_isLogined = false;
        LocalLogic.Logout();
    }

    // The SDK's account page: there is none here.
    public void doEnterUserAccount()
    {
    }

    // A payment always comes back unpaid.
    public void doPay(string orderId, string gameName, int amount, string productName, string extra)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        result["isSucceed"] = "0";
        result["data"] = string.Empty;
        result["purchaseId"] = string.Empty;
        EventManager.Notify("platform:charge_result", result);
    }
}
