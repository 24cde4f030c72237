/*
 * Editor-placed NPC spawn point. It holds slot offsets relative to its own x and z, and
 * GetSlotTransform turns a slot into a world x, z and yaw. Its gizmo pass casts down to the Ground
 * layer to find m_posOnGround, then draws icons for the center and each slot.
 */
using UnityEngine;


/// <summary>
/// 出生点位信息
/// </summary>
[System.Serializable]
public class SpawnSlot
{
	public Vector2 m_position = Vector2.zero;	// 位置
	public float m_rotation;		// 朝向
	public Color m_color = Color.white;		// 显示颜色
}

/// <summary>
/// NPC点位
/// </summary>
[AddComponentMenu("M/Spawner")]
public class Spawner : MonoBehaviour
{

	public Color m_maskColor = new Color( 1.0f, 1.0f, 1.0f, 0.0f );	// 遮挡处显示颜色,alpha值越大,越看不清楚
	public SpawnSlot[] m_slots = new SpawnSlot[0];	// NPC位置信息列表

	public Vector3 m_posOnGround;	// npc生成点中心点
	public bool m_showMask = false;	// 是否显示该NPC的遮罩盒子
	public string m_bgm;	// 出生点所需播放的 BGM
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public int NumSlots {
		get {
			return m_slots.Length;
		}
	}
	
	// 点位在地面上的位置(x,z)和朝向
	public void GetSlotTransform(int index, out Vector2 pos, out float rot)
	{
		// Slot x adds to world x and slot y to world z; a spawner at (3, 0, 4) with slot (1, 2)
		// gives (4, 6).
		SpawnSlot slot = m_slots[index];
		Vector3 center = transform.position;
		pos = new Vector2(center.x + slot.m_position.x, center.z + slot.m_position.y);
		rot = slot.m_rotation;
	}
	
	void OnDrawGizmos()
	{			
		Store();		
	}
	
	/// <summary>
	/// Despite the name, this also draws the gizmos, and it refreshes m_posOnGround only while
	/// gizmos are drawn.
	/// </summary>
	void Store()
	{
		Vector3 pos = transform.position;
		pos.y = 10000.0f;
		
		RaycastHit info;
		
		if (Physics.Raycast(pos, Vector3.down, out info, 100000, 1 << LayerMask.NameToLayer("Ground")))
		{
			pos.y = info.point.y;
		}
		else
		{
			pos = transform.position;
		}
	
		m_posOnGround = pos;
		
		Gizmos.DrawIcon(transform.position, "BattleTrigger.png");		
		Gizmos.color = new Color(1f, 1f, 1f , .5f);
		foreach(SpawnSlot slot in m_slots)
		{
			Vector3 p = pos;
			p.x += slot.m_position.x;
			p.z += slot.m_position.y;
			Gizmos.DrawIcon(p, "BattleSlot.png");
		}
	}
}
