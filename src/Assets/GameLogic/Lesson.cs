/*
 * Base for scripted lessons built as a sequence of coroutine steps. Run only builds the Runner
 * enumerator, and some caller must advance it. The runner plays Steps[Step] and, after that step
 * finishes, reads Step again to choose the next one. A step advances by changing Step, stops the
 * lesson by setting it negative, and repeats itself by leaving it unchanged. End records the
 * finish and destroys every object gathered in m_tempObjs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public abstract class Lesson
{
    public abstract ixtador.Enums.LessonType Type { get; }

    protected List<GameObject> m_tempObjs = new List<GameObject>();

    protected Lesson() {}

    public void Run(int initStep)
    {
        this.Runner = this.DoRun(initStep);
    }
    
    private IEnumerator DoRun(int initStep)
    {
        this.Step = initStep;

        var steps = this.Steps;
        var handler = steps[this.Step];
        while(handler != null)
        {
            var enumerator = handler();
			Debug.Log("run lesson: "+GetType()+" setp: "+Step);
            while(enumerator.MoveNext())
            {
                yield return null;
            }
            // One extra frame passes after a step ends before Step is read again.
            yield return null;

            if(this.Step < 0)
                yield break;

			// A step index past the end logs an error and stops the runner instead of throwing.
			if (this.Step >= steps.Length) {
				Debug.LogError("invalid step: "+Step);
				yield break;
			}
            handler = steps[this.Step];
        }
    }

    protected abstract Func<IEnumerator>[] Steps { get; }

    public int Step { get; protected set; }
    public IEnumerator Runner { get; private set; }

    public virtual void Start()
    {
		PlayerDataCollector.Instance.AddLesson(Type.ToString(), "start", true);
    }

    public virtual void Update()
    {
    }

    public virtual void End()
    {
		PlayerDataCollector.Instance.AddLesson(Type.ToString(), "end", true);
        foreach (var o in this.m_tempObjs)
        {
            if (o != null)
                GameObject.Destroy(o);
        }
        this.m_tempObjs.Clear();
    }

	protected GameObject ShowMask( int x, int y, int width, int height)
	{
		var tempGo = new GameObject();
		tempGo.layer = MWLayers.GUI;
		var maskComp = tempGo.AddComponent<LessonMask>();
		// The rect spans from y-height up to y, so the caller passes y as the upper edge.
		maskComp.SetRect(new Rect(x, y-height, width, height));
		tempGo.transform.position = new Vector3(0, 0, 70);
		tempGo.renderer.material = Globals.Instance.LessonManager.m_maskMaterial;
		tempGo.renderer.material.color = new Color(0, 0, 0, 0.6f);
		return tempGo;
	}

    protected static void Destroy(UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }
}
