/*
 * Shows the player's own god battle results as six row prefabs, with two tabs that each request a
 * result set from the server. A "GodBattleOwn:info" event rebuilds the rows. A row calls
 * LookAndShowBtnShow to store its round, state and uids, which the look button then passes to
 * record playback. Before playback the open tab is saved in Globals.PPM.m_myBattleTab, and a
 * one-shot back-to-town listener reopens this window; its Start selects the saved tab and resets
 * it to -1. Every close sends one more info request.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class MyBattleResultPrefab : MWGUIPageMobile
{
	private UIButton m_btnClose;

	private UIButton m_btnFanHui;

	private UIButton m_btnLook;

	private UIButton m_btnShow;

	public itemMyBattleResultPrefab itemMyBtlRsultPrefab;

	[HideInInspector]
	public UI_CrossServerBattle m_CroSerBatObject;

	public UI_CrossServerBattle CrossServerBattlePrefab;

	private SpriteText[] m_txt = new SpriteText[4];

	/// <summary>
	/// Column header labels, matched by index with m_txt.
	/// </summary>
	private string[] name = new string[4] { "场次", "对手", "比分", "查看战报" };

	private UIRadioBtn[] m_tabRadioBtns = new UIRadioBtn[2];

	/// <summary>
	/// Fixed pool of six row prefabs, destroyed and recreated on each result event.
	/// </summary>
	private itemMyBattleResultPrefab[] MyBattleResult = new itemMyBattleResultPrefab[6];

	private ISubscriber m_subClose;

	private int m_RoundForVideo;

	private int m_stateForVideo;

	private int m_oppUidForVideo;

	private int m_ownUidForVideo;

	private List<MyBattleResultInfo> m_resultInfoList = new List<MyBattleResultInfo>();

	private ISubscriber m_subOwnInfo;

	protected override void Awake()
	{
		base.Awake();
		base.transform.localPosition = new Vector3(0f - MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_MyBattleResultPrefab);
		m_btnClose = GetComp<UIButton>("closeBtn");
		m_btnFanHui = GetComp<UIButton>("contents/btn");
		m_btnLook = GetComp<UIButton>("contents/btnLook");
		m_btnShow = GetComp<UIButton>("contents/btnShow");
		for (int i = 0; i < m_txt.Length; i++)
		{
			m_txt[i] = GetComp<SpriteText>("contents/text" + i);
			m_txt[i].Text = GUIColors.C5 + name[i];
		}
		for (int j = 0; j < m_tabRadioBtns.Length; j++)
		{
			m_tabRadioBtns[j] = GetComp<UIRadioBtn>("tabs/tab" + (j + 1));
		}
		m_subOwnInfo = EventManager.Subscribe("GodBattleOwn:info");
		// The first event argument is the server result. The list is cleared first, so a repeated
		// event replaces the rows rather than appending to them.
		m_subOwnInfo.Handler = delegate(object[] args)
		{
			S2C_GodOwnInfo s2C_GodOwnInfo = (S2C_GodOwnInfo)args[0];
			m_resultInfoList.Clear();
			for (int k = 0; k < s2C_GodOwnInfo.infos.Count; k++)
			{
				MyBattleResultInfo item = new MyBattleResultInfo(s2C_GodOwnInfo.infos[k]);
				m_resultInfoList.Add(item);
			}
			InitResultItemPrefab(m_resultInfoList);
		};
		m_subClose = EventManager.Subscribe("gui:close_all_window");
		m_subClose.Handler = delegate
		{
			Close();
		};
	}

	protected override void Start()
	{
		base.Start();
		// The show button is hidden, and both playback buttons stay disabled until a row selects a
		// result.
		m_btnShow.Hide(true);
		m_btnLook.controlIsEnabled = false;
		m_btnShow.controlIsEnabled = false;
		// Closing returns to the cross-server battle window: an existing one is repositioned,
		// otherwise a new one is instantiated from the prefab.
		m_btnClose.SetValueChangedDelegate(delegate
		{
			Close();
			if (m_CroSerBatObject != null)
			{
				m_CroSerBatObject.SetPos();
			}
			else
			{
				Object.Instantiate(CrossServerBattlePrefab);
			}
		});
		m_btnFanHui.SetValueChangedDelegate(delegate
		{
			Close();
			if (m_CroSerBatObject != null)
			{
				m_CroSerBatObject.SetPos();
			}
			else
			{
				Object.Instantiate(CrossServerBattlePrefab);
			}
		});
		m_tabRadioBtns[0].SetValueChangedDelegate(delegate
		{
			if (m_tabRadioBtns[0].Value)
			{
				NetSender.Instance.SendGetGodBattleInfo(2);
			}
		});
		m_tabRadioBtns[1].SetValueChangedDelegate(delegate
		{
			if (m_tabRadioBtns[1].Value)
			{
				NetSender.Instance.SendGetGodBattleInfo(3);
			}
		});
		m_btnLook.SetValueChangedDelegate(delegate
		{
			Debug.LogWarning("m_RoundForVideo  " + m_RoundForVideo + "  m_stateForVideo  " + m_stateForVideo + "  m_oppUidForVideo  " + m_oppUidForVideo + "  m_ownUidForVideo  " + m_ownUidForVideo);
			LocalLogic.PlayGodBattleRecord(m_ownUidForVideo, m_oppUidForVideo, m_stateForVideo, m_RoundForVideo);
			// Saves the open tab (0 if the first tab is on, else 1) so the window reopened after
			// playback selects it again.
			Globals.PPM.m_myBattleTab = ((!m_tabRadioBtns[0].Value) ? 1 : 0);
			LookBattle();
		});
		m_btnShow.SetValueChangedDelegate(delegate
		{
			Debug.LogWarning("m_RoundForVideo  " + m_RoundForVideo + "  m_stateForVideo  " + m_stateForVideo + "  m_oppUidForVideo  " + m_oppUidForVideo + "  m_ownUidForVideo  " + m_ownUidForVideo);
		});
		// -1 means no tab is saved, so the first tab is selected. Otherwise the saved tab is
		// restored once and then cleared.
		if (Globals.PPM.m_myBattleTab == -1)
		{
			m_tabRadioBtns[0].Value = true;
		}
		else
		{
			m_tabRadioBtns[Globals.PPM.m_myBattleTab].Value = true;
			Globals.PPM.m_myBattleTab = -1;
		}
	}

	/// <summary>
	/// Waits for the next return-to-town event, recreates this window through the GUI manager, then
	/// unsubscribes, so it runs only once.
	/// </summary>
	public void LookBattle()
	{
		ISubscriber sub = EventManager.Subscribe("scene:back_town");
		sub.Handler = delegate
		{
			MyBattleResultPrefab myBattleResultPrefab = Globals.Instance.GUIManagerMobile.Create_MyBattleResultPrefab();
			sub.Unsubscribe();
		};
	}

	/// <summary>
	/// Destroys any existing rows, then creates six new ones. The first lst.Count rows get result
	/// data and sit at x 15; the rest stay empty at x 1015. Rows step 65 down from y -175, so row 2
	/// sits at -305. Results beyond the sixth are not shown.
	/// </summary>
	private void InitResultItemPrefab(List<MyBattleResultInfo> lst)
	{
		for (int i = 0; i < MyBattleResult.Length; i++)
		{
			if (MyBattleResult[i] != null)
			{
				Object.Destroy(MyBattleResult[i].gameObject);
			}
		}
		for (int j = 0; j < MyBattleResult.Length; j++)
		{
			if (j < lst.Count)
			{
				MyBattleResult[j] = Object.Instantiate(itemMyBtlRsultPrefab) as itemMyBattleResultPrefab;
				MyBattleResult[j].transform.parent = base.transform.Find("contents") as Transform;
				MyBattleResult[j].transform.localPosition = new Vector3(15f, -175 - j * 65, -2f);
				MyBattleResult[j].m_subRound = lst[j].m_subRound;
				MyBattleResult[j].m_Name = lst[j].m_oppName;
				MyBattleResult[j].m_State = lst[j].m_state;
				MyBattleResult[j].m_bFirst = lst[j].m_bFirst;
				MyBattleResult[j].m_oppUid = lst[j].m_oppID;
				MyBattleResult[j].m_ownUid = lst[j].m_ownID;
				// Result entries are copied into the new row's own list one by one.
				for (int k = 0; k < lst[j].m_listResult.Count; k++)
				{
					MyBattleResult[j].m_List.Add(lst[j].m_listResult[k]);
				}
				MyBattleResult[j].m_MyBatRltPrefab = this;
			}
			else
			{
				MyBattleResult[j] = Object.Instantiate(itemMyBtlRsultPrefab) as itemMyBattleResultPrefab;
				MyBattleResult[j].transform.parent = base.transform.Find("contents") as Transform;
				MyBattleResult[j].transform.localPosition = new Vector3(1015f, -175 - j * 65, -2f);
				MyBattleResult[j].m_MyBatRltPrefab = this;
			}
		}
	}

	/// <summary>
	/// Called by a row to enable playback and to remember which match the look button will play.
	/// </summary>
	public void LookAndShowBtnShow(int state, int round, int oppID, int ownID)
	{
		m_btnLook.controlIsEnabled = true;
		m_btnShow.controlIsEnabled = true;
		m_stateForVideo = state;
		m_RoundForVideo = round;
		m_oppUidForVideo = oppID;
		m_ownUidForVideo = ownID;
	}

	public void LookAndShowBtnHide()
	{
		m_btnLook.controlIsEnabled = false;
		m_btnShow.controlIsEnabled = false;
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Every close, including one triggered by the close-all event, sends a further info request
	/// afterwards.
	/// </summary>
	public override void Close()
	{
		base.Close();
		NetSender.Instance.SendGetGodBattleInfo(1);
	}

	/// <summary>
	/// Releases both event subscriptions so their handlers stop running once the window is
	/// destroyed.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_subClose != null)
		{
			m_subClose.Unsubscribe();
		}
		if (m_subOwnInfo != null)
		{
			m_subOwnInfo.Unsubscribe();
		}
	}
}
