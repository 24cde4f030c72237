/*
 * Shows a feature-unlock window. Awake indexes the screenshot sprite prefabs by name and wires the
 * OK button to Close. SetUnlockType then fills the text and places the screenshot for one unlock
 * type from UILockTable.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockMobile : MWGUIPageMobile
{
    public MWSimpleSprite[] m_iconPrefab;

    private Dictionary<string, MWSimpleSprite> m_iconPrefabMap;
    private MWSimpleSprite m_frame;
    private UIButton m_btnOk;
    private MWSuperLabel m_text;

    protected override void Awake()
    {
        // Skips all setup outside play mode, so base.Awake and the prefab map are not run there.
        if (!Application.isPlaying)
        {
            return;
        }

        base.Awake();

        m_iconPrefabMap = new Dictionary<string, MWSimpleSprite>();
        foreach (MWSimpleSprite ms in m_iconPrefab)
        {
            // Prefab names must be unique, because Dictionary.Add throws on a duplicate key.
            m_iconPrefabMap.Add(ms.name, ms);
        }

        m_frame = GetComp<MWSimpleSprite>("frame");
        m_btnOk = GetComp<UIButton>("contents/btnOk");
        m_btnOk.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            Close();
        });

        transform.localPosition = new Vector3(-m_frame.m_size.x * 0.5f, m_frame.m_size.y * 0.5f, MWGUIManagerMobile.m_guiz_BattleWin);
        m_text = GetComp<MWSuperLabel>("contents/text");
        m_text.Text = string.Empty;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void SetUnlockType(UILockType type)
    {
        UILockData data = Globals.Instance.UILockTable[type];

        string open = string.Empty;
        if (data.m_promptStageID > 0)
        {
            open = GUIColors.C4 + "通关副本" + GUIColors.C4 + Globals.Instance.StageTable.GetStage(data.m_promptStageID).m_name;
        }
        // When both a stage id and a quest id are set, the quest text replaces the stage text.
        if (data.m_promptQuestID > 0)
        {
            open = GUIColors.C4 + "完成任务" + GUIColors.C4 + Globals.Instance.QuestTable.GetQuest(data.m_promptQuestID).m_name;

        }


        string desc = string.Empty;
        if (data.m_promptDesc != string.Empty)
        {
            string gsDesc = data.m_promptDesc;
            // Every "$C" marker in the prompt is replaced by the C4 colour code.
            if (data.m_promptDesc.Contains("$C"))
            {
                gsDesc = data.m_promptDesc.Replace("$C", GUIColors.C4);
            }

            desc = GUIColors.C4 + gsDesc;
        }

        m_text.Text = GUIColors.C1 + data.m_desc + "\n\n" + open + desc;

        // data.m_screenShot must name one of the prefabs in m_iconPrefab; an unknown name throws
        // KeyNotFoundException.
        MWSimpleSprite msOrigin = m_iconPrefabMap[data.m_screenShot];
        MWSimpleSprite s = Instantiate(msOrigin) as MWSimpleSprite;
        MWLayers.SetLayerRecursively(s.gameObject, MWLayers.GUI);
        s.transform.parent = transform.Find("contents/img");
        s.transform.localPosition = Vector3.zero;
    }
}
