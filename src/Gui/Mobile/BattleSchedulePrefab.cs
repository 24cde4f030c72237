/*
 * Shows a fixed monthly schedule of fourteen text rows in a grid list and closes on its close
 * button, its second button or the global "gui:close_all_window" event. Both buttons also call
 * SetPos on m_CroSerBatObject after closing, so whoever opens this page must assign that field
 * first. Every close path goes through Close, which sends a god-battle info request with argument
 * 1. The subscription made in Awake is released in OnDestroy.
 */
using System;
using UnityEngine;

public class BattleSchedulePrefab : MWGUIPageMobile
{
    private UIButton m_btnClose;

    private UIButton m_btn;

    private MWGridList m_list;

    private ISubscriber m_subClose;

    [HideInInspector]
    public UI_CrossServerBattle m_CroSerBatObject;

    /// <summary>
    /// One string per list row, added in this order by Start; the loop there counts to 14, so it
    /// must stay equal to this array's length.
    /// </summary>
    private string[] strInfo = new string[]
	{
		"每月10号10:00：报名开始",
		"每月12号14:00：报名结束",
		"每月12号15:00：服内争霸赛-选拔赛开始",
		"每月13号17:00：服内争霸赛-16强赛",
		"每月14号17:00：服内争霸赛-8强赛",
		"每月15号17:00：服内争霸赛-4强赛",
		"每月16号17:00：服内争霸赛-半决赛",
		"每月17号17:00：服内争霸赛-决赛",
		"每月18号15:00：跨服争霸赛-选拔赛开始",
		"每月19号17:00：跨服争霸赛-16强赛",
		"每月20号17:00：跨服争霸赛-8强赛",
		"每月21号17:00：跨服争霸赛-4强赛",
		"每月22号17:00：跨服争霸赛-半决赛",
		"每月23号17:00：跨服争霸赛-决赛"
	};

    protected override void Awake()
    {
        base.Awake();
        this.m_btnClose = base.GetComp<UIButton>("closeBtn");
        this.m_btn = base.GetComp<UIButton>("contents/btn");
        this.m_list = base.GetComp<MWGridList>("contents/list");
        // Creates page 0, the page Start fills through AddItem(0, ...).
        this.m_list.AddPage();
        // Kept in a field so OnDestroy can unsubscribe it when the page is destroyed.
        this.m_subClose = EventManager.Subscribe("gui:close_all_window");
        this.m_subClose.Handler = delegate(object[] args)
        {
            this.Close();
        };
    }

    protected override void Start()
    {
        base.Start();
        this.m_btnClose.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            this.Close();
            this.m_CroSerBatObject.SetPos();
        });
        this.m_btn.SetValueChangedDelegate(delegate(IUIObject io)
        {
            this.Close();
            this.m_CroSerBatObject.SetPos();
        });
        // Clears the page before adding rows, so running Start again does not duplicate them.
        this.m_list.ClearAll();
        for (int i = 0; i < 14; i++)
        {
            this.m_list.AddItem(0, new object[]
			{
				this.strInfo[i]
			});
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Close()
    {
        base.Close();
        // Runs after base.Close on every close, including the close-all event and both buttons.
        NetSender.Instance.SendGetGodBattleInfo(1);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (this.m_subClose != null)
        {
            this.m_subClose.Unsubscribe();
        }
    }
}
