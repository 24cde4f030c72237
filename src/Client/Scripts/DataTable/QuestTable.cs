/*
 * Defines quest config data and its runtime state. QuestTable parses task config rows into
 * QuestData keyed by id. QuestInfo wraps one QuestData with the player's state and kill or collect
 * progress; it classifies the quest by id range, gives a sort key, builds progress text and routes
 * link clicks to LocalLogic. QuestRewardData and QuestVarData pair an item or variable id with a
 * count or maximum. StageTable, MonsterTable and ItemTable are queried when text or rewards are
 * built, so they must be loaded by then.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class QuestRewardData
{
    public ItemData m_item;
    public int m_count;
    /// <summary>
    /// Resolves the item through ItemTable at construction, so ItemTable must be initialised first.
    /// </summary>
    public QuestRewardData(int id, int cnt)
    {
        m_item = Globals.Instance.ItemTable.GetItem(id);
        m_count = cnt;
    }
}

public class QuestVarData
{
    public int m_varID;
    public int m_varMax;
    public QuestVarData(int varID, int varMax)
    {
        m_varID = varID;
        m_varMax = varMax;
    }
}

public class QuestInfo
{
    //当前任务数据
    private QuestData m_qd;
    //当前状态
    private SD.QuestState m_state;
    //当前杀怪数量信息
    private int m_killCurrent;
    //当前收集信息
    private int m_collectCurrent;

    /// <summary>
    /// Unknown ids get QuestTable's shared fallback. A new instance starts as QUEST_DONE with zero
    /// progress.
    /// </summary>
    public QuestInfo(int questID)
    {
        m_qd = Globals.Instance.QuestTable.GetQuest(questID);
        m_state = SD.QuestState.QUEST_DONE;
        m_killCurrent = 0;
        m_collectCurrent = 0;
    }

    public void SetState(SD.QuestState state)
    {
        m_state = state;
    }

    public SD.QuestState GetState()
    {
        return m_state;
    }

    /// <summary>
    /// The setters replace the counters outright; the values come from outside and are not capped
    /// at m_killNum or m_collectNum.
    /// </summary>
    public void SetKillData(int val)
    {
        m_killCurrent = val;
    }

    public void SetCollectData(int val)
    {
        m_collectCurrent = val;
    }

    public int GetKillData()
    {
        return m_killCurrent;
    }

    public int GetCollectData()
    {
        return m_collectCurrent;
    }

    public QuestData questData
    {
        get
        {
            return m_qd;
        }
    }

    /// <summary>
    /// Id ranges: main below 199999, branch strictly between 200000 and 250000, elite above 250000.
    /// Ids 199999, 200000 and 250000 match none of the three.
    /// </summary>
    public bool IsZhuXian()
    {
        return m_qd.m_id < 199999;
    }

    public bool IsZhiXian()
    {
        return m_qd.m_id > 200000 && m_qd.m_id < 250000;
    }

    public bool IsJinYing()
    {
        return m_qd.m_id > 250000;
    }

    /// <summary>
    /// Type 0 links to the quest's scene, 1 to the accepting NPC and 2 to the finishing NPC; other
    /// values do nothing.
    /// </summary>
    public void ClickHyperLink(int type)
    {
        LocalLogic localLogic = Globals.Instance.LocalLogic;
        if (type == 0)
        {
            localLogic.HyperLinkStage(m_qd.m_sceneID,this);
        }
        else if(type == 1)
        {
            localLogic.HyperLinkNpc(m_qd.m_getNpcID);
        }
        else if(type == 2)
        {
            localLogic.HyperLinkNpc(m_qd.m_finNpcID);
        }
    }

    public void ClickHyperLink_GetNPC()
    {
        ClickHyperLink(1);
    }

    public void ClickHyperLink_Scene()
    {
        ClickHyperLink(0);
    }

    public void ClickHyperLink_FinNPC()
    {
        ClickHyperLink(2);
    }

    /// <summary>
    /// The sort key is bucket * 1000000 + id. Completed quests come first (buckets 1 to 3 by line),
    /// then each line puts done before other states (4 to 9). A completed branch quest 201005 gives
    /// 2201005. The buckets stay apart only while ids are below 1000000.
    /// </summary>
    public int GetCmpValue()
    {
        int orderVal = 9;
        if (m_state == SD.QuestState.QUEST_COMPLETE)
        {
            if (IsZhuXian())
            {
                orderVal = 1;
            }
            else if(IsZhiXian())
            {
                orderVal = 2;
            }
            else
            {
                orderVal = 3;
            }
        }
        else
        {
            if (IsZhuXian())
            {
                if (m_state == SD.QuestState.QUEST_DONE)
                {
                    orderVal = 4;
                }
                else
                {
                    orderVal = 5;
                }
            }
            else if(IsZhiXian())
            {
                if (m_state == SD.QuestState.QUEST_DONE)
                {
                    orderVal = 6;
                }
                else
                {
                    orderVal = 7;
                }
            }
            else
            {
                if (m_state == SD.QuestState.QUEST_DONE)
                {
                    orderVal = 8;
                }
                else
                {
                    orderVal = 9;
                }
            }
        }
        return (orderVal * 1000000 + questData.m_id);
    }

    /// <summary>
    /// The prefix is colour, type tag and name; kill and collect lines add current/target progress.
    /// Unknown task types return an empty string without the prefix.
    /// </summary>
    public string GetQuestContent()
    {
        string str = string.Format("{0}{1}{2}：",GUIColors.C1,GetQuestTypeString(), questData.m_name);
        // Each case reads different fields: level uses m_sceneID, kill uses m_killID and
        // m_killNum, and collect uses m_collectID, m_collectNum and m_sceneID.
        switch (questData.m_type)
        {
            case SD.TaskType.TASK_LEVEL:
                return str + string.Format("通关{0}{1}",GUIColors.C1, Globals.Instance.StageTable.GetStage(questData.m_sceneID).m_name);
            case SD.TaskType.TASK_KILL:
                return str + string.Format("去击败{0}{1}({2}/{3})",GUIColors.C1, Globals.Instance.MonsterTable.GetMonster(questData.m_killID).m_name, GetKillData(), questData.m_killNum);
            case SD.TaskType.TASK_COLLECT:
                ItemData collItem = Globals.Instance.ItemTable.GetItem(questData.m_collectID);
                string stageName = Globals.Instance.StageTable.GetStage(questData.m_sceneID).m_name;
                int currNum = GetCollectData();
                // Placeholder 5 inserts the second colour just before the item name, so the
                // arguments are not in display order.
                return str + string.Format("去{0}{1}收集{5}{2}({3}/{4})",GUIColors.C1, stageName, collItem.m_name, currNum, questData.m_collectNum,GUIColors.C2);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Ids in none of the three ranges fall through to the branch tag.
    /// </summary>
    private string GetQuestTypeString()
    {
        if (IsZhuXian())
        {
            return "[主]";
        }
        else if(IsJinYing())
        {
            return "[精]";
        }
        return "[支]";
    }
}

public class QuestData
{
    public int m_id;
    public string m_name;
    public int m_sceneID;
    public SD.TaskType m_type;
    public int m_needLevel;
 
    public int m_getNpcID;
    public string m_getStr1;
    public string m_getNextStr;
    public string m_getStr2;
    public string m_getLinkStr;

    public int m_finNpcID;
    public string m_finStr1;
    public string m_finNextStr;
    public string m_finStr2;
    public string m_finAnsStr;

    public string m_desStr;
    public string m_enqStr;
    public string m_enqAnsStr;

    public int m_rewardMoney;
    public int m_rewardExp;
    public int m_rewardItemID1;
    public int m_rewardItemNum1;
    public int m_rewardItemID2;
    public int m_rewardItemNum2;

    public int m_killID;
    public int m_killNum;

    public int m_collectID;
    public int m_collectNum;

    public QuestData()
    {
    }

    /// <summary>
    /// This field is static, so one language setting applies to every QuestData and must be set
    /// before Parse runs. For languages other than Chs and Eng, Parse leaves m_name null.
    /// </summary>
    public static MWLanguage m_lang = MWLanguage.Chs;
    
    public void Parse(ixtador.TaskConfig data)
    {
        m_id = data.id;
        m_type = data.taskType;
        m_sceneID = data.sceneID;
        switch (m_lang)
        {
            case MWLanguage.Chs:
                m_name = data.name;
                break;
            case MWLanguage.Eng:
                m_name = data.name_eng;
                break;
            default:
                break;
        }

        m_needLevel = data.lvl;

        m_getNpcID = data.getNpc;
        m_getStr1 = data.getStr1;
        m_getNextStr = data.getNextStr;
        m_getStr2 = data.getStr2;
        m_getLinkStr = data.getLinkStr;
        
        m_finNpcID = data.finNpc;
        m_finStr1 = data.finStr1;
        m_finNextStr = data.finNextStr;
        m_finStr2 = data.finStr2;
        m_finAnsStr = data.finAnsStr;
        
        m_desStr = data.desStr;
        m_enqStr = data.enqStr;
        m_enqAnsStr = data.enqAnsStr;
        
        m_rewardMoney = data.rewardMoney;
        m_rewardExp = data.rewardExp;
        m_rewardItemID1 = data.rewardItemID1;
        m_rewardItemID2 = data.rewardItemID2;
        m_rewardItemNum1 = data.rewardItemNum1;
        m_rewardItemNum2 = data.rewardItemNum2;

        m_killID = data.killID;
        m_killNum = data.killNum;
        
        m_collectID = data.collectID;
        m_collectNum = data.collectNum;
    }

    public void ParseRewardItem(string str)
    {
    }

    public void ParseVarData(string str)
    {
    }



    /// <summary>
    /// 是否是主线
    /// </summary>
    public bool IsMainLine
    {
        get
        {
            // Integer division makes ids 100000 to 199999 main line.
            return m_id / 100000 == 1;
        }
    }

    /// <summary>
    /// 是否是精英线
    /// </summary>
    public bool IsEliteLine
    {
        get
        {
            // The divisor evaluates to 250000, so ids 250000 to 499999 count as elite; for
            // example, 260001 / 250000 = 1.
            return m_id / (1000 * 100 * 2+250 * 100 * 2) == 1;
        }
    }

    /// <summary>
    /// 任务类型
    /// </summary>
    public enum EBranchType
    {
    	Trunk,
        Branch,
        Elite,
    }

    /// <summary>
    /// 任务类型
    /// </summary>
    public EBranchType BranchType
    {
        // The main-line test is checked first, then elite. Everything else, including ids below
        // 100000 and ids 200000 to 249999, is Branch.
        get
        {
            if (IsMainLine)
            {
                return EBranchType.Trunk;
            }
            else if (IsEliteLine)
            {
                return EBranchType.Elite;
            }
            return EBranchType.Branch;
        }
    }
}

public class QuestTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, QuestData> m_QuestData;
    /// <summary>
    /// Empty QuestData returned for unknown ids. Its id is 0, so QuestInfo treats it as main line.
    /// </summary>
    private QuestData m_bakQuestData;

    void Awake()
    {
        m_QuestData = new Dictionary<int, QuestData>();
        m_bakQuestData = new QuestData();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "TaskConfig.protodata");
        ProtoData<ixtador.TaskConfig> protoTableConfig = new ProtoData<ixtador.TaskConfig>(asset.bytes);

        for (int i = 0; i < protoTableConfig.Count; i++)
        {
            ixtador.TaskConfig info = protoTableConfig[i];
            QuestData pd = new QuestData();
            pd.Parse(info);
            // Add throws if two rows share an id.
            m_QuestData.Add(pd.m_id, pd);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Logs a warning and returns the shared fallback, never null.
    /// </summary>
    public QuestData GetQuest(int questID)
    {
        QuestData temp = null;
        m_QuestData.TryGetValue(questID, out temp);
        if (temp == null)
        {
            MWDebug.LogWarning("wrong questID"+questID);
            temp = m_bakQuestData;
        }
        return temp;
    }
}
