// Stand-in for the game's servers: the items jobs: the bag, equipment and strengthening, the shops, VIP and top-up,
// activation codes.
using System;
using System.Collections.Generic;
using System.Linq;
using ixtador;

public partial class Character
{
    public Dictionary<int, Item> Bag = new Dictionary<int, Item>();     // bag slot -> item (an equipment's itemNum is its index in Equips)
    public int BagNum = ItemSlotInfo.BAGSLOT_FREE;                      // bag slots open
    public Dictionary<int, ixtador.EquipData> Equips = new Dictionary<int, ixtador.EquipData>();    // index -> equipment and its strengthen level
    public int[] EquipSlots = { -1, -1, -1, -1, -1, -1 };               // EquipType slot -> index worn
    public int NextEquipIndex = 1;
    public int EnhanceCoolEnd;                                          // when the strengthen cooldown ends (unix seconds)
    public bool EnhanceLocked;                                          // it ran past its limit: no strengthening until it ends
    public List<Item> BuyBack = new List<Item>();                       // sold, to buy back (an equipment keeps its index)
    public List<SecretItem> SecretShop = new List<SecretItem>();
    public int SecretShopStocked;                                       // when the secret shop was last stocked
    public int VipPoint;                                                // gold topped up
}

public partial class World
{
    // Activation codes: each gives its rewards once. The world starts with those of server.json (Tickets), if any.
    public Dictionary<string, List<Reward>> Tickets = new Dictionary<string, List<Reward>>();
    public HashSet<string> UsedTickets = new HashSet<string>();
    public List<SecretBuyData> SecretBuys = new List<SecretBuyData>();  // the latest secret shop purchases, newest first
    public List<DiscountTime> DiscountTimes = new List<DiscountTime>(); // when discounts are held
    public S2C_DiscountStateInfo Discount;                              // the discount announced, if any (DiscountTool server types)
    public Dictionary<int, int> ShownEquips = new Dictionary<int, int>();   // equipment index shown in chat -> its owner's uid, the latest

    // The percent paid now for a kind of spending (100 without a discount).
    public int DiscountPercent(int serverType, int now)
    {
        if (Discount == null || !Discount.types.Contains(serverType) || now < Discount.startTime || now >= Discount.startTime + Discount.duration) return 100;
        return Discount.percent;
    }
}

public partial class GameServer
{
    // Errors (FailTipConfig ids).
    public const int ITEM_NO_MONEY = 1;
    public const int ITEM_NO_RMB = 2;
    public const int ITEM_BAG_FULL = 3;
    public const int ITEM_LOW_LEVEL = 4;
    public const int ITEM_NOT_FOUND = -6001;
    public const int ITEM_CANNOT_USE = -6002;
    public const int ITEM_NO_MATERIAL = -6003;
    public const int ITEM_COOLING = -6004;
    public const int ITEM_CANNOT_EQUIP = -6005;
    public const int ITEM_NOT_SOLD = -6006;
    public const int TICKET_UNKNOWN = -6007;
    public const int TICKET_USED = -6008;
    public const int SECRET_BOUGHT = -6009;
    public const int SHOWN_EQUIP_GONE = -3500;

    const int ENHANCE_COOL_LIMIT = 1200;        // a cooldown past this locks strengthening (UI_Tab_Strengthen's bar)
    const int ENHANCE_COOL_LOCKED = 100000;     // added to a locked cooldown's time (NetReceiver.SelfEquipList)
    const int SECRET_SHOP_ITEMS = 6;
    const int SECRET_SHOP_HOURS = 6;
    const int SECRET_BUYS_SHOWN = 10;
    const int DISCOUNT_ENHANCE = 2;

    static readonly Random ms_itemRandom = new Random();

    // The game's tables, read from the table files the game ships.
    static class ItemTables
    {
        public static List<T> Rows<T>(string file) { return Tables.Rows<T>(file); }

        public static ItemConfig Item(int id) { return Rows<ItemConfig>("ItemConfig.protodata").FirstOrDefault(r => r.id == id); }
        public static EquipConfig Equip(int id) { return Rows<EquipConfig>("EquipConfig.protodata").FirstOrDefault(r => r.id == id); }
        public static ItemConfig ItemOfEquip(int equipID) { return Rows<ItemConfig>("ItemConfig.protodata").FirstOrDefault(r => r.itemType == Enums.ItemType.EQUIP && r.equipID == equipID); }
        public static bool IsDrug(int id) { return Rows<drugConfig>("DrugConfig.protodata").Any(r => r.id == id); }
        public static PayConfig Pay { get { return Rows<PayConfig>("PayConfig.protodata")[0]; } }

        // The items a shop of a town sells (ShopTable's rows: itemID1..itemID26).
        public static List<int> ShopItems(int townID, int shopType)
        {
            List<int> ids = new List<int>();
            foreach (ShopConfig row in Rows<ShopConfig>("ShopConfig.protodata").Where(r => r.townId == townID && (int)r.shopType == shopType))
                for (int i = 1; i <= 26; i++)
                {
                    int id = (int)typeof(ShopConfig).GetProperty("itemID" + i).GetValue(row);
                    if (id > 0) ids.Add(id);
                }
            return ids;
        }

        public static int VipLevel(int point)
        {
            return Rows<VIPUpgradeConfig>("VIPUpgradeConfig.protodata").Where(r => r.rmb <= point).Select(r => r.level).DefaultIfEmpty(0).Max();
        }
    }

    void RegisterItems()
    {
        OnEnterGame(s =>
        {
            SendEquips(s, true);
            SendBag(s);
            SendVip(s, true, 0);
            s.Send(Packet.PacketTypeS2C.GS2C_VIP_FIX_INFO, VipFixInfo());
            s.Send(Packet.PacketTypeS2C.GS2C_DISCOUNT_FIX_INFO, new S2C_DiscountFixInfo { infos = World.DiscountTimes });
            if (World.Discount != null) s.Send(Packet.PacketTypeS2C.GS2C_DISCOUNT_STATE, World.Discount);
        });
        On<C2S_SwapItem>(Packet.PacketTypeC2S.C2GS_SWAP_ITEM, SwapItem);
        On<C2S_DropItem>(Packet.PacketTypeC2S.C2GS_DROP_ITEM, DropItem);
        On<C2S_UseItem>(Packet.PacketTypeC2S.C2GS_USE_ITEM, UseItem);
        On<C2S_ExtendBag>(Packet.PacketTypeC2S.C2GS_EXTEND_BAG, ExtendBag);
        On<C2S_MergeItem>(Packet.PacketTypeC2S.C2GS_MERGE_ITEM, MergeItem);
        On<C2S_ShowItem>(Packet.PacketTypeC2S.C2GS_SHOW_ITEM, ShowItem);
        On<C2S_GetShowEquip>(Packet.PacketTypeC2S.C2GS_GET_SHOW_EQUIP_DETAIL, GetShowEquipDetail);
        On<C2S_ChangeEquip>(Packet.PacketTypeC2S.C2GS_CHANGE_EQUIP, ChangeEquip);
        On<C2S_EnhanceEquip>(Packet.PacketTypeC2S.C2GS_ENHANCE_EQUIP, EnhanceEquip);
        On<C2S_ClearEnhanceCoolDown>(Packet.PacketTypeC2S.C2GS_CLEAR_EQUIP_COOLDOWN, ClearEquipCoolDown);
        On<C2S_ShopBuy>(Packet.PacketTypeC2S.C2GS_SHOP_BUY, ShopBuy);
        On<C2S_ShopSell>(Packet.PacketTypeC2S.C2GS_SHOP_SELL, ShopSell);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_BUYBACK_DATA, (s, m) => SendBuyBack(s));
        On<C2S_ShopBuyBack>(Packet.PacketTypeC2S.C2GS_SHOP_BUYBACK, ShopBuyBack);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_GET_SECRET_SHOPDATA, (s, m) => SendSecretShop(s));
        On<C2S_SecretShopBuy>(Packet.PacketTypeC2S.C2GS_SECRET_SHOP_BUY, SecretShopBuy);
        On<C2S_BlankInfo>(Packet.PacketTypeC2S.C2GS_SECRET_SHOP_REFRESH, SecretShopRefresh);
        On<C2S_ExchangeTicket>(Packet.PacketTypeC2S.C2GS_EXCHANGE_TICKET, ExchangeTicket);
    }


    // What taking a drug does to the character (the training jobs keep the drugs taken).
    partial void TakeDrug(Session s, int drugID, int num);

    // ---- the bag

    static Item BagSlot(Character c, int slot)
    {
        Item item;
        return c.Bag.TryGetValue(slot, out item) ? item : new Item { itemID = 0, itemNum = 0, pos = slot };
    }

    static Item SetSlot(Character c, int slot, int itemID, int num)
    {
        if (num > 0) c.Bag[slot] = new Item { itemID = itemID, itemNum = num, pos = slot };
        else c.Bag.Remove(slot);
        return BagSlot(c, slot);
    }

    static int FreeSlot(Character c)
    {
        for (int i = 0; i < c.BagNum; i++) if (!c.Bag.ContainsKey(i)) return i;
        return -1;
    }

    static bool IsEquip(int itemID)
    {
        ItemConfig row = ItemTables.Item(itemID);
        return row != null && row.itemType == Enums.ItemType.EQUIP;
    }

    // Puts count of an item in the bag: on stacks of it first, then in free slots; an equipment gets its index
    // (a new one at strengthen level 1 unless given). The slots changed; null when the bag has no room (then nothing changed).
    public static List<Item> GiveItem(Character c, int itemID, int count, int equipIndex = -1)
    {
        ItemConfig row = ItemTables.Item(itemID);
        List<Item> changed = new List<Item>();
        if (row == null) return null;
        if (row.itemType == Enums.ItemType.EQUIP)
        {
            if (c.BagNum - c.Bag.Count(kv => kv.Key < c.BagNum) < count) return null;
            for (int i = 0; i < count; i++)
            {
                int index = equipIndex;
                if (index < 0)
                {
                    index = c.NextEquipIndex++;
                    c.Equips[index] = new ixtador.EquipData { index = index, equipID = row.equipID, equipLv = 1 };
                }
                changed.Add(SetSlot(c, FreeSlot(c), itemID, index));
            }
            return changed;
        }
        int max = Math.Max(1, row.maxCount);
        int room = c.Bag.Values.Where(i => i.itemID == itemID && i.pos < c.BagNum).Sum(i => max - Math.Min(max, i.itemNum));
        room += max * (c.BagNum - c.Bag.Count(kv => kv.Key < c.BagNum));
        if (room < count) return null;
        foreach (Item stack in c.Bag.Values.Where(i => i.itemID == itemID && i.itemNum < max && i.pos < c.BagNum).OrderBy(i => i.pos).ToList())
        {
            int n = Math.Min(count, max - stack.itemNum);
            changed.Add(SetSlot(c, stack.pos, itemID, stack.itemNum + n));
            count -= n;
        }
        while (count > 0)
        {
            int n = Math.Min(count, max);
            changed.Add(SetSlot(c, FreeSlot(c), itemID, n));
            count -= n;
        }
        return changed;
    }

    // Items a job hands out: into the bag (nothing when it has no room), and the bag's change to the character's client if online.
    void Grant(Character c, int itemID, int count)
    {
        List<Item> given = GiveItem(c, itemID, count);
        Session s = SessionOf(c);
        if (given != null && s != null) SendBought(s, given);
    }

    // Takes count of an item from the bag, from the first slots that hold it. The slots changed.
    static List<Item> TakeItem(Character c, int itemID, int count)
    {
        List<Item> changed = new List<Item>();
        foreach (Item stack in c.Bag.Values.Where(i => i.itemID == itemID).OrderBy(i => i.pos).ToList())
        {
            if (count <= 0) break;
            int n = IsEquip(itemID) ? 1 : Math.Min(count, stack.itemNum);
            if (IsEquip(itemID)) c.Equips.Remove(stack.itemNum);
            changed.Add(SetSlot(c, stack.pos, itemID, IsEquip(itemID) ? 0 : stack.itemNum - n));
            count -= n;
        }
        return changed;
    }

    static int CountOf(Character c, int itemID)
    {
        return c.Bag.Values.Where(i => i.itemID == itemID).Sum(i => IsEquip(itemID) ? 1 : i.itemNum);
    }

    void SendBag(Session s)
    {
        Character c = s.Character;
        Bag bag = new Bag { uid = c.Uid, bagNum = c.BagNum, storageNum = ItemSlotInfo.EXTRA_BAGSLOT_START + ItemSlotInfo.EXTRA_BAGSLOT_MAX };
        bag.items.AddRange(c.Bag.Values.OrderBy(i => i.pos));
        s.Send(Packet.PacketTypeS2C.GS2C_GET_BAG_INFO, new S2C_BagInfo { bag = bag });
    }

    static void SendBagReturn(Session s, int result, IEnumerable<Item> changed)
    {
        S2C_BagReturn ret = new S2C_BagReturn { result = result };
        if (changed != null) ret.items.AddRange(changed);
        s.Send(Packet.PacketTypeS2C.GS2C_BAG_RETURN, ret);
    }

    static bool IsBagSlot(Character c, int slot)
    {
        return slot >= 0 && slot < c.BagNum;
    }

    void SwapItem(Session s, C2S_SwapItem m)
    {
        Character c = s.Character;
        if (!IsBagSlot(c, m.pos1) || !IsBagSlot(c, m.pos2) || !c.Bag.ContainsKey(m.pos1))
        {
            SendBagReturn(s, ITEM_NOT_FOUND, null);
            return;
        }
        Item a = BagSlot(c, m.pos1), b = BagSlot(c, m.pos2);
        SendBagReturn(s, 0, new[] { SetSlot(c, m.pos1, b.itemID, b.itemNum), SetSlot(c, m.pos2, a.itemID, a.itemNum) });
    }

    void DropItem(Session s, C2S_DropItem m)
    {
        Character c = s.Character;
        if (!c.Bag.ContainsKey(m.pos))
        {
            SendBagReturn(s, ITEM_NOT_FOUND, null);
            return;
        }
        Item item = c.Bag[m.pos];
        if (IsEquip(item.itemID)) c.Equips.Remove(item.itemNum);
        SendBagReturn(s, 0, new[] { SetSlot(c, m.pos, item.itemID, 0) });
    }

    // Items used from the bag: drugs (DrugConfig rows) and treasure boxes (TreasureConfig rows).
    void UseItem(Session s, C2S_UseItem m)
    {
        Character c = s.Character;
        Item item = BagSlot(c, m.pos);
        int num = Math.Max(1, m.num);
        if (item.itemNum < num || IsEquip(item.itemID))
        {
            SendBagReturn(s, ITEM_NOT_FOUND, null);
            return;
        }
        TreasureConfig box = ItemTables.Rows<TreasureConfig>("TreasureConfig.protodata").FirstOrDefault(r => r.id == item.itemID);
        if (box != null)
        {
            OpenTreasure(s, item, box);
            return;
        }
        if (!ItemTables.IsDrug(item.itemID))
        {
            SendBagReturn(s, ITEM_CANNOT_USE, null);
            return;
        }
        int itemID = item.itemID;
        SendBagReturn(s, 0, new[] { SetSlot(c, m.pos, itemID, item.itemNum - num) });
        TakeDrug(s, itemID, num);
        s.Send(Packet.PacketTypeS2C.GS2C_USE_ITEM_RETURN, new S2C_UseItemReturn { itemID = itemID, itemCount = num });
    }

    // A treasure box opened: its silver, honor and fame, and one of its items at random ("随机获得以下物品之一"), into the bag.
    void OpenTreasure(Session s, Item item, TreasureConfig box)
    {
        Character c = s.Character;
        int[] ids = new[] { box.itemID1, box.itemID2, box.itemID3, box.itemID4, box.itemID5, box.itemID6, box.itemID7 }.Where(i => i > 0).ToArray();
        List<Item> changed = new List<Item> { SetSlot(c, item.pos, item.itemID, item.itemNum - 1) };
        List<Item> given = ids.Length == 0 ? new List<Item>() : GiveItem(c, ids[ms_itemRandom.Next(ids.Length)], 1);
        if (given == null)
        {
            SetSlot(c, item.pos, item.itemID, item.itemNum);
            SendBagReturn(s, ITEM_BAG_FULL, null);
            return;
        }
        c.Money += box.money;
        c.Honor += box.honor;
        c.Fame += box.fame;
        changed.AddRange(given);
        SendBagReturn(s, 0, changed);
        SendWallet(s);
        s.Send(Packet.PacketTypeS2C.GS2C_USE_ITEM_RETURN, new S2C_UseItemReturn { itemID = item.itemID, itemCount = 1 });
    }

    // Opens the bag slots up to extendPos; slot i costs (i - 59) * 2 gold (PayTable.GetExtendBagCost).
    void ExtendBag(Session s, C2S_ExtendBag m)
    {
        Character c = s.Character;
        if (m.extendPos < c.BagNum || m.extendPos >= ItemSlotInfo.BAGSLOT_MAX)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_EXTEND_BAG_RETURN, new S2C_ExtendBagReturn { result = ITEM_NOT_FOUND, bagExtendNum = c.BagNum });
            return;
        }
        int cost = 0;
        for (int i = c.BagNum; i <= m.extendPos; i++) cost += (i - ItemSlotInfo.BAGSLOT_FREE + 1) * 2;
        if (c.Pay(0, cost) != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_EXTEND_BAG_RETURN, new S2C_ExtendBagReturn { result = ITEM_NO_RMB, bagExtendNum = c.BagNum });
            return;
        }
        c.BagNum = m.extendPos + 1;
        SendWallet(s);
        s.Send(Packet.PacketTypeS2C.GS2C_EXTEND_BAG_RETURN, new S2C_ExtendBagReturn
        {
            result = 0,
            bagExtendNum = c.BagNum,
            storageExtendNum = ItemSlotInfo.EXTRA_BAGSLOT_START + ItemSlotInfo.EXTRA_BAGSLOT_MAX,
        });
    }

    // The item at pos is a recipe (ItemConfig mergeItem, mergeID/mergeCnt 1..6): it and its materials make the
    // merged item. When the first material is an equipment, that one (worn when inEquip, else in the bag at slot)
    // becomes the merged equipment, keeping its strengthen level.
    void MergeItem(Session s, C2S_MergeItem m)
    {
        Character c = s.Character;
        Item recipe = BagSlot(c, m.pos);
        ItemConfig row = ItemTables.Item(recipe.itemID);
        if (recipe.itemNum <= 0 || row == null || row.mergeItem <= 0)
        {
            SendBagReturn(s, ITEM_NOT_FOUND, null);
            return;
        }
        List<KeyValuePair<int, int>> needs = new List<KeyValuePair<int, int>>();
        int[] ids = { row.mergeID1, row.mergeID2, row.mergeID3, row.mergeID4, row.mergeID5, row.mergeID6 };
        int[] cnts = { row.mergeCnt1, row.mergeCnt2, row.mergeCnt3, row.mergeCnt4, row.mergeCnt5, row.mergeCnt6 };
        for (int i = 0; i < ids.Length; i++) if (ids[i] > 0 && cnts[i] > 0) needs.Add(new KeyValuePair<int, int>(ids[i], cnts[i]));
        ItemConfig target = ItemTables.Item(row.mergeItem);
        bool equip = needs.Count > 0 && IsEquip(needs[0].Key) && target != null && target.itemType == Enums.ItemType.EQUIP;
        int equipIndex = -1;
        if (equip)
        {
            int equipID = ItemTables.Item(needs[0].Key).equipID;
            if (m.inEquip && m.slot >= 0 && m.slot < c.EquipSlots.Length) equipIndex = c.EquipSlots[m.slot];
            else if (!m.inEquip && BagSlot(c, m.slot).itemID == needs[0].Key) equipIndex = BagSlot(c, m.slot).itemNum;
            if (equipIndex < 0 || !c.Equips.ContainsKey(equipIndex) || c.Equips[equipIndex].equipID != equipID)
            {
                SendBagReturn(s, ITEM_NO_MATERIAL, null);
                return;
            }
            needs.RemoveAt(0);
        }
        if (target == null || needs.Any(n => CountOf(c, n.Key) < n.Value + (n.Key == recipe.itemID ? 1 : 0)))
        {
            SendBagReturn(s, ITEM_NO_MATERIAL, null);
            return;
        }
        Dictionary<int, Item> changed = new Dictionary<int, Item>();
        foreach (Item i in TakeItem(c, recipe.itemID, 1)) changed[i.pos] = i;
        foreach (KeyValuePair<int, int> n in needs)
            foreach (Item i in TakeItem(c, n.Key, n.Value)) changed[i.pos] = i;
        if (equip)
        {
            c.Equips[equipIndex].equipID = target.equipID;
            if (!m.inEquip) changed[m.slot] = SetSlot(c, m.slot, target.id, equipIndex);
        }
        else
        {
            List<Item> given = GiveItem(c, target.id, 1);
            if (given == null)
            {
                SendBagReturn(s, ITEM_BAG_FULL, changed.Values);
                return;
            }
            foreach (Item i in given) changed[i.pos] = i;
        }
        SendBagReturn(s, 0, changed.Values);
        if (equip) SendEquips(s, false);
    }

    // Shows an item of the bag (or one worn) to everyone in the world chat.
    void ShowItem(Session s, C2S_ShowItem m)
    {
        Character c = s.Character;
        int itemID, index = -1;
        if (m.inEquip)
        {
            index = m.slot >= 0 && m.slot < c.EquipSlots.Length ? c.EquipSlots[m.slot] : -1;
            if (index < 0 || !c.Equips.ContainsKey(index)) return;
            itemID = ItemTables.ItemOfEquip(c.Equips[index].equipID).id;
        }
        else
        {
            Item item = BagSlot(c, m.slot);
            if (item.itemNum <= 0) return;
            itemID = item.itemID;
            if (IsEquip(itemID)) index = item.itemNum;
        }
        S2C_ShowItem show = new S2C_ShowItem { fromUid = c.Uid, fromUserName = c.Name, itemID = itemID, bEquip = index >= 0, equipIndex = index };
        if (index >= 0) World.ShownEquips[index] = c.Uid;
        List<Session> all;
        lock (m_sessions) all = m_sessions.Where(o => o.Character != null).ToList();
        foreach (Session o in all) o.Send(Packet.PacketTypeS2C.GS2C_SHOW_ITEM_INFO, show);
    }

    // The detail of an equipment shown in chat, as its owner has it now: level, strengthening, stones and signs.
    void GetShowEquipDetail(Session s, C2S_GetShowEquip m)
    {
        int uid;
        Character o = World.ShownEquips.TryGetValue(m.equipIndex, out uid) ? World.FindCharacter(uid) : null;
        ixtador.EquipData e;
        if (o == null || !o.Equips.TryGetValue(m.equipIndex, out e))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = SHOWN_EQUIP_GONE });
            return;
        }
        S2C_ShowEquipDetail detail = new S2C_ShowEquipDetail { playerLevel = o.Level, equipIndex = e.index, itemID = ItemTables.ItemOfEquip(e.equipID).id, equipLevel = e.equipLv };
        Dictionary<int, int> stones;
        if (o.StoneEquips.TryGetValue(e.index, out stones))
            foreach (KeyValuePair<int, int> b in stones)
            {
                detail.stones.Add(o.Stones[b.Value]);
                detail.stoneEquips.Add(new StoneEquipInfo { equipIndex = e.index, slot = b.Key, stoneIndex = b.Value });
            }
        if (o.Signs.ContainsKey(e.index)) detail.sinfos.Add(o.Signs[e.index]);
        s.Send(Packet.PacketTypeS2C.GS2C_SHOW_EQUIP_DETAIL, detail);
    }

    // ---- equipment and strengthening

    // The equipment and what is worn; the strengthen cooldown (seconds left, + ENHANCE_COOL_LOCKED when locked).
    void SendEquips(Session s, bool login)
    {
        Character c = s.Character;
        S2C_EquipList list = new S2C_EquipList { bLogin = login };
        list.equips.AddRange(c.Equips.Values.OrderBy(e => e.index));
        for (int i = 0; i < c.EquipSlots.Length; i++) list.equipSlots.Add(new EquipSlot { slot = i, index = c.EquipSlots[i] });
        list.enhanceTime.Add(EnhanceCoolTime(c));
        s.Send(Packet.PacketTypeS2C.GS2C_EQUIP_INFO, list);
    }

    int EnhanceCoolTime(Character c)
    {
        int left = Math.Max(0, c.EnhanceCoolEnd - Now());
        if (left == 0) c.EnhanceLocked = false;
        return left + (c.EnhanceLocked ? ENHANCE_COOL_LOCKED : 0);
    }

    // Puts on the equipment in bag slot bagSlot at equipSlot (what was worn there takes its place in the bag), or
    // takes off what is worn at equipSlot into a free bag slot.
    void ChangeEquip(Session s, C2S_ChangeEquip m)
    {
        Character c = s.Character;
        if (m.equipSlot < 0 || m.equipSlot >= c.EquipSlots.Length)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_CHANGE_EQUIP_RETURN, new S2C_EquipSlotReturn { result = ITEM_CANNOT_EQUIP });
            return;
        }
        int old = c.EquipSlots[m.equipSlot];
        Item changed;
        if (m.putOn)
        {
            Item item = BagSlot(c, m.bagSlot);
            ixtador.EquipData e;
            EquipConfig row = item.itemNum > 0 && IsEquip(item.itemID) && c.Equips.TryGetValue(item.itemNum, out e) ? ItemTables.Equip(e.equipID) : null;
            if (row == null || row.equipType != m.equipSlot || (row.job != c.Job && row.job != ALL_JOBS))
            {
                s.Send(Packet.PacketTypeS2C.GS2C_CHANGE_EQUIP_RETURN, new S2C_EquipSlotReturn { result = ITEM_CANNOT_EQUIP });
                return;
            }
            if (row.levelLimit > c.Level)
            {
                s.Send(Packet.PacketTypeS2C.GS2C_CHANGE_EQUIP_RETURN, new S2C_EquipSlotReturn { result = ITEM_LOW_LEVEL });
                return;
            }
            c.EquipSlots[m.equipSlot] = item.itemNum;
            changed = old >= 0 ? SetSlot(c, m.bagSlot, ItemTables.ItemOfEquip(c.Equips[old].equipID).id, old) : SetSlot(c, m.bagSlot, item.itemID, 0);
        }
        else
        {
            int free = FreeSlot(c);
            if (old < 0 || free < 0)
            {
                s.Send(Packet.PacketTypeS2C.GS2C_CHANGE_EQUIP_RETURN, new S2C_EquipSlotReturn { result = old < 0 ? ITEM_NOT_FOUND : ITEM_BAG_FULL });
                return;
            }
            c.EquipSlots[m.equipSlot] = -1;
            changed = SetSlot(c, free, ItemTables.ItemOfEquip(c.Equips[old].equipID).id, old);
        }
        S2C_EquipSlotReturn ret = new S2C_EquipSlotReturn { result = 0 };
        ret.equipSlots.Add(new EquipSlot { slot = m.equipSlot, index = c.EquipSlots[m.equipSlot] });
        s.Send(Packet.PacketTypeS2C.GS2C_CHANGE_EQUIP_RETURN, ret);
        SendBagReturn(s, 0, new[] { changed });
    }

    const int ALL_JOBS = 999;
    static readonly float[] ms_enhanceK1 = { 2.5f, 1.5f, 1.25f, 1f, 1f, 1.5f };     // EquipInfo.ENHANCE_K1_LIST

    // Strengthens an equipment one level: level^2 * qiangHuaA * k1 silver (EquipInfo.GetNextLevelMoney), at most
    // to the character's level; each adds 6 * (new level + 39) seconds of cooldown, which past ENHANCE_COOL_LIMIT
    // locks strengthening until it ends. bIgnoreCooldown pays gold (PayConfig ignoreEquipCooldownCost) to add none.
    void EnhanceEquip(Session s, C2S_EnhanceEquip m)
    {
        Character c = s.Character;
        ixtador.EquipData e;
        if (!c.Equips.TryGetValue(m.index, out e))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_ENHANCE_EQUIP_RETURN, new S2C_EnhanceEquipReturn { result = ITEM_NOT_FOUND, index = m.index, coolID = -1 });
            return;
        }
        EquipConfig row = ItemTables.Equip(e.equipID);
        int cost = (int)(e.equipLv * e.equipLv * row.qiangHuaA * ms_enhanceK1[row.equipType]);
        cost = Discounted(cost, World.DiscountPercent(DISCOUNT_ENHANCE, Now()));
        int rmb = m.bIgnoreCooldown ? ItemTables.Pay.ignoreEquipCooldownCost : 0;
        int result = 0;
        if (e.equipLv >= c.Level) result = ITEM_LOW_LEVEL;
        else if (c.EnhanceLocked && EnhanceCoolTime(c) > ENHANCE_COOL_LOCKED && !m.bIgnoreCooldown) result = ITEM_COOLING;
        else result = c.Pay(cost, rmb);
        if (result != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_ENHANCE_EQUIP_RETURN, new S2C_EnhanceEquipReturn { result = result, index = m.index, level = e.equipLv, coolID = -1 });
            return;
        }
        e.equipLv++;
        if (!m.bIgnoreCooldown)
        {
            int now = Now();
            c.EnhanceCoolEnd = Math.Max(now, c.EnhanceCoolEnd) + 6 * (e.equipLv + 39);
            c.EnhanceLocked = c.EnhanceCoolEnd - now > ENHANCE_COOL_LIMIT;
        }
        SendWallet(s);
        s.Send(Packet.PacketTypeS2C.GS2C_ENHANCE_EQUIP_RETURN, new S2C_EnhanceEquipReturn { result = 0, index = m.index, level = e.equipLv, coolID = 0, coolTime = EnhanceCoolTime(c) });
    }

    static int Discounted(int cost, int percent)
    {
        return percent >= 100 ? cost : Math.Max(1, cost * percent / 100);
    }

    // Ends the strengthen cooldown for gold: clearEquipCooldownCostPerMinute a started minute (PayTable.GetClearEquipCooldownCost).
    void ClearEquipCoolDown(Session s, C2S_ClearEnhanceCoolDown m)
    {
        Character c = s.Character;
        int left = Math.Max(0, c.EnhanceCoolEnd - Now());
        int cost = Discounted(ItemTables.Pay.clearEquipCooldownCostPerMinute * (left / 60 + 1), World.DiscountPercent(DISCOUNT_ENHANCE, Now()));
        int result = m.enhanceID != 0 || left == 0 ? ITEM_NOT_FOUND : c.Pay(0, cost);
        if (result == 0)
        {
            c.EnhanceCoolEnd = 0;
            c.EnhanceLocked = false;
            SendWallet(s);
        }
        s.Send(Packet.PacketTypeS2C.GS2C_ENHANCE_COOLDOWN_RETURN, new S2C_EnhanceCoolDownReturn { result = result, enhaceID = m.enhanceID });
        if (result == 0) SendEquips(s, false);
    }

    // ---- shops

    void ShopBuy(Session s, C2S_ShopBuy m)
    {
        Character c = s.Character;
        ItemConfig row = ItemTables.Item(m.itemID);
        int err = row == null || !ItemTables.ShopItems(m.townID, m.npcType).Contains(m.itemID) ? ITEM_NOT_SOLD : 0;
        if (err == 0 && GiveItem(BagCopy(c), m.itemID, 1) == null) err = ITEM_BAG_FULL;
        if (err == 0) err = c.Pay(row.buyPrice, row.buyRmb);
        if (err == 0) SendWallet(s);
        if (err == 0) SendBought(s, GiveItem(c, m.itemID, 1));
        s.Send(Packet.PacketTypeS2C.GS2C_SHOP_RETURN, new S2C_ShopReturn { errCode = err });
    }

    // A bag to try a gift on without changing the character's.
    static Character BagCopy(Character c)
    {
        return new Character { Bag = c.Bag.ToDictionary(kv => kv.Key, kv => new Item { itemID = kv.Value.itemID, itemNum = kv.Value.itemNum, pos = kv.Value.pos }), BagNum = c.BagNum, NextEquipIndex = c.NextEquipIndex };
    }

    // The bag slots an item came into, and the new equipment among them.
    void SendBought(Session s, List<Item> changed)
    {
        if (changed.Any(i => IsEquip(i.itemID))) SendEquips(s, false);
        SendBagReturn(s, 0, changed);
    }

    // Sells what is in a bag slot for its sellPrice a piece; it can be bought back at that price.
    void ShopSell(Session s, C2S_ShopSell m)
    {
        Character c = s.Character;
        Item item = BagSlot(c, m.bagSlot);
        if (item.itemNum <= 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_SHOP_RETURN, new S2C_ShopReturn { errCode = ITEM_NOT_FOUND });
            return;
        }
        int count = IsEquip(item.itemID) ? 1 : item.itemNum;
        c.Money += ItemTables.Item(item.itemID).sellPrice * count;
        c.BuyBack.Add(new Item { itemID = item.itemID, itemNum = item.itemNum, pos = c.BuyBack.Count });
        SendWallet(s);
        SendBagReturn(s, 0, new[] { SetSlot(c, m.bagSlot, item.itemID, 0) });
        s.Send(Packet.PacketTypeS2C.GS2C_SHOP_RETURN, new S2C_ShopReturn { errCode = 0 });
    }

    void SendBuyBack(Session s)
    {
        Character c = s.Character;
        for (int i = 0; i < c.BuyBack.Count; i++) c.BuyBack[i].pos = i;
        S2C_BuyBackInfo info = new S2C_BuyBackInfo();
        info.items.AddRange(c.BuyBack);
        s.Send(Packet.PacketTypeS2C.GS2C_BUY_BACK_INFO, info);
    }

    void ShopBuyBack(Session s, C2S_ShopBuyBack m)
    {
        Character c = s.Character;
        int err = m.index < 0 || m.index >= c.BuyBack.Count ? ITEM_NOT_FOUND : 0;
        Item item = err == 0 ? c.BuyBack[m.index] : null;
        bool equip = item != null && IsEquip(item.itemID);
        int count = item == null ? 0 : equip ? 1 : item.itemNum;
        int price = item == null ? 0 : ItemTables.Item(item.itemID).sellPrice * count;
        if (err == 0 && GiveItem(BagCopy(c), item.itemID, count, equip ? item.itemNum : -1) == null) err = ITEM_BAG_FULL;
        if (err == 0) err = c.Pay(price, 0);
        if (err == 0)
        {
            c.BuyBack.RemoveAt(m.index);
            SendWallet(s);
            SendBagReturn(s, 0, GiveItem(c, item.itemID, count, equip ? item.itemNum : -1));
        }
        s.Send(Packet.PacketTypeS2C.GS2C_SHOP_RETURN, new S2C_ShopReturn { errCode = err });
    }

    // ---- the secret shop: six items of those sold for silver, a full stack each, restocked every six hours

    void StockSecretShop(Character c, int now)
    {
        List<ItemConfig> pool = ItemTables.Rows<ItemConfig>("ItemConfig.protodata").Where(r => r.buyPrice > 0).ToList();
        c.SecretShop.Clear();
        for (int i = 0; i < SECRET_SHOP_ITEMS && pool.Count > 0; i++)
            c.SecretShop.Add(new SecretItem { slot = i, itemID = pool[ms_itemRandom.Next(pool.Count)].id, bBuyed = false });
        c.SecretShopStocked = now;
    }

    void SendSecretShop(Session s)
    {
        Character c = s.Character;
        int now = Now();
        if (c.SecretShop.Count == 0 || now >= c.SecretShopStocked + SECRET_SHOP_HOURS * 3600) StockSecretShop(c, now);
        S2C_SecretShopInfo info = new S2C_SecretShopInfo { refreshTime = (c.SecretShopStocked + SECRET_SHOP_HOURS * 3600 - now) * 1000 };
        info.items.AddRange(c.SecretShop);
        info.recentBuys.AddRange(World.SecretBuys);
        s.Send(Packet.PacketTypeS2C.GS2C_SECRET_SHOP_INFO, info);
    }

    void SecretShopBuy(Session s, C2S_SecretShopBuy m)
    {
        Character c = s.Character;
        SecretItem item = c.SecretShop.FirstOrDefault(i => i.itemID == m.itemID && !i.bBuyed);
        ItemConfig row = ItemTables.Item(m.itemID);
        int count = row == null ? 0 : Math.Max(1, row.maxCount);
        int err = item == null ? SECRET_BOUGHT : GiveItem(BagCopy(c), m.itemID, count) == null ? ITEM_BAG_FULL : c.Pay(row.buyPrice * count, 0);
        if (err != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_SECRET_SHOP_ERROR, new S2C_SecretShopError { errCode = err });
            return;
        }
        item.bBuyed = true;
        World.SecretBuys.Insert(0, new SecretBuyData { uid = c.Uid, name = c.Name, itemID = m.itemID });
        if (World.SecretBuys.Count > SECRET_BUYS_SHOWN) World.SecretBuys.RemoveAt(SECRET_BUYS_SHOWN);
        SendWallet(s);
        SendBought(s, GiveItem(c, m.itemID, count));
        SendSecretShop(s);
    }

    // Restocks the secret shop now, for gold, at the VIP levels that may (VIPUpgradeConfig secretShopRefresh).
    void SecretShopRefresh(Session s, C2S_BlankInfo m)
    {
        Character c = s.Character;
        bool may = VipRow(c).secretShopRefresh > 0;
        int cost = ItemTables.Pay.secretShopRefreshRmb;
        int err = !may ? ITEM_CANNOT_USE : c.Pay(0, cost);
        if (err != 0)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_SECRET_SHOP_ERROR, new S2C_SecretShopError { errCode = err });
            return;
        }
        SendWallet(s);
        StockSecretShop(c, Now());
        SendSecretShop(s);
    }

    // ---- VIP, top-up, activation codes

    // The top-up offers, four numbers a TopUp row: price in yuan, gold, first top-up bonus, offer bonus.
    static RmbToGold TopUpOffers(Character c)
    {
        RmbToGold offers = new RmbToGold { bFirstDeposit = c.VipPoint == 0 };
        foreach (int rmb in new int[] { 6, 30, 98, 198, 328, 648 })
        {
            offers.golds.AddRange(new int[] { rmb, rmb * 10, rmb * 10, 0 });
        }
        return offers;
    }

    void SendVip(Session s, bool init, int added)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_VIP_INFO, new S2C_VipInfo { bInit = init, point = s.Character.VipPoint, addRmb = added, chargePoint = added });
    }

    // The VIP rights and what each VIP level allows (every column of VIPUpgradeConfig: the gold it needs, its counts
    // and rights), as this server holds them (VIPRightConfig, VIPUpgradeConfig): the client's VIP table holds only
    // what is sent.
    static S2C_VipFixInfo VipFixInfo()
    {
        S2C_VipFixInfo info = new S2C_VipFixInfo();
        foreach (VIPRightConfig r in ItemTables.Rows<VIPRightConfig>("VIPRightConfig.protodata"))
            info.rightInfos.Add(new VipRightInfo { level = r.level, num = r.num, des = r.des });
        foreach (string key in typeof(VIPUpgradeConfig).GetFields().Select(f => f.Name).Where(n => n != "level"))
        {
            VipUpgradeInfo up = new VipUpgradeInfo { key = key };
            foreach (VIPUpgradeConfig r in ItemTables.Rows<VIPUpgradeConfig>("VIPUpgradeConfig.protodata").OrderBy(r => r.level))
                up.value.Add(new VipUpgradeLevel { level = r.level, value = (int)typeof(VIPUpgradeConfig).GetField(key).GetValue(r) });
            info.upInfos.Add(up);
        }
        return info;
    }

    void ExchangeTicket(Session s, C2S_ExchangeTicket m)
    {
        Character c = s.Character;
        string code = (m.ticket ?? string.Empty).Trim();
        List<Reward> rewards;
        if (!World.Tickets.TryGetValue(code, out rewards))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_EXCHANGE_TICKET, new S2C_TicketReward { errCode = World.UsedTickets.Contains(code) ? TICKET_USED : TICKET_UNKNOWN });
            return;
        }
        Character room = BagCopy(c);
        if (rewards.Any(r => r.type == Reward.RewardType.ITEM && GiveItem(room, r.id, r.count) == null))
        {
            s.Send(Packet.PacketTypeS2C.GS2C_EXCHANGE_TICKET, new S2C_TicketReward { errCode = ITEM_BAG_FULL });
            return;
        }
        World.Tickets.Remove(code);
        World.UsedTickets.Add(code);
        List<Item> changed = new List<Item>();
        foreach (Reward r in rewards)
        {
            if (r.type == Reward.RewardType.MONEY) c.Money += r.count;
            else if (r.type == Reward.RewardType.GOLD) c.Rmb += r.count;
            else if (r.type == Reward.RewardType.ITEM) changed.AddRange(GiveItem(c, r.id, r.count));
        }
        SendWallet(s);
        if (changed.Count > 0) SendBought(s, changed);
        S2C_TicketReward ret = new S2C_TicketReward { errCode = 0 };
        foreach (Reward r in rewards) ret.rewards.Add(new Reward { type = r.type, id = r.id, count = r.count, bSucc = true });
        s.Send(Packet.PacketTypeS2C.GS2C_EXCHANGE_TICKET, ret);
    }
}
