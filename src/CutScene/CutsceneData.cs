using System.Collections.Generic;

// A cutscene: its events in the order of the table.
public class CutsceneData
{
    /// <summary>
    /// Events run in list order.
    /// </summary>
    public List<CutsceneEvent> m_events = new List<CutsceneEvent>();
}
