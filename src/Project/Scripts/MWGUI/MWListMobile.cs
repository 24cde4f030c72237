/*
 * Scrolling vertical list that keeps only the rows in view alive, drawing row views from a pool
 * and returning them as they scroll out. AddItem measures each row once by borrowing a pooled
 * view, filling it and reading its Height, then stores the row's top offset and height, packing
 * rows top to bottom with no gaps. Changes set a dirty flag, and Update lays the list out at most
 * once per frame in three passes: rows above the view, rows in view, rows below. Touch drags drive
 * Scroll through OnInput, and the remaining UI interface members return fixed values.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row: the arguments given to AddItem, its top offset and height within the list, and the
/// pooled view bound to it while it is on screen (null otherwise).
/// </summary>
class ListMobileData
{
    public object[] m_data;
    public MWListMobileItem m_item;
    public int m_y;
    public int m_height;
}
public class MWListMobile : MonoBehaviour,IUIObject,IEZDragDrop
{
    /// <summary>
    /// Lets AddItem call Awake before Unity does without building a second pool.
    /// </summary>
    private bool m_awake = false;
    public MWListMobileItem m_itemPrefab;
    private GameObjectFreeList m_freelist;
    public Vector2 m_size;

    private List<ListMobileData> m_items = new List<ListMobileData>();

    private bool m_dirty;

    /// <summary>
    /// Distance scrolled down from the top in list units; the Scroll setter keeps it between 0 and
    /// the largest useful offset.
    /// </summary>
    private int m_scroll;

    /// <summary>
    /// Set on press; scrolling only starts once the pointer passes the drag threshold, so a tap
    /// does not nudge the list.
    /// </summary>
    private bool m_checkDrag;
    private int m_dragStartScroll;
    private Vector3 m_dragStartPos;

    void Awake()
    {
        if (m_awake) return;
        m_awake = true;
        //创建对象池
        m_freelist = new GameObjectFreeList(m_itemPrefab.gameObject);
        m_dirty = true;
    }

	// Use this for initialization
	void Start () {
        // The collider spans m_size with its top-left corner at the object's origin, growing right
        // and down, matching the area rows are laid out in.
        BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
        boxCollider.center = new Vector3(m_size.x*0.5f,-m_size.y*0.5f,0.0f);
        boxCollider.extents = new Vector3(m_size.x*0.5f,m_size.y*0.5f,0.0f);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_dirty)
        {
            LayoutList();
            m_dirty = false;
        }
	}

    public int Scroll
    {
        get
        {
            return m_scroll;
        }
        set
        {
            if (m_items.Count == 0)
            {
                return;
            }
            if (value == m_scroll)
            {
                return;
            }
            m_scroll = value;

            ListMobileData lastData = m_items[m_items.Count - 1];
            int maxY = lastData.m_y + lastData.m_height;

            // Lets the last row's bottom reach the view's bottom but not rise past it: ten rows of
            // 28 give maxY 280, and a view 200 high allows 0..80, so 100 becomes 80 and -5 becomes
            // 0; content shorter than the view pins scroll at 0.
            int maxScroll = maxY - (int)m_size.y;
            maxScroll = Mathf.Max(0, maxScroll);
            if (maxScroll >= 0)
            {
                m_scroll = Mathf.Clamp(m_scroll, 0, maxScroll);
            }
            m_dirty = true;
        }
    }

    public void LayoutList()
    {
        Vector3 pos = transform.position;

        // World-space rectangle of the view, handed to each visible row so it cuts off whatever
        // lies outside.
        Rect clippingRect = new Rect();
        clippingRect.xMin = pos.x;
        clippingRect.xMax = pos.x + m_size.x;
        clippingRect.yMin = pos.y - m_size.y;
        clippingRect.yMax = pos.y;
        
        int scroll = m_scroll;
        int height = 0;
        int i = 0;

        //前面被scroll滚过的隐藏内容
        for (; i < m_items.Count; ++i)
        {
            ListMobileData data = m_items[i];
            
            // A row is skipped only when its bottom is at or above the view's top: with scroll 40
            // and rows of 28, row 0 ends at 28-40 < 0 and goes back to the pool, while row 1 ends
            // at 56-40 = 16 and starts the visible pass.
            if (data.m_y+data.m_height - scroll > 0)
            {
                break;
            }
            
            if (data.m_item != null)
            {
                m_freelist.ReturnBack(data.m_item.gameObject);
                data.m_item=null;
            }

            // height tracks the top offset of the next row, so the visible pass can place rows
            // from it directly.
            height += data.m_height;
        }

        //显示内容
        for (; i < m_items.Count; i++)
        {
            ListMobileData data = m_items[i];

            // Stops at the first row whose top lies below the view's bottom; that row and all
            // after it go to the third pass.
            if (data.m_y - scroll > m_size.y)
            {
                break;
            }
            if (data.m_item == null)
            {
                data.m_item = m_freelist.GetComp<MWListMobileItem>();
                data.m_item.transform.parent = transform;
            }
            // Local y is the row's top offset shifted up by scroll, so in the example above row 1
            // sits at -28+40 = 12, partly above the top and trimmed by the clipping rect.
            data.m_item.transform.localPosition = new Vector3(0.0f, -height+scroll, -1.0f);
            // Data and clipping are applied again on every pass, including views that stayed bound
            // since the last layout.
            data.m_item.SetData(data.m_data);
            data.m_item.ClippingRect = clippingRect;

            height += data.m_height;
        }

        //后面被隐藏内容
        for (; i < m_items.Count; i++)
        {
            ListMobileData data = m_items[i];
            if (data.m_item != null)
            {
                m_freelist.ReturnBack(data.m_item.gameObject);
                data.m_item = null;
            }

            height += data.m_height;
        }
    }

    public void AddItem(params object[] args)
    {
        // Makes sure the pool exists when rows are added before Unity has run Awake.
        Awake();

        ListMobileData data = new ListMobileData();
        data.m_data = args;
        data.m_item = null;

        ListMobileData lastData = null;
        if(m_items.Count!=0)
            lastData = m_items[m_items.Count-1];

        // The view is filled before Height is read because a row's height can depend on its
        // content; it goes straight back to the pool and the row stays unbound until layout.
        MWListMobileItem item = m_freelist.GetComp<MWListMobileItem>();
        item.transform.parent = transform;
        item.SetData(args);

        if (lastData == null)
        {
            data.m_y = 0;
        }
        else
        {
            data.m_y = lastData.m_y + lastData.m_height;
        }
        data.m_height = item.Height;
        m_items.Add(data);

        m_freelist.ReturnBack(item.gameObject);

        m_dirty = true;
    }

    public void RemoveLast()
    {
        // Expects at least one row.
        ListMobileData lastData = m_items[m_items.Count-1];
        if (lastData.m_item != null)
        {
            m_freelist.ReturnBack(lastData.m_item.gameObject);
            lastData.m_item = null;
        }
        m_items.RemoveAt(m_items.Count-1);
    }

    public void Clear()
    {
        // Bound views go back to the pool before the rows are dropped; scroll resets so new
        // content starts at the top.
        for (int i = 0; i < m_items.Count; ++i)
        {
            if (m_items[i].m_item != null)
            {
                         m_freelist.ReturnBack(m_items[i].m_item.gameObject);
            }
        }

        m_items.Clear();
        m_scroll = 0;

        m_dirty = true;
    }

    #region implement UI interfaces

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
            return false;
        }
        set
        {
        }
    }

    /// <summary>
    /// Returns itself, so pointer events that hit this control arrive at OnInput.
    /// </summary>
    public IUIObject GetControl(ref POINTER_INFO ptr)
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
        }
    }

    public bool RequestContainership(IUIContainer cont)
    {
        return false;
    }

    public bool GotFocus()
    {
        return false;
    }

    public void OnInput(POINTER_INFO ptr)
    {
        // An empty list ignores input, so no drag state is recorded.
        if (m_items.Count == 0)
        {
            return;
        }

        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
            {
                m_checkDrag = true;
                break;
            }
            case POINTER_INFO.INPUT_EVENT.TAP:
            {
                break;
            }
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
            {
                break;
            }
            case POINTER_INFO.INPUT_EVENT.DRAG:
            {
                if (m_checkDrag)
                {
                    Vector3 delta = ptr.origPos - ptr.devicePos;
                    // Scrolling starts only after the pointer is more than twice the UI manager's
                    // drag threshold from where it went down; that point and the current scroll
                    // become the reference for the rest of the drag.
                    if (delta.magnitude > UIManager.instance.dragThreshold*2)
                    {
                        m_dragStartPos = ptr.devicePos;
                        m_dragStartScroll = m_scroll;
                        m_checkDrag = false;
                    }
                }
                else
                {
                    // Later drag events set scroll to the starting scroll plus the vertical
                    // distance moved since the drag began; the Scroll setter clamps the result.
                    float y = ptr.devicePos.y - m_dragStartPos.y;
                    
                    Scroll = m_dragStartScroll + (int)y;
                }
                
                break;
            }
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
            {
                // Ends any drag and forces a layout on the next Update.
                m_checkDrag = false;
                m_dirty = true;
                break;
            }
            case POINTER_INFO.INPUT_EVENT.MOVE:
            {
                break;
            }
        }
    }

    public void SetInputDelegate(EZInputDelegate del)
    {
    }

    public void AddInputDelegate(EZInputDelegate del)
    {
    }

    public void RemoveInputDelegate(EZInputDelegate del)
    {
    }

    public void SetValueChangedDelegate(EZValueChangedDelegate del)
    {
    }

    public void AddValueChangedDelegate(EZValueChangedDelegate del)
    {
    }

    public void RemoveValueChangedDelegate(EZValueChangedDelegate del)
    {
    }

    GameObject IUIObject.gameObject
    {
        get
        {
            return gameObject;
        }
    }

    Transform IUIObject.transform
    {
        get
        {
            return transform;
        }
    }

    string IUIObject.name
    {
        get
        {
            return name;
        }
    }

    public object Data
    {
        get
        {
            return null;
        }
        set
        {
        }
    }
    #endregion

    #region implement IEZDragDrop

    /// <summary>
    /// These drag-drop members only report fixed values and ignore what they are given; the list
    /// scrolls through OnInput instead.
    /// </summary>
    public bool IsDraggable
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    public LayerMask DropMask
    {
        get
        {
            return new LayerMask();
        }
        set
        {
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
        }
    }

    public GameObject DropTarget
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    public bool DropHandled
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    public float DragOffset
    {
        get
        {
            return 0.0f;
        }
        set
        {
        }
    }

    public EZAnimation.EASING_TYPE CancelDragEasing
    {
        get
        {
            return default(EZAnimation.EASING_TYPE);
        }
        set
        {
        }
    }

    public float CancelDragDuration
    {
        get
        {
            return 0.0f;
        }
        set
        {
        }
    }

    public void DragUpdatePosition(POINTER_INFO ptr)
    {
    }

    public void CancelDrag()
    {
    }

    public void OnEZDragDrop_Internal(EZDragDropParams parms)
    {
    }

    public void AddDragDropDelegate(EZDragDropDelegate del)
    {
    }

    public void RemoveDragDropDelegate(EZDragDropDelegate del)
    {
    }

    public void SetDragDropDelegate(EZDragDropDelegate del)
    {
    }

    public void SetDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del)
    {
    }

    public void AddDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del)
    {
    }

    public void RemoveDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del)
    {
    }

    public EZDragDropHelper.DragDrop_InternalDelegate GetDragDropInternalDelegate()
    {
        return null;
    }
	#endregion
}
