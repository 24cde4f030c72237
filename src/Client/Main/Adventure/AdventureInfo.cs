/*
 * Converts a server adventure record into client fields. The current block ID comes from a
 * block-table lookup by map and last reached block, and a first run is flagged when no block has
 * been reached (maxBlockID 0).
 */
using ixtador;
using UnityEngine;

public class AdventureInfo
{
    public int m_toolLv;
    public float m_coolDown;
    public int m_blockId;
    public int m_mapID;
    public bool m_isFirst;


    public void Parse(ixtador.AdventureInfo info)
    {
        m_toolLv = info.adventureLv;
        m_coolDown = info.cooldown;
        AdventureBlockData data = Globals.Instance.AdventureBlockTable.GetBlockDataByMapIDAndLastBlockID(info.mapID, info.maxBlockID);
        m_blockId = data.m_blockId;
        m_mapID = info.mapID;
        m_isFirst = info.maxBlockID == 0;
    }
}
