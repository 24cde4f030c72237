/*
 * Loads guide lesson rows from LessonConfig into LessonData objects keyed by lesson type, so each
 * type holds one lesson and a repeated type makes InitData throw. Parse turns the numeric
 * quest-state columns into SD.QuestState values. Each Find method scans every lesson and returns a
 * new list of matches: lessons to check at startup, lessons for a given unlock type, and lessons
 * that open or close on a given quest id and state.
 */
using ixtador;
using System.Collections.Generic;
using UnityEngine;

public class LessonData
{
	public LessonType m_lessonType;
	public int m_start;
	public UILockType m_lockType;
	public int m_questId;
	public SD.QuestState m_questState;
	public int m_closeQuestId;
	public SD.QuestState m_closeQuestState;
	/// <summary>
	/// Parse never sets this, so it keeps its null default unless other code assigns it.
	/// </summary>
	public string m_name;

    // 构造
    public LessonData()
	{
	}

	// 转换状态
	private SD.QuestState getQuestState(int st)
	{
		// Maps 1 to 4 onto the four quest states; any other value, including 0, becomes
		// QUEST_DONE.
		switch (st)
		{
			case 1:
				return SD.QuestState.QUEST_CAN_ACCEPT;
			case 2:
				return SD.QuestState.QUEST_ACCEPT;
			case 3:
				return SD.QuestState.QUEST_COMPLETE;
			case 4:
				return SD.QuestState.QUEST_DONE;
		}

		return SD.QuestState.QUEST_DONE;
	}

	// 解析
	public void Parse(LessonConfig data)
	{
		m_lessonType = data.lessonType;
		m_start = data.start;
		m_lockType = data.lockType;
		m_questId = data.questID;
		m_questState = getQuestState(data.questState);
		m_closeQuestId = data.closeQuestID;
		m_closeQuestState = getQuestState(data.closeQuestState);
    }
	
}

/// <summary>
/// 指引表 
/// </summary>
public class LessonTable : MonoBehaviour
{
	// 指引数据
	[HideInInspector]
	private Dictionary<LessonType, LessonData> m_lessonData; 

	// 构造
	void Awake()
	{
		m_lessonData = new Dictionary<LessonType, LessonData>();
	}
	
	// 初始化数据
	public void InitData()
	{
		// 拿数据
		TextAsset textAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "LessonConfig.protodata", false);
		ProtoData<LessonConfig> data = new ProtoData<LessonConfig>(textAsset.bytes);

		// 解析数据
		for (int i = 0; i < data.Count; ++i)
		{
			LessonConfig item = data[i];
			LessonData pd = new LessonData();
			pd.Parse(item);

			// 添加进表
			m_lessonData.Add(pd.m_lessonType, pd);
		}
    }
	
	// 通过指引类型获取指引
	public LessonData GetLesson(LessonType lesson)
	{
		// Logs a missing type and returns null, so callers must check the result.
		LessonData ret = null;
		m_lessonData.TryGetValue(lesson, out ret);
		if (ret == null)
		{
			Debug.LogError("cant find lesson:"+lesson);
		}
		return ret;
	}

	// 找出启动时检测的指引
	public List<LessonData> FindStartOnBootLesson()
	{
		List<LessonData> ret = new List<LessonData>();
		foreach (var item in m_lessonData)
		{
			// Any nonzero start value counts as a startup lesson.
			if (item.Value.m_start != 0)
			{
				ret.Add(item.Value);
			}
		}
		return ret;
	}

	// 找出根据状态进行检测的指引
	public List<LessonData> FindLessonByUnlockType(UILockType locktype)
	{
		List<LessonData> ret = new List<LessonData>();
		foreach (var item in m_lessonData)
		{
			if (item.Value.m_lockType == locktype)
			{
				ret.Add(item.Value);
			}
		}

		return ret;
	}


	// 通过任务号找开始指引
	public List<LessonData> FindStartLessonByQuest(int questId, SD.QuestState st)
	{
		List<LessonData> ret = new List<LessonData>();
		foreach (var item in m_lessonData)
		{
			// Both the quest id and the state must match. A lesson whose state column was out of
			// range was stored as QUEST_DONE, so it matches a QUEST_DONE query.
			if (item.Value.m_questId == questId && item.Value.m_questState == st)
			{
				ret.Add(item.Value);
			}
		}
		return ret;
	}

	// 找按着任务结束指引
	public List<LessonData> FindCloseLessonByQuest(int questId, SD.QuestState st)
	{
		List<LessonData> ret = new List<LessonData>();
		foreach (var item in m_lessonData)
		{
			if (item.Value.m_closeQuestId == questId && item.Value.m_closeQuestState == st)
			{
				ret.Add(item.Value);
			}
		}
		return ret;
	}
}
