/*
 * A scrolling list that keeps data for every entry but only attaches pooled item objects to the
 * ones in view. AddItem measures each entry once and stacks it at a running height. DisplayList
 * maps the scroll value to a window of that height, moves items in and out of the pool, and
 * records the first and number shown. Update uses that record for hover tracking, and OnInput uses
 * it to select on tap. Changes made by AddItem or Clear are shown on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class MWListUI : MonoBehaviour, IUIObject, IEZDragDrop
{
	public MWListItem m_itemPrefab;
	public float m_lineSpace;
	public MWScrollBar m_scrollBar;

	/// <summary>
	/// One row: its arguments, its pooled item (null while off-screen), its top offset from the
	/// list's start, and its height.
	/// </summary>
	public class EntryData
	{
		public object[] m_data;
		public MWListItem m_item;
		public float m_y;
		public float m_height;
		public bool m_selectable;

		public void UpdateData()
		{
			if (m_item == null) 
				return;
			m_item.SetData(m_data);
			// Selectable is refreshed from the item each time data is applied.
			m_selectable = m_item.Selectable;
		}
	}

	public bool Disabled { get; set; }

	/// <summary>
	/// Sum of every entry height plus m_lineSpace after each, including the last.
	/// </summary>
	float m_totalHeight = 0;
	bool m_isDirty = false;

	/// <summary>
	/// First visible entry index and count, set by DisplayList and read by the hit tests.
	/// </summary>
	int m_firstDisp = 0;
	int m_numDisp = 0;
	/// <summary>
	/// Scroll offset of the window's top edge, in the same units as EntryData.m_y.
	/// </summary>
	float m_startPos;
	
	List<EntryData> m_entries = new List<EntryData>();

	List<MWListItem> m_freelist = new List<MWListItem>();

	public void Clear()
	{
		foreach (var e in m_entries)
		{
			ReturnToFreeList(e);
		}
		m_entries.Clear();
		// Only the index is reset; cleared items were already returned to the pool.
		m_selectedItem = -1;
		m_isDirty = true;
		m_totalHeight = 0;
	}
	public int Count
	{
		get { return m_entries.Count; }
	}
		
	int m_mouseOverItem;
	int m_selectedItem;
	public int SelectedIndex
	{
		get { return m_selectedItem; }
		set {
			int nv = value;
			// Any out-of-range value means no selection, and it deselects the current one.
			if (value < 0 || value >= m_entries.Count)
				nv = -1;
			if (nv != m_selectedItem)
			{
				_OnDeselect(m_selectedItem);
				m_selectedItem = nv;
				_OnSelect(m_selectedItem);
			}
		}
	}
	public EntryData AddItem(params object[] args)
	{
		EntryData e = new EntryData();
		e.m_data = args;
		// Borrows an item only to measure its height for this data, then returns it at once;
		// DisplayList attaches items to visible entries later.
		e.m_item = PeekEntry();
		e.m_item.SetData(args);
		e.m_height = e.m_item.Size.y;
		e.m_y = m_totalHeight;
		// Example: with m_lineSpace 4, entries of height 20 and 30 get m_y 0 and 24, and the total
		// becomes 58.
		m_totalHeight += e.m_height + m_lineSpace;
		ReturnToFreeList(e);
		m_entries.Add(e);
		m_isDirty = true;
		return e;
	}
	/// <summary>
	/// Takes the first pooled item, creating one from the prefab on the GUI layer if the pool is
	/// empty. It activates the item and resets it to deselected and not hovered.
	/// </summary>
	MWListItem PeekEntry()
	{
		if (m_freelist.Count == 0)
		{
			MWListItem e = Instantiate(m_itemPrefab) as MWListItem;
			e.transform.parent = transform;
			m_freelist.Add(e);
			MWLayers.SetLayerRecursively(e.gameObject, MWLayers.GUI);
		}
		MWListItem l = m_freelist[0];
		m_freelist.RemoveAt(0);
		l.gameObject.SetActiveRecursively(true);
		l.m_parent = this;
		l.OnDeselected();
		l.OnMouseLeave();
		return l;
	}

	void ReturnToFreeList(EntryData ed)
	{
		if (ed.m_item != null)
		{
			m_freelist.Add(ed.m_item);
			ed.m_item.gameObject.SetActiveRecursively(false);
			ed.m_item = null;
		}
	}
	
	public void DisplayList()
	{
		Bounds b = collider.bounds;
		// Visible window height, taken from the collider.
		float h = b.extents.y * 2;
		
		float sv = (m_scrollBar == null) ? 0 : m_scrollBar.Value;
		// Scroll value 0 to 1 spans the overflow. Example: total 500 and height 200 give start 150
		// at 0.5, so entries from 150 to 350 show. A list shorter than the window always starts at
		// 0.
		float start = sv * Mathf.Max(0, m_totalHeight - h);
		m_startPos = start;
		
		float end = start + h;
		int i = 0;
		
		for (; i < m_entries.Count; i++)
		{
			EntryData d = m_entries[i];
			// Skips past entries that end above the window, releasing their items.
			if (d.m_y + d.m_height >= start)
				break;
			ReturnToFreeList(d);
		}
		
		m_firstDisp = i;
		m_mouseOverItem = -1;
		
		Vector3 c = collider.bounds.center;
		Vector3 e = collider.bounds.extents;
		
		Rect rect = new Rect();
		rect.x = c.x - e.x;
		rect.y = c.y - e.y;
		rect.width = e.x * 2;
		rect.height = e.y * 2;
		
		m_numDisp = 0;
		for (; i < m_entries.Count; i++)
		{
			EntryData d = m_entries[i];
			// Entries starting below the window end the visible run; those after it are released
			// below.
			if (d.m_y > end)
				break;
			if (d.m_item == null)
				d.m_item = PeekEntry();
			m_numDisp ++;
			d.UpdateData();
			// Items are laid out downward from the list origin, shifted up by the scroll start and
			// placed slightly in front.
			d.m_item.transform.localPosition = new Vector3(0, -d.m_y + start, -0.1f);
			d.m_item.ClippingRect = rect;
		}
		for (; i < m_entries.Count; i++)
		{
			ReturnToFreeList(m_entries[i]);
		}
		// Reapplies selected visuals, since items taken from the pool come back deselected.
		_OnSelect(m_selectedItem);
		
		if (m_scrollBar != null)
		{
			m_scrollBar.Visible = m_totalHeight > rect.height;
		}
	}


	public List<EntryData> Entries { get { return m_entries; } }
	void Awake()
	{
		m_selectedItem = -1;
		m_mouseOverItem = -1;

		if (m_scrollBar != null)
		{
			// Moving the scroll bar redraws the list immediately.
			m_scrollBar.m_scrollCallback = delegate(MWScrollBar scl, float v) {
				DisplayList();
			};
		}
	}

	void Start()
	{
	}

	void _OnMouseLeave(int idx)
	{
		if (idx < 0 || idx >= m_entries.Count) return;
		if (m_entries[idx].m_item != null)
		{
			m_entries[idx].m_item.OnMouseLeave();
		}
	}
	void _OnMouseOver(int idx)
	{
		if (idx < 0 || idx >= m_entries.Count) return;
		if (m_entries[idx].m_item != null)
		{
			m_entries[idx].m_item.OnMouseOver();
		}
	}
	void _OnSelect(int idx)
	{
		if (idx < 0 || idx >= m_entries.Count) return;
		if (m_entries[idx].m_item != null)
		{
			m_entries[idx].m_item.OnSelected();
		}
	}
	void _OnDeselect(int idx)
	{
		if (idx < 0 || idx >= m_entries.Count) return;
		if (m_entries[idx].m_item != null)
		{
			m_entries[idx].m_item.OnDeselected();
		}
	}

	/// <summary>
	/// Redraws once after changes, then tracks which visible row is under the mouse. Only x is
	/// checked against the collider bounds; y is matched against the visible rows.
	/// </summary>
	void Update()
	{
		if (m_isDirty)
		{
			DisplayList();
			m_isDirty = false;
		}
		Vector3 m = MWGUIManagerMobile.ScreenToGUI(Input.mousePosition);
		
		Bounds b = collider.bounds;
		if (m.x < b.min.x || m.x > b.max.x)
		{
			if (m_mouseOverItem != -1)
			{
				_OnMouseLeave(m_mouseOverItem);
				m_mouseOverItem = -1;
			}
			return;
		}
		
		// The GUI point is converted to the list's local space, where rows are laid out downward.
		m = transform.worldToLocalMatrix.MultiplyPoint(m);
		
		// negate to compare with m_entries
		m.y = -m.y;
		
		Vector2 pos = Vector2.zero;
		
		for (int i = 0; i < m_numDisp; i++)
		{
			int idx = m_firstDisp + i;
			EntryData mi = m_entries[idx];
			// Row span relative to the window top, reusing pos as (top, bottom).
			pos.x = mi.m_y - m_startPos;
			pos.y = pos.x + mi.m_height;
			if (m.y >= pos.x && m.y <= pos.y)
			{
				if (m_mouseOverItem != idx)
				{
					if (m_mouseOverItem != -1)
						_OnMouseLeave(m_mouseOverItem);
					m_mouseOverItem = idx;
					mi.m_item.OnMouseOver();
				}
				return;
			}
		}
		
		// no over item found
		if (m_mouseOverItem != -1)
		{
			_OnMouseLeave(m_mouseOverItem);
			m_mouseOverItem = -1;
		}
	}

	#region IUIObject implementation
	/// <summary>
	/// Always reports enabled; the setter ignores its value.
	/// </summary>
	public bool controlIsEnabled
	{
		get
		{
			return true;
		}
		set
		{

		}
	}

	public bool DetargetOnDisable
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}

	/// <summary>
	/// Returns the list itself, so pointer input reaches OnInput.
	/// </summary>
	public IUIObject GetControl (ref POINTER_INFO ptr)
	{
		return this;
	}

	public IUIContainer Container
	{
		get
		{
			return null;
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public bool RequestContainership (IUIContainer cont)
	{
		return false;
	}

	public bool GotFocus ()
	{
		return false;
	}

	/// <summary>
	/// Reacts only to taps, using the same row hit test as Update's hover check. A tap on a row
	/// that cannot be selected, or on the current one, leaves the selection unchanged.
	/// </summary>
	public void OnInput (POINTER_INFO ptr)
	{
		if (Disabled)
			return;
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			Vector3 m = MWGUIManagerMobile.ScreenToGUI(ptr.devicePos);
			
			m = transform.worldToLocalMatrix.MultiplyPoint(m);
			
			// negate to compare with m_entries
			m.y = -m.y;
			
			Vector2 pos = Vector2.zero;
			
			for (int i = 0; i < m_numDisp; i++)
			{
				int idx = m_firstDisp + i;
				EntryData mi = m_entries[idx];
				pos.x = mi.m_y - m_startPos;
				pos.y = pos.x + mi.m_height;
				if (m.y >= pos.x && m.y <= pos.y)
				{
					if (m_selectedItem != idx && mi.m_selectable)
					{
						if (m_selectedItem != -1)
							_OnDeselect(m_selectedItem);
						m_selectedItem = idx;
						mi.m_item.OnSelected();
					}
					return;
				}
			}
		}
	}

	public void SetInputDelegate (EZInputDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void AddInputDelegate (EZInputDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void RemoveInputDelegate (EZInputDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void SetValueChangedDelegate (EZValueChangedDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void AddValueChangedDelegate (EZValueChangedDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void RemoveValueChangedDelegate (EZValueChangedDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public object Data
	{
		get
		{
			throw new System.NotImplementedException ();
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public bool IsDraggable
	{
		get
		{
			return false;
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public LayerMask DropMask
	{
		get
		{
			throw new System.NotImplementedException ();
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public bool IsDragging
	{
		get
		{
			return false;
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public GameObject DropTarget
	{
		get
		{
			throw new System.NotImplementedException ();
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public bool DropHandled
	{
		get
		{
			throw new System.NotImplementedException ();
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public float DragOffset
	{
		get
		{
			throw new System.NotImplementedException ();
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public EZAnimation.EASING_TYPE CancelDragEasing
	{
		get
		{
			throw new System.NotImplementedException ();
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public float CancelDragDuration
	{
		get
		{
			throw new System.NotImplementedException ();
		}
		set
		{
			throw new System.NotImplementedException ();
		}
	}

	public void DragUpdatePosition (POINTER_INFO ptr)
	{
		throw new System.NotImplementedException ();
	}

	public void CancelDrag ()
	{
		throw new System.NotImplementedException ();
	}

	public void OnEZDragDrop_Internal (EZDragDropParams parms)
	{
		throw new System.NotImplementedException ();
	}

	public void AddDragDropDelegate (EZDragDropDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void RemoveDragDropDelegate (EZDragDropDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void SetDragDropDelegate (EZDragDropDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void SetDragDropInternalDelegate (EZDragDropHelper.DragDrop_InternalDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void AddDragDropInternalDelegate (EZDragDropHelper.DragDrop_InternalDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public void RemoveDragDropInternalDelegate (EZDragDropHelper.DragDrop_InternalDelegate del)
	{
		throw new System.NotImplementedException ();
	}

	public EZDragDropHelper.DragDrop_InternalDelegate GetDragDropInternalDelegate ()
	{
		throw new System.NotImplementedException ();
	}

	GameObject IUIObject.gameObject {
		get {
			return gameObject;
		}
	}

	Transform IUIObject.transform {
		get {
			return transform;
		}
	}

	string IUIObject.name {
		get {
			return name;
		}
	}

	#endregion
}

/// <summary>
/// A row view used by MWListUI. Size.y gives the row height, and ClippingRect receives the list's
/// collider rectangle. m_parent is set whenever the list takes the item from its pool.
/// </summary>
public abstract class MWListItem : MonoBehaviour
{
	[HideInInspector]
	public MWListUI m_parent;
	public virtual bool Selectable
	{
		get { return true; }
	}
	public abstract void SetData(params object[] args);
	public abstract void OnMouseOver();
	public abstract void OnMouseLeave();
	public abstract void OnSelected();
	public abstract void OnDeselected();
	public abstract Vector2 Size { get; }
	public abstract Rect ClippingRect { set; }
}
