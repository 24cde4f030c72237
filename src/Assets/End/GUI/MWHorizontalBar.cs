/*
 * A slider bar that passes each slider value change to m_scrollCallback together with itself. It
 * expects a child named "slider" and may have an optional "bg" sprite.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class MWHorizontalBar : MonoBehaviour
{
	public float m_size = 0;
	public float m_arrowOff = 0;
	public System.Action<MWHorizontalBar, float> m_scrollCallback;

	MWSimpleSprite m_bg;
	UISlider m_slider;
	
	void Awake()
	{
		m_slider = transform.Find("slider").GetComponent<UISlider>();

		var bg = transform.Find("bg");
		if (bg != null)
		{
			m_bg = bg.GetComponent<MWSimpleSprite>();
		}

		// Track length comes from m_size, which must be set before Awake runs.
		m_slider.width = m_size;
		m_slider.SetValueChangedDelegate(delegate(IUIObject obj) {
			if (m_scrollCallback != null)
			{
				m_scrollCallback(this, m_slider.Value);
			}
		});

	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public UISlider Slider {
		get { return m_slider; }
	}
	public float Value
	{
		set
		{
			// Finds the slider here as well, so Value can be set before Awake has run.
			if (m_slider == null)
			{
				m_slider = transform.Find("slider").GetComponent<UISlider>();
			}
			m_slider.Value = value;
		}
		get
		{
			return m_slider.Value;
		}
	}
	public bool Visible
	{
		// Hides only the slider; the bg sprite stays visible.
		set { m_slider.Hide(! value); }
	}
}
