/*
 * Shows a world map of town buttons that send a scene change when pressed. The current town's
 * button is disabled, and unless the next stage id is 29999, towns with ids above the table's
 * maximum town are hidden. When a stage or NPC target is pending in another town, Start waits one
 * second, sends the change itself and closes the page.
 */
using System;
using System.Collections;
using UnityEngine;

public class UI_WorldMap : MWGUIPageMobile
{
	public UIButton[] m_btns;

	private UIButton m_closeBtn;

	/// <summary>
	/// Scene id per button: m_btns[i] sends m_sceneIds[i], so both orders must match.
	/// </summary>
	private int[] m_sceneIds = new int[]
	{
		10004,
		10002,
		10003,
		10006,
		10005,
		10008,
		10001,
		10007,
		10009,
		10010
	};

	private bool m_moving;

	protected override void Awake()
	{
		base.Awake();
		base.transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_WorldMap);
		this.m_closeBtn = base.GetComp<UIButton>("closeBtn");
		this.m_closeBtn.SetValueChangedDelegate(delegate(IUIObject obj)
		{
			base.Close();
		});
		for (int i = 0; i < this.m_btns.Length; i++)
		{
			// Copied inside the loop so each click handler keeps its own scene id.
			int id = this.m_sceneIds[i];
			this.m_btns[i].SetValueChangedDelegate(delegate(IUIObject o)
			{
				// Scene changes are serialized through the change-scene lock; a click while locked
				// just adds a hint with no display.
				if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ChangeScene))
				{
					ErrorHint.AddNoDisplay();
				}
				else
				{
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ChangeScene);
					NetSender.Instance.SendChangeScene(id);
				}
			});
			if (Globals.Instance.SceneManager.SceneID == id)
			{
				this.m_btns[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}
		PlayerPropertyMain playerPropertyMain = Globals.PPM;
		int nextStageID = playerPropertyMain.m_nextStageID;
		Debug.Log("next stage: " + nextStageID.ToString());
		if (nextStageID != 29999)
		{
			int maxTown = Globals.Instance.TownTable.GetMaxTown();
			for (int j = 0; j < this.m_btns.Length; j++)
			{
				if (this.m_sceneIds[j] > maxTown)
				{
					this.m_btns[j].Hide(true);
				}
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		int sceneID = Globals.Instance.SceneManager.SceneID;
		if (Globals.Instance.LocalLogic.m_hyperStage != -1)
		{
			StageData stage = Globals.Instance.StageTable.GetStage(Globals.Instance.LocalLogic.m_hyperStage);
			if (stage.m_linkTown != sceneID)
			{
				this.MoveToTown(this.GetTownIndex(stage.m_linkTown));
			}
		}
		else if (Globals.Instance.LocalLogic.m_hyperNpc != -1)
		{
			NPCTalkData nPCTalkData = Globals.Instance.NPCTalkTable.GetNPCTalkData(Globals.Instance.LocalLogic.m_hyperNpc);
			if (nPCTalkData.m_townId != sceneID)
			{
				this.MoveToTown(this.GetTownIndex(nPCTalkData.m_townId));
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Closes by destroying this page's object.
	/// </summary>
	public override void Close()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Waits one second, sends the change for the town at townIdx, then closes.
	/// </summary>
	private IEnumerator DoMoveToTown(int townIdx)
	{
		yield return new WaitForSeconds(1f);
		NetSender.Instance.SendChangeScene(this.m_sceneIds[townIdx]);
		this.Close();
		yield break;
	}

	/// <summary>
	/// m_moving lets only the first request start the coroutine.
	/// </summary>
	private void MoveToTown(int townIdx)
	{
		if (this.m_moving)
		{
			return;
		}
		this.m_moving = true;
		base.StartCoroutine("DoMoveToTown", townIdx);
	}

	/// <summary>
	/// Index of a scene id in m_sceneIds, or -1 when it is absent.
	/// </summary>
	private int GetTownIndex(int id)
	{
		for (int i = 0; i < this.m_sceneIds.Length; i++)
		{
			if (this.m_sceneIds[i] == id)
			{
				return i;
			}
		}
		return -1;
	}
}
