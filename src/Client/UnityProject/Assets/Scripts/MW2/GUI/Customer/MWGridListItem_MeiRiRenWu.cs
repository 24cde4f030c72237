/*
 * Builds one task row. SetData reads a MeiRiRenWu_Type and a callback, picks the icon prefab whose
 * key matches the enum name, and wires the button so a press opens that type's window or prefab
 * and then reports the type to the callback. Awake indexes the icon prefabs by their names with
 * the first five characters removed, so each prefab name must be five characters followed by the
 * enum name. The two adventure types first run a pet check; if it fails, a message box is shown
 * and the callback is skipped. A type with no branch still gets an icon, but its button and text
 * are left as they were.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MWGridListItem_MeiRiRenWu : MWGridListItem
{
	/// <summary>
	/// Each prefab name must be at least five characters long, or Substring(5) throws in Awake.
	/// </summary>
	public PackedSprite[] m_iconPrefabs;
	public UIButton m_btn;
	public MWSuperLabel m_text;
	public PackedSprite m_sp1;
	public PackedSprite m_sp2;
	
	public Transform m_iconTrans;
	
	/// <summary>
	/// The icon created most recently. SetIcon destroys it before creating the next one, so icons
	/// do not pile up across SetData calls.
	/// </summary>
	PackedSprite m_icon;
	
	public GameObject m_zhaoCaiShenFuPrefab;
	public GameObject m_shangDuiHuSongPrefab;
	public GameObject m_JueDouChangPrefab;
	
	Dictionary<string, PackedSprite> m_iconPrefabMap;
	
	ixtador.S2C_ArmyActivityInfo m_armyActInfo;
	public UI_AthleticsDraw m_athleticsDraw;

	protected override void Awake()
	{
		base.Awake();
		m_iconPrefabMap = new Dictionary<string, PackedSprite>();
		// For example, a prefab named "abcdeZhanShenTa" gets the key "ZhanShenTa". Two prefabs
		// with the same suffix make Add throw ArgumentException.
		Array.ForEach(m_iconPrefabs, b => m_iconPrefabMap.Add(b.name.Substring(5), b));
	}
	
	
	protected override void Start()
	{
	}
	
	protected override void Update()
	{
	}

	public override void SetData (object[] data)
	{
		//设置icon
		MeiRiRenWu_Type mType = (MeiRiRenWu_Type)(int)data[0];
		// data[0] must be a boxed int. Casting through int to the enum accepts any value,
		// including values with no named member.
		System.Action<MeiRiRenWu_Type> callback = (System.Action<MeiRiRenWu_Type>)data[1];
		// An enum value with no matching key makes the dictionary lookup throw
		// KeyNotFoundException before any button wiring.
		SetIcon(mType.ToString());
		if(mType == MeiRiRenWu_Type.YaoQianShu){
			// Each delegate captures this call's mType and callback. The action runs first and the
			// callback is invoked after it.
			m_btn.SetValueChangedDelegate((o)=>{
				GameObject go = Instantiate(m_zhaoCaiShenFuPrefab) as GameObject;
				callback(mType);
			});
			m_text.Text = GUIColors.C1 +"使用摇钱树，大量获取银币。";
		}else if(mType == MeiRiRenWu_Type.JingJiChang){
			m_btn.SetValueChangedDelegate((o)=>{
				Globals.Instance.GUIManagerMobile.Create_Coliseum();
				callback(mType);
			});
			m_text.Text = GUIColors.C1 + "挑战其他玩家，提高排名\n排名越高，获得的银币和声望越多。";
		}else if(mType == MeiRiRenWu_Type.AthleticsDraw){
			m_btn.SetValueChangedDelegate((o)=>{
				UI_AthleticsDraw go = Instantiate(m_athleticsDraw) as UI_AthleticsDraw; 
				callback(mType);
			});
			m_text.Text = GUIColors.C1 + "抽奖\n点击前往打开抽奖界面。";
		}else if(mType == MeiRiRenWu_Type.JingYingFuBen){
			m_btn.SetValueChangedDelegate((o)=>{
				Globals.Instance.GUIManagerMobile.Create_JingYingFuBen(-1, -1, true);
				callback(mType);
			});
			m_text.Text = GUIColors.C1 + "挑战精英BOSS，获得高级装备配方。";
		}else if(mType == MeiRiRenWu_Type.ZhanShenTa){
			m_btn.SetValueChangedDelegate((o)=>{
				Globals.Instance.GUIManagerMobile.Create_Tower();
				callback(mType);
			});
			m_text.Text = GUIColors.C1 + "挑战战神塔，获得水晶币附魔装备";
		}else if(mType == MeiRiRenWu_Type.MaoXianDaoXunBao){
			m_btn.SetValueChangedDelegate((o)=>{
				// The callback fires only when the check passes, so a failed check leaves the
				// caller unnotified.
				if(CheckXunBaoDaoPet()){
					Globals.Instance.GUIManagerMobile.Create_AdventureMap(ixtador.AdventureType.Type_1);
					callback(mType);
				}
			});
			m_text.Text = GUIColors.C1 + "使用伙伴进行狩猎,获取大量银币";
		}else if(mType == MeiRiRenWu_Type.MaoXianDaoTanXian){
			m_btn.SetValueChangedDelegate((o)=>{
				if(CheckTanXianDaoPet()){
					Globals.Instance.GUIManagerMobile.Create_AdventureMap(ixtador.AdventureType.Type_2);
					callback(mType);
				}
			});
			m_text.Text = GUIColors.C1 + "委派伙伴进行打野,获得大量伙伴经验";
		}else if(mType == MeiRiRenWu_Type.JunTuanJuanZeng){
			m_btn.SetValueChangedDelegate((o)=>{
				Globals.Instance.GUIManagerMobile.CreateArmyDonationWindow();
				callback(mType);
			});
			m_text.Text = GUIColors.C1 + "捐赠公会物资，获得声望，提升公会经验。";	
		}else if(mType == MeiRiRenWu_Type.ShiShen){
			m_btn.SetValueChangedDelegate((o)=>{
				Globals.Instance.GUIManagerMobile.Create_ArmyFood();
				callback(mType);
			});
			m_text.Text = GUIColors.C1 + "和公会成员齐心协力做蛋糕，获得大量声望。\n蛋糕等级越高，获得的奖励越多。";
		}else if(mType == MeiRiRenWu_Type.ShangDuiHuSong){
			m_btn.SetValueChangedDelegate((o)=>{
				GameObject go = Instantiate(m_shangDuiHuSongPrefab) as GameObject;
				callback(mType);
			});
			m_text.Text = GUIColors.C1 + "接受商队的雇佣，保证行商的安全。\n可获得装备制作材料，银币。";	
		}else if(mType == MeiRiRenWu_Type.JueDouChang){
			m_btn.SetValueChangedDelegate((o)=>{
				GameObject go = Instantiate(m_JueDouChangPrefab) as GameObject;
				callback(mType);
			});
			m_text.Text = GUIColors.C1 + "战胜其他斗士\n提升所在角斗场，可获得更多奖励。";	
		}
	}
	
	public override void OnSelect ()
	{
	}
	
	public override void OnDeselect ()
	{
	}
	
	/// <summary>
	/// m_icon stays null until the first SetData, so it is guarded here; the other parts are
	/// inspector fields and are set unconditionally.
	/// </summary>
	public override Rect ClippingRect {
		set {
			Rect3D clippingRect = new Rect3D(value);
			if(m_icon != null){
				m_icon.ClippingRect = clippingRect;
			}
			m_btn.ClippingRect = clippingRect;
			m_text.ClippingRect = clippingRect;
			m_sp1.ClippingRect = clippingRect;
			m_sp2.ClippingRect = clippingRect;
		}
	}
	
	
	
	/// <summary>
	/// Parents the new icon under m_iconTrans at the local origin, so it sits in the slot whatever
	/// the prefab's own position was.
	/// </summary>
	void SetIcon(string name){
		if(m_icon != null){
			Destroy(m_icon.gameObject);
		}
		m_icon = Instantiate(m_iconPrefabMap[name]) as PackedSprite;
		m_icon.transform.parent = m_iconTrans;
		m_icon.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Counts pets whose state is Normal and whose level is below m_parentPro.m_level. For example,
	/// level 30 with pets at 30 and 25 gives a count of 1, so the check passes. With zero
	/// qualifying pets it shows a message and returns false.
	/// </summary>
	bool CheckTanXianDaoPet(){
		Dictionary<int, PetInfo> pets = Globals.PPM.m_pets;
		int count = 0;
		int level = Globals.PPM.m_parentPro.m_level;
		foreach (KeyValuePair<int, PetInfo> v in pets)
		{
            if (v.Value.m_state == ixtador.Pet.PetState.Normal && level > v.Value.m_level)
            {		
				count++;
			}
		}
		if(count <= 0){
			Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "没有出战伙伴或出战伙伴已达最高等级", MessageBoxMobile.ButtonType.OK);
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Passes as soon as any pet exists, whatever its state or level.
	/// </summary>
	bool CheckXunBaoDaoPet(){
		Dictionary<int, PetInfo> pets = Globals.PPM.m_pets;
		if(pets.Count <= 0){
			Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "没有可以狩猎的伙伴", MessageBoxMobile.ButtonType.OK);
			return false;
		}
		return true;
	}
}
