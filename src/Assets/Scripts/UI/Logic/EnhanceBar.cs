/*
 * Shows a clickable link label in one of two colors chosen by an enable flag; clicking it opens
 * the enhance tab of the JBPMQ window, but only if the IMPROVE feature is unlocked.
 */
using UnityEngine;

public class EnhanceBar : MonoBehaviour {
	public MWSuperLabel m_text;

	// Use this for initialization
	void Awake () {
		m_text.m_callback = delegate(MWSuperLabel sl, string link) {
			if (Globals.PPM.checkUnlocked(UILockType.IMPROVE)) {
				Globals.Instance.GUIManagerMobile.Create_JBPMQ(UI_JBPMQ.TabType.QiangHua);
			}
		};
	}
	
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetText(string text,bool enable){
		if (enable) {
			m_text.Text = GUIColors.C9 + "<#(s)" + text + ">";
		} else {
			m_text.Text = GUIColors.C4 + "<#(s)" + text + ">";
		}
	}
}
