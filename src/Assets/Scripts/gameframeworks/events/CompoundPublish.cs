/*
 * Keeps one shared publisher named "compound"; its refresh method hands a bag slot, an equip index
 * and a slot position to Notify under the event "refresh".
 */
using UnityEngine;

/// <summary>
/// 合成更新通知
/// </summary>
public class CompoundPublish : EventManager.Publisher
{
    private CompoundPublish() { }
    /// <summary>
    /// Built once when the class loads, and the private constructor makes Instance the only way to
    /// reach it.
    /// </summary>
    private static CompoundPublish m_compoundPub = new CompoundPublish();
    public static CompoundPublish Instance() { return m_compoundPub; }

	override public string Name { get { return "compound"; } }

    /// <summary>
    /// 刷新物品情况
    /// </summary>
	public void NotifyRefresh(int bagSlot, int equipIndex, int slotPos) {
        Notify("refresh", bagSlot, equipIndex, slotPos);
	}
}
