/*
 * Declares the protobuf-net message contracts and enums used to exchange character, battle, chat,
 * mail, pet, army and ranking data. Each [ProtoContract] class tags public fields with
 * [ProtoMember(n)], and it is n and the field's type, not its C# name, that go on the wire, so
 * both peers must agree on every number. Messages nest: a BattleRecord carries actor and event
 * lists, events carry targets, and targets and events carry buff lists. Enums travel as their
 * integer values, and many declare several alias names for one value, which then compare equal.
 * Apart from the two ToFloat conversions, the types hold only data.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ixtador
{
    // Numbers sent as thousandths: value = v / 1000.
    [ProtoContract]
    public class TFloat : ProtoMessage
    {
        /// <summary>
        /// The only field of the message, so a missing field and an explicit 0 both decode to 0 and
        /// convert to 0.0f.
        /// </summary>
        [ProtoMember(1)]
        public int v;

        /// <summary>
        /// Scales by multiplying with 0.001f. For example, v = 1500 gives 1.5f and v = -250 gives
        /// -0.25f. v is converted to float before the multiply, so above 16,777,216 in magnitude
        /// not every int is exact, and the result can drift in its last digits.
        /// </summary>
        public float ToFloat()
        {
            return v * 0.001f;
        }
    }

    // Numbers sent as ten-thousandths: value = v / 10000.
    [ProtoContract]
    public class TTFloat : ProtoMessage
    {
        [ProtoMember(1)]
        public int v;

        /// <summary>
        /// For example, v = 2500 gives 0.25f and v = 10000 gives 1.0f. Both types hold an int, so
        /// this type has steps ten times finer than TFloat but a tenth of its float range.
        /// </summary>
        public float ToFloat()
        {
            return v * 0.0001f;
        }
    }

    [ProtoContract]
    public class t_float : ProtoMessage
    {
        /// <summary>
        /// Has the same wire layout as TFloat and TTFloat (one int at field 1) but no conversion
        /// method, so a reader scales v itself. Bytes written as any of the three types decode as
        /// any other.
        /// </summary>
        [ProtoMember(1)]
        public int v;
    }

    [ProtoContract]
    public class KeyValueInt : ProtoMessage
    {
        /// <summary>
        /// KeyValueInt and Setting share field numbers and int types, so a message encoded as one
        /// decodes as the other without loss.
        /// </summary>
        [ProtoMember(1)]
        public int key;
        [ProtoMember(2)]
        public int value;
    }

    [ProtoContract]
    public class KeyValueString : ProtoMessage
    {
        /// <summary>
        /// Only the value differs from KeyValueInt; the key is still an int, so string data is
        /// always looked up by a numeric key.
        /// </summary>
        [ProtoMember(1)]
        public int key;
        [ProtoMember(2)]
        public string value;
    }

    [ProtoContract]
    public class Setting : ProtoMessage
    {
        /// <summary>
        /// A list of these is not a map, so nothing stops the same key from arriving twice; a
        /// lookup must decide which entry wins.
        /// </summary>
        [ProtoMember(1)]
        public int key;
        [ProtoMember(2)]
        public int value;
    }

    // Keys of the player's system settings (PlayerPropertyMain.m_systems; 10002.. are sound and view).
    public class SystemSettings
    {
        public enum SYSTEM_KEY
        {
            /// <summary>
            /// Keys travel as plain ints in Setting.key, so matching a received setting against
            /// this member needs a cast to int. The member's value is 10001.
            /// </summary>
            SYSTEM_BLOOM_OPTION = 10001,
        }
    }

    [ProtoContract]
    public class Point : ProtoMessage
    {
        /// <summary>
        /// Both coordinates are ints; any sub-unit position has to be scaled by the reader.
        /// </summary>
        [ProtoMember(1)]
        public int x;
        [ProtoMember(2)]
        public int y;
    }

    [ProtoContract]
    public class ScenePosition : ProtoMessage
    {
        [ProtoMember(1)]
        public int sceneID;
        /// <summary>
        /// A nested message rather than a list, so it stays null when the peer omits it; read x and
        /// y only after a null check.
        /// </summary>
        [ProtoMember(2)]
        public Point position;
    }

    [ProtoContract]
    public class Item : ProtoMessage
    {
        [ProtoMember(1)]
        public int itemID;
        /// <summary>
        /// itemNum and pos are independent ints; nothing here ties pos to a range or checks that
        /// the count is positive.
        /// </summary>
        [ProtoMember(2)]
        public int itemNum;
        [ProtoMember(3)]
        public int pos;
    }

    [ProtoContract]
    public class Reward : ProtoMessage
    {
        /// <summary>
        /// Decoded from its integer value. Because the aliases below add no new values, a switch
        /// may name only one alias per value; two case labels with the same value do not compile.
        /// </summary>
        [ProtoMember(1)]
        public RewardType type;
        [ProtoMember(2)]
        public int id;
        [ProtoMember(3)]
        public int count;
        [ProtoMember(4)]
        public bool bSucc;

        // 0 silver, 1 exp, 2 item, 3 honor, 4 gold, 5 fame (AutoBattleRunMobile)
        public enum RewardType
        {
            MONEY = 0,
            EXP = 1,
            ITEM = 2,
            HONOR = 3,
            GOLD = 4,
            FAME = 5,
            /// <summary>
            /// ENERGY and DEMONCOIN lie past the 0 to 5 range that the comment above lists. Casting
            /// a larger int still yields a RewardType, just one with no name.
            /// </summary>
            ENERGY = 6,
            DEMONCOIN = 7,

            /// <summary>
            /// RT_SLIVER and RewardGold both equal MONEY (0), while GOLD is 4 and RewardRmb equals
            /// GOLD. So RewardGold == RewardType.GOLD is false, and code that maps "gold" names
            /// must pick by value, not by spelling.
            /// </summary>
            RT_SLIVER = MONEY,
            RT_PLAYER = EXP,
            RT_ITEM = ITEM,
            RT_HORNOR = HONOR,
            RT_GOLD = GOLD,
            RT_PRESTIGE = FAME,
            RewardGold = MONEY,
            RewardExp = EXP,
            RewardItem = ITEM,
            RewardHonor = HONOR,
            RewardRmb = GOLD,
        }
    }

    [ProtoContract]
    public class BattleReward : ProtoMessage
    {
        /// <summary>
        /// Starts as an empty list, so a record with no rewards can be iterated without a null
        /// check.
        /// </summary>
        [ProtoMember(1)]
        public List<Reward> rewards = new List<Reward>();
    }

    [ProtoContract]
    public class TowerReward : ProtoMessage
    {
        /// <summary>
        /// Holds flat totals per currency rather than a Reward list, so a new reward kind needs a
        /// new field number here instead of a new RewardType.
        /// </summary>
        [ProtoMember(1)]
        public int exp;
        [ProtoMember(2)]
        public int money;
        [ProtoMember(3)]
        public int honor;
        [ProtoMember(4)]
        public int crystal;
        [ProtoMember(5)]
        public int rmb;
    }

    [ProtoContract]
    public class RmbToGold : ProtoMessage
    {
        /// <summary>
        /// startTime and endTime are plain ints; their unit and epoch are not defined here.
        /// </summary>
        [ProtoMember(1)]
        public int startTime;
        [ProtoMember(2)]
        public int endTime;
        /// <summary>
        /// The list is created empty by the field initializer, so decoding with no entries leaves
        /// it empty rather than null.
        /// </summary>
        [ProtoMember(3)]
        public List<int> golds = new List<int>();
        [ProtoMember(4)]
        public bool bFirstDeposit;
        [ProtoMember(5)]
        public bool bServerFirstDay;
    }

    [ProtoContract]
    public class LoginCharInfo : ProtoMessage
    {
        /// <summary>
        /// Received values are stored as-is; none of the fields are range-checked in this type.
        /// </summary>
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int job;
        [ProtoMember(4)]
        public int lv;
        [ProtoMember(5)]
        public int exp;
        [ProtoMember(6)]
        public int hp;
        [ProtoMember(7)]
        public int stamina;
        [ProtoMember(8)]
        public int titleID;
        [ProtoMember(9)]
        public int cg_id;
        [ProtoMember(10)]
        public int pet;
        [ProtoMember(11)]
        public int pvpCoolDownTime;
        [ProtoMember(12)]
        public int secretRefreshTime;
        /// <summary>
        /// The port is carried as a string, not an int, so a caller has to parse it before use.
        /// </summary>
        [ProtoMember(13)]
        public string masterRecordUrl;
        [ProtoMember(14)]
        public string masterRecordPort;
        /// <summary>
        /// A nested message that is null when absent, unlike settings below, which is always at
        /// least an empty list.
        /// </summary>
        [ProtoMember(15)]
        public RmbToGold rmbToGold;
        /// <summary>
        /// Each entry is a key/value int pair; the SYSTEM_KEY values above are among the keys a
        /// reader can look for here.
        /// </summary>
        [ProtoMember(16)]
        public List<Setting> settings = new List<Setting>();
    }

    [ProtoContract]
    public class ScenePlayerInfo : ProtoMessage
    {
        /// <summary>
        /// The same contract is reused inside BattleActor.playerInfo, so a new field added here
        /// also appears in every battle record.
        /// </summary>
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int jobid;
        [ProtoMember(4)]
        public int lv;
        [ProtoMember(5)]
        public int maxHp;
        [ProtoMember(6)]
        public int armyID;
        [ProtoMember(7)]
        public string armyName;
        [ProtoMember(8)]
        public int vipLevel;
        [ProtoMember(9)]
        public int titleID;
        [ProtoMember(10)]
        public int pet;
        [ProtoMember(11)]
        public int castID;
        [ProtoMember(12)]
        public int equipWeapon;
        [ProtoMember(13)]
        public int equipBody;
        /// <summary>
        /// Null when the peer omits it; the embedded Point is null-checked separately.
        /// </summary>
        [ProtoMember(14)]
        public ScenePosition scenePos;
        [ProtoMember(15)]
        public bool bRest;
    }

    // Attributes: thousandths where SD.TFloat reads them.
    [ProtoContract]
    public class CharInfo : ProtoMessage
    {
        /// <summary>
        /// The attribute ints from here on travel unscaled; they are converted only where a reader
        /// applies the thousandths rule above.
        /// </summary>
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int maxHP;
        [ProtoMember(4)]
        public int STR;
        [ProtoMember(5)]
        public int INT;
        [ProtoMember(6)]
        public int DEX;
        [ProtoMember(7)]
        public int PATK;
        [ProtoMember(8)]
        public int MATK;
        [ProtoMember(9)]
        public int PDEF;
        [ProtoMember(10)]
        public int MDEF;
        [ProtoMember(11)]
        public int HIT;
        [ProtoMember(12)]
        public int CRI;
        [ProtoMember(13)]
        public int PAR;
        [ProtoMember(14)]
        public int DOD;
        [ProtoMember(15)]
        public int RES;
        [ProtoMember(16)]
        public int PEN;
        [ProtoMember(17)]
        public int CRIX;
        [ProtoMember(18)]
        public int PARX;
        /// <summary>
        /// A plain int like the rest; its scale is not fixed by this type.
        /// </summary>
        [ProtoMember(19)]
        public int attackSpeed;
    }

    [ProtoContract]
    public class OtherCharInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public string name;
        [ProtoMember(2)]
        public int jobid;
        [ProtoMember(3)]
        public int norSkillID;
        [ProtoMember(4)]
        public int speSkillID;
        /// <summary>
        /// The five lists start empty, so an inspected character with no talents, stones or signs
        /// decodes to empty collections.
        /// </summary>
        [ProtoMember(5)]
        public List<TalentInfo> talents = new List<TalentInfo>();
        [ProtoMember(6)]
        public List<EquipData> equips = new List<EquipData>();
        [ProtoMember(7)]
        public List<StoneInfo> stones = new List<StoneInfo>();
        [ProtoMember(8)]
        public List<StoneEquipInfo> stoneEquips = new List<StoneEquipInfo>();
        [ProtoMember(9)]
        public List<SignInfo> sinfos = new List<SignInfo>();
        /// <summary>
        /// The single pet is a nested message and stays null when none is sent.
        /// </summary>
        [ProtoMember(10)]
        public Pet pet;
    }

    [ProtoContract]
    public class Pet : ProtoMessage
    {
        [ProtoMember(1)]
        public int petID;
        [ProtoMember(2)]
        public int lv;
        [ProtoMember(3)]
        public int exp;
        /// <summary>
        /// Encoded as its int value; the default 0 is REST, so an omitted state reads as resting.
        /// </summary>
        [ProtoMember(4)]
        public PetState state;
        [ProtoMember(5)]
        public int norSkillLv;
        [ProtoMember(6)]
        public int backSkillLv;
        [ProtoMember(7)]
        public int attrCRI;
        [ProtoMember(8)]
        public int attrHIT;
        [ProtoMember(9)]
        public int attrMATK;
        [ProtoMember(10)]
        public int attrPATK;
        [ProtoMember(11)]
        public int attrPEN;
        [ProtoMember(12)]
        public int attrSpeed;

        /// <summary>
        /// The numbering skips 5, and the names after DEMON-free base values are aliases of the
        /// five base values. For example, Battle, PS_War and Fighting are all 1 and compare equal
        /// to BATTLE.
        /// </summary>
        public enum PetState
        {
            // owned, resting
            REST = 0,
            // owned, fighting beside the player
            BATTLE = 1,
            // owned, away on an adventure
            EXPLORE = 2,
            // not owned, can be recruited
            NEW = 3,
            // released before, can be called back
            CALL_BACK = 4,
            /// <summary>
            /// UNLOCK and Active_delay have no aliases; they are the only states above CALL_BACK.
            /// </summary>
            UNLOCK = 6,
            Active_delay = 7,

            /// <summary>
            /// BAG, Recruted, PS_Normal, Normal and Deactive are all 0. Enum.ToString on 0 returns
            /// one of these names without a fixed choice, so do not rely on the text.
            /// </summary>
            BAG = REST,
            Recruted = REST,
            PS_Normal = REST,
            Normal = REST,
            Deactive = REST,
            Battle = BATTLE,
            PS_BATTLE = BATTLE,
            PS_War = BATTLE,
            IN_BATTLE = BATTLE,
            Fighting = BATTLE,
            // the recruiter lists the partners to hire (its page shows the fame wanted) and those to call back
            CanRecruit = NEW,
            /// <summary>
            /// CannotRecruit is CALL_BACK (4), while CanRecruit, Active and STAND_BY are all NEW
            /// (3). A check for "recruitable" therefore tests value 3 whichever of those names it
            /// uses.
            /// </summary>
            CannotRecruit = CALL_BACK,
            Active = NEW,
            STAND_BY = NEW,
            SENT_LINGERING = CALL_BACK,
        }
    }

    [ProtoContract]
    public class TalentInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int talentID;
        /// <summary>
        /// Plain ints; a level of 0 is the default when the field is omitted.
        /// </summary>
        [ProtoMember(2)]
        public int talentLevel;
    }

    [ProtoContract]
    public class StoneInfo : ProtoMessage
    {
        /// <summary>
        /// index identifies the stone within the player's stone list and is separate from its id.
        /// </summary>
        [ProtoMember(1)]
        public int index;
        [ProtoMember(2)]
        public int id;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int exp;
    }

    [ProtoContract]
    public class StoneEquipInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int equipIndex;
        /// <summary>
        /// Places one stone into one slot of one equipment piece; all three parts are ints with no
        /// range checks here.
        /// </summary>
        [ProtoMember(2)]
        public int slot;
        [ProtoMember(3)]
        public int stoneIndex;
    }

    [ProtoContract]
    public class StoneSlotInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int slot;
        /// <summary>
        /// The same slot and stoneIndex pair as StoneEquipInfo, but without an equipment index.
        /// </summary>
        [ProtoMember(2)]
        public int stoneIndex;
    }

    [ProtoContract]
    public class HoleStoneInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int index;
        /// <summary>
        /// Pairs a hole index with a stone id, where StoneInfo uses id and level.
        /// </summary>
        [ProtoMember(2)]
        public int stoneID;
    }

    [ProtoContract]
    public class SignData : ProtoMessage
    {
        [ProtoMember(1)]
        public int signID;
        /// <summary>
        /// An equipment piece can hold several of these through SignInfo.data, one per slot.
        /// </summary>
        [ProtoMember(2)]
        public int slot;
        [ProtoMember(3)]
        public int value;
    }

    [ProtoContract]
    public class SignInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int equipIndex;
        /// <summary>
        /// Starts empty; an equipment piece with no signs sends no entries.
        /// </summary>
        [ProtoMember(2)]
        public List<SignData> data = new List<SignData>();
    }

    [ProtoContract]
    public class StarItemDataInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int starID;
        /// <summary>
        /// Raw ints with no per-position meaning fixed in this type.
        /// </summary>
        [ProtoMember(2)]
        public List<int> starData = new List<int>();
    }

    [ProtoContract]
    public class BattleBuff : ProtoMessage
    {
        [ProtoMember(1)]
        public int buffid;
        /// <summary>
        /// Sent both per target (BattleTarget.buffs) and per actor (BattleEvent.selfbuffs).
        /// </summary>
        [ProtoMember(2)]
        public int count;
    }

    [ProtoContract]
    public class BattleTarget : ProtoMessage
    {
        /// <summary>
        /// The target is an int id; that the value matches a BattleActor.id is not enforced here.
        /// </summary>
        [ProtoMember(1)]
        public int target;
        [ProtoMember(2)]
        public HitType hitType;
        [ProtoMember(3)]
        public int damage;
        [ProtoMember(4)]
        public List<BattleBuff> buffs = new List<BattleBuff>();

        /// <summary>
        /// HIT_MISS is 3, and the default 0 is HIT_NORMAL, so an omitted hitType reads as a normal
        /// hit.
        /// </summary>
        public enum HitType
        {
            HIT_NORMAL = 0,
            HIT_CRIT = 1,
            HIT_PARRY = 2,
            HIT_MISS = 3,
            HIT_HEAL = 4,
            RECOVER = 5,
        }
    }

    [ProtoContract]
    public class BattleEvent : ProtoMessage
    {
        [ProtoMember(1)]
        public EventType type;
        /// <summary>
        /// An int whose unit is not stated in this type.
        /// </summary>
        [ProtoMember(2)]
        public int time;
        [ProtoMember(3)]
        public int actor;
        // skill id, buff id, or the cp / hp of CP and SUCK_BLOOD events
        [ProtoMember(4)]
        public int id;
        [ProtoMember(5)]
        public List<BattleBuff> selfbuffs = new List<BattleBuff>();
        /// <summary>
        /// A list per event, so one SKILL event can hit several targets, each with its own damage
        /// and buffs.
        /// </summary>
        [ProtoMember(6)]
        public List<BattleTarget> targets = new List<BattleTarget>();

        public enum EventType
        {
            /// <summary>
            /// SKILL is 0, so an event that omits its type decodes as a skill.
            /// </summary>
            SKILL = 0,
            BUFF_END = 1,
            DEAD = 2,
            BUFF_DAMAGE = 3,
            CP = 4,
            SUCK_BLOOD = 5,
        }
    }

    // Places on one side of the battle field (BattleRecord.GetBattleSlot).
    public enum BattlePos
    {
        /// <summary>
        /// Front places are 0 to 2 and back places 3 to 5 in the same row order. So pos / 3 gives 0
        /// for front and 1 for back, and pos % 3 gives the row. For example, pos 4 is 4 / 3 = 1
        /// (back) and 4 % 3 = 1 (middle), which is MiddleBack.
        /// </summary>
        TopFront = 0,
        MiddleFront = 1,
        BottomFront = 2,
        TopBack = 3,
        MiddleBack = 4,
        BottomBack = 5,
    }

    [ProtoContract]
    public class BattleActor : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public BattleSide side;
        /// <summary>
        /// Kept as an int on the wire; cast to BattlePos to name it, with 0 to 5 the named range.
        /// </summary>
        [ProtoMember(3)]
        public int pos;
        [ProtoMember(4)]
        public int hp;
        [ProtoMember(5)]
        public int maxHP;
        [ProtoMember(6)]
        public int cp;
        [ProtoMember(7)]
        public int monsterJobID;
        [ProtoMember(8)]
        public int norSkillID;
        [ProtoMember(9)]
        public int finalSkillID;
        /// <summary>
        /// Null for actors sent without player data; check it before reading names or equipment.
        /// </summary>
        [ProtoMember(10)]
        public ScenePlayerInfo playerInfo;

        /// <summary>
        /// LEFT is 0 and the default, so an actor with no side field is treated as left.
        /// </summary>
        public enum BattleSide
        {
            LEFT = 0,
            RIGHT = 1,
        }
    }

    [ProtoContract]
    public class BattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public BattleType battleType;
        [ProtoMember(2)]
        public BattleResult result;
        [ProtoMember(3)]
        public List<BattleActor> actors = new List<BattleActor>();
        [ProtoMember(4)]
        public List<BattleEvent> events = new List<BattleEvent>();
        /// <summary>
        /// Two separate nested rewards of the same type, each possibly null.
        /// </summary>
        [ProtoMember(5)]
        public BattleReward battleReward;
        [ProtoMember(6)]
        public BattleReward stageReward;

        public enum BattleType
        {
            /// <summary>
            /// NORMAL is 0, so a record with no battleType field plays as a normal battle.
            /// </summary>
            NORMAL = 0,
            PVP = 1,
            BOSS = 2,
            TOWER = 3,
            TEAM_PVE = 4,
            TEAM_PVP = 5,
            DANCE = 6,
            DUAL = 7,
            // a stage battle (BattleRecord plays NORMAL, BattleSystem rewards CLEAR_MONSTER)
            CLEAR_MONSTER = NORMAL,
        }

        public enum BattleResult
        {
            /// <summary>
            /// LOSE is 0 and the default, so a record missing result reads as a loss.
            /// </summary>
            LOSE = 0,
            WIN = 1,
        }
    }

    [ProtoContract]
    public class ChatMsg : ProtoMessage
    {
        [ProtoMember(1)]
        public ChatType type;
        // channel (1 world, else the army id) or the uid a private message is about
        [ProtoMember(2)]
        public int id;
        /// <summary>
        /// Both sender and recipient are ints; a value of 0 also means the field was not sent.
        /// </summary>
        [ProtoMember(3)]
        public int fromUid;
        [ProtoMember(4)]
        public string fromUsername;
        [ProtoMember(5)]
        public int toUid;
        [ProtoMember(6)]
        public string msg;
        [ProtoMember(7)]
        public int sendTime;
        /// <summary>
        /// Defaults to false, so a message without the field counts as unread.
        /// </summary>
        [ProtoMember(8)]
        public bool bRead;
        [ProtoMember(9)]
        public int clientType;
    }

    /// <summary>
    /// The aliases carry no new values. For example, World, ChatType_Channel and USER are all 0,
    /// and Announcement, CHAT_TYPE_SYS and CHAT_INFO are all 3.
    /// </summary>
    public enum ChatType
    {
        // world and army channels
        USER = 0,
        // private
        ToSingle = 1,
        ChatType_GM = 2,
        SYS = 3,
        BROADCAST = 4,

        World = USER,
        ChatType_Channel = USER,
        ChatType_Private = ToSingle,
        Announcement = SYS,
        CHAT_TYPE_SYS = SYS,
        CHAT_INFO = SYS,
        Broadcast = BROADCAST,
        CHAT_SYSTEM_BROADCAST = BROADCAST,
    }

    [ProtoContract]
    public class BroadCastMsg : ProtoMessage
    {
        [ProtoMember(1)]
        public string msg;
        /// <summary>
        /// All three timing fields are ints; their units are not stated in this type.
        /// </summary>
        [ProtoMember(2)]
        public int startTime;
        [ProtoMember(3)]
        public int duration;
        [ProtoMember(4)]
        public int repeatTime;
    }

    // A mail; strElements hold its values by key (101.. see MailBoxMobile).
    [ProtoContract]
    public class Message : ProtoMessage
    {
        /// <summary>
        /// type is a plain int, not an enum, so any value decodes without error.
        /// </summary>
        [ProtoMember(1)]
        public int type;
        /// <summary>
        /// A list rather than a dictionary, so a reader searches it by key and must handle
        /// duplicates or missing keys itself.
        /// </summary>
        [ProtoMember(2)]
        public List<KeyValueString> strElements = new List<KeyValueString>();
    }

    [ProtoContract]
    public class Socialist : ProtoMessage
    {
        /// <summary>
        /// isOnline defaults to false when omitted.
        /// </summary>
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int job;
        [ProtoMember(4)]
        public string armyName;
        [ProtoMember(5)]
        public bool isOnline;
    }

    // The request a S2C_SocialReturn answers.
    public enum SocialType
    {
        /// <summary>
        /// The values 0 to 3 must match on both peers, since only the number is sent.
        /// </summary>
        PeopleReqFriend = 0,
        PeopleReqUnfriend = 1,
        PeopleReqBlock = 2,
        PeopleReqFlower = 3,
    }

    [ProtoContract]
    public class DiamondBoardSingle : ProtoMessage
    {
        /// <summary>
        /// place is carried by the peer rather than derived from the list order.
        /// </summary>
        [ProtoMember(1)]
        public int place;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int num;
    }

    [ProtoContract]
    public class DiamondSendInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public string name;
        [ProtoMember(2)]
        public int num;
        [ProtoMember(3)]
        public int time;
    }

    [ProtoContract]
    public class GetDailyInfo : ProtoMessage
    {
        /// <summary>
        /// Four ints; nothing here enforces that useCnt stays within cnt.
        /// </summary>
        [ProtoMember(1)]
        public int type;
        [ProtoMember(2)]
        public int cnt;
        [ProtoMember(3)]
        public int useCnt;
        [ProtoMember(4)]
        public int back;
    }

    [ProtoContract]
    public class AdventureInfo : ProtoMessage
    {
        /// <summary>
        /// cooldown is an int with no unit fixed in this type.
        /// </summary>
        [ProtoMember(1)]
        public int mapID;
        [ProtoMember(2)]
        public int maxBlockID;
        [ProtoMember(3)]
        public int adventureLv;
        [ProtoMember(4)]
        public int cooldown;
    }

    // Exp maps (ShouLieDao), silver maps (XunBaoTu), and the VIP map.
    public enum AdventureType
    {
        /// <summary>
        /// The alias names Type_2 and Type_1 do not match their values: Type_2 is 0
        /// (ADVENTURE_NORMAL) and Type_1 is 1 (ADVENTURE_HUNT). ADVENTURE_VIP has no alias.
        /// </summary>
        ADVENTURE_NORMAL = 0,
        ADVENTURE_HUNT = 1,
        ADVENTURE_VIP = 2,

        AdventureType_ShouLieDao = ADVENTURE_NORMAL,
        CASTLE_TYPE_EXP = ADVENTURE_NORMAL,
        Type_2 = ADVENTURE_NORMAL,
        AdventureType_XunBaoTu = ADVENTURE_HUNT,
        HUNT = ADVENTURE_HUNT,
        Type_1 = ADVENTURE_HUNT,
    }

    [ProtoContract]
    public class TeamPvePlayer : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string userName;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int jobID;
    }

    [ProtoContract]
    public class TeamPveInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int stageID;
        /// <summary>
        /// The leader is a separate nested message, null when absent, and not necessarily part of
        /// members.
        /// </summary>
        [ProtoMember(2)]
        public TeamPvePlayer leader;
        [ProtoMember(3)]
        public List<TeamPvePlayer> members = new List<TeamPvePlayer>();
        [ProtoMember(4)]
        public bool bClose;
    }

    [ProtoContract]
    public class DualPlayerInfo : ProtoMessage
    {
        /// <summary>
        /// Carries both pvpRank and dualRank, which are independent ints.
        /// </summary>
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int jobID;
        [ProtoMember(4)]
        public int level;
        [ProtoMember(5)]
        public int pvpRank;
        [ProtoMember(6)]
        public int dualRank;
        [ProtoMember(7)]
        public int dualGrade;
        [ProtoMember(8)]
        public bool bWin;
    }

    [ProtoContract]
    public class DanceRecordInfo : ProtoMessage
    {
        /// <summary>
        /// bWin defaults to false, so a record without it reads as a loss.
        /// </summary>
        [ProtoMember(1)]
        public int time;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int enemyCnt;
        [ProtoMember(4)]
        public bool bWin;
    }

    [ProtoContract]
    public class RankSimpleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int jobID;
        // from 0
        [ProtoMember(5)]
        public int rank;
    }

    [ProtoContract]
    public class RecentBattle : ProtoMessage
    {
        /// <summary>
        /// The replay is referenced by a string id rather than an int.
        /// </summary>
        [ProtoMember(1)]
        public string replayID;
        [ProtoMember(2)]
        public int time;
        [ProtoMember(3)]
        public int attackID;
        [ProtoMember(4)]
        public string attackName;
        [ProtoMember(5)]
        public int attackRank;
        [ProtoMember(6)]
        public int defendID;
        [ProtoMember(7)]
        public string defendName;
        [ProtoMember(8)]
        public int defendRank;
        [ProtoMember(9)]
        public bool attackWin;
    }

    [ProtoContract]
    public class RankFirstInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<RecentBattle> battles = new List<RecentBattle>();
    }

    [ProtoContract]
    public class RankDteailInfo : ProtoMessage
    {
        /// <summary>
        /// rank here is a plain int; nothing in this type says whether it is zero-based like
        /// RankSimpleInfo.
        /// </summary>
        [ProtoMember(1)]
        public int rank;
        [ProtoMember(2)]
        public int winCnt;
        [ProtoMember(3)]
        public int challengeCoolDown;
        [ProtoMember(4)]
        public List<RecentBattle> battles = new List<RecentBattle>();
    }

    [ProtoContract]
    public class SecretItem : ProtoMessage
    {
        [ProtoMember(1)]
        public int slot;
        [ProtoMember(2)]
        public int itemID;
        /// <summary>
        /// Defaults to false, so an item arrives as not yet bought unless the flag is set.
        /// </summary>
        [ProtoMember(3)]
        public bool bBuyed;
    }

    [ProtoContract]
    public class SecretBuyData : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int itemID;
    }

    [ProtoContract]
    public class TownBuff : ProtoMessage
    {
        [ProtoMember(1)]
        public int buffID;
        [ProtoMember(2)]
        public int value;
        [ProtoMember(3)]
        public int remainSeconds;
        /// <summary>
        /// TIME is 0 and the default, so an omitted type means the buff lasts remainSeconds.
        /// </summary>
        [ProtoMember(4)]
        public TownBuffType buffType;

        public enum TownBuffType
        {
            // lasts remainSeconds
            TIME = 0,
            // lasts to the end of the day
            AUTO_DEL_TIME = 1,
        }
    }

    [ProtoContract]
    public class UnlockTitleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int titleID;
        /// <summary>
        /// An int count of seconds left, per its name; no clock reference is sent with it.
        /// </summary>
        [ProtoMember(2)]
        public int remainSecond;
    }

    [ProtoContract]
    public class WaitTitleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int titleID;
        [ProtoMember(2)]
        public int count;
    }

    [ProtoContract]
    public class VipRightInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int level;
        [ProtoMember(2)]
        public int num;
        /// <summary>
        /// A free-text description travels alongside the numeric level and num.
        /// </summary>
        [ProtoMember(3)]
        public string des;
    }

    // A value of a VIP right from a VIP level on.
    [ProtoContract]
    public class VipUpgradeLevel : ProtoMessage
    {
        [ProtoMember(1)]
        public int level;
        /// <summary>
        /// Under the rule above, a level's value comes from the entry with the greatest level not
        /// above it. For example, entries at 1 and 5 give VIP level 3 the value of entry 1. The
        /// list order is not guaranteed here.
        /// </summary>
        [ProtoMember(2)]
        public int value;
    }

    [ProtoContract]
    public class VipUpgradeInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public string key;
        /// <summary>
        /// Keyed by a string rather than an int, unlike the other key/value types here.
        /// </summary>
        [ProtoMember(2)]
        public List<VipUpgradeLevel> value = new List<VipUpgradeLevel>();
    }

    [ProtoContract]
    public class GodDataInfo : ProtoMessage
    {
        /// <summary>
        /// The per-round results line up with the two uids by position in the list.
        /// </summary>
        [ProtoMember(1)]
        public int leftUid;
        [ProtoMember(2)]
        public int rightUid;
        // per round: 1 the left side won, 0 the right side
        [ProtoMember(3)]
        public List<int> result = new List<int>();
    }

    [ProtoContract]
    public class GodOwnInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int ownUid;
        [ProtoMember(2)]
        public int oppUid;
        [ProtoMember(3)]
        public string oppName;
        /// <summary>
        /// state and subRound are plain ints with no enum in this type.
        /// </summary>
        [ProtoMember(4)]
        public int state;
        [ProtoMember(5)]
        public int subRound;
        [ProtoMember(6)]
        public bool bFirst;
        [ProtoMember(7)]
        public List<int> result = new List<int>();
    }

    // Rounds of the cup (BattleAgainstViewtPrefab.m_listPageNum).
    public enum ROUND
    {
        /// <summary>
        /// Values 0 to 4 can serve directly as zero-based page indexes.
        /// </summary>
        ROUND_ONE = 0,
        ROUND_TWO = 1,
        ROUND_THREE = 2,
        ROUND_FOUR = 3,
        ROUND_FIVE = 4,
    }

    // Ladder tabs of MyBattleResultPrefab.
    public enum BattleTab
    {
        /// <summary>
        /// A separate type from BattleRecord.BattleType, although both have NORMAL = 0; the
        /// compiler does not mix them without a cast.
        /// </summary>
        NORMAL = 0,
        TENPJ = 1,
    }

    [ProtoContract]
    public class CakeLog : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int cakeLevel;
    }

    [ProtoContract]
    public class ArmyListInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int rank;
        [ProtoMember(5)]
        public string leaderName;
        [ProtoMember(6)]
        public int playerNum;
        [ProtoMember(7)]
        public int playerMax;
        /// <summary>
        /// Defaults to false when omitted.
        /// </summary>
        [ProtoMember(8)]
        public bool bApply;
    }

    [ProtoContract]
    public class ArmyMember : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int rank;
        /// <summary>
        /// Encoded as an int; the default 0 is MEMBER.
        /// </summary>
        [ProtoMember(5)]
        public ArmyTitle title;
        [ProtoMember(6)]
        public int weekPoint;
        [ProtoMember(7)]
        public int totalPoint;
        [ProtoMember(8)]
        public int logTime;
    }

    /// <summary>
    /// The numbers do not follow seniority: MEMBER is 0, CHAIRMAN 1 and VICE_CHAIRMAN 2. So sorting
    /// members by title ascending puts plain members first.
    /// </summary>
    public enum ArmyTitle
    {
        MEMBER = 0,
        CHAIRMAN = 1,
        VICE_CHAIRMAN = 2,

        ARMY_TITLE_MEMBER = MEMBER,
        ArmyTitle_Member = MEMBER,
        LEADER_1 = CHAIRMAN,
        ARMYTITLE_BOSS = CHAIRMAN,
        AT_HuiZhang = CHAIRMAN,
        LEADER_2 = VICE_CHAIRMAN,
    }

    [ProtoContract]
    public class ArmyApply : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int rank;
        [ProtoMember(5)]
        public int time;
    }

    [ProtoContract]
    public class ArmyLog : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        /// <summary>
        /// Encoded as an int; 0 (ALT_GET_CHEST) is the default when the field is omitted.
        /// </summary>
        [ProtoMember(3)]
        public ArmyLogType logType;
        [ProtoMember(4)]
        public int exp;
        [ProtoMember(5)]
        public int num;
        [ProtoMember(6)]
        public int time;

        public enum ArmyLogType
        {
            ALT_GET_CHEST = 0,
            ALT_GET_REPUATION = 1,
            ALT_USE_INCENSE = 2,
        }
    }

    [ProtoContract]
    public class ArmyReward : ProtoMessage
    {
        [ProtoMember(1)]
        public int itemID;
        [ProtoMember(2)]
        public int itemCount;
    }

    [ProtoContract]
    public class ArmyRegInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public string armyName;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int weekPoint;
    }

    [ProtoContract]
    public class ArmyBattleResultInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public string armyName;
        [ProtoMember(3)]
        public int slot;
    }

    [ProtoContract]
    public class ArmyBattleMember : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int jobID;
        [ProtoMember(4)]
        public int level;
        /// <summary>
        /// The default 0 is ABS_NORMAL, so a member with no state field is listed as fighting.
        /// </summary>
        [ProtoMember(5)]
        public ArmyBattleState state;
        [ProtoMember(6)]
        public int seqID;
    }

    // Members are listed fighting, waiting, then out.
    public enum ArmyBattleState
    {
        /// <summary>
        /// Sorting by this value ascending gives the order stated above: 0 fighting, 1 waiting, 2
        /// out.
        /// </summary>
        ABS_NORMAL = 0,
        ABS_WAIT = 1,
        ABS_DEAD = 2,

        /// <summary>
        /// IN_BATTLE here is a different member from Pet.PetState.IN_BATTLE and has value 0, not 1.
        /// </summary>
        IN_BATTLE = ABS_NORMAL,
        WAITING = ABS_WAIT,
        AFTER_BATTLE = ABS_DEAD,
        DEAD = ABS_DEAD,
        DEST = ABS_DEAD,
    }

    [ProtoContract]
    public class ArmyBattleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public string armyName;
        [ProtoMember(3)]
        public int totalInspireCnt;
        [ProtoMember(4)]
        public List<ArmyBattleMember> members = new List<ArmyBattleMember>();
    }

    // Sent as the int type of C2S_EnterArmyActivity (2 is the army war sign-up, UI_ArmyWarRule).
    public enum ArmyActivityType
    {
        /// <summary>
        /// Only 0 and 1 are named; other values such as 2 must be sent as a cast int.
        /// </summary>
        ARMY_DONATION = 0,
        ARMY_FOOD = 1,
    }

    // Values of PlayerPropertyMain.m_pvpState (UI_ArmyWarRule: 0 sign-up, 2 and 5 the war can be entered).
    public enum PVPState
    {
        /// <summary>
        /// The values jump from 1 to 2 and then to 5; 3 and 4 have no names, so a received 3 or 4
        /// matches none of these members.
        /// </summary>
        PVPState_SignIn = 0,
        PVPState_SignEnd = 1,
        PVPState_JijieHuosaizhong = 2,
        PVPState_Fanbisaizhong = 5,
    }

    public enum GetArmyType
    {
        /// <summary>
        /// Consecutive values 0 to 11; adding a request means taking the next free number, since
        /// both peers read the int.
        /// </summary>
        GETARMYTYPE_LIST_REQUEST = 0,
        GETARMYTYPE_FINDbd_REQUEST = 1,
        GETARMYTYPE_INFO_REQUEST = 2,
        LOG = 3,
        REWARD = 4,
        APPLY = 5,
        COOK_LIST = 6,
        MATCH_RESULT = 7,
        SENDARMY = 8,
        ARMYREG = 9,
        GetPrivateInfo = 10,
        INFO = 11,
    }

    // Pay system ids of GUIManagerMobile.ShowPayBox (the SystemConfig ids 30001..).
    public static class PayItemType
    {
        /// <summary>
        /// const values are copied into the code that uses them at compile time, so changing one
        /// needs every user rebuilt.
        /// </summary>
        public const int ClearPvpCoolDown = 30003;
        public const int Generic = 30004;
    }

    // Equipment slots: 0 weapon .. 5 charm (MWGUIStringUtility.GetEquipNameBySlot).
    public enum EquipType
    {
        /// <summary>
        /// ECOUNT equals 6, one past the last slot 5, which matches the six slots counted in the
        /// comment above.
        /// </summary>
        PANTS = 0,
        ICON = 3,
        ECOUNT = 6,
    }

    // Equipment on the body (CompoundPrefab.SLOT_IN_BODY).
    public enum UPGRADE_TYPE
    {
        /// <summary>
        /// The only member; a value other than 1 has no name.
        /// </summary>
        EQUIP = 1,
    }

    // DES_OF_TYPE keys of the player's foster attributes.
    public enum FosterType
    {
        /// <summary>
        /// Holds the three player attributes as keys 0 to 2.
        /// </summary>
        STR = 0,
        DEX = 1,
        INT = 2,
    }

    // DES_OF_TYPE keys of the pet's foster attributes (PetFosterPrefab.m_types).
    public enum ExtraProperty
    {
        /// <summary>
        /// Six consecutive keys, 40 to 45, placed away from FosterType's 0 to 2.
        /// </summary>
        PATK = 40,
        MATK = 41,
        HIT = 42,
        CRI = 43,
        PEN = 44,
        SPEED = 45,
    }

    // Job ids (MWGUIStringUtility.GetJobNameByJobId, BuildCharMobile).
    public enum JOB
    {
        /// <summary>
        /// There is no member for 0, so default(JOB) prints as the number 0.
        /// </summary>
        TANK = 1,
        MASTER = 2,
        ASSASSIN = 3,
        ARCHER = 4,
    }

    public enum JobType
    {
        /// <summary>
        /// Shares JOB's 1 to 4 and adds NONE for 0, so a cast between the two enums keeps each
        /// job's number and maps 0 to NONE.
        /// </summary>
        NONE = 0,
        TANK = 1,
        MASTER = 2,
        ASSASSIN = 3,
        ARCHER = 4,
    }
}
