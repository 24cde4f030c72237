/*
 * Shows the guild's contribution log. Start requests the first log page and subscribes to the log
 * event, whose handler replaces m_logsList with the received list and calls SetLogList to add one
 * grid row per entry.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;
public class MyArmyLogInfo : UI_MyArmyTabContent
{
    SpriteText m_text1;
    SpriteText m_text2;

    MWGridList m_list;

    ISubscriber m_subArmyLogs;

    int m_page;

    List<ArmyLog> m_logsList = new List<ArmyLog>();

    protected override void Awake()
    {
        base.Awake();

        m_text1 = GetComp<SpriteText>("text1");
        m_text2 = GetComp<SpriteText>("text2");

        m_text1.Text = GUIColors.C5 + "成员贡献记录";
        m_text2.Text = GUIColors.C5 + "时间";
        m_list = GetComp<MWGridList>("contents/list");
        m_page = m_list.AddPage();
    }
    protected override void Start()
    {
        base.Start();

        int armyId = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_armyID;
        NetSender.Instance.SendGetArmyList(GetArmyType.LOG, 1, armyId);

        m_subArmyLogs = EventManager.Subscribe("army:logs");
        m_subArmyLogs.Handler = (args) =>
            {
                int armyIndex = (int)args[0];
                m_logsList = (List<ArmyLog>)args[1];
                SetLogList();
            };
    }

    private void SetLogList()
    {
        // Rows are appended to the page without clearing it, so each log event adds its entries
        // after those already shown.
        for (int i = 0; i < m_logsList.Count; i++)
        {
            m_list.AddItem(m_page, m_logsList[i]);
        }
    }

    protected override void Update()
    {
        base.Update();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribing stops the handler from running after this tab is gone.
        if (m_subArmyLogs != null)
        {
            m_subArmyLogs.Unsubscribe();
        }
    }
}
