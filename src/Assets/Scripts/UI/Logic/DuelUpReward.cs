/*
 * Fills a reward panel for one duel rank and grade. It builds a DualRewardInfo from the rank and
 * grade, looks up the grade's scene row, and writes a title, two rank headings and two reward
 * columns. The first column shows the money, honor and star amounts; the second shows each of them
 * passed through GetValue, plus one item for rank 1. When the grade has no scene row, nothing is
 * written at all.
 */
using UnityEngine;
using Newtonsoft.Json;

public class DuelUpReward : MWGUIPageMobile {
    public SpriteText m_sceneT;
	public SpriteText m_reward1T0;
	public SpriteText m_reward1T1;
	public SpriteText m_reward1T2;
	public SpriteText m_reward2T0;
	public SpriteText m_reward2T1;
	public SpriteText m_reward2T2;
	public SpriteText m_reward2T3;

	public SpriteText m_text0;
	public SpriteText m_text1;

	// Use this for initialization
	protected override void Awake () {
		base.Awake ();
	}
	
	protected override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}
	
	protected override void OnDestroy() {
		base.OnDestroy ();
	}

	public void SetData(int rank, int grade, bool now){
		DualRewardInfo d = new DualRewardInfo (rank, grade);
		DualSceneData dsd= Globals.Instance.DualSceneTable.GetData (grade);
		if (dsd != null) {
			if(now){
			m_sceneT.Text=string.Format("{0}当前阶：{1}{2}",GUIColors.C1,MWGUIStringUtility.GetColorByDuelId(dsd.m_id),dsd.m_name);
			}else{
			m_sceneT.Text=string.Format("{0}下一阶：{1}{2}",GUIColors.C1,MWGUIStringUtility.GetColorByDuelId(dsd.m_id),dsd.m_name);
			}
			m_text0.Text=string.Format("{0}第{1}名日奖励：",GUIColors.C5,rank);
			m_text1.Text=string.Format("{0}第{1}名季奖励：",GUIColors.C5,rank);
			// When all three amounts are zero or below, only the first slot of each column gets
			// the "none" text, and every other slot keeps the text it already held.
			if(d.GetMoney()<=0&&d.GetHonor()<=0&&d.GetStar()<=0){
				m_reward1T0.Text=GUIColors.C1+"无";
				m_reward2T0.Text=GUIColors.C1+"无";
			}else{
				// Each slot is written only when the matching raw field in d.m_data is positive,
				// even though the text itself comes from the getter.
				if(d.m_data.m_money>0){
					m_reward1T0.Text=string.Format("{0}银币：{1}",GUIColors.C1,d.GetMoney());
					m_reward2T0.Text=string.Format("{0}银币：{1}",GUIColors.C1,d.GetValue(d.GetMoney()));
				}
				if(d.m_data.m_honor>0){
					m_reward1T1.Text=string.Format("{0}荣誉：{1}",GUIColors.C1,d.GetHonor());
					m_reward2T1.Text=string.Format("{0}荣誉：{1}",GUIColors.C1,d.GetValue(d.GetHonor()));
				}
				if(d.m_data.m_star>0){
					m_reward1T2.Text=string.Format("{0}守护币：{1}",GUIColors.C1,d.GetStar());
					m_reward2T2.Text=string.Format("{0}守护币：{1}",GUIColors.C1,d.GetValue(d.GetStar()));
				}
				// Only rank 1 gets the grade's item, and only when the item table holds that item
				// id.
				if(rank==1){
					ItemData item=Globals.Instance.ItemTable.GetItem(dsd.m_itemId);
					if(item!=null){
						m_reward2T3.Text=item.m_name+GUIColors.C1+"：1个";
					}
				}
			}

		}
		
	}
}
