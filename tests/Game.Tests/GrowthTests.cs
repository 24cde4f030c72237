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

    static readonly string[] OpenPanel = { "tap Globals/UI_Main/dock/btnOpen", "tap Globals/UI_Main/dock/buttons/JueSe", "wait 100" };

    static string[] Then(params IEnumerable<string>[] parts)
    {
        return parts.SelectMany(p => p).ToArray();
    }

    static Character Hero(GameRun run)
    {
        return run.Server.World.Characters.Single();
    }

    // A new character is made, given what the test needs (stages cleared, features open, money), then logs in again.
    static string Play(GameRun run, System.Action<Character> given, params IEnumerable<string>[] script)
    {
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
            Assert.Equal(900, c.Money);
            Assert.Null(c.FosterOffer);
            Assert.Contains("value  \"1000\"  \"900\"", shown);
            Assert.Contains("力量    " + (c.Foster[0] > 0 ? "12+" + c.Foster[0] : "12") + "\"", shown);
            Assert.Contains("普通培养100银币", shown);
        }
    }

    [Fact]
    public void ADrugBoughtWithGoldRaisesItsCount()
    {
        using (GameRun run = new GameRun())
        {
            string shown = Play(run, c => { c.Unlocks.Add((int)Enums.UILockType.SHIDE); c.Rmb = 20; }, OpenPanel, new[]
            {
                "tap UI_JBPMQ/tabs/tab4",
                "wait 20",
                "tap " + Drug + "list/m_itemPrefab(Clone)/add",
                "wait 20",
                "tap " + MsgOk,
                "wait 80",
                "show " + Drug,
            });
            Assert.Equal(8, Hero(run).Rmb);
            Assert.Equal(1, Hero(run).Drugs[3001]);
            Assert.Contains("力量药剂  1/10", shown);
            Assert.Contains("力量 +10", shown);
        }
    }
}
