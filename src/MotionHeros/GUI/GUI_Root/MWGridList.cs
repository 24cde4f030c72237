/*
 * Shows items in a paged, clipped grid that scrolls vertically within a page and swipes
 * horizontally between pages. GridListPage holds each page's item data, scroll and selection. The
 * MonoBehaviour turns that state into positioned MWGridListItem views taken from one shared
 * GameObjectFreeList, and hands back each view that leaves the visible area. Public mutators and
 * input only change state and set m_dirty, and Update then runs LayoutList once per frame. Pointer
 * events arrive through IUIObject.OnInput, which fixes the drag direction, scrolls or swipes,
 * starts a page-turn or snap-back enumerator that Update steps each frame, and hit-tests taps with
 * the same grid arithmetic the layout uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One grid entry. m_data holds the arguments passed to AddItem or UpdateItem. m_item is the view
/// currently showing them, or null while the entry is off screen and its view is back in the pool.
/// </summary>
class GridListData
{
    public MWGridListItem m_item;
    public object[] m_data;
}

/// <summary>
/// Per-page model: the item list, a vertical scroll in pixels (a larger value lifts the content),
/// the selected index (-1 for none) and an enabled flag that tap handling reads.
/// </summary>
class GridListPage
{

    public List<GridListData> m_items = new List<GridListData>();
    MWGridList m_list;
    GameObjectFreeList m_freelist;

    public int Scroll
    {
        get
        {
            return m_pageScroll;
        }

        set
        {
            m_pageScroll = value;
            m_dirty = true;
        }
    }

    int m_pageScroll;
    bool m_dirty;
    /// <summary>
    /// Index into m_items; RemoveItem adjusts it so it keeps pointing at the same entry.
    /// </summary>
    public int m_selected;
    public bool m_enabled;

    public GridListPage(MWGridList list, GameObjectFreeList freelist)
    {
        m_list = list;

        m_pageScroll = 0;
        m_selected = -1;

        m_enabled = true;

        m_freelist = freelist;
    }

    /// <summary>
    /// 加入項目，回傳index
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public int AddItem(params object[] args)
    {
        // The args array itself is stored. The returned index is the entry's position, so it drops
        // by one whenever RemoveItem deletes an earlier entry.
        var item = new GridListData();
        item.m_data = args;
        m_items.Add(item);
        m_dirty = true;
        return m_items.Count - 1;
    }

    /// <summary>
    /// Out-of-range indices are ignored. A live view is refreshed at once, and an off-screen entry
    /// picks up the new data when LayoutPage next gives it a view.
    /// </summary>
    public void UpdateItem(int idx, params object[] args)
    {
        if (idx >= 0 && idx < m_items.Count){
            m_items[idx].m_data = args;
            if (m_items[idx].m_item != null)
                m_items[idx].m_item.SetData (args);
        }
    }

    /// <summary>
    /// An out-of-range idx, including -1, clears the selection after notifying the old view.
    /// Entries without a live view can still be selected, and their OnSelect runs once LayoutPage
    /// creates the view.
    /// </summary>
    public void Select(int idx)
    {
        if (idx < 0 || idx >= m_items.Count){
            if (m_selected >= 0 && m_selected < m_items.Count && m_items[m_selected].m_item != null)
                m_items[m_selected].m_item.OnDeselect ();

            m_selected = -1;
            return;
        }

        // 不能選取
        if (m_items[idx].m_item != null && m_items[idx].m_item.CanSelect == false) return;

        // A refused select has already returned by this point, so the previous selection stays.
        // CanSelect is only consulted when the entry has a live view.
        if (m_selected >= 0 && m_selected < m_items.Count && m_items[m_selected].m_item != null){
            m_items[m_selected].m_item.OnDeselect ();
        }
        if (m_items[idx].m_item != null){
            m_items[idx].m_item.OnSelect ();
        }

        m_selected = idx;
    }

    /// <summary>
    /// Only notifies the view. The selection is changed separately by Select, which the tap handler
    /// calls first.
    /// </summary>
    public void Tap(int idx)
    {
        // 不能選取
        if (m_items[idx].m_item != null && m_items[idx].m_item.CanSelect == false) return;

        if (m_items[idx].m_item != null){
            m_items[idx].m_item.OnTap ();
        }
    }

    public void ClearSelection( )
    {
        Select (-1);
    }

    /// <summary>
    /// Hands the live view back to the pool and shifts m_selected so it still names the same entry.
    /// Example: with 5 selected, removing 2 leaves 4 selected, while removing 5 itself clears the
    /// selection.
    /// </summary>
    public void RemoveItem(int idx)
    {
        if (idx < 0 || idx >= m_items.Count)
            return;

        if (m_items[idx].m_item != null){
            m_freelist.ReturnBack(m_items[idx].m_item.gameObject);
            m_items[idx].m_item = null;
        }
        m_items.RemoveAt (idx);

        if (m_selected == idx)
            m_selected = -1;
        else if (m_selected > idx)
            m_selected--;
    }
}

/// <summary>
/// m_size is the visible area, extending right and down from the transform origin. Items are placed
/// in local space with y going negative downward.
/// </summary>
public class MWGridList : MonoBehaviour, IUIObject, IEZDragDrop
{
    /// <summary>
    /// Items per row. The layout and tap loops treat zero or less as 1.
    /// </summary>
    public int m_column;
    public MWGridListItem m_itemPrefab;

    /// <summary>
    /// Padding insets the grid from the edges of m_size. Spacing is added around every item, so one
    /// row advances by m_itemHeight + m_spacingTop + m_spacingBottom.
    /// </summary>
    public int m_padingLeft;
    public int m_padingRight;
    public int m_padingTop;
    public int m_padingBottom;

    public int m_spacingLeft;
    public int m_spacingRight;
    public int m_spacingTop;
    public int m_spacingBottom;

    public Vector2 m_size;
    public int m_itemWidth;
    public int m_itemHeight;

    /// <summary>
    /// When set, sideways drags are handled as vertical drags and pages never swipe.
    /// </summary>
    public bool m_disableDragPage;

    /// <summary>
    /// Receives the old and new page index just before a swipe changes CurrentPage; SetPage does
    /// not call it.
    /// </summary>
    public delegate void ChangePageCallback(int from, int to);
    bool m_dirty;
    /// <summary>
    /// m_checkDrag is true from PRESS until a move passes the drag threshold and fixes m_dragDir.
    /// </summary>
    bool m_checkDrag;
    enum DragDirection {NoDrag, Horizontal, Vertical};
    DragDirection m_dragDir;
    Vector3 m_dragStartPos;
    /// <summary>
    /// The page's scroll at the moment the drag direction was fixed; vertical drags add the
    /// pointer's y travel to it.
    /// </summary>
    int m_dragStartPageScroll;

    /// <summary>
    /// Horizontal offset of the current page during a swipe. A positive value shows the previous
    /// page sliding in from the left, a negative one the next page from the right.
    /// </summary>
    int m_pageHorizontalScroll;
    List<GridListPage> m_pages = new List<GridListPage>();

    /// <summary>
    /// World-space visible rectangle, recomputed by LayoutPage and passed to each view.
    /// </summary>
    Rect m_clippingRect;

    GameObjectFreeList m_freelist;

    int m_currentPage;
    int m_targetPage;


    /// <summary>
    /// Page-turn or snap-back enumerator stepped by Update. While it is non-null, OnInput ignores
    /// all input.
    /// </summary>
    IEnumerator m_pageMover;
    /// <summary>
    /// Seconds since the drag direction was fixed. A release within 0.5 of these counts as a flick.
    /// </summary>
    float m_dragTimer;

    public ChangePageCallback m_changePageCallback;

    /// <summary>
    /// Creates the view pool from the prefab and adds the BoxCollider that receives pointer input.
    /// SetSize, called from Start, gives the collider its extent.
    /// </summary>
    void Awake()
    {
        m_freelist = new GameObjectFreeList(this.m_itemPrefab.gameObject);
        
        m_dirty = true;

        m_checkDrag = false;
        m_dragDir = DragDirection.NoDrag;

        BoxCollider colider = gameObject.AddComponent<BoxCollider>();
    }

    void Start()
    {
        SetSize(m_size);
    }

    // Update is called once per frame
    void Update()
    {
        // Only the drag-direction step in OnInput resets this timer.
        m_dragTimer += Time.deltaTime;

        // The mover is advanced by hand, one MoveNext per frame, instead of running as a Unity
        // coroutine, so m_pageMover becoming null marks its end.
        if (m_pageMover != null)
        {
            if (!m_pageMover.MoveNext()){
                m_pageMover = null;
            }
        }

        // Any number of changes in one frame lead to a single layout pass.
        if (m_dirty)
        {
            LayoutList();
            m_dirty = false;
        }
    }

    /// <summary>
    /// add page, return page index
    /// </summary>
    /// <returns></returns>
    public int AddPage()
    {
        // The pool is also created here so pages can be added before Awake has run.
        if (m_freelist == null){
            m_freelist = new GameObjectFreeList(this.m_itemPrefab.gameObject);
        }

        m_pages.Add(new GridListPage(this, m_freelist));

        return m_pages.Count - 1;
    }

    /// <summary>
    /// Add Item, return index
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    public int AddItem(int page, params object[] args)
    {
        // page must be an index returned by AddPage.
        m_dirty = true;
        return m_pages[page].AddItem(args);
    }

    /// <summary>
    /// Does not mark the list dirty; the page pushes the data straight to a live view.
    /// </summary>
    public void UpdateItem(int page, int idx, params object[] args)
    {
        m_pages[page].UpdateItem (idx, args);
    }

    public void SelectItem(int page, int idx)
    {
        m_pages[page].Select (idx);
    }

    /// <summary>
    /// The layout pass that follows moves later items up into the freed slot.
    /// </summary>
    public void DeleteItem(int page, int idx)
    {
        m_pages [page].RemoveItem (idx);

        m_dirty = true;
    }

    /// <summary>
    /// 清除某一頁的選取紀錄
    /// </summary>
    /// <param name="pageIdx"></param>
    public void ClearPageSelection(int pageIdx)
    {
        GridListPage page = m_pages [pageIdx];
        page.ClearSelection ();
    }

    /// <summary>
    /// 清除所有的選取紀錄
    /// </summary>
    public void ClearAllSelection()
    {
        foreach (GridListPage page in m_pages)
        {
            page.ClearSelection ();
        }
    }

    /// <summary>
    /// Places every item of one page at horizontal offset `offset`: 0 for the current page, or one
    /// width to either side for a neighbor. Only items overlapping the visible height get a view,
    /// and the rest are returned to the pool.
    /// </summary>
    void LayoutPage(int pageIdx, int offset)
    {
        var page = m_pages[pageIdx];
        
        // Items fill rows left to right. Each takes m_spacingLeft before it and m_itemWidth +
        // m_spacingRight after it, and every col-th item starts a new row. Example: with
        // m_padingLeft 10, m_spacingLeft 4, m_itemWidth 80, m_spacingRight 4 and two columns,
        // items sit at x 14 and 102.
        int startX = m_padingLeft;
        int startY = m_padingTop + m_spacingTop;

        int col = m_column;
        if (col <= 0)
            col = 1;

        Vector3 offsetPos = transform.position;
        // Rebuilt from the current world position on every call, so moving the list updates the
        // clipping on the next layout.
        m_clippingRect = new Rect();
        m_clippingRect.xMin = offsetPos.x + m_padingLeft;
        m_clippingRect.xMax = offsetPos.x+ m_size.x - m_padingRight;
        m_clippingRect.yMin = offsetPos.y - m_size.y + m_padingBottom;
        m_clippingRect.yMax = offsetPos.y - m_padingTop;

        int scroll = page.Scroll;
        int row = 0;
        foreach(GridListData data in page.m_items)
        {
            startX += m_spacingLeft;


            int drawX = startX + offset;
            // Scroll is added to y, so a larger page scroll lifts the whole grid. Example: with
            // m_padingTop 10 and m_spacingTop 5 the first row sits at y -15, and with m_itemHeight
            // 100 and m_spacingBottom 5 the next row sits at -125.
            int drawY = -startY + scroll;


            int top = drawY - m_itemHeight;
            int bottom = drawY;
            // An item is culled when its lower edge (top) is above y 0 or its upper edge (bottom)
            // is below -m_size.y. Partly visible items keep a view and are trimmed by the clipping
            // rectangle. Example: with m_size.y 200, a row at -235 is culled.
            if (top > 0 || bottom < -m_size.y)
            {
                if (data.m_item != null)
                {
                    m_freelist.ReturnBack(data.m_item.gameObject);
                    data.m_item = null;
                }
            }
            else
            {
                if (data.m_item == null)
                {
                    // A pooled view is reused as it is, so SetData must overwrite everything the
                    // view shows. SetData runs on every layout pass, not only when a view is first
                    // assigned.
                    data.m_item = m_freelist.GetComp<MWGridListItem>();
                }
                data.m_item.transform.parent = this.transform;
                data.m_item.transform.localPosition = new Vector3(drawX, drawY, -1);
                data.m_item.SetData(data.m_data);

                // row counts items rather than grid rows, so this compares the item index with the
                // selection. OnSelect is repeated on each layout pass while the item stays
                // selected and visible.
                if (row == page.m_selected)
                    data.m_item.OnSelect();
                
                data.m_item.ClippingRect = m_clippingRect;
            }
            
            startX += m_itemWidth;
            startX += m_spacingRight;
            row++;

            if (row % col == 0)
            {
                startY += m_itemHeight;
                startY += m_spacingBottom;
                startY += m_spacingTop;

                startX = m_padingLeft;
            }
        }
    }

    /// <summary>
    /// Lays out immediately, for callers that need views positioned before the next Update.
    /// </summary>
    public void ForceLayoutList()
    {
        LayoutList();
        m_dirty = false;
    }

    void LayoutList(){

        if (m_pages.Count == 0) return;

        // 先更新前後頁面
        int prevPage = m_currentPage - 1;
        int nextPage = m_currentPage + 1;
        // Only the neighbor the swipe is revealing is laid out, one page width away, so the two
        // pages stay edge to edge. Example: on a 400-wide list dragged to -120, the next page sits
        // at x 280.
        if (m_pageHorizontalScroll < 0 && nextPage < m_pages.Count)
        {
            LayoutPage(nextPage, m_pageHorizontalScroll + (int)m_size.x);
        }
        else if (m_pageHorizontalScroll > 0 && prevPage >= 0)
        {
            LayoutPage(prevPage, m_pageHorizontalScroll - (int)m_size.x);
        }

        // 再更新現在的頁面
        LayoutPage(m_currentPage, m_pageHorizontalScroll);
    }

    /// <summary>
    /// clear items on page idx, if idx is invalid, do nothing
    /// should call only for cached pages
    /// </summary>
    void ClearPageItems(int pageIdx)
    {
        if (pageIdx < 0 || pageIdx >= m_pages.Count) return;

        // Returns views only. Data, selection and scroll are kept, so the page can be laid out
        // again later.
        GridListPage page = m_pages[pageIdx];
        foreach(GridListData data in page.m_items)
        {
            if (data.m_item != null){
                
                m_freelist.ReturnBack(data.m_item.gameObject);
                data.m_item = null;

            }
        }
    }
    /// <summary>
    /// clear all items and page
    /// </summary>
    public void ClearAll()
    {
        // The pages stay in m_pages with no items, so page indices remain valid. The pool is
        // cleared afterwards.
        for (int i = 0; i < m_pages.Count; ++i){
            ClearPage(i);
        }
        
        m_freelist.Clear();
    }

    public void ClearPage(int pageIdx)
    {
        if (pageIdx < 0 || pageIdx >= m_pages.Count)
            return;

        // 先清掉顯示Item的物件
        ClearPageItems (pageIdx);

        // 清除Page紀錄
        m_pages [pageIdx].ClearSelection ();
        // Assigning Scroll returns the page to its top.
        m_pages [pageIdx].Scroll = 0;
        m_pages [pageIdx].m_items.Clear ();
    }

    public void SetPageEnabled(int pageIdx, bool enabled)
    {
        if (pageIdx < 0 || pageIdx >= m_pages.Count)
            return;

        // Only views that exist now are notified. Tap handling checks the flag for the whole page.
        m_pages[pageIdx].m_enabled = enabled;
        GridListPage page = m_pages [pageIdx];
        foreach(GridListData data in page.m_items)
        {
            if (data.m_item != null){
                if (enabled)
                    data.m_item.OnItemEnable ();
                else
                    data.m_item.OnItemDisable ();
            }
        }
    }

    /// <summary>
    /// Eases the horizontal offset back to 0 through GUIHelpers.EaseIntFromTo. Its callback sets
    /// m_dirty at each step so the layout follows the animation. Afterwards the neighbor pages'
    /// views are returned to the pool.
    /// </summary>
    IEnumerator MoveBack()
    {
        // With nothing to undo, the enumerator ends at once and Update clears m_pageMover.
        if (m_pageHorizontalScroll == 0)
            yield break;
        
        IEnumerator easing = GUIHelpers.EaseIntFromTo(EZAnimation.EASING_TYPE.Linear, m_pageHorizontalScroll, 0, 0.4f, (int v)=>{
            m_pageHorizontalScroll = v;
            m_dirty = true;
        });
        while (easing.MoveNext())
            yield return null;

        ClearPageItems (m_currentPage + 1);
        ClearPageItems (m_currentPage - 1);
    }

    /// <summary>
    /// Slides the current page a full width toward the target: negative for a later page, positive
    /// for an earlier one. It then returns all three pages' views, reports the change, and makes
    /// the target current with offset 0 so the next layout draws it at rest. Example: with width
    /// 400 and target = current + 1, the offset eases to -400.
    /// </summary>
    IEnumerator TurnPage(int targetPage)
    {
        int scrollto = 0;
        if (targetPage > m_currentPage){
            scrollto = (int)-m_size.x;
        }
        else{
            scrollto = (int)(m_size.x);
        }

        IEnumerator easing = GUIHelpers.EaseIntFromTo (EZAnimation.EASING_TYPE.Linear, m_pageHorizontalScroll, scrollto, 0.4f, (int v)=>{
            m_pageHorizontalScroll = v;
            m_dirty = true;
        });
        while (easing.MoveNext())
            yield return null;

        ClearPageItems (m_currentPage + 1);
        ClearPageItems (m_currentPage);
        ClearPageItems (m_currentPage - 1);

        // The callback still sees the old CurrentPage.
        if (m_changePageCallback != null)
            m_changePageCallback (m_currentPage, targetPage);

        m_currentPage = targetPage;
        m_pageHorizontalScroll = 0;
        m_dirty = true;
    }

    /// <summary>
    /// Switches page with no animation and no callback; the new page is laid out on the next
    /// Update.
    /// </summary>
    public void SetPage(int idx)
    {
        
        ClearPageItems (m_currentPage);

        m_currentPage = idx;
        m_dirty = true;

    }
    /// <summary>
    /// Depends on the BoxCollider added in Awake. Centering it at (w/2, -h/2) makes the box cover
    /// the area right of and below the origin, which is where items are placed.
    /// </summary>
    public void SetSize(Vector2 size)
    {
        m_size =  size;

        BoxCollider colider = GetComponent<Collider>() as BoxCollider;
        colider.center = new Vector3(m_size.x * 0.5f, -m_size.y * 0.5f, 0);
        colider.extents = new Vector3(m_size.x * 0.5f, m_size.y * 0.5f, 0);

        m_dirty = true;

    }

    /// <summary>
    /// Reflects the last LayoutPage call.
    /// </summary>
    public Rect ClippingRect{
        get{
            return m_clippingRect;
        }
    }


    public int GetScroll(int page) {
        return m_pages[page].Scroll;
    }

    public void SetScroll(int page, int scroll) {
        m_pages[page].Scroll = scroll;
    }

    public int GetPageItemCount(int idx) {
        return m_pages[idx].m_items.Count;
    }

    public int PageCount{
        get{
            return m_pages.Count;
        }
    }

    public int CurrentPage{
        get{
            return m_currentPage;
        }
    }

    /// <summary>
    /// Here only a zero m_column is mapped to 1, while the layout and tap loops map any value below
    /// 1.
    /// </summary>
    public int Column{
        get{
            if (m_column == 0)
                return 1;
            
            return m_column;
        }
    }

    #region IUIObject 

    /// <summary>
    /// The IUIObject members report a control that is always enabled and has no container.
    /// GetControl returns this list so that it receives pointer events itself, and the delegate
    /// setters do nothing.
    /// </summary>
    public bool controlIsEnabled{
        get{
            return true;
        }
        set{
        }
    }
    public bool DetargetOnDisable{
        get{
            return false;
        }
        set{
        }
    }
    public IUIObject GetControl(ref POINTER_INFO ptr)
    {
        return this;
    }
    public IUIContainer Container{
        get{
            return null;
        }
        set{
        }
    }
    public bool RequestContainership(IUIContainer cont)
    {
        return false;
    }
    GameObject IUIObject.gameObject{
        get{
            return gameObject;
        }
    }
    Transform IUIObject.transform{
        get{
            return transform;
        }
    }
    string IUIObject.name{
        get{
            return name;
        }
    }
    public bool GotFocus()
    {
        return false;
    }
    /// <summary>
    /// Ignored while a page animation runs or when there are no pages.
    /// </summary>
    public void OnInput(POINTER_INFO ptr)
    {
        if (m_pageMover != null)
            return;

        if (m_pages.Count == 0)
            return;

        switch(ptr.evt)
        {
            // A new press reopens direction detection.
            case POINTER_INFO.INPUT_EVENT.PRESS:
            {
                m_checkDrag = true;
                m_dragDir = DragDirection.NoDrag;
            }
            break;

            case POINTER_INFO.INPUT_EVENT.RELEASE:
            break;

            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
            break;

            case POINTER_INFO.INPUT_EVENT.MOVE:
            {
                if (m_checkDrag)
                {
                    // 要確定一下才能知道方向
                    Vector3 delta = ptr.origPos - ptr.devicePos;
                    // The direction is fixed once the pointer has travelled twice the UI drag
                    // threshold. Sideways wins only if x is the larger axis, there is more than
                    // one page and swiping is allowed; otherwise the drag scrolls vertically.
                    if (delta.magnitude > UIManager.instance.dragThreshold* 2)
                    {
                        if (Mathf.Abs (delta.x) > Mathf.Abs (delta.y)
                            && m_pages.Count > 1 && m_disableDragPage == false)
                        {
                            m_dragDir = DragDirection.Horizontal;
                        }
                        else
                        {
                            m_dragDir = DragDirection.Vertical;
                        }

                        // Later deltas are measured from here rather than from the press point, so
                        // the threshold distance does not cause a jump.
                        m_dragStartPos = ptr.devicePos;
                        m_dragStartPageScroll = m_pages [m_currentPage].Scroll;
                        m_checkDrag = false;

                        m_dragTimer = 0;
                    }
                }
                else if (m_dragDir == DragDirection.Vertical)
                {
                    // The pointer's y travel is added to the scroll the page had when the drag
                    // started.
                    float yDelta = ptr.devicePos.y - m_dragStartPos.y;
                    var page = m_pages [m_currentPage];


                    // count total height
                    int rowCount = Mathf.CeilToInt ((float)m_pages [m_currentPage].m_items.Count / (float)Column);
                    // The scroll range is the total content height minus the padded visible
                    // height, never below 0. Example: 7 items in 2 columns make 4 rows; with item
                    // height 100 and spacings 5 + 5 that is 440, and a 300-high list with 10
                    // padding top and bottom shows 280, so scroll is clamped to 0..160. When the
                    // content fits, scroll stays unchanged.
                    int totalHeight = rowCount * (m_itemHeight + m_spacingTop + m_spacingBottom);

                    int maxscroll = totalHeight - ( (int)m_size.y - m_padingBottom - m_padingTop);
                    maxscroll = Mathf.Max(0, maxscroll);
                    if (maxscroll > 0)
                    {
                        int newscroll = Mathf.Clamp (m_dragStartPageScroll + (int)yDelta, 0, maxscroll);
                        if (page.Scroll != newscroll)
                        {
                            page.Scroll = newscroll;
                            m_dirty = true;
                        }
                    }
                }
                else if (m_dragDir == DragDirection.Horizontal)
                {
                    // The offset follows the pointer's x travel. It is limited to half a width
                    // toward a side with no page, and to one full width otherwise. Example: on the
                    // last page of a 400-wide list, a drag of -300 stops at -200.
                    float xDelta = ptr.devicePos.x - m_dragStartPos.x;
                    if ((int)xDelta != m_pageHorizontalScroll)
                    {
                        m_pageHorizontalScroll = (int)xDelta;

                        //left boundz
                        if (m_pageHorizontalScroll < 0 && m_currentPage + 1 >= m_pages.Count)
                        {
                            m_pageHorizontalScroll = Mathf.Max (m_pageHorizontalScroll, (int)(-m_size.x * 0.5f));
                        }
                        else if (m_pageHorizontalScroll > 0 && m_currentPage - 1 < 0)
                        {
                            m_pageHorizontalScroll = Mathf.Min (m_pageHorizontalScroll, (int)(m_size.x * 0.5f));
                        }
                        else
                        {
                            int maxScroll = (int)m_size.x;
                            m_pageHorizontalScroll = Mathf.Clamp (m_pageHorizontalScroll, -maxScroll, maxScroll);
                        }
                    }
                    m_dirty = true;
                }
            }
            break;

            case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE_OFF:
            {

                if (m_dragDir == DragDirection.NoDrag)
                {
                    Vector3 pos = MWGUIManagerMobile.ScreenToGUI(ptr.devicePos);
                    pos = transform.worldToLocalMatrix.MultiplyPoint (pos);

                }
                else if (m_pageHorizontalScroll != 0)
                {
                    // Release rules: past half a width with a page on that side, the page turns; a
                    // shorter drag still turns if released within 0.5 of the direction being
                    // fixed; otherwise the page eases back. Example: with width 400, an offset of
                    // 150 released at 0.3 turns to the previous page if there is one, but at 0.8
                    // it snaps back.
                    int halfPage = (int)(m_size.x * 0.5f);
                    // 滑唐過半直接滑過，半的話需要判斷速度來判斷時要繼續滑過去還是滑回來
                    if (m_pageHorizontalScroll > halfPage && m_currentPage - 1 >= 0)
                    {
                        m_pageMover = TurnPage(m_currentPage - 1);
                    }
                    else if (m_pageHorizontalScroll < -halfPage && m_currentPage + 1 < m_pages.Count)
                    {
                        m_pageMover = TurnPage(m_currentPage + 1);
                    }
                    else if (m_dragTimer < 0.5f)
                    {
                        if (m_pageHorizontalScroll > 0  && m_currentPage - 1 >= 0){
                            m_pageMover = TurnPage(m_currentPage - 1);
                        }
                        else if (m_pageHorizontalScroll < 0 && m_currentPage + 1 < m_pages.Count){
                            m_pageMover = TurnPage(m_currentPage + 1);
                        }
                        else{
                            m_pageMover = MoveBack();
                        }
                    }
                    else
                    {
                        m_pageMover = MoveBack();
                    }

                }

                // Vertical drags need no release step; the scroll stays where it was left.
                m_checkDrag = false;
                m_dirty = true;
                
            }
            break;

            case POINTER_INFO.INPUT_EVENT.TAP:
            {
                // Taps on a disabled page are ignored.
                if (m_pages[m_currentPage].m_enabled == false)
                    return;

                m_checkDrag = false;

                // The tap is converted into the list's local space so it can be compared with the
                // item coordinates LayoutPage uses.
                Vector3 pos = MWGUIManagerMobile.DeviceToGUI(ptr.devicePos);
                pos = transform.worldToLocalMatrix.MultiplyPoint (pos);


                int startX = m_padingLeft;
                int startY = m_padingTop + m_spacingTop;

                int col = m_column;
                if (col <= 0)
                    col = 1;

                GridListPage page = m_pages[m_currentPage];
                int scroll = page.Scroll;
                int row = 0;
                // Walks the items with the same grid arithmetic as LayoutPage at horizontal offset
                // 0. Once an item starts below the visible height, no later item can be visible,
                // so the loop stops.
                foreach (GridListData data in page.m_items)
                {
                    startX += m_spacingLeft;
                    int drawX = startX;
                    int drawY = -startY + scroll;

                    if (drawY < -m_size.y)
                    {
                        break;
                    }

                    int top = drawY - m_itemHeight;
                    int bottom = drawY;
                    int left = drawX;
                    int right = drawX + m_itemWidth;

                    // Items whose lower edge is above the view cannot be hit and are skipped, but
                    // they still advance the grid position.
                    if (top > 0)
                    {
                    }
                    else
                    {
                        // hit
                        if (pos.x >= left && pos.x < right
                            && pos.y <= drawY && pos.y > top)
                        {
                            // The hit box spans x from left up to, but not including, right, and y
                            // from drawY down to, but not including, top. The first item hit is
                            // selected and then tapped, so Select's checks and OnSelect run before
                            // OnTap.
                            page.Select (row);
                            page.Tap (row);
                            break;
                        }
                    }

                    startX += m_itemWidth;
                    startX += m_spacingRight;
                    row++;

                    if (row % col == 0)
                    {
                        startY += m_itemHeight;
                        startY += m_spacingBottom;
                        startY += m_spacingTop;

                        startX = m_padingLeft;
                    }
                }
            }
            break;
        }
    }
    /// <summary>
    /// Input and value-changed delegates are accepted and ignored.
    /// </summary>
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
    public object Data{
        get{
            return null;
        }
        set{
        }
    }
    #endregion 


    #region IEZDragDrop 
    /// <summary>
    /// The IEZDragDrop members describe a list that is never draggable, and they store nothing.
    /// </summary>
    public bool IsDraggable{
        get{
            return false;
        }
        set{
        }
    }
    public LayerMask DropMask{
        get{
            return 0;
        }
        set{
        }
    }
    public bool IsDragging{
        get{
            return false;
        }
        set{
        }
    }
    public GameObject DropTarget{
        get{
            return null;
        }
        set{
        }
    }
    public bool DropHandled{
        get{
            return false;
        }
        set{
        }
    }
    public float DragOffset{
        get{
            return 0;
        }
        set{
        }
    }
    public EZAnimation.EASING_TYPE CancelDragEasing{
        get{
            return default(EZAnimation.EASING_TYPE);
        }
        set{
        }
    }
    public float CancelDragDuration{
        get{
            return 0;
        }
        set{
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
