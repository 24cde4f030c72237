/*
 * Shows a live army battle. SetBattleInfo seeds both army lists, names, member and alive counts
 * and inspire totals from one S2C_ArmyBattleInfo, then starts a per-second countdown. After that,
 * EventManager network events keep the state current: a battle record lowers alive counts and
 * resets the timer values, and an inspire reply updates the inspire totals, with each handler
 * redrawing its labels. The inspire button asks for payment confirmation before sending a request,
 * and OnDestroy drops all three subscriptions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UI_JunTuanZhan : MonoBehaviour {

	public Transform m_vsPanel;
	public MWSuperLabel m_armyInfo1;
	public MWSuperLabel m_armyInfo2;
	public MWSuperLabel m_battleInfo;

	public ArmyBattleInfoPanel m_leftList;
	public ArmyBattleInfoPanel m_rightList;

	public UIButton m_btnGuWu;
	public MWSuperLabel m_txtGuWu;
	public MWSuperLabel m_txtArmyInspire1;
	public MWSuperLabel m_txtArmyInspire2;

	string m_leftArmyName;
	int m_leftCount;
	int m_leftArmyId;
	int m_leftArmyInspireCount;

	string m_rightArmyName;
	int m_rightCount;
	int m_rightArmyId;
	int m_rightArmyInspireCount;
	int m_selfInspireCount;

	ISubscriber m_subArmyBattleStart;
	ISubscriber m_subArmyBattleInfoAfterRecord;

	int m_remainSeconds = 0;
	int m_round = 0;
	int m_battleCount = 0;
	int m_leftAlive = 0;
	int m_rightAlive = 0;

	ISubscriber m_subArmyPvpInspire;

	void Awake()
	{
		// Uses the real screen half size, not the standard one, and places the panel 307 units
		// right of the left edge, at the top.
		m_vsPanel.transform.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x + 307f,MWGUIManagerMobile.ScreenHalfSize.y, 0);
		m_armyInfo1.Text = string.Empty;
		m_armyInfo2.Text = string.Empty;
		m_battleInfo.Text = string.Empty;

		m_subArmyBattleStart = EventManager.Subscribe("net:army_battle_start");
		m_subArmyBattleStart.Handler = delegate(object[] args)
		{
		};

		m_subArmyBattleInfoAfterRecord = EventManager.Subscribe("net:army_battle_info_after_record");
		m_subArmyBattleInfoAfterRecord.Handler = delegate(object[] args)
		{
			ixtador.S2C_ArmyBattleInfoAfterRecord record = (ixtador.S2C_ArmyBattleInfoAfterRecord)args[0];
			m_remainSeconds = record.remainSecond;
			m_round = record.round;
			m_battleCount = record.battleCount;
			// Both lists receive the same dead-player data, and each side's alive count drops by
			// whatever its own list's PlayerDead returns.
			m_leftAlive -= m_leftList.PlayerDead(record.deadPlayer);
			m_rightAlive -= m_rightList.PlayerDead(record.deadPlayer);

			UpdateArmyInfo();
		};

		m_subArmyPvpInspire = EventManager.Subscribe("net:m_armyInspire");
		m_subArmyPvpInspire.Handler = delegate(object[] args)
		{
			ixtador.S2C_ArmyInspireReturn record = (ixtador.S2C_ArmyInspireReturn)args[0];
			int armyId = record.armyID;
			int uid = record.selfUid;

			// An army id that matches neither side changes no total, but the text is still
			// redrawn.
			if(m_leftArmyId == armyId)
			{
				m_leftArmyInspireCount = record.totalInspireCnt;
			}
			else if(m_rightArmyId == armyId)
			{
				m_rightArmyInspireCount = record.totalInspireCnt;
			}

			// Only replies for the local player's uid update the personal count that caps the
			// button.
			if(uid == Globals.PPM.m_parentPro.iId)
			{
				m_selfInspireCount = record.selfInspireCnt;
			}
			SetInspireMessage();

		};
	}

	void Start()
	{
		m_btnGuWu.SetValueChangedDelegate(
		ui => {

			// 士气鼓舞
			Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}是否使用{1}{2}金币{3}进行士气鼓舞,提升{4}%全公会伤害?", GUIColors.C1, GUIColors.C3, 100, GUIColors.C1, 1),30028,
				()=>{
					// While an earlier inspire request is still locked, only a network-delay hint
					// is shown. Otherwise the lock is set before sending, so repeated confirms
					// cannot send twice.
					if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_InspireArmyBattle))
					{
						ErrorHint.AddNetworkDelay();
						return;
					}
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_InspireArmyBattle);
					NetSender.Instance.SendInspireArmyBattle();
				});
		});
	}

	// Update is called once per frame
	void Update () {
	
	}

	protected void OnDestroy()
	{
		if(m_subArmyBattleInfoAfterRecord != null)
			m_subArmyBattleInfoAfterRecord.Unsubscribe();
		
		if(m_subArmyBattleStart != null)
			m_subArmyBattleStart.Unsubscribe();

		if(m_subArmyPvpInspire != null)
			m_subArmyPvpInspire.Unsubscribe();
	}
		

	/// <summary>
	/// Counts members not in the DEST state; for example, five members with two DEST gives 3.
	/// </summary>
	int GetAliveNum(ixtador.ArmyBattleInfo abi)
	{
		int n = 0;
		foreach(ixtador.ArmyBattleMember abm in abi.members)
		{
			if(abm.state != ixtador.ArmyBattleState.DEST)
				n++;
		}
		
		return n;
	}

	public void SetBattleInfo(ixtador.S2C_ArmyBattleInfo info)
	{
		m_leftList.SetArmyInfo(info.leftArmy);
		m_rightList.SetArmyInfo(info.rightArmy);
		
		m_leftAlive = GetAliveNum(info.leftArmy);
		m_rightAlive = GetAliveNum(info.rightArmy);
		
		m_battleInfo.Text = string.Format(GUIColors.C1 + "已进行{0}场战斗，下一场战斗{1}秒后开始", info.battleCount, info.remainSecond);
		m_leftArmyName = info.leftArmy.armyName;
		m_rightArmyName = info.rightArmy.armyName;
		
		m_leftCount = info.leftArmy.members.Count;
		m_rightCount = info.rightArmy.members.Count;	
		m_leftArmyId = info.leftArmy.armyID;
		m_leftArmyInspireCount = info.leftArmy.totalInspireCnt;
		m_rightArmyId = info.rightArmy.armyID;
		m_rightArmyInspireCount = info.rightArmy.totalInspireCnt;
		m_selfInspireCount = info.selfInspireCnt;

		UpdateArmyInfo();
		
		m_remainSeconds = info.remainSecond;
		m_battleCount = info.battleCount;
		m_round = info.round;
		
		StartCoroutine(CountTimer());	
		
		SetInspireMessage();
		
	}
	
	void UpdateArmyInfo()
	{
		m_armyInfo1.Text = MultiLang.Format("`c2`{0}\n参与人数：{1}\n剩余人数：{2}", m_leftArmyName, m_leftCount, m_leftAlive);
		m_armyInfo2.Text = MultiLang.Format("`c9`{0}\n参与人数：{1}\n剩余人数：{2}", m_rightArmyName, m_rightCount, m_rightAlive);
	}

	/// <summary>
	/// Waits until about one second of frame time has passed, then lowers m_remainSeconds by one
	/// and stops at 0. For example, starting from 2 the label reads 1, then 0, and stays at 0 until
	/// a battle record resets the value.
	/// </summary>
	IEnumerator CountTimer()
	{
		while(true)
		{
			float t = 1;
			while(t > 0)
			{
				t -= Time.deltaTime;
				yield return null;
			}
			
			m_remainSeconds --;
			if(m_remainSeconds < 0)
				m_remainSeconds = 0;
			
			m_battleInfo.Text = string.Format(GUIColors.C1 + "已进行{0}场战斗，下一场战斗{1}秒后开始", m_battleCount, m_remainSeconds);
		}
	}

	void SetInspireMessage()
	{
		// Five is the per-player cap: once it is reached the button is disabled, and nothing here
		// enables it again.
		if(m_selfInspireCount >= 5)
		{
			m_btnGuWu.controlIsEnabled = false;
		}

		m_txtGuWu.Text = GUIColors.C4 + m_selfInspireCount + "/" + 5;
		// Each inspire counts as one percent of damage bonus, so 3 inspires shows 3%.
		m_txtArmyInspire1.Text = string.Format("{0}伤害加成：{1}%", GUIColors.C2, m_leftArmyInspireCount * 1);
		m_txtArmyInspire2.Text = string.Format("{0}伤害加成：{1}%", GUIColors.C9, m_rightArmyInspireCount * 1);
	}
}
