/*
 * Thirteen UI trigger kinds, numbered 0 to 12 in declaration order.
 */
using UnityEngine;

public enum UITrigger
{
    Character,
    Bag,
    Enhance,
    Talent,     //飞升
    Quest,
    Stone,
    Skill,
    Pet,
    KeYin,
    Social,     //社交
    JunTuan,    //军团
    Rest,       //休息
    NPCTalk
}
