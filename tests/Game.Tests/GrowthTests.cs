using System;
using System.Collections.Generic;
using System.Linq;
using ixtador;
using Xunit;

public class GrowthTests
{
    const string Panel = "UI_JBPMQ/contents/";
    const string Foster = Panel + "m_tabPrefabs2(Clone)/";
    const string Drug = Panel + "m_tabPrefabs3(Clone)/drug/";
    const string MsgOk = "m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)";

    /// <summary>
    /// Opens the dock, then the character panel's button.
    /// </summary>
    static readonly string[] OpenPanel = OpenDock("JueSe");

    static string[] OpenDock(string button)
    {
        return new[] { "tap Globals/UI_Main/dock/btnOpen", "tap Globals/UI_Main/dock/buttons/" + button, "wait 100" };
    }

    /// <summary>
    /// Joins the script parts in the order given.
    /// </summary>
    static string[] Then(params IEnumerable<string>[] parts)
    {
        return parts.SelectMany(p => p).ToArray();
    }

    static Character Hero(GameRun run)
    {
        // Throws unless the server holds exactly one character.
        return run.Server.World.Characters.Single();
    }

    // A new character is made, given what the test needs (stages cleared, features open, money), then logs in again.
    static string Play(GameRun run, System.Action<Character> given, params IEnumerable<string>[] script)
    {
        // The first run makes the character and quits. The server-side changes below are then made
        // while it is offline, and the second run logs in and loads them.
        run.Play(GameRun.ToTown("alice", "林风"));
        given(Hero(run));
        return run.Play(GameRun.Login("alice", Then(script)));
    }

    [Fact]
    public void TrainingIsPaidInSilverAndKeptWhenSaved()
    {
        using (GameRun run = new GameRun())
        {
            string shown = Play(run, c => c.Unlocks.Add((int)Enums.UILockType.ZHUANJIU), OpenPanel, new[]
            {
                "tap UI_JBPMQ/tabs/tab3",
                "wait 20",
                "tap " + Foster + "content/fosterBtn",
                "wait 80",
                "tap " + Foster + "content/saveBtn",
                "wait 80",
                "show " + Foster,
            });
            Character c = Hero(run);
            // The money left after the 100-silver training shown on the panel.
            Assert.Equal(900, c.Money);
            // Saving leaves no pending training offer.
            Assert.Null(c.FosterOffer);
            Assert.Contains("value  \"900\"\n", shown);
            // Base strength 12; a positive training result shows as "+n", and otherwise none is
            // shown.
            Assert.Contains("力量    " + (c.Foster[0] > 0 ? "12+" + c.Foster[0] : "12") + "\"", shown);
            Assert.Contains("普通培养100银币", shown);
        }
    }

    [Fact]
    public void ADrugFromTheBagOrBoughtWithGoldRaisesItsCount()
    {
        using (GameRun run = new GameRun())
        {
            // 20 gold and one strength drug in the bag: the first add uses the bag's drug, the
            // second must buy one.
            string shown = Play(run, c => { c.Unlocks.Add((int)Enums.UILockType.SHIDE); c.Rmb = 20; GameServer.GiveItem(c, 3001, 1); }, OpenPanel, new[]
            {
                "tap UI_JBPMQ/tabs/tab4",
                "wait 20",
                "tap " + Drug + "list/m_itemPrefab(Clone)/add",
                "wait 80",
                "show " + Drug,
                "show m_messageBoxPrefab(Clone)",
                "tap " + MsgOk,
                "tap " + Drug + "list/m_itemPrefab(Clone)/add",
                "wait 20",
                "tap " + MsgOk,
                "wait 80",
                "show " + Drug,
            });
            // The output before the first message box is the state after the bag's drug alone.
            string fromBag = shown.Substring(0, shown.IndexOf("m_messageBoxPrefab"));
            Assert.Contains("力量药剂  1/10", fromBag);
            Assert.Contains("力量 +10", fromBag);
            Assert.Contains("服用了力量药剂，增加10点力量", shown);
            // 20 − 8: the bought drug cost 12 gold.
            Assert.Equal(8, Hero(run).Rmb);
            Assert.Equal(2, Hero(run).Drugs[3001]);
            // The bag's only drug was used up.
            Assert.Empty(Hero(run).Bag);
            Assert.Contains("力量药剂  2/10", shown);
            // 10 from the first drug plus 9 from the second gives 19.
            Assert.Contains("力量 +19", shown);
        }
    }

    [Fact]
    public void SkillsAreLearnedFromTheMasterRaisedWithHonorAndChosen()
    {
        using (GameRun run = new GameRun())
        {
            string shown = Play(run, c =>
            {
                // The cleared stages, the unlocks and level 5 make the skill master's offer appear
                // at login.
                c.ClearedStages.AddRange(new[] { 20010, 20020 });
                c.Unlocks.AddRange(new[] { (int)Enums.UILockType.com_skill_puton, (int)Enums.UILockType.Skill });
                c.Level = 5;
                c.Honor = 100;
            }, new[]
            {
                "wait 600",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnQianWang(Clone)",
                "wait 400",
                "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)#2/btn",
                "wait 100",
                "tap UI_SkillGet/contents/base/btn",
                "wait 80",
                "tap UI_SkillGet/contents/base/btn",
                "wait 80",
                "show UI_SkillGet/contents",
                "tap UI_SkillGet/closeBtn",
            }, OpenDock("JiNeng"), new[]
            {
                "tap UI_Skill/contents/base/UpBtn",
                "wait 80",
                "tap UI_Skill/contents/base/UpBtn",     // to level 3: 120 honor
                "show m_messageBoxPrefab(Clone)/info",
                "tap UI_Skill/contents/list/tab1",
                "wait 20",
                "tap UI_Skill/contents/base/ChoseSkillBtn",
                "wait 80",
                "show UI_Skill",
            });
            Character hero = Hero(run);
            Assert.Contains("恭喜您已经学完了所有技能", shown);
            Assert.Contains("SkillName  \"战吼\"", shown);
            Assert.Contains("ChoseSkillBtn  [button disabled]", shown);
            // 100 honor − 60 for level 2 leaves 40, short of the 120 that level 3 needs.
            Assert.Contains("value  \"40\"\n", shown);
            Assert.Contains("info  \"荣誉不足\"", shown);
            // Skill 101 was raised once to level 2; skill 102 was learned and stays at level 1.
            Assert.Equal(new Dictionary<int, int> { { 101, 2 }, { 102, 1 } }, hero.Skills);
            Assert.Equal(101, hero.NorSkill);
            Assert.Equal(102, hero.SpeSkill);
        }
    }

    [Fact]
    public void TalentPointsArePutInAndClearedTheFirstTimeFree()
    {
        using (GameRun run = new GameRun())
        {
            const string Talent = Panel + "m_tabPrefabs1(Clone)/";
            // Level 22 with the talent tab unlocked: two points to spend.
            string shown = Play(run, c => { c.Unlocks.Add((int)Enums.UILockType.WAIHUAN); c.Level = 22; }, OpenPanel, new[]
            {
                "tap UI_JBPMQ/tabs/tab2",
                "wait 30",
                "tap " + Talent + "contentDes/btnAdd",
                "wait 80",
                "show " + Talent + "contentDes",
                "show " + Talent + "point",
                "tap " + Talent + "btnClear",
                "wait 20",
                "tap " + MsgOk,
                "wait 80",
                "show " + Talent + "point",
            });
            Assert.Contains("lv  \"等级：1/5\"", shown);
            Assert.Contains("每级提升2点力量。", shown);
            // After one point is put in, one is left; after the clear, both are back.
            Assert.Contains("point  \"剩余神装点    1\"", shown);
            Assert.Contains("point  \"剩余神装点    2\"", shown);
            Assert.Empty(Hero(run).Talents);
            // The first clear is counted, and the talents are empty again.
            Assert.Equal(1, Hero(run).TalentClears);
        }
    }

    [Fact]
    public void APartnerIsRecruitedAtTheRecruiterForMoneyAndOneNeedingMoreFameIsNot()
    {
        using (GameRun run = new GameRun())
        {
            string shown = Play(run, c =>
            {
                c.ClearedStages.Add(20020);
                c.Unlocks.Add((int)Enums.UILockType.com_pet);
                // One short of the 100 fame that the first partner listed needs.
                c.Fame = 99;
                c.Money = 6000;
            }, new[]
            {
                "wait 600",
                "show m_messageBoxPrefab(Clone)/info",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnQianWang(Clone)",
                "wait 400",
                "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)/btn",
                "wait 100",
                "show UI_PetRecruit/contents/m_petMessPrefab(Clone)/name",
                "tap UI_PetRecruit/contents/m_petMessPrefab(Clone)/btn",      // it needs 100 fame
                "show m_messageBoxPrefab(Clone)/info",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)",
                "tap UI_PetRecruit/contents/m_petListPrefab(Clone)/gridlist/PetReItem(Clone)#2",
                "tap UI_PetRecruit/contents/m_petMessPrefab(Clone)/btn",
                "wait 80",
                "show UI_PetRecruit",
            });
            Assert.Contains("你有新的伙伴可以召唤", shown);
            Assert.Contains("name  \"火精灵\"", shown);
            Assert.Contains("info  \"声望不足，无法招募该伙伴\"", shown);
            Assert.Contains("petCount  \"伙伴数    1/9\"", shown);
            // 6000 − 5000: the partner recruited cost 1000 silver.
            Assert.Contains("value  \"5000\"\n", shown);
            // Only the partner recruited, id 1, is owned, and it is resting, not sent to battle.
            Assert.Equal(new[] { 1 }, Hero(run).Pets.Keys);
            Assert.Equal(Pet.PetState.REST, Hero(run).Pets[1].State);
        }
    }

    [Fact]
    public void APartnersSkillIsRaisedWithHonorItIsTrainedSentToBattleCalledBackReleasedAndHiredBack()
    {
        using (GameRun run = new GameRun())
        {
            const string Page = "UI_Pet/";
            string shown = Play(run, c =>
            {
                c.Unlocks.Add((int)Enums.UILockType.com_pet);
                c.Honor = 100;
                // A partner of level 3, so its skill can rise above level 1.
                c.Pets[2] = new GrowthPet { Id = 2, Level = 3 };
            }, OpenDock("HuanShen"), new[]
            {
                "tap " + Page + "m_petSkillPrefab(Clone)/upBtn",
                "wait 80",
                "show " + Page + "m_petSkillPrefab(Clone)",
                "tap " + Page + "contents/tab1",
                "wait 20",
                "tap " + Page + "m_petFosterPrefab(Clone)/content/fosterBtn",
                "wait 80",
                "tap " + Page + "m_petFosterPrefab(Clone)/content/saveBtn",
                "wait 80",
                "show " + Page + "m_petFosterPrefab(Clone)",
                "tap " + Page + "contents/tab0",
                "wait 20",
                "tap " + Page + "m_petAttrPrefab(Clone)/message/btn1",
                "wait 80",
                "show " + Page + "m_petAttrPrefab(Clone)/message",
                "tap " + Page + "m_petAttrPrefab(Clone)/message/btn3",
                "wait 80",
                "tap " + Page + "m_petAttrPrefab(Clone)/message/btn2",
                "wait 80",
                "show UI_Pet",
                "tap UI_Pet/closeBtn",
                "touch Actors/NpcProto(Clone)#6",
                "wait 400",
                "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)/btn",
                "wait 100",
                "tap UI_PetRecruit/contents/m_petMessPrefab(Clone)/btn1",
                "wait 80",
                "show UI_PetRecruit/contents/petCount",
            });
            GrowthPet pet = Hero(run).Pets[2];
            Assert.Contains("lv  \"LV 2级\"", shown);
            // 100 honor − 72 for the skill's raise to level 2.
            Assert.Contains("value  \"28\"\n", shown);
            Assert.Contains("value  \"700\"\n", shown);
            // The partner's base 0, with the training shown as " +n" only when positive.
            Assert.Contains("物攻资质    " + (pet.Foster[0] > 0 ? "0 +" + pet.Foster[0] : "0") + "\"", shown);
            Assert.Contains("btn3  [button]", shown);
            Assert.Equal(2, pet.NorSkillLevel);
            // released, the page says there is no partner and has moved the partner's panels off screen
            Assert.Contains("目前未携带伙伴", shown);
            Assert.Contains("m_petAttrPrefab(Clone)  [off screen]", shown);
            // released, it is hired back at the recruiter for nothing
            Assert.Contains("petCount  \"伙伴数    1/9\"", shown);
            Assert.Equal(Pet.PetState.REST, pet.State);
        }
    }

    [Fact]
    public void StonesAreDugInTheMinePickedIntoTheBagAndBrokenIntoClips()
    {
        using (GameRun run = new GameRun())
        {
            const string Hole = "m_stoneHoleWindow(Clone)/content/";
            // One stone waiting in the mine's first hole.
            string shown = Play(run, c => c.HoleStones[0] = 91002, OpenDock("BaoShi"), new[]
            {
                "show UI_StoneBag/contents/StoneEquipPrefab(Clone)/list",
                "tap UI_StoneBag/contents/btnGo",
                "wait 80",
                "show " + Hole + "btn0",
                "show " + Hole + "vip",
                "tap " + Hole + "grid/stone0/btn",
                "wait 80",
                "tap " + Hole + "holes/btn0",
                "wait 80",
                "show " + Hole + "count",
                "tap " + Hole + "enterBag",
                "wait 30",
                "tap UI_StoneBag/contents/m_bagPrefab(Clone)/m_rBtnPrefab(Clone)",
                "wait 20",
                "show UI_StoneBag/contents/m_stoneMessPrefab(Clone)/name",
                "tap UI_StoneBag/contents/m_stoneMessPrefab(Clone)/btnCJ",
                "wait 80",
                "show UI_StoneBag/contents/clip",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 20",
                "show UI_Help(Clone)",
            });
            Character hero = Hero(run);
            Assert.Contains("name  \"20级解锁\"", shown);     // the stone slots of the equipment
            Assert.Contains("今日你还可以免费狩猎 2 次", shown);
            Assert.Contains("今日还可免费挖矿2次", shown);       // the helper's line, the mine's count
            Assert.Contains("btn0  [button hidden]", shown);      // the auto dig and the radar: VIP rights
            Assert.Contains("vip  [button hidden]", shown);
            Assert.Contains("name  \"蓝宝石 LV1\"", shown);
            // The stone picked into the bag was broken into 4 clips, leaving the stone bag empty.
            Assert.Contains("clip  \"宝石碎片  4\"", shown);
            Assert.Single(hero.HoleStones);
            Assert.Empty(hero.StoneBag);
            Assert.Equal(4, hero.Clips);
            Assert.Equal(1200, hero.Money);
        }
    }

    [Fact]
    public void AStoneOfTheExchangeIsBoughtWithClipsIntoTheBag()
    {
        using (GameRun run = new GameRun())
        {
            const string Exchange = "m_stoneExchangePrefab(Clone)/contents/";
            // 25 clips; the first stone of the exchange needs 10.
            string shown = Play(run, c => c.Clips = 25, OpenDock("BaoShi"), new[]
            {
                "tap UI_StoneBag/contents/btnDH",
                "wait 20",
                "show " + Exchange + "list",
                "show " + Exchange + "needClip",
                "tap " + Exchange + "btnExchange",
                "wait 80",
                "show " + Exchange + "clip",
                "tap " + Exchange + "btnBag",
                "wait 20",
                "tap UI_StoneBag/contents/m_bagPrefab(Clone)/m_rBtnPrefab(Clone)",
                "wait 20",
                "show UI_StoneBag/contents/m_stoneMessPrefab(Clone)/name",
            });
            Character hero = Hero(run);
            Assert.Contains("needClip  \"需求碎片：10\"", shown);     // the first stone of the exchange, 红宝石
            Assert.Contains("name  \"蓝宝石\"", shown);
            // 25 − 10 leaves 15.
            Assert.Contains("clip  \"宝石碎片  15\"", shown);
            Assert.Contains("name  \"红宝石 LV1\"", shown);
            Assert.Equal(15, hero.Clips);
            // The bought stone is in the bag's first slot.
            Assert.Equal(91001, hero.Stones[hero.StoneBag[0]].id);
        }
    }

    [Fact]
    public void TheStoneBagIsExtendedForGoldByItsLockedSlot()
    {
        using (GameRun run = new GameRun())
        {
            const string Bag = "UI_StoneBag/contents/m_bagPrefab(Clone)/";
            // 20 gold; the extension costs 15.
            string shown = Play(run, c => c.Rmb = 20, OpenDock("BaoShi"), new[]
            {
                "tap " + Bag + "m_rBtnPrefab(Clone)#10/lock9",
                "wait 20",
                "show m_messageBoxPrefab(Clone)",
                "tap " + MsgOk,
                "wait 80",
                "show " + Bag,
            });
            Assert.Contains("花费15金币扩充背包", shown);
            Assert.Contains("lock9  [button hidden disabled]", shown);
            // Opening the locked tenth slot (lock9) makes the bag 10 slots.
            Assert.Equal(10, Hero(run).StoneBagSize);
            // 20 − 15.
            Assert.Equal(5, Hero(run).Rmb);
        }
    }

    [Fact]
    public void TheGuardianIsTrainedWithGuardianCoinsFromTheHelperAndItsCoolDownClearedForGold()
    {
        using (GameRun run = new GameRun())
        {
            const string Guardian = "UI_Star/m_xingXiangPrefab(Clone)/";
            string shown = Play(run, c =>
            {
                c.Unlocks.AddRange(new[] { (int)Enums.UILockType.UI_STAR, (int)Enums.UILockType.UILockType_AssistantButton });
                // 100 guardian coins, 10 gold for the cool-down.
                c.Star = 100;
                c.Level = 5;
                c.Rmb = 10;
            }, new[]
            {
                "wait 50",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 50",
                "show UI_Help(Clone)/contents/list",
                "tap UI_Help(Clone)/contents/list/m_itemPrefab(Clone)#9/m_QianWangPrefab(Clone)",
                "wait 100",
                "tap " + Guardian + "m_addBtn",
                "wait 80",
                "show UI_Star",
                "tap " + Guardian + "m_coolDownBtn",
                "wait 20",
                "tap " + MsgOk,
                "wait 80",
                "show " + Guardian,
            });
            Character hero = Hero(run);
            Assert.Contains("今日还可以进行升级守护5次", shown);
            Assert.Contains("m_lvT  \"守护等级：2级\"", shown);
            Assert.Contains("m_countT  \"今日还可提升守护经验：4次\"", shown);
            // 100 − 90: the training cost 10 guardian coins.
            Assert.Contains("value  \"90\"\n", shown);
            Assert.Contains("m_coolDownBtn  [button]", shown);
            // Only the guardian page's last show is checked, after the cool-down was cleared.
            Assert.Contains("m_coolDownBtn  [button hidden]", shown.Substring(shown.LastIndexOf("m_xingXiangPrefab(Clone)")));
            Assert.Equal(2, hero.StarLevel);
            // 10 − 5: clearing the cool-down cost 5 gold.
            Assert.Equal(5, hero.Rmb);
            Assert.Equal(0, hero.StarCoolUntil);
        }
    }

    [Fact]
    public void AGuardianStarsSlotIsRefreshedAndRaisedForGoldOnTheStarTab()
    {
        using (GameRun run = new GameRun())
        {
            const string Star = "UI_Star/m_xingZuoPrefab(Clone)/";
            string shown = Play(run, c =>
            {
                c.Unlocks.AddRange(new[] { (int)Enums.UILockType.UI_STAR, (int)Enums.UILockType.UILockType_AssistantButton });
                c.Level = 5;
                // 15 gold: 5 for the refresh plus 10 for the raise, leaving 0.
                c.Rmb = 15;
            }, new[]
            {
                "wait 50",
                "tap Globals/UI_Main/topbar/XiaoZhuShou(Clone)",
                "wait 50",
                "tap UI_Help(Clone)/contents/list/m_itemPrefab(Clone)#9/m_QianWangPrefab(Clone)",
                "wait 100",
                "tap UI_Star/m_tab1",
                "wait 50",
                "tap " + Star + "m_refreshBtn",
                "wait 20",
                "show m_messageBoxPrefab(Clone)",
                "tap " + MsgOk,
                "wait 80",
                "tap " + Star + "m_fosterBtn",
                "wait 20",
                "show m_messageBoxPrefab(Clone)",
                "tap " + MsgOk,
                "wait 80",
                "show " + Star + "m_xingZuoAttrList",
            });
            Character hero = Hero(run);
            Assert.Contains("本次操作需要花费5金币", shown);
            Assert.Contains("本次操作需要花费10金币", shown);
            // Only the slot list's last show, after both payments.
            string slots = shown.Substring(shown.LastIndexOf("m_xingZuoAttrList"));
            Assert.Contains("m_name  \"神5\"", slots);
            // The number of the marker's occurrences: four slots not yet refreshed.
            Assert.Equal(4, slots.Split("未刷新神等").Length - 1);
            Assert.Equal(0, hero.StarItems[1].Single()[0]);
            Assert.Equal(0, hero.Rmb);
        }
    }

    [Fact]
    public void ATitleWonByPlayingTheFirstQuestThroughIsWornFromThePlayerInfoPanel()
    {
        using (GameRun run = new GameRun())
        {
            // the first quest taken from the village chief, its stage played through and the quest handed in
            const string Trace = "tap Globals/UI_Main/btnTrace";
            const string Talk = "tap m_npcTalkPrefab(Clone)/contents/list/m_itemPrefab(Clone)/btn";
            const string UnlockOk = "tap m_unlockPrefab(Clone)/contents/btnOk";
            string shown = run.Play(GameRun.ToTown("alice", "林风", Then(new[]
            {
                Trace, "wait 300", Talk, Talk, Talk, "wait 100", "touch Portal", "wait 200", "touch Portal", "wait 50", "tap UI_Instance/contents/list/m_itemPrefab(Clone)", "wait 150",
            }, GameRun.ClearFirstStage, new[]
            {
                UnlockOk, "wait 300", UnlockOk, "wait 100",
            }, OpenDock("JiNeng"), new[]
            {
                "tap UI_Skill/contents/base/UpBtn", "tap UI_Skill/closeBtn", "wait 10",
                // the stage opened the first skill: learned at the skill master at once; not raised past the level
                "touch Actors/NpcProto(Clone)#4", "wait 400", Talk, "wait 100",
                "tap UI_SkillGet/contents/base/btn", "wait 80", "tap UI_SkillGet/closeBtn", "wait 10",
            }, OpenDock("JiNeng"), new[]
            {
                "tap UI_Skill/contents/base/UpBtn", "wait 10", "show m_messageBoxPrefab(Clone)", "show m_messageBoxPrefab(Clone)#2", "tap UI_Skill/closeBtn", "wait 10",
                Trace, "wait 300", Talk, Talk, Talk, "wait 100",
            }, OpenPanel, new[]
            {
                "show " + Panel + "m_tabPrefabs4(Clone)",
                "tap UI_JBPMQ/tabs/tab1",
                "wait 20",
                "tap " + Panel + "m_tabPrefabs0(Clone)/m_playerInfoPrefab(Clone)/TitleBtn",
                "wait 80",
                "tap UI_TitlePrefab(Clone)/m_useBtn",
                "wait 80",
                "show UI_TitlePrefab(Clone)/m_attr1",
                "show UI_TitlePrefab(Clone)/m_unsnatchBtn",
            })));
            // the skills page with no skill yet moves its panel out of sight; the strengthen lesson opens its tab, whose
            // equipment list is the one the page makes (no stand-in's placeholder for the field it sets)
            Assert.Contains("not seen: UI_Skill/contents/base/UpBtn", shown);
            Assert.Contains("name  \"武器\"", shown);
            Assert.DoesNotContain("m_equipT", shown);
            Assert.Contains("m_text0  \"当前称号：\"", shown);
            Assert.Contains("m_name  \"初出茅庐 \"", shown);
            Assert.Contains("m_unsnatchBtn  [button]", shown);
            Assert.Equal(1, Hero(run).TitleID);
            Assert.Equal(new Dictionary<int, int> { { 101, 1 } }, Hero(run).Skills);
            Assert.Contains("技能等级不能超过人物等级", shown);
        }
    }

    [Fact]
    public void AtTheCostumeBallACostumeIsBoughtForSilverADanceBattleFoughtInItAndTheRankingShown()
    {
        // server.json: the ball's hour, and the silver of the costume
        ServerSettings settings = new ServerSettings { Address = "127.0.0.1", StartTime = new DateTime(2026, 1, 1, 19, 30, 0), StartMoney = 10000 };
        using (GameRun run = new GameRun(settings))
        {
            const string Ball = "m_costumeBall(Clone)/";
            string shown = run.Play(GameRun.ToTown("alice", "林风",
                "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
                "wait 50",
                "tap UI_RiChangHuoDong(Clone)/m_list/RiChangHuoDongItem(Clone)#2/m_btnTrans/btn_CanYu(Clone)",
                "wait 80",
                "tap " + Ball + "contents/m_tabPrefabs0(Clone)/list/m_itemPrefab(Clone)",
                "tap " + Ball + "contents/m_tabPrefabs0(Clone)/chooseBtn",
                "wait 80",
                "show Globals/UI_Main/characterInfo/textMoney",
                "tap " + Ball + "tabs/tab3",
                "wait 80",
                "show " + Ball + "contents/m_tabPrefabs2(Clone)/winMatchInfoList",
                "tap " + Ball + "tabs/tab2",
                "wait 20",
                "tap " + Ball + "contents/m_tabPrefabs1(Clone)/startBtn",
                "wait 1500",
                "show m_pvpWinPrefab(Clone)",
                "show m_pvpFailPrefab(Clone)",
                "tap m_pvpWinPrefab(Clone)/m_btnOk",
                "tap m_pvpFailPrefab(Clone)/m_btnOk",
                "wait 300",
                "show"));
            Character hero = Hero(run);
            Assert.Contains("textMoney  \"0\"", shown);
            Assert.Contains("text1  \"林风\"", shown);
            Assert.Equal(1, hero.CostumeID);
            // the battle is fought, its rewards shown, and the way leads back to the town
            Assert.Matches("获得\\d+银币,\\d+荣誉,\\d+经验,\\d+声望", shown);
            // Nothing after the last PreStart in the output names Stage099, so the way back from
            // the battle was taken.
            Assert.DoesNotContain("Stage099", shown.Substring(shown.LastIndexOf("PreStart")));
            Assert.True(hero.Fame >= 20);         // won or lost, the fame of a dance battle (DanceTable)
            // The win count and the best count agree after the battle.
            Assert.Equal(hero.DanceWins, hero.DanceBestWins);
        }
    }

    [Fact]
    public void AtTheBallTheDancersHpIsRefilledForGold()
    {
        using (GameRun run = new GameRun())
        {
            const string Match = "m_costumeBall(Clone)/contents/m_tabPrefabs1(Clone)/";
            // The clock is set before the runs, so the ball is open when the page is used.
            run.Server.World.Clock = new DateTime(2026, 1, 1, 19, 30, 0);
            string shown = Play(run, c =>
            {
                c.CostumeID = 1;             // a costume put on, and a battle won with 40 hp of its 100 left
                c.DanceWins = 1;
                c.DanceHp = 40;
                c.Rmb = 12;
                // VipPoint 300 is VIP 3.
                c.VipPoint = 300;            // VIP 3, whose right the refill is
            }, new[]
            {
                "wait 50",
                "tap Globals/UI_Main/topbar/RiChangHuoDong(Clone)",
                "wait 50",
                "tap UI_RiChangHuoDong(Clone)/m_list/RiChangHuoDongItem(Clone)#2/m_btnTrans/btn_CanYu(Clone)",
                "wait 80",
                "tap m_costumeBall(Clone)/tabs/tab2",
                "wait 20",
                "show " + Match,
                "tap " + Match + "recoverBtn",
                "wait 20",
                "show m_messageBoxPrefab(Clone)",
                "tap " + MsgOk,
                "wait 80",
                "show " + Match,
            });
            Character hero = Hero(run);
            Assert.Contains("花费5金币补满当前血量", shown);       // DanceFullConfig, the first refill
            Assert.Matches("bloodNum  \"\\d+\\(\\d\\d%\\)\"", shown);
            Assert.Contains("(100%)\"", shown);
            Assert.Contains("recoverBtn  [button disabled]", shown);
            Assert.Equal(100, hero.DanceHp);
            // 12 − 5: the first refill cost 5 gold.
            Assert.Equal(7, hero.Rmb);
        }
    }

    [Fact]
    public void TheBallIsJoinedOnlyInItsHoursCostumesArePaidForAndTheRankingIsByBestWins()
    {
        using (GameRun run = new GameRun())
        using (OtherPlayer bob = new OtherPlayer(run.Server, "bob", "Bob"))
        {
            // Bob's character: Alice has none yet, so it is the only one.
            Character c = Hero(run);
            // One minute before the ball opens, so both the join and the costume are refused.
            run.Server.World.Clock = new DateTime(2026, 1, 1, 18, 59, 0);
            bob.Send(Packet.PacketTypeC2S.C2GS_JOIN_DANCE, new C2S_BlankInfo());
            bob.Send(Packet.PacketTypeC2S.C2GS_SET_COSTUME, new C2S_SetCostume { costumeID = 1 });
            // Two matches are needed, one for each refused request.
            bob.All<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_DANCE_ERROR, m => m.errorCode == GameServer.ERR_NOT_NOW, 2);

            run.Server.World.Clock = new DateTime(2026, 1, 1, 19, 0, 0);
            bob.Send(Packet.PacketTypeC2S.C2GS_JOIN_DANCE, new C2S_BlankInfo());
            // Joined, with a win count of −1 while no costume is chosen.
            bob.Wait<S2C_DancePlayerInfo>(Packet.PacketTypeS2C.GS2C_DANCE_PLAYER_INGO, m => m.winCnt == -1);
            // One silver short of costume 1's price.
            c.Money = 9999;
            bob.Send(Packet.PacketTypeC2S.C2GS_SET_COSTUME, new C2S_SetCostume { costumeID = 1 });
            bob.Wait<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_DANCE_ERROR, m => m.errorCode == GameServer.ERR_MONEY);
            bob.Send(Packet.PacketTypeC2S.C2GS_SET_COSTUME, new C2S_SetCostume { costumeID = 2 });
            bob.Wait<S2C_CommErrorReturn>(Packet.PacketTypeS2C.GS2C_DANCE_ERROR, m => m.errorCode == GameServer.ERR_NOT_OPEN);
            c.Money = 10000;
            bob.Send(Packet.PacketTypeC2S.C2GS_SET_COSTUME, new C2S_SetCostume { costumeID = 1 });
            // At exactly 10000 silver, the costume is bought and the win count starts at 0.
            bob.Wait<S2C_DancePlayerInfo>(Packet.PacketTypeS2C.GS2C_DANCE_PLAYER_INGO, m => m.costumeID == 1 && m.winCnt == 0);
            Assert.Equal(0, c.Money);
            c.Rmb = 20;                       // DanceConfig.randomCost: a costume of the VIP's level by chance
            bob.Send(Packet.PacketTypeC2S.C2GS_RANDOM_COSTUME, new C2S_BlankInfo());
            // Two matches are needed, because the earlier costume reply also matches and All
            // counts it.
            bob.All<S2C_DancePlayerInfo>(Packet.PacketTypeS2C.GS2C_DANCE_PLAYER_INGO, m => m.costumeID == 1 && m.winCnt == 0, 2);
            // The random costume took all 20 gold.
            Assert.Equal(0, c.Rmb);

            run.Play(GameRun.ToTown("alice", "林风"));
            // Two characters now exist, so Hero(run) would throw; Alice is found by name.
            Character alice = run.Server.World.Characters.Single(x => x.Name == "林风");
            alice.DanceWins = 3;
            alice.DanceBestWins = 3;
            bob.Send(Packet.PacketTypeC2S.C2GS_DANCE_RANK_INFO, new C2S_GetRankTopInfo { page = 0 });
            S2C_DanceRankInfo ranks = bob.Wait<S2C_DanceRankInfo>(Packet.PacketTypeS2C.GS2C_DANCE_RANK_INFO, m => true);
            // Ranked by best wins: Alice with 3 is ahead of Bob with 0.
            Assert.Equal(new[] { "林风", "Bob" }, ranks.ranks.Select(r => r.name).ToArray());
        }
    }

    // The equipment is worn from the bag, as a person does, before the page that works on it.
    static readonly string[] WearFirstEquipment =
    {
        "tap Globals/UI_Main/dock/btnOpen", "tap Globals/UI_Main/dock/buttons/BeiBao", "wait 100", "tap UI_BeiBao/m_bagPrefab(Clone)/tab2",
        "tap UI_BeiBao/m_bagPrefab(Clone)/gridlist/m_itemPrefab(Clone)", "tap UI_BeiBao/contents/btn2", "wait 100", "tap UI_BeiBao/closeBtn", "wait 5",
    };

    // The reels turn (3 to 5 s) to the signs drawn, then the page's buttons and tabs are on again for the wash.
    [Fact]
    public void AnEngravingGivesTheWornEquipmentThreeSignsAndAWashDrawsOneAgain()
    {
        using (GameRun run = new GameRun())
        {
            const string Sign = "UI_Sign/content/";
            string shown = Play(run, c =>
            {
                // Equipment to wear, level 10, and 2 crystals for the wash.
                GameServer.GiveItem(c, 2001, 1);
                c.Level = 10;
                c.Crystal = 2;
            }, WearFirstEquipment, OpenDock("KeYing"), new[]
            {
                "tap " + Sign + "BaseSign/btn1", "wait 10", "tap " + MsgOk, "wait 600", "show " + Sign + "BaseSign",
                // a lock costs more than is left, so the engraving is refused; unlocked again, it can be paid again
                "tap " + Sign + "BaseSign/box0", "show " + Sign + "BaseSign/payText", "tap " + Sign + "BaseSign/box0", "show " + Sign + "BaseSign/btn1",
                "tap " + Sign + "btn3", "wait 20", "show " + Sign + "BaseWash/pay", "tap " + Sign + "BaseWash/wash", "wait 10", "tap " + MsgOk, "wait 100",
                "show " + Sign + "BaseWash/btn0",
            });
            Character hero = Hero(run);
            ixtador.SignInfo signs = hero.Signs.Values.Single();
            Assert.Equal(new[] { 1, 2, 3 }, signs.data.Select(d => d.slot).OrderBy(x => x).ToArray());
            // signID 1 or 2 indexes the two sign names.
            string first = new[] { "力量", "生命" }[signs.data.Find(d => d.slot == 1).signID - 1];
            Assert.Matches("box0  \\[toggle Unnamed \"" + first + " \\+\\d+ \\( ", shown);
            Assert.Contains("btn1  [button]", shown);
            Assert.Contains("金币不足", shown);
            // The last shown state of btn1 is enabled again, after the lock was taken off.
            Assert.StartsWith("btn1  [button]", shown.Substring(shown.LastIndexOf("btn1  ")));
            // The wash's cost, which leaves no crystals and no silver.
            Assert.Contains("本次洗练将消耗2水晶币 1000银币", shown);
            // The wash page shows slot 1's saved sign.
            Assert.Contains("text  \"" + first + " +" + signs.data.Find(d => d.slot == 1).value + " (", shown.Substring(shown.IndexOf("pay  ")));
            Assert.Equal(0, hero.Crystal);
            Assert.Equal(0, hero.Money);
        }
    }

    // A VIP 5 (1000 gold topped up, by the test: a top-up comes back unpaid) engraves ten times at once, for 5
    // crystals, and keeps the fourth set drawn; washes a sign ten times at once and keeps the third value; digs the
    // mine on its own (its free digs), where the radar is there too.
    [Fact]
    public void AVipEngravesAndWashesTenTimesAtOnceAndDigsTheMineOnItsOwn()
    {
        using (GameRun run = new GameRun())
        {
            const string Auto = "UI_Sign/content/BaseSignAuto/content/";
            const string Wash = "UI_Sign/content/BaseWashAuto/";
            const string Hole = "m_stoneHoleWindow(Clone)/content/";
            string shown = Play(run, c =>
            {
                GameServer.GiveItem(c, 2001, 1);
                c.Level = 10;
                // VipPoint 1000 is VIP 5.
                c.VipPoint = 1000;
                c.Crystal = 15;
                c.Money = 5000;
            }, WearFirstEquipment, OpenDock("KeYing"), new[]
            {
                "tap UI_Sign/content/BaseSign/btn1", "wait 10", "tap " + MsgOk, "wait 600", "tap UI_Sign/content/BaseSign/btn2", "wait 10",
                "tap " + Auto + "btn2", "wait 10", "tap " + MsgOk, "wait 100", "show " + Auto + "values",
                "tap " + Auto + "values/btn3", "tap " + Auto + "btn1", "wait 100", "show UI_Sign/content/BaseSignAuto",
                "tap UI_Sign/content/btn3", "wait 20", "show UI_Sign/content/BaseWash/autowash", "tap UI_Sign/content/BaseWash/autowash", "wait 10",
                "tap " + Wash + "wash", "wait 10", "tap " + MsgOk, "wait 100", "show " + Wash + "values",
                "tap " + Wash + "values/btn2", "tap " + Wash + "save", "wait 100", "tap UI_Sign/closeBtn", "wait 10",
            }, OpenDock("BaoShi"), new[]
            {
                "tap UI_StoneBag/contents/btnGo", "wait 80", "show " + Hole + "vip", "tap " + Hole + "btn0", "wait 80", "show " + Hole + "count",
            });
            Character hero = Hero(run);
            // The kept signs in slot order, written as the pages show them.
            string[] kept = hero.Signs.Values.Single().data.OrderBy(d => d.slot).Select(d => new[] { "力量", "生命" }[d.signID - 1] + " +" + d.value).ToArray();
            int page = shown.IndexOf("BaseSignAuto");
            // Starts at 1: slot 1's sign was washed later, so its shown text changed after these
            // pages.
            for (int i = 1; i < kept.Length; i++)       // the first sign is washed after
            {
                // Before the auto page, the base page shows the set; on the auto page, the same
                // set is shown as kept.
                Assert.Contains("text3" + i + "  \"" + kept[i] + "\"", shown.Substring(0, page));
                Assert.Contains("attr" + i + "  \"" + kept[i] + "\"", shown.Substring(page));
            }
            Assert.Empty(hero.SignOffers);
            Assert.Contains("autowash  [button]", shown);
            Assert.Matches("btn2  \\[radio off \"" + System.Text.RegularExpressions.Regex.Escape(kept[0]) + "[\" ]", shown.Substring(shown.LastIndexOf("values")));
            Assert.Empty(hero.WashOffers);
            Assert.Equal(0, hero.Crystal);
            Assert.Equal(0, hero.Money);
            Assert.Contains("vip  [button]", shown);
            // Three stones dug on its own, one for each free dig of the day.
            Assert.Equal(3, hero.HoleStones.Count);     // the free digs of the day
            Assert.Contains("今日你还可以免费狩猎 0 次", shown);
        }
    }

    [Fact]
    public void AStoneOfTheBagIsInlaidInTheWornEquipment()
    {
        using (GameRun run = new GameRun())
        {
            string shown = Play(run, c =>
            {
                GameServer.GiveItem(c, 2001, 1);
                c.Level = 20;        // the first stone slot opens at level 20 (StoneEquipPrefab.GetFreeSlot)
                c.Stones[1] = new ixtador.StoneInfo { index = 1, id = 91002, level = 1 };
                // The bag's first slot holds stone index 1.
                c.StoneBag[0] = 1;
                // The next index handed out, so new stones do not reuse index 1.
                c.NextStone = 2;
            }, WearFirstEquipment, OpenDock("BaoShi"), new[]
            {
                "tap UI_StoneBag/contents/m_bagPrefab(Clone)/m_rBtnPrefab(Clone)", "wait 20", "tap UI_StoneBag/contents/m_stoneMessPrefab(Clone)/btnXQ",
                "wait 100",
            });
            Character hero = Hero(run);
            Assert.Empty(hero.StoneBag);
            // Stone index 1 now sits in the worn equipment's only filled slot.
            Assert.Equal(1, hero.StoneEquips.Values.Single().Values.Single());
        }
    }
}
