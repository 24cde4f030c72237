/*
 * Drives the equipment wash page. It shows one equipment item's icon, name and level, lists up to
 * three sign attributes on radio buttons, and lets the player pay to reroll the selected one.
 * Awake caches the child controls, reads the main player's property and VIP level, and subscribes
 * to "sign:info" so server pushes redraw the attributes and the cost. Start wires the buttons and
 * does the first draw through SetMess, SetAttrs and SetPayText, and InitData repeats that draw.
 * SetPayText picks the currency and builds the confirm text that the wash button later uses, so it
 * must run before a wash click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class WashMobileUI : MWGUIPageMobile
{
    /// <summary>
    /// X position for the wash button once auto-wash is hidden. The VIP check in Awake uses this
    /// value as is, and the auto-wash table check in Start and InitData adds 5.
    /// </summary>
    private const int WASH_POS_X = -70;
    /// <summary>
    /// Key into the player's equips and signs dictionaries. It must be set before Start or InitData
    /// so the draw finds the item.
    /// </summary>
    public int m_equipIndex;
    public Action m_onWash;
    /// <summary>
    /// Invoked with the current 1-based slot when auto-wash is pressed. It is called without a null
    /// check, so it must be assigned before any click.
    /// </summary>
    public Action<int> m_autoWash;
    public Action<int> m_changeSlot;
    public PackedSprite m_equipIconPrefab;
    private UIRadioBtn[] m_btns = new UIRadioBtn[3];
    private SpriteText m_nameText;
    private SpriteText m_lvText;
    private SpriteText m_payText;
    private UIButton m_washBtn;
    private UIButton m_autoWashBtn;
    private PackedSprite m_icon;
    private PackedSprite m_bg3;
    private PackedSprite m_bg4;
    /// <summary>
    /// 1-based attribute slot (1 to 3), derived from the selected radio button's name and sent with
    /// the wash request.
    /// </summary>
    private int m_saveSlot;
    /// <summary>
    /// Set by SetPayText: false when crystals cover the cost, true when it falls back to gold
    /// coins.
    /// </summary>
    private bool m_useRmb;
    private PlayerPropertyMain m_ppm;
    private int m_vipLv;
    /// <summary>
    /// Confirmation text for the pay box, holding the discounted amounts. It is only assigned when
    /// a payable branch of SetPayText runs.
    /// </summary>
    private string m_mobilePayText;
    private ISubscriber m_subSignInfo;

    protected override void Awake()
    {
        base.Awake();

        Transform trans = transform;
        m_nameText = trans.Find("name").GetComponent<SpriteText>();
        m_lvText = trans.Find("lv").GetComponent<SpriteText>();
        m_payText = trans.Find("pay").GetComponent<SpriteText>();
        m_washBtn = trans.Find("wash").GetComponent<UIButton>();
        m_autoWashBtn = trans.Find("autowash").GetComponent<UIButton>();
        m_bg3 = GetComp<PackedSprite>("bg3");
        m_bg4 = GetComp<PackedSprite>("bg4");

        for (int i = 0; i < m_btns.Length; i++)
        {
            m_btns[i] = trans.Find("btn" + i).GetComponent<UIRadioBtn>();
        }

        // The icon is cloned from a prefab, so m_equipIconPrefab must be assigned before Awake
        // runs.
        m_icon = Instantiate(m_equipIconPrefab) as PackedSprite;
        m_icon.transform.parent = transform;
        m_icon.transform.localPosition = new Vector3(-141f, 90f, -0.1f);

        GetComp<SpriteText>("text").Text = GUIColors.C1 + "选择需要洗练的属性";

        m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
        m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(m_ppm.m_vipRmb);

        // First layout pass, based on VIP level alone. Start may move the button again based on
        // the table's auto-wash check.
        SetWashBtnPos(m_vipLv);

        // Server pushes of sign data redraw the attribute buttons and the cost. The subscription
        // is released in OnDestroy.
        m_subSignInfo = EventManager.Subscribe("sign:info");
        m_subSignInfo.Handler = delegate(object[] args)
        {
            SetAttrs();
            SetPayText();
        };
    }

    protected override void Start()
    {
        base.Start();

        m_washBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            // Prefix added to the pay box text when a wash discount is active at the moment of the
            // click.
            string des = string.Empty;

            if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Wash))
            {
                DiscountInfo info = Globals.PPM.m_discounts[DiscountType.Wash];

                if (info.CheckIsDiscount())
                {
                    des = GUIColors.C1 + "现在为折扣时间，";
                }
            }

            Globals.Instance.GUIManagerMobile.ShowPayBox(des + m_mobilePayText,
                30019,
                delegate
                {
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Wash))
                    {
                        ErrorHint.AddNetworkDelay();
                        return;
                    }

                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Wash);

                    NetSender.Instance.SendWash(m_equipIndex, m_saveSlot, m_useRmb);
                    Debug.Log(m_saveSlot + "@@@@@@@@@@@@@");
                });

            // Called as soon as the pay box is shown, before the player confirms.
            if (m_onWash != null)
            {
                m_onWash();
            }
        });

        m_autoWashBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            m_autoWash(m_saveSlot);
        });

        for (int i = 0; i < m_btns.Length; i++)
        {
            m_btns[i].SetValueChangedDelegate(
                delegate(IUIObject ui)
            {
                // Button objects are named "btn0" to "btn2", so Substring(3) yields the digit, and
                // adding 1 makes the slot 1-based. For example, "btn2" gives slot 3.
                m_saveSlot = int.Parse(ui.transform.name.Substring(3)) + 1;
                m_changeSlot(m_saveSlot);
            });
        }

        // Selects the first attribute after the delegates are attached.
        m_btns[0].Value = true;

        SetMess();
        SetAttrs();
        SetPayText();

        // Hides auto-wash and moves the wash button to WASH_POS_X + 5 when the VIP table does not
        // allow auto-wash at this level.
        bool isCanAutoWash = Globals.Instance.VIPUpgradeTable.CheckCanAutoWash(m_vipLv);

        if (!isCanAutoWash)
        {
            m_autoWashBtn.Hide(true);
            Vector3 pos = m_washBtn.transform.localPosition;
            m_washBtn.transform.localPosition = new Vector3(WASH_POS_X + 5, pos.y, pos.z);
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_subSignInfo != null)
        {
            m_subSignInfo.Unsubscribe();
        }
    }

    /// <summary>
    /// Hides auto-wash below VIP level 5 and moves the wash button into its place. Levels 5 and up
    /// keep the prefab layout.
    /// </summary>
    private void SetWashBtnPos(int vipLv)
    {
        if (vipLv < 5)
        {
            m_autoWashBtn.Hide(true);

            Vector3 pos = m_washBtn.transform.localPosition;
            m_washBtn.transform.localPosition = new Vector3(WASH_POS_X, pos.y, pos.z);
        }
    }

    /// <summary>
    /// Re-runs the draw and auto-wash check from the end of Start, so the page reflects the current
    /// m_equipIndex and player data.
    /// </summary>
    public void InitData()
    {
        SetMess();
        SetAttrs();
        SetPayText();

        bool isCanAutoWash = Globals.Instance.VIPUpgradeTable.CheckCanAutoWash(m_vipLv);

        if (!isCanAutoWash)
        {
            m_autoWashBtn.Hide(true);
            Vector3 pos = m_washBtn.transform.localPosition;
            m_washBtn.transform.localPosition = new Vector3(WASH_POS_X + 5, pos.y, pos.z);
        }
    }

    private void SetMess()
    {
        // When the player has no equipment at m_equipIndex, nothing changes and the previous icon
        // and texts stay.
        if (m_ppm.m_equips.ContainsKey(m_equipIndex))
        {
            EquipInfo info = m_ppm.m_equips[m_equipIndex];

            m_icon.PlayAnim(info.m_data.m_icon);
            m_nameText.Text = info.m_data.m_name;
            m_lvText.Text = GUIColors.C1 + MWGUIStringUtility.GetLvDescribe(info.m_level);
        }
    }

    private void SetAttrs()
    {
        Dictionary<int, Dictionary<int, SignInfo>> signs = m_ppm.m_signs;

        if (signs.ContainsKey(m_equipIndex))
        {
            Dictionary<int, SignInfo> sign = signs[m_equipIndex];

            // Each sign is placed by its own 1-based m_slot, so slot 1 lands on m_btns[0]. Slots
            // must be 1 to 3 to fit the three buttons.
            foreach (KeyValuePair<int, SignInfo> kvp in sign)
            {
                SignInfo subInfo = kvp.Value;
                SignData subData = subInfo.m_data;

                // Marks the attribute as maxed when its current digit equals the digit of the
                // data's maximum value.
                string des = subInfo.m_digit1 == subData.GetDigit(subData.m_maxValue) ? " ( 满 )" : string.Empty;

                // Label layout: quality colour, attribute name, "+current", then the (min-max)
                // range and the maxed marker.
                m_btns[subInfo.m_slot - 1].Text = MWGUIStringUtility.GetColorBySignQuality(subData.m_quality) +
                    MWGUIStringUtility.DES_OF_TYPE[(int)subData.m_attrType] + " +" +
                    subInfo.m_digit1 + " ( " +
                    subData.GetDigit(subData.m_minValue) + "-" +
                    subData.GetDigit(subData.m_maxValue) + " ) " + des;
            }
        }
    }

    /// <summary>
    /// Picks the currency and enables or disables the wash button. Crystals are preferred; if they
    /// fall short but gold coins cover the crystal amount, gold is used. Example: a cost of 10
    /// crystals discounted to 8, with 5 crystals and 20 gold, takes the gold branch and sets
    /// m_useRmb to true. Silver must cover the silver cost in both cases.
    /// </summary>
    private void SetPayText()
    {
        PayTable table = Globals.Instance.PayTable;

        int costCrystal = table.GetWashCrystal();
        int costMoney = table.GetWashMoney();

        int crystal = m_ppm.m_crystal;
        int rmb = m_ppm.m_rmb;
        int money = m_ppm.m_money;

        string discount = string.Empty;

        int realCrystal = costCrystal;
        int realMoney = costMoney;

        if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Wash))
        {
            DiscountInfo info = Globals.PPM.m_discounts[DiscountType.Wash];

            if (info.CheckIsDiscount())
            {
                discount = string.Format("({0}折)", info.GetDiscountDes());

                realCrystal = info.GetValueOfDiscount(costCrystal);
                realMoney = info.GetValueOfDiscount(costMoney);
            }
        }

        // The checks use the discounted amounts. The on-page text shows the base costs followed by
        // the discount label, while the pay box text shows the discounted amounts.
        if (crystal >= realCrystal)
        {
            if (money >= realMoney)
            {
                m_payText.Text = GUIColors.C1 + "本次洗练将消耗" + GUIColors.C6 + costCrystal + "水晶币 " + GUIColors.C4 + costMoney + "银币" + GUIColors.C1 + discount;
                m_mobilePayText = GUIColors.C1 + "本次洗练将消耗" + GUIColors.C6 + realCrystal + "水晶币 " + GUIColors.C4 + realMoney + "银币";
                m_useRmb = false;
                m_washBtn.controlIsEnabled = true;
            }
            else
            {
                m_payText.Text = GUIColors.C9 + "银币不足";
                m_washBtn.controlIsEnabled = false;
            }
        }
        else if (rmb >= realCrystal)
        {
            if (money >= realMoney)
            {
                m_payText.Text = GUIColors.C1 + "本次洗练将消耗" + GUIColors.C2 + costCrystal + "金币 " + GUIColors.C4 + costMoney + "银币" + GUIColors.C1 + discount;
                m_mobilePayText = GUIColors.C1 + "本次洗练将消耗" + GUIColors.C2 + realCrystal + "金币 " + GUIColors.C4 + realMoney + "银币";
                m_useRmb = true;
                m_washBtn.controlIsEnabled = true;
            }
            else
            {
                m_payText.Text = GUIColors.C9 + "银币不足";
                m_washBtn.controlIsEnabled = false;
            }
        }
        else
        {
            // Neither crystals nor gold cover the cost. m_mobilePayText and m_useRmb keep their
            // previous values.
            m_payText.Text = GUIColors.C9 + "金币不足";
            m_washBtn.controlIsEnabled = false;
        }
    }

    /// <summary>
    /// Shows or hides every control this page owns, including the cloned icon and both backgrounds.
    /// </summary>
    public void Hide(bool isHide)
    {
        m_nameText.Hide(isHide);
        m_lvText.Hide(isHide);
        m_payText.Hide(isHide);

        for (int i = 0; i < m_btns.Length; i++)
        {
            m_btns[i].Hide(isHide);
        }

        m_washBtn.Hide(isHide);
        m_autoWashBtn.Hide(isHide);

        m_icon.Hide(isHide);
        m_bg3.Hide(isHide);
        m_bg4.Hide(isHide);
    }
}
