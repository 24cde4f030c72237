/*
 * Collects the numeric ids, state codes and lookup tables that the rest of the game code shares,
 * together with three small helpers: a positive-float test, a scale by 0.001 and an NPC id range
 * check. The const values are substituted into callers at compile time. The static tables
 * (POS_SEQ, the two talent maps, PET_SPE_ATTR, ARMY_EXP, BUFFATTR_KB, GodStartStateList) are built
 * once, when SD's static fields are first used. A duplicate key or a throwing constructor in those
 * initializers makes the type initializer fail, and every later use of those tables fails with it.
 * Several groups are meant to be read together: slot and position indexes end in a *_MAX count,
 * one table is keyed by constants declared elsewhere in the class, and the tournament start list
 * mirrors the GOD_STATE_* codes.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

/// <summary>
/// Holds no instance state. Every member is static or const and is reached through the type name,
/// as the table initializers below do with SD.TALENT_ATTACK_STR and the like.
/// </summary>
public class SD
{
    /// <summary>
    /// Generic zero success code. It is separate from the login result codes further down, where
    /// success is AccountLoginSuccess (1), not 0.
    /// </summary>
    public const int SUCCESS = 0;

    /// <summary>
    /// Equipment slot indexes run from 0 to 5 without gaps, and EQUIP_MAX is their count. An array
    /// of length EQUIP_MAX therefore holds one cell per slot, and a loop from 0 up to, but not
    /// including, EQUIP_MAX visits each slot once. A new slot takes the value EQUIP_MAX has now,
    /// and EQUIP_MAX is then raised by one.
    /// </summary>
    public const int EQUIP_WEAPON = 0;
    public const int EQUIP_SEC_WEA = 1;
    public const int EQUIP_HEAD = 2;
    public const int EQUIP_BODY = 3;
    public const int EQUIP_FEET = 4;
    public const int EQUIP_NECK = 5;
    public const int EQUIP_MAX = 6;

    /// <summary>
    /// Formation slots: the front row is 0 to 2 and the back row is 3 to 5, in the same left,
    /// middle, right order. Each back slot equals its front slot plus 3, so POS_FM is 1 and POS_BM
    /// is 4. POS_MAX is the total of six.
    /// </summary>
    public const int POS_FL = 0;
    public const int POS_FM = 1;
    public const int POS_FR = 2;
    public const int POS_BL = 3;
    public const int POS_BM = 4;
    public const int POS_BR = 5;
    public const int POS_MAX = 6;
    /// <summary>
    /// Six orders over all six formation slots, read as POS_SEQ[row, step] with step from 0 to
    /// POS_MAX - 1. Each row visits its three front slots before its three back slots and repeats
    /// the front order in the back row: row 1 gives FM, FL, FR and then BM, BL, BR. Rows 0 and 3, 1
    /// and 4, and 2 and 5 hold identical orders. A row index of 6 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static readonly int[,] POS_SEQ = new int[,] {
	{POS_FR, POS_FM, POS_FL, POS_BR, POS_BM, POS_BL}, 	//-	-	-   
	{POS_FM, POS_FL, POS_FR, POS_BM, POS_BL, POS_BR}, 	//0	-	-   
	{POS_FL, POS_FM, POS_FR, POS_BL, POS_BM, POS_BR}, 	//0 0 -   
	{POS_FR, POS_FM, POS_FL, POS_BR, POS_BM, POS_BL}, 	//- - 0   
	{POS_FM, POS_FL, POS_FR, POS_BM, POS_BL, POS_BR}, 	//0 - 0   
	{POS_FL, POS_FM, POS_FR, POS_BL, POS_BM, POS_BR}
    }; 	//0 0 0   

    public const int ATTR_STAMINA = 100;
    public const int MAX_CP = 60;
    public const float AUTO_REST_TIMER = 120f;
    public const int INIT_STAGE = 20000;
    public const int CLEARALL_STAGE = 29999;
    public const int CHANNEL_PUBLIC = 1;
    public const int CHANNEL_ARMY = 2;

    public const int ENHANCE_EQUIP_K = 6;
    public const int ENHANCE_EQUIP_B = 39;
    public const int ENHANCE_EQUIP_MAXTIME = 1200;
    public const int EHNANCE_EQUIP_COOLING_NUM = 100000;

    /// <summary>
    /// Daily counter ids form one run from 1000 to 1033 with no gaps. The boss reward ids 2002 to
    /// 2005 and CLIENT_DAILY_TICKET at 3001 sit outside that run.
    /// </summary>
    public const int DAILY_RANKREWARD = 1000;
    public const int DAILY_PVP = 1001;
    public const int DAILY_BOSS1 = 1002;
    public const int DAILY_BOSS2 = 1003;
    public const int DAILY_BOSS3 = 1004;
    public const int DAILY_BOSS4 = 1005;
    public const int DAILY_TILI = 1006;
    public const int DAILY_BUYYINBI = 1007;
    public const int DAILY_DAILYREWARD = 1008;
    public const int DAILY_NEWPLAYER_LOGIN_REWARD = 1009;
    public const int DAILY_NEWPLAYER_ONLINE_REWARD = 1010;
    public const int DAILY_STONE_FREE = 1011;
    public const int DAILY_TOWER_COUNT = 1012;
    public const int DAILY_TEAM_PVE = 1013;
    public const int DAILY_DIAMOND = 1014;
    public const int DAILY_ARMY_TEAMPVP = 1015;
    public const int DAILY_ARMY_BOSS = 1016;
    public const int DAILY_ARMY_REWARD = 1017;
    public const int DAILY_ELITE_RESET_COUNT = 1018;
    public const int DAILY_ARMY_BATTLE_RESULT = 1019;
    public const int DAILY_NEWPLAYER_REGISTER_REWARD = 1020;
    public const int DAILY_VIP_DAILY_REWARD = 1021;
    public const int DAILY_FIRST_PAY_REWARD = 1022;
    public const int DAILY_ADVENTURE_BUY_POINT = 1023;
    public const int DAILY_STAMINA_REWARD = 1024;
    public const int DAILY_LOTTERY = 1025;
    public const int DAILY_DANCE_START = 1026;
    public const int DAILY_DANCE_FIGHT = 1027;
    public const int DAILY_NEW_PLAYER_CARD = 1028;
    public const int DAILY_GUARD_COUNT = 1029;
    public const int DAILY_STAR_USE_COUNT = 1030;
    public const int DAILY_DUAL_USE_COUNT = 1031;
    public const int DAILY_DUAL_RANK_REWARD = 1032;
    public const int DAILY_GOD_REWARD = 1033;
    /// <summary>
    /// Each boss reward id is the matching DAILY_BOSS id plus 1000: DAILY_BOSS3 is 1004 and
    /// DAILY_REWARD_BOSS3 is 2004.
    /// </summary>
    public const int DAILY_REWARD_BOSS1 = 2002;
    public const int DAILY_REWARD_BOSS2 = 2003;
    public const int DAILY_REWARD_BOSS3 = 2004;
    public const int DAILY_REWARD_BOSS4 = 2005;
    public const int CLIENT_DAILY_TICKET = 3001;

    /// <summary>
    /// Bounds of a band of custom daily reward ids, 19001 to 19999. The band lies clear of every
    /// fixed DAILY_ id above, so a value inside it cannot equal one of them.
    /// </summary>
    public const int DAILY_CUSTOM_REWARD_START = 19001;
    public const int DAILY_CUSTOM_REWARD_END = 19999;

    //增益属性
    public const int TOWN_BUFF_ARMY_EXP = 50;
    /// <summary>
    /// The values 50 to 52 are also keys in BUFFATTR_KB, so renumbering any of these three changes
    /// which table entry it reads.
    /// </summary>
    public const int TOWN_BUFF_CAST = 51;
    public const int TOWN_BUFF_VIP = 52;

    public const int INSPIRE_MAX = 5;
    public const int SPECIAL_REVIVE_MAX = 5;

    public const int BATTLE_SCENE_ID = 26041;

    public const int BOSS_TOWN_ID = 10500;
    public const int BOSS_ACTOR_ID = 1001;

    public const int SCENE_MAX_HEIGHT = 100;

    /// <summary>
    /// STONE_BAG_DEFAULT (8) is half of STONE_BAG_MAX (16), and the default is kept at or below the
    /// maximum.
    /// </summary>
    public const int STONE_BAG_MAX = 16;
    public const int STONE_BAG_DEFAULT = 8;
    public const int STONE_HOLE_MAX = 16;
    public const int STONE_ID_OF_EXP = 91998;
    public const int STONE_MAX_LEVEL = 10;

    /// <summary>
    /// Foster attribute indexes 0 to 2, with FOSTER_MAX as their count. This is the same
    /// index-and-count pattern as the equipment slots.
    /// </summary>
    public const int FOSTER_STR = 0;
    public const int FOSTER_DEX = 1;
    public const int FOSTER_INT = 2;
    public const int FOSTER_MAX = 3;

    /// <summary>
    /// Pet foster indexes 0 to 5, with PET_FOSTER_MAX as their count of six.
    /// </summary>
    public const int PET_FOSTER_PATK = 0;
    public const int PET_FOSTER_MATK = 1;
    public const int PET_FOSTER_HIT = 2;
    public const int PET_FOSTER_CRI = 3;
    public const int PET_FOSTER_PEN = 4;
    public const int PET_FOSTER_SPEED = 5;
    public const int PET_FOSTER_MAX = 6;

    public const int DRUG_MAX_COUNT = 6;

    //攻击天赋
    public const int TALENT_ATTACK_STR = 1;
    public const int TALENT_ATTACK_INT = 2;
    public const int TALENT_ATTACK_DEX = 3;
    public const int TALENT_ATTACK_PATK = 4;
    public const int TALENT_ATTACK_MATK = 5;
    public const int TALENT_ATTACK_HIT = 6;
    public const int TALENT_ATTACK_PEN = 7;
    public const int TALENT_ATTACK_CRI = 8;
    public const int TALENT_ATTACK_SPEED = 9;
    public const int TALENT_ATTACK_STRP = 10;
    public const int TALENT_ATTACK_INTP = 11;
    public const int TALENT_ATTACK_DEXP = 12;
    public const int TALENT_ATTACK_DAMREVISE = 13;
    public const int TALENT_ATTACK_CRIX = 14;
    public const int TALENT_ATTACK_SKILL15 = 15;
    /// <summary>
    /// Talent ids come in three blocks of fifteen: attack 1 to 15, defend 16 to 30 and common 31 to
    /// 45, each closed by a SKILL id. Three more SKILL ids, 46, 47 and 48, extend attack, defend
    /// and common in that order. None of the six SKILL ids appears in TALENT_ATTRS or
    /// TALENT_PET_ATTRS.
    /// </summary>
    public const int TALENT_ATTACK_SKILL46 = 46;


    //防御天赋
    public const int TALENT_DEFEND_STR = 16;
    public const int TALENT_DEFEND_INT = 17;
    public const int TALENT_DEFEND_HP = 18;
    public const int TALENT_DEFEND_PDEF = 19;
    public const int TALENT_DEFEND_MDEF = 20;
    public const int TALENT_DEFEND_DOD = 21;
    public const int TALENT_DEFEND_RES = 22;
    public const int TALENT_DEFEND_PAR = 23;
    public const int TALENT_DEFEND_BLOOD = 24;
    public const int TALENT_DEFEND_STRP = 25;
    public const int TALENT_DEFEND_INTP = 26;
    public const int TALENT_DEFEND_HPP = 27;
    public const int TALENT_DEFEND_DAMANTI = 28;
    public const int TALENT_DEFEND_PARX = 29;
    public const int TALENT_DEFEND_SKILL30 = 30;
    public const int TALENT_DEFEND_SKILL47 = 47;

    //共用天赋
    public const int TALENT_COMMON_MONEY = 31;
    public const int TALENT_COMMON_EXP = 32;
    public const int TALENT_COMMON_INIT_ENERGY = 33;
    public const int TALENT_COMMON_PET_PATK = 34;
    public const int TALENT_COMMON_PET_MATK = 35;
    public const int TALENT_COMMON_PET_PATKT = 36;
    public const int TALENT_COMMON_PET_MATKT = 37;
    public const int TALENT_COMMON_ENERGY_RETURN = 38;
    public const int TALENT_COMMON_PET_HIT = 39;
    public const int TALENT_COMMON_PET_PEN = 40;
    public const int TALENT_COMMON_PET_CRI = 41;
    public const int TALENT_COMMON_PET_CRIX = 42;
    public const int TALENT_COMMON_PET_PATKP = 43;
    public const int TALENT_COMMON_PET_MATKP = 44;
    public const int TALENT_COMMON_SKILL45 = 45;
    public const int TALENT_COMMON_SKILL48 = 48;
    /// <summary>
    /// Maps attack and defend talent ids to AttrType values stored as int, so readers cast back
    /// with (AttrType). Ids 15, 30, 46 and 47 and all common ids 31 to 48 are absent, and the
    /// indexer throws KeyNotFoundException for them, so lookups for arbitrary talent ids need
    /// TryGetValue or ContainsKey. Values are not unique: talents 1 and 16 both give BAS_STR, 2 and
    /// 17 BAS_INT, 10 and 25 COM_STRP, and 11 and 26 COM_INTP. The map therefore cannot be inverted
    /// to find a single talent from an attribute.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<int, int> TALENT_ATTRS =
        new System.Collections.Generic.Dictionary<int, int>() {
            { SD.TALENT_ATTACK_STR       ,(int)AttrType.BAS_STR},
            { SD.TALENT_ATTACK_INT       ,(int)AttrType.BAS_INT},
            { SD.TALENT_ATTACK_DEX       ,(int)AttrType.BAS_DEX},
            { SD.TALENT_ATTACK_PATK      ,(int)AttrType.COM_PATK},
            { SD.TALENT_ATTACK_MATK      ,(int)AttrType.COM_MATK},
            { SD.TALENT_ATTACK_HIT       ,(int)AttrType.COM_HIT},
            { SD.TALENT_ATTACK_PEN       ,(int)AttrType.COM_PEN},
            { SD.TALENT_ATTACK_CRI       ,(int)AttrType.COM_CRI},
            { SD.TALENT_ATTACK_SPEED     ,(int)AttrType.BAS_SPEED},
            { SD.TALENT_ATTACK_STRP      ,(int)AttrType.COM_STRP},
            { SD.TALENT_ATTACK_INTP      ,(int)AttrType.COM_INTP},
            { SD.TALENT_ATTACK_DEXP      ,(int)AttrType.COM_DEXP},
            { SD.TALENT_ATTACK_DAMREVISE ,(int)AttrType.COM_DAMREVISE},
            { SD.TALENT_ATTACK_CRIX      ,(int)AttrType.COM_CRIX},
            { SD.TALENT_DEFEND_STR       ,(int)AttrType.BAS_STR},
            { SD.TALENT_DEFEND_INT       ,(int)AttrType.BAS_INT},
            { SD.TALENT_DEFEND_HP        ,(int)AttrType.COM_MAXHP},
            { SD.TALENT_DEFEND_PDEF      ,(int)AttrType.COM_PDEF},
            { SD.TALENT_DEFEND_MDEF      ,(int)AttrType.COM_MDEF},
            { SD.TALENT_DEFEND_DOD       ,(int)AttrType.COM_DOD},
            { SD.TALENT_DEFEND_RES       ,(int)AttrType.COM_RES},
            { SD.TALENT_DEFEND_PAR       ,(int)AttrType.COM_PAR},
            { SD.TALENT_DEFEND_BLOOD     ,(int)AttrType.COM_BLOOD},
            { SD.TALENT_DEFEND_STRP      ,(int)AttrType.COM_STRP},
            { SD.TALENT_DEFEND_INTP      ,(int)AttrType.COM_INTP},
            { SD.TALENT_DEFEND_HPP       ,(int)AttrType.COM_MAXHPP},
            { SD.TALENT_DEFEND_DAMANTI   ,(int)AttrType.COM_DAMANTI},
            { SD.TALENT_DEFEND_PARX      ,(int)AttrType.COM_PARX},
        };

    /// <summary>
    /// Pet counterpart of TALENT_ATTRS, holding only the ten common pet talents 34 to 37 and 39 to
    /// 44. The other common talents, 31, 32, 33, 38, 45 and 48, are absent and throw on the
    /// indexer. Each talent here maps to a different attribute.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<int, int> TALENT_PET_ATTRS =
		new System.Collections.Generic.Dictionary<int, int>() {
			{ SD.TALENT_COMMON_PET_PATK  ,(int)AttrType.COM_PATK},
			{ SD.TALENT_COMMON_PET_MATK  ,(int)AttrType.COM_MATK},
			{ SD.TALENT_COMMON_PET_PATKT ,(int)AttrType.COM_PATKT},
			{ SD.TALENT_COMMON_PET_MATKT ,(int)AttrType.COM_MATKT},
			{ SD.TALENT_COMMON_PET_HIT   ,(int)AttrType.COM_HIT},
			{ SD.TALENT_COMMON_PET_PEN   ,(int)AttrType.COM_PEN},
			{ SD.TALENT_COMMON_PET_CRI   ,(int)AttrType.COM_CRI},
			{ SD.TALENT_COMMON_PET_CRIX  ,(int)AttrType.COM_CRIX},
			{ SD.TALENT_COMMON_PET_PATKP ,(int)AttrType.COM_PATKP},
			{ SD.TALENT_COMMON_PET_MATKP ,(int)AttrType.COM_MATKP},
		};

    /// <summary>
    /// Six AttrType values kept as a list rather than a map, so a membership check with Contains
    /// walks the list. The field is neither readonly nor handed out as a copy: any code can replace
    /// it or change its entries, and every reader sees the change.
    /// </summary>
    public static List<AttrType> PET_SPE_ATTR = new List<AttrType>() { 
        AttrType.COM_PATKT, 
        AttrType.COM_MATKT, 
        AttrType.COM_HITT, 
        AttrType.COM_CRIT, 
        AttrType.COM_PENT, 
        AttrType.COM_SPEEDT, 
    };

    public const int PAY_ID = 1;

    /// <summary>
    /// Mail type codes 1 to 32, contiguous. The MAILBOX_VAR_ codes below start at 101, so a type
    /// code and a variable code never share a value.
    /// </summary>
    public const int MAILBOX_TYPE_BOSS = 1;
    public const int MAILBOX_TYPE_PVP = 2;
    public const int MAILBOX_TYPE_FOLLOW = 3;
    public const int MAILBOX_TYPE_DIAMOND = 4;
    public const int MAILBOX_TYPE_DESTROY_ARMY = 5;
    public const int MAILBOX_TYPE_ARMY_CAKE = 6;
    public const int MAILBOX_TYPE_ARMY_BATTLE_SOON = 7;
    public const int MAILBOX_TYPE_ARMY_BATTLE_RESULT = 8;
    public const int MAILBOX_TYPE_ARMY_BATTLE_CHAMP = 9;
    public const int MAILBOX_TYPE_ARMY_BATTLE_RUNUP = 10;
    public const int MAILBOX_TYPE_ARMY_JOIN = 11;
    public const int MAILBOX_TYPE_ARMY_KICK = 12;
    public const int MAILBOX_TYPE_BROADCAST = 13;
    public const int MAILBOX_TYPE_PVP_WINCOUNT = 14;
    public const int MAILBOX_TYPE_DANCE_RESULT = 15;
    public const int MAILBOX_TYPE_ARMY_BATTLE_JOIN = 16;
    public const int MAILBOX_TYPE_DUAL_BE_ATTACKED = 17;
    public const int MAILBOX_TYPE_DUAL_GRADE_DOWN = 18;
    public const int MAILBOX_TYPE_DUAL_TOP_CHALLANGE = 19;
    public const int MAILBOX_TYPE_DUAL_REWARD = 20;
    public const int MAILBOX_TYPE_GOD_BATTLE_RESULT = 21;
    public const int MAILBOX_TYPE_GOD_SELECT_FIRST_WIN = 22;
    public const int MAILBOX_TYPE_GOD_SELECT_FIRST_LOSE = 23;
    public const int MAILBOX_TYPE_GOD_SELECT_SECOND_WIN = 24;
    public const int MAILBOX_TYPE_GOD_SELECT_SECOND_LOSE = 25;
    public const int MAILBOX_TYPE_GOD_CUP_PRODUCE = 26;
    public const int MAILBOX_TYPE_GOD_CUP_WIN = 27;
    public const int MAILBOX_TYPE_GOD_CUP_LOSE = 28;
    public const int MAILBOX_TYPE_GOD_NEXT_CUP_PRODUCE = 29;
    public const int MAILBOX_TYPE_GOD_SELECT_START = 30;
    public const int MAILBOX_TYPE_GOD_OUT_SELECT_PRODUCE = 31;
    public const int MAILBOX_TYPE_GOD_GUESS_RESULT = 32;

    public const int MAILBOX_VAR_BOSS_RANK = 101;
    public const int MAILBOX_VAR_BOSS_DAM = 102;
    public const int MAILBOX_VAR_BOSS_MONEY = 103;
    public const int MAILBOX_VAR_BOSS_FAME = 104;

    public const int MAILBOX_VAR_PVP_WIN = 105;
    public const int MAILBOX_VAR_PVP_ENEMY = 106;
    public const int MAILBOX_VAR_PVP_RANK = 107;

    public const int MAILBOX_VAR_FOLLOWED_BY_USERNAME = 108;

    public const int MAILBOX_VAR_DIAMOND_FROM = 109;
    public const int MAILBOX_VAR_DIAMOND_COUNT = 110;
    public const int MAILBOX_VAR_ARMY_NAME = 111;
    public const int MAILBOX_VAR_CAKE_LEVEL = 112;
    public const int MAILBOX_VAR_ARMY_ROUND = 113;
    public const int MAILBOX_VAR_ARMY_OPP_NAME = 114;
    public const int MAILBOX_VAR_ARMY_BATTLE_WIN = 115;
    public const int MAILBOX_VAR_ARMY_BATTLE_REWARD_ID = 116;
    public const int MAILBOX_VAR_ARMY_BATTLE_REWARD_COUNT = 117;
    public const int MAILBOX_VAR_FOLLOWED_BY_UID = 118;
    public const int MAILBOX_VAR_BROADCAST_MSG = 119;
    public const int MAILBOX_VAR_PVP_WINCOUNT = 120;
    public const int MAILBOX_VAR_HONOR = 121;
    public const int MAILBOX_VAR_DUAL_GRADE = 122;
    public const int MAILBOX_VAR_STAR = 123;
    public const int MAILBOX_VAR_DUAL_SEASON = 124;
    public const int MAILBOX_VAR_GOD_STATE = 125;
    public const int MAILBOX_VAR_GOD_ROUND = 126;
    public const int MAILBOX_VAR_GOD_OPPID = 127;
    public const int MAILBOX_VAR_GOD_OPPNAME = 128;
    public const int MAILBOX_VAR_GOD_GUESS_WINNAME = 129;
    public const int MAILBOX_VAR_GOD_GUESS_LOSENAME = 130;
    public const int MAILBOX_VAR_GOD_GUESS_TYPE = 131;
    public const int MAILBOX_VAR_GOD_BOOL_FIRST = 132;

    /// <summary>
    /// Its one member has the value 1, the same as CHANNEL_PUBLIC. Because it is an enum, comparing
    /// it with the int constants needs an explicit cast.
    /// </summary>
    public enum ChannelType
    {
		GLOBAL_CHANNEL = 1,
    };

    public const int AUTO_SIGN_COUNT = 10;
    public const int AUTO_WASH_COUNT = 10;
    public const int SIGN_GOLD = 4;
	
	public const int CONSUME_TIP_EXTEND_BAG = 30001;
	public const int CONSUME_TIP_EXTEND_STORAGE = 30002;
	public const int CONSUME_TIP_PVP_COUNT = 30003;
	public const int CONSUME_TIP_PVP_COOLDOWN = 30004;
	public const int CONSUME_TIP_EQUIP_COOLDOWN = 30005;
	public const int CONSUME_TIP_DRUG = 30006;
	public const int CONSUME_TIP_BOSS_REVIVE = 30007;
	public const int CONSUME_TIP_BOSS_YUHUOCHONGSHENG = 30008;
	public const int CONSUME_TIP_BOSS_ENCOURAGE = 30009;
	public const int CONSUME_TIP_STONE = 30010;
	public const int CONSUME_TIP_SECRET_SHOP = 30011;
	public const int CONSUME_TIP_MERGE_DRUG = 30006;
	public const int CONSUME_TIP_MERGE_EQUIP = 30013;
	public const int CONSUME_TIP_TALENT_RESET = 30014;
	public const int CONSUME_TIP_SAODANG = 30015;
	public const int CONSUME_TIP_STONE_EXTEND_BAG = 30016;
	public const int CONSUME_TIP_SIGN = 30017;
	public const int CONSUME_TIP_AUTO_SIGN = 30018;
    public const int CONSUME_TIP_WASH = 30019;
    public const int CONSUME_TIP_AUTO_WASH = 30020;
    public const int CONSUME_TIP_PVP_PAY = 30003;
    public const int CONSUME_TIP_RESET_ELITE = 30022;
    public const int CONSUME_TIP_BUY_TILI = 30023;
    public const int CONSUME_TIP_TOWER_RESET = 30021;
    public const int CONSUME_TIP_CLEARCOOL = 30024;
    public const int CONSUME_TIP_PVE_RESET = 30025;
    public const int CONSUME_TIP_COSTUME_CHOICE = 30026;
	public const int CONSUME_TIP_COSTUME_HP = 30027;
    public const int CONSUME_TIP_ARMY_PVP = 30028;
    public const int CONSUME_TIP_LOTTERY = 30029;

    public const int CONSUME_TIP_GUARD_FULL = 30030;
    public const int CONSUME_TIP_GUARD_REFRESH_PERSON = 30031;
    public const int CONSUME_TIP_GUARD_HUSONG = 30032;
    public const int CONSUME_TIP_GUARD_REFRESH_ITME = 30033;
    public const int CONSUME_TIP_GUARD_COOLDOWN = 30034;

    public const int CONSUME_TIP_STAR_ADD_EXP = 30035;
    public const int CONSUME_TIP_STAR_REFRESH = 30036;
    public const int CONSUME_TIP_STAR_FOSTER = 30037;
    public const int CONSUME_TIP_Star_COOLDOWN = 30038;

    public const int CONSUME_TIP_Duel_COOLDOWN = 30039;
    public const int CONSUME_TIP_Duel_Refresh = 30040;
    public const int CONSUME_TIP_Duel_Down = 30041;
    public const int CONSUME_TIP_Duel_Count = 30042;

    public const int ADVENTURE_COOLDOWN_COST_RMB = 5;
    public const int ADVENTURE_COOLDOWN_PERIOD = 600;
    /// <summary>
    /// System setting ids: 10001 to 10004 form one run, and SYS_STYLE stands apart at 20001.
    /// </summary>
    public const int SYS_MUTE = 10001;
    public const int SYS_BGM = 10002;
    public const int SYS_SE = 10003;
    public const int SYS_HIDE_ACTOR = 10004;
    public const int SYS_STYLE = 20001;

    public const int ARMY_ACTIVITY_DONATION = 1;
    public const int ARMY_ACTIVITY_PVP = 2;
    public const int ARMY_ACTIVITY_FOOD = 3;
    public const int ARMY_ACTIVITY_BOSS1 = 4;

    /// <summary>
    /// Army battle states 0 to 5. ARMY_PVP_STATE_NOT_ENTER is 0, which is also the value of an
    /// unassigned int field holding one of these states.
    /// </summary>
    public const int ARMY_PVP_STATE_NOT_ENTER = 0;
    public const int ARMY_PVP_STATE_REG = 1;
    public const int ARMY_PVP_STATE_START = 2;
    public const int ARMY_PVP_STATE_NOT_16 = 3;
    public const int ARMY_PVP_STATE_NONE = 4;
    public const int ARMY_PVP_STATE_FIGHTING = 5;

    public const int ARMY_INSPIRE_MAX = 5;
    public const int ARMY_SPECIAL_INSPIRE_COST = 100;
    public const int ARMY_INSPIRE_PERCENT = 1;

    public const int ARMY_BOSS_TOWN_ID = 10505;

    /// <summary>
    /// Ten ascending amounts starting at 0, as many entries as ARMY_MAX_LEVEL. Valid indexes are 0
    /// to 9, so ARMY_EXP[ARMY_MAX_LEVEL] throws IndexOutOfRangeException. Readonly fixes only the
    /// array reference; element values can still be overwritten.
    /// </summary>
    public static readonly int[] ARMY_EXP = { 0, 273700, 547400, 1094800, 2189600, 3941200, 6930000, 16560000, 39700000, 95280000 };

    public const int ARMY_MAX_LEVEL = 10;
    public const int ELITE_SCENE_ID_START = 27000;
    public const int ELITE_SCENE_ID_END = 28000;
    public const int ELITE_START_TOWN_ID = 10003;

    public const string COST_PET_EXP_CARD = "CostType_PetExp";
    public const string COST_PLAYER_EXP_CARD = "CostType_Exp";
    public const string COST_MONEY_CARD = "CostType_Money";
    public const string COST_HONOR_CARD = "CostType_Honor";

    public const int MAX_TOWER_LAYER = 5;
    public const int HIDE_Z = -10000;
    public const int TILI_VALUE = 40;
    public const int SIGN_VIP = 5;
    public const int WASH_VIP = 5;
    public const int POINT_ADD_TIME = 3;
    public const int BUY_POINT_NEED_MONEY = 10;
    public const int UP_TOOL_MAX_NEED_MONEY = 100;
    public const int DRUG_VIP_LEVEL = 5;

    /// <summary>
    /// Broadcast codes 1 to 56 without gaps. Three of them, INNER_CUP_START, INNER_CUP_FINISH and
    /// INNER_CUP_WIN (53 to 55), are also used as keys in BUFFATTR_KB.
    /// </summary>
    public const int SYSTEM_BROADCAST_TEAMPVP_START = 1;
    public const int SYSTEM_BROADCAST_TEAMPVP_CAN_ENTER = 2;
    public const int SYSTEM_BROADCAST_TEAMPVP_END = 3;
    public const int SYSTEM_BROADCAST_PVP_FIRST = 4;
    public const int SYSTEM_BROADCAST_PVP_WIN_10 = 5;
    public const int SYSTEM_BROADCAST_PVP_WIN_15 = 6;
    public const int SYSTEM_BROADCAST_PVP_WIN_20 = 7;
    public const int SYSTEM_BROADCAST_PVP_WIN_25 = 8;
    public const int SYSTEM_BROADCAST_PVP_WIN_50 = 9;
    public const int SYSTEM_BROADCAST_PVP_WIN_100 = 10;
    public const int SYSTEM_BROADCAST_BOSS_START = 11;
    public const int SYSTEM_BROADCAST_ROSE = 12;
    public const int SYSTEM_BROADCAST_ARMY_DONATION = 13;
    public const int SYSTEM_BROADCAST_ARMY_CAKE = 14;
    public const int SYSTEM_BROADCAST_BOSS_KILLED = 15;
    public const int SYSTEM_BROADCAST_BOSS_TOP = 16;
    public const int SYSTEM_BROADCAST_CHILD_CONTROL_HALF = 17;
    public const int SYSTEM_BROADCAST_CHILD_CONTROL_FULL = 18;
    public const int SYSTEM_BROADCAST_STONE = 19;
    public const int SYSTEM_BROADCAST_SIGN = 20;
    public const int SYSTEM_BROADCAST_DRUG = 21;
    public const int SYSTEM_BROADCAST_ELITE = 22;
    public const int SYSTEM_BROADCAST_TOWER1 = 23;
    public const int SYSTEM_BROADCAST_TOWER2 = 24;
    public const int SYSTEM_BROADCAST_TOWER3 = 25;
    public const int SYSTEM_BROADCAST_TOWER4 = 26;
    public const int SYSTEM_BROADCAST_TOWER5 = 27;
    public const int SYSTEM_BROADCAST_SUIT = 28;
    public const int SYSTEM_BROADCAST_ADVANCE_EQUIP = 29;
    public const int SYSTEM_BROADCAST_VIP = 30;
    public const int SYSTEM_BROADCAST_ADVANCE_VIP = 31;
    public const int SYSTEM_BROADCAST_BOSS_REWARD = 32;
    public const int SYSTEM_BROADCAST_LOTTERY_0 = 33;
    public const int SYSTEM_BROADCAST_LOTTERY_1 = 34;
    public const int SYSTEM_BROADCAST_LOTTERY_2 = 35;
    public const int SYSTEM_BROADCAST_DANCE_START = 36;
    public const int SYSTEM_BROADCAST_DANCE_WIN_1 = 37;
    public const int SYSTEM_BROADCAST_DANCE_WIN_2 = 38;
    public const int SYSTEM_BROADCAST_DANCE_WIN_3 = 39;
    public const int SYSTEM_BROADCAST_DANCE_LOSE = 40;
    public const int SYSTEM_BROADCAST_DANCE_END_FIRST = 41;
    public const int SYSTEM_BROADCAST_DANCE_END_REST = 42;
    public const int SYSTEM_BROADCAST_CUSTOM_ACTIVITY = 43;
    public const int SYSTEM_BROADCAST_STAR_GOLD = 44;
    public const int SYSTEM_BROADCAST_STAR_ALL_GOLD = 45;
    public const int SYSTEM_BROADCAST_DUAL_FIRST_ITEM = 46;
    public const int SYSTEM_BROADCAST_INNER_FIRST_PRESTART = 47;
    public const int SYSTEM_BROADCAST_INNER_FIRST_START = 48;
    public const int SYSTEM_BROADCAST_INNER_FIRST_FINISH = 49;
    public const int SYSTEM_BROADCAST_INNER_SECOND_START = 50;
    public const int SYSTEM_BROADCAST_INNER_SECOND_FINISH = 51;
    public const int SYSTEM_BROADCAST_INNER_CUP_PRODUCE = 52;
    public const int SYSTEM_BROADCAST_INNER_CUP_START = 53;
    public const int SYSTEM_BROADCAST_INNER_CUP_FINISH = 54;
    public const int SYSTEM_BROADCAST_INNER_CUP_WIN = 55;
    public const int SYSTEM_BROADCAST_OUTER_SELECT_START = 56;


    // -1 : 账户登陆失败
    // -2 : 账户登陆失败（服务器人数已满）
    // -3 : 账户登陆失败（版本过老）
    // -4 : 账户创建失败（用户名已存在）
    // -5 : 账户绑定失败（该平台用户名已被别人绑定）
    // -6 : 平台登陆失败（渠道登陆token验证失败）
    // -7 : 帐号被冻结
    // 1 : 账户登陆成功
    // 2 : 选择用户界面
    // 3 : 账户绑定成功
    public const int AccountLoginFail = -1;
    public const int AccountServerFullFail = -2;
    public const int AccountClientTooOld = -3;
    public const int AccountAlreadyExistException = -4;
    public const int AccountBindPlatformIDWrong = -5;
    public const int AccountPlatformLoginTokenWrong = -6;
    public const int AccountBeFreezed = -7;
    /// <summary>
    /// The negative codes above are failures and 1 to 3 are the non-failure outcomes, so a caller
    /// can split them with a sign test. None of these codes equals SUCCESS (0).
    /// </summary>
    public const int AccountLoginSuccess = 1;
    public const int AccountLoginChoose = 2;
    public const int AccountBindPlatformIDSuccess = 3;

    /// <summary>
    /// Bag classes 0 to 3 and storage classes 4 to 7 follow the same order, so each storage class
    /// is its bag class plus 4: CLASSIFY_BAG_EQUIP is 2 and CLASSIFY_STORAGE_EQUIP is 6.
    /// CLASSIFY_BAG_MAX counts all eight.
    /// </summary>
    public const int CLASSIFY_BAG_COST = 0;
    public const int CLASSIFY_BAG_SCROLL = 1;
    public const int CLASSIFY_BAG_EQUIP = 2;
    public const int CLASSIFY_BAG_COLLECT = 3;
    public const int CLASSIFY_STORAGE_COST = 4;
    public const int CLASSIFY_STORAGE_SCROLL = 5;
    public const int CLASSIFY_STORAGE_EQUIP = 6;
    public const int CLASSIFY_STORAGE_COLLECT = 7;
    public const int CLASSIFY_BAG_MAX = 8;

    public const int WAIT_BACK_ALL = 999999;

    /// <summary>
    /// BOSS1_ID has the same value, 10500, as BOSS_TOWN_ID above. BOSS2_ID follows at 10501.
    /// </summary>
    public const int BOSS1_ID = 10500;
    public const int BOSS2_ID = 10501;

    public const int CUTSCENE_SPECIAL = 1999;

    public const int DISCOUNT_TYPE_STONE = 1;
    public const int DISCOUNT_TYPE_ENHANCE = 2;
    public const int DISCOUNT_TYPE_SIGN = 3;
    public const int DISCOUNT_TYPE_WASH = 4;
    public const int DISCOUNT_TYPE_FOSTER = 5;

    /// <summary>
    /// Keyed by small ints: 0 to 7, the three TOWN_BUFF_ ids 50 to 52, broadcast ids 53 to 55, and
    /// 16, 18, 997 and 998. Every key must be distinct. The collection initializer calls Add, and a
    /// repeated key throws ArgumentException while the class initializes, after which this and the
    /// other static tables cannot be read. Both 0.8f and whole numbers are passed first, so the
    /// constructor's first parameter accepts a float.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<int, BUFF_KB_DATA> BUFFATTR_KB = new System.Collections.Generic.Dictionary<int, BUFF_KB_DATA>() {
        {0, new BUFF_KB_DATA(2, 10)},
        {1, new BUFF_KB_DATA(1, 10)},
        {2, new BUFF_KB_DATA(2, 10)},
        {3, new BUFF_KB_DATA(4, 50)},
        {4, new BUFF_KB_DATA(10, 20)},
        {5, new BUFF_KB_DATA(10, 20)},
        {6, new BUFF_KB_DATA(5, 10)},
        {7, new BUFF_KB_DATA(5, 10)},
        {SD.TOWN_BUFF_ARMY_EXP, new BUFF_KB_DATA(1, 10)},
        {SD.TOWN_BUFF_CAST, new BUFF_KB_DATA(1, 10)},
        {SD.TOWN_BUFF_VIP, new BUFF_KB_DATA(0.8f, 10)},
        {SD.SYSTEM_BROADCAST_INNER_CUP_START, new BUFF_KB_DATA(0.8f, 10)},
        {SD.SYSTEM_BROADCAST_INNER_CUP_FINISH, new BUFF_KB_DATA(0.8f, 10)},
        {SD.SYSTEM_BROADCAST_INNER_CUP_WIN, new BUFF_KB_DATA(1f, 10)},
        {16, new BUFF_KB_DATA(1, 10)},
        {998, new BUFF_KB_DATA(1, 10)},
        {997, new BUFF_KB_DATA(1, 10)},
        {18, new BUFF_KB_DATA(0.2f, 0)},
    };
    #region 四方格Quest状态表

    //    0new		1doing	2complete	3done
    //完 0			3	2	3
    //未 1(-1?)	1	2	1
    //accept	2	2	2	2
    //done		2	1	1	2
    //get		3	2	3	3

    public enum TaskType
    {
        /// <summary>
        /// Values are assigned from 0 in order, so TASK_LEVEL is 0, TALK 1, TASK_KILL 2 and
        /// TASK_COLLECT 3. default(TaskType) is TASK_LEVEL.
        /// </summary>
        TASK_LEVEL,     // 通关
        TALK,           // 对话
        TASK_KILL,      // 杀怪
        TASK_COLLECT,   // 收集
        /// <summary>
        /// The names from here on add no new values; each aliases one of the four above, so
        /// TaskType_Kill, KILL and TASK_KILL are the same value. ToString cannot tell aliases
        /// apart, and a switch with two aliased case labels does not compile.
        /// </summary>
        ACHIEVE = TASK_LEVEL,
        TaskType_Interaction = TALK,
        KILL = TASK_KILL,
        TaskType_Kill = TASK_KILL,
        ITEM = TASK_COLLECT,
        COLLECT = TASK_COLLECT,
    };
    public enum QuestState
    {
		/// <summary>
		/// Starting at -1 shifts the rest: QUEST_ACCEPT is 0, QUEST_COMPLETE 1 and QUEST_DONE 2.
		/// Because 0 is QUEST_ACCEPT, a zero-initialized field reads as accepted, not as
		/// QUEST_CAN_ACCEPT.
		/// </summary>
		QUEST_CAN_ACCEPT = -1,
		QUEST_ACCEPT,
		QUEST_COMPLETE,
        QUEST_DONE,
        /// <summary>
        /// Four more names for 0. QUEST_ACCEPTED, QUEST_IN_PROGRESS, QUEST_RUN and QUEST_UNCOMPLETE
        /// cannot be told apart from QUEST_ACCEPT at run time.
        /// </summary>
        QUEST_ACCEPTED = QUEST_ACCEPT,
        QUEST_IN_PROGRESS = QUEST_ACCEPT,
        QUEST_RUN = QUEST_ACCEPT,
        QUEST_UNCOMPLETE = QUEST_ACCEPT,
    };

    #endregion


    	/// <summary>
    	/// Lists the twelve GOD_STATE_*_START codes in ascending order. Inner select and cups 16
    	/// down to 1 (4, 6, 8, 10, 12, 14) come first, then outer select and cups (17, 19, 21, 23,
    	/// 25, 27). Every PRODUCE, FINISH and registration state is left out. The array can sit
    	/// above the constants it names because const values are fixed at compile time. Being a
    	/// public array that is not readonly, it can be reassigned or edited by any code.
    	/// </summary>
    	public static int[] GodStartStateList = { SD.GOD_STATE_INNER_SELECT_START, SD.GOD_STATE_INNER_CUP_16_START, SD.GOD_STATE_INNER_CUP_8_START, SD.GOD_STATE_INNER_CUP_4_START,
																SD.GOD_STATE_INNER_CUP_2_START, SD.GOD_STATE_INNER_CUP_1_START,
																SD.GOD_STATE_OUTER_SELECT_START, SD.GOD_STATE_OUTER_CUP_16_START, SD.GOD_STATE_OUTER_CUP_8_START, SD.GOD_STATE_OUTER_CUP_4_START,
																SD.GOD_STATE_OUTER_CUP_2_START, SD.GOD_STATE_OUTER_CUP_1_START };
	
	/// <summary>
	/// Tournament states form one ascending run from 0 to 28, so whether a state is at or past a
	/// stage can be tested with &gt;=. Inner cups alternate PRODUCE then START from 5 to 14, with
	/// START on even values. The outer cups from 18 to 27 have START on odd values, so parity
	/// cannot identify a START state.
	/// </summary>
	public const int GOD_STATE_NOT_START = 0;
	public const int GOD_STATE_REGISTER_CAN_START = 1;
	public const int GOD_STATE_REGISTER_START = 2;
	public const int GOD_STATE_REGISTER_END = 3;
	public const int GOD_STATE_INNER_SELECT_START = 4;
	public const int GOD_STATE_INNER_CUP_16_PRODUCE = 5;
	public const int GOD_STATE_INNER_CUP_16_START = 6;
	public const int GOD_STATE_INNER_CUP_8_PRODUCE = 7;
	public const int GOD_STATE_INNER_CUP_8_START = 8;
	public const int GOD_STATE_INNER_CUP_4_PRODUCE = 9;
	public const int GOD_STATE_INNER_CUP_4_START = 10;
	public const int GOD_STATE_INNER_CUP_2_PRODUCE = 11;
	public const int GOD_STATE_INNER_CUP_2_START = 12;
	public const int GOD_STATE_INNER_CUP_1_PRODUCE = 13;
	public const int GOD_STATE_INNER_CUP_1_START = 14;
	public const int GOD_STATE_INNER_CUP_1_FINISH = 15;
	public const int GOD_STATE_OUTER_SELECT_PRODUCE = 16;
	public const int GOD_STATE_OUTER_SELECT_START = 17;
	public const int GOD_STATE_OUTER_CUP_16_PRODUCE = 18;
	public const int GOD_STATE_OUTER_CUP_16_START = 19;
	public const int GOD_STATE_OUTER_CUP_8_PRODUCE = 20;
	public const int GOD_STATE_OUTER_CUP_8_START = 21;
	public const int GOD_STATE_OUTER_CUP_4_PRODUCE = 22;
	public const int GOD_STATE_OUTER_CUP_4_START = 23;
	public const int GOD_STATE_OUTER_CUP_2_PRODUCE = 24;
	public const int GOD_STATE_OUTER_CUP_2_START = 25;
	public const int GOD_STATE_OUTER_CUP_1_PRODUCE = 26;
	public const int GOD_STATE_OUTER_CUP_1_START = 27;
	public const int GOD_STATE_OUTER_CUP_1_FINISH = 28;

	public const int GOD_INFO_TYPE_BASE = 1;
	public const int GOD_INFO_TYPE_OWN_INNER = 2;
	public const int GOD_INFO_TYPE_OWN_OUTER = 3;
	public const int GOD_INFO_TYPE_INNER_CUP_FIRST = 4;
	public const int GOD_INFO_TYPE_INNER_CUP_SECOND = 5;
	public const int GOD_INFO_TYPE_OUTER_CUP_FIRST = 6;
	public const int GOD_INFO_TYPE_OUTER_CUP_SECOND = 7;
	
	public const int TOP_UP_TIME = 2;
	
	public const int Star_Group_Num = 10;
	public const int Star_Attr_Gold = 3;

	public const int DUAL_ELO_PER_MATCH = 100;
	
	/// <summary>
	/// True only when value is strictly above 1e-07f. Zero, negatives, tiny positives such as
	/// 5e-08f and NaN all return false; NaN fails because every comparison with NaN is false.
	/// </summary>
	public static bool checkFloatValid(float value)
    {
		return value > 1e-07f;
	}

	/// <summary>
	/// Converts through ToFloat and then applies the same 1e-07f threshold as the float overload.
	/// </summary>
	public static bool checkFloatValid(TFloat tvalue)
    {
		float value = tvalue.ToFloat();
		return value > 1e-07f;
	}

	/// <summary>
	/// Mirrors the TFloat overload for TTFloat values. The threshold is written out again in each
	/// of the three overloads, so a change to it must be made in all of them.
	/// </summary>
	public static bool checkFloatValid(TTFloat tvalue)
    {
		float value = tvalue.ToFloat();
		return value > 1e-07f;
	}


    /// <summary>
    /// Reads an int as thousandths: 1500 gives 1.5f and -250 gives -0.25f. The int is converted to
    /// float for the product, so magnitudes above 2^24 lose precision.
    /// </summary>
    public static float TFloat(int value)
    {
        return value * 0.001f;
    }

    /// <summary>
    /// Applies the same thousandths scale to the v field of a t_float: a v of 2000 gives 2.0f.
    /// </summary>
    public static float TFloat(t_float t)
    {
        return t.v * 0.001f;
    }

    /// <summary>
    /// Both bounds are exclusive: 30001 to 39999 count as NPC ids, while 30000 and 40000 do not.
    /// </summary>
    public static bool IsNPC( int id ){
        return id > 30000 && id < 40000;
    }
}
