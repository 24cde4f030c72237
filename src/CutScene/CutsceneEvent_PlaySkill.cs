/*
 * Makes a configured actor cast a skill at listed target actors and blocks until the skill system
 * reports RunnerEnd through the callback, or until skip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class CutsceneEvent_PlaySkill : CutsceneEvent
{
    int m_skillId;
    int m_actorId;

    private List<int> m_targets = new List<int>();

    public CutsceneEvent_PlaySkill(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        // The skill id is read from the config's sceneId field.
        m_skillId = evt.sceneId;
        m_actorId = evt.actorId;
        // Targets come from repeated extra entries, e.g. "target=3,target=5" adds actors 3 and 5
        // in that order; with none, the skill starts with an empty target array.
        string[] extraArgs = evt.extra.Split(',');
        foreach (string arg in extraArgs)
        {
            string[] kv = arg.Split('=');
            switch (kv[0].ToLower())
            {
                case "target":
                    {
                        m_targets.Add(int.Parse(kv[1]));
                    }
                    break;
            }
        }
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:playskill " + m_skillId);

        Actor actor = GetActor(m_actorId);

        List<Actor> targets = new List<Actor>();
        foreach (int i in m_targets)
        {
            targets.Add(GetActor(i));
        }

        // Captured by the callback lambda; the wait below ends once a RunnerEnd event sets it.
        bool skillEnd = false;
        SkillData sd = Globals.Instance.SkillTable.GetSkill(m_skillId);
        actor.m_SkillSystem.SkillStart(m_skillId, targets.ToArray(), sd, (evt, runner, evtTargets) =>
        {
            if (evt == SkillSystem.SkillEvent.RunnerEnd)
            {
                skillEnd = true;
            }
        });
        while (!skillEnd)
        {
            if (cs.m_skip) break;
            yield return null;
        }
        yield break;
    }
}
