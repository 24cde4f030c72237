/*
 * Holds the ore prefabs assigned in the Unity inspector.
 */
using UnityEngine;

public class OreConfig : MonoBehaviour {
	public GameObject[] m_ores;
}
