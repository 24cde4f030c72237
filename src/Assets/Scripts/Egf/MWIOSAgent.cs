/*
 * Connects the game to a native iOS platform SDK for login, purchases and session data. Outgoing
 * requests go through GfanInterfaces. Results come back as text to OnPlatformMessage, which parses
 * them, updates the GfanInterfaces login state and republishes them through EventManager as
 * "platform:..." events. DoLogin and DoCharge subscribe to those events before calling the SDK,
 * then poll each frame on flags their handlers set. The static entry points start these coroutines
 * on m_instance, which is only set in Awake, so they can only be used after this component has
 * woken.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System.Security.Cryptography;
using Ionic.Zlib;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ProtoBuf;
using Newtonsoft.Json;





public class MWIOSAgent : MonoBehaviour 
{
	static bool isEnterCommunity = false ;
	static ISubscriber m_subLeaveComm ;

    /// <summary>
    /// "__Internal" makes Unity bind these externs to native code linked into the iOS app itself
    /// rather than to a separate library.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_getAppStoreVersion")] 
    extern private static System.IntPtr _getAppStoreVersion() ;

    [DllImport("__Internal", EntryPoint = "_getAppVersion")] 
    extern private static System.IntPtr _getAppVersion() ;
    
	static Func<byte[], byte[]>	anj ;
	/// <summary>
	/// Holds the single live component that the static Login, Modify and Charge methods use to run
	/// coroutines; it stays null until Awake runs.
	/// </summary>
	private static MWIOSAgent m_instance = null;
	
	long getUid() {
		return GfanInterfaces.m_uid;
	}
	
	void Awake()
	{
		m_instance = this;

        UnityEngine.Debug.Log(@"MWIOSAgent -- gfan -- appstore");
		
		// The installed delegate passes the input and its length to Bonjour.r and returns a new
		// array of the same length as the result.
		ixtador.Client.ms_r = delegate(byte[] b) {
			byte[] ret = new byte[b.Length];
			Bonjour.r(b, b.Length, ret);
			return ret;
		};
	}

	void OnDestroy()
	{
	}

    static public ixtador.PlatformUser.PlatformType GetPlatformType()
    {
        return ixtador.PlatformUser.PlatformType.GFAN;
    }
    
    static public void Logout()
    {
        GfanInterfaces.logout();
    }
    
    static public void Login()
    {
	    // Stopping by name before starting keeps at most one login loop running; the string form
	    // of StopCoroutine only affects coroutines that were started by name.
	    m_instance.StopCoroutine("DoLogin");
	    m_instance.StartCoroutine("DoLogin");
    }
    
    IEnumerator DoLogin()
    {
	    // 必须循环， 验证失败(frozen account) 接着登录
	    while (true)
	    {
		    bool isleave = false;
		    UnityEngine.Debug.Log("do login~~");
		    ISubscriber sub = EventManager.Subscribe("platform:login_result");
		    sub.Handler = delegate(object[] obj)
		    {
			    if (!GfanInterfaces.m_isLogin)
			    {
				    UnityEngine.Debug.Log("login error.....do login~~");
				    isleave = true;
			    }
			    else
			    {
				    sub.Unsubscribe();
			    }
		    };
		    GfanInterfaces.login();
		    // Either flag can end the wait: OnPlatformMessage sets m_isLogin before it notifies,
		    // and the handler sets isleave only when the reported login failed.
		    while (!GfanInterfaces.m_isLogin && !isleave)
		    {
			    yield return null;
		    }
		    if (isleave)
		    {
			    bool quitGame = false;
			    MessageBoxMobile msgBox = Globals.Instance.GUIManagerMobile.ShowMessageBox("确定要退出游戏吗？",
				    MessageBoxMobile.ButtonType.OKCancel);
			    Vector3 pos = msgBox.transform.position;
			    pos.z = 10f;
			    msgBox.transform.position = pos;
			    msgBox.m_callback = delegate(MessageBoxMobile.ActionType act, bool o)
			    {
				    if (act == MessageBoxMobile.ActionType.OK)
				    {
					    LocalLogic.QuitGame();
					    quitGame = true;
				    }
			    };
			    // Unity's overloaded null check makes this wait last until the message box object
			    // has been destroyed, that is, until the player has answered it.
			    while (msgBox != null)
			    {
				    yield return null;
			    }
			    // If the player confirmed quitting, the coroutine ends without sending login_ok;
			    // on Cancel the outer loop subscribes again and retries the login.
			    if (quitGame)
			    {
				    yield break;
			    }
		    }
		    else break;
	    }
	    UnityEngine.Debug.Log("login ok~~~~~gfan");
	    EventManager.Notify("platform:login_ok", GfanInterfaces.m_uid);
    }


    
    static public void GuestRegist()
    {
      UnityEngine.Debug.LogError("not implemented!");
    }
    
    static public bool IsGuest
    {
        get
        {
            return GfanInterfaces.IsGuest;
        }
    }
    
    static public string Version
    {
        get
        {
            return string.Empty ;
        }
    }
    
    /// <summary>
    /// Only guests start DoModify, and DoModify ends at once, so this call currently has no further
    /// effect.
    /// </summary>
    static public void Modify()
    {
        if(IsGuest)
        {
	        m_instance.StopCoroutine("DoModify");
	        m_instance.StartCoroutine("DoModify");
        }
    }
    
    static public void EnterCommunity()
    {
    }
    
    IEnumerator DoModify()
    {
        yield break;
    }
    
    struct ChargeInfo
    {
        public string m_name ;
        public int m_rmb ;
    }
    
    static public void Charge(string name, int rmb)
    {
	    // Cancels any earlier purchase wait before starting a new one. The name and amount are
	    // packed into a struct because the string overload of StartCoroutine takes a single
	    // argument.
	    m_instance.StopCoroutine("DoCharge");
	    ChargeInfo cinfo = new ChargeInfo();
	    cinfo.m_name = name;
	    cinfo.m_rmb = rmb;
	    m_instance.StartCoroutine("DoCharge", cinfo);
    }
    
    IEnumerator DoCharge(ChargeInfo ci)
    {
	    string name = ci.m_name;
	    int rmb = ci.m_rmb;
	    
	    bool chargeEnd = false;
	    String orderid = String.Empty;
	    int uid = 0;
	    bool err = false;
	    string purchaseData = string.Empty;
	    string purchaseId = string.Empty;

	    ISubscriber sub = EventManager.Subscribe("platform:charge_result");
	    // args[0] is the dictionary built by OnPlatformMessage. Any isSucceed value other than "1"
	    // marks an error, a non-numeric value makes int.Parse throw, and a missing key throws
	    // inside the handler.
	    sub.Handler = delegate(object[] args)
	    {
		    Dictionary<string, string> obj = args[0] as Dictionary<string, string>;
		    err = int.Parse(obj["isSucceed"]) == 1 ? false : true;

		    //try getting status
		    purchaseData = obj["data"];
		    purchaseId = obj["purchaseId"];

		    chargeEnd = true;

		    sub.Unsubscribe();
	    };

	    UnityEngine.Debug.Log("call gfan_appstore: charge(RMB" + rmb + ")");

	    GfanInterfaces.BuyItem(string.Empty, name, name, rmb);

	    while(!chargeEnd) yield return null;

	    if(err)
	    {
		    UnityEngine.Debug.Log("~~~~~~charge error: " + orderid);
	    }
	    else
	    {
		    // Only a successful purchase sends the SDK's purchase data to the server and records
		    // the charge event.
		    NetSender.Instance.SendDepositHandled(uid, purchaseData);
		    LocalLogic.TDGACustomEvent("004","chargeSuccess");
		    UnityEngine.Debug.Log("~~~~~~~~chargeok(" + purchaseId + ")");
        
		    TDGAChargeInfo tinfo = new TDGAChargeInfo();
		    tinfo.setChargeID(purchaseId)
			    .setChargeType(TDGAPaymentType.Other)
			    .setCurrency(rmb)
			    .setVirtualCurrency(rmb*10);
		    TalkingDataGAPlugin.Charge(tinfo, Globals.PPM.m_parentPro.m_level);
	    }
    }

    static public IEnumerator DoCheckUpdate()
    {
          yield break ;
    }
    
    static public void SwitchAccount()
    {
        throw new Exception("Not implemented!");
    }
    
    static public void EnterBBS()
    {
    }
    
    static public string getSessionString()
    {
		return GfanInterfaces.getSessionString();
    }
    
    /// <summary>
    /// Messages look like "name:key=value,key=value". For example
    /// "login_result:isSucceed=1,UID=42,Token=t,isGuest=0" becomes the event
    /// "platform:login_result" with four entries.
    /// </summary>
    void OnPlatformMessage(string msg)
    {
        UnityEngine.Debug.Log("~~~~~~~~~~~~~~~~~~~~~~~~OnPlatformMessage: " + msg);
        // Empty pieces are dropped, and only the first two pieces are used, so any text after a
        // second colon is ignored.
        string[] strs = msg.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> obj = null;
        // A message with no colon leaves obj null, and subscribers then receive null as their
        // argument.
        if (strs.Length > 1)
        {
            obj = new Dictionary<string, string>();
            string[] paras = strs[1].Split(new char[] { ',' });
            foreach (var para in paras)
            {
                // The limit of 2 lets a value contain '='. A pair with no '=' throws on kv[1], and
                // a repeated key throws in Add.
                string[] kv = para.Split(new char[] { '=' }, 2);
                obj.Add(kv[0], kv[1]);
            }
        }
        string eventName = "platform:" + strs[0];
        if (eventName == "platform:login_result")
        {
            // Login state is written before Notify so DoLogin's polling loop and its handler both
            // see the updated m_isLogin.
            GfanInterfaces.m_isLogin = obj["isSucceed"] == "1";
            if (GfanInterfaces.m_isLogin)
            {
                GfanInterfaces.m_uid = long.Parse(obj["UID"]);
                GfanInterfaces.m_username = string.Empty;
                GfanInterfaces.m_session = obj["Token"];
				GfanInterfaces.m_isGuest = obj["isGuest"] == "1" ? true : false;
            }
        }
        EventManager.Notify(eventName, obj);
    }


}
