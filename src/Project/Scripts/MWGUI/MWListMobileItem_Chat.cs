/*
 * Chat row: data[1] is the sender, data[2] the message, data[3] an Action<string> and data[4] the
 * talk type as a boxed int. The type picks the channel tag and color; notices show no sender.
 * Links clicked in the label are passed on to data[3].
 */
using UnityEngine;

public class MWListMobileItem_Chat : MWListMobileItem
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
        string channel = GUIColors.C1;
        string channelStr = string.Empty;

        UI_Chat.TalkType type = (UI_Chat.TalkType)(int)data[4];
        if(type == UI_Chat.TalkType.Army)
        {
            channel = GUIColors.C6;
            channelStr = GUIColors.C6+" [公会] ";
        }
        else if(type ==UI_Chat.TalkType.NOTICE)
        {
            channel = GUIColors.C5;
            channelStr = GUIColors.C5+" [公告] ";
        }
        else if(type!=UI_Chat.TalkType.World)
        {
            channel = GUIColors.C1;
            channelStr = GUIColors.C1+" [世界] ";
        }

        if (type != UI_Chat.TalkType.NOTICE)
        {
            //add hyper link
            m_text.Text = string.Format("{0}{1}<#(u){2}>：{3}{4}", channelStr, GUIColors.C4,
                data[1], channel, data[2]);
        }
        else
        {
            m_text.Text = string.Format("{0}{1}{2}", channelStr, channel, data[2]);
        }
        // The handler reads data[3] when a link is clicked, not when the row is filled, and
        // replaces any handler left over from the view's previous row.
        m_text.m_callback = delegate(MWSuperLabel sl, string link)
        {
            System.Action<string> callback = (System.Action<string>)data[3];
            callback(link);
        };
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
            // Five units of padding are added below the text.
            return (int)(m_text.UnClipedSize.y)+5;
        }
    }
}
