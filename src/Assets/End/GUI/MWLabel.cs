/*
 * A text label built on TextMesh that copies its public font, size, text and colour fields into
 * the mesh every frame, in edit mode too. If m_shadow is set, it keeps a child named "Shadow0"
 * with a black copy of the text. That copy is placed a little behind the label and moved
 * down-right by m_shadowOffset. CalcSize scales characters from the base element's pixel size, and
 * the shadow copies that scale.
 */
using UnityEngine;

[AddComponentMenu("M/GUI/MWLabel")]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
[RequireComponent(typeof(TextMesh))]
public class MWLabel : MWGUIElement
{
	public Font m_font;
	public int m_fontSize;
	public Color m_fontColor = Color.white;
	public string m_text;
	public bool m_shadow;
	public float m_shadowOffset;
	
	TextMesh m_textMesh;
	MeshRenderer m_renderer;

	/// <summary>
	/// Empty, and does not call base.Awake; Start does the component lookups instead.
	/// </summary>
	protected override void Awake()
	{
	}

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
		m_textMesh = gameObject.GetComponent<TextMesh>();
		m_textMesh.font = m_font;
		m_textMesh.fontSize = m_fontSize;
		m_renderer = gameObject.GetComponent<MeshRenderer>();
		if (m_font != null)
		{
			m_renderer.material = m_font.material;
		}

		// Forced once so the shadow's font, material and text are set even when they already seem
		// to match.
		UpdateShadow(true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_textMesh.font != m_font)
		{
			m_textMesh.font = m_font;
			if (m_font != null)
			{
				m_renderer.material = m_font.material;
			}
			else
				m_renderer.material = null;
		}

		m_textMesh.fontSize = m_fontSize;
		if (m_text != m_textMesh.text)
		{
			m_textMesh.text = m_text;
		}
		// Colour is pushed to the material only in play mode.
		if (Application.isPlaying && m_renderer.material != null)
		{
			m_renderer.material.SetColor("_Color", m_fontColor);
		}

		SetCamera();
		// Not forced, so the shadow's font and text are only reassigned when they differ from the
		// label's.
		UpdateShadow(false);
	}

	void UpdateShadow(bool force)
	{
		if (m_shadow)
		{
			var t = transform.Find("Shadow0");
			TextMesh sm = null;
			MeshRenderer sr = null;
			EZScreenPlacement sep = null;
			// Creates the shadow child on first use, 0.1 behind the label, with its own text mesh,
			// renderer and screen placement.
			if (t == null)
			{
				var so = new GameObject("Shadow0");
				so.transform.parent = transform;
				so.transform.localPosition = new Vector3(0, 0, 0.1f);
				so.transform.localRotation = Quaternion.identity;
				so.transform.localScale = Vector3.one;
				t = so.transform;

				sm = so.AddComponent<TextMesh>();
				sr = so.AddComponent<MeshRenderer>();
				sep = so.AddComponent<EZScreenPlacement>();
			}
			else
			{
				sm = t.GetComponent<TextMesh>();
				sr = t.GetComponent<MeshRenderer>();
				sep = t.GetComponent<EZScreenPlacement>();
			}

			// With screen placement on the label, the shadow follows it. For example, an offset of
			// 2 at screen position (100, 50) puts the shadow at (102, 48).
			var ep = transform.GetComponent<EZScreenPlacement>();
			if (ep != null)
			{
				sep.screenPos = ep.screenPos;
				sep.screenPos.x += m_shadowOffset;
				sep.screenPos.y -= m_shadowOffset;
				sep.screenPos.z += 0.1f;
				sep.SetCamera(m_renderCamera);
			}

			if (sm.font != m_font || force)
			{
				sm.font = m_font;
				if (m_font != null)
				{
					sr.material = m_font.material;
					sr.material.SetColor("_Color", Color.black);
				}
			}
			sm.fontSize = m_fontSize;
			if (sm.text != m_text || force)
			{
				sm.text = m_text;
			}
			// Copies the size that CalcSize gave the label so the shadow always matches it.
			sm.characterSize = m_textMesh.characterSize;
		}
	}

	public override void CalcSize()
	{
		if (m_textMesh != null)
		{
			// One tenth of a world unit per pixel of font size, per the scale from the base class.
			m_textMesh.characterSize = m_worldUnitsPerScreenPixel * 10f;
		}

	}
}
