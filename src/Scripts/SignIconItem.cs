/*
 * A list row that shows one icon. The icon is a PackedSprite on the child named "icon". SetData
 * plays the animation named by the first argument. Size and clipping are taken from that sprite.
 */
using UnityEngine;

public class SignIconItem : MWListItem
{
    PackedSprite m_icon;

    void Awake()
    {
        m_icon = transform.Find("icon").GetComponent<PackedSprite>();
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void SetData(params object[] args)
    {
        // The first argument must be a string, or the cast throws.
        string iconName = (string)args[0];
        m_icon.PlayAnim(iconName);
    }

    public override Vector2 Size
    {
        get 
        {
            Vector2 size = new Vector2(m_icon.height, m_icon.width);
            return size; 
        }
    }

    public override Rect ClippingRect
    {
        set
        {
            // The list's clip rectangle is wrapped as a Rect3D for the sprite.
            Rect3D clip = new Rect3D(value);
            m_icon.ClippingRect = clip;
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
