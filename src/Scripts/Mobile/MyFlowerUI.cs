/*
 * Fills a flower tab when it wakes. It shows the player's name and army, the total from the shared
 * social diamond info, and one list row per send record on page 0. Start then replaces the
 * placeholder head icon with the parent property's icon.
 */
using UnityEngine;
using ixtador;

public class MyFlowerUI : UI_TabContent, IFlowerTabContent
{
	public PackedSprite m_targetIcon;

	public MWSuperLabel m_targetName;

	public MWSuperLabel m_targetArmy;

	public MWSuperLabel m_flowerNum;

	public MWGridList m_list;

	private MWIconSprite m_headIcon;

	protected override void Awake()
	{
		base.Awake();
		m_headIcon = this.GetComp<MWIconSprite>("target/img");
		m_headIcon.SetIcon("null");
		PlayerPropertyMain pPM = Globals.PPM;
		S2C_DiamondInfo diamondInfo = LocalLogic.m_socialInfo.m_diamondInfo;
		m_targetName.Text = GUIColors.C1 + Globals.ME.m_Property.m_name;
		m_targetArmy.Text = GUIColors.C1 + pPM.m_armyName;
		m_flowerNum.Text = $"{GUIColors.C4}鲜花总数   {diamondInfo.targetTotalDiamond}";
		// Page 0 is created here, and the AddItem calls below add to it.
		m_list.AddPage();
		foreach (DiamondSendInfo info in diamondInfo.infos)
		{
			m_list.AddItem(0, info);
		}
	}

	protected override void Start()
	{
		m_headIcon.SetIcon(Globals.PPM.m_parentPro.IconName);
	}

	public void SetTarget(Socialist target)
	{
	}
}
