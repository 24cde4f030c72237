/*
 * Bug report thread row: data[0] is the message text and data[1] says whether it came from GM. GM
 * replies get a GM prefix, and the player's own messages are headed with the local player's name.
 * Height follows the label's unclipped size, so longer messages get taller rows.
 */
using UnityEngine;

public class MWListMobileItem_BugReport : MWListMobileItem
{
    public MWSuperLabel m_text;
    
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
        string gmReply = (string)data[0];
        bool isFromGM = (bool)data[1];
           
        string message;
        if (isFromGM)
        {
            message = MultiLang.Format("`c5`    GM回复：`c1`{0}",gmReply);
        }
        else
        {
            message = MultiLang.Format("`c4`[{0}]：\n    `c1`{1}",Globals.ME.m_Property.m_name, gmReply);            
        }
        m_text.Text = message;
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
            m_text.ClippingRect = new Rect3D(value);
        }
    }

    public override int Height
    {
        get
        {
            return (int)(m_text.UnClipedSize.y);
        }
    }
}
