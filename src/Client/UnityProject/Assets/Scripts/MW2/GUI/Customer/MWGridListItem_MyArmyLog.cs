/*
 * Shows one log entry. The first label joins the entry's m_name with its GetDes() text in colour
 * C5; the second shows m_time through GetBeforeTimeDes in C1. Awake finds both labels with GetComp
 * by child name.
 */
using UnityEngine;
using ixtador;

public class MWGridListItem_MyArmyLog : MWGridListItem {

    SpriteText m_text1;
    SpriteText m_text2;

    ArmyLog m_armyLog;

    protected override void Awake()
    {
        base.Awake();

        m_text1 = GetComp<SpriteText>("text1");
        m_text2 = GetComp<SpriteText>("text2");
    }


    protected override void Start()
    {
        base.Start();
    }

    public override void SetData(object[] data)
    {
        // The base SetData runs first; after that, only data[0] is read.
        base.SetData(data);
        m_armyLog = (ArmyLog)data[0];
        m_text1.Text = GUIColors.C5 + m_armyLog.m_name + m_armyLog.GetDes();
        m_text2.Text = GUIColors.C1 + MWGUIStringUtility.GetBeforeTimeDes(m_armyLog.m_time);
    }

    protected override void Update()
    {
        base.Update();
    }

    public override Rect ClippingRect
    {
        set
        {
            Rect3D clippingRect = new Rect3D(value);
            m_text1.ClippingRect = clippingRect;
            m_text2.ClippingRect = clippingRect;
        }
    }
}
