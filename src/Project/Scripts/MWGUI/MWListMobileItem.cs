/*
 * Base for row views in the mobile list: SetData fills a view from AddItem's arguments, and Height
 * must be correct right after SetData because the list measures rows that way.
 */
using UnityEngine;

public abstract class MWListMobileItem : MonoBehaviour
{
    protected virtual void Awake() {}
    protected virtual void Start() {}
    protected virtual void Update() {}

    public virtual void SetData(object[] data)
    {
    }

    public virtual void OnSelect()
    {
    }

    public virtual void OnDeselect()
    {
    }

    public virtual Rect ClippingRect
    {
        set
        {
        }
    }

    public abstract int Height {get;}
}
