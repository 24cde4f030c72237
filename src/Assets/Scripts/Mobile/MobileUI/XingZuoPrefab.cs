/*
 * Runs the constellation page. It shows a grid of constellations from the star item table, locked
 * by guardian level. For the selected constellation it shows the gold bonus attributes, one row
 * per star slot with the rolled value and range, and the summed attribute totals. m_starID and
 * m_slot form the selection shared by the drawing code and by the refresh and foster actions,
 * which send that pair to the server. A "star:update" push redraws the current constellation, and
 * Start hides both action buttons before the first draw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class XingZuoPrefab : MonoBehaviour
{
    public MWGridList m_xingZuoList;
    public MWGridList m_xingZuoAttrList;

    public SpriteText m_nameT;
    public SpriteText m_countT;

    public SpriteText[] m_goldAttrTs;
    public SpriteText[] m_goldAttrValueTs;
    public SpriteText m_goldDes;

    public SpriteText[] m_addAttrTs;
    public SpriteText[] m_addAttrValueTs;

    public SpriteText m_text0;
    public SpriteText m_text1;

    public UIButton m_refreshBtn;
    public UIButton m_fosterBtn;

    /// <summary>
    /// Constellation ID being shown. It starts at 0, so the first SetList falls back to the first
    /// table entry.
    /// </summary>
    private int m_starID;
    /// <summary>
    /// Zero-based star slot used by refresh and foster. It persists when switching constellations
    /// and is reselected if the new one has enough slots.
    /// </summary>
    private int m_slot;
    private int m_selectIndex;

    private ISubscriber m_xingzuoUpdate;

    protected virtual void Awake()
    {
        m_text0.Text = string.Empty;
        m_text1.Text = GUIColors.C1 + "同种属性在同神灵中出现多次，第二次消减20%，第三次40%";

        // Redraws the current constellation when the server updates star data; the subscription is
        // released in OnDestroy.
        m_xingzuoUpdate = EventManager.Subscribe("star:update");
        m_xingzuoUpdate.Handler = delegate(object[] args)
        {
            SetStarMess();
        };
    }
    protected virtual void Start()
    {
        m_refreshBtn.SetValueChangedDelegate(ClickRefresh);
        m_fosterBtn.SetValueChangedDelegate(ClickFoster);

        // Both grids draw into page 0, which must exist before items are added.
        m_xingZuoList.AddPage();
        m_xingZuoAttrList.AddPage();

        // The buttons stay hidden until a slot is selected. SetMessage shows them again when
        // m_slot fits the list.
        m_refreshBtn.Hide(true);
        m_fosterBtn.Hide(true);

        SetList();
    }
    protected virtual void Update()
    {

    }
    protected virtual void OnDestroy()
    {
        if (m_xingzuoUpdate != null)
        {
            m_xingzuoUpdate.Unsubscribe();
        }
    }
    /// <summary>
    /// Rebuilds the constellation grid. Entries are read by key i + 1, so table keys must run from
    /// 1 to Count without gaps. Locked entries show the unlock level text instead of the icon, and
    /// both kinds call ClickStar with their ID.
    /// </summary>
    private void SetList()
    {
        Dictionary<int, StarItemData> dic = Globals.Instance.StarItemTable.GetDataList();

        bool hasInStarItems = false;

        m_xingZuoList.ClearAll();

        for (int i = 0; i < dic.Count; i++)
        {
            StarItemData data = dic[i + 1];

            bool isUnlock = Globals.PPM.m_starLv >= data.m_lockLevel;

            if (isUnlock)
            {
                m_xingZuoList.AddItem(0, new object[]{isUnlock, data.m_icon, data.m_id,
                    new Action<int>(ClickStar)});
            }
            else
            {
                m_xingZuoList.AddItem(0, new object[]{isUnlock, 
                    string.Format("{0}守护等级\n{1}级\n后解锁",GUIColors.C1,data.m_lockLevel), 
                    data.m_id,new Action<int>(ClickStar)});
            }

            // Keeps the previous selection across rebuilds by reselecting the entry whose ID
            // matches m_starID.
            if (data.m_id == m_starID)
            {
                m_xingZuoList.SelectItem(0, i);

                m_starID = data.m_id;
                SetStarMess();
                hasInStarItems = true;
            }
        }

        // When nothing matched, as on the first build with m_starID 0, selects the first grid item
        // and shows key 1.
        if (!hasInStarItems)
        {
            m_xingZuoList.SelectItem(0, 0);

            m_starID = dic[1].m_id;
            SetStarMess();
        }
    }
    private void ClickStar(int id)
    {
        m_starID = id;
        SetStarMess();
    }
    /// <summary>
    /// With no player record for this constellation, it is drawn as not unlocked with empty slots.
    /// </summary>
    private void SetStarMess()
    {
        Dictionary<int, StarItemInfo> starItems = Globals.PPM.m_starItems;

        if (starItems.ContainsKey(m_starID))
        {
            StarItemInfo subInfo = starItems[m_starID];

            SetMessage(false, subInfo.m_unlockGold);
        }
        else
        {
            SetMessage(true, false);
        }
    }
    private void SetMessage(bool isNew, bool unlock)
    {
        StarItemData subData = Globals.Instance.StarItemTable.GetData(m_starID);

        m_nameT.Text = GUIColors.C5 + subData.m_name;
        m_countT.Text = string.Format("{0}神力个数：{1}", GUIColors.C1, subData.m_starCount);

        // Gold bonus lines use the unlocked colour only when m_unlockGold is set. Values of zero
        // or less show no number.
        string text1 = unlock ? "已解锁" : "未解锁";

        string color = unlock ? GUIColors.C15 : GUIColors.C1;

        m_goldDes.Text = GUIColors.C1 + text1 + "金色神灵加成";

        m_goldAttrTs[0].Text = color + MWGUIStringUtility.DES_OF_TYPE[(int)subData.m_attrType1];

        if (subData.m_value1 > 0)
        {
            m_goldAttrValueTs[0].Text = color + MWGUIStringUtility.GetValueOfType((int)subData.m_attrType1, subData.m_value1);
        }
        else
        {
            m_goldAttrValueTs[0].Text = string.Empty;
        }

        m_goldAttrTs[1].Text = color + MWGUIStringUtility.DES_OF_TYPE[(int)subData.m_attrType2];

        if (subData.m_value2 > 0)
        {
            m_goldAttrValueTs[1].Text = color + MWGUIStringUtility.GetValueOfType((int)subData.m_attrType2, subData.m_value2);
        }
        else
        {
            m_goldAttrValueTs[1].Text = string.Empty;
        }

        m_goldAttrTs[2].Text = color + MWGUIStringUtility.DES_OF_TYPE[(int)subData.m_attrType3];

        if (subData.m_value3 > 0)
        {
            m_goldAttrValueTs[2].Text = color + MWGUIStringUtility.GetValueOfType((int)subData.m_attrType3, subData.m_value3);
        }
        else
        {
            m_goldAttrValueTs[2].Text = string.Empty;
        }

        m_xingZuoAttrList.ClearAll();

        Dictionary<int, StarItemInfo> starItems = Globals.PPM.m_starItems;

        StarItemInfo starItemInfo = null;

        if (starItems.ContainsKey(m_starID))
        {
            starItemInfo = starItems[m_starID];
        }

        // One row per star slot up to m_starCount. Slots with rolled group info show the
        // quality-coloured attribute, the current value with its min-max range and the reduction
        // note; other slots show a placeholder.
        for (int i = 0; i < subData.m_starCount; i++)
        {
            if (starItemInfo != null && starItemInfo.m_groupList.ContainsKey(i))
            {
                StarGroupInfo subInfo = starItemInfo.m_groupList[i];

                string petDes = subInfo.m_data.m_isPet ? "伙伴" : string.Empty;

                string att = MWGUIStringUtility.GetColorByStarAttrQuality(subInfo.m_quality) +
                    petDes + MWGUIStringUtility.DES_OF_TYPE[(int)subInfo.m_data.m_attrType];

                string attValue = MWGUIStringUtility.GetColorByStarAttrQuality(subInfo.m_quality) +
                    "+" + MWGUIStringUtility.GetValueOfType((int)subInfo.m_data.m_attrType, subInfo.m_value) + "(" +
                    MWGUIStringUtility.GetValueOfType((int)subInfo.m_data.m_attrType, subInfo.GetMinValue()) + "-" +
                    MWGUIStringUtility.GetValueOfType((int)subInfo.m_data.m_attrType, subInfo.GetMaxValue()) + ")";

                string decrease = GUIColors.C9 + subInfo.m_downNumDes;

                m_xingZuoAttrList.AddItem(0, new object[]{i,
                    string.Format("{0}神{1}",GUIColors.C1,i+1),att,attValue,decrease,
                    new Action<int>(ClickAttr)});
            }
            else
            {
                m_xingZuoAttrList.AddItem(0, new object[]{i,
                    string.Format("{0}神{1}",GUIColors.C1,i+1),
                    GUIColors.C1+"未刷新神等",string.Empty,string.Empty,
                    new Action<int>(ClickAttr)});
            }
        }

        // Restores the slot selection only when m_slot indexes an existing row.
        if (m_slot >= 0 && m_slot < m_xingZuoAttrList.GetPageItemCount(0))
        {
            m_xingZuoAttrList.SelectItem(0, m_slot);

            m_refreshBtn.Hide(false);
            m_fosterBtn.Hide(false);

            SetFosterBtnStar(m_slot);

            // Row pitch includes the top and bottom spacing.
            int itemHeight = m_xingZuoAttrList.m_spacingTop + m_xingZuoAttrList.m_spacingBottom + m_xingZuoAttrList.m_itemHeight;

            // Scrolls so the selected row sits five rows below the top, clamped to the list.
            // Example with 40 px rows and 8 rows: maxY is 320 - 240 = 80, so slot 7 gives 80 and
            // slot 2 gives -120, raised to 0. With fewer than six rows maxY is negative and is
            // raised to 0.
            int toY = (m_slot - 5) * itemHeight;

            int minY = 0;
            int maxY = m_xingZuoAttrList.GetPageItemCount(0) * itemHeight - itemHeight * 6;

            maxY = Math.Max(minY, maxY);

            toY = Math.Min(toY, maxY);
            toY = Math.Max(minY, toY);

            m_xingZuoAttrList.SetScroll(0, toY);
            m_xingZuoAttrList.ForceLayoutList();
        }

        m_text0.Text = GUIColors.C5 + "神灵能力范围";

        List<StarGroupData> list = subData.GetAttrList();

        // Totals come from m_typeValue keyed by star group, and are 0 when the group is absent or
        // there is no player record. Labels beyond the list are cleared, so the list must not be
        // longer than m_addAttrTs.
        for (int i = 0; i < list.Count; i++)
        {
            StarGroupData subSGD = list[i];

            string petDes = subSGD.m_isPet ? "伙伴" : string.Empty;

            m_addAttrTs[i].Text = GUIColors.C1 + petDes + MWGUIStringUtility.DES_OF_TYPE[(int)subSGD.m_attrType];

            float value = 0;
            if (starItemInfo != null)
            {
                value = starItemInfo.m_typeValue.ContainsKey(subSGD.m_starGroup) ? starItemInfo.m_typeValue[subSGD.m_starGroup] : 0;
            }

            m_addAttrValueTs[i].Text = GUIColors.C1 + "+" + MWGUIStringUtility.GetValueOfType((int)subSGD.m_attrType, value);
        }

        for (int i = list.Count; i < m_addAttrTs.Length; i++)
        {
            m_addAttrTs[i].Text = string.Empty;
            m_addAttrValueTs[i].Text = string.Empty;
        }
    }
    /// <summary>
    /// Selects a slot row. Foster is enabled only for slots that already hold rolled info.
    /// </summary>
    private void ClickAttr(int slot)
    {
        m_slot = slot;

        m_refreshBtn.Hide(false);
        m_fosterBtn.Hide(false);

        SetFosterBtnStar(m_slot);
    }
    private void SetFosterBtnStar(int slot)
    {
        Dictionary<int, StarItemInfo> starItems = Globals.PPM.m_starItems;

        StarItemInfo starItemInfo = null;

        if (starItems.ContainsKey(m_starID))
        {
            starItemInfo = starItems[m_starID];
        }

        if (starItemInfo != null && starItemInfo.m_groupList.ContainsKey(slot))
        {
            m_fosterBtn.controlIsEnabled = true;
        }
        else
        {
            m_fosterBtn.controlIsEnabled = false;
        }
    }
    private void HideTowBtn(bool hide)
    {
        m_fosterBtn.Hide(hide);
        m_refreshBtn.Hide(hide);
    }
    private void ClickRefresh(IUIObject ui)
    {
        Dictionary<int, StarItemInfo> starItems = Globals.PPM.m_starItems;

        if (starItems.ContainsKey(m_starID))
        {
            StarItemInfo subInfo = starItems[m_starID];

            // Refreshing a quality 3 attribute asks for confirmation first. Any other slot, or a
            // constellation without a player record, refreshes straight away.
            if (subInfo.m_groupList.ContainsKey(m_slot) && subInfo.m_groupList[m_slot].m_quality == 3)
            {
                MessageBoxMobile box = Globals.Instance.GUIManagerMobile.ShowMessageBox("此属性为金色属性，确定刷新？", MessageBoxMobile.ButtonType.OKCancel);

                box.m_callback = delegate(MessageBoxMobile.ActionType type, bool bo)
                {
                    if (type == MessageBoxMobile.ActionType.OK)
                    {
                        refresh();
                    }
                };
            }
            else
            {
                refresh();
            }
        }
        else
        {
            refresh();
        }
    }
    /// <summary>
    /// Free fosters go straight to the server under the wait lock. A positive cost needs enough
    /// gold and a confirmation; otherwise a not-enough-gold message appears.
    /// </summary>
    private void ClickFoster(IUIObject ui)
    {
        int cost = Globals.Instance.StarTable.FosterCost();

        if (cost <= 0)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StarFoster))
            {
                ErrorHint.AddNetworkDelay();
                return;
            }
            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StarFoster);

            NetSender.Instance.SendStarFoster(m_starID, m_slot);
        }
        else if (cost <= Globals.PPM.m_rmb)
        {
            Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}本次操作需要花费{1}{2}金币{3}，是否确定？", GUIColors.C1, GUIColors.C3, cost, GUIColors.C1),
                30037,
                delegate
                {
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StarFoster))
                    {
                        ErrorHint.AddNetworkDelay();
                        return;
                    }
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StarFoster);

                    NetSender.Instance.SendStarFoster(m_starID, m_slot);
                });
        }
        else
        {
            Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "金币不足", MessageBoxMobile.ButtonType.OK);
        }
    }
    /// <summary>
    /// Same cost pattern as ClickFoster, using the refresh cost and the refresh lock. It sends the
    /// current constellation ID and slot.
    /// </summary>
    private void refresh()
    {
        int cost = Globals.Instance.StarTable.RefreshCost();

        if (cost <= 0)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StarRefresh))
            {
                ErrorHint.AddNetworkDelay();
                return;
            }
            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StarRefresh);

            NetSender.Instance.SendStarRefresh(m_starID, m_slot);
        }
        else if (cost <= Globals.PPM.m_rmb)
        {
            Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}本次操作需要花费{1}{2}金币{3}，是否确定？", GUIColors.C1, GUIColors.C3, cost, GUIColors.C1)
                , 30036, delegate
                {
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StarRefresh))
                    {
                        ErrorHint.AddNetworkDelay();
                        return;
                    }
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StarRefresh);
                    NetSender.Instance.SendStarRefresh(m_starID, m_slot);
                });
        }
        else
        {
            Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "金币不足", MessageBoxMobile.ButtonType.OK);
        }
    }
}
