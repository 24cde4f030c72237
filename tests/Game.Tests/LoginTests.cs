using Xunit;

public class LoginTests
{
    static readonly string[] LOGIN =
    {
        "wait 30",
        "tap UI_Login/ServerList/ChoiceServerPrefab/list/m_itemPrefab(Clone)",
        "type UI_Login/contents/txtUsername alice",
        "type UI_Login/contents/txtPassword secret",
        "tap UI_Login/contents/btnLogin",
        "wait 150",
    };

    static string[] Then(string[] first, params string[] more)
    {
        string[] all = new string[first.Length + more.Length];
        first.CopyTo(all, 0);
        more.CopyTo(all, first.Length);
        return all;
    }

    [Fact]
    public void NewAccountCreatesACharacterAndEntersTheTown()
    {
        using (GameRun run = new GameRun())
        {
            string login = run.Play("wait 30", "show UI_Login/ServerList");
            Assert.Contains("text  \"Local\"", login);

            string town = run.Play(Then(LOGIN,
                "type UI_BuildChar/m_input 林风",
                "tap UI_BuildChar/m_btnOk",
                "wait 100",
                "show Globals/UI_Main/characterInfo",
                "show 3DUIParent"));
            Assert.Contains("textMoney  \"1000\"", town);
            Assert.Contains("lv  \"1\"", town);
            Assert.Contains("\"林风\"", town);
        }
    }

    [Fact]
    public void AnEmptyOrSensitiveNameIsRefusedAndAKnownAccountGoesStraightToTown()
    {
        using (GameRun run = new GameRun())
        {
            string refused = run.Play(Then(LOGIN,
                "type UI_BuildChar/m_input",
                "tap UI_BuildChar/m_btnOk",
                "type UI_BuildChar/m_input 外挂",
                "tap UI_BuildChar/m_btnOk",
                "wait 20",
                "show"));
            Assert.Contains("无效的用户名", refused);
            Assert.DoesNotContain("UI_Main", refused);

            run.Play(Then(LOGIN, "type UI_BuildChar/m_input 林风", "tap UI_BuildChar/m_btnOk", "wait 100"));
            string again = run.Play(Then(LOGIN, "wait 100", "show"));
            Assert.DoesNotContain("UI_BuildChar", again);
            Assert.Contains("\"林风\"", again);
            Assert.Contains("textMoney  \"1000\"", again);
        }
    }
}
