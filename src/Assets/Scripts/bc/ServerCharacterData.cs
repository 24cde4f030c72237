/*
 * Holds one server entry from the list together with the player's character on it, and derives
 * full, maintenance and character state from those fields. The parsing constructor collects
 * "key,value" fields into a dictionary and reads nine named keys from it. m_serverName is rebuilt
 * with a GUIColors prefix whenever the name is set through a constructor or the Name property.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerChareacterData
{
	/// <summary>
	/// Default entry: sid 1, two players against a full load of 6, weight 1, and job and level 0.
	/// </summary>
	public ServerChareacterData()
	{
		this.sid = 1;
		this.url = string.Empty;
		this.port = 0;
		this.totalNum = 2;
		this.name = string.Empty;
		this.job = 0;
		this.level = 0;
		this.matainString = string.Empty;
		m_weight = 1;
		overLoad = 6;
        m_hot = false;
        m_suggest = false;
        m_serverTag = -10000;
        m_serverName = string.Format("{0}{1}", GUIColors.C1, this.name);
	}

    private const string m_ipRegexStr = @"((?:(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))\.){3}(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d))))";  

	/// <summary>
	/// Each field is split at its first comma, so values may contain commas; keys are trimmed and
	/// values are not. A later duplicate key overwrites an earlier one, and a missing key or a
	/// non-integer number throws, which aborts ParseData.
	/// </summary>
	public ServerChareacterData(string[] strings, int overload)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (string tag in strings)
        {
            int index = tag.IndexOf(',');
            if (index >= 0)
            {
                string key = tag.Substring(0, index);
                key = key.Trim();
                string val = tag.Substring(index+1);
                dict[key] = val;
            }
        }

        this.sid = int.Parse(dict["serverID"]);
        this.url = dict["serverHost"];
        this.port = int.Parse(dict["serverPort"]);
        this.totalNum = int.Parse(dict["serverPlayerNum"]);
        this.name = dict["playerName"];
        this.job = int.Parse(dict["playerJob"]);
        this.level = int.Parse(dict["playerLv"]);
        this.matainString = dict["serverNotice"];
        this.m_weight = int.Parse(dict["serverWeight"]);
        overLoad = overload;
        m_hot = false;
        m_suggest = false;
        m_serverName = string.Format("{0}{1}", GUIColors.C1, this.name);
    }
	public int sid;
	public string url;
	public int port;
	public int totalNum;
	private string name;
	public int job;
	public int level;
    private int overLoad;
	public string matainString;

    public bool m_hot;
	public bool m_suggest;

    // server weight
    public int m_weight;

    public string m_serverName;
    public int m_serverTag;  

    #region ttt
    //内网
    public string m_neiIP = "192.168.0.111";
    //外网
	public string m_waiIP = "203.0.113.234";
    //正网
	public string m_zhengIP = "203.0.113.235";
    #endregion
	/// <summary>
	/// The setter keeps m_serverName in step with the name; writing the private field directly
	/// would leave the display name unchanged.
	/// </summary>
	public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
            m_serverName = string.Format("{0}{1}", GUIColors.C1, this.name);
        }
    }
    
	/// <summary>
	/// Full at or above the load limit and also under maintenance: with overLoad 10, both 10
	/// players and -1 count as full.
	/// </summary>
	public bool IsFull()
    {
        return this.totalNum >= this.overLoad || this.totalNum < 0;
    }

    public bool IsMantain()
    {
        return this.totalNum < 0;
    }

    public bool IsSuggest()
    {
        return m_suggest;
    }

    public bool IsHot()
    {
        return m_hot;
    }

    /// <summary>
    /// Any job of zero or above counts here; ParseData's own character checks require job above 0.
    /// </summary>
    public bool HasCharacter()
    {
        return this.job >= 0;
    }
}
