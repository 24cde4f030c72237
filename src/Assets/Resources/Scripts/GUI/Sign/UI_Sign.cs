/*
 * Drives a tabbed equipment enhancement page with four panels: manual sign, wash, auto wash and
 * auto sign. Only one panel is shown at a time. Awake finds the widgets and requests tower info.
 * The "tower:info" reply shows the page, fills six equipment cells (unlocked by tower layer) and
 * selects the first equipped one. Picking a cell reloads its sign attributes and passes the
 * equipment index to the other panels. Signing sends the locked slots after a pay box; the
 * "sign:info" reply then spins each unlocked slot's list in a coroutine, and when all have stopped
 * it redraws the attributes and re-enables the buttons. Lock state lives in three places that must
 * stay in step: m_lockSlots, the toggle states and Globals.PPM.m_signLocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Sign : MWGUIPageMobile
{
    /// <summary>
    /// Same x value that SetSignBtnPos writes as a literal when it moves the sign button.
    /// </summary>
    private const int SIGN_POS_X = 637;

    /// <summary>
    /// Invoked after the wash tab has shown the wash panel and initialised it for the current
    /// equipment.
    /// </summary>
    public Action m_onWashTabTap;

    public RmbPrefab m_rmbPrefab;

    public MoneyPrefab m_moneyPrefab;

    public MWIconSprite m_equipPrefab;

    public PackedSprite m_signIconPrefab;

    /// <summary>
    /// Invoked at the end of every spin coroutine, so a single sign with three unlocked slots calls
    /// it three times.
    /// </summary>
    public Action m_onSign;

    private WashMobileUI m_washContent;

    private WashAutoMobileUI m_washAutoContent;

    private SignAutoPrefab m_signAutoContent;

    private Transform m_signContent;

    private UIButton m_signBtn;

    private UIButton m_autoSignBtn;

    private SpriteText m_payText;

    private UIRadioBtn m_washTab;

    private UIRadioBtn m_signTab;

    /// <summary>
    /// One spinning list per attribute slot; index 0..2 holds sign slot number 1..3.
    /// </summary>
    private MWListUI[] m_lists = new MWListUI[3];

    private MWScrollBar[] m_bars = new MWScrollBar[3];

    private SpriteText[] m_nameTexts = new SpriteText[3];

    private SpriteText m_nameText;

    private SpriteText m_lvText;

    private SpriteText[] m_attrTexts = new SpriteText[3];

    /// <summary>
    /// Six equipment cells, one per entry of m_ppm.m_equipSlots.
    /// </summary>
    private Transform[] m_itemT = new Transform[6];

    private MWIconSprite[] m_equipIcons = new MWIconSprite[6];

    private UIRadioBtn[] m_rBtns = new UIRadioBtn[6];

    private SpriteText m_text2;

    private UIButton m_closeBtn;

    private MWIconSprite m_icon;

    private UIStateToggleBtn[] m_lockBtns = new UIStateToggleBtn[3];

    private PlayerPropertyMain m_ppm;

    /// <summary>
    /// Outer key is the equipment index; the inner key is the sign slot number 1..3, as the
    /// "sign:info" handler reads it.
    /// </summary>
    private Dictionary<int, Dictionary<int, SignInfo>> m_signs;

    private EquipInfo m_nowEi;

    /// <summary>
    /// Position in m_ppm.m_equipSlots (0..5); this is what SendSign and the auto sign panel
    /// receive.
    /// </summary>
    private int m_nowEquipSlot;

    /// <summary>
    /// Index into m_ppm.m_equips; -1 until SetEquipList or ClickEquipBtn picks an equipment.
    /// </summary>
    private int m_nowEquipIndex = -1;

    /// <summary>
    /// Zero-based lock box indices in the order they were locked, oldest first; ClickBoxBtn caps
    /// the list at two.
    /// </summary>
    private List<int> m_lockSlots = new List<int>();

    /// <summary>
    /// Set by SetNeedMoneyMess when crystals are short but the rmb balance covers the cost; passed
    /// to SendSign.
    /// </summary>
    private bool m_useRmb;

    /// <summary>
    /// Per-slot "still spinning" flags. DoRun clears a slot's flag when it stops, and GetAllNoLocks
    /// resets all three once every unlocked slot has finished.
    /// </summary>
    private bool[] m_isLocks = new bool[3] { true, true, true };

    private List<SignData> m_allSignData;

    /// <summary>
    /// Makes SetEquipList auto-select an equipment only on its first run.
    /// </summary>
    private bool m_infoEquip;

    /// <summary>
    /// Set by SignAttr so that the next "sign:info" animates the result instead of redrawing it
    /// directly.
    /// </summary>
    private bool m_tigerCanGo;

    /// <summary>
    /// Spin durations in seconds for slots 0..2, so the slots stop one after another from left to
    /// right.
    /// </summary>
    private int[] TIGER_TIMES = new int[3] { 3, 4, 5 };

    public WashMobileUI WashContent => m_washContent;

    private int m_vipLv;

    public const int LOCK = 1;
    public const int NO_LOCK = 0;

    /// <summary>
    /// Remembered so that changing equipment reinitialises the auto wash panel on the same slot.
    /// </summary>
    private int m_washAutoSlot;

    /// <summary>
    /// Pay text using the discounted amount; SignAttr shows it in the pay box.
    /// </summary>
    private string m_mobilePayText;

    private ISubscriber m_subInfo;

    private ISubscriber m_subTowerInfo;

    private ISubscriber m_subCrystalChange;


    protected override void Awake()
    {
        base.Awake();
        // Offsets the page by minus half the standard width and plus half the standard height, at
        // the sign page's z layer.
        base.transform.localPosition = new Vector3(0f - MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Sign);
        // Content stays hidden until the "tower:info" handler shows it.
        MWGUITools.Hide(base.transform.Find("content").gameObject);
        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_washContent = GetComp<WashMobileUI>("content/BaseWash");
        m_washAutoContent = GetComp<WashAutoMobileUI>("content/BaseWashAuto");
        m_signAutoContent = GetComp<SignAutoPrefab>("content/BaseSignAuto");
        m_signContent = base.transform.Find("content/BaseSign");
        // This local first points at the sign panel and is reassigned to "content" further down.
        Transform transform = base.transform.Find("content/BaseSign");
        for (int i = 0; i < m_lists.Length; i++)
        {
            m_lists[i] = transform.Find("boxList" + i).GetComponent<MWListUI>();
            m_bars[i] = m_lists[i].transform.Find("bar").GetComponent<MWScrollBar>();
            m_nameTexts[i] = transform.Find("nameText" + i).GetComponent<SpriteText>();
            m_nameTexts[i].Text = string.Empty;
        }
        for (int j = 0; j < m_lockBtns.Length; j++)
        {
            // The boxes must be named "box0".."box2", because ClickBoxBtn parses the index from
            // the name.
            m_lockBtns[j] = transform.Find("box" + j).GetComponent<UIStateToggleBtn>();
            m_lockBtns[j].SetValueChangedDelegate(ClickBoxBtn);
            m_lockBtns[j].Text = string.Empty;
        }
        m_signBtn = transform.Find("btn1").GetComponent<UIButton>();
        m_autoSignBtn = transform.Find("btn2").GetComponent<UIButton>();
        m_payText = transform.Find("payText").GetComponent<SpriteText>();
        m_payText.Text = string.Empty;

        transform = base.transform.Find("content");
        m_washTab = transform.Find("btn3").GetComponent<UIRadioBtn>();
        m_signTab = transform.Find("btn4").GetComponent<UIRadioBtn>();
        m_nameText = transform.Find("name").GetComponent<SpriteText>();
        m_nameText.Text = string.Empty;
        m_lvText = transform.Find("lv").GetComponent<SpriteText>();
        m_lvText.Text = string.Empty;
        for (int k = 0; k < m_attrTexts.Length; k++)
        {
            m_attrTexts[k] = transform.Find("attr" + k).GetComponent<SpriteText>();
            m_attrTexts[k].Text = string.Empty;
        }
        for (int l = 0; l < m_itemT.Length; l++)
        {
            m_itemT[l] = transform.Find("item" + l);
            m_itemT[l].Find("lv").GetComponent<SpriteText>().Text = string.Empty;
            m_itemT[l].Find("name").GetComponent<SpriteText>().Text = string.Empty;
            m_itemT[l].Find("text").GetComponent<SpriteText>().Text = string.Empty;
            m_rBtns[l] = m_itemT[l].Find("btn").GetComponent<UIRadioBtn>();
            // Each cell gets its own icon instance from the prefab, parented into the cell.
            m_equipIcons[l] = UnityEngine.Object.Instantiate(m_equipPrefab) as MWIconSprite;
            m_equipIcons[l].transform.parent = m_itemT[l];
            m_equipIcons[l].transform.localPosition = new Vector3(50f, -44f, -0.1f);
            m_equipIcons[l].name = "icon";
        }
        m_icon = UnityEngine.Object.Instantiate(m_equipPrefab) as MWIconSprite;
        m_icon.transform.parent = base.transform.Find("content");
        m_icon.transform.localPosition = new Vector3(371f, -304.9f, -0.1f);
        RmbPrefab rmbPrefab = UnityEngine.Object.Instantiate(m_rmbPrefab) as RmbPrefab;
        rmbPrefab.transform.parent = GetComp<Transform>("content");
        rmbPrefab.transform.localPosition = new Vector3(29f, -34f, -0.1f);
        rmbPrefab.ShowText(true);
        MoneyPrefab moneyPrefab = UnityEngine.Object.Instantiate(m_moneyPrefab) as MoneyPrefab;
        moneyPrefab.transform.parent = GetComp<Transform>("content");
        moneyPrefab.transform.localPosition = new Vector3(251f, -34f, -0.1f);
        moneyPrefab.ShowText(true);
        m_text2 = transform.Find("text2").GetComponent<SpriteText>();

        GetComp<SpriteText>("content/BaseSign/text1").Text = GUIColors.C1 + "原属性";
        GetComp<SpriteText>("content/BaseSign/lock0").Text = GUIColors.C1 + "锁定";

        // The reply raises "tower:info", whose handler fills the equipment list and shows the
        // page.
        NetSender.Instance.SendGetTowerInfo();
        m_ppm = Globals.PPM;

        // VIP level is derived from the cumulative VIP rmb.
        m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(m_ppm.m_vipRmb);

        SetSignBtnPos(m_vipLv);

        m_washContent.m_autoWash = ClickAutoWash;

        // When the wash panel switches slot, the auto wash panel is retargeted to the same
        // equipment and slot.
        m_washContent.m_changeSlot = delegate (int slot)
        {
            SetWashAutoMess(m_nowEquipIndex, slot);
            Debug.LogWarning("nowi: " + m_nowEquipIndex + " slot:" + slot);
            m_washAutoContent.InitData();
        };

        m_washAutoContent.m_backAction = ShowWashContent;
        m_signAutoContent.m_backAction = ShowSignContent;

        m_subInfo = EventManager.Subscribe("sign:info");
        // Handles a sign reply. It assumes m_nowEquipIndex already has an entry in m_signs with
        // slots 1..3.
        m_subInfo.Handler = delegate
        {
            m_signs = m_ppm.m_signs;
            Debug.Log(m_nowEquipSlot + "@#@@@@@");
            Dictionary<int, SignInfo> signInfos = m_signs[m_nowEquipIndex];

            // After a sign request, buttons are frozen and each unlocked slot spins to its new
            // result; otherwise the page simply redraws.
            if (m_tigerCanGo)
            {
                SetBtnState(boo: false);
                SignData[] signDatas = new SignData[3];
                for (int i = 0; i < signDatas.Length; i++)
                {
                    signDatas[i] = signInfos[i + 1].m_data;
                }
                for (int j = 0; j < m_lockBtns.Length; j++)
                {
                    // "Unnamed" is the unlocked toggle state (SetClearLocks sets it), so locked
                    // slots keep their value and do not spin.
                    if (m_lockBtns[j].StateName.Equals("Unnamed"))
                    {
                        StartRun(m_lists[j], signDatas[j], m_bars[j], TIGER_TIMES[j], j);
                    }
                }
            }
            else
            {
                SetChangeMess(m_nowEi, m_nowEquipIndex, isFirst: true);
                SetNeedMoneyMess();
            }
        };
        m_subTowerInfo = EventManager.Subscribe("tower:info");
        // Sorts the sign table by m_showSeq so that GetSignDatas neighbours follow display order,
        // then builds the cells and refreshes the selected equipment if there is one.
        m_subTowerInfo.Handler = delegate
        {
            MWGUITools.Show(base.transform.Find("content").gameObject);
            m_signs = m_ppm.m_signs;
            m_allSignData = Globals.Instance.SignTable.GetSignList();
            m_allSignData.Sort(ComparisonSignData);
            SetEquipList();
            int[] equipSlots = m_ppm.m_equipSlots;
            if (m_nowEquipIndex != -1)
            {
                m_nowEi = m_ppm.m_equips[m_nowEquipIndex];
                SetChangeMess(m_nowEi, m_nowEquipIndex, isFirst: true);
            }
        };

        m_subCrystalChange = EventManager.Subscribe("sign:crystalchange");
        // Keeps the crystal balance label current without recomputing the cost.
        m_subCrystalChange.Handler = delegate
        {
            int crystal = m_ppm.m_crystal;
            m_text2.Text = GUIColors.C6 + "水晶币    " + crystal;
        };
    }

    /// <summary>
    /// Below VIP level 5 the auto sign button is hidden and the sign button moves to x 637 to take
    /// its place.
    /// </summary>
    private void SetSignBtnPos(int vipLv)
    {
        if (vipLv < 5)
        {
            m_autoSignBtn.Hide(tf: true);
            Vector3 localPosition = m_signBtn.transform.localPosition;
            m_signBtn.transform.localPosition = new Vector3(637f, localPosition.y, localPosition.z);
        }
    }

    /// <summary>
    /// Clears the auto wash panel before showing it, then retargets it to the current equipment and
    /// the chosen wash slot.
    /// </summary>
    private void ClickAutoWash(int washSlot)
    {
        m_washAutoSlot = washSlot;
        m_washAutoContent.Clear(true);
        ShowWashAutoContent();
        SetWashAutoMess(m_nowEquipIndex, washSlot);
    }

    protected override void Start()
    {
        base.Start();

        m_closeBtn.SetValueChangedDelegate(delegate
        {
            Close();
        });

        m_signBtn.SetValueChangedDelegate(delegate
        {
            // Converts zero-based lock indices into the 1-based slot numbers used by m_signs and
            // the server; for example, locked boxes 0 and 2 become [1, 3].
            List<int> list = new List<int>();
            for (int i = 0; i < m_lockSlots.Count; i++)
            {
                list.Add(m_lockSlots[i] + 1);
            }
            // If an unlocked slot would lose a quality-4 attribute, the player must confirm before
            // the pay box appears.
            if (CheckSignGlod(list))
            {
                MessageBoxMobile messageBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "本次附魔属性中有金色属性，确定刷新？", MessageBoxMobile.ButtonType.OKCancel);
                messageBox.m_callback = delegate (MessageBoxMobile.ActionType type, bool bo)
                {
                    if (type == MessageBoxMobile.ActionType.OK)
                    {
                        SignAttr(list);
                    }
                };
                return;
            }
            SignAttr(list);
        });

        m_autoSignBtn.SetValueChangedDelegate(delegate
        {
            ShowSignAutoContent();
        });

        m_washTab.SetValueChangedDelegate(delegate
        {
            // Leaving for the wash tab drops any pending spin, so a late "sign:info" only redraws.
            m_tigerCanGo = false;
            int[] equipSlots = m_ppm.m_equipSlots;
            // Maps the selected cell to its equipment index, the value the wash panel expects.
            int nowEquipIndex = equipSlots[m_nowEquipSlot];
            ShowWashContent();
            m_washContent.m_equipIndex = nowEquipIndex;
            m_washContent.InitData();
            if (m_onWashTabTap != null)
            {
                m_onWashTabTap();
            }
        });

        m_signTab.SetValueChangedDelegate(delegate
        {
            ShowSignContent();
        });

        for (int i = 0; i < m_rBtns.Length; i++)
        {
            // The loop variable is shared by all iterations of a for loop, so each closure needs
            // its own copy to report the right cell.
            int slot = i;
            m_rBtns[i].SetValueChangedDelegate(delegate
            {
                ClickEquipBtn(slot);
            });
        }

        bool flag = Globals.Instance.VIPUpgradeTable.CheckCanAutoSign(m_vipLv);
        if (!flag)
        {
            m_autoSignBtn.controlIsEnabled = false;
        }

        // Cost and lock state are set up before the sign tab is selected.
        SetNeedMoneyMess();
        SetClearLocks();
        m_signTab.Value = true;
    }

    /// <summary>
    /// The Show*Content methods each show one of the four panels and hide the other three.
    /// </summary>
    private void ShowSignContent()
    {
        MWGUITools.ShowGameObject(m_signContent.gameObject);
        MWGUITools.HideGameObject(m_washContent.gameObject);
        MWGUITools.HideGameObject(m_washAutoContent.gameObject);
        MWGUITools.HideGameObject(m_signAutoContent.gameObject);
    }

    private void ShowWashContent()
    {
        MWGUITools.ShowGameObject(m_washContent.gameObject);
        MWGUITools.HideGameObject(m_signContent.gameObject);
        MWGUITools.HideGameObject(m_washAutoContent.gameObject);
        MWGUITools.HideGameObject(m_signAutoContent.gameObject);
    }

    private void ShowWashAutoContent()
    {
        MWGUITools.ShowGameObject(m_washAutoContent.gameObject);
        MWGUITools.HideGameObject(m_signContent.gameObject);
        MWGUITools.HideGameObject(m_washContent.gameObject);
        MWGUITools.HideGameObject(m_signAutoContent.gameObject);
    }

    private void ShowSignAutoContent() {
        MWGUITools.ShowGameObject(m_signAutoContent.gameObject);
        MWGUITools.HideGameObject(m_signContent.gameObject);
        MWGUITools.HideGameObject(m_washContent.gameObject);
        MWGUITools.HideGameObject(m_washAutoContent.gameObject);
    }

    /// <summary>
    /// Resets every lock toggle, empties m_lockSlots and zeroes the shared PPM lock array in place,
    /// so all three views agree that nothing is locked.
    /// </summary>
    private void SetClearLocks()
    {
        for (int i = 0; i < m_lockBtns.Length; i++)
        {
            m_lockBtns[i].SetToggleState("Unnamed");
        }
        m_lockSlots.Clear();
        int[] signLocks = m_ppm.m_signLocks;
        for (int j = 0; j < signLocks.Length; j++)
        {
            signLocks[j] = 0;
        }
    }

    /// <summary>
    /// Orders sign data ascending by m_showSeq; equal values compare as 1.
    /// </summary>
    private int ComparisonSignData(SignData data1, SignData data2)
    {
        if (data1.m_showSeq < data2.m_showSeq)
        {
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// Cell i is unlocked only when i is below the tower layer; for example, layer 2 unlocks cells
    /// 0 and 1 and marks 2..5 locked. An equipment index of -1 means the cell is empty.
    /// </summary>
    private void SetEquipList()
    {
        NowTowerMessage nowTowerMessage = m_ppm.m_nowTowerMessage;
        List<int> unLockEquip = GetUnLockEquip(nowTowerMessage.Layer);
        int[] equipSlots = m_ppm.m_equipSlots;
        Transform transform = base.transform.Find("content");
        bool flag = true;
        for (int i = 0; i < equipSlots.Length; i++)
        {
            if (i >= unLockEquip.Count)
            {
                SetNoLockEquip(i);
                continue;
            }
            int equipIndex = equipSlots[i];
            if (equipIndex == -1)
            {
                SetNoEquip(isNo: true, i);
                continue;
            }
            flag = false;
            if (!m_infoEquip)
            {
                m_infoEquip = true;
                m_nowEquipIndex = equipIndex;
                m_nowEquipSlot = i;
                m_rBtns[i].Value = true;
            }
            EquipInfo euqipInfo = m_ppm.m_equips[equipIndex];
            SetEquipMessage(i, euqipInfo);
        }
        // No unlocked cell holds equipment, so the page is blanked and the tabs are disabled.
        if (flag)
        {
            ClickContents();
        }
    }

    /// <summary>
    /// Shows the sign panel and then hides it, which leaves all four panels hidden.
    /// </summary>
    private void ClickContents()
    {
        m_nameText.Text = string.Empty;
        m_lvText.Text = string.Empty;
        m_attrTexts[0].Text = string.Empty;
        m_attrTexts[1].Text = string.Empty;
        m_attrTexts[2].Text = string.Empty;
        ShowSignContent();
        MWGUITools.HideGameObject(m_signContent.gameObject);
        m_signTab.controlIsEnabled = false;
        m_washTab.controlIsEnabled = false;
    }

    /// <summary>
    /// Locks are cleared before SetChangeMess so that its cost refresh uses the no-lock price; then
    /// every panel is retargeted to the new equipment.
    /// </summary>
    private void ClickEquipBtn(int slot)
    {
        int[] equipSlots = m_ppm.m_equipSlots;
        int equipIndex = equipSlots[slot];
        m_nowEquipSlot = slot;
        m_nowEquipIndex = equipIndex;
        Debug.Log(equipIndex);
        m_nowEi = m_ppm.m_equips[equipIndex];
        SetClearLocks();
        SetChangeMess(m_nowEi, equipIndex, isFirst: true);
        SetWashMess(equipIndex);
        SetWashAutoMess(equipIndex, m_washAutoSlot);
        SetSignAutoMess(m_nowEquipSlot);
        ShowContent();
    }

    /// <summary>
    /// Re-shows whichever tab is selected, because the Set*Mess calls may have touched the panels.
    /// </summary>
    private void ShowContent()
    {
        if (m_signTab.Value)
        {
            ShowSignContent();
        }
        else if (m_washTab.Value)
        {
            ShowWashContent();
        }
    }

    private void SetSignAutoMess(int equipSlot)
    {
        m_signAutoContent.m_equipSlot = equipSlot;
        m_signAutoContent.InitData();
    }

    private void SetWashAutoMess(int equipIndex, int washSlot)
    {
        m_washAutoContent.m_equipIndex = equipIndex;
        m_washAutoContent.m_signSlot = washSlot;
        m_washAutoContent.InitData();
    }

    private void SetWashMess(int equipIndex)
    {
        m_washContent.m_equipIndex = equipIndex;
        m_washContent.InitData();
    }

    /// <summary>
    /// With isNo true, hides the icon, bg1, bg2 and the button, shows bg3 and writes the empty-slot
    /// text; with false it does the reverse and clears the text.
    /// </summary>
    private void SetNoEquip(bool isNo, int index)
    {
        m_equipIcons[index].Hide(isNo);
        m_itemT[index].Find("bg1").GetComponent<PackedSprite>().Hide(isNo);
        m_itemT[index].Find("bg2").GetComponent<PackedSprite>().Hide(isNo);
        m_itemT[index].Find("bg3").GetComponent<PackedSprite>().Hide(!isNo);
        m_itemT[index].Find("btn").GetComponent<UIRadioBtn>().Hide(isNo);
        m_itemT[index].Find("lv").GetComponent<SpriteText>().Text = string.Empty;
        m_itemT[index].Find("name").GetComponent<SpriteText>().Text = string.Empty;
        if (isNo)
        {
            m_itemT[index].Find("text").GetComponent<SpriteText>().Text = GUIColors.C1 + "未装备";
            return;
        }
        m_itemT[index].Find("text").GetComponent<SpriteText>().Text = string.Empty;
    }

    private void SetNoLockEquip(int index)
    {
        // Reuses the empty-cell look and then overwrites the text with the unlock message built
        // from the cell index.
        SetNoEquip(isNo: true, index);
        m_itemT[index].Find("text").GetComponent<SpriteText>().Text = string.Format("{0}通关战神塔第{1}层后解锁", GUIColors.C1, index);
    }

    private void SetEquipMessage(int index, EquipInfo ei)
    {
        SetNoEquip(isNo: false, index);
        m_equipIcons[index].SetIcon(ei.m_data.m_icon);
        m_itemT[index].Find("lv").GetComponent<SpriteText>().Text = GUIColors.C1 + MWGUIStringUtility.GetLvDescribe(ei.m_level);
        m_itemT[index].Find("name").GetComponent<SpriteText>().Text = ei.m_data.m_name;
    }

    /// <summary>
    /// Fills the header and then either resets the slot views, when the equipment has no sign data,
    /// or writes each slot's attribute, value range and name. isFirst also resets each slot's list
    /// to show only its current attribute icon.
    /// </summary>
    private void SetChangeMess(EquipInfo ei, int equipIndex, bool isFirst)
    {
        m_icon.SetIcon(ei.m_data.m_icon);
        m_nameText.Text = ei.m_data.m_name;
        m_lvText.Text = GUIColors.C1 + ei.Lv;
        Transform transform = base.transform.Find("content");
        if (!m_signs.ContainsKey(equipIndex))
        {
            for (int j = 0; j < m_attrTexts.Length; j++)
            {
                m_attrTexts[j].Text = string.Empty;
                Transform icon = transform.Find("icon" + j);
                if (icon != null)
                {
                    // Moving the icons to z -10000 takes them out of view without deactivating
                    // them.
                    icon.localPosition = new Vector3(0f, 0f, -10000f);
                }
            }
            // Equipment without sign data forces the sign tab on.
            if (!m_signTab.Value)
            {
                m_signTab.Value = true;
            }
            SetTigerInfo(isFirst: true, null);
        }
        else
        {
            Dictionary<int, SignInfo> dictionary = m_signs[equipIndex];
            foreach (KeyValuePair<int, SignInfo> item in dictionary)
            {
                SignInfo value = item.Value;
                SignData sd = value.m_data;
                // SignInfo.m_slot is 1-based, so slot 1 writes to text index 0.
                m_attrTexts[value.m_slot - 1].Text = MWGUIStringUtility.GetColorBySignQuality(sd.m_quality) + MWGUIStringUtility.DES_OF_TYPE[(int)sd.m_attrType] + "    +" + value.m_digit1;
                m_lockBtns[value.m_slot - 1].Hide(tf: false);
                m_lockBtns[value.m_slot - 1].Text = MWGUIStringUtility.GetColorBySignQuality(sd.m_quality) + MWGUIStringUtility.DES_OF_TYPE[(int)sd.m_attrType] + " +" + value.m_digit1 + " ( " + sd.GetDigit(sd.m_minValue) + "-" + sd.GetDigit(sd.m_maxValue) + " ) ";
                if (isFirst)
                {
                    SetTigerInfo(isFirst: false, value);
                }
                m_nameTexts[value.m_slot - 1].Text = MWGUIStringUtility.GetColorBySignQuality(sd.m_quality) + sd.m_name;
            }
        }
        // Ends by refreshing the cost, because the lock state may have changed.
        SetNeedMoneyMess();
    }

    /// <summary>
    /// Crystals are used first, then rmb, and otherwise both sign buttons are disabled. The balance
    /// check uses the discounted cost. The visible label shows the undiscounted amount plus the
    /// discount note, while m_mobilePayText carries the discounted amount.
    /// </summary>
    private void SetNeedMoneyMess()
    {
        int crystal = m_ppm.m_crystal;
        m_text2.Text = GUIColors.C6 + "水晶币    " + crystal;
        int needCrystal = GetNeedCrystal();
        string text = string.Empty;
        int realNeed = needCrystal;
        if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Sign))
        {
            DiscountInfo discountInfo = Globals.PPM.m_discounts[DiscountType.Sign];
            if (discountInfo.CheckIsDiscount())
            {
                text = string.Format("({0}折)", discountInfo.GetDiscountDes());
                realNeed = discountInfo.GetValueOfDiscount(needCrystal);
            }
        }
        if (crystal >= realNeed)
        {
            m_payText.Text = GUIColors.C1 + "本次附魔将消耗" + GUIColors.C6 + needCrystal + "水晶币" + GUIColors.C1 + text;
            m_mobilePayText = GUIColors.C1 + "本次附魔将消耗" + GUIColors.C6 + realNeed + "水晶币";
            m_useRmb = false;
            EnableSignBtns();
        }
        else
        {
            int rmb = m_ppm.m_rmb;
            // Example: realNeed 80 with 50 crystals and 100 rmb takes this branch and pays with
            // rmb.
            if (rmb >= realNeed)
            {
                m_useRmb = true;
                m_payText.Text = GUIColors.C1 + "本次附魔将消耗" + GUIColors.C3 + needCrystal + "金币" + GUIColors.C1 + text;
                m_mobilePayText = GUIColors.C1 + "本次附魔将消耗" + GUIColors.C3 + realNeed + "金币";
                EnableSignBtns();
            }
            else
            {
                m_payText.Text = GUIColors.C9 + "金币不足";
                m_signBtn.controlIsEnabled = false;
                m_autoSignBtn.controlIsEnabled = false;
            }
        }
    }

    private void EnableSignBtns()
    {
        m_signBtn.controlIsEnabled = true;
        // Auto sign is enabled only when the VIP level allows it and the current equipment already
        // has sign data.
        m_autoSignBtn.controlIsEnabled = Globals.Instance.VIPUpgradeTable.CheckCanAutoSign(m_vipLv) && m_signs != null && m_signs.ContainsKey(m_nowEquipIndex);
    }

    /// <summary>
    /// Cost depends only on the number of locked slots (0, 1 or 2); ClickBoxBtn never allows more
    /// than two.
    /// </summary>
    private int GetNeedCrystal()
    {
        PayTable payTable = Globals.Instance.PayTable;
        int count = m_lockSlots.Count;
        int result = 0;
        switch (count)
        {
            case 0:
                result = payTable.GetSignNoLock();
                break;
            case 1:
                result = payTable.GetSignLockOne();
                break;
            case 2:
                result = payTable.GetSignLockTow();
                break;
        }
        return result;
    }

    private void SetTigerInfo(bool isFirst, SignInfo si)
    {
        // Resets all three slots to three placeholder items and hides the lock boxes and their
        // labels. It also disables both tabs and auto sign, so an unsigned equipment can only be
        // signed manually.
        if (isFirst)
        {
            for (int i = 0; i < m_lists.Length; i++)
            {
                m_nameTexts[i].Text = GUIColors.C1 + "未附魔";
                m_lists[i].Clear();
                m_lists[i].AddItem("noIcon");
                m_lists[i].AddItem("noIcon");
                m_lists[i].AddItem("noIcon");
                m_bars[i].Value = 0f;
                m_lockBtns[i].Hide(tf: true);
                GetComp<SpriteText>("content/BaseSign/lock0").Hide(tf: true);
                GetComp<SpriteText>("content/BaseSign/text1").Hide(tf: true);
            }
            m_signTab.controlIsEnabled = false;
            m_washTab.controlIsEnabled = false;
            m_autoSignBtn.controlIsEnabled = false;
        }
        else
        {
            // signDatas[1] is the attribute itself, so the slot's list shows only its current icon
            // with the bar at 0.
            SignData[] signDatas = GetSignDatas(si.m_data);
            int slotIndex = si.m_slot - 1;
            m_lists[slotIndex].Clear();
            m_lists[slotIndex].AddItem(signDatas[1].m_icon);
            Debug.Log(signDatas[1].m_icon);
            m_bars[slotIndex].Value = 0f;
            m_signTab.controlIsEnabled = true;
            m_washTab.controlIsEnabled = true;
            m_autoSignBtn.controlIsEnabled = true;
            GetComp<SpriteText>("content/BaseSign/lock0").Hide(tf: false);
            GetComp<SpriteText>("content/BaseSign/text1").Hide(tf: false);
        }
    }

    /// <summary>
    /// Returns the attribute together with its previous and next entries in the sorted table.
    /// </summary>
    private SignData[] GetSignDatas(SignData data)
    {
        SignData[] array = new SignData[3];
        int[] signDatasIndex = GetSignDatasIndex(data);
        array[0] = m_allSignData[signDatasIndex[0]];
        array[1] = m_allSignData[signDatasIndex[1]];
        array[2] = m_allSignData[signDatasIndex[2]];
        return array;
    }

    /// <summary>
    /// Neighbours wrap around the table; with 10 entries, a match at 0 gives [9, 0, 1] and a match
    /// at 9 gives [8, 9, 0]. If no id matches, all three stay 0.
    /// </summary>
    private int[] GetSignDatasIndex(SignData data)
    {
        int[] array = new int[3];
        for (int i = 0; i < m_allSignData.Count; i++)
        {
            SignData signData = m_allSignData[i];
            if (signData.m_id == data.m_id)
            {
                if (i == 0)
                {
                    array[0] = m_allSignData.Count - 1;
                    array[1] = i;
                    array[2] = i + 1;
                }
                else if (i == m_allSignData.Count - 1)
                {
                    array[0] = i - 1;
                    array[1] = i;
                    array[2] = 0;
                }
                else
                {
                    array[0] = i - 1;
                    array[1] = i;
                    array[2] = i + 1;
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Returns 0..layer-1; a layer of 0 or less gives an empty list, which locks every cell.
    /// </summary>
    private List<int> GetUnLockEquip(int layer)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < layer; i++)
        {
            list.Add(i);
        }
        return list;
    }

    /// <summary>
    /// Reads the box index from the name after its first three characters ("box2" gives 2) and
    /// writes the toggle's state number into the shared PPM lock array.
    /// </summary>
    private void ClickBoxBtn(IUIObject ui)
    {
        UIStateToggleBtn uIStateToggleBtn = (UIStateToggleBtn)ui;
        int index = int.Parse(ui.name.Substring(3));
        Globals.PPM.m_signLocks[index] = uIStateToggleBtn.StateNum;
        Debug.Log(uIStateToggleBtn.StateNum + "^^^^^^^^^^");
        // "Disabled" is the locked state. A third lock evicts the oldest one; for example, locks
        // [0, 1] plus box 2 become [1, 2], and box 0 is reset to unlocked.
        if (uIStateToggleBtn.StateName.Equals("Disabled"))
        {
            if (m_lockSlots.Count < 2)
            {
                m_lockSlots.Add(index);
            }
            else
            {
                int oldIndex = m_lockSlots[0];
                m_lockSlots.Remove(oldIndex);
                m_lockSlots.Add(index);
                base.transform.Find("content/BaseSign/box" + oldIndex).GetComponent<UIStateToggleBtn>().SetToggleState("Unnamed");
            }
        }
        else
        {
            m_lockSlots.Remove(index);
        }
        // The cost changes with the number of locks.
        SetNeedMoneyMess();
        int[] signLocks = Globals.PPM.m_signLocks;
        foreach (int signLock in signLocks)
        {
            Debug.Log(signLock + "$$$$$$$$$$");
        }
    }

    public void StartRun(MWListUI list, SignData endData, MWScrollBar bar, int duration, int index)
    {
        StartCoroutine(DoRun(list, endData, bar, duration, index));
    }

    /// <summary>
    /// Fills the list with the final icon first and then Count*5 icons starting at a random index
    /// and wrapping; with 8 entries that gives 41 items. The bar then eases from 1 to 0 over the
    /// given number of seconds.
    /// </summary>
    private IEnumerator DoRun(MWListUI list, SignData endData, MWScrollBar bar, int duration, int index)
    {
        list.Clear();
        SignData[] datas = GetSignDatas(endData);
        list.AddItem(endData.m_icon);
        int dataIndex = UnityEngine.Random.Range(0, m_allSignData.Count);
        int i = 0;
        while (i < m_allSignData.Count * 5)
        {
            if (dataIndex == m_allSignData.Count)
            {
                dataIndex = 0;
            }
            if (dataIndex < m_allSignData.Count)
            {
                SignData sd = m_allSignData[dataIndex];
                list.AddItem(sd.m_icon);
            }
            dataIndex++;
            i++;
        }
        EZAnimation.Interpolator interp = EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuinticInOut);
        float start = 1f;
        float end = 0f;
        float delta = end - start;
        float timer = 0f;
        while (timer < (float)duration)
        {
            float v = interp(timer, start, delta, duration);
            timer += Time.deltaTime;
            bar.Value = v;
            yield return null;
        }
        // Snaps to exactly 0, because the last eased frame may stop short of it.
        bar.Value = 0f;
        // Marks this slot as finished; only the last unlocked slot to finish redraws the page and
        // re-enables the buttons.
        m_isLocks[index] = false;
        if (GetAllNoLocks())
        {
            // isFirst false keeps the lists showing their spun results.
            SetChangeMess(m_nowEi, m_nowEquipIndex, isFirst: false);
            SetBtnState(boo: true);
        }
        if (m_onSign != null)
        {
            m_onSign();
        }
        m_tigerCanGo = false;
        yield return null;
    }

    /// <summary>
    /// Returns false while any unlocked slot is still spinning; locked slots are ignored. On
    /// success it rearms all three flags for the next sign.
    /// </summary>
    private bool GetAllNoLocks()
    {
        for (int i = 0; i < m_isLocks.Length; i++)
        {
            if (m_lockBtns[i].StateName.Equals("Unnamed") && m_isLocks[i])
            {
                return false;
            }
        }
        for (int j = 0; j < m_isLocks.Length; j++)
        {
            m_isLocks[j] = true;
        }
        return true;
    }

    /// <summary>
    /// Enables or disables sign, auto sign, both tabs and any "equipItem0".."equipItem5" background
    /// buttons found under the content.
    /// </summary>
    private void SetBtnState(bool boo)
    {
        m_signBtn.controlIsEnabled = boo;
        m_autoSignBtn.controlIsEnabled = boo;
        m_signTab.controlIsEnabled = boo;
        m_washTab.controlIsEnabled = boo;
        Transform transform = base.transform.Find("content");
        for (int i = 0; i < 6; i++)
        {
            Transform item = transform.Find("equipItem" + i);
            if (item != null)
            {
                item.Find("bgBtn").GetComponent<UIButton>().controlIsEnabled = boo;
            }
        }
    }

    /// <summary>
    /// lockSlots holds 1-based slot numbers. For example, with [2] locked and slot 3 holding
    /// quality 4, this returns true.
    /// </summary>
    private bool CheckSignGlod(List<int> lockSlots)
    {
        if (m_signs.ContainsKey(m_nowEquipIndex))
        {
            Dictionary<int, SignInfo> dictionary = m_signs[m_nowEquipIndex];
            for (int i = 0; i < 3; i++)
            {
                int found = lockSlots.FindIndex((int slot) => slot == i + 1);
                if (found == -1)
                {
                    int slotKey = i + 1;
                    if (dictionary.ContainsKey(slotKey))
                    {
                        SignInfo signInfo = dictionary[slotKey];
                        if (signInfo.m_data.m_quality == 4)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Prefixes the pay text with a discount note while a sign discount is active.
    /// </summary>
    private void SignAttr(List<int> slots)
    {
        string flag = string.Empty;
        if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Sign))
        {
            DiscountInfo discountInfo = Globals.PPM.m_discounts[DiscountType.Sign];
            if (discountInfo.CheckIsDiscount())
            {
                flag = GUIColors.C1 + "现在为折扣时间，";
            }
        }
        Globals.Instance.GUIManagerMobile.ShowPayBox(flag + m_mobilePayText, 30017, delegate
        {
            // A sign request still waiting on the server is not sent again.
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Sign))
            {
                ErrorHint.AddNoDisplay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Sign);
                NetSender.Instance.SendSign(m_nowEquipSlot, slots.ToArray(), m_useRmb);
            }
        });
        // Set as soon as the pay box opens, before the player confirms.
        m_tigerCanGo = true;
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Unsubscribes all three handlers so that they stop running against a destroyed page.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subInfo != null)
        {
            m_subInfo.Unsubscribe();
        }
        if (m_subTowerInfo != null)
        {
            m_subTowerInfo.Unsubscribe();
        }
        if (m_subCrystalChange != null)
        {
            m_subCrystalChange.Unsubscribe();
        }
    }
}
