/*
 * Result panel that lists battle rewards. Awake collects the list, two item slots and the "no
 * loot" label, places the panel by its frame size, and wires OK to run the optional m_okCallback
 * and then close. One of three SetRewardData overloads then fills it: each positive currency adds
 * a row to list page 0, up to two item slots are filled, unused slot objects are destroyed, and
 * the "no loot" label is removed when items exist. The overloads destroy GameObjects, so each
 * panel should be filled only once.
 */
using ixtador;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleWinMobile : MWGUIPageMobile
{
    /// <summary>
    /// Matches the length of the three slot arrays and the literal 2 used in every slot loop.
    /// </summary>
    private const int ITEM_CNT = 2;

    private MWGridList m_list;

    private MWSimpleSprite m_frame;

    private UIButton m_btnOk;

    private MWSuperLabel m_noneText;

    private MWIconSprite[] m_itemIcons = new MWIconSprite[2];

    private MWSuperLabel[] m_itemNums = new MWSuperLabel[2];

    private MWSuperLabel[] m_itemNames = new MWSuperLabel[2];

    public Action m_okCallback;

    protected override void Awake()
    {
        // Stops in edit mode, so no component lookups or delegates are set up outside play mode.
        if (!Application.isPlaying)
        {
            return;
        }
        base.Awake();
        this.m_frame = base.GetComp<MWSimpleSprite>("frame");
        this.m_btnOk = base.GetComp<UIButton>("contents/btnOk");
        this.m_btnOk.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            if (this.m_okCallback != null)
            {
                this.m_okCallback();
            }
            this.Close();
        });
        // Shifts left by half the frame width and up by half its height; an 800 by 600 frame gives
        // (-400, 300). Depth comes from the manager's BattleWin z value.
        base.transform.localPosition = new Vector3(-this.m_frame.m_size.x * 0.5f, this.m_frame.m_size.y * 0.5f, MWGUIManagerMobile.m_guiz_BattleWin);
        this.m_list = base.GetComp<MWGridList>("contents/list");
        this.m_list.AddPage();
        for (int i = 0; i < 2; i++)
        {
            // The hierarchy names slots item1 and item2, while the arrays are 0-based.
            string text = (i + 1).ToString();
            this.m_itemIcons[i] = base.GetComp<MWIconSprite>("contents/item" + text + "/ico");
            this.m_itemNames[i] = base.GetComp<MWSuperLabel>("contents/item" + text + "/text");
            this.m_itemNums[i] = base.GetComp<MWSuperLabel>("contents/item" + text + "/num");
        }
        this.m_noneText = base.GetComp<MWSuperLabel>("contents/noneText");
        this.m_noneText.Text = GUIColors.C1 + "无战利品获得";
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void SetRewardData(TeamPVEData tr)
    {
        if (tr.m_money > 0)
        {
            // Each row passes a label, an amount and a flag; only gold rows pass true.
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "银币",
				GUIColors.C1 + " + " + tr.m_money,
				false
			});
        }
        if (tr.m_honor > 0)
        {
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "荣誉",
				GUIColors.C1 + " + " + tr.m_honor,
				false
			});
        }
        // Only slot 0 is used here, for the medal. Slot 1 is always destroyed, and slot 0 is
        // destroyed too when there is no medal.
        int itemIndex = 0;
        if (tr.m_medalCount > 0)
        {
            ItemTable itemTable = Globals.Instance.ItemTable;
            ItemData item = itemTable.GetItem(tr.m_medal);
            this.m_itemIcons[0].SetIcon(item.m_icon);
            this.m_itemNames[0].Text = GUIColors.C1 + item.m_name;
            this.m_itemNums[0].Text = GUIColors.C1 + tr.m_medalCount;
            itemIndex++;
        }
        while (itemIndex < 2)
        {
            UnityEngine.Object.Destroy(this.m_itemIcons[itemIndex].transform.parent.gameObject);
            itemIndex++;
        }
        // The "no loot" label stays only when no medal was awarded.
        if (tr.m_medalCount > 0)
        {
            UnityEngine.Object.Destroy(this.m_noneText.gameObject);
        }
    }

    public void SetRewardData(TowerReward tr)
    {
        if (tr.exp > 0)
        {
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "经验",
				GUIColors.C1 + " + " + tr.exp,
				false
			});
        }
        if (tr.money > 0)
        {
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "银币",
				GUIColors.C1 + " + " + tr.money,
				false
			});
        }
        if (tr.honor > 0)
        {
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "荣誉",
				GUIColors.C1 + " + " + tr.honor,
				false
			});
        }
        if (tr.crystal > 0)
        {
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "水晶币",
				GUIColors.C1 + " + " + tr.crystal,
				false
			});
        }
        if (tr.rmb > 0)
        {
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C3 + "金币",
				GUIColors.C3 + " + " + tr.rmb,
				true
			});
        }
        // Tower rewards never fill item slots, so both are destroyed and the "no loot" label is
        // kept.
        for (int i = 0; i < 2; i++)
        {
            UnityEngine.Object.Destroy(this.m_itemIcons[i].transform.parent.gameObject);
        }
    }

    public void SetRewardData(RewardData rd)
    {
        int itemIndex = 0;
        int goldRow = -1;
        if (rd.exp > 0)
        {
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "经验",
				GUIColors.C1 + " + " + rd.exp,
				false
			});
        }
        if (rd.money > 0)
        {
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "银币",
				GUIColors.C1 + " + " + rd.money,
				false
			});
        }
        if (rd.honor > 0)
        {
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "荣誉",
				GUIColors.C1 + " + " + rd.honor,
				false
			});
        }
        if (rd.rmb > 0)
        {
            // Records the row index the gold row will take, which is the item count before it is
            // added; for example, with experience and silver rows already present, goldRow is 2.
            goldRow = this.m_list.GetPageItemCount(0);
            this.m_list.AddItem(0, new object[]
			{
				GUIColors.C5 + "金币",
				GUIColors.C3 + " + " + rd.rmb,
				true
			});
        }
        if (goldRow >= 0)
        {
            int offsetX = 126;
            int offsetY = 18;
            GameObject original = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "JBTX", false);
            GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
            gameObject.transform.parent = this.m_list.transform;
            // Places the effect over the gold row. The row pitch is spacingTop + spacingBottom +
            // itemHeight, so with padding 10, pitch 40 and goldRow 2, y is -(10 + 80) - 18 = -108.
            // The z of -2 puts it in front of the list.
            gameObject.transform.localPosition = new Vector3((float)offsetX, (float)(-(this.m_list.m_padingTop + (this.m_list.m_spacingTop + this.m_list.m_spacingBottom + this.m_list.m_itemHeight) * goldRow) - offsetY), -2f);
        }
        ItemTable itemTable = Globals.Instance.ItemTable;
        itemIndex = 0;
        // Shows at most two items, in the dictionary's enumeration order; the rest are not shown.
        foreach (KeyValuePair<int, int> current in rd.items)
        {
            ItemData item = itemTable.GetItem(current.Key);
            this.m_itemIcons[itemIndex].SetIcon(item.m_icon);
            // A false entry in itemStatus appends a marker to the name; every key in items must
            // also be in itemStatus.
            this.m_itemNames[itemIndex].Text = GUIColors.C1 + item.m_name + (rd.itemStatus[current.Key] ? string.Empty : "（丢）");
            this.m_itemNums[itemIndex].Text = GUIColors.C1 + current.Value;
            itemIndex++;
            if (itemIndex >= 2)
            {
                break;
            }
        }
        while (itemIndex < 2)
        {
            UnityEngine.Object.Destroy(this.m_itemIcons[itemIndex].transform.parent.gameObject);
            itemIndex++;
        }
        // Removes the "no loot" label whenever any item exists, even if more than two were given.
        if (rd.items.Count > 0)
        {
            UnityEngine.Object.Destroy(this.m_noneText.gameObject);
        }
    }
}
