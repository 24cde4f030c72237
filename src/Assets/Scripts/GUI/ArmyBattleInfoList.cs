/*
 * Lists the members of an ArmyBattleInfo under four column headers. SetArmyInfo copies the members
 * into m_dataList, and PlayerDead marks matching uids as ABS_DEAD. Both end in RefreshList, which
 * sorts the copies and rebuilds every list row. SetArmyInfo has to run first, because m_dataList
 * stays null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class ArmyBattleInfoList : MonoBehaviour
{
	private MWListUI m_list = null;

    private List<ArmyBattleMember> m_dataList;

	// Use this for initialization
	void Awake()
	{
		m_list = transform.Find( "list" ).GetComponent<MWListUI>();
        m_list.gameObject.layer = MWLayers.Default;
        string[] title = {"名称", "职业", "等级", "状态"};

        for (int i = 0; i < 4; i++)
        {
            MWSuperLabel label = transform.Find("title/t" + (i + 1).ToString()).GetComponent<MWSuperLabel>();
            label.Text = title[i];
        }
	}

	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

    /// <summary>
    /// Orders by state value first and then by seqID; for example, two members with equal state and
    /// seqIDs 3 and 1 sort as 1, 3.
    /// </summary>
    private int Sorter_ArmyBattleMember(ArmyBattleMember m1, ArmyBattleMember m2)
    {
        if (m1.state < m2.state)
        {
            return -1;
        }
        if (m1.state > m2.state)
        {
            return 1;
        }
        if (m1.seqID < m2.seqID)
        {
            return -1;
        }
        if (m1.seqID > m2.seqID)
        {
            return 1;
        }
        return 0;
    }

    public void SetArmyInfo(ArmyBattleInfo abi)
    {
        // Each member is copied into a new object, so the state changes PlayerDead makes land on
        // these copies and not on the members inside abi.
        m_dataList = new List<ArmyBattleMember>();
        abi.members.ForEach(delegate(ArmyBattleMember m)
        {
            ArmyBattleMember am = new ArmyBattleMember();
            am.level = m.level;
            am.name = m.name;
            am.state = m.state;
            am.uid = m.uid;
            am.jobID = m.jobID;
            am.seqID = m.seqID;
            m_dataList.Add(am);
        });

        RefreshList();
    }

    /// <summary>
    /// Returns how many entries in players matched a member: a uid listed twice counts twice, and
    /// unknown uids are skipped. The list is redrawn only when at least one entry matched.
    /// </summary>
    public int PlayerDead(List<int> players)
    {
        int count = 0;
        bool haveData = false;
        foreach (int i in players)
        {
            ArmyBattleMember am = m_dataList.Find(delegate(ArmyBattleMember m)
            {
                return i == m.uid;
            });
            if (am != null)
            {
                count++;
                am.state = ArmyBattleState.ABS_DEAD;
                haveData = true;
            }
        }
        if (haveData)
        {
            RefreshList();
        }
        return count;
    }

    private void RefreshList()
    {
        m_list.Clear();
        m_dataList.Sort(Sorter_ArmyBattleMember);

        foreach (ArmyBattleMember item in m_dataList)
        {
            m_list.AddItem(item);
        }
    }
}
