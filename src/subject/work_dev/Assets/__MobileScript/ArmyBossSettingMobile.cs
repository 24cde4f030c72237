/*
 * Dialog with seven day tabs for choosing a boss day. SetData enables only the tabs for days still
 * ahead this week, checked against the server clock. A checked tab stores its 1-based index, and
 * OK sends that index via SendArmyBoss1SetDay, then destroys the dialog.
 */
using UnityEngine;
using System;

public class ArmyBossSettingMobile : MonoBehaviour {
	UIButton m_btnOk;
	UIButton m_closeBtn;

	UIRadioBtn[] m_btns = new UIRadioBtn[7];
	int m_weekday;
	/// <summary>
	/// 1-based index of the last checked tab; it stays 0 until a tab is checked and is sent as is
	/// by OK.
	/// </summary>
	int m_time;


	void Awake()
	{
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_ArmyBossSettingMobile);

		m_btnOk = transform.Find("contents/btn").GetComponent<UIButton>();
		m_closeBtn = transform.Find("closeBtn").GetComponent<UIButton>();
		for( int i = 0; i < m_btns.Length; i++ ){
			m_btns[i] = transform.Find("contents/tab" + i).GetComponent<UIRadioBtn>();
		}
	}

	// Use this for initialization
	void Start () {
		m_closeBtn.SetValueChangedDelegate(delegate(IUIObject ui) {
			Close();
		});

		m_btnOk.SetValueChangedDelegate(delegate(IUIObject obj) {
			NetSender.Instance.SendArmyBoss1SetDay( m_time );
			Close();
		});

		for( int i = 0; i < m_btns.Length; i++ ){
			// A per-iteration copy, so that each delegate keeps its own tab index.
			int index = i;

			m_btns[i].SetValueChangedDelegate(delegate(IUIObject ui){
				UIRadioBtn btn = ui as UIRadioBtn;
				if( btn.Value ){
					m_time = index + 1;
				}
			});
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetData( int weekday, BossData bd )
	{
		m_weekday = weekday;

		DateTime preNow = PreStart.Instance.GetServerNow();
		//星期计算
		int nowDay = (int)preNow.DayOfWeek - 1;
		if( nowDay == -1 ) nowDay = 6;

		for( int i = 0; i < 7; i++ ){
			bool isValid = false;
			if( i > nowDay ){
				isValid = true;	
			}else if( i == nowDay ){
				// m_startTime is in hours. Example: 20.5 gives hour 20 and minute 30, so today's
				// tab stays valid only before 20:30 server time.
				int hour = (int)bd.m_startTime;
				int minute =(int)((bd.m_startTime - hour) * 60);
				if( preNow.Hour < hour || (preNow.Hour == hour && preNow.Minute < minute) )
					isValid = true;
			}


			string message = string.Format( "{0}{1}      {2} -- {3}", isValid == true ? "":GUIColors.C11, MWGUIStringUtility.GetWeekDay( i ), MWGUIStringUtility.GetOneDayTimeByFloat( bd.m_startTime ),
			                               MWGUIStringUtility.GetOneDayTimeByFloat( bd.m_startTime + bd.m_duration) );

			if( isValid ){
				m_btns[i].Text = GUIColors.C1 + message;
			}else{
				m_btns[i].Text = GUIColors.C16 + message;
			}
			// Past days and today after the start time cannot be picked.
			m_btns[i].controlIsEnabled = isValid;
		}
		



	}

	void Close(){
		Destroy( gameObject );
	}
}
