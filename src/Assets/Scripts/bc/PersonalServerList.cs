/*
 * Parses a downloaded server list into ServerChareacterData entries and chooses which server to
 * preselect. ParseData skips the first two lines, reads the full-load player count from the third,
 * and builds one entry per '$'-separated line that has at least eight fields. It then sorts IDs
 * newest first and by weight, flags hot and suggested servers, and sets m_recentServerID from the
 * remembered server, the newest server holding a character, or the heaviest server that is not
 * full. GetLoginServerID maps the host and port cached in PlayerPrefs back to an ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerListData
{
	public Dictionary<int, ServerChareacterData> m_serverDict;
	public List<int>			m_newServerID;
	public List<int>			m_weightServerList;
	public int 					m_jobServerID;
	public int					m_recentServerID;
	public int					m_serverOverLoad;
	public int					m_selectedServerID;

	/// <summary>
	/// Defaults: no server with a character yet (-1), recent server 1, and full load at 10 players
	/// until the list's third line overrides it.
	/// </summary>
	public ServerListData()
	{
		m_serverDict = new Dictionary<int, ServerChareacterData>();
		this.m_weightServerList = new List<int>();
		this.m_newServerID = new List<int>();
		m_jobServerID = -1;
		m_recentServerID = 1;
		m_serverOverLoad = 10;
		m_selectedServerID = -1;
	}

	public int GetLoginServerID() {
		string cacheHost = PlayerPrefs.GetString("cacheHost", string.Empty);
        int cachePort = PlayerPrefs.GetInt("cachePort", 0);
		return GetServerID(cacheHost, cachePort);
	}

    /// <summary>
    /// Linear scan returning the first match found, or -1 when no entry has that host and port.
    /// </summary>
    public int GetServerID(string host, int port)
    {
        foreach (ServerChareacterData sd in m_serverDict.Values)
        {
            if (sd.url == host && sd.port == port)
            {
                return sd.sid;
            }
        }

        return -1;
    }

    /// <summary>
    /// Clears the lists first, so each call replaces the previous parse; m_recentServerID and
    /// m_serverOverLoad carry over unless the new data changes them.
    /// </summary>
    public void ParseData(byte[] bytes)
    {
        m_newServerID.Clear();
        m_weightServerList.Clear();
        m_jobServerID = -1;
        m_serverDict.Clear();

        System.IO.MemoryStream memStream = new System.IO.MemoryStream(bytes);
        System.IO.StreamReader streamReader = new System.IO.StreamReader(memStream);
		int lineNum = 0;
		while(!streamReader.EndOfStream) {
			string line = streamReader.ReadLine();
			lineNum++;
			if(lineNum <= 2) continue;
			
			//第三行是服务器满载人数
			if(lineNum == 3){
				// Throws if the third line is not an integer; every server built after it gets
				// this value as its full-load threshold.
				m_serverOverLoad = int.Parse(line);
				continue;
			}

            string[] tags = line.Split('$');
            // Lines with fewer than eight fields are dropped: a single field, such as a blank
            // line, silently, anything else with a logged error.
            if (tags.Length >= 8)
            {
                ServerChareacterData sd = new ServerChareacterData(tags, m_serverOverLoad);
                {
                    int sid = sd.sid;

                    // A repeated sid overwrites the dictionary entry but is added to both ID lists
                    // again.
                    m_serverDict[sid] = sd;
                    m_newServerID.Add(sid);
                    m_weightServerList.Add(sid);

                    // update last played server
                    if (sd.totalNum >= 0 && sd.job > 0)
                    {
                        // Only servers with a positive job that are not under maintenance count
                        // here, and the highest sid wins: sids 3 and 7 both qualifying leave
                        // m_jobServerID at 7.
                        if (m_jobServerID == -1)
                        {
                            m_jobServerID = sid;
                        }
                        else if (m_serverDict[m_jobServerID].sid < sid) //名字等级都一样，选一个最近的,because newServerIdList in Desc Order
                        {
                            m_jobServerID = sid;
                        }
                    }
                }
            }
            else if (tags.Length != 1)
            {
				Debug.LogError("serverList parse error:" + tags.Length);
            }
		}

        // m_newServerID ends in descending sid order, and m_weightServerList in descending weight
        // with ties broken by descending sid.
        m_newServerID.Sort(CmpNewServer);
        m_weightServerList.Sort(CmpWeightServer);
        SetHotSuggest();

        // Contains runs first, so the dictionary lookup only happens for a listed ID; a listed
        // recent server with a character is kept as it is.
        if (m_newServerID.Contains(m_recentServerID) && m_serverDict[m_recentServerID].job > 0)
        {
            //if recent server has character then don't change m_selectedServerID; and if it don't has character then ...
        }
        else if (m_jobServerID > 0)
        {
            m_recentServerID = m_jobServerID;
        }
        else
        {
            // Falls back to the first non-full server in weight order; if every server is full,
            // m_recentServerID keeps its old value.
            for (int i = 0; i < m_weightServerList.Count; i++)
            {               
                int j = m_weightServerList[i];
                if (!m_serverDict[j].IsFull())
                {
                    m_recentServerID = j;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Flags by position in the newest-first list and never touches index 0: with two servers the
    /// second is hot, with three the second and third, and with four or more the second and third
    /// are hot and the fourth is suggested.
    /// </summary>
    private void SetHotSuggest()
    {
        int newCount = m_newServerID.Count;

        switch (newCount)
        {
            case 2:
                m_serverDict[m_newServerID[1]].m_hot = true;
                break;

            case 3:
                m_serverDict[m_newServerID[1]].m_hot = true;
                m_serverDict[m_newServerID[2]].m_hot = true;
                break;

            default:
                if (newCount >= 4)
                {
                    m_serverDict[m_newServerID[1]].m_hot = true;
                    m_serverDict[m_newServerID[2]].m_hot = true;
                    m_serverDict[m_newServerID[3]].m_suggest = true;
                }
                break;
        }
    }

    private int CmpNewServer(int s1, int s2)
    {
        // Subtraction gives descending order: CmpNewServer(3, 7) returns 4, placing 7 before 3.
        return s2 - s1;
    }

    /// <summary>
    /// Higher weight sorts first, e.g. s1 weight 5 against s2 weight 2 gives 2 - 5 = -3; equal
    /// weights fall back to the newer sid first.
    /// </summary>
    private int CmpWeightServer(int s1, int s2)
    {
        int w1 = m_serverDict[s1].m_weight;
        int w2 = m_serverDict[s2].m_weight;

        if (w1 != w2)
        {
            return w2 - w1;
        }

        return CmpNewServer(s1, s2);
    }
}
