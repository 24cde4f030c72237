/*
 * Represents one bag slot: an item id, a count and a slot number, with the item's config resolved
 * from ItemTable. For equipment, the count argument is stored as the equipment index and the count
 * becomes 1. A static helper checks slot ranges. GetClassifyType groups items by type and by
 * whether the slot is in the main bag or at 1000 and above.
 */
using UnityEngine;
using ixtador;

public class ItemSlotInfo
{
    //统一为0~120
    public const int BAGSLOT_START = 0;
    public const int BAGSLOT_MAX = 120;
    /// <summary>
    /// Half of the 120 main slots, i.e. 60.
    /// </summary>
    public const int BAGSLOT_FREE = BAGSLOT_MAX / 2;
 
    public const int EXTRA_BAGSLOT_START = 1000;
    public const int EXTRA_BAGSLOT_MAX = 0;
    public const int EXTRA_BAGSLOT_FREE = 0;

    public const int WAIT_ALL_BAG = -20;

	
	private ItemData m_data =null;
	private int m_count;
    private int m_slot;
    private int m_id;

    /// <summary>
    /// Holds the count argument when the item is equipment.
    /// </summary>
    public int m_equipIndex;

	public ItemSlotInfo(int itemID, int count, int slot)
    {
        InnerSetData(itemID, count);
        m_slot = slot;
    }

    private void InnerSetData(int itemID, int count)
    {
        m_data = Globals.Instance.ItemTable.GetItem(itemID);
        m_count = count;
        m_id = itemID;

        // For equipment, the incoming count is kept as the equipment index and the count is fixed
        // at 1.
        if (m_data.IsEquip())
        {
            m_equipIndex = count;
            m_count = 1;
        }
    }
	
    public void SetData(int itemID, int count, int slot)
    {
        // Re-resolves the item only when the id changes. The equipment rule is applied again below
        // either way, because the count is overwritten.
        if(m_data.m_id != itemID)
        {
            InnerSetData(itemID, count);
        }
        
        m_count = count;
        m_slot = slot;

        if (m_data.IsEquip())
        {
            m_equipIndex = count;
            m_count = 1;
        }
    }
    
    public ItemData itemData { get { return m_data; } }
    public int count { get { return m_count; } }
    public int slot { get { return m_slot; } }
    public int id { get { return m_id; } }

    public static bool IsValidSlot(int slot)
    {
        // The main bag accepts slots 0 to 119, since BAGSLOT_MAX is exclusive.
        if (slot >= BAGSLOT_START && slot < BAGSLOT_MAX) { return true; }
        if (slot >= EXTRA_BAGSLOT_START && slot < EXTRA_BAGSLOT_START) { return true; }
        return false;
    }

    public int GetClassifyType()
    {
        // Categories 0 to 3 are for main-bag slots and 4 to 7 for slots from 1000 up, in the same
        // order: special, material, consumable, other. Example: a material in slot 1005 gives 5.
        switch (m_data.m_itemType)
        {
            case Enums.ItemType.ItemType_Special:
            case Enums.ItemType.ItemType_Specail1:
            case Enums.ItemType.ItemType_Specail3:
                return m_slot >= EXTRA_BAGSLOT_START ? 4 : 0;
            case Enums.ItemType.ItemType_Material:
                return m_slot >= EXTRA_BAGSLOT_START ? 5 : 1;
            case Enums.ItemType.ItemType_Consum:
                return m_slot >= EXTRA_BAGSLOT_START ? 6 : 2;
            default:
                return m_slot >= EXTRA_BAGSLOT_START ? 7 : 3;
        }
        
    }
}
