/*
 * Lights the five step markers of a ladder one after another, then reports the end of the climb
 * through a callback. Awake finds the sprites, the label and the tabs "tab0" to "tab4". Start
 * gives each tab its own group number and applies the clip rectangle. StartClimbLadder arms the
 * timer that Update advances.
 */
using UnityEngine;

public class TowerLadderPrefab : MonoBehaviour {
	/// <summary>
	/// 在裁剪模式为Rect时手动设置，以使设置倾斜角度后渲染正常
	/// </summary>
	public Vector2			m_clipRect;
	
	private PackedSprite	m_img;
	private PackedSprite	m_imgBoss;
	private SpriteText      m_textT;

	public System.Action m_climbLadderEndCallback;

	private UIRadioBtn[] m_tabs = new UIRadioBtn[5];
	private float m_time;
	private bool m_startRun;
	void Awake () {
		m_img = transform.Find("img").GetComponent<PackedSprite>();
		m_imgBoss = transform.Find("imgBoss").GetComponent<PackedSprite>();
		m_textT = transform.Find("text").GetComponent<SpriteText>();

		for(int i = 0; i < m_tabs.Length; i++) {
			m_tabs[i] = transform.Find("tab" + i).GetComponent<UIRadioBtn>();
		}

		m_time = 0;
		m_startRun = false;
	}

	// Use this for initialization
	void Start () {
		UnityEngine.Random random = new UnityEngine.Random();
		for(int i = 0; i < m_tabs.Length; i++) {
			// Example: max 200, seed 15000, max2 -10 and seed2 12000 give 3000000 - 120000 =
			// 2880000. These ranges keep the sum within int, and each tab draws its own random
			// group.
			int max = UnityEngine.Random.Range(-1000, 10000);
			int seed = UnityEngine.Random.Range(10000, 20000);

			int max2 = UnityEngine.Random.Range(-1000, 10000);
			int seed2 = UnityEngine.Random.Range(10000, 20000);

			int group = max * seed + max2 * seed2;
			m_tabs[i].SetGroup(group);
		}

		ClippingRect();
	}
	
	// Update is called once per frame
	void Update () {
		// Each 0.2 s of accumulated time turns on the next tab. Past 1 s the last tab turns on,
		// the run stops and the callback fires once.
		if(m_startRun) {
			m_time += Time.deltaTime;

			if(m_time > 1) {
				m_tabs[4].Value = true;
				m_startRun = false;
				// m_climbLadderEndCallback must be assigned before StartClimbLadder, because it is
				// invoked here without a null check.
				m_climbLadderEndCallback();
			}
			else if(m_time > 0.8) {
				m_tabs[3].Value = true;
			}
			else if(m_time > 0.6) {
				m_tabs[2].Value = true;
			}
			else if(m_time > 0.4) {
				m_tabs[1].Value = true;
			}
			else if(m_time > 0.2) {
				m_tabs[0].Value = true;
			}
		}
	}

	public void SetData(string name, bool isBoss) {
		m_textT.Text = string.Format("{0}第{1}关",GUIColors.C1, name);
		SetImgState(isBoss);
	}

	public void StartClimbLadder() {
		m_startRun = true;
	}

	private void SetImgState(bool isBoss) {
		m_imgBoss.Hide(!isBoss);
		m_img.Hide(isBoss);
	}

	public void Clear() {
		for(int i = 0; i < m_tabs.Length; i++) {
			m_tabs[i].Value = false;
		}
	}

	/// <summary>
	/// isClear true turns every tab off, and false turns every tab on.
	/// </summary>
	public void InitState(bool isClear) {
		for(int i = 0; i < m_tabs.Length; i++) {
			m_tabs[i].Value = !isClear;
		}
	}

	public void HideAllPoint() {
		for(int i = 0; i < m_tabs.Length; i++) {
			m_tabs[i].Hide(true);
		}
	}

	public void ClippingRect()
	{
		// Every part shares one Rect3D anchored at (-232, -232). m_clipRect therefore has to be
		// set before Start calls this.
		Rect3D rect3d = new Rect3D(new Rect() {
			x = -232,
			y = -232,
			width = m_clipRect.x,
			height = m_clipRect.y
		});
		
		m_img.ClippingRect = rect3d;
		m_imgBoss.ClippingRect = rect3d;
		m_textT.ClippingRect = rect3d;
		
		for(int i = 0; i < m_tabs.Length; i++) {
			m_tabs[i].ClippingRect = rect3d;
		}
	}
}
