using System.Linq;
using Xunit;

public class ArmyTests
{
    const string MY_ARMY = "UI_MyArmy/contents/MyArmy(Clone)";

    static readonly string[] OPEN_ARMY = { "tap Globals/UI_Main/dock/btnOpen", "tap Globals/UI_Main/dock/buttons/JunTuan", "wait 80" };

    static string[] Then(string[] first, params string[] then)
    {
        return first.Concat(then).ToArray();
    }

    static Character Named(GameRun run, string name)
    {
        return run.Server.World.Characters.First(c => c.Name == name);
    }

    [Fact]
    public void OneAccountCreatesAnArmyAnotherAppliesAndIsAccepted()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            Named(run, "林风").Money = 150000;
            string created = run.Play(GameRun.Login("alice", Then(OPEN_ARMY,
                "tap UI_JunTuan/tabs/tab2",
                "type UI_JunTuan/contents/CreateArmy(Clone)/value 青龙会",
                "tap UI_JunTuan/contents/CreateArmy(Clone)/okBtn",
                "wait 80",
                "show Globals/UI_Main/characterInfo")));
            Assert.Contains("textMoney  \"5万\"", created);

            string applied = run.Play(GameRun.ToTown("bob", "石头", Then(OPEN_ARMY,
                "tap UI_JunTuan/contents/ArmyList(Clone)/List/m_itemPrefab(Clone)",
                "tap UI_JunTuan/contents/ArmyList(Clone)/applyBtn",
                "wait 50",
                "show UI_JunTuan")));
            Assert.Contains("text2  \"青龙会\"", applied);
            Assert.Contains("applyBtn  [button disabled]", applied);

            string accepted = run.Play(GameRun.Login("alice", Then(OPEN_ARMY,
                "tap " + MY_ARMY + "/tabs/tab4",
                "wait 50",
                "tap " + MY_ARMY + "/contents/Audit(Clone)/agreeBtn",
                "wait 50",
                "tap " + MY_ARMY + "/tabs/tab1",
                "wait 50",
                "show " + MY_ARMY)));
            Assert.Contains("value3  \"2/20\"", accepted);
            Assert.Contains("text1  \"石头\"", accepted);
            Assert.Contains("text3  \"成员\"", accepted);
            Army army = run.Server.World.Armies.Single();
            Assert.Equal("青龙会", army.Name);
            Assert.Equal(army.ID, Named(run, "石头").ArmyID);
        }
    }

    [Fact]
    public void AnArmyNeedsAValidFreeNameAndTheMoney()
    {
        using (GameRun run = new GameRun())
        {
            const string CREATE = "UI_JunTuan/contents/CreateArmy(Clone)";
            string poor = run.Play(GameRun.ToTown("alice", "林风", Then(OPEN_ARMY,
                "tap UI_JunTuan/tabs/tab2",
                "type " + CREATE + "/value 外挂",
                "tap " + CREATE + "/okBtn",
                "show m_messageBoxPrefab(Clone)",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)",
                "type " + CREATE + "/value 青龙会",
                "tap " + CREATE + "/okBtn",
                "wait 50",
                "show m_messageBoxPrefab(Clone)")));
            Assert.Contains("无效的公会名", poor);
            Assert.Contains("not enough money", poor);
            Assert.Empty(run.Server.World.Armies);

            int err;
            Account carol = run.Server.World.Login("carol", "secret", out err);
            run.Server.World.CreateArmy(run.Server.World.CreateCharacter(carol, "石头", 1, out err), "青龙会");
            Named(run, "林风").Money = 150000;
            string taken = run.Play(GameRun.Login("alice", Then(OPEN_ARMY,
                "tap UI_JunTuan/tabs/tab2",
                "type " + CREATE + "/value 青龙会",
                "tap " + CREATE + "/okBtn",
                "wait 50",
                "show m_messageBoxPrefab(Clone)")));
            Assert.Contains("公会名已存在", taken);
            Assert.Equal(150000, Named(run, "林风").Money);
            Assert.Equal(0, Named(run, "林风").ArmyID);
        }
    }

    [Fact]
    public void AMemberLeavesAndTheLeaderDissolvesTheArmy()
    {
        using (GameRun run = new GameRun())
        {
            run.Play(GameRun.ToTown("alice", "林风"));
            run.Play(GameRun.ToTown("bob", "石头"));
            World world = run.Server.World;
            Army army = world.CreateArmy(Named(run, "林风"), "青龙会");
            world.JoinArmy(army, Named(run, "石头"), ixtador.ArmyTitle.MEMBER);

            string left = run.Play(GameRun.Login("bob", Then(OPEN_ARMY,
                "show " + MY_ARMY,
                "tap " + MY_ARMY + "/tuiChuBtn",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)",
                "wait 50")));
            Assert.Contains("value3  \"2/20\"", left);
            Assert.Contains("dissolutionBtn  [button hidden]", left);
            Assert.Equal(0, Named(run, "石头").ArmyID);
            Assert.Equal(new[] { Named(run, "林风").Uid }, army.Members);

            run.Play(GameRun.Login("alice", Then(OPEN_ARMY,
                "tap " + MY_ARMY + "/dissolutionBtn",
                "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)",
                "wait 50")));
            Assert.Empty(world.Armies);
            Assert.Equal(0, Named(run, "林风").ArmyID);
        }
    }
}
