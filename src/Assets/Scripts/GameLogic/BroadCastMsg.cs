/*
 * Schedules one repeating system chat broadcast. Parse turns the server's start time and duration
 * into an expiry on Unity's Time.time clock and picks the first send time. The owner then calls
 * UpdateBroad with the current time to post the message through the net:chat event once per repeat
 * interval, and calls CheckCanDestroy to learn when it has expired.
 */
using System;
using UnityEngine;
using static SD;
using ixtador;
using ProtoBuf;


public class BroadCastMsg
{
    private int m_duration;
    private int m_startTime;
    private int m_repeatTime;
    private string m_msg;

    private float m_currentTime = 0.0f;
    private float m_destoryTime = 0.0f;

    public BroadCastMsg()
    {
        
    }

    public void SetData(int cu, int des, int re,string ms)
    {
        m_currentTime = cu;
        m_destoryTime = des;
        m_repeatTime = re;
        m_msg = ms;
    }


    // Init 是否第一次连接
    public void Parse(ixtador.BroadCastMsg msg, bool bInit)
    {
        m_duration = msg.duration;
        m_startTime = msg.startTime;
        m_repeatTime = msg.repeatTime;
        m_msg = msg.msg;
        

        if (m_repeatTime <= 0)
        {
            m_repeatTime = 60;
        }

        DateTime dtNow = PreStart.Instance.GetServerNow();
        DateTime dtTarget = new DateTime(1970, 1, 1, 8, 0, 0, 0);

        TimeSpan tSpan = dtNow - dtTarget;

        // Whole seconds of server time since the base DateTime above, on the same scale as
        // msg.startTime.
        int serverTime = (int)tSpan.TotalSeconds; 

        // 开始 + 持续 - 现在 =》 结束时间 
        int sub = (m_startTime + m_duration) - serverTime;

        m_destoryTime = UnityEngine.Time.time + sub;

        // Init: 随机广播时间
        if (bInit == true)
        {
            // On first connection the first send is spread randomly over one interval; the int
            // overload of Random.Range excludes the upper bound.
            m_currentTime = Time.time + UnityEngine.Random.Range(0, m_repeatTime);
        }
        else
        {
            m_currentTime = Time.time;
        }

    }

    public bool CheckCanDestroy(float nowTime)
    {
        if (nowTime >= m_destoryTime)
        {
            return true;
        }
        return false;

    }

    public void UpdateBroad(float nowTime)
    {
        if (nowTime >= m_currentTime)
        {
            EventManager.Notify("net:chat", CreateBroadMsg(m_msg));
            // At most one message is sent per call, so after a long gap the schedule catches up
            // over later calls.
            m_currentTime += m_repeatTime;
        }

    }



    private ixtador.ChatMsg CreateBroadMsg(string str)
    {
        ixtador.ChatMsg msg = new ixtador.ChatMsg();
        msg.type = ixtador.ChatType.CHAT_SYSTEM_BROADCAST;   // Broadcast
        msg.msg = str;

        return msg;
    }



}
