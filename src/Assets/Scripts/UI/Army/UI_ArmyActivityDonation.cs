/*
 * Shows a guild donation page with five tiers, filling each row's name, reward and cost text from
 * the donation table once in Awake. Per-tier donation counts come from the cached activity info in
 * Start or from the "net:army_activity_info" event, and each time RefreshStates decides per tier
 * whether the button can be clicked. Clicking an enabled tier takes the donation wait lock and
 * sends the request. Start also limits the visible rows to the count allowed by the player's VIP
 * level. Closing destroys the page's GameObject, and OnDestroy then drops the event subscription.
 */
using System.Text;
using UnityEngine;

public class UI_ArmyActivityDonation : MWGUIPageMobile
{
    /// <summary>
    /// Number of donation tiers. It sizes every per-row array and loop, and rows are looked up as
    /// d1 to d5, so the page prefab must contain that many rows.
    /// </summary>
    private const int ARMY_DONATION_MAX_LV = 5;

    private UIButton[] m_btns = new UIButton[ARMY_DONATION_MAX_LV];
    private PackedSprite[] m_icons = new PackedSprite[ARMY_DONATION_MAX_LV];
    private MWSuperLabel[] m_text1 = new MWSuperLabel[ARMY_DONATION_MAX_LV];
    private MWSuperLabel[] m_text2 = new MWSuperLabel[ARMY_DONATION_MAX_LV];
    private MWSuperLabel[] m_text3 = new MWSuperLabel[ARMY_DONATION_MAX_LV];

    private UIButton m_close;

    public GameObject m_moneyPrefab;
    public GameObject m_rmbPrefab;

    private ISubscriber m_subArmyActivityInfo;

    /// <summary>
    /// Donation counts per tier, with index 0 for tier 1. SetDonationData fills them and
    /// CheckCanDonation reads them.
    /// </summary>
    public int[] m_donations = new int[ARMY_DONATION_MAX_LV];
    /// <summary>
    /// VIP level read by SetCanDonationLv. Start sets it from the main player's VIP spend before
    /// calling that method.
    /// </summary>
    public int m_vipLv;

    /// <summary>
    /// Name colour of the row being built in Awake. Each loop pass overwrites it.
    /// </summary>
    private string m_color;

    protected override void Awake()
    {
        base.Awake();

        // 位置设定，以右上为原点定位
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x,
            MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_ArmyActivityDonation);

        // Outside play mode only the position above is applied. Widget lookup, table reads and the
        // subscription are skipped.
        if (!Application.isPlaying)
        {
            return;
        }

        m_close = GetComp<UIButton>("closeBtn");
        m_close.SetValueChangedDelegate((ui) =>
        {
            Close();
        });

        for (int i = 0; i < ARMY_DONATION_MAX_LV; i++)
        {
            string si = (i + 1).ToString();
            m_btns[i] = GetComp<UIButton>("contents/innerFrame/d" + si + "/btn");
            m_icons[i] = GetComp<PackedSprite>("contents/innerFrame/d" + si + "/icon");

            m_text1[i] = GetComp<MWSuperLabel>("contents/innerFrame/d" + si + "/text1");
            m_text1[i].Text = string.Empty;

            m_text2[i] = GetComp<MWSuperLabel>("contents/innerFrame/d" + si + "/text2");
            m_text2[i].Text = string.Empty;

            m_text3[i] = GetComp<MWSuperLabel>("contents/innerFrame/d" + si + "/text3");
            m_text3[i].Text = string.Empty;

            // Tier i+1 in the donation table supplies this row's texts, so the loop expects ids 1
            // to 5 to exist.
            ArmyDonationData data = Globals.Instance.ArmyDonationTable.GetArmyDonationById(i + 1);

            // Icon animations are named by tier number, "1" to "5".
            m_icons[i].PlayAnim((i + 1).ToString());

            switch (i)
            {
                case 0:
                    m_color = GUIColors.C1;
                    break;
                case 1:
                    m_color = GUIColors.C4;
                    break;
                case 2:
                    m_color = GUIColors.C6;
                    break;
                case 3:
                    m_color = GUIColors.C15;
                    break;
                case 4:
                    m_color = GUIColors.C2;
                    break;
            }

            m_text1[i].Text = m_color + data.m_name;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}获得公会经验{1}点[#ffffff]", GUIColors.C1, data.m_exp);

            // Fame, honour and silver are appended only when positive, each after a comma, so the
            // experience part is always present.
            if (data.m_fame > 0)
            {
                sb.AppendFormat("，{0}{1}点声望[#ffffff]", GUIColors.C1, data.m_fame);
            }

            if (data.m_honor > 0)
            {
                sb.AppendFormat("，{0}{1}点荣誉[#ffffff]", GUIColors.C1, data.m_honor);
            }

            if (data.m_money > 0)
            {
                sb.AppendFormat("，{0}{1}银币[#ffffff]", GUIColors.C1, MWGUIStringUtility.GetMoney((ulong)data.m_money));
            }

            m_text2[i].Text = sb.ToString();

            sb = new StringBuilder();

            // Silver and gold costs are joined by a comma only when both are set. With silver
            // only, just the silver part follows the prefix.
            if (data.m_needMoney > 0)
            {
                sb.AppendFormat("{0}{1}银币", GUIColors.C2, MWGUIStringUtility.GetMoney((ulong)data.m_needMoney));
            }

            if (data.m_needRmb > 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append("，");
                }

                sb.AppendFormat("{0}{1}金币", GUIColors.C2, data.m_needRmb);
            }

            m_text3[i].Text = GUIColors.C1 + "花费" + sb.ToString();

            // When neither cost is set, the whole text is replaced by the free label instead of a
            // bare cost prefix.
            if (data.m_needMoney == 0 && data.m_needRmb == 0)
            {
                m_text3[i].Text = GUIColors.C1 + "免费";
            }
        }

        m_subArmyActivityInfo = EventManager.Subscribe("net:army_activity_info");
        m_subArmyActivityInfo.Handler = OnArmyActivityInfo;
    }

    private void SetCanDonationLv()
    {
        // The VIP row's m_armyDonation is how many tiers are shown. With 3, rows d1 to d3 are
        // shown and d4 and d5 are hidden.
        VIPUpgradeData vipData = Globals.Instance.VIPUpgradeTable.GetData(m_vipLv);

        for (int i = 1; i <= ARMY_DONATION_MAX_LV; i++)
        {
            Transform trans = transform.Find("contents/innerFrame/d" + i.ToString());

            if (i <= vipData.m_armyDonation)
            {
                MWGUITools.ShowGameObject(trans.gameObject, -0.3f);
            }
            else
            {
                MWGUITools.HideGameObject(trans.gameObject);
            }
        }
    }

    private void OnArmyActivityInfo(object[] args)
    {
        SetDonationData((ixtador.S2C_ArmyActivityInfo)args[0]);

        RefreshStates();
    }

    private void SetDonationData(ixtador.S2C_ArmyActivityInfo info)
    {
        m_donations[0] = info.donation1;
        m_donations[1] = info.donation2;
        m_donations[2] = info.donation3;
        m_donations[3] = info.donation4;
        m_donations[4] = info.donation5;
    }

    private void RefreshStates()
    {
        // The VIP level here comes from the cached player's VIP spend. CheckCanDonation then
        // judges each tier's count against it.
        int vipLevel = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);

        VIPUpgradeTable vipTable = Globals.Instance.VIPUpgradeTable;

        for (int i = 0; i < ARMY_DONATION_MAX_LV; i++)
        {
            if (!vipTable.CheckCanDonation(vipLevel, m_donations[i]))
            {
                m_btns[i].controlIsEnabled = false;
            }
            else
            {
                // Declared inside the loop body so each click handler captures its own tier id, 1
                // to 5.
                int id = i + 1;

                m_btns[i].controlIsEnabled = true;
                m_btns[i].SetValueChangedDelegate((o) =>
                {
                    // While a donation request is pending, a click shows the network delay hint
                    // instead of sending again. The lock is taken before the send.
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ArmyDonation))
                    {
                        ErrorHint.AddNetworkDelay();
                    }
                    else
                    {
                        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ArmyDonation);
                        NetSender.Instance.SendEnterArmyActivity((int)ixtador.ArmyActivityType.ARMY_DONATION, id);
                    }
                });
            }            
        }
    }

    protected override void Start()
    {
        base.Start();

        // 扣钱、扣钻
        GameObject moneyObj = Instantiate(m_moneyPrefab) as GameObject;
        moneyObj.transform.parent = transform.Find("innerFrame1");
        moneyObj.transform.localPosition = new Vector3(11f, -21.5f, 0f);

        MoneyPrefab mone = moneyObj.GetComponent<MoneyPrefab>();
        mone.ShowText(true);

        GameObject rmbObj = Instantiate(m_rmbPrefab) as GameObject;
        rmbObj.transform.parent = transform.Find("innerFrame2");
        rmbObj.transform.localPosition = new Vector3(11f, -21.5f, 0f);

        RmbPrefab rmb = rmbObj.GetComponent<RmbPrefab>();
        rmb.ShowText(true);

        // Cached activity info may be missing until the server sends it. The counts then stay zero
        // until the event fills them.
        if (null != Globals.PPM.m_armyActivityInfo)
        {
            SetDonationData(Globals.PPM.m_armyActivityInfo);
        }

        RefreshStates();

        // m_vipLv must be set before SetCanDonationLv reads it.
        int vipRmb = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_vipRmb;
        m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(vipRmb);
        SetCanDonationLv();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The subscription exists only if Awake ran in play mode.
        if (null != m_subArmyActivityInfo)
        {
            m_subArmyActivityInfo.Unsubscribe();
        }
    }

    private void Close()
    {
        Destroy(gameObject);
    }
}
