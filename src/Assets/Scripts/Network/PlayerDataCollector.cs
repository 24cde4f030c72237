using System.Collections.Generic;
using UnityEngine;

// Collects what the player does (game states, clicks, lessons, quests, fps) for the game's statistics.
// Each Add* keeps a record; records added with sendNow, and those waiting when CheckAndSendData is called,
// are sent: written to the log, as no statistics server is known to the client.
public class PlayerDataCollector
{
    private static PlayerDataCollector ms_instance = new PlayerDataCollector();

    private List<string> m_records = new List<string>();

    public static PlayerDataCollector Instance
    {
        get { return ms_instance; }
    }

    public void AddGameState(string state, bool sendNow)
    {
        Add("state", state, sendNow);
    }

    public void AddCustomLog(string log)
    {
        Add("log", log, true);
    }

    public void AddClick(Vector3 pos)
    {
        Add("click", pos.x + "," + pos.y, false);
    }

    public void AddClickGUI(Vector3 pos, UIButton button)
    {
        Add("click_gui", pos.x + "," + pos.y + "," + button.name, false);
    }

    public void AddLesson(string lesson, string step, bool sendNow)
    {
        Add("lesson", lesson + "," + step, sendNow);
    }

    public void AddQuest(int questID, string state, string src, bool sendNow)
    {
        Add("quest", questID + "," + state + "," + src, sendNow);
    }

    public void AddPlayerNum(bool sendNow)
    {
        Add("player_num", Globals.Instance.OtherPlayerManager.m_players.Count.ToString(), sendNow);
    }

    public void AddFps(bool sendNow)
    {
        Add("fps", (Time.deltaTime > 0f ? 1f / Time.deltaTime : 0f).ToString("F1"), sendNow);
    }

    public void CheckAndSendData()
    {
        if (m_records.Count == 0)
        {
            return;
        }
        foreach (string r in m_records)
        {
            Debug.Log("player data: " + r);
        }
        m_records.Clear();
    }

    private void Add(string kind, string value, bool sendNow)
    {
        m_records.Add(Time.time.ToString("F2") + " " + kind + " " + value);
        if (sendNow)
        {
            CheckAndSendData();
        }
    }
}
