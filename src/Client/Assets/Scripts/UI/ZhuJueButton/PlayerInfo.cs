/*
 * Shows the lead character's panel from Globals.PPM: either a job portrait or six equipment slot
 * icons, plus name, job or title, level, experience and four stat lines. Awake binds child widgets
 * by path, wires each slot's radio button to m_callBack and each slot's up button to EquipUp, and
 * subscribes to equip and bag events that redraw the panel. SetInfoMess is the main redraw, and it
 * calls SetUpBtnShowOrHide to decide which up buttons are visible. Start defers the first redraw
 * to the DoRun coroutine, which first caches the shared equipment dictionary and slot array.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ixtador;

public class PlayerInfo : UI_TabContent
{
    /// <summary>
    /// Portrait prefabs by job: index 0 for TANK, 1 for ARCHER, 2 for MASTER and 3 for ASSASSIN, as
    /// chosen in SetInfoMess.
    /// </summary>
    public GameObject[] m_picPrefabs = new GameObject[4];

    /// <summary>
    /// Instantiated at most once per slot as a child named img, then found and reused on later
    /// redraws.
    /// </summary>
    public GameObject m_itmIconPrefab;

    /// <summary>
    /// Instantiated by EquipUp as a sibling of this panel to hold the upgrade dialog.
    /// </summary>
    public GameObject m_compoundPrefab;

    /// <summary>
    /// Portrait background, shown only while m_canSelectEquip is false.
    /// </summary>
    private PackedSprite m_picGround;

    /// <summary>
    /// Current portrait instance; each redraw destroys it before creating the next one, so at most
    /// one exists.
    /// </summary>
    private GameObject m_picObj;

    private SpriteText m_nameText;

    private SpriteText m_jobText;

    private SpriteText m_lvText;

    private SpriteText m_expText;

    private SpriteText m_liliangText;
    private SpriteText m_zhiliText;
    private SpriteText m_minjieText;
    private SpriteText m_shengmingText;

    private MWProgressBar m_expBar;

    private SpriteText m_titleText;

    private UIButton m_titleBtn;
    //当前装备
    public Dictionary<int, EquipInfo> m_equips;
    //装备栏
    Transform[] m_equipIcons = new Transform[6];

    /// <summary>
    /// Shared array from Globals.PPM, cached in DoRun; each entry is a key into m_equips, or -1 for
    /// an empty slot.
    /// </summary>
    private int[] m_equipSlots;//装备栏

    /// <summary>
    /// One radio button per slot; turning one on reports the slot through m_callBack.
    /// </summary>
    private UIRadioBtn[] m_btns = new UIRadioBtn[6];

    /// <summary>
    /// Per-slot up buttons, hidden unless SetUpBtnShowOrHide finds a merge target in the bag.
    /// </summary>
    private UIButton[] m_upBtns = new UIButton[6];

    /// <summary>
    /// Receives the slot index and a flag: false when the player selects a slot, true from
    /// SelectMiss when a selected slot has become empty.
    /// </summary>
    public Action<int, bool> m_callBack;

    /// <summary>
    /// While true, SetInfoMess draws slot icons instead of the portrait and enables the buttons of
    /// filled slots.
    /// </summary>
    public bool m_canSelectEquip = false;   //玩家是否可选择装备，一进游戏右侧不显示装备

    /// <summary>
    /// Set through SetWaitBack; -1 means no slot is waiting.
    /// </summary>
    private int m_waitBackSlot;//等待装备拆解返回的装备位

    /// <summary>
    /// The three subscriptions are kept so OnDestroy can release them.
    /// </summary>
    private ISubscriber m_subEquipUp;

    private ISubscriber m_subBagChange;

    private ISubscriber m_subPlayerInfoUpdate;

    /// <summary>
    /// Instantiated when the title button is pressed.
    /// </summary>
    public UI_Title UI_TitlePrefab;

    /// <summary>
    /// Widgets are bound by child path, so each path must exist in the prefab; all texts start
    /// empty until the first redraw fills them.
    /// </summary>
    protected override void Awake()
    {
        m_waitBackSlot = -1;
        m_canSelectEquip = false;

        for (int i = 0; i < m_equipIcons.Length; i++)
        {
            m_equipIcons[i] = GetComp<Transform>("icon" + i);
        }
        m_expBar = GetComp<MWProgressBar>("expBar/bar");
        m_nameText = GetComp<SpriteText>("name");
        m_jobText = GetComp<SpriteText>("job");
        m_lvText = GetComp<SpriteText>("lv");
        m_expText = GetComp<SpriteText>("exp");
        m_liliangText = GetComp<SpriteText>("liliang");
        m_zhiliText = GetComp<SpriteText>("zhili");
        m_minjieText = GetComp<SpriteText>("minjie");
        m_shengmingText = GetComp<SpriteText>("shengming");

        m_picGround = GetComp<PackedSprite>("playerPic");
        m_expBar = GetComp<MWProgressBar>("expBar/bar");
        m_titleText = GetComp<SpriteText>("Title");
        m_titleBtn = GetComp<UIButton>("TitleBtn");

        m_nameText.Text = string.Empty;
        m_jobText.Text = string.Empty;
        m_lvText.Text = string.Empty;
        m_expText.Text = string.Empty;
        m_liliangText.Text = string.Empty;
        m_zhiliText.Text = string.Empty;
        m_minjieText.Text = string.Empty;
        m_shengmingText.Text = string.Empty;
        m_titleText.Text = string.Empty;

        for (int i = 0; i < m_btns.Length; i++)
        {
            m_btns[i] = GetComp<UIRadioBtn>("btn" + i);
            m_upBtns[i] = GetComp<UIButton>("btn" + i + "/up");
            // The loop variable is copied so each delegate keeps its own slot instead of sharing
            // i.
            int slot = i;
            m_btns[i].SetValueChangedDelegate(delegate(IUIObject ui)
            {
                UIRadioBtn radio = (UIRadioBtn)ui;
                // Reacts only when the button turns on, and only when a listener is set.
                if (radio.Value && m_callBack != null)
                {
                    m_callBack(slot, false);
                }
            });
            int index = i;
            m_upBtns[i].SetValueChangedDelegate(delegate(IUIObject ui)
            {
                EquipUp(index);
            });
        }

        // On an equipment change, SelectMiss runs before the redraw, so a selection on a slot that
        // has just emptied is cleared and reported first.
        m_subEquipUp = EventManager.Subscribe("equip:change");
        m_subEquipUp.Handler = new Action<object[]>(delegate(object[] args)
        {
            SelectMiss();
            SetInfoMess();
            SetUpBtnShowOrHide();
        });
        m_subBagChange = EventManager.Subscribe("bag:change");
        // Bag contents decide which up buttons show, so a bag change redraws and recomputes them.
        m_subBagChange.Handler = new Action<object[]>(delegate(object[] args)
        {
            SetInfoMess();
            SetUpBtnShowOrHide();
        });
        m_subPlayerInfoUpdate = EventManager.Subscribe("equip:update");
        m_subPlayerInfoUpdate.Handler = new Action<object[]>(delegate(object[] args)
        {
            SetInfoMess();
            SetUpBtnShowOrHide();
        });
    }

    /// <summary>
    /// Releases the event subscriptions so their handlers stop reaching this panel after it is
    /// destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_subEquipUp != null)
        {
            m_subEquipUp.Unsubscribe();
        }
        if (m_subBagChange != null)
        {
            m_subBagChange.Unsubscribe();
        }
        if (m_subPlayerInfoUpdate != null)
        {
            m_subPlayerInfoUpdate.Unsubscribe();
        }
    }

    /// <summary>
    /// Hides the portrait background, title button and title text; the data fill itself waits for
    /// DoRun.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_picGround.Hide(true);
        m_titleBtn.Hide(true);
        m_titleText.Hide(true);
        StartCoroutine(DoRun());
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Caches references to the shared equipment data before the first SetInfoMess, because the
    /// slot branch of SetInfoMess reads m_equipSlots and m_equips.
    /// </summary>
    private IEnumerator DoRun()
    {
        m_equips = Globals.PPM.m_equips;
        m_equipSlots = Globals.PPM.m_equipSlots;
        SetInfoMess();
        yield return null;
    }

    /// <summary>
    /// Redraws the whole panel from Globals.PPM, first recomputing the up buttons; then either the
    /// portrait or the slot icons are rebuilt, followed by the text lines.
    /// </summary>
    private void SetInfoMess()
    {
        SetUpBtnShowOrHide();
        PropertyManager playerInfo = Globals.PPM.m_parentPro;
        if (!m_canSelectEquip)
        {
            m_picGround.Hide(false);
            // Drops the previous portrait so repeated redraws do not stack copies.
            if (m_picObj != null) Destroy(m_picObj);
            GameObject res = null;
            // A job id outside the four cases leaves res null, so no portrait is shown.
            switch (playerInfo.m_jobID)
            {
                case (int)JOB.TANK:
                    res = Instantiate(m_picPrefabs[0]) as GameObject;
                    res.transform.parent = this.transform;
                    // All four jobs use the same placement: anchored bottom-left at local (21,
                    // -469, -2), sized 230 by 300.
                    res.transform.localPosition = new Vector3(21f, -469f, -2f);
                    res.transform.GetComponent<Sprite>().anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT;
                    res.transform.GetComponent<Sprite>().width = 230f;
                    res.transform.GetComponent<Sprite>().height = 300f;
                    break;
                case (int)JOB.ARCHER:
                    res = Instantiate(m_picPrefabs[1]) as GameObject;
                    res.transform.parent = this.transform;
                    res.transform.localPosition = new Vector3(21f, -469f, -2f);
                    res.transform.GetComponent<Sprite>().anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT;
                    res.transform.GetComponent<Sprite>().width = 230f;
                    res.transform.GetComponent<Sprite>().height = 300f;
                    break;
                case (int)JOB.MASTER:
                    res = Instantiate(m_picPrefabs[2]) as GameObject;
                    res.transform.parent = this.transform;
                    res.transform.localPosition = new Vector3(21f, -469f, -2f);
                    res.transform.GetComponent<Sprite>().anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT;
                    res.transform.GetComponent<Sprite>().width = 230f;
                    res.transform.GetComponent<Sprite>().height = 300f;
                    break;
                case (int)JOB.ASSASSIN:
                    res = Instantiate(m_picPrefabs[3]) as GameObject;
                    res.transform.parent = this.transform;
                    res.transform.localPosition = new Vector3(21f, -469f, -2f);
                    res.transform.GetComponent<Sprite>().anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT;
                    res.transform.GetComponent<Sprite>().width = 230f;
                    res.transform.GetComponent<Sprite>().height = 300f;
                    break;
                default:
                    break;
            }
            m_picObj = res;
        }
        else
        {
            m_picGround.Hide(true);
            for (int i = 0; i < m_equipSlots.Length; i++)
            {
                int equipId = m_equipSlots[i];
                // -1 marks an empty slot.
                if (equipId != -1)
                {
                    // A slot key missing from m_equips hides that slot's icon, while its button
                    // still follows m_canSelectEquip.
                    if (m_equips.ContainsKey(equipId))
                    {
                        EquipInfo info = m_equips[equipId];
                        Transform t = m_equipIcons[i].Find("img");
                        // The icon child is created on first use and named img so later redraws
                        // find it instead of creating another.
                        if (t == null)
                        {
                            GameObject assetImg = Instantiate(m_itmIconPrefab) as GameObject;
                            assetImg.transform.parent = m_equipIcons[i];
                            assetImg.name = "img";
                            t = assetImg.transform;
                        }
                        t.localPosition = new Vector3(-41f, 41f, -0.1f);
                        t.GetComponent<MWIconSprite>().SetIcon(info.m_data.m_icon);
                        // Selects again the slot recorded by SetWaitBack when it still holds
                        // equipment.
                        if (m_waitBackSlot == i)
                        {
                            m_btns[i].Value = true;
                        }
                    }
                    else
                    {
                        Transform t = m_equipIcons[i].Find("img");
                        if (t != null)
                        {
                            MWGUITools.HideGameObject(t.gameObject);
                        }
                    }
                    m_btns[i].controlIsEnabled = m_canSelectEquip;
                }
                else
                {
                    // Empty slot: hide any old icon and disable its button.
                    Transform t = m_equipIcons[i].Find("img");
                    if (t != null)
                    {
                        MWGUITools.HideGameObject(t.gameObject);
                    }
                    m_btns[i].controlIsEnabled = false;
                }
            }
        }

        //更新玩家信息
        m_nameText.Text = String.Format("{0}{1}", GUIColors.C5, playerInfo.m_name);
        // With the title feature unlocked, m_jobText ends up showing the title or a no-title line,
        // and the job moves into the level line; otherwise job and level each get their own line
        // and the title button is hidden.
        if (Globals.PPM.checkUnlocked(UILockType.UNLOCK_TITLE))
        {
            m_jobText.Text = string.Format("{0}职业 {1}", GUIColors.C5, playerInfo.m_jobName);

            TitleData titleData = Globals.Instance.TitleTable.GetData(Globals.PPM.m_parentPro.m_titleID);
            if (titleData != null)
            { 
                m_jobText.Text = titleData.GetColoredName();
            }
            else
            { 
                m_jobText.Text = string.Format("{0}称号 无", GUIColors.C5);
            }
            m_lvText.Text = string.Format("{0}职业 {1}  LV {2}级", GUIColors.C5, playerInfo.m_jobName, playerInfo.m_level);
            m_titleBtn.Hide(false);
        }
        else
        {
            m_jobText.Text = string.Format("{0}职业 {1}", GUIColors.C5, playerInfo.m_jobName);
            m_lvText.Text = string.Format("{0}LV {1}级", GUIColors.C5, playerInfo.m_level);
            m_titleBtn.Hide(true);
        }
        int currentExp = playerInfo.JingYan;
        // The bar shows current over needed experience, e.g. 450 of 1000 gives text 450/1000 and a
        // bar value of 0.45.
        int needExp = Globals.Instance.ExpTable.GetNeedExp(playerInfo.m_level);
        m_expText.Text = string.Format("{0}{1}/{2}", GUIColors.C1, currentExp, needExp);
        m_expBar.Value = (float)currentExp / needExp;
        string split = " ";
        // Each stat line is a label from DES_OF_TYPE, a space, then the formatted value, so the
        // dictionary must hold all four keys.
        Dictionary<int, string> dics = MWGUIStringUtility.DES_OF_TYPE;
        m_liliangText.Text = GUIColors.C1 + dics[(int)GUIText.LILIANG] + split + MWGUIStringUtility.GetValueOfType((int)GUIText.LILIANG, playerInfo.LiLiang);
        m_zhiliText.Text = GUIColors.C1 + dics[(int)GUIText.ZHILI] + split + MWGUIStringUtility.GetValueOfType((int)GUIText.ZHILI, playerInfo.ZhiLi);
        m_minjieText.Text = GUIColors.C1 + dics[(int)GUIText.MINJIE] + split + MWGUIStringUtility.GetValueOfType((int)GUIText.MINJIE, playerInfo.MinJie);
        m_shengmingText.Text = GUIColors.C1 + dics[(int)GUIText.MAXHP_T] + split + MWGUIStringUtility.GetValueOfType((int)GUIText.MAXHP_T, playerInfo.maxHealth);
        SetTitleInfo();
    }

    /// <summary>
    /// Deselects every slot radio button.
    /// </summary>
    public void ClearSelection()
    {
        foreach (var btn in m_btns)
        {
            btn.Value = false;
        }
    }

    /// <summary>
    /// Handles at most one slot per call: the first selected slot whose entry in
    /// Globals.PPM.m_equipSlots is negative is deselected and reported with m_callBack(i, true).
    /// </summary>
    public void SelectMiss()
    {
        PlayerPropertyMain info = Globals.PPM;
        for (int i = 0; i < m_btns.Length; i++)
        {
            if (m_btns[i].Value && info.m_equipSlots[i] < 0)
            {
                m_btns[i].Value = false;
                m_callBack(i, true);
                break;
            }
        }
    }

    /// <summary>
    /// Records the slot whose radio button SetInfoMess should select again.
    /// </summary>
    public void SetWaitBack(int slot)
    {
        m_waitBackSlot = slot;
    }
    /// <summary>
    /// Opens the upgrade dialog for a slot: the parent UI_BeiBao shows its compound UI, a compound
    /// prefab is placed beside this panel, and the first bag slot holding the merge target of the
    /// equipped item is passed to it. If no bag item matches, the dialog is created but SetData is
    /// not called.
    /// </summary>
    private void EquipUp(int index)
    {
        transform.parent.GetComponent<UI_BeiBao>().ShowCompoundUI(true);
        GameObject compPrefab = Instantiate(m_compoundPrefab) as GameObject;
        compPrefab.transform.parent = this.transform.parent;
        compPrefab.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        CompoundPrefab tmpPre = compPrefab.GetComponent<CompoundPrefab>();
        // Lets the dialog call the parent's ShowCompoundUI itself.
        tmpPre.m_showSelfCallBack = transform.parent.GetComponent<UI_BeiBao>().ShowCompoundUI;
        int type = (int)UPGRADE_TYPE.EQUIP;
        int slot = -1;
        int equipSlot = index;
        Dictionary<int, ItemSlotInfo> bags = Globals.PPM.m_bags;
        Dictionary<int, int> equipMergeMap = Globals.Instance.ItemTable.m_equipMergeMap;
        int[] equipSlots = Globals.PPM.m_equipSlots;
        // Requires an equipped item in this slot with an entry in m_equipMergeMap; the up button
        // is shown only when both hold.
        EquipInfo equip = m_equips[equipSlots[index]];
        foreach (KeyValuePair<int, ItemSlotInfo> bag in Globals.PPM.m_bags)
        {
            if (bag.Value.id == equipMergeMap[equip.m_data.m_id])
            {
                slot = bag.Key;
                tmpPre.SetData(transform.parent.gameObject, type, slot, equipSlot);
                break;
            }
        }
    }

    /// <summary>
    /// Hides every up button, then shows the button of each filled slot whose merge target is
    /// somewhere in the bag, only when CheckShowUpBtn allows it.
    /// </summary>
    private void SetUpBtnShowOrHide()
    {
        ShowUpBtn(false);
        bool showUp = CheckShowUpBtn();
        if (showUp)
        {
            int[] equipSlots = Globals.PPM.m_equipSlots;
            Dictionary<int, EquipInfo> equips = Globals.PPM.m_equips;
            for (int j = 0; j < equipSlots.Length; j++)         //所有已装备装备遍历
            {
                if (equips.ContainsKey(equipSlots[j]))
                {
                    EquipInfo haveEquip = equips[equipSlots[j]];
                    bool hasUp = false;
                    int composeId = -1;
                    Dictionary<int, ItemSlotInfo> bags = Globals.PPM.m_bags;
                    Dictionary<int, int> equipMergeMap = Globals.Instance.ItemTable.m_equipMergeMap;
                    // An item with no merge entry keeps composeId -1 and never gets an up button.
                    if (equipMergeMap.ContainsKey(haveEquip.m_data.m_id))
                    {
                        composeId = equipMergeMap[haveEquip.m_data.m_id];
                    }
                    if (composeId != -1)
                    {
                        // Any bag slot holding the merge target is enough.
                        foreach (KeyValuePair<int, ItemSlotInfo> bag in bags)       //与背包中装备匹配
                        {
                            if (bag.Value.id == composeId)
                            {
                                hasUp = true;
                            }
                        }
                    }
                    if (hasUp)
                    {
                        m_upBtns[j].Hide(false);
                    }
                }
            }
        }
    }

    private void ShowUpBtn(bool show)
    {
        for (int i = 0; i < m_upBtns.Length; i++)
        {
            m_upBtns[i].Hide(!show);
        }
    }

    /// <summary>
    /// True only when the parent carries UI_BeiBao, the same component EquipUp relies on.
    /// </summary>
    private bool CheckShowUpBtn()
    {
        UI_BeiBao chatBox = transform.parent.GetComponent<UI_BeiBao>();
        return chatBox != null;
    }

    /// <summary>
    /// Binds the title button: a press closes all pages through GUIManagerMobile and instantiates
    /// the title prefab.
    /// </summary>
    private void SetTitleInfo() //添加称号点击方法
    {
    	m_titleBtn.SetValueChangedDelegate(delegate(IUIObject io)
        {
            Globals.Instance.GUIManagerMobile.CloseAll();
            var instance = Instantiate(UI_TitlePrefab) as UI_Title;
        });
    }
}
