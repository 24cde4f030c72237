/*
 * Plays a table-driven cutscene as a coroutine on a fresh GameObject under the Globals object.
 * RunCutscene looks up the data and replaces any earlier cutscene object. Run then raises the
 * static running flag and starts DoRun. DoRun drives each blocking event to completion while
 * stepping non-blocking ones once per frame, then drains them, cleans up and destroys itself.
 * Events read m_skip to cut themselves short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cutscene : MonoBehaviour
{
    private class CutsceneNotifier : EventManager.Publisher
    {
        public override string Name
        {
            get
            {
                return "cutscene";
            }
        }

        public void NotifyBegin()
        {
            this.Notify("begin");
        }

        public void NotifyEnd()
        {
            this.Notify("end");
        }
    }

    /// <summary>
    /// Raised by Run and cleared both at the end of DoRun and in OnDestroy, so it also drops when
    /// the object is destroyed mid-run.
    /// </summary>
    public static bool ms_isRunning = false;

    /// <summary>
    /// Set by the skip button; event routines poll it every frame to stop early, and DoRun stops
    /// starting new events.
    /// </summary>
    public bool m_skip = false;

    private int m_id;

    private Cutscene.CutsceneNotifier m_notifier;

    public List<Actor> m_spawnedNpc = new List<Actor>();

    private void Awake()
    {
        this.m_notifier = new Cutscene.CutsceneNotifier();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnDestroy()
    {
        Cutscene.ms_isRunning = false;
    }

    public static void RunCutscene(int id)
    {
        CutsceneData cutscene = Globals.Instance.CutsceneTable.GetCutscene(id);
        if (cutscene == null)
        {
            Debug.LogError("can not find cutscene: " + id);
            return;
        }

        // Only one cutscene object is kept: an existing child named Cutscene is destroyed before
        // the new one is created.
        Transform cutTransform = Globals.Instance.transform.Find("Cutscene");
        if (cutTransform != null)
        {
            Object.Destroy(cutTransform.gameObject);
        }
        GameObject cutsceneObject = new GameObject("Cutscene");
        cutsceneObject.transform.parent = Globals.Instance.transform;
        Cutscene cut = cutsceneObject.AddComponent<Cutscene>();
        cut.m_id = id;

        cut.Run(cutscene);
    }

    private void Run(CutsceneData cd)
    {
        Cutscene.ms_isRunning = true;
        LocalLogic.IsRest = false;
        base.StartCoroutine(this.DoRun(cd));
    }

    /// <summary>
    /// Advances every routine by one step and removes those that report completion; removal happens
    /// after the loop because a List cannot change while foreach walks it.
    /// </summary>
    private void Step(List<IEnumerator> lst)
    {
        List<IEnumerator> finish = new List<IEnumerator>();
        foreach (IEnumerator routine in lst)
        {
            if (!routine.MoveNext())
            {
                finish.Add(routine);
            }
        }
        foreach (IEnumerator current in finish)
        {
            lst.Remove(current);
        }
    }

    private IEnumerator DoRun(CutsceneData cd)
    {
        this.m_skip = false;
        this.m_notifier.NotifyBegin();
        Debug.Log("cutscene begin");

        // Only the cutscene with id 1999 gets a skip button, placed at the right edge using the
        // screen half-size; clicking it sets m_skip.
        if (this.m_id == 1999)
        {
            UIButton skipBtn = GameObject.Instantiate(Globals.Instance.GUIManagerMobile.m_skipCutscenePrefab) as UIButton;
            skipBtn.transform.parent = this.transform;
            skipBtn.transform.position = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - skipBtn.width, MWGUIManagerMobile.ScreenHalfSize.y, 10);
            skipBtn.SetValueChangedDelegate(delegate
            {
                this.m_skip = true;
            });
        }

        List<IEnumerator> runningList = new List<IEnumerator>();
        IEnumerator waiting = null;
        // Example: events A (dontWait) then B. A's routine is queued and stepped once; on the next
        // frame B runs to completion, and each of its frames also steps A.
        foreach (CutsceneEvent evt in cd.m_events)
        {
            IEnumerator routine = evt.Execute(this);
            if (evt.m_dontWait)
            {
                runningList.Add(routine);
            }
            else
            {
                waiting = routine;
            }

            // A blocking event gets its first step in the frame it is created; the background list
            // advances in lockstep with it, and a skip breaks out after the current step.
            if (waiting != null)
            {
                while (waiting.MoveNext())
                {
                    this.Step(runningList);
                    if (this.m_skip) break;
                    yield return null;
                }
                waiting = null;
            }
            else
            {
                this.Step(runningList);
            }

            if (this.m_skip) break;
            yield return null;
        }

        // Background routines still running, including after a skip, are stepped to the end before
        // cleanup; the event routines check m_skip and stop on their next step.
        while (runningList.Count > 0)
        {
            this.Step(runningList);
            yield return null;
        }

        foreach (Actor a in this.m_spawnedNpc)
        {
            Globals.Instance.PlayerManager.DeletePlayer(a);
        }

        Globals.Instance.CameraController.ResetCamera();

        MWSimpleSprite fader = Globals.Instance.GUIManagerMobile.Fader;
        fader.renderer.enabled = false;
        SpriteText fadertext = Globals.Instance.GUIManagerMobile.FaderText;
        fadertext.renderer.enabled = false;

        Actor pet = Globals.ME.Pet;
        if (pet != null) pet.Visible = true;

        Debug.Log("cutscene end");

        this.m_notifier.NotifyEnd();
        Cutscene.ms_isRunning = false;
        Object.Destroy(base.gameObject);
        yield break;
    }
}
