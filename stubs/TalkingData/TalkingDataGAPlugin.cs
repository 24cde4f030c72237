// Stand-in for the TalkingData Game Analytics SDK (TalkingDataGAPlugin): it records nothing.
public static class TalkingDataGAPlugin
{
    public static void Login(TDGAUserProfile profile, string gameServer)
    {
    }

    public static void OnEvent(string eventId, System.Collections.Generic.Dictionary<string, object> parameters)
    {
    }

    public static void UpdateLevel(int level)
    {
    }

    public static void MissionCompleted(string missionId, int level)
    {
    }

    public static void Charge(TDGAChargeInfo info, int level)
    {
    }
}
