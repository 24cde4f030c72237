/*
 * Shows the player's fame, checking it every frame and acting only when it differs from the last
 * shown value. The first reading is written directly, since m_currentFame starts at -1. Later
 * changes run NumValueUIEffect from the old value to the new one, formatted by GetMoneyI32, with
 * the color chosen by whether fame fell or rose.
 */
using UnityEngine;

public class FamePrefab : MonoBehaviour {
	private SpriteText m_text;
	private SpriteText m_value;

	private int m_currentFame;

	// Use this for initialization
	void Awake () {
		m_text = transform.Find("text").GetComponent<SpriteText>();
		m_value = transform.Find("value").GetComponent<SpriteText>();
		
		m_text.Text = string.Empty;
		m_value.Text = string.Empty;

		m_currentFame = -1;
	}
	
	void Start () {}

	// Update is called once per frame
	void Update () {
		if (Globals.PPM != null) {
			PlayerPropertyMain ppm = Globals.PPM;
			if (m_currentFame != ppm.m_fame) {
				if (m_currentFame < 0) {
					m_value.Text = string.Format("{0}{1}", GUIColors.C1, ppm.m_fame);
				} else {
					NumValueUIEffect.StartEffect(m_value.gameObject, 
						m_currentFame, 
						ppm.m_fame, 
						GUIColors.C1, 
						m_currentFame > ppm.m_fame ? GUIColors.C9 : GUIColors.C4, 
						1, 
						MWGUIStringUtility.GetMoneyI32);
				}

				m_currentFame = ppm.m_fame;
			}
		}
	}

	public void ShowText (bool show) {
		if (show) {
			m_text.Text = GUIColors.C1 + "声望";
		} else {
			m_text.Text = string.Empty;
		}
	}
}
