/*
 * Shows one line of a legion cake log. Slot 0 of SetData picks the format: the
 * CAKE_UPDATE_LEVEL_TIP key makes it a level-up notice, and any other value is read as a food ID
 * for a cooking entry. Cake and food names come from the global tables and are colored by level.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 军团甘泉信息
/// </summary>
public class MWGridListItem_ArmyFood : MWGridListItem {

	//msg关键字
	public const int CAKE_UPDATE_LEVEL_TIP = -1; //军团蛋糕升级
	
	SpriteText				m_log;
	PackedSprite			m_line;

	DrugInfo				m_drug;


	// Use this for initialization
	protected override void Awake () {
		
		base.Awake ();
		
		m_log 	= transform.Find("text").GetComponent<SpriteText>();
		m_line	= transform.Find("line").GetComponent<PackedSprite>();
	}

	// Use this for initialization
	protected override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}

	public override void SetData (object[] data)
	{
		int foodLv = (int)data[0];
		
		if( foodLv == CAKE_UPDATE_LEVEL_TIP )//关键字
		{
			int oldLv = (int)data[1];
			int newLv = (int)data[2];
			
			SetUpdataMess(oldLv,newLv);
		}
		else
		{
			// Cooking entries carry the user name, user ID and total cake points in slots 1 to 3.
			string uName 	= (string)data[1];
			int uId 		= (int)data[2];
			int totalPoint  = (int)data[3];

			SetCakeLogDes(foodLv,uName,uId,totalPoint);
		}
	}

	public override Rect ClippingRect {
		set{
			Rect3D rect=new Rect3D(value);
			
			m_line.ClippingRect  = rect; ;
			
			m_log.ClippingRect	= rect;;
		}
	}

	private void SetUpdataMess(int oldLv,int newLv)
	{
		// An old level of 0 leaves the previous text in place; a new level that is not higher
		// writes an empty line.
		if (oldLv != 0)
		{
			ArmyCakeTable Act = Globals.Instance.ArmyCakeTable;
			StringBuilder sb = new StringBuilder();
			if (newLv > oldLv) 
			{
				ArmyCakeData lastAcd = Act.GetArmyDataById (oldLv);
				ArmyCakeData nextAcd = Act.GetArmyDataById (newLv);
				string oldLvStr = MWGUIStringUtility.GetColorByCakeLv (oldLv);
				string nextLvStr = MWGUIStringUtility.GetColorByCakeLv (newLv);

				sb.AppendFormat("{0}[#f7e7c5]升级为{1}{2}！",oldLvStr+ lastAcd.m_name,nextLvStr + nextAcd.m_name,GUIColors.C1);
			}

			m_log.Text = sb.ToString();
		}
	}

	private void SetCakeLogDes(int cakeLv, string uName, int uId, int totalPoint)
	{
		ArmyFoodData apd = Globals.Instance.ArmyFoodTable.GetArmyFoodById (cakeLv);
		ArmyCakeTable Act = Globals.Instance.ArmyCakeTable;
		StringBuilder sb = new StringBuilder();
		string uNameStr = GUIColors.C5 + uName + GUIColors.C1;
			
		// Zero total points is logged as making a new cake, with the cake level taken from the
		// food's own points. Otherwise it is logged as adding food to a cake whose level comes
		// from the total.
		if (totalPoint == 0) 
		{
			int lvByPoint = Act.GetLevelByPoint (apd.m_point);
			ArmyCakeData acd = Act.GetArmyDataById (lvByPoint);
			string strByFoodLv = MWGUIStringUtility.GetColorByFoodLv (apd.m_id);
			string	strByCakeLv = MWGUIStringUtility.GetColorByCakeLv (lvByPoint);

			sb.AppendFormat("{0}使用{1}{2}制作了{3}{4}，提高了{5}{6}点烹饪点数。", uNameStr, strByFoodLv+apd.m_name,GUIColors.C1, strByCakeLv+acd.m_name,GUIColors.C1,GUIColors.C4+apd.m_point,GUIColors.C1);
			
		} 
		else 
		{
			int lvByPoint0 = Act.GetLevelByPoint (totalPoint);
			ArmyCakeData acd0 = Act.GetArmyDataById (lvByPoint0);
			string strByFoodLv0 = MWGUIStringUtility.GetColorByFoodLv (apd.m_id);
			string	strByCakeLv0 = MWGUIStringUtility.GetColorByCakeLv (lvByPoint0);

			sb.AppendFormat("{0}在{1}{2}中加入了{3}{4}，提高了{5}{6}点烹饪点数。", uNameStr, strByCakeLv0+acd0.m_name,GUIColors.C1,strByFoodLv0+apd.m_name,GUIColors.C1,apd.m_point,GUIColors.C1);
		}

		m_log.Text = sb.ToString();
	}
}
