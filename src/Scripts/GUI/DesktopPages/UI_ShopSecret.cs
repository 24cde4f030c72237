/*
 * Secret-shop page with six fixed item slots, a list of recent purchases, a restock countdown and,
 * for VIP levels that allow it, a paid refresh button. Awake requests the shop data, builds the
 * slot widgets and subscribes to "secretshop:get". The handler reads the data from m_ppm, which
 * Start assigns, so the event must arrive after Start. The first event fills every slot, the list
 * and the countdown; later events only mark as bought the slot that ClickItemBtn stored in
 * m_index. A VIP refresh sets m_isFirst, so the next event fills everything again.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class UI_ShopSecret : MWGUIPageMobile 
{
    public GameObject m_iconPrefab;
    public GameObject m_moneyPrefab;
    public GameObject m_rmbPrefab;

    /// <summary>
    /// Every slot array is indexed by slot number 0–5, matching the children item0 to item5 found
    /// in Awake.
    /// </summary>
    private UIButton[] m_btns = new UIButton[6];
    private SpriteText[] m_prices = new SpriteText[6];
    private SpriteText[] m_names = new SpriteText[6];
    private SpriteText[] m_dids = new SpriteText[6];
    private MWIconSprite[] m_icons = new MWIconSprite[6];
    private int[] m_itemStates = new int[6];

    private SpriteText m_time;
    private UIButton m_vipBtn;
    private Transform m_vipT;
    private SpriteText m_vipText;
    private MWGridList m_listT;

    private UIButton m_closeBtn;

    private PlayerPropertyMain m_ppm;
    private int m_vipLv;

    private ItemTable m_it;

    private int m_npcId;

    private float m_coolTime = 0;

    private int m_vipPay = 0;

    private bool m_isFirst = true;

    private int m_page;

    /// <summary>
    /// Slot of the most recent purchase request, -1 until the first one. The event handler uses it
    /// to update only that slot.
    /// </summary>
    private int m_index = -1;

    /// <summary>
    /// Grid-list row handles, one per recent-purchase position, so SetList can update rows in
    /// place.
    /// </summary>
    private List<int> m_indexs = new List<int>();

    private ISubscriber m_subGet;

    protected override void Awake()
    {
        base.Awake();
        NetSender.Instance.SendGetSecretShopInfo();
        this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_ShopSecret);
        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate((IUIObject ui) =>
            {
                Close();
            }
        );
        for (int i = 0; i < m_btns.Length; i++)
        {
            // Each slot's button, labels and icon sit under "item"+i. ClickItemBtn relies on this
            // name to recover the slot number.
            Transform itemT = transform.Find("contents/content/items/item" + i.ToString());
            m_btns[i] = itemT.Find("btn").GetComponent<UIButton>();
            m_btns[i].SetValueChangedDelegate(ClickItemBtn);
            m_prices[i] = itemT.Find("price").GetComponent<SpriteText>();
            m_prices[i].Text = "";
            m_names[i] = itemT.Find("name").GetComponent<SpriteText>();
            m_names[i].Text = "";
            m_dids[i] =itemT.Find("did").GetComponent<SpriteText>();
            m_dids[i].Text = "";
            m_itemStates[i] = -1;
            GameObject iconGo = Instantiate(m_iconPrefab) as GameObject;
            iconGo.transform.parent = transform.Find("contents/content/items/item" + i.ToString() + "/img");
            iconGo.name = "icon";
            iconGo.transform.localPosition = new Vector3(-41, 41, -0.1f);
            m_icons[i] = iconGo.GetComponent<MWIconSprite>();
        }

        m_time = transform.Find("contents/content/items/time/time").GetComponent<SpriteText>();
        transform.Find("contents/content/items/time/text").GetComponent<SpriteText>().Text = GUIColors.C1 + "商店物品每6小时刷新一次";
        m_vipT = transform.Find("contents/content/items/time/vip");
        m_vipBtn = m_vipT.Find("btn").GetComponent<UIButton>();
        m_vipText = m_vipT.Find("text").GetComponent<SpriteText>();
        m_vipText.Text = "";

        m_listT = GetComp<MWGridList>("contents/content/messList/list");

        GameObject moneyGo = Instantiate(m_moneyPrefab) as GameObject;
        moneyGo.transform.parent = transform;
        moneyGo.transform.localPosition = new Vector3(29, -34, -0.1f);
        MoneyPrefab money = moneyGo.GetComponent<MoneyPrefab>();
        money.ShowText(true);

        GameObject rmbGo = Instantiate(m_rmbPrefab) as GameObject;
        rmbGo.transform.parent = transform;
        rmbGo.transform.localPosition = new Vector3(251, -34, -0.1f);
        RmbPrefab rmb = rmbGo.GetComponent<RmbPrefab>();
        rmb.ShowText(true);

        m_page = m_listT.AddPage();

        m_subGet = EventManager.Subscribe("secretshop:get");
        m_subGet.Handler = (object[] args) =>
        {
            // The countdown is reloaded from m_secretCoolTime on every event, but slots, list and
            // countdown text are redrawn only on the first event.
            m_coolTime = m_ppm.m_secretCoolTime;
            List<SecretItem> items = m_ppm.m_secretitems;
            List<SecretBuyData> rbuys = m_ppm.m_recentBuys;

            if (m_isFirst)
            {
                SetAllItem(items);
                
                SetList(rbuys);

                SetCoolTime(m_coolTime);

                m_isFirst = false;
            }
            else if(m_index != -1)
            {
                // Only the slot just bought is refreshed, and only if the server entry has the
                // same slot number and is flagged as bought; otherwise nothing changes.
                SecretItem item = items[m_index];
                if (item != null)
                {
                    if (item.slot == m_index && item.bBuyed)
                    {
                        m_btns[m_index].Hide(true);
                        m_dids[m_index].Text = GUIColors.C4 + "已购买";

                        SetList(rbuys);
                    }
                }
            }
        };
    }
    protected override void Start()
    {
        base.Start();
        m_ppm = Globals.PPM;
        m_it = Globals.Instance.ItemTable;
        // The id of the NPC in the current NPC-talk dialog is sent with every purchase.
        m_npcId = Globals.Instance.GUIManagerMobile.MainUI.NpcTalk.m_npc.m_Property.iId;
        m_coolTime = m_ppm.m_secretCoolTime;
        m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(m_ppm.m_vipRmb);
        // The refresh row appears only when the VIP level, derived from m_vipRmb, allows a
        // refresh. Its price comes from PayTable.
        bool isCanRefresh = Globals.Instance.VIPUpgradeTable.CheckCanRefreshSecretShop(m_vipLv);
        if (isCanRefresh)
        {
            m_vipPay = Globals.Instance.PayTable.GetSecretShopRefreshRmb();
            m_vipBtn.SetValueChangedDelegate(CoolDowmTimeOfVip);
            MWGUITools.ShowGameObject(m_vipT.gameObject, -0.1f);
            string text = GUIColors.C1 + "消耗" + GUIColors.C3 + m_vipPay + "金币" + GUIColors.C1 + "刷新";
            m_vipText.Text = text;
        }
        else
        {
            MWGUITools.HideGameObject(m_vipT.gameObject);
        }
    }
    protected override void Update()
    {
        base.Update();

        // The countdown keeps falling below zero, and SetCoolTime then shows no text.
        m_coolTime -= Time.deltaTime;
        SetCoolTime(m_coolTime);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(m_subGet != null)
        {
            m_subGet.Unsubscribe();
        }
    }

    public void SetAllItem(List<SecretItem> items)
    {
        // The loop runs over the whole server list, so that list must hold at most six entries to
        // fit the slot arrays.
        for (int i = 0; i < items.Count; i++)
        {
            SecretItem secretItem = items[i];
            ItemData itemData = m_it.GetItem(secretItem.itemID);
            m_icons[i].SetIcon(itemData.m_icon);
            // Stackable items are sold as a full stack: the price is the unit price times
            // m_maxCount. For example, 50 × 20 gives 1000, and the name gets " x20".
            if (itemData.m_maxCount > 1)
            {
                m_prices[i].Text = GUIColors.C1 + "银币：" + (itemData.m_buyPrice * itemData.m_maxCount).ToString();
                m_names[i].Text = itemData.m_name + " x" + itemData.m_maxCount;
            }
            else
            {
                m_prices[i].Text = GUIColors.C1 + "银币：" + itemData.m_buyPrice.ToString();
                m_names[i].Text = itemData.m_name;
            }
            if (secretItem.bBuyed)
            {
                m_btns[i].Hide(true);
                m_dids[i].Text = GUIColors.C4 + "已购买";
            }
            else
            {
                m_btns[i].Hide(false);
                m_dids[i].Text = "";
            }
        }
    }

    /// <summary>
    /// Rows are matched by position. With 3 rows present and 5 buys, rows 0–2 are updated in place
    /// and 2 rows are added. When fewer buys arrive, the extra rows keep their old content.
    /// </summary>
    public void SetList(List<SecretBuyData> buys)
    {
        int count = m_indexs.Count;
        for (int i = 0; i < buys.Count; i++)
        {
            SecretBuyData buy = buys[i];
            if (i < count)
            {
                int index = m_indexs[i];
                m_listT.UpdateItem(m_page, index, buy);
            }
            else
            {
                int index = m_listT.AddItem(m_page, buy);
                m_indexs.Add(index);
            }
        }
    }

    public void SetCoolTime(float coolTime)
    {
        // The cast truncates, so 125.7 becomes 125 seconds. Anything under one second, or
        // negative, shows no text.
        int time = (int)coolTime;
        if (time > 0)
        {
            m_time.Text = GUIColors.C9 + MWGUIStringUtility.GetTimeDes(time);
        }
        else
        {
            m_time.Text = "";
        }
    }
    #region
    /// <summary>
    /// Opens a pay box whose confirm callback sends the refresh. m_isFirst is set when the box
    /// opens, not on confirm, so the next "secretshop:get" event refills all slots and the list.
    /// </summary>
    public void CoolDowmTimeOfVip(IUIObject ui)
    {
        Globals.Instance.GUIManagerMobile.ShowPayBox(
            GUIColors.C1 + "消耗" + GUIColors.C3 + m_vipPay + "金币" + GUIColors.C1 + "刷新",
            30011,
            ShopSecretRefresh
            );
        m_isFirst = true;
    }

    public void ClickItemBtn(IUIObject ui)
    {
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_SecretBuy))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_SecretBuy);
        // The parent is named "item"+slot, so Substring(4) gives the slot digits; for example,
        // "item3" gives 3.
        int index = int.Parse(ui.transform.parent.name.Substring(4));
        m_index = index;
        List<SecretItem> itemslot = m_ppm.m_secretitems;
        // The request carries that slot's item id, and m_index lets the next event handler find
        // the slot to mark.
        NetSender.Instance.SendShopSecretBuy(m_npcId, itemslot[index].itemID);
    }


    public void ShopSecretRefresh()
    {
        // Refresh has its own lock, separate from the purchase lock, so a refresh and a purchase
        // can be pending at the same time.
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_SecretRefresh))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_SecretRefresh);
        NetSender.Instance.SendShopSecretRefresh();
    }
    #endregion
}
