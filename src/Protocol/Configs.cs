/*
 * Defines the row shapes of the game's configuration tables as protobuf-net contracts: each class
 * is one kind of row, and each ProtoMember is one column bound to a fixed tag number. The classes
 * hold data only and compute nothing. String columns start as "" and TFloat columns as a new
 * TFloat, so when protobuf-net fills a freshly constructed row from data that omits such a column,
 * the value is still non-null; int and enum columns fall back to 0. Several tables share a column
 * layout tag for tag and type for type, so an encoded row of one decodes into the other unchanged.
 */
using ProtoBuf;

namespace ixtador
{
    /// <summary>
    /// The exp pair is declared K then B (tags 7 and 8), but the money pair is declared B then K
    /// (tags 9 and 10). Code that reads or writes these columns has to go by name, because the tag
    /// order is not the same for the two pairs.
    /// </summary>
    [ProtoContract]
    public class AdventureBlock : ProtoMessage
    {
        [ProtoMember(1)]
        public int blockID;
        [ProtoMember(2)]
        public int point;
        [ProtoMember(3)]
        public int cooldown;
        [ProtoMember(4)]
        public string name = "";
        [ProtoMember(5)]
        public string des = "";
        [ProtoMember(6)]
        public int mapID;
        [ProtoMember(7)]
        public TFloat expK = new TFloat();
        [ProtoMember(8)]
        public TFloat expB = new TFloat();
        [ProtoMember(9)]
        public TFloat moneyB = new TFloat();
        [ProtoMember(10)]
        public TFloat moneyK = new TFloat();
    }

    /// <summary>
    /// name at tag 3 follows the two int columns. If a row leaves it out, the initializer keeps it
    /// at "" rather than null.
    /// </summary>
    [ProtoContract]
    public class AdventureExtra : ProtoMessage
    {
        [ProtoMember(1)]
        public int adventureLv;
        [ProtoMember(2)]
        public int extraMoney;
        [ProtoMember(3)]
        public string name = "";
    }

    /// <summary>
    /// count at tag 1 and rmb at tag 2 are exactly the layout of DanceFullConfig, PayPvpConfig,
    /// PayTalentConfig, RmbToMoneyConfig, StaminaConfig and TowerResetConfig. A row encoded as any
    /// one of these decodes into the others with the same two values.
    /// </summary>
    [ProtoContract]
    public class AdventureRefresh : ProtoMessage
    {
        [ProtoMember(1)]
        public int count;
        [ProtoMember(2)]
        public int rmb;
    }

    /// <summary>
    /// Two int columns only; a row that omits either reads it as 0.
    /// </summary>
    [ProtoContract]
    public class AdventureUpgrade : ProtoMessage
    {
        [ProtoMember(1)]
        public int adventureUpgradeLv;
        [ProtoMember(2)]
        public int costRMB;
    }

    /// <summary>
    /// Tags 1 to 5 match BossConfig column for column: sceneID, activityName, startTime, duration
    /// and description. After that the two split. Here bossID is tag 6, fightScene 7, townID 8 and
    /// weekOpenDay 9, while BossConfig puts lockType at 6, bossID at 7 and fightScene at 8. Code
    /// shared between the two can rely only on the first five tags.
    /// </summary>
    [ProtoContract]
    public class ArmyBossConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int sceneID;
        [ProtoMember(2)]
        public string activityName = "";
        [ProtoMember(3)]
        public TFloat startTime = new TFloat();
        [ProtoMember(4)]
        public TFloat duration = new TFloat();
        [ProtoMember(5)]
        public string description = "";
        [ProtoMember(6)]
        public int bossID;
        [ProtoMember(7)]
        public int fightScene;
        [ProtoMember(8)]
        public int townID;
        [ProtoMember(9)]
        public int weekOpenDay;
    }

    /// <summary>
    /// isExp and isStamina are int columns, not bools, so whatever integer the table holds reaches
    /// the reader. This class does not restrict them to 0 and 1.
    /// </summary>
    [ProtoContract]
    public class ArmyCakeConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int needPoint;
        [ProtoMember(4)]
        public int exp;
        [ProtoMember(5)]
        public int contribution;
        [ProtoMember(6)]
        public int money;
        [ProtoMember(7)]
        public int isExp;
        [ProtoMember(8)]
        public int isStamina;
    }

    /// <summary>
    /// Shares fame, money, needMoney, needRmb and honor with ArmyFoodConfig, but at different tags:
    /// fame is 3 here and 7 there, and needMoney is 5 here and 3 there. The two layouts therefore
    /// cannot be decoded as each other, even though their column names overlap.
    /// </summary>
    [ProtoContract]
    public class ArmyDonationConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int fame;
        [ProtoMember(4)]
        public int money;
        [ProtoMember(5)]
        public int needMoney;
        [ProtoMember(6)]
        public int needRmb;
        [ProtoMember(7)]
        public int honor;
        [ProtoMember(8)]
        public int exp;
    }

    /// <summary>
    /// point at tag 5 has no counterpart in ArmyDonationConfig, which ends with exp at tag 8
    /// instead. money sits last here at tag 8, where ArmyDonationConfig has it at 4.
    /// </summary>
    [ProtoContract]
    public class ArmyFoodConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int needMoney;
        [ProtoMember(4)]
        public int needRmb;
        [ProtoMember(5)]
        public int point;
        [ProtoMember(6)]
        public int honor;
        [ProtoMember(7)]
        public int fame;
        [ProtoMember(8)]
        public int money;
    }

    /// <summary>
    /// One row per level at tag 1, with six int columns at tags 2 to 7 in the order hit, cri, par,
    /// dod, res, pen. CharacterConfig uses the same order for its TFloat columns at tags 5 to 10.
    /// </summary>
    [ProtoContract]
    public class AttrFixConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int level;
        [ProtoMember(2)]
        public int hit;
        [ProtoMember(3)]
        public int cri;
        [ProtoMember(4)]
        public int par;
        [ProtoMember(5)]
        public int dod;
        [ProtoMember(6)]
        public int res;
        [ProtoMember(7)]
        public int pen;
    }

    /// <summary>
    /// sceneId and jobid are matched by tag on the wire. Their spelling matters only to code that
    /// names them, and it differs from the sceneID and job spellings used in other rows.
    /// </summary>
    [ProtoContract]
    public class BattleSceneConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int sceneId;
        [ProtoMember(2)]
        public int jobid;
        [ProtoMember(3)]
        public int battleID;
    }

    [ProtoContract]
    public class BossConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int sceneID;
        [ProtoMember(2)]
        public string activityName = "";
        [ProtoMember(3)]
        public TFloat startTime = new TFloat();
        [ProtoMember(4)]
        public TFloat duration = new TFloat();
        [ProtoMember(5)]
        public string description = "";
        [ProtoMember(6)]
        public Enums.UILockType lockType;
        [ProtoMember(7)]
        public int bossID;
        [ProtoMember(8)]
        public int fightScene;
    }

    /// <summary>
    /// onlyChat is an int column, so any integer in the data reaches the reader. msg at tag 3
    /// defaults to "" when absent.
    /// </summary>
    [ProtoContract]
    public class BroadCastConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int onlyChat;
        [ProtoMember(3)]
        public string msg = "";
    }

    /// <summary>
    /// hpBuff at tag 10 is an int, while every other buff column from strBuff at 7 to healBuff at
    /// 23 is a TFloat. Code that walks the buff columns as one group has to handle that column on
    /// its own.
    /// </summary>
    [ProtoContract]
    public class BuffConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public string buffIcon = "";
        [ProtoMember(4)]
        public string dotHitEffect = "";
        /// <summary>
        /// isDebuff is an int rather than a bool, so the class passes through any integer rather
        /// than only 0 and 1.
        /// </summary>
        [ProtoMember(5)]
        public int isDebuff;
        [ProtoMember(6)]
        public string buffEffect = "";
        [ProtoMember(7)]
        public TFloat strBuff = new TFloat();
        [ProtoMember(8)]
        public TFloat dexBuff = new TFloat();
        [ProtoMember(9)]
        public TFloat intBuff = new TFloat();
        [ProtoMember(10)]
        public int hpBuff;
        [ProtoMember(11)]
        public TFloat atkBuff = new TFloat();
        [ProtoMember(12)]
        public TFloat matkBuff = new TFloat();
        [ProtoMember(13)]
        public TFloat defBuff = new TFloat();
        [ProtoMember(14)]
        public TFloat mdefBuff = new TFloat();
        [ProtoMember(15)]
        public TFloat hitBuff = new TFloat();
        [ProtoMember(16)]
        public TFloat criBuff = new TFloat();
        [ProtoMember(17)]
        public TFloat parBuff = new TFloat();
        [ProtoMember(18)]
        public TFloat dodBuff = new TFloat();
        [ProtoMember(19)]
        public TFloat resBuff = new TFloat();
        [ProtoMember(20)]
        public TFloat penBuff = new TFloat();
        [ProtoMember(21)]
        public TFloat aspdBuff = new TFloat();
        [ProtoMember(22)]
        public TFloat damBuff = new TFloat();
        [ProtoMember(23)]
        public TFloat healBuff = new TFloat();
        [ProtoMember(24)]
        public TFloat k5 = new TFloat();
        [ProtoMember(25)]
        public TFloat b3 = new TFloat();
        [ProtoMember(26)]
        public TFloat dotTime = new TFloat();
    }

    /// <summary>
    /// id sits at tag 36, after thirty-five stat columns, rather than at tag 1 as in most rows
    /// here. strBase, dexBase, intBase and HP at tags 14 to 17 are ints among TFloat neighbours. c1
    /// to c8 at tags 18 to 25 are TFloat, while x1 to x8 at tags 26 to 33 are int.
    /// </summary>
    [ProtoContract]
    public class CharacterConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public TFloat ATK = new TFloat();
        [ProtoMember(2)]
        public TFloat DEF = new TFloat();
        [ProtoMember(3)]
        public TFloat MATK = new TFloat();
        [ProtoMember(4)]
        public TFloat MDEF = new TFloat();
        [ProtoMember(5)]
        public TFloat hit = new TFloat();
        [ProtoMember(6)]
        public TFloat cri = new TFloat();
        [ProtoMember(7)]
        public TFloat par = new TFloat();
        [ProtoMember(8)]
        public TFloat dod = new TFloat();
        [ProtoMember(9)]
        public TFloat res = new TFloat();
        [ProtoMember(10)]
        public TFloat pen = new TFloat();
        [ProtoMember(11)]
        public TFloat criPer = new TFloat();
        [ProtoMember(12)]
        public TFloat parPer = new TFloat();
        [ProtoMember(13)]
        public TFloat baseSpd = new TFloat();
        [ProtoMember(14)]
        public int strBase;
        [ProtoMember(15)]
        public int dexBase;
        [ProtoMember(16)]
        public int intBase;
        [ProtoMember(17)]
        public int HP;
        [ProtoMember(18)]
        public TFloat c1 = new TFloat();
        [ProtoMember(19)]
        public TFloat c2 = new TFloat();
        [ProtoMember(20)]
        public TFloat c3 = new TFloat();
        [ProtoMember(21)]
        public TFloat c4 = new TFloat();
        [ProtoMember(22)]
        public TFloat c5 = new TFloat();
        [ProtoMember(23)]
        public TFloat c6 = new TFloat();
        [ProtoMember(24)]
        public TFloat c7 = new TFloat();
        [ProtoMember(25)]
        public TFloat c8 = new TFloat();
        [ProtoMember(26)]
        public int x1;
        [ProtoMember(27)]
        public int x2;
        [ProtoMember(28)]
        public int x3;
        [ProtoMember(29)]
        public int x4;
        [ProtoMember(30)]
        public int x5;
        [ProtoMember(31)]
        public int x6;
        [ProtoMember(32)]
        public int x7;
        [ProtoMember(33)]
        public int x8;
        [ProtoMember(34)]
        public TFloat cp1 = new TFloat();
        [ProtoMember(35)]
        public TFloat cp2 = new TFloat();
        [ProtoMember(36)]
        public int id;
        [ProtoMember(37)]
        public int isMale;
        [ProtoMember(38)]
        public string jobName = "";
        [ProtoMember(39)]
        public string modelName = "";
        [ProtoMember(40)]
        public string leftWeapon = "";
        [ProtoMember(41)]
        public string rightWeapon = "";
        /// <summary>
        /// isLong and isMagic are int columns. The same pair appears in MonsterConfig at tags 6 and
        /// 7 and in PetConfig at tags 8 and 9, so the tag alone does not identify the column across
        /// tables.
        /// </summary>
        [ProtoMember(42)]
        public int isLong;
        [ProtoMember(43)]
        public int isMagic;
        [ProtoMember(44)]
        public string normalAttack1 = "";
        [ProtoMember(45)]
        public string normalAttack2 = "";
        [ProtoMember(46)]
        public string icon = "";
        [ProtoMember(47)]
        public string description = "";
    }

    /// <summary>
    /// norSkill (tag 7) and SpeSkill (tag 8) are ints, while normalSkill (21) and specialSkill (22)
    /// are strings. These are four separate columns, and nothing in this class keeps the int and
    /// string forms in step. hp, atk and defense are ints; hit to aspd at 12 to 18 are TFloat.
    /// </summary>
    [ProtoContract]
    public class CostumeConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public string icon = "";
        [ProtoMember(4)]
        public int costMoney;
        [ProtoMember(5)]
        public int costRmb;
        [ProtoMember(6)]
        public int level;
        [ProtoMember(7)]
        public int norSkill;
        [ProtoMember(8)]
        public int SpeSkill;
        [ProtoMember(9)]
        public int hp;
        [ProtoMember(10)]
        public int atk;
        [ProtoMember(11)]
        public int defense;
        [ProtoMember(12)]
        public TFloat hit = new TFloat();
        [ProtoMember(13)]
        public TFloat cri = new TFloat();
        [ProtoMember(14)]
        public TFloat par = new TFloat();
        [ProtoMember(15)]
        public TFloat dod = new TFloat();
        [ProtoMember(16)]
        public TFloat res = new TFloat();
        [ProtoMember(17)]
        public TFloat pen = new TFloat();
        [ProtoMember(18)]
        public TFloat aspd = new TFloat();
        [ProtoMember(19)]
        public string normalAttack1 = "";
        [ProtoMember(20)]
        public string normalAttack2 = "";
        [ProtoMember(21)]
        public string normalSkill = "";
        [ProtoMember(22)]
        public string specialSkill = "";
        [ProtoMember(23)]
        public string modelName = "";
    }

    /// <summary>
    /// id is at tag 3, after anim and duration. dontWait at tag 10 is a real bool column, unlike
    /// the int flags used elsewhere in this file. func carries the nested CutsceneFunc enum as its
    /// integer value.
    /// </summary>
    [ProtoContract]
    public class CutsceneConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public string anim = "";
        [ProtoMember(2)]
        public TFloat duration = new TFloat();
        [ProtoMember(3)]
        public int id;
        [ProtoMember(4)]
        public CutsceneFunc func;
        [ProtoMember(5)]
        public string text = "";
        [ProtoMember(6)]
        public string extra = "";
        [ProtoMember(7)]
        public int actorId;
        [ProtoMember(8)]
        public int slot;
        [ProtoMember(9)]
        public int sceneId;
        [ProtoMember(10)]
        public bool dontWait;

        /// <summary>
        /// Only CE_Wait has an explicit value; each later member counts up by one, so CE_Talk is 1,
        /// CE_PlaySkill 9 and CE_HideMonsters 12. Inserting a member in the middle shifts every
        /// later value, and rows already encoded with the old numbers then read as a different
        /// function.
        /// </summary>
        public enum CutsceneFunc { CE_Wait = 0, CE_Talk, CE_FadeIn, CE_FadeOut, CE_FadeText, CE_CameraAnimation, CE_CameraShake, CE_PlayAnimation, CE_PlayEffect, CE_PlaySkill, CE_PlayBgm, CE_StopBgm, CE_HideMonsters }
    }

    /// <summary>
    /// The numbered columns do not share one type. k1, k2, b2, k3 and c4 are ints, while b1, b3, k4
    /// and b4 are TFloat, so two columns with the same number can have different types.
    /// </summary>
    [ProtoContract]
    public class DanceConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public string activityName = "";
        /// <summary>
        /// activityName_eng is a second string column beside activityName. Each defaults to "" on
        /// its own when absent.
        /// </summary>
        [ProtoMember(2)]
        public string activityName_eng = "";
        [ProtoMember(3)]
        public int fightScene;
        [ProtoMember(4)]
        public TFloat startTime = new TFloat();
        [ProtoMember(5)]
        public TFloat duration = new TFloat();
        [ProtoMember(6)]
        public int randomCost;
        [ProtoMember(7)]
        public int k1;
        [ProtoMember(8)]
        public TFloat b1 = new TFloat();
        [ProtoMember(9)]
        public int k2;
        [ProtoMember(10)]
        public int b2;
        [ProtoMember(11)]
        public int k3;
        [ProtoMember(12)]
        public TFloat b3 = new TFloat();
        [ProtoMember(13)]
        public TFloat k4 = new TFloat();
        [ProtoMember(14)]
        public TFloat b4 = new TFloat();
        [ProtoMember(15)]
        public int c4;
    }

    /// <summary>
    /// Same count/rmb layout as AdventureRefresh.
    /// </summary>
    [ProtoContract]
    public class DanceFullConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int count;
        [ProtoMember(2)]
        public int rmb;
    }

    /// <summary>
    /// rank is tag 1 in DanceRewardConfig, RankRewardConfig and DualRewardConfig, but money is tag
    /// 4 here and tag 3 in the other two. The three reward layouts are not interchangeable beyond
    /// rank.
    /// </summary>
    [ProtoContract]
    public class DanceRewardConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int rank;
        [ProtoMember(2)]
        public int honor;
        [ProtoMember(3)]
        public int fame;
        [ProtoMember(4)]
        public int money;
    }

    /// <summary>
    /// Seven TFloat columns: K/B pairs for money, honor and star at tags 1 to 6, then seasonK at
    /// tag 7, which has no B partner in this row.
    /// </summary>
    [ProtoContract]
    public class DualConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public TFloat moneyK = new TFloat();
        [ProtoMember(2)]
        public TFloat moneyB = new TFloat();
        [ProtoMember(3)]
        public TFloat honorK = new TFloat();
        [ProtoMember(4)]
        public TFloat honorB = new TFloat();
        [ProtoMember(5)]
        public TFloat starK = new TFloat();
        [ProtoMember(6)]
        public TFloat starB = new TFloat();
        [ProtoMember(7)]
        public TFloat seasonK = new TFloat();
    }

    /// <summary>
    /// Matches the first two columns of GuardCountConfig and StarUseConfig (id at 1, costRmb at 2).
    /// Those two add coolDown at tag 3, so a row of this type decodes into them with coolDown 0.
    /// </summary>
    [ProtoContract]
    public class DualCountConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int costRmb;
    }

    /// <summary>
    /// Same layout as GuardRefreshConfig: id at tag 1 and cost at tag 2.
    /// </summary>
    [ProtoContract]
    public class DualRefreshConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int cost;
    }

    /// <summary>
    /// star at tag 2 sits ahead of money and honor here, while DualSceneConfig lists star, money
    /// and honor in that order within each of its win and lose groups.
    /// </summary>
    [ProtoContract]
    public class DualRewardConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int rank;
        [ProtoMember(2)]
        public int star;
        [ProtoMember(3)]
        public int money;
        [ProtoMember(4)]
        public int honor;
    }

    /// <summary>
    /// The win group at tags 5 to 7 and the lose group at tags 8 to 10 list star, money and honor
    /// in the same order. Each lose column is therefore three tags after its win partner: winMoney
    /// at 6 pairs with loseMoney at 9.
    /// </summary>
    [ProtoContract]
    public class DualSceneConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int upPoint;
        [ProtoMember(4)]
        public int downPoint;
        [ProtoMember(5)]
        public int winStar;
        [ProtoMember(6)]
        public int winMoney;
        [ProtoMember(7)]
        public int winHonor;
        [ProtoMember(8)]
        public int loseStar;
        [ProtoMember(9)]
        public int loseMoney;
        [ProtoMember(10)]
        public int loseHonor;
        [ProtoMember(11)]
        public int itemID;
        [ProtoMember(12)]
        public int challangeRmb;
    }

    /// <summary>
    /// id is at tag 2, with qiangHuaA at tag 1. Two groups of four TFloat columns follow, at tags
    /// 12 to 15 and 16 to 19, each in base, k, b, lb order. A column in the second group is
    /// therefore four tags after its partner in the first: k1 is 13 and k2 is 17.
    /// </summary>
    [ProtoContract]
    public class EquipConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int qiangHuaA;
        [ProtoMember(2)]
        public int id;
        [ProtoMember(3)]
        public string icon = "";
        [ProtoMember(4)]
        public int equipType;
        [ProtoMember(5)]
        public int job;
        [ProtoMember(6)]
        public int modelLevel;
        [ProtoMember(7)]
        public string leftWeapon = "";
        [ProtoMember(8)]
        public string rightWeapon = "";
        [ProtoMember(9)]
        public int suitID;
        [ProtoMember(10)]
        public int levelLimit;
        [ProtoMember(11)]
        public string name = "";
        [ProtoMember(12)]
        public TFloat base1 = new TFloat();
        [ProtoMember(13)]
        public TFloat k1 = new TFloat();
        [ProtoMember(14)]
        public TFloat b1 = new TFloat();
        [ProtoMember(15)]
        public TFloat lb1 = new TFloat();
        [ProtoMember(16)]
        public TFloat base2 = new TFloat();
        [ProtoMember(17)]
        public TFloat k2 = new TFloat();
        [ProtoMember(18)]
        public TFloat b2 = new TFloat();
        [ProtoMember(19)]
        public TFloat lb2 = new TFloat();
    }

    /// <summary>
    /// level comes last here, at tag 3 after needExp and addHp, while RestExpConfig and
    /// StarExpConfig put level first at tag 1.
    /// </summary>
    [ProtoContract]
    public class ExpConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int needExp;
        [ProtoMember(2)]
        public int addHp;
        [ProtoMember(3)]
        public int level;
    }

    [ProtoContract]
    public class FailTipConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string des = "";
        [ProtoMember(3)]
        public string designDes = "";
    }

    /// <summary>
    /// PetFosterConfig has exactly these eight columns with the same names, types and tags, ending
    /// with the TFloat maxP at 8. An encoded row of either type decodes as the other.
    /// </summary>
    [ProtoContract]
    public class FosterConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int needRmb;
        [ProtoMember(4)]
        public int needMoneyByLevel;
        [ProtoMember(5)]
        public int minVal;
        [ProtoMember(6)]
        public int maxK;
        [ProtoMember(7)]
        public int maxB;
        [ProtoMember(8)]
        public TFloat maxP = new TFloat();
    }

    /// <summary>
    /// Two int columns, level and money; an omitted column reads as 0.
    /// </summary>
    [ProtoContract]
    public class GodGuessConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int level;
        [ProtoMember(2)]
        public int money;
    }

    /// <summary>
    /// coolDown at tag 3 extends the id/costRmb layout shared with DualCountConfig. StarUseConfig
    /// has all three columns at the same tags.
    /// </summary>
    [ProtoContract]
    public class GuardCountConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int costRmb;
        [ProtoMember(3)]
        public int coolDown;
    }

    /// <summary>
    /// The three lock cost columns are separate ints at tags 2 to 4. Nothing in this class ties one
    /// to another.
    /// </summary>
    [ProtoContract]
    public class GuardItemConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int lockCost5;
        [ProtoMember(3)]
        public int lockCost10;
        [ProtoMember(4)]
        public int lockCost20;
    }

    /// <summary>
    /// addPercent is a TFloat, and this class sets no range on it.
    /// </summary>
    [ProtoContract]
    public class GuardMerchantConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public TFloat addPercent = new TFloat();
    }

    [ProtoContract]
    public class GuardRefreshConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int cost;
    }

    /// <summary>
    /// needMoney at tag 3 is an int after id and name, the same three-column shape as SystemConfig
    /// except that SystemConfig names its text des and its int value.
    /// </summary>
    [ProtoContract]
    public class HoleConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int needMoney;
    }

    /// <summary>
    /// The six merge pairs alternate id and count from tag 17 to 28. mergeIDn is tag 15 + 2n and
    /// mergeCntn is tag 16 + 2n, so mergeID3 is tag 21 and mergeCnt3 is tag 22. A seventh pair
    /// would take tags 29 and 30, which buyMedalID and buyMedalCount already hold.
    /// </summary>
    [ProtoContract]
    public class ItemConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int quality;
        [ProtoMember(3)]
        public string name = "";
        [ProtoMember(4)]
        public string des = "";
        [ProtoMember(5)]
        public string name_eng = "";
        [ProtoMember(6)]
        public string des_eng = "";
        [ProtoMember(7)]
        public int sceneID;
        [ProtoMember(8)]
        public int buyPrice;
        [ProtoMember(9)]
        public int sellPrice;
        [ProtoMember(10)]
        public string icon = "";
        /// <summary>
        /// itemType is Enums.ItemType, read from its integer value.
        /// </summary>
        [ProtoMember(11)]
        public Enums.ItemType itemType;
        [ProtoMember(12)]
        public int equipID;
        [ProtoMember(13)]
        public int maxCount;
        [ProtoMember(14)]
        public int levelLimit;
        /// <summary>
        /// costType is a string column, while costK and costB at tags 34 and 35 are ints.
        /// </summary>
        [ProtoMember(15)]
        public string costType = "";
        [ProtoMember(16)]
        public int mergeItem;
        [ProtoMember(17)]
        public int mergeID1;
        [ProtoMember(18)]
        public int mergeCnt1;
        [ProtoMember(19)]
        public int mergeID2;
        [ProtoMember(20)]
        public int mergeCnt2;
        [ProtoMember(21)]
        public int mergeID3;
        [ProtoMember(22)]
        public int mergeCnt3;
        [ProtoMember(23)]
        public int mergeID4;
        [ProtoMember(24)]
        public int mergeCnt4;
        [ProtoMember(25)]
        public int mergeID5;
        [ProtoMember(26)]
        public int mergeCnt5;
        [ProtoMember(27)]
        public int mergeID6;
        [ProtoMember(28)]
        public int mergeCnt6;
        [ProtoMember(29)]
        public int buyMedalID;
        [ProtoMember(30)]
        public int buyMedalCount;
        [ProtoMember(31)]
        public int buyRmb;
        [ProtoMember(32)]
        public int buyDiamond;
        [ProtoMember(33)]
        public int buyArmyPoint;
        [ProtoMember(34)]
        public int costK;
        [ProtoMember(35)]
        public int costB;
    }

    /// <summary>
    /// Two quest and state pairs follow lockType: questID and questState at tags 4 and 5, then
    /// closeQuestID and closeQuestState at 6 and 7. lockType uses Enums.UILockType, the same enum
    /// as in BossConfig, PveSettingConfig and UILockConfig.
    /// </summary>
    [ProtoContract]
    public class LessonConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public Enums.LessonType lessonType;
        [ProtoMember(2)]
        public int start;
        [ProtoMember(3)]
        public Enums.UILockType lockType;
        [ProtoMember(4)]
        public int questID;
        [ProtoMember(5)]
        public int questState;
        [ProtoMember(6)]
        public int closeQuestID;
        [ProtoMember(7)]
        public int closeQuestState;
    }

    /// <summary>
    /// There is no id column, so rows of this type can be told apart only by their place in the
    /// table or by their text.
    /// </summary>
    [ProtoContract]
    public class LoadingTipConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public string msg = "";
        [ProtoMember(2)]
        public string msg_eng = "";
    }

    /// <summary>
    /// money and moneyMax are independent int columns; this class does not require one to be below
    /// the other.
    /// </summary>
    [ProtoContract]
    public class LotteryConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public string name_eng = "";
        [ProtoMember(4)]
        public int money;
        [ProtoMember(5)]
        public int moneyMax;
        [ProtoMember(6)]
        public int count;
    }

    /// <summary>
    /// isLong, isMagic, isBoss and isElite at tags 6 to 9 are int columns rather than bools. The
    /// four skill and attack names at 10 to 13 are strings that default to "".
    /// </summary>
    [ProtoContract]
    public class MonsterConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string monsterName = "";
        [ProtoMember(3)]
        public string modelName = "";
        [ProtoMember(4)]
        public int level;
        [ProtoMember(5)]
        public string icon = "";
        [ProtoMember(6)]
        public int isLong;
        [ProtoMember(7)]
        public int isMagic;
        [ProtoMember(8)]
        public int isBoss;
        [ProtoMember(9)]
        public int isElite;
        [ProtoMember(10)]
        public string normalAttack1 = "";
        [ProtoMember(11)]
        public string normalAttack2 = "";
        [ProtoMember(12)]
        public string normalSkill = "";
        [ProtoMember(13)]
        public string specialSkill = "";
    }

    /// <summary>
    /// funcType1 and funcType2 at tags 5 and 6 use Enums.NPCFuncType, the same enum as
    /// ShopConfig.shopType. The remaining columns after townID are model, animation and voice
    /// strings, each defaulting to "".
    /// </summary>
    [ProtoContract]
    public class NPCTalkConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public string headImage = "";
        [ProtoMember(4)]
        public string talkContent = "";
        [ProtoMember(5)]
        public Enums.NPCFuncType funcType1;
        [ProtoMember(6)]
        public Enums.NPCFuncType funcType2;
        [ProtoMember(7)]
        public int townID;
        [ProtoMember(8)]
        public string model = "";
        [ProtoMember(9)]
        public int slot;
        [ProtoMember(10)]
        public string idle1 = "";
        [ProtoMember(11)]
        public string idle2 = "";
        [ProtoMember(12)]
        public string attack1 = "";
        [ProtoMember(13)]
        public string attack2 = "";
        [ProtoMember(14)]
        public string skill1 = "";
        [ProtoMember(15)]
        public string skill2 = "";
        [ProtoMember(16)]
        public string voice = "";
    }

    /// <summary>
    /// Shares five columns with SkillConfig, but at different tags: hitEffect is 2 here and 3
    /// there, actionEffect 3 and 4, castDistance 4 and 7, hitDamageTime 5 and 8, hitEffectTime 6
    /// and 9. Code reading both has to use the fields by name.
    /// </summary>
    [ProtoContract]
    public class NormalAttackConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string hitEffect = "";
        [ProtoMember(3)]
        public string actionEffect = "";
        [ProtoMember(4)]
        public int castDistance;
        [ProtoMember(5)]
        public int hitDamageTime;
        [ProtoMember(6)]
        public int hitEffectTime;
    }

    /// <summary>
    /// id is at tag 3, after item1 and item2. second at tag 9 is an int column.
    /// </summary>
    [ProtoContract]
    public class OnlineRewardConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int item1;
        [ProtoMember(2)]
        public int item2;
        [ProtoMember(3)]
        public int id;
        [ProtoMember(4)]
        public int money;
        [ProtoMember(5)]
        public int honor;
        [ProtoMember(6)]
        public int rmb;
        [ProtoMember(7)]
        public int fame;
        [ProtoMember(8)]
        public int stamina;
        [ProtoMember(9)]
        public int second;
    }

    /// <summary>
    /// A single wide row of prices: thirty-four columns, of which the four at tags 3 to 6 (the
    /// onlineReward and rmbToMoney K/B pairs) are TFloat and the other thirty are ints.
    /// </summary>
    [ProtoContract]
    public class PayConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int secretShopRefreshRmb;
        [ProtoMember(3)]
        public TFloat onlineRewardK = new TFloat();
        [ProtoMember(4)]
        public TFloat onlineRewardB = new TFloat();
        [ProtoMember(5)]
        public TFloat rmbToMoneyK = new TFloat();
        [ProtoMember(6)]
        public TFloat rmbToMoneyB = new TFloat();
        [ProtoMember(7)]
        public int stoneExtendRmb;
        [ProtoMember(8)]
        public int stoneRadarRmb;
        [ProtoMember(9)]
        public int drugRmbK;
        [ProtoMember(10)]
        public int drugRmbB;
        [ProtoMember(11)]
        public int autoBattleHalfHour;
        [ProtoMember(12)]
        public int autoBattleTwoHour;
        [ProtoMember(13)]
        public int clearEquipCooldownCostPerMinute;
        [ProtoMember(14)]
        public int ignoreEquipCooldownCost;
        /// <summary>
        /// The three sign cost columns (tags 15 to 17) and the three auto sign cost columns (18 to
        /// 20) are numbered 0 to 2 in the same way, so each autoSignCostN is three tags after
        /// signCostN.
        /// </summary>
        [ProtoMember(15)]
        public int signCost0;
        [ProtoMember(16)]
        public int signCost1;
        [ProtoMember(17)]
        public int signCost2;
        [ProtoMember(18)]
        public int autoSignCost0;
        [ProtoMember(19)]
        public int autoSignCost1;
        [ProtoMember(20)]
        public int autoSignCost2;
        /// <summary>
        /// The wash columns run washCost, washMoney, autoWashCost, autoWashMoney at tags 21 to 24,
        /// so each auto column is two tags after its plain partner.
        /// </summary>
        [ProtoMember(21)]
        public int washCost;
        [ProtoMember(22)]
        public int washMoney;
        [ProtoMember(23)]
        public int autoWashCost;
        [ProtoMember(24)]
        public int autoWashMoney;
        [ProtoMember(25)]
        public int createArmyCost;
        [ProtoMember(26)]
        public int resetEliteCost;
        [ProtoMember(27)]
        public int getBackDailyReward;
        [ProtoMember(28)]
        public int getBackStoneFree;
        [ProtoMember(29)]
        public int getBackFlower;
        [ProtoMember(30)]
        public int resetTeamPve;
        [ProtoMember(31)]
        public int lotteryRmb;
        [ProtoMember(32)]
        public int guardFullCost;
        [ProtoMember(33)]
        public int guardItemRefresh;
        [ProtoMember(34)]
        public int guardMoneyK;
    }

    /// <summary>
    /// Same count/rmb layout as AdventureRefresh.
    /// </summary>
    [ProtoContract]
    public class PayPvpConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int count;
        [ProtoMember(2)]
        public int rmb;
    }

    /// <summary>
    /// Same count/rmb layout as AdventureRefresh.
    /// </summary>
    [ProtoContract]
    public class PayTalentConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int count;
        [ProtoMember(2)]
        public int rmb;
    }

    /// <summary>
    /// norSkill and backSkill at tags 10 and 11 are ints, while the TFloat columns norK/norB and
    /// backK/backB sit apart at 22 to 25. petType at 26 is a plain int, not an enum.
    /// </summary>
    [ProtoContract]
    public class PetConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public string icon = "";
        [ProtoMember(4)]
        public string modelName = "";
        [ProtoMember(5)]
        public string normalAttack1 = "";
        [ProtoMember(6)]
        public string normalAttack2 = "";
        [ProtoMember(7)]
        public string normalSkill = "";
        [ProtoMember(8)]
        public int isLong;
        [ProtoMember(9)]
        public int isMagic;
        [ProtoMember(10)]
        public int norSkill;
        [ProtoMember(11)]
        public int backSkill;
        [ProtoMember(12)]
        public int needMoney;
        [ProtoMember(13)]
        public int needFame;
        [ProtoMember(14)]
        public TFloat patk = new TFloat();
        [ProtoMember(15)]
        public TFloat patkt = new TFloat();
        [ProtoMember(16)]
        public TFloat matk = new TFloat();
        [ProtoMember(17)]
        public TFloat matkt = new TFloat();
        [ProtoMember(18)]
        public TFloat hitt = new TFloat();
        [ProtoMember(19)]
        public TFloat crit = new TFloat();
        [ProtoMember(20)]
        public TFloat pent = new TFloat();
        [ProtoMember(21)]
        public TFloat speedt = new TFloat();
        [ProtoMember(22)]
        public TFloat norK = new TFloat();
        [ProtoMember(23)]
        public TFloat norB = new TFloat();
        [ProtoMember(24)]
        public TFloat backK = new TFloat();
        [ProtoMember(25)]
        public TFloat backB = new TFloat();
        [ProtoMember(26)]
        public int petType;
        [ProtoMember(27)]
        public TFloat hit = new TFloat();
        [ProtoMember(28)]
        public TFloat cri = new TFloat();
        [ProtoMember(29)]
        public TFloat pen = new TFloat();
        [ProtoMember(30)]
        public TFloat criPer = new TFloat();
        [ProtoMember(31)]
        public TFloat baseSpd = new TFloat();
        [ProtoMember(32)]
        public TFloat patkk = new TFloat();
        [ProtoMember(33)]
        public TFloat patkb = new TFloat();
        [ProtoMember(34)]
        public TFloat matkk = new TFloat();
        [ProtoMember(35)]
        public TFloat matkb = new TFloat();
        [ProtoMember(36)]
        public TFloat catk = new TFloat();
        [ProtoMember(37)]
        public TFloat cp1 = new TFloat();
        [ProtoMember(38)]
        public TFloat cp2 = new TFloat();
    }

    /// <summary>
    /// Column for column the same as FosterConfig.
    /// </summary>
    [ProtoContract]
    public class PetFosterConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int needRmb;
        [ProtoMember(4)]
        public int needMoneyByLevel;
        [ProtoMember(5)]
        public int minVal;
        [ProtoMember(6)]
        public int maxK;
        [ProtoMember(7)]
        public int maxB;
        [ProtoMember(8)]
        public TFloat maxP = new TFloat();
    }

    /// <summary>
    /// The six columns FL to BR are ints at tags 8 to 13 here. TowerConfig uses the same six names
    /// at tags 11 to 16, so the names match but the tags do not.
    /// </summary>
    [ProtoContract]
    public class PveConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int stage;
        [ProtoMember(2)]
        public int sceneId;
        [ProtoMember(3)]
        public int money;
        [ProtoMember(4)]
        public int honor;
        [ProtoMember(5)]
        public int medal;
        [ProtoMember(6)]
        public int medalNum;
        [ProtoMember(7)]
        public int needStage;
        [ProtoMember(8)]
        public int FL;
        [ProtoMember(9)]
        public int FM;
        [ProtoMember(10)]
        public int FR;
        [ProtoMember(11)]
        public int BL;
        [ProtoMember(12)]
        public int BM;
        [ProtoMember(13)]
        public int BR;
    }

    /// <summary>
    /// Holds BossConfig's columns activityName through lockType, but each one tag lower
    /// (activityName at 1 rather than 2), because this row has no sceneID.
    /// </summary>
    [ProtoContract]
    public class PveSettingConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public string activityName = "";
        [ProtoMember(2)]
        public TFloat startTime = new TFloat();
        [ProtoMember(3)]
        public TFloat duration = new TFloat();
        [ProtoMember(4)]
        public string description = "";
        [ProtoMember(5)]
        public Enums.UILockType lockType;
    }

    /// <summary>
    /// Three int columns, with rank at tag 1 as in DanceRewardConfig and DualRewardConfig.
    /// </summary>
    [ProtoContract]
    public class RankRewardConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int rank;
        [ProtoMember(2)]
        public int fame;
        [ProtoMember(3)]
        public int money;
    }

    /// <summary>
    /// The three item pairs alternate id and count from tag 7 to 12. itemN is tag 5 + 2N and
    /// itemNCount is tag 6 + 2N, so item2 is 9 and item2Count is 10.
    /// </summary>
    [ProtoContract]
    public class RegisterRewardConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int money;
        [ProtoMember(3)]
        public int stamina;
        [ProtoMember(4)]
        public int fame;
        [ProtoMember(5)]
        public int honor;
        [ProtoMember(6)]
        public int rmb;
        [ProtoMember(7)]
        public int item1;
        [ProtoMember(8)]
        public int item1Count;
        [ProtoMember(9)]
        public int item2;
        [ProtoMember(10)]
        public int item2Count;
        [ProtoMember(11)]
        public int item3;
        [ProtoMember(12)]
        public int item3Count;
    }

    /// <summary>
    /// Identical in layout to StarExpConfig: level at tag 1 and exp at tag 2.
    /// </summary>
    [ProtoContract]
    public class RestExpConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int level;
        [ProtoMember(2)]
        public int exp;
    }

    /// <summary>
    /// Same count/rmb layout as AdventureRefresh.
    /// </summary>
    [ProtoContract]
    public class RmbToMoneyConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int count;
        [ProtoMember(2)]
        public int rmb;
    }

    /// <summary>
    /// A single string column; a row that omits it reads word as "".
    /// </summary>
    [ProtoContract]
    public class SensitiveWordConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public string word = "";
    }

    [ProtoContract]
    public class ShopConfig : ProtoMessage
    {
        /// <summary>
        /// shopType and townId are plain fields, while the thirty item columns below are
        /// auto-properties.
        /// </summary>
        [ProtoMember(1)]
        public Enums.NPCFuncType shopType;
        [ProtoMember(2)]
        public int townId;

        // ShopData reads itemID1..itemID30 by reflection, as properties
        [ProtoMember(3)]
        public int itemID1 { get; set; }
        /// <summary>
        /// Each item column's tag is its number plus two, from itemID1 at 3 to itemID30 at 32.
        /// Renaming one breaks the name pattern, and renumbering one moves its value on the wire.
        /// </summary>
        [ProtoMember(4)]
        public int itemID2 { get; set; }
        [ProtoMember(5)]
        public int itemID3 { get; set; }
        [ProtoMember(6)]
        public int itemID4 { get; set; }
        [ProtoMember(7)]
        public int itemID5 { get; set; }
        [ProtoMember(8)]
        public int itemID6 { get; set; }
        [ProtoMember(9)]
        public int itemID7 { get; set; }
        [ProtoMember(10)]
        public int itemID8 { get; set; }
        [ProtoMember(11)]
        public int itemID9 { get; set; }
        [ProtoMember(12)]
        public int itemID10 { get; set; }
        [ProtoMember(13)]
        public int itemID11 { get; set; }
        [ProtoMember(14)]
        public int itemID12 { get; set; }
        [ProtoMember(15)]
        public int itemID13 { get; set; }
        [ProtoMember(16)]
        public int itemID14 { get; set; }
        [ProtoMember(17)]
        public int itemID15 { get; set; }
        [ProtoMember(18)]
        public int itemID16 { get; set; }
        [ProtoMember(19)]
        public int itemID17 { get; set; }
        [ProtoMember(20)]
        public int itemID18 { get; set; }
        [ProtoMember(21)]
        public int itemID19 { get; set; }
        [ProtoMember(22)]
        public int itemID20 { get; set; }
        [ProtoMember(23)]
        public int itemID21 { get; set; }
        [ProtoMember(24)]
        public int itemID22 { get; set; }
        [ProtoMember(25)]
        public int itemID23 { get; set; }
        [ProtoMember(26)]
        public int itemID24 { get; set; }
        [ProtoMember(27)]
        public int itemID25 { get; set; }
        [ProtoMember(28)]
        public int itemID26 { get; set; }
        [ProtoMember(29)]
        public int itemID27 { get; set; }
        [ProtoMember(30)]
        public int itemID28 { get; set; }
        [ProtoMember(31)]
        public int itemID29 { get; set; }
        [ProtoMember(32)]
        public int itemID30 { get; set; }
    }

    /// <summary>
    /// minValue and maxValue are TFloat columns, and digit and showSeq are ints. This class does
    /// not check that minValue is at most maxValue.
    /// </summary>
    [ProtoContract]
    public class SignConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string icon = "";
        [ProtoMember(3)]
        public int quality;
        [ProtoMember(4)]
        public Enums.AttrType attrType;
        [ProtoMember(5)]
        public TFloat minValue = new TFloat();
        [ProtoMember(6)]
        public TFloat maxValue = new TFloat();
        [ProtoMember(7)]
        public int digit;
        [ProtoMember(8)]
        public string des = "";
        [ProtoMember(9)]
        public int showSeq;
        [ProtoMember(10)]
        public string name = "";
    }

    /// <summary>
    /// The buff and debuff ids at tags 11 and 13 are ints, each followed by its TFloat time column
    /// at 12 and 14. The TFloat columns p1 to b2 at 16 to 22 come after des.
    /// </summary>
    [ProtoContract]
    public class SkillConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public string hitEffect = "";
        [ProtoMember(4)]
        public string actionEffect = "";
        [ProtoMember(5)]
        public string icon = "";
        [ProtoMember(6)]
        public int isSpecial;
        [ProtoMember(7)]
        public int castDistance;
        [ProtoMember(8)]
        public int hitDamageTime;
        [ProtoMember(9)]
        public int hitEffectTime;
        [ProtoMember(10)]
        public int energy;
        [ProtoMember(11)]
        public int buffid1;
        [ProtoMember(12)]
        public TFloat bufftime1 = new TFloat();
        [ProtoMember(13)]
        public int debuffid1;
        [ProtoMember(14)]
        public TFloat debufftime1 = new TFloat();
        [ProtoMember(15)]
        public string des = "";
        [ProtoMember(16)]
        public TFloat p1 = new TFloat();
        [ProtoMember(17)]
        public TFloat p2 = new TFloat();
        [ProtoMember(18)]
        public TFloat p3 = new TFloat();
        [ProtoMember(19)]
        public TFloat k3 = new TFloat();
        [ProtoMember(20)]
        public TFloat b1 = new TFloat();
        [ProtoMember(21)]
        public TFloat k4 = new TFloat();
        [ProtoMember(22)]
        public TFloat b2 = new TFloat();
    }

    /// <summary>
    /// jobid and skillID at tags 1 and 2 are ints. k and b at 4 and 5 are TFloat, and stageID at 6
    /// is an int.
    /// </summary>
    [ProtoContract]
    public class SkillPlateConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int jobid;
        [ProtoMember(2)]
        public int skillID;
        [ProtoMember(3)]
        public string action = "";
        [ProtoMember(4)]
        public TFloat k = new TFloat();
        [ProtoMember(5)]
        public TFloat b = new TFloat();
        [ProtoMember(6)]
        public int stageID;
    }

    /// <summary>
    /// sceneID here is a string column at tag 9, while ItemConfig and TaskConfig hold an int
    /// sceneID. Code comparing them across tables needs a conversion.
    /// </summary>
    [ProtoContract]
    public class StageConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int seqid;
        [ProtoMember(4)]
        public int levelLimit;
        [ProtoMember(5)]
        public string backTex = "";
        [ProtoMember(6)]
        public int linkTown;
        [ProtoMember(7)]
        public int cutsceneEnter;
        [ProtoMember(8)]
        public int cutsceneFinish;
        [ProtoMember(9)]
        public string sceneID = "";
    }

    /// <summary>
    /// Same count/rmb layout as AdventureRefresh.
    /// </summary>
    [ProtoContract]
    public class StaminaConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int count;
        [ProtoMember(2)]
        public int rmb;
    }

    /// <summary>
    /// Three int columns: level, star and exp at tags 1 to 3.
    /// </summary>
    [ProtoContract]
    public class StarAddExpConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int level;
        [ProtoMember(2)]
        public int star;
        [ProtoMember(3)]
        public int exp;
    }

    /// <summary>
    /// pvpK and pvpB are TFloat at tags 1 and 2, and the two costs are ints at 3 and 4.
    /// </summary>
    [ProtoContract]
    public class StarConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public TFloat pvpK = new TFloat();
        [ProtoMember(2)]
        public TFloat pvpB = new TFloat();
        [ProtoMember(3)]
        public int refreshCost;
        [ProtoMember(4)]
        public int fosterStarCost;
    }

    [ProtoContract]
    public class StarExpConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int level;
        [ProtoMember(2)]
        public int exp;
    }

    /// <summary>
    /// Four min/max TFloat pairs follow at tags 5 to 12 in the order green, blue, purple, gold, so
    /// each max column is one tag after its min. isPet at tag 4 is an int, not a bool.
    /// </summary>
    [ProtoContract]
    public class StarGroupConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int starGroup;
        [ProtoMember(2)]
        public Enums.AttrType attrType;
        [ProtoMember(3)]
        public int digit;
        [ProtoMember(4)]
        public int isPet;
        [ProtoMember(5)]
        public TFloat minValueGreen = new TFloat();
        [ProtoMember(6)]
        public TFloat maxValueGreen = new TFloat();
        [ProtoMember(7)]
        public TFloat minValueBlue = new TFloat();
        [ProtoMember(8)]
        public TFloat maxValueBlue = new TFloat();
        [ProtoMember(9)]
        public TFloat minValuePurple = new TFloat();
        [ProtoMember(10)]
        public TFloat maxValuePurple = new TFloat();
        [ProtoMember(11)]
        public TFloat minValueGold = new TFloat();
        [ProtoMember(12)]
        public TFloat maxValueGold = new TFloat();
    }

    /// <summary>
    /// Three attribute pairs alternate type and value at tags 6 to 11. group1 to group11 follow at
    /// 12 to 22, so groupN is tag N + 11; for example, group5 is tag 16.
    /// </summary>
    [ProtoContract]
    public class StarItemConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int lockLevel;
        [ProtoMember(4)]
        public int starCount;
        [ProtoMember(5)]
        public string icon = "";
        [ProtoMember(6)]
        public Enums.AttrType attrType1;
        [ProtoMember(7)]
        public TFloat value1 = new TFloat();
        [ProtoMember(8)]
        public Enums.AttrType attrType2;
        [ProtoMember(9)]
        public TFloat value2 = new TFloat();
        [ProtoMember(10)]
        public Enums.AttrType attrType3;
        [ProtoMember(11)]
        public TFloat value3 = new TFloat();
        [ProtoMember(12)]
        public int group1;
        [ProtoMember(13)]
        public int group2;
        [ProtoMember(14)]
        public int group3;
        [ProtoMember(15)]
        public int group4;
        [ProtoMember(16)]
        public int group5;
        [ProtoMember(17)]
        public int group6;
        [ProtoMember(18)]
        public int group7;
        [ProtoMember(19)]
        public int group8;
        [ProtoMember(20)]
        public int group9;
        [ProtoMember(21)]
        public int group10;
        [ProtoMember(22)]
        public int group11;
    }

    /// <summary>
    /// Same three columns at the same tags as GuardCountConfig: id, costRmb and coolDown.
    /// </summary>
    [ProtoContract]
    public class StarUseConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int costRmb;
        [ProtoMember(3)]
        public int coolDown;
    }

    /// <summary>
    /// The two attribute types at tags 9 and 10 come before both values at 11 and 12, grouped by
    /// kind. StarItemConfig and TitleConfig instead alternate type and value.
    /// </summary>
    [ProtoContract]
    public class StoneConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int quality;
        [ProtoMember(4)]
        public int eatExp;
        [ProtoMember(5)]
        public int needExp;
        [ProtoMember(6)]
        public int sellPrice;
        [ProtoMember(7)]
        public string icon = "";
        [ProtoMember(8)]
        public string des = "";
        [ProtoMember(9)]
        public Enums.AttrType attrType1;
        [ProtoMember(10)]
        public Enums.AttrType attrType2;
        [ProtoMember(11)]
        public TFloat attrValue1 = new TFloat();
        [ProtoMember(12)]
        public TFloat attrValue2 = new TFloat();
        [ProtoMember(13)]
        public int needClip;
        [ProtoMember(14)]
        public int sellClip;
        [ProtoMember(15)]
        public string artIcon = "";
    }

    /// <summary>
    /// Fifteen plain TFloat columns from STR to Speed occupy tags 2 to 16. Eight more with a p
    /// suffix, from STRp to MDEFp, follow at 17 to 24 and cover only STR to MDEF. suitNum is the
    /// single int, last at 25.
    /// </summary>
    [ProtoContract]
    public class SuitConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public TFloat STR = new TFloat();
        [ProtoMember(3)]
        public TFloat INT = new TFloat();
        [ProtoMember(4)]
        public TFloat DEX = new TFloat();
        [ProtoMember(5)]
        public TFloat HP = new TFloat();
        [ProtoMember(6)]
        public TFloat PATK = new TFloat();
        [ProtoMember(7)]
        public TFloat PDEF = new TFloat();
        [ProtoMember(8)]
        public TFloat MATK = new TFloat();
        [ProtoMember(9)]
        public TFloat MDEF = new TFloat();
        [ProtoMember(10)]
        public TFloat HIT = new TFloat();
        [ProtoMember(11)]
        public TFloat CRI = new TFloat();
        [ProtoMember(12)]
        public TFloat PEN = new TFloat();
        [ProtoMember(13)]
        public TFloat DOD = new TFloat();
        [ProtoMember(14)]
        public TFloat PAR = new TFloat();
        [ProtoMember(15)]
        public TFloat RES = new TFloat();
        [ProtoMember(16)]
        public TFloat Speed = new TFloat();
        [ProtoMember(17)]
        public TFloat STRp = new TFloat();
        [ProtoMember(18)]
        public TFloat INTp = new TFloat();
        [ProtoMember(19)]
        public TFloat DEXp = new TFloat();
        [ProtoMember(20)]
        public TFloat HPp = new TFloat();
        [ProtoMember(21)]
        public TFloat PATKp = new TFloat();
        [ProtoMember(22)]
        public TFloat PDEFp = new TFloat();
        [ProtoMember(23)]
        public TFloat MATKp = new TFloat();
        [ProtoMember(24)]
        public TFloat MDEFp = new TFloat();
        [ProtoMember(25)]
        public int suitNum;
    }

    /// <summary>
    /// Three columns: id, des and value. value is an int, so any fractional setting would need a
    /// different column type.
    /// </summary>
    [ProtoContract]
    public class SystemConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string des = "";
        [ProtoMember(3)]
        public int value;
    }

    /// <summary>
    /// preTalentID at tag 8 is an int. A row that omits it reads it as 0, the same as an explicit
    /// 0.
    /// </summary>
    [ProtoContract]
    public class TalentConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public Enums.TalentType talentType;
        [ProtoMember(4)]
        public int line;
        [ProtoMember(5)]
        public int rank;
        [ProtoMember(6)]
        public int maxPoint;
        [ProtoMember(7)]
        public int skillID;
        [ProtoMember(8)]
        public int preTalentID;
        [ProtoMember(9)]
        public TFloat value = new TFloat();
        [ProtoMember(10)]
        public string des = "";
        [ProtoMember(11)]
        public string icon = "";
    }

    /// <summary>
    /// The two reward item ids at tags 22 and 23 come before their counts at 24 and 25, so
    /// rewardItemNum1 is two tags after rewardItemID1. RegisterRewardConfig instead alternates id
    /// and count.
    /// </summary>
    [ProtoContract]
    public class TaskConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public SD.TaskType taskType;
        [ProtoMember(3)]
        public int sceneID;
        [ProtoMember(4)]
        public string name = "";
        [ProtoMember(5)]
        public string name_eng = "";
        [ProtoMember(6)]
        public int lvl;
        [ProtoMember(7)]
        public int getNpc;
        [ProtoMember(8)]
        public string getStr1 = "";
        [ProtoMember(9)]
        public string getNextStr = "";
        [ProtoMember(10)]
        public string getStr2 = "";
        [ProtoMember(11)]
        public string getLinkStr = "";
        [ProtoMember(12)]
        public int finNpc;
        [ProtoMember(13)]
        public string finStr1 = "";
        [ProtoMember(14)]
        public string finNextStr = "";
        [ProtoMember(15)]
        public string finStr2 = "";
        [ProtoMember(16)]
        public string finAnsStr = "";
        [ProtoMember(17)]
        public string desStr = "";
        [ProtoMember(18)]
        public string enqStr = "";
        [ProtoMember(19)]
        public string enqAnsStr = "";
        [ProtoMember(20)]
        public int rewardMoney;
        [ProtoMember(21)]
        public int rewardExp;
        [ProtoMember(22)]
        public int rewardItemID1;
        [ProtoMember(23)]
        public int rewardItemID2;
        [ProtoMember(24)]
        public int rewardItemNum1;
        [ProtoMember(25)]
        public int rewardItemNum2;
        [ProtoMember(26)]
        public int killID;
        [ProtoMember(27)]
        public int killNum;
        [ProtoMember(28)]
        public int collectID;
        [ProtoMember(29)]
        public int collectNum;
    }

    /// <summary>
    /// Five attribute pairs alternate type and value from tag 7 to 16. attrTypeN is tag 5 + 2N and
    /// valueN is tag 6 + 2N, so attrType4 is 13 and value4 is 14. achieveCount and validMinute
    /// follow as ints.
    /// </summary>
    [ProtoContract]
    public class TitleConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public string des = "";
        [ProtoMember(4)]
        public int quality;
        [ProtoMember(5)]
        public Enums.TitleType titleType;
        [ProtoMember(6)]
        public int var;
        [ProtoMember(7)]
        public Enums.AttrType attrType1;
        [ProtoMember(8)]
        public TFloat value1 = new TFloat();
        [ProtoMember(9)]
        public Enums.AttrType attrType2;
        [ProtoMember(10)]
        public TFloat value2 = new TFloat();
        [ProtoMember(11)]
        public Enums.AttrType attrType3;
        [ProtoMember(12)]
        public TFloat value3 = new TFloat();
        [ProtoMember(13)]
        public Enums.AttrType attrType4;
        [ProtoMember(14)]
        public TFloat value4 = new TFloat();
        [ProtoMember(15)]
        public Enums.AttrType attrType5;
        [ProtoMember(16)]
        public TFloat value5 = new TFloat();
        [ProtoMember(17)]
        public int achieveCount;
        [ProtoMember(18)]
        public int validMinute;
    }

    /// <summary>
    /// Two columns, an int id and a name that defaults to "".
    /// </summary>
    [ProtoContract]
    public class TopUpConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
    }

    /// <summary>
    /// rmb and crystal are ints at tags 7 and 9, each followed by a TFloat rate column at 8 and 10.
    /// FL to BR then sit at 11 to 16, three tags later than in PveConfig.
    /// </summary>
    [ProtoContract]
    public class TowerConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int layer;
        [ProtoMember(2)]
        public int stage;
        [ProtoMember(3)]
        public int sceneId;
        [ProtoMember(4)]
        public int exp;
        [ProtoMember(5)]
        public int honor;
        [ProtoMember(6)]
        public int money;
        [ProtoMember(7)]
        public int rmb;
        [ProtoMember(8)]
        public TFloat rmbRate = new TFloat();
        [ProtoMember(9)]
        public int crystal;
        [ProtoMember(10)]
        public TFloat crystalRate = new TFloat();
        [ProtoMember(11)]
        public int FL;
        [ProtoMember(12)]
        public int FM;
        [ProtoMember(13)]
        public int FR;
        [ProtoMember(14)]
        public int BL;
        [ProtoMember(15)]
        public int BM;
        [ProtoMember(16)]
        public int BR;
    }

    [ProtoContract]
    public class TowerResetConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int count;
        [ProtoMember(2)]
        public int rmb;
    }

    /// <summary>
    /// Four columns: an int id and three strings, each defaulting to "".
    /// </summary>
    [ProtoContract]
    public class TownBuffConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public string des = "";
        [ProtoMember(4)]
        public string icon = "";
    }

    /// <summary>
    /// item1 to item6 sit at tags 4 to 9, so itemN is tag N + 3; for example, item4 is tag 7.
    /// </summary>
    [ProtoContract]
    public class TownConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name = "";
        [ProtoMember(3)]
        public int questID;
        [ProtoMember(4)]
        public int item1;
        [ProtoMember(5)]
        public int item2;
        [ProtoMember(6)]
        public int item3;
        [ProtoMember(7)]
        public int item4;
        [ProtoMember(8)]
        public int item5;
        [ProtoMember(9)]
        public int item6;
    }

    /// <summary>
    /// itemID1 to itemID7 sit at tags 5 to 11, so itemIDN is tag N + 4. des comes last at tag 12.
    /// </summary>
    [ProtoContract]
    public class TreasureConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int money;
        [ProtoMember(3)]
        public int honor;
        [ProtoMember(4)]
        public int fame;
        [ProtoMember(5)]
        public int itemID1;
        [ProtoMember(6)]
        public int itemID2;
        [ProtoMember(7)]
        public int itemID3;
        [ProtoMember(8)]
        public int itemID4;
        [ProtoMember(9)]
        public int itemID5;
        [ProtoMember(10)]
        public int itemID6;
        [ProtoMember(11)]
        public int itemID7;
        [ProtoMember(12)]
        public string des = "";
    }

    /// <summary>
    /// finishQuestID and prompt_QuestID are separate int columns at tags 3 and 8, as are stageID
    /// and prompt_stageID at 2 and 7.
    /// </summary>
    [ProtoContract]
    public class UILockConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public Enums.UILockType lockType;
        [ProtoMember(2)]
        public int stageID;
        [ProtoMember(3)]
        public int finishQuestID;
        [ProtoMember(4)]
        public string screenShot = "";
        [ProtoMember(5)]
        public string desc = "";
        [ProtoMember(6)]
        public string prompt_desc = "";
        [ProtoMember(7)]
        public int prompt_stageID;
        [ProtoMember(8)]
        public int prompt_QuestID;
    }

    /// <summary>
    /// level and num are ints and des is a string at tag 3.
    /// </summary>
    [ProtoContract]
    public class VIPRightConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int level;
        [ProtoMember(2)]
        public int num;
        [ProtoMember(3)]
        public string des = "";
    }

    /// <summary>
    /// All thirty-seven columns are ints, with level at tag 1. A 0 in any of them is the same as
    /// the column being absent.
    /// </summary>
    [ProtoContract]
    public class VIPUpgradeConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int level;
        [ProtoMember(2)]
        public int rmb;
        [ProtoMember(3)]
        public int rmbToMoneyCount;
        [ProtoMember(4)]
        public int buyStaminaCount;
        [ProtoMember(5)]
        public int armyDonation;
        [ProtoMember(6)]
        public int pvpCount;
        [ProtoMember(7)]
        public int fosterLevel;
        [ProtoMember(8)]
        public int eliteCount;
        [ProtoMember(9)]
        public int towerCount;
        [ProtoMember(10)]
        public int drugRmb;
        [ProtoMember(11)]
        public int adventurePointNum;
        [ProtoMember(12)]
        public int flower99;
        [ProtoMember(13)]
        public int vipRest;
        [ProtoMember(14)]
        public int autoDig;
        [ProtoMember(15)]
        public int vip3Reward;
        [ProtoMember(16)]
        public int secretShopRefresh;
        [ProtoMember(17)]
        public int bossSpecialInspire;
        [ProtoMember(18)]
        public int bossSpecialRevive;
        [ProtoMember(19)]
        public int petShow;
        [ProtoMember(20)]
        public int enhanceNoCooling;
        [ProtoMember(21)]
        public int autoBattleFast;
        [ProtoMember(22)]
        public int stoneRadar;
        [ProtoMember(23)]
        public int autoSign;
        [ProtoMember(24)]
        public int autoWash;
        [ProtoMember(25)]
        public int flowerCount;
        [ProtoMember(26)]
        public int donationTwice;
        [ProtoMember(27)]
        public int freeAutoSign;
        [ProtoMember(28)]
        public int freeFinalFoster;
        [ProtoMember(29)]
        public int freePetFoster;
        [ProtoMember(30)]
        public int pveResetCount;
        [ProtoMember(31)]
        public int adventureFinalTool;
        [ProtoMember(32)]
        public int adventureBuyMap;
        [ProtoMember(33)]
        public int costumeLevel;
        [ProtoMember(34)]
        public int costumeRefreshHp;
        [ProtoMember(35)]
        public int dailyRewardLevel;
        [ProtoMember(36)]
        public int guardFullRefresh;
        [ProtoMember(37)]
        public int guardLock;
    }

    /// <summary>
    /// value and disValue are int columns, while the value columns beside an attrType in
    /// SignConfig, StarItemConfig and TitleConfig are TFloat.
    /// </summary>
    [ProtoContract]
    public class drugConfig : ProtoMessage
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int eatCount;
        [ProtoMember(4)]
        public int canBuy;
        [ProtoMember(5)]
        public Enums.AttrType attrType;
        [ProtoMember(6)]
        public int value;
        [ProtoMember(7)]
        public int disValue;
    }
}
