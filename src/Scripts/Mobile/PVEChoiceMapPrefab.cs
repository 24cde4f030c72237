/*
 * Shows a list of PVE stages the player can pick from, and sends a team PVE create request for the
 * chosen stage. SetListMessage supplies the data, and SetList reuses existing rows by their stored
 * index. Clicking a row records its stage and enables the create button. The button sends only
 * while no PVE room wait is held.
 */
using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class PVEChoiceMapPrefab : MonoBehaviour
{
	private UIButton m_create;

	private MWGridList m_listT;

	private int m_page;

	private int m_stageId;

	private List<int> m_idxs = new List<int>();

	private List<PveData> m_pveList = new List<PveData>();

	private void Awake()
	{
		m_create = base.transform.Find("btnCreate").GetComponent<UIButton>();
		m_create.controlIsEnabled = false;
		m_listT = base.transform.Find("list").GetComponent<MWGridList>();
		m_page = m_listT.AddPage();
		m_stageId = -1;
	}

	private void Start()
	{
		m_create.SetValueChangedDelegate(delegate
		{
			// A stage id of zero or below, including the initial -1, means nothing is selected, so
			// the click does nothing.
			if (m_stageId > 0)
			{
				if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_PveRoom))
				{
					ErrorHint.AddNoDisplay();
				}
				else
				{
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_PveRoom);
					NetSender.Instance.SendTeamPveCreate(m_stageId);
				}
			}
		});
	}

	private void Update()
	{
	}

	/// <summary>
	/// Example: with five existing rows and a new list of three, rows 0–2 are updated in place and
	/// rows 3 and 4 are blanked with a one-element null array.
	/// </summary>
	private void SetList()
	{
		int count = m_idxs.Count;
		for (int i = 0; i < m_pveList.Count; i++)
		{
			if (i < count)
			{
				int index = m_idxs[i];
				m_listT.UpdateItem(m_page, index, m_pveList[i], new System.Action<PveData>(SelectMap));
				continue;
			}
			int item = m_listT.AddItem(m_page, m_pveList[i], new System.Action<PveData>(SelectMap));
			m_idxs.Add(item);
		}
		for (int j = m_pveList.Count; j < m_listT.GetPageItemCount(m_page); j++)
		{
			int index2 = m_idxs[j];
			m_listT.UpdateItem(m_page, index2, new object[1]);
		}
	}

	private void SelectMap(PveData data)
	{
		m_stageId = data.m_stage;
		m_create.controlIsEnabled = true;
	}

	public void SetListMessage(List<PveData> list)
	{
		m_pveList = list;
		SetList();
	}
}
