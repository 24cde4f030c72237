/*
 * Holds the client's global switches: where asset bundles come from, which server family is
 * selected, and the URL bases that follow from those choices. Host, port and bundle/version URLs
 * are read from WebComm, and platform information comes from MWAndroidAgent. GPU vendor and
 * build-flavor checks are each computed once and then cached. The nested GameConfig keeps settings
 * in PlayerPrefs and runs GM commands. Those commands can switch the stored server address, clear
 * stored config or toggle a charge-debug flag, and each success is confirmed through a broadcast
 * or chat message.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class GameDefine {
	public static bool m_isShipping = true;

	public enum BundleType {
		BUNDLE_SERVER,
		BUNDLE_LOCAL,
		BUNDLE_NONE,
	}

	public enum ServerType {
		SERVER_GFAN,
		SERVER_PUBLIC,
		SERVER_WANGCHEN,
		SERVER_DESIGN,
        SERVER_HLST,
	}
	
	public static BundleType m_bundleType = BundleType.BUNDLE_NONE;
	public static ServerType m_serverType = ServerType.SERVER_PUBLIC;
	
	public const string LOCAL_SERVER_NAME = "internal.game.example";
	public const string GFAN_SERVER_NAME = "dev3.game.example";
	
	public const string LOCAL_URL_BASE = "file:///D:/TSZ/client/mw/web/assetbundles/";
	public const string SERVER_URL_BASE = "http://dev.game.example/mw/webplayer/assetbundles/";
	public const string GFAN_URL_BASE = "http://dev3.game.example/mw/webplayer/assetbundles/";


	public static string MOBILE_SERVER_NAME{
		get{return MWAndroidAgent.MOBILE_SERVER_NAME;}
	}
	
	public static string GetServer(){
		return WebComm.m_gameServer;;
	}
	
	public static int GetPort(){
		return WebComm.m_gameServerPort;
	}
	
	/// <summary>
	/// Both server and local modes stream bundles; only BUNDLE_NONE returns false.
	/// </summary>
	public static bool IsUseStream(){
		return m_bundleType == BundleType.BUNDLE_SERVER || m_bundleType == BundleType.BUNDLE_LOCAL;
	}
	
	/// <summary>
	/// Any mode other than BUNDLE_SERVER falls back to the local file base, including BUNDLE_NONE.
	/// </summary>
	public static string GetUrlBase(){
		if(m_bundleType == BundleType.BUNDLE_SERVER){
			return WebComm.m_bundleBase;
		}
		else
			return LOCAL_URL_BASE;
	}

    /// <summary>
    /// Same selection as GetUrlBase: the WebComm bundle base in server mode, the local file base
    /// otherwise.
    /// </summary>
    public static string GetSpoiledUrlBase(){
		if(m_bundleType == BundleType.BUNDLE_SERVER){
			return WebComm.m_bundleBase;
		}
		else
			return LOCAL_URL_BASE;
	}
	
    /// <summary>
    /// Only server mode yields a URL, with a trailing slash appended to WebComm.m_versionUrl; every
    /// other mode returns an empty string.
    /// </summary>
    public static string GetVersionUrl()  
    {
        string url = string.Empty;
        if (m_bundleType == BundleType.BUNDLE_SERVER)
        {
            url = WebComm.m_versionUrl + "/";
        }
        else
        { }
        return url;
    }

    static bool m_isTegra = false;
    static bool m_checkTegra = true;
    public static bool IsTegra
    {
        get
        {
            // The flag is cleared before the vendor is read, so the lookup runs at most once per
            // process.
            if (m_checkTegra)
            {
				m_checkTegra = false;
				// The vendor string is lower-cased first, so any casing of the vendor name
				// matches.
				m_isTegra = SystemInfo.graphicsDeviceVendor.ToLower().Contains("nvidia");
            }
            
            return m_isTegra;

        }
    }

	static bool m_isTegraVersion = false;
	static bool m_checkTegraVersion = true;
	public static bool IsTegraVersion{
		get{ 
			// Cached like IsTegra: the text asset is loaded once and the result reused on later
			// reads.
			if(m_checkTegraVersion){
				m_checkTegraVersion = false;
				TextAsset ta = Resources.Load("Version/tegra") as TextAsset;
				m_isTegraVersion = ta.text.Contains("tegra");
			}
			return m_isTegraVersion;
		}
	}
  

    public static ixtador.PlatformUser.PlatformType PlatformType
    {
        get
        {
            return MWAndroidAgent.GetPlatformType();
        }
    }

    public static ixtador.User.ClientType ClientType
    {
        get
        {
            // Returns the Android client type whatever the platform.
            ixtador.User.ClientType tp = ixtador.User.ClientType.CLIENT_ANDROID;
            return tp;
        }
    }

    public class GameConfig
    {
        public const string CONFIG_KEY_GAME_SERVER_ADDR = "config_key_game_server_addr";
        /// <summary>
        /// reset() clears only the keys listed here, and the instance constructor is what adds the
        /// server-address key.
        /// </summary>
        static List<string> keyList = new List<string>();
        static bool m_Chargedebuggable = false;
        GameConfig()
        {
            keyList.Add(CONFIG_KEY_GAME_SERVER_ADDR);
        }

        /// <summary>
        /// Returns false when PlayerPrefs throws, instead of letting the exception propagate.
        /// </summary>
        public static bool set(string key, string value)
        {
            try
            {
                PlayerPrefs.SetString(key, value);
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// An empty string comes back both for a missing key and for a failed read, so callers
        /// cannot tell the two cases apart.
        /// </summary>
        public static string get(string key)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return string.Empty;
            }
            string ret = string.Empty;
            try
            {
                ret = PlayerPrefs.GetString(key);
            }
            catch (System.Exception)
            {

            }
            finally
            {
            }
            return ret;

        }

        /// <summary>
        /// Writes an empty string over each registered key rather than deleting it, so HasKey stays
        /// true and get returns empty.
        /// </summary>
        public static bool reset()
        {
            foreach (string key in keyList)
            {
                PlayerPrefs.SetString(key, string.Empty);
            }
            return true;
        }
        public static bool Chargedebuggable
        {
            get { return m_Chargedebuggable;}
        }

        public static bool processConfig(string cmd, string valueStr)
        {
            bool cmdSuc = true;
            if (CheckGMSign.SWITCH_SERVER.Equals(cmd))
            {
                // The broadcast is queued only when the address was actually stored.
                if (set(CONFIG_KEY_GAME_SERVER_ADDR, valueStr))
                {
                    System.DateTime now = PreStart.Instance.GetServerNow();
                    System.DateTime startTime = new System.DateTime(1970, 1, 1, 8, 0, 0, 0);
                    System.TimeSpan span = now - startTime;
                    // Whole seconds between the server's current time and the fixed reference time
                    // built on the line above, truncated to int.
                    int current = (int)span.TotalSeconds;
                    ixtador.S2C_BroadCast broadCastData = new ixtador.S2C_BroadCast();
                    ixtador.BroadCastMsg broadCast = new ixtador.BroadCastMsg();
                    broadCast.duration = 10;
                    broadCast.msg = "当前服务器切换为" + valueStr+",重启应用生效!";
                    broadCast.repeatTime = 60;
                    // The notice starts 60 seconds after now, shows for 10 and has repeatTime 60;
                    // the queue is cleared first so this notice replaces pending ones.
                    broadCast.startTime = current + 60;
                    broadCastData.msgs.Add(broadCast);
                    NetReceiver.instance.clearCurrentBroadCastQueneAndPushSome(broadCastData);
                }
            }
            else if (CheckGMSign.CLEAR_ALL_CONFIG.Equals(cmd))
            {
                reset();
            }
            else if (CheckGMSign.CHARGE_DEBUG.Equals(cmd)){
				// Trimmed and lower-cased, so " Open " works; any value other than open/close
				// marks the command as failed.
				if (valueStr.Trim().ToLower().Equals("open")) {
					m_Chargedebuggable = true;
				} else if (valueStr.Trim().ToLower().Equals("close")) {
					m_Chargedebuggable = false;
				} else {
						cmdSuc = false;
				}
			}else{
                cmdSuc = false;
            }
            // Each recognised command that succeeds posts a system chat line with id 1 reading
            // "执行成功!".
            if (cmdSuc)
            {
                ixtador.ChatMsg chat = new ixtador.ChatMsg();
                chat.id = 1;
                chat.type = ixtador.ChatType.CHAT_TYPE_SYS;
                chat.msg = "执行成功!";
                UI_Chat.Instance.AddChatMsg(chat);
            }
            return false;
        }
    }

}
