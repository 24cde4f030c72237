/*
 * Guild list tab that loads guilds page by page into a grid and lets the player apply to one or
 * view it. Awake requests page 1 and subscribes to army:armylist. Each reply is appended to
 * m_list, deduplicated by army ID, and drawn by SetListMessage, which adds a trailing empty item
 * while pages remain. Clicking that trailing item asks for the next page, and any other item
 * becomes the selection the check and apply buttons act on. army:applyresult updates the applied
 * flag on the matching entry, and both subscriptions end in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabJunTuanList : UI_TabContent
{
    MWGridList m_listT;
    UIButton m_applyBtn;
    UIButton m_checkBtn;

    int m_page;
    int m_loadPage;
    int m_totalPage;
    List<ArmyListInfo> m_list = new List<ArmyListInfo>();

    /// <summary>
    /// Maps a position in m_list to the grid item handle returned by AddItem, so later refreshes
    /// can update items in place.
    /// </summary>
    Dictionary<int, int> m_listIndex = new Dictionary<int, int>();

    ISubscriber m_subGetList;

    int m_selfArmyID;
    PlayerPropertyMain m_ppm;

    public UI_LookArmy m_lookWindowPrefab;
    private UI_LookArmy m_lookWindow;
    /// <summary>
    /// Set while a next-page request is outstanding, so repeated clicks on the trailing item send
    /// only one request.
    /// </summary>
    private bool m_bLoadingMore;
    ISubscriber m_subApplyResult;
    ArmyListInfo m_selectArmy;

    protected override void Awake()
    {
        m_bLoadingMore = false;
        m_selectArmy = null;

        m_listT = this.GetComp<MWGridList>("List");
        m_applyBtn = this.GetComp<UIButton>("applyBtn");
        m_checkBtn = this.GetComp<UIButton>("checkBtn");
        m_page = m_listT.AddPage();

        m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
        m_selfArmyID = m_ppm.m_armyID;

        NetSender.Instance.SendGetArmyList(ixtador.GetArmyType.GETARMYTYPE_LIST_REQUEST, 1, 0);
        m_subGetList = EventManager.Subscribe("army:armylist");
        m_subGetList.Handler = (object[] args) =>
        {
            List<ArmyListInfo> newList = (List<ArmyListInfo>)args[0];
            m_list.AddRange(newList);

            Dictionary<int, int> tempDict = new Dictionary<int, int>();
            List<int> removeIndexs = new List<int>();
            // Walking from the end keeps the last copy of each army ID. The indices of earlier
            // copies are recorded in descending order, so RemoveAt never shifts an index that is
            // still to be removed. Example: IDs [5,7,5] removes index 0 and leaves [7,5].
            for (int i = m_list.Count - 1; i >= 0; i--)
            {
                int armyID = m_list[i].m_armyID;
                if (tempDict.ContainsKey(armyID))
                {
                    removeIndexs.Add(i);
                }
                else
                {
                    tempDict[armyID] = i;
                }
            }

            for (int i = 0; i < removeIndexs.Count; i++)
            {
                m_list.RemoveAt(removeIndexs[i]);
            }

            // args[1] is the page just loaded and args[2] the total page count, and comparing them
            // decides whether a load-more item is shown.
            m_loadPage = (int)args[1];
            m_totalPage = (int)args[2];

            SetListMessage();
            m_bLoadingMore = false;
        };
    }

    protected override void Start()
    {
        base.Start();
        m_applyBtn.Hide(true);
        // Apply is offered only to a player without a guild; otherwise the check button is moved
        // into its place.
        if (Globals.PPM.m_armyID == 0)
        {
            m_applyBtn.controlIsEnabled = true;
            m_applyBtn.Hide(false);
        }
        else
        {
            m_checkBtn.transform.localPosition = new Vector3(480, -598, -1);
        }

        m_subApplyResult = EventManager.Subscribe("army:applyresult");
        m_subApplyResult.Handler = (object[] args) =>
        {
            int armyID = (int)args[0];
            bool bResult = (bool)args[1];

            foreach (var item in m_list)
            {
                if (item.m_armyID == armyID)
                {
                    item.m_bApply = bResult;
                    break;
                }
            }

            // The button is disabled only when the result is for the currently selected guild and
            // was successful.
            if (m_selectArmy != null && m_selectArmy.m_armyID == armyID && bResult)
                m_applyBtn.controlIsEnabled = false;
        };
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_subGetList != null)
        {
            m_subGetList.Unsubscribe();
        }

        if (m_subApplyResult != null)
        {
            m_subApplyResult.Unsubscribe();
        }
    }

    void SetListMessage()
    {
        // Positions below the number of items already created are updated, and higher positions
        // are added. Example: 10 entries plus a trailing item (11 handles), followed by a new
        // total of 20, updates 0..10, adds 11..19 and then adds a trailing item at 20.
        int itemIndex = m_listIndex.Count;
        int count = m_list.Count;
        for (int i = 0; i < count; ++i)
        {
            if (i >= itemIndex)
            {
                m_listIndex[i] = m_listT.AddItem(m_page, m_list[i], new System.Action<ArmyListInfo, int>(ClickArmyItem), i);
            }
            else
            {
                m_listT.UpdateItem(m_page, m_listIndex[i], m_list[i], new System.Action<ArmyListInfo, int>(ClickArmyItem), i);
            }
        }

        if (m_totalPage > m_loadPage)
        {
            // The trailing item sits at index count with null data, and its existing handle is
            // reused when the list has shrunk below the earlier handles.
            if (count >= itemIndex)
            {
                m_listIndex[count] = m_listT.AddItem(m_page, null, new System.Action<ArmyListInfo, int>(ClickArmyItem), count);
            }
            else
            {
                m_listT.UpdateItem(m_page, m_listIndex[count], null, new System.Action<ArmyListInfo, int>(ClickArmyItem), count);
            }
        }
    }

    void ClickArmyItem(ArmyListInfo info, int index)
    {
        List<ArmyListInfo> list = m_list;
        // An index equal to the list length identifies the trailing load-more item.
        if (index == list.Count)    //是最后一个
        {
            m_selectArmy = null;
            if (!m_bLoadingMore)
            {
                NetSender.Instance.SendGetArmyList(ixtador.GetArmyType.GETARMYTYPE_LIST_REQUEST, m_loadPage + 1, 0);
                m_bLoadingMore = true;
            }
            return;
        }
        //--------------------------------------
        m_selectArmy = info;
        // The handlers are rebound on every selection. The apply handler captures this click's
        // info, while the check handler reads m_selectArmy when pressed and closes any open look
        // window before opening a new one.
        m_checkBtn.SetValueChangedDelegate((IUIObject ui) =>
            {
                if (m_lookWindow != null)
                {
                    m_lookWindow.Close();
                    m_lookWindow = null;
                }
                m_lookWindow = GameObject.Instantiate(m_lookWindowPrefab) as UI_LookArmy;
                m_lookWindow.m_army = m_selectArmy;
                m_lookWindow.m_armyID = m_selectArmy.m_armyID;
                m_lookWindow.bApplyed = m_selectArmy.m_bApply;
            });

        m_applyBtn.SetValueChangedDelegate((IUIObject ui) =>
            {
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyApply))
                {
                    ErrorHint.AddNetworkDelay();
                }
                else
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyApply);
                    NetSender.Instance.SendJoinArmy(true, info.m_armyID);
                }
            });

        if (m_selectArmy.m_bApply)
        {
            //修改按钮为查看按钮
            if (m_ppm.m_armyID > 0)
            {
                m_applyBtn.Hide(true);
                m_checkBtn.transform.localPosition = new Vector3(490, -596, -1);
            }
            else
                m_applyBtn.controlIsEnabled = false;
        }
        else if (m_ppm.m_armyID == 0)
        {
            m_applyBtn.controlIsEnabled = true;
            m_applyBtn.Hide(false);
        }

        if (m_ppm.m_armyID > 0)
        {
            if (m_selectArmy.m_armyID == m_ppm.m_armyID)
            {
                m_checkBtn.Hide(true);
            }
            else
            {
                m_checkBtn.Hide(false);
            }
        }
    }
}
