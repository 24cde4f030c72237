/*
 * Converts a team PVE message into client objects. The leader and each member become TeamPvePlayer
 * copies, and the stage id is resolved to PveData through PveTable. GetIsSelfTeam checks whether
 * the main player's id matches the leader's or any member's.
 */
using System.Collections.Generic;

public class TeamPvePlayer
{
    public int m_level = 0;
    public int m_uid = 0;
    public string m_userName = null;
    public int m_jobID = 0;

    public TeamPvePlayer()
    {
    }

    public void Parse(ixtador.TeamPvePlayer player)
    {
        m_level = player.level;
        m_uid = player.uid;
        m_userName = player.userName;
        m_jobID = player.jobID;
    }

}

public class TeamPveInfo
{
    public TeamPvePlayer m_leader;
    public bool m_isClose;
    public PveData m_pveData;
    public List<TeamPvePlayer> m_members = new List<TeamPvePlayer>();

    public TeamPveInfo()
    {
    }

    public void Parse(ixtador.TeamPveInfo info)
    {
        m_isClose = info.bClose;
        m_leader = new TeamPvePlayer();
        m_leader.Parse(info.leader);

        // Members are appended to the list as it stands, so parsing the same object twice lists
        // the roster twice.
        var memberList = info.members;
        for (int i = 0; i < memberList.Count; ++i)
        {
            TeamPvePlayer player = new TeamPvePlayer();
            player.Parse(memberList[i]);
            m_members.Add(player);
        }

        // Null when PveTable has no such stage; GetStageData then throws on m_pveData.
        m_pveData = Globals.Instance.PveTable.GetPveData(info.stageID);
    }

    public StageData GetStageData()
    {
        return Globals.Instance.StageTable.GetStage(m_pveData.m_sceneId);
    }

    public bool GetIsSelfTeam()
    {
        int uId = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.iId;
        if (m_leader.m_uid == uId)
        {
            return true;
        }
        for (int i = 0; i < m_members.Count; ++i)
        {
            TeamPvePlayer player = m_members[i];
            if (player.m_uid == uId)
            {
                return true;
            }
        }

        return false;
    }
}
