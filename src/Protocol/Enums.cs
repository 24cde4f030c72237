/*
 * Declares the integer codes the client shares with its tables, UI pages and server messages:
 * attribute kinds, item kinds and bag pages, UI feature locks, lessons, NPC functions, talents,
 * daily record ids, pet attributes, login results, fail tip ids and GUI text keys. Several enums
 * list their real values first and then aliases that reuse them, so more than one name can stand
 * for one number, and code written against any of those names reaches the same entry. A few
 * members take their value from constants declared elsewhere. Those constants must be compile-time
 * constants for the enums to build.
 */
namespace ixtador
{
    /// <summary>
    /// Enums holds no state and serves only as a container, so the nested types are written as
    /// Enums.AttrType, Enums.ItemType and so on.
    /// </summary>
    public class Enums
    {
        // Values are the keys of MWGUIStringUtility.DES_OF_TYPE / GetValueOfType and SD.BUFFATTR_KB.
        public enum AttrType
        {
            /// <summary>
            /// INVALID is -1, which lies below every other member, so it can mark a missing
            /// attribute without colliding with a real key.
            /// </summary>
            INVALID = -1,
            STR = 0,
            DEX = 1,
            INT = 2,
            HP = 3,
            PATK = 4,
            MATK = 5,
            PDEF = 6,
            MDEF = 7,
            HIT = 8,
            CRI = 9,
            PAR = 10,
            DOD = 11,
            RES = 12,
            PEN = 13,
            CRIX = 14,
            PARX = 15,
            Speed = 16,
            /// <summary>
            /// Value 17 is skipped, as are 30, 31 and 33 to 39. Casting such an int gives an
            /// unnamed value: Enum.IsDefined returns false for it and ToString prints the bare
            /// number.
            /// </summary>
            DAMREVISE = 18,
            DAMANTI = 19,
            /// <summary>
            /// STRp through MDEFp sit exactly 20 above their base members. For example, STR 0 gives
            /// STRp 20, HP 3 gives HPp 23 and MDEF 7 gives MDEFp 27.
            /// </summary>
            STRp = 20,
            DEXp = 21,
            INTp = 22,
            HPp = 23,
            PATKp = 24,
            MATKp = 25,
            PDEFp = 26,
            MDEFp = 27,
            MP = 28,
            POW = 29,
            BLOOD = 32,
            PATKT = 40,
            MATKT = 41,
            HITT = 42,
            CRIT = 43,
            PENT = 44,
            SPEEDT = 45,
            /// <summary>
            /// HITBUFF to PENBUFF follow HIT to PEN in the same order, each 42 higher. For example,
            /// HIT 8 gives HITBUFF 50 and PEN 13 gives PENBUFF 55.
            /// </summary>
            HITBUFF = 50,
            CRIBUFF = 51,
            PARBUFF = 52,
            DODBUFF = 53,
            RESBUFF = 54,
            PENBUFF = 55,
            CritResistStar = 60,
            ParryResistStar = 61,
            CritDmgStar = 62,
            ParryReboundStar = 63,
            CritRateReduceStar = 64,
            ParryRateReduceStar = 65,
            CritRatePet = 70,
            CritBurstPet = 71,
            ParryRatePet = 72,
            ParryBurstPet = 73,
            MADPet = 74,
            PADPet = 75,
            /// <summary>
            /// 997 and 998 stand apart from the packed ranges, all of which lie below 80.
            /// </summary>
            HEALBUFFVALUE = 997,
            DAMAGEBUFFVALUE = 998,

            /// <summary>
            /// The aliases from here on add no new values. Because each equals an earlier member, a
            /// switch cannot have case labels for both an alias and its target, and ToString on
            /// such a value may print either name. ASPD and BAS_SPEED both resolve to Speed, 16.
            /// </summary>
            ATK = PATK,
            DEF = PDEF,
            ASPD = Speed,
            BAS_STR = STR,
            BAS_DEX = DEX,
            BAS_INT = INT,
            BAS_SPEED = Speed,
            COM_MAXHP = HP,
            COM_PATK = PATK,
            COM_MATK = MATK,
            COM_PDEF = PDEF,
            COM_MDEF = MDEF,
            COM_HIT = HIT,
            COM_CRI = CRI,
            COM_PAR = PAR,
            COM_DOD = DOD,
            COM_RES = RES,
            COM_PEN = PEN,
            COM_CRIX = CRIX,
            COM_PARX = PARX,
            COM_DAMREVISE = DAMREVISE,
            COM_DAMANTI = DAMANTI,
            COM_STRP = STRp,
            COM_DEXP = DEXp,
            COM_INTP = INTp,
            COM_MAXHPP = HPp,
            COM_PATKP = PATKp,
            COM_MATKP = MATKp,
            COM_BLOOD = BLOOD,
            COM_PATKT = PATKT,
            COM_MATKT = MATKT,
            COM_HITT = HITT,
            COM_CRIT = CRIT,
            COM_PENT = PENT,
            COM_SPEEDT = SPEEDT,
        }

        // Item kind of the item table. IT_EQUIP and IT_STONE index PlayerPropertyMain.m_classifyBags
        // (ItemSlotInfo.GetClassifyType: 3 = equipment page, 7 = the same page in the extra bag).
        public enum ItemType
        {
            EQUIP = 0,
            ItemType_Material = 1,
            ItemType_Consum = 2,
            ItemType_Special = 3,
            ItemType_Specail1 = 4,
            ItemType_Specail3 = 5,
            NORMAL_CONSUME = 6,
            GEM = 7,
            ADD_Gem = 8,
            EQUIP_FRAGMENTS = 9,
            IT_Pet = 10,
            e_item_title = 11,

            /// <summary>
            /// The names from here on are aliases of the kinds 0 to 11 above. Several of them share
            /// one value: IT_Life, CONSUMABLE and e_item_medicine are all 2.
            /// </summary>
            IT_Wear = EQUIP,
            e_item_equipment = EQUIP,
            IT_Material = ItemType_Material,
            e_item_normal = ItemType_Material,
            CONSUMABLE = ItemType_Consum,
            IT_Life = ItemType_Consum,
            e_item_medicine = ItemType_Consum,
            e_item_scroll = EQUIP_FRAGMENTS,
            TREASURE = ItemType_Specail1,
            IT_Gift = ItemType_Specail1,
            e_item_pre_mission = ItemType_Specail1,     // the bag page's kind with a use button: the treasure box is opened by it
            IT_DuihuanQuan = ItemType_Specail3,
            /// <summary>
            /// IT_EQUIP and IT_STONE are plain literals rather than aliases, yet 3 equals
            /// ItemType_Special and 7 equals GEM. As a result, ItemType.IT_EQUIP ==
            /// ItemType.ItemType_Special is true, and the two cannot be told apart once stored.
            /// </summary>
            IT_EQUIP = 3,
            IT_STONE = 7,
        }

        // Bag pages; values are ItemSlotInfo.GetClassifyType() of the main bag.
        public enum BagClassifyType
        {
            Scroll = 0,
            Collect = 1,
            Cost = 2,
            /// <summary>
            /// Equip is 3, the same number as ItemType.IT_EQUIP.
            /// </summary>
            Equip = 3,
        }

        public enum UILockType
        {
            /// <summary>
            /// Members 0 to 31 and 40 to 59 are contiguous, while 32 to 39 have no name. An int in
            /// that gap casts to an unnamed value.
            /// </summary>
            Enhance = 0,
            PVP = 1,
            AutoBattle = 2,
            WAIHUAN = 3,
            ZHUANJIU = 4,
            SHIDE = 5,
            DIANHUA = 6,
            UNLOCK_TITLE = 7,
            CASTLE_RELEATED = 8,
            UI_SOCIAL = 9,
            UI_ADVENTURE_MAP = 10,
            HuanShen = 11,
            UI_COLISEUM = 12,
            UI_ATHLETICS = 13,
            UI_STONE_HOLE = 14,
            UI_DAILY_REWARD = 15,
            UI_MONEY_TREE = 16,
            UI_POWER_BUY = 17,
            UI_INSTANCE_RANK = 18,
            UI_GUARD = 19,
            UI_STAR = 20,
            UI_DUEL = 21,
            com_pet = 22,
            com_skill_puton = 23,
            FUNC_XLEVEL_Rest = 24,
            UILockType_InnerTrain = 25,
            UILockType_DrugStore = 26,
            UILockType_Foster = 27,
            UILockType_Skill = 28,
            UILockType_Talent = 29,
            UILockType_StoneBag = 30,
            UILockType_SignIn = 31,
            SkillPlate = 40,
            UI_JINGJJC = 41,
            UI_ARENAFIGHT = 42,
            UI_ELITEDUNGEON_1 = 43,
            UI_VISS = 44,
            UI_TOWER = 45,
            UI_TREASURE = 46,
            UI_ARMY_INFO_ROOT = 47,
            UILockType_DailyTask = 48,
            UILockType_DailyActivity = 49,
            UILockType_ArmyActivity = 50,
            UILockType_DiscountShop = 51,
            UILockType_AssistantButton = 52,
            FUNC_XLEVEL_BOSS = 53,
            FUNC_YUNYIN_HUODONG_DUORENFUBEN = 54,
            FUNC_YUNYIN_HUODONG_COSTUMEBALL = 55,
            FUNC_XLEVEL_ARMY = 56,
            FUNC_YUNYIN_HUODONG_XSZHEKOU = 57,
            Achievement = 58,
            IMPROVE = 59,

            UILOCK_CLOLISEUM = UI_COLISEUM,
            Pet = com_pet,
            UILockType_Pet = com_pet,
            Skill = UILockType_Skill,
            TalentTree = UILockType_Talent,
            Baoshi = UI_STONE_HOLE,
            // the battle fail page's ways to grow stronger, as MWGUIStringUtility.GetBattleFailDesByType names them
            RIGIST = UILockType_InnerTrain,
            USE_DROP = UILockType_DrugStore,
            GROW = UILockType_Foster,
            /// <summary>
            /// ARM_LVELUP resolves through UILockType_Pet to com_pet, which is 22. Unlike its
            /// neighbours, it therefore falls outside the 25 to 31 run that the other fail page
            /// aliases map to.
            /// </summary>
            ARM_LVELUP = UILockType_Pet,
            MONSTER_SKILLUP = UILockType_Skill,
            CHANGE_EQUIP = UILockType_Talent,
            HOLE_EQUIP = UILockType_StoneBag,
            COMPOUND = UILockType_SignIn,
        }

        // LessonManager.StartLesson builds the class name "Lesson_" + name after "LESSON_",
        // so each LESSON_ name is declared before its short alias.
        public enum LessonType
        {
            LESSON_QIANGHUA = 0,
            LESSON_JINENG = 1,
            LESSON_KEYIN = 2,
            LESSON_PEIYANG = 3,
            LESSON_HUANSHEN = 4,
            LESSON_LIBAO = 5,
            LESSON_MOYAO = 6,
            LESSON_TIANFU = 7,
            LESSON_BAOSHI = 8,
            /// <summary>
            /// LESSON_XUNLU is 500, far from the run 0 to 8, so code that counts up from 0 to 8
            /// does not reach it.
            /// </summary>
            LESSON_XUNLU = 500,

            /// <summary>
            /// Short aliases exist only for the first five lessons. QIANGHUA and UI_Enhance both
            /// equal 0.
            /// </summary>
            QIANGHUA = LESSON_QIANGHUA,
            UI_Enhance = LESSON_QIANGHUA,
            JINENG = LESSON_JINENG,
            KEYIN = LESSON_KEYIN,
            PEIYANG = LESSON_PEIYANG,
            HUANSHEN = LESSON_HUANSHEN,
        }

        public enum NPCFuncType
        {
            NFT_UNDEFINED = 0,
            NFT_SANCTION = 1,
            NFT_SHOP = 2,
            NFT_FORGE = 3,
            NFT_MILITARYRANK = 4,
            NFT_SKILL = 5,
            NFT_SECRETSHOP = 6,
            NFT_STORAGE = 7,
            NFT_CASH_SHOP = 8,

            none = NFT_UNDEFINED,
            /// <summary>
            /// hire, Market and NPC_FUNC_TYPE_EXCHANGE all equal NFT_SANCTION, which is 1, so a
            /// received 1 answers to all three names.
            /// </summary>
            hire = NFT_SANCTION,
            Market = NFT_SANCTION,
            NPC_FUNC_TYPE_EXCHANGE = NFT_SANCTION,
            shop = NFT_SHOP,
            zhuangbeiShop = NFT_FORGE,
            exchange = NFT_MILITARYRANK,
            skill = NFT_SKILL,
            NPC_FUNC_TYPE_SKILL_UPGRADE = NFT_SKILL,
            secretshop = NFT_SECRETSHOP,
            NPC_FUNC_TYPE_MIDUAN = NFT_SECRETSHOP,
            jbpmqSongQu = NFT_STORAGE,
            compressTime = NFT_CASH_SHOP,
        }

        // m_useTalents[0], [1], [2] count T1, T2, T3 (UI_Tab_Talent: attack, defense, general).
        public enum TalentType
        {
            /// <summary>
            /// The values 0 to 2 line up with the three slots named in the comment above, so their
            /// order matters.
            /// </summary>
            ATTACK_TALENT = 0,
            DEFENSE_TALENT = 1,
            GENERAL_TALENT = 2,

            T1 = ATTACK_TALENT,
            T2 = DEFENSE_TALENT,
            T3 = GENERAL_TALENT,
        }

        public enum TitleType
        {
            /// <summary>
            /// NONE is the only named value. A cast of any other number gives an unnamed TitleType.
            /// </summary>
            NONE = 0,
        }

        // Ids of DailyItem (S2C_Get_Daily_Info); those SD names (DAILY_*, 1000..1033, 2002..2005) as SD numbers them (the
        // arena's day reward 1000, the stamina reward 1024), the others apart from them
        public enum DailyEnum
        {
            /// <summary>
            /// Members are not listed in numeric order, and each value appears only once. The ids
            /// group by thousands: the 1000s, then 3001 to 3004, 4001 to 4004 and 5001 to 5010.
            /// </summary>
            PVP_DAY_REWARD = 1000,
            HALL_REAWARD = 1034,
            CITY4_STEP = 1039,
            ONLINE_7_DAY = 1040,
            OPEN_12_HP = 1024,
            FOLD_RESOURCE = 1035,
            LOGIN_REWARD = 1008,
            NEWBIE_AWARD = 1009,
            ONLINE_AWARD = 1010,
            MILITARY_EXP = 1017,
            MILITARY_DONTATE = 1041,
            ARMY_FIGHT_INVITATION = 1019,
            SIGN_REWARD = 1020,
            SIGN_REPEAT = 1021,
            ACH_ZHANGHAO = 1036,
            XIANSHI_DISCOUNT = 1037,
            ARMY_SCIENCE = 1038,
            INVEST_1 = 3001,
            INVEST_2 = 3002,
            INVEST_3 = 3003,
            INVEST_4 = 3004,
            ACT_AWARD_1 = 4001,
            ACT_AWARD_2 = 4002,
            ACT_AWARD_3 = 4003,
            ACT_AWARD_4 = 4004,
            OPEN_FUND = 5001,
            OPEN_EQUIP = 5002,
            OPEN_SHIELD = 5003,
            OPEN_MONEY_PARTY = 5004,
            OPEN_SPIRIT = 5005,
            OPEN_ZHANLING = 5006,
            OPEN_XIANSHILIBAO = 5007,
            OPEN_GOTO_OUTSIDE = 5008,
            OPEN_WIND = 5009,
            OPEN_GUWU = 5010,
        }

        public enum DailyType
        {
            /// <summary>
            /// DAILY_POWER is 1006, which falls inside the 1000s range of DailyEnum, yet it is not
            /// declared there.
            /// </summary>
            DAILY_POWER = 1006,
        }

        public enum Daily
        {
            /// <summary>
            /// Enum initializers must be constant, so SD.DAILY_ELITE_RESET_COUNT has to be a
            /// compile-time integral constant, and this member changes whenever that constant does.
            /// </summary>
            DAILY_RESETELITE = SD.DAILY_ELITE_RESET_COUNT,
        }

        public enum eDailyID
        {
            // arena challenges (UI_Help reads 1001 for them)
            DAILY_ID_PVP = 1001,
        }

        // DES_OF_TYPE keys of the pet attributes (PetAttrPrefab).
        public enum EntityAttributeType
        {
            /// <summary>
            /// The first five values equal AttrType PATK, MATK, HIT, CRI and PEN, and 40 to 45
            /// equal PATKT to SPEEDT, so one set of DES_OF_TYPE keys serves both enums.
            /// PET_SUDU_JIXI is 999 and has no AttrType counterpart.
            /// </summary>
            PET_GONGGJIJI = 4,
            PET_MOFAGONGJIJI = 5,
            PET_MINGZHONG_JIJI = 8,
            PET_BAOJI_JIJI = 9,
            PET_POJI_JIXI = 13,
            PET_WUMOGONGJI_ZIZHI = 40,
            PET_MOGONGJI_ZIZHI = 41,
            PET_MINGZHONG_ZIZHI = 42,
            PET_BAOJI_ZIZHI = 43,
            PET_POJI_ZIZHI = 44,
            PET_SUDU_ZIZHI = 45,
            PET_SUDU_JIXI = 999,
        }

        // Negative results of the login return (1 and 2 are success).
        public enum LoginErrorCode
        {
            /// <summary>
            /// Both values come from constants elsewhere and follow them. The enum names only these
            /// two error results.
            /// </summary>
            SERVER_FULL_REQUEST_ENQUEUE = SD.AccountServerFullFail,
            USER_IS_FROZEN = SD.AccountBeFreezed,
        }

        public enum TownID
        {
            eliteTown = SD.ELITE_START_TOWN_ID,
        }
    }
}

namespace SE
{
    // Where a fail tip was raised; ERR_n is n.
    public enum DES
    {
        /// <summary>
        /// The numbers 15 to 20, 23 to 29, 42, 46, 47 and 49 have no name. Casting one of them
        /// gives an unnamed DES that ToString prints as digits.
        /// </summary>
        ERR_0 = 0,
        ERR_1 = 1,
        ERR_2 = 2,
        ERR_3 = 3,
        ERR_4 = 4,
        ERR_5 = 5,
        ERR_6 = 6,
        ERR_7 = 7,
        ERR_8 = 8,
        ERR_9 = 9,
        ERR_10 = 10,
        ERR_11 = 11,
        ERR_12 = 12,
        ERR_13 = 13,
        ERR_14 = 14,
        ERR_21 = 21,
        ERR_22 = 22,
        ERR_30 = 30,
        ERR_31 = 31,
        ERR_32 = 32,
        ERR_33 = 33,
        ERR_34 = 34,
        ERR_35 = 35,
        ERR_36 = 36,
        ERR_37 = 37,
        ERR_38 = 38,
        ERR_39 = 39,
        ERR_40 = 40,
        ERR_41 = 41,
        ERR_43 = 43,
        ERR_44 = 44,
        ERR_45 = 45,
        ERR_48 = 48,
        ERR_50 = 50,
        ERR_51 = 51,
        ERR_52 = 52,
        ERR_53 = 53,
        ERR_54 = 54,
        ERR_55 = 55,
        ERR_56 = 56,
        ERR_57 = 57,
        ERR_58 = 58,
        ERR_59 = 59,
        ERR_60 = 60,
        ERR_61 = 61,
        ERR_62 = 62,
        ERR_63 = 63,
    }

    // Fail tip ids (FailTipConfig) of errors the client finds itself; passed where an int id is taken.
    public static class ERROR_CODE
    {
        /// <summary>
        /// Const values are copied into every assembly that reads them at compile time, so changing
        /// one means rebuilding its users. The two ids are adjacent negatives, -1203 and -1202.
        /// </summary>
        public const int _ERR_HUMAN_SKILL_LEVEL_MAX = -1203;      // -1201 is the name taken (BuildCharMobile)
        public const int _ERR_HUMAN_HONOR_NOT_ENOUGH = -1202;
    }
}

// Keys of MWGUIStringUtility.DES_OF_TYPE for the player and pet pages (PlayerInfo, RecruitPetMessPrefab).
public enum GUIText
{
    /// <summary>
    /// The values reuse AttrType numbers. LILIANG to MOFAGJ equal STR to MATK (0 to 5). WULIGJ_T
    /// and MOFAGJ_T equal PATKp and MATKp (24 and 25). WULILEN and MOFALEN equal PATKT and MATKT
    /// (40 and 41). Being in the global namespace, the enum is used without a using directive.
    /// </summary>
    LILIANG = 0,
    MINJIE = 1,
    ZHILI = 2,
    MAXHP_T = 3,
    WULIGJ = 4,
    MOFAGJ = 5,
    WULIGJ_T = 24,
    MOFAGJ_T = 25,
    WULILEN = 40,
    MOFALEN = 41,
}
