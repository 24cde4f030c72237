/*
 * Base MonoBehaviour for tab content. It keeps a saved object array, a tab type number, a
 * child-component lookup and a Close that destroys the object; subclasses override the lifecycle
 * hooks and StartPreData.
 */
using UnityEngine;

/// <summary>
/// Tab页内容
/// </summary>
public class UI_TabContent : MonoBehaviour
{
    private object[] m_preData;
    private int m_tabType;

    #region
    protected virtual void Awake()
    {
        // An empty array means LoadPreData returns a non-null value before anything is saved.
        m_preData = new object[] { };
    }

    protected virtual void OnDestroy()
    {

    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {

    }
    #endregion
    public virtual void StartPreData(object[] args)
    {

    }
    protected void SavePreData(params object[] args)
    {
        // Stores the params array as passed, replacing any earlier save.
        m_preData = args;
    }

    public object[] LoadPreData()
    {
        return m_preData;
    }

    public int TabType 
    {
        get
        {
            return m_tabType;
        }
        set
        {
            m_tabType = value;
        }
    }

    /// <summary>
    /// Returns null when the path is not found, rather than throwing.
    /// </summary>
    public T GetComp<T>(string path) where T : Component
    {
        Transform tf = transform.Find(path);
        if (tf == null)
        {
            return null;
        }
        return tf.GetComponent<T>();
    }

    public virtual void Close()
    {
        MonoBehaviour.Destroy(this.gameObject);
    }
}
