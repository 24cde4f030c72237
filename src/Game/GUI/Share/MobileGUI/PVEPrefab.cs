/*
 * Runs the multiplayer dungeon lobby window. Awake builds two right-hand panels from prefabs,
 * announces entry to the server and subscribes to "pve:info" (a full snapshot) and "pve:update"
 * (changed teams only). Both handlers rebuild m_teamList, look up the player's own team, pick
 * which right panel is visible and mirror the list into grid rows tracked by m_idxs. Start fills
 * m_pveList from the dungeon table, and SetClearListMessage reads that list. OnDestroy drops all
 * three subscriptions and announces leaving.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVEPrefab : MonoBehaviour
{
    public PVEChoiceMapPrefab m_pveChoiceMapPrefab;
    public PVETeamMessage m_pveTeamMessagePrefab;

    SpriteText m_text0;
    SpriteText m_text1;
    MWGridList m_teamListT;
    UIButton m_closeBtn;
    UIButton m_resetBtn;
    PVEChoiceMapPrefab m_pveChoiceMapT;
    PVETeamMessage m_pveTeamMessageT;

    TeamPveInfo m_selfTeam;
    int m_selfGameID;
    List<TeamPveInfo> m_teamList = new List<TeamPveInfo>();
    List<PveData> m_pveList = new List<PveData>();

    int m_page;
    Dictionary<int, int> m_idxs = new Dictionary<int, int>();

    ISubscriber m_subInfo;
    ISubscriber m_subUpdate;
    ISubscriber m_subCloseAllWindow;

    void Awake()
    {
        // Places the window's top-left corner at the top-left of the standard screen: x is minus
        // half the width, y is plus half the height, and z is the PVE GUI depth.
        this.transform.localPosition = new Vector3(
                    -MWGUIManagerMobile.StandardHalfScreenSize.x,
                    MWGUIManagerMobile.StandardHalfScreenSize.y,
                    MWGUIManagerMobile.m_guiz_PVE);

        // The contents stay hidden until the first "pve:info" snapshot shows them.
        MWGUITools.Hide(this.transform.Find("contents").gameObject);
        m_text0 = this.transform.Find("contents/text0").GetComponent<SpriteText>();
        m_text0.Text = string.Empty;
        m_text1 = this.transform.Find("contents/text1").GetComponent<SpriteText>();
        m_text1.Text = string.Empty;
        m_teamListT = this.transform.Find("contents/list0/list").GetComponent<MWGridList>();
        m_closeBtn = this.transform.Find("closeBtn").GetComponent<UIButton>();

        m_resetBtn = this.transform.Find("contents/btnReset").GetComponent<UIButton>();

        // Both panels share the local position (612, 0, -0.1), and SetRightState keeps exactly one
        // of them visible.
        m_pveChoiceMapT = (PVEChoiceMapPrefab)Instantiate(m_pveChoiceMapPrefab);
        m_pveChoiceMapT.transform.parent = this.transform.Find("contents");
        m_pveChoiceMapT.transform.localPosition = new Vector3(612, 0, -0.1f);

        m_pveTeamMessageT = (PVETeamMessage)Instantiate(m_pveTeamMessagePrefab);
        m_pveTeamMessageT.transform.parent = this.transform.Find("contents");
        m_pveTeamMessageT.transform.localPosition = new Vector3(612, 0, -0.1f);
        // This is paired with SendTeamPveEnter(false) in OnDestroy.
        NetSender.Instance.SendTeamPveEnter(true);

        // Every team row goes on this single grid page, and m_page is the key for each later
        // AddItem, UpdateItem and DeleteItem call.
        m_page = m_teamListT.AddPage();

        m_subInfo = EventManager.Subscribe("pve:info");
        // Arguments: [0] all teams, [1] ids of dungeons cleared today, [2] a flag that blocks
        // reset when true. The whole team list is replaced. The team panel is filled if the player
        // has a team; otherwise the map picker gets only uncleared dungeons.
        m_subInfo.Handler = delegate(object[] args)
        {
            MWGUITools.Show(this.transform.Find("contents").gameObject);
            m_teamList = (List<TeamPveInfo>)args[0];
            m_selfTeam = GetSelfTeam();
            SetRightState();
            SetTeamList();

            List<int> clearIds = (List<int>)args[1];
            List<PveData> messageList = SetClearListMessage(clearIds);
            if (m_selfTeam != null)
            {
                m_pveTeamMessageT.SetTeamMessage(m_selfTeam, m_selfGameID);
            }
            else
            {
                m_pveChoiceMapT.SetListMessage(messageList);
            }
            SetResetBtnState(!(bool)args[2],clearIds.Count>0);
        };

        m_subUpdate = EventManager.Subscribe("pve:update");
        // Argument [0] holds only the changed teams, matched to existing entries by leader uid.
        m_subUpdate.Handler = delegate(object[] args)
        {
            List<TeamPveInfo> tpiList = (List<TeamPveInfo>)args[0];
            for (int i = 0; i < tpiList.Count; i++)
            {
                TeamPveInfo tpi = tpiList[i];
                if (tpi.m_isClose)//关闭该队伍
                {
                    // A close for a team that isn't in the list yields -1 and is ignored.
                    int idx = GetIndex(tpi);
                    if (idx != -1 && idx < m_teamList.Count)
                    {
                        m_teamList.RemoveAt(idx);
                    }
                }
                else//局部更新队伍信息或者加入一个新队伍
                {
                    bool find = false;
                    // There is no break, so every entry with that leader uid is replaced.
                    for (int j = 0; j < m_teamList.Count; j++)
                    {
                        TeamPveInfo teamT = m_teamList[j];
                        if (teamT.m_leader.m_uid == tpi.m_leader.m_uid)
                        {
                            m_teamList[j] = tpi;
                            find = true;
                        }
                    }
                    // An unknown leader uid means a new team, which is appended at the end.
                    if (!find)
                    {
                        m_teamList.Add(tpi);
                    }
                }
            }
            //找自己所属的队伍,正常情况下自己至多只属于一个队伍
            m_selfTeam = GetSelfTeam();
            SetRightState();
            SetTeamList();
            // Unlike the snapshot handler, this one does not refresh the map picker when the
            // player has no team.
            if (m_selfTeam != null)
            {
                m_pveTeamMessageT.SetTeamMessage(m_selfTeam, m_selfGameID);
            }

        };
        m_subCloseAllWindow = EventManager.Subscribe("gui:close_all_window");
        m_subCloseAllWindow.Handler = new System.Action<object[]>(OnCloseAllWindow);
    }

    void Start()
    {
        m_text0.Text = GUIColors.C1 + "每个副本每天可以进行一次，队伍人数满两人或以上即可开始。";
        m_text1.Text = GUIColors.C1 + "多人副本掉落勋章可去勋章商人处兑换奖励。";

        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            // Destroying the window runs OnDestroy, which unsubscribes and sends the leave
            // message.
            Destroy(this.gameObject);
        });

        // Keeps dungeons whose required stage passes CheckStageEqualLess against the player's
        // cleared stage, then sorts them by m_stage. A dungeon's position in this list is what
        // SetClearListMessage compares with clear ids.
        Dictionary<int, PveData> pveMaps = Globals.Instance.PveTable.GetPveDataList();
        foreach (KeyValuePair<int, PveData> kvp in pveMaps)
        {
            PveData pveData = kvp.Value;
            if (Globals.Instance.StageTable.CheckStageEqualLess(pveData.m_needStage, Globals.PPM.m_stageClearID))
            {
                m_pveList.Add(pveData);
            }
        }
        SortPveList(m_pveList);

        m_resetBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            int pveResetMoney = Globals.Instance.PayTable.GetPveResetRmb();
            int money = Globals.PPM.m_rmb;
            // Only the local gold balance is checked before confirming. On confirm, the reset is
            // sent and the button is hidden at once, without waiting for a reply.
            if (money >= pveResetMoney)
            {
                Globals.Instance.GUIManagerMobile.ShowPayBox(
                    string.Format("{0}重置今天所有多人副本需要花费{1}{2}金币{3}，是否确定？", GUIColors.C1, GUIColors.C3, pveResetMoney, GUIColors.C1),
                    30025,() =>
                    {
                            NetSender.Instance.SendResetTeamPve();
                            m_resetBtn.Hide(true);
                        });
            }
            else
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "金币不足", MessageBoxMobile.ButtonType.OK);
            }            
        });
    }

    void Update()
    {
        // Runs every frame: the whole window is hidden while a battle replay plays and shown again
        // at the PVE depth otherwise.
        if (BattleRecord.m_isPlaying)
        {
            MWGUITools.HideGameObject(this.gameObject);
        }
        if (!BattleRecord.m_isPlaying)
        {
            MWGUITools.ShowGameObject(this.gameObject, MWGUIManagerMobile.m_guiz_PVE);

        }
    }

    void OnDestroy()
    {
        if (m_subInfo != null)
        {
            m_subInfo.Unsubscribe();
        }
        if (m_subUpdate != null)
        {
            m_subUpdate.Unsubscribe();
        }
        if (m_subCloseAllWindow != null)
        {
            m_subCloseAllWindow.Unsubscribe();
        }
        NetSender.Instance.SendTeamPveEnter(false);

    }

    /// <summary>
    /// Linear search by leader uid; returns the first matching position, or -1.
    /// </summary>
    int GetIndex(TeamPveInfo tpi)
    {
        int idx = -1;
        for (int i = 0; i < m_teamList.Count; i++)
        {
            TeamPveInfo teamT = m_teamList[i];
            if (teamT.m_leader.m_uid == tpi.m_leader.m_uid)
            {
                return i;
            }
        }
        return idx;
    }

    /// <summary>
    /// Treats each dungeon's id as its 1-based position in the sorted m_pveList and keeps those not
    /// in clearIds. Example: three dungeons and clearIds [2] return the entries at indices 0 and 2.
    /// An empty clearIds returns all of them.
    /// </summary>
    List<PveData> SetClearListMessage(List<int> clearIds)
    {
        List<PveData> list = new List<PveData>();
        for (int i = 0; i < m_pveList.Count;i++)
        {
            PveData pveData = m_pveList[i];
            int temp = i + 1;
            int idx = clearIds.FindIndex((int id) => { return (temp == id); });
            if (idx < 0)
            {
                list.Add(pveData);
            }
        }
        return list;
    }

    /// <summary>
    /// The team panel is shown when the player belongs to a team, the map picker otherwise; both
    /// are shown at z -0.1.
    /// </summary>
    void SetRightState()
    {
        if (m_selfTeam != null)
        {
            m_pveTeamMessageT.gameObject.ShowGameObject(-0.1f);
            m_pveChoiceMapT.gameObject.HideGameObject();
        }
        else
        {
            m_pveChoiceMapT.gameObject.ShowGameObject(-0.1f);
            m_pveTeamMessageT.gameObject.HideGameObject();
        }
    }

    /// <summary>
    /// Syncs grid rows to m_teamList by position, with m_idxs mapping each list position to its
    /// grid item index. Recorded rows are updated, new positions are added and recorded, and
    /// surplus rows are deleted. Example: 4 recorded rows and 2 teams update positions 0 and 1,
    /// then delete 2 and 3. The second row value is true when the player has no team.
    /// </summary>
    void SetTeamList()
    {
        int idxCount = m_idxs.Count;
        for (int i = 0; i < m_teamList.Count;i++ )
        {
            if (i < idxCount)
            {
                int idx = m_idxs[i];
                m_teamListT.UpdateItem(m_page, idx, new object[] { m_teamList[i], m_selfTeam == null });
            }
            else
            {
                int idx = m_teamListT.AddItem(m_page, new object[] { m_teamList[i], m_selfTeam == null });
                m_idxs[i] = idx;
            }
        }

        for (int i = m_teamList.Count; i < idxCount; i++)
        {
            int idx = m_idxs[i];
            m_teamListT.DeleteItem(m_page, idx);
            m_idxs.Remove(i);
        }
    }

    /// <summary>
    /// Returns the first team that GetIsSelfTeam claims and stores its list position in
    /// m_selfGameID. When none matches, m_selfGameID keeps its previous value.
    /// </summary>
    TeamPveInfo GetSelfTeam()
    {
        for (int i = 0; i < m_teamList.Count; i++)
        {
            TeamPveInfo team = m_teamList[i];
            if (team.GetIsSelfTeam())
            {
                m_selfGameID = i;
                return team;
            }
        }
        return null;
    }

    /// <summary>
    /// In-place exchange sort, ascending by m_stage and not stable. Example: stages [3, 1, 2]
    /// become [1, 2, 3].
    /// </summary>
    void SortPveList(List<PveData> list)
    {
        for (int i = 0; i < list.Count - 1; i++)
        {
            for (int j = i + 1; j < list.Count; j++)
            {
                if (list[i].m_stage > list[j].m_stage)
                {
                    PveData temp = list[i];
                    list[i] = list[j];
                    list[j] = temp;
                }
            }
        }
    }
    /// <summary>
    /// A "gui:close_all_window" event closes the window just as the close button does.
    /// </summary>
    void OnCloseAllWindow(params object[] objs)
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The reset button shows only when the server allows it, at least one dungeon was cleared
    /// today, and the VIP level derived from m_vipRmb passes CheckPveReset.
    /// </summary>
    void SetResetBtnState(bool canReset,bool haveClear)
    {
        int vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);              
        bool isOpen = canReset && haveClear && Globals.Instance.VIPUpgradeTable.CheckPveReset(vipLv);
        m_resetBtn.Hide(!isOpen);
    }
}
