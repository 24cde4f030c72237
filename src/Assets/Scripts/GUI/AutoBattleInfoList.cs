/*
 * Shows a scrolling log of titles, separator lines and info paragraphs, and keeps game objects
 * only for the entries in view. The Add methods append EntryData records with a y offset and a
 * height, and they grow m_totalHeight. DisplayList maps the scroll value to a window onto that
 * content, pools the objects of entries out of view, and takes objects from the pools for visible
 * entries. Adding entries does not redraw the list until DisplayList runs again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoBattleInfoList : MonoBehaviour
{
	public GameObject		m_titlePrefab;
	public GameObject		m_linePrefab;
	public GameObject		m_entryPrefab;
	
	public MWScrollBar		m_scrollBar;
	
	/// <summary>
	/// This gap is added after every entry, and it also serves as the x offset and the top margin
	/// of placed objects.
	/// </summary>
	const float				LINE_SPACE	= 8;
	
	private enum EntryType
	{
		Title,
		Line,
		Info,
	}
	
	void Awake()
	{
		// m_prefabs and m_freelist are indexed by EntryType, so the enum order must match these
		// slots.
		m_prefabs[(int)EntryType.Title] = m_titlePrefab;
		m_prefabs[(int)EntryType.Line] = m_linePrefab;
		m_prefabs[(int)EntryType.Info] = m_entryPrefab;
		
		m_scrollBar.m_scrollCallback = delegate(MWScrollBar bar, float v) {
			DisplayList();
		};
	}
	
	private class EntryData
	{
		public string		m_string;
		public EntryType	m_type;
		public GameObject	m_obj;
		public float		m_y;
		public float		m_height;
		
		public void UpdateData()
		{
			if (m_obj == null) return;
			switch (m_type)
			{
			case EntryType.Info:
				{
					var ml = m_obj.GetComponent<MWSuperLabel>();
					ml.Text = m_string;
	                break;				
				}
	            	
			case EntryType.Title:
				{
					var tl = m_obj.transform.Find("text").GetComponent<SpriteText>();
					tl.Text = m_string;
	                break;
	            }
			}
			
		}
	}
	
	public void AddTitle(string title)
	{
		EntryData ed = new EntryData();
		ed.m_string = title;
		ed.m_type = EntryType.Title;
		ed.m_height = 16;
		ed.m_y = m_totalHeight;
		
		m_entries.Add(ed);
		
		// Titles take a fixed 16 units; for example, a first title sits at y 0 and the next entry
		// at y 24.
		m_totalHeight += ed.m_height + LINE_SPACE;
	}
	
	public void AddLine()
	{
		EntryData ed = new EntryData();
		ed.m_type = EntryType.Line;
		ed.m_height = 4;
		ed.m_y = m_totalHeight;
		m_entries.Add(ed);
		
		m_totalHeight += ed.m_height + LINE_SPACE;		
	}
	public void AddInfo(string info)
	{
		EntryData ed = new EntryData();
		ed.m_string = info;
		ed.m_type = EntryType.Info;
		// A pooled label is borrowed only to measure the text's unclipped height and is then
		// returned, so the entry holds no object until DisplayList shows it.
		ed.m_obj = PeekEntry(ed.m_type);
		MWSuperLabel ml = ed.m_obj.GetComponent<MWSuperLabel>();
		ml.Text = ed.m_string;
		ed.m_height = ml.UnClipedSize.y;
		ed.m_y = m_totalHeight;
		ReturnToFreeList(ed);
		m_entries.Add(ed);
		
		m_totalHeight += ed.m_height + LINE_SPACE;			
	}
	
	public void RemoveLast()
	{
		// With no entries, n is -1 and the indexing throws. A last entry that is not Info is
		// logged but still removed, and its height is still subtracted.
		int n = m_entries.Count - 1;
		if (m_entries[n].m_type != EntryType.Info)
		{
			Debug.LogError("only last info entry can be removed.");
		}
		m_totalHeight -= m_entries[n].m_height + LINE_SPACE;
		ReturnToFreeList(m_entries[n]);
		m_entries.RemoveAt(n);
	}
	
	private List<EntryData>		m_entries = new List<EntryData>();
	private float				m_totalHeight;
	
	private List<GameObject>[]	m_freelist = new List<GameObject>[] { new List<GameObject>(), new List<GameObject>(), new List<GameObject>() };
	private GameObject[]		m_prefabs = new GameObject[3];
	
	/// <summary>
	/// Takes the first pooled object of the given type, instantiating a new child on the GUI layer
	/// when that pool is empty, and activates it before returning it.
	/// </summary>
	GameObject PeekEntry(EntryType type)
	{
		List<GameObject> freeList = m_freelist[(int)type];
		if (freeList.Count == 0)
		{
			var obj = Instantiate(m_prefabs[(int)type]) as GameObject;
			obj.transform.parent = transform;
			freeList.Add(obj);
			MWLayers.SetLayerRecursively(obj, MWLayers.GUI);
		}
		
		GameObject rstObj = freeList[0];
		freeList.RemoveAt(0);
		
		rstObj.SetActiveRecursively(true);
		
		return rstObj;
	}
	
	/// <summary>
	/// Pools and deactivates the entry's object if it has one, and always clears m_obj so
	/// DisplayList fetches an object again later.
	/// </summary>
	void ReturnToFreeList(EntryData ed)
	{
		List<GameObject> freeList = m_freelist[(int)ed.m_type];
		if (ed.m_obj != null)
		{
			freeList.Add(ed.m_obj);
			ed.m_obj.SetActiveRecursively(false);	
		}
		ed.m_obj = null;
	}
	
	public void DisplayList()
	{
		Bounds bound = collider.bounds;
		float h = bound.extents.y * 2;
		float r = m_scrollBar.Value;
		
		// The scroll value sets how far into the content the window starts. For example, content
		// 300 high in a 100-high collider at value 0.5 gives a window from 100 to 200. Content
		// shorter than the window always starts at 0.
		float starty = r * Mathf.Max(0, m_totalHeight - h);
		
		float endy = starty + h;
		
		// free them
		int i;
		for (i = 0; i < m_entries.Count; i++)
		{
			// Entries that end above starty are freed; the loop stops at the first entry that
			// reaches the window, which relies on entries being stored in y order.
			if (m_entries[i].m_y + m_entries[i].m_height >= starty)
			{
				break;
			}
			ReturnToFreeList(m_entries[i]);
		}
		
		// allocate.
		
		Vector3 center = collider.bounds.center;
		Vector3 ext = collider.bounds.extents;
		Rect rc;
		rc = new Rect();
		rc.x = center.x - ext.x;
		rc.y = center.y - ext.y;
		rc.width = ext.x * 2;
		rc.height = ext.y * 2;
		
		for (; i < m_entries.Count; i++)
		{
			if (m_entries[i].m_y > endy)
			{
				break;
			}
			if (m_entries[i].m_obj == null)
			{
				m_entries[i].m_obj = PeekEntry(m_entries[i].m_type);
			}
			
			m_entries[i].UpdateData();
			
			// Content y grows downward while local y grows upward, so the position is offset by
			// starty. For example, an entry at y 120 with starty 100 lands at -28.
			m_entries[i].m_obj.transform.localPosition = new Vector3(LINE_SPACE, -LINE_SPACE -  m_entries[i].m_y + starty, -0.1f );
			
			SetClippingRect(m_entries[i].m_obj, m_entries[i].m_type, rc);
			
		}
		// free up unwanted
		for (; i < m_entries.Count; i++)
		{
			if (m_entries[i].m_obj != null)
			{
				ReturnToFreeList(m_entries[i]);
			}
		}
	}
	
    private void SetClippingRect(GameObject obj, EntryType type, Rect rc)
    {
		switch (type)
		{
		case EntryType.Info:
			MWSuperLabel ml = obj.GetComponent<MWSuperLabel>();
			ml.ClippingRect = new Rect3D(rc);
            break;
			
		case EntryType.Title:
			SpriteText tl = obj.transform.Find("text").GetComponent<SpriteText>();
			tl.ClippingRect = new Rect3D(rc);
			MWSimpleSprite sprite = obj.GetComponent<MWSimpleSprite>();
			sprite.ClippingRect = rc;
            break;
		}
	}

	// Use this for initialization
	void Start () {
		DisplayList();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
