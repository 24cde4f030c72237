// Client-to-server request messages (built by the Packet.Build* methods).
using System.Collections.Generic;
using ProtoBuf;

namespace ixtador
{
    /// <summary>
    /// Every message in this file puts sessionID at field 1 and its own fields from 2 up;
    /// protobuf-net writes each field under its ProtoMember number, so those numbers, not the names
    /// or the order of declaration, must agree with what the receiver reads, and changing a number
    /// changes the bytes sent.
    /// </summary>
    [ProtoContract]
    public class C2S_AcceptFoster : ProtoMessage
    {
        /// <summary>
        /// An int field goes as a varint; a 0 is not written under protobuf-net's default handling
        /// of zero, and a reader takes a missing int as 0, so a zero sessionID and an absent one
        /// read the same.
        /// </summary>
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int attrDex;
        [ProtoMember(3)]
        public int attrInt;
        /// <summary>
        /// attrDex, attrInt and attrStr go under 2, 3 and 4; a negative int32 is sign-extended to
        /// 64 bits as a varint and takes ten bytes, so -1 costs ten bytes where 1 costs one.
        /// </summary>
        [ProtoMember(4)]
        public int attrStr;
    }

    [ProtoContract]
    public class C2S_AcceptPetFoster : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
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
        /// <summary>
        /// petID is field 8, after the six attr fields at 2 to 7; a member added here needs a
        /// number not yet used in this class, such as 9.
        /// </summary>
        [ProtoMember(8)]
        public int petID;
    }

    [ProtoContract]
    public class C2S_AcceptQuest : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// npcID is 2 and questID 3 here, while C2S_FinishQuest carries the same two ids the other
        /// way round (questID 2, npcID 3), so code moving values between the two must go by name.
        /// </summary>
        [ProtoMember(2)]
        public int npcID;
        [ProtoMember(3)]
        public int questID;
    }

    [ProtoContract]
    public class C2S_AcceptSign : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int equipIndex;
        /// <summary>
        /// C2S_AcceptWash repeats these three fields under the same numbers and adds slot at 4;
        /// since a zero slot is not written, an AcceptWash with slot 0 has the same bytes as an
        /// AcceptSign with equal values.
        /// </summary>
        [ProtoMember(3)]
        public int index;
    }

    [ProtoContract]
    public class C2S_AcceptWash : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int equipIndex;
        [ProtoMember(3)]
        public int index;
        [ProtoMember(4)]
        public int slot;
    }

    [ProtoContract]
    public class C2S_Adventure : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int mapID;
        [ProtoMember(3)]
        public int blockID;
        [ProtoMember(4)]
        public int petID;
    }

    [ProtoContract]
    public class C2S_AdventureCoolDown : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// mapID is field 2 here, as in C2S_Adventure and C2S_AdventureUpgrade.
        /// </summary>
        [ProtoMember(2)]
        public int mapID;
    }

    [ProtoContract]
    public class C2S_AdventureUpgrade : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int mapID;
        /// <summary>
        /// A bool goes as a varint, 1 for true; false, like a zero int, is not written, so with
        /// isToMax false at most sessionID and mapID reach the wire.
        /// </summary>
        [ProtoMember(3)]
        public bool isToMax;
    }

    [ProtoContract]
    public class C2S_AdventureVIPMap : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// An enum field goes as its integer value, so the number of the AdventureType member, not
        /// its name, decides what the receiver reads; renumbering a member changes what is sent for
        /// the same name.
        /// </summary>
        [ProtoMember(2)]
        public AdventureType type;
    }

    [ProtoContract]
    public class C2S_ArmyAcceptJoin : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int uid;
    }

    [ProtoContract]
    public class C2S_ArmyBossSetDay : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int day;
    }

    [ProtoContract]
    public class C2S_ArmyCreate : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// A string goes as its UTF-8 bytes with the byte count in front, and a null one is not
        /// written; a name of three characters of three UTF-8 bytes each takes 9 bytes plus one for
        /// the length.
        /// </summary>
        [ProtoMember(2)]
        public string name;
    }

    [ProtoContract]
    public class C2S_ArmyDetail : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int qq;
        /// <summary>
        /// board and des are strings at 3 and 4, after qq, an int at 2; each is written only when
        /// it is not null.
        /// </summary>
        [ProtoMember(3)]
        public string board;
        [ProtoMember(4)]
        public string des;
    }

    [ProtoContract]
    public class C2S_ArmyGiveReward : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int itemID;
        [ProtoMember(3)]
        public int uid;
    }

    [ProtoContract]
    public class C2S_ArmyIgnoreJoin : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// armyID comes before uid here, so uid is field 3, while C2S_ArmyAcceptJoin and
        /// C2S_ArmyKick send uid as field 2.
        /// </summary>
        [ProtoMember(2)]
        public int armyID;
        [ProtoMember(3)]
        public int uid;
    }

    [ProtoContract]
    public class C2S_ArmyJoin : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int armyID;
        /// <summary>
        /// With bJoin false the flag is not written, and the message holds at most sessionID and
        /// armyID.
        /// </summary>
        [ProtoMember(3)]
        public bool bJoin;
    }

    [ProtoContract]
    public class C2S_ArmyKick : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int uid;
    }

    [ProtoContract]
    public class C2S_ArmySearch : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// bArmy at 2 and name at 3; with bArmy false and name null, only sessionID is written.
        /// </summary>
        [ProtoMember(2)]
        public bool bArmy;
        [ProtoMember(3)]
        public string name;
    }

    [ProtoContract]
    public class C2S_ArmySetVice : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int uid;
        [ProtoMember(3)]
        public bool bVice;
    }

    /// <summary>
    /// C2S_BlankInfo, C2S_FinishScene, C2S_GetCanRecruitInfo, C2S_GetQuestList, C2S_HeartBeat and
    /// C2S_Null each hold only sessionID, so for one session their bytes are identical; the body
    /// alone cannot tell these six apart.
    /// </summary>
    [ProtoContract]
    public class C2S_BlankInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
    }

    [ProtoContract]
    public class C2S_BossRevive : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int bossSceneID;
        [ProtoMember(3)]
        public bool special;
    }

    [ProtoContract]
    public class C2S_BroadCast : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int id;
        [ProtoMember(3)]
        public string msg;
        [ProtoMember(4)]
        public int repeatTime;
        [ProtoMember(5)]
        public int startTime;
        /// <summary>
        /// repeatTime, startTime and duration are int32, so each must fit in a signed 32-bit
        /// number; they go as fields 4, 5 and 6 after id and msg.
        /// </summary>
        [ProtoMember(6)]
        public int duration;
    }

    [ProtoContract]
    public class C2S_BuySkill : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int skillID;
    }

    [ProtoContract]
    public class C2S_BuyStone : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int stoneID;
    }

    [ProtoContract]
    public class C2S_ChangeEquip : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// putOn comes first at 2; when it is false it is not written, and a slot of 0 is not
        /// written either, so putOn false with equipSlot 0 and bagSlot 3 sends sessionID and
        /// bagSlot alone.
        /// </summary>
        [ProtoMember(2)]
        public bool putOn;
        [ProtoMember(3)]
        public int equipSlot;
        [ProtoMember(4)]
        public int bagSlot;
    }

    [ProtoContract]
    public class C2S_Chat : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// type is a ChatType enum and goes as its member's number; submitType, by contrast, is a
        /// plain int at 5.
        /// </summary>
        [ProtoMember(2)]
        public ChatType type;
        [ProtoMember(3)]
        public int id;
        [ProtoMember(4)]
        public string msg;
        [ProtoMember(5)]
        public int submitType;
    }

    [ProtoContract]
    public class C2S_ClearEnhanceCoolDown : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int enhanceID;
    }

    [ProtoContract]
    public class C2S_CreateCharacter : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// job goes as the number of its JobType member and username as UTF-8 bytes; a null
        /// username is not written.
        /// </summary>
        [ProtoMember(2)]
        public JobType job;
        [ProtoMember(3)]
        public string username;
    }

    [ProtoContract]
    public class C2S_DailyEnterBossBattle : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int bossSceneID;
    }

    [ProtoContract]
    public class C2S_DigStone : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int holeLevel;
    }

    [ProtoContract]
    public class C2S_DropItem : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// pos is field 2 here as in C2S_MergeItem and C2S_UseItem; C2S_SwapItem sends two
        /// positions, pos1 at 2 and pos2 at 3.
        /// </summary>
        [ProtoMember(2)]
        public int pos;
    }

    [ProtoContract]
    public class C2S_DropQuest : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int questID;
    }

    [ProtoContract]
    public class C2S_DualBattle : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int uid;
    }

    [ProtoContract]
    public class C2S_DualChallnageDown : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int grade;
    }

    [ProtoContract]
    public class C2S_EatStone : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int eaterSlot;
        [ProtoMember(3)]
        public int targetSlot;
        [ProtoMember(4)]
        public int eaterIndex;
        /// <summary>
        /// The numbers follow the declaration order, both slots before both indexes, so the eater's
        /// pair is 2 and 4 and the target's pair 3 and 5.
        /// </summary>
        [ProtoMember(5)]
        public int targetIndex;
    }

    [ProtoContract]
    public class C2S_EnhanceEquip : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int index;
        [ProtoMember(3)]
        public bool bIgnoreCooldown;
    }

    [ProtoContract]
    public class C2S_EnhanceSkill : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int skillID;
    }

    [ProtoContract]
    public class C2S_EnterArmyActivity : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int actType;
        [ProtoMember(3)]
        public int var1;
    }

    [ProtoContract]
    public class C2S_EnterArmyScene : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int step;
    }

    [ProtoContract]
    public class C2S_EnterBossScene : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// bArmyBoss is 2 and sceneID 3, while C2S_DailyEnterBossBattle and C2S_BossRevive send
        /// their scene as bossSceneID at 2.
        /// </summary>
        [ProtoMember(2)]
        public bool bArmyBoss;
        [ProtoMember(3)]
        public int sceneID;
    }

    [ProtoContract]
    public class C2S_ExchangeTicket : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// ticket is the only field after sessionID; a null ticket is not written, leaving a
        /// message with the same bytes as those that hold sessionID alone.
        /// </summary>
        [ProtoMember(2)]
        public string ticket;
    }

    [ProtoContract]
    public class C2S_ExtendBag : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int extendPos;
    }

    [ProtoContract]
    public class C2S_ExtendStoneBag : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int slot;
    }

    [ProtoContract]
    public class C2S_FinishQuest : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int questID;
        [ProtoMember(3)]
        public int npcID;
    }

    [ProtoContract]
    public class C2S_FinishScene : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
    }

    [ProtoContract]
    public class C2S_GMAddWallet : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// type is the nested AttrType below, written as its member's number at field 2, before num
        /// at 3.
        /// </summary>
        [ProtoMember(2)]
        public AttrType type;
        [ProtoMember(3)]
        public int num;

        /// <summary>
        /// The numbers are what go on the wire: DIAMOND is sent as 4 and STAR as 5, while MONEY,
        /// being 0, is not written at all and a reader takes the missing field as MONEY.
        /// </summary>
        public enum AttrType
        {
            MONEY = 0,
            RMB = 1,
            HONOR = 2,
            FAME = 3,
            DIAMOND = 4,
            STAR = 5
        }
    }

    [ProtoContract]
    public class C2S_GM_AddItem : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// The list starts empty so callers can Add at once; each element goes as its own field-2
        /// entry in list order, and an empty list writes nothing.
        /// </summary>
        [ProtoMember(2)]
        public List<Item> items = new List<Item>();
    }

    [ProtoContract]
    public class C2S_GM_CompleteQuest : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int questID;
    }

    [ProtoContract]
    public class C2S_GM_DynamicVar : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// cmd is a string at 2 and var1 to var4 are ints at 3 to 6; any var left at 0 is not
        /// written.
        /// </summary>
        [ProtoMember(2)]
        public string cmd;
        [ProtoMember(3)]
        public int var1;
        [ProtoMember(4)]
        public int var2;
        [ProtoMember(5)]
        public int var3;
        [ProtoMember(6)]
        public int var4;
    }

    [ProtoContract]
    public class C2S_GM_ResetQuest : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int questID;
    }

    [ProtoContract]
    public class C2S_GM_SetTarget : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public string targetName;
    }

    [ProtoContract]
    public class C2S_GM_SetUids : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// Without IsPacked on the member, protobuf-net writes each uid as its own field-2 varint,
        /// so three uids make three tagged entries, read back in the same order.
        /// </summary>
        [ProtoMember(2)]
        public List<int> uids = new List<int>();
    }

    [ProtoContract]
    public class C2S_GM_UnlockSkill : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int skillID;
    }

    [ProtoContract]
    public class C2S_GetArmyList : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int armyID;
        [ProtoMember(3)]
        public int page;
        /// <summary>
        /// type here is a GetArmyType enum at 4, after armyID and page; it goes as its member's
        /// number.
        /// </summary>
        [ProtoMember(4)]
        public GetArmyType type;
    }

    [ProtoContract]
    public class C2S_GetCanRecruitInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
    }

    [ProtoContract]
    public class C2S_GetFoster : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int fosterLevel;
    }

    [ProtoContract]
    public class C2S_GetPetFoster : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int fosterLevel;
        [ProtoMember(3)]
        public int petID;
        /// <summary>
        /// locks is created with the message, so a reader that receives no locks still gets an
        /// empty list rather than null, as protobuf-net adds to the list the constructor made.
        /// </summary>
        [ProtoMember(4)]
        public List<int> locks = new List<int>();
    }

    [ProtoContract]
    public class C2S_GetPlayerDetailInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int uid;
    }

    [ProtoContract]
    public class C2S_GetQuestList : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
    }

    [ProtoContract]
    public class C2S_GetRankTopInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int page;
    }

    [ProtoContract]
    public class C2S_GetShowEquip : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int equipIndex;
    }

    [ProtoContract]
    public class C2S_GiveDiamond : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int targetUid;
        /// <summary>
        /// type here is a plain int, not an enum as in several other messages, so any int32 can be
        /// sent.
        /// </summary>
        [ProtoMember(3)]
        public int type;
    }

    [ProtoContract]
    public class C2S_GodGuess : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int id;
        [ProtoMember(3)]
        public int uid;
        [ProtoMember(4)]
        public int state;
    }

    [ProtoContract]
    public class C2S_GodInfoType : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int infoType;
    }

    [ProtoContract]
    public class C2S_GuardLockItem : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int itemSlot;
    }

    [ProtoContract]
    public class C2S_GuardMerchant : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public bool bToMax;
    }

    [ProtoContract]
    public class C2S_HeartBeat : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
    }

    [ProtoContract]
    public class C2S_LearnTalent : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int talentID;
    }

    [ProtoContract]
    public class C2S_MergeItem : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int pos;
        [ProtoMember(3)]
        public int slot;
        /// <summary>
        /// inEquip is 4 here after pos and slot, while C2S_ShowItem sends inEquip at 2 and slot at
        /// 3, so only slot shares its number between the two.
        /// </summary>
        [ProtoMember(4)]
        public bool inEquip;
    }

    [ProtoContract]
    public class C2S_MoveToScene : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int sceneID;
    }

    [ProtoContract]
    public class C2S_Null : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
    }

    [ProtoContract]
    public class C2S_OpenDialog : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int uid;
    }

    [ProtoContract]
    public class C2S_PetInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int petID;
    }

    [ProtoContract]
    public class C2S_PvpBattle : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int rank;
    }

    [ProtoContract]
    public class C2S_RecruitPet : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int petID;
        /// <summary>
        /// npcID is 3 here as in C2S_SecretShopBuy, after petID at 2, while C2S_AcceptQuest sends
        /// npcID at 2.
        /// </summary>
        [ProtoMember(3)]
        public int npcID;
    }

    [ProtoContract]
    public class C2S_SecretShopBuy : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int itemID;
        [ProtoMember(3)]
        public int npcID;
    }

    [ProtoContract]
    public class C2S_SelectSkill : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int skillID;
    }

    [ProtoContract]
    public class C2S_SellStone : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int equipIndex;
        [ProtoMember(3)]
        public int equipSlot;
    }

    [ProtoContract]
    public class C2S_SetCGID : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int cg_id;
    }

    [ProtoContract]
    public class C2S_SetCostume : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int costumeID;
    }

    [ProtoContract]
    public class C2S_SetLesson : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int id;
        [ProtoMember(3)]
        public int value;
    }

    [ProtoContract]
    public class C2S_SetTitleInfo : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int titleID;
    }

    [ProtoContract]
    public class C2S_ShopBuy : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// npcType is 2 and townID 3 as in C2S_ShopSell, but bagSlot differs: 5 here after itemID,
        /// 4 in C2S_ShopSell.
        /// </summary>
        [ProtoMember(2)]
        public int npcType;
        [ProtoMember(3)]
        public int townID;
        [ProtoMember(4)]
        public int itemID;
        [ProtoMember(5)]
        public int bagSlot;
    }

    [ProtoContract]
    public class C2S_ShopBuyBack : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int index;
    }

    [ProtoContract]
    public class C2S_ShopSell : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int npcType;
        [ProtoMember(3)]
        public int townID;
        [ProtoMember(4)]
        public int bagSlot;
    }

    [ProtoContract]
    public class C2S_ShowItem : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public bool inEquip;
        [ProtoMember(3)]
        public int slot;
    }

    [ProtoContract]
    public class C2S_Sign : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int equipSlot;
        [ProtoMember(3)]
        public bool bUseRmb;
        /// <summary>
        /// lockSlots goes as repeated field-4 varints, one per entry, and writes nothing while
        /// empty.
        /// </summary>
        [ProtoMember(4)]
        public List<int> lockSlots = new List<int>();
    }

    [ProtoContract]
    public class C2S_SocialCmd : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int targetUid;
        /// <summary>
        /// targetUid and targetName are separate fields; a 0 uid or a null name is not written, so
        /// a message may carry either, both or neither.
        /// </summary>
        [ProtoMember(3)]
        public string targetName;
    }

    [ProtoContract]
    public class C2S_SortBag : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int startPos;
    }

    [ProtoContract]
    public class C2S_SpeedUpAutoBattle : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public bool bLong;
    }

    [ProtoContract]
    public class C2S_StarRefresh : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int starID;
        [ProtoMember(3)]
        public int slot;
    }

    [ProtoContract]
    public class C2S_StarUseID : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int id;
    }

    [ProtoContract]
    public class C2S_StartAutoBattle : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public bool bSell;
        [ProtoMember(3)]
        public int count;
        /// <summary>
        /// stageID is 4 here after bSell and count, while C2S_TeamPveCreate sends stageID at 2.
        /// </summary>
        [ProtoMember(4)]
        public int stageID;
    }

    [ProtoContract]
    public class C2S_StartBattle : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int battleID;
    }

    [ProtoContract]
    public class C2S_StoneHoleIndex : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int index;
    }

    [ProtoContract]
    public class C2S_SwapItem : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int pos1;
        [ProtoMember(3)]
        public int pos2;
    }

    [ProtoContract]
    public class C2S_TeamPveCreate : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int stageID;
    }

    [ProtoContract]
    public class C2S_TeamPveEnter : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public bool bEnter;
    }

    [ProtoContract]
    public class C2S_TeamPveJoinRoom : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public bool bEnter;
        /// <summary>
        /// bEnter is 2 as in C2S_TeamPveEnter, with gameID added at 3.
        /// </summary>
        [ProtoMember(3)]
        public int gameID;
    }

    [ProtoContract]
    public class C2S_TeamPveKick : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int kickID;
    }

    [ProtoContract]
    public class C2S_TowerBattle : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public bool bAutoBattle;
    }

    [ProtoContract]
    public class C2S_UpdateSetting : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// settings, like the other lists here, starts empty and goes as one field-2 entry per
        /// element.
        /// </summary>
        [ProtoMember(2)]
        public List<Setting> settings = new List<Setting>();
    }

    [ProtoContract]
    public class C2S_UpgradePetSkill : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int petID;
        [ProtoMember(3)]
        public SkillType skillType;

        /// <summary>
        /// SkillType_Nor is 0, the value of a new message, and is not written; only SkillType_Cri
        /// adds the field, as the varint 1.
        /// </summary>
        public enum SkillType
        {
            SkillType_Nor = 0,
            SkillType_Cri = 1
        }
    }

    [ProtoContract]
    public class C2S_UseDailyType : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int dailyType;
    }

    [ProtoContract]
    public class C2S_UseItem : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int pos;
        /// <summary>
        /// num at 3 follows pos at 2; a num of 0 is not written and reads back as 0.
        /// </summary>
        [ProtoMember(3)]
        public int num;
    }

    [ProtoContract]
    public class C2S_UseRmbDrug : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int drugID;
    }

    [ProtoContract]
    public class C2S_Walk : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        /// <summary>
        /// point is null in a new message and is then not written; a Point made by C2SUtil.C2S from
        /// the world position (1.234, h, 5.678) holds x 123 and y 568, and the height h is not
        /// sent.
        /// </summary>
        [ProtoMember(2)]
        public Point point;
    }

    [ProtoContract]
    public class C2S_Wash : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int equipIndex;
        /// <summary>
        /// C2S_Sign has the same shape for its first three fields (a slot or index at 2, bUseRmb at
        /// 3), but field 4 is the lockSlots list there and the int slot here.
        /// </summary>
        [ProtoMember(3)]
        public bool bUseRmb;
        [ProtoMember(4)]
        public int slot;
    }
}
