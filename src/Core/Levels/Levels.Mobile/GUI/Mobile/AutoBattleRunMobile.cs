/*
 * Shows the progress of a running sweep from server-sent S2C_AutoBattleInfo. Start renders the
 * static m_battleInfo and starts a once-per-second countdown. Each later SetBattleInfo call
 * refreshes the counters, monster text, timer and speed-up buttons and appends the new battle
 * records to the list. While battles remain, a temporary in-battle entry sits at the end of the
 * list and is removed on the next update. When the total count is zero, the page switches to a
 * finished state with an OK button. Speed-up is bought through a pay box, and destroying the page
 * sends a stop request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using ixtador;

public class AutoBattleRunMobile : MWGUIPageMobile
{
    /// <summary>
    /// Must be assigned before the page starts; Start renders it, and SetBattleInfo overwrites it
    /// with each newer message.
    /// </summary>
    public static ixtador.S2C_AutoBattleInfo m_battleInfo;

    private UIButton m_closeBtn;
    private MWSuperLabel m_textTili;
    
    private MWListMobile m_list;
    
    private MWSuperLabel m_bagFree;
    private MWSuperLabel m_bagFreeValue;
    private MWSuperLabel m_battleCount;
    private MWSuperLabel m_battleCountValue;
    private MWSuperLabel m_saoDangShiJian;
    private MWSuperLabel m_saoDangDuiXiang;
    private MWSuperLabel m_monsterInfo;
    
    private UIButton m_btnCancel;
    private UIButton m_btnSpeedUp;
    private UIButton m_btnSpeedUp2;
    private MWSuperLabel m_timerText;
    private PackedSprite m_finish;
    private UIButton m_btnOk;
    
    /// <summary>
    /// Seconds left as shown by the timer. SetBattleInfo reloads it from the server and the
    /// coroutine decrements it locally once per second; a negative value means no countdown.
    /// </summary>
    private int m_remainSeconds;

    /// <summary>
    /// True while the last list item is the temporary in-battle placeholder. The next SetBattleInfo
    /// removes it and skips the separator for the first new record, because the separator added
    /// before the placeholder is still in the list.
    /// </summary>
    private bool m_lastIsTemp;

    private int m_currentTili = -1;
    
    public AutoBattleRunMobile()
    {
    }
    
    protected override void Awake()
    {
        base.Awake();
        
        transform.localPosition = new Vector3(
            -MWGUIManagerMobile.StandardHalfScreenSize.x,
            MWGUIManagerMobile.StandardHalfScreenSize.y,
            MWGUIManagerMobile.m_guiz_AutoBattleRun);
        //close
        m_closeBtn = this.GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            Close();
        });
        
        m_textTili = this.GetComp<MWSuperLabel>("contents/textTili");
        
        m_list = this.GetComp<MWListMobile>("contents/list");
        
        m_bagFree = this.GetComp<MWSuperLabel>("contents/inner/bagFree");
        m_bagFreeValue = this.GetComp<MWSuperLabel>("contents/inner/bagFreeValue");
        m_battleCount = this.GetComp<MWSuperLabel>("contents/inner/battleCount");
        m_battleCountValue = this.GetComp<MWSuperLabel>("contents/inner/battleCountValue");
        m_saoDangDuiXiang = this.GetComp<MWSuperLabel>("contents/inner/saoDangDuiXiang");
        m_saoDangShiJian = this.GetComp<MWSuperLabel>("contents/inner/saoDangShiJian");
        m_monsterInfo = this.GetComp<MWSuperLabel>("contents/inner/monsterInfo");
        m_btnCancel = this.GetComp<UIButton>("contents/inner/btnCancel");
        m_btnSpeedUp = this.GetComp<UIButton>("contents/inner/btnSpeedUp");
        m_btnSpeedUp2 = this.GetComp<UIButton>("contents/inner/btnSpeedUp2");
        m_timerText = this.GetComp<MWSuperLabel>("contents/inner/timer");
        m_finish = this.GetComp<PackedSprite>("contents/inner/finish");
        m_btnOk = this.GetComp<UIButton>("contents/inner/btnOk");

        m_saoDangShiJian.Text = MultiLang.Format("`autobattle/sao_dang_shi_jian`");
        m_battleCount.Text = MultiLang.Format("`autobattle/zhan_dou_ci_shu`");
        m_saoDangDuiXiang.Text = MultiLang.Format("`autobattle/sao_dang_dui_xiang`");
        m_bagFree.Text = MultiLang.Format("`autobattle/bei_bao_kong_xian`");
        
        m_btnCancel.SetValueChangedDelegate(o => Close());
        m_btnOk.SetValueChangedDelegate(o => Close());
        m_btnOk.gameObject.active = false;
        m_finish.gameObject.active = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Every destruction of the page sends a stop request to the server, including after the
        // finished state.
        NetSender.Instance.SendStopAutoBattle();
    }

    protected override void Start()
    {
        base.Start();
        
        // Renders the info set by the opener before the coroutine starts, so the first tick
        // already uses the server's remaining seconds.
        SetBattleInfo(m_battleInfo);

        StartCoroutine(DoTimerCounter());
    }

    protected override void Update()
    {
        base.Update();
        
        PlayerPropertyMain ppm = Globals.PPM;
        if (ppm.m_power != m_currentTili)
        {
            m_textTili.Text = MultiLang.Format("`instance/tili`", ppm.m_power);
            m_currentTili = ppm.m_power;
        }
    }

    void OnSpeedUp(IUIObject o)
    {
        // Under 7200 seconds (two hours) the half-hour price and text key are used, otherwise the
        // two-hour ones. The same threshold in SetBattleInfo decides which of the two buttons is
        // visible.
        var halfHour = m_remainSeconds<7200;
        var price = halfHour ? Globals.Instance.PayTable.GetAutoBattleHalfHour()
                             : Globals.Instance.PayTable.GetAutoBattleTwoHour();
        Globals.Instance.GUIManagerMobile.ShowPayBox(
            MultiLang.Format("`autobattle/speeduphint`", price, MultiLang.Get(halfHour ? "autobattle/halfhour" : "autobattle/twohour")),
            30015,
            () =>
            {         
                // This runs only after the pay box is confirmed. The button stays disabled until
                // the next SetBattleInfo sets it back to normal.
                m_btnSpeedUp.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                // The wait lock lets only one speed-up request be pending; a second confirm while
                // locked shows a network delay hint instead of sending again.
                if (!Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_AutoBattleSpeedUp))
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_AutoBattleSpeedUp);
                    // True asks for the two-hour speed-up.
                    NetSender.Instance.SendSpeedUpAutoBattle(!halfHour);
                }
                else
                {
                    ErrorHint.AddNetworkDelay();
                }
            }
        );
    }
    
    /// <summary>
    /// Wraps one stage id in a list so each stage is counted on its own. SetBattleInfo concatenates
    /// these per-stage results, so a monster found in two stages appears on two lines.
    /// </summary>
    string GetMonstersInfoString(int stageid)
    {
        List<StageData> lp = new List<StageData>();
        lp.Add(Globals.Instance.StageTable.GetStage(stageid));
        
        return GetMonstersInfoString(lp);
    }
    
    string GetMonstersInfoString(List<StageData> stages)
    {
        // Counts how often each job id appears across battles 1 to 3 of every stage: battle 1 with
        // ids 7 and 7 plus battle 2 with id 7 gives id 7 a count of 3.
        Dictionary<int, int> dictMonsters = new Dictionary<int, int>();
        
        foreach (var s in stages)
        {
            for (int i = 1; i <= 3; ++i)
            {
                var ids = Globals.Instance.BattleSceneTable.GetJobIdsBySceneIDAndBattleID(s.m_id, i);
                foreach (var t in ids)
                {
                    int c = 0;
                    dictMonsters.TryGetValue(t, out c);
                    ++c;
                    dictMonsters[t] = c;
                }
            }
        }
        
        StringBuilder sb = new StringBuilder();
        foreach (var kv in dictMonsters)
        {
            MonsterData md = Globals.Instance.MonsterTable.GetMonster(kv.Key);
            // Writes one line per distinct monster with its name, level and count, each ending in
            // a newline.
            sb.AppendFormat("{0}{1}级x{2}\n", md.m_name, md.m_level, kv.Value);
        }
        
        return sb.ToString();
    }

    public void SetBattleInfo(ixtador.S2C_AutoBattleInfo abi)
    {
        // Re-enables speed-up on every server update, which undoes the disable set after a
        // confirmed purchase; the branches below may disable it again.
        m_btnSpeedUp.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        
        m_battleInfo = abi;
        Actor me = Globals.ME;
        PlayerPropertyMain ppm = Globals.PPM;
        
        m_battleCountValue.Text = GUIColors.C1 + abi.totalCount.ToString();
        m_bagFreeValue.Text = GUIColors.C1 + me.m_Property.m_mainPro.GetBagFreeSpace().ToString();
        
        string monstersInfo = string.Empty;
        foreach (var sid in abi.stageIDs)
        {
            monstersInfo += GetMonstersInfoString(sid);
        }
        m_monsterInfo.Text = GUIColors.C1 + monstersInfo;
        
        m_remainSeconds = m_battleInfo.remainSeconds;
        // For negative remaining time, the timer shows zero and the coroutine stops ticking, so
        // speed-up is unavailable.
        if (m_remainSeconds < 0)
        {
            m_timerText.Text = MWGUIStringUtility.GetTimeStringFromSeconds(0);
            m_btnSpeedUp2.gameObject.SetActiveRecursively(false);
            m_btnSpeedUp.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        else if (m_remainSeconds < 7200)
        {
            m_btnSpeedUp2.gameObject.SetActiveRecursively(false);
            m_btnSpeedUp.gameObject.SetActiveRecursively(true);
        }
        else
        {
            m_btnSpeedUp.gameObject.SetActiveRecursively(false);
            m_btnSpeedUp2.gameObject.SetActiveRecursively(true);
        }
        
        m_btnSpeedUp.SetValueChangedDelegate(OnSpeedUp);
		m_btnSpeedUp2.SetValueChangedDelegate(OnSpeedUp);
        
        // Drops only the placeholder info entry; the separator added before it stays and serves
        // the first new record.
        if (m_lastIsTemp)
        {
            m_list.RemoveLast();
        }

        // list
        int preBattleTimes = abi.currCount;
        // Ends up as the stage count of the last record, or -1 if there are none. It is compared
        // with currCount below to decide whether the placeholder starts a new round.
        int preStageTimes = -1;
        foreach (var r in abi.records)
        {
            if (!m_lastIsTemp)
            {
                // Battle 1 of a stage opens a new round with a title built from its stage count;
                // later battles get a plain line.
                if (r.battleID == 1)
                {
                    m_list.AddItem(new object[] {MWListMobileItem_AutoBattle.Type.Title, MultiLang.Format("`autobattle/di_x_lun_sao_dang`", MultiLang.Get("chinese_" + r.stageCount))});
                }
                else
                {
                    m_list.AddItem(new object[] {MWListMobileItem_AutoBattle.Type.Line});
                }
            }                        
            // Cleared after the first record, so only that record skips its separator.
            m_lastIsTemp = false;
            
            string exp = MWGUIStringUtility.FormatRewardString(r.battleReward.rewards, Formater_Exp, null, string.Empty);
            string other = string.Empty;
            // With bSell, the sell formatter tags items as sold instead of showing loss markers.
            if (abi.bSell)
            {
                other = MWGUIStringUtility.FormatRewardString(r.battleReward.rewards, Formater_MoneyRmbHororItem_Sell, null, ",");    
            }
            else
            {
                other = MWGUIStringUtility.FormatRewardString(r.battleReward.rewards, Formater_MoneyRmbHororItem, null, ",");    
            }
           
            preStageTimes = r.stageCount;
            
            StringBuilder sb = new StringBuilder();
			sb.AppendFormat(MultiLang.Format("`autobattle/di_x_ci_zhan_dou`\n", MultiLang.Get("chinese_" + r.battleID)));
            sb.Append(exp);
            sb.Append(MultiLang.Format("\n`autobattle/zhan_li_ping``maohao_chinese`")).Append(other);
            
            // 如果祝福了，文字添加祝福语
            string str = GetBlessString(r.expPercent, r.moneyPercent);
            // The blessing text follows the battle rewards and, below, the stage rewards as well.
            if (!string.IsNullOrEmpty(str))
            {
                sb.Append(str);
            }
            
            // Only records that carry a stage reward get this extra block, which uses the same exp
            // and item formatting.
            if (r.stageReward != null)
            {
                sb.Append('\n');
                sb.Append(MultiLang.Format("\n`autobattle/fu_ben_jiang_li`\n"));
                
                string expStage = MWGUIStringUtility.FormatRewardString(r.stageReward.rewards, Formater_Exp, null, string.Empty);
                sb.Append(expStage);
                if (abi.bSell)
                {
                    other = MWGUIStringUtility.FormatRewardString(r.stageReward.rewards, Formater_MoneyRmbHororItem_Sell, null, ",");
                }
                else
                {
                    other = MWGUIStringUtility.FormatRewardString(r.stageReward.rewards, Formater_MoneyRmbHororItem, null, ",");
                }
                Debug.Log(other);
                sb.Append(MultiLang.Format("\n`autobattle/zhan_li_ping``maohao_chinese`")).Append(other);
				if (!string.IsNullOrEmpty(str))
				{
					sb.Append(str);
				}
            }
            m_list.AddItem(new object[] {MWListMobileItem_AutoBattle.Type.Info, sb.ToString()});
        }
            
        if (abi.totalCount != 0)
        {
            // A round title appears when the battle in progress belongs to a different round than
            // the last record; for example, last stageCount 2 with currCount 3 adds a title for
            // round 3. Otherwise only a line is added.
            if (preBattleTimes != preStageTimes)
            {
                m_list.AddItem(new object[] {MWListMobileItem_AutoBattle.Type.Title,
				MultiLang.Format("`autobattle/di_x_lun_sao_dang`", MultiLang.Get("chinese_" + preBattleTimes))});
            }
            else
            {
                m_list.AddItem(new object[] {MWListMobileItem_AutoBattle.Type.Line});
            }
			m_list.AddItem(new object[] {MWListMobileItem_AutoBattle.Type.Info, MultiLang.Format("`autobattle/di_x_ci_zhan_dou`\n`autobattle/zhan_dou_zhong`", MultiLang.Get("chinese_" + abi.currBattle))});
			// Marks the placeholder so the next update removes it.
			m_lastIsTemp = true;
        }
        else
        {
            // A zero total count means the sweep is over: the timer, cancel and speed-up controls
            // are hidden, and OK and the finish sprite are shown.
            m_lastIsTemp = false;
            m_btnSpeedUp.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            m_btnSpeedUp2.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            m_btnSpeedUp.gameObject.active = false;
            m_btnSpeedUp2.gameObject.active = false;
            m_btnCancel.gameObject.active = false;
            m_timerText.gameObject.active = false;
            m_btnOk.gameObject.active = true;
            m_finish.gameObject.active = true;
        }
        
        m_list.LayoutList();
    }
    
    IEnumerator DoTimerCounter()
    {
        while (true)
        {
            // With a negative count the loop waits one frame at a time, so a later SetBattleInfo
            // with a positive value restarts the visible countdown without a new coroutine.
            if (m_remainSeconds < 0)
            {
                yield return null;
            }
            else
            {
                m_timerText.Text = MWGUIStringUtility.GetTimeStringFromSeconds(m_remainSeconds);
                yield return new WaitForSeconds(1f);
                // The decrement comes after the wait, so each value stays on screen for one
                // second; after 0 is shown the count drops to -1 and the display stays at 0.
                --m_remainSeconds;
            }
        }
    }
    

    string Formater_Exp(ixtador.Reward r)
    {
        // Only player-type rewards produce text: the main player's name and exp gain, plus the
        // same gain for the pet if there is one. Every other type returns null.
        if (r.type == Reward.RewardType.RT_PLAYER)//0 :银币 1：经验 2：道具 3:荣誉 4 :金币 5:声望 6:物灵 7:天赋突破经验 8:宠物资质丹
        {
            Actor me = Globals.Instance.PlayerManager.GetMainPlayer();
            string str = GUIColors.C1 + me.m_Property.m_name;
            str += GUIColors.C4 + "    经验+" + r.count;
            if (me.Pet != null)
            {
                str += "\n";
                str += GUIColors.C1 + me.Pet.m_Property.m_name;
                str += GUIColors.C4 + "    经验+" + r.count;
            }
            return str;
        }
        return null;
    }
    /// <summary>
    /// Items show their name, a count when above one, and a marker when bSucc is false. Four
    /// currency-like types show their amount with a color prefix, and any other type returns null.
    /// </summary>
    string Formater_MoneyRmbHororItem(ixtador.Reward r)
    {
        //0 :银币 1：经验 2：道具 3:荣誉 4 :金币 5:声望 6:物灵 7:天赋突破经验 8:宠物资质丹
        if (r.type == Reward.RewardType.RT_ITEM)
        {
            ItemData itemData = Globals.Instance.ItemTable.GetItem(r.id);
            string str = itemData.m_name;
            if (r.count > 1)
            {
                str += "*" + r.count;
            }
            if (!r.bSucc) { str += "（丢）"; }
            return str;
        }

        else if (r.type == Reward.RewardType.RT_SLIVER)
        {
            return GUIColors.C1 + "银币+" + r.count;
        }
        else if (r.type == Reward.RewardType.RT_GOLD)
        {
            return GUIColors.C3 + "金币+" + r.count;
        }
        else if (r.type == Reward.RewardType.RT_HORNOR)
        {
            return GUIColors.C1 + "荣誉+" + r.count;
        }
        else if (r.type == Reward.RewardType.RT_PRESTIGE)
        {
            return GUIColors.C1 + "声望+" + r.count;
        }

        return null;
    }

    /// <summary>
    /// Differs from the formatter above only for items: each is tagged as sold, and no bSucc marker
    /// is added.
    /// </summary>
    string Formater_MoneyRmbHororItem_Sell(ixtador.Reward r)
    {
        //0 :银币 1：经验 2：道具 3:荣誉 4 :金币 5:声望 6:物灵 7:天赋突破经验 8:宠物资质丹
        if (r.type == Reward.RewardType.RT_ITEM)
        {
            ItemData itemData = Globals.Instance.ItemTable.GetItem(r.id);
            string str = itemData.m_name;
            if (r.count > 1)
            {
                str += "*" + r.count;
            }
            str += GUIColors.C6 + "【已售出】";

            return str;
        }

        else if (r.type == Reward.RewardType.RT_SLIVER)
        {
            return GUIColors.C1 + "银币+" + r.count;
        }
        else if (r.type == Reward.RewardType.RT_GOLD)
        {
            return GUIColors.C3 + "金币+" + r.count;
        }
        else if (r.type == Reward.RewardType.RT_HORNOR)
        {
            return GUIColors.C1 + "荣誉+" + r.count;
        }
        else if (r.type == Reward.RewardType.RT_PRESTIGE)
        {
            return GUIColors.C1 + "声望+" + r.count;
        }

        return null;
    }

	//自动战斗中获得祝福
    string GetBlessString(int expPercent, int moneyPercent)
	{
        // Returns null unless at least one percentage exceeds 100. Exp 150 with money 100 gives
        // only the exp part; 150 with 120 gives both, joined by a full-width comma.
        if (expPercent > 100 || moneyPercent > 100)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(GUIColors.C1).Append("  祝福：");
            if (expPercent > 100)
            {
                sb.AppendFormat("经验+{0}%", expPercent);
                if (moneyPercent > 100)
                {
                    sb.Append('，');
                }
            }
            if (moneyPercent > 100)
            {
                sb.AppendFormat("银币+{0}%", moneyPercent);
            }
            return sb.ToString();
        }
        return null;
	}
}
