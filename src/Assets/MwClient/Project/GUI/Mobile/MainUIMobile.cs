/*
 * Runs the mobile in-game HUD. Awake looks up child widgets by path, places them relative to the
 * screen half size, wires the buttons and subscribes handlers to game, network and GUI events;
 * those handlers open or update sub-windows. Every Update frame re-reads the player's properties
 * to animate currency and stamina changes, decides from the game state and scene type which parts
 * of the HUD show, refreshes quest markers over NPCs and drives the enhance and PVP reminder bars.
 * GetFirstQuest feeds both SetNPCHeadIcon and OnTraceBtn, so the tracked quest and the trace
 * button's action agree. Floating name labels are cached per actor in m_nameUI and rebuilt on each
 * scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ixtador;
using static SD;
using TaskType = SD.TaskType;

/// <summary>
/// A page object that other code reaches through GUIManagerMobile.MainUI, which Awake sets; if
/// another instance ever runs Awake, that reference points to the newer one.
/// </summary>
public class MainUIMobile : MWGUIPageMobile
{
	/// <summary>
	/// Prefabs for windows this HUD clones on demand. Each one is instantiated only when its event
	/// handler or creation method runs.
	/// </summary>
	public NpcTalkMobile m_npcTalkPrefab;
	public AutoBattleRunMobile m_autoBattleRunPrefab;
	public UI_Rest m_restPrefab;
	public UI_ZhaoCaiShenFu m_zhaoCaiShenFuPrefab;
	public UI_Boss m_bossUiPrefab;
	public UI_JunTuanZhan m_junTuanZhanPrefab;
	public UnlockMobile m_unlockPrefab;
	public GameObject m_bossIconPrefab;

	private TopBarMobile m_topbar;
	private MainUIDock m_dock;
	private MWSprite m_tiliFill;
	/// <summary>
	/// Width of the stamina fill when full. Awake reads it before Update ever scales m_size.x, so
	/// every later fill width is a fraction of this captured value.
	/// </summary>
	private float m_tiliFillFullSize;
	private MWSprite m_tiliFillHighlight;
	private MWSuperLabel m_tiliText;
	private MWSuperLabel m_moneyText;
	private MWSuperLabel m_rmbText;
	private MWSuperLabel m_lvText;
	private UIButton m_btnChongZhi;
	private Transform m_tCharacterInfo;
	private UIButton m_btnLeaveFuBen;
	private MessageBoxMobile m_boxLeaveFuben;
	private Transform m_tChat;
	private UIButton m_btnChat;
	private MWSuperLabel m_chatText;
	private NpcTalkMobile m_npcTalk;
	private UIButton m_btnTrace;
	private UIButton m_btnTraceBoss;
	private AutoBattleRunMobile m_autoBattleRun;
	private UI_Rest m_rest;
	private UI_Boss m_boss;
	private UI_JunTuanZhan m_junTuanZhan;
	private MWSuperLabel m_txtTime;
	private PackedSprite m_playerHeadIcon;
	private PackedSprite m_npcHeadIcon;
	private PackedSprite m_bossHeadIcon;
	/// <summary>
	/// These public widgets must be assigned before Awake runs, because Awake positions them and
	/// wires m_charBtn without looking them up.
	/// </summary>
	public MailBoxMobile m_mailBox;
	public EnhanceBar m_enhanceBar;
	public PVPBar m_pvpBar;
	public UIButton m_charBtn;

	// ==private
	private bool m_visible;
	private GameObject m_TeXiaoZDRWTX;
	private ISubscriber m_subSceneLoaded;
	private ISubscriber m_subActorPropChanged;
	private ISubscriber m_subNpcTalk;
	private ISubscriber m_subQuestReturn;
	private ISubscriber m_subInstanceWindow;
	private ISubscriber m_subAutoBattle;
	private ISubscriber m_subActorDestroy;
	private ISubscriber m_subRestStart;
	private ISubscriber m_subRestStop;
	private ISubscriber m_subOpenPMDiag;
	private ISubscriber m_subChat;
	private ISubscriber m_subSocialEvent;
	private ISubscriber m_subShowItem;
	private ISubscriber m_subEnterBossScene;
	private ISubscriber m_subSceneChanged;
	private ISubscriber m_subDailyRewardReturn;
	private ISubscriber m_subMail;
	private ISubscriber m_subQuestRefresh;
	private ISubscriber m_subDockOpenClose;
	private ISubscriber m_subSystemReset;
	private ISubscriber m_subArmyBattleEnter;
	/// <summary>
	/// A -1 sentinel means the first Update always sees a change, so it runs one count-up effect
	/// from -1 to the real value and, for stamina, sizes the fill.
	/// </summary>
	private int m_currentRmb = -1;
	private int m_currentMoney = -1;
	private int m_currentTili = -1;
	/// <summary>
	/// One floating name label per actor, created lazily by SetActorNameUI. Entries are removed
	/// only when OnSceneLoaded or OnSystemReset clears the whole map.
	/// </summary>
	private Dictionary<Actor, UI3DItem> m_nameUI = new Dictionary<Actor, UI3DItem>();

	protected override void Awake()
	{
		base.Awake();
		Globals.Instance.GUIManagerMobile.MainUI = this;

		m_topbar = GetComp<TopBarMobile>("topbar");
		m_dock = GetComp<MainUIDock>("dock");
		m_tiliFill = GetComp<MWSprite>("characterInfo/tili/fill");
		m_tiliFillHighlight = GetComp<MWSprite>("characterInfo/tili/highlight");
		m_tiliText = GetComp<MWSuperLabel>("characterInfo/tili/text");
		m_moneyText = GetComp<MWSuperLabel>("characterInfo/textMoney");
		m_rmbText = GetComp<MWSuperLabel>("characterInfo/textRmb");
		m_btnChongZhi = GetComp<UIButton>("characterInfo/btnChongZhi");
		m_lvText = GetComp<MWSuperLabel>("characterInfo/lv");
		m_tCharacterInfo = GetComp<Transform>("characterInfo");
		m_btnLeaveFuBen = GetComp<UIButton>("btnLeave");
		m_tChat = GetComp<Transform>("chat");
		m_btnTrace = GetComp<UIButton>("btnTrace");
		m_btnTraceBoss = GetComp<UIButton>("btnTrace2");
		m_btnChat = GetComp<UIButton>("chat/btn");
		m_chatText = GetComp<MWSuperLabel>("chat/text");
		m_playerHeadIcon = GetComp<PackedSprite>("characterInfo/ico");
		m_npcHeadIcon = GetComp<PackedSprite>("btnTrace/ico");
		m_txtTime = GetComp<MWSuperLabel>("characterInfo/textTime");
		// transform.Find returns null if the child is absent, so this line needs a direct child
		// with that name.
		m_TeXiaoZDRWTX = transform.Find("ZDRWTX").gameObject;

		m_tiliFillFullSize = m_tiliFill.m_size.x;
		// Every position below is an offset from the screen half size, which keeps each widget a
		// fixed distance from an edge or corner at any resolution. For example, the trace button's
		// x is the right edge minus its own width.
		m_btnTrace.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x -
			m_btnTrace.width, MWGUIManagerMobile.ScreenHalfSize.y, 0);
		m_btnTraceBoss.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x -
			m_btnTraceBoss.width, MWGUIManagerMobile.ScreenHalfSize.y, 0);
		m_TeXiaoZDRWTX.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - 60,
			MWGUIManagerMobile.ScreenHalfSize.y - 57f, -5f);
		m_tCharacterInfo.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x + 10,
			MWGUIManagerMobile.ScreenHalfSize.y - 2);
		m_pvpBar.transform.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x + 631, -MWGUIManagerMobile.ScreenHalfSize.y + 50, 0);
		m_enhanceBar.transform.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x + 411, -MWGUIManagerMobile.ScreenHalfSize.y + 50, 0);
		m_tChat.transform.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x, -MWGUIManagerMobile.ScreenHalfSize.y + 50, 0);
		m_mailBox.transform.localPosition = new Vector3(-MWGUIManagerMobile.ScreenHalfSize.x + 450, -MWGUIManagerMobile.ScreenHalfSize.y + 206, 0);
		m_btnLeaveFuBen.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x -
			m_btnLeaveFuBen.width * 0.5f, MWGUIManagerMobile.ScreenHalfSize.y - m_btnLeaveFuBen.height * 0.5f);
		// Leaving an instance asks for confirmation first. Only the OK action acts, and only when
		// no scene change is already pending.
		m_btnLeaveFuBen.SetValueChangedDelegate(delegate(IUIObject obj) {
			MessageBoxMobile box = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "确定要离开副本吗？", MessageBoxMobile.ButtonType.OKCancel);
			box.m_callback = delegate(MessageBoxMobile.ActionType type, bool boo) {
				if(type == MessageBoxMobile.ActionType.OK)
				{
					// While a change-scene wait is locked, a second request would overlap it, so
					// the confirmation is dropped with a silent hint.
					if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ChangeScene))
					{
						ErrorHint.AddNoDisplay();
					}
					else
					{
						Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ReturnTown);
						NetSender.Instance.SendReturnTown();
						// Disabled so repeated taps cannot send another return request.
						// OnSceneLoaded enables it again once the next scene arrives.
						m_btnLeaveFuBen.controlIsEnabled = false;
					}
				}
			};
			// Each tap adds a one-shot listener. When all windows are closed it closes this box if
			// one exists and then removes itself, so listeners do not pile up across those events.
			ISubscriber subClose = EventManager.Subscribe("gui:close_all_window");
			subClose.Handler = delegate(object[] args) {
				if(box != null)
				{
					box.Close();
				}
				subClose.Unsubscribe();
			};
		});

		m_btnTrace.SetValueChangedDelegate(OnTraceBtn);
		m_btnTraceBoss.SetValueChangedDelegate(OnTraceBtn);
		m_btnChongZhi.SetValueChangedDelegate(delegate(IUIObject o) {
			LocalLogic.TDGACustomEvent("001", "charge1");
			Globals.Instance.GUIManagerMobile.Create_VIP();
		});
		m_btnChat.SetValueChangedDelegate(delegate(IUIObject o) {
			Globals.Instance.GUIManagerMobile.Create_Chat();
		});
		m_charBtn.SetValueChangedDelegate(delegate(IUIObject o) {
			Globals.Instance.GUIManagerMobile.Create_JBPMQ(UI_JBPMQ.TabType.JueSe);
		});

		// The boss head icon is cloned into the second trace button at a fixed local offset and
		// resized to 93 by 93. HideNpcHead and SetNPCHeadIcon later toggle and animate it.
		GameObject bossIcon = Instantiate(m_bossIconPrefab) as GameObject;
		bossIcon.transform.parent = GetComp<Transform>("btnTrace2");
		bossIcon.transform.localPosition = new Vector3(60.8f, -58.9f, -1);
		m_bossHeadIcon = bossIcon.transform.GetComponent<PackedSprite>();
		m_bossHeadIcon.SetSize(93, 93);

		// Each subscriber is kept in a field and given its handler right after Subscribe; the
		// handlers all take the event's argument array and cast its entries by position.
		m_subSceneLoaded = EventManager.Subscribe("scene:loaded");
		m_subSceneLoaded.Handler = OnSceneLoaded;
		m_subActorPropChanged = EventManager.Subscribe("prop:valueChanged");
		m_subActorPropChanged.Handler = OnActorPropChanged;
		m_subNpcTalk = EventManager.Subscribe("gui:npc_talk");
		m_subNpcTalk.Handler = OnNpcTalk;
		m_subQuestReturn = EventManager.Subscribe("net:quest_return");
		m_subQuestReturn.Handler = OnQuestReturn;
		m_subInstanceWindow = EventManager.Subscribe("gui:instanceWindow");
		m_subInstanceWindow.Handler = OnInstanceWindow;
		m_subAutoBattle = EventManager.Subscribe("net:auto_battle");
		m_subAutoBattle.Handler = OnAutoBattle;
		m_subActorDestroy = EventManager.Subscribe("actor:destroy");
		m_subActorDestroy.Handler = OnActorDestroy;
		m_subRestStart = EventManager.Subscribe("net:rest_start");
		m_subRestStart.Handler = OnRestStart;
		m_subRestStop = EventManager.Subscribe("local:rest_stop");
		m_subRestStop.Handler = OnRestStop;
		m_subOpenPMDiag = EventManager.Subscribe("net:chat_log");
		m_subOpenPMDiag.Handler = OnOpenPMDiag;
		m_subChat = EventManager.Subscribe("net:chat");
		m_subChat.Handler = OnChatMessage;
		m_subSocialEvent = EventManager.Subscribe("net:social_event");
		m_subSocialEvent.Handler = OnSocialEvent;
		m_subShowItem = EventManager.Subscribe("net:show_item");
		m_subShowItem.Handler = OnShowItem;
		m_subEnterBossScene = EventManager.Subscribe("net:enter_boss_scene");
		m_subEnterBossScene.Handler = OnEnterBossScene;
		m_subSceneChanged = EventManager.Subscribe("scene:changed");
		m_subSceneChanged.Handler = OnSceneChanged;
		m_subQuestRefresh = EventManager.Subscribe("net:quest_refresh");
		m_subQuestRefresh.Handler = OnQuesetRefresh;
		m_subMail = EventManager.Subscribe("net:mail");
		m_subMail.Handler = OnMail;
		m_subDailyRewardReturn = EventManager.Subscribe("net:daily_reward_return");
		m_subDailyRewardReturn.Handler = OnDailyRewardReturn;
		m_subArmyBattleEnter = EventManager.Subscribe("net:army_battle_enter");
		// Entering an army battle always builds a fresh window through Create_JunTuanZhan, which
		// destroys any previous one, then passes it the battle info.
		m_subArmyBattleEnter.Handler = delegate(object[] args) { Create_JunTuanZhan().SetBattleInfo((ixtador.S2C_ArmyBattleInfo)args[0]); };
		m_subDockOpenClose = EventManager.Subscribe("gui:dock_open_close");
		m_subDockOpenClose.Handler = OnDockOpenClose;
		m_subSystemReset = EventManager.Subscribe("system:reset");
		m_subSystemReset.Handler = OnSystemReset;
	}

	/// <summary>
	/// Clears the placeholder chat line and sets up the quest-tracking icon and guide effect once
	/// the widgets from Awake exist.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		m_chatText.Text = string.Empty;
		SetNPCHeadIcon();
		ShowYJRWTeXiao(true);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Update()
	{
		base.Update();
		PropertyManager prop = Globals.ME.m_Property;

		// The head icon and level text are rewritten every frame, so they follow property changes
		// without needing an event.
		m_playerHeadIcon.PlayAnim(Globals.PPM.m_parentPro.IconName);
		m_lvText.Text = prop.m_level.ToString();
		// Rmb, money and stamina each trigger an effect only when the cached value differs from
		// the live one, and the cache is then updated so the effect starts once per change.
		// Decreases use C9 and increases use C4 as the end colour.
		if(m_currentRmb != prop.m_mainPro.m_rmb)
		{
			NumValueUIEffect.StartEffect(m_rmbText.gameObject, m_currentRmb,
				prop.m_mainPro.m_rmb, GUIColors.C16,
				m_currentRmb > prop.m_mainPro.m_rmb ? GUIColors.C9 : GUIColors.C4,
				1.0f, MWGUIStringUtility.GetMoneyI32);
			m_currentRmb = prop.m_mainPro.m_rmb;
		}
		if(m_currentMoney != prop.m_mainPro.m_money)
		{
			NumValueUIEffect.StartEffect(m_moneyText.gameObject, m_currentMoney,
				prop.m_mainPro.m_money, GUIColors.C16,
				m_currentMoney > prop.m_mainPro.m_money ? GUIColors.C9 : GUIColors.C4,
				1.0f, MWGUIStringUtility.GetMoneyI32);
			m_currentMoney = prop.m_mainPro.m_money;
		}
		if(m_currentTili != prop.m_mainPro.m_power)
		{
			NumValueUIEffect.StartEffect(m_tiliText.gameObject, m_currentTili,
				prop.m_mainPro.m_power, GUIColors.C16,
				m_currentTili > prop.m_mainPro.m_power ? GUIColors.C9 : GUIColors.C4, 1.0f);
			m_currentTili = prop.m_mainPro.m_power;

			// The fill is scaled by power over max power, with power capped at max. With a full
			// width of 200, power 30 and max 120, the fill is 50 wide. With power 150 it stays at
			// 200.
			float newSize = m_tiliFillFullSize * ((float)Mathf.Min(prop.m_mainPro.m_power,
				prop.m_mainPro.m_maxPower) / (float)prop.m_mainPro.m_maxPower);
			m_tiliFill.m_size.x = newSize;
			m_tiliFillHighlight.m_size.x = newSize;
		}

		// Cutscenes, battle record playback and character building hide the HUD before any
		// game-state rule is checked, so they take priority over every other case.
		if(Cutscene.ms_isRunning || BattleRecord.m_isPlaying || BuildCharMobile.m_isBuilding) {
			Visible = false;
		}
		else
		{
			// Inside a stage and in a boss scene, the leave button replaces the trace buttons and
			// the mailbox. In battle the whole HUD is hidden. Everywhere else the trace buttons
			// and mailbox show and the leave button is hidden.
			if(LocalLogic.m_gameState == LocalLogic.GameState.GAME_IN_STAGE)
			{
				Visible = true;
				m_btnLeaveFuBen.gameObject.active = true;
				m_btnTrace.gameObject.SetActiveRecursively(false);
				m_btnTraceBoss.gameObject.SetActiveRecursively(false);
				m_mailBox.gameObject.SetActiveRecursively(false);
			}
			else if(LocalLogic.m_gameState == LocalLogic.GameState.GAME_IN_BATTLE)
			{
				Visible = false;
				m_btnTrace.gameObject.SetActiveRecursively(false);
				m_btnTraceBoss.gameObject.SetActiveRecursively(false);
				m_mailBox.gameObject.SetActiveRecursively(false);
			}
			else if(SceneManager.isBossScene(Globals.Instance.SceneManager.SceneID))
			{
				Visible = true;
				m_btnLeaveFuBen.gameObject.active = true;
				m_btnTrace.gameObject.SetActiveRecursively(false);
				m_btnTraceBoss.gameObject.SetActiveRecursively(false);
				m_mailBox.gameObject.SetActiveRecursively(false);
			}
			else
			{
				Visible = true;
				m_btnLeaveFuBen.gameObject.active = false;
				m_btnTrace.gameObject.SetActiveRecursively(true);
				m_btnTraceBoss.gameObject.SetActiveRecursively(true);
				m_mailBox.gameObject.SetActiveRecursively(true);
			}
		}

		// head
		Dictionary<Actor, SD.QuestState> questNpcs = new Dictionary<Actor, SD.QuestState>();
		// Quest markers are rebuilt from scratch each frame. A map from NPC actor to quest state
		// is filled from the quest lists, and then every NPC gets a sign or an empty one.
		Actor[] npcs = Globals.Instance.PlayerManager.GetActorsByType(PlayerManager.PlayerType.NPC);
		PlayerPropertyMain ppm = Globals.PPM;
		foreach(QuestInfo q in ppm.m_acceptedQuests)
		{
			Actor npc = Globals.Instance.PlayerManager.FindPlayer(q.questData.m_getNpcID);
			if(npc == null) {
				continue;
			}
			questNpcs[npc] = QuestState.QUEST_ACCEPT;
		}
		// Later loops overwrite earlier entries for the same NPC, so an available quest outranks a
		// finished one and a finished one outranks an accepted one.
		foreach(QuestInfo q in ppm.m_finishedQuests)
		{
			Actor npc = Globals.Instance.PlayerManager.FindPlayer(q.questData.m_finNpcID);
			if(npc == null) {
				continue;
			}
			questNpcs[npc] = QuestState.QUEST_COMPLETE;
		}
		foreach(QuestInfo q in ppm.GetKeJieQuest())
		{
			// Quests above the player's current level are not offered as available, so their NPC
			// gets no available marker from this loop.
			if(q.questData.m_needLevel > Globals.ME.m_Property.m_level)
			{
				continue;
			}
			Actor npc = Globals.Instance.PlayerManager.FindPlayer(q.questData.m_getNpcID);
			if(npc == null) {
				continue;
			}
			questNpcs[npc] = QuestState.QUEST_CAN_ACCEPT;
		}
		foreach(Actor a in npcs)
		{
			if(questNpcs.ContainsKey(a))
			{
				if(questNpcs[a] == QuestState.QUEST_CAN_ACCEPT)
				{
					a.SetTaskSign("Task");
				}
				else if(questNpcs[a] == QuestState.QUEST_ACCEPT)
				{
					a.SetTaskSign("NFTask");
				}
				else if(questNpcs[a] == QuestState.QUEST_COMPLETE)
				{
					a.SetTaskSign("ReTask");
				}
			}
			else
			{
				// NPCs with no quest entry get an empty sign, which clears any marker left from an
				// earlier frame.
				a.SetTaskSign(string.Empty);
			}
		}

		// The enhance and PVP bars only appear outside stages, battles and boss scenes.
		if(LocalLogic.m_gameState == LocalLogic.GameState.GAME_IN_STAGE ||
			LocalLogic.m_gameState == LocalLogic.GameState.GAME_IN_BATTLE ||
			SceneManager.isBossScene(Globals.Instance.SceneManager.SceneID))
		{
			m_enhanceBar.gameObject.SetActiveRecursively(false);
			m_pvpBar.gameObject.SetActiveRecursively(false);
		}
		else
		{
			// enhance bar
			if(ppm.checkUnlocked(UILockType.Enhance) &&
				Globals.Instance.LessonManager.GetLessonStepValue(LessonType.UI_Enhance) == -1)
			{
				// The loop picks one posture to show: any ready one beats every cooling one, and
				// otherwise the shortest cooldown wins. Each key in the cooling map must also
				// exist in the cooldown map, or the dictionary lookup throws.
				Dictionary<int, float> cools = ppm.m_enhanceCoolDown;
				Dictionary<int, bool> cooling = ppm.m_enhanceCooling;
				float lowest = 100000.0f;
				int cd = -1;
				bool cding = true;
				// Trace: posture 1 cooling 30, posture 2 ready, posture 3 cooling 10. Step one
				// picks 1 (30 is under 100000). Step two picks 2 because its ready state differs
				// from the current pick. Step three skips 3 as a cooling posture once a ready one
				// is held, so the result is cd 2, not cooling.
				foreach(var kv in cooling)
				{
					// skip cding posture if found a can-do posture
					if(kv.Value && !cding)
					{
						continue;
					}

					int k = kv.Key;
					if(cools[k] < lowest || cding != kv.Value)
					{
						lowest = cools[k];
						cd = k;
						cding = kv.Value;
					}
				}

				// When the cooling map is empty, cd stays -1 and the bar is neither updated nor
				// shown here.
				if(cd != -1)
				{
					if(!cding)
					{
						m_enhanceBar.SetText(string.Format("立即强化装备"), false);
					}
					else if(cding && lowest > 0)
					{
						m_enhanceBar.SetText(string.Format("冷却中: {0}", MWGUIStringUtility.GetTimeDes((int)lowest)), true);
					}
					m_enhanceBar.gameObject.SetActiveRecursively(true);
				}
			}
			else
			{
				m_enhanceBar.gameObject.SetActiveRecursively(false);
			}

			// pvp bar
			if(ppm.checkUnlocked(UILockType.PVP))
			{
				// The shared cool time counts down here by this frame's elapsed time. Because of
				// the int cast, 0.4 still shows the cooldown, and -0.6 casts to 0 so it does too;
				// only from -1.0 down does the bar read as ready.
				if((int)Globals.PPM.m_pvpCoolTime < 0)
				{
					m_pvpBar.SetText("立即挑战竞技", true);
				}
				else
				{
					Globals.PPM.m_pvpCoolTime -= Time.deltaTime;
					m_pvpBar.SetText(string.Format("冷却中 {0}", MWGUIStringUtility.GetTimeDes((int)Globals.PPM.m_pvpCoolTime)), false);
				}
				m_pvpBar.gameObject.SetActiveRecursively(true);
			}
			else
			{
				m_pvpBar.gameObject.SetActiveRecursively(false);
			}
		}

		// The clock uses the device's local time. Minutes are not zero-padded, so 9:05 prints as 9
		// then 5.
		DateTime currentTime = DateTime.Now;
		m_txtTime.Text = GUIColors.C16 + string.Format("{0}点{1}分", currentTime.Hour, currentTime.Minute);
	}

	public void SetSelectedChar(Actor a)
	{
	}

	public MainUIDock Dock {
		get {
			return m_dock;
		}
	}

	public NpcTalkMobile NpcTalk {
		get {
			return m_npcTalk;
		}
	}

	/// <summary>
	/// The layer is changed only on a real change, moving the whole HUD tree between the visible
	/// and hidden GUI layers rather than deactivating it, so its scripts keep updating.
	/// </summary>
	public bool Visible {
		get {
			return m_visible;
		}
		set {
			if(m_visible != value) {
				m_visible = value;
				MWLayers.SetLayerRecursively(gameObject, m_visible ? MWLayers.GUI : MWLayers.InvisibleGUI);
			}
		}
	}

	/// <summary>
	/// Loads the accept effect from the Comm bundle and attaches it to the main player's Fx-Top
	/// socket.
	/// </summary>
	private void PlayAcceptedEffect()
	{
		ParticleData data = new ParticleData()
			{
				particle = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "Comm_AcceptTask", false),
				duration = -1.0f,
				socketName = "Fx-Top",
				attach = true
			};
		Globals.Instance.PlayerManager.GetMainPlayer().m_effectSystem.
			PlayParticleEffect(data, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// Same as PlayAcceptedEffect, but with the finish-task effect.
	/// </summary>
	private void PlayFinishEffect()
	{
		ParticleData data = new ParticleData()
			{
				particle = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "Comm_FinishTask", false),
				duration = -1.0f,
				socketName = "Fx-Top",
				attach = true
			};
		Globals.Instance.PlayerManager.GetMainPlayer().m_effectSystem.
			PlayParticleEffect(data, Vector3.zero, Quaternion.identity);
	}

	private void OnInstanceWindow(object[] args)
	{
		int type = (int)args[0];
		Globals.Instance.GUIManagerMobile.Create_Instance(type);
	}

	/// <summary>
	/// On a successful reply (result 0), the quest's state after the change picks the effect:
	/// accept plays the accept effect, done plays the finish effect. The tracking icon is refreshed
	/// whatever the result.
	/// </summary>
	private void OnQuestReturn(object[] args)
	{
		S2C_QuestReturn ret = (S2C_QuestReturn)args[0];

		if(ret.result == 0)
		{
			PlayerPropertyMain ppm = Globals.PPM;
			QuestInfo qi = null;
			if(ppm.m_Quests.TryGetValue(ret.questID, out qi))
			{
				if(qi.GetState() == QuestState.QUEST_ACCEPT)
				{
					PlayAcceptedEffect();
				}
				else if(qi.GetState() == QuestState.QUEST_CAN_ACCEPT)
				{
				}
				else if(qi.GetState() == QuestState.QUEST_DONE)
				{
					PlayFinishEffect();
				}
			}
		}
		SetNPCHeadIcon();
	}

	/// <summary>
	/// Shows who or where the tracked quest leads. Available, complete, and accepted interaction or
	/// kill quests show an NPC face. Other accepted quests switch to the boss button, with the
	/// stage art or, if the stage has none, its name as text. With no quest, a generic icon shows.
	/// Any other state leaves the icons as they were.
	/// </summary>
	private void SetNPCHeadIcon()
	{
		QuestInfo questInfo = GetFirstQuest();
		if(questInfo == null)
		{
			m_npcHeadIcon.PlayAnim("quest");
			HideNpcHead(false);
		}
		else
		{
			SD.QuestState state = questInfo.GetState();
			if(state == SD.QuestState.QUEST_CAN_ACCEPT)
			{
				NPCTalkData ntd = Globals.Instance.NPCTalkTable.GetNPCTalkData(questInfo.questData.m_getNpcID);
				m_npcHeadIcon.PlayAnim(ntd.m_headImage);
				HideNpcHead(false);
			}
			else if((int)state == (int)SD.QuestState.QUEST_ACCEPT)
			{
				if(questInfo.questData.m_type == TaskType.TaskType_Interaction ||
					questInfo.questData.m_type == TaskType.TaskType_Kill)
				{
					NPCTalkData ntd = Globals.Instance.NPCTalkTable.GetNPCTalkData(questInfo.questData.m_finNpcID);
					m_npcHeadIcon.PlayAnim(ntd.m_headImage);
					HideNpcHead(false);
				}
				else
				{
					// HideNpcHead(true) shows the boss button first. The stage data then decides
					// whether the icon or the name text is used.
					HideNpcHead(true);
					StageData stageData = Globals.Instance.StageTable.GetStage(questInfo.questData.m_sceneID);
					if(string.IsNullOrEmpty(stageData.m_backTex))
					{
						m_btnTraceBoss.Text = GUIColors.C1 + stageData.m_name;
						m_bossHeadIcon.Hide(true);
					}
					else
					{
						m_bossHeadIcon.Hide(false);
						m_bossHeadIcon.PlayAnim(stageData.m_backTex);
						m_btnTraceBoss.Text = string.Empty;
					}
				}
			}
			else if(state == SD.QuestState.QUEST_COMPLETE)
			{
				NPCTalkData ntd = Globals.Instance.NPCTalkTable.GetNPCTalkData(questInfo.questData.m_finNpcID);
				m_npcHeadIcon.PlayAnim(ntd.m_headImage);
				HideNpcHead(false);
			}
		}
	}

	/// <summary>
	/// The NPC pair and the boss pair are always shown opposite to each other. Switching back to
	/// the NPC pair also clears the boss button's text.
	/// </summary>
	private void HideNpcHead(bool hide)
	{
		m_npcHeadIcon.Hide(hide);
		m_btnTrace.Hide(hide);
		m_bossHeadIcon.Hide(!hide);
		m_btnTraceBoss.Hide(!hide);
		if(!hide)
		{
			m_btnTraceBoss.Text = string.Empty;
		}
	}

	private void OnNpcTalk(object[] args)
	{
		Actor npc = (Actor)args[0];
		string src = (string)args[1];
		CreateNpcTalk(npc, src);
	}

	/// <summary>
	/// Dummy actors never get labels. Only changes to the name, army name or title rebuild the
	/// label, because only those feed the label text.
	/// </summary>
	private void OnActorPropChanged(object[] objs)
	{
		Actor actor = ((Component)objs[0]).GetComponent<Actor>();
		string prop = (string)objs[1];
		if(actor.m_isDummy) {
			return;
		}
		if(prop == "m_name" || prop == "m_armyName" || prop == "m_titleID")
		{
			SetActorNameUI(actor);
		}
	}

	/// <summary>
	/// Bosses get no floating name. Other actors reuse their cached label or create one attached to
	/// their Fx-Top socket. The text is then rebuilt in full from the title, the coloured name and,
	/// when the actor is in an army, a second line with the army name.
	/// </summary>
	public void SetActorNameUI(Actor a)
	{
		if(a.IsBoss)
		{
			return;
		}

		UI3DItem ui = null;
		m_nameUI.TryGetValue(a, out ui);
		if(ui == null)
		{
			UI3DItemData data = new UI3DItemData()
				{
					m_duration = -1.0f,
					m_text = " ",
					m_textOffset = new Vector3(0f, 15f, 0f)
				};
			UI3DItemEffector_AttachToSocket eff = new UI3DItemEffector_AttachToSocket(a, "Fx-Top");
			ui = Globals.Instance.GUIManagerMobile.Create3DUI(data, null, eff);
			m_nameUI.Add(a, ui);
		}

		// With a title and an army, the result reads title, colour code, name, then a newline, C7
		// and the army name in brackets. Without a title, the text starts at the colour code.
		string nameTxt = string.Empty;
		if(a.m_Property.m_titleID > 0)
		{
			nameTxt += Globals.Instance.TitleTable.GetTitleName(a.m_Property.m_titleID);
		}
		nameTxt += GetNameColor(a) + a.m_Property.m_name;
		if(a.m_Property != null && a.m_Property.m_armyID > 0)
		{
			nameTxt += string.Format("\n{0}[{1}]", GUIColors.C7, a.m_Property.m_armyName);
		}

		MWSuperLabel lbl = ui.m_obj.GetComponentInChildren<MWSuperLabel>();
		lbl.Anchor = MWSuperLabel.Anchor_Pos.UP;
		lbl.SetAlignment(MWSuperLabel.Alignment_Type.Center);
		lbl.Text = nameTxt;
	}

	/// <summary>
	/// Checks run in order: the main player first, then members of the player's own army (only when
	/// the player has one), then NPCs, with everyone else in C1.
	/// </summary>
	private string GetNameColor(Actor a)
	{
		if(a.IsMainPlayer)
		{
			return GUIColors.C4;
		}
		else if(Globals.PPM.m_armyID > 0 && a.m_Property.m_armyID == Globals.PPM.m_armyID)
		{
			return GUIColors.C6;
		}
		else if(a.IsNPC)
		{
			return GUIColors.C5;
		}
		else
		{
			return GUIColors.C1;
		}
	}

	/// <summary>
	/// The label cache is emptied and rebuilt for the main player and every client player, NPC,
	/// monster and pet in the new scene. The leave button, disabled by its click handler, is also
	/// enabled again here.
	/// </summary>
	private void OnSceneLoaded(object[] objs)
	{
		m_nameUI.Clear();

		Actor mainpc = Globals.Instance.PlayerManager.GetMainPlayer();
		SetActorNameUI(mainpc);

		PlayerManager pm = Globals.Instance.PlayerManager;
		Actor[] list = pm.GetActorsByType(PlayerManager.PlayerType.ClientPlayer);
		foreach(Actor a in list)
		{
			SetActorNameUI(a);
		}
		list = pm.GetActorsByType(PlayerManager.PlayerType.NPC);
		foreach(Actor a in list)
		{
			SetActorNameUI(a);
		}
		list = pm.GetActorsByType(PlayerManager.PlayerType.Monster);
		foreach(Actor a in list)
		{
			SetActorNameUI(a);
		}
		list = pm.GetActorsByType(PlayerManager.PlayerType.PET);
		foreach(Actor a in list)
		{
			SetActorNameUI(a);
		}

		m_btnLeaveFuBen.controlIsEnabled = true;
	}

	/// <summary>
	/// A talk already open with the same NPC is kept as it is. A talk with another NPC is
	/// destroyed, and all other windows are closed, before a new talk runs.
	/// </summary>
	private void CreateNpcTalk(Actor npc, string src)
	{
		if(m_npcTalk != null)
		{
			if(m_npcTalk.m_npc != npc)
			{
				Destroy(m_npcTalk.gameObject);
				m_npcTalk = null;
			}
			else
			{
				return;
			}
		}
		Globals.Instance.GUIManagerMobile.CloseAll();

		m_npcTalk = Instantiate(m_npcTalkPrefab) as NpcTalkMobile;
		m_npcTalk.Run(npc, src);
	}

	/// <summary>
	/// Candidates are all accepted quests, the available quests whose needed level the player has
	/// reached, and all finished quests. After sorting by GetCmpValue ascending, the first one is
	/// returned; with no candidates it returns null.
	/// </summary>
	private QuestInfo GetFirstQuest()
	{
		PlayerPropertyMain ppm = Globals.PPM;
		List<QuestInfo> qs = new List<QuestInfo>();

		// first: accepted quest
		qs.AddRange(ppm.m_acceptedQuests);

		// second: un-accepted quest
		List<QuestInfo> tempqs = new List<QuestInfo>();
		for(int i = 0; i < ppm.m_canAcceptQuests.Count; ++i)
		{
			if(ppm.m_parentPro.m_level >= ppm.m_canAcceptQuests[i].questData.m_needLevel)
			{
				tempqs.Add(ppm.m_canAcceptQuests[i]);
			}
		}
		qs.AddRange(tempqs);
		
		// third: finished quest
		qs.AddRange(ppm.m_finishedQuests);

		if(qs.Count > 0)
		{
			// List.Sort is not stable, so quests with equal comparison values may come out in any
			// order rather than in the order they were added.
			qs.Sort(delegate(QuestInfo q1, QuestInfo q2) {
				int gcv1 = q1.GetCmpValue();
				int gcv2 = q2.GetCmpValue();
				return gcv1 - gcv2;
			});

			QuestInfo get = qs[0];
			return get;
		}

		return null;
	}

	/// <summary>
	/// Hides the guide effect, then acts on the same quest the HUD icon shows. With no quest it
	/// opens the quest window.
	/// </summary>
	private void OnTraceBtn(IUIObject o)
	{
		ShowYJRWTeXiao(false);
		QuestInfo questInfo = GetFirstQuest();
		if(questInfo == null)
		{
			Globals.Instance.GUIManagerMobile.Create_Quest();
		}
		else
		{
			SD.QuestState state = questInfo.GetState();
			// The branch order matters. An accepted elite quest opens its elite instance before
			// the interaction check. An interaction quest that is not merely available goes to its
			// finishing NPC even while it is still accepted.
			if(questInfo.IsJinYing() && (int)state == (int)SD.QuestState.QUEST_ACCEPT)
			{
				StageData sd = Globals.Instance.StageTable.GetStage(questInfo.questData.m_sceneID);
				Globals.Instance.GUIManagerMobile.Create_JingYingFuBen(sd.m_linkTown, sd.m_id, true);
			}
			else if(questInfo.questData.m_type == TaskType.TaskType_Interaction &&
				state != SD.QuestState.QUEST_CAN_ACCEPT)
			{
				questInfo.ClickHyperLink_FinNPC();
			}
			else if(state == SD.QuestState.QUEST_CAN_ACCEPT)
			{
				questInfo.ClickHyperLink_GetNPC();
			}
			else if((int)state == (int)SD.QuestState.QUEST_ACCEPT)
			{
				questInfo.ClickHyperLink_Scene();
			}
			else if(state == SD.QuestState.QUEST_COMPLETE)
			{
				questInfo.ClickHyperLink_FinNPC();
			}
		}
	}

	/// <summary>
	/// An open auto-battle window just gets the new info. Otherwise the info is stored in the
	/// static field before cloning, so the new window can read it.
	/// </summary>
	private void OnAutoBattle(object[] objs)
	{
		S2C_AutoBattleInfo lvupInfo = (S2C_AutoBattleInfo)objs[0];
		if(m_autoBattleRun != null)
		{
			m_autoBattleRun.SetBattleInfo(lvupInfo);
		}
		else
		{
			AutoBattleRunMobile.m_battleInfo = lvupInfo;
			m_autoBattleRun = Instantiate(m_autoBattleRunPrefab) as AutoBattleRunMobile;
		}
	}

	/// <summary>
	/// The label is told to end by zeroing its timer, but its map entry stays until the next clear.
	/// </summary>
	private void OnActorDestroy(object[] objs)
	{
		Actor actor = (Actor)objs[0];
		UI3DItem ui;
		m_nameUI.TryGetValue(actor, out ui);
		if(ui != null)
		{
			ui.m_timer = 0;
		}
	}

	/// <summary>
	/// The rest window is hidden, not destroyed, so OnRestStart can reuse it.
	/// </summary>
	private void OnRestStop(object[] objs)
	{
		Debug.Log("rest stop");
		if(m_rest != null)
		{
			MWGUITools.HideGameObject(m_rest.gameObject);
		}
	}

	/// <summary>
	/// Ignored during battle record playback. The window is created once under the Globals object,
	/// then shown again and given the current and total times on each start.
	/// </summary>
	private void OnRestStart(object[] objs)
	{
		if(BattleRecord.m_isPlaying)
		{
			return;
		}
		int currentTime = (int)objs[0];
		int totalTime = (int)objs[1];
		if(m_rest == null)
		{
			m_rest = Instantiate(m_restPrefab) as UI_Rest;
			m_rest.transform.parent = Globals.Instance.transform;
		}
		MWGUITools.ShowGameObject(m_rest.gameObject, MWGUIManagerMobile.m_guiz_Rest);
		m_rest.UpdateData(currentTime, totalTime);
	}

	/// <summary>
	/// Sets the private-message target first, then adds the logged messages in the order they came.
	/// </summary>
	private void OnOpenPMDiag(object[] objs)
	{
		int targetUid = (int)objs[0];
		List<ChatMsg> chatMsgs = (List<ChatMsg>)objs[1];
		LocalLogic.m_socialInfo.m_pmManager.InitUid(targetUid);
		foreach(ChatMsg msg in chatMsgs)
		{
			LocalLogic.m_socialInfo.m_pmManager.AddPM(msg);
		}
	}

	/// <summary>
	/// Private messages go to the PM manager and to the social window if it is open. World messages
	/// update the chat ticker, and while the chat window is closed they are stored in the static
	/// lists; a message whose id equals the player's army id goes to the army list, otherwise to
	/// the world list.
	/// </summary>
	private void OnChatMessage(object[] objs)
	{
		ChatMsg msg = (ChatMsg)objs[0];
		if(msg.type == ChatType.ToSingle)
		{
			PMData data = LocalLogic.m_socialInfo.m_pmManager.AddPM(msg);
			UI_Social social = Globals.Instance.GUIManagerMobile.GetUI<UI_Social>("UI_Social");
			if(social != null)
			{
				social.AddPM(data);
			}
		}
		else if(msg.type == ChatType.World)
		{
			SetChat(msg);
			if(Globals.Instance.GUIManagerMobile.GetUI<UI_Chat>("UI_Chat") == null) {
				UI_Chat.m_chatAll.Add(msg);
				if(msg.id == Globals.PPM.m_armyID) {
					UI_Chat.m_chatArmy.Add(msg);
				}
				else {
					UI_Chat.m_chatWorld.Add(msg);
				}
			}
		}
		else if(msg.type == ChatType.Broadcast)
		{
			bool fmt;
			string src;
			string str;
			Globals.Instance.BroadCastTable.GetFormatMessage(msg.msg, out fmt, out src, out str);
			if(!fmt) {
				Globals.Instance.GUIManagerMobile.ShowBroadcast(str);
			}
			// Whether or not it was shown as a broadcast, the message is rewritten to the table's
			// source text, retyped as an announcement and always stored, even while the chat
			// window is open.
			msg.msg = src;
			msg.type = ChatType.Announcement;
			UI_Chat.m_chatAll.Add(msg);
			UI_Chat.m_chatWorld.Add(msg);
		}
	}

	private void SetChat(ChatMsg msg)
	{
		m_chatText.Text = string.Format("{0}{1}：{2}", GUIColors.C16, msg.fromUsername, msg.msg);
	}

	/// <summary>
	/// Only ret 0 shows a confirmation box, chosen by the social type. Any other ret is only
	/// logged.
	/// </summary>
	private void OnSocialEvent(object[] objs)
	{
		int ret = (int)objs[0];
		SocialType type = (SocialType)(int)objs[1];
		Socialist socialist = (Socialist)objs[2];
		if(ret == 0)
		{
			if(type ==  SocialType.PeopleReqFriend)
			{
				Globals.Instance.GUIManagerMobile.ShowMessageBox(MultiLang.Format("`c1`你已关注了{0}{1}`c1`。", GUIColors.C2, socialist.name), MessageBoxMobile.ButtonType.OK);
			}
			else if(type == SocialType.PeopleReqUnfriend)
			{
				Globals.Instance.GUIManagerMobile.ShowMessageBox(MultiLang.Format("`c1`你已取消对{0}{1}`c1`的关注。", GUIColors.C2, socialist.name), MessageBoxMobile.ButtonType.OK);
			}
			else if(type == SocialType.PeopleReqBlock)
			{
				Globals.Instance.GUIManagerMobile.ShowMessageBox(MultiLang.Format("`c1`你已屏蔽{0}{1}`c1`。", GUIColors.C2, socialist.name), MessageBoxMobile.ButtonType.OK);
			}
			else if(type == SocialType.PeopleReqFlower)
			{
				Globals.Instance.GUIManagerMobile.ShowMessageBox(MultiLang.Format("`c1`成功赠送鲜花给{0}{1}`c1`。", GUIColors.C2, socialist.name), MessageBoxMobile.ButtonType.OK);
			}
			else
			{
				Debug.LogError("unknown social event type: " + type);
			}
		}
		else
		{
			Debug.Log("social ret err: " + ret);
		}
	}

	/// <summary>
	/// An item showcase is turned into a world chat message carrying an item link. It is added to
	/// an open chat window directly, or shown on the ticker and stored for later.
	/// </summary>
	private void OnShowItem(object[] objs)
	{
		S2C_ShowItem si = (S2C_ShowItem)objs[0];
		ItemData item = Globals.Instance.ItemTable.GetItem(si.itemID);
		ChatMsg cm = new ChatMsg();
		cm.fromUid = si.fromUid;
		cm.fromUsername = si.fromUserName;
		cm.id = 1;
		string color = MWGUIStringUtility.GetColorByItemQuality(item.m_quality);
		// The link markup is the quality colour followed by
		// <#(item:itemID,bEquip,equipIndex)itemName>.
		cm.msg = string.Format("{0}<#(item:{1},{2},{3}){4}>", color, si.itemID, si.bEquip,
			si.equipIndex, item.m_name);
		cm.type = ChatType.World;
		UI_Chat chat = Globals.Instance.GUIManagerMobile.GetUI<UI_Chat>("UI_Chat");
		if(chat == null)
		{
			SetChat(cm);
			UI_Chat.m_chatAll.Add(cm);
			UI_Chat.m_chatWorld.Add(cm);
		}
		else
		{
			chat.AddChatMsg(cm);
		}
	}

	private void OnEnterBossScene(object[] args)
	{
	}

	/// <summary>
	/// Any boss UI left from the last scene is destroyed. In a boss scene a new one is created, the
	/// top bar is hidden and the leave button is lowered by 74 units. Elsewhere the leave button
	/// goes back to its Awake spot, and the top bar shows only in towns.
	/// </summary>
	private void OnSceneChanged(object[] args)
	{
		if(m_boss != null) {
			Destroy(m_boss.gameObject);
		}

		if(SceneManager.isBossScene(Globals.Instance.SceneManager.SceneID)) {
			m_boss = Instantiate(m_bossUiPrefab) as UI_Boss;
			m_boss.transform.parent = transform;
			m_boss.transform.localPosition = Vector3.zero;
			(m_topbar as TopBarMobile).gameObject.SetActiveRecursively(false);
			m_btnLeaveFuBen.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x -
				m_btnLeaveFuBen.width * 0.5f, MWGUIManagerMobile.ScreenHalfSize.y - m_btnLeaveFuBen.height * 0.5f - 74);
		}
		else {
			m_btnLeaveFuBen.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x -
				m_btnLeaveFuBen.width * 0.5f, MWGUIManagerMobile.ScreenHalfSize.y - m_btnLeaveFuBen.height * 0.5f);
			(m_topbar as TopBarMobile).gameObject.SetActiveRecursively(SceneManager.isTown(Globals.Instance.SceneManager.SceneID));
		}

		// The guide effect is requested only in towns; ShowYJRWTeXiao then applies its own
		// game-state and level checks.
		if(SceneManager.isTown(Globals.Instance.SceneManager.SceneID))
		{
			ShowYJRWTeXiao(true);
		}
		else
		{
			ShowYJRWTeXiao(false);
		}
	}

	/// <summary>
	/// Only one army battle window exists at a time; the previous one is destroyed before the new
	/// one is parented under the HUD at its origin.
	/// </summary>
	public UI_JunTuanZhan Create_JunTuanZhan()
	{
		if(m_junTuanZhan != null) {
			Destroy(m_junTuanZhan.gameObject);
		}

		m_junTuanZhan = Instantiate(m_junTuanZhanPrefab) as UI_JunTuanZhan;
		m_junTuanZhan.transform.parent = transform;
		m_junTuanZhan.transform.localPosition = Vector3.zero;
		return m_junTuanZhan;
	}

	/// <summary>
	/// The window is returned without a parent or position, so the caller places it.
	/// </summary>
	public UnlockMobile CreateUnlockWindow()
	{
		UnlockMobile win = Instantiate(m_unlockPrefab) as UnlockMobile;
		return win;
	}

	/// <summary>
	/// A coroutine, so it does nothing until the caller starts it. Lock types shown on the dock
	/// play a fly-in and a burst effect before their lessons start; other types start their lessons
	/// at once.
	/// </summary>
	public IEnumerator StartNewUnlock(UILockType locktype, Vector3 effectStartPoint)
	{
		Debug.Log("start new unlock: " + locktype.ToString());
		// The lock type is searched first in the dock's main list and then in its second list; -1
		// from both means it has no dock slot.
		int idx = Array.IndexOf(Dock.m_locktypes, (int)locktype);
		if(idx == -1) {
			idx = Array.IndexOf(Dock.m_locktypesV, (int)locktype);
		}

		if(idx == -1) {
			CheckStartUnlockLesson((UILockType)locktype);
			yield break;
		}

		// The dock is closed first, so the effect lands on its closed position, 60 left and 80 up
		// from the dock.
		Dock.CloseDock();
		UI3DItemData data = new UI3DItemData() {
			m_prefab = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "Unlock0", false),
			m_duration = -1,
			m_zOffset = -MWGUIManagerMobile.m_guiz_3DUI + 10
		};
		Vector3 targetPos = Dock.transform.position + new Vector3(-60, 80, 0);
		UI3DItemEffector_SSPositionFromTo eff = new UI3DItemEffector_SSPositionFromTo(
			new Vector2(effectStartPoint.x, effectStartPoint.y),
			new Vector2(targetPos.x, targetPos.y),
			0.5f, 0, EZAnimation.EASING_TYPE.BounceEaseOut);
		Globals.Instance.GUIManagerMobile.Create3DUI(data, null, eff);

		// Waits 0.5 seconds, matching the fly-in time, before the second effect starts.
		float timer = 0.5f;
		while(timer > 0)
		{
			timer -= Time.deltaTime;
			yield return null;
		}

		// The second effect stays at the target, is parented to the dock and lasts 2 seconds, but
		// only half a second is waited before the lessons start.
		data = new UI3DItemData() {
			m_prefab = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "Unlock1", false),
			m_duration = 2,
		};
		eff = new UI3DItemEffector_SSPositionFromTo(
			new Vector2(targetPos.x, targetPos.y),
			new Vector2(targetPos.x, targetPos.y), 0.5f, 0, EZAnimation.EASING_TYPE.BounceEaseOut);
		Globals.Instance.GUIManagerMobile.Create3DUI(data, Dock.gameObject, eff);
		timer = 0.5f;
		while(timer > 0)
		{
			timer -= Time.deltaTime;
			yield return null;
		}


		CheckStartUnlockLesson((UILockType)locktype);
	}

	/// <summary>
	/// Starts every lesson tied to this unlock type; an empty list starts none.
	/// </summary>
	private void CheckStartUnlockLesson(UILockType t)
	{
		List<LessonData> dd = Globals.Instance.LessonTable.FindLessonByUnlockType(t);
		foreach(LessonData d in dd)
		{
			Globals.Instance.LessonManager.StartLesson(d.m_lessonType, -1);
		}
	}

	/// <summary>
	/// An open dock hides the chat and bars, and a closed dock shows them again.
	/// </summary>
	private void OnDockOpenClose(object[] objs)
	{
		bool opened = (bool)objs[0];
		StartCoroutine(DoMoveChatEnhance(!opened));
	}

	/// <summary>
	/// Slides the chat panel and both bars together over 0.3 seconds. They move between 50 above
	/// the bottom edge when shown and 120 below it when hidden, a drop of 170 units.
	/// </summary>
	private IEnumerator DoMoveChatEnhance(bool show)
	{
		Vector3 chatTarget = Vector3.zero, enhanceTarget = Vector3.zero, pvpTarget = Vector3.zero;
		if(show)
		{
			chatTarget.Set(-MWGUIManagerMobile.ScreenHalfSize.x, -MWGUIManagerMobile.ScreenHalfSize.y + 50, 0);
			enhanceTarget.Set(-MWGUIManagerMobile.ScreenHalfSize.x + 411,
				-MWGUIManagerMobile.ScreenHalfSize.y + 50, 0);
			pvpTarget.Set(-MWGUIManagerMobile.ScreenHalfSize.x + 631,
				-MWGUIManagerMobile.ScreenHalfSize.y + 50, 0);
		}
		else
		{
			chatTarget.Set(-MWGUIManagerMobile.ScreenHalfSize.x, -MWGUIManagerMobile.ScreenHalfSize.y - 120, 0);
			enhanceTarget.Set(-MWGUIManagerMobile.ScreenHalfSize.x + 411,
				-MWGUIManagerMobile.ScreenHalfSize.y - 120, 0);
			pvpTarget.Set(-MWGUIManagerMobile.ScreenHalfSize.x + 631,
				-MWGUIManagerMobile.ScreenHalfSize.y - 120, 0);
		}
		IEnumerator e1 = GUIHelpers.
			EaseObjFromTo(m_tChat, EZAnimation.EASING_TYPE.SineEaseInOut,
			m_tChat.localPosition, chatTarget, 0.3f);
		IEnumerator e2 = GUIHelpers.
			EaseObjFromTo(m_enhanceBar.transform, EZAnimation.EASING_TYPE.SineEaseInOut,
			m_enhanceBar.transform.localPosition, enhanceTarget, 0.3f);
		IEnumerator e3 = GUIHelpers.
			EaseObjFromTo(m_pvpBar.transform, EZAnimation.EASING_TYPE.SineEaseInOut,
			m_pvpBar.transform.localPosition, pvpTarget, 0.3f);
		bool b1 = true, b2 = true, b3 = true;
		// The three easing enumerators are advanced by hand in step, one frame each, until every
		// one has finished; one that ends early is just no longer advanced.
		while(b1 || b2 || b3) {
			if(b1 && !e1.MoveNext()) {
				b1 = false;
			}
			if(b2 && !e2.MoveNext()) {
				b2 = false;
			}
			if(b3 && !e3.MoveNext()) {
				b3 = false;
			}
			yield return null;
		}
	}

	/// <summary>
	/// The type code picks the message template. value fills the first number slot, and the reward
	/// list is formatted into text. The fourth argument is optional and is read only when present.
	/// </summary>
	private void OnDailyRewardReturn(object[] objs)
	{
		int type = (int)objs[0];
		int value = (int)objs[1];
		List<Reward> rewards = (List<Reward>)objs[2];
		string actString = string.Empty;
		if(objs.Length >= 4) {
			actString = (string)objs[3];
		}
		switch(type)
		{
			case 1008:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`你目前等级`c4`{0}`c1`级，每日上线获得奖励{1}`c1`。",
					value, rstr), MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 1000:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`你在竞技场中排名第`c4`{0}`c1`名，本次获得奖励{1}`c1`。",
					value, rstr), MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 2002:
			case 2003:
			case 2004:
			case 2005:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`你在BOSS战中表现英勇，排名第`c4`{0}`c1`名，获得奖励`c4`{1}`c1`。",
					value, rstr), MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 1009:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`这是你第{0}天登录游戏，你今天的奖励是{1}。",
					value, rstr), MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 1010:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				// Online time in seconds is turned into whole minutes by integer division, so 150
				// seconds gives 2. Anything under 60 gives 0 and drops the next-reward clause.
				int waitMinuts = Globals.Instance.ActivityTable.GetOnlineTime(value) / 60;
				string str = MultiLang.Format("`c1`你这次的在线奖励是{0}`c1`", rstr);
				if(waitMinuts > 0)
				{
					str += MultiLang.Format("，下一次在线奖励可在{0}分钟之后领取", waitMinuts);
				}
				str += "。";
				Globals.Instance.GUIManagerMobile.ShowMessageBox(str, MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 1017:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				int waitMinuts = Globals.Instance.ActivityTable.GetOnlineTime(value) / 60;
				string str = MultiLang.Format("`c1`你的公会奖励是{0}", rstr);
				str += "。";
				Globals.Instance.GUIManagerMobile.ShowMessageBox(str, MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 3001:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All, null, string.Empty);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`激活码兑换成功，获得奖励{0}`c1`。",
					rstr), MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 1022:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`恭喜你首次充值成功，获得奖励{0}`c1`。",
					rstr), MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 1025:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				string levelStr = string.Empty;
				// Values 0 to 4 each pick a fixed tier label, and any other value leaves the label
				// empty. The template places the label before the reward text.
				switch (value)
				{
					case 0:
						levelStr = "特等奖";
						break;
					case 1:
						levelStr = "一等奖";
						break;
					case 2:
						levelStr = "二等奖";
						break;
					case 3:
						levelStr = "三等奖";
						break;
					case 4:
						levelStr = "普通奖";
						break;
					default:
						break;
				}
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`恭喜你，你抽中`c9`{1}`c1`，获得了{0}银币的奖励！",
					rstr, levelStr), MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 1024:
			{
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`本次获得体力奖励`c5`{0}`c1`,每天12点30与18点30,皆可获得体力奖励", rstr), MessageBoxMobile.ButtonType.OK);
				break;
			}
			// These two types are accepted but show no message.
			case 1020:
			case 1021:
			{
				break;
			}
			case 1028:
			{
				string str = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`获得新手奖励`c5`{0}", str), MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 1032:
			{
				int sceneState = value;
				DualSceneData sceneConfig = Globals.Instance.DualSceneTable.GetData(sceneState);
				string rewardString = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`恭喜您称霸{0}，获得了`c5`{1}",
					sceneConfig.m_name, rewardString), MessageBoxMobile.ButtonType.OK);
				break;
			}
			case 1033:
			{
				// value packs two things: value / 2 is the state and an even value means received.
				// For example, 7 gives state 3, not received, and 6 gives state 3, received.
				int godState = value / 2;
				bool recieved = (value % 2) == 0;
				string rstr = MWGUIStringUtility.FormatRewardString(rewards,
					MWGUIStringUtility.RewardFormater_All);
				string godrw = MWGUIStringUtility.GetGodRewardByState(godState, recieved);
				Globals.Instance.GUIManagerMobile.ShowMessageBox(
					MultiLang.Format("`c1`您在{0}，获得了`c5`{1}",
					godrw, rstr), MessageBoxMobile.ButtonType.OK);
				break;
			}
			default:
			{
				// This branch fills its template with actString, so it relies on the optional
				// fourth argument. Other unknown types are only logged.
				if(type >= 19001 && type <= 19001)
				{
					string rstr = MWGUIStringUtility.FormatRewardString(rewards,
						MWGUIStringUtility.RewardFormater_All);
					Globals.Instance.GUIManagerMobile.ShowMessageBox(
						MultiLang.Format("`c1`您参与了`c5`{0}`c1`,获得了{1}",
						actString, rstr), MessageBoxMobile.ButtonType.OK);
				}
				else
				{
					Debug.LogError("Unimplement");
				}
				break;
			}
		}
	}

	/// <summary>
	/// A quest list refresh shows the guide effect again, subject to its town and level checks, and
	/// re-picks the tracked quest icon.
	/// </summary>
	private void OnQuesetRefresh(object[] args)
	{
		ShowYJRWTeXiao(true);
		SetNPCHeadIcon();
	}

	/// <summary>
	/// All new mails are added before one Reposition call, so the list is laid out once per batch.
	/// </summary>
	private void OnMail(object[] objs)
	{
		List<Message> mails = (List<Message>)objs[0];
		foreach(Message mail in mails)
		{
			m_mailBox.AddMail(mail);
		}
		m_mailBox.Reposition();
	}

	/// <summary>
	/// Drops per-session state: the label cache, the top bar and dock, and the static chat buffers.
	/// The rest window is destroyed, and once Unity destroys it the reference compares equal to
	/// null, so the next rest start makes a new one.
	/// </summary>
	private void OnSystemReset(object[] args)
	{
		m_nameUI.Clear();
		m_topbar.Reset();
		m_dock.Reset();
		UI_Chat.m_chatAll.Clear();
		UI_Chat.m_chatArmy.Clear();
		UI_Chat.m_chatWorld.Clear();
		if(m_rest != null) {
			Destroy(m_rest.gameObject);
		}
	}

	/// <summary>
	/// The guide effect shows only when asked, in town, and while the player is at level 10 or
	/// below. Every other call hides it.
	/// </summary>
	private void ShowYJRWTeXiao(bool show)
	{
		if(show && LocalLogic.m_gameState == LocalLogic.GameState.GAME_IN_TOWN &&
			Globals.PPM.m_parentPro.m_level <= 10)
		{
			MWGUITools.Show(m_TeXiaoZDRWTX);
		}
		else
		{
			MWGUITools.Hide(m_TeXiaoZDRWTX);
		}
	}
}
