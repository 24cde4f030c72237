/*
 * Base view for one MWGridList cell. The list pools these views, passes each entry's AddItem or
 * UpdateItem arguments to SetData, sets ClippingRect during layout, and calls the select, tap and
 * enable hooks. Every hook does nothing here and CanSelect is true, so subclasses override only
 * what they need.
 */
using UnityEngine;

public class MWGridListItem : MonoBehaviour
{
    // Use this for initialization
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }

    public virtual void SetData(object[] data)
    {
    }

    public virtual Rect ClippingRect {
        set{
        }
    }

    public virtual bool CanSelect {
        get{ return true; }
    }

    public virtual void OnTap(){
    }

    public virtual void OnSelect()
    {
    }

    public virtual void OnDeselect()
    {
    }

    public virtual void OnItemEnable()
    {
    }

    public virtual void OnItemDisable()
    {
    }

    public T GetComp<T>(string path) where T : Component
    {
        Transform obj = transform.Find(path);
        if (obj == null) return null;

        return obj.GetComponent<T>();
    }
}
