// Stand-in for the game's servers: the requests of the growth jobs (see RegisterHandlers in GameServer.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using ixtador;

public partial class Character
{
    public int[] Foster = new int[3];               // trained STR, DEX, INT (FosterType)
    public int[] FosterOffer;                       // the last training's values, until accepted
    public Dictionary<int, int> Drugs = new Dictionary<int, int>();   // drug id -> times taken
    public int Honor;
    public Dictionary<int, int> Skills = new Dictionary<int, int>();  // skill id -> level learned
    public int NorSkill = -1;
    public int SpeSkill = -1;
    public Dictionary<int, int> Talents = new Dictionary<int, int>();   // talent id -> points put in
    public int TalentClears;
    public int Fame;
    public Dictionary<int, GrowthPet> Pets = new Dictionary<int, GrowthPet>();   // the partners recruited (and released)
    public int HoleLevel = 1;                                           // the deepest mine hole open
    public int FreeDigs = World.FREE_DIGS;                             // today's free digs left (daily 1011)
    public Dictionary<int, int> HoleStones = new Dictionary<int, int>();  // place in the mine -> stone id
    public Dictionary<int, ixtador.StoneInfo> Stones = new Dictionary<int, ixtador.StoneInfo>();   // stone index -> stone
    public Dictionary<int, int> StoneBag = new Dictionary<int, int>();    // bag slot -> stone index
    public Dictionary<int, Dictionary<int, int>> StoneEquips = new Dictionary<int, Dictionary<int, int>>();   // equipment index -> slot -> stone index
    public int StoneBagSize = 8;
    public int Clips;
    public int NextStone = 1;
    public int Star;                                                    // guardian coins (守护币)
    public int StarLevel = 1;
    public int StarExp;
    public int StarUsesLeft = 5;                                        // today's guardian trainings (daily 1030)
    public int StarUsesDone;
    public int StarCoolUntil;                                           // unix time
    public Dictionary<int, List<int[]>> StarItems = new Dictionary<int, List<int[]>>();   // star -> (slot, group*10+quality, value)
    public Dictionary<int, int> Titles = new Dictionary<int, int>();    // title -> unix time it expires (0: never)
    public Dictionary<int, int> TitleCounts = new Dictionary<int, int>();   // what a title counts (TitleConfig.var) -> count
    public int TitleID = -1;
    public bool Dancing;                                                // at the costume ball now
    public int CostumeID = -1;
    public int DanceWins = -1;                                          // -1: no costume yet
    public int DanceBestWins;
    public int DanceHp;
    public int DanceRecovers, DanceRecoverDay;                          // the hp refills of that day's ball
}

public partial class World
{
    public const int FREE_DIGS = 3;             // a day's free digs in the mine

    TimeSpan m_clockShift;

    // the world's one clock: the machine's, or (set) running on from the time set
    public DateTime Clock
    {
        get { return DateTime.Now + m_clockShift; }
        set { m_clockShift = value - DateTime.Now; }
    }
}

// A partner: its level, state (Pet.PetState), skill levels and trained attributes (PATK, MATK, HIT, CRI, PEN, SPEED).
public class GrowthPet
{
    public int Id;
    public int Level = 1;
    public int Exp;
    public Pet.PetState State = Pet.PetState.REST;
    public int NorSkillLevel = 1;
    public int BackSkillLevel = 1;
    public int[] Foster = new int[6];
    public int[] FosterOffer;
}

public partial class GameServer
{
    // Error codes (FailTipConfig ids).
    public const int ERR_MONEY = 1;
    public const int ERR_RMB = 2;
    public const int ERR_LEVEL = 4;
    public const int ERR_HONOR = -9101;
    public const int ERR_NOT_OPEN = -9102;
    public const int ERR_FAME = -9103;
    public const int ERR_BAG_FULL = 3;
    public const int ERR_STAR = -9104;
    public const int ERR_NOT_NOW = -9105;

    static readonly Random ms_random = new Random();

    // The rows of a table file beside the program (the client's own tables).
    static List<T> Rows<T>(string name) { return Tables.Rows<T>(name + ".protodata"); }

    void RegisterGrowth()
    {
        OnEnterGame(s => s.Send(Packet.PacketTypeS2C.GS2C_FOSTER_INFO, FosterInfo(s.Character)));
        OnEnterGame(s => s.Send(Packet.PacketTypeS2C.GS2C_DRUG_INFO, DrugInfo(s.Character, null)));
        On<C2S_GetFoster>(Packet.PacketTypeC2S.C2GS_GET_FOSTER, GetFoster);
        On<C2S_AcceptFoster>(Packet.PacketTypeC2S.C2GS_ACCEPT_FOSTER, AcceptFoster);
        On<C2S_UseRmbDrug>(Packet.PacketTypeC2S.C2GS_USE_RMBDRUG, UseRmbDrug);
        OnEnterGame(s => s.Send(Packet.PacketTypeS2C.GS2C_SKILL_PLATE_INFO, SkillPlates(s.Character)));
        On<C2S_BuySkill>(Packet.PacketTypeC2S.C2GS_BUY_SKILL, BuySkill);
        On<C2S_EnhanceSkill>(Packet.PacketTypeC2S.C2GS_ENHANCE_SKILL, EnhanceSkill);
        On<C2S_SelectSkill>(Packet.PacketTypeC2S.C2GS_SELECT_SKILL, SelectSkill);
        OnEnterGame(s => s.Send(Packet.PacketTypeS2C.GS2C_TALENT_INFO, TalentInfo(s.Character, true)));
        On<C2S_LearnTalent>(Packet.PacketTypeC2S.C2GS_LEARN_TALENT, LearnTalent);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_CLEAR_TALENT, (s, m) => ClearTalent(s));
        OnEnterGame(SendPets);
        On<C2S_GetCanRecruitInfo>(Packet.PacketTypeC2S.C2GS_GET_CAN_RECRUIT_PET, (s, m) => s.Send(Packet.PacketTypeS2C.GS2C_CAN_RECRUIT_PET_INFO, Recruitable(s.Character)));
        On<C2S_RecruitPet>(Packet.PacketTypeC2S.C2GS_RECRUIT_PET, RecruitPet);
        On<C2S_PetInfo>(Packet.PacketTypeC2S.C2GS_SET_BATTLE_PET, SetBattlePet);
        On<C2S_PetInfo>(Packet.PacketTypeC2S.C2GS_DISMISS_PET, DismissPet);
        On<C2S_UpgradePetSkill>(Packet.PacketTypeC2S.C2GS_UPGRADE_PET_SKILL, UpgradePetSkill);
        On<C2S_GetPetFoster>(Packet.PacketTypeC2S.C2GS_PET_GET_FOSTER, GetPetFoster);
        On<C2S_AcceptPetFoster>(Packet.PacketTypeC2S.C2GS_PET_ACCEPT_FOSTER, AcceptPetFoster);
        OnEnterGame(s => s.Send(Packet.PacketTypeS2C.GS2C_STONE_TOTAL_INFO, StoneTotal(s.Character)));
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_HOLE_INFO, (s, m) => SendHole(s));
        On<C2S_DigStone>(Packet.PacketTypeC2S.C2GS_STONE_DIG, DigStone);
        On<C2S_StoneHoleIndex>(Packet.PacketTypeC2S.C2GS_PICK_STONE, PickStone);
        On<C2S_StoneHoleIndex>(Packet.PacketTypeC2S.C2GS_SELL_HOLE, SellHoleStone);
        On<C2S_SellStone>(Packet.PacketTypeC2S.C2GS_SELL_STONE, SellStone);
        On<C2S_EatStone>(Packet.PacketTypeC2S.C2GS_EAT_STONE, EatStone);
        On<C2S_ExtendStoneBag>(Packet.PacketTypeC2S.C2GS_EXTEND_STONE_BAG, ExtendStoneBag);
        On<C2S_EatStone>(Packet.PacketTypeC2S.C2GS_STONE_MOVE, MoveStone);
        On<C2S_BuyStone>(Packet.PacketTypeC2S.C2GS_BUY_STONE, BuyStone);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_AUTO_EAT_STONE, (s, m) => AutoEatStone(s));
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_AUTO_STONE_DIG, (s, m) => AutoDigStone(s));
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_USE_LADAR, (s, m) => UseLadar(s));
        OnEnterGame(s =>
        {
            SendStarLevel(s);
            SendStarDaily(s);
            s.Send(Packet.PacketTypeS2C.GS2C_STAR_ITEM_INFO, StarItems(s.Character, null));
        });
        On<C2S_StarUseID>(Packet.PacketTypeC2S.C2GS_STAR_USE_DAILY, StarUseDaily);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_STAR_CLEAR_COOLDOWN, (s, m) => StarClearCooldown(s));
        On<C2S_StarRefresh>(Packet.PacketTypeC2S.C2GS_STAR_REFRESH, (s, m) => StarSlot(s, m, false));
        On<C2S_StarRefresh>(Packet.PacketTypeC2S.C2GS_STAR_FOSTER, (s, m) => StarSlot(s, m, true));
        OnEnterGame(s => { if (s.Character.TitleID > 0) s.Send(Packet.PacketTypeS2C.GS2C_TITLE_SELECT_INFO, new S2C_SelectTitleInfo { titleID = s.Character.TitleID }); });
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_TITLE_INFO, (s, m) => s.Send(Packet.PacketTypeS2C.GS2C_TITLE_INFO, TitleInfo(s.Character)));
        On<C2S_SetTitleInfo>(Packet.PacketTypeC2S.C2GS_SET_TITLE, SetTitle);
        OnEnterGame(SendDanceDaily);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_JOIN_DANCE, (s, m) => JoinDance(s));
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_LEAVE_DANCE, (s, m) => s.Character.Dancing = false);
        On<C2S_SetCostume>(Packet.PacketTypeC2S.C2GS_SET_COSTUME, (s, m) => SetCostume(s, m.costumeID, false));
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_RANDOM_COSTUME, (s, m) => SetCostume(s, 0, true));
        On<C2S_GetRankTopInfo>(Packet.PacketTypeC2S.C2GS_DANCE_RANK_INFO, DanceRanks);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_DANCE_BATTLE, (s, m) => DanceBattle(s));
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_DANCE_RECOVER_HP, (s, m) => DanceRecoverHp(s));
    }


    // Training (培养): a paid random change of the three attributes, kept only when accepted.
    static S2C_FosterInfo FosterInfo(Character c)
    {
        return new S2C_FosterInfo { attrStr = c.Foster[(int)FosterType.STR], attrDex = c.Foster[(int)FosterType.DEX], attrInt = c.Foster[(int)FosterType.INT] };
    }

    void GetFoster(Session s, C2S_GetFoster m)
    {
        Character c = s.Character;
        FosterConfig row = Rows<FosterConfig>("FosterConfig").Find(r => r.id == m.fosterLevel);
        if (row == null)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_FOSTER_ERROR, new S2C_CommErrorReturn { errorCode = ERR_LEVEL });
            return;
        }
        int money = row.needMoneyByLevel * c.Level;
        if (!Pay(s, money, row.needRmb))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_FOSTER_ERROR, new S2C_CommErrorReturn { errorCode = money > 0 ? ERR_MONEY : ERR_RMB });
            return;
        }
        int max = (int)((c.Level * row.maxK + row.maxB) * row.maxP.ToFloat());
        c.FosterOffer = new int[3];
        for (int i = 0; i < 3; i++)
            c.FosterOffer[i] = Math.Max(0, Math.Min(max, c.Foster[i] + ms_random.Next(row.minVal, row.minVal + 5)));
        s.Send(Packet.PacketTypeS2C.GS2C_FOSTER_RANDOM, new S2C_FosterReturn
        {
            attrStr = c.FosterOffer[(int)FosterType.STR],
            attrDex = c.FosterOffer[(int)FosterType.DEX],
            attrInt = c.FosterOffer[(int)FosterType.INT],
            fosterLevel = row.id,
        });
    }

    void AcceptFoster(Session s, C2S_AcceptFoster m)
    {
        Character c = s.Character;
        if (c.FosterOffer == null)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_FOSTER_ERROR, new S2C_CommErrorReturn());
            return;
        }
        c.Foster = c.FosterOffer;
        c.FosterOffer = null;
        s.Send(Packet.PacketTypeS2C.GS2C_FOSTER_INFO, FosterInfo(c));
    }

    // Drugs (魔药): each taken raises an attribute; bought with gold, up to eatCount times each.
    static S2C_DrugInfo DrugInfo(Character c, drugConfig only)
    {
        S2C_DrugInfo info = new S2C_DrugInfo { bInit = only == null };
        foreach (drugConfig row in Rows<drugConfig>("DrugConfig"))
        {
            if (only != null && row.id != only.id) continue;
            int cnt;
            c.Drugs.TryGetValue(row.id, out cnt);
            info.drugs.Add(new ixtador.DrugData { attrType = (int)row.attrType, level = row.level, cnt = cnt });
        }
        return info;
    }

    void UseRmbDrug(Session s, C2S_UseRmbDrug m)
    {
        Character c = s.Character;
        drugConfig row = Rows<drugConfig>("DrugConfig").Find(r => r.id == m.drugID);
        int cnt = 0;
        if (row != null) c.Drugs.TryGetValue(row.id, out cnt);
        if (row == null || row.canBuy == 0 || cnt >= row.eatCount)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_DRUG_ERROR_RETURN, new S2C_CommErrorReturn { errorCode = ERR_LEVEL });
            return;
        }
        PayConfig pay = Rows<PayConfig>("PayConfig")[0];
        if (!Pay(s, 0, pay.drugRmbK * (row.level + pay.drugRmbB)))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_DRUG_ERROR_RETURN, new S2C_CommErrorReturn { errorCode = ERR_RMB });
            return;
        }
        c.Drugs[row.id] = cnt + 1;
        s.Send(Packet.PacketTypeS2C.GS2C_DRUG_INFO, DrugInfo(c, row));
    }

    // A drug used from the bag (Items' UseItem) is taken as one bought, up to its eatCount.
    partial void TakeDrug(Session s, int drugID, int num)
    {
        Character c = s.Character;
        drugConfig row = Rows<drugConfig>("DrugConfig").Find(r => r.id == drugID);
        int cnt;
        c.Drugs.TryGetValue(drugID, out cnt);
        c.Drugs[drugID] = Math.Min(row.eatCount, cnt + num);
        s.Send(Packet.PacketTypeS2C.GS2C_DRUG_INFO, DrugInfo(c, row));
    }

    // Skills: the job's plates open with their stage; learned (bought) at level 1, raised with honor up to the
    // character's level, one normal and one special chosen for battle.
    static int SkillLevel(Character c, SkillPlateConfig plate)
    {
        int lv;
        if (c.Skills.TryGetValue(plate.skillID, out lv)) return lv;
        return c.ClearedStages.Contains(plate.stageID) ? 0 : -1;
    }

    static S2C_SkillPlateList SkillPlates(Character c)
    {
        S2C_SkillPlateList list = new S2C_SkillPlateList { norSkill = c.NorSkill, speSkill = c.SpeSkill };
        foreach (SkillPlateConfig plate in Rows<SkillPlateConfig>("SkillPlateConfig"))
            if (plate.jobid == c.Job) list.skills.Add(new ixtador.SkillPlateData { skillID = plate.skillID, skillLevel = SkillLevel(c, plate) });
        return list;
    }

    static SkillPlateConfig Plate(Character c, int skillID)
    {
        return Rows<SkillPlateConfig>("SkillPlateConfig").Find(p => p.jobid == c.Job && p.skillID == skillID);
    }

    void SendSkill(Session s, int result, int skillID)
    {
        S2C_EnhanceSkillReturn ret = new S2C_EnhanceSkillReturn { result = result };
        if (result == 0) ret.skill.Add(new ixtador.SkillPlateData { skillID = skillID, skillLevel = s.Character.Skills[skillID] });
        s.Send(Packet.PacketTypeS2C.GS2C_ENHANCE_SKILL_RETURN, ret);
    }

    void BuySkill(Session s, C2S_BuySkill m)
    {
        Character c = s.Character;
        SkillPlateConfig plate = Plate(c, m.skillID);
        if (plate == null || SkillLevel(c, plate) != 0)
        {
            SendSkill(s, ERR_NOT_OPEN, m.skillID);
            return;
        }
        c.Skills[m.skillID] = 1;
        SendSkill(s, 0, m.skillID);
    }

    void EnhanceSkill(Session s, C2S_EnhanceSkill m)
    {
        Character c = s.Character;
        SkillPlateConfig plate = Plate(c, m.skillID);
        int lv = plate == null ? -1 : SkillLevel(c, plate);
        if (lv <= 0 || lv >= c.Level)
        {
            SendSkill(s, lv <= 0 ? ERR_NOT_OPEN : ERR_LEVEL, m.skillID);
            return;
        }
        int honor = (int)(plate.k.ToFloat() * (lv + 1) * (lv + 1 + plate.b.ToFloat()));
        if (c.Honor < honor)
        {
            SendSkill(s, ERR_HONOR, m.skillID);
            return;
        }
        c.Honor -= honor;
        c.Skills[m.skillID] = lv + 1;
        SendWallet(s);
        SendSkill(s, 0, m.skillID);
    }

    void SelectSkill(Session s, C2S_SelectSkill m)
    {
        Character c = s.Character;
        SkillConfig skill = Rows<SkillConfig>("SkillConfig").Find(r => r.id == m.skillID);
        if (skill == null || !c.Skills.ContainsKey(m.skillID))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_SELECT_SKILL_RETURN, new S2C_SelectSkillReturn { result = ERR_NOT_OPEN, skillID = m.skillID });
            return;
        }
        if (skill.isSpecial != 0) c.SpeSkill = m.skillID;
        else c.NorSkill = m.skillID;
        s.Send(Packet.PacketTypeS2C.GS2C_SELECT_SKILL_RETURN, new S2C_SelectSkillReturn { skillID = m.skillID });
    }

    // Talent (神装): points from level 20 on, put into talents of a line once the lines before hold enough points of
    // the same kind and the talent before is full; cleared for gold (PayTalent), the first time free.
    public const int TALENT_BASE_COUNT = 5;

    static S2C_TalentInfo TalentInfo(Character c, bool all)
    {
        S2C_TalentInfo info = new S2C_TalentInfo { bInit = all, clearCnt = c.TalentClears };
        foreach (KeyValuePair<int, int> t in c.Talents) info.talents.Add(new ixtador.TalentInfo { talentID = t.Key, talentLevel = t.Value });
        return info;
    }

    static int TalentPoints(Character c)
    {
        int used = 0;
        foreach (int lv in c.Talents.Values) used += lv;
        return (c.Level >= 20 ? (c.Level - 18) / 2 : 0) - used;
    }

    void LearnTalent(Session s, C2S_LearnTalent m)
    {
        Character c = s.Character;
        List<TalentConfig> all = Rows<TalentConfig>("TalentConfig");
        TalentConfig row = all.Find(t => t.id == m.talentID);
        int lv = 0, pre = 0, below = 0;
        if (row != null)
        {
            c.Talents.TryGetValue(row.id, out lv);
            c.Talents.TryGetValue(row.preTalentID, out pre);
            foreach (TalentConfig t in all)
                if (t.talentType == row.talentType && t.line < row.line && c.Talents.ContainsKey(t.id)) below += c.Talents[t.id];
        }
        TalentConfig preRow = row == null ? null : all.Find(t => t.id == row.preTalentID);
        if (row == null || row.skillID != 0 || lv >= row.maxPoint || below < TALENT_BASE_COUNT * (row.line - 1)
            || (preRow != null && pre < preRow.maxPoint) || TalentPoints(c) <= 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_TALENT_ERROR, new S2C_CommErrorReturn { errorCode = row != null && TalentPoints(c) <= 0 ? ERR_LEVEL : ERR_NOT_OPEN });
            return;
        }
        c.Talents[row.id] = lv + 1;
        S2C_TalentInfo info = new S2C_TalentInfo { clearCnt = c.TalentClears };
        info.talents.Add(new ixtador.TalentInfo { talentID = row.id, talentLevel = lv + 1 });
        s.Send(Packet.PacketTypeS2C.GS2C_TALENT_INFO, info);
    }

    void ClearTalent(Session s)
    {
        Character c = s.Character;
        List<PayTalentConfig> pays = Rows<PayTalentConfig>("PayTalentConfig");
        PayTalentConfig pay = pays.Find(p => p.count == c.TalentClears + 1) ?? pays.Find(p => p.count == -1);
        if (!Pay(s, 0, pay.rmb))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_TALENT_ERROR, new S2C_CommErrorReturn { errorCode = ERR_RMB });
            return;
        }
        c.Talents.Clear();
        c.TalentClears++;
        s.Send(Packet.PacketTypeS2C.GS2C_TALENT_INFO, TalentInfo(c, true));
    }

    // Partners (伙伴): recruited from the recruiter for money once the fame is there (a released one comes back free),
    // one fights beside the player; their skills rise with honor up to their level; trained like the player.
    public const int PET_MAX_COUNT = 9;

    static Pet PetOf(GrowthPet p)
    {
        return new Pet
        {
            petID = p.Id, lv = p.Level, exp = p.Exp, state = p.State, norSkillLv = p.NorSkillLevel, backSkillLv = p.BackSkillLevel,
            attrPATK = p.Foster[0], attrMATK = p.Foster[1], attrHIT = p.Foster[2], attrCRI = p.Foster[3], attrPEN = p.Foster[4], attrSpeed = p.Foster[5],
        };
    }

    static S2C_PetInfo PetInfo(params GrowthPet[] pets)
    {
        S2C_PetInfo info = new S2C_PetInfo();
        foreach (GrowthPet p in pets) info.pets.Add(PetOf(p));
        return info;
    }

    // The partners not recruited (the client checks the fame they want); released ones can be called back.
    static S2C_PetInfo Recruitable(Character c)
    {
        S2C_PetInfo info = new S2C_PetInfo();
        foreach (PetConfig row in Rows<PetConfig>("PetConfig"))
        {
            GrowthPet p;
            if (c.Pets.TryGetValue(row.id, out p))
            {
                if (p.State == Pet.PetState.CALL_BACK) info.pets.Add(PetOf(p));
                continue;
            }
            info.pets.Add(PetOf(new GrowthPet { Id = row.id, State = Pet.PetState.NEW }));
        }
        return info;
    }

    // On entering: the partners owned; once partners are open, those that can be recruited are new to the player.
    void SendPets(Session s)
    {
        Character c = s.Character;
        s.Send(Packet.PacketTypeS2C.GS2C_PET_INFO, PetInfo(new List<GrowthPet>(c.Pets.Values).ToArray()));
        if (!c.Unlocks.Contains((int)Enums.UILockType.com_pet)) return;
        S2C_PetInfo news = Recruitable(c);
        news.pets.RemoveAll(p => p.state != Pet.PetState.NEW || Rows<PetConfig>("PetConfig").Find(r => r.id == p.petID).needFame > c.Fame);
        if (news.pets.Count > 0) s.Send(Packet.PacketTypeS2C.GS2C_PET_NEW_INFO, news);
    }

    void PetError(Session s, int code)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_PET_ERR_RETURN, new S2C_PetErrReturn { errCode = code });
    }

    GrowthPet OwnedPet(Character c, int petID)
    {
        GrowthPet p;
        return c.Pets.TryGetValue(petID, out p) && (p.State == Pet.PetState.REST || p.State == Pet.PetState.BATTLE) ? p : null;
    }

    void RecruitPet(Session s, C2S_RecruitPet m)
    {
        Character c = s.Character;
        PetConfig row = Rows<PetConfig>("PetConfig").Find(r => r.id == m.petID);
        GrowthPet p;
        c.Pets.TryGetValue(m.petID, out p);
        int owned = 0;
        foreach (GrowthPet o in c.Pets.Values) if (o.State == Pet.PetState.REST || o.State == Pet.PetState.BATTLE) owned++;
        if (row == null || (p != null && p.State != Pet.PetState.CALL_BACK) || owned >= PET_MAX_COUNT)
        {
            PetError(s, ERR_NOT_OPEN);
            return;
        }
        if (p == null)
        {
            if (c.Fame < row.needFame)
            {
                PetError(s, ERR_FAME);
                return;
            }
            if (!Pay(s, row.needMoney, 0, PetError)) return;
            p = new GrowthPet { Id = row.id };
            c.Pets[row.id] = p;
        }
        p.State = Pet.PetState.REST;
        s.Send(Packet.PacketTypeS2C.GS2C_PET_NEW_INFO, PetInfo(p));
    }

    void SetBattlePet(Session s, C2S_PetInfo m)
    {
        Character c = s.Character;
        GrowthPet p = OwnedPet(c, m.petID);
        if (p == null && m.petID != -1)
        {
            PetError(s, ERR_NOT_OPEN);
            return;
        }
        List<GrowthPet> changed = new List<GrowthPet>();
        foreach (GrowthPet o in c.Pets.Values)
        {
            if (o.State != Pet.PetState.BATTLE || o == p) continue;
            o.State = Pet.PetState.REST;
            changed.Add(o);
        }
        if (p != null)
        {
            p.State = Pet.PetState.BATTLE;
            changed.Add(p);
        }
        s.Send(Packet.PacketTypeS2C.GS2C_PET_INFO, PetInfo(changed.ToArray()));
    }

    void DismissPet(Session s, C2S_PetInfo m)
    {
        GrowthPet p = OwnedPet(s.Character, m.petID);
        if (p == null || p.State == Pet.PetState.BATTLE)
        {
            PetError(s, ERR_NOT_OPEN);
            return;
        }
        p.State = Pet.PetState.CALL_BACK;
        s.Send(Packet.PacketTypeS2C.GS2C_PET_INFO, PetInfo(p));
    }

    void UpgradePetSkill(Session s, C2S_UpgradePetSkill m)
    {
        Character c = s.Character;
        GrowthPet p = OwnedPet(c, m.petID);
        if (p == null)
        {
            PetError(s, ERR_NOT_OPEN);
            return;
        }
        PetConfig row = Rows<PetConfig>("PetConfig").Find(r => r.id == p.Id);
        bool nor = m.skillType == C2S_UpgradePetSkill.SkillType.SkillType_Nor;
        int lv = nor ? p.NorSkillLevel : p.BackSkillLevel;
        float k = (nor ? row.norK : row.backK).ToFloat(), b = (nor ? row.norB : row.backB).ToFloat();
        int honor = (int)(k * (lv + 1) * (lv + 1 + b));
        if (lv >= p.Level)
        {
            PetError(s, ERR_LEVEL);
            return;
        }
        if (c.Honor < honor)
        {
            PetError(s, ERR_HONOR);
            return;
        }
        c.Honor -= honor;
        if (nor) p.NorSkillLevel++;
        else p.BackSkillLevel++;
        SendWallet(s);
        s.Send(Packet.PacketTypeS2C.GS2C_PET_INFO, PetInfo(p));
    }

    void GetPetFoster(Session s, C2S_GetPetFoster m)
    {
        GrowthPet p = OwnedPet(s.Character, m.petID);
        PetFosterConfig row = Rows<PetFosterConfig>("PetFosterConfig").Find(r => r.id == m.fosterLevel);
        if (p == null || row == null)
        {
            PetError(s, ERR_NOT_OPEN);
            return;
        }
        int money = row.needMoneyByLevel * p.Level;
        if (!Pay(s, money, row.needRmb))
        {
            PetError(s, money > 0 ? ERR_MONEY : ERR_RMB);
            return;
        }
        int max = (int)((p.Level * row.maxK + row.maxB) * row.maxP.ToFloat());
        p.FosterOffer = new int[6];
        for (int i = 0; i < 6; i++)
            p.FosterOffer[i] = m.locks.Contains(i) ? p.Foster[i] : Math.Max(0, Math.Min(max, p.Foster[i] + ms_random.Next(row.minVal, row.minVal + 5)));
        s.Send(Packet.PacketTypeS2C.GS2C_PET_FOSTER_RANDOM, new S2C_PetFosterReturn
        {
            petID = p.Id, fosterLevel = row.id,
            attrPATK = p.FosterOffer[0], attrMATK = p.FosterOffer[1], attrHIT = p.FosterOffer[2], attrCRI = p.FosterOffer[3], attrPEN = p.FosterOffer[4], attrSpeed = p.FosterOffer[5],
        });
    }

    void AcceptPetFoster(Session s, C2S_AcceptPetFoster m)
    {
        GrowthPet p = OwnedPet(s.Character, m.petID);
        if (p == null || p.FosterOffer == null)
        {
            PetError(s, ERR_NOT_OPEN);
            return;
        }
        p.Foster = p.FosterOffer;
        p.FosterOffer = null;
        s.Send(Packet.PacketTypeS2C.GS2C_PET_INFO, PetInfo(p));
    }

    // Stones (宝石): dug in the mine holes (free a few times, else for money; a dig may open the next hole), the
    // common ones sold there, the others picked into the stone bag, where one eats another for experience or is
    // broken into clips; the bag is extended for gold.
    public const int HOLE_MAX_STONES = 20;
    public const int STONE_MAX_LEVEL = 10;

    static S2C_StoneTotalInfo StoneTotal(Character c)
    {
        S2C_StoneTotalInfo info = new S2C_StoneTotalInfo { clipCnt = c.Clips, totalBagCount = c.StoneBagSize };
        foreach (KeyValuePair<int, int> b in c.StoneBag)
        {
            info.stones.Add(c.Stones[b.Value]);
            info.bags.Add(new StoneSlotInfo { slot = b.Key, stoneIndex = b.Value });
        }
        foreach (KeyValuePair<int, Dictionary<int, int>> e in c.StoneEquips)
            foreach (KeyValuePair<int, int> b in e.Value)
            {
                info.stones.Add(c.Stones[b.Value]);
                info.equips.Add(new StoneEquipInfo { equipIndex = e.Key, slot = b.Key, stoneIndex = b.Value });
            }
        return info;
    }

    void SendHole(Session s)
    {
        Character c = s.Character;
        S2C_StoneHoleInfo info = new S2C_StoneHoleInfo { holeLevel = c.HoleLevel, freeCnt = c.FreeDigs };
        foreach (KeyValuePair<int, int> h in c.HoleStones) info.stones.Add(new HoleStoneInfo { index = h.Key, stoneID = h.Value });
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_HOLE_INFO, info);
        SendDaily(s, false, SD.DAILY_STONE_FREE);
    }

    void StoneError(Session s, int code)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_ERROR, new S2C_CommErrorReturn { errorCode = code });
    }

    void DigStone(Session s, C2S_DigStone m)
    {
        Character c = s.Character;
        HoleConfig hole = Rows<HoleConfig>("HoleConfig").Find(h => h.id == m.holeLevel);
        if (hole == null || (m.holeLevel != 1 && m.holeLevel != c.HoleLevel) || c.HoleStones.Count >= HOLE_MAX_STONES)
        {
            StoneError(s, ERR_NOT_OPEN);
            return;
        }
        if (c.FreeDigs > 0) c.FreeDigs--;
        else if (!Pay(s, hole.needMoney, 0, StoneError)) return;
        Dig(c, m.holeLevel);
        SendHole(s);
    }

    // deeper holes give the better stones more often; the next hole opens half the time
    static void Dig(Character c, int holeLevel)
    {
        List<StoneConfig> stones = Rows<StoneConfig>("StoneConfig");
        List<StoneConfig> good = stones.FindAll(r => r.quality > 1);
        List<StoneConfig> common = stones.FindAll(r => r.quality == 1);
        List<StoneConfig> from = good.Count > 0 && ms_random.Next(10) < 2 * holeLevel ? good : common;
        int place = 0;
        while (c.HoleStones.ContainsKey(place)) place++;
        c.HoleStones[place] = from[ms_random.Next(from.Count)].id;
        c.HoleLevel = ms_random.Next(2) == 0 ? Math.Min(holeLevel + 1, Rows<HoleConfig>("HoleConfig").Count) : 1;
    }

    // Digging on, each time in the hole reached, until the mine is full or the free digs and the money run out.
    void AutoDigStone(Session s)
    {
        Character c = s.Character;
        List<HoleConfig> holes = Rows<HoleConfig>("HoleConfig");
        int dug = 0;
        while (c.HoleStones.Count < HOLE_MAX_STONES && (c.FreeDigs > 0 || c.Pay(holes[c.HoleLevel - 1].needMoney, 0) == 0))
        {
            if (c.FreeDigs > 0) c.FreeDigs--;
            Dig(c, c.HoleLevel);
            dug++;
        }
        if (dug == 0)
        {
            StoneError(s, c.HoleStones.Count < HOLE_MAX_STONES ? ERR_MONEY : ERR_NOT_OPEN);
            return;
        }
        SendWallet(s);
        SendHole(s);
    }

    // The radar (for gold) finds the deepest hole at once.
    void UseLadar(Session s)
    {
        if (!Pay(s, 0, Rows<PayConfig>("PayConfig")[0].stoneRadarRmb, StoneError)) return;
        s.Character.HoleLevel = Rows<HoleConfig>("HoleConfig").Count;
        SendHole(s);
    }

    // The stone at this place of the mine (-1: every stone but the common ones) into the free slots of the bag.
    void PickStone(Session s, C2S_StoneHoleIndex m)
    {
        Character c = s.Character;
        List<StoneConfig> stones = Rows<StoneConfig>("StoneConfig");
        List<int> places = new List<int>();
        foreach (KeyValuePair<int, int> h in c.HoleStones)
            if (h.Key == m.index || (m.index == -1 && stones.Find(r => r.id == h.Value).quality > 1)) places.Add(h.Key);
        if (places.Count == 0)
        {
            StoneError(s, ERR_NOT_OPEN);
            return;
        }
        S2C_StoneInfo info = new S2C_StoneInfo();
        foreach (int place in places)
        {
            if (!GiveStone(c, c.HoleStones[place], info)) break;
            c.HoleStones.Remove(place);
        }
        if (info.stones.Count == 0)
        {
            StoneError(s, ERR_BAG_FULL);
            return;
        }
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_INFO, info);
        SendHole(s);
    }

    // A new stone of this id into the first free slot of the bag, added to the answer; false when the bag is full.
    static bool GiveStone(Character c, int id, S2C_StoneInfo info)
    {
        int slot = 0;
        while (slot < c.StoneBagSize && c.StoneBag.ContainsKey(slot)) slot++;
        if (slot >= c.StoneBagSize) return false;
        ixtador.StoneInfo stone = new ixtador.StoneInfo { index = c.NextStone++, id = id, level = 1 };
        c.Stones[stone.index] = stone;
        c.StoneBag[slot] = stone.index;
        info.stones.Add(stone);
        info.bags.Add(new StoneSlotInfo { slot = slot, stoneIndex = stone.index });
        return true;
    }

    // A stone of the exchange (StoneConfig.needClip) bought with clips into the bag.
    void BuyStone(Session s, C2S_BuyStone m)
    {
        Character c = s.Character;
        StoneConfig row = Rows<StoneConfig>("StoneConfig").Find(r => r.id == m.stoneID && r.needClip > 0);
        S2C_StoneInfo info = new S2C_StoneInfo();
        if (row == null || c.Clips < row.needClip || !GiveStone(c, row.id, info))
        {
            StoneError(s, row == null || c.Clips < row.needClip ? ERR_NOT_OPEN : ERR_BAG_FULL);
            return;
        }
        c.Clips -= row.needClip;
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_INFO, info);
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_CLIP_INFO, new S2C_StoneClipInfo { count = c.Clips });
    }

    // The stone at this place of the mine (-1: every common one) sold for its price.
    void SellHoleStone(Session s, C2S_StoneHoleIndex m)
    {
        Character c = s.Character;
        List<StoneConfig> stones = Rows<StoneConfig>("StoneConfig");
        int money = 0;
        foreach (KeyValuePair<int, int> h in new List<KeyValuePair<int, int>>(c.HoleStones))
        {
            StoneConfig row = stones.Find(r => r.id == h.Value);
            if (h.Key != m.index && (m.index != -1 || row.quality != 1)) continue;
            money += row.sellPrice;
            c.HoleStones.Remove(h.Key);
        }
        if (money == 0)
        {
            StoneError(s, ERR_NOT_OPEN);
            return;
        }
        c.Money += money;
        SendWallet(s);
        SendHole(s);
    }

    // A stone of the bag (equipIndex 0) broken into clips and money.
    void SellStone(Session s, C2S_SellStone m)
    {
        Character c = s.Character;
        int index;
        if (m.equipIndex != 0 || !c.StoneBag.TryGetValue(m.equipSlot, out index))
        {
            StoneError(s, ERR_NOT_OPEN);
            return;
        }
        StoneConfig row = Rows<StoneConfig>("StoneConfig").Find(r => r.id == c.Stones[index].id);
        c.StoneBag.Remove(m.equipSlot);
        c.Stones.Remove(index);
        c.Clips += row.sellClip;
        c.Money += row.sellPrice;
        S2C_StoneInfo info = new S2C_StoneInfo();
        info.bags.Add(new StoneSlotInfo { slot = m.equipSlot, stoneIndex = 0 });
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_INFO, info);
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_CLIP_INFO, new S2C_StoneClipInfo { count = c.Clips });
        SendWallet(s);
    }

    // A stone of the bag eats another: their experience and the eaten one's worth; levels up as it fills.
    void EatStone(Session s, C2S_EatStone m)
    {
        Character c = s.Character;
        int eater, target;
        if (m.eaterIndex != 0 || m.targetIndex != 0 || m.eaterSlot == m.targetSlot
            || !c.StoneBag.TryGetValue(m.eaterSlot, out eater) || !c.StoneBag.TryGetValue(m.targetSlot, out target))
        {
            StoneError(s, ERR_NOT_OPEN);
            return;
        }
        List<StoneConfig> rows = Rows<StoneConfig>("StoneConfig");
        ixtador.StoneInfo main = c.Stones[eater], food = c.Stones[target];
        StoneConfig mainRow = rows.Find(r => r.id == main.id);
        if (mainRow.needExp == 0 || main.level >= STONE_MAX_LEVEL)
        {
            StoneError(s, ERR_NOT_OPEN);
            return;
        }
        Eat(c, main, mainRow, target);
        c.StoneBag.Remove(m.targetSlot);
        S2C_StoneInfo info = new S2C_StoneInfo();
        info.stones.Add(main);
        info.bags.Add(new StoneSlotInfo { slot = m.targetSlot, stoneIndex = 0 });
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_INFO, info);
    }

    static void Eat(Character c, ixtador.StoneInfo main, StoneConfig mainRow, int target)
    {
        ixtador.StoneInfo food = c.Stones[target];
        main.exp += food.exp + Rows<StoneConfig>("StoneConfig").Find(r => r.id == food.id).eatExp;
        while (main.level < STONE_MAX_LEVEL && main.exp >= (1 << (main.level - 1)) * mainRow.needExp)
        {
            main.exp -= (1 << (main.level - 1)) * mainRow.needExp;
            main.level++;
        }
        c.Stones.Remove(target);
    }

    // The bag's best stone (quality, then level) eats all the others of the bag.
    void AutoEatStone(Session s)
    {
        Character c = s.Character;
        List<StoneConfig> rows = Rows<StoneConfig>("StoneConfig");
        KeyValuePair<int, int> best = c.StoneBag.OrderByDescending(b => rows.Find(r => r.id == c.Stones[b.Value].id).quality).ThenByDescending(b => c.Stones[b.Value].level).FirstOrDefault();
        ixtador.StoneInfo main = c.StoneBag.Count > 1 ? c.Stones[best.Value] : null;
        StoneConfig mainRow = main == null ? null : rows.Find(r => r.id == main.id);
        if (main == null || mainRow.needExp == 0 || main.level >= STONE_MAX_LEVEL)
        {
            StoneError(s, ERR_NOT_OPEN);
            return;
        }
        S2C_StoneInfo info = new S2C_StoneInfo();
        foreach (KeyValuePair<int, int> b in c.StoneBag.ToList())
        {
            if (b.Key == best.Key) continue;
            Eat(c, main, mainRow, b.Value);
            c.StoneBag.Remove(b.Key);
            info.bags.Add(new StoneSlotInfo { slot = b.Key, stoneIndex = 0 });
        }
        info.stones.Add(main);
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_INFO, info);
    }

    // A stone moved between the bag (index 0) and an equipment's slots (inlaid, taken off), swapped with the one there.
    void MoveStone(Session s, C2S_EatStone m)
    {
        Character c = s.Character;
        Dictionary<int, int> from = StonePlaces(c, m.eaterIndex), to = StonePlaces(c, m.targetIndex);
        int stone, other;
        if (from == null || to == null || !from.TryGetValue(m.eaterSlot, out stone) || (to == c.StoneBag && m.targetSlot >= c.StoneBagSize))
        {
            StoneError(s, ERR_NOT_OPEN);
            return;
        }
        from.Remove(m.eaterSlot);
        if (to.TryGetValue(m.targetSlot, out other)) from[m.eaterSlot] = other;
        to[m.targetSlot] = stone;
        S2C_StoneInfo info = new S2C_StoneInfo();
        info.stones.Add(c.Stones[stone]);
        foreach (int[] place in new[] { new[] { m.eaterIndex, m.eaterSlot }, new[] { m.targetIndex, m.targetSlot } })
        {
            int at;
            StonePlaces(c, place[0]).TryGetValue(place[1], out at);
            if (place[0] == 0) info.bags.Add(new StoneSlotInfo { slot = place[1], stoneIndex = at });
            else info.equips.Add(new StoneEquipInfo { equipIndex = place[0], slot = place[1], stoneIndex = at });
        }
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_INFO, info);
    }

    // The stones of the bag (0) or of an equipment the character has.
    static Dictionary<int, int> StonePlaces(Character c, int equipIndex)
    {
        if (equipIndex == 0) return c.StoneBag;
        if (!c.Equips.ContainsKey(equipIndex)) return null;
        if (!c.StoneEquips.ContainsKey(equipIndex)) c.StoneEquips[equipIndex] = new Dictionary<int, int>();
        return c.StoneEquips[equipIndex];
    }

    // The bag opened up to this slot, each new slot dearer (PayConfig.stoneExtendRmb).
    void ExtendStoneBag(Session s, C2S_ExtendStoneBag m)
    {
        Character c = s.Character;
        int rmb = 0;
        for (int i = c.StoneBagSize; i <= m.slot; i++) rmb += (i - 8 + 1) * Rows<PayConfig>("PayConfig")[0].stoneExtendRmb;
        if (m.slot < c.StoneBagSize || m.slot >= 16)
        {
            StoneError(s, ERR_NOT_OPEN);
            return;
        }
        if (!Pay(s, 0, rmb, StoneError)) return;
        c.StoneBagSize = m.slot + 1;
        s.Send(Packet.PacketTypeS2C.GS2C_STONE_BAG_EXTEND, new S2C_StoneBagExtend { totalBagCount = c.StoneBagSize });
    }

    // Guardian (守护): trained a few times a day with guardian coins (then a cool-down, cleared for gold), its
    // level up to the character's; the stars (神灵) it opens have slots refreshed or raised for gold.
    public const int DAILY_STAR = 1030;

    void StarError(Session s, int code)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_STAR_ERROR, new S2C_ErrorCode { errCode = code });
    }

    void SendStarLevel(Session s)
    {
        Character c = s.Character;
        s.Send(Packet.PacketTypeS2C.GS2C_STAR_LEVEL_INFO, new S2C_StarLevelInfo { starLevel = c.StarLevel, starExp = c.StarExp, coolDown = Math.Max(0, c.StarCoolUntil - Now()) });
    }

    void SendStarDaily(Session s)
    {
        S2C_Get_Daily_Info info = new S2C_Get_Daily_Info();
        info.infos.Add(new GetDailyInfo { type = DAILY_STAR, cnt = s.Character.StarUsesLeft, useCnt = s.Character.StarUsesDone });
        s.Send(Packet.PacketTypeS2C.GS2C_GET_DAILY_INFO, info);
    }

    static S2C_StarItemInfo StarItems(Character c, int? only)
    {
        S2C_StarItemInfo info = new S2C_StarItemInfo();
        foreach (KeyValuePair<int, List<int[]>> star in c.StarItems)
        {
            if (only != null && star.Key != only) continue;
            StarItemDataInfo item = new StarItemDataInfo { starID = star.Key };
            foreach (int[] slot in star.Value) item.starData.AddRange(slot);
            info.stars.Add(item);
        }
        return info;
    }

    void StarUseDaily(Session s, C2S_StarUseID m)
    {
        Character c = s.Character;
        StarAddExpConfig add = Rows<StarAddExpConfig>("StarAddExpConfig").Find(r => r.level == m.id);
        List<StarUseConfig> uses = Rows<StarUseConfig>("StarUseConfig");
        StarUseConfig use = uses.Find(r => r.id == c.StarUsesDone) ?? uses[uses.Count - 1];
        List<StarExpConfig> exps = Rows<StarExpConfig>("StarExpConfig");
        if (add == null || c.StarUsesLeft <= 0 || c.StarCoolUntil > Now() || c.StarLevel >= c.Level)
        {
            StarError(s, add != null && c.StarLevel >= c.Level ? ERR_LEVEL : ERR_NOT_OPEN);
            return;
        }
        if (c.Star < add.star || c.Pay(0, use.costRmb) != 0)
        {
            StarError(s, c.Star < add.star ? ERR_STAR : ERR_RMB);
            return;
        }
        c.Star -= add.star;
        SendWallet(s);
        c.StarExp += add.exp;
        StarExpConfig need;
        while (c.StarLevel < c.Level && (need = exps.Find(r => r.level == c.StarLevel)) != null && c.StarExp >= need.exp)
        {
            c.StarExp -= need.exp;
            c.StarLevel++;
        }
        c.StarUsesLeft--;
        c.StarUsesDone++;
        c.StarCoolUntil = Now() + use.coolDown;
        SendWallet(s);
        SendStarLevel(s);
        SendStarDaily(s);
    }

    void StarClearCooldown(Session s)
    {
        Character c = s.Character;
        int left = c.StarCoolUntil - Now();
        if (left <= 0)
        {
            StarError(s, ERR_NOT_OPEN);
            return;
        }
        if (!Pay(s, 0, (left + 59) / 60, StarError)) return;
        c.StarCoolUntil = 0;
        s.Send(Packet.PacketTypeS2C.GS2C_STAR_COOL_INFO, new S2C_StarCoolInfo());
    }

    // A slot of an open star: refreshed to a random attribute of the star's groups and quality, or (foster) raised
    // within its quality.
    void StarSlot(Session s, C2S_StarRefresh m, bool foster)
    {
        Character c = s.Character;
        StarItemConfig star = Rows<StarItemConfig>("StarItemConfig").Find(r => r.id == m.starID);
        StarConfig cost = Rows<StarConfig>("StarConfig")[0];
        List<int[]> slots;
        if (!c.StarItems.TryGetValue(m.starID, out slots)) slots = new List<int[]>();
        int[] slot = slots.Find(x => x[0] == m.slot);
        if (star == null || star.lockLevel > c.StarLevel || m.slot < 0 || m.slot >= star.starCount || (foster && slot == null))
        {
            StarError(s, ERR_NOT_OPEN);
            return;
        }
        if (!Pay(s, 0, foster ? cost.fosterStarCost : cost.refreshCost, StarError)) return;
        List<StarGroupConfig> groups = Rows<StarGroupConfig>("StarGroupConfig");
        if (slot == null)
        {
            slot = new int[3];
            slot[0] = m.slot;
            slots.Add(slot);
            c.StarItems[m.starID] = slots;
        }
        int group = foster ? slot[1] / 10 : new[] { star.group1, star.group2, star.group3 }.Where(g => g != 0).ElementAt(ms_random.Next(star.group3 != 0 ? 3 : star.group2 != 0 ? 2 : 1));
        int quality = foster ? slot[1] % 10 : ms_random.Next(4);
        StarGroupConfig row = groups.Find(g => g.starGroup == group);
        TFloat[] range = new[] { row.minValueGreen, row.maxValueGreen, row.minValueBlue, row.maxValueBlue, row.minValuePurple, row.maxValuePurple, row.minValueGold, row.maxValueGold };
        int min = (int)(range[quality * 2].ToFloat() * row.digit), max = (int)(range[quality * 2 + 1].ToFloat() * row.digit);
        slot[1] = group * 10 + quality;
        slot[2] = foster ? Math.Min(max, slot[2] + 1 + ms_random.Next(Math.Max(1, (max - min) / 2))) : min + ms_random.Next(max - min + 1);
        s.Send(Packet.PacketTypeS2C.GS2C_STAR_ITEM_INFO, StarItems(c, m.starID));
    }

    // Titles (称号): the titles won (some for a while) and the progress towards the others; one is worn.
    bool HasTitle(Character c, int titleID)
    {
        int until;
        return c.Titles.TryGetValue(titleID, out until) && (until == 0 || until > Now());
    }

    S2C_TitleInfo TitleInfo(Character c)
    {
        S2C_TitleInfo info = new S2C_TitleInfo();
        foreach (TitleConfig row in Rows<TitleConfig>("TitleConfig"))
        {
            int until, count;
            if (c.Titles.TryGetValue(row.id, out until)) info.titles.Add(new UnlockTitleInfo { titleID = row.id, remainSecond = until == 0 ? -1 : Math.Max(0, until - Now()) });
            else if (row.var != 0 && c.TitleCounts.TryGetValue(row.var, out count)) info.waitTitles.Add(new WaitTitleInfo { titleID = row.id, count = count });
        }
        return info;
    }

    // Play towards the titles (TitleConfig.var: 0 a quest finished, else the monster beaten): a title is won at its
    // achieveCount, for its validMinute (0: for good), and the client told.
    void CountTitles(Session s, int var, int count)
    {
        Character c = s.Character;
        int had;
        c.TitleCounts.TryGetValue(var, out had);
        c.TitleCounts[var] = had + count;
        S2C_NewTitleInfo won = new S2C_NewTitleInfo();
        foreach (TitleConfig row in Rows<TitleConfig>("TitleConfig"))
        {
            if (row.var != var || c.Titles.ContainsKey(row.id) || had + count < row.achieveCount) continue;
            c.Titles[row.id] = row.validMinute == 0 ? 0 : Now() + row.validMinute * 60;
            won.titleIDs.Add(row.id);
        }
        if (won.titleIDs.Count > 0) s.Send(Packet.PacketTypeS2C.GS2C_NEW_TITLE_INFO, won);
    }

    void SetTitle(Session s, C2S_SetTitleInfo m)
    {
        Character c = s.Character;
        if (m.titleID != -1 && !HasTitle(c, m.titleID))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_TITLE_ERROR, new S2C_ErrorCode { errCode = ERR_NOT_OPEN });
            return;
        }
        c.TitleID = m.titleID;
        s.Send(Packet.PacketTypeS2C.GS2C_TITLE_SELECT_INFO, new S2C_SelectTitleInfo { titleID = m.titleID });
    }

    // The costume ball (化装舞会): open daily for its hours (DanceConfig); the player joins, puts on a costume (bought, or
    // a random one for money) and is ranked by the wins in a row.
    public const int DAILY_DANCE = 1026;
    public const int DANCE_RANK_PAGE = 10;

    public const int DAILY_DANCE_MATCH = 1027;
    public const double DANCE_MATCH_LATE = 5 / 60.0;                   // the battles begin five minutes in (MatchPrefab)

    bool DanceOpen(double late = 0)
    {
        DanceConfig dance = Rows<DanceConfig>("DanceConfig")[0];
        DateTime now = World.Clock;
        double hour = now.Hour + now.Minute / 60.0, start = dance.startTime.ToFloat();
        return hour >= start + late && hour < start + dance.duration.ToFloat();
    }

    void SendDanceDaily(Session s)
    {
        S2C_Get_Daily_Info info = new S2C_Get_Daily_Info();
        info.infos.Add(new GetDailyInfo { type = DAILY_DANCE, cnt = DanceOpen() ? 1 : 0 });
        info.infos.Add(new GetDailyInfo { type = DAILY_DANCE_MATCH, cnt = DanceOpen(DANCE_MATCH_LATE) ? 1 : 0 });
        s.Send(Packet.PacketTypeS2C.GS2C_GET_DAILY_INFO, info);
    }

    int DanceRank(Character c)
    {
        int rank = 1;
        foreach (Character o in World.Characters) if (o != c && o.DanceBestWins > c.DanceBestWins) rank++;
        return rank;
    }

    void SendDancer(Session s)
    {
        Character c = s.Character;
        s.Send(Packet.PacketTypeS2C.GS2C_DANCE_PLAYER_INGO, new S2C_DancePlayerInfo
        {
            costumeID = c.CostumeID, winCnt = c.DanceWins, winHigh = c.DanceBestWins, currHp = c.DanceHp,
            oldMaxHp = Rows<CostumeConfig>("CostumeConfig").Where(r => r.id == c.CostumeID).Select(r => r.hp).FirstOrDefault(),   // of it, the hp missing shown
            rank = DanceRank(c), recoverCnt = DanceRecovers(c) + 1, bReady = false,            // never waiting for a match: a dance battle is fought at once
        });
    }

    void JoinDance(Session s)
    {
        if (!DanceOpen())
        {
            s.Send(Packet.PacketTypeS2C.GS2C_DANCE_ERROR, new S2C_CommErrorReturn { errorCode = ERR_NOT_NOW });
            return;
        }
        s.Character.Dancing = true;
        SendDancer(s);
    }

    // A costume of the VIP level's costumes (costumeLevel) for its price, or (random) any of them for the ball's gold.
    void SetCostume(Session s, int costumeID, bool random)
    {
        Character c = s.Character;
        int level = VipRow(c).costumeLevel;
        List<CostumeConfig> costumes = Rows<CostumeConfig>("CostumeConfig").FindAll(r => r.level <= level);
        CostumeConfig row = random ? (costumes.Count > 0 ? costumes[ms_random.Next(costumes.Count)] : null) : costumes.Find(r => r.id == costumeID);
        if (!c.Dancing || row == null)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_DANCE_ERROR, new S2C_CommErrorReturn { errorCode = c.Dancing ? ERR_NOT_OPEN : ERR_NOT_NOW });
            return;
        }
        int money = random ? 0 : row.costMoney;
        if (!Pay(s, money, random ? Rows<DanceConfig>("DanceConfig")[0].randomCost : row.costRmb))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_DANCE_ERROR, new S2C_CommErrorReturn { errorCode = money > 0 ? ERR_MONEY : ERR_RMB });
            return;
        }
        c.CostumeID = row.id;
        c.DanceHp = row.hp;
        if (c.DanceWins < 0) c.DanceWins = 0;
        SendDancer(s);
    }

    static GameServer.Fighter CostumeFighter(int id, CostumeConfig row, int hp, BattleActor.BattleSide side)
    {
        return new GameServer.Fighter { Id = id, Side = side, Pos = (int)BattlePos.MiddleFront, Hp = hp, MaxHp = row.hp, Atk = row.atk, Skill = row.norSkill };
    }

    // A dance battle in costume against another dancer of the ball (else a guest in a costume of the table): the hp
    // left is kept for the next; a win adds to the wins in a row and its rewards grow with them (DanceTable's
    // formulas), a loss ends the run with the loser's rewards and the costume's hp back.
    void DanceBattle(Session s)
    {
        Character c = s.Character;
        List<CostumeConfig> costumes = Rows<CostumeConfig>("CostumeConfig");
        CostumeConfig mine = costumes.Find(r => r.id == c.CostumeID);
        if (!DanceOpen(DANCE_MATCH_LATE) || !c.Dancing || mine == null || c.DanceHp <= 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_DANCE_ERROR, new S2C_CommErrorReturn { errorCode = DanceOpen(DANCE_MATCH_LATE) ? ERR_NOT_OPEN : ERR_NOT_NOW });
            return;
        }
        List<Character> rivals = World.Characters.Where(o => o != c && o.Dancing && o.CostumeID > 0).ToList();
        Character rival = rivals.Count > 0 ? rivals[ms_random.Next(rivals.Count)] : null;
        CostumeConfig theirs = rival != null ? costumes.Find(r => r.id == rival.CostumeID) : costumes[ms_random.Next(costumes.Count)];
        List<GameServer.Fighter> fighters = new List<GameServer.Fighter>
        {
            CostumeFighter(c.Uid, mine, c.DanceHp, BattleActor.BattleSide.LEFT),
            CostumeFighter(rival != null ? rival.Uid : MONSTER_ID_BASE, theirs, theirs.hp, BattleActor.BattleSide.RIGHT),
        };
        // the client dresses each dancer by its info: the costume as its job, with the costume's hp
        for (int i = 0; i < fighters.Count; i++)
        {
            CostumeConfig costume = i == 0 ? mine : theirs;
            Character who = i == 0 ? c : rival;
            fighters[i].Player = who != null ? SceneInfoOf(who) : new ScenePlayerInfo { uid = MONSTER_ID_BASE, name = costume.name, lv = c.Level };
            fighters[i].Player.jobid = costume.id;
            fighters[i].Player.maxHp = costume.hp;
        }
        ixtador.BattleRecord rec = Fight(ixtador.BattleRecord.BattleType.DANCE, fighters);
        InBattle(c, rec);
        bool win = rec.result == ixtador.BattleRecord.BattleResult.WIN;
        DanceConfig d = Rows<DanceConfig>("DanceConfig")[0];
        int wins = Math.Min(c.DanceWins, 30) + 4, lv = c.Level;
        int needExp = Tables.Rows<ExpConfig>("ExpConfig.protodata").Where(r => r.level == lv).Select(r => r.needExp).FirstOrDefault();
        int honor = win ? (int)(lv * (d.k1 + wins * d.b1.ToFloat())) : (int)(lv * d.k1 * 0.5);
        int money = win ? lv * (d.k2 + wins * d.b2) : (int)(lv * d.k2 * 0.5);
        int fame = win ? (int)(40 * (d.k3 + wins * d.b3.ToFloat())) : 20 * d.k3;
        int exp = win ? (int)(needExp * (d.k4.ToFloat() + wins * d.b4.ToFloat()) + lv * d.c4) : (int)(needExp * d.k4.ToFloat() * 0.5 + lv * d.c4 * 0.5);
        s.Send(Packet.PacketTypeS2C.GS2C_DANCE_BATTLE, new S2C_DanceBattleRecord { record = rec });
        S2C_DanceBattleReward reward = new S2C_DanceBattleReward { bWin = win ? 1 : 0 };
        reward.rewards.Add(new Reward { type = Reward.RewardType.MONEY, count = money });
        reward.rewards.Add(new Reward { type = Reward.RewardType.HONOR, count = honor });
        reward.rewards.Add(new Reward { type = Reward.RewardType.EXP, count = exp });
        reward.rewards.Add(new Reward { type = Reward.RewardType.FAME, count = fame });
        s.Send(Packet.PacketTypeS2C.GS2C_DANCE_BATTLE_REWARD, reward);
        c.Money += money;
        c.Honor += honor;
        c.Fame += fame;
        GiveExp(s, exp);
        SendWallet(s);
        c.DanceWins = win ? c.DanceWins + 1 : 0;
        c.DanceBestWins = Math.Max(c.DanceBestWins, c.DanceWins);
        c.DanceHp = win ? fighters[0].Hp : mine.hp;
        SendDancer(s);
    }

    // today's refills (the ball is held once a day)
    int DanceRecovers(Character c)
    {
        return c.DanceRecoverDay == World.Today() ? c.DanceRecovers : 0;
    }

    // The dancer's hp refilled for gold (a VIP right, VIPUpgradeConfig.costumeRefreshHp), dearer each time of the
    // day (DanceFullConfig by the refill's count, the last price after).
    void DanceRecoverHp(Session s)
    {
        Character c = s.Character;
        CostumeConfig mine = Rows<CostumeConfig>("CostumeConfig").Find(r => r.id == c.CostumeID);
        List<DanceFullConfig> prices = Rows<DanceFullConfig>("DanceFullConfig");
        int count = DanceRecovers(c) + 1;
        if (!c.Dancing || mine == null || c.DanceHp >= mine.hp || VipRow(c).costumeRefreshHp == 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_DANCE_ERROR, new S2C_CommErrorReturn { errorCode = ERR_NOT_OPEN });
            return;
        }
        if (!Pay(s, 0, (prices.Find(r => r.count == count) ?? prices.Find(r => r.count == -1)).rmb,
            (x, code) => x.Send(Packet.PacketTypeS2C.GS2C_DANCE_ERROR, new S2C_CommErrorReturn { errorCode = code }))) return;
        c.DanceRecovers = count;
        c.DanceRecoverDay = World.Today();
        c.DanceHp = mine.hp;
        SendDancer(s);
    }

    void DanceRanks(Session s, C2S_GetRankTopInfo m)
    {
        List<Character> dancers = World.Characters.Where(c => c.DanceWins >= 0).OrderByDescending(c => c.DanceBestWins).ThenBy(c => c.Uid).ToList();
        S2C_DanceRankInfo info = new S2C_DanceRankInfo();
        for (int i = m.page * DANCE_RANK_PAGE; i < dancers.Count && i < (m.page + 1) * DANCE_RANK_PAGE; i++)
            info.ranks.Add(new DanceRank { rank = i + 1, name = dancers[i].Name, level = dancers[i].Level, winCnt = dancers[i].DanceBestWins });
        s.Send(Packet.PacketTypeS2C.GS2C_DANCE_RANK_INFO, info);
    }
}
