/*
 * Shows a paged grid of the costumes allowed at the player's VIP level, together with two
 * role-info panels: a preview of the chosen costume and the costume currently worn. Tapping an
 * item updates the preview and enables the choose button, which checks gold or money and then
 * sends a set-costume request. The random button asks for confirmation in a pay box and then sends
 * a random-costume request. Both requests are guarded by the same server-wait lock. A
 * "costume:player_info" subscription refreshes the worn-costume panel until OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class CostumePrefab : UI_TabContent 
{
    public CostumeRoleInfoPrefab m_ctmeRoleInfoPrefab;

    private CostumeRoleInfoPrefab m_choiceRoleInfo;//预览
    private CostumeRoleInfoPrefab m_selfRoleInfo;//已装扮

    private MWGridList m_list;
    private PackedSprite m_lstLeft;
    private PackedSprite m_lstRight;
    private SpriteText m_text;

    private UIButton m_randomBtn;
    private UIButton m_chooseBtn;

    private int m_totalPage;

    private int m_currCostumeId;

    private ISubscriber m_subCostumeChange;

    protected override void Awake()
    {
        base.Awake();
        m_lstLeft = this.GetComp<PackedSprite>("listLeft");
        m_lstRight = this.GetComp<PackedSprite>("listRight");
        m_text = this.GetComp<SpriteText>("text");
        m_text.Text = GUIColors.C4 + "左右滑动可查看更多化妆形象";
        m_randomBtn = this.GetComp<UIButton>("randomBtn");
        m_chooseBtn = this.GetComp<UIButton>("chooseBtn");

        m_list = this.GetComp<MWGridList>("list");

        // Both panels are copies of the same prefab, placed at fixed local positions: the preview
        // on the right and the worn costume on the left.
        m_choiceRoleInfo = Object.Instantiate(m_ctmeRoleInfoPrefab) as CostumeRoleInfoPrefab;
        m_choiceRoleInfo.transform.parent = this.transform;
        m_choiceRoleInfo.transform.localPosition = new Vector3(690, -115, -1);

        m_selfRoleInfo = Object.Instantiate(m_ctmeRoleInfoPrefab) as CostumeRoleInfoPrefab;
        m_selfRoleInfo.transform.parent = this.transform;
        m_selfRoleInfo.transform.localPosition = new Vector3(33, -115, -1);

        m_subCostumeChange = EventManager.Subscribe("costume:player_info");
        m_subCostumeChange.Handler = delegate(object[] args)
        {
            // Refreshes from Globals.PPM.m_danceCostumeID and ignores the event arguments.
            m_selfRoleInfo.SetData(Globals.PPM.m_danceCostumeID, true);
        };
    }

    protected override void Start()
    {
        base.Start();
        m_randomBtn.SetValueChangedDelegate(RandomChoice);
        m_chooseBtn.SetValueChangedDelegate(ChoiceCostume);
        // Hides the right arrow on the last page and the left arrow on the first; with a single
        // page both are hidden.
        m_list.m_changePageCallback = delegate(int from, int to)
        {
            if (to == m_totalPage - 1)
            {
                m_lstRight.Hide(true);
            }
            else
            {
                m_lstRight.Hide(false);
            }
            if (to == 0)
            {
                m_lstLeft.Hide(true);
            }
            else
            {
                m_lstLeft.Hide(false);
            }
        };

        SetList();

        if (Globals.PPM.CheckCostumeDanceOK())
        {
            m_selfRoleInfo.SetData(Globals.PPM.m_danceCostumeID, true);
        }
        else
        {
            m_selfRoleInfo.SetNullMessage(true);
        }
        // Runs after SetList, whose ClickListItem call enabled the button, so the button stays
        // disabled until ClickListItem runs again.
        m_chooseBtn.controlIsEnabled = false;
    }

    private void SetList()
    {
        VIPUpgradeData vipData = Globals.Instance.VIPUpgradeTable.GetDataByRmb(Globals.PPM.m_vipRmb);
        // The VIP record found from the player's recharge total sets which costume level's entries
        // are listed.
        var datas = Globals.Instance.CostumeTable.GetDatasByLevel(vipData.m_costumeLevel);
        datas.Sort(ComparisonCostume);

        // Six items fit on each page, rounded up: 13 costumes give 13 / 6 + 1 = 3 pages, and item
        // 7 goes to page 7 / 6 = 1.
        m_totalPage = datas.Count % 6 == 0 ? datas.Count / 6 : datas.Count / 6 + 1;

        if(m_totalPage == 1)
        {
            m_lstLeft.Hide(true);
            m_lstRight.Hide(true);
        }

        for (int i = 0; i < m_totalPage; ++i)
        {
            m_list.AddPage();
        }

        for(int i=0; i<datas.Count; ++i)
        {
            int page = i / 6;
            m_list.AddItem(page, datas[i], new System.Action<int>(ClickListItem));
        }
        // With no costumes, nothing is selected and the preview stays empty.
        if(datas.Count > 0)
        {
            m_list.SelectItem(0, 0);
            ClickListItem(datas[0].m_id);
        }
    }

    /// <summary>
    /// Sorts by level in ascending order, then by id in ascending order; only equal level and id
    /// compare as 0.
    /// </summary>
    private int ComparisonCostume(CostumeData data1, CostumeData data2)
    {
        if(data1.m_level < data2.m_level)
        {
            return -1;
        }
        else if(data1.m_level > data2.m_level)
        {
            return 1;
        }

        if(data1.m_id < data2.m_id)
        {
            return -1;
        }
        else if(data1.m_id > data2.m_id)
        {
            return 1;
        }
        return 0;
    }

    private void ClickListItem(int id)
    {
        m_currCostumeId = id;
        m_choiceRoleInfo.SetData(id, false);
        m_chooseBtn.controlIsEnabled = true;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subCostumeChange != null)
        {
            m_subCostumeChange.Unsubscribe();
        }
    }

    private void RandomChoice(IUIObject ui)
    {
        int cost = Globals.Instance.DanceTable.GetDanceData().m_randomCost;
        if(Globals.PPM.m_rmb < cost)
        {
            // The balance is checked before the pay box, so a short balance shows the failure tip
            // and no box.
            FailTipPublisher.Instance().NotifyFailTipFrom(-1002, SE.DES.ERR_56, -1);
            return;
        }
        
        Globals.Instance.GUIManagerMobile.ShowPayBox(string.Format("{0}随机获得一种变身装扮效果需要花费{1}{2}金币{3}，是否确定？", GUIColors.C1, GUIColors.C3, cost, GUIColors.C1), 30026, delegate()
            {
                // The lock is tested when the player confirms, not when the box opens, so a
                // request still waiting for the server blocks a second one.
                if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_CostumeChoice))
                {
                    ErrorHint.AddNetworkDelay();
                    Debug.LogWarning("aaaa");
                    return;
                }
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_CostumeChoice);
                NetSender.Instance.SendRandomCostume();
            });
    }

    private void ChoiceCostume(IUIObject ui)
    {
        int money = Globals.PPM.m_money;
        int rmb = Globals.PPM.m_rmb;
        CostumeData cData = Globals.Instance.CostumeTable.GetData(m_currCostumeId);
        if(cData != null)
        {
            // A cost of 0 or less is not checked, so a costume with no price in either currency
            // goes straight to the lock check.
            if(cData.m_costMoney > 0 && money < cData.m_costMoney)
            {
                FailTipPublisher.Instance().NotifyFailTipFrom(-1003, SE.DES.ERR_57, -1);
            }
            else if(cData.m_costRmb > 0 && rmb < cData.m_costRmb)
            {
                FailTipPublisher.Instance().NotifyFailTipFrom(-1002, SE.DES.ERR_58, -1);
            }
            else if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_CostumeChoice))
            {
                ErrorHint.AddNetworkDelay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_CostumeChoice);
                NetSender.Instance.SendSetCostume(m_currCostumeId);
            }
        }
    }
}
