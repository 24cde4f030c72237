/*
 * Base component for a GUI page: it gives subclasses empty virtual Unity lifecycle methods, a
 * typed child lookup by path, and closing by destroying the page's GameObject. RequestClose just
 * calls Close unless a subclass overrides it.
 */
using UnityEngine;

public class MWGUIPageMobile : PackableStub
{

    // Use this for initialization
    protected virtual void Awake()
    {

    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }

    public T GetComp<T>(string path) where T : Component
    {
        Transform obj = transform.Find(path);
        if (obj == null) return null;

        return obj.GetComponent<T>();
    }

    public virtual void Close()
    {
        Destroy( this.gameObject );
    }

    public virtual void RequestClose()
    {
        Close();
    }

}
