/*
 * Lets the player auto-wash one sign slot on a piece of equipment and keep one of the rolled
 * values. InitData, called after m_equipIndex and m_signSlot are set, shows the equipment name and
 * current sign, works out the price and disables saving. The wash button confirms the price and
 * sends the request under a server-wait lock. The "sign:autowash" event then delivers the rolled
 * values, which SetAttrList writes into up to ten radio buttons. Choosing a radio button sets
 * m_saveIndex, and Save sends it with the equipment and slot before m_backAction returns to the
 * caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WashAutoMobileUI : MWGUIPageMobile
{
    public int m_equipIndex;
    public int m_signSlot;
    /// <summary>
    /// Ten entries, matching the children btn0 to btn9 under "values" that Awake looks up.
    /// </summary>
    private SpriteText[] m_attrs = new SpriteText[10];
    private UIRadioBtn[] m_btns = new UIRadioBtn[10];
    private SpriteText m_attrText;
    private UIButton m_saveBtn;
    private UIButton m_autoWashBtn;
    private UIButton m_backBtn;
    private SpriteText m_clearT;
    private SpriteText m_nameText;
    private int m_saveIndex;
    PlayerPropertyMain m_ppm;
    /// <summary>
    /// Set by SetPayText: true when the wash is paid from m_rmb because m_crystal is too low. It is
    /// sent with the wash request.
    /// </summary>
    private bool m_useRmb;
    private SignData m_nowSign;
    public Action m_backAction;
    private string m_payText;
    /// <summary>
    /// Text shown in the pay box; unlike m_payText, it carries the discounted prices.
    /// </summary>
    private string m_mobilePayText;
    private ISubscriber m_subSignInfo;
    private ISubscriber m_subAutoWash;

    protected override void Awake()
    {
        base.Awake();

        Transform trans = transform;
        m_attrText = trans.Find("attr").GetComponent<SpriteText>();
        m_saveBtn = trans.Find("save").GetComponent<UIButton>();
        m_autoWashBtn = trans.Find("wash").GetComponent<UIButton>();
        m_backBtn = trans.Find("back").GetComponent<UIButton>();
        m_clearT = GetComp<SpriteText>("clearText");
        m_nameText = GetComp<SpriteText>("text");

        trans = transform.Find("values");
        for (int i = 0; i < m_btns.Length; i++)
        {
            m_btns[i] = trans.Find("btn" + i).GetComponent<UIRadioBtn>();
        }

        m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        m_subAutoWash = EventManager.Subscribe("sign:autowash");
        m_subAutoWash.Handler = delegate(object[] args)
        {
            // The event carries the equipment index, the sign slot and the list of rolled values,
            // in that order. The indices overwrite the fields so that a later save targets this
            // result.
            m_equipIndex = (int)args[0];
            m_signSlot = (int)args[1];
            var list = (List<int>)args[2];

            Clear(false);
            m_saveBtn.controlIsEnabled = true;

            SetAttrList(list);
            SetPayText();
        };
    }

    protected override void Start()
    {
        base.Start();

        m_saveBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            NetSender.Instance.SendAcceptWash(m_equipIndex, m_signSlot, m_saveIndex);
            // The owner must assign m_backAction, because both Save and Back call it.
            m_backAction();
        });

        m_autoWashBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            string disprompt = string.Empty;
            // The discount prompt is added only when a Wash discount exists and CheckIsDiscount
            // reports it active now.
            if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Wash))
            {
                DiscountInfo discountData = Globals.PPM.m_discounts[DiscountType.Wash];
                if (discountData.CheckIsDiscount())
                {
                    disprompt = GUIColors.C1 + "现在为折扣时间，";
                }
            }

            Globals.Instance.GUIManagerMobile.ShowPayBox(disprompt + m_mobilePayText, 30020, delegate()
            {

				if(Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Wash))
				{
					ErrorHint.AddNetworkDelay();
					return;
				}
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Wash);
                NetSender.Instance.SendAutoWash(m_equipIndex, m_signSlot, m_useRmb);
            });

        });

        m_backBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            m_backAction();
        });

        for (int i = 0; i < m_btns.Length; i++)
        {
            m_btns[i].SetValueChangedDelegate(delegate(IUIObject ui)
            {
                // The index is taken from the button's name after its three-letter prefix, so
                // "btn7" gives 7. Renaming the children breaks this.
                m_saveIndex = int.Parse(ui.transform.name.Substring(3));
            });
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subAutoWash != null)
        {
            m_subAutoWash.Unsubscribe();
        }

        if (m_subSignInfo != null)
        {
            m_subSignInfo.Unsubscribe();
        }
    }

    public void InitData()
    {
        // Nothing is shown when the equipment index is not in m_equips.
        if (m_ppm.m_equips.ContainsKey(m_equipIndex))
        {
            EquipInfo equip = m_ppm.m_equips[m_equipIndex];
            m_nameText.Text = equip.m_data.m_name;
            SetMess();
            SetPayText();
            // Selects the first value and disables Save until a wash result arrives.
            m_btns[0].Value = true;
            SetCanSave(false);
        }
    }

    public void Clear(bool clear)
    {
        Transform trans = transform.Find("values");
        if (clear)
        {
            MWGUITools.HideGameObject(trans.gameObject);
            m_saveBtn.controlIsEnabled = false;
        }
        else
        {
            MWGUITools.ShowGameObject(trans.gameObject, -0.1f);
            m_saveBtn.controlIsEnabled = true;
        }
    }

    private void SetMess()
    {
        Dictionary<int, Dictionary<int, SignInfo>> signs = m_ppm.m_signs;
        if (signs.ContainsKey(m_equipIndex))
        {
            Dictionary<int, SignInfo> equipSign = signs[m_equipIndex];
            if (equipSign.ContainsKey(m_signSlot))
            {
                SignInfo sign = equipSign[m_signSlot];
                SignData data = sign.m_data;
                // m_nowSign is cached here because SetAttrList formats the rolled values with its
                // quality, type and maximum. SetMess must therefore have run before a wash result
                // comes in.
                m_nowSign = data;
                m_attrText.Text = MWGUIStringUtility.GetColorBySignQuality(data.m_quality) +
                    MWGUIStringUtility.DES_OF_TYPE[(int)data.m_attrType] + " +" +
                    sign.m_digit1 + "(" + data.GetDigit(data.m_minValue) + "-" + data.GetDigit(data.m_maxValue) + ")";
            }
        }
    }

    private void SetCanSave(bool can)
    {
        if (can)
        {
            m_saveBtn.controlIsEnabled = true;
        }
        else
        {
            m_saveBtn.controlIsEnabled = false;
        }
    }

    private void SetAttrList(List<int> list)
    {
        // The list may hold at most ten values, one per radio button; extra entries would index
        // past m_btns.
        for (int i = 0; i < list.Count; i++)
        {
            // A value equal to the sign's maximum gets the full marker.
            string ss = list[i] == m_nowSign.m_maxValue ? " ( 满 )" : string.Empty;
            m_btns[i].Text = MWGUIStringUtility.GetColorBySignQuality(m_nowSign.m_quality) +
                MWGUIStringUtility.DES_OF_TYPE[(int)m_nowSign.m_attrType] + " +" +
                m_nowSign.GetDigit(list[i]) + ss;
        }
        SetCanSave(true);
    }

    private void SetPayText()
    {
        PayTable pay = Globals.Instance.PayTable;
        int crystal = pay.GetAutoWashCrystal();
        int money = pay.GetAutoWashMoney();
        int nowCrystal = m_ppm.m_crystal;
        int rmb = m_ppm.m_rmb;
        int nowMoney = m_ppm.m_money;

        string disprompt = string.Empty;

        int crystaldis = crystal;
        int moneydis = money;
        
        if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Wash))
        {
            DiscountInfo discountdata = Globals.PPM.m_discounts[DiscountType.Wash];
            if (discountdata.CheckIsDiscount())
            {
                disprompt = string.Format("({0}折)", discountdata.GetDiscountDes());
                crystaldis = discountdata.GetValueOfDiscount(crystal);
                moneydis = discountdata.GetValueOfDiscount(money);
            }
        }
        // Affordability is checked against the undiscounted prices. Crystal is tried first, then
        // m_rmb as a substitute, and the money cost must be met in both cases. For example, with a
        // price of 10 crystal and 5000 money, a player holding 3 crystal, 20 rmb and 6000 money
        // takes the rmb branch and sets m_useRmb.
        if (nowCrystal >= crystal)
        {
            if (nowMoney >= money)
            {
                m_payText = GUIColors.C1 + "本次洗练将消耗" + GUIColors.C6 + crystal + "水晶币 " + GUIColors.C4 + money + "银币" + GUIColors.C1 + disprompt;
                m_mobilePayText = GUIColors.C1 + "本次洗练将消耗" + GUIColors.C6 + crystaldis + "水晶币 " + GUIColors.C4 + moneydis + "银币";
                m_useRmb = false;
                m_autoWashBtn.controlIsEnabled = true;
            }
            else
            {
                m_payText = GUIColors.C9 + "银币不足";
                m_autoWashBtn.controlIsEnabled = false;
            }
        }
        else if (rmb >= crystal)
        {
            if (nowMoney >= money)
            {
                m_payText = GUIColors.C1 + "本次洗练将消耗" + GUIColors.C2 + crystal + "金币 " + GUIColors.C4 + money + "银币" + GUIColors.C1 + disprompt;
                m_mobilePayText = GUIColors.C1 + "本次洗练将消耗" + GUIColors.C2 + crystaldis + "金币 " + GUIColors.C4 + moneydis + "银币";
                m_useRmb = true;
                m_autoWashBtn.controlIsEnabled = true;
            }
            else
            {
                m_payText = GUIColors.C9 + "银币不足";
                m_autoWashBtn.controlIsEnabled = false;
            }
        }
        else
        {
            m_payText = GUIColors.C9 + "金币不足";
            m_autoWashBtn.controlIsEnabled = false;
        }
    }
}
