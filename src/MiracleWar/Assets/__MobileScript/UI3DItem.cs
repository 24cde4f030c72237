/*
 * Plain field bundle tying a data record, an effector, a scene object, a spawn point and a float
 * timer together.
 */
using UnityEngine;

public class UI3DItem
{
    public UI3DItemData m_data;
    public UI3DItemEffector m_effector;
    public GameObject m_obj;
    public GameObject m_spawnPoint;
    public float m_timer;
}
