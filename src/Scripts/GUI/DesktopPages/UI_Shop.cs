/*
 * Shop page where the player buys regular stock, buys back items sold earlier and sells bag items,
 * sending each request through NetSender. The bag and shop panels report clicks to ClickBagItem
 * and ClickShopItem. These store the chosen item in m_itm, m_isBuy and m_itemIndex, fill the
 * detail panel and show exactly one of the Buy, Buy-back or Sell buttons. The button handlers then
 * send a request for that stored item under a single shop server-wait lock. m_townID and
 * m_shopType must be set before DoRun creates the shop panel one frame after Start, because it
 * copies them at that point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Shop : MWGUIPageMobile {
    public int m_townID;
    public NPCFuncType m_shopType;

    public GameObject m_bagPrefab;
    public GameObject m_itmBaseAttrPrefab;
    public GameObject m_moneyPrefab;
    public GameObject m_rmbPrefab;
    public GameObject m_shopPrefab;

    private ShopPrefab m_shopT;
    private BagPrefab m_bagT;
    private ItemMessPrefab m_itemMess;

    private UIButton m_btnBuy;
    private UIButton m_btnGet;
    private UIButton m_btnSale;

    private UIButton m_closeBtn;

    private ItemSlotInfo m_itm;
    private bool m_isBuy;
    private int m_itemIndex;

    protected override void Awake()
    {
        base.Awake();
        // Outside play mode this returns early, so in the editor no child panels are created.
        if (!Application.isPlaying)
        {
            return;
        }
        this.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Shop);

        m_btnBuy = GetComp<UIButton>("contents/btnBuy");
        m_btnGet = GetComp<UIButton>("contents/btnGet");
        m_btnSale = GetComp<UIButton>("contents/btnSale");

        m_closeBtn = GetComp<UIButton>("closeBtn");

        // Child panels go under "contents" at fixed offsets, and the bag reports its clicks to
        // ClickBagItem.
        GameObject bagGo = Instantiate(m_bagPrefab) as GameObject;
        bagGo.transform.parent = transform.Find("contents");
        bagGo.transform.localPosition = new Vector3(559, -73, -0.1f);
        bagGo.GetComponent<BagPrefab>().m_callBack = ClickBagItem;
        m_bagT = bagGo.GetComponent<BagPrefab>();

        GameObject itemMessGo = Instantiate(m_itmBaseAttrPrefab) as GameObject;
        itemMessGo.transform.parent = transform.Find("contents");
        itemMessGo.transform.localPosition = new Vector3(272, -73, -0.1f);
        m_itemMess = itemMessGo.GetComponent<ItemMessPrefab>();
        m_itemMess.SetPPM(Globals.PPM);

        GameObject moneyGo = Instantiate(m_moneyPrefab) as GameObject;
        Debug.LogWarning("go4: " + moneyGo);
        moneyGo.transform.parent = transform.Find("contents");
        moneyGo.transform.localPosition = new Vector3(29, -34, -0.1f);
        MoneyPrefab money = moneyGo.GetComponent<MoneyPrefab>();
        money.ShowText(true);

        GameObject rmbGo = Instantiate(m_rmbPrefab) as GameObject;
        rmbGo.transform.parent = transform.Find("contents");
        rmbGo.transform.localPosition = new Vector3(251, -34, -0.1f);
        RmbPrefab rmb = rmbGo.GetComponent<RmbPrefab>();
        rmb.ShowText(true);
    }

    protected override void Start()
    {
        base.Start();
        if (!Application.isPlaying)
        {
            return;
        }
        StartCoroutine(DoRun());
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private IEnumerator DoRun()
    {
        m_closeBtn.SetValueChangedDelegate((IUIObject obj) =>
        {
            Close();
        });

        // 购买
        m_btnBuy.SetValueChangedDelegate(ClickBuyBtn);
        // 回购
        m_btnGet.SetValueChangedDelegate(ClickGetBtn);
        // 出售
        m_btnSale.SetValueChangedDelegate(ClickSaleBtn);

        // Nothing is selected at first, so the detail panel is cleared and all three action
        // buttons are hidden.
        m_itemMess.ClearAllContent(true);
        SetNoClickItemBtnState();

        // The shop panel is created one frame after Start, and m_shopT is null until then.
        yield return null;

        GameObject go3 = Instantiate(m_shopPrefab) as GameObject;
        go3.transform.parent = transform.Find("contents");
        go3.transform.localPosition = new Vector3(4, -73, -0.1f);
        m_shopT = go3.GetComponent<ShopPrefab>();
        m_shopT.m_callback = ClickShopItem;
        m_shopT.m_shopType = m_shopType;
        m_shopT.m_townID = m_townID;
    }

    private void ClickBagItem(ItemSlotInfo itm, bool bBlank)
    {
        m_itm = itm;
        m_isBuy = false;

        // bBlank marks an empty bag slot, which clears the details and hides every action button.
        if (bBlank)
        {
            m_itemMess.ClearAllContent(true);
            SetNoClickItemBtnState();
        }
        else
        {
            m_itemMess.SetItemMess(m_itm, true);
            m_itemMess.ClearAllContent(false);

            // Choosing a bag item clears any shop selection. ClickShopItem does the reverse with
            // the bag, so only one side is ever selected.
            m_shopT.ClearAllSelection();
            SetClickBagItemBtnState();
            SetBtnStateByType();
        }

        m_bagT.SetWaitBack(-1);
    }

    /// <summary>
    /// For GEM and ADD_Gem items the Sell button stays visible but disabled; for every other type
    /// it is enabled.
    /// </summary>
    private void SetBtnStateByType()
    {
        if (m_itm.itemData.m_itemType == ItemType.GEM || m_itm.itemData.m_itemType == ItemType.ADD_Gem)
        {
            m_btnSale.controlIsEnabled = false;
        }
        else
        {
            m_btnSale.controlIsEnabled = true;
        }
    }

    /// <summary>
    /// isBuy true marks regular stock and shows Buy. false marks a buy-back entry, and ClickGetBtn
    /// later sends its itemIndex. The detail panel's second argument is !isBuy, so it is false only
    /// for regular stock; bag items pass true.
    /// </summary>
    private void ClickShopItem(ItemSlotInfo itm, bool isBuy, int itemIndex)
    {
        m_itm = itm;
        m_isBuy = isBuy;
        m_itemIndex = itemIndex;

        m_itemMess.ClearAllContent(false);
        m_itemMess.SetItemMess(m_itm, !m_isBuy);

        m_bagT.ClearSelection();

        if (m_isBuy)
        {
            SetClickShopSaleItemBtnState();
        }
        else
        {
            SetClickShopGetItemBtnState();
        }
    }

    // 购买
    private void ClickBuyBtn(IUIObject ui)
    {
        // Buy, buy-back and sell share one lock. While a shop request is pending, each further
        // press only shows the network-delay hint, and this class never releases the lock.
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Shop))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Shop);
        NetSender.Instance.SendShopBuy((int)m_shopType, m_townID, m_itm.id, -1);
    }
    // 回购
    private void ClickGetBtn(IUIObject ui)
    {
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Shop))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Shop);
        NetSender.Instance.SendShopBuyBack(m_itemIndex);

        m_bagT.SetWaitBack(-20);
    }
    // 出售
    private void ClickSaleBtn(IUIObject ui)
    {
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Shop))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Shop);
        Debug.Log(m_townID + "@@@@@" + Globals.Instance.SceneManager.SceneID);
        // A sale identifies the item by its bag slot, while a purchase uses the item id and a
        // buy-back uses the list index.
        NetSender.Instance.SendShopSell((int)m_shopType, m_townID, m_itm.slot);
    }

    private void SetClickBagItemBtnState()
    {
        m_btnSale.Hide(false);
        m_btnGet.Hide(true);
        m_btnBuy.Hide(true);
    }

    private void SetClickShopSaleItemBtnState()
    {
        m_btnSale.Hide(true);
        m_btnGet.Hide(true);
        m_btnBuy.Hide(false);
    }

    private void SetClickShopGetItemBtnState()
    {
        m_btnSale.Hide(true);
        m_btnGet.Hide(false);
        m_btnBuy.Hide(true);
    }

    private void SetNoClickItemBtnState()
    {
        m_btnSale.Hide(true);
        m_btnGet.Hide(true);
        m_btnBuy.Hide(true);
    }
}
