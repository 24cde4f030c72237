/*
 * Stacks labels cloned from m_linkPrefab under this transform. Each label gets an IEnumerator
 * built by the caller's runner, and Update advances every live enumerator once per frame. An
 * enumerator is dropped when MoveNext returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LinkListUI : MonoBehaviour 
{
	public MWSuperLabel m_linkPrefab;

	private List<LinkInfo> m_links = new List<LinkInfo>();

	// Use this for initialization
	private void Awake () 
	{
	}

    public int AddLink(string initStr, Func<MWSuperLabel, object, IEnumerator> runner, object data)
	{
		MWSuperLabel lab = GameObject.Instantiate(m_linkPrefab) as MWSuperLabel;
		lab.transform.parent = transform;
		// Each new link sits 18 units below the previous one, so the third link (Count 2) lands at
		// y = -36.
		lab.transform.localPosition = new Vector3(0, -m_links.Count * 18.0f, 0);
		lab.Text = initStr;

		LinkInfo lo = new LinkInfo();
		lo.m_linkLabel = lab;
        lo.m_runner = runner(lab, data);

		// The returned value is the new link's 0-based index in m_links.
		int ret = m_links.Count;
		m_links.Add(lo);

		return ret;
	}

	// Update is called once per frame
	private void Update() 
	{
		foreach (var var in m_links)
		{
			if (null != var.m_runner)
				if (!var.m_runner.MoveNext())
					var.m_runner = null;
		}
	}

	public bool Visible
	{
		set 
		{ 
			var p = transform.localPosition;
			// Hiding pushes the object to z = -10000 instead of disabling it, so the runners keep
			// being advanced.
			p.z = value ? 0 : -10000;
			transform.localPosition = p;
		}
	}

	private class LinkInfo
	{
		public MWSuperLabel m_linkLabel;
		public IEnumerator m_runner;
	}
}
