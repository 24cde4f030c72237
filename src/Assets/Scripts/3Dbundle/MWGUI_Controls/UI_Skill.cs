/*
 * Shows the player's learned skills on two grid pages, normal skills on page 0 and special skills
 * on page 1, and lets the player inspect one, pick one of each kind to select, and spend honor to
 * upgrade it. Awake finds the child controls, spawns the icon sprites, creates both pages and
 * subscribes to "skill:upgrade". Start wires the buttons and fills the list. Tapping a list item
 * runs ShowSkill, which updates m_skill and the chosen plate of its kind, then refreshes the
 * detail text, slot icons and select button. Upgrade and select requests go to the server through
 * NetSender, and the upgrade result comes back through the event handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Skill : MWGUIPageMobile 
{
	public System.Action m_onListTap;
	public System.Action m_onFSkillTab;
	public System.Action m_saveClicked;
	public PackedSprite m_iconPrefab;
	public HonorPrefab m_honorPrefab;

	UIButton m_changeSkill;
	UIButton m_upgradeSkill;
	SpriteText m_nameT;
	SpriteText m_lvT;
	SpriteText m_clearTextT;
	SpriteText m_desT0;
	SpriteText m_desT1;
	SpriteText m_desT2;
	
	UIButton m_closeBtn;
	
	/// <summary>
	/// Seven slot icons: SetSkillItem uses the leading ones for the uses of the chosen normal skill
	/// and always places the last one for the chosen special skill.
	/// </summary>
	PackedSprite[] m_icons = new PackedSprite[7];
	PackedSprite m_icon;

	UIRadioBtn m_tab0;
	UIRadioBtn m_tab1;
	MWGridList m_listT;
	
	PlayerPropertyMain m_ppm;
	/// <summary>
	/// Start sets m_chosenF and m_chosenG from the player's m_speSkill and m_norSkill. Each stays
	/// null if that id is missing from m_plates, which keeps the select button disabled.
	/// </summary>
	SkillPlateInfo m_chosenF;
	SkillPlateInfo m_chosenG;
	int m_honor;
	
	SkillPlateInfo m_skill;
	//MWGridList page 0 1 from left to right
	List<int> m_pages;
	//the grid index for skill list
	List<int> m_idxs1;
	List<int> m_idxs2;

	/// <summary>
	/// Both are set by FindIndex in SetSkillToList and are -1 when the player's current skill is
	/// not in the sorted list. ShowClear then falls back to grid item 0.
	/// </summary>
	int m_fIdx;
	int m_gIdx;
	
	//subscribe to upgrade
	ISubscriber m_subUpgrade;

	public static float CLIKE_BTN_MOVE_LENTH = 0.9f;

	protected override void Awake()
	{
		base.Awake();

		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,
			MWGUIManagerMobile.StandardHalfScreenSize.y, 
		                                      MWGUIManagerMobile.m_guiz_Skill);
		//find the ui object
		m_changeSkill = GetComp<UIButton>("contents/base/ChoseSkillBtn");
		m_upgradeSkill = GetComp<UIButton>("contents/base/UpBtn");
		m_nameT = GetComp<SpriteText>("contents/base/SkillName");
		m_lvT = GetComp<SpriteText>("contents/base/SkillLv");
		m_desT0 = GetComp<SpriteText>("contents/base/SkillDescription1");
		m_desT1 = GetComp<SpriteText>("contents/base/SkillDescription2");
		m_desT2 = GetComp<SpriteText>("contents/base/SkillDescription3");
		m_tab0 = GetComp<UIRadioBtn>("contents/list/tab0");
		m_tab1 = GetComp<UIRadioBtn>("contents/list/tab1");
		m_listT = GetComp<MWGridList>("contents/list");
		m_clearTextT = GetComp<SpriteText>("contents/clearText");
		m_closeBtn = GetComp<UIButton>("closeBtn");
		
		//create icon
		m_icon = Instantiate(m_iconPrefab) as PackedSprite;
		m_icon.transform.parent = GetComp<Transform>("contents");
		m_icon.transform.localPosition = new Vector3(390, -126, -0.1f); 
		
		for(int i = 0; i < m_icons.Length; i++)
		{
			m_icons[i] = Instantiate(m_iconPrefab) as PackedSprite;
			m_icons[i].transform.parent = GetComp<Transform>("contents");
			m_icons[i].transform.localPosition = new Vector3(0, 0, -0.5f);
		}
		
		HonorPrefab honorPrefab = Instantiate(m_honorPrefab) as HonorPrefab;
		honorPrefab.transform.parent = GetComp<Transform>("contents");
		honorPrefab.transform.localPosition = new Vector3(29f, -34f, -0.1f);
		honorPrefab.ShowText(true);
		
		m_pages = new List<int>();
		
		m_idxs1 = new List<int>();
		m_idxs2 = new List<int>();
		
		// SetSkillToList fills page 0 with normal skills and page 1 with special (m_isSpecial)
		// skills.
		m_pages.Add(m_listT.AddPage());
		m_pages.Add(m_listT.AddPage());
		
		//subscribe to upgrading
		m_subUpgrade = EventManager.Subscribe("skill:upgrade");
		m_subUpgrade.Handler = (args) => {
			//get the skill back from the player data
			int id = m_skill.m_skill.m_id;
			m_skill = Globals.PPM.m_plates[id];
			SetSkillToList();
			SetSingleSkill();

			//animation
			GameObject go = Instantiate(Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "Intensify02", false)) as GameObject;
			TimerDestroyObject t = go.AddComponent<TimerDestroyObject>();
			t.m_timer = 3;
			go.transform.parent = this.transform;
			//this is the position about upgrade animation, can not delete or modify the z!!!
			go.transform.localPosition = new Vector3(92, -87, -10);
		};
	}
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		
		m_tab0.SetValueChangedDelegate((IUIObject ui) => {
			//tab index
			m_listT.SetPage(m_pages[0]);
		});
		
		m_tab1.SetValueChangedDelegate((IUIObject ui) => {
			//page index
			m_listT.SetPage(m_pages[1]);
			
			if (m_tab1.Value && m_onFSkillTab != null) {
				m_onFSkillTab();
			}
		});
		
		m_upgradeSkill.SetValueChangedDelegate(UpgradeSkill);
		
		m_changeSkill.SetValueChangedDelegate((ui) => {
			// A select request is sent only for a kind whose choice differs from the player's
			// current skill. The button is then disabled until a later SetChoiceSkillState call
			// enables it again.
			if (m_chosenF.m_skill.m_id != Globals.PPM.m_speSkill) {
				//choice the fskill
                NetSender.Instance.SendSelectSkill(m_chosenF.m_skill.m_id);
            }
 			if (m_chosenG.m_skill.m_id != Globals.PPM.m_norSkill) {
				//choice the gskill
                NetSender.Instance.SendSelectSkill(m_chosenG.m_skill.m_id);
            }
			m_changeSkill.controlIsEnabled = false;
			if (m_saveClicked != null) {
				m_saveClicked();
			}
		});
		
		// Keeps the tab radio buttons in step when the grid changes page without a tab tap.
		m_listT.m_changePageCallback = (int fromPage, int toPage) => {
			if (toPage == m_pages[0]) {
				m_tab0.Value = true;
			} else {
				m_tab1.Value = true;
			}
		};
		
		m_closeBtn.SetValueChangedDelegate((ui) => {
			Close();
		});
		
		//get equipped skills
		m_ppm = Globals.PPM;
		int fId = m_ppm.m_speSkill;
		int gId = m_ppm.m_norSkill;
		if (m_ppm.m_plates.ContainsKey(fId))
			m_chosenF = m_ppm.m_plates[fId];
		if (m_ppm.m_plates.ContainsKey(gId))
			m_chosenG = m_ppm.m_plates[gId];
		
		//init skill list and show the equipped skills
		SetSkillToList();
		// The empty message appears only when neither page has an item.
		if (m_listT.GetPageItemCount(m_pages[0]) > 0 || m_listT.GetPageItemCount(m_pages[1]) > 0)
			ShowClear(false);
		else
			ShowClear(true);
	}
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_subUpgrade != null)
			m_subUpgrade.Unsubscribe();
	}

	//upgrade the skill
	void UpgradeSkill(IUIObject ui)
	{
		//get honor
		m_honor = Globals.PPM.m_honor;
		
		// A skill's level may not pass the owner's level. The next upgrade cost from
		// getNextEnhanceHonor must not exceed the current honor.
		if (m_skill.m_level >= Globals.PPM.m_parentPro.m_level) {
			FailTipPublisher.Instance().NotifyFailTipFrom(SE.ERROR_CODE._ERR_HUMAN_SKILL_LEVEL_MAX, SE.DES.ERR_21);
			return;
		}
		if (m_skill.getNextEnhanceHonor() > m_honor) {
			FailTipPublisher.Instance().NotifyFailTipFrom(SE.ERROR_CODE._ERR_HUMAN_HONOR_NOT_ENOUGH, SE.DES.ERR_22);
			return;
		}
		
		// This point is reached only after both checks above have passed.
		if (m_skill.m_level < Globals.PPM.m_parentPro.m_level 
			&& m_skill.getNextEnhanceHonor() <= m_honor) {
			// The ServerWait lock is taken before sending, so a second tap while an enhance
			// request is pending only shows the network-delay hint.
			if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_EnhanceSkill)) {
				ErrorHint.AddNetworkDelay();
				return;
			}
			Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_EnhanceSkill);
			NetSender.Instance.SendEnhanceSkill(m_skill.m_skill.m_id);
		}
	}	
	
	//set the change skill button
	void SetChoiceSkillState()
	{
		int gSkillId = m_ppm.m_norSkill;
		int fSkillId = m_ppm.m_speSkill;
		// The button is enabled only when both kinds have a choice and at least one choice differs
		// from the player's current skills.
		if (m_chosenF == null || m_chosenG == null) {
			m_changeSkill.controlIsEnabled = false;
		} else {
			if (m_chosenG.m_skill.m_id != gSkillId || fSkillId != m_chosenF.m_skill.m_id) {
				m_changeSkill.controlIsEnabled = true;
			} else {
				m_changeSkill.controlIsEnabled = false;
			}
		}
	}

	//show skill item
	public void SetSkillItem()
	{
		// Slot icons are shown only when a special skill is chosen.
		ShowIcons(m_chosenF != null);

		int count = 0;
		int step = 0;
		if(m_chosenF != null && m_chosenG != null)
		{
			// count is 60 divided by the normal skill's energy, rounded up. For example, energy 25
			// gives 60/25+1 = 3, step = 300/3 = 100, and icons at x = 478, 579 and 680.
			if(60 % m_chosenG.m_skill.m_energy == 0)
				count = 60 / m_chosenG.m_skill.m_energy ;
			else
				count = 60 / m_chosenG.m_skill.m_energy + 1;
			step = 300 / count;
			HideIcon(false);
			Transform parent = base.transform.Find("content/SkillSlot");
			for(int i = 0; i < m_icons.Length; ++i) {
				if(i < count) {
					m_icons[i].transform.localPosition = new Vector3(478 + (step+1) * i, -488.5f , -0.5f);
					m_icons[i].PlayAnim(m_chosenG.m_skill.m_icon);
				} else if(i != m_icons.Length - 1) {
					m_icons[i].Hide(true);
				}
				if(i == m_icons.Length - 1) {
					m_icons[i].transform.localPosition = new Vector3(811, -487.5f , -0.5f);
					m_icons[i].PlayAnim(m_chosenF.m_skill.m_icon);
				}
			}
		}
	}
	//show or hide icons
	void ShowIcons(bool show)
	{
		for(int i = 0; i < m_icons.Length; i++)
		{
			m_icons[i].Hide(!show);
		}
	}
	
	//set skill value
	public void SetSingleSkill()
	{
		PropertyManager pm = Globals.PPM.m_parentPro;
		m_icon.PlayAnim(m_skill.m_skill.m_icon);
		m_nameT.Text = GUIColors.C1 + m_skill.m_skill.m_name;
		m_lvT.Text = string.Format("{0}LV{1}级", GUIColors.C1, m_skill.m_level);
		m_desT1.Text = GUIColors.C1 + "技能描述： " 
			+ m_skill.m_skill.GetDescripion(m_skill.m_level, pm.WuLiGongJi, pm.MoFaGongJi, pm.TongYongGongJi);
		m_desT2.Text = GUIColors.C5 + "升级到下一等级需要 " + m_skill.getNextEnhanceHonor() + " 点荣誉值";
		if (m_skill.m_skill.m_isSpecial) {
			m_desT0.Text = GUIColors.C1 + "终结技：释放之后消耗所有的能量。";
		} else {
			// This is the same rounded-up count of uses to reach 60 energy that SetSkillItem uses.
			int count = 0;
			if(60 % m_skill.m_skill.m_energy == 0)
				count = 60 / m_skill.m_skill.m_energy;
			else
				count = 60 / m_skill.m_skill.m_energy +1;
			
			m_desT0.Text = GUIColors.C1 + "普通技：每使用一次产生" + GUIColors.C5 + m_skill.m_skill.m_energy + "点能量" + GUIColors.C1 + "，" + GUIColors.C5
				+ count + "次" + GUIColors.C1 + "之后可以触发终结技。";
		}
	}
	
	//set skill to list
	public void SetSkillToList()
	{
		List<SkillPlateInfo> spiList = new List<SkillPlateInfo>();
		Dictionary<int, SkillPlateInfo> plates = Globals.PPM.m_plates;
		// With no plates at all, the grid is left as it was.
		if (plates.Count != 0) {
			List<SkillPlateInfo> gList = new List<SkillPlateInfo>();
			List<SkillPlateInfo> fList = new List<SkillPlateInfo>();
			foreach (KeyValuePair<int, SkillPlateInfo> i in plates) {
				// Plates at level 0 or -1 are left out. UI_SkillGet lists exactly those.
				if (i.Value.m_level != 0 && i.Value.m_level != -1) {
					if (i.Value.m_skill.m_isSpecial) {
						fList.Add(i.Value);
					} else {
						gList.Add(i.Value);
					}
				}
			}
			SortSkill(gList);
			SortSkill(fList);
			
			//find index
			m_fIdx = fList.FindIndex(spi => spi.m_skill.m_id == Globals.PPM.m_speSkill);
			m_gIdx = gList.FindIndex(spi => spi.m_skill.m_id == Globals.PPM.m_norSkill);
			
			//update grid list
			int s1 = m_idxs1.Count;
			// Existing grid items are updated in place, and new ones are added only past the count
			// already recorded in m_idxs1.
			for (int i = 0; i < gList.Count; ++i) {
				if (i < s1) {
					int idx = m_idxs1[i];
					m_listT.UpdateItem(m_pages[0], idx, gList[i], new Action<SkillPlateInfo>(ShowSkill), new Action(OnListTap));
				} else {
					int idx = m_listT.AddItem(m_pages[0], gList[i], new Action<SkillPlateInfo>(ShowSkill), new Action(OnListTap));
					m_idxs1.Add(idx);
				}
				// After a refresh, the item at position i of the skill currently shown is selected
				// again.
				if (m_skill != null) {
					if(gList[i].m_data.m_skillID == m_skill.m_data.m_skillID) {
						m_listT.SelectItem(m_pages[0], i);
					}
				}
			}
			// Surplus grid items are blanked with null data instead of deleted, so the indices
			// kept in m_idxs1 stay usable.
			for (int i = gList.Count; i < m_idxs1.Count; i++) {
				int idx = m_idxs1[i];
				m_listT.UpdateItem(m_pages[0], idx, null, null);
			}
			
			//update grid list
			int s2 = m_idxs2.Count;
			for (int i = 0; i < fList.Count; ++i) {
				if (i < s2) {
					int idx = m_idxs2[i];
					m_listT.UpdateItem(m_pages[1], idx, fList[i], new Action<SkillPlateInfo>(ShowSkill), new Action(OnListTap));
				} else {
					int idx = m_listT.AddItem(m_pages[1], fList[i], new Action<SkillPlateInfo>(ShowSkill), new Action(OnListTap));
					m_idxs2.Add(idx);
				}
				if (m_skill != null) {
					if(fList[i].m_data.m_skillID == m_skill.m_data.m_skillID)
					{
						m_listT.SelectItem(m_pages[1], i);
					}
				}
			}
			for (int i = fList.Count; i < m_idxs2.Count; i++) {
				int idx = m_idxs2[i];
				m_listT.UpdateItem(m_pages[1], idx, null, null);
			}
		}
	}
	
	//show the certain skill when you tap one
	void ShowSkill(SkillPlateInfo skill)
	{
		m_skill = skill;
		
		if (skill.m_skill.m_isSpecial) {
			m_chosenF = skill;
		} else {
			m_chosenG = skill;
		}
		SetSingleSkill();
		SetSkillItem();
		SetChoiceSkillState();
	}
	
	//sort skill
	public void SortSkill(List<SkillPlateInfo> spiList)
	{
		// Exchange sort: higher level first, and for equal levels the lower skill id first. For
		// example, [lv2 id5, lv3 id9, lv2 id4] becomes [lv3 id9, lv2 id4, lv2 id5].
		for (int i = 0; i < spiList.Count; i++) {
			for (int j = i + 1; j < spiList.Count; j++) {
				if (spiList[i].m_level < spiList[j].m_level 
					|| 
					(spiList[i].m_level == spiList[j].m_level && spiList[i].m_skill.m_id > spiList[j].m_skill.m_id)) {
					SkillPlateInfo tmp = spiList[i];
					spiList[i] = spiList[j];
					spiList[j] = tmp;
				}
			}
		}
	}
	
	//show clear
	void ShowClear(bool show)
	{
		// When show is false, the detail panel is shown and each non-empty page selects the
		// player's current skill, or item 0. The grid then opens page 0 if it has items, otherwise
		// page 1.
		Transform trans = GetComp<Transform>("contents/base");
		if (show)
		{
			m_clearTextT.Text = GUIColors.C1 + "您还没有技能，神仙姐姐那里可以领悟";
			MWGUITools.HideGameObject(trans.gameObject);
			HideIcon(true);
		}
		else
		{
			MWGUITools.ShowGameObject(trans.gameObject, -0.1f);
			
			m_clearTextT.Text = string.Empty;
			
			if (m_listT.GetPageItemCount(m_pages[0]) > 0) {
				int idx = 0;
				if(m_gIdx != -1) {
					idx = m_idxs1[m_gIdx];
				}
				m_listT.SelectItem(m_pages[0], idx);
			}

			if (m_listT.GetPageItemCount(m_pages[1]) > 0) {
				int idx = 0;
				if (m_fIdx != -1) {
					idx = m_idxs2[m_fIdx];
				}
				m_listT.SelectItem(m_pages[1], idx);
			}
			
			//every time ClearBase , the first page will be page0
			if (m_listT.GetPageItemCount(m_pages[0]) > 0) {
				m_listT.SetPage(m_pages[0]);
				m_tab0.Value = true;
			} else {
				m_listT.SetPage(m_pages[1]);
				m_tab1.Value = true;
			}
			// Runs after the selections above, so the slot icons reflect the chosen plates.
			SetSkillItem();
		}
	}
	
	//on tap callback
	void OnListTap()
	{
		if (m_onListTap != null)
			m_onListTap();
	}	
	
	//hide icon
	void HideIcon(bool hide)
	{
		// Unlike ShowIcons, this also hides or shows the large detail icon m_icon.
		for(int i = 0; i < m_icons.Length; i++) {
			m_icons[i].Hide(hide);
		}
		m_icon.Hide(hide);
	}
}
