using UnityEngine;

// A sprite of one picture: a quad of m_size showing the part m_uvRect (in texels) of its material's texture,
// cut to ClippingRect. Nothing is drawn here; m_isDirty marks that the quad is to be built again.
[RequireComponent(typeof(MeshRenderer))]
public class MWSimpleSprite : MonoBehaviour
{
    public Vector2 m_size;
    protected Rect m_uvRect;
    protected bool m_isDirty;
    protected bool m_awake;
    private Rect m_clippingRect;

    protected virtual void Awake()
    {
        m_awake = true;
        m_isDirty = true;
    }

    protected virtual void Start()
    {
    }

    public bool Visible
    {
        get { return renderer.enabled; }
        set { renderer.enabled = value; }
    }

    public Rect ClippingRect
    {
        get { return m_clippingRect; }
        set
        {
            m_clippingRect = value;
            m_isDirty = true;
        }
    }
}
