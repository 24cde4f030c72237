/*
 * Drives a tab for enhancing one equipment item: after DoRun wires up the child widgets and event
 * subscriptions, the equipment picker reports a selection through CallBackMess. That selection
 * fills in the before/after stats and the cost through SetMess. SetDoUpBtn then chooses between
 * the enhance button, the clear-cooldown button and the explanatory texts. It does so from the
 * shared cooldown tables in Globals.PPM and is re-run every frame once an item is set, and again
 * whenever "strengthen:up" is published. The enhance and clear-cooldown requests are guarded by
 * ServerWait locks so a second click while a reply is pending only raises a delay hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Tab_Strengthen : UI_TabContent
{
	public EquipPrefab m_equipT;

	public Action m_onSelectItem;

	public Action m_qiangHuaClicked;

	private SpriteText m_afterText;

	private SpriteText[] m_afterAttr = new SpriteText[2];

	private SpriteText m_beforeText;

	private SpriteText[] m_beforeAttr = new SpriteText[2];

	private SpriteText m_needMoneyT;

	private UIStateToggleBtn m_autoClearTimeBox;

	private SpriteText m_timeT;

	private UIButton m_btn;

	private UIButton m_clearTimeBtn;

	private EquipItmPrefab m_equipIcon;

	private SpriteText m_text;

	private Transform m_messT;

	public GameObject m_equipPrefab;

	public GameObject m_moneyPrefab;

	public GameObject m_rmbPrefab;

	private UIProgressBar m_proBarRed;

	private UIProgressBar m_proBarGreen;

	private SpriteText m_nextTime;

	private int m_equipIndex;

	private bool m_isSelf;

	private EquipInfo m_equip;

	private ISubscriber m_subEnhance;

	private ISubscriber m_subStrengthen;

	protected override void Awake()
	{
		base.Awake();
		// -1 means no item is selected; DoRun copies it to the picker, so a value from
		// StartPreData only reaches the picker if it is set before DoRun runs.
		m_equipIndex = -1;
	}

	protected override void Start()
	{
		base.Start();
		StartCoroutine(DoRun());
	}

	protected override void Update()
	{
		base.Update();
		// Refreshing every frame keeps the cooldown text and bars counting down; it waits for a
		// selected item because SetDoUpBtn reads its level.
		if (m_equip != null)
		{
			SetDoUpBtn();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Handlers are kept only so they can be detached here; a subscription still attached after
		// destroy would call into this dead component.
		if (m_subEnhance != null)
		{
			m_subEnhance.Unsubscribe();
		}
		if (m_subStrengthen != null)
		{
			m_subStrengthen.Unsubscribe();
		}
	}

	public override void StartPreData(object[] args)
	{
		if (args.Length >= 1)
		{
			// args[0] must be a boxed int, or the cast throws.
			m_equipIndex = (int)args[0];
		}
	}

	/// <summary>
	/// All setup runs in the coroutine's first step, since the only yield comes at the very end.
	/// </summary>
	private IEnumerator DoRun()
	{
		m_afterText = GetComp<SpriteText>("mess/after/text0");
		m_afterAttr[0] = GetComp<SpriteText>("mess/after/text1");
		m_afterAttr[1] = GetComp<SpriteText>("mess/after/text2");
		m_beforeText = GetComp<SpriteText>("mess/before/text0");
		m_beforeAttr[0] = GetComp<SpriteText>("mess/before/text1");
		m_beforeAttr[1] = GetComp<SpriteText>("mess/before/text2");
		m_needMoneyT = GetComp<SpriteText>("mess/money");
		m_autoClearTimeBox = GetComp<UIStateToggleBtn>("mess/autoClearBtn");
		m_timeT = GetComp<SpriteText>("mess/time");
		m_btn = GetComp<UIButton>("mess/btn");
		m_clearTimeBtn = GetComp<UIButton>("mess/btn2");
		m_text = GetComp<SpriteText>("mess/text");
		m_equipIcon = GetComp<EquipItmPrefab>("mess/equipItm");
		m_messT = GetComp<Transform>("mess");
		m_proBarGreen = GetComp<UIProgressBar>("mess/progressBarBg/barGreen");
		m_proBarRed = GetComp<UIProgressBar>("mess/progressBarBg/barRed");
		m_nextTime = GetComp<SpriteText>("mess/nextTime");
		m_nextTime.Text = string.Empty;
		m_proBarRed.Hide(true);
		m_proBarGreen.Hide(true);
		m_autoClearTimeBox.Hide(true);
		// The picker, the silver display and the gold display are spawned from prefab references
		// set in the inspector and parented under this tab.
		GameObject equipGo = UnityEngine.Object.Instantiate(m_equipPrefab) as GameObject;
		equipGo.transform.parent = base.transform;
		equipGo.transform.localPosition = new Vector3(3f, -74f, -0.1f);
		m_equipT = equipGo.GetComponent<EquipPrefab>();
		m_equipT.m_clickCallBack = CallBackMess;
		m_equipT.m_selectEquipIndex = m_equipIndex;
		GameObject moneyGo = UnityEngine.Object.Instantiate(m_moneyPrefab) as GameObject;
		moneyGo.transform.parent = base.transform;
		moneyGo.transform.localPosition = new Vector3(652f, -92f, -0.1f);
		MoneyPrefab money = moneyGo.GetComponent<MoneyPrefab>();
		money.ShowText(true);
		GameObject rmbGo = UnityEngine.Object.Instantiate(m_rmbPrefab) as GameObject;
		rmbGo.transform.parent = base.transform;
		rmbGo.transform.localPosition = new Vector3(415f, -92f, -0.1f);
		RmbPrefab rmb = rmbGo.GetComponent<RmbPrefab>();
		rmb.ShowText(true);
		m_autoClearTimeBox.Text = GUIColors.C1 + "直接消除冷却  " + GUIColors.C3 + Globals.Instance.PayTable.GetIgnoreEquipCooldownCost() + "金币";
		m_beforeText.Text = $"{GUIColors.C1}原属性";
		m_afterText.Text = $"{GUIColors.C5}新属性";
		m_btn.SetValueChangedDelegate(StrengthenEquip);
		m_clearTimeBtn.SetValueChangedDelegate(ClearTime);
		m_subEnhance = EventManager.Subscribe("strengthen:enhance");
		// Spawns an effect object that removes itself through TimerDestroyObject after 3.
		m_subEnhance.Handler = delegate
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "Intensify01")) as GameObject;
			TimerDestroyObject timerDestroyObject = gameObject.AddComponent<TimerDestroyObject>();
			timerDestroyObject.m_timer = 3f;
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = new Vector3(562f, -123f, -10f);
		};
		m_subStrengthen = EventManager.Subscribe("strengthen:up");
		m_subStrengthen.Handler = UpdateEquipMess;
		yield return null;
	}

	private void CallBackMess(int equipIndex, bool isSelf)
	{
		// A negative index clears the selection by hiding both buttons and the info panel.
		if (equipIndex < 0)
		{
			m_btn.Hide(true);
			m_clearTimeBtn.Hide(true);
			MWGUITools.HideGameObject(m_messT.gameObject);
			return;
		}
		MWGUITools.ShowGameObject(m_messT.gameObject);
		m_equipIndex = equipIndex;
		SavePreData(m_equipIndex);
		m_isSelf = isSelf;
		Dictionary<int, EquipInfo> equips = Globals.PPM.m_equips;
		// If the index is missing from the equipment table, m_equip keeps its previous value.
		if (equips.ContainsKey(m_equipIndex))
		{
			m_equip = equips[m_equipIndex];
			SetMess(equips[m_equipIndex]);
		}
		SetDoUpBtn();
	}

	private void SetMess(EquipInfo ei)
	{
		// Shows the item's current stats and its stats at the next level; each side has two rows,
		// and rows without a stat line are blanked.
		m_equipIcon.SetData(new object[] { false, ei, m_equipIndex, null });
		ServerCharCal serverCharCal = new ServerCharCal();
		List<string> skillValueDes = MWGUIStringUtility.GetSkillValueDes(serverCharCal.calEquip(ei.m_data.m_id, ei.m_level));
		for (int i = 0; i < m_beforeAttr.Length; i++)
		{
			if (i < skillValueDes.Count)
			{
				m_beforeAttr[i].Text = GUIColors.C1 + skillValueDes[i];
			}
			else
			{
				m_beforeAttr[i].Text = string.Empty;
			}
		}
		List<string> skillValueDes2 = MWGUIStringUtility.GetSkillValueDes(serverCharCal.calEquip(ei.m_data.m_id, ei.m_level + 1));
		for (int j = 0; j < m_afterAttr.Length; j++)
		{
			if (j < skillValueDes2.Count)
			{
				m_afterAttr[j].Text = GUIColors.C5 + skillValueDes2[j];
			}
			else
			{
				m_afterAttr[j].Text = string.Empty;
			}
		}
		string text = string.Empty;
		// The discount note is added only when a discount entry exists and is active; the cost
		// shown is still GetNextLevelMoney's value.
		if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Enhance))
		{
			DiscountInfo discountInfo = Globals.PPM.m_discounts[DiscountType.Enhance];
			if (discountInfo.CheckIsDiscount())
			{
				text = $"({discountInfo.GetDiscountDes()}折)";
			}
		}
		m_needMoneyT.Text = string.Format("{0}需消耗银币    {1}{2}{3}", GUIColors.C1, GUIColors.C1, ei.GetNextLevelMoney(), text);
	}

	private void StrengthenEquip(IUIObject ui)
	{
		bool autoClearTimer = m_autoClearTimeBox.StateNum == 1;
		// The lock blocks a second request until the server replies; m_qiangHuaClicked fires
		// either way.
		if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ENHANCE_EQUIP))
		{
			ErrorHint.AddNetworkDelay();
		}
		else
		{
			Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ENHANCE_EQUIP);
			NetSender.Instance.SendEnhangeEquip(m_equipIndex, autoClearTimer);
		}
		if (m_qiangHuaClicked != null)
		{
			m_qiangHuaClicked();
		}
	}

	private void ClearTime(IUIObject ui)
	{
		// Finds the slot with the smallest remaining cooldown, cooling or not. With an empty table
		// coolId stays -1 and the cost is asked for 100000.
		Dictionary<int, float> enhanceCoolDown = Globals.PPM.m_enhanceCoolDown;
		float num = 100000f;
		int coolId = -1;
		foreach (KeyValuePair<int, float> item in enhanceCoolDown)
		{
			if (item.Value < num)
			{
				num = item.Value;
				coolId = item.Key;
			}
		}
		int num2 = Globals.Instance.PayTable.GetClearEquipCooldownCost(num);
		string text = string.Empty;
		if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Enhance))
		{
			DiscountInfo discountInfo = Globals.PPM.m_discounts[DiscountType.Enhance];
			if (discountInfo.CheckIsDiscount())
			{
				// The price shown in the pay box is the discounted one.
				num2 = discountInfo.GetValueOfDiscount(num2);
				text = GUIColors.C1 + "现在为折扣时间，";
			}
		}
		Globals.Instance.GUIManagerMobile.ShowPayBox(text + $"{GUIColors.C1}花费{GUIColors.C3}{num2}金币{GUIColors.C1}消除冷却", 30005, delegate
		{
			if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ClearEquipCoolDown))
			{
				ErrorHint.AddNetworkDelay();
			}
			else
			{
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ClearEquipCoolDown);
				NetSender.Instance.SendClearEquipCoolDown(coolId);
			}
		});
	}

	private void UpdateEquipMess(object[] args)
	{
		Dictionary<int, EquipInfo> equips = Globals.PPM.m_equips;
		if (equips.ContainsKey(m_equipIndex))
		{
			SetMess(m_equip);
		}
		SetDoUpBtn();
	}

	/// <summary>
	/// Picks one slot. The first free (non-cooling) slot switches flag to false, and from then on
	/// only free slots with a lower cooldown replace it. Until then, it tracks the cooling slot
	/// with the lowest cooldown. Example: {1: cooling 300, 2: free 50, 3: free 20} gives key 1
	/// (300), then key 2 because the state changed, then key 3 since 20 &lt; 50. Every key in
	/// m_enhanceCooling must also be in m_enhanceCoolDown, or the indexer throws.
	/// </summary>
	private void SetDoUpBtn()
	{
		EquipInfo equip = m_equip;
		Dictionary<int, float> enhanceCoolDown = Globals.PPM.m_enhanceCoolDown;
		Dictionary<int, bool> enhanceCooling = Globals.PPM.m_enhanceCooling;
		float num = 100000f;
		int num2 = -1;
		bool flag = true;
		foreach (KeyValuePair<int, bool> item in enhanceCooling)
		{
			bool value = item.Value;
			if (!value || flag)
			{
				int key = item.Key;
				if (enhanceCoolDown[key] < num || flag != value)
				{
					num = enhanceCoolDown[key];
					num2 = key;
					flag = value;
				}
			}
		}
		// An empty table leaves num2 at -1 and nothing is updated. So does a slot set that is all
		// cooling and has nothing lower than 100000.
		if (num2 != -1)
		{
			// A free slot exists: show the enhance button, then override it below if money or
			// level block it.
			if (!flag)
			{
				ShowClearButton(false);
				m_timeT.Hide(false);
				m_text.gameObject.transform.localPosition = new Vector3(332.07f, -408.606f, -1f);
				if (num <= 0f)
				{
					ShowRedProgressBar(false);
					m_proBarGreen.Value = 0f;
					m_text.Text = GUIColors.C4 + "当前可进行强化";
					m_timeT.Text = string.Empty;
				}
				else
				{
					// Below 1200 the green bar shows the fraction left, e.g. 600 gives 0.5; from
					// 1200 up the red bar is shown full.
					if (num < 1200f)
					{
						ShowRedProgressBar(false);
						m_proBarGreen.Value = num / 1200f;
					}
					else
					{
						ShowRedProgressBar(true);
						m_proBarRed.Value = 1f;
					}
					m_timeT.Text = GUIColors.C4 + "冷却中 " + MWGUIStringUtility.GetTimeDes((int)num);
					m_text.Text = string.Empty;
				}
				// The next-level figure is 6 × (level + 40); for level 2 that is 6 × 42 = 252,
				// which is passed to GetTimeDes.
				m_nextTime.Text = GUIColors.C4 + "下一级+ " + MWGUIStringUtility.GetTimeDes(6 * (equip.m_level + 1 + 39));
				int num3 = 0;
				num3 += equip.GetNextLevelMoney();
				int money = Globals.PPM.m_money;
				int level = equip.m_level;
				int level2 = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_level;
				// A lack of money is checked first, so the level-cap message only appears when the
				// player can afford the enhance.
				if (money < num3)
				{
					m_btn.Hide(true);
					m_text.Hide(false);
					m_text.Text = string.Empty;
					m_text.gameObject.transform.localPosition = new Vector3(332f, -455.6f, -1f);
					m_text.Text = $"{GUIColors.C9}银币不足";
					m_clearTimeBtn.Hide(true);
					m_nextTime.Text = string.Empty;
				}
				else if (level >= level2)
				{
					m_btn.Hide(true);
					m_text.Hide(false);
					m_text.Text = string.Empty;
					m_text.gameObject.transform.localPosition = new Vector3(332f, -455.6f, -1f);
					m_text.Text = GUIColors.C9 + "强化等级不能高于玩家等级";
					m_clearTimeBtn.Hide(true);
					m_nextTime.Text = string.Empty;
				}
				else
				{
					m_btn.Hide(false);
				}
			}
			else if (flag && num > 0f)
			{
				ShowClearButton(true);
				ShowRedProgressBar(true);
				if (num <= 1200f)
				{
					m_proBarRed.Value = num / 1200f;
				}
				else
				{
					m_proBarRed.Value = 1f;
				}
				m_timeT.Hide(false);
				m_timeT.Text = GUIColors.C9 + "冷却中 " + MWGUIStringUtility.GetTimeDes((int)num);
				m_text.Text = string.Empty;
				m_nextTime.Text = string.Empty;
			}
		}
	}

	/// <summary>
	/// true shows only the clear-cooldown button, false only the enhance button; they are never
	/// both shown.
	/// </summary>
	private void ShowClearButton(bool b)
	{
		if (b)
		{
			m_btn.Hide(true);
			m_clearTimeBtn.Hide(false);
		}
		else
		{
			m_btn.Hide(false);
			m_clearTimeBtn.Hide(true);
		}
	}

	/// <summary>
	/// true shows only the red bar, false only the green one.
	/// </summary>
	private void ShowRedProgressBar(bool b)
	{
		if (b)
		{
			m_proBarRed.Hide(false);
			m_proBarGreen.Hide(true);
		}
		else
		{
			m_proBarRed.Hide(true);
			m_proBarGreen.Hide(false);
		}
	}
}
