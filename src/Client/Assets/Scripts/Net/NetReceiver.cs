/*
 * NetReceiver is the client's single receiver of decoded server messages. Each public handler
 * takes one reply or push message. It usually calls ReleaseWait for the request types that message
 * answers, then copies the payload into the main player's property objects (m_Property, m_mainPro,
 * or the shortcut Globals.PPM). Last, it announces the change so UI code can react. Announcements
 * go through the static EventManager.Publisher subclasses nested here, each grouping its events
 * under its Name ("net", "bag", "stone" and so on), or through literal EventManager.Notify names
 * such as "net:chat". Failures are turned into tips through FailTipPublisher with an SE.DES code
 * chosen per feature. The publishers are static and shared, while the singleton instance holds
 * only the two login flags.
 */
using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class NetReceiver
{
    /// <summary>
    /// Private so the static field below stays the only instance. The constructor reads no static
    /// state, so it does not matter that the publisher fields are initialised after it in textual
    /// order.
    /// </summary>
    private NetReceiver()
    {
    }

    /// <summary>
    /// Returns the same object as the public static field below; callers may use either.
    /// </summary>
    public static NetReceiver Instance
    {
        get
        {
            return instance;
        }
    }

    public static readonly NetReceiver instance = new NetReceiver();

    /// <summary>
    /// Publisher for general game events under the Name "net". Every method packs its arguments
    /// into an object array in parameter order, and subscribers read them back by position, so
    /// reordering parameters breaks listeners silently. Events with no payload pass an empty array
    /// rather than null.
    /// </summary>
    private class NetworkEventPublisher : EventManager.Publisher
    {
        public NetworkEventPublisher()
        {
        }

        public override string Name
        {
            get
            {
                return "net";
            }
        }

        /// <summary>
        /// Carries the raw server error code. SelfCommErrorReturn raises it for every common error,
        /// whether or not a wait was released for that code.
        /// </summary>
        public void NotifyError(int err)
        {
            Notify("error", new object[]
			{
				err
			});
        }

        /// <summary>
        /// Passes the whole quest reply, so listeners can read its result code themselves;
        /// SelfQuestReturn raises it for success and failure alike.
        /// </summary>
        public void NotifyQuestReturn(S2C_QuestReturn qr)
        {
            Notify("quest_return", new object[]
			{
				qr
			});
        }

        /// <summary>
        /// Payload order is quest id, then state. SelfGetQuestLists raises it once per quest,
        /// including once per finished quest with QUEST_DONE.
        /// </summary>
        public void NotifyQuestStateChange(int questId, SD.QuestState sd)
        {
            Notify("quest_state_change", new object[]
			{
				questId,
				sd
			});
        }

        /// <summary>
        /// Raised once after a whole quest list has been applied, so listeners can redraw once
        /// instead of per quest.
        /// </summary>
        public void NotifyQuestRefresh()
        {
            Notify("quest_refresh", new object[0]);
        }

        /// <summary>
        /// Carries no level; listeners read the new level from the main player, which SelfExpUp
        /// sets before raising this.
        /// </summary>
        public void NotifyLvup()
        {
            Notify("lvup", new object[0]);
        }

        /// <summary>
        /// The value is the gain computed in SelfExpUp, not the stored total; see that method for
        /// how a drop in the stored value is handled.
        /// </summary>
        public void NotifyExpUp(int xp)
        {
            Notify("expup", new object[]
			{
				xp
			});
        }

        /// <summary>
        /// The actor is already parsed and placed when this fires, so listeners can read its name,
        /// model and position.
        /// </summary>
        public void NotifyActorEnter(Actor a)
        {
            Notify("actor_enter", new object[]
			{
				a
			});
        }

        /// <summary>
        /// ActorExitScene raises this before deleting the actor, so the actor is still valid inside
        /// listeners; it may be null if the uid was never known.
        /// </summary>
        public void NotifyActorLeave(Actor a)
        {
            Notify("actor_leave", new object[]
			{
				a
			});
        }

        /// <summary>
        /// Raised once per newly unlocked UI type, after m_uilocks has been set to 1 for it.
        /// </summary>
        public void NotifyUnlock(Enums.UILockType type)
        {
            Notify("unlock", new object[]
			{
				type
			});
        }

        /// <summary>
        /// Raised once after the full unlock list is applied; per-type unlock events for newUnlocks
        /// follow it.
        /// </summary>
        public void NotifyUnlockRefresh()
        {
            Notify("unlock_refresh", new object[0]);
        }

        /// <summary>
        /// Fires after a full rebuild of the daily list; delta updates use daily_change per entry
        /// instead.
        /// </summary>
        public void NotifyDailyRerfresh()
        {
            Notify("daily_refresh", new object[0]);
        }

        /// <summary>
        /// Carries only the daily type, so listeners look the item up in m_dailyInfo themselves.
        /// </summary>
        public void NotifyDailyChange(int type)
        {
            Notify("daily_change", new object[]
			{
				type
			});
        }

        /// <summary>
        /// Raised only by LoginReturn for result code 2, before the server start time is stored.
        /// </summary>
        public void NotifyBuildChar()
        {
            Notify("build_char", new object[0]);
        }

        public void NotifyLoginEnd()
        {
            Notify("login_end", new object[0]);
        }

        /// <summary>
        /// Three boss events share BossInfo but fill different fields. boss_info carries detail
        /// from SelfBossDetailInfo, boss_info_self carries personal stats and boss_info_update
        /// carries live hp and ranks. Listeners must only read the fields their event fills.
        /// </summary>
        public void NotifyBossInfo(BossInfo bi)
        {
            Notify("boss_info", new object[]
			{
				bi
			});
        }

        public void NotifyBossInfoSelf(BossInfo bi)
        {
            Notify("boss_info_self", new object[]
			{
				bi
			});
        }

        public void NotifyBossInfoUpdate(BossInfo biu)
        {
            Notify("boss_info_update", new object[]
			{
				biu
			});
        }

        public void NofityBossBattle(ixtador.BattleRecord rec)
        {
            Notify("boss_battle", new object[]
			{
				rec
			});
        }

        /// <summary>
        /// The BossInfo here carries ranks and killers only; scene and hp stay at their defaults.
        /// </summary>
        public void NotifyBossKilled(BossInfo bi)
        {
            Notify("boss_killed", new object[]
			{
				bi
			});
        }

        /// <summary>
        /// Payload order is the exp value, then remaining seconds, both as sent by the server.
        /// </summary>
        public void NotifyRestStart(int exp, int remainSecond)
        {
            Notify("rest_start", new object[]
			{
				exp,
				remainSecond
			});
        }

        public void NotifyAutoBattle(S2C_AutoBattleInfo battleInfo)
        {
            Notify("auto_battle", new object[]
			{
				battleInfo
			});
        }

        /// <summary>
        /// Payload order is type, value, reward list, name. SelfTicketReward reuses this event with
        /// type 3001, value 0 and an empty name.
        /// </summary>
        public void NotifyDailyRewardReturn(int type, int val, List<Reward> rewards, string name)
        {
            Notify("daily_reward_return", new object[]
			{
				type,
				val,
				rewards,
				name
			});
        }

        /// <summary>
        /// Always receives a list; SelfBroadCastMail wraps a single message so both paths share
        /// this event.
        /// </summary>
        public void NotifyMail(List<Message> mails)
        {
            Notify("mail", new object[]
			{
				mails
			});
        }

        public void NotifyEnhanceInfoChanged()
        {
            Notify("enhance_info_changed", new object[0]);
        }

        /// <summary>
        /// Raised after m_townBuffs has been rebuilt or patched; it has no payload.
        /// </summary>
        public void TownBuff()
        {
            Notify("town_buff", new object[0]);
        }
    }

    /// <summary>
    /// Publisher for inventory events under the Name "bag". It is raised from bag replies to report
    /// changed slots and new capacities.
    /// </summary>
    private class BagEventPulisher : EventManager.Publisher
    {
        public BagEventPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "bag";
            }
        }

        /// <summary>
        /// Raised once per changed slot, so a reply touching three slots raises it three times.
        /// </summary>
        public void NotifyChange(int slot)
        {
            Notify("change", new object[]
			{
				slot
			});
        }

        /// <summary>
        /// Both values are the absolute capacities now stored, not the amounts added.
        /// </summary>
        public void NotifyExtend(int bagSlot, int warehouseSlot)
        {
            Notify("extend", new object[]
			{
				bagSlot,
				warehouseSlot
			});
        }
    }

    /// <summary>
    /// Publisher for skill events under the Name "skill". "change" reports a newly selected skill
    /// and "upgrade" reports a level change.
    /// </summary>
    private class SkillEventPulisher : EventManager.Publisher
    {
        public SkillEventPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "skill";
            }
        }

        public void NotifyChange(int skillId)
        {
            Notify("change", new object[]
			{
				skillId
			});
        }
        /// <summary>
        /// Payload order is skill id, then the new level. A skill learned for the first time also
        /// arrives through this event.
        /// </summary>
        public void NotifyUp(int skillId, int skillLevel)
        {
            Notify("upgrade", new object[]
			{
				skillId,
                skillLevel
            });
        }

    }

    /// <summary>
    /// Publisher for equipment events under the Name "equip". "change" names one equip slot, while
    /// "update" signals that derived stats may have changed after foster or drug replies.
    /// </summary>
    private class EquipEventPulisher : EventManager.Publisher
    {
        public EquipEventPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "equip";
            }
        }

        public void NotifyChange(int slot)
        {
            Notify("change", new object[]
			{
				slot
			});
        }

        public void NotifyUpdate()
        {
            Notify("update", new object[0]);
        }
    }

    /// <summary>
    /// Publisher for enhancement events under the Name "strengthen"; both events have no payload.
    /// </summary>
    private class StrengthenPulisher : EventManager.Publisher
    {
        public StrengthenPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "strengthen";
            }
        }

        /// <summary>
        /// SelfEnhanceEquipReturn raises this on failure as well as success, so listeners can leave
        /// a pending state either way.
        /// </summary>
        public void NotifyUp()
        {
            Notify("up", new object[0]);
        }

        public void NotifyEnhance()
        {
            Notify("enhance", new object[0]);
        }
    }

    /// <summary>
    /// Publisher for pet events under the Name "pet".
    /// </summary>
    private class PetEventPulisher : EventManager.Publisher
    {
        public PetEventPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "pet";
            }
        }

        public void NotifyChange(int petId)
        {
            Notify("change", new object[]
			{
				petId
			});
        }

        /// <summary>
        /// Passes the live m_pets dictionary itself. Listeners that change it change the player's
        /// data, and later replies keep mutating the same object.
        /// </summary>
        public void NotifyGetPets(Dictionary<int, PetInfo> list)
        {
            Notify("getpets", new object[]
			{
				list
			});
        }
    }

    /// <summary>
    /// Publisher for arena events under the Name "coliseum".
    /// </summary>
    private class ColiseumEventPulisher : EventManager.Publisher
    {
        public ColiseumEventPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "coliseum";
            }
        }

        public void NotifyInfo(S2C_PvpInfo info)
        {
            Notify("info", new object[]
			{
				info
			});
        }

        public void NotifyTopInfo(S2C_PvpTopInfo info)
        {
            Notify("top", new object[]
			{
				info
			});
        }

        /// <summary>
        /// True when the cooldown clear succeeded, false when the server rejected it.
        /// </summary>
        public void NotifyCool(bool boo)
        {
            Notify("cool", new object[]
			{
				boo
			});
        }
    }

    /// <summary>
    /// Publisher for shop events under the Name "shop". "get" follows a buy-back list refresh, and
    /// "update" is raised once per changed bag slot.
    /// </summary>
    private class ShopEventPulisher : EventManager.Publisher
    {
        public ShopEventPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "shop";
            }
        }

        public void NotifyGet()
        {
            Notify("get", new object[0]);
        }

        public void NotifyUpdate()
        {
            Notify("update", new object[0]);
        }
    }

    /// <summary>
    /// Publisher under the Name "secretshop". Its single event follows SetSecretShopMess.
    /// </summary>
    private class SecretPulisher : EventManager.Publisher
    {
        public SecretPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "secretshop";
            }
        }

        public void NotifyGet()
        {
            Notify("get", new object[0]);
        }
    }

    /// <summary>
    /// Publisher for talent events under the Name "talent".
    /// </summary>
    private class TalentPulisher : EventManager.Publisher
    {
        public TalentPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "talent";
            }
        }

        /// <summary>
        /// After a level-up the list is empty; only talent replies pass the server's changed
        /// entries.
        /// </summary>
        public void NotifyUpdate(List<ixtador.TalentInfo> list)
        {
            Notify("update", new object[]
			{
				list
			});
        }
    }

    /// <summary>
    /// Publisher for stone events under the Name "stone".
    /// </summary>
    private class StonePulisher : EventManager.Publisher
    {
        public StonePulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "stone";
            }
        }

        /// <summary>
        /// Passes through the server's cmdSource unchanged, so listeners can tell which request
        /// produced the hole refresh.
        /// </summary>
        public void NotifyHoleInfo(int cmdSource)
        {
            Notify("holeinfo", new object[]
			{
                cmdSource
			});
        }

        public void NotifyBagExtend(int totalCount)
        {
            Notify("bagextend", new object[]
			{
				totalCount
			});
        }

        public void NotifyClipUpdate(int count)
        {
            Notify("clipupdate", new object[]
			{
				count
			});
        }

        public void NotifyBagChange()
        {
            Notify("bagchange", new object[0]);
        }
    }

    /// <summary>
    /// Publisher for player foster events under the Name "playerfoster".
    /// </summary>
    private class PlayerFosterPulisher : EventManager.Publisher
    {
        public PlayerFosterPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "playerfoster";
            }
        }

        /// <summary>
        /// The dictionary is freshly built per reply and not stored on the player; it maps foster
        /// type to the rolled value.
        /// </summary>
        public void NotifyGetRefresh(Dictionary<int, int> d, int fosterLevel)
        {
            Notify("refresh", new object[]
			{
				d,
				fosterLevel
			});
        }

        public void NotifyGetInfo()
        {
            Notify("info", new object[0]);
        }
    }

    /// <summary>
    /// Publisher for drug events under the Name "drug".
    /// </summary>
    private class DrugPulisher : EventManager.Publisher
    {
        public DrugPulisher()
        {
        }

        public override string Name
        {
            get
            {
                return "drug";
            }
        }

        /// <summary>
        /// Payload order is attribute type, level, count. It is raised only for delta drug replies,
        /// not for the initial full list.
        /// </summary>
        public void Updata(int type, int level, int count)
        {
            Notify("update", new object[]
			{
				type,
				level,
				count
			});
        }
    }

    /// <summary>
    /// Publisher for tower events under the Name "tower". "battle" carries reward figures, and
    /// "info" follows a tower state update.
    /// </summary>
    private class TowerPublisher : EventManager.Publisher
    {
        public TowerPublisher()
        {
        }

        public override string Name
        {
            get
            {
                return "tower";
            }
        }

        public void BattleMessage(TowerBattleMessage mess)
        {
            Notify("battle", new object[]
			{
				mess
			});
        }

        public void Info()
        {
            Notify("info", new object[0]);
        }
    }

    /// <summary>
    /// Publisher under the Name "sign". It covers sign info, auto-sign candidates, wash results and
    /// crystal changes.
    /// </summary>
    private class SignPublisher : EventManager.Publisher
    {
        public SignPublisher()
        {
        }

        public override string Name
        {
            get
            {
                return "sign";
            }
        }

        public void Info()
        {
            Notify("info", new object[0]);
        }

        /// <summary>
        /// The dictionary is keyed by each candidate's position in the server list (0, 1, 2...),
        /// not by slot or sign id.
        /// </summary>
        public void AutoSign(int equipIndex, Dictionary<int, List<SignInfo>> list)
        {
            Notify("autosign", new object[]
			{
				equipIndex,
				list
			});
        }

        /// <summary>
        /// Payload order is equip index, slot, value list, as copied from the auto-wash reply.
        /// </summary>
        public void AutoWash(int equipIndex, int slot, List<int> value)
        {
            Notify("autowash", new object[]
			{
				equipIndex,
				slot,
				value
			});
        }

        public void ChangeCrystal()
        {
            Notify("crystalchange", new object[0]);
        }
    }

    /// <summary>
    /// Publisher for team PvE events under the Name "pve". "info" carries a full snapshot with
    /// clear stages and a reset flag, while "update" carries only changed rooms.
    /// </summary>
    private class PvePublisher : EventManager.Publisher
    {
        public PvePublisher()
        {
        }

        public override string Name
        {
            get
            {
                return "pve";
            }
        }

        public void info(List<TeamPveInfo> list, List<int> clearList, bool bReset)
        {
            Notify("info", new object[]
			{
				list,
				clearList,
                bReset
			});
        }

        public void update(List<TeamPveInfo> list)
        {
            Notify("update", new object[]
			{
				list
			});
        }
    }

    /// <summary>
    /// Publisher for guild events under the Name "army". Most of its events carry lists already
    /// converted from server types into client types.
    /// </summary>
    private class ArmyPublisher : EventManager.Publisher
    {
        public ArmyPublisher()
        {

        }

        public override string Name
        {
            get
            {
                return "army";
            }
        }

        /// <summary>
        /// page and totalPage come from the server's page and maxPage fields.
        /// </summary>
        public void GetArmyList(List<ArmyListInfo> list, int page, int totalPage)
        {
            Notify("armylist", new object[]
			{
				list,
				page,
				totalPage
			});
        }

        public void GetArmyDetail(int exp, string des, List<ArmyMember> list)
        {
            Notify("detail", new object[]
			{
				exp,
				des,
				list
			});
        }

        public void ApplyResult(int armyID, bool bJoin, int uId)
        {
            Notify("applyresult", new object[]
			{
				armyID,
				bJoin,
				uId
			});
        }

        public void GetArmyBase(ArmyBase army)
        {
            Notify("base", new object[]
			{
				army
			});
        }

        public void GetMemeber(int armyID, List<ArmyMember> list)
        {
            Notify("members", new object[]
			{
				armyID,
				list
			});
        }

        public void GetLogs(int armyID, List<ArmyLog> list)
        {
            Notify("logs", new object[]
			{
				armyID,
				list
			});
        }

        /// <summary>
        /// Payload order is army id, applicant list, page, total pages.
        /// </summary>
        public void GetApplys(int armyID, List<ArmyApply> list, int page, int totalPage)
        {
            Notify("applys", new object[]
			{
				armyID,
				list,
				page,
				totalPage
			});
        }

        /// <summary>
        /// Raised by SelfArmyPlayerInfo whenever the player's guild id, name or title arrives, not
        /// only after a guild is created.
        /// </summary>
        public void CreateArmy()
        {
            Notify("createresut", new object[0]);
        }

        public void GetArmyMess(S2C_QQInfo message)
        {
            Notify("message", new object[]
			{
				message
			});
        }

        public void GetArmyRegList(List<ArmyReg> list)
        {
            Notify("reglist", new object[]
			{
				list
			});
        }

        public void GetRewardList(List<ArmyReward> list)
        {
            Notify("rewardlist", new object[]
			{
				list
			});
        }

        /// <summary>
        /// The time string is the reply's lastSunday field, passed through untouched.
        /// </summary>
        public void ArmyBattleMessage(List<ArmyBattleResultInfo> armys, List<int> match, string time)
        {
            Notify("armybattle", new object[]
			{
				armys,
				match,
                time
			});
        }

        public void ArmyCakeLogs(List<CakeLog> list)
        {
            Notify("cakelogs", new object[]
			{
				list
			});
        }
    }

    /// <summary>
    /// Publisher under the Name "elite". Its info event follows a replacement of the cleared elite
    /// stage list.
    /// </summary>
    private class ElitePublisher : EventManager.Publisher
    {
        public ElitePublisher()
        {

        }

        public override string Name
        {
            get
            {
                return "elite";
            }
        }

        public void EliteInfo()
        {
            Notify("info", new object[0]);
        }
    }

    /// <summary>
    /// Publisher for VIP events under the Name "vip". "change" fires on every VIP reply, and
    /// "levelchange" fires only when a non-initial reply raises the level.
    /// </summary>
    private class VIPPublisher : EventManager.Publisher
    {
        public VIPPublisher()
        {

        }

        public override string Name
        {
            get
            {
                return "vip";
            }
        }

        public void VipChange()
        {
            Notify("change", new object[0]);
        }

        /// <summary>
        /// Payload order is old level, then new level, both derived from
        /// VIPUpgradeTable.GetLvByRmb.
        /// </summary>
        public void VipLevelChange(int oldLv, int newLv)
        {
            Notify("levelchange", new object[]
			{
				oldLv,
				newLv
			});
        }
    }

    /// <summary>
    /// Publisher under the Name "adventure"; refresh follows each adventure map update.
    /// </summary>
    private class AdventurePublisher : EventManager.Publisher
    {
        public AdventurePublisher()
        {

        }

        public override string Name
        {
            get
            {
                return "adventure";
            }
        }

        public void refresh()
        {
            Notify("refresh", new object[0]);
        }
    }

    /// <summary>
    /// An explicit static constructor, even an empty one, stops the type from being marked
    /// beforefieldinit. The static fields are then initialised at first use of the type rather than
    /// at an earlier point the runtime may choose.
    /// </summary>
    static NetReceiver()
    {
    }

    /// <summary>
    /// The publishers are static, so every handler and the singleton share one instance of each.
    /// They are created with the type and never replaced.
    /// </summary>
    private static NetReceiver.NetworkEventPublisher ms_networkPub = new NetReceiver.NetworkEventPublisher();

    private static NetReceiver.BagEventPulisher ms_bagPub = new NetReceiver.BagEventPulisher();

    /// <summary>
    /// Guards TDGALogin so the analytics login happens once per process, even when login replies
    /// arrive again.
    /// </summary>
    private bool m_tdgaCreate;
    /// <summary>
    /// Set to true for result code 2 and to false for result code 1 in LoginReturn.
    /// </summary>
    private bool m_newRoleFlg;

    private static NetReceiver.SkillEventPulisher ms_skillPub = new NetReceiver.SkillEventPulisher();

    private static NetReceiver.EquipEventPulisher ms_equipPub = new NetReceiver.EquipEventPulisher();

    private static NetReceiver.StrengthenPulisher ms_strengthenPub = new NetReceiver.StrengthenPulisher();

    private static NetReceiver.PetEventPulisher ms_petPub = new NetReceiver.PetEventPulisher();

    private static NetReceiver.ColiseumEventPulisher ms_coliseumPub = new NetReceiver.ColiseumEventPulisher();

    private static NetReceiver.ShopEventPulisher ms_shopPub = new NetReceiver.ShopEventPulisher();

    private static NetReceiver.SecretPulisher ms_secretShopPub = new NetReceiver.SecretPulisher();

    private static NetReceiver.TalentPulisher ms_talentPub = new NetReceiver.TalentPulisher();

    private static NetReceiver.StonePulisher ms_stonePub = new NetReceiver.StonePulisher();

    private static NetReceiver.PlayerFosterPulisher ms_playerFosterPub = new NetReceiver.PlayerFosterPulisher();

    /// <summary>
    /// Unlike its neighbours, this field's type is not one of the nested publishers. The handlers
    /// here call its NotifyGetInfo, NotifyGetRefresh and SetPetFosterFree.
    /// </summary>
    private static PetFosterPulisher ms_petFosterPub = new PetFosterPulisher();

    private static NetReceiver.DrugPulisher ms_drugPub = new NetReceiver.DrugPulisher();

    private static NetReceiver.TowerPublisher ms_towerPub = new NetReceiver.TowerPublisher();

    private static NetReceiver.SignPublisher ms_signPub = new NetReceiver.SignPublisher();

    private static NetReceiver.PvePublisher ms_pvePub = new NetReceiver.PvePublisher();

    private static NetReceiver.ArmyPublisher ms_armyPub = new NetReceiver.ArmyPublisher();

    private static NetReceiver.ElitePublisher ms_elitePub = new NetReceiver.ElitePublisher();

    private static NetReceiver.VIPPublisher ms_vipPub = new NetReceiver.VIPPublisher();

    private static NetReceiver.AdventurePublisher ms_adventurePub = new NetReceiver.AdventurePublisher();

    /// <summary>
    /// Result code 1 is an accepted login for an existing character, and 2 is accepted but the
    /// character still needs building. Negative codes are failures. Other non-negative codes match
    /// no branch and only reach the final event. For example, -3 records the game state key
    /// "login_failed_err-3" and logs a warning.
    /// </summary>
    public void LoginReturn(LoginReturn ret)
    {
        Debug.Log("LoginReturn: " + ret.errCode);
        if (ret.errCode == 1)
        {
            PlayerDataCollector.Instance.AddGameState("login_ok", true);
            Debug.Log("Login Ok!");
            PreStart.Instance.SetServerStartTime(ret.serverTime);
            TDGALogin();
            m_newRoleFlg = false;
        }
        else if (ret.errCode == 2)
        {
            PlayerDataCollector.Instance.AddGameState("login_ok_new", true);
            // build_char is raised before the server time and analytics login, so listeners run
            // while those are still unset for this login.
            ms_networkPub.NotifyBuildChar();
            PreStart.Instance.SetServerStartTime(ret.serverTime);
            TDGALogin();
            m_newRoleFlg = true;
        }
        else if (ret.errCode < 0)
        {
            PlayerDataCollector.Instance.AddGameState("login_failed_err" + ret.errCode, true);
            Debug.LogWarning("Login Failed! errCode = " + ret.errCode);
        }
        // Raised for every code, including ones no branch handles, so platform code always hears
        // the result.
        EventManager.Notify("platform:login_return", new object[] { ret.errCode });
    }

    /// <summary>
    /// The user id is "&lt;platform&gt;_&lt;username&gt;"; a platform value 2 and a username "abc"
    /// give "2_abc". The flag is set only after Login returns, so if that call throws, the next
    /// successful login tries again.
    /// </summary>
    private void TDGALogin()
    {
        if(m_tdgaCreate)
        {
            return;
        }

        TDGAUserProfile userProfile = new TDGAUserProfile();
        userProfile
            .setUserId(string.Format("{0}_{1}",GameDefine.PlatformType, Globals.Instance.HttpServerList.m_username))
            .setAccountType(GetTDGAAccountType());
        TalkingDataGAPlugin.Login(userProfile, Globals.Instance.HttpServerList.GetLoginServerID().ToString());
        m_tdgaCreate = true;
    }

    /// <summary>
    /// Always returns TDGAAccountType.Default.
    /// </summary>
    private TDGAAccountType GetTDGAAccountType()
    {
        return TDGAAccountType.Default;
    }

    /// <summary>
    /// Copies the login character snapshot onto the main player. m_jobID must be set before
    /// CharacterTable.GetCharacter, because that lookup and SetCharacterData use the job to fill
    /// base data. The character-created wait is released first, so the UI unblocks even if later
    /// steps throw.
    /// </summary>
    public void SelfLoginChar(LoginCharInfo lci)
    {
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_CreateChar);

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var ppro = serverPlayer.m_Property;
        var propertyMain = ppro.m_mainPro;
        ppro.iId = lci.uid;
        ppro.maxHealth = lci.hp;
        ppro.m_jobID = lci.job;
        ppro.m_level = lci.lv;
        ppro.m_name = lci.name;
        ppro.JingYan = lci.exp;
        propertyMain.m_cgID = lci.cg_id;
        propertyMain.m_power = lci.stamina;
        propertyMain.m_pvpCoolTime = lci.pvpCoolDownTime;
        propertyMain.m_secretCoolTime = lci.secretRefreshTime;
        // Set to true on every character login, regardless of the secret refresh time value.
        propertyMain.m_secretStartRun = true;
        propertyMain.SetTopUpMessage(lci.rmbToGold);
        propertyMain.m_topUpActivityStartTime = lci.rmbToGold.startTime;
        propertyMain.m_topUpActivityEndTime = lci.rmbToGold.endTime;
        Debug.Log("MyID: " + lci.uid);

        ppro.m_titleID = lci.titleID;
        propertyMain.m_godServer = lci.masterRecordUrl;
        propertyMain.m_godPort = lci.masterRecordPort;

        var charTable = Globals.Instance.CharacterTable;
        var charData = charTable.GetCharacter(ppro.m_jobID);
        charData.SetCharacterData(ppro);

        serverPlayer.m_petId = lci.pet;

        // The settings dictionary is cleared and rebuilt each login; a null or empty list leaves
        // it empty. Dictionary.Add throws ArgumentException if the server sends the same key
        // twice.
        List<Setting> settingList = lci.settings;
        Dictionary<int, int> innerSetting = propertyMain.m_systems;
        innerSetting.Clear();
        if (settingList != null && settingList.Count > 0)
        {
            for (int i = 0; i < settingList.Count; i++)
            {
                innerSetting.Add(settingList[i].key, settingList[i].value);
            }
        }

        TalkingDataGAPlugin.UpdateLevel(ppro.m_level);

        // notify
        EventManager.Notify("net:char_login", new object[0]);
    }

    /// <summary>
    /// Runs after the login data has arrived. It refreshes the equipment appearance that
    /// SelfEquipList skips during login, marks derived stats dirty, and then announces login_end.
    /// </summary>
    public void SelfLoginEnd()
    {
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var ppro = serverPlayer.m_Property;

        ppro.m_mainPro.SetEquipAppearance(false);

        ppro.SetDetailDirty();

        ms_networkPub.NotifyLoginEnd();
    }

    /// <summary>
    /// Releases both scene-change and return-to-town waits, since either request ends with this
    /// message, and then switches to the server's scene and position.
    /// </summary>
    public void EnterScene(S2C_PlayerLocation lci)
    {
        Debug.Log("EnterScene: id = " + lci.location.sceneID);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ChangeScene);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ReturnTown);

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        Debug.Log(string.Format("player [{0}] entered scene [{1}]", serverPlayer.m_Property.iId, lci.location.sceneID));

        Globals.Instance.SceneManager.ChangeSceneID(lci.location.sceneID, lci.location.position);
    }

    /// <summary>
    /// Players already known by uid are skipped, so a repeated snapshot or a duplicate uid in the
    /// list does not allocate a second actor. Only newly allocated actors are parsed and announced.
    /// </summary>
    public void SceneInfo(S2C_SceneInfo si)
    {
        Debug.Log("SceneInfo");

        PlayerManager pm = Globals.Instance.PlayerManager;

        foreach (var lci in si.playerInfos)
        {
            Actor p = pm.FindPlayer(lci.uid);
            if (p != null)
            {
                continue;
            }

            Actor serverPlayer = Globals.Instance.PlayerManager.AllocPlayer(PlayerManager.PlayerType.ClientPlayer, lci.uid);
            ParseScenePlayerInfo(serverPlayer, lci);
            // on scene player enter
            ms_networkPub.NotifyActorEnter(serverPlayer);
        }
    }

    /// <summary>
    /// Fills a scene actor from the server's public snapshot. It picks the model and weapons,
    /// places the actor, spawns its pet and restores resting.
    /// </summary>
    public void ParseScenePlayerInfo(Actor act, ScenePlayerInfo lci)
    {
        var ppro = act.m_Property;
        ppro.iId = lci.uid;
        ppro.m_jobID = lci.jobid;
        ppro.m_level = lci.lv;
        ppro.m_name = lci.name;
        ppro.m_armyID = lci.armyID;
        ppro.m_armyName = lci.armyName;
        ppro.maxHealth = lci.maxHp;
        ppro.vipLevel = lci.vipLevel;
        ppro.m_titleID = lci.titleID;
        act.m_petId = lci.pet;

        CharacterTable ct = Globals.Instance.CharacterTable;
        CharacterData cd = ct.GetCharacter(ppro.m_jobID);
        cd.SetCharacterData(act.m_Property);

        // The default model is the job's model name with level suffix "01", and the weapons are
        // the job's defaults. Equipment below may override both.
        string modelName = cd.m_modelName + "01";
        string lWeapon = cd.m_leftWeapon;
        string rWeapon = cd.m_rightWeapon;
        bool castMonsterModel = false;
        // A positive castID replaces the character with a monster model. Weapons are removed and
        // equipment is ignored entirely, because the branch below only runs when no monster model
        // was used.
        if (lci.castID > 0)
        {
            MonsterTable mt = Globals.Instance.MonsterTable;
            MonsterData md = mt.GetMonster(lci.castID);

            act.TakeOffWeapon();
            act.AttachModel(md.m_modelName);
            act.m_MonsterModelUse = true;

            castMonsterModel = true;
        }

        if (!castMonsterModel)
        {
            {
                var equipTable = Globals.Instance.EquipTable;
                if (lci.equipWeapon > 0)
                {
                    EquipData eqWeapon = equipTable.GetEquip(lci.equipWeapon);
                    // Only a weapon of equip type 0 overrides the weapons; other types keep the
                    // job defaults.
                    if (eqWeapon.m_type == 0)
                    {
                        lWeapon = eqWeapon.m_leftWeapon;
                        rWeapon = eqWeapon.m_rightWeapon;
                    }
                }
                if (lci.equipBody > 0)
                {
                    EquipData eqBody = equipTable.GetEquip(lci.equipBody);
                    // The body equip's model level becomes a two-digit suffix. For a job model
                    // "war" and level 3 this gives "war03"; level 12 gives "war12".
                    modelName = string.Format("{0}{1:00}", cd.m_modelName, eqBody.m_modelLevel);
                }
            }

            act.AttachModel(modelName);
            act.AttachWeapon(lWeapon, rWeapon);

            act.m_MonsterModelUse = false;
        }

        act.m_petId = lci.pet;

        Vector3 pos;
        // -999999 in both x and y means no position was given, so the scene's start position for
        // this actor is used. One coordinate alone at that value is still converted as a normal
        // point.
        if (lci.scenePos.position.x == -999999 && lci.scenePos.position.y == -999999)
        {
            pos = Globals.Instance.SceneManager.GetStartPos(act);
        }
        else
        {
            pos = C2SUtil.S2C(lci.scenePos.position);
        }

        // The pet is created after m_petId is set and after the owner is placed, so it can spawn
        // next to its owner.
        act.ForceMoveTo(pos);
        act.CreatePet();

        if (lci.bRest)
        {
            act.Rest();
        }
    }

    /// <summary>
    /// Allocates one monster actor per entry, keyed by monsterID. The entry's hp becomes both
    /// current and maximum health.
    /// </summary>
    public void SceneMonstInfo(S2C_SceneMonsterInfo smi)
    {
        PlayerManager pm = Globals.Instance.PlayerManager;
        MonsterTable mt = Globals.Instance.MonsterTable;
        foreach (var monst in smi.monsters)
        {
            Actor entity = Globals.Instance.PlayerManager.AllocPlayer(PlayerManager.PlayerType.Monster, monst.monsterID);
            entity.m_Property.m_battlePro.health
                = entity.m_Property.m_battlePro.maxHealth
                    = monst.hp;

            MonsterData md = mt.GetMonster(monst.jobid);
            // SetMonsterData fills m_modelName among other fields, so it must run before
            // AttachModel reads that name.
            md.SetMonsterData(entity.m_Property);

            entity.AttachModel(entity.m_Property.m_modelName);

            Debug.Log("slot: " + monst.slot);
            Vector2 pos = new Vector2();
            float rot = 0;
            // The spawner returns a 2D slot position and a yaw. The slot's x and y become world x
            // and z, and the height is fixed at 100.
            Globals.Instance.SceneManager.Spawner.GetSlotTransform(monst.slot, out pos, out rot);
            entity.ForceMoveTo(new Vector3(pos.x, 100f, pos.y));
            entity.transform.rotation = Quaternion.Euler(0, rot, 0);
        }
    }

    /// <summary>
    /// Assumes the uid is known, because FindPlayer's result is used without a null check. The move
    /// to the actor's own position retargets any walk in progress to where it already stands.
    /// </summary>
    public void ActorRest(S2C_ActorRest info)
    {
        Actor p = Globals.Instance.PlayerManager.FindPlayer(info.uid);
        p.Rest();
        p.MoveTo(p.transform.position, null);
    }

    /// <summary>
    /// Any movement cancels resting first. During battle record playback the transform is set
    /// directly, so replayed moves jump instantly. In live play, a walk-type move paths with MoveTo
    /// and other types force the actor to the point.
    /// </summary>
    public void ActorMove(S2C_Walk walk)
    {
        Actor p = Globals.Instance.PlayerManager.FindPlayer(walk.uid);

        p.StopRest();

        if (BattleRecord.m_isPlaying)
        {
            if (walk.point.x == -999999 && walk.point.y == -999999)
            {
                p.transform.position = Globals.Instance.SceneManager.GetStartPos(p);
            }
            else
            {
                p.transform.position = C2SUtil.S2C(walk.point);
            }
        }
        else
        {

            // Only the non-walk branch checks the -999999 marker; a walk-type move converts the
            // point as given.
            if (walk.type == S2C_Walk.WalkType.WALKTYPEMOVE)
            {
                p.MoveTo(C2SUtil.S2C(walk.point), null);
            }
            else
            {
                if (walk.point.x == -999999 && walk.point.y == -999999)
                {
                    p.ForceMoveTo(Globals.Instance.SceneManager.GetStartPos(p));
                }
                else
                {
                    p.ForceMoveTo(C2SUtil.S2C(walk.point));
                }
            }
        }
    }

    /// <summary>
    /// Applies each quest state, and the first quest variable as a kill count when present. Then it
    /// marks every finished id as QUEST_DONE and reports it to analytics with the current level.
    /// Listeners get one change event per quest and a single refresh at the end.
    /// </summary>
    public void SelfGetQuestLists(S2C_QuestList quests)
    {
        Debug.Log("SelfGetQuestLists");

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();

        foreach (var quest in quests.quests)
        {
            SD.QuestState state = (SD.QuestState)quest.state;
            int questId = quest.questID;

            serverPlayer.m_Property.m_mainPro.SetQuestState(questId, state);
            ms_networkPub.NotifyQuestStateChange(questId, state);

            Debug.Log("questState:" + questId + " state:" + state);

            if (quest.questVar != null && quest.questVar.Count > 0)
            {
                serverPlayer.m_Property.m_mainPro.SetKillData(questId, quest.questVar[0].questVarNum);
            }
        }

        foreach (var questId in quests.doneQuestList)
        {
            serverPlayer.m_Property.m_mainPro.SetQuestState(questId, SD.QuestState.QUEST_DONE);
            ms_networkPub.NotifyQuestStateChange(questId, SD.QuestState.QUEST_DONE);
            UnityEngine.Debug.Log("send tdga quest:" + questId);
            TalkingDataGAPlugin.MissionCompleted(questId.ToString(), serverPlayer.m_Property.m_level);
        }

        ms_networkPub.NotifyQuestRefresh();
    }

    /// <summary>
    /// Codes 0 and -1701 to -1705 are expected and not logged; any other code logs a warning. The
    /// reply is always published. A fail tip follows for every non-zero code except -1705, so
    /// -1703, for example, is silent in the log but still shows a tip.
    /// </summary>
    public void SelfQuestReturn(S2C_QuestReturn info)
    {
        Debug.Log("QuestReturn:" + info.result);
        switch (info.result)
        {
            case 0:
                break;
            case -1705:
                break;
            case -1704:
                break;
            case -1703:
                break;
            case -1702:
                break;
            case -1701:
                break;
            default:
                Debug.LogWarning("QuestReturn Error:" + info.result);
                break;
        }

        ms_networkPub.NotifyQuestReturn(info);

        if (info.result != 0 && info.result != -1705)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.result, SE.DES.ERR_0);
        }
    }

    /// <summary>
    /// Converts the reward list into RewardData and lets the main player apply it. This handler
    /// raises no event of its own.
    /// </summary>
    public void SelfQuestReward(S2C_QuestReward info)
    {
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();

        RewardData rd = new RewardData();
        rd.Parse(info.reward.rewards);

        serverPlayer.ReceiveReward(rd);
    }

    /// <summary>
    /// Wallet messages for another uid are ignored. Each currency is overwritten with the absolute
    /// value, with diamond stored in m_flower and star in m_starCount.
    /// </summary>
    public void SelfWallet(S2C_Wallet info)
    {
        Debug.Log("SelfWallet");

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var ppro = serverPlayer.m_Property;

        if (ppro.iId != info.wallet.uid)
        {
            return;
        }

        ppro.m_mainPro.m_money = info.wallet.money;
        ppro.m_mainPro.m_rmb = info.wallet.rmb;
        ppro.m_mainPro.m_honor = info.wallet.honor;
        ppro.m_mainPro.m_fame = info.wallet.fame;
        ppro.m_mainPro.m_flower = info.wallet.diamond;
        ppro.m_mainPro.m_starCount = info.wallet.star; 
    }

    /// <summary>
    /// For the player's own uid the stats are only formatted into a debug log and nothing is
    /// stored. Any other uid is handed to OtherPlayerManager for viewing.
    /// </summary>
    public void ReceiveMoreCharInfo(S2C_MoreCharInfo info)
    {
        Debug.Log("ReceiveMoreCharInfo");

        int char_id = info.charInfo.uid;
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var ppro = serverPlayer.m_Property;

        if (char_id == ppro.iId)
        {
            String tmp = String.Empty;
            CharInfo ci = info.charInfo;
            tmp += string.Format("uid: {0}\n", ci.uid);
            tmp += string.Format("STR: {0}\n", ci.STR);
            tmp += string.Format("DEX: {0}\n", ci.DEX);
            tmp += string.Format("INT: {0}\n", ci.INT);
            tmp += string.Format("HP: {0}\n", ci.maxHP);
            tmp += string.Format("PATK: {0}\n", ci.PATK);
            tmp += string.Format("PDEF: {0}\n", ci.PDEF);
            tmp += string.Format("MATK: {0}\n", ci.MATK);
            tmp += string.Format("MDEF: {0}\n", ci.MDEF);
            tmp += string.Format("HIT: {0}\n", SD.TFloat(ci.HIT));
            tmp += string.Format("DOD: {0}\n", SD.TFloat(ci.DOD));
            tmp += string.Format("CRI: {0}\n", SD.TFloat(ci.CRI));
            tmp += string.Format("PAR: {0}\n", SD.TFloat(ci.PAR));
            tmp += string.Format("RES: {0}\n", SD.TFloat(ci.RES));
            tmp += string.Format("PEN: {0}\n", SD.TFloat(ci.PEN));
            tmp += string.Format("CRIX: {0}\n", SD.TFloat(ci.CRIX));
            tmp += string.Format("PARX: {0}\n", SD.TFloat(ci.PARX));
            tmp += string.Format("SPEED: {0}\n", SD.TFloat(ci.attackSpeed));
            Debug.Log("Server Char Detail: \n" + tmp);
        }
        else
        {
            Globals.Instance.OtherPlayerManager.AddPlayer(info);
        }
    }

    /// <summary>
    /// The level is stored first. The gain is the difference when the stored value does not exceed
    /// the new one, otherwise the new value itself. Stored 80 and new 120 gives 40; stored 950 and
    /// new 30 gives 30. expup is raised last, after any level-up events.
    /// </summary>
    public void SelfExpUp(S2C_LevelUp info)
    {
        Debug.Log("SelfExpUp");
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();

        serverPlayer.m_Property.m_level = info.levelup.lv;

        int xpUp = serverPlayer.m_Property.JingYan <= info.levelup.exp ?
            (info.levelup.exp - serverPlayer.m_Property.JingYan) : info.levelup.exp;

        serverPlayer.m_Property.JingYan = info.levelup.exp;

        if (info.levelup.bLevelUp)
        {
            // dirty
            serverPlayer.m_Property.SetDetailDirty();

            // levelup
            ms_networkPub.NotifyLvup();
            serverPlayer.m_Property.m_mainPro.SetTalentCount();
            // The talent update carries an empty list because only the available count has
            // changed, through SetTalentCount just above.
            ms_talentPub.NotifyUpdate(new List<ixtador.TalentInfo>());
            int lv = serverPlayer.m_Property.m_level;
            var pm = serverPlayer.m_Property.m_mainPro;
            // Tip flags follow level milestones. At level 30, the first three conditions all hold,
            // and the fourth holds too if the player is a guest. At level 25 only the guest flag
            // can be set.
            if(lv >= 20 && lv % 10 == 0)
            {
                pm.m_smallTip.SetLibaoNewFlg(true);
            }
            if(lv >= 22 && lv % 2 == 0)
            {
                pm.m_smallTip.SetTalentNewFlg(true);
            }
            if(lv >= 30 && lv % 10 == 0)
            {
                pm.m_smallTip.SetBaoShiNewFlg(true);
            }
            if(lv >= 10 && lv % 5 == 0 && LocalLogic.IsGuest)
            {
                pm.m_smallTip.SetZhuCeNewFlg(true);
            }
            TalkingDataGAPlugin.UpdateLevel(lv);
        }

        // expup
        ms_networkPub.NotifyExpUp(xpUp);
    }

    /// <summary>
    /// A full bag snapshot. Replies for another uid are rejected with an error log. Slots are
    /// cleared and refilled, and then the capacities are stored. m_equipUps is recomputed last,
    /// because it depends on the freshly loaded items.
    /// </summary>
    public void SelfBagInfo(S2C_BagInfo info)
    {
        Debug.Log("SelfBagInfo");
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        int uid = info.bag.uid;
        List<Item> lci = info.bag.items;

        if (uid != serverPlayer.m_Property.iId)
        {
            Debug.LogError("wrong uid in SelfBagInfo:" + uid);
            return;
        }

        var pm = serverPlayer.m_Property.m_mainPro;
        var packList = pm.m_bags;
        packList.Clear();
        foreach (var itemInfo in lci)
        {
            int id = itemInfo.itemID;
            int slot = itemInfo.pos;
            int num = itemInfo.itemNum;
            pm.SetBagSlot(slot, id, num);
            Debug.Log("SetBagSlot: " + slot + "id:" + id + "count:" + num);
        }

        pm.m_bagSlot = info.bag.bagNum;
        pm.m_storageSlot = info.bag.storageNum;
        pm.m_equipUps = pm.GetMaxEquipMergeMessage();
    }

    /// <summary>
    /// This reply ends swap, use, shop and secret buy requests, so all four waits are released
    /// whatever the outcome.
    /// </summary>
    public void SelfBagReturn(S2C_BagReturn info)
    {
        Debug.Log("SelfBagReturn");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_SwapItem);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_UseBag);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Shop);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_SecretBuy);

        switch (info.result)
        {
            case 0:
                {
                    Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
                    var pm = serverPlayer.m_Property.m_mainPro;

                    foreach (var stItem in info.items)
                    {
                        var id = stItem.itemID;
                        var slot = stItem.pos;
                        var num = stItem.itemNum;
                        pm.SetBagSlot(slot, id, num);
                        Debug.Log("SetBagSlot: " + slot + " id:" + id + " index:" + num);

                        // Both events fire once per item, so a reply touching three slots raises
                        // three bag changes and three shop updates.
                        ms_bagPub.NotifyChange(slot);
                        ms_shopPub.NotifyUpdate();
                    }

                    // Called after every successful reply, even when the item list is empty.
                    pm.ShowEquipUpBox();

                    break;
                }
            // -1305 to -1308 are expected failures and skip the warning. Every non-zero code,
            // expected or not, still reaches the fail tip below.
            case -1305:
                break;
            case -1306:
                break;
            case -1307:
                break;
            case -1308:
                break;
            default:
                Debug.LogWarning("SelfBagReturn Error:" + info.result);
                break;
        }

        if (info.result != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.result, SE.DES.ERR_1);
        }
    }

    /// <summary>
    /// On success the server's bag and storage counts replace the stored ones, and listeners
    /// receive those absolute values. -1003 is an expected failure without a warning; all failures
    /// get a tip.
    /// </summary>
    public void SelfExtendBagReturn(S2C_ExtendBagReturn info)
    {
        Debug.Log("Enter  selfExtendBagReturn");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ExtendBag);

        switch (info.result)
        {
            case 0:
                {
                    Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
                    var pm = serverPlayer.m_Property.m_mainPro;
                    pm.m_bagSlot = info.bagExtendNum;
                    pm.m_storageSlot = info.storageExtendNum;

                    ms_bagPub.NotifyExtend(pm.m_bagSlot, pm.m_storageSlot);

                    break;
                }
            case -1003:
                break;
            default:
                Debug.LogWarning("SelfBagReturn Error:" + info.result);
                break;
        }

        if (info.result != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.result, SE.DES.ERR_2);
        }
    }

    /// <summary>
    /// The player's own uid is ignored. An actor already known is reused rather than allocated
    /// again, but it is always re-parsed, so a repeat entry refreshes its model, position and pet.
    /// </summary>
    public void ActorEnterScene(S2C_EnterSceneInfo info)
    {
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        // ignore self
        if (serverPlayer.m_Property.iId == info.player.uid)
        {
            return;
        }

        Debug.Log("ActorEnterScene:" + info.player.uid);

        PlayerManager pm = Globals.Instance.PlayerManager;
        Actor player = pm.FindPlayer(info.player.uid);
        if( player == null)
        {
            player = pm.AllocPlayer(PlayerManager.PlayerType.ClientPlayer, info.player.uid);
        }
        ParseScenePlayerInfo(player, info.player);

        // notify
        ms_networkPub.NotifyActorEnter(player);
    }

    /// <summary>
    /// The player's own uid is ignored. The leave event fires before deletion so listeners can
    /// still read the actor.
    /// </summary>
    public void ActorExitScene(S2C_ExitSceneInfo info)
    {
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        // ignore self
        if (serverPlayer.m_Property.iId == info.uid)
        {
            return;
        }

        Debug.Log("ActorExitScene:" + info.uid);

        PlayerManager pm = Globals.Instance.PlayerManager;
        Actor player = pm.FindPlayer(info.uid);

        // notify
        ms_networkPub.NotifyActorLeave(player);

        // remove player from list
        pm.DeletePlayer(player);
    }

    /// <summary>
    /// Enhance times encode a cooling flag by adding 100000. 100045 is stored as 45 remaining with
    /// cooling true; 45 is stored as 45 with cooling false. Index i must fit both cooldown arrays.
    /// </summary>
    public void SelfEquipList(S2C_EquipList info)
    {
        Debug.Log("SelfEquipList");

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var pm = serverPlayer.m_Property.m_mainPro;

        for (int i = 0; i < info.enhanceTime.Count; i++)
        {
            if (info.enhanceTime[i] >= 100000)
            {
                pm.m_enhanceCoolDown[i] = info.enhanceTime[i] - 100000;
                pm.m_enhanceCooling[i] = true;
            }
            else
            {
                pm.m_enhanceCoolDown[i] = info.enhanceTime[i];
                pm.m_enhanceCooling[i] = false;
            }
        }

        ms_networkPub.NotifyEnhanceInfoChanged();

        // Equips are written by index, and slots map to an equip index. Nothing is cleared first,
        // so entries missing from this message keep their previous values.
        foreach (var ei in info.equips)
        {
            EquipInfo einfo = new EquipInfo(ei.equipID, ei.equipLv);

            pm.m_equips[ei.index] = einfo;
        }

        foreach (var esl in info.equipSlots)
        {
            pm.m_equipSlots[esl.slot] = esl.index;
        }

        serverPlayer.m_Property.SetDetailDirty();

        // During login the appearance refresh and per-slot events are skipped; SelfLoginEnd
        // refreshes the appearance once the login data is in.
        if (!info.bLogin)
        {
            // do not inform model change at the first time, done with main init
            pm.SetEquipAppearance(false);

            // notify new equips
            foreach (var esl in info.equipSlots)
            {
                ms_equipPub.NotifyChange(esl.slot);
            }
        }
    }

    /// <summary>
    /// On success, details are marked dirty, each slot is remapped and announced, and the
    /// appearance is refreshed once after all slots are set.
    /// </summary>
    public void SelfEquipSlotReturn(S2C_EquipSlotReturn info)
    {
        Debug.Log("SelfEquipSlotReturn");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_UseBag);

        if (info.result == 0)
        {
            Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
            var pm = serverPlayer.m_Property.m_mainPro;
            serverPlayer.m_Property.SetDetailDirty();

            foreach (var i in info.equipSlots)
            {
                pm.m_equipSlots[i.slot] = i.index;
                Debug.Log("equip slot:" + i.slot + "index:" + i.index);
                ms_equipPub.NotifyChange(i.slot);
            }

            pm.SetEquipAppearance(false);
        }
        else
        {
            FailTipPublisher.Instance().NotifyFailTip(info.result, SE.DES.ERR_3);
        }
    }

    public void SelfEnhanceEquipReturn(S2C_EnhanceEquipReturn info)
    {
        Debug.Log("SelfEnhanceEquipReturn");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ENHANCE_EQUIP);

        if (info.result == 0)
        {
            Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
            var pm = serverPlayer.m_Property.m_mainPro;

            EquipInfo einfo = null;

            // An index unknown to m_equips leaves einfo null, so the level update is skipped while
            // cooldown and events still run.
            pm.m_equips.TryGetValue(info.index, out einfo);

            if (einfo != null)
            {
                einfo.m_level = info.level;
            }
            Debug.Log("coolID: " + info.coolID + "  time: " + info.coolTime);
            // A negative coolID means no cooldown entry is attached. Otherwise the same +100000
            // encoding as in SelfEquipList applies, so 100030 means cooling with 30 remaining.
            if (info.coolID >= 0)
            {
                if (info.coolTime >= 100000)
                {
                    pm.m_enhanceCoolDown[info.coolID] = info.coolTime - 100000;
                    pm.m_enhanceCooling[info.coolID] = true;
                }
                else
                {
                    pm.m_enhanceCoolDown[info.coolID] = info.coolTime;
                    pm.m_enhanceCooling[info.coolID] = false;
                }
                Debug.Log("cooldown:" + info.coolID + "time:" + pm.m_enhanceCoolDown[info.coolID]);
            }

            pm.SortClassifyEquip();

            serverPlayer.m_Property.SetDetailDirty();
            ms_strengthenPub.NotifyUp();
            ms_strengthenPub.NotifyEnhance();
            ms_networkPub.NotifyEnhanceInfoChanged();
        }
        else
        {
            // NotifyUp is also raised on failure, so strengthen listeners hear about failed
            // attempts as well as successful ones.
            ms_strengthenPub.NotifyUp();
            FailTipPublisher.Instance().NotifyFailTip(info.result, SE.DES.ERR_4);
        }
    }


    public void SelfEnhanceCoolDownReturn(S2C_EnhanceCoolDownReturn info)
    {
        Debug.Log("SelfEnhanceCoolDownReturn");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ClearEquipCoolDown);

        if (info.result == 0)
        {
            Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
            var pm = serverPlayer.m_Property.m_mainPro;

            // -1 marks the slot's remaining cooldown as cleared; m_enhanceCooling is left as it
            // was.
            pm.m_enhanceCoolDown[info.enhaceID] = -1;

            Debug.Log("cooldown:"+info.enhaceID+"time:"+pm.m_enhanceCoolDown[info.enhaceID]);

            ms_strengthenPub.NotifyUp();
            ms_networkPub.NotifyEnhanceInfoChanged();
        }
        else
        {
            FailTipPublisher.Instance().NotifyFailTip(info.result, SE.DES.ERR_5);
        }
    }

    /// <summary>
    /// Replaces the whole plate set. A duplicate skillID in one message makes Dictionary.Add throw.
    /// Any skill at level 0 sets the skill tip flag.
    /// </summary>
    public void SelfSkillPlateList(S2C_SkillPlateList info)
    {
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var pm = serverPlayer.m_Property.m_mainPro;
        pm.m_norSkill = info.norSkill;
        pm.m_speSkill = info.speSkill;
        pm.m_plates.Clear();

        foreach (var si in info.skills)
        {
            SkillPlateInfo spinfo = new SkillPlateInfo(serverPlayer.m_Property.m_jobID, si.skillID, si.skillLevel);

            pm.m_plates.Add(si.skillID, spinfo);
            if(si.skillLevel == 0)
            {
                pm.m_smallTip.SetSkillNewFlg(true);
            }
        }
    }

    public void SelfSelectSkillReturn(S2C_SelectSkillReturn info)
    {
        Debug.Log("enter ------------  SelfSelectSkillReturn");
        if (info.result == 0)
        {
            Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
            var pm = serverPlayer.m_Property.m_mainPro;

            // Whether the plate is special decides which of the two selected skills is replaced.
            // The indexer throws KeyNotFoundException if the skill has no plate.
            if (pm.m_plates[info.skillID].m_skill.m_isSpecial)
            {
                pm.m_speSkill = info.skillID;
            }
            else
            {
                pm.m_norSkill = info.skillID;
            }

            Debug.Log("SelfSelectSkillReturn:" + info.skillID);

            ms_skillPub.NotifyChange(info.skillID);
        }
        else
        {
            FailTipPublisher.Instance().NotifyFailTip(info.result, SE.DES.ERR_6);
        }
    }

    public void SelfEnhanceSkillReturn(S2C_EnhanceSkillReturn info)
    {
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_EnhanceSkill);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_BuySkill);

        if (info.result == 0)
        {
            Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
            var pm = serverPlayer.m_Property.m_mainPro;

            // Known skills get their level updated and unknown ones get a new plate, so learning
            // and upgrading share this path. Each entry raises its own upgrade event.
            foreach (ixtador.SkillPlateData spd in info.skill)
            {
                int skilID = spd.skillID;
                int skillLv = spd.skillLevel;
                if (pm.m_plates.ContainsKey(skilID))
                {
                    pm.m_plates[skilID].m_level = skillLv;
                }
                else
                {
                    SkillPlateInfo spinfo = new SkillPlateInfo(serverPlayer.m_Property.m_jobID, skilID, skillLv);
                    pm.m_plates.Add(skilID, spinfo);
                }

                Debug.Log("SelfEnhanceSkillReturn:" + skilID + " " + skillLv);

                ms_skillPub.NotifyUp(skilID, skillLv);
            }
        }
        else
        {
            FailTipPublisher.Instance().NotifyFailTip(info.result, SE.DES.ERR_7);
        }
    }

    /// <summary>
    /// Runs the full pet update first, then sets the pet tip flag if any pet in the message has an
    /// id other than 300001.
    /// </summary>
    public void SelfPetNewInfo(S2C_PetInfo info)
    {
        Debug.Log("SelfPetNewInfo:");
        SelfPetInfo(info);

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain pm = serverPlayer.m_Property.m_mainPro;

        foreach (var p in info.pets)
        {
            if(p.petID != 300001)
            {
                pm.m_smallTip.SetPetNewFlg(true);
            }
        }
    }

    /// <summary>
    /// Upserts each pet and announces it, then publishes the whole dictionary and the foster info.
    /// After that it reconciles the battle pet actor with the battle pet chosen in data.
    /// </summary>
    public void SelfPetInfo(S2C_PetInfo info)
    {
        Debug.Log("SelfPetInfo:  info.pets.Count" + info.pets.Count);

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_HirePet);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_SetPet);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PetSkill);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AcceptPetFoster);
        
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var pm = serverPlayer.m_Property.m_mainPro;
        pm.SetPetDetailDirty();
        foreach (var p in info.pets)
        {
            if (pm.m_pets.ContainsKey(p.petID))
            {
                pm.m_pets[p.petID].ParsePet(p);
            }
            else
            {
                PetInfo ps = new PetInfo(p, pm);
                pm.m_pets.Add(p.petID, ps);
            }
            ms_petPub.NotifyChange(p.petID);
        }

        ms_petPub.NotifyGetPets(pm.m_pets);

        ms_petFosterPub.NotifyGetInfo();

        // instance battle pet
        PetInfo pet = pm.GetBattlePet();
        Actor spet = Globals.Instance.PlayerManager.FindPlayer(serverPlayer.GetPetGlobalID());
        // This tests spet through its implicit bool conversion. There are four outcomes. With no
        // battle pet, the actor is deleted and m_petId becomes -1. With a different job, the actor
        // is re-skinned. With the same job, only its stats are refreshed. With no actor but a
        // battle pet, a new one is created.
        if (spet)
        {
            if (pet == null)
            {
                Globals.Instance.PlayerManager.DeletePlayer(spet);
                serverPlayer.m_petId = -1;
            }
            else if (spet.m_Property.m_jobID != pet.m_petID)
            {

                pet.m_data.SetPetData(spet.m_Property);
                spet.AttachModel(pet.m_data.m_modelName);

                pet.SetPetInfo(spet.m_Property);

                serverPlayer.m_petId = pet.m_petID;

            }
            else
            {
                pet.SetPetInfo(spet.m_Property);
            }
        }
        else if (pet != null)
        {
            serverPlayer.m_petId = pet.m_petID;
            serverPlayer.CreatePet();
        }
    }

    /// <summary>
    /// Releases every pet-related wait, including foster, which a successful pet info reply does
    /// not release, and then shows a tip for the code.
    /// </summary>
    public void SelfPetErrorReturn(S2C_PetErrReturn info)
    {
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_HirePet);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_SetPet);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PetSkill);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PetFoster);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AcceptPetFoster);

        FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_8);
    }

    /// <summary>
    /// Only attribute type 100 is handled: its value goes through SD.TFloat and the cast to int
    /// truncates. Other types are logged as warnings and dropped.
    /// </summary>
    public void SelfRefreshAttr(S2C_RefreshAttr info)
    {
        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var pm = serverPlayer.m_Property.m_mainPro;
        foreach (var attr in info.refreshAttrs)
        {
            int type = attr.attrName;
            switch (type)
            {
                case 100:
                    pm.m_power = (int)SD.TFloat(attr.attrValue);
                    break;
                default:
                    Debug.LogWarning("not deal with the attr:" + type);
                    break;
            }
        }
    }

    /// <summary>
    /// Groups of codes release the waits those requests hold, and other codes release nothing.
    /// Every code, including ones not listed, is still published and shown as a tip.
    /// </summary>
    public void SelfCommErrorReturn(S2C_CommErrorReturn info)
    {
        int errCode = info.errorCode;
        switch (errCode)
        {
            case -2802:
            case -2801:
            case -2800:
            case -1103:
            case -1001:
                {
                    Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ChangeScene);
                    Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ReturnTown);
                    break;
                }
            case -3500:
                {
                    Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ShowEquipDetail);
                    break;
                }
            case -1202:
            case -1201:
                {
                    Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_CreateChar);
                    break;
                }
        }
        // notify, may not occur in battle
        ms_networkPub.NotifyError(errCode);
        FailTipPublisher.Instance().NotifyFailTip(errCode, SE.DES.ERR_9);
    }

    /// <summary>
    /// Publishes the arena info and stores the challenge cooldown on the player after conversion
    /// with SD.TFloat.
    /// </summary>
    public void SelfPvpInfo(S2C_PvpInfo info)
    {
        ms_coliseumPub.NotifyInfo(info);
        Globals.PPM.m_pvpCoolTime = SD.TFloat(info.selfInfo.challengeCoolDown);

    }

    /// <summary>
    /// On success the battle replay starts with the whole message as its context; otherwise a tip
    /// is shown.
    /// </summary>
    public void SelfPvpBattleRecord(S2C_PvpBattleRecord info)
    {
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PvpBattle);

        if (info.errCode == 0)
        {
            LocalLogic.StartBattleRecord(info.record, info);
        }
        else
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_10);
        }
    }

    public void SelfGetPvpTopInfo(S2C_PvpTopInfo info)
    {
        ms_coliseumPub.NotifyTopInfo(info);
    }

    /// <summary>
    /// On success the cooldown is set to -1 as cleared; both outcomes publish the cool event with
    /// the matching flag.
    /// </summary>
    public void SelfClearPvpCoolDownReturn(S2C_ClearPvpCoolDownReturn info)
    {
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PvpCoolDown);

        if (info.errCode == 0)
        {
            ms_coliseumPub.NotifyCool(true);
            Globals.PPM.m_pvpCoolTime = -1;
        }
        else
        {
            ms_coliseumPub.NotifyCool(false);
            FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_11);
        }

     }

    public void SelfChatMsg(S2C_Chat info)
    {
        Debug.Log("SelfChatMsg");

        EventManager.Notify("net:chat", new object[] { info.chatMsg });
    }

    /// <summary>
    /// An init message clears the broadcast list before appending. Later messages only append, so
    /// the list grows until the next init.
    /// </summary>
    public void SelfBroadCastMsg(S2C_BroadCast info)
    {
        Debug.Log("SelfBroadCastMsg");

        var pm = Globals.PPM;

        if (info.bInit)
        {
            pm.m_broadList.Clear();
        }
        for (int i = 0; i < info.msgs.Count; ++i)
        {
            var spMsg = new BroadCastMsg();
            spMsg.Parse(info.msgs[i],info.bInit);
            pm.m_broadList.Add(spMsg);
        }

    }

    /// <summary>
    /// Always clears before appending, regardless of bInit. bInit is still passed through to each
    /// message's Parse.
    /// </summary>
    public void clearCurrentBroadCastQueneAndPushSome(S2C_BroadCast info)
    {
        Debug.Log("clearCurrentBroadCastQueneAndPushSome");

        var pm = Globals.PPM;

        pm.m_broadList.Clear(); 
        for (int i = 0; i < info.msgs.Count; ++i)
        {
            var spMsg = new BroadCastMsg();
            spMsg.Parse(info.msgs[i], info.bInit);
            pm.m_broadList.Add(spMsg);
        }

    }

    /// <summary>
    /// Applies lesson steps and stage progress. Types in unlocks are stored as 0 without per-type
    /// events, followed by one unlock_refresh. Types in newUnlocks are stored as 1 with an event
    /// each. Indexer assignment means repeated types overwrite rather than throw.
    /// </summary>
    public void SelfUnlockInfo(S2C_Get_Unlock_Info info)
    {
        Debug.Log("SelfUnlockInfo");

        foreach(ixtador.KeyValueInt ls in info.lessons)
        {
            Globals.Instance.LessonManager.SetLessonStepValue((Enums.LessonType)ls.key, ls.value);
        }

        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        pm.m_stageClearID = info.stage;
        pm.m_nextStageID = info.nextStage;
        pm.m_eliteNextStage = info.nextEliteStage;
        pm.m_eliteStage = info.eliteStage;

        foreach (int ltint in info.unlocks)
        {
            var type = (Enums.UILockType)ltint;
            pm.m_uilocks[type] = 0;
        }

        ms_networkPub.NotifyUnlockRefresh();

        foreach (int ltint in info.newUnlocks)
        {
            var type = (Enums.UILockType)ltint;

            pm.m_uilocks[type] = 1;
            ms_networkPub.NotifyUnlock(type);
        }
    }

    /// <summary>
    /// Updates only the normal stage fields; elite progress from the same message type is handled
    /// by SelfEliteStageClear.
    /// </summary>
    public void SelfStageClear(S2C_Stage_Clear info)
    {
        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        pm.m_stageClearID = info.stage;
        pm.m_nextStageID = info.nextStage;

        Debug.Log("SelfStageClear" + pm.m_stageClearID);
    }

    /// <summary>
    /// Same as the newUnlocks part of SelfUnlockInfo, without the refresh event.
    /// </summary>
    public void SelfNewUnlock(S2C_New_UnLock info)
    {
        Debug.Log("SelfNewUnlock");

        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        foreach (int ltint in info.newUnlocks)
        {
            var type = (Enums.UILockType)ltint;

            pm.m_uilocks[type] = 1;
            ms_networkPub.NotifyUnlock(type);
        }
    }

    /// <summary>
    /// bStart rebuilds the daily list with AddItem and raises one refresh. Otherwise each entry is
    /// merged with SetItem and raises its own change. In both paths, type 1010 also copies its
    /// useCnt into m_onlineRewardCoolDown.
    /// </summary>
    public void SelfGetDailyInfo(S2C_Get_Daily_Info info)
    {
        Debug.Log("SelfGetDailyInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_UseDaily);

        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        if (info.bStart)
        {
            pm.m_dailyInfo.Clear();
            foreach (GetDailyInfo gdi in info.infos)
            {
                DailyItem item = new DailyItem();
                item.m_type = gdi.type;
                item.m_cnt = gdi.cnt;
                item.m_back = gdi.back;
                item.m_useCnt = gdi.useCnt;

                pm.m_dailyInfo.AddItem(item);

                if (gdi.type == 1010)
                {
                    pm.m_onlineRewardCoolDown = gdi.useCnt;
                }
            }
            ms_networkPub.NotifyDailyRerfresh();
        }
        else
        {
            foreach (GetDailyInfo gdi in info.infos)
            {
                DailyItem item = new DailyItem();
                item.m_type = gdi.type;
                item.m_cnt = gdi.cnt;
                item.m_back = gdi.back;
                item.m_useCnt = gdi.useCnt;

                pm.m_dailyInfo.SetItem(item);

                if (gdi.type == 1010)
                {
                    pm.m_onlineRewardCoolDown = gdi.useCnt;
                }

                ms_networkPub.NotifyDailyChange(gdi.type);
            }
        }
    }

    public void SelfDailyRewardReturn(S2C_Daily_Reward_Return info)
    {
        Debug.Log("SelfDailyRewardReturn");
        ms_networkPub.NotifyDailyRewardReturn(info.dailyType, info.value, info.rewards, info.name);
    }

    /// <summary>
    /// Releases the daily and adventure point waits and shows a tip for the code without checking
    /// it for zero.
    /// </summary>
    public void SelfGetDailyReturn(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfGetDailyReturn");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_UseDaily);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AdventurePoint);

        FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_12);
    }

    /// <summary>
    /// Builds live boss state (scene, current hp, rank list) and publishes it as an update.
    /// </summary>
    public void SelfBossInfo(S2C_BossInfo info)
    {
        Debug.Log("SelfBossInfo");

        BossInfo bi = new BossInfo();
        bi.m_sceneId = info.bossScene;
        bi.m_hp = info.hp;
        foreach (var si in info.ranks)
        {
            BossRankInfo br = new BossRankInfo();
            br.m_damage = si.damage;
            br.m_name = si.name;
            br.m_rank = si.rank;
            br.m_uid = si.uid;

            bi.m_ranks.Add(br);
        }
        ms_networkPub.NotifyBossInfoUpdate(bi);
    }


    public void SelfBossKilledInfo(S2C_BossKilled info)
    {
        Debug.Log("SelfBossKilledInfo");

        BossInfo bi = new BossInfo();
        foreach (var si in info.ranks)
        {
            BossRankInfo br = new BossRankInfo();
            br.m_damage = si.damage;
            br.m_name = si.name;
            br.m_rank = si.rank;
            br.m_uid = si.uid;

            bi.m_ranks.Add(br);
        }
        bi.m_killers = info.killers;

        ms_networkPub.NotifyBossKilled(bi);
    }

    public void SelfBossBattleError(S2C_BossBattleError info)
    {
        Debug.Log("SelfBossBattleError");

        FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_13);
    }

    /// <summary>
    /// Current hp is set to the maximum. The boss name is found through the scene's boss entry and
    /// then that boss's monster data, so both tables must hold the scene.
    /// </summary>
    public void SelfBossDetailInfo(S2C_BossDetailInfo info)
    {
        Debug.Log("SelfBossDetailInfo");
        BossInfo bi = new BossInfo();
        bi.m_sceneId = info.bossScene;
        bi.m_maxHp = info.maxHp;
        bi.m_level = info.level;
        bi.m_hp = info.maxHp;
        bi.m_coolTime = SD.TFloat(info.coolTime);

        BossData bd = Globals.Instance.BossTable.GetBossBySceneID(info.bossScene);
        MonsterData md = Globals.Instance.MonsterTable.GetMonster(bd.m_bossId);
        bi.m_bossName = md.m_name;

        ms_networkPub.NotifyBossInfo(bi);
    }

    public void SelfBossBattleRecord(S2C_BossBattleRecord info)
    {
        Debug.Log("SelfBossBattleRecord");

        ms_networkPub.NofityBossBattle(info.record);
    }

    /// <summary>
    /// Builds only the player's own boss stats and releases the revive and inspire waits.
    /// </summary>
    public void SelfBossBattleSingleInfo(S2C_BossBattleSingleInfo info)
    {
        Debug.Log("SelfBossBattleSingleInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_BossRevive);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_BossInspire);

        BossInfo bi = new BossInfo();
        bi.m_startCoolTime = SD.TFloat(info.coolDown);
        bi.m_selfDamage = info.damage;
        bi.m_inspireCnt = info.inspireCnt;
        bi.m_reviveCnt = info.reviveCnt;

        ms_networkPub.NotifyBossInfoSelf(bi);
    }

    public void SelfShopReturn(S2C_ShopReturn info)
    {
        Debug.Log("SelfShopReturn");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Shop);

        if (info.errCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_14);
        }
    }

    /// <summary>
    /// Clears the buy-back list and refills it through SetGetBackList; tmp is the same list object
    /// as pm.m_getBack.
    /// </summary>
    public void SelfBuyBackInfo(S2C_BuyBackInfo info)
    {
        Debug.Log("SelfBuyBackInfo");

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var pm = serverPlayer.m_Property.m_mainPro;

        List<ItemSlotInfo> tmp = pm.m_getBack;
        List<Item> items = info.items;
        tmp.Clear();
        for (int i = 0; i < items.Count; ++i)
        {
            pm.SetGetBackList(items[i].itemID, items[i].pos, items[i].itemNum);
        }

        ms_shopPub.NotifyGet();
    }

    /// <summary>
    /// The refresh time is converted with SD.TFloat before the items, recent buys and time are
    /// handed to the main property.
    /// </summary>
    public void SelfSecretShopInfo(S2C_SecretShopInfo info)
    {
        Debug.Log("SelfSecretShopInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_SecretBuy);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_SecretRefresh);

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain pm = serverPlayer.m_Property.m_mainPro;
        pm.SetSecretShopMess(info.items, info.recentBuys, SD.TFloat(info.refreshTime));

        ms_secretShopPub.NotifyGet();
    }

    public void SelfSecretShopError(S2C_SecretShopError info)
    {
        Debug.Log("SelfSecretShopError");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_SecretBuy);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_SecretRefresh);

        if (info.errCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_30);
        }
    }

    /// <summary>
    /// An init message rebuilds the talent dictionary; later messages update known talents and add
    /// new ones. The clear count and available points are refreshed in both cases, and both player
    /// and pet details are marked dirty.
    /// </summary>
    public void SelfTalentInfo(S2C_TalentInfo info)
    {
        Debug.Log("SelfTalentInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_LearnTalent);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ClearTalent);

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        var pm = serverPlayer.m_Property.m_mainPro;

        if (info.bInit)
        {
            pm.m_talents.Clear();
            for (int i = 0; i < info.talents.Count; i++)
            {
                var item = info.talents[i];
                TalentInfo ti = new TalentInfo(item.talentID, item.talentLevel);
                pm.m_talents.Add(item.talentID, ti);
            }
        }
        else
        {
            for (int i = 0; i < info.talents.Count; i++)
            {
                var item = info.talents[i];

                if (pm.m_talents.ContainsKey(item.talentID))
                {
                    pm.m_talents[item.talentID].m_lv = item.talentLevel;
                }
                else
                {
                    TalentInfo ti = new TalentInfo(item.talentID, item.talentLevel);
                    pm.m_talents.Add(item.talentID, ti);
                }
            }

        }
        pm.m_clearCount = info.clearCnt;
        pm.SetTalentCount();

        serverPlayer.m_Property.SetDetailDirty();
        pm.SetPetDetailDirty();

        // Publishes the server's changed list, not the whole stored dictionary.
        ms_talentPub.NotifyUpdate(info.talents);
    }

    public void SelfTalentError(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfTalentError");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_LearnTalent);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ClearTalent);

        if (info.errorCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_31);
        }
    }

    /// <summary>
    /// A full stone snapshot merged into the stored state. Stones and bag slots are upserted and
    /// never removed here.
    /// </summary>
    public void SelfStoneTotalInfo(S2C_StoneTotalInfo info)
    {
        Debug.Log("SelfStoneTotalInfo");

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain pm = serverPlayer.m_Property.m_mainPro;
        for (int i = 0; i < info.stones.Count; i++)
        {
            ixtador.StoneInfo item = info.stones[i];
            StoneInfo ti = new StoneInfo(item.index, item.id, item.level, item.exp);

            if (!pm.m_stones.ContainsKey(ti.m_index))
            {
                pm.m_stones.Add(item.index, ti);
            }
            else
            {
                pm.m_stones[item.index] = ti;
            }
        }
        for (int i = 0; i < info.bags.Count; i++)
        {
            StoneSlotInfo item = info.bags[i];
            if (!pm.m_stoneBags.ContainsKey(item.slot))
            {
                pm.m_stoneBags.Add(item.slot, item.stoneIndex);
            }
            else
            {
                pm.m_stoneBags[item.slot] = item.stoneIndex;
            }
        }
        // Equip sockets are nested as equip index to slot to stone index. An existing slot is
        // overwritten when the slot number is positive and removed otherwise. A new slot or a new
        // equip gets the entry added as sent.
        for (int i = 0; i < info.equips.Count; i++)
        {
            StoneEquipInfo item = info.equips[i];
            int equipIndex = item.equipIndex;

            if (!pm.m_stoneEquips.ContainsKey(item.equipIndex))
            {
                Dictionary<int, int> dic = new Dictionary<int, int>();
                dic.Add(item.slot, item.stoneIndex);

                pm.m_stoneEquips.Add(item.equipIndex, dic);
            }
            else
            {
                Dictionary<int, int> dic = pm.m_stoneEquips[equipIndex];


                if (dic.ContainsKey(item.slot))
                {
                    if (item.slot > 0)
                    {
                        dic[item.slot] = item.stoneIndex;
                    }
                    else
                    {
                        dic.Remove(item.slot);
                    }
                }
                else
                {
                    dic.Add(item.slot, item.stoneIndex);
                }
            }
        }
        // No event follows this snapshot; only the detail dirty flag is set.
        pm.m_clipCount = info.clipCnt;
        pm.m_totalBagCount = info.totalBagCount;



        serverPlayer.m_Property.SetDetailDirty();
    }

    /// <summary>
    /// Rebuilds the stones in the hole from scratch; a duplicate index in one message makes Add
    /// throw.
    /// </summary>
    public void SelfStoneHoleInfo(S2C_StoneHoleInfo info)
    {
        Debug.Log("SelfStoneHoleInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StoneHole);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_UseLadar);

        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        pm.m_stonesInHole.Clear();
        pm.m_vipStoneHoleFirstFree = info.bFreeRadar;
        for (int i = 0; i < info.stones.Count; i++)
        {
            HoleStoneInfo item = info.stones[i];

            pm.m_stonesInHole.Add(item.index, item.stoneID);
        }

        pm.m_freeCount = info.freeCnt;
        pm.m_holeLevel = info.holeLevel;

        ms_stonePub.NotifyHoleInfo(info.cmdSource);
    }

    /// <summary>
    /// Releases every stone-related wait, since the error message does not say which request
    /// failed, and shows a tip for non-zero codes.
    /// </summary>
    public void SelfStoneError(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfStoneError");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_extendStoneBag);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StoneHole);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StoneBag);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_UseLadar);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_BuyStone);

        if (info.errorCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_32);
        }
    }

    public void SelfStoneBagExtend(S2C_StoneBagExtend info)
    {
        Debug.Log("SelfStoneBagExtend");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_extendStoneBag);

        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        pm.m_totalBagCount = info.totalBagCount;

        ms_stonePub.NotifyBagExtend(info.totalBagCount);
    }

    public void SelfStoneClipInfo(S2C_StoneClipInfo info)
    {
        Debug.Log("SelfStoneClipInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_BuyStone);

        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
        pm.m_clipCount = info.count;
        Debug.Log("info.count:"+info.count);
        ms_stonePub.NotifyClipUpdate(info.count);
    }

    /// <summary>
    /// A stone delta. Stones are upserted. A bag slot with stone index 0 is removed if present and
    /// ignored if absent.
    /// </summary>
    public void SelfStoneInfo(S2C_StoneInfo info)
    {
        Debug.Log("SelfStoneInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StoneBag);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_BuyStone);

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain pm = serverPlayer.m_Property.m_mainPro;

        for (int i = 0; i < info.stones.Count; i++)
        {
            ixtador.StoneInfo item = info.stones[i];
            StoneInfo ti = new StoneInfo(item.index, item.id, item.level, item.exp);

            if (!pm.m_stones.ContainsKey(ti.m_index))
            {
                pm.m_stones.Add(item.index, ti);
            }
            else
            {
                pm.m_stones[item.index] = ti;
            }
        }
        for (int i = 0; i < info.bags.Count; i++)
        {
            StoneSlotInfo item = info.bags[i];
            if (!pm.m_stoneBags.ContainsKey(item.slot))
            {
                if(item.stoneIndex != 0)
                {
                    pm.m_stoneBags.Add(item.slot, item.stoneIndex);
                }
            }
            else
            {
                if(item.stoneIndex == 0)
                {
                    pm.m_stoneBags.Remove(item.slot);
                }
                else
                {
                    pm.m_stoneBags[item.slot] = item.stoneIndex;
                }
            }
        }
        for (int i = 0; i < info.equips.Count; i++)
        {
            StoneEquipInfo item = info.equips[i];
            int equipIndex = item.equipIndex;
            if (!pm.m_stoneEquips.ContainsKey(item.equipIndex))
            {
                Dictionary<int, int> dic = new Dictionary<int, int>();
                dic.Add(item.slot, item.stoneIndex);

                pm.m_stoneEquips.Add(item.equipIndex, dic);
            }
            else
            {
                Dictionary<int, int> dic = pm.m_stoneEquips[equipIndex];
                
                // For a known slot, a positive stone index overwrites and anything else removes
                // it. An unknown slot, or a new equip entry, is added even when its stone index is
                // 0.
                if (dic.ContainsKey(item.slot))
                {
                    if(item.stoneIndex >0)
                    {
                        dic[item.slot] = item.stoneIndex;
                    }
                    else
                    {
                        dic.Remove(item.slot);
                    }
                }
                else
                {
                    dic.Add(item.slot, item.stoneIndex);
                }
            }
        }

        serverPlayer.m_Property.SetDetailDirty();

        ms_stonePub.NotifyBagChange();
    }

    /// <summary>
    /// Stores the free flags and the three attributes (dex, int, str) both in m_playerFosterValues
    /// and in m_playerFosterMess. It then raises three events for foster info, equip stats and pet
    /// foster.
    /// </summary>
    public void SelfFosterInfo(S2C_FosterInfo info)
    {
        Debug.Log("SelfFosterInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AcceptFoster);

        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        pm.m_serverPlayerFosterFinalFree = info.bFreePlayerFoster;
        pm.m_serverPetFosterFinalFree = info.bFreePetFoster;
        pm.m_playerFosterValues.SetValue(info.attrDex, info.attrInt, info.attrStr);

        Dictionary<int, int> dic = pm.m_playerFosterMess;
        if (dic.ContainsKey((int)FosterType.DEX))
        {
            dic[(int)FosterType.DEX] = info.attrDex;
        }
        else
        {
            dic.Add((int)FosterType.DEX, info.attrDex);
        }

        if (dic.ContainsKey((int)FosterType.INT))
        {
            dic[(int)FosterType.INT] = info.attrInt;
        }
        else
        {
            dic.Add((int)FosterType.INT, info.attrInt);
        }

        if (dic.ContainsKey((int)FosterType.STR))
        {
            dic[(int)FosterType.STR] = info.attrStr;
        }
        else
        {
            dic.Add((int)FosterType.STR, info.attrStr);
        }

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        serverPlayer.m_Property.SetDetailDirty();

        ms_playerFosterPub.NotifyGetInfo();

        ms_equipPub.NotifyUpdate();

        ms_petFosterPub.SetPetFosterFree();
    }

    public void SelfFosterReturn(S2C_FosterReturn info)
    {
        Debug.Log("SelfFosterReturn");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Foster);

        // The rolled values are packed into a new dictionary and only published; nothing is stored
        // until a later foster info message.
        Dictionary<int, int> dic = new Dictionary<int, int>()
        {
            {(int)FosterType.DEX,info.attrDex},
            {(int)FosterType.INT,info.attrInt},
            {(int)FosterType.STR,info.attrStr}
        };

        ms_playerFosterPub.NotifyGetRefresh(dic, info.fosterLevel);
    }

    public void SelfFosterError(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfFosterError");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Foster);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AcceptFoster);

        if (info.errorCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_33);
        }
    }

    public void SelfPetFosterReturn(S2C_PetFosterReturn info)
    {
        Debug.Log("SelfPetFosterReturn");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PetFoster);

        // Six pet attributes are keyed by ExtraProperty and published together with the foster
        // level and pet id; nothing is stored here.
        Dictionary<int, int> dic = new Dictionary<int, int>()
        {
            {(int)ExtraProperty.CRI,info.attrCRI},
            {(int)ExtraProperty.HIT,info.attrHIT},
            {(int)ExtraProperty.MATK,info.attrMATK},
            {(int)ExtraProperty.PATK,info.attrPATK},
            {(int)ExtraProperty.PEN,info.attrPEN},
            {(int)ExtraProperty.SPEED,info.attrSpeed}
        };

        ms_petFosterPub.NotifyGetRefresh(dic, info.fosterLevel, info.petID);
    }

    public void SelfDrugError(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfDrugError");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_UseDrug);

        if (info.errorCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_34);
        }
    }

    /// <summary>
    /// Each attribute type owns an array indexed by level minus one, so level 1 writes index 0. The
    /// type must already be a key and the level must be at least 1, or the lookup or index throws.
    /// Only non-init messages raise per-entry drug events.
    /// </summary>
    public void SelfDrugInfo(S2C_DrugInfo info)
    {
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_UseDrug);

        Actor serverPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain pm = serverPlayer.m_Property.m_mainPro;
        Dictionary<int, int[]> drugs = pm.m_drugs;

        serverPlayer.m_Property.SetDetailDirty();

        if (info.bInit)
        {
            List<ixtador.DrugData> data = info.drugs;
            for (int i = 0; i < data.Count; i++)
            {
                ixtador.DrugData item = data[i];

                int type = item.attrType;

                int[] tmp = drugs[type];
                tmp[item.level - 1] = item.cnt;
            }
        }
        else
        {
            List<ixtador.DrugData> data = info.drugs;
            for (int i = 0; i < data.Count; i++)
            {
                ixtador.DrugData item = data[i];

                int type = item.attrType;
                int[] tmp = drugs[type];
                tmp[item.level - 1] = item.cnt;

                ms_drugPub.Updata(item.attrType, item.level, item.cnt);
            }
        }
        Debug.Log("SelfDrugInfo");
        ms_equipPub.NotifyUpdate();
    }

    public void SelfRestInfo(S2C_RestInfo info)
    {
        Debug.Log("SelfRestInfo");

        ms_networkPub.NotifyRestStart(info.exp, info.remainSecond);
    }

    public void SelfAutoBattleInfo(S2C_AutoBattleInfo info)
    {
        Debug.Log("SelfAutoBattleInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AutoBattleSpeedUp);

        ms_networkPub.NotifyAutoBattle(info);
    }

    public void SelfAutoBattleError(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfAutoBattleError");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AutoBattleSpeedUp);

        if (info.errorCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_38);
        }
    }

    public void SelfMail(S2C_Mail info)
    {
        Debug.Log("SelfMail");

        ms_networkPub.NotifyMail(info.messages);
    }
    /// <summary>
    /// The only effect is to clear LocalLogic.IsRest.
    /// </summary>
    public void SelfRestServerStop()
    {
        Debug.Log("SelfRestServerStop");
        LocalLogic.IsRest = false;
    }

    /// <summary>
    /// Copies the tower progress into the existing NowTowerMessage object held by the main
    /// property, so holders of that object see the new values.
    /// </summary>
    public void SelfTowerInfo(S2C_TowerInfo info)
    {
        Debug.Log("SelfTowerInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_TowerBattle);

        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
        NowTowerMessage mess = pm.m_nowTowerMessage;
        mess.CanAutoBattle = info.canAutoBattle;
        mess.Layer = info.layer;
        mess.Stage = info.stage;
        mess.MaxLayer = info.maxLayer;
        ms_towerPub.Info();

    }

    /// <summary>
    /// Also releases the sign and wash waits, since those requests share this error reply.
    /// </summary>
    public void SelfTowerError(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfTowerError");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_TowerBattle);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Sign);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Wash);

        if (info.errorCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_39);
        }
    }

    /// <summary>
    /// Builds the replay context from the stage id and reward, then starts playback.
    /// </summary>
    public void SelfTowerBattleRecord(S2C_TowerBattleRecord info)
    {
        Debug.Log("SelfTowerBattleRecord");

        TowerBattleRecData tbrd;

        tbrd = new TowerBattleRecData();
        tbrd.m_stageId = info.stageID;
        tbrd.m_reward = info.reward;

        LocalLogic.StartBattleRecord(info.record, tbrd);
    }

    public void SelfTowerReward(S2C_TowerReward info)
    {
        Debug.Log("SelfTowerReward");

        TowerBattleMessage tbm = new TowerBattleMessage();
        tbm.m_crystal = info.reward.crystal;
        tbm.m_exp = info.reward.exp;
        tbm.m_honor = info.reward.honor;
        tbm.m_money = info.reward.money;
        tbm.m_rmb = info.reward.rmb;
        ms_towerPub.BattleMessage(tbm);
    }

    public void SelfCrystalInfo(S2C_CrystalInfo info)
    {
        Debug.Log("SelfCrystalInfo");
        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
        pm.m_crystal = info.crystal;
        ms_signPub.ChangeCrystal();   
    }

    /// <summary>
    /// An init message rebuilds the sign map of equip index to slot to SignInfo; a duplicate slot
    /// or equip makes Add throw. Later messages update existing SignInfo objects in place with
    /// SetSignInfo, so references held elsewhere see the new values, and add new slots and equips.
    /// </summary>
    public void SelfSignInfo(S2C_SignInfo info)
    {
        Debug.Log("SelfSignInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Sign);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Wash);

        Dictionary<int, Dictionary<int, SignInfo>> allList = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_signs;
        Globals.PPM.m_autoSignIsFreeFirst = info.bFreeAutoSign;
        List<ixtador.SignInfo> serverInfo = info.sinfos;


        Globals.PPM.m_parentPro.SetDetailDirty();


        if (info.bInit)
        {
            allList.Clear();
            for (int i = 0; i < serverInfo.Count; i++)
            {
                ixtador.SignInfo item = serverInfo[i];
                int equipIndex = item.equipIndex;

                List<ixtador.SignData> list = item.data;
                Dictionary<int, SignInfo> data = new Dictionary<int, SignInfo>();
                for (int j = 0; j < list.Count; j++)
                {
                    ixtador.SignData msg = list[j];
                    SignInfo pInfo = new SignInfo(msg.signID, msg.slot, equipIndex, msg.value);

                    data.Add(msg.slot, pInfo);
                }
                allList.Add(equipIndex, data);
                
            }
        }
        else
        {
            for (int i = 0; i < serverInfo.Count; i++)
            {
                ixtador.SignInfo item = serverInfo[i];
                int equipIndex = item.equipIndex;

                List<ixtador.SignData> list = item.data;
                Dictionary<int, SignInfo> data = null;
                if (allList.ContainsKey(equipIndex))
                {
                    data = allList[equipIndex];
                }
                else
                {
                    data = new Dictionary<int, SignInfo>();
                    allList.Add(equipIndex, data);
                }
                for (int j = 0; j < list.Count; j++)
                {
                    
                    ixtador.SignData msg = list[j];
                    SignInfo pInfo = null;
                    if(data.ContainsKey(msg.slot))
                    {
                        data[msg.slot].SetSignInfo(msg.signID,msg.slot,equipIndex, msg.value);
                    }
                    else
                    {
                        pInfo = new SignInfo(msg.signID, msg.slot, equipIndex, msg.value);
                        data.Add(msg.slot, pInfo);
                    }

                    
                }
            }
        }

        ms_signPub.Info();
    }

    /// <summary>
    /// Builds candidate results keyed by their position in the server list. Every candidate uses
    /// the message's equip index, and nothing is stored on the player.
    /// </summary>
    public void SelfAutoSignInfo(S2C_AutoSignInfo info)
    {
        Debug.Log("SelfAutoSignInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Sign);

        int equipIndex = info.equipIndex;
        List<ixtador.SignInfo> serverInfo = info.sinfos;

        Dictionary<int, List<SignInfo>> list = new Dictionary<int,List<SignInfo>>();

        Globals.PPM.m_parentPro.SetDetailDirty();
        for (int i = 0; i < serverInfo.Count; i++)
        {
            List<SignInfo> makeInfo = new List<SignInfo>();

            List<ixtador.SignData> data = serverInfo[i].data;
            for (int j = 0; j < data.Count; j++)
            {
                ixtador.SignData msg = data[j];
                SignInfo pInfo = new SignInfo(msg.signID, msg.slot,equipIndex, msg.value);

                makeInfo.Add(pInfo);
            }
            list.Add(i, makeInfo);
        }

        ms_signPub.AutoSign(equipIndex, list);
    }


    public void SelfAutoWashInfo(S2C_AutoWashInfo info)
    {
        Debug.Log("SelfAutoWashInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_Wash);

        ms_signPub.AutoWash(info.equipIndex,info.slot,info.values);
    }

    /// <summary>
    /// Converts every room, then publishes a full snapshot with clear stages and the reset flag on
    /// init, or just the converted rooms otherwise.
    /// </summary>
    public void SelfTeamPveInfo(S2C_TeamPveInfo info)
    {
        Debug.Log("SelfTeamPveInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PveRoom);

        List<TeamPveInfo> tpInfo = new List<TeamPveInfo>();

        List<ixtador.TeamPveInfo> serverInfo = info.infos;
        for (int i = 0; i < serverInfo.Count; i++)
        {
            ixtador.TeamPveInfo item = serverInfo[i];
            TeamPveInfo tItem = new TeamPveInfo();
            tItem.Parse(item);
            tpInfo.Add(tItem);
        }
        if (info.bInit)
        {
            ms_pvePub.info(tpInfo, info.clearStages, info.bReseted);
        }
        else
        {
            ms_pvePub.update(tpInfo);
        }
    }

    /// <summary>
    /// item and tpDate refer to the same TeamPVEData object. The raw message is published before
    /// playback starts, so listeners run before the replay begins.
    /// </summary>
    public void SelfTeamPveBattleRecord(S2C_TeamPveBattleRecord info)
    {
        Debug.Log("SelfTeamPveBattleRecord");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PveBattle);

        TeamPVEData tpDate;

        tpDate = new TeamPVEData();
        TeamPVEData item = tpDate;
        item.m_stage = info.stageID;
        item.m_honor = info.honor;
        item.m_medal = info.medal;
        item.m_medalCount = info.medalCount;
        item.m_money = info.money;
        tpDate = item;

        EventManager.Notify("net:team_pve_battle", new object[] { info });

        LocalLogic.StartBattleRecord(info.record,tpDate);
    }

    public void SelfTeamPveError(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfTeamPveError");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PveRoom);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_PveBattle);

        if (info.errorCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_40);
        }
    }

    public void SelfSocialInfo(S2C_SocialInfo info)
    {
        Debug.Log("SelfSocialInfo");

        EventManager.Notify("net:social_info", new object[] { info });
    }

    /// <summary>
    /// Publishes code, type and people for every reply, then shows a tip for non-zero codes using
    /// the same SE.DES code as team PvE errors.
    /// </summary>
    public void SelfSocialReturn(S2C_SocialReturn ret)
    {
        Debug.Log("SelfSocialReturn");

        EventManager.Notify("net:social_event", new object[] { ret.errcode, ret.type, ret.people });

        if(ret.errcode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(ret.errcode, SE.DES.ERR_40);
        }
    }

    public void SelfSocialOpenPMDialog(S2C_OpenDialog od)
    {
        Debug.Log("SelfSocialOpenPMDialog");

        EventManager.Notify("net:chat_log", new object[] { od.uid, od.chatMsgs });
    }

    public void SelfArmyBaseInfo(S2C_ArmyBase info)
    {
        Debug.Log("SelfArmyBaseInfo");

        ArmyBase army = new ArmyBase();
        army.Parse(info);

        ms_armyPub.GetArmyBase(army);
    }

    /// <summary>
    /// Releases every guild-related wait, since the error does not say which request failed.
    /// </summary>
    public void SelfArmyError(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfArmyError");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyMember);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyJoin);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyApply);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyDonation);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyCake);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyReward);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_InspireArmyBattle);

        if (info.errorCode != 0)
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_41);
        }
    }

    /// <summary>
    /// Converts each server guild entry into the client type before publishing with the page
    /// numbers.
    /// </summary>
    public void SelfArmyListInfo(S2C_ArmyList info)
    {
        Debug.Log("SelfArmyListInfo");

        List<ixtador.ArmyListInfo> list = info.armys;
        List<ArmyListInfo> aList = new List<ArmyListInfo>();

        foreach (ixtador.ArmyListInfo army in list)
        {
            ArmyListInfo mAi = new ArmyListInfo();
            mAi.Parse(army);

            aList.Add(mAi);
        }

        ms_armyPub.GetArmyList(aList, info.page, info.maxPage);
    }

    public void SelfArmyListDetailInfo(S2C_ArmyListDetail info)
    {
        Debug.Log("SelfArmyListDetailInfo");

        List<ArmyMember> members = new List<ArmyMember>();

        List<ixtador.ArmyMember> serverMem = info.members;
        for (int i = 0; i < serverMem.Count; i++)
        {
            ixtador.ArmyMember item = serverMem[i];
            ArmyMember aMem = new ArmyMember();
            aMem.Parse(item);

            members.Add(aMem);
        }

        ms_armyPub.GetArmyDetail(info.exp, info.description, members);
    }

    /// <summary>
    /// Unlike the detail reply, this member list releases the member wait and carries the guild id.
    /// </summary>
    public void SelfArmyMemberInfo(S2C_ArmyMember info)
    {
        Debug.Log("SelfArmyMemberInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyMember);

        List<ArmyMember> members = new List<ArmyMember>();

        List<ixtador.ArmyMember> serverMem = info.members;
        for (int i = 0; i < serverMem.Count; i++)
        {
            ixtador.ArmyMember item = serverMem[i];
            ArmyMember aMem = new ArmyMember();
            aMem.Parse(item);

            members.Add(aMem);
        }

        ms_armyPub.GetMemeber(info.armyID, members);
    }

    public void SelfArmyLogInfo(S2C_ArmyLog info)
    {
        Debug.Log("SelfArmyLogInfo");

        List<ArmyLog> logs = new List<ArmyLog>();

        List<ixtador.ArmyLog> serverLog = info.logs;
        for (int i = 0; i < serverLog.Count; i++)
        {
            ixtador.ArmyLog item = serverLog[i];
            ArmyLog aLog = new ArmyLog();
            aLog.Parse(item);

            logs.Add(aLog);
        }

        ms_armyPub.GetLogs(info.armyID, logs);
    }

    public void SelfArmyApplyInfo(S2C_ArmyApply info)
    {
        Debug.Log("SelfArmyApplyInfo");

        List<ArmyApply> applys = new List<ArmyApply>();

        List<ixtador.ArmyApply> serverApp = info.applys;
        for (int i = 0; i < serverApp.Count; i++)
        {
            ixtador.ArmyApply item = serverApp[i];
            ArmyApply aApp = new ArmyApply();
            aApp.Parse(item);

            applys.Add(aApp);
        }

        ms_armyPub.GetApplys(info.armyID, applys, info.page, info.maxPage);
    }

    public void SelfArmyReturn(S2C_ArmyReturn info)
    {
        Debug.Log("SelfArmyBaseInfo");
    }

    public void SelfArmyJoin(S2C_JoinInfo info)
    {
        Debug.Log("SelfArmyJoin");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyJoin);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyApply);
        ms_armyPub.ApplyResult(info.armyID, info.bJoin, info.uid);
    }

    public void SelfDiamondBoard(S2C_DiamondBoard info)
    {
        Debug.Log("SelfDiamondBoard");

        EventManager.Notify("net:social_diamond_board", new object[] { info });
    }

    public void SelfDiamondInfo(S2C_DiamondInfo info)
    {
        Debug.Log("SelfDiamondInfo");

        EventManager.Notify("net:social_diamond_info", new object[] { info });
    }

    /// <summary>
    /// The chained assignments write the guild id and name to both the player property and the main
    /// property, so the two stay equal. Two events follow: createresut and army_info_update.
    /// </summary>
    public void SelfArmyPlayerInfo(S2C_ArmyPlayerInfo info)
    {
        Debug.Log("SelfArmyPlayerInfo");
        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property;
        var mpm = pm.m_mainPro;
        pm.m_armyID = mpm.m_armyID = info.armyID;
        pm.m_armyName = mpm.m_armyName = info.armyName;
        mpm.m_armyTitle = info.armyTitle;
        mpm.m_armyRemainPoint = info.pointRemain;

        ms_armyPub.CreateArmy();

        EventManager.Notify("net:army_info_update", new object[] { });
    }

    /// <summary>
    /// Stores the pvp state and registration and keeps a reference to the whole message for later
    /// reads.
    /// </summary>
    public void SelfArmyActivityInfo(S2C_ArmyActivityInfo info)
    {
        Debug.Log("SelfArmyActivityInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyDonation);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyCake);
        Globals.PPM.m_pvpState = info.pvpState;
        Globals.PPM.m_pvpReg = info.pvpPlayerReg;
        Globals.PPM.m_armyActivityInfo = info;

        EventManager.Notify("net:army_activity_info", new object[] { info });
    }

    public void SelfArmyQQInfo(S2C_QQInfo info)
    {
        Debug.Log("SelfArmyQQInfo");
        ms_armyPub.GetArmyMess(info);
    }

    public void SelfArmyBattleInfo(S2C_ArmyBattleInfo info)
    {
        Debug.Log("SelfArmyBattleInfo");

        EventManager.Notify("net:army_battle_enter", new object[] { info });
    }

    public void SelfArmyBattleRecord(S2C_TeamPvPBattleRecord info)
    {
        Debug.Log("SelfArmyBattleRecord");
        EventManager.Notify("net:army_battle_start", new object[] { info });
    }

    public void SelfArmyBattleInfoAfterRecord(S2C_ArmyBattleInfoAfterRecord info)
    {
        Debug.Log("SelfArmyBattleInfoAfterRecord");

        EventManager.Notify("net:army_battle_info_after_record", new object[] { info });
    }

    /// <summary>
    /// Converts the registered guild list; selfArmy is read but not published.
    /// </summary>
    public void SelfArmyRegInfo(S2C_ArmyRegInfo info)
    {
        Debug.Log("SelfArmyRegInfo");
        List<ArmyReg> list = new List<ArmyReg>();

        ixtador.ArmyRegInfo regInfo = info.selfArmy;
        List<ixtador.ArmyRegInfo> serverInfo = info.armys;

        for (int i = 0; i < serverInfo.Count; i++)
        {

            ArmyReg item = new ArmyReg();
            item.Parse(serverInfo[i]);

            list.Add(item);
        }
        ms_armyPub.GetArmyRegList(list);
    }

    public void SelfArmyCakeLogInfo(S2C_CakeLogInfo info)
    {
        Debug.Log("SelfArmyCakeLogInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyCake);

        List<ixtador.CakeLog> serverInfo = info.logs;

        UnityEngine.Debug.LogWarning("logs.count: " + serverInfo.Count);
        List<CakeLog> list = new List<CakeLog>();

        for(int i = 0 ; i < serverInfo.Count ; i++)
        {
            CakeLog item = new CakeLog();
            item.Parse(serverInfo[i]);
            list.Add(item);
        }

        ms_armyPub.ArmyCakeLogs(list);
    }

    /// <summary>
    /// Converts the result entries and passes the match list and the lastSunday text straight
    /// through.
    /// </summary>
    public void SelfArmyBattleResult16(S2C_ArmyBattleResult16 info)
    {
        Debug.Log("SelfArmyBattleResult16");

        List<ixtador.ArmyBattleResultInfo> armys = info.armys;
        List<ArmyBattleResultInfo> list = new List<ArmyBattleResultInfo>();

        for(int i = 0 ; i < armys.Count ; i ++)
        {
            ArmyBattleResultInfo item = new ArmyBattleResultInfo();
            item.Parse(armys[i]);

            list.Add(item);
        }
        ms_armyPub.ArmyBattleMessage(list, info.match, info.lastSunday);
    }

    /// <summary>
    /// An init message rebuilds the buff list. Otherwise removals come first, where ids not in the
    /// list are ignored, then additions. Buff id 51 appearing in either list triggers one
    /// appearance refresh at the end.
    /// </summary>
    public void SelfTownBuffInfo(S2C_TownBuffInfo info)
    {
        Debug.Log("SelfTownBuffInfo");

        List<TownBuffData> tbList = Globals.PPM.m_townBuffs;

        if (info.bInit)
        {
            tbList.Clear();

            for(int i = 0 ; i < info.buffs.Count ; i ++)
            {
                TownBuff item = info.buffs[i];
                TownBuffData data = new TownBuffData();
                data.Parse(item);

                tbList.Add(data);
            }
        }
        else
        {
            bool bflash = false;
            for(int i = 0 ; i < info.delBuffs.Count ; i ++)
            {
                int id = info.delBuffs[i];
                int index = tbList.FindIndex(data => { return data.m_id == id; });
                if(index >= 0)
                {
                    tbList.RemoveAt(index);
                }

                if (id == 51)
                {
                    bflash = true;
                }
            }

            for(int i = 0 ; i < info.buffs.Count ; i ++)
            {
                TownBuff buff = info.buffs[i];
                int index = tbList.FindIndex(data => { return data.m_id == buff.buffID; });
                TownBuffData newData = new TownBuffData();
                newData.Parse(buff);
                // A known buff is replaced at the same index, so list order survives updates;
                // unknown buffs are appended.
                if (index >= 0)
                {
                    tbList.RemoveAt(index);
                    tbList.Insert(index,newData);
                }
                else
                {
                    tbList.Add(newData);
                }

                if (buff.buffID == 51)
                {
                    bflash = true;
                }

            }

            if (bflash)
            {
                Globals.PPM.SetEquipAppearance(false);
            }
        }

        ms_networkPub.TownBuff();
    }

    public void SelfArmyRewardInfo(S2C_ArmyReward info)
    {
        Debug.Log("SelfArmyRewardInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ArmyReward);

        List<ArmyReward> list = new List<ArmyReward>();
        List<ixtador.ArmyReward> serverInfo = info.rewards;

        for(int i = 0 ; i < serverInfo.Count ; i ++)
        {
            ArmyReward reward = new ArmyReward();
            reward.Parse(serverInfo[i]);

            list.Add(reward);
        }

        ms_armyPub.GetRewardList(list);
    }

    /// <summary>
    /// Updates only the elite stage fields, unlike SelfStageClear, which takes the same message
    /// type.
    /// </summary>
    public void SelfEliteStageClear(S2C_Stage_Clear info)
    {
        Debug.Log("SelfEliteStageClear");
        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        pm.m_eliteNextStage = info.nextStage;
        pm.m_eliteStage = info.stage;
    }

    /// <summary>
    /// Replaces the cleared elite stage list with the server's list, then announces it.
    /// </summary>
    public void SelfEliteInfo(S2C_EliteInfo info)
    {
        Debug.Log("SelfEliteInfo");
        var pm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        pm.m_clearStages.Clear();
        pm.m_clearStages.AddRange(info.clearStages);

        ms_elitePub.EliteInfo();
    }

    public void SelfShowItemInfo(S2C_ShowItem info)
    {
        Debug.Log("SelfShowItemInfo");

        EventManager.Notify("net:show_item", new object[] { info });
    }

    public void SelfShowEquipDetail(S2C_ShowEquipDetail info)
    {
        Debug.Log("SelfShowEquipDetail");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_ShowEquipDetail);

        EventManager.Notify("net:show_equip", new object[] { info });
    }

    public void SelfEnterBossSceneReturn(S2C_ErrorCode info)
    {
        Debug.Log("SelfEnterBossSceneReturn");

        if (info.errCode == 0)
        {
            EventManager.Notify("net:enter_boss_scene", new object[] { });
        }
        else
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_43);
        }
    }

    /// <summary>
    /// On success the ticket rewards reuse the daily reward event with type 3001, value 0 and an
    /// empty name.
    /// </summary>
    public void SelfTicketReward(S2C_TicketReward info)
    {
        if (info.errCode == 0)
        {
            Debug.Log("SelfTicketReward");
            ms_networkPub.NotifyDailyRewardReturn(3001, 0, info.rewards, string.Empty);
        }
        else
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_45);
        }
    }

    /// <summary>
    /// The old point value is captured before it is overwritten, so old and new VIP levels can both
    /// be derived through GetLvByRmb. On init only the stored values and the change event are
    /// updated. On later messages, if the old level is 2 and the new one is 3, the promotion text
    /// is used and levelchange(2, 3) is raised.
    /// </summary>
    public void SelfVipInfo(S2C_VipInfo info)
    {
        Debug.Log("SelfVipInfo");

        PlayerPropertyMain pm = Globals.PPM;
        int oldRmb = pm.m_vipRmb;
        pm.m_vipRmb = info.point;

        pm.m_parentPro.vipLevel = Globals.Instance.VIPUpgradeTable.GetLvByRmb(pm.m_vipRmb);

        if (!info.bInit)
        {
            VIPUpgradeTable vt = Globals.Instance.VIPUpgradeTable;
            int oldLv = vt.GetLvByRmb(oldRmb);
            int newLv = vt.GetLvByRmb(pm.m_vipRmb);
            // A positive charge shows the top-up message, using the promotion variant when the
            // level rose, and clears the first top-up flag.
            if (info.chargePoint > 0)
            {
                string tip = string.Empty;
                if (newLv > oldLv)
                {
                    tip = GUIColors.C1 + string.Format("本次充值获得{0}金币{1}{2}，{3}VIP点数{4}{5}，晋升为VIP{6}！", GUIColors.C3, info.addRmb, GUIColors.C1, GUIColors.C3, info.chargePoint, GUIColors.C1, newLv);
                }
                else
                {
                    tip = GUIColors.C1 + string.Format("本次充值获得{0}金币{1}{2}，{3}VIP点数{4}{5}！", GUIColors.C3, info.addRmb, GUIColors.C1, GUIColors.C3, info.chargePoint, GUIColors.C1);
                }

                Globals.Instance.GUIManagerMobile.ShowMessageBox(tip, MessageBoxMobile.ButtonType.OK);
                Globals.PPM.m_topUpIsFirst = false;
            }
            if (info.point < 100)
            {
                Globals.Instance.GUIManagerMobile.Create_VIP();
            }
            if (newLv > oldLv)
            {
                ms_vipPub.VipLevelChange(oldLv, newLv);
            }
        }
        ms_vipPub.VipChange();
    }

    /// <summary>
    /// A map with maxBlockID -1 is removed. Other maps are re-parsed in place if known or added if
    /// new. The point and refresh tool counts are then overwritten.
    /// </summary>
    public void SelfAdventureInfo(S2C_AdventureInfo info)
    {
        Debug.Log("SelfAdventureInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AdventureUpgrade);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AdventureCoolDown);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AdventureMap);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AdventurePoint);

        Dictionary<int, AdventureInfo> maps = Globals.PPM.m_adventures;
        for (int i = 0; i < info.infos.Count; ++i)
        {
            ixtador.AdventureInfo item = info.infos[i];
            if (item.maxBlockID == -1)
            {
                if (maps.ContainsKey(item.mapID))
                {
                    maps.Remove(item.mapID);
                }
            }
            else if (maps.ContainsKey(item.mapID))
            {
                maps[item.mapID].Parse(item);
            }
            else
            {
                AdventureInfo data = new AdventureInfo();
                data.Parse(item);
                maps.Add(item.mapID, data);
            }
        }

        Globals.PPM.m_adventurePoint = info.point;
        Globals.PPM.m_refreshToolCount = info.refreshCount;

        ms_adventurePub.refresh();
    }

    public void SelfAdventureReturn(S2C_AdventureReturn info)
    {
        Debug.Log("SelfAdventureReturn");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AdventureUpgrade);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AdventureCoolDown);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AdventureMap);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_AdventurePoint);
        // On success the formatted rewards are concatenated into one string. Map ids below 100 use
        // the text variant that names the pet found by petID; other maps use the plain variant.
        if (info.errCode == 0)
        {
            String reward = string.Empty;
            for (int i = 0; i < info.rewards.Count; ++i)
            {
                reward += MWGUIStringUtility.RewardFormater_All(info.rewards[i]);
            }
            string tip = string.Empty;
            if (info.mapID < 100)
            {
                PetData pd = Globals.Instance.PetTable.GetPet(info.petID);
                tip = GUIColors.C1 + string.Format("{0}获得打野奖励{1}！", pd.m_name, reward);
            }
            else
            {
                tip = GUIColors.C1 + string.Format("获得狩猎奖励{0}！", reward);
            }

            Globals.Instance.GUIManagerMobile.ShowMessageBox(tip, MessageBoxMobile.ButtonType.OK, MessageBoxMobile.IconType.None);
        }
        else
        {
            FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_48);
        }
    }

    public void SelfCreateAccountReturn(CreateUserReturn info)
    {
        Debug.Log("SelfAdventureReturn:" + info.errCode);
    }

    /// <summary>
    /// Appends the GM replies to the stored lists, so they grow with each response, and publishes
    /// this batch.
    /// </summary>
    public void SelfGMResponse(S2C_GMResponse info)
    {
        Debug.Log("SelfGMResponse");
        PlayerPropertyMain pm = Globals.PPM;
        pm.m_gmResponseFromGM.AddRange(info.fromGM);
        pm.m_gmResponseMsg.AddRange(info.msg);

        EventManager.Notify("net:gm_response", new object[] { info.msg, info.fromGM });
    }

    /// <summary>
    /// A single broadcast mail is wrapped in a one-item list so it reuses the normal mail event.
    /// </summary>
    public void SelfBroadCastMail(Message info)
    {
        Debug.Log("SelfBroadCastMail");

        List<Message> mail = new List<Message>();
        mail.Add(info);
        ms_networkPub.NotifyMail(mail);
    }

    public void SelfGetDepositId(DepositID depId)
    {
        Debug.Log("SelfGetDepositId");

        EventManager.Notify("net:deposit_id", new object[] { depId });
    }

    /// <summary>
    /// A message box is shown only when GetUseItemTip returns a non-empty text.
    /// </summary>
    public void SelfUseItemReturn(S2C_UseItemReturn info)
    {
        Debug.Log("SelfUseItemReturn");

        string tip = MWGUIStringUtility.GetUseItemTip(info.itemID, info.itemCount);

        if(!string.IsNullOrEmpty(tip))
        {
            Globals.Instance.GUIManagerMobile.ShowMessageBox(tip, MessageBoxMobile.ButtonType.OK);
        }
    }

    public void SelfLotteryInfo(S2C_LotteryInfo info)
    {
        Debug.Log("SelfLotteryInfo");

        EventManager.Notify("lottery:info", new object[] { info });
    }

    /// <summary>
    /// Rebuilds the discount schedule as two-element arrays of start time and duration.
    /// </summary>
    public void SelfDiscountFixInfo(S2C_DiscountFixInfo info)
    {
        Debug.Log("SelfDiscountFixInfo");

        List<int[]> dt = Globals.PPM.m_discountTimes;
        dt .Clear();

        for(int i = 0 ; i < info.infos.Count ; i ++)
        {
            int[] item = new int[2] { info.infos[i].startTime, info.infos[i].duration };
            dt.Add(item);
        }
    }

    /// <summary>
    /// Rebuilds the discounts. Server types that map to the same client type are kept once. Names
    /// collect with a separator after each, while des keeps the last added type's description.
    /// </summary>
    public void SelfDiscountStateInfo(S2C_DiscountStateInfo info)
    {
        Debug.Log("SelfDiscountStateInfo");

        Dictionary<DiscountType, DiscountInfo> dsc = Globals.PPM.m_discounts;

        dsc.Clear();

        List<int> type = info.types;

        string names = string.Empty;
        string des = string.Empty;

        for (int i = 0; i < type.Count; i++)
        {
            var typeOut = DiscountTool.GetTypeByServerType(type[i]);

            if (!dsc.ContainsKey(typeOut))
            {
                DiscountInfo data = new DiscountInfo(typeOut, info.startTime, info.duration, info.percent, true);

                dsc.Add(typeOut, data);
                names = names + data.m_name + "，";
                des = data.GetDiscountDes();
            }
        }

        // At least one name is always added when types is non-empty, because the dictionary starts
        // empty. So the trailing separator can be trimmed: "A，B，" becomes "A，B".
        if (type != null && type.Count > 0)
        {
            names = names.Substring(0, names.Length - 1);
            ChatMsg cm = new ChatMsg();
            cm.type = ChatType.CHAT_INFO;
            cm.msg = string.Format("{0}{1}至{2},限时打折!届时进行{3}都将享受{4}折优惠噢!",
                GUIColors.C1,
                MWGUIStringUtility.GetDiscountTime(info.startTime),
                MWGUIStringUtility.GetDiscountTime(info.startTime + info.duration),
                names,
                des);

            EventManager.Notify("net:chat", new object[] { cm });
        }
    }

    /// <summary>
    /// Overwrites every dance stat and rebuilds the record list before announcing the whole
    /// message.
    /// </summary>
    public void SelfDancePlayerInfo(S2C_DancePlayerInfo info)
    {
        Debug.Log("SelfDancePlayerInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_CostumeChoice);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_CostumeAddHp);

        var pm = Globals.PPM;

        pm.m_danceCostumeID = info.costumeID;
        pm.m_danceCurrWin = info.winCnt;
        pm.m_danceOldMaxHp = info.oldMaxHp;
        pm.m_danceCurrHP =  info.currHp;
        pm.m_danceHightWin = info.winHigh;
        pm.m_danceRank = info.rank;
        pm.m_danceRecoverHPCnt = info.recoverCnt;
        pm.m_danceMatchReady = info.bReady;

        List<DanceRecordInfo> servList = info.records;
        List<DanceRecord> realList = pm.m_danceRecords;

        realList.Clear();

        for(int i = 0 ; i < servList.Count ; ++i)
        {
            DanceRecord record = new DanceRecord(servList[i].time, servList[i].name, servList[i].enemyCnt, servList[i].bWin);
            realList.Add(record);
        }

        EventManager.Notify("costume:player_info",new object[]{info});
    }

    public void SelfDanceErrorReturn(S2C_CommErrorReturn info)
    {
        Debug.Log("SelfDanceErrorReturn");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_CostumeChoice);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_CostumeAddHp);
        FailTipPublisher.Instance().NotifyFailTip(info.errorCode, SE.DES.ERR_55);
    }

    public void SelfDanceRankInfo(S2C_DanceRankInfo info)
    {
        Debug.Log("SelfDanceRankInfo");
        EventManager.Notify("costume:rank_info",new object[]{info});
    }

    /// <summary>
    /// Playback starts with no context and any stored reward is cleared. SelfDanceBattleReward must
    /// therefore arrive after this message, or its reward is wiped.
    /// </summary>
    public void SelfDanceBattleRecord(S2C_DanceBattleRecord info)
    {
        Debug.Log("SelfDanceBattleRecord");
        LocalLogic.StartBattleRecord(info.record, null);
        BattleRecord.m_danceReward = null;
    }

    public void SelfDanceBattleReward(S2C_DanceBattleReward info)
    {
        Debug.Log("SelfDanceBattleReward");
        BattleRecord.m_danceReward = info;
    }

    /// <summary>
    /// Each VIP table is re-parsed only when its part of the message is present, so a partial
    /// message leaves the other table untouched.
    /// </summary>
    public void SelfVipFixInfo(S2C_VipFixInfo info)
    {
        Debug.Log("SelfVipFixInfo");

        if (info.rightInfos != null)
        {
            VIPRightTable right = Globals.Instance.VIPRightTable;

            right.ParseServerData(info.rightInfos);
        }

        if (info.upInfos != null)
        {
            VIPUpgradeTable up = Globals.Instance.VIPUpgradeTable;
            up.ParseServerData(info.upInfos);
        }
    }

    public void SelfArmyInspireReturn(S2C_ArmyInspireReturn info)
    {
        Debug.Log("SelfArmyInspireReturn");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_InspireArmyBattle);
        EventManager.Notify("net:m_armyInspire", new object[]{info});
    }

    public void SelfGuardInfo(S2C_GuardInfo info)
    {
        Debug.Log("SelfGuardInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardCoolDown);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardHuSong);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardRefreshItem);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardRefreshPerson);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardLockItem);

        EventManager.Notify("guard:info", new object[] { info });
    }

    public void SelfGuardError(S2C_ErrorCode info)
    {
        Debug.Log("SelfGuardError");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardCoolDown);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardHuSong);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardRefreshItem);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardRefreshPerson);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GuardLockItem);
        FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_59);
    }

    /// <summary>
    /// The reward item is looked up by id for its name; the tip shows item, count and money.
    /// </summary>
    public void SelfGuardReturn(S2C_GuardReturn info)
    {
        Debug.Log("SelfGuardReturn");

        ItemData data = Globals.Instance.ItemTable.GetItem(info.itemID);

        Globals.Instance.GUIManagerMobile.ShowMessageBox(
            string.Format("{0}您成功的护送了商队,获得了{1} *{2}{3},银币{4}",GUIColors.C1,data.m_name,info.itemCount, GUIColors.C1, info.addMoney),
            MessageBoxMobile.ButtonType.OK);
    }

    public void SelfStarLevelInfo(S2C_StarLevelInfo info)
    {
        Debug.Log("SelfStarLevelInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StarAddExp);

        var pm = Globals.PPM;

        pm.m_starLv = info.starLevel;
        pm.m_starExp = info.starExp;
        pm.m_starAddExpCoolTime = info.coolDown;
        EventManager.Notify("star:expupdate", new object[] { });
    }

    public void SelfStarError(S2C_ErrorCode info)
    {
        Debug.Log("SelfStarError");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StarAddExp);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StarRefresh);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StarFoster);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StarCoolDown);
        FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_60);
    }

    public void SelfStarCoolInfo(S2C_StarCoolInfo info)
    {
        Debug.Log("SelfStarCoolInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StarAddExp);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StarCoolDown);

        Globals.PPM.m_starAddExpCoolTime = info.coolDown;
    }

    /// <summary>
    /// Replaces or adds each star item by id. The event fires before the dirty flags are set.
    /// </summary>
    public void SelfStarItemInfo(S2C_StarItemInfo info)
    {
        Debug.Log("SelfStarItemInfo");
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StarRefresh);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_StarFoster);
        
        var dataDic = Globals.PPM.m_starItems;

        for(int i = 0 ; i < info.stars.Count ; i ++)
        {
            StarItemDataInfo item = info.stars[i];
            StarItemInfo data = new StarItemInfo();
            data.Parse(item.starID, item.starData);

            if (dataDic.ContainsKey(item.starID))
            {
                dataDic[item.starID] = data;
            }
            else
            {
                dataDic.Add(item.starID, data);
            }
        }

        EventManager.Notify("star:update", new object[] { });

        Globals.PPM.m_parentPro.SetDetailDirty();
        Globals.PPM.SetPetDetailDirty();
    }

    public void SelfDualInfo(S2C_DualInfo info)
    {
        Debug.Log("SelfDualInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_DuelCoolDown);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_DuelRefresh);
        EventManager.Notify("duel:update", new object[] { info });
    }

    public void SelfDualError(S2C_ErrorCode info)
    {
        Debug.Log("SelfDualError");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_DuelCoolDown);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_DuelRefresh);
        FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_61);
    }

    /// <summary>
    /// Starts duel playback with the whole message as context.
    /// </summary>
    public void SelfDualBattle(S2C_DualBattleRecord info)
    {
        Debug.Log("SelfDualBattle");

        LocalLogic.StartBattleRecord(info.record, info);
    }

    public void SelfTitleInfo(S2C_TitleInfo info)
    {
        Debug.Log("SelfTitleInfo");

        EventManager.Notify("title:info", new object[] { info });
    }

    public void SelfTitleError(S2C_ErrorCode info)
    {
        Debug.Log("SelfTitleError");

        FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_62);
    }

    /// <summary>
    /// The title tip flag is set even when the list is empty; every listed id is marked true.
    /// </summary>
    public void SelfNewTitleInfo(S2C_NewTitleInfo info)
    {
        Debug.Log("SelfNewTitleInfo");

        var pm = Globals.PPM;
        pm.m_smallTip.SetChengHaoFlg(true);
        var data = pm.m_newTitle;
        
        for(int i = 0 ; i < info.titleIDs.Count ; i ++)
        {
            if (!data.ContainsKey(info.titleIDs[i]))
            {
                data.Add(info.titleIDs[i], true);
            }
            else
            {
                data[info.titleIDs[i]] = true;
            }
        }
    }

    /// <summary>
    /// Stores the selected title on the player property and marks details dirty before announcing.
    /// </summary>
    public void SelfSelectTitleInfo(S2C_SelectTitleInfo info)
    {
        Debug.Log("SelfSelectTitleInfo");

        Globals.PPM.m_parentPro.m_titleID = info.titleID;
        Globals.PPM.m_parentPro.SetDetailDirty();


        EventManager.Notify("title:select", new object[] { });
    }

    /// <summary>
    /// Stores the guess target and type, then publishes the whole message.
    /// </summary>
    public void SelfGodInfo(S2C_GodInfo info)
    {
        Debug.Log("SelfGodInfo");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GodBattleGuess);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GodBattleRegister);

        var pm = Globals.PPM;

        pm.m_guessID = info.guessUid;
        pm.m_guessType = info.guessType;

        EventManager.Notify("GodBattle:info", new object[] { info });
    }

    public void SelfGodError(S2C_ErrorCode info)
    {
        Debug.Log("SelfGodError");

        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GodBattleGuess);
        Globals.SW.ReleaseWait(ServerWait.WaitType.WAITTYPE_GodBattleRegister);

        FailTipPublisher.Instance().NotifyFailTip(info.errCode, SE.DES.ERR_63);
    }

    public void SelfGodOwnRecord(S2C_GodOwnInfo info)
    {
        Debug.Log("SelfGodOwnRecord");

        EventManager.Notify("GodBattleOwn:info", new object[] { info });
    }

    public void SelfGodCupRecord(S2C_GodCupInfo info)
    {
        Debug.Log("SelfGodCupRecord");

        EventManager.Notify("GodBattleCup:Info", new object[] { info});
    }
}
