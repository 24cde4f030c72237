/*
 * Shows a setting row with a description and one toggle button. SetData gets a SystemData, its
 * current state and a callback, then shows either the enable button or the disable button.
 * Pressing the visible button calls back with the opposite state.
 */
using System;
using UnityEngine;

public class MWGridListItem_XiaoFeiSheZhi : MWGridListItem
{
	public UIButton m_btnEnable;

	public UIButton m_btnDisable;

	public PackedSprite m_sp;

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
		SystemData sd = (SystemData)data[0];
		int num = (int)data[1];
		Action<SystemData, int> callback = (Action<SystemData, int>)data[2];
		this.m_text.Text = GUIColors.C1 + sd.m_des;
		// State 1 shows the disable button, which reports 0; any other value shows the enable
		// button, which reports 1.
		if (num == 1)
		{
			this.m_btnDisable.Hide(false);
			this.m_btnEnable.Hide(true);
			// The lambda captures this call's sd and callback, so the press reports the data from
			// this SetData.
			this.m_btnDisable.SetValueChangedDelegate(delegate(IUIObject o)
			{
				callback(sd, 0);
			});
		}
		else
		{
			this.m_btnDisable.Hide(true);
			this.m_btnEnable.Hide(false);
			this.m_btnEnable.SetValueChangedDelegate(delegate(IUIObject o)
			{
				callback(sd, 1);
			});
		}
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
			Rect3D clippingRect = new Rect3D(value);
			this.m_btnEnable.ClippingRect = clippingRect;
			this.m_btnDisable.ClippingRect = clippingRect;
			this.m_sp.ClippingRect = clippingRect;
			this.m_text.ClippingRect = clippingRect;
		}
	}
}
