/*
 * Drives three child visuals found by name: a radio button, an image and an arrows sprite. It
 * switches them among hidden, passed and selectable states.
 */
using UnityEngine;

public class AdventurePoint : MonoBehaviour
{
	UIRadioBtn m_btn;
	PackedSprite m_img;
	PackedSprite m_arrows;

	// Use this for initialization
	void Awake ()
	{
		m_btn = transform.Find("btn").GetComponent<UIRadioBtn>();
		m_img = transform.Find("img").GetComponent<PackedSprite>();
		m_arrows = transform.Find("arrows").GetComponent<PackedSprite>();
	}
	
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Hide(bool isHide ){
		m_btn.Hide(isHide);
		m_img.Hide(isHide);
		m_arrows.Hide(isHide);
	}

	//该点路过
	public void SetOldState(){
		m_img.Hide(false);
		m_btn.controlIsEnabled = false;
		m_arrows.Hide(true);
	}

	/// <summary>
	/// Selectable state hides the image, enables and checks the button and shows the arrows, the
	/// inverse of SetOldState.
	/// </summary>
	public void SetChoiceState(){
		m_img.Hide(true);
		m_btn.controlIsEnabled = true;
		m_btn.Value = true;
		m_arrows.Hide(false);
	}
}
