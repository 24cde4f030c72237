/*
 * Plain data holders that the cup info handler builds from a server reply: one object per player,
 * one per match and one per round, each filled entirely in its constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

//跨服战参战成员信息（具体服务器发来的转化信息）
public class CrossServerBattleInfo
{
    public int m_ID;
    public string m_name;
    public int m_server;
    public int m_level;
    public int m_hurtNum;
    public int m_fee;
    public int m_jobID;

    public CrossServerBattleInfo(int id,string name, int server, int level,int hurt,int fee,int jobID)
    {
        this.m_ID = id;
        this.m_name = name;
        this.m_server = server;
        this.m_level = level;
        this.m_hurtNum = hurt;
        this.m_fee = fee;
        this.m_jobID = jobID;
    }
}

//一场战斗的基础信息
public class TemBattleAgainstViewInfo
{
    public int m_leftID;
    public int m_rightID;
    public int m_Finish;        //0代表进行中，1代表有一方胜利，-1代表双方都没有胜利,-2双方都没有比赛
    public List<int> m_ScoreList = new List<int>();

    /// <summary>
    /// Counts each 1 in the results as a left win and each 0 as a right win; three wins decide the
    /// match. Three or more left wins give 1; otherwise three or more right wins give -1; no
    /// results at all give -2; anything else gives 0. For example, [1,0,1,1] gives 1, [0,0,0] gives
    /// -1 and [1,0] gives 0. Other values are skipped in the counts but kept in m_ScoreList.
    /// </summary>
    public TemBattleAgainstViewInfo(GodDataInfo godDataInfo)
    {
        this.m_leftID = godDataInfo.leftUid;
        this.m_rightID = godDataInfo.rightUid;

        //result,0--false,1--true，
        List<int> leftList = new List<int>();
        List<int> rightList = new List<int>();
        leftList.Clear();
        rightList.Clear();
        for (int i = 0; i < godDataInfo.result.Count; i++)
        {
            if (godDataInfo.result[i] == 1)
            {
                leftList.Add(godDataInfo.result[i]);
            }
            if (godDataInfo.result[i] == 0)
            {
                rightList.Add(godDataInfo.result[i]);
            }
        }
        if (leftList.Count == 0)
        {
            if (rightList.Count == 0)
            {
                m_Finish = -2;
            }
            else if (rightList.Count > 0 && rightList.Count < 3)
            {
                m_Finish = 0;
            }
            else
            {
                m_Finish = -1;
            }
        }
        else if (leftList.Count > 0 && leftList.Count < 3)
        {
            if (rightList.Count < 3)
            {
                m_Finish = 0;
            }
            else
            {
                m_Finish = -1;
            }
        }
        else
        {
            m_Finish = 1;
        }
        m_ScoreList.AddRange(godDataInfo.result);

    }

}

//一轮战斗的基础信息
public class BattleRoundInfo
{
    public int m_state;
    public List<TemBattleAgainstViewInfo> m_againstList = new List<TemBattleAgainstViewInfo>();

    public BattleRoundInfo(int state, List<TemBattleAgainstViewInfo> lst)
    {
        this.m_state = state;
        // The matches are copied into this object's own list, so later changes to the caller's
        // list do not reach it.
        m_againstList.AddRange(lst);

    }

}
