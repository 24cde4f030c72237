/*
 * Looks up the button, the left and right icon sprites and the text label under named child
 * transforms when awakened; Start and Update do nothing.
 */
using UnityEngine;


public class ChatBtn : MonoBehaviour 
{
	private UIButton m_btn;

    private PackedSprite m_icoL;
    private PackedSprite m_icoR;

    private MWSuperLabel m_text;

	void Awake () 
	{
		m_btn = transform.Find("btn").GetComponent<UIButton>();
        m_icoL = transform.Find("icoL").GetComponent<PackedSprite>();
        m_icoR = transform.Find("icoR").GetComponent<PackedSprite>();
        m_text = transform.Find("text").GetComponent<MWSuperLabel>();
	}

	void Start () 
	{
	}

	void Update () 
	{
	
	}
}
