/*
 * Shows the player's honor, checking it every frame and acting only when it changes. The first
 * reading is written directly, since m_currentHonor starts at -1. Later changes run
 * NumValueUIEffect from the old value to the new one, colored by whether honor fell or rose,
 * without the money formatter that the fame display passes.
 */
using UnityEngine;

public class HonorPrefab : MonoBehaviour {
	private SpriteText m_text;
	private SpriteText m_value;

	private int m_currentHonor;

	// Use this for initialization
	void Awake () {
		m_text = transform.Find("text").GetComponent<SpriteText>();
		m_value = transform.Find("value").GetComponent<SpriteText>();
		
		m_text.Text = string.Empty;
		m_value.Text = string.Empty;

		m_currentHonor = -1;
	}
	
	void Start () {}

	// Update is called once per frame
	void Update () {
		if (Globals.PPM != null) {
			PlayerPropertyMain ppm = Globals.PPM;
			if (m_currentHonor != ppm.m_honor) {
				if (m_currentHonor < 0) {
					m_value.Text = string.Format("{0}{1}", GUIColors.C1, ppm.m_honor);
				} else {
					NumValueUIEffect.StartEffect(m_value.gameObject, 
						m_currentHonor, 
						ppm.m_honor, 
						GUIColors.C1, 
						m_currentHonor > ppm.m_honor ? GUIColors.C9 : GUIColors.C4, 
						1);
				}

				m_currentHonor = ppm.m_honor;
			}
		}
	}

	public void ShowText (bool show) {
		if (show) {
			m_text.Text = GUIColors.C1 + "荣誉";
		} else {
			m_text.Text = string.Empty;
		}
	}
}
