// The chat commands that change the client's own settings ("/gm_config_switchserver 192.168.1.111",
// "/gm_config_clearallconfig", "/gm_config_chargedebug open|close"): CheckGMMess hands such a command to
// GameDefine.GameConfig and says that the chat line is not to be sent.
public static class CheckGMSign
{
    public const string SWITCH_SERVER = "/gm_config_switchserver";
    public const string CLEAR_ALL_CONFIG = "/gm_config_clearallconfig";
    public const string CHARGE_DEBUG = "/gm_config_chargedebug";

    public static bool CheckGMMess(string mess)
    {
        string[] parts = mess.Split(new char[] { ' ' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return false;
        }
        string cmd = parts[0];
        if (cmd != SWITCH_SERVER && cmd != CLEAR_ALL_CONFIG && cmd != CHARGE_DEBUG)
        {
            return false;
        }
        GameDefine.GameConfig.processConfig(cmd, parts.Length > 1 ? parts[1].Trim() : string.Empty);
        return true;
    }
}
