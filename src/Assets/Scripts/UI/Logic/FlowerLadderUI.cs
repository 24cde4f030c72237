/*
 * Flower ranking tab. Awake writes the player's name, army name and flower count, then fills the
 * list from the cached diamond board. If no board is cached, it asks the server and fills the list
 * when "net:social_diamond_board" arrives. The head icon gets a placeholder in Awake and the
 * player's icon in Start, and OnDestroy drops the subscription.
 */
using ixtador;
using UnityEngine;

public class FlowerLadderUI : UI_TabContent, IFlowerTabContent {
	public PackedSprite m_targetIcon;
	public MWSuperLabel m_targetName;
	public MWSuperLabel m_targetArmy;
	public MWSuperLabel m_flowerNum;
	public MWGridList m_list;

	private MWIconSprite m_headIcon;

	private ISubscriber m_subDiamondBoard;

	// Use this for initialization
	protected override void Awake () {
		base.Awake ();

		m_headIcon = this.GetComp<MWIconSprite>("target/img");
		m_headIcon.SetIcon("null");

		var ppm = Globals.PPM;
		var diaInfo = LocalLogic.m_socialInfo.m_diamondInfo;
		m_targetName.Text = GUIColors.C1 + Globals.ME.m_Property.m_name;
		m_targetArmy.Text = GUIColors.C1 + ppm.m_armyName;
		// The flower total is the number of entries in the diamond info list, not a sum of
		// amounts.
		m_flowerNum.Text = string.Format("{0}鲜花总数   {1}", GUIColors.C4, diaInfo.infos.Count);

		m_list.AddPage();

		var diaBoard = LocalLogic.m_socialInfo.m_diamondBoard;

		if (diaBoard != null) {
			SetLadderData(diaBoard);
		} else {
			NetSender.Instance.SendSocialGetDiamondBoard();
			m_subDiamondBoard = EventManager.Subscribe("net:social_diamond_board");
			m_subDiamondBoard.Handler = (args) =>  {
				SetLadderData((S2C_DiamondBoard)args[0]);
			};
		}
	}
	
	protected override void Start () {
		m_headIcon.SetIcon(Globals.PPM.m_parentPro.IconName);
	}

	protected override void OnDestroy() {
		base.OnDestroy ();

		if (m_subDiamondBoard != null) {
			m_subDiamondBoard.Unsubscribe();
		}
	}

	public void SetTarget (Socialist target) {}

	private void SetLadderData (S2C_DiamondBoard ladder) {
		foreach (var single in ladder.singles) {
			m_list.AddItem(0, new object[]{ single });
		}
	}
}
