/*
 * Plays a named clip from the Comm bundle on the main camera's Animation component while the
 * camera's CameraSetting is forced to fixed, then disables the animation and restores the previous
 * fixed flag.
 */
using UnityEngine;
using System.Collections;

public class CutsceneEvent_CameraAnimation : CutsceneEvent
{
    Animation m_anim;
    string m_animName;
    float m_duration;

    public CutsceneEvent_CameraAnimation(ixtador.CutsceneConfig evt)
        : base(evt)
    {
        m_animName = evt.anim;
        m_duration = evt.duration.ToFloat();
    }

    public override IEnumerator Execute(Cutscene cs)
    {
        Debug.Log("cutscene:camera anim, " + m_animName);
        Camera cam = Camera.main;
        CameraSetting setting = cam.GetComponent<CameraSetting>();
        if (setting == null)
        {
            setting = cam.gameObject.AddComponent<CameraSetting>();
        }

        // The previous flag is kept so it can be put back when the wait ends, including on skip.
        bool oldsetting = setting.m_fixedCamera;
        setting.m_fixedCamera = true;

        m_anim = cam.GetComponent<Animation>();
        if (m_anim == null)
        {
            m_anim = cam.gameObject.AddComponent<Animation>();
            m_anim.playAutomatically = false;
        }
        m_anim.enabled = true;

        AnimationClip animClip = Globals.Instance.BundleManager.LoadResource<AnimationClip>(
            "Comm",
            m_animName,
            false
        );
        m_anim.AddClip(animClip, animClip.name);

        AnimationState state = m_anim[animClip.name];
        state.layer = 1;
        state.enabled = true;

        m_anim.CrossFade(animClip.name, 0.1f, PlayMode.StopAll);

        float t = m_duration;
        // Ends on whichever comes first: clip end, duration running out, or skip; with a duration
        // of 0 the loop is skipped and the animation is disabled at once.
        while (state.time < state.length && t > 0)
        {
            t -= Time.deltaTime;
            if (cs.m_skip) break;
            yield return null;
        }
        m_anim.enabled = false;

        setting.m_fixedCamera = oldsetting;
    }
}
