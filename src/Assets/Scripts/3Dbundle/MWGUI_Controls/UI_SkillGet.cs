/*
 * Lists the skills of the player's job that are not learned yet, meaning plates absent from
 * m_plates or at level 0 or -1, and lets the player request learning the selected one.
 * GetSkillList sorts them into eight buckets through SetAllListValue, sorts each bucket with
 * CompareSkillInfo and joins them in bucket order. ShowList syncs the grid, reusing or deleting
 * items, and ClearBase either shows the empty message or selects the first item. Tapping an item
 * runs LookSkill to fill in the details. The learn request is sent under a ServerWait lock, and
 * each "skill:upgrade" event rebuilds the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_SkillGet : MWGUIPageMobile 
{
	//public vars
	public const int DEFAULT_LEVEL = 1;
	public System.Action m_clickGetSkillCallback;
	public System.Action m_onListTap;
	public HonorPrefab m_honorPrefab;
	public PackedSprite m_iconPrefab;
	
	//private vars
	SpriteText m_nameT;
	SpriteText m_lvT;
	SpriteText m_text0T;
	SpriteText m_text1T;
	
	UIButton m_btnGet;
	
	MWGridList m_listT;
	
	UIButton m_closeBtn;
	
	PackedSprite m_icon;
	
	SpriteText m_clearText;
	
	SkillPlateInfo m_skill;
	int m_page;
	/// <summary>
	/// This maps each list position to its grid item index. Unlike UI_Skill, surplus items are
	/// deleted and this list is trimmed.
	/// </summary>
	List<int> m_idxs;
	
	//subscribe skill change event
	ISubscriber m_subChange;
	
	//Awake
	protected override void Awake()
	{
		base.Awake();
		
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,
			MWGUIManagerMobile.StandardHalfScreenSize.y,
		                                      MWGUIManagerMobile.m_guiz_SkillGet);
		
		//ui find
		m_nameT = GetComp<SpriteText>("contents/base/name");
		m_lvT = GetComp<SpriteText>("contents/base/lv");
		m_text0T = GetComp<SpriteText>("contents/base/text0");
		m_text1T = GetComp<SpriteText>("contents/base/text1");
		
		m_btnGet = GetComp<UIButton>("contents/base/btn");
		
		m_listT = GetComp<MWGridList>("contents/list");
		
		m_closeBtn = GetComp<UIButton>("closeBtn");
		
		m_clearText = GetComp<SpriteText>("contents/text");
		
		//honor prefab
		HonorPrefab honorPrefab = Instantiate(m_honorPrefab) as HonorPrefab;
		honorPrefab.transform.parent = GetComp<Transform>("contents");
		honorPrefab.transform.localPosition = new Vector3(29f, -34f, -0.1f);
		honorPrefab.ShowText(true);
		
		//icon
		m_icon = Instantiate(m_iconPrefab) as PackedSprite;
		m_icon.transform.parent = GetComp<Transform>("contents");
		m_icon.transform.localPosition = new Vector3(595, -128, -0.1f);
		
		//init p list
		m_idxs = new List<int>();
		m_page = m_listT.AddPage();
		
		//add subscribe
		m_subChange = EventManager.Subscribe("skill:upgrade");
		// The list is rebuilt from the tables, so a skill whose plate level is no longer 0 or -1
		// drops out.
		m_subChange.Handler = (args) => {
			List<SkillPlateInfo> list = GetSkillList();
			ShowList(list);
		};
	}
	
	//Start
	protected override void Start()
	{
		base.Start();
		
		m_closeBtn.SetValueChangedDelegate((IUIObject ui) => {
			Close();
		});
		
		m_btnGet.SetValueChangedDelegate(ClickGetSkill);
		
		//init list
		List<SkillPlateInfo> list = GetSkillList();
		ShowList(list);
	}
	
	//Update
	protected override void Update()
	{
		base.Update();
	}
	
	//Destroy
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_subChange != null)
			m_subChange.Unsubscribe();
	}
	
	//set get button state
	void SetGetBtnState(int lv)
	{
		// Only levels 0 and -1 are listed, so this enables the button for level 0 and disables it
		// for -1.
		m_btnGet.controlIsEnabled = lv >= 0;
	}
	
	//look a skill
	void LookSkill(SkillPlateInfo skill)
	{
		m_skill = skill;
		
		SetSkillMess();
	}
	
	//set skill mess
	void SetSkillMess()
	{
		m_nameT.Text = GUIColors.C1 + m_skill.m_skill.m_name;
		m_lvT.Text = GUIColors.C1 + "1" + "级";
		m_text0T.Text = GetSkillDesStr(m_skill.m_skill);
		
		PropertyManager pm = Globals.PPM.m_parentPro;
		m_text1T.Text = m_skill.m_skill.GetDescripion(DEFAULT_LEVEL, pm.WuLiGongJi, pm.MoFaGongJi, pm.TongYongGongJi);

		m_icon.PlayAnim(m_skill.m_skill.m_icon);
		
		SetGetBtnState(m_skill.m_level);
	}
	
	//click get skill
	void ClickGetSkill(IUIObject ui)
	{
		// While a buy request is pending, a tap only shows the network-delay hint.
		if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_BuySkill)) {
			ErrorHint.AddNetworkDelay();
			return;
		}
		Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_BuySkill);
		NetSender.Instance.SendBuySkill(m_skill.m_skill.m_id);
	}
	
	//get skill des
	string GetSkillDesStr(SkillData skill)
	{
		if (skill.m_isSpecial) {
			return GUIColors.C1 + "终结技：释放之后消耗所有的能量。";
		} else {
			int count = 0;
			// This rounds up the uses needed to reach 60 energy. For example, energy 20 gives
			// exactly 3, and energy 25 gives 60/25+1 = 3.
			if(60 % skill.m_energy == 0)
				count = 60 / skill.m_energy ;		
			else
				count = 60 / skill.m_energy + 1;
			return GUIColors.C1 + "普通级：每使用一次产生" + GUIColors.C5 + skill.m_energy + "点" + GUIColors.C1 + "能量，" + GUIColors.C5
				+ count + "次" + GUIColors.C1 + "之后可以触发终结技";
		}
	}
	
	//show grid list
	void ShowList(List<SkillPlateInfo> list)
	{
		//update
		int s = m_idxs.Count;
		for (int i = 0; i < list.Count; ++i) {
			if (i < s) {
				int idx = m_idxs[i];
				m_listT.UpdateItem(m_page, idx, list[i],
				                   new Action<SkillPlateInfo>(LookSkill),  new Action(OnListTap));
			} else {
				int idx = m_listT.AddItem(m_page, list[i],
				                          new Action<SkillPlateInfo>(LookSkill), new Action(OnListTap));
				m_idxs.Add(idx);
			}
		}
		
		//delete
		for (int i = m_idxs.Count - 1; i >= list.Count; i--) {
			int idx = m_idxs[i];
			m_listT.DeleteItem(m_page, idx);
		}
		m_idxs.RemoveRange(list.Count, m_idxs.Count - list.Count);
		// An empty page switches to the message shown when every skill has been learned.
		ClearBase(m_listT.GetPageItemCount(m_page) == 0);
	}
	
	//get skill list
	List<SkillPlateInfo> GetSkillList()
	{
		List<SkillPlateInfo> list = new List<SkillPlateInfo>();
		
		//get general list which is sorted 
		List<List<SkillPlateInfo>> stepList = new List<List<SkillPlateInfo>>() {
			new List<SkillPlateInfo>(), // affordable, normal,not talent
			new List<SkillPlateInfo>(), // affordable, special,not talent
			new List<SkillPlateInfo>(), // affordable, normal,talent
			new List<SkillPlateInfo>(), // affordable, special,talent
			new List<SkillPlateInfo>(), // not affordable, normal,not talent
			new List<SkillPlateInfo>(), // not affordable, special,not talent
			new List<SkillPlateInfo>(), // not affordable, normal,talent
			new List<SkillPlateInfo>(), // not affordable, special,talent
		};
		
		SetAllListValue(stepList);
		
		//sort 
		for (int i = 0; i < stepList.Count; i++) {
			stepList[i].Sort(CompareSkillInfo);
		}
		for (int i = 0; i < stepList.Count; i++) {
			list.AddRange(stepList[i]);
		}
		
		return list;
	}
	
	//set all skill list value
	void SetAllListValue(List<List<SkillPlateInfo>> lists)
	{
		//get all skill sortable
		int jobId = Globals.PPM.m_parentPro.m_jobID;
		List<SkillPlateData> idList = Globals.Instance.SkillPlateTable.GetAllSkillsByJob(jobId);
		Dictionary<int, SkillPlateInfo> slist = Globals.PPM.m_plates;
		List<SkillPlateInfo> spiList = new List<SkillPlateInfo>();
		for (int i = 0; i < idList.Count; ++i) {
			// A skill missing from m_plates is looked up with level 0. Plates at any other level
			// are learned and are skipped.
			int skillLv = 0;
			if (slist.ContainsKey(idList[i].m_skillID)) {
				skillLv = slist[idList[i].m_skillID].m_level;
			}
			if (skillLv == 0 || skillLv == -1) {
				SkillPlateInfo spi = Globals.Instance.SkillTable.GetSkillPlateInfoBySkillId(jobId, idList[i].m_skillID, skillLv);
				// Skills that the table cannot resolve are dropped.
				if (spi != null)
					spiList.Add(spi);
			}
		}
		
		//set the value
		for (int i = 0; i < spiList.Count; i++) {
			SkillPlateInfo spi = spiList[i];
			// Level 0 plates go to the first four buckets, which the comments call affordable, and
			// level -1 plates go to the last four.
			if (spi.m_level >= 0) {
				//affordable list
				if (Globals.Instance.TalentTable.CheckIsTanlentSkill(spi.m_data.m_skillID)) {
					//talent
					if (spi.m_skill.m_isSpecial) {
						//special
						lists[3].Add(spi);
					} else {
						//normal
						lists[2].Add(spi);
					}
				} else {
					//not talent
					if (spi.m_skill.m_isSpecial) {
						//special
						lists[1].Add(spi);
					} else {
						//normal
						lists[0].Add(spi);
					}
				}
			} else {
				//not affordable list
				if (Globals.Instance.TalentTable.CheckIsTanlentSkill(spi.m_data.m_skillID)) {
					//talent
					if (spi.m_skill.m_isSpecial) {
						//special
						lists[7].Add(spi);
					} else {
						//normal
						lists[6].Add(spi);
					}
				} else {
					//not talent
					if (spi.m_skill.m_isSpecial) {
						//special
						lists[5].Add(spi);
					} else {
						//normal
						lists[4].Add(spi);
					}
				}
			}
		}
	}
	
	//sort list
	static int CompareSkillInfo(SkillPlateInfo q1, SkillPlateInfo q2)
	{
		// Higher level comes first. Next comes the lower stage index, with an index of 0 or less
		// treated as 99999 so that it sorts last. Skill id, ascending, breaks the remaining ties.
		if (q1.m_level > q2.m_level)
			return -1;
		else if (q1.m_level < q2.m_level)
			return 1;
		else {
			int l1 = Globals.Instance.StageTable.GetStageIndexByStageId(q1.m_data.m_stageID);
			int l2 = Globals.Instance.StageTable.GetStageIndexByStageId(q2.m_data.m_stageID);
			l1 = l1 > 0 ? l1 : 99999;
			l2 = l2 > 0 ? l2 : 99999;
			
			if (l1 < l2)
				return -1;
			else if(l1 > l2)
				return 1;				
			else {
				if (q1.m_data.m_skillID < q2.m_data.m_skillID) {
					return -1;
				} else if(q1.m_data.m_skillID > q2.m_data.m_skillID) {
					return 1;
				}
				return 0;
			}
		}
	}
	
	//show baseinfo
	void ClearBase(bool clear)
	{
		Transform trans = this.GetComp<Transform>("contents/base");
		// The clear state hides the detail panel, the icon and the whole list. Otherwise the first
		// grid item in m_idxs is selected.
		if (clear) {
			m_clearText.Text = GUIColors.C1 + "恭喜您已经学完了所有技能";
			
			MWGUITools.HideGameObject(trans.gameObject);
			m_icon.Hide(true);
			MWGUITools.HideGameObject(transform.Find("contents/list").gameObject);
		} else {
			m_clearText.Text = string.Empty;
			MWGUITools.ShowGameObject(trans.gameObject, -0.1f);
			
			//show the first skill
			m_listT.SelectItem(m_page, m_idxs[0]);
		}
	}
	
	//on tap callback
	void OnListTap()
	{
		if (m_onListTap != null)
			m_onListTap();
	}
}
