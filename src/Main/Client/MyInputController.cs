using UnityEngine;
using ixtador;

[AddComponentMenu("M/My Input Controller")]
public class MyInputController : MonoBehaviour {

	#region Properties

	/// <summary>
	/// World-space movement vector computed in the last Update. Its y is always 0. It is not
	/// normalized: holding two axes at full value gives a length of about 1.41, and no input gives
	/// Vector3.zero.
	/// </summary>
	public Vector3 Direction
	{
		get
		{
			return m_direction;
		}
	}

	/// <summary>
	/// True while LeftShift was held when Update last ran. It lags key changes by at most one
	/// frame.
	/// </summary>
	public bool IsFastMove
	{
		get
		{
			return m_shift;
		}
	}
	#endregion
	
	#region Unity Lifecycle

	/// <summary>
	/// Loads the locally stored scene, character and weapon names from PlayerPrefs. Field
	/// initializers run before Awake, so the values assigned below act as the fallbacks when a key
	/// is absent.
	/// </summary>
	private void Awake()
    {
        // The flag is static and so is shared across every instance. Each instance that wakes
        // resets it to false, whatever another instance set earlier.
        m_isDanJiMode = false;
		sSceneName = PlayerPrefs.GetString ("LocalSceneName", sSceneName);
		m_localChar = PlayerPrefs.GetString ("LocalCharName", m_localChar);
		m_leftWeapon = PlayerPrefs.GetString ("LocalLeftWeapon", m_leftWeapon);
		m_rightWeapon = PlayerPrefs.GetString ("LocalRightWeapon", m_rightWeapon);
		// Any stored non-zero integer counts as visible. A missing key reads as 0, which gives
		// false.
		m_visible = PlayerPrefs.GetInt ("debug.visible", 0) != 0;

	}
	
	
	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		// Needs a camera tagged MainCamera in the scene. Without one, Camera.main is null and this
		// line throws every frame.
		Transform cameraTransform = Camera.main.transform;

		// Raw axes skip Unity's input smoothing, so keyboard input jumps straight between -1, 0
		// and 1.
		float v = Input.GetAxisRaw("Vertical");
		float h = Input.GetAxisRaw("Horizontal");
		
		// fast move.
		m_shift = Input.GetKey(KeyCode.LeftShift);
		
		// The camera's forward is flattened onto the ground plane and renormalized, so a
		// downward-tilted camera still yields full-speed horizontal movement. If the camera looks
		// straight down, flattening leaves a zero vector. Unity's normalized then returns zero,
		// and only the Horizontal axis has no effect because right is also zero.
		Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
		forward.y = 0;
		forward = forward.normalized;
		// Rotates the flattened forward 90 degrees about the vertical axis to get the camera's
		// right. For a camera facing +Z, forward (0,0,1) gives right (1,0,0). For a camera facing
		// +X, forward (1,0,0) gives right (0,0,-1).
		Vector3 right = new Vector3(forward.z, 0f, -forward.x);
		
		// Worked example: with the camera facing +Z, h = 1 and v = 1, the result is (1,0,1), with
		// a magnitude of about 1.41. Callers that need a unit direction must normalize it
		// themselves.
		m_direction = h * right + v * forward;
	}
	
	private void OnGUI()
	{
	}
	#endregion
	
	#region Implementation

	/// <summary>
	/// Draws one immediate-mode button for the given command and sends the matching network request
	/// on the frame it is clicked. GUI.Button only works during OnGUI, so this must be called from
	/// there. Each call handles exactly one command, and an id the switch does not list draws
	/// nothing.
	/// </summary>
	private void DoRgihtTest(DebugCmd cmd, int id)
	{
		// Buttons are 120x40 and pinned to the right edge, stacked upward by id. For example, id 0
		// puts its top edge 120 pixels above the bottom of the screen, id 1 puts it at 160, and id
		// 2 at 200.
		int dis = (id + 3) * 40;
		switch (cmd) {
		case DebugCmd.ResetAll:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "Reset All")) {
					NetSender.Instance.SendGMResetAll ();
				}	
		} break;

		case DebugCmd.FinishQuest:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "finish Quest")) {
					Actor plyaer = Globals.Instance.PlayerManager.GetMainPlayer ();
					// Sends one completion request per quest currently in progress. Local quest
					// state is only read here, so clicking again before it changes resends the
					// same requests.
					foreach (QuestInfo qi in plyaer.m_Property.m_mainPro.m_Quests.Values)
						{
							if (qi.GetState() == SD.QuestState.QUEST_IN_PROGRESS)
							{
								NetSender.Instance.SendGMCompleteQuest(qi.questData.m_id);
							}
						}
				}
		} break;
			
		case DebugCmd.LeaveFuBen:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "leave Fuben")) {
					NetSender.Instance.SendReturnTown();
				}
		} break;
			
		case DebugCmd.EquipOn:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "equip on")) {
					Actor player = Globals.Instance.PlayerManager.GetMainPlayer ();
					PlayerPropertyMain pro = player.m_Property.m_mainPro;
					// Scans the bag in dictionary enumeration order and equips only the first
					// equippable item found; the break stops the loop after one request. The bag
					// key identifies the item to the server. The slot type is read from the
					// current equip entry at the item's equip index.
					var iter = pro.m_bags.GetEnumerator ();
					while (iter.MoveNext ()) {
						ItemSlotInfo item = iter.Current.Value;
						if (item.itemData.IsEquip ()) {
							Debug.Log ("equip index:" + item.m_equipIndex);
							// Indexes m_equips by the item's own equip index. An item whose index
							// has no entry there will throw.
							int index = pro.m_equips [item.m_equipIndex].m_data.m_type;
							NetSender.Instance.SendChangeEquip (true, index, iter.Current.Key);
							break;
						}
					}
				}	
		} break;

		case DebugCmd.EquipOff:
           	{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "equip off")) {
					Actor player = Globals.Instance.PlayerManager.GetMainPlayer ();
					PlayerPropertyMain pro = player.m_Property.m_mainPro;
					// Unequips every slot whose stored id is positive. The slot index is passed
					// directly, and -1 is the item argument for an unequip.
					for (int i = 0; i < pro.m_equipSlots.Length; ++i) {
						int iid = (int)pro.m_equipSlots [i];
						if (iid > 0) {
							NetSender.Instance.SendChangeEquip (false, i, -1);
						}
					}
				}
			} break;

		case DebugCmd.HirePet:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "hire pet")) {
					Actor player = Globals.Instance.PlayerManager.GetMainPlayer ();
					PlayerPropertyMain pro = player.m_Property.m_mainPro;
					// Hires only the first pet reported as released, found in dictionary
					// enumeration order.
					var iter = pro.m_pets.GetEnumerator ();
					while (iter.MoveNext ()) {
						PetInfo pi = iter.Current.Value;
						if (pi.isInReleased ()) {
							NetSender.Instance.SendHirePet (iter.Current.Key, 30001);
							break;
						}
					}
				}
			}break;

		case DebugCmd.GetReleasedPet:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "get pet")) {
					NetSender.Instance.SendGetReleasedPet();
				}
			} break;

		case DebugCmd.BattlePet:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "battle pet")) {
					Actor player = Globals.Instance.PlayerManager.GetMainPlayer ();
					PlayerPropertyMain pro = player.m_Property.m_mainPro;
					// Picks the first pet that is neither released nor already in battle.
					// ReleasePet below uses the same test, so both commands act on the same pet
					// while its state is unchanged.
					var iter = pro.m_pets.GetEnumerator ();
					while (iter.MoveNext ()) {
						PetInfo pi = iter.Current.Value;
						if (!pi.isInReleased () && !pi.isInBattle()) {
							NetSender.Instance.SendSetBattlePet(iter.Current.Key);
							break;
						}
					}
				}
			} break;

		case DebugCmd.ReleasePet:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "release pet")) {
					Actor player = Globals.Instance.PlayerManager.GetMainPlayer ();
					PlayerPropertyMain pro = player.m_Property.m_mainPro;
					var iter = pro.m_pets.GetEnumerator ();
					while (iter.MoveNext ()) {
						PetInfo pi = iter.Current.Value;
						if (!pi.isInReleased () && !pi.isInBattle()) {
							NetSender.Instance.SendReleasePet(iter.Current.Key);
							break;
						}
					}
				}
			
		} break;

		case DebugCmd.GetPVP:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "getPVP")) {
					NetSender.Instance.SendGetPvpInfo();
				}
			
		} break;

		case DebugCmd.StartPVP:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "startPVP")) {
					NetSender.Instance.SendPvpBattle(1);
				}	
			} break;

		case DebugCmd.GetTopPVP:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "TopPVP")) {
					NetSender.Instance.SendGetPvpTopInfo(0);
				}
			} break;

		case DebugCmd.PVPCD:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "PVPCD")) {
					NetSender.Instance.SendClearPvpCoolDown();
				}
			} break;

		case DebugCmd.RankReward:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "RankReward")) {
					NetSender.Instance.SendGetRankReward();
				}

			
		} break;

		case DebugCmd.UnlockAll:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "UnlockAll")) {
					NetSender.Instance.SendGMUnlockAll();
				}
			} break;

		case DebugCmd.JumpDay:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "JumpDay")) {
					NetSender.Instance.SendGMPassDay();
				}
			
		} break;

		case DebugCmd.BossBattle:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "bossBattle")) {
					NetSender.Instance.SendEnterBossBattle(10500);
				}
			
		} break;

		case DebugCmd.Revive:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "Revive")) {
					NetSender.Instance.SendBossRevive(10500, false);
				}
			
		} break;
			case DebugCmd.SpRevive:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "SpRevive")) {
					NetSender.Instance.SendBossRevive(10500, true);
				}
			} break;

			case DebugCmd.Inspire:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "Inspire")) {
					NetSender.Instance.SendBossInspire(10500, false);
				}
			} break;

			case DebugCmd.SpInspire:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "SpInspire")) {
					NetSender.Instance.SendBossInspire(10500, true);
				}
			} break;

			case DebugCmd.DropQuest:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "DropQuest")) {
					Actor player = Globals.Instance.PlayerManager.GetMainPlayer ();
					PlayerPropertyMain pro = player.m_Property.m_mainPro;
					// Only reads through the keys and sends requests without modifying m_Quests.
					// Iterating the key collection here therefore stays valid.
					foreach (int qi in pro.m_Quests.Keys) {
						QuestInfo info = pro.m_Quests [qi];
						// Drops quests that are in progress and also quests that are complete.
						// Every other state is left alone.
						if (info.GetState () == SD.QuestState.QUEST_IN_PROGRESS ||
						    info.GetState () == SD.QuestState.QUEST_COMPLETE) {
							NetSender.Instance.SendDropQuest (info.questData.m_id);
						}

					}
				}
			} break;

		case DebugCmd.GetSecret:
		{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "GetSecret")) {
					NetSender.Instance.SendGetSecretShopInfo();
				}
			} break;
		case DebugCmd.BuySecret:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "BuySecret")) {
					NetSender.Instance.SendShopSecretBuy(30001, 52923);
				}
			} break;
		case DebugCmd.CoolSecret:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "CoolSecret")) {
					NetSender.Instance.SendShopSecretRefresh();
				}
			} break;

		case DebugCmd.ClearTalent:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "ClearTalent")) {
					NetSender.Instance.SendClearTalent();
				}
			} break;
		case DebugCmd.LearnTalent:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "LearnTalent")) {
					// Each click sends the next talent id from testV and advances test_cnt, so
					// successive clicks walk the array in order.
					NetSender.Instance.SendLearnTalent(testV[test_cnt++]);
				}
			} break;
		case DebugCmd.HoleInfo:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "HoleInfo")) {
					NetSender.Instance.SendGetHoleInfo();
				}
			} break;
		case DebugCmd.HoleDig:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "HoleDig")) {
					NetSender.Instance.SendDigStone(1);
				}
			} break;
		case DebugCmd.HoleAutoDig:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "AutoDig")) {
					NetSender.Instance.SendAutoDigStone();
				}
			} break;
		case DebugCmd.StoneBagExtend:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "stoneExtend")) {
					NetSender.Instance.SendextendStoneBag(15);
				}
			} break;
		case DebugCmd.UseLadar:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "Ladar")) {
					NetSender.Instance.SendUseLadar();
				}
			} break;
		case DebugCmd.PickAll:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "PickAll")) {
					NetSender.Instance.SendPickupStone(-1);
				}
			} break;

		case DebugCmd.SellAll:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "SellAll")) {
					NetSender.Instance.SendSellStone(-1);
				}
			} break;
		case DebugCmd.EatAll:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "EatAll")) {
					NetSender.Instance.SendAutoEat();
				}
			} break;
		case DebugCmd.EatStone:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "EatStone")) {
					NetSender.Instance.SendEatStone(0,1,0,0);
				}
			} break;

		case DebugCmd.EquipStone:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "EquipStone")) {
					NetSender.Instance.SendMoveStone(0,1,0,100013);
				}
			} break;

		case DebugCmd.GetFoster:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "GetFoster")) {
					NetSender.Instance.SendUseDaily(1009);
				}
			} break;
		case DebugCmd.AcceptFoster:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "AccpetFoster")) {
					NetSender.Instance.SendUseDaily(1010);
				}
			} break;

		case DebugCmd.UseRmbDrug:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "UseRmbDrug")) {
					// Sends a settings update containing a single entry, setting key 22 to 1. No
					// other settings are included in the dictionary.
					System.Collections.Generic.Dictionary<int, int> dic = new System.Collections.Generic.Dictionary<int, int> ();
					dic [22] = 1;
					NetSender.Instance.SendUpdateSetting (dic);
				}
			} break;

		case DebugCmd.GetDetail:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "GetDetail")) {
					// Sends the same day-pass request as the JumpDay command.
					NetSender.Instance.SendGMPassDay ();
				}
			} break;

		case DebugCmd.GetTower:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "GetTower")) {
					NetSender.Instance.SendGetTowerInfo ();
				}
			} break;
		case DebugCmd.StartTower:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "StartTower")) {
					NetSender.Instance.SendStartTowerBattle (false);
				}
			} break;

		case DebugCmd.ResetTower:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "ResetTower")) {
					NetSender.Instance.SendResetTower ();
				}
			} break;

		case DebugCmd.PveEnter:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "PveEnter")) {
					NetSender.Instance.SendTeamPveEnter (true);
				}
			} break;

		case DebugCmd.PveLeave:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "PveLeave")) {
					NetSender.Instance.SendTeamPveEnter (false);
				}
			} break;
		case DebugCmd.PveCreate:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "PveCreate")) {
					NetSender.Instance.SendTeamPveCreate (1);
				}
			} break;

		case DebugCmd.JoinRoom:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "JoinRoom")) {
					NetSender.Instance.SendTeamPveJoin (true, 100006);
				}
			} break;
		case DebugCmd.QuitRoom:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "QuitRoom")) {
					NetSender.Instance.SendTeamPveJoin (false, 100006);
				}
			} break;
		case DebugCmd.PveKick:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "PveKick")) {
					NetSender.Instance.SendTeamPveKick (100009);
				}
			} break;

		case DebugCmd.PveBattle:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "PveBattle")) {
					NetSender.Instance.SendTeamPveStartBattle();
				}
			} break;

				case DebugCmd.EliteInfo:
				{
					if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "EliteInfo")) {
					NetSender.Instance.SendGetEliteInfo();
					}
				} break;
				case DebugCmd.ResetElite:
				{
					if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "ResetElite")) {
					NetSender.Instance.SendResetEliteInfo();
					}
				} break;
		case DebugCmd.Adventure:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "Adventure")) {
					NetSender.Instance.SendAdventure(100, 101, 300001);
				}
			} break;
		case DebugCmd.AdventureCooldown:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "AdventureCooldown")) {
					NetSender.Instance.SendAdventureCooldown(0);
				}
			} break;

		case DebugCmd.AdventureRefresh:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "AdventureRefresh")) {
					NetSender.Instance.SendAdventureUpgrade(0, false);
				}
			} break;

		case DebugCmd.AdventureUpgrade:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "AdventureUpgrade")) {
					NetSender.Instance.SendVIPAdventureMap(AdventureType.ADVENTURE_VIP);
				}
			} break;

		case DebugCmd.JoinDance:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "GetDual")) {
					NetSender.Instance.SendGetDualInfo();
				}
			} break;
		case DebugCmd.LeaveDance:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "DualBattle")) {
					NetSender.Instance.SendDualBattle(3000013);
				}
			} break;
		case DebugCmd.SetCostume:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "DualClearCool")) {
					NetSender.Instance.SendDualClearCoolDown();
				}
			} break;
		case DebugCmd.RandomCostume:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "DualGoldRefresh")) {
					NetSender.Instance.SendDualGoldRefresh();
				}
			} break;
		case DebugCmd.DanceBattle:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "DualUpgrade")) {
					NetSender.Instance.SendDualUpgrade();
				}
			} break;
		case DebugCmd.RecoverHp:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "DualDown")) {
					NetSender.Instance.SendDualChallangeDown(2);
				}
			} break;
		case DebugCmd.RankInfo:
			{
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - dis, 120, 40), "TitleGet")) {
					NetSender.Instance.SendGetTitleInfo();
				}
			} break;
		}
	}

	/// <summary>
	/// Values are implicit, counting from 0 in declaration order. Inserting or reordering members
	/// shifts every later value, which matters anywhere these are stored or compared as integers.
	/// </summary>
	private enum DebugCmd
	{
		ResetAll,
		FinishQuest,
		LeaveFuBen,
		EquipOn,
		EquipOff,
		GetReleasedPet,
		HirePet,
		BattlePet,
		ReleasePet,
		GetPVP,
		StartPVP,
		GetTopPVP,
		PVPCD,
		RankReward,
		UnlockAll,
		JumpDay,
		BossBattle,
		Revive,
		SpRevive,
		Inspire,
		SpInspire,
		DropQuest,
		GetSecret,
		BuySecret,
		CoolSecret,
		ClearTalent,
		LearnTalent,
		HoleInfo,
		HoleDig,
		HoleAutoDig,
		StoneBagExtend,
		UseLadar,
		PickAll,
		SellAll,
		EatAll,
		EatStone,
		EquipStone,
		GetFoster,
		AcceptFoster,
		UseRmbDrug,
		GetDetail,
		GetTower,
		StartTower,
		ResetTower,
		PveEnter,
		PveLeave,
		PveCreate,
		JoinRoom,
		QuitRoom,
		PveKick,
		PveBattle,
		EliteInfo,
		ResetElite,
		Adventure,
		AdventureCooldown,
		AdventureRefresh,
		AdventureUpgrade,
		JoinDance,
		LeaveDance,
		SetCostume,
		RandomCostume,
		DanceBattle,
		RecoverHp,
		RankInfo,
	}

	#endregion

	#region Fields
    /// <summary>
    /// Position of the next entry of testV that LearnTalent sends. It only ever increases.
    /// </summary>
    int test_cnt = 0;
    /// <summary>
    /// Talent ids sent one per click by LearnTalent, with repeats in the order listed.
    /// </summary>
    int[] testV = { 32, 32, 33, 33, 33, 34, 34, 34, 34, 34, 38, 38, 38, 25, 25, 28 };
	private Vector3 m_direction;
	private bool m_shift;
	/// <summary>
	/// Static, so shared by every instance of this component. Awake resets it to false.
	/// </summary>
	public static bool m_isDanJiMode;
	/// <summary>
	/// Fallback scene name, used when PlayerPrefs has no LocalSceneName entry.
	/// </summary>
	private string sSceneName = "Stage004";
	private bool m_visible;

	/// <summary>
	/// Fallback character and weapon names, used when the matching PlayerPrefs keys are absent.
	/// </summary>
	private string m_localChar = "titan_titan01";
	private string m_leftWeapon = "TitanL01";
	private string m_rightWeapon = "TitanR01";

	/// <summary>
	/// A fixed short list of debug commands, in the order declared here.
	/// </summary>
	private DebugCmd[] cmds = { 
		DebugCmd.UnlockAll, DebugCmd.ResetAll, DebugCmd.LeaveFuBen};
	/// <summary>
	/// Rect arguments are x, y, width and height in screen pixels.
	/// </summary>
	private Rect windowRect = new Rect(50f, 50f, 200f, 100f);
	private string skillId = "1";
	#endregion
}
