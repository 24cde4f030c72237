using Xunit;

public class LoginTests
{
    [Fact]
    public void NewAccountCreatesACharacterAndEntersTheTown()
    {
        using (GameRun run = new GameRun())
        {
            string login = run.Play("wait 30", "show UI_Login/ServerList");
            Assert.Contains("text  \"Local\"", login);

            string town = run.Play(GameRun.Login("alice", "tap UI_BuildChar/m_btnSelect3", "show UI_BuildChar/m_txtInfo",
                "type UI_BuildChar/m_input 林风", "tap UI_BuildChar/m_btnOk", "wait 150", "show Globals/UI_Main/characterInfo", "show 3DUIParent"));
            Assert.Contains("弓箭手", town);
            Assert.Contains("textMoney  \"1000\"", town);
            Assert.Contains("lv  \"1\"", town);
            Assert.Contains("\"林风\"", town);
            Assert.Equal((int)ixtador.JobType.ARCHER, run.Server.World.FindCharacter("林风").Job);
        }
    }

    [Fact]
    public void AnEmptyOrSensitiveNameIsRefusedAndAKnownAccountGoesStraightToTown()
    {
        using (GameRun run = new GameRun())
        {
            string refused = run.Play(GameRun.Login("alice",
                "type UI_BuildChar/m_input",
                "tap UI_BuildChar/m_btnOk",
                "type UI_BuildChar/m_input 外挂",
                "tap UI_BuildChar/m_btnOk",
                "wait 20",
                "show"));
            Assert.Contains("无效的用户名", refused);
            Assert.DoesNotContain("UI_Main", refused);

            run.Play(GameRun.ToTown("alice", "林风"));
            string again = run.Play(GameRun.Login("alice", "wait 100", "show"));
            Assert.DoesNotContain("UI_BuildChar", again);
            Assert.Contains("\"林风\"", again);
            Assert.Contains("textMoney  \"1000\"", again);
        }
    }
}
