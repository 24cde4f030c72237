/*
 * Dialog whose add button sends the typed name as a follow request, with 0 as the first argument,
 * and then destroys the dialog. The close button destroys it without sending.
 */
using UnityEngine;

public class AddFriendDialog : MonoBehaviour
{
public MWTextField m_input;
public UIButton m_btnAdd;
public UIButton m_btnClose;
public MWSuperLabel m_info;
public MWCommonPanel2 m_bg;
	// Use this for initialization
	void Awake () {
		m_info.Text = GUIColors.C1 +　"输入对方名称进行添加";
		m_input.Text = string.Empty;

		m_btnAdd.SetValueChangedDelegate( delegate(IUIObject o){
			// Whitespace-only input is ignored and the dialog stays open.
			if (m_input.Text.Trim() == string.Empty) {
				return;
			}

			//发送添加好消息
			NetSender.Instance.SendSocialFollow(0, m_input.Text);

			GameObject.Destroy(gameObject);

		});

		m_btnClose.SetValueChangedDelegate( delegate(IUIObject o){
			GameObject.Destroy(gameObject);
		});
	}

	void Start () {
	
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
	

}
