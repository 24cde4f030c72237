/*
 * Plays the game client through GameRun step scripts (wait, tap, type, show) against the run's
 * server, and checks both the text that show steps dump and the server world's records. One test
 * builds a character from a new account. The other checks that names are refused at creation, and
 * that an account with a character goes straight to town, even after a login made with an empty
 * username.
 */
using System.Collections.Generic;
using System.Linq;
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
            // The job picked with the third select button is checked on the server's record of the
            // character, not only in the client's text.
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
            // a login with no name is a failed login (not a frozen account): the server drops it, and the client asks
            // for another try on a new login page
            List<string> retry = GameRun.Login("alice", new[] { "show m_messageBoxPrefab(Clone)", "tap m_messageBoxPrefab(Clone)/btns/MsgBoxBtnOk(Clone)", "wait 100" }
                .Concat(GameRun.Login("alice", "show")).ToArray()).ToList();
            // IndexOf finds the first login's username step, so the outer login goes in with no
            // name. The nested second login, run after the message box is closed, still types
            // alice.
            retry[retry.IndexOf("type UI_Login/contents/txtUsername alice")] = "type UI_Login/contents/txtUsername";
            string again = run.Play(retry.ToArray());
            Assert.Contains("请重新登录", again);
            Assert.DoesNotContain("账号被冻结", again);
            Assert.DoesNotContain("UI_BuildChar", again);
            Assert.Contains("\"林风\"", again);
            Assert.Contains("textMoney  \"1000\"", again);
        }
    }
}
