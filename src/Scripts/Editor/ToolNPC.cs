using UnityEngine;

/// <summary>
/// NPC点位信息
/// </summary>
public struct structToolNPCInfo
{
	public int m_iID;		// 该NPC的ID
	public string m_sName;	// 该NPC的名字
	public Vector3 m_v3Pos;	// 位置
	/// <summary>
	/// Rotation is kept as three separate angle floats rather than one vector.
	/// </summary>
	public float m_fAngleX;	// 旋转角度
	public float m_fAngleY;	// 旋转角度
	public float m_fAngleZ;	// 旋转角度
	
	public structToolNPCInfo(int id, string name, Vector3 v3Pos, float angleX, float angleY, float angleZ)
	{
		m_iID = id;
		m_sName = name;
		m_v3Pos = v3Pos;
		m_fAngleX = angleX;
		m_fAngleY = angleY;
		m_fAngleZ = angleZ;
	}
}

/// <summary>
/// NPC点位管理脚本
/// </summary>
public class ToolNPC : MonoBehaviour
{
	public int id = 0;	// npc的ID
	public string npcName = string.Empty;	// npc的名字
	/// <summary>
	/// Hidden from the Inspector, but still public so other scripts can assign it.
	/// </summary>
	[HideInInspector]
	public GameObject go = null;	// npc的模型
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnDrawGizmos()
	{		
		// Unity looks up the "NPC" icon by file name in the project's Gizmos folder.
		Gizmos.DrawIcon(transform.position, "NPC");
	}
}
