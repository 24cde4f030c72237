/*
 * Keeps private messages grouped by the other party's uid and tracks which ones are unread. AddPM
 * files each message into its conversation list and re-sorts that list by send time. New unread
 * messages are also put in m_unreadList. The mark-read methods only clear flags and raise events.
 * Tick later drops read entries from the unread list, so GetNewPMs can hold read messages until
 * Tick runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PMManager
{
    private Dictionary<int, List<PMData>> m_pmData = new Dictionary<int, List<PMData>>();
    private List<PMData> m_unreadList = new List<PMData>();

    /// <summary>
    /// Makes sure the conversation list exists, so GetPrivateMessages returns an empty list instead
    /// of null.
    /// </summary>
    public void InitUid(int uid)
    {
        List<PMData> list = null;
        if (!m_pmData.TryGetValue(uid, out list))
        {
            list = new List<PMData>();
            m_pmData.Add(uid, list);
        }
    }

    public PMData AddPM(ixtador.ChatMsg msg)
    {
        if (msg == null)
            return null;

        int otherId = msg.fromUid;
        // The key is always the other party. For example, if the local player is 100 and sends to
        // 200, the message is filed under 200.
        if (otherId == Globals.ME.m_Property.iId)
        {
            otherId = msg.toUid;
        }

        List<PMData> list = null;
        if (!m_pmData.TryGetValue(otherId, out list))
        {
            list = new List<PMData>();
            m_pmData.Add(otherId, list);
        }

        PMData data = new PMData()
        {
            m_senderName = msg.fromUsername,
            m_message = msg.msg,
            m_new = msg.bRead != true,
            m_senderUid = msg.fromUid,
            m_time = LocalLogic.ConvertFromUnixTimestamp(msg.sendTime).ToLocalTime(),
            m_intTime = msg.sendTime,
            m_otherId = otherId,
        };
        
        // The local player's own messages are never unread.
        if (Globals.ME.m_Property.iId == msg.fromUid)
        {
            data.m_new = false;
        }

        list.Add(data);
        // Sorting after each add keeps the list in send-time order, even when messages arrive out
        // of order.
        list.Sort();

        if (data.m_new)
        {
            m_unreadList.Add(data);
        }

        return data;
    }

    public List<PMData> GetPrivateMessages(int uid)
    {
        List<PMData> list = null;

        if (m_pmData.TryGetValue(uid, out list))
        {
            return list;
        }

        return null;
    }

    public bool HasUnreadPM()
    {
        foreach (KeyValuePair<int, List<PMData>> kv in m_pmData)
        {
            foreach (PMData data in kv.Value)
            {
                if (data.m_new == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public List<PMData> GetNewPMs()
    {
        // Returns the live list, not a copy, so later Tick calls change what the caller holds.
        return m_unreadList;
    }

    public void MarkAllAsRead()
    {
        foreach (KeyValuePair<int, List<PMData>> kv in m_pmData)
        {
            foreach (PMData data in kv.Value)
            {
                data.m_new = false;
            }
        }

        // Flags are cleared on every message, but m_unreadList keeps them until the next Tick.
        EventManager.Notify("social:mark_all_read");
    }

    public void MarkAsRead(int uid)
    {
        List<PMData> list = null;
        if (m_pmData.TryGetValue(uid, out list))
        {
            foreach (PMData data in list)
            {
                data.m_new = false;
            }
        }

        EventManager.Notify("social:mark_read", uid);
    }

    public void Tick()
    {
        // Removes every entry whose flag was cleared, through either mark method.
        m_unreadList.RemoveAll(d => !d.m_new);
    }
}
