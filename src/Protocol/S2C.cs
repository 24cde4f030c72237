// Server-to-client messages (read by Packet.Parse, handled in NetManager.OnPacket and NetReceiver).
using System.Collections.Generic;
using ProtoBuf;

namespace ixtador
{
    /// <summary>
    /// protobuf-net writes and reads only the members marked with ProtoMember, and the number in
    /// each attribute is the wire tag. The numbers must match what the server sends, so a field can
    /// be renamed freely, but changing its number breaks decoding.
    /// </summary>
    [ProtoContract]
    public class S2C_ActorRest : ProtoMessage
    {
        /// <summary>
        /// An int goes on the wire as a varint after a one-byte key of (tag &lt;&lt; 3) | 0. For
        /// tag 1 and a uid of 300 the bytes are 08 AC 02. Negative values are sign-extended and
        /// take ten bytes.
        /// </summary>
        [ProtoMember(1)]
        public int uid;
    }

    /// <summary>
    /// The three tags are independent: the contract keeps no relation between infos.Count and point
    /// or refreshCount.
    /// </summary>
    [ProtoContract]
    public class S2C_AdventureInfo : ProtoMessage
    {
        /// <summary>
        /// The initializer matters. protobuf-net runs the parameterless constructor before reading,
        /// so when tag 1 is missing the list stays empty rather than null, and handlers can loop
        /// over it without a check. Each element arrives as its own length-delimited entry keyed
        /// 0x0A.
        /// </summary>
        [ProtoMember(1)]
        public List<AdventureInfo> infos = new List<AdventureInfo>();
        [ProtoMember(2)]
        public int point;
        /// <summary>
        /// A refreshCount of 0 and a missing tag 3 read the same, because the field keeps its
        /// default of 0. If the same scalar tag appears twice in one payload, the last value wins.
        /// </summary>
        [ProtoMember(3)]
        public int refreshCount;
    }

    [ProtoContract]
    public class S2C_AdventureReturn : ProtoMessage
    {
        /// <summary>
        /// errCode is decoded like any other field. Nothing in the contract makes mapID, petID or
        /// rewards depend on it, so they are filled in whatever errCode holds.
        /// </summary>
        [ProtoMember(1)]
        public int errCode;
        [ProtoMember(2)]
        public int mapID;
        [ProtoMember(3)]
        public int petID;
        [ProtoMember(4)]
        public List<Reward> rewards = new List<Reward>();
    }

    /// <summary>
    /// With no ProtoMember, an instance serializes to zero bytes and a read sets nothing on it. Any
    /// bytes that do arrive land in the inherited extension storage, so the type alone tells which
    /// message came in.
    /// </summary>
    [ProtoContract]
    public class S2C_AppStoreTransactionID : ProtoMessage
    {
    }

    /// <summary>
    /// Uses tags 1 to 11. Every tag in this file is at most 11, and tags 1 to 15 fit a one-byte
    /// key, so each key here is a single byte. The next free tag in this message is 12.
    /// </summary>
    [ProtoContract]
    public class S2C_ArmyActivityInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyLevel;
        /// <summary>
        /// donation1 to donation5 are five separate scalar tags, 2 to 6, not a repeated field. Code
        /// that totals or loops over them must name each one.
        /// </summary>
        [ProtoMember(2)]
        public int donation1;
        [ProtoMember(3)]
        public int donation2;
        [ProtoMember(4)]
        public int donation3;
        [ProtoMember(5)]
        public int donation4;
        [ProtoMember(6)]
        public int donation5;
        [ProtoMember(7)]
        public int foodLevel;
        [ProtoMember(8)]
        public int foodCount;
        [ProtoMember(9)]
        public int bossWeekDay;
        [ProtoMember(10)]
        public int pvpState;
        /// <summary>
        /// A bool is a varint. With tag 11 its key is (11 &lt;&lt; 3) | 0 = 0x58, so true encodes
        /// as 58 01, and a missing tag reads as false.
        /// </summary>
        [ProtoMember(11)]
        public bool pvpPlayerReg;
    }

    [ProtoContract]
    public class S2C_ArmyApply : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public List<ArmyApply> applys = new List<ArmyApply>();
        /// <summary>
        /// page and maxPage are two plain ints. Nothing here keeps page at or below maxPage, and
        /// both read as 0 when absent.
        /// </summary>
        [ProtoMember(3)]
        public int page;
        [ProtoMember(4)]
        public int maxPage;
    }

    [ProtoContract]
    public class S2C_ArmyBase : ProtoMessage
    {
        /// <summary>
        /// Strings have no initializer, so a missing name stays null rather than empty, and callers
        /// that display it need a null check. On the wire it is key 0x0A, a varint byte length,
        /// then UTF-8 bytes.
        /// </summary>
        [ProtoMember(1)]
        public string name;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int exp;
        [ProtoMember(4)]
        public int rank;
        [ProtoMember(5)]
        public int playerNum;
        [ProtoMember(6)]
        public int playerMax;
        [ProtoMember(7)]
        public string board;
        /// <summary>
        /// qq is an int, so the largest value this field can carry is 2147483647.
        /// </summary>
        [ProtoMember(8)]
        public int qq;
    }

    [ProtoContract]
    public class S2C_ArmyBattleInfo : ProtoMessage
    {
        /// <summary>
        /// Nested messages get no initializer. When tag 1 or tag 2 is missing, leftArmy or
        /// rightArmy is null, and each one can be null independently of the other.
        /// </summary>
        [ProtoMember(1)]
        public ArmyBattleInfo leftArmy;
        [ProtoMember(2)]
        public ArmyBattleInfo rightArmy;
        [ProtoMember(3)]
        public int round;
        [ProtoMember(4)]
        public int battleCount;
        [ProtoMember(5)]
        public int remainSecond;
        [ProtoMember(6)]
        public int selfInspireCnt;
    }

    /// <summary>
    /// Has round, battleCount and remainSecond like S2C_ArmyBattleInfo, but at tags 1 to 3 instead
    /// of 3 to 5. Tags belong to each message, so code copied between the two classes must not
    /// carry the numbers across.
    /// </summary>
    [ProtoContract]
    public class S2C_ArmyBattleInfoAfterRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public int round;
        [ProtoMember(2)]
        public int battleCount;
        [ProtoMember(3)]
        public int remainSecond;
        /// <summary>
        /// protobuf-net writes repeated ints unpacked by default: one key 0x20 and one varint per
        /// entry. Three dead players therefore cost three keys plus three values.
        /// </summary>
        [ProtoMember(4)]
        public List<int> deadPlayer = new List<int>();
    }

    [ProtoContract]
    public class S2C_ArmyBattleResult16 : ProtoMessage
    {
        /// <summary>
        /// armys and match are separate lists. The contract does not tie their lengths or their
        /// order to each other.
        /// </summary>
        [ProtoMember(1)]
        public List<ArmyBattleResultInfo> armys = new List<ArmyBattleResultInfo>();
        [ProtoMember(2)]
        public List<int> match = new List<int>();
        /// <summary>
        /// lastSunday is only a string. This type does no parsing of it, and it is null when
        /// absent.
        /// </summary>
        [ProtoMember(3)]
        public string lastSunday;
    }

    [ProtoContract]
    public class S2C_ArmyInspireReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public int selfUid;
        [ProtoMember(3)]
        public int totalInspireCnt;
        /// <summary>
        /// selfInspireCnt sits beside totalInspireCnt as an independent int. No rule here keeps one
        /// at or below the other.
        /// </summary>
        [ProtoMember(4)]
        public int selfInspireCnt;
    }

    [ProtoContract]
    public class S2C_ArmyList : ProtoMessage
    {
        [ProtoMember(1)]
        public List<ArmyListInfo> armys = new List<ArmyListInfo>();
        [ProtoMember(2)]
        public int page;
        [ProtoMember(3)]
        public int maxPage;
    }

    [ProtoContract]
    public class S2C_ArmyListDetail : ProtoMessage
    {
        [ProtoMember(1)]
        public int exp;
        [ProtoMember(2)]
        public string description;
        /// <summary>
        /// members is filled in the order the server sends. protobuf keeps the order of repeated
        /// elements, so handlers can rely on the sequence as given.
        /// </summary>
        [ProtoMember(3)]
        public List<ArmyMember> members = new List<ArmyMember>();
    }

    [ProtoContract]
    public class S2C_ArmyLog : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public List<ArmyLog> logs = new List<ArmyLog>();
    }

    [ProtoContract]
    public class S2C_ArmyMember : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public List<ArmyMember> members = new List<ArmyMember>();
    }

    [ProtoContract]
    public class S2C_ArmyPlayerInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public string armyName;
        /// <summary>
        /// armyTitle is a nested message and reads as null when tag 3 is missing.
        /// </summary>
        [ProtoMember(3)]
        public ArmyTitle armyTitle;
        [ProtoMember(4)]
        public int pointRemain;
    }

    [ProtoContract]
    public class S2C_ArmyRegInfo : ProtoMessage
    {
        /// <summary>
        /// selfArmy is a single nested message and armys is a list of the same type, and they are
        /// decoded independently. selfArmy may be null while armys has entries.
        /// </summary>
        [ProtoMember(1)]
        public ArmyRegInfo selfArmy;
        [ProtoMember(2)]
        public List<ArmyRegInfo> armys = new List<ArmyRegInfo>();
    }

    /// <summary>
    /// Carries no fields of its own, so the bytes decode only into the extension storage.
    /// </summary>
    [ProtoContract]
    public class S2C_ArmyReturn : ProtoMessage
    {
    }

    [ProtoContract]
    public class S2C_ArmyReward : ProtoMessage
    {
        [ProtoMember(1)]
        public List<ArmyReward> rewards = new List<ArmyReward>();
    }

    [ProtoContract]
    public class S2C_AutoBattleInfo : ProtoMessage
    {
        /// <summary>
        /// stageIDs keeps the server's order. totalCount and currCount are separate ints, and the
        /// contract does not tie either of them to stageIDs.Count.
        /// </summary>
        [ProtoMember(1)]
        public List<int> stageIDs = new List<int>();
        [ProtoMember(2)]
        public int totalCount;
        [ProtoMember(3)]
        public int currCount;
        [ProtoMember(4)]
        public int currBattle;
        [ProtoMember(5)]
        public int remainSeconds;
        /// <summary>
        /// bSell reads false when tag 6 is absent, the same as an explicit false.
        /// </summary>
        [ProtoMember(6)]
        public bool bSell;
        [ProtoMember(7)]
        public List<AutoBattleRecord> records = new List<AutoBattleRecord>();
    }

    [ProtoContract]
    public class S2C_AutoSignInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int equipIndex;
        [ProtoMember(2)]
        public List<SignInfo> sinfos = new List<SignInfo>();
    }

    [ProtoContract]
    public class S2C_AutoWashInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int equipIndex;
        [ProtoMember(2)]
        public int slot;
        /// <summary>
        /// values is a repeated int in server order, independent of slot and equipIndex on the
        /// wire.
        /// </summary>
        [ProtoMember(3)]
        public List<int> values = new List<int>();
    }

    [ProtoContract]
    public class S2C_BagInfo : ProtoMessage
    {
        /// <summary>
        /// bag is null if tag 1 is missing. Read its fields only after checking for that.
        /// </summary>
        [ProtoMember(1)]
        public Bag bag;
    }

    [ProtoContract]
    public class S2C_BagReturn : ProtoMessage
    {
        /// <summary>
        /// items starts empty and stays empty when tag 2 is absent, whatever result holds.
        /// </summary>
        [ProtoMember(1)]
        public int result;
        [ProtoMember(2)]
        public List<Item> items = new List<Item>();
    }

    [ProtoContract]
    public class S2C_BattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public BattleRecord record;
    }

    /// <summary>
    /// Zero-length on the wire. A read produces an instance with nothing set.
    /// </summary>
    [ProtoContract]
    public class S2C_BlankInfo : ProtoMessage
    {
    }

    [ProtoContract]
    public class S2C_BossBattleError : ProtoMessage
    {
        [ProtoMember(1)]
        public int errCode;
    }

    /// <summary>
    /// S2C_BattleRecord, S2C_BossBattleRecord, S2C_DanceBattleRecord and S2C_GodBattleRecord each
    /// hold one BattleRecord at tag 1, so their payloads are byte-for-byte interchangeable. Which
    /// class gets built is decided by the caller that picks the type, not by the bytes.
    /// </summary>
    [ProtoContract]
    public class S2C_BossBattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public BattleRecord record;
    }

    [ProtoContract]
    public class S2C_BossBattleSingleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int coolDown;
        [ProtoMember(2)]
        public int damage;
        [ProtoMember(3)]
        public int inspireCnt;
        [ProtoMember(4)]
        public int reviveCnt;
    }

    [ProtoContract]
    public class S2C_BossDetailInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int bossScene;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int maxHp;
        [ProtoMember(4)]
        public int coolTime;
    }

    [ProtoContract]
    public class S2C_BossInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int bossScene;
        [ProtoMember(2)]
        public int hp;
        /// <summary>
        /// ranks is at tag 3 here but at tag 1 in S2C_BossKilled, so the two layouts cannot be read
        /// as each other.
        /// </summary>
        [ProtoMember(3)]
        public List<BossRank> ranks = new List<BossRank>();
    }

    [ProtoContract]
    public class S2C_BossKilled : ProtoMessage
    {
        [ProtoMember(1)]
        public List<BossRank> ranks = new List<BossRank>();
        [ProtoMember(2)]
        public List<int> killers = new List<int>();
    }

    [ProtoContract]
    public class S2C_BroadCast : ProtoMessage
    {
        /// <summary>
        /// bInit is false both when it is sent as false and when it is missing. Readers cannot tell
        /// those two cases apart.
        /// </summary>
        [ProtoMember(1)]
        public bool bInit;
        [ProtoMember(2)]
        public List<BroadCastMsg> msgs = new List<BroadCastMsg>();
    }

    [ProtoContract]
    public class S2C_BuyBackInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<Item> items = new List<Item>();
    }

    [ProtoContract]
    public class S2C_CakeLogInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<CakeLog> logs = new List<CakeLog>();
    }

    [ProtoContract]
    public class S2C_Chat : ProtoMessage
    {
        /// <summary>
        /// chatMsg is null when tag 1 is absent.
        /// </summary>
        [ProtoMember(1)]
        public ChatMsg chatMsg;
    }

    [ProtoContract]
    public class S2C_ClearPvpCoolDownReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int errCode;
    }

    [ProtoContract]
    public class S2C_CommErrorReturn : ProtoMessage
    {
        /// <summary>
        /// errorCode reads 0 whether the server sent 0 or left the tag out.
        /// </summary>
        [ProtoMember(1)]
        public int errorCode;
    }

    [ProtoContract]
    public class S2C_CrystalInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int crystal;
    }

    [ProtoContract]
    public class S2C_Daily_Reward_Return : ProtoMessage
    {
        [ProtoMember(1)]
        public int dailyType;
        [ProtoMember(2)]
        public int value;
        /// <summary>
        /// rewards stays an empty list when absent. name stays null when absent.
        /// </summary>
        [ProtoMember(3)]
        public List<Reward> rewards = new List<Reward>();
        [ProtoMember(4)]
        public string name;
    }

    [ProtoContract]
    public class S2C_DanceBattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public BattleRecord record;
    }

    [ProtoContract]
    public class S2C_DanceBattleReward : ProtoMessage
    {
        [ProtoMember(1)]
        public int bWin;
        [ProtoMember(2)]
        public List<Reward> rewards = new List<Reward>();
    }

    [ProtoContract]
    public class S2C_DancePlayerInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int costumeID;
        [ProtoMember(2)]
        public int winCnt;
        [ProtoMember(3)]
        public int oldMaxHp;
        /// <summary>
        /// oldMaxHp and currHp are independent ints. Nothing here clamps currHp to any maximum.
        /// </summary>
        [ProtoMember(4)]
        public int currHp;
        [ProtoMember(5)]
        public int winHigh;
        [ProtoMember(6)]
        public int rank;
        [ProtoMember(7)]
        public int recoverCnt;
        [ProtoMember(8)]
        public bool bReady;
        [ProtoMember(9)]
        public List<DanceRecordInfo> records = new List<DanceRecordInfo>();
    }

    [ProtoContract]
    public class S2C_DanceRankInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<DanceRank> ranks = new List<DanceRank>();
    }

    [ProtoContract]
    public class S2C_DiamondBoard : ProtoMessage
    {
        [ProtoMember(1)]
        public List<DiamondBoardSingle> singles = new List<DiamondBoardSingle>();
    }

    [ProtoContract]
    public class S2C_DiamondInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int targetUid;
        /// <summary>
        /// targetTotalDiamond is sent as its own field. The contract does not recompute it from the
        /// entries in infos.
        /// </summary>
        [ProtoMember(2)]
        public int targetTotalDiamond;
        [ProtoMember(3)]
        public List<DiamondSendInfo> infos = new List<DiamondSendInfo>();
    }

    [ProtoContract]
    public class S2C_DiscountFixInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<DiscountTime> infos = new List<DiscountTime>();
    }

    [ProtoContract]
    public class S2C_DiscountStateInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<int> types = new List<int>();
        /// <summary>
        /// startTime and duration are at tags 2 and 3 here, but at tags 1 and 2 inside
        /// DiscountTime. Mapping between the two types must go by name, not by tag.
        /// </summary>
        [ProtoMember(2)]
        public int startTime;
        [ProtoMember(3)]
        public int duration;
        [ProtoMember(4)]
        public int percent;
    }

    [ProtoContract]
    public class S2C_DrugInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public bool bInit;
        [ProtoMember(2)]
        public List<DrugData> drugs = new List<DrugData>();
    }

    [ProtoContract]
    public class S2C_DualBattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public BattleRecord record;
        /// <summary>
        /// record may be null while rewards has entries. Each field is decoded on its own.
        /// </summary>
        [ProtoMember(2)]
        public List<Reward> rewards = new List<Reward>();
    }

    [ProtoContract]
    public class S2C_DualInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int coolDown;
        [ProtoMember(2)]
        public int elo;
        [ProtoMember(3)]
        public int goldCount;
        [ProtoMember(4)]
        public int grade;
        [ProtoMember(5)]
        public int rank;
        [ProtoMember(6)]
        public DualPlayerInfo lowGradePlayer;
        /// <summary>
        /// lowGradePlayer and currentGradePlayer are single nested messages of the same type as the
        /// players elements. Either can be null independently.
        /// </summary>
        [ProtoMember(7)]
        public DualPlayerInfo currentGradePlayer;
        [ProtoMember(8)]
        public List<DualPlayerInfo> players = new List<DualPlayerInfo>();
    }

    [ProtoContract]
    public class S2C_EliteInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<int> clearStages = new List<int>();
    }

    [ProtoContract]
    public class S2C_EnhanceCoolDownReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int result;
        [ProtoMember(2)]
        public int enhaceID;
    }

    [ProtoContract]
    public class S2C_EnhanceEquipReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int result;
        [ProtoMember(2)]
        public int index;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int coolID;
        [ProtoMember(5)]
        public int coolTime;
    }

    [ProtoContract]
    public class S2C_EnhanceSkillReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int result;
        [ProtoMember(2)]
        public List<SkillPlateData> skill = new List<SkillPlateData>();
    }

    [ProtoContract]
    public class S2C_EnterSceneInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public ScenePlayerInfo player;
    }

    [ProtoContract]
    public class S2C_EquipList : ProtoMessage
    {
        /// <summary>
        /// bLogin reads false when tag 1 is absent.
        /// </summary>
        [ProtoMember(1)]
        public bool bLogin;
        [ProtoMember(2)]
        public List<EquipData> equips = new List<EquipData>();
        [ProtoMember(3)]
        public List<EquipSlot> equipSlots = new List<EquipSlot>();
        /// <summary>
        /// enhanceTime is an unpacked repeated int. The contract does not tie its length to equips
        /// or equipSlots.
        /// </summary>
        [ProtoMember(4)]
        public List<int> enhanceTime = new List<int>();
    }

    [ProtoContract]
    public class S2C_EquipSlotReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int result;
        [ProtoMember(2)]
        public List<EquipSlot> equipSlots = new List<EquipSlot>();
    }

    [ProtoContract]
    public class S2C_ErrorCode : ProtoMessage
    {
        [ProtoMember(1)]
        public int errCode;
    }

    [ProtoContract]
    public class S2C_ExitSceneInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
    }

    [ProtoContract]
    public class S2C_ExtendBagReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int result;
        [ProtoMember(2)]
        public int bagExtendNum;
        [ProtoMember(3)]
        public int storageExtendNum;
    }

    [ProtoContract]
    public class S2C_FosterInfo : ProtoMessage
    {
        /// <summary>
        /// S2C_FosterInfo and S2C_FosterReturn both use tags 1 to 3 for int attrDex, attrInt and
        /// attrStr, so those three decode alike from either payload. Tag 4 differs: it is a bool
        /// here and an int fosterLevel there.
        /// </summary>
        [ProtoMember(1)]
        public int attrDex;
        [ProtoMember(2)]
        public int attrInt;
        [ProtoMember(3)]
        public int attrStr;
        [ProtoMember(4)]
        public bool bFreePlayerFoster;
        [ProtoMember(5)]
        public bool bFreePetFoster;
    }

    [ProtoContract]
    public class S2C_FosterReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int attrDex;
        [ProtoMember(2)]
        public int attrInt;
        [ProtoMember(3)]
        public int attrStr;
        [ProtoMember(4)]
        public int fosterLevel;
    }

    [ProtoContract]
    public class S2C_GMResponse : ProtoMessage
    {
        [ProtoMember(1)]
        public List<string> msg = new List<string>();
        /// <summary>
        /// msg and fromGM are two separate repeated fields. protobuf does not force their lengths
        /// to match, so pairing them by index needs a length check.
        /// </summary>
        [ProtoMember(2)]
        public List<bool> fromGM = new List<bool>();
    }

    [ProtoContract]
    public class S2C_GM_SetUids : ProtoMessage
    {
    }

    [ProtoContract]
    public class S2C_Get_Daily_Info : ProtoMessage
    {
        [ProtoMember(1)]
        public bool bStart;
        [ProtoMember(2)]
        public List<GetDailyInfo> infos = new List<GetDailyInfo>();
    }

    [ProtoContract]
    public class S2C_Get_Unlock_Info : ProtoMessage
    {
        [ProtoMember(1)]
        public List<KeyValueInt> lessons = new List<KeyValueInt>();
        [ProtoMember(2)]
        public int stage;
        [ProtoMember(3)]
        public int nextStage;
        [ProtoMember(4)]
        public int eliteStage;
        [ProtoMember(5)]
        public int nextEliteStage;
        /// <summary>
        /// unlocks and newUnlocks are tags 6 and 7 here, while S2C_New_UnLock carries newUnlocks at
        /// tag 1.
        /// </summary>
        [ProtoMember(6)]
        public List<int> unlocks = new List<int>();
        [ProtoMember(7)]
        public List<int> newUnlocks = new List<int>();
    }

    [ProtoContract]
    public class S2C_GodBattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public BattleRecord record;
    }

    [ProtoContract]
    public class S2C_GodCupInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<GodPlayerInfo> players = new List<GodPlayerInfo>();
        [ProtoMember(2)]
        public List<GodCupRound> cups = new List<GodCupRound>();
    }

    [ProtoContract]
    public class S2C_GodInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int state;
        [ProtoMember(2)]
        public int subRound;
        [ProtoMember(3)]
        public bool bRegister;
        [ProtoMember(4)]
        public bool ownFirst;
        [ProtoMember(5)]
        public int ownState;
        [ProtoMember(6)]
        public int guessUid;
        [ProtoMember(7)]
        public int guessType;
        /// <summary>
        /// varList is a bare list of ints with no per-entry names, so meaning comes only from
        /// position.
        /// </summary>
        [ProtoMember(8)]
        public List<int> varList = new List<int>();
    }

    [ProtoContract]
    public class S2C_GodOwnInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<GodOwnInfo> infos = new List<GodOwnInfo>();
    }

    [ProtoContract]
    public class S2C_GuardInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int merchantLevel;
        [ProtoMember(2)]
        public int merchantCount;
        [ProtoMember(3)]
        public int coolDown;
        [ProtoMember(4)]
        public List<int> itemIDs = new List<int>();
        /// <summary>
        /// itemCounts is a separate repeated field from itemIDs. Their lengths are not tied
        /// together on the wire.
        /// </summary>
        [ProtoMember(5)]
        public List<int> itemCounts = new List<int>();
        [ProtoMember(6)]
        public int lockSlot;
    }

    [ProtoContract]
    public class S2C_GuardReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int itemID;
        [ProtoMember(2)]
        public int itemCount;
        [ProtoMember(3)]
        public int addMoney;
    }

    /// <summary>
    /// Has no members, so a read from zero bytes yields an instance with nothing set.
    /// </summary>
    [ProtoContract]
    public class S2C_HeartBeat : ProtoMessage
    {
    }

    [ProtoContract]
    public class S2C_JoinInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public bool bJoin;
        [ProtoMember(3)]
        public int uid;
    }

    [ProtoContract]
    public class S2C_LevelUp : ProtoMessage
    {
        /// <summary>
        /// levelup is null if tag 1 is missing.
        /// </summary>
        [ProtoMember(1)]
        public LevelUpInfo levelup;
    }

    [ProtoContract]
    public class S2C_LoginChar : ProtoMessage
    {
        [ProtoMember(1)]
        public LoginCharInfo charInfo;
    }

    [ProtoContract]
    public class S2C_LoginEnd : ProtoMessage
    {
    }

    [ProtoContract]
    public class S2C_LotteryInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<int> remainCounts = new List<int>();
        [ProtoMember(2)]
        public List<LotteryRecord> rewards = new List<LotteryRecord>();
    }

    [ProtoContract]
    public class S2C_Mail : ProtoMessage
    {
        [ProtoMember(1)]
        public List<Message> messages = new List<Message>();
    }

    [ProtoContract]
    public class S2C_MoreCharInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public CharInfo charInfo;
        /// <summary>
        /// charInfo and otherCharInfo are two independent nested messages, and either may be null.
        /// </summary>
        [ProtoMember(2)]
        public OtherCharInfo otherCharInfo;
    }

    [ProtoContract]
    public class S2C_NewTitleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<int> titleIDs = new List<int>();
    }

    [ProtoContract]
    public class S2C_New_UnLock : ProtoMessage
    {
        /// <summary>
        /// The list sits at tag 1 here but at tag 7 in S2C_Get_Unlock_Info.
        /// </summary>
        [ProtoMember(1)]
        public List<int> newUnlocks = new List<int>();
    }

    [ProtoContract]
    public class S2C_OpenDialog : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public List<ChatMsg> chatMsgs = new List<ChatMsg>();
    }

    [ProtoContract]
    public class S2C_PetErrReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int errCode;
    }

    [ProtoContract]
    public class S2C_PetFosterReturn : ProtoMessage
    {
        /// <summary>
        /// Eight int tags, 1 to 8. Any one of them left out by the server reads as 0.
        /// </summary>
        [ProtoMember(1)]
        public int petID;
        [ProtoMember(2)]
        public int attrPATK;
        [ProtoMember(3)]
        public int attrMATK;
        [ProtoMember(4)]
        public int attrHIT;
        [ProtoMember(5)]
        public int attrCRI;
        [ProtoMember(6)]
        public int attrPEN;
        [ProtoMember(7)]
        public int attrSpeed;
        [ProtoMember(8)]
        public int fosterLevel;
    }

    [ProtoContract]
    public class S2C_PetInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<Pet> pets = new List<Pet>();
    }

    [ProtoContract]
    public class S2C_PlayerLocation : ProtoMessage
    {
        /// <summary>
        /// location is null when tag 1 is absent.
        /// </summary>
        [ProtoMember(1)]
        public ScenePosition location;
    }

    [ProtoContract]
    public class S2C_PvpBattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public int errCode;
        /// <summary>
        /// record can be null whatever errCode holds, so check it before reading.
        /// </summary>
        [ProtoMember(2)]
        public BattleRecord record;
        [ProtoMember(3)]
        public List<Reward> rewards = new List<Reward>();
    }

    [ProtoContract]
    public class S2C_PvpInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public RankDteailInfo selfInfo;
        [ProtoMember(2)]
        public RankFirstInfo firstInfo;
        [ProtoMember(3)]
        public List<RankSimpleInfo> oppInfos = new List<RankSimpleInfo>();
    }

    [ProtoContract]
    public class S2C_PvpTopInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public RankTopInfo topInfo;
    }

    [ProtoContract]
    public class S2C_QQInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int armyID;
        [ProtoMember(2)]
        public string board;
        [ProtoMember(3)]
        public string des;
        /// <summary>
        /// qq is tag 4 here but tag 8 in S2C_ArmyBase. The same name does not mean the same tag.
        /// </summary>
        [ProtoMember(4)]
        public int qq;
    }

    [ProtoContract]
    public class S2C_QuestList : ProtoMessage
    {
        [ProtoMember(1)]
        public List<Quest> quests = new List<Quest>();
        /// <summary>
        /// doneQuestList is a list of ints separate from quests. The contract does not keep the two
        /// disjoint.
        /// </summary>
        [ProtoMember(2)]
        public List<int> doneQuestList = new List<int>();
    }

    [ProtoContract]
    public class S2C_QuestReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int result;
        [ProtoMember(2)]
        public int questID;
    }

    [ProtoContract]
    public class S2C_QuestReward : ProtoMessage
    {
        [ProtoMember(1)]
        public BattleReward reward;
    }

    [ProtoContract]
    public class S2C_RefreshAttr : ProtoMessage
    {
        [ProtoMember(1)]
        public List<RefreshAttr> refreshAttrs = new List<RefreshAttr>();
    }

    [ProtoContract]
    public class S2C_RestInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int exp;
        [ProtoMember(2)]
        public int remainSecond;
    }

    [ProtoContract]
    public class S2C_SceneInfo : ProtoMessage
    {
        /// <summary>
        /// Starts empty, so a message with no players gives a list with Count 0, not null.
        /// </summary>
        [ProtoMember(1)]
        public List<ScenePlayerInfo> playerInfos = new List<ScenePlayerInfo>();
    }

    [ProtoContract]
    public class S2C_SceneMonsterInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<MonsterInfo> monsters = new List<MonsterInfo>();
    }

    [ProtoContract]
    public class S2C_SecretShopError : ProtoMessage
    {
        [ProtoMember(1)]
        public int errCode;
    }

    [ProtoContract]
    public class S2C_SecretShopInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<SecretItem> items = new List<SecretItem>();
        [ProtoMember(2)]
        public List<SecretBuyData> recentBuys = new List<SecretBuyData>();
        /// <summary>
        /// refreshTime is an int. When absent it reads as 0, the same as a value of 0.
        /// </summary>
        [ProtoMember(3)]
        public int refreshTime;
    }

    [ProtoContract]
    public class S2C_SelectSkillReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int result;
        [ProtoMember(2)]
        public int skillID;
    }

    [ProtoContract]
    public class S2C_SelectTitleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int titleID;
    }

    [ProtoContract]
    public class S2C_ShopReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int errCode;
    }

    [ProtoContract]
    public class S2C_ShowEquipDetail : ProtoMessage
    {
        [ProtoMember(1)]
        public int playerLevel;
        [ProtoMember(2)]
        public int equipIndex;
        [ProtoMember(3)]
        public int itemID;
        [ProtoMember(4)]
        public int equipLevel;
        /// <summary>
        /// stones, stoneEquips and sinfos are three separate lists, and each stays empty when its
        /// tag is missing.
        /// </summary>
        [ProtoMember(5)]
        public List<StoneInfo> stones = new List<StoneInfo>();
        [ProtoMember(6)]
        public List<StoneEquipInfo> stoneEquips = new List<StoneEquipInfo>();
        [ProtoMember(7)]
        public List<SignInfo> sinfos = new List<SignInfo>();
    }

    [ProtoContract]
    public class S2C_ShowItem : ProtoMessage
    {
        [ProtoMember(1)]
        public int fromUid;
        /// <summary>
        /// fromUserName is null when tag 2 is missing.
        /// </summary>
        [ProtoMember(2)]
        public string fromUserName;
        [ProtoMember(3)]
        public int itemID;
        [ProtoMember(4)]
        public bool bEquip;
        [ProtoMember(5)]
        public int equipIndex;
    }

    [ProtoContract]
    public class S2C_SignInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public bool bInit;
        [ProtoMember(2)]
        public bool bFreeAutoSign;
        /// <summary>
        /// The element type SignInfo is shared with S2C_AutoSignInfo and S2C_ShowEquipDetail, where
        /// it sits at tags 2 and 7.
        /// </summary>
        [ProtoMember(3)]
        public List<SignInfo> sinfos = new List<SignInfo>();
    }

    [ProtoContract]
    public class S2C_SkillPlateList : ProtoMessage
    {
        [ProtoMember(1)]
        public int norSkill;
        /// <summary>
        /// norSkill and speSkill are plain ints decoded apart from the skills list.
        /// </summary>
        [ProtoMember(2)]
        public int speSkill;
        [ProtoMember(3)]
        public List<SkillPlateData> skills = new List<SkillPlateData>();
    }

    [ProtoContract]
    public class S2C_SocialInfo : ProtoMessage
    {
        /// <summary>
        /// Four lists of the same element type at tags 1 to 4. The contract does not stop one entry
        /// from appearing in more than one list.
        /// </summary>
        [ProtoMember(1)]
        public List<Socialist> follow = new List<Socialist>();
        [ProtoMember(2)]
        public List<Socialist> followed = new List<Socialist>();
        [ProtoMember(3)]
        public List<Socialist> blacklist = new List<Socialist>();
        [ProtoMember(4)]
        public List<Socialist> recent = new List<Socialist>();
    }

    [ProtoContract]
    public class S2C_SocialReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int errcode;
        [ProtoMember(2)]
        public int type;
        /// <summary>
        /// people is null when tag 3 is absent.
        /// </summary>
        [ProtoMember(3)]
        public Socialist people;
    }

    [ProtoContract]
    public class S2C_Stage_Clear : ProtoMessage
    {
        /// <summary>
        /// stage and nextStage are tags 1 and 2 here, but tags 2 and 3 in S2C_Get_Unlock_Info.
        /// </summary>
        [ProtoMember(1)]
        public int stage;
        [ProtoMember(2)]
        public int nextStage;
    }

    [ProtoContract]
    public class S2C_StarCoolInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int coolDown;
    }

    [ProtoContract]
    public class S2C_StarItemInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<StarItemDataInfo> stars = new List<StarItemDataInfo>();
    }

    [ProtoContract]
    public class S2C_StarLevelInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int starLevel;
        [ProtoMember(2)]
        public int starExp;
        [ProtoMember(3)]
        public int coolDown;
    }

    [ProtoContract]
    public class S2C_StoneBagExtend : ProtoMessage
    {
        /// <summary>
        /// totalBagCount is tag 1 here but tag 5 in S2C_StoneTotalInfo.
        /// </summary>
        [ProtoMember(1)]
        public int totalBagCount;
    }

    [ProtoContract]
    public class S2C_StoneClipInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int count;
    }

    [ProtoContract]
    public class S2C_StoneHoleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int cmdSource;
        [ProtoMember(2)]
        public int holeLevel;
        [ProtoMember(3)]
        public int freeCnt;
        [ProtoMember(4)]
        public bool bFreeRadar;
        /// <summary>
        /// stones keeps server order and is empty when absent.
        /// </summary>
        [ProtoMember(5)]
        public List<HoleStoneInfo> stones = new List<HoleStoneInfo>();
    }

    /// <summary>
    /// Tags 1 to 3 match S2C_StoneTotalInfo in number and type. A StoneTotalInfo payload read as
    /// this type fills the three lists and puts tags 4 and 5 into the extension storage. The other
    /// way round, clipCnt and totalBagCount read 0.
    /// </summary>
    [ProtoContract]
    public class S2C_StoneInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<StoneInfo> stones = new List<StoneInfo>();
        [ProtoMember(2)]
        public List<StoneSlotInfo> bags = new List<StoneSlotInfo>();
        [ProtoMember(3)]
        public List<StoneEquipInfo> equips = new List<StoneEquipInfo>();
    }

    [ProtoContract]
    public class S2C_StoneTotalInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<StoneInfo> stones = new List<StoneInfo>();
        [ProtoMember(2)]
        public List<StoneSlotInfo> bags = new List<StoneSlotInfo>();
        [ProtoMember(3)]
        public List<StoneEquipInfo> equips = new List<StoneEquipInfo>();
        /// <summary>
        /// clipCnt and totalBagCount are the two fields S2C_StoneInfo lacks.
        /// </summary>
        [ProtoMember(4)]
        public int clipCnt;
        [ProtoMember(5)]
        public int totalBagCount;
    }

    [ProtoContract]
    public class S2C_TalentInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public bool bInit;
        [ProtoMember(2)]
        public List<TalentInfo> talents = new List<TalentInfo>();
        /// <summary>
        /// clearCnt is an int independent of talents.Count.
        /// </summary>
        [ProtoMember(3)]
        public int clearCnt;
    }

    [ProtoContract]
    public class S2C_TeamPVPBattleRecords : ProtoMessage
    {
        /// <summary>
        /// Holds a list of BattleRecord, while S2C_TeamPvPBattleRecord below has no fields at all.
        /// The names differ only in letter case.
        /// </summary>
        [ProtoMember(1)]
        public List<BattleRecord> records = new List<BattleRecord>();
    }

    [ProtoContract]
    public class S2C_TeamPvPBattleRecord : ProtoMessage
    {
    }

    [ProtoContract]
    public class S2C_TeamPveBattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public int stageID;
        [ProtoMember(2)]
        public BattleRecord record;
        [ProtoMember(3)]
        public int money;
        [ProtoMember(4)]
        public int honor;
        [ProtoMember(5)]
        public int medal;
        /// <summary>
        /// medal and medalCount are separate ints at tags 5 and 6. Either reads 0 when absent.
        /// </summary>
        [ProtoMember(6)]
        public int medalCount;
    }

    [ProtoContract]
    public class S2C_TeamPveInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public bool bInit;
        [ProtoMember(2)]
        public bool bReseted;
        [ProtoMember(3)]
        public List<TeamPveInfo> infos = new List<TeamPveInfo>();
        /// <summary>
        /// clearStages is a repeated int, like the field in S2C_EliteInfo but at tag 4 instead of
        /// tag 1.
        /// </summary>
        [ProtoMember(4)]
        public List<int> clearStages = new List<int>();
    }

    [ProtoContract]
    public class S2C_TicketReward : ProtoMessage
    {
        [ProtoMember(1)]
        public int errCode;
        /// <summary>
        /// rewards may have entries whatever errCode holds. The contract decodes both regardless.
        /// </summary>
        [ProtoMember(2)]
        public List<Reward> rewards = new List<Reward>();
    }

    [ProtoContract]
    public class S2C_TitleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<UnlockTitleInfo> titles = new List<UnlockTitleInfo>();
        /// <summary>
        /// titles and waitTitles are different element types in separate lists.
        /// </summary>
        [ProtoMember(2)]
        public List<WaitTitleInfo> waitTitles = new List<WaitTitleInfo>();
    }

    [ProtoContract]
    public class S2C_TowerBattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public int stageID;
        [ProtoMember(2)]
        public BattleRecord record;
        /// <summary>
        /// reward is at tag 3 here but at tag 1 in S2C_TowerReward.
        /// </summary>
        [ProtoMember(3)]
        public TowerReward reward;
    }

    [ProtoContract]
    public class S2C_TowerInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int layer;
        /// <summary>
        /// layer and maxLayer are independent ints. Nothing keeps layer at or below maxLayer.
        /// </summary>
        [ProtoMember(2)]
        public int maxLayer;
        [ProtoMember(3)]
        public int stage;
        [ProtoMember(4)]
        public bool canAutoBattle;
    }

    [ProtoContract]
    public class S2C_TowerReward : ProtoMessage
    {
        [ProtoMember(1)]
        public TowerReward reward;
    }

    [ProtoContract]
    public class S2C_TownBuffInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public bool bInit;
        [ProtoMember(2)]
        public List<TownBuff> buffs = new List<TownBuff>();
        /// <summary>
        /// delBuffs carries ints, separate from the buffs list. The contract does not keep them
        /// disjoint.
        /// </summary>
        [ProtoMember(3)]
        public List<int> delBuffs = new List<int>();
    }

    [ProtoContract]
    public class S2C_UseItemReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int itemID;
        /// <summary>
        /// itemCount reads 0 when absent, the same as an explicit 0.
        /// </summary>
        [ProtoMember(2)]
        public int itemCount;
    }

    [ProtoContract]
    public class S2C_VipFixInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public List<VipRightInfo> rightInfos = new List<VipRightInfo>();
        [ProtoMember(2)]
        public List<VipUpgradeInfo> upInfos = new List<VipUpgradeInfo>();
    }

    [ProtoContract]
    public class S2C_VipInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public bool bInit;
        [ProtoMember(2)]
        public int point;
        [ProtoMember(3)]
        public int addRmb;
        /// <summary>
        /// bInit, point, addRmb and chargePoint are each decoded on their own, and a missing one
        /// keeps its default.
        /// </summary>
        [ProtoMember(4)]
        public int chargePoint;
    }

    [ProtoContract]
    public class S2C_Walk : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public Point point;
        /// <summary>
        /// type is an enum sent as the varint of its integer value. A missing tag 3 leaves it at 0,
        /// which is WALKTYPEMOVE.
        /// </summary>
        [ProtoMember(3)]
        public WalkType type;

        /// <summary>
        /// Declared inside S2C_Walk, so code elsewhere refers to it as S2C_Walk.WalkType.
        /// </summary>
        public enum WalkType
        {
            /// <summary>
            /// Value 0 is also what an absent type field decodes to, so every walk without tag 3
            /// reads as this member.
            /// </summary>
            WALKTYPEMOVE = 0,
            /// <summary>
            /// Sent as varint 1. The numbers must match the server's values, so renumbering breaks
            /// decoding even if the names stay.
            /// </summary>
            WALKTYPEJUMP = 1,
        }
    }

    [ProtoContract]
    public class S2C_Wallet : ProtoMessage
    {
        /// <summary>
        /// wallet is null when tag 1 is absent.
        /// </summary>
        [ProtoMember(1)]
        public Wallet wallet;
    }

    // Structures that only the messages above carry.

    [ProtoContract]
    public class AutoBattleRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public int stageCount;
        [ProtoMember(2)]
        public int battleID;
        [ProtoMember(3)]
        public BattleReward battleReward;
        /// <summary>
        /// battleReward and stageReward are two nested messages of the same type at tags 3 and 4,
        /// and either may be null.
        /// </summary>
        [ProtoMember(4)]
        public BattleReward stageReward;
        [ProtoMember(5)]
        public int expPercent;
        [ProtoMember(6)]
        public int moneyPercent;
    }

    [ProtoContract]
    public class Bag : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        /// <summary>
        /// items starts empty. bagNum and storageNum are separate ints not tied to items.Count.
        /// </summary>
        [ProtoMember(2)]
        public List<Item> items = new List<Item>();
        [ProtoMember(3)]
        public int bagNum;
        [ProtoMember(4)]
        public int storageNum;
    }

    [ProtoContract]
    public class BossRank : ProtoMessage
    {
        [ProtoMember(1)]
        public int rank;
        [ProtoMember(2)]
        public int uid;
        [ProtoMember(3)]
        public string name;
        /// <summary>
        /// damage is an int, so it can hold at most 2147483647.
        /// </summary>
        [ProtoMember(4)]
        public int damage;
    }

    [ProtoContract]
    public class DanceRank : ProtoMessage
    {
        [ProtoMember(1)]
        public int rank;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int level;
        /// <summary>
        /// winCnt is tag 4 here, while S2C_DancePlayerInfo has winCnt at tag 2.
        /// </summary>
        [ProtoMember(4)]
        public int winCnt;
    }

    [ProtoContract]
    public class DiscountTime : ProtoMessage
    {
        [ProtoMember(1)]
        public int startTime;
        [ProtoMember(2)]
        public int duration;
    }

    [ProtoContract]
    public class DrugData : ProtoMessage
    {
        [ProtoMember(1)]
        public int attrType;
        [ProtoMember(2)]
        public int level;
        /// <summary>
        /// cnt reads 0 when absent.
        /// </summary>
        [ProtoMember(3)]
        public int cnt;
    }

    [ProtoContract]
    public class EquipData : ProtoMessage
    {
        [ProtoMember(1)]
        public int index;
        [ProtoMember(2)]
        public int equipID;
        /// <summary>
        /// index is shared by name with EquipSlot.index below, but the tags differ: 1 here and 2
        /// there.
        /// </summary>
        [ProtoMember(3)]
        public int equipLv;
    }

    [ProtoContract]
    public class EquipSlot : ProtoMessage
    {
        [ProtoMember(1)]
        public int slot;
        [ProtoMember(2)]
        public int index;
    }

    [ProtoContract]
    public class GodCupRound : ProtoMessage
    {
        [ProtoMember(1)]
        public int state;
        /// <summary>
        /// datas keeps server order and is empty when tag 2 is absent.
        /// </summary>
        [ProtoMember(2)]
        public List<GodDataInfo> datas = new List<GodDataInfo>();
    }

    [ProtoContract]
    public class GodPlayerInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int server;
        [ProtoMember(4)]
        public int level;
        [ProtoMember(5)]
        public int jobid;
        [ProtoMember(6)]
        public int point;
        /// <summary>
        /// price is the last of seven int or string tags. name reads null and the ints read 0 when
        /// their tags are absent.
        /// </summary>
        [ProtoMember(7)]
        public int price;
    }

    [ProtoContract]
    public class LevelUpInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int lv;
        [ProtoMember(2)]
        public int exp;
        /// <summary>
        /// bLevelUp is false when absent. lv and exp are sent regardless of it.
        /// </summary>
        [ProtoMember(3)]
        public bool bLevelUp;
    }

    [ProtoContract]
    public class LotteryRecord : ProtoMessage
    {
        [ProtoMember(1)]
        public int time;
        [ProtoMember(2)]
        public string name;
        /// <summary>
        /// reward here is an int, not a nested message.
        /// </summary>
        [ProtoMember(3)]
        public int reward;
    }

    [ProtoContract]
    public class MonsterInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int monsterID;
        [ProtoMember(2)]
        public int jobid;
        [ProtoMember(3)]
        public int hp;
        /// <summary>
        /// slot is tag 4 here but tag 1 in EquipSlot.
        /// </summary>
        [ProtoMember(4)]
        public int slot;
    }

    [ProtoContract]
    public class Quest : ProtoMessage
    {
        [ProtoMember(1)]
        public int questID;
        [ProtoMember(2)]
        public int state;
        /// <summary>
        /// Each QuestVar is its own sub-message. With questVarNum 5, one entry is 1A 02 08 05: key
        /// 0x1A for tag 3, length 2, then key 0x08 and value 5. That is four bytes per element.
        /// </summary>
        [ProtoMember(3)]
        public List<QuestVar> questVar = new List<QuestVar>();
    }

    [ProtoContract]
    public class QuestVar : ProtoMessage
    {
        /// <summary>
        /// A QuestVar holding 0 can arrive as an empty sub-message and still reads as 0.
        /// </summary>
        [ProtoMember(1)]
        public int questVarNum;
    }

    [ProtoContract]
    public class RankTopInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int num;
        /// <summary>
        /// num is a separate int. The contract does not tie it to tops.Count.
        /// </summary>
        [ProtoMember(2)]
        public List<RankSimpleInfo> tops = new List<RankSimpleInfo>();
    }

    [ProtoContract]
    public class RefreshAttr : ProtoMessage
    {
        [ProtoMember(1)]
        public int attrName;
        /// <summary>
        /// attrName is an int, so it is matched as a number, not as text.
        /// </summary>
        [ProtoMember(2)]
        public int attrValue;
    }

    [ProtoContract]
    public class SkillPlateData : ProtoMessage
    {
        [ProtoMember(1)]
        public int skillID;
        /// <summary>
        /// skillLevel reads 0 when absent.
        /// </summary>
        [ProtoMember(2)]
        public int skillLevel;
    }

    [ProtoContract]
    public class Wallet : ProtoMessage
    {
        [ProtoMember(1)]
        public int uid;
        [ProtoMember(2)]
        public int money;
        [ProtoMember(3)]
        public int rmb;
        [ProtoMember(4)]
        public int honor;
        [ProtoMember(5)]
        public int fame;
        [ProtoMember(6)]
        public int diamond;
        /// <summary>
        /// All seven wallet fields are ints that read 0 when their tag is missing, so a zero
        /// balance and a missing one cannot be told apart here.
        /// </summary>
        [ProtoMember(7)]
        public int star;
    }
}
