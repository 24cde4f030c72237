/*
 * Makes every actor the PlayerManager reports as a monster invisible and completes on its first
 * step, so it never holds up the cutscene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CutsceneEvent_HideMonsters : CutsceneEvent
{
    public CutsceneEvent_HideMonsters(ixtador.CutsceneConfig evt)
        : base(evt)
    {
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:hide monsters");
        Actor[] monsters = Globals.Instance.PlayerManager.GetActorsByType(PlayerManager.PlayerType.Monster);
        foreach (Actor m in monsters)
        {
            m.Visible = false;
        }
        yield break;
    }
}
