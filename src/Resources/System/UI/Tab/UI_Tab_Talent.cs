/*
 * Shows a three-page talent tree (attack, defense, general) with a detail panel for the selected
 * node, and lets the player learn a node or pay to reset spent points. Awake builds a page-by-slot
 * table of talent ids from the talent table and finds the child widgets. Start fills each grid
 * from the player's property data, shows the first page and subscribes to talent updates. Grid
 * items call SelectTalent, which fills the detail panel using the same readability and lock rules
 * the grids received. Update keeps each page's connector arrows in line with that grid's scroll.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_Tab_Talent :UI_TabContent {
	public const int TALENT_BASE_COUNT = 5;
	private const int TALENT_PAGE_MAX = 3;
	private const int TALENT_ITEM_MAX = 24;

	public Action m_onListTap;

	private MWGridList[] m_gridList = new MWGridList[TALENT_PAGE_MAX];
	public PackedSprite m_iconPrefab;
	
	private PackedSprite m_attackArrows0;
	private PackedSprite m_attackArrows1;
	private PackedSprite m_defenseArrows0;
	private PackedSprite m_defenseArrows1;
	private PackedSprite m_generalArrows0;
	private PackedSprite m_generalArrows1;
	private PackedSprite m_generalArrows2;
	private PackedSprite m_generalArrows3;
	
	private UIButton m_desBtnAdd;
	private SpriteText m_desT;
	private SpriteText m_desLvT;
	private SpriteText m_desNameT;
	private SpriteText m_desTextT;
	private PackedSprite m_desIcon;
	
	private UIButton m_btnClear;
	private SpriteText m_pointT;
	
	private Transform[] m_arrows = new Transform[TALENT_PAGE_MAX];
	
	/// <summary>
	/// Last scroll applied per page; starting at -1 makes the first Update on each page move its
	/// arrows unless the scroll is exactly -1.
	/// </summary>
	private int[] m_oldScroll = new int[]{-1, -1, -1};
	
	private List<PackedSprite> m_arrowList = new List<PackedSprite>();
	
	/// <summary>
	/// Maps page index and slot index to a talent id, with -1 marking an empty slot; SetTalentMess
	/// depends on slot order matching grid item order.
	/// </summary>
	private int[,] m_TalentPosIndex = new int[TALENT_PAGE_MAX, TALENT_ITEM_MAX];
	
	// 玩家数据
	private PlayerPropertyMain m_ppm;
	private int[] m_useTalents;
	private int m_haveTalents;
	private int m_clearCount;
	
	private Dictionary<int, TalentData> m_allData;
	
	// 事件
	private ISubscriber m_subUpdate;
	
	// 回调
	private Action<int> m_callBack;
	
	// 选定的天赋
	private int m_selectTalentID;
	
	private int m_currPage;
	
	private MWSuperLabel m_tabName;
	private UIButton m_btnLeft;
	private UIButton m_btnRight;

	protected override void Awake() {
		base.Awake();

		m_ppm = Globals.PPM;
		
		// 初始化天赋位置信息
		m_allData = Globals.Instance.TalentTable.GetAllTalentData();
		
		for(int i = 0; i < TALENT_PAGE_MAX; i++) {
			for(int j = 0; j < TALENT_ITEM_MAX; j++) {
				m_TalentPosIndex[i, j] = -1;
			}
		}
		
		foreach(TalentData data in m_allData.Values) {
			int start = GetStartPos(data.m_talentType);
			int index = 0;
			if(data.m_line == 6) {
				// 6行一列只能特殊处理
				index = 22;
			} else {
				index = (data.m_line - 1) * 4 + data.m_rank - 1;
			}
			m_TalentPosIndex[start, index] = data.m_id;
		}
		
		m_tabName = GetComp<MWSuperLabel>("tabName");
		m_tabName.Text = string.Empty;
		m_btnLeft = GetComp<UIButton>("btnLeft");
		m_btnRight = GetComp<UIButton>("btnRight");
		
		// start
		m_gridList[0] = GetComp<MWGridList>("contentAttack/list");
		m_gridList[0].AddPage();
		m_arrows[0] = GetComp<Transform>("contentAttack/arrow");
		m_attackArrows0 = GetComp<PackedSprite>("contentAttack/arrow/arrows0");
		m_attackArrows1 = GetComp<PackedSprite>("contentAttack/arrow/arrows1");
		m_arrowList.Add(m_attackArrows0);
		m_arrowList.Add(m_attackArrows1);
		
		m_gridList[1] = GetComp<MWGridList>("contentDefense/list");
		m_gridList[1].AddPage();
		m_arrows[1] = GetComp<Transform>("contentDefense/arrow");
		m_defenseArrows0 = GetComp<PackedSprite>("contentDefense/arrow/arrows0");
		m_defenseArrows1 = GetComp<PackedSprite>("contentDefense/arrow/arrows1");
		m_arrowList.Add(m_defenseArrows0);
		m_arrowList.Add(m_defenseArrows1);
		
		m_gridList[2] = GetComp<MWGridList>("contentGeneral/list");
		m_gridList[2].AddPage();
		m_arrows[2] = GetComp<Transform>("contentGeneral/arrow");
		m_generalArrows0 = GetComp<PackedSprite>("contentGeneral/arrow/arrows0");
		m_generalArrows1 = GetComp<PackedSprite>("contentGeneral/arrow/arrows1");
		m_generalArrows2 = GetComp<PackedSprite>("contentGeneral/arrow/arrows2");
		m_generalArrows3 = GetComp<PackedSprite>("contentGeneral/arrow/arrows3");
		m_arrowList.Add(m_generalArrows0);
		m_arrowList.Add(m_generalArrows1);
		m_arrowList.Add(m_generalArrows2);
		m_arrowList.Add(m_generalArrows3);
		
		m_desBtnAdd = GetComp<UIButton>("contentDes/btnAdd");
		m_desT = GetComp<SpriteText>("contentDes/des");
		m_desLvT = GetComp<SpriteText>("contentDes/icon/lv");
		m_desNameT = GetComp<SpriteText>("contentDes/icon/name");
		m_desTextT = GetComp<SpriteText>("contentDes/icon/text");
		
		// The detail icon is a new copy of the prefab, parented under the detail panel, so the
		// prefab itself is never animated.
		m_desIcon = Instantiate(m_iconPrefab) as PackedSprite;
		m_desIcon.transform.parent = GetComp<Transform>("contentDes");
		m_desIcon.transform.localPosition = new Vector3(101f, -53f, -0.5f);
		
		m_btnClear = GetComp<UIButton>("btnClear");
		m_pointT = GetComp<SpriteText>("point");
		// end

		m_btnClear.SetValueChangedDelegate(ClearTalentMess);
		
		m_callBack = SelectTalent;
		
		// Default selection that the talent:update refresh uses until a node is tapped.
		m_selectTalentID = 1;
	}

	protected override void Start() {
		base.Start();
		
		m_desBtnAdd.SetValueChangedDelegate(LearnTalent);

		// Both page buttons start hidden; ShowPage reveals the ones that fit the page shown.
		m_btnLeft.Hide(true);
		m_btnRight.Hide(true);

		m_btnLeft.SetValueChangedDelegate((IUIObject iObj) => {
			if (m_currPage > 0) {
				m_currPage--;
			}
			
			ShowPage(m_currPage);
		});

		m_btnRight.SetValueChangedDelegate((IUIObject iObj) => {
			if (m_currPage < TALENT_ITEM_MAX - 1) {
				m_currPage++;
			}
			
			ShowPage(m_currPage);
		});

		// Builds every grid item once; later refreshes pass false to update items in place.
		SetTalentMess(true);
		
		// 在GM工具内手动加技能点时的更新
		m_subUpdate = EventManager.Subscribe("talent:update");
		m_subUpdate.Handler = delegate(object[] args) {
			// Refreshes items in place, then the detail panel, so both use the new point values.
			SetTalentMess(false);
			SetTalentInfo(m_selectTalentID);
		};
		
		ShowPage(0);
		
		// for client
		StartCoroutine(DoRunNextFrame());
	}

	/// <summary>
	/// Both calls run as soon as StartCoroutine begins the routine, before its single yield.
	/// </summary>
	private System.Collections.IEnumerator DoRunNextFrame()
	{
		
		//选中list攻击中的第一个，强制显示
		m_gridList[0].SelectItem(0,1);
		
		m_gridList[0].ForceLayoutList();
		
		yield return null;
	}

	// 设置天赋信息
	private void SetTalentMess(bool bCreate) {
		// Copies the player's spent, remaining and reset-count values into the fields that
		// GetCanShow, GetIsLock, GetDesArr and ClearTalentMess read, so this must run before
		// those.
		Dictionary<int, TalentInfo> talents = m_ppm.m_talents;
		m_useTalents = m_ppm.m_useTalents;
		m_haveTalents = m_ppm.m_haveTalents;
		m_clearCount = m_ppm.m_clearCount;
		m_pointT.Text = GUIColors.C1 + "剩余神装点    " + m_haveTalents;
		
		for(int i = 0; i < TALENT_PAGE_MAX; i++) {
			MWGridList grid = m_gridList[i];
			
			if(bCreate) {
				// reset
				grid.ClearPage(0);
			}
			
			for(int j = 0; j < TALENT_ITEM_MAX; j++) {
				int talentID = m_TalentPosIndex[i, j];
				
				if(talentID > 0) {
					TalentInfo ti = null;
					if(talents.ContainsKey(talentID)) {
						ti = talents[talentID];
					} else {
						ti = new TalentInfo(talentID, 0, m_allData[talentID]);
					}
					
					// Item arguments are the id, the selection callback, the info, readability and
					// the tap action. An unlearned node gets a level-0 info so the grid always
					// receives one.
					object[] args = new object[]{talentID, m_callBack, ti, GetCanShow(ti), (Action)OnListTap};
					
					if(bCreate) {
						grid.AddItem(0, args);
					} else {
						// Updates item j in place, which assumes the grid still holds the 24 items
						// added in slot order by the create pass.
						grid.UpdateItem(0, j, args);
					}
				} else {
					object[] args = new object[]{-1, null};
					
					if(bCreate) {
						grid.AddItem(0, new object[]{-1, null});
					} else {
						grid.UpdateItem(0, j, args);
					}
				}
			}
		}
	}

	// 清除天赋信息
	private void ClearTalentMess(IUIObject ui) {
		// The price is looked up for the next reset number, so after 2 resets the entry for count
		// 3 is used. A cost of 0 asks only for confirmation, a positive cost opens a payment box,
		// and too little gold just shows a message.
		PayTalentData payTalentData = Globals.Instance.PayTalentTable.GetPayTalentDataByCount(m_clearCount + 1);
		if (payTalentData != null) {
			int needYuanBao = payTalentData.m_rmb;
			int myYuanBao = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_rmb;
			if (myYuanBao >= needYuanBao) {
				if (needYuanBao > 0) {
					Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("[#f7e7c5]消耗{0}{1}金币[#f7e7c5]重置神装点", GUIColors.C2, needYuanBao), 30014, () => {
						NetSender.Instance.SendClearTalent();
					});
				} else {
					MessageBoxMobile mb = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "每个角色第一次重置神装点为免费，是否确定洗点？", MessageBoxMobile.ButtonType.OKCancel);
					mb.m_callback = delegate(MessageBoxMobile.ActionType type, bool boo) {
						if (type == MessageBoxMobile.ActionType.OK) {
							NetSender.Instance.SendClearTalent();
						}
					};
				}
			} else {
				string text = string.Format("{0}本次重置神装点花费为{1}{2}金币{3}，您的金币不足。", GUIColors.C1, GUIColors.C3, needYuanBao, GUIColors.C1);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(text, MessageBoxMobile.ButtonType.OK);
			}
		} else {
			// When the table has no entry for that reset number, no request is sent.
			Debug.LogError("can't clear count: " + (m_clearCount + 1));
		}
	}

	private int GetStartPos(ixtador.Enums.TalentType type) {
		if (type == ixtador.Enums.TalentType.ATTACK_TALENT) {
			return 0;
		} else if (type == ixtador.Enums.TalentType.GENERAL_TALENT) {
			return 2;
		} else if (type == ixtador.Enums.TalentType.DEFENSE_TALENT) {
			return 1;
		}
		
		// Any other type falls back to the attack page.
		return 0;
	}

	// 技能信息读取（read）
	private bool GetCanShow(TalentInfo ti) {
		// 第一行不用判断
		if (ti.m_data.m_line == 1) {
			return true;
		}
		
		// 学过的天赋是一定能读取的
		if (ti.m_lv > 0) {
			return true;
		}
		
		// 技能节点不受剩余天赋数和对应技能激活后开启标记数量控制
		if (ti.m_data.m_skillID != 0) {
			if (!GetIsLock(ti)) {
				return true;
			}
			
			if (Globals.PPM.m_plates.ContainsKey(ti.m_data.m_skillID)) {
				if (Globals.PPM.m_plates[ti.m_data.m_skillID].m_level >= 0) {
					return true;
				}
			}
		} else {
			if (m_haveTalents == 0 || GetIsLock(ti)) {
				return false;
			} 
			
			return true;
		}
		
		return false;
	}

	// 是否开启
	private bool GetIsLock(TalentInfo ti) {
		int useTalentCount = GetUseTalentsByType(ti.m_data.m_talentType);
		int talentCount = GetTalentCount(ti);
		
		if (ti.m_data.m_line == 1) {
			return false;
		}
		
		if (talentCount >= TALENT_BASE_COUNT * (ti.m_data.m_line - 1)) {
			if (ti.m_data.m_preTalentID == 0) {
				return false;
			}
			
			int preID = ti.m_data.m_preTalentID;

			Dictionary<int, TalentInfo> talents = m_ppm.m_talents;
			if (talents.ContainsKey(preID)) {
				TalentInfo preTI = talents[preID];
				if (preTI.m_lv == preTI.m_data.m_maxPoint) {
					return false;
				}
			}
		}
		
		return true;
	}

	// 根据类型获得对应系别的已消耗天赋数
	private int GetUseTalentsByType(ixtador.Enums.TalentType type) {
		int size = 0;
		
		if(type == ixtador.Enums.TalentType.ATTACK_TALENT) {
			// m_useTalents is indexed 0 for attack, 1 for defense and 2 for every other type.
			size = m_useTalents[0];
		} else if (type == ixtador.Enums.TalentType.DEFENSE_TALENT) {
			size = m_useTalents[1];
		} else {
			size = m_useTalents[2];
		}
		
		return size;
	}

	// 统计对应系别同一行所有的天赋点数
	private int GetTalentCount(TalentInfo ti) {
		int count = 0;

		int line = ti.m_data.m_line - 1;
		ixtador.Enums.TalentType type = ti.m_data.m_talentType;
		Dictionary<int, TalentInfo> talents = m_ppm.m_talents;
		foreach (KeyValuePair<int, TalentInfo> pair in talents) {
			TalentInfo td = pair.Value;
			if (td.m_data.m_talentType == type && td.m_data.m_line <= line) {
				count += td.m_lv;
			}
		}
		
		return count;
	}

	// 选中天赋
	private void SelectTalent(int talentID) {
		m_selectTalentID = talentID;
		
		SetTalentInfo(m_selectTalentID);

		for (int i = 0; i < TALENT_PAGE_MAX; i++) {
			// The other pages drop their highlight so only one node looks selected across the
			// three grids.
			if (i != m_currPage) {
				m_gridList[i].ClearPageSelection(0);
			}
		}
	}

	// 当前选择的技能信息
	private void SetTalentInfo(int talentID) {
		// Throws KeyNotFoundException if the id is not in the talent table.
		TalentData data = m_allData[talentID];
		TalentInfo ti = null;
		Dictionary<int, TalentInfo> talents = m_ppm.m_talents;
		if (talents.ContainsKey(talentID)) {
			ti = talents[talentID];
		} else {
			ti = new TalentInfo(talentID, 0, data);
		}
		
		// 升级在技能tip里看，这里只显示天赋
		string lvDes = GetDesLevel(talentID);
		m_desTextT.Text = GUIColors.C1 + lvDes;
		
		// 检测可读取
		bool canShow = GetCanShow(ti); 
		// 检测状态
		bool isLock = GetIsLock(ti);
		
		// 技能描述  [当前/下一等级]
		string str = GetDesArr(ti, canShow, isLock);
		
		// 下一级读取或升级提示
		HideCirCle(data.m_skillID <= 0);

		// 天赋                                                                                                                                                                   
		if(data.m_skillID <= 0) {
			m_desT.Text = GUIColors.C1 + "神装描述:\n" + str;
			m_desNameT.Text = GUIColors.C1 + data.m_name;
			m_desLvT.Text = GUIColors.C1 + "等级：" + lvDes;
			
			// 学过的天赋亮，未学的灰
			Dictionary<int, TalentInfo> talents1 = m_ppm.m_talents;
			if(talents1.ContainsKey(talentID)) {
				m_desIcon.PlayAnim(data.m_icon);
			} else {
				m_desIcon.PlayAnim(data.m_icon + "_h");
			}
		} 
		// 技能读取
		else {
			SkillData skillData = Globals.Instance.SkillTable.GetSkill(data.m_skillID);
			if(skillData != null) {
				m_desT.Text = GUIColors.C1 + "技能描述:\n" + str;
				m_desNameT.Text = GUIColors.C1 + skillData.m_name;
				m_desLvT.Text = string.Empty;
			}
			
			// 激活的技能亮，未激活的灰
			Dictionary<int, SkillPlateInfo> plates2 = m_ppm.m_plates;
			if(plates2.ContainsKey(data.m_skillID) && plates2[data.m_skillID].m_level >= 0) {
				m_desIcon.PlayAnim(data.m_icon);
			} else {
				m_desIcon.PlayAnim(data.m_icon + "_h");
			}
		}
		
		// The add button is enabled only for a plain talent that is readable and below its maximum
		// level; LearnTalent also requires remaining points.
		bool enable = ti.m_data.m_skillID == 0 && canShow && ti.m_lv != ti.m_data.m_maxPoint;
		m_desBtnAdd.controlIsEnabled = enable;
	}

	/// <summary>
	/// Passing true hides img1 and shows img0; SetTalentInfo passes true for plain talents and
	/// false for skill nodes.
	/// </summary>
	private void HideCirCle(bool hide) {
		GetComp<PackedSprite>("contentDes/icon/img1").Hide(hide);
		GetComp<PackedSprite>("contentDes/icon/img0").Hide(!hide);
	}
	
	/// <summary>
	/// A skill node reports whether its skill has a plate with level 0 or more. A plain talent
	/// gives learned/maximum, e.g. "2/5", or "0/5" when it has not been learned.
	/// </summary>
	public string GetDesLevel(int talentID) {
		string txt;
		TalentData data = m_allData[talentID];
		// 技能激活提示
		if(data.m_skillID > 0) {
			Dictionary<int, SkillPlateInfo> plates1 = m_ppm.m_plates;
			if(plates1.ContainsKey(data.m_skillID) && plates1[data.m_skillID].m_level >= 0) {
				txt = "已激活";
			} else {
				txt = "未激活";
			}
		} 
		// 神装等级
		else {
			Dictionary<int, TalentInfo> talents = m_ppm.m_talents;
			if(talents.ContainsKey(talentID)) {
				TalentInfo ti = talents[talentID];
				txt = string.Format("{0}/{1}", ti.m_lv, data.m_maxPoint);
			} else {
				txt = "0/" + data.m_maxPoint;
			}
		}
		
		return txt;
	}

	// 技能描述（优先调用）
	private string GetSkillDesStr(SkillData skill) {
		PropertyManager pro = m_ppm.m_parentPro;
		// Describes the skill at level 1, fed with the player's three attack values.
		string s = skill.GetDescripion(1, pro.WuLiGongJi, pro.MoFaGongJi, pro.TongYongGongJi);
		return s;
	}

	// 获取动态数字描述
	private string GetDesArr(TalentInfo ti, bool canShow, bool isLock) {
		List<string> texts = new List<string>();
		 
		// For a plain talent, an unlearned readable node shows level 1, a maxed node its own
		// level, and a partly learned node its current and next level. Any other node shows level
		// 1, plus hints for missing type points and an unfinished prerequisite. A skill node shows
		// the skill text, plus a learned or activated note when readable, otherwise the points
		// still needed.
		if(ti.m_data.m_skillID == 0) {
			if(canShow && ti.m_lv == 0) {
				texts.Add(GetTalentDes(ti, 1));
			} else if(ti.m_lv == ti.m_data.m_maxPoint) {
				texts.Add(GetTalentDes(ti, ti.m_lv));
			} else if(ti.m_lv > 0 && ti.m_lv < ti.m_data.m_maxPoint) {
				texts.Add(GetTalentDes(ti, ti.m_lv));
				texts.Add("下一级：" + GetTalentDes(ti, ti.m_lv + 1));
			} else {
				// 剩余天赋为0且节点可读 - 技能必须点了才有效
				if (m_haveTalents == 0 && !isLock) {
					texts.Add(GetTalentDes(ti, 1));
				} else {
					texts.Add(GetTalentDes(ti, 1));
					
					// 解锁提示
					int needCount = (ti.m_data.m_line - 1) * TALENT_BASE_COUNT;
					int useCount = GetUseTalentsByType(ti.m_data.m_talentType);
					string typeStr = GetTypeStrByType(ti.m_data.m_talentType);
					if (useCount < needCount) {
						texts.Add(GUIColors.m_rad + "需要" + (needCount - useCount) + "点" + typeStr + "系");
					}
					
					// 前置提示
					if (ti.m_data.m_preTalentID != 0) {
						TalentInfo preTi;
						Dictionary<int, TalentInfo> talents = m_ppm.m_talents;
						int preID = ti.m_data.m_preTalentID;
						if(talents.ContainsKey(preID)) {
							preTi = talents[preID];
						} else {
							// An unlearned prerequisite counts as level 0, so the hint asks for
							// its full maximum.
							preTi = new TalentInfo(preID, 0, m_allData[preID]);
						}
						
						if(preTi.m_lv < preTi.m_data.m_maxPoint) {
							texts.Add(GUIColors.m_rad + "需要" + (preTi.m_data.m_maxPoint - preTi.m_lv) + "点" + preTi.m_data.m_name);
						}
					}
				}
			}
		} else {
			int sID = ti.m_data.m_skillID;
			SkillData skillData = Globals.Instance.SkillTable.GetSkill(sID);
			if(skillData != null) {
				texts.Add(GetSkillDesStr(skillData));
				if(canShow) {
					Dictionary<int, SkillPlateInfo> plates = m_ppm.m_plates;
					if(plates.ContainsKey(sID)) {
						texts.Add(GUIColors.m_lime + "已领悟");
					} else {
						texts.Add(GUIColors.m_highlightText1 + "已激活，可以去技能师处领悟");
					}
				} else {
					int needCount = (ti.m_data.m_line - 1) * TALENT_BASE_COUNT;
					int useCount = GetUseTalentsByType(ti.m_data.m_talentType);
					string typeStr = GetTypeStrByType(ti.m_data.m_talentType);
					texts.Add(GUIColors.m_rad + "需要" + (needCount - useCount) + "点" + typeStr + "系激活");
				}
			}
		}

		// Joins the lines with newlines and no trailing one; an empty list gives an empty string.
		string txt = string.Empty;
		for (int i = 0; i < texts.Count; i++) {
			if (i == texts.Count - 1) {
				txt += texts[i];
			} else {
				txt += texts[i] + "\n";
			}
		}
		
		return txt;
	}
	
	// 等级描述
	private string GetTalentLvDes(int lv, int allLv) {
		if(lv == 0) {
			return "等级：" + GUIColors.m_rad + lv + "/" + allLv;
		} else if(lv < allLv) {
			return "等级：" + GUIColors.m_orange + lv + "/" + allLv;
		} else {
			return "等级：" + GUIColors.m_lime + lv + "/" + allLv;
		}
	}
	
	// 生成文本替换
	private string GetTalentDes(TalentInfo ti, int lv) {
		string str = string.Empty;
		string name = ti.m_data.m_name;
		string desNoLv = ti.m_data.m_des;
		// The table value scales linearly with level. Only the first placeholder kind found is
		// replaced, and a description with none of them yields an empty string. For example, value
		// 0.015 at level 2 gives 0.03, shown as "3%" for $float, while $ftoi gives
		// (int)(0.03*1000+0.5) = 30.
		float percent = ti.m_data.m_value * lv;
		if(desNoLv.Contains("$float")) {
			float p = percent * 100;
			string ps = p.ToString("0.#") + "%";
			str = desNoLv.Replace("$float", ps);
		} else if(desNoLv.Contains("$int")) {
			str = desNoLv.Replace("$int", ((int)percent).ToString());
		} else if(desNoLv.Contains("$ftoi")) {
			int pi = (int)(percent * 1000 + 0.5f);
			str = desNoLv.Replace("$ftoi", pi.ToString());
		}
		
		return str;
	}

	// 根据角色等级判定使用天赋点
	private int GetUserTalentByLv(int lv) {
		int count = 0;
		if (lv >= 20) {
			count = (lv - 18) / 2;
		}
		return count;
	}
	
	// 根据系类获得字符串
	private string GetTypeStrByType(ixtador.Enums.TalentType type) {
		// Any other type gives an empty string.
		string str = string.Empty;
		if(type == ixtador.Enums.TalentType.ATTACK_TALENT) {
			str = "攻击";
		} else if(type == ixtador.Enums.TalentType.GENERAL_TALENT) {
			str = "通用";
		} else if(type == ixtador.Enums.TalentType.DEFENSE_TALENT) {
			str = "防御";
		}
		
		return str;
	}
	#region override functions
	protected override void Update() {
		base.Update();
		
		// Polls the visible grid's scroll each frame and moves the arrow group only when the
		// scroll changed, so the arrows scroll with the list.
		int scroll = m_gridList[m_currPage].GetScroll(0);
		
		if (m_oldScroll[m_currPage] != scroll) {
			m_arrows[m_currPage].localPosition = new Vector3(0f, scroll, 0f);
			m_oldScroll[m_currPage] = scroll;
			
			SetArrowListClippingRect();
		}

	}

	private void SetArrowListClippingRect() {
		// Every visible arrow is clipped to the attack grid's rectangle. Hidden arrows are
		// skipped, so ShowPage must set arrow visibility before calling this.
		Rect3D rect = new Rect3D(m_gridList[0].ClippingRect);

		foreach(PackedSprite sprite in m_arrowList) {
			if(!sprite.IsHidden()) {
				sprite.ClippingRect = rect;
			}
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		
		if(m_subUpdate != null) {
			m_subUpdate.Unsubscribe();
		}
	}
	#endregion

	// 是否隐藏攻击系列箭头
	private void HideAttackArrows(bool isHide) {
		m_attackArrows0.Hide(isHide);
		m_attackArrows1.Hide(isHide);
	}

	// 是否隐藏防御系列箭头
	private void HideDefenseArrows(bool isHide) {
		m_defenseArrows0.Hide(isHide);
		m_defenseArrows1.Hide(isHide);
	}

	// 是否隐藏通用系列箭头
	private void HideGeneralArrows(bool isHide) {
		m_generalArrows0.Hide(isHide);
		m_generalArrows1.Hide(isHide);
		m_generalArrows2.Hide(isHide);
		m_generalArrows3.Hide(isHide);
	}

	// 显示哪个page
	private void ShowPage(int page) {
		// Shows only the given page's grid and arrows; the left button is hidden on the first page
		// and the right button on the last.
		for (int i = 0; i < TALENT_PAGE_MAX; i++) {
			if (i == page) {
				MWGUITools.ShowGameObject(m_gridList[i].gameObject, 0f);
			} else {
				MWGUITools.HideGameObject(m_gridList[i].gameObject);
			}
		}

		if (page == 0) {
			HideAttackArrows(false);
			HideDefenseArrows(true);
			HideGeneralArrows(true);
			m_btnLeft.Hide(true);
			m_btnRight.Hide(false);

			m_tabName.Text = "攻击系";
		} else if (page == 1) {
			HideAttackArrows(true);
			HideDefenseArrows(false);
			HideGeneralArrows(true);
			m_btnLeft.Hide(false);
			m_btnRight.Hide(false);

			m_tabName.Text = "防御系";
		} else if (page == 2) {
			HideAttackArrows(true);
			HideDefenseArrows(true);
			HideGeneralArrows(false);
			m_btnLeft.Hide(false);
			m_btnRight.Hide(true);

			m_tabName.Text = "通用系";
		}

		m_currPage = page;
		
		SetArrowListClippingRect();
	}

	// 学习天赋
	private void LearnTalent(IUIObject ui)
	{
		// Sends nothing while no points remain or no node is selected.
		if (m_haveTalents != 0 && m_selectTalentID > 0) {
			NetSender.Instance.SendLearnTalent(m_selectTalentID);
		}
	}
	
	private void OnListTap()
	{
		// Forwards list taps to whatever was assigned to m_onListTap, and does nothing when it is
		// unset.
		if(m_onListTap != null) {
			m_onListTap();
		}
	}
}
