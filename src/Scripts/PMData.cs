/*
 * Holds one private message and orders messages by their integer send time, earliest first, for
 * List.Sort.
 */
using System;
using UnityEngine;

public class PMData : IComparable<PMData>
{
    public int m_otherId;
    public int m_senderUid;
    public string m_senderName;
    public string m_message;
    public DateTime m_time;
    public int m_intTime;
    public bool m_new;
    public bool m_selfMsg;

    public int CompareTo(PMData other)
    {
        return m_intTime - other.m_intTime;
    }
}
