using System.Collections.Generic;
using System.Linq;
using Xunit;

public class BattleTests
{
    // A new character, put in a scene (a stage, ...) for its next login.
    static Character MakeCharacter(GameRun run, string account, string name, int scene)
    {
        run.Play(GameRun.ToTown(account, name));
        Character c = run.Server.World.Characters.First(x => x.Name == name);
        c.SceneID = scene;
        return c;
    }

    [Fact]
    public void AStageBattleIsFoughtReplayedAndRewarded()
    {
        using (GameRun run = new GameRun())
        {
            Character c = MakeCharacter(run, "bella", "白羽", 20010);
            string stage = run.Play(GameRun.Login("bella", "wait 600", "show Globals/UI_Main", "show m_battleMainPrefab(Clone)"));
            Assert.Contains("btnLeave  [button]", stage);
            Assert.Contains("textMoney  \"1020\"", stage);
            Assert.Equal(new List<int> { 1 }, c.BattlesWon);
            Assert.Equal(1020, c.Money);
            Assert.Equal(10, c.Exp);
        }
    }

    [Fact]
    public void ALostBattleGivesNothingAndLeavesThePlayerInTheStage()
    {
        using (GameRun run = new GameRun())
        {
            Character c = MakeCharacter(run, "carl", "赤炎", 27010);
            string lost = run.Play(GameRun.Login("carl", "wait 600", "show m_battleFailPrefab(Clone)",
                "tap m_battleFailPrefab(Clone)/contents/btnClose", "wait 50", "show"));
            Assert.Contains("btnGo  [button]", lost);
            Assert.DoesNotContain("m_battleFailPrefab(Clone)\n", lost.Substring(lost.IndexOf("PreStart")));
            Assert.Contains("btnLeave  [button]", lost);
            Assert.Empty(c.BattlesWon);
            Assert.Equal(1000, c.Money);
            Assert.Equal(0, c.Exp);
        }
    }

    [Fact]
    public void TheSideLeftStandingWinsAndEveryBlowIsRecorded()
    {
        GameServer.Fighter strong = new GameServer.Fighter { Id = 7, Side = ixtador.BattleActor.BattleSide.LEFT, Hp = 100, MaxHp = 100, Atk = 30, Skill = 1 };
        List<GameServer.Fighter> fighters = new List<GameServer.Fighter> { strong, GameServer.MonsterFighter(1010, 1001, 0), GameServer.MonsterFighter(1011, 1002, 1) };
        ixtador.BattleRecord rec = GameServer.Fight(ixtador.BattleRecord.BattleType.NORMAL, fighters);

        Assert.Equal(ixtador.BattleRecord.BattleResult.WIN, rec.result);
        Assert.Equal(3, rec.actors.Count);
        int dealt = rec.events.Where(e => e.actor == 7).Sum(e => e.targets.Sum(t => t.damage));
        Assert.Equal(rec.actors.Where(a => a.id != 7).Sum(a => a.maxHP), dealt);
        Assert.Equal(new[] { 1010, 1011 }, rec.events.Where(e => e.type == ixtador.BattleEvent.EventType.DEAD).Select(e => e.actor));

        strong.Hp = 10;
        strong.Atk = 1;
        Assert.Equal(ixtador.BattleRecord.BattleResult.LOSE, GameServer.Fight(ixtador.BattleRecord.BattleType.NORMAL, new List<GameServer.Fighter> { strong, GameServer.MonsterFighter(1010, 1001, 0) }).result);
    }
}
