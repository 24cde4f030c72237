using System.Collections.Generic;

// What a hit does to an actor: the damage (negative heals), the kind of hit, the hit effect to play and the
// buffs it lays on.
public class BattleDamage
{
    public int m_damage;
    public ixtador.BattleTarget.HitType m_hitType;
    public string m_hitEffect;
    public List<ixtador.BattleBuff> m_battleBuffs = new List<ixtador.BattleBuff>();

    public BattleDamage(ixtador.BattleTarget target, string hitEffect)
    {
        m_damage = target.damage;
        m_hitType = target.hitType;
        m_hitEffect = hitEffect;
        m_battleBuffs = target.buffs;
    }

    public BattleDamage(int damage, string hitEffect)
    {
        m_damage = damage;
        m_hitEffect = hitEffect;
    }
}
