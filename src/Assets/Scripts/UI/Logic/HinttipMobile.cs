/*
 * Swaying hint bubble that follows a bound object. Show sets the text, sizes the bubble to the
 * text plus 30 each way, and stores the bound object, offset and close test. Update places the
 * bubble beside the object, converting its position to GUI space unless it is on a GUI layer. The
 * bubble destroys itself once the object is gone or the close test returns true.
 */
using UnityEngine;

public class HinttipMobile : MonoBehaviour {
	public UnityEngine.Vector2 m_size;

	public SpriteText m_text;
	public MWCommonPanel2 m_bg;
	public PackedSprite m_arrow;

	private Vector3 m_offset;

	private bool m_reverseDir;
	public float m_xOffset = 40f;
	public float m_moveDis = 10f;

	private System.Func<bool> m_checker;

	private GameObject m_bindObject;

	void Awake () {
		Size = m_size;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (m_bindObject == null) {
			Destroy(gameObject);
			return;
		}

		Vector3 binddObjectPos;
		if (m_bindObject.layer == MWLayers.GUI || m_bindObject.layer == MWLayers.DummyGUI) {
			binddObjectPos = m_bindObject.transform.position;
		} else {
			binddObjectPos = MWGUIManagerMobile.WorldToGUI(m_bindObject.transform.position);
		}
		
		// Shifts the bubble left of the object by its width plus m_xOffset, or right when
		// reversed. For example, a 100-wide bubble with the default offset of 40 moves 140 units.
		if (m_reverseDir) {
			binddObjectPos.x += m_size.x + m_xOffset;
		} else {
			binddObjectPos.x -= m_size.x + m_xOffset;
		}
		
		binddObjectPos.y += m_size.y * 0.5f;
		
		// Sways by up to m_moveDis units either way, at 5 radians per second.
		binddObjectPos.x += Mathf.Sin(Time.time * 5) * m_moveDis;

		binddObjectPos.z = MWGUIManagerMobile.m_guiz_Hinttip;

		binddObjectPos += m_offset;
		
		transform.localPosition = binddObjectPos;

		if (m_checker()) {
			Destroy(this.gameObject);
		}

	}

	public Vector2 Size {
		get {
			return m_size;
		}
		// Lays out the background, centers the text, places the arrow 3 units inside the right
		// edge and fits the box collider to the new size.
		set {
			m_size = value;
			m_bg.m_size = m_size;
			m_text.transform.localPosition = new Vector3(m_size.x * 0.5f, -m_size.y * 0.5f, -0.1f);
			m_arrow.transform.localPosition = new Vector3(m_size.x - 3f, -m_size.y * 0.5f, -0.1f);

			var collider = GetComponent<BoxCollider>();
			collider.center = new Vector3(m_size.x * 0.5f, -m_size.y * 0.5f, 0);
			collider.extents = new Vector3(m_size.x * 0.5f, m_size.y * 0.5f, 0);
		}
	}

	public bool ReverseDir {
		get {
			return m_reverseDir;
		}
		set {
			m_reverseDir = value;
			if (m_reverseDir) {
				// Mirroring the bubble moves the arrow to the other side; the text is mirrored
				// again so it still reads normally.
				transform.localScale = new Vector3(-1,1,1);
				m_text.transform.localScale = new Vector3(-1,1,1);
			} else {
				transform.localScale = new Vector3(1,1,1);
				m_text.transform.localScale = new Vector3(1,1,1);
			}
		}
	}

	public bool ShowArrow {
		get {
			return !m_arrow.IsHidden();
		}
		set {
			m_arrow.Hide(!value);
		}
	}

	public void Show (string text, GameObject bindobj, Vector3 offset, System.Func<bool> checker) {
		m_text.Text = text;
		Vector2 sz = m_text.PixelSize;
		sz.x += 30;
		sz.y += 30;
		Size = sz;
		m_bindObject = bindobj;
		m_checker = checker;
		m_offset = offset;
	}
}
