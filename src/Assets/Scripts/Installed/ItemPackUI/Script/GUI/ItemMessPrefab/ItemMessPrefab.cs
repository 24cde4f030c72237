/*
 * Item detail panel: a header with name, job, level and icon, plus an embedded ItemBasePrefab for
 * the scrollable attribute list. Awake finds the header texts and instantiates the icon and the
 * attribute list. SetPPM must run before SetItemMess so that this panel and the embedded list read
 * the same player data. SetItemMess hides every child for a null slot; otherwise it shows them and
 * fills the header one way for equipment and another for other items. The file also has helpers
 * that locate a merge ingredient among worn or bagged equipment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 各种道具信息显示界面
/// </summary>
public class ItemMessPrefab : UI_TabContent
{
    public GameObject m_itmIconPrefab;

    public GameObject m_attrsPrefab;

    private SpriteText m_nameT;

    private SpriteText m_jobT;

    private SpriteText m_lvT;

    private SpriteText m_textT;

    private ItemBasePrefab m_itemBaseAttr;

    private MWIconSprite m_icon;

    private System.Action<ItemSlotInfo> m_callBack;

    public PlayerPropertyMain m_ppm;
    
    protected override void Awake()
    {
        base.Awake();

        m_nameT = this.GetComp<SpriteText>("name");
        m_jobT = this.GetComp<SpriteText>("job");
        m_lvT = this.GetComp<SpriteText>("lv");
        m_textT = this.GetComp<SpriteText>("text");

        // Fixed hint text telling the player to swipe up and down to see all attributes.
        m_textT.Text = string.Format("{0}上下滑动查看全部道具属性", GUIColors.C13);

        GameObject itemIcon = Instantiate(m_itmIconPrefab) as GameObject;
        // The icon is parented under the child "icon" with a fixed local offset.
        itemIcon.transform.parent = this.GetComp<Transform>("icon");
        itemIcon.transform.localPosition = new Vector3(-41, 41, -0.1f);
        m_icon = itemIcon.GetComponent<MWIconSprite>();

        GameObject iPack = Instantiate(m_attrsPrefab) as GameObject;
        iPack.transform.parent = this.transform;
        // The attribute list is parented to this panel, so ClearAllContent shows and hides it with
        // the other children.
        iPack.transform.localPosition = new Vector3(8,-165,-0.1f);
        m_itemBaseAttr = iPack.GetComponent<ItemBasePrefab>();
    }

    /// <summary>
    /// Shares one player data object between this panel and its attribute list.
    /// </summary>
    public void SetPPM(PlayerPropertyMain ppm)
    {
        m_ppm = ppm;
        m_itemBaseAttr.m_ppm = ppm;
    }
	// Use this for initialization
	protected override void Start ()
    {
        base.Start();
        StartCoroutine(DoRun());
	}
	
    IEnumerator DoRun()
    {
        yield return null;
    }

	
	// Update is called once per frame
	protected override void Update ()
    {
        base.Update();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void SetItemMess(ItemSlotInfo isi, bool isSelf)
    {
        // A null slot hides every child of the panel, including the attribute list.
        if(isi == null)
        {
            ClearAllContent(true);
            return;
        }
        if (isi.itemData.IsEquip())
        {
            // is equip
            ClearAllContent(false);
            m_nameT.Text = isi.itemData.m_name;
            EquipInfo ei;
            // As in ItemBasePrefab, an unknown equip index falls back to a level-0 EquipInfo for
            // the job and level-limit texts.
            if (m_ppm.m_equips.ContainsKey(isi.m_equipIndex))
            {
                ei = m_ppm.m_equips[isi.m_equipIndex];
            }
            else
            {
                ei = new EquipInfo(isi.itemData.m_equipID, 0);
            }
            m_jobT.Text = string.Format("{0}适合职业：{1}", GUIColors.C1, ei.m_data.Job);
            m_lvT.Text = string.Format("{0}需求等级：{1}级", GUIColors.C1, ei.m_data.m_levelLimit);

            m_icon.SetIcon(isi.itemData.m_icon);

            m_itemBaseAttr.SetItemBase(isi,isSelf);
        }
        else
        {
            // not equip
            ClearAllContent(false);
            // For non-equipment, the name and level texts are cleared and the item name is shown
            // in the job text instead.
            m_nameT.Text = string.Empty;
            m_lvT.Text = string.Empty;
            m_icon.SetIcon(isi.itemData.m_icon);
            m_jobT.Text = isi.itemData.m_name;

            m_itemBaseAttr.SetItemBase(isi, isSelf);
        }
    }

    /// <summary>
    /// When clear is true, hides every direct child; when false, shows each one with a -0.1 offset
    /// through MWGUITools.
    /// </summary>
    public void ClearAllContent(bool clear)
    {
        int count = transform.GetChildCount();
        for (int i = 0; i < count;++i )
        {
            if (clear)
            {
                MWGUITools.HideGameObject(transform.GetChild(i).gameObject);
            }
            else
            {
                MWGUITools.ShowGameObject(transform.GetChild(i).gameObject, -0.1f);
            }
        }
    }

    /// <summary>
    /// Reports whether the merge result of the item in bag slot mergeSlot is equipment; the slot
    /// must exist in m_bags.
    /// </summary>
    private bool GetMergeTypeIsEquip(int mergeSlot)
    {
        Dictionary<int, ItemSlotInfo> bag = m_ppm.m_bags;
        ItemSlotInfo isi = bag[mergeSlot];
        MergeItem mi = isi.itemData.m_mergeItem;
        int need = mi.m_mergeItemID;
        ItemData id = Globals.Instance.ItemTable.GetItem(need);

        if (id.IsEquip())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 获得某一个道具的全部合成需求在身上的位置
    /// </summary>
    /// <param name="mergeSlot"></param>
    /// <returns>[0]=1 表示在身上  0 表示在道具栏 [1] 表示位置</returns>
    private int[] GetMergeNeedEquipSlotAndPos(int mergeSlot)
    {
        Dictionary<int, ItemSlotInfo> bag = m_ppm.m_bags;
        Dictionary<int,EquipInfo> equips = m_ppm.m_equips;

        int equipSlot = -1;
        int needPos = -1;

        ItemSlotInfo isi = bag[mergeSlot];
        MergeItem mi = isi.itemData.m_mergeItem;
        List<NeedItem> needItems = mi.m_needItems;
        // Only the first required item is considered, and its equip id becomes the target.
        NeedItem needItem = needItems[0];
        ItemData id = Globals.Instance.ItemTable.GetItem(needItem.m_needID);
        int needId = id.m_equipID;
        // 现在得到了需要的源装备 id
        // 现在搜索身上装备位置，找到一个可以合成的装备
        int[] equipIndexs = m_ppm.m_equipSlots;
        // Worn slots holding -1 are empty; the first worn equip matching the target returns {1,
        // slot position}.
        for (int i = 0; i < equipIndexs.Length; ++i)
        {
            int equipIndex = equipIndexs[i];
            if (equipIndex != -1)
            {
                EquipInfo ei = equips[equipIndex];
                if (ei.m_data.m_id == needId)
                {
                    equipSlot = 1;
                    needPos = i;
                    return new int[] { equipSlot, needPos };
                }
            }
        }

        // 如果没有找到 那么继续寻找
        int maxLevel = -1;
        int pos = -1;

        Dictionary<int, ItemSlotInfo> partPacks = m_ppm.m_bags;
        foreach (KeyValuePair<int,ItemSlotInfo> pair in partPacks)
        {
            int packIndex = pair.Key;
            // Only bag keys 0 through 119 are searched.
            if (packIndex >= 0 && packIndex < 120)
            {
                ItemSlotInfo info = pair.Value;
                if (info.itemData.m_equipID == needId)
                {
                    int eqIndex = info.m_equipIndex;
                    // Keeps the highest-level match; strict comparison keeps the first found on
                    // ties, so levels 3, 5, 5 pick the first 5.
                    if (maxLevel < equips[pair.Value.m_equipIndex].m_level)
                    {
                        pos = packIndex;
                        maxLevel = equips[pair.Value.m_equipIndex].m_level;
                    }
                }
            }
        }

        if (maxLevel >= 0)
        {
            equipSlot = 0;
            needPos = pos;
            return new int[] { equipSlot, needPos };
        }

        Dictionary<int, ItemSlotInfo> allPacks = m_ppm.m_bags;
        foreach (KeyValuePair<int, ItemSlotInfo> pair in allPacks)
        {
            int packIndex = pair.Key;
            if (packIndex >= 1000 && packIndex < 1000)
            {
                ItemSlotInfo info = pair.Value;
                if (info.itemData.m_equipID == needId)
                {
                    int eqIndex = info.m_equipIndex;
                    if (maxLevel < equips[pair.Value.m_equipIndex].m_level)
                    {
                        pos = packIndex;
                        maxLevel = equips[pair.Value.m_equipIndex].m_level;
                    }
                }
            }
        }

        if (maxLevel >= 0)
        {
            equipSlot = 0;
            needPos = pos;
            return new int[] { equipSlot, needPos };
        }

        // {-1, -1} means no matching equip was found.
        return new int[] { -1, -1 };
    }
}
