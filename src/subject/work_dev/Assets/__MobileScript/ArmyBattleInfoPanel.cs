/*
 * Side panel listing army battle members that slides in from the left or right edge when its
 * button is pressed. SetArmyInfo copies the members, and RefreshList sorts them by state, then
 * seqID, and rebuilds the list view. PlayerDead marks matching uids DEAD and rebuilds. DoOpenClose
 * eases x over half a second with the button disabled, then flips m_isOpen and the arrow
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArmyBattleInfoPanel : MonoBehaviour
{
	List<ixtador.ArmyBattleMember> m_dataList;
	public UIButton m_btn;
	public PackedSprite m_arrow;
	public MWSuperLabel m_text;
	public MWListMobile m_list;

	/// <summary>
	/// Read only in Awake to choose edge positions, so it must be set before then.
	/// </summary>
	public bool m_left;

	float m_closeX;
	float m_openX;
	bool m_isOpen;

	// Use this for initialization
	void Awake ()
	{
		if (m_left) {
			// Example: with a half screen width of 480, closed x is -480 - 375 = -855 and open x
			// is -480.
			m_closeX = -MWGUIManagerMobile.ScreenHalfSize.x - (387 - 12);	
			m_openX = -MWGUIManagerMobile.ScreenHalfSize.x;
		} else {
			// Example: with a half screen width of 480, closed x is 454 and open x is 79.
			m_closeX = MWGUIManagerMobile.ScreenHalfSize.x - 12 - 14;
			m_openX =  MWGUIManagerMobile.ScreenHalfSize.x - (387 + 14);
		}

		transform.localPosition = new Vector3 (m_closeX, MWGUIManagerMobile.ScreenHalfSize.y - 150, 0);
	}

	// Use this for initialization
	void Start ()
	{

		m_text.Text = GUIColors.C5 + "        角色        职业        等级           状态";
	
		m_isOpen = false;

		m_btn.SetValueChangedDelegate( delegate(IUIObject o) {
			// Disabled so that a second slide cannot start mid-animation; it is re-enabled after
			// the slide ends.
			m_btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			StartCoroutine(DoOpenClose());
		});
	}

	IEnumerator DoOpenClose(){
		Vector3 targetpos = transform.localPosition;
		float startx = targetpos.x;

		if (m_isOpen) {
			targetpos.x = m_closeX;
		} else {
			targetpos.x = m_openX;
		}

		float currentX = startx;

		// The easing enumerator is advanced by hand once per frame, and its callback writes
		// currentX, which the loop applies.
		var ie = GUIHelpers.EaseFloatFromTo(EZAnimation.EASING_TYPE.SinusoidalOut, startx, targetpos.x, 0.5f, delegate(float f) {
			currentX = f;
		});
		while(true) {
			targetpos.x = currentX;
			transform.localPosition = targetpos;
			// The position is applied before each MoveNext, so a value produced by a successful
			// step is written on the next pass.
			if (!ie.MoveNext()) 
				break;
			
			yield return null;
		}
		
		// Flipped only after the slide completes, so the next press heads the other way.
		m_isOpen = !m_isOpen;
		
		m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		
		if (m_isOpen) {
			m_arrow.PlayAnim("close");
		} else {
			m_arrow.PlayAnim("open");
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Sorts ascending by the numeric state value, then by seqID.
	/// </summary>
	int Sorter_ArmyBattleMember(ixtador.ArmyBattleMember m1, ixtador.ArmyBattleMember m2)
	{
		if ((int)m1.state < (int)m2.state) return -1;	
		if ((int)m1.state > (int)m2.state) return 1;
			
		if (m1.seqID < m2.seqID) return -1;
		if (m1.seqID > m2.seqID) return 1;
	
		return 0;
	}

	/// <summary>
	/// Returns how many uids matched, ignoring unknown ones. Example: for [5, 9] with only 5
	/// listed, it returns 1 and refreshes once.
	/// </summary>
	public int PlayerDead(List<int> players){
		//客户端不会记录不存在的玩家的战况
		//所以死亡玩家是一定存在的
		int count = 0;
		bool heDead = false;

		foreach( int i in players ){
			// m_dataList is created by SetArmyInfo, which must therefore have run first.
			ixtador.ArmyBattleMember member = m_dataList.Find( delegate(ixtador.ArmyBattleMember m) {
				return i == m.uid;
			});

			if( member != null ){
				count++;
				member.state = ixtador.ArmyBattleState.DEAD;
				heDead = true;
			}
		}
		
		if (heDead) {
			RefreshList();
		}

		return count;
	}
	
	public void SetArmyInfo(ixtador.ArmyBattleInfo abi)
	{
		// New member objects are made, so state changes from PlayerDead stay off abi.members.
		m_dataList = new List<ixtador.ArmyBattleMember>();
		
		abi.members.ForEach(delegate(ixtador.ArmyBattleMember m) {
			ixtador.ArmyBattleMember armyMem = new ixtador.ArmyBattleMember();
			armyMem.level = m.level;
			armyMem.name = m.name;
			armyMem.state = m.state;
			armyMem.uid = m.uid;
			armyMem.jobID = m.jobID;
			armyMem.seqID = m.seqID;
			
			m_dataList.Add(armyMem);
		});
		
		RefreshList();
	}

	private void RefreshList()
	{
		// clear old list
		m_list.Clear();
		
		// sort
		m_dataList.Sort(Sorter_ArmyBattleMember);
		
		// refresh display
		foreach (ixtador.ArmyBattleMember member in m_dataList)
		{
			m_list.AddItem(new object[] { member });
		}
	}


}
