/*
 * A horizontal scroll bar made of a slider between left and right arrow buttons, with an optional
 * bg sprite. Its children must be named "left", "right" and "slider". Slider changes are passed to
 * m_scrollCallback. Each arrow moves the slider by m_btnStep within 0 to 1. In edit mode, Update
 * re-runs the layout so inspector changes to m_size show at once.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class MWScrollBar : MonoBehaviour
{
	public float m_size = 0;
	public float m_arrowOff = 0;
	public System.Action<MWScrollBar, float> m_scrollCallback;
	public float m_btnStep = 0;		// step to move MWScrollBar when left or right button is pressed.

	MWSimpleSprite m_bg;
	UIButton m_left;
	UIButton m_right;
	UISlider m_slider;
	
	void Awake()
	{
		m_left = transform.Find("left").GetComponent<UIButton>();
		m_right = transform.Find("right").GetComponent<UIButton>();
		m_slider = transform.Find("slider").GetComponent<UISlider>();

		var bg = transform.Find("bg");
		if (bg != null)
		{
			m_bg = bg.GetComponent<MWSimpleSprite>();
		}

		m_slider.width = m_size;
		// Arrows sit just past the track ends. Example: size 200, knob width 20 and offset 5 give
		// x = -115 and +115.
		m_left.transform.localPosition = new Vector3(-m_size * 0.5f - m_slider.knobSize.x * 0.5f - m_arrowOff, 0, 0);
		m_right.transform.localPosition = new Vector3(m_size * 0.5f + m_slider.knobSize.x * 0.5f + m_arrowOff, 0, 0);
		m_slider.SetValueChangedDelegate(delegate(IUIObject obj) {
			if (m_scrollCallback != null)
			{
				m_scrollCallback(this, m_slider.Value);
			}
		});
		m_left.SetValueChangedDelegate(delegate(IUIObject obj)
		               {
			// Clamped so repeated presses stop at the ends.
			float val = Mathf.Clamp01(m_slider.Value - m_btnStep);
			m_slider.Value = val;
		});
		m_right.SetValueChangedDelegate(delegate(IUIObject obj)
		               {
			float val = Mathf.Clamp01(m_slider.Value + m_btnStep);
			m_slider.Value = val;
		});
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (! Application.isPlaying)
		{
			m_slider.width = m_size;
			m_left.transform.localPosition = new Vector3(-m_size * 0.5f - m_slider.knobSize.x * 0.5f - m_arrowOff, 0, 0);
			m_right.transform.localPosition = new Vector3(m_size * 0.5f + m_slider.knobSize.x * 0.5f + m_arrowOff, 0, 0);
			
			if (m_bg != null) 
			{
				// Background is 20 wide and 40 longer than the track, placed 20 left of the
				// track's left end.
				m_bg.m_size = new Vector2(20, m_size+40);
				m_bg.transform.localPosition = new Vector3(-m_size * 0.5f - 20, -10, 0.5f);
			}
		}
	}

	public UISlider Slider {
		get { return m_slider; }
	}
	public float Value
	{
		set
		{
			m_slider.Value = value;
		}
		get
		{
			// Returns 0 before Awake has found the slider.
			if (m_slider == null)
				return 0;
			return m_slider.Value;
		}
	}
	public bool Visible
	{
		// Each part is checked for null, so this can be used before Awake.
		set {
			if (m_slider != null)
				m_slider.Hide(! value);
			if (m_left != null)
				m_left.Hide(! value);
			if (m_right != null)
				m_right.Hide(! value);
			if (m_bg != null)
				m_bg.renderer.enabled = value;
		}
	}
}
