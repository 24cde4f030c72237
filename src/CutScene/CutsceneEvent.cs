using System.Collections;

// One event of a cutscene, made from a row of the cutscene table (CutsceneEvent_<func>). The cutscene runs
// Execute to its end before the next event, unless m_dontWait: then it runs beside the following events.
public abstract class CutsceneEvent
{
    public bool m_dontWait;

    public CutsceneEvent(ixtador.CutsceneConfig evt)
    {
        m_dontWait = evt.dontWait;
    }

    /// <summary>
    /// Runs the event as a coroutine of the cutscene.
    /// </summary>
    public abstract IEnumerator Execute(Cutscene cs);

    // The actor an event names: 0 is the player, other ids are the actors' ids.
    protected Actor GetActor(int actorId)
    {
        if (actorId == 0)
        {
            return Globals.ME;
        }
        return Globals.Instance.PlayerManager.FindPlayer(actorId);
    }
}
