/*
 * Drives the pet fostering page. It shows a pet's six foster values as base-plus-bonus rows, lets
 * the player lock up to three rows and pick a foster level, and sends a random-foster request.
 * SetData fills everything from a PetInfo. The "petfoster:refresh" event then delivers rolled
 * values, which are compared against the current ones, and the foster button is swapped for save
 * and cancel. Saving sends the rolled values back, and the "petfoster:info" event reloads the
 * current values and returns the page to its foster state. m_oldMess, m_newMess and m_totals are
 * shared by these handlers and are all indexed through m_types.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ixtador;
using UnityEngine;

public class PetFosterPrefab : MWGUIPageMobile
{
    public GameObject m_iconPrefab;
    public GameObject m_moneyPrefab;
    public GameObject m_rmbPrefab;

    private SpriteText m_nameText;
    private SpriteText m_lvText;
    private SpriteText m_typeText;

    private UIButton m_saveBtn;
    private UIButton m_cancleBtn;
    private UIButton m_fosterBtn;

    /// <summary>
    /// Row i of the old and new columns shows the attribute whose type key is m_types[i].
    /// </summary>
    private SpriteText[] m_oldList = new SpriteText[6];
    private SpriteText[] m_newList = new SpriteText[6];

    /// <summary>
    /// Radio slot i is foster level index i, which maps to m_fosterDatas key i + 1.
    /// </summary>
    private UIRadioBtn[] m_radioBtn = new UIRadioBtn[6];
    private SpriteText[] m_radioTextList = new SpriteText[6];

    /// <summary>
    /// One lock toggle per old-value row; ClickCheckBox keeps m_lock in step with them.
    /// </summary>
    private UIStateToggleBtn[] m_lockBtn = new UIStateToggleBtn[6];

    private MWIconSprite m_iconT;
    private PackedSprite[] m_tipIcon = new PackedSprite[6];

    private SpriteText m_text;

    /// <summary>
    /// Locked row values, oldest first, capped at three by ClickCheckBox; the whole list is sent
    /// with every foster request.
    /// </summary>
    private List<int> m_lock = new List<int>();

    /// <summary>
    /// Current foster bonus per attribute type key. SetOldMessList rewrites it in place, so it
    /// always holds the six m_types keys.
    /// </summary>
    private Dictionary<int, int> m_oldMess = new Dictionary<int, int>();
    /// <summary>
    /// Rolled values from the last refresh event, keyed like m_oldMess. It stays null until the
    /// first refresh arrives.
    /// </summary>
    private Dictionary<int, int> m_newMess;

    /// <summary>
    /// Full attribute totals in m_types order (PATK, MATK, HIT, CRI, PEN, Speed, matching
    /// SetOldMessList). Each row shows total minus bonus as its base.
    /// </summary>
    private int[] m_totals;
    /// <summary>
    /// Attribute type keys used by both value dictionaries and by the name lookup in DES_OF_TYPE.
    /// </summary>
    private int[] m_types = new int[] { 40, 41, 42, 43, 44, 45 };
    /// <summary>
    /// Value stored in m_lock for each checkbox row. Each entry equals its row index, which
    /// ClickCheckBox relies on when it rebuilds a checkbox name from a stored lock.
    /// </summary>
    private int[] m_fosterTypes = new int[] { 0, 1, 2, 3, 4, 5 };

    private Dictionary<int, PetFosterData> m_fosterDatas;
    /// <summary>
    /// Selected radio index (0-5), parsed from the button name. Its default of 0 matches DoRun
    /// switching on button 0.
    /// </summary>
    private int m_nowFosterLv;

    private PetInfo m_pet;
    private int m_vipLv;

    private ISubscriber m_subRefresh;
    private ISubscriber m_subInfo;
    private ISubscriber m_subFosterFree;

    protected override void Awake()
    {
        base.Awake();

        Transform contentT = transform.Find("content");
        this.m_nameText = contentT.Find("name").GetComponent<SpriteText>();
        this.m_lvText = contentT.Find("level").GetComponent<SpriteText>();
        this.m_typeText = contentT.Find("type").GetComponent<SpriteText>();

        m_saveBtn = contentT.Find("saveBtn").GetComponent<UIButton>();
        // Handlers are wired once here; the row and level handlers work out which control was hit
        // from its object name.
        m_saveBtn.SetValueChangedDelegate(SaveMess);
        m_cancleBtn = contentT.Find("cancleBtn").GetComponent<UIButton>();
        m_cancleBtn.SetValueChangedDelegate(CancleSave);
        m_fosterBtn = contentT.Find("fosterBtn").GetComponent<UIButton>();
        m_fosterBtn.SetValueChangedDelegate(ClickFoster);

        m_text = GetComp<SpriteText>("content/oldList/text");

        Transform oldT = transform.Find("content/oldList");
        oldT.Find("title/text").GetComponent<SpriteText>().Text = GUIColors.C1 + "原属性";

        for (int i = 0; i < m_oldList.Length; i++)
        {
            m_oldList[i] = oldT.Find("mess" + i + "/text").GetComponent<SpriteText>();
            m_lockBtn[i] = oldT.Find("CheckBox" + i).GetComponent<UIStateToggleBtn>();
            m_lockBtn[i].SetValueChangedDelegate(ClickCheckBox);
        }

        Transform newT = transform.Find("content/newList");
        newT.Find("title/text").GetComponent<SpriteText>().Text = GUIColors.C5 + "新属性";

        for (int i = 0; i < m_newList.Length; i++)
        {
            m_newList[i] = newT.Find("mess" + i + "/text").GetComponent<SpriteText>();
            m_tipIcon[i] = newT.Find("tipIcon" + i).GetComponent<PackedSprite>();
        }

        Transform newWayT = transform.Find("content/choiceList");
        newWayT.Find("text").GetComponent<SpriteText>().Text = GUIColors.C1 + "选择培养级别";

        for (int i = 0; i < m_radioBtn.Length; i++)
        {
            m_radioTextList[i] = newWayT.Find("mess" + i).GetComponent<SpriteText>();
            m_radioBtn[i] = newWayT.Find("btn" + i).GetComponent<UIRadioBtn>();
            m_radioBtn[i].SetValueChangedDelegate(ChoiceFosterWay);
        }

        // The icon, gold and silver displays are spawned from prefabs at fixed local offsets; only
        // the icon is kept for later updates.
        GameObject iconT = Instantiate(m_iconPrefab) as GameObject;
        iconT.transform.parent = transform.Find("content");
        iconT.transform.localPosition = new Vector3(-241f, -19f, -0.1f);
        m_iconT = iconT.GetComponent<MWIconSprite>();

        GameObject rmbT = Instantiate(m_rmbPrefab) as GameObject;
        rmbT.transform.parent = transform;
        rmbT.transform.localPosition = new Vector3(340f, -18f, -0.1f);
        RmbPrefab r = rmbT.GetComponent<RmbPrefab>();
        r.ShowText(true);

        GameObject moneyT = Instantiate(m_moneyPrefab) as GameObject;
        moneyT.transform.parent = transform;
        moneyT.transform.localPosition = new Vector3(608f, -18f, -0.1f);
        MoneyPrefab m = moneyT.GetComponent<MoneyPrefab>();
        m.ShowText(true);

        this.m_subRefresh = EventManager.Subscribe("petfoster:refresh");
        // args[0] holds the rolled values and args[1] the foster level used as the m_fosterDatas
        // key. The rolled values are shown beside the old ones, and the save/cancel pair replaces
        // the foster button.
        this.m_subRefresh.Handler = delegate(object[] args)
        {
            m_newMess = (Dictionary<int, int>)args[0];
            int refreshLv = (int)args[1];
            SetNewListMess(m_newMess, refreshLv);
            SetNoHaveFosterBtn();
        };

        this.m_subInfo = EventManager.Subscribe("petfoster:info");
        // Re-reads the totals and foster values from the stored PetInfo, redraws the old column,
        // clears the new column and brings back the foster button.
        this.m_subInfo.Handler = delegate(object[] args)
        {
            ServerPerFosterValue pfv = m_pet.m_petFosterValues;
            m_totals = new int[] { m_pet.WuGongZiZhi, m_pet.MoGongZiZhi, m_pet.MingZhongZiZhi, m_pet.BaojiZiZhi, m_pet.PoJiZiZhi, m_pet.JiaSuZiZhi };

            SetOldMessList(pfv);
            SetOldMess();

            SetNewMessToNull();

            SetHaveFosterBtn();
            SetChoiceList();
        };

        this.m_subFosterFree = EventManager.Subscribe("petfoster:fosterfree");
        // Only the price labels are rebuilt, so the level-5 label can switch between free and its
        // gold price when the server flag changes.
        this.m_subFosterFree.Handler = delegate(object[] args)
        {
            SetChoiceList();
        };
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        StartCoroutine(DoRun());
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribing stops the shared event handlers from touching this page's controls after
        // it is destroyed.
        if (this.m_subInfo != null) this.m_subInfo.Unsubscribe();
        if (this.m_subRefresh != null) this.m_subRefresh.Unsubscribe();
        if (this.m_subFosterFree != null) this.m_subFosterFree.Unsubscribe();
    }

    private IEnumerator DoRun()
    {
        m_text.Text = GUIColors.C1 + "锁定";

        m_radioBtn[0].Value = true;

        yield return null;
    }

    public void SetData(PetInfo pet)
    {
        m_pet = pet;
        m_totals = new int[] { m_pet.WuGongZiZhi, m_pet.MoGongZiZhi, m_pet.MingZhongZiZhi, m_pet.BaojiZiZhi, m_pet.PoJiZiZhi, m_pet.JiaSuZiZhi };

        // The order matters: SetCanFosterLv reads m_vipLv, and SetChoiceList reads m_fosterDatas
        // and m_pet, so both must be set first.
        m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
        m_fosterDatas = Globals.Instance.PetFosterTable.GetDatas();

        m_lvText.Text = GUIColors.C5 + "LV    " + m_pet.m_level + "级";
        m_nameText.Text = GUIColors.C5 + m_pet.m_data.m_name;
        m_typeText.Text = m_pet.m_data.GetTypeDes();
        m_iconT.SetIcon(m_pet.m_data.m_icon);

        SetCanFosterLv();

        ServerPerFosterValue pfv = m_pet.m_petFosterValues;

        // SetOldMessList must run before SetOldMess, which reads m_oldMess for every type key.
        SetOldMessList(pfv);
        SetOldMess();

        SetHaveFosterBtn();

        SetNewMessToNull();

        SetChoiceList();

        SetTipIconNull();
    }


    /// <summary>
    /// Shows only the first m_fosterLevel radio buttons allowed by the player's VIP level. For
    /// example, a value of 3 leaves levels 0-2 visible and hides 3-5.
    /// </summary>
    private void SetCanFosterLv()
    {
        VIPUpgradeData data = Globals.Instance.VIPUpgradeTable.GetData(m_vipLv);

        for (int i = 0; i < m_radioBtn.Length; i++)
        {
            if (i < data.m_fosterLevel)
            {
                m_radioBtn[i].Hide(false);
                m_radioTextList[i].Hide(false);
            }
            else
            {
                m_radioBtn[i].Hide(true);
                m_radioTextList[i].Hide(true);
            }
        }
    }

    /// <summary>
    /// Upserts the six server foster values under their m_types keys. A missing key is added, and
    /// an existing key is overwritten.
    /// </summary>
    private void SetOldMessList(ServerPerFosterValue pfv)
    {
        if (m_oldMess.ContainsKey(m_types[0]))
            m_oldMess[m_types[0]] = pfv.attrPATK;
        else m_oldMess.Add(m_types[0], pfv.attrPATK);

        if (m_oldMess.ContainsKey(m_types[1]))
            m_oldMess[m_types[1]] = pfv.attrMATK;
        else m_oldMess.Add(m_types[1], pfv.attrMATK);

        if (m_oldMess.ContainsKey(m_types[2]))
            m_oldMess[m_types[2]] = pfv.attrHIT;
        else m_oldMess.Add(m_types[2], pfv.attrHIT);

        if (m_oldMess.ContainsKey(m_types[3]))
            m_oldMess[m_types[3]] = pfv.attrCRI;
        else m_oldMess.Add(m_types[3], pfv.attrCRI);

        if (m_oldMess.ContainsKey(m_types[4]))
            m_oldMess[m_types[4]] = pfv.attrPEN;
        else m_oldMess.Add(m_types[4], pfv.attrPEN);

        if (m_oldMess.ContainsKey(m_types[5]))
            m_oldMess[m_types[5]] = pfv.attrSpeed;
        else m_oldMess.Add(m_types[5], pfv.attrSpeed);
    }

    /// <summary>
    /// Keeps at most three locked rows. When a fourth is checked, the oldest lock is evicted first
    /// in, first out.
    /// </summary>
    private void ClickCheckBox(IUIObject ui)
    {
        UIStateToggleBtn btn = (UIStateToggleBtn)ui;

        // Toggles are named "CheckBox" plus a digit, so Substring(8) yields the row; for example,
        // "CheckBox4" gives 4.
        int index = int.Parse(ui.name.Substring(8));

        // A toggle reporting the "Disabled" state counts as locked; any other state unlocks the
        // row.
        if (btn.StateName.Equals("Disabled"))
        {
            if (m_lock.Count < 3)
            {
                m_lock.Add(m_fosterTypes[index]);
            }
            else
            {
                // With three locks already held, the oldest is dropped and its checkbox reset to
                // "Unnamed", so exactly three rows stay marked.
                int id = m_lock[0];
                m_lock.RemoveAt(0);

                m_lock.Add(m_fosterTypes[index]);

                Transform oldT = transform.Find("content/oldList");
                oldT.Find("CheckBox" + id).GetComponent<UIStateToggleBtn>().SetToggleState("Unnamed");
            }
        }
        else
        {
            // Remove drops the first matching entry and does nothing if the row was not locked.
            m_lock.Remove(m_fosterTypes[index]);
        }
    }

    private void SetNewMessToNull()
    {
        for (int i = 0; i < m_newList.Length; i++)
        {
            m_newList[i].Text = string.Empty;
        }
    }

    /// <summary>
    /// Rebuilds each level label as its name, price and an optional discount suffix. The suffix is
    /// added only while the foster discount exists and CheckIsDiscount is true.
    /// </summary>
    private void SetChoiceList()
    {
        string disaStr = string.Empty;

        if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Foster))
        {
            DiscountInfo discountInfo = Globals.PPM.m_discounts[DiscountType.Foster];
            if (discountInfo.CheckIsDiscount())
                disaStr = string.Format("({0}折)", discountInfo.GetDiscountDes());
        }

        for (int i = 0; i < m_radioTextList.Length; i++)
        {
            // Reads table keys 1 to 6. A missing key throws KeyNotFoundException from the
            // dictionary indexer.
            PetFosterData data = m_fosterDatas[i + 1];

            if (i == 0)
            {
                m_radioTextList[i].Text = GUIColors.C1 + data.m_name + GetMoneyDes(data.m_needRmb, data.m_needMoneyByLevel, i) + GUIColors.C1 + disaStr;
            }
            else
            {
                m_radioTextList[i].Text = GUIColors.C1 + data.m_name + GetMoneyDes(data.m_needRmb, data.m_needMoneyByLevel, i) + GUIColors.C1 + disaStr;
            }
        }
    }

    /// <summary>
    /// Levels with no gold cost are priced in silver, scaled by pet level. For example, money 100
    /// at pet level 30 shows 3000. Any other level shows its gold price.
    /// </summary>
    private string GetMoneyDes(int rmb, int money, int index)
    {
        int vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);

        if (rmb == 0)
        {
            return GUIColors.C1 + (m_pet.m_level * money) + "银币";
        }
        else
        {
            // Only the last level (index 5) can be free, and only when both the server flag and
            // the VIP check allow it; ClickFoster applies the same test.
            if (index == 5 && Globals.PPM.m_serverPetFosterFinalFree && Globals.Instance.VIPUpgradeTable.CheckPetFosterFinalFree(vipLv))
            {
                return GUIColors.C1 + "免费";
            }
            else
                return GUIColors.C3 + rmb + "金币";
        }
    }

    /// <summary>
    /// Fills each new-value row from the refresh dictionary, comparing it with the current bonus
    /// for the same type key.
    /// </summary>
    private void SetNewListMess(Dictionary<int, int> list, int refreshLv)
    {
        for (int i = 0; i < m_newList.Length; i++)
        {
            m_newList[i].Text = GetNewAddDes(m_totals[i], list[m_types[i]], m_oldMess[m_types[i]], refreshLv, i);
        }
    }

    /// <summary>
    /// Splits each total into base and bonus. For example, a total of 500 with bonus 120 shows 380
    /// followed by " +120".
    /// </summary>
    private void SetOldMess()
    {
        for (int i = 0; i < m_oldList.Length; i++)
        {
            int type = m_types[i];

            m_oldList[i].Text = GUIColors.C1 + MWGUIStringUtility.DES_OF_TYPE[type] + "    " +
                (m_totals[i] - m_oldMess[type]) + GUIColors.C4 + GetOldAddDes(m_totals[i], m_oldMess[type]);
        }
    }

    /// <summary>
    /// The colour and tip animation reflect the comparison with the old bonus: higher plays "up",
    /// equal plays "null", lower plays "down".
    /// </summary>
    private string GetNewAddDes(int total, int newCount, int oldCount, int lv, int index)
    {
        string newDes = string.Empty;

        if (newCount > oldCount)//比原来高
        {
            newDes = GUIColors.C4;
            m_tipIcon[index].PlayAnim("up");
        }
        else if (newCount == oldCount)//和原来一样
        {
            newDes = GUIColors.C1;
            m_tipIcon[index].PlayAnim("null");
        }
        else//比原来低
        {
            newDes = GUIColors.C9;
            m_tipIcon[index].PlayAnim("down");
        }

        string maxDes = string.Empty;

        // lv is the table key from the refresh event, not a radio index. The full marker appears
        // once the value reaches the table maximum for the pet's level.
        PetFosterData data = m_fosterDatas[lv];
        if (newCount >= data.GetMaxValueByLevel(m_pet.m_level))//比上限高
        {
            maxDes = GUIColors.C3 + " 满";
        }

        return newDes + "+" + newCount + maxDes;
    }

    private string GetOldAddDes(int total, int oldCount)
    {
        // A zero bonus adds no suffix, so the row shows just the base.
        if (oldCount == 0) return string.Empty;

        return " +" + oldCount.ToString();
    }

    private void ChoiceFosterWay(IUIObject ui)
    {
        // Radio buttons are named "btn" plus a digit; for example, "btn3" sets level index 3.
        m_nowFosterLv = int.Parse(ui.name.Substring(3));
    }

    private void SaveMess(IUIObject ui)
    {
        // The wait lock blocks a second accept request while one is still pending; a repeat tap
        // only shows the network-delay hint.
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_AcceptPetFoster))
        {
            ErrorHint.AddNetworkDelay();
            return;
        }
        else
        {
            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_AcceptPetFoster);
        }

        SetTipIconNull();

        // Sends the rolled values in m_types order. m_newMess is filled by the refresh event,
        // which is also the only place the save button is shown.
        NetSender.Instance.SendAcceptPetFoster(m_pet.m_petID, m_newMess[m_types[0]], m_newMess[m_types[1]], m_newMess[m_types[2]],
            m_newMess[m_types[3]], m_newMess[m_types[4]], m_newMess[m_types[5]]);
    }

    /// <summary>
    /// Discards the rolled values on the client only; nothing is sent, and m_oldMess is left as it
    /// was.
    /// </summary>
    private void CancleSave(IUIObject ui)
    {
        SetHaveFosterBtn();
        SetNewMessToNull();
        SetTipIconNull();
    }

    private void SetTipIconNull()
    {
        for (int i = 0; i < m_tipIcon.Length; i++)
        {
            m_tipIcon[i].PlayAnim("null");
        }
    }

    /// <summary>
    /// Foster state: only the foster button is visible, and the new column is cleared.
    /// </summary>
    private void SetHaveFosterBtn()
    {
        m_cancleBtn.Hide(true);
        m_saveBtn.Hide(true);
        m_fosterBtn.Hide(false);

        SetNewMessToNull();
    }

    private void SetNoHaveFosterBtn()
    {
        m_cancleBtn.Hide(false);
        m_saveBtn.Hide(false);
        m_fosterBtn.Hide(true);
    }

    private void ClickFoster(IUIObject ui)
    {
        // Table keys are one-based, so radio index 0 reads key 1.
        PetFosterData fd = m_fosterDatas[m_nowFosterLv + 1];

        if (m_nowFosterLv == 0)
        {
            // Level 0 costs silver scaled by pet level, the same figure GetMoneyDes shows. For
            // example, 100 per level at level 30 needs 3000.
            if (Globals.PPM.m_money >= fd.m_needMoneyByLevel * m_pet.m_level)
            {
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PetFoster))
                {
                    ErrorHint.AddNetworkDelay();
                    return;
                }
                else
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PetFoster);
                    NetSender.Instance.SendGetRandomPetFoster(m_pet.m_petID, m_nowFosterLv + 1, m_lock.ToArray());
                    // Hiding the foster button prevents a repeat request until the refresh event
                    // shows save and cancel.
                    m_fosterBtn.Hide(true);
                }
            }
            else
            {
                FailTipPublisher pub = FailTipPublisher.Instance();
                pub.NotifyFailTipFrom(-1003, SE.DES.ERR_36, -1);
            }
        }
        else
        {
            // id holds the gold cost to check against the player's gold; it becomes 0 for a free
            // final level.
            int id = 0;
            int vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);

            if (m_nowFosterLv == 5 && Globals.PPM.m_serverPetFosterFinalFree && Globals.Instance.VIPUpgradeTable.CheckPetFosterFinalFree(vipLv))
            {
                id = 0;
            }
            else
            {
                id = fd.m_needRmb;
            }

            if (Globals.PPM.m_rmb >= id)
            {
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PetFoster))
                {
                    ErrorHint.AddNetworkDelay();
                    return;
                }
                else
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PetFoster);
                    NetSender.Instance.SendGetRandomPetFoster(m_pet.m_petID, m_nowFosterLv + 1, m_lock.ToArray());
                    m_fosterBtn.Hide(true);
                }
            }
            else
            {
                FailTipPublisher pub = FailTipPublisher.Instance();
                pub.NotifyFailTipFrom(-1002, SE.DES.ERR_37, -1);
            }
        }
    }
}
