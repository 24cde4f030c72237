/*
 * A list row for a private message, with a title label and a body label found by child name.
 * SetData fills them, Size reports the body's extent from the row origin, and the clip rectangle
 * is applied to both labels.
 */
using UnityEngine;

public class PrivateMessageItem : MWListItem
{
    MWSuperLabel m_title;
    MWSuperLabel m_text;

    void Awake()
    {
        m_title = transform.Find("title").GetComponent<MWSuperLabel>();
        m_text = transform.Find("text").GetComponent<MWSuperLabel>();
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void SetData(object[] args)
    {
        // Expects at least two non-null arguments: the title first, then the body.
        m_title.Text = args[0].ToString();
        m_text.Text = args[1].ToString();
    }

    public override Vector2 Size
    {
        get 
        {
            // The body sits below and to the right of the origin, so its offset is added. For
            // example, pixel size (200,40) at local (10,-25) gives (210,65).
            Vector2 size = m_text.PixelSize;
            size.y += -m_text.transform.localPosition.y;
            size.x += m_text.transform.localPosition.x;
            return size; 
        }
    }

    public override Rect ClippingRect
    {
        set
        {
            // One Rect3D is shared by both labels so they clip together.
            Rect3D clip = new Rect3D(value);
            m_text.ClippingRect = clip;
            m_title.ClippingRect = clip;
        }
    }

    public override void OnMouseOver()
    {
    }

    public override void OnMouseLeave()
    {
    }

    public override void OnSelected()
    {
    }

    public override void OnDeselected()
    {
    }
}
