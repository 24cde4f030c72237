/*
 * Shows an item's attributes as a two-column text list that scrolls by drag and is clipped to this
 * object's collider bounds. SetItemBase gets a flat string list from GetBaseList, where even
 * entries are labels and odd entries are values. It lays them out on pooled SpriteText rows under
 * a child container and sums the pair heights into m_high. GetBaseList picks a builder by item
 * type and then appends price rows, and OnInput turns a drag into a container offset bounded by
 * m_high. m_ppm must be set before SetItemBase, because the builders read equipment, signs, stones
 * and money from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemBasePrefab : MonoBehaviour,IUIObject, IEZDragDrop
{
    /// <summary>
    /// Prefab instantiated for each new row; it must carry a SpriteText component, which
    /// SetItemBase fetches with GetComponent.
    /// </summary>
    public GameObject m_textPrefab;

    /// <summary>
    /// Child created in Awake that parents every row, so scrolling moves only this transform's
    /// local y.
    /// </summary>
    private Transform m_container;

    /// <summary>
    /// Current scroll offset in local units: 0 shows the top, and OnInput allows at most m_high
    /// minus the collider height.
    /// </summary>
    private int m_scroll = 0;

    /// <summary>
    /// World-space clip rectangle taken from the collider at the last SetItemBase and reapplied to
    /// every row while dragging.
    /// </summary>
    private Rect3D m_clippingRect;

    /// <summary>
    /// True from a press until a drag passes the threshold; while true, drag events only measure
    /// distance and do not scroll.
    /// </summary>
    private bool m_checkDrag = false;

    /// <summary>
    /// Scroll offset captured when scrolling begins; each later drag adds the vertical pointer
    /// delta to it.
    /// </summary>
    private int m_dragStartScroll = 0;

    /// <summary>
    /// Pointer position captured when scrolling begins, against which later drag deltas are
    /// measured.
    /// </summary>
    private Vector3 m_dragStartPos = Vector3.zero;

    /// <summary>
    /// Local x of the label column (even list entries).
    /// </summary>
    private int m_x1 = -2;

    /// <summary>
    /// Local x of the value column (odd list entries).
    /// </summary>
    private int m_x2 = 126;

    private int m_num = 5;

    private int m_y = 0;

    /// <summary>
    /// Total laid-out height: each label/value pair adds its text height plus 1.
    /// </summary>
    private float m_high = 0;

    /// <summary>
    /// Row pool that grows to the longest list shown and never shrinks; rows beyond the current
    /// list are blanked.
    /// </summary>
    private List<SpriteText> m_textList = new List<SpriteText>();

    /// <summary>
    /// Player data read by the builders; ItemMessPrefab.SetPPM assigns it.
    /// </summary>
    public PlayerPropertyMain m_ppm;

    protected void Awake()
    {
        // The container sits at zero local offset, so row positions and the scroll value are both
        // relative to this object.
        GameObject goContainer = new GameObject("container");
        goContainer.transform.parent = this.transform;
        goContainer.transform.localPosition = Vector3.zero;
        m_container = goContainer.transform;
    }

    protected void Start()
    {
    }

    protected void Update()
    {
    }

    protected void OnDestroy()
    {
    }

    public void SetItemBase(ItemSlotInfo isi, bool isSelf)
    {
        // A new item always starts scrolled to the top.
        m_scroll = 0;
        m_container.transform.localPosition = new Vector3(0f, (float)m_scroll, 0f);
        Vector3 pos = this.transform.position;
        // Requires a collider; its world bounds define both the clip area and, in OnInput, the
        // visible height.
        Bounds meshBoundInWorld = this.collider.bounds;
        Rect rect = new Rect
        {
            xMin = meshBoundInWorld.min.x,
            xMax = meshBoundInWorld.max.x,
            yMin = meshBoundInWorld.min.y,
            yMax = meshBoundInWorld.max.y
        };

        Rect3D rect3D = new Rect3D(rect);
        m_clippingRect = rect3D;

        List<string> list = GetBaseList(isi, isSelf);

        // Existing rows are reused by index and only the extra ones are instantiated.
        int oldLen = m_textList.Count;
        m_high = 0;
        for (int i = 0; i < list.Count; ++i )
        {
            SpriteText st;
            if (i < oldLen)
            {
                st = m_textList[i];
            }
            else
            {
                GameObject go = Instantiate(m_textPrefab) as GameObject;
                go.transform.parent = m_container;
                go.name = "text" + i;

                st = go.GetComponent<SpriteText>();
                m_textList.Add(st);
            }

            Vector3 pos1;
            // Both cells of a pair share the same y, because m_high only advances after the odd
            // (value) entry.
            if (i % 2 == 0)
            {
                pos1 = new Vector3(m_x1, -m_high, -0.1f);
            }
            else
            {
                pos1 = new Vector3(m_x2, -m_high, -0.1f);
            }

            st.gameObject.transform.localPosition = pos1;

            st.Text = list[i];

            // The pair's height is the value's height, or the label's height when the value is
            // empty. For example, a label 12 high with an empty value adds 13, so a pair is never
            // zero-height.
            if (i%2 != 0)
            {
                if (!string.IsNullOrEmpty(list[i]))
                {
                    m_high += st.UnClipedSize.y + 1;
                }
                else
                {
                    m_high += m_textList[i - 1].UnClipedSize.y + 1;
                }
            }

            // Every row is clipped to the same rectangle so text scrolled outside the collider is
            // cut off.
            st.ClippingRect = rect3D;
        }

        // Surplus rows from a longer earlier list are emptied rather than destroyed, so they stay
        // in the pool.
        for (int i = list.Count; i < m_textList.Count; ++i)
        {
            m_textList[i].Text = string.Empty;
        }
    }

    /// <summary>
    /// Shows or hides the child named "content"; showing it also empties every pooled row.
    /// </summary>
    private void ShowScrollMess(bool show)
    {
        Transform content = this.transform.Find("content");
        if(show)
        {
            MWGUITools.ShowGameObject(content.gameObject,-0.1f);

            for (int i = 0; i < m_textList.Count; ++i )
            {
                m_textList[i].Text = string.Empty;
            }
        }
        else
        {
            MWGUITools.HideGameObject(content.gameObject);
        }
    }

    /// <summary>
    /// Builds the label/value list. Wear items get equipment details; material, exchange, gift, pet
    /// and life items get description and stack count; any other type gets only the description.
    /// </summary>
    private List<string> GetBaseList(ItemSlotInfo isi, bool isSelf)
    {
        List<string> outList;
        switch (isi.itemData.m_itemType)
        {
            case ItemType.IT_Wear:
                outList = GetEquipMess(isi, isSelf);
                break;
            case ItemType.IT_Material:
            case ItemType.IT_DuihuanQuan:
            case ItemType.IT_Gift:
            case ItemType.IT_Pet:
            case ItemType.IT_Life:
                outList = GetDuiDieItemMess(isi, isSelf);
                break;
            default:
                outList = GetDefaultMess(isi, isSelf);
                break;
        }

        if (isSelf)
        {
            // For the player's own item, a price pair is added only when the sell price is
            // nonzero.
            if (isi.itemData.m_sellPrice != 0)
            {
                outList.Add(GUIColors.C1 + "价格");
                outList.Add(GUIColors.C1 + isi.itemData.m_sellPrice +"银币");
            }
        }
        else
        {
            int selfYinbi = m_ppm.m_money;
            // The price label turns C9 when the player's money is below the buy price and stays C1
            // when it covers it.
            string color = (selfYinbi >= isi.itemData.m_buyPrice) ? GUIColors.C1 : GUIColors.C9;

            List<string> priceList = isi.itemData.GetPriceList();
            // Uses at most the first two price entries. The second gets an empty label so it sits
            // directly under the first; with three prices, the third is skipped by the break.
            for (int i = 0; i < priceList.Count; ++i)
            {
                if(i == 0)
                {
                    outList.Add(color + "价格");
                    outList.Add(priceList[i]);
                }
                else if (i == 1)
                {
                    outList.Add(string.Empty);
                    outList.Add(priceList[i]);
                    break;
                }
            }
        }

        return outList;
    }

    /// <summary>
    /// Description in the label column with an empty value cell.
    /// </summary>
    private List<string> GetDefaultMess(ItemSlotInfo isi, bool isSelf)
    {
        List<string> outList = new List<string>();
        outList.Add(GUIColors.C1 + isi.itemData.m_desString);
        outList.Add(string.Empty);
        return outList;
    }

    /// <summary>
    /// Description pair followed by a stack-count pair showing the slot's count.
    /// </summary>
    private List<string> GetDuiDieItemMess(ItemSlotInfo isi, bool isSelf)
    {
        List<string> outList = new List<string>();
        outList.Add(GUIColors.C1 + isi.itemData.m_desString);
        outList.Add(string.Empty);
        outList.Add(string.Format("{0}堆叠数量", GUIColors.C1));
        outList.Add(GUIColors.C1 + isi.count);
        return outList;
    }

    /// <summary>
    /// Equipment list: base attributes at the equip's enhancement level, then sign and stone
    /// sections for the player's own item, then the suit section for every item.
    /// </summary>
    private List<string> GetEquipMess(ItemSlotInfo isi,bool isSelf)
    {
        List<string> outList = new List<string>();

        EquipInfo ei;
        if (m_ppm.m_equips.ContainsKey(isi.m_equipIndex))
        {
            ei = m_ppm.m_equips[isi.m_equipIndex];
        }
        else
        {
            // When the equip index is not in the player's equipment, a level-0 EquipInfo built
            // from the item's equip id stands in for it.
            ei = new EquipInfo(isi.itemData.m_equipID, 0);
        }

        outList.Add(string.Format("{0}基础属性", GUIColors.C5));
        outList.Add(string.Empty);
        outList.Add(string.Format("{0}强化等级", GUIColors.C1));
        outList.Add(GUIColors.C1 + ei.Lv);

        ServerCharCal scc = new ServerCharCal();
        // Attributes are computed from the equip id and level, and each described entry supplies
        // one label/value pair.
        Dictionary<int, List<float>> dataDict = scc.calEquip(ei.m_data.m_id, ei.m_level);
        List<string[]> attribs2 = MWGUIStringUtility.MobileGetSkillValueDes(dataDict);

        for (int i = 0; i < attribs2.Count; ++i)
        {
            outList.Add(GUIColors.C1 + attribs2[i][0]);
            outList.Add(GUIColors.C1 + attribs2[i][1]);
        }

        if (isSelf)
        {
            List<SignInfo> signList = GetSignList(isi.m_equipIndex);
            if (signList.Count > 0)
            {
                outList.Add(string.Format("{0}附加属性", GUIColors.C5));
                outList.Add(string.Empty);
                for (int i = 0; i < signList.Count; ++i)
                {
                    SignInfo si = signList[i];
                    SignData sd = Globals.Instance.SignTable.GetSignData(si.m_signId);
                    // Both cells take the color for the sign's quality; the label is the
                    // description for its attribute type, and the value is m_digit1.
                    outList.Add(MWGUIStringUtility.GetColorBySignQuality(sd.m_quality) + MWGUIStringUtility.DES_OF_TYPE[(int)sd.m_attrType]);
                    outList.Add(MWGUIStringUtility.GetColorBySignQuality(sd.m_quality) + si.m_digit1);
                }
            }

            int ppmLevel = m_ppm.m_parentPro.m_level;
            int num = ppmLevel / 10 - 1;

            List<StoneInfo> stoneList = GetStoneList(isi.m_equipIndex);
            if (stoneList.Count > 0)
            {
                outList.Add(string.Format("{0}宝石镶嵌", GUIColors.C5));
                outList.Add(string.Empty);

                for (int i = 0; i < stoneList.Count; ++i)
                {
                    StoneInfo stoneInfo = stoneList[i];
                    List<ServerExtData> attrs = stoneInfo.GetAttrs();
                    string str = string.Empty;
                    // All of a stone's attributes are concatenated into one value cell, each
                    // written as description, " +", and value.
                    for (int j = 0; j < attrs.Count; ++j)
                    {
                        ServerExtData sed = attrs[j];
                        str += MWGUIStringUtility.DES_OF_TYPE[sed.extType] + " +" + MWGUIStringUtility.GetValueOfType(sed.extType, sed.value);
                    }
                    outList.Add(MWGUIStringUtility.GetColorByStoneQuality(stoneInfo.m_data.m_quality) + stoneInfo.m_data.m_name);
                    outList.Add(GUIColors.C4 + str);
                }
            }


        }

        // The suit section is appended for own and other items alike.
        List<string> suitDes = GetSuitDes(m_ppm,isi.itemData, ei);
        outList.AddRange(suitDes);

        return outList;
    }

    /// <summary>
    /// Collects every sign stored under equipIndex in m_signs, in dictionary order; returns an
    /// empty list when that index has none.
    /// </summary>
    private List<SignInfo> GetSignList(int equipIndex)
    {
        List<SignInfo> list = new List<SignInfo>();
        Dictionary<int, Dictionary<int, SignInfo>> dict = m_ppm.m_signs;

        foreach (KeyValuePair<int, Dictionary<int, SignInfo>> pair in dict)
        {
            int eqIndex = pair.Key;
            if (eqIndex == equipIndex)
            {
                Dictionary<int, SignInfo> signDict = pair.Value;
                foreach (KeyValuePair<int, SignInfo> sigPair in signDict)
                {
                    list.Add(sigPair.Value);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Collects the stones inlaid in equipIndex by resolving each stored stone index through
    /// m_stones; an index missing from m_stones throws KeyNotFoundException.
    /// </summary>
    private List<StoneInfo> GetStoneList(int equipIndex)
    {
        List<StoneInfo> list = new List<StoneInfo>();
        Dictionary<int, Dictionary<int, int>> dict = m_ppm.m_stoneEquips;
        Dictionary<int, StoneInfo> stoneAll = m_ppm.m_stones;
        foreach (KeyValuePair<int, Dictionary<int, int>> pair in dict)
        {
            int eqIndex = pair.Key;
            if (eqIndex == equipIndex)
            {
                Dictionary<int, int> stoneDict = pair.Value;
                foreach (KeyValuePair<int, int> stonePair in stoneDict)
                {
                    int stIndx = stonePair.Value;
                    StoneInfo si = stoneAll[stIndx];
                    list.Add(si);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Builds the suit title and the 2-, 4- and 6-piece effect blocks for the equip's suit.
    /// </summary>
    private List<string> GetSuitDes(PlayerPropertyMain ppm, ItemData item,EquipInfo equip)
    {
        List<string> outList = new List<string>();
        // Takes two characters starting at index 9 of the equip name, so names shorter than 11
        // characters throw ArgumentOutOfRangeException.
        string suitName = equip.m_data.m_name.Substring(9, 2);
        string title = string.Format("{0}{1}套装", GUIColors.C5, suitName);
        outList.Add(title);
        outList.Add(string.Empty);
        string[] textList = {"两件的效果：","四件的效果：","六件的效果："};
        ServerCharCal scc = new ServerCharCal();
        Dictionary<int, List<float>>[] attArr = {
            new Dictionary<int, List<float>>(),
            new Dictionary<int, List<float>>(),
            new Dictionary<int, List<float>>()
        };

        int[] needs = { 2, 4, 6 };

        Dictionary<int, List<float>>dict = null;
        for (int i = 0; i < needs.Length;++i )
        {
            // Each threshold gets its own dictionary copied from calSuit for the item's equip id
            // and that piece count.
            dict = scc.calSuit(item.m_equipID, needs[i]);
            foreach (KeyValuePair<int, List<float>> pair in dict)
            {
                attArr[i].Add(pair.Key, pair.Value);
            }
        }

        List<string> attList = new List<string>();
        string beginStr = " +";
        for (int i = 0; i < attArr.Length; ++i)
        {
            outList.Add(GUIColors.C1 + textList[i]);
            string color = GetSuitColor(i, equip.m_data.m_suitID);

            List<string> values = MWGUIStringUtility.GetSkillValueDes(attArr[i], beginStr);
            string content = string.Empty;
            // Keeps the two-column pairing. For values ["A", "B"] it emits heading, A, empty, B,
            // giving the pairs (heading, A) and (empty, B).
            for (int j = 0; j < values.Count; ++j)
            {
                if (j != 0)
                {
                    outList.Add(string.Empty);
                }
                outList.Add(color + values[j]);
            }
            attList.Add(content);
        }

        int suitNum = ppm.GetSelfSuitCountBySuitId(equip.m_data.m_suitID);

        return outList;
    }

    /// <summary>
    /// Returns C5 when the player wears at least the threshold number of pieces for index i (2, 4,
    /// 6), else C1. For example, with 4 pieces worn, indices 0 and 1 are highlighted and index 2 is
    /// not.
    /// </summary>
    private string GetSuitColor(int i,int suitId)
    {
        int[] needs = { 2, 4, 6 };
        int suitNum = m_ppm.GetSelfSuitCountBySuitId(suitId);
        int need = needs[i];
        if (suitNum >= need)
        {
            return GUIColors.C5;
        }
        else
        {
            return GUIColors.C1;
        }
    }




    #region IUIObject 成员

    /// <summary>
    /// Reports the control as always enabled and ignores assignments, as do the other interface
    /// properties here.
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
    /// Returns itself, so pointer input over this object is routed to OnInput.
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

    /// <summary>
    /// A press arms drag detection; scrolling starts once the pointer has moved more than twice
    /// UIManager's drag threshold from its origin.
    /// </summary>
    public void OnInput(POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_checkDrag = true;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                break;
            case POINTER_INFO.INPUT_EVENT.DRAG:
                if (m_checkDrag)
                {
                    Vector3 distance = ptr.origPos - ptr.devicePos;
                    if (distance.magnitude > UIManager.instance.dragThreshold * 2)
                    {
                        // begin drag
                        m_dragStartPos = ptr.devicePos;
                        m_dragStartScroll = m_scroll;
                        m_checkDrag = false;
                    }
                }
                else
                {
                    //drag
                    float dy = ptr.devicePos.y - m_dragStartPos.y;
                    // Scroll limit is content height minus visible height. Example: m_high 300 and
                    // collider height 200 give max 100; a start of 0 plus dy 40 scrolls to 40, and
                    // dy 150 is clamped to 100.
                    int high = (int)m_high;
                    int max = high - (int)collider.bounds.size.y;
                    max = Mathf.Max(0, max);
                    // When the content fits inside the collider, max is 0 and m_scroll keeps its
                    // value.
                    if (max > 0)
                        {
                            m_scroll = Mathf.Clamp(m_dragStartScroll + (int)dy, 0, max);
                    }

                    m_container.transform.localPosition = new Vector3(0f, (float)m_scroll, 0f);
                    // The clip rectangle is reassigned to every row after the container moves.
                    foreach (SpriteText st in m_textList)
                    {
                        st.ClippingRect = m_clippingRect;
                    }
                }
                break;
            // Release, inside or outside, disarms detection; it does not reset an active scroll.
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                m_checkDrag = false;
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
                break;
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
            return 0;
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
            return 0f;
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
            return 0f;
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

    /// <summary>
    /// Explicit IUIObject members forward to the MonoBehaviour's own gameObject, transform and
    /// name.
    /// </summary>
    GameObject IUIObject.gameObject
    {
        get { return base.gameObject; }
    }

    Transform IUIObject.transform
    {
        get { return base.transform; }
    }

    string IUIObject.name
    {
        get { return base.name; }
    }

    #endregion
}
