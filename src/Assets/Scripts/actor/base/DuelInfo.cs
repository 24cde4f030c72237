/*
 * Holds the client's duel state, parsed from a server S2C_DualInfo message. Parse copies the
 * scalar fields and refreshes the player references and the player list. It then renumbers
 * colliding player ranks and sorts the list with Compare. Compare reads m_grade, which Parse sets
 * earlier in the same call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DuelInfo
{
	// 变量
	public int m_coolDown;											// 匹配冷却时间
	public int m_elo;
	public int m_goldCount;											// 挑战次数
	public int m_grade;												// 决斗大段位
    public ixtador.DualPlayerInfo m_lowGradePlayer;
    public ixtador.DualPlayerInfo m_currentGradePlayer;
    public List<ixtador.DualPlayerInfo> m_players;
    public int m_rank;

    public void Parse(ixtador.S2C_DualInfo info)
    {
        m_coolDown = info.coolDown;
        m_elo = info.elo;
        m_goldCount = info.goldCount;
        m_grade = info.grade;
        m_rank = info.rank;
        // A null player in the message keeps the previous value. Likewise, an empty or null
        // players list keeps the previous list.
        if (info.lowGradePlayer != null)
        {
            m_lowGradePlayer = info.lowGradePlayer;

        }
        if (info.players != null && info.players.Count > 0)
        {
            if (m_players == null)
            {
                m_players = new List<ixtador.DualPlayerInfo>();
            }
            else
            {
                m_players.Clear();
            }

            for (int i = 0; i < info.players.Count; i++)
            {
                m_players.Add(info.players[i]);
            }
        }

		Dictionary<int, int> existRankDic = new Dictionary<int, int> ();
        if (m_players != null)
        foreach(ixtador.DualPlayerInfo info1 in m_players)
        {
			// Key that packs grade and rank together. It stays distinct for each pair only while
			// grades stay below 100.
			int val = info1.dualGrade + info1.dualRank * 100;
			// Rank 1 is kept for players in the own grade. Others at rank 1, and any repeat of an
			// earlier grade-rank pair, move down one rank at a time. Example: two players at grade
			// 3, rank 2, in another grade; the second becomes rank 3.
			while (existRankDic.ContainsKey (val) || (info1.dualGrade != m_grade && info1.dualRank == 1))
			{
				// This changes the player objects held in the list directly.
				info1.dualRank++;
				val = info1.dualGrade + info1.dualRank * 100;
			}
			existRankDic.Add (val, 1);
        }

		if (m_players != null)
			m_players.Sort (Compare);

        if (info.currentGradePlayer != null)
        {
            m_currentGradePlayer = info.currentGradePlayer;
        }
    }

	/// <summary>
	/// Sort order: players of the own grade with rank 1 come first, then higher grades before lower
	/// ones, then ascending uid.
	/// </summary>
	private int Compare(ixtador.DualPlayerInfo info1, ixtador.DualPlayerInfo info2)
    {
		if (m_grade == info1.dualGrade && info1.dualRank == 1) {
			if (m_grade != info2.dualGrade || info2.dualRank != 1) {
				return -1;
			}
		}

		if (m_grade == info2.dualGrade && info2.dualRank == 1) {
			if (m_grade != info1.dualGrade || info1.dualRank != 1) {
				return 1;
			}
		}

		if (info1.dualGrade > info2.dualGrade) {
			return -1;
		}
		if (info1.dualGrade < info2.dualGrade) {
			return 1;
		}
		return info1.uid - info2.uid;
    }
}
