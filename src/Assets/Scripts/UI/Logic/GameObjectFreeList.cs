/*
 * Pool of GameObjects made from one prefab. GetOne takes the oldest returned object, or
 * instantiates a new one, and activates it. ReturnBack deactivates an object and queues it. Clear
 * destroys only the pooled objects, so objects still handed out stay alive.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectFreeList {
	public GameObjectFreeList (GameObject prefab) {
		m_prefab = prefab;
	}

	public void Clear () {
		foreach (var obj in m_freelist) {
			Object.Destroy(obj);
		}
		m_freelist.Clear();
	}

	public GameObject GetOne () {
		GameObject go = null;
		if (m_freelist.Count == 0) {
			go = Object.Instantiate(m_prefab) as GameObject;
		} else {
			go = m_freelist[0];
			m_freelist.RemoveAt(0);
		}
		go.SetActiveRecursively(true);

		return go;
	}

	public T GetComp<T> () where T : Component {
		
		GameObject o = GetOne();
		return o.GetComponent<T>();
	}

	public void ReturnBack (GameObject o) {
		o.SetActiveRecursively(false);
		m_freelist.Add(o);
	}

	List<GameObject> m_freelist = new List<GameObject>();
	
	GameObject m_prefab;
}
