/*
 * A 339 by 30 checkbox row for an MWListItem list. SetData takes an id, the label text and an
 * enabled flag. Only enabled rows are selectable, and selecting one ticks the check. Deselecting
 * clears the check whether or not the row is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(UIStateToggleBtn))]
public class ArmyBossSettingItem : MWListItem
{
	private UIStateToggleBtn m_checkBtn = null;
	private bool m_enabled = false;
	 
	// Use this for initialization
	void Awake()
	{
		m_checkBtn = transform.Find("check").GetComponent<UIStateToggleBtn>();
		// The toggle's own collider is switched off, so the toggle changes state only through
		// OnSelected and OnDeselected.
		m_checkBtn.collider.enabled = false;
	}

	public override void SetData (params object[] args)
	{
		int id = (int)args[0];
		string text = (string)args[1];
		m_enabled = (bool)args[2];
		m_checkBtn.Text = text;
	}

    public override Vector2 Size {
        get {
            return new Vector2(339, 30);
        }
    }

    public override Rect ClippingRect {
        set {
			var rc = new Rect3D(value);
			m_checkBtn.ClippingRect = rc;
        }
    }

    public override void OnMouseOver ()
    {
    }

    public override void OnMouseLeave ()
    {
    }

    public override void OnSelected ()
    {
        if (m_enabled)
        {
            m_checkBtn.SetToggleState(1);
        }
    }

    public override void OnDeselected ()
    {
		m_checkBtn.SetToggleState(0);
    }

    public override bool Selectable {
        get {
            return m_enabled;
        }
    }
}
