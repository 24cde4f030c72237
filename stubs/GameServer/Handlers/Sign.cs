// Stand-in for the game's servers: engraving (附魔, the KeYing page) and wash (洗练): an equipment worn in a slot the
// tower has opened gets three signs (SignConfig), drawn again but for the locked ones, for crystals or gold; a sign's
// value is washed again, once or ten times to choose from, for crystals or gold and silver. An auto engraving (VIP
// autoSign) draws ten such sets to choose one from.
using System.Collections.Generic;
using ixtador;

public partial class Character
{
    public Dictionary<int, ixtador.SignInfo> Signs = new Dictionary<int, ixtador.SignInfo>();   // equipment index -> its signs
    public List<int> WashOffers = new List<int>();                      // the last auto wash's values, until one is taken
    public int SignOfferEquip;                                          // the equipment index of the last auto engraving
    public List<List<ixtador.SignData>> SignOffers = new List<List<ixtador.SignData>>();   // its sets, until one is taken
}

public partial class GameServer
{
    public const int SIGN_SLOTS = 3;
    public const int AUTO_WASH_VALUES = 10;
    public const int AUTO_SIGN_SETS = 10;

    void RegisterSign()
    {
        OnEnterGame(s =>
        {
            S2C_SignInfo info = new S2C_SignInfo { bInit = true };
            info.sinfos.AddRange(s.Character.Signs.Values);
            s.Send(Packet.PacketTypeS2C.GS2C_SIGN_INFO, info);
            SendCrystal(s);
        });
        On<C2S_Sign>(Packet.PacketTypeC2S.C2GS_SIGN, (s, m) => Sign(s, m, false));
        On<C2S_Sign>(Packet.PacketTypeC2S.C2GS_AUTO_SIGH, (s, m) => Sign(s, m, true));
        On<C2S_AcceptSign>(Packet.PacketTypeC2S.C2GS_ACCEPT_SIGH, AcceptSign);
        On<C2S_Wash>(Packet.PacketTypeC2S.C2GS_WASH, (s, m) => Wash(s, m, false));
        On<C2S_Wash>(Packet.PacketTypeC2S.C2GS_AUTO_WASH, (s, m) => Wash(s, m, true));
        On<C2S_AcceptWash>(Packet.PacketTypeC2S.C2GS_ACCEPT_WASH, AcceptWash);
    }

    void SendCrystal(Session s)
    {
        s.Send(Packet.PacketTypeS2C.GS2C_CRYSTAL_INFO, new S2C_CrystalInfo { crystal = s.Character.Crystal });
    }

    void SendSigns(Session s, int equipIndex)
    {
        S2C_SignInfo info = new S2C_SignInfo();
        info.sinfos.Add(s.Character.Signs[equipIndex]);
        s.Send(Packet.PacketTypeS2C.GS2C_SIGN_INFO, info);
        SendCrystal(s);
    }

    static int SignValue(SignConfig row)
    {
        return ms_random.Next((int)row.minValue.ToFloat(), (int)row.maxValue.ToFloat() + 1);
    }

    // The price in crystals, else (bUseRmb) in gold, and in silver.
    bool SignPay(Session s, int crystals, bool useRmb, int money)
    {
        Character c = s.Character;
        if (!useRmb && c.Crystal < crystals)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = ERR_RMB });
            return false;
        }
        if (!Pay(s, money, useRmb ? crystals : 0, (t, code) => t.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = code })))
        {
            return false;
        }
        if (!useRmb) c.Crystal -= crystals;
        return true;
    }

    // New signs in the unlocked slots of the equipment worn in equipSlot; the price grows with the locks. Auto (for
    // the VIPs that may): ten sets drawn so, one of them taken by AcceptSign.
    void Sign(Session s, C2S_Sign m, bool auto)
    {
        Character c = s.Character;
        PayConfig pay = Rows<PayConfig>("PayConfig")[0];
        int equipIndex = m.equipSlot >= 0 && m.equipSlot < c.EquipSlots.Length ? c.EquipSlots[m.equipSlot] : -1;
        bool may = !auto || VipRow(c).autoSign > 0;
        if (equipIndex < 0 || m.equipSlot >= c.TowerMaxLayer || m.lockSlots.Count >= SIGN_SLOTS || !may)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = ERR_NOT_OPEN });
            return;
        }
        int[] costs = auto ? new[] { pay.autoSignCost0, pay.autoSignCost1, pay.autoSignCost2 } : new[] { pay.signCost0, pay.signCost1, pay.signCost2 };
        if (!SignPay(s, costs[m.lockSlots.Count], m.bUseRmb, 0)) return;
        ixtador.SignInfo signs;
        if (!c.Signs.TryGetValue(equipIndex, out signs)) c.Signs[equipIndex] = signs = new ixtador.SignInfo { equipIndex = equipIndex };
        if (!auto)
        {
            signs.data = DrawSigns(signs.data, m.lockSlots);
            SendSigns(s, equipIndex);
            return;
        }
        c.SignOfferEquip = equipIndex;
        c.SignOffers.Clear();
        S2C_AutoSignInfo info = new S2C_AutoSignInfo { equipIndex = equipIndex };
        for (int i = 0; i < AUTO_SIGN_SETS; i++)
        {
            c.SignOffers.Add(DrawSigns(signs.data, m.lockSlots));
            info.sinfos.Add(new ixtador.SignInfo { equipIndex = equipIndex, data = c.SignOffers[i] });
        }
        s.Send(Packet.PacketTypeS2C.GS2C_AUTO_SIGH_INFO, info);
        SendCrystal(s);
    }

    // The signs given, drawn again (SignConfig) but in the locked slots that hold one.
    static List<ixtador.SignData> DrawSigns(List<ixtador.SignData> signs, List<int> lockSlots)
    {
        List<ixtador.SignData> drawn = new List<ixtador.SignData>();
        List<SignConfig> rows = Rows<SignConfig>("SignConfig");
        for (int slot = 1; slot <= SIGN_SLOTS; slot++)
        {
            ixtador.SignData sign = signs.Find(d => d.slot == slot);
            SignConfig row = rows[ms_random.Next(rows.Count)];
            drawn.Add(sign != null && lockSlots.Contains(slot) ? sign : new ixtador.SignData { signID = row.id, slot = slot, value = SignValue(row) });
        }
        return drawn;
    }

    void AcceptSign(Session s, C2S_AcceptSign m)
    {
        Character c = s.Character;
        if (m.equipIndex != c.SignOfferEquip || m.index < 0 || m.index >= c.SignOffers.Count)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = ERR_NOT_OPEN });
            return;
        }
        c.Signs[m.equipIndex].data = c.SignOffers[m.index];
        c.SignOffers.Clear();
        SendSigns(s, m.equipIndex);
    }

    // A sign's value drawn again: once (taken at once) or ten times (auto: one of them taken by AcceptWash).
    void Wash(Session s, C2S_Wash m, bool auto)
    {
        Character c = s.Character;
        PayConfig pay = Rows<PayConfig>("PayConfig")[0];
        ixtador.SignInfo signs;
        ixtador.SignData sign = c.Signs.TryGetValue(m.equipIndex, out signs) ? signs.data.Find(d => d.slot == m.slot) : null;
        if (sign == null)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = ERR_NOT_OPEN });
            return;
        }
        if (!SignPay(s, auto ? pay.autoWashCost : pay.washCost, m.bUseRmb, auto ? pay.autoWashMoney : pay.washMoney)) return;
        SignConfig row = Rows<SignConfig>("SignConfig").Find(r => r.id == sign.signID);
        if (!auto)
        {
            sign.value = SignValue(row);
            SendSigns(s, m.equipIndex);
            return;
        }
        c.WashOffers.Clear();
        for (int i = 0; i < AUTO_WASH_VALUES; i++) c.WashOffers.Add(SignValue(row));
        S2C_AutoWashInfo info = new S2C_AutoWashInfo { equipIndex = m.equipIndex, slot = m.slot };
        info.values.AddRange(c.WashOffers);
        s.Send(Packet.PacketTypeS2C.GS2C_AUTO_WASH_INFO, info);
        SendCrystal(s);
    }

    void AcceptWash(Session s, C2S_AcceptWash m)
    {
        Character c = s.Character;
        ixtador.SignInfo signs;
        ixtador.SignData sign = c.Signs.TryGetValue(m.equipIndex, out signs) ? signs.data.Find(d => d.slot == m.slot) : null;
        if (sign == null || m.index < 0 || m.index >= c.WashOffers.Count)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = ERR_NOT_OPEN });
            return;
        }
        sign.value = c.WashOffers[m.index];
        c.WashOffers.Clear();
        SendSigns(s, m.equipIndex);
    }
}
