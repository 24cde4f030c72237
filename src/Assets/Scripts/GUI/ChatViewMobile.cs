/*
 * Wraps the MWListMobile under the child "list": Add passes all its arguments as one item, Clear
 * empties the list, and Scroll reads or sets its scroll position.
 */
using UnityEngine;


public class ChatViewMobile : MonoBehaviour 
{
	private MWListMobile m_list;

	void Awake () 
	{
		m_list = transform.Find("list").GetComponent<MWListMobile>();
	}

	void Start () 
	{
	}

	void Update () 
	{
	
	}
	
    public void Add(params object[] args)
    {
        m_list.AddItem(args);
    }

    public void Clear()
    {
        m_list.Clear();
    }

    public int Scroll
    {
        set
        {
            m_list.Scroll = value;
        }
        get
        {
            return m_list.Scroll;
        }
    }
}
