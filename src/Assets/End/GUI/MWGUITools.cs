/*
 * Two separate ways of hiding GUI objects by pushing them far along local z. HideGameObject and
 * ShowGameObject simply overwrite z and keep no record. Hide and Show remember each object's
 * original z in a shared list, so Show can restore it later. A dictionary maps each hidden object
 * to its slot in that list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MWGUITools
{
	/// <summary>
	/// Local z used by Hide; it is unrelated to the -10000 used by HideGameObject.
	/// </summary>
	const int HIDE_Z = 1000000;
	const int LIST_MAX_COUNT = 500;
	/// <summary>
	/// Saved z values; a slot cleared by Show becomes a default entry whose object is null until
	/// CheckList compacts the list.
	/// </summary>
	static List<GameObjectZ> m_z;
	static Dictionary<GameObject, int> m_pos;
	public static void HideGameObject(this GameObject go)
	{
		Vector3 v = go.transform.localPosition;
		go.transform.localPosition = new Vector3(v.x,v.y, -10000);
	}
	public static void ShowGameObject(this GameObject go, float z = 0)
	{
		Vector3 v = go.transform.localPosition;
		go.transform.localPosition = new Vector3(v.x,v.y, z);
	}
	public static void HideOrShowSlider(GameObject go, int count, int minCount, float z)
	{
		if (count < minCount)
		{
			HideGameObject(go);
		}
		else
		{
			ShowGameObject(go, z);
		}
	}

	/// <summary>
	/// Creates both collections on first use. An object already hidden keeps its first saved z, so
	/// hiding twice still restores the true original.
	/// </summary>
	static void SaveZ(GameObject go)
	{
		if (m_pos == null) 
		{
			m_pos = new Dictionary<GameObject, int>();
			m_z = new List<GameObjectZ>();
		}

		if (m_pos.ContainsKey(go)) return;

		GameObjectZ z;
		z.m_o = go;
		z.m_z = go.transform.localPosition.z;
		m_z.Add(z);
		m_pos.Add(go, m_z.Count - 1);

		CheckList();
	}
	public static void Hide(GameObject go)
	{
		SaveZ(go);

		Vector3 v = go.transform.localPosition;
		go.transform.localPosition = new Vector3(v.x,v.y, HIDE_Z);
	}
	/// <summary>
	/// Returns false, and leaves the object where it is, when it was not hidden through Hide.
	/// </summary>
	public static bool Show(GameObject go)
	{
		if (m_pos != null && m_pos.ContainsKey(go))
		{
			Vector3 v = go.transform.localPosition;
			float z = m_z[m_pos[go]].m_z;
			// Clears the slot rather than removing it, so the indices stored for other objects
			// stay valid.
			m_z[m_pos[go]] = new GameObjectZ();
			go.transform.localPosition = new Vector3(v.x,v.y, z);

			m_pos.Remove(go);

			return true;
		}
		return false;
	}

	/// <summary>
	/// Once more than 500 objects are tracked, drops cleared slots and destroyed objects (Unity's
	/// null comparison), then re-indexes the dictionary to the compacted positions.
	/// </summary>
	static void CheckList()
	{
		if (m_pos.Count > LIST_MAX_COUNT)
		{
			// remove gameobject == null 
			m_z.RemoveAll(z => z.m_o == null);
			// regenerate dictionary.
			m_pos.Clear();
			for (int i = 0; i < m_z.Count; i ++)
			{
				GameObjectZ z = m_z[i];
				m_pos.Add(z.m_o, i);
			}
		}
	}
	struct GameObjectZ
	{
		public GameObject m_o;
		public float m_z;
	}
}
