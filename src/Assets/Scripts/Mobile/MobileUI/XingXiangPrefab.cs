/*
 * Runs the guardian level panel. It shows the level, experience against the table's cap, the PVP
 * bonus and how many experience boosts remain today, and lets the player buy a boost or pay to
 * clear the cooldown. Boost options come from the add-exp table and are written onto radio
 * buttons; the chosen index is sent 1-based. Subscriptions made in Awake refresh the count and
 * stats from server pushes and are released in OnDestroy. Update polls the cooldown every frame
 * and swaps the boost button for the clear-cooldown button while the cooldown runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class XingXiangPrefab : MonoBehaviour
{
    public SpriteText m_lvT;
    public SpriteText m_expT;
    public SpriteText m_text0;
    public SpriteText m_text1;
    public SpriteText m_text2;

    public MWProgressBar m_expBar;

    public SpriteText m_attrT0;
    public SpriteText m_attrT1;

    public SpriteText m_countT;

    public List<UIRadioBtn> m_rbtns;

    public SpriteText m_timeT;//守护冷却时间

    public UIButton m_addBtn;//提升守护经验按钮

    public UIButton m_coolDownBtn;//守护冷却时间按钮

    /// <summary>
    /// Boosts left today, read from daily entry 1030.
    /// </summary>
    private int m_count;
    /// <summary>
    /// Boosts already used today. It indexes the use table to find the next boost's gold price.
    /// </summary>
    private int m_useCount;
    /// <summary>
    /// Zero-based index of the selected boost option, sent as index + 1.
    /// </summary>
    private int m_selectIndex;

    private ISubscriber m_dailyChange;
    private ISubscriber m_starUpdata;

    protected virtual void Awake()
    {
        m_text0.Text = GUIColors.C1 + "当前等级守护经验：";
        m_text1.Text = GUIColors.C1 + "守护属性加成";
        m_text2.Text = GUIColors.C1 + "守护等级不能超过角色等级";

        m_dailyChange = EventManager.Subscribe("net:daily_change");
        // Only updates to daily entry 1030 refresh the remaining count; other sub IDs are ignored.
        m_dailyChange.Handler = delegate(object[] args)
         {
             int subID = (int)args[0];

             if (subID == 1030)
             {
                 SetCount();
             }
         };

        m_starUpdata = EventManager.Subscribe("star:expupdate");
        m_starUpdata.Handler = delegate(object[] args)
         {
             SetAttrs();
         };
    }

    protected virtual void OnDestroy()
    {
        if (m_dailyChange != null)
        {
            m_dailyChange.Unsubscribe();
        }

        if (m_starUpdata != null)
        {
            m_starUpdata.Unsubscribe();
        }
    }

    protected virtual void Start()
    {
        m_addBtn.SetValueChangedDelegate(ClickAddExpBtn);

        m_coolDownBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            float time = Globals.PPM.m_starAddExpCoolTime;

            // Converts the cooldown seconds to a gold price in whole minutes, rounded up. For
            // example, 125 s gives 2.08 + 1, truncated to 3, while exactly 120 s gives 2.
            int value = (int)(time % 60f == 0f ? time / 60f : (time / 60f + 1));

            Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}是否需要花费{1}{2}金币{3}消除冷却?",
                GUIColors.C1, GUIColors.C3, value, GUIColors.C1), 30038,
                delegate
                {
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StarCoolDown))
                    {
                        ErrorHint.AddNetworkDelay();
                        return;
                    }

                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StarCoolDown);

                    NetSender.Instance.SendStarClearCoolDown();
                }
                );
        });

        for (int i = 0; i < m_rbtns.Count; i++)
        {
            // Per-iteration copy, so each delegate records its own option index rather than the
            // loop's final value.
            int index = i;

            m_rbtns[i].SetValueChangedDelegate(delegate(IUIObject ui)
            {
                UIRadioBtn subBtn = ui as UIRadioBtn;

                // Acts only when this button becomes selected, so the stored index and the enabled
                // boost button follow the selection.
                if (subBtn.Value)
                {
                    m_selectIndex = index;
                    m_addBtn.controlIsEnabled = true;
                }
            });
        }

        SetAttrs();
        SetAddExpList();
        SetCount();

        m_rbtns[0].Value = true;
    }

    protected virtual void Update()
    {
        // Skipped entirely when no timer text is assigned, which leaves both buttons as they are.
        if (m_timeT != null)
        {
            float time = Globals.PPM.m_starAddExpCoolTime;

            if (time <= 0f)
            {
                m_timeT.Text = string.Empty;
                m_coolDownBtn.Hide(true);
                m_addBtn.Hide(false);
            }
            else
            {
                string subTime = MWGUIStringUtility.GetTimeDes((int)time);

                m_timeT.Text = string.Format("{0}冷却中：{1}", GUIColors.C4, subTime);
                m_coolDownBtn.Hide(false);
                m_addBtn.Hide(true);
            }
        }
    }

    private void SetAddExpList()
    {
        List<StarAddExpData> list = Globals.Instance.StarAddExpTable.GetDatas();

        // Button i shows table row i, so the table must not have more rows than m_rbtns.
        for (int i = 0; i < list.Count; i++)
        {
            StarAddExpData subData = list[i];

            m_rbtns[i].Text = string.Format("{0}使用{1}{2}守护币{3}提升{4}守护经验",
                GUIColors.C1, GUIColors.C6, subData.m_star, GUIColors.C1,
                subData.m_exp);
        }
    }

    private void SetAttrs()
    {
        PlayerPropertyMain ppm = Globals.PPM;

        m_lvT.Text = string.Format("{0}守护等级：{1}级", GUIColors.C5, ppm.m_starLv);

        int maxExp = Globals.Instance.StarExpTable.GetExp(ppm.m_starLv);

        m_expT.Text = string.Format("{0}{1}/{2}", GUIColors.C1, ppm.m_starExp, maxExp);

        // Bar fill is current experience divided by the level cap from the experience table.
        m_expBar.Value = (float)ppm.m_starExp / maxExp;

        // Linear bonus K × (level + B), shown as a percentage with one optional decimal. For
        // example, K 0.001, level 10 and B 5 give 1.5. The same figure is shown for both damage
        // increase and damage reduction.
        float value = Globals.Instance.StarTable.GetK() * (ppm.m_starLv + Globals.Instance.StarTable.GetB()) * 100f;

        string des = value.ToString("0.#");

        m_attrT0.Text = string.Format("{0}PVP伤害提升 {1}{2}%", GUIColors.C1, GUIColors.C3, des);
        m_attrT1.Text = string.Format("{0}PVP伤害减免 {1}{2}%", GUIColors.C1, GUIColors.C3, des);
    }

    private void SetCount()
    {
        DailyItem item = Globals.PPM.m_dailyInfo.GetItem(1030);

        // If the daily entry is missing, the previous count and text stay.
        if (item != null)
        {
            m_count = item.m_cnt;
            m_useCount = item.m_useCnt;
            m_countT.Text = string.Format("{0}今日还可提升守护经验：{1}次", GUIColors.C1, m_count);
        }
    }

    private void ClickAddExpBtn(IUIObject ui)
    {
        // The price depends on how many boosts were used today. When the table has no row for that
        // count, the click does nothing.
        StarUseData data = Globals.Instance.StarUseTable.GetData(m_useCount);

        if (data != null)
        {
            int cost = data.m_costRmb;

            // Free boosts are sent directly under the server-wait lock. Paid boosts need enough
            // gold and a confirmation box; otherwise a not-enough-gold message is shown.
            if (cost <= 0)
            {
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StarAddExp))
                {
                    ErrorHint.AddNetworkDelay();
                    return;
                }
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StarAddExp);

                NetSender.Instance.SendStarUseDaily(m_selectIndex + 1);
            }
            else if (cost <= Globals.PPM.m_rmb)
            {
                Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}本次操作需要花费{1}{2}金币{3}，是否确定？", GUIColors.C1, GUIColors.C3, cost, GUIColors.C1),
                30035, delegate
                {
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StarAddExp))
                    {
                        ErrorHint.AddNetworkDelay();
                        return;
                    }
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StarAddExp);
                    NetSender.Instance.SendStarUseDaily(m_selectIndex + 1);
                });
            }
            else
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "金币不足", MessageBoxMobile.ButtonType.OK);
            }
        }
    }
}
