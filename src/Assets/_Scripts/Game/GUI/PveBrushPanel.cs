/*
 * Row components for grid lists of PVE stages, joinable team PVE rooms, pets and quests. Each item
 * finds its child widgets by name in Awake. SetData receives an object[] whose first slot is the
 * row's model (PveData, TeamPveInfo, PetInfo or QuestInfo) and whose later slots carry a flag or
 * callbacks. The row writes coloured text from that model and its lookup tables. Selection or tap
 * handlers pass the stored model back through the supplied callback. The ClippingRect setter
 * pushes one clip rectangle to every child widget so rows are cut off at the list's visible edge.
 */
using System;
using UnityEngine;
using TaskType = SD.TaskType;

/// <summary>
/// Stage row: data[0] is a PveData or null, and data[1] is an Action&lt;PveData&gt;. A null model
/// hides the whole row.
/// </summary>
public class MWGridListItem_PVEMapItem : MWGridListItem
{
	protected override void Awake()
	{
		base.Awake();
		// The prefab must have children named bg, select and name, or the chained GetComponent
		// call fails.
		m_bg = transform.Find("bg").GetComponent<PackedSprite>();
		m_select = transform.Find("select").GetComponent<PackedSprite>();
		m_name = transform.Find("name").GetComponent<SpriteText>();

		m_name.Text = string.Empty;
	}
	
	protected override void Start()
	{
		base.Start();
		m_select.Hide(true);
	}
	
	protected override void Update()
	{
		base.Update();
	}

	public override void SetData(object[] data)
	{
		if (data[0] != null)
		{
			MWGUITools.ShowGameObject(gameObject, -0.1f);
			m_data = (PveData)data[0];
			m_callBack = (Action<PveData>)data[1];
			
			StageData sd = Globals.Instance.StageTable.GetStage(m_data.m_sceneId);
			m_name.Text = GUIColors.C1 + sd.m_name;
		}
		else
		{
			MWGUITools.HideGameObject(gameObject);
		}
	}
	
	public override void OnSelect()
	{
		base.OnSelect();
		m_select.Hide(false);
		// The callback is invoked without a null check, so the row must have received non-null
		// data, with data[1] set, before it is selected.
		m_callBack(m_data);
	}

	public override void OnDeselect()
	{
		base.OnDeselect();
		m_select.Hide(true);
	}
	
	public override Rect ClippingRect
	{
		set
		{
			// One Rect3D is built and shared by all child widgets.
			Rect3D r = new Rect3D(value);
			m_bg.ClippingRect = r;
			m_select.ClippingRect = r;
			m_name.ClippingRect = r;
		}
	}
	
	private PackedSprite m_bg = null;
	private PackedSprite m_select = null;
	private SpriteText m_name = null;
	
	private PveData m_data = null;
	private Action<PveData> m_callBack = null;
}

/// <summary>
/// Team room row: data[0] is a TeamPveInfo and data[1] is a bool that enables the join button. A
/// null data[0] leaves the previous contents on screen.
/// </summary>
public class MWGridListItem_PVETeamItem : MWGridListItem
{
	protected override void Awake()
	{
		base.Awake();
		m_nameT = transform.Find("text0").GetComponent<SpriteText>();
		m_countT = transform.Find("text1").GetComponent<SpriteText>();
		m_getT = transform.Find("text2").GetComponent<SpriteText>();
		m_leaderT = transform.Find("text3").GetComponent<SpriteText>();
		m_noEnterT = transform.Find("text4").GetComponent<SpriteText>();
		m_btn = transform.Find("btn").GetComponent<UIButton>();
		m_line = transform.Find("line").GetComponent<PackedSprite>();
		
		m_nameT.Text = string.Empty;
		m_countT.Text = string.Empty;
		m_getT.Text = string.Empty;
		m_leaderT.Text = string.Empty;
		m_noEnterT.Text = string.Empty;
	}
	
	protected override void Start()
	{
		base.Start();
		
		m_btn.SetValueChangedDelegate(delegate(IUIObject ui)
		{
			// While a PveRoom wait lock is held, a click only registers a hint and sends nothing.
			// The lock is taken before the send, so a second click during the pending request
			// takes this branch.
			if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PveRoom))
			{
				ErrorHint.AddNoDisplay();
			}
			else
			{
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PveRoom);
				// Joins by the leader uid of the room set in the latest SetData.
				NetSender.Instance.SendTeamPveJoin(true, m_info.m_leader.m_uid);
			}
		});
	}
	
	protected override void Update()
	{
		base.Update();
	}

	public override void SetData(object[] data)
	{
		if (data[0] != null)
		{
			m_info = (TeamPveInfo)data[0];
			bool canClick = (bool)data[1];
			
			StageData stage = m_info.GetStageData();
			m_nameT.Text = GUIColors.C1 + stage.m_name;
			// The +1 counts the leader along with m_members. One member shows as 2/3.
			m_countT.Text = GUIColors.C1 + "人数 " +
				(m_info.m_members.Count + 1) + "/" + MEMBER_COUNT;
			m_getT.Text = GUIColors.C5 + GetRewardMess(m_info.m_pveData);
			m_leaderT.Text = GUIColors.C1 + "队长：" + m_info.m_leader.m_userName;

			SetBtnState(m_info, canClick);
		}
	}
	
	public override void OnSelect()
	{
		base.OnSelect();
	}

	public override void OnDeselect()
	{
		base.OnDeselect();
	}
	
	public override Rect ClippingRect
	{
		set
		{
			Rect3D r = new Rect3D(value);
			m_nameT.ClippingRect = r;
			m_countT.ClippingRect = r;
			m_getT.ClippingRect = r;
			m_leaderT.ClippingRect = r;
			m_noEnterT.ClippingRect = r;
			m_btn.ClippingRect = r;
			m_line.ClippingRect = r;
		}
	}
	
	/// <summary>
	/// Starts with a fixed drop label. The medal name and count are added only when m_medal is
	/// positive, so a room with no medal shows only the label.
	/// </summary>
	private string GetRewardMess(PveData data)
	{
		string mess = "掉落";
		if (data.m_medal > 0)
		{
			ItemData itemData = Globals.Instance.ItemTable.GetItem(data.m_medal);
			mess += " "+itemData.m_name+GUIColors.C1+" x"+data.m_medalNum;
		}
		return mess;
	}
	
	private void SetBtnState(TeamPveInfo info, bool canClick)
	{
		// Own team is tested first, so the player's own full team shows the joined label rather
		// than the full label.
		if (info.GetIsSelfTeam())
		{
			m_btn.Hide(true);
			m_noEnterT.Text = GUIColors.C5+"已加入";
		}
		else if (info.m_members.Count + 1 >= MEMBER_COUNT)
		{
			m_btn.Hide(true);
			m_noEnterT.Text = GUIColors.C5+"满员";
		}
		else
		{
			m_btn.Hide(false);
			// The button is visible but only clickable when the caller's canClick flag is true.
			m_btn.controlIsEnabled = canClick;
			m_noEnterT.Text = string.Empty;
		}
	}

	/// <summary>
	/// Room capacity including the leader, used for both the count text and the full check.
	/// </summary>
	private const int MEMBER_COUNT = 3;
	private SpriteText m_nameT = null;
	private SpriteText m_countT = null;
	private SpriteText m_getT = null;
	private SpriteText m_leaderT = null;
	private SpriteText m_noEnterT = null;
	private UIButton m_btn = null;
	private PackedSprite m_line = null;
	
	private Action<TeamPveInfo> m_callBack = null;
	private TeamPveInfo m_info = null;
}

// 宠物的小图标
public class MWGridListItem_PetIcon : MWGridListItem
{
	/// <summary>
	/// Prefab cloned in Awake as the child icon; it must carry an MWIconSprite component.
	/// </summary>
	public GameObject m_iconPrefab = null;

	protected override void Awake()
	{
		base.Awake();
		// In edit mode Awake stops here, so m_select and m_icon stay null.
		if (!Application.isPlaying)
			return;

		m_bSelect = false;
		m_select = transform.Find("select").GetComponent<PackedSprite>();
		
		GameObject go = (GameObject.Instantiate(m_iconPrefab) as GameObject);
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, -0.1f);
		
		m_icon = go.GetComponent<MWIconSprite>();

		m_select.Hide(true);
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
	}

	public override void SetData(object[] data)
	{
		// Both branches hide the highlight, so a reused row never keeps a stale selection mark. An
		// empty slot also drops the pet and callback.
		if (data[0] != null)
		{
			MWGUITools.ShowGameObject(m_icon.gameObject, -0.1f);
			m_pet = (PetInfo)data[0];
			m_callBack = (Action<PetInfo>)data[1];
			
			m_icon.SetIcon(m_pet.m_data.m_icon);
			m_select.Hide(true);
		}
		else
		{
			m_pet = null;
			m_callBack = null;
			MWGUITools.HideGameObject(m_icon.gameObject);
			m_select.Hide(true);
		}
	}
	
	public override void OnSelect()
	{
		base.OnSelect();
		m_select.Hide(false);
	}
	
	/// <summary>
	/// The callback fires on tap rather than on select. The null check covers empty slots.
	/// </summary>
	public override void OnTap()
	{
		base.OnTap();
		if (m_callBack != null)
			m_callBack(m_pet);
	}

	public override void OnDeselect()
	{
		base.OnDeselect();
		m_select.Hide(true);
		m_bSelect = false;
	}
	
	public override Rect ClippingRect
	{
		set
		{
			Rect3D r = new Rect3D(value);
			// The icon takes a plain Rect from GetRect, while the sprite takes the Rect3D.
			m_icon.ClippingRect = r.GetRect();
			m_select.ClippingRect = r;
		}
	}
	
	private PackedSprite m_select = null;
	private MWIconSprite m_icon = null;
	private Action<PetInfo> m_callBack = null;
	
	private bool m_bSelect = false;
	private PetInfo m_pet = null;
}

// 宠物头像（包含了名字，等级，类型）
public class MWGridListItem_PetReItem : MWGridListItem
{
	/// <summary>
	/// Prefab must carry an MWGridListItem_PetIcon component; Awake instantiates it offset inside
	/// this row.
	/// </summary>
	public GameObject m_iconPrefab = null;
	
	protected override void Awake()
	{
		base.Awake();
		if (!Application.isPlaying)
			return;
		
		m_nameT = transform.Find("name").GetComponent<SpriteText>();
		m_lvT = transform.Find("lv").GetComponent<SpriteText>();
		m_typeT = transform.Find("type").GetComponent<SpriteText>();
		m_line = transform.Find("line").GetComponent<PackedSprite>();
		
		GameObject go = (GameObject.Instantiate(m_iconPrefab) as GameObject);
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(-4, -4, -0.1f);
		m_icon = go.GetComponent<MWGridListItem_PetIcon>();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
	}

	public override void SetData(object[] data)
	{
		if (data[0] != null)
		{
			MWGUITools.ShowGameObject(m_icon.gameObject, -0.1f);
			m_pet = (PetInfo)data[0];
			m_callBack = (Action<PetInfo>)data[1];
			
			// The same data array goes to the nested icon, so the icon also stores the pet and
			// callback and fires it on its own tap.
			m_icon.SetData(data);
			m_nameT.Text = GUIColors.C1 + m_pet.m_data.m_name;
			// Level 5 renders as colour code, then LV 5, then the level suffix.
			m_lvT.Text = string.Format("{0}LV {1}级", GUIColors.C1, m_pet.m_level);
			m_typeT.Text = m_pet.m_data.GetTypeDes();
			
			m_line.Hide(false);
		}
		else
		{
			m_callBack = null;
			m_pet = null;
			MWGUITools.HideGameObject(m_icon.gameObject);
			m_nameT.Text = string.Empty;
			m_lvT.Text = string.Empty;
			m_typeT.Text = string.Empty;
			
			m_line.Hide(true);
		}
	}
	
	public override void OnSelect()
	{
		base.OnSelect();
		// Forwards selection so the nested icon shows its highlight, then reports the pet.
		m_icon.OnSelect();

		if (m_callBack != null)
			m_callBack(m_pet);
	}
	
	public override void OnDeselect()
	{
		base.OnDeselect();
		m_icon.OnDeselect();
	}
	
	public override Rect ClippingRect
	{
		set
		{
			Rect3D r = new Rect3D(value);
			m_icon.ClippingRect = r.GetRect();
			m_nameT.ClippingRect = r;
			m_lvT.ClippingRect = r;
			m_line.ClippingRect = r;
			m_typeT.ClippingRect = r;
		}
	}
	
	private SpriteText m_nameT = null;
	private SpriteText m_lvT = null;
	private SpriteText m_typeT = null;
	private MWGridListItem_PetIcon m_icon = null;
	private PackedSprite m_line = null;
	
	private Action<PetInfo> m_callBack = null;
	
	private PetInfo m_pet = null;
}

/// <summary>
/// Quest row: data[0] is a QuestInfo, and data[1..3] are the accept, cancel and find-path
/// callbacks. None is null-checked, so all four must be supplied.
/// </summary>
public class MWGridListItem_Quest : MWGridListItem
{
	protected override void Awake()
	{
		base.Awake();
		m_text1 = transform.Find("text1").GetComponent<MWSuperLabel>();
		m_text2 = transform.Find("text2").GetComponent<MWSuperLabel>();
		m_text3 = transform.Find("text3").GetComponent<MWSuperLabel>();
		m_btnAccept = transform.Find("btnAccept").GetComponent<UIButton>();
		m_btnCancel = transform.Find("btnCancel").GetComponent<UIButton>();
		m_btnFindPath = transform.Find("btnFindPath").GetComponent<UIButton>();

		m_sp1 = transform.Find("sp1").GetComponent<PackedSprite>();
		m_sp2 = transform.Find("sp2").GetComponent<PackedSprite>();
	}
	/// <summary>
	/// Start, Update, OnSelect and OnDeselect are overridden without calling base, so the base
	/// behaviour does not run for this row.
	/// </summary>
	protected override void Start()
	{
	}
	protected override void Update()
	{
	}

	public override void SetData(object[] data)
	{
		QuestInfo qi = (QuestInfo)data[0];
		Action<QuestInfo> onAccept = (Action<QuestInfo>)data[1];
		Action<QuestInfo> onCancel = (Action<QuestInfo>)data[2];
		Action<QuestInfo> onFindPath = (Action<QuestInfo>)data[3];

		// name
		if (qi.GetState() == SD.QuestState.QUEST_COMPLETE)
		{
			// A completed quest gets a different colour and a completion suffix on its name.
			m_text1.Text = GUIColors.C4 + GetQuestType(qi) + qi.questData.m_name + "(完成)";
		}
		else
		{
			m_text1.Text = GUIColors.C5 + GetQuestType(qi) + qi.questData.m_name;
		}

		// req & reward
		switch (qi.GetState())
		{
		// Accepted and completed quests share one layout showing progress, reward, cancel and
		// find-path. Accept is hidden by moving it to the InvisibleGUI layer.
		case SD.QuestState.QUEST_ACCEPTED:
		case SD.QuestState.QUEST_COMPLETE:
		{
			m_text2.Text = MultiLang.Format("{1}`quest/require`  {0}",
				new object[] { GetQuestReqStr(qi), GUIColors.C1 });
			m_text3.Text = MultiLang.Format("{1}`quest/reward`  {0}",
				new object[] { GetQuestRewardStr(qi.questData), GUIColors.C1 });
			
			// button
			m_btnAccept.gameObject.layer = MWLayers.InvisibleGUI;
			m_btnCancel.gameObject.layer = MWLayers.GUI;
			m_btnFindPath.gameObject.layer = MWLayers.GUI;
			// The closures capture the qi and callbacks from this SetData call.
			m_btnCancel.SetValueChangedDelegate(delegate(IUIObject o)
			{
				onCancel(qi);
			});
			m_btnFindPath.SetValueChangedDelegate(delegate(IUIObject o)
			{
				onFindPath(qi);
			});
		}
		break;
			
		default:
		{
			// level
			int level = Globals.PPM.m_parentPro.m_level;
			bool levelNotEnough = qi.questData.m_needLevel > level;
			if (levelNotEnough)
			{ 
				m_text1.Text += string.Format("{0}({1}级可接)", GUIColors.C9, qi.questData.m_needLevel);
			}
			m_text2.Text = MultiLang.Format("{1}`quest/require`  {0}",
				new object[] { GetQuestCanAcceptStr(qi), GUIColors.C1 });
			m_text3.Text = MultiLang.Format("{1}`quest/reward`  {0}",
				new object[] { GetQuestRewardStr(qi.questData), GUIColors.C1 });
			// button
			// 是否屏蔽接取按钮
			m_btnAccept.gameObject.layer = levelNotEnough ? MWLayers.InvisibleGUI : MWLayers.GUI;
			m_btnCancel.gameObject.layer = MWLayers.InvisibleGUI;
			m_btnFindPath.gameObject.layer = MWLayers.InvisibleGUI;
			m_btnAccept.SetValueChangedDelegate(delegate(IUIObject o)
			{
				onAccept(qi);
			});
		}
		break;
		}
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
			Rect3D r = new Rect3D(value);
			m_text1.ClippingRect = r;
			m_text2.ClippingRect = r;
			m_text3.ClippingRect = r;
			m_btnAccept.ClippingRect = r;
			m_btnCancel.ClippingRect = r;
			m_btnFindPath.ClippingRect = r;
			m_sp1.ClippingRect = r;
			m_sp2.ClippingRect = r;
		}
	}

	/// <summary>
	/// Names the quest-giver NPC by m_getNpcID, whereas the TALK requirement names m_finNpcID.
	/// </summary>
	private string GetQuestCanAcceptStr(QuestInfo qi)
	{
		QuestData qd = qi.questData;
		return string.Format(
			"[#fffcc8]去找{0}{1}[#fffcc8]谈谈",
			GUIColors.C2,
			Globals.Instance.NPCTalkTable.GetNPCTalkData(qd.m_getNpcID).m_name);
	}
	/// <summary>
	/// Builds the requirement by quest type: stage to clear, NPC to visit, kill progress or collect
	/// progress. Any other type yields an empty string.
	/// </summary>
	private string GetQuestReqStr(QuestInfo qi)
	{
		QuestData qd = qi.questData;

		if (qd.m_type == TaskType.ACHIEVE)
		{//通关
			return string.Format(
				"[#fffcc8]通关{0}{1}",
				GUIColors.C2,
				Globals.Instance.StageTable.GetStage(qd.m_sceneID).m_name);
		}
		else if (qd.m_type == TaskType.TALK)
		{//对话
			return string.Format(
				"[#fffcc8]去找{0}{1}[#fffcc8]谈谈",
				GUIColors.C2,
				Globals.Instance.NPCTalkTable.GetNPCTalkData(qd.m_finNpcID).m_name);
		}
		else if (qd.m_type == TaskType.KILL)
		{//杀怪
			// Kill progress shows the current count from GetKillData over m_killNum, for example
			// 3/10.
			return string.Format(
				"[#fffcc8]去{0}{1}[#fffcc8]击败{2}{3}({4}/{5})",
				GUIColors.C2,
				Globals.Instance.StageTable.GetStage(qd.m_sceneID).m_name,
				GUIColors.C2,
				Globals.Instance.MonsterTable.GetMonster(qd.m_killID).m_name,
				qi.GetKillData(),
				qd.m_killNum);
		}
		else if (qd.m_type == TaskType.ITEM)
		{//收集
			ItemData id = Globals.Instance.ItemTable.GetItem(qd.m_collectID);
			string stage = Globals.Instance.StageTable.GetStage(qd.m_sceneID).m_name;
			int num = qi.GetCollectData();
			// Argument {5} is the C2 colour placed before the item name, while the stage name uses
			// C1.
			return string.Format(
				"[#fffcc8]去{0}{1}[#fffcc8]收集{5}{2}({3}/{4})",
				GUIColors.C1, stage, id.m_name, num, qd.m_collectNum, GUIColors.C2);
		}

		return string.Empty;
	}
	/// <summary>
	/// Lists only experience and money and ends with a newline.
	/// </summary>
	private string GetQuestRewardStr(QuestData qd)
	{
		// exp/money
		string rewardString = string.Format(
			"[#fffcc8]经验 [#c59006]{0}  [#fffcc8]银币 [#c59006]{1}\n",
			qd.m_rewardExp, qd.m_rewardMoney);
		return rewardString;
	}
	private string GetQuestType(QuestInfo qi)
	{
		// The checks run in a fixed order and the first match wins. A quest matching none gets no
		// type prefix.
		if (qi.IsZhuXian())
			return MultiLang.Format("`quest/type_zhu`", new object[] { });
		if (qi.IsZhiXian())
			return MultiLang.Format("`quest/type_zhi`", new object[] { });
		if (qi.IsJinYing())
			return MultiLang.Format("`quest/type_jing`", new object[] { });
		return string.Empty;
	}
	
	private MWSuperLabel m_text1 = null;
	private MWSuperLabel m_text2 = null;
	private MWSuperLabel m_text3 = null;
	private UIButton m_btnAccept = null;
	private UIButton m_btnCancel = null;
	private UIButton m_btnFindPath = null;
	private PackedSprite m_sp1 = null;
	private PackedSprite m_sp2 = null;
}
