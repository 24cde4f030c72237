/*
 * Starts, advances and ends lessons and keeps each lesson type's step value, where -1 means
 * finished. Awake wires the events. The first scene:changed resumes stored steps and boot lessons
 * and sets m_lessonInit, quest state changes start or close lessons found in the table, and
 * system:reset clears everything so the next scene change initializes again. Update then steps
 * each running lesson's Runner once per frame and ends exhausted ones, sending -1 through
 * SendSetLesson. While any lesson runs, mouse and button clicks go to PlayerDataCollector.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

public class LessonManager : MonoBehaviour
{
	public Material m_maskMaterial;

	private LessonTable m_lessonTable;

	private List<Lesson> m_runningLessons;

    private Dictionary<LessonType, int> m_lessonStepValues;

    private bool m_lessonInit;

    private ISubscriber m_subUiButtonClick;
    private ISubscriber m_subSystemReset;

	void Awake()
	{
		m_runningLessons = new List<Lesson>();
        m_lessonStepValues = new Dictionary<LessonType, int>();
        // Runs the start-up pass once per reset. Stored step values are resumed before boot
        // lessons, and boot lessons pass -1 so their stored value, or 0, is used.
        var sub = EventManager.Subscribe("scene:changed");
        sub.Handler = (args) =>
        {
            if (!m_lessonInit)
            {
                foreach (var kv in m_lessonStepValues)
                {
                    StartLesson(kv.Key, kv.Value);
                }
                List<LessonData> l = LessonTable.FindStartOnBootLesson();
                foreach (var d in l)
                {
                    StartLesson(d.m_lessonType, -1);
                }
                m_lessonInit = true;
            }
        };

        var sub2 = EventManager.Subscribe("net:quest_state_change");
        sub2.Handler = (args) =>
        {
            // args[0] is the quest id and args[1] the state as an int; starts are applied before
            // closes for the same change.
            int id = (int)args[0];
            SD.QuestState state = (SD.QuestState)(int)args[1];
            var lessons = LessonTable.FindStartLessonByQuest(id, state);
            foreach (var d in lessons)
            {
                StartLesson(d.m_lessonType, -1);
            }
            lessons = LessonTable.FindCloseLessonByQuest(id, state);
            foreach (var d in lessons)
            {
                CloseLesson(d.m_lessonType);
            }
        };

        m_subUiButtonClick = EventManager.Subscribe("gui:button_click");
        m_subUiButtonClick.Handler = (args) =>
        {
            UIButton button = (UIButton)args[0];
            if (m_runningLessons.Count>0)
            {
                PlayerDataCollector.Instance.AddClickGUI(Input.mousePosition, button);
            }
        };

        // Only flags and collections are cleared; the next scene:changed repeats the start-up
        // pass.
        m_subSystemReset = EventManager.Subscribe("system:reset");
        m_subSystemReset.Handler = (args) =>
        {
            m_lessonInit = false;

            m_lessonStepValues.Clear();
            m_runningLessons.Clear();
        };
	}

	// Use this for initialization
	void Start()
    {
	}

	// Update is called once per frame
	void Update()
    {
		// Nothing runs until the first scene:changed has initialized lessons.
		if(!m_lessonInit)
		{
			return;
		}

		// Finished lessons are collected first because removing from m_runningLessons inside its
		// own foreach would throw.
		List<Lesson> endLessons = new List<Lesson>();

		foreach (var lesson in m_runningLessons)
		{
            lesson.Update();
			// Each frame moves the lesson's Runner one step after lesson.Update(); false means its
			// coroutine has finished.
			if (!lesson.Runner.MoveNext())
			{
				endLessons.Add(lesson);
			}
        }
		foreach (var lesson in endLessons)
		{
            Debug.Log("lesson end:"+lesson.GetType().ToString());
			m_runningLessons.Remove(lesson);
            // Storing -1 keeps StartLesson from restarting this lesson type until the value
            // changes.
            m_lessonStepValues[lesson.Type] = -1;
            NetSender.Instance.SendSetLesson((int)lesson.Type, -1);
            lesson.End();
        }

        if (m_runningLessons.Count>0 && Input.GetMouseButtonDown(0))
        {
            PlayerDataCollector.Instance.AddClick(Input.mousePosition);
        }

    }

    public void StartLesson(LessonType lesson, int step)
	{
        // -1 means use the stored value; a stored -1 means finished, so nothing starts.
        if(step == -1)
        {
            step = GetLessonStepValue(lesson);
        }
        if (step == -1)
		{
			return;
		}
        Debug.Log("start lesson: " + lesson.ToString());
        // Maps the enum name to a class name, so LESSON_LIBAO becomes Lesson_LIBAO, resolved with
        // Type.GetType; the enum name must start with LESSON_.
        string name = "Lesson_" + lesson.ToString().Substring("LESSON_".Length);

		var type = Type.GetType(name);
		// A second start of a type that is already running is ignored.
		if (m_runningLessons.Find(l => type == l.GetType()) != null)
		{
			return;
		}
		// The lesson class needs a public parameterless constructor for this lookup.
		var constructor = type.GetConstructor(Type.EmptyTypes);
        Lesson v = constructor.Invoke(new object[] { }) as Lesson;

        v.Start();
        v.Run(step);
		m_runningLessons.Add(v);
	}

    public void CloseLesson(LessonType lesson)
    {
        Debug.Log("close lesson: " + lesson.ToString());
        Lesson theLesson = null;
        foreach (var l in m_runningLessons)
        {
            if (l.Type == lesson)
            {
                theLesson = l;
                break;
            }
        }
        if (theLesson != null)
        {
            m_runningLessons.Remove(theLesson);
            theLesson.End();
        }
        // The step is stored as -1 and sent even when no instance of the lesson was running.
        m_lessonStepValues[lesson] = -1;
        NetSender.Instance.SendSetLesson((int)lesson, -1);
    }

    public void SetLessonStepValue(LessonType lesson, int v)
    {
        m_lessonStepValues[lesson] = v;
    }

    public int GetLessonStepValue(LessonType lesson)
    {
        int step;
        // An unknown lesson gets 0, which is also stored, so it starts from its first step.
        if(!m_lessonStepValues.TryGetValue(lesson, out step))
        {
            step = 0;
            m_lessonStepValues[lesson] = step;
        }
        return step;
    }

    LessonTable LessonTable
    {
        // Fetched from Globals on first use and cached.
        get { if (m_lessonTable == null) m_lessonTable = Globals.Instance.LessonTable; return m_lessonTable; }
    }
}
