// Stand-in for the game's servers: engraving (附魔, the KeYing page) and wash (洗练): an equipment worn in a slot the
// tower has opened gets three signs (SignConfig), drawn again but for the locked ones, for crystals or gold; a sign's
// value is washed again, once or ten times to choose from, for crystals or gold and silver.
using System.Collections.Generic;
using ixtador;

public partial class Character
{
    public Dictionary<int, ixtador.SignInfo> Signs = new Dictionary<int, ixtador.SignInfo>();   // equipment index -> its signs
    public List<int> WashOffers = new List<int>();                      // the last auto wash's values, until one is taken
}

public partial class GameServer
{
    public const int SIGN_SLOTS = 3;
    public const int AUTO_WASH_VALUES = 10;

    void RegisterSign()
    {
        OnEnterGame(s =>
        {
            S2C_SignInfo info = new S2C_SignInfo { bInit = true };
            info.sinfos.AddRange(s.Character.Signs.Values);
            s.Send(Packet.PacketTypeS2C.GS2C_SIGN_INFO, info);
            SendCrystal(s);
        });
        On<C2S_Sign>(Packet.PacketTypeC2S.C2GS_SIGN, Sign);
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

    // New signs in the unlocked slots of the equipment worn in equipSlot; the price grows with the locks.
    void Sign(Session s, C2S_Sign m)
    {
        Character c = s.Character;
        PayConfig pay = Rows<PayConfig>("PayConfig")[0];
        int equipIndex = m.equipSlot >= 0 && m.equipSlot < c.EquipSlots.Length ? c.EquipSlots[m.equipSlot] : -1;
        if (equipIndex < 0 || m.equipSlot >= c.TowerMaxLayer || m.lockSlots.Count >= SIGN_SLOTS)
        {
            s.Send(Packet.PacketTypeS2C.GS2C_COMM_ERROR, new S2C_CommErrorReturn { errorCode = ERR_NOT_OPEN });
            return;
        }
        if (!SignPay(s, new[] { pay.signCost0, pay.signCost1, pay.signCost2 }[m.lockSlots.Count], m.bUseRmb, 0)) return;
        ixtador.SignInfo signs;
        if (!c.Signs.TryGetValue(equipIndex, out signs)) c.Signs[equipIndex] = signs = new ixtador.SignInfo { equipIndex = equipIndex };
        List<SignConfig> rows = Rows<SignConfig>("SignConfig");
        for (int slot = 1; slot <= SIGN_SLOTS; slot++)
        {
            ixtador.SignData sign = signs.data.Find(d => d.slot == slot);
            if (sign != null && m.lockSlots.Contains(slot)) continue;
            SignConfig row = rows[ms_random.Next(rows.Count)];
            signs.data.Remove(sign);
            signs.data.Add(new ixtador.SignData { signID = row.id, slot = slot, value = SignValue(row) });
        }
        SendSigns(s, equipIndex);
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
