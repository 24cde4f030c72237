/*
 * Holds the player's social lists (follow, recent, block and listener), the last diamond board and
 * diamond info messages, and a PM manager. Each of the four checks does a linear search of one
 * list for an entry with the given uid.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class SocialInfo
{
    public List<Socialist> m_followList = new List<Socialist>();
    public List<Socialist> m_recentList = new List<Socialist>();
    public List<Socialist> m_blockList = new List<Socialist>();
    public List<Socialist> m_listenerList = new List<Socialist>();

    public S2C_DiamondBoard m_diamondBoard;
    public S2C_DiamondInfo m_diamondInfo;

    public PMManager m_pmManager = new PMManager();

    public bool IsFollowed(int uid)
    {
        return m_followList.FindIndex(s => s.uid == uid) != -1;
    }

    public bool IsInBlockList(int uid)
    {
        return m_blockList.FindIndex(s => s.uid == uid) != -1;
    }

    public bool IsInRecent(int uid)
    {
        return m_recentList.FindIndex(s => s.uid == uid) != -1;
    }

    public bool IsInListener(int uid)
    {
        return m_listenerList.FindIndex(s => s.uid == uid) != -1;
    }
}
