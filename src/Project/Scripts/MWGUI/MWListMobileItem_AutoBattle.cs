/*
 * Auto-battle row that is one of three kinds (a title, an info text or a separator line), picked
 * by an int in data[0]. Each kind has its own child object, made from its prefab the first time
 * that kind is shown and kept afterwards, so a pooled row switches kinds by toggling children.
 * Height and clipping both branch on the kind stored by the last SetData, so SetData has to come
 * first.
 */
using UnityEngine;

public class MWListMobileItem_AutoBattle : MWListMobileItem
{
    public GameObject m_titlePrefab;
    public GameObject m_infoPrefab;
    public GameObject m_spPrefab;

    private GameObject m_title;
    private GameObject m_info;
    private GameObject m_sp;

    public enum Type
    {
        Title = 0,
        Info = 1,
        Line = 2,
    }

    /// <summary>
    /// Title until SetData runs, so Height reads 38 on a row that was never filled.
    /// </summary>
    private Type m_type;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public override void SetData(object[] data)
    {
        // Every child is turned off first so only the kind being shown stays active when a view is
        // reused.
        if (m_info != null)
        {
            m_info.gameObject.SetActiveRecursively(false);
        }
        if (m_title != null)
        {
            m_title.gameObject.SetActiveRecursively(false);
        }
        if (m_sp != null)
        {
            m_sp.gameObject.SetActiveRecursively(false);
        }


        // data[0] holds the kind as a boxed int and data[1] the text for Title and Info; a Line
        // row reads only data[0].
        Type type = (Type)(int)data[0];
        m_type = type;

        if (type == Type.Title)
        {
            string infoName = (string)data[1];
            SetTitle(infoName);
        }
        else if (type == Type.Info)
        {
            SetInfo((string)data[1]);
        }
        else if (type == Type.Line)
        {
            SetLine();
        }

    }

    public override void OnSelect()
    {
    }

    public override void OnDeselect()
    {
    }

    public override Rect ClippingRect
    {
        set
        {
            Rect3D rect = new Rect3D(value);
            switch (m_type)
            {
                case Type.Info:
                    MWSuperLabel superLabel = m_info.GetComponent<MWSuperLabel>();
                    superLabel.ClippingRect = rect;
                    break;
                case Type.Line:
                    PackedSprite[] sprites = m_sp.GetComponentsInChildren<PackedSprite>();
                    foreach (PackedSprite sprite in sprites)
                    {
                        sprite.ClippingRect = rect;
                    }
                    break;
                // The title clips both its "text" child label and its own sprite; the sprite takes
                // the plain Rect rather than the Rect3D.
                case Type.Title:
                    Transform textTransform = m_title.transform.FindChild("text");
                    MWSuperLabel titleLabel = textTransform.GetComponent<MWSuperLabel>();
                    titleLabel.ClippingRect = rect;

                    MWSimpleSprite m = m_title.GetComponent<MWSimpleSprite>();
                    m.ClippingRect = value;
                    break;
            }

        }
    }

    public override int Height
    {
        get
        {
            switch (m_type)
            {
                case Type.Info:
                    // Info rows are as tall as their label's unclipped text; Line and Title rows
                    // use fixed heights.
                    return (int)(m_info.GetComponent<MWSuperLabel>().UnClipedSize.y);
                case Type.Line:
                    return 4;
                case Type.Title:
                    return 38;
                default:
                    return 0;
            }
        }
    }

    private void SetTitle(string str)
    {
        // The child is made on the first call only and placed at this row's origin; later calls
        // just reactivate it.
        if (m_title == null)
        {
            m_title = Object.Instantiate(m_titlePrefab) as GameObject;
            m_title.transform.parent = this.transform;
            m_title.transform.localPosition = Vector3.zero;
        }

        m_title.gameObject.SetActiveRecursively(true);
        Transform textTransform = m_title.transform.FindChild("text");
        MWSuperLabel titleLabel = textTransform.GetComponent<MWSuperLabel>();
        titleLabel.Text = str;
    }

    private void SetInfo(string str)
    {
        if (m_info == null)
        {
            m_info = Object.Instantiate(m_infoPrefab) as GameObject;
            m_info.transform.parent = this.transform;
            m_info.transform.localPosition = Vector3.zero;
        }
        m_info.gameObject.SetActiveRecursively(true);
        MWSuperLabel superLabel = m_info.GetComponent<MWSuperLabel>();
        superLabel.Text = str;
    }

    private void SetLine()
    {
        if (m_sp == null)
        {
            m_sp = Object.Instantiate(m_spPrefab) as GameObject;
            m_sp.transform.parent = this.transform;
            m_sp.transform.localPosition = Vector3.zero;
        }
        m_sp.gameObject.SetActiveRecursively(true);
    }
}
