/*
 * Keeps a stack of short floating text hints, reached through the static Add, which uses the
 * instance most recently set in Awake. Each new hint starts at the origin and raises the target
 * height of every existing hint by 26. Update slides each hint toward its target at 100 units per
 * second and destroys it after more than 2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ErrorHint : MonoBehaviour {
	public GameObject m_itemPrefab;

	private static ErrorHint s_instance;
	private List<ItemInfo> m_items = new List<ItemInfo>();
	
	void Awake () {
		s_instance = this;
		transform.localPosition = new Vector3(0, 0, 10f);
	}
	
	void Start () {
	}

	class ItemInfo {
		public GameObject m_o;
		public MWSuperLabel m_label;
		public float m_timer;
		public float m_y;
	}

	void Update () {
		// A single RemoveAll pass ages and moves each hint, then drops the expired ones.
		m_items.RemoveAll(i => {
			i.m_timer += Time.deltaTime;
			Vector3 p = i.m_o.transform.localPosition;
			p.y = Mathf.MoveTowards(p.y, i.m_y, Time.deltaTime * 100);
			i.m_o.transform.localPosition = p;

			if (i.m_timer > 2) {
				Destroy(i.m_o);
				return true;
			}
			return false;
		});
	}

	public void AddHint (string text) {
		m_items.ForEach(i => i.m_y += 26);
		GameObject go = Instantiate(m_itemPrefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		MWSuperLabel msl = go.GetComponent<MWSuperLabel>();
		msl.Anchor = MWSuperLabel.Anchor_Pos.Middle_Center;
		msl.Text = text;
		m_items.Add(new ItemInfo() { m_o = go, m_label = msl });

	}

	public static void Add (string text) {
		s_instance.AddHint(text);
	}

	public static void AddNetworkDelay () {
		Add("您的网络延迟，请稍后片刻。");
	}

	public static void AddNoDisplay () {
	}
}
