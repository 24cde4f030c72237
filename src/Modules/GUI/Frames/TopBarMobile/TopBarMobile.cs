/*
 * Builds and maintains the row of top-bar shortcut icons. Awake instantiates one hidden icon per
 * configured prefab, then subscribes to network events. Unlock, unlock-refresh and army-update
 * events ask every icon to recompute its visibility and highlight. Daily events route each
 * DailyItem through UpdateIcon to the one icon that owns its type. After any change,
 * RepositionIcons lays out only the visible icons in a grid that grows left and down from the
 * bar's origin, and icons are found by prefab name through m_iconMap, which AddIcon fills and
 * GetIcon reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TopBarMobile : MonoBehaviour
{
    /// <summary>
    /// Instantiated as a child named "highlight" on icons whose Highlight is true; SetHighlight
    /// finds it by that name.
    /// </summary>
    public GameObject m_highlightPrefab;
    public TopIconMobile[] m_iconPrefabConfig;
    /// <summary>
    /// Prefab lookup by GameObject name, filled in Awake before any AddIcon call, because AddIcon
    /// reads it.
    /// </summary>
    private Dictionary<string, TopIconMobile> m_iconPrefabs;
    /// <summary>
    /// All created icons in creation order, which is also the order RepositionIcons lays them out
    /// in.
    /// </summary>
    private List<TopIconMobile> m_icons;
    /// <summary>
    /// Created instances keyed by prefab name; a repeated name keeps only the newest instance here,
    /// while m_icons keeps both.
    /// </summary>
    private Dictionary<string, TopIconMobile> m_iconMap;
    private ISubscriber m_subUnlock;
    private ISubscriber m_subUnlockRefresh;
    private ISubscriber m_subDailyRefresh;
    private ISubscriber m_subDailyChanged;    
    private ISubscriber m_subArmyInfoUpdate;
    

    //-----------------------------------------------
    void Awake()
    {
        m_icons = new List<TopIconMobile>();
        m_iconMap = new Dictionary<string, TopIconMobile>();
        m_iconPrefabs = new Dictionary<string, TopIconMobile>();
        foreach (TopIconMobile iconPrefab in m_iconPrefabConfig)
        {
            // Must be registered before AddIcon, which returns null unless the name is already in
            // m_iconPrefabs.
            m_iconPrefabs[iconPrefab.name] = iconPrefab;

            // 立即创建所有
            AddIcon(iconPrefab.name);
        }


        m_subDailyRefresh = EventManager.Subscribe("net:daily_refresh");
        m_subDailyRefresh.Handler = OnDailyRefresh;
        m_subDailyChanged = EventManager.Subscribe("net:daily_change");
        m_subDailyChanged.Handler = OnDailyChange;
        m_subUnlockRefresh = EventManager.Subscribe("net:unlock_refresh");
        m_subUnlockRefresh.Handler = OnUnlockRefresh;
        m_subUnlock = EventManager.Subscribe("net:unlock");
        m_subUnlock.Handler = OnUnlock;
        m_subArmyInfoUpdate = EventManager.Subscribe("net:army_info_update");
        m_subArmyInfoUpdate.Handler = OnArmyUpdate;


        // 已在DailyInfo到来之前显示的控件
        GetIcon("XiaoZhuShou").Visible = true;
        GetIcon("JiangLi").Visible = true;
        GetIcon("MeiRiRenWu").Visible = true;
        GetIcon("RiChangHuoDong").Visible = true;

        // Anchors the bar 120 units in from ScreenHalfSize.x and 10 below ScreenHalfSize.y;
        // RepositionIcons then places icons at or left of and below this origin.
        transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 120, MWGUIManagerMobile.ScreenHalfSize.y - 10);
    }

    //-----------------------------------------------
    public void Reset()
    {
        foreach (TopIconMobile ti in m_icons)
        {
            ti.Visible = true;
        }
    }

    //-----------------------------------------------
    void OnArmyUpdate(object[] objs)
    {
        foreach (TopIconMobile ti in m_icons)
        {
            ti.UpdateUnlockInfo();
            SetHighlight(ti);
        }
        RepositionIcons();
    }
    //-----------------------------------------------
    void OnUnlock(object[] objs)
    {
        foreach (TopIconMobile ti in m_icons)
        {
            ti.UpdateUnlockInfo();
            SetHighlight(ti);
        }
        RepositionIcons();
    }
    //-----------------------------------------------
    void OnUnlockRefresh(object[] objs)
    {
        foreach (TopIconMobile ti in m_icons)
        {
            ti.UpdateUnlockInfo();
            SetHighlight(ti);
        }
        RepositionIcons();
    }
    //-----------------------------------------------
    void OnDailyRefresh(object[] objs)
    {
        Debug.Log("daily refesh!!!");
        // Every item is pushed to its icon, so a full refresh covers all types that OnDailyChange
        // only handles one at a time.
        PlayerPropertyMain playerPropertyMain = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        foreach (DailyItem di in playerPropertyMain.m_dailyInfo.Items)
        {
            UpdateIcon(di);
        }

        RepositionIcons();
    }
    //-----------------------------------------------
    void OnDailyChange(object[] objs)
    {
        Debug.Log("daily changed！！！！");
        PlayerPropertyMain playerPropertyMain = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
        // The first event argument must be a boxed int holding the DailyEnum type of the changed
        // item.
        int type = (int)objs[0];
        // The result goes straight to UpdateIcon, which reads di.m_type, so the item must exist.
        DailyItem item = playerPropertyMain.m_dailyInfo.GetItem(type);

        UpdateIcon(item);

        RepositionIcons();
    }
    //-----------------------------------------------
    void UpdateIcon(DailyItem di)
    {
        TopIconMobile ti = null;
        switch (di.m_type)
        {
            // 奖励
            case (int)DailyEnum.LOGIN_REWARD:
            case (int)DailyEnum.ONLINE_7_DAY:
            case (int)DailyEnum.HALL_REAWARD:
            case (int)DailyEnum.PVP_DAY_REWARD:
            case (int)DailyEnum.INVEST_1:
            case (int)DailyEnum.INVEST_2:
            case (int)DailyEnum.INVEST_3:
            case (int)DailyEnum.INVEST_4:
                ti = GetIcon("JiangLi");
                break;
            case (int)DailyEnum.ACT_AWARD_1:
            case (int)DailyEnum.ACT_AWARD_2:
            case (int)DailyEnum.ACT_AWARD_3:
            case (int)DailyEnum.ACT_AWARD_4:
                ti = GetIcon("MeiRiRenWu");
                break;
            case (int)DailyEnum.NEWBIE_AWARD:
                ti = GetIcon("XinShouJiangLi");
                break;
            case (int)DailyEnum.ONLINE_AWARD:
                ti = GetIcon("ZaiXianJiangLi");
                break;
            case (int)DailyEnum.FOLD_RESOURCE:
                ti = GetIcon("ZhaoCaiShenFu");
                break;
            case (int)DailyEnum.MILITARY_EXP:
            case (int)DailyEnum.MILITARY_DONTATE:
                ti = GetIcon("JunTuanHuoDong");
                break;

            // 军团战邀请
            case (int)DailyEnum.ARMY_FIGHT_INVITATION:
                ti = GetIcon("JunTuanZhan");
                break;
            case (int)DailyEnum.SIGN_REWARD:
            case (int)DailyEnum.SIGN_REPEAT:
                ti = GetIcon("QianDao");
                break;
        }

        if (ti != null)
        {
            ti.UpdateByDailyInfo(di);
            SetHighlight(ti);
        }
    }
    //-----------------------------------------------
    TopIconMobile AddIcon(string name)
    {
        // Returns null and creates nothing when no prefab has this name.
        TopIconMobile topIcon;
        if (m_iconPrefabs.TryGetValue(name, out topIcon))
        {
            GameObject obj = Instantiate(topIcon.gameObject) as GameObject;
            // Parenting to the bar puts the icon in the bar's local space, where RepositionIcons
            // places it.
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;


            TopIconMobile ti = (TopIconMobile)obj.GetComponent<TopIconMobile>();

            ti.m_bar = this;
            m_icons.Add(ti);
            m_iconMap[name] = ti;
            // New icons start hidden; Awake and the unlock handlers decide which ones appear.
            ti.Visible = false;


            return ti;
        }
        else
        {
            return null;
        }
    }
    //-----------------------------------------------
    TopIconMobile GetIcon(string name)
    {
        // Returns null for an unknown name instead of throwing.
        TopIconMobile ti = null;
        m_iconMap.TryGetValue(name, out ti);
        return ti;
    }
    //-----------------------------------------------
    public void SetHighlight(TopIconMobile ico)
    {
        if (ico.Highlight)
        {
            if (ico.transform.Find("highlight") == null)
            {
                GameObject obj = Instantiate(m_highlightPrefab) as GameObject;
                obj.name = "highlight";
                obj.transform.parent = ico.transform;
                // Placed at the icon's center with a small z offset of -0.1.
                obj.transform.localPosition = new Vector3(0, 0, -0.1f);

                // When the bar itself is inactive, the new highlight is created inactive as well.
                if (!gameObject.active)
                {
                    obj.SetActiveRecursively(false);
                }
            }
        }
        else
        {
            Transform t = ico.transform.Find("highlight");
            if (t != null)
            {
                Destroy(t.gameObject);
            }
        }
    }
    //-----------------------------------------------
    void RepositionIcons()
    {
        // Only visible icons take a slot, so hiding an icon shifts every icon after it.
        List<TopIconMobile> iconsAlive = m_icons.FindAll(ti => ti.Visible);

        int cnt = 0;
        int x = 0;
        int y = 0;
        foreach (TopIconMobile ti in iconsAlive)
        {
            // Five icons per row, 100 units apart going left, with rows 80 units apart going down.
            // With seven visible icons, the first five sit at x 0, -100, -200, -300, -400 on y 0,
            // and the sixth and seventh at x 0 and -100 on y -80.
            ti.transform.localPosition = new Vector3(0 - x * 100, y, 0);
            x++;
            cnt++;

            if (cnt % 5 == 0)
            {
                y -= 80;
                x = 0;
            }
        }
    }


}
