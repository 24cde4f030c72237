/*
 * Fills one row of a daily-activity list. SetData reads an activity type and a click callback from
 * the data array, writes the row's text and icon for that type, and then calls SetButton to choose
 * and wire the action button. Buttons and icons are cloned from inspector prefabs, looked up by
 * name in two maps built in Awake, and each new clone replaces and destroys the previous one. The
 * button state comes from the player's daily counters, the schedule tables and the server clock.
 * JunTuanZhan and JunTuanBoss rows also need an S2C_ArmyActivityInfo in data[2], which SetData
 * stores for SetButton to read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class MWGridListItem_RiChangHuoDong : MWGridListItem
{
    public UIButton[] m_btnPrefabs;
    public PackedSprite[] m_iconPrefabs;
    public GameObject m_pvePrefab;
    public UI_ArmyWarRule m_warRulePrefab;
    /// <summary>
    /// Holds the war-rule window created by the JunTuanZhan button click.
    /// </summary>
    private UI_ArmyWarRule m_armyWarRule;
    public Transform m_btnTrans;
    public Transform m_iconTrans;
    public MWSuperLabel m_text;
    public PackedSprite m_sp1;
    public PackedSprite m_sp2;

    public ArmyBossSettingMobile m_bossSettingPrefab;

    private UIButton m_btn;
    private PackedSprite m_icon;

    /// <summary>
    /// Both maps are filled once in Awake and read by SetIcon and SetButton(string), which throw if
    /// a requested name has no entry.
    /// </summary>
    private Dictionary<string, PackedSprite> m_iconPrefabMap;
    private Dictionary<string, UIButton> m_btnPrefabMap;

    /// <summary>
    /// Assigned only in the JunTuanZhan and JunTuanBoss branches of SetData, and read for those
    /// same types in SetButton, so SetData must store it before SetButton runs.
    /// </summary>
    private S2C_ArmyActivityInfo m_armyActInfo;

    public UI_CostumeBall m_costumeBall;
    public UI_CrossServerBattle m_croSerBatlePrefab;

    protected override void Awake()
    {
        base.Awake();
        m_btnPrefabMap = new Dictionary<string, UIButton>();
        // Keys are the prefab names without their first four characters: a prefab named
        // "btn_CanYu" would be stored under "CanYu". Two prefabs that give the same key make Add
        // throw, and a name shorter than four characters makes Substring throw.
        Array.ForEach(m_btnPrefabs, b => m_btnPrefabMap.Add(b.name.Substring(4), b));
        m_iconPrefabMap = new Dictionary<string, PackedSprite>();
        // Same scheme as the button map, but the first five characters are dropped.
        Array.ForEach(m_iconPrefabs, b => m_iconPrefabMap.Add(b.name.Substring(5), b));
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public override void SetData(object[] data)
    {
        // Expected layout is data[0] the type as a boxed int, data[1] the click callback, and
        // data[2] the army info for the two army types. A type with no branch below keeps the
        // previous text and icon, and SetButton also does nothing for it.
        RiChangHuoDong_Type t = (RiChangHuoDong_Type)(int)data[0];
        Action<RiChangHuoDong_Type> callback = (Action<RiChangHuoDong_Type>)data[1];

        if (t == RiChangHuoDong_Type.BOSS1 || t == RiChangHuoDong_Type.BOSS2)
        {
            // The boss type chooses which scene's boss row supplies the name, the time window and
            // the description.
            int sceneId = 0;
            if (t == RiChangHuoDong_Type.BOSS1)
            {
                sceneId = 10500;
            } 
            else if (t == RiChangHuoDong_Type.BOSS2)
            {
                sceneId = 10501;
            }
     
            BossData bd = Globals.Instance.BossTable.GetBossBySceneID(sceneId);
            float start = bd.m_startTime;
            // Times are hours stored as floats, so the end is start plus duration. For example, a
            // start of 20.5 with a duration of 1 gives a range from 20.5 to 21.5, which
            // GetOneDayTimeByFloat formats.
            float end = bd.m_startTime + bd.m_duration;

            m_text.Text = GUIColors.C1 
                        + bd.m_activityName
                        + "\n开放时间：" + MWGUIStringUtility.GetOneDayTimeByFloat(start)
                        + " - " + MWGUIStringUtility.GetOneDayTimeByFloat(end)
                        + "\n" + bd.m_description;
            SetIcon("TuanDuiFuBen");
        } 
        else if (t == RiChangHuoDong_Type.DuoRenFuBen)
        {
            PveSettingData pd = Globals.Instance.PveSettingTable.GetPveSettingData();
            float start = pd.m_startTime;
            float end = pd.m_startTime + pd.m_duration;

            m_text.Text = GUIColors.C1
                        + pd.m_activityName
                        + "\n开放时间：" + MWGUIStringUtility.GetOneDayTimeByFloat(start)
                        + " - " + MWGUIStringUtility.GetOneDayTimeByFloat(end)
                        + "\n" + pd.m_description;
            SetIcon("DuoRenFuBen");
        } 
        else if (t == RiChangHuoDong_Type.CostumeBall)
        {
            DanceData pd = Globals.Instance.DanceTable.GetDanceData();
            float start = pd.m_startTime;
            float end = pd.m_startTime + pd.m_duration;

            m_text.Text = GUIColors.C1
                        + "支配游戏\n开放时间：" + MWGUIStringUtility.GetOneDayTimeByFloat(start)
                        + " - " + MWGUIStringUtility.GetOneDayTimeByFloat(end);
            SetIcon("CostumeBall");
        }
        else if (t == RiChangHuoDong_Type.JunTuanZhan)
        {
            // Stored here because SetButton reads the army level from it.
            m_armyActInfo = (S2C_ArmyActivityInfo)data[2];

            m_text.Text = GUIColors.C1 
                        + "公会战\n开放时间：周日 21:00";
            SetIcon("JunTuanZhan");
        }
        else if (t == RiChangHuoDong_Type.JunTuanBoss)
        {
            m_armyActInfo = (S2C_ArmyActivityInfo)data[2];

            DailyItem di = Globals.PPM.m_dailyInfo.GetItem(1016);
            // A positive count on this daily item counts as the boss being open. SetButton tests
            // the same item for its enter button.
            bool enter = di != null && di.m_cnt > 0;

            // A bossWeekDay of 0 means no day has been set. The message then depends on whether
            // the player holds the AT_HuiZhang title.
            if (m_armyActInfo.bossWeekDay == 0)
            {
                if (Globals.PPM.m_armyTitle == ArmyTitle.AT_HuiZhang)
                {
                    m_text.Text = MultiLang.Format("`c1`公会BOSS\n开放时间：请设置本周公会BOSS时间。");
                }
                else
                {
                    m_text.Text = MultiLang.Format("`c1`公会BOSS\n开放时间：会长尚未设置本周公会BOSS时间。");
                }
            }
            else if (enter)
            {
                m_text.Text = MultiLang.Format("`c1`公会BOSS\n开放时间：活动已开启。");
            }
            else 
            {
                BossData bd = Globals.Instance.BossTable.GetBossBySceneID(10505);

                DateTime now = PreStart.Instance.GetServerNow();
                // DayOfWeek gives Sunday as 0, so it is remapped to 7. This makes Monday through
                // Sunday run 1 to 7, the same scale as bossWeekDay, where 7 gets its own label
                // below.
                int dayOfW = (int)now.DayOfWeek;
                if (dayOfW == 0)
                    dayOfW = 7;

                float armyDayOfW = m_armyActInfo.bossWeekDay;
                float past = bd.m_startTime + bd.m_duration;
                // A window that ends after midnight moves the end to the next day. For example, a
                // start of 23 with a duration of 2 gives a past value of 25, which becomes 1, and
                // a bossWeekDay of 3 becomes 4.
                if (past >= 24)
                {
                    armyDayOfW += 1;
                    past -= 24;
                }

                // Ended means today is later than the (possibly shifted) end day, or it is that
                // day and the whole hour is greater than the end. Because now.Hour is an integer,
                // an end of 21.5 counts 21:45 as not yet ended and 22:00 as ended.
                if (dayOfW > armyDayOfW || (dayOfW == armyDayOfW && now.Hour > past))
                    m_text.Text = MultiLang.Format("`c1`公会BOSS\n开放时间：本周活动已结束。");
                else
                {
                    // Not yet ended, so the row shows the configured weekday and the boss start
                    // time.
                    string start = MWGUIStringUtility.GetOneDayTimeByFloat(bd.m_startTime);
                    m_text.Text = MultiLang.Format("`c1`公会BOSS\n开放时间：本周{0}{1}开启。",
                        m_armyActInfo.bossWeekDay == 7 ? "日" : MWGUIStringUtility.GetChineseNum(m_armyActInfo.bossWeekDay),
                        start);
                }
            }

            SetIcon("JunTuanBoss");
        }
        else if (t == RiChangHuoDong_Type.CrossServerBattle)
        {
            m_text.Text = GUIColors.C1
                        + "天神争霸战\n开放时间为：每月10日10:00 - 每月23日18:00";
            SetIcon("CrossServerBattle");
        }
        else if (t == RiChangHuoDong_Type.XianShiZheKou)
        {
            // Each entry is {start, length}, and the end is shown as start plus length. For
            // example, {10, 2} prints GetDiscountTime(10) and GetDiscountTime(12) joined by "-".
            // Each range is followed by a comma, and the last comma is trimmed when the text is
            // longer than two characters.
            List<int[]> discountTimes = Globals.PPM.m_discountTimes;
            string time = string.Empty;
            for (int i = 0; i < discountTimes.Count; i++)
            {
                int[] ss = discountTimes[i];
                time += MWGUIStringUtility.GetDiscountTime(ss[0]) + "-"
                    + MWGUIStringUtility.GetDiscountTime(ss[1] + ss[0]) + ",";
            }
            if (time.Length > 2)
                time = time.Substring(0, time.Length - 1);
            m_text.Text = GUIColors.C1 + "限时折扣\n开放时间：" + time;
            SetIcon("XianShiZheKou");
        }

        // Runs after the text and icon are set. For the army types it depends on m_armyActInfo,
        // which was assigned above.
        SetButton(t, callback);
    }

    public override void OnSelect()
    {
    }

    public override void OnDeselect()
    {
    }

    public override Rect ClippingRect
    {
        set
        {
            // One Rect3D is shared by every child. m_btn is null-checked because a JunTuanBoss row
            // can have no button, while m_icon is used directly, so this setter expects SetData to
            // have run already.
            Rect3D clip = new Rect3D(value);
            m_icon.ClippingRect = clip;
            if (m_btn != null)
                m_btn.ClippingRect = clip;
            m_text.ClippingRect = clip;
            m_sp1.ClippingRect = clip;
            m_sp2.ClippingRect = clip;
        }
    }

    /// <summary>
    /// Replaces the row's button with one chosen by type and the current state, and wires its
    /// click. Every enabled click does its own work and then calls callback(t). An enter branch
    /// returns early so that nothing after it changes the button.
    /// </summary>
    private void SetButton(RiChangHuoDong_Type t, Action<RiChangHuoDong_Type> callback)
    {
        if (t == RiChangHuoDong_Type.BOSS1 || t == RiChangHuoDong_Type.BOSS2)
        {
            int sceneId = 0;
            // Each boss type pairs a boss scene with the daily counter that marks it as enterable.
            int dailyId = 0;
            if (t == RiChangHuoDong_Type.BOSS1)
            {
                sceneId = 10500;
                dailyId = 1002;
            } 
            else if (t == RiChangHuoDong_Type.BOSS2)
            {
                sceneId = 10501;
                dailyId = 1003;
            }

            DailyItem di = Globals.PPM.m_dailyInfo.GetItem(dailyId);
            BossData bd = Globals.Instance.BossTable.GetBossBySceneID(sceneId);

            // With a positive counter, the join button sends an enter request for the boss scene
            // and then reports the type.
            if (di != null && di.m_cnt > 0)
            {
                SetButton("CanYu");
                m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendEnterBossScene(bd.m_sceneID);
                    callback(t);
                });
                return;
            }
            else
            {
                DateTime now = PreStart.Instance.GetServerNow();
                bool enter = false;
                // Splits the float hour into hour and minute. For example, 20.5 becomes 20 and 30.
                int hour = (int)bd.m_startTime;
                int min = (int)((bd.m_startTime - hour) * 60);
                // Both bounds are strict. With a start of 20.5 and a duration of 1, enter is true
                // only from 20:31 through 21:29. The end is not wrapped past midnight, so an end
                // of 24 or later accepts any hour after the start.
                if (now.Hour > hour || (now.Hour == hour && now.Minute > min))
                {
                    int pastHour = (int)(bd.m_startTime + bd.m_duration);
                    int pastMin = (int)((bd.m_startTime + bd.m_duration - pastHour) * 60);
                    if (now.Hour < pastHour || (now.Hour == pastHour && now.Minute < pastMin))
                        enter = true;
                }

                // Without a counter, the button is disabled either way. Only the prefab differs:
                // YiJiSha inside the time window, WeiKaiFang outside it.
                if (enter)
                {
                    SetButton("YiJiSha");
                    m_btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                }
                else
                {
                    SetButton("WeiKaiFang");
                    m_btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                }
            }
        }
        else if (t == RiChangHuoDong_Type.DuoRenFuBen)
        {
            DailyInfo dailyInfo = Globals.PPM.m_dailyInfo;
            DailyItem di = dailyInfo.GetItem(1013);
            if (di != null && di.m_cnt > 0)
            {
                SetButton("CanYu");
                m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    // Joining clones the PvE prefab and parents it under the Globals object.
                    GameObject go = Instantiate(m_pvePrefab) as GameObject;
                    go.transform.parent = Globals.Instance.transform;
                    callback(t);
                });
                return;
            }
            else
            {
                SetButton("WeiKaiFang");
                m_btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                
            }
        }
        else if (t == RiChangHuoDong_Type.CostumeBall)
        {
            DailyItem di = Globals.PPM.m_dailyInfo.GetItem(1026);
            // Unlike the other types, this one needs the count to equal exactly 1. A count of 2
            // falls through to the view button.
            bool enter = di != null && di.m_cnt == 1;

            if (enter)
            {
                SetButton("CanYu");
                m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    // The two buttons open the same window and differ only in m_visTab: 1 when
                    // joining, 3 when viewing.
                    UI_CostumeBall uiCostumeBall = Instantiate(m_costumeBall) as UI_CostumeBall;
                    uiCostumeBall.m_visTab = 1;
                    callback(t);
                });
            }
            else
            {
                SetButton("ChaKan");
                m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    UI_CostumeBall uiCostumeBall = Instantiate(m_costumeBall) as UI_CostumeBall;
                    uiCostumeBall.m_visTab = 3;
                    callback(t);
                });
            }
        }
        else if (t == RiChangHuoDong_Type.JunTuanZhan)
        {
            S2C_ArmyActivityInfo info = m_armyActInfo;

            // An army level below 1 leaves only a disabled button.
            if (info.armyLevel < 1)
            {
                SetButton("WeiKaiFang");
                m_btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                return;
            }

            SetButton("CanYu");
            m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            m_btn.SetValueChangedDelegate(delegate(IUIObject ui)
            {
                m_armyWarRule = Instantiate(m_warRulePrefab) as UI_ArmyWarRule;
                callback(t);
            });
        }
        else if (t == RiChangHuoDong_Type.JunTuanBoss)
        {
            BossData bd = Globals.Instance.BossTable.GetBossBySceneID(10505);
            S2C_ArmyActivityInfo info = m_armyActInfo;
            
            // The button is shown only for armyLevel 4 or higher. It is shown in enter mode when
            // daily item 1016 has a positive count, or in setup mode when no weekday is set and
            // the player is AT_HuiZhang. Every other case passes an empty name to SetButton, which
            // removes the current button.
            bool enter = false;
            bool show = true;
                
            if (info.armyLevel < 4)
            {
                show = false;
            }
            else
            {
                DailyItem di = Globals.PPM.m_dailyInfo.GetItem(1016);
                if (di != null && di.m_cnt > 0)
                {
                    SetButton("CanYu");
                    enter = true;
                }
                else if (info.bossWeekDay == 0)
                {
                    if (Globals.PPM.m_armyTitle == ArmyTitle.AT_HuiZhang)  // 会长
                    {
                        SetButton("CanYu");
                        enter = false;
                    }
                    else
                    {
                        SetButton(string.Empty);
                        show = false;
                    }
                }
                else
                {
                    SetButton(string.Empty);
                    show = false;
                }
            }

            // A shown button is always recreated as CanYu, whatever was set above. When hidden
            // with an army level below 4, no new button is made, so any button left from an
            // earlier SetData stays on the row in a disabled state.
            if (show)
            {
                SetButton("CanYu");
                m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    if (enter)
                    {
                        NetSender.Instance.SendEnterArmyBoss();
                        callback(t);
                    }
                    else
                    {
                        // Checked again at click time against the captured info and the player's
                        // current title. Only then is the boss-setting window opened with the
                        // weekday and the boss row.
                        if (info.bossWeekDay == 0 && Globals.PPM.m_armyTitle == ArmyTitle.AT_HuiZhang)
                        {
                            ArmyBossSettingMobile ar = Instantiate(m_bossSettingPrefab) as ArmyBossSettingMobile;
                            ar.SetData(info.bossWeekDay, bd);
                            callback(t);
                        }
                    }
                });
            }
            else if (m_btn != null)
                m_btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                
        }
        else if (t == RiChangHuoDong_Type.CrossServerBattle)
        {
            SetButton("ChaKan");
            m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            m_btn.SetValueChangedDelegate(delegate(IUIObject o)
            {
                UI_CrossServerBattle uiCroSerBatle = Instantiate(m_croSerBatlePrefab) as UI_CrossServerBattle;
                callback(t);
            });
        }
        else if (t == RiChangHuoDong_Type.XianShiZheKou)
        {
            // The view button appears only when at least one discount exists.
            if (Globals.PPM.m_discounts.Count > 0)
            {
                SetButton("ChaKan");
                m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                m_btn.SetValueChangedDelegate(delegate(IUIObject ui)
                {
                    // Collects the name of each discount that CheckIsDiscount accepts, each
                    // followed by a separator, and trims the last separator before adding the rate
                    // text.
                    string str = "活动时间进行";
                    string dis = string.Empty;
                    foreach (KeyValuePair<DiscountType, DiscountInfo> kv in Globals.PPM.m_discounts)
                    {
                        if (kv.Value.CheckIsDiscount())
                        {
                            str += kv.Value.m_name + "，";
                            // Overwritten on each match, so the rate shown comes from the last
                            // matching discount in dictionary order.
                            dis = kv.Value.GetDiscountDes();
                        }
                    }
                    str = str.Substring(0, str.Length - 1);
                    str += "都将享受" + dis + "折优惠";
                    Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + str,
                        MessageBoxMobile.ButtonType.OK);
                });
            }
            else
            {
                SetButton("WeiKaiFang");
                m_btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
        }
    }

    /// <summary>
    /// Always destroys the current button first, so an empty name only removes it. A non-empty name
    /// must be a key in m_btnPrefabMap, or the indexer throws.
    /// </summary>
    private void SetButton(string name)
    {
        if (m_btn != null)
            GameObject.Destroy(m_btn.gameObject);

        if (string.IsNullOrEmpty(name))
            return;

        m_btn = Instantiate(m_btnPrefabMap[name]) as UIButton;
        m_btn.transform.parent = m_btnTrans;
        m_btn.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Same replace pattern as SetButton(string), but an empty name is not special-cased, so every
    /// name must be a key in m_iconPrefabMap.
    /// </summary>
    private void SetIcon(string name)
    {
        if (m_icon != null)
            GameObject.Destroy(m_icon.gameObject);

        m_icon = Instantiate(m_iconPrefabMap[name]) as PackedSprite;
        m_icon.transform.parent = m_iconTrans;
        m_icon.transform.localPosition = Vector3.zero;
    }
}
