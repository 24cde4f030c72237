/*
 * Shows a costume's role card. Awake finds the named child labels, clears them, and creates a role
 * icon plus one skill icon under each skill button. SetData plays title "1" for self or "2"
 * otherwise, loads the costume by id, fills the attribute lines, icons and name, enables both
 * skill buttons and selects the first. Each skill button writes its skill's description, computed
 * from the player's attack stats plus the costume's attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class CostumeRoleInfoPrefab : MWGUIPageMobile {
	public MWIconSprite m_roleIconPrefab;
	public MWIconSprite m_roleSkillIconPrefab;
	
	private SpriteText m_name;
	private PackedSprite m_title;
	private UIRadioBtn m_skillBtn1;
	private UIRadioBtn m_skillBtn2;
	private SpriteText m_skillDes;
	
	/// <summary>
	/// One label per child path, attrBg0/attr through attrBg4/attr.
	/// </summary>
	private SpriteText[] m_attrDes = new SpriteText[5];
	
	private MWIconSprite m_roleIcon;
	private MWIconSprite m_skillIcon1;
	private MWIconSprite m_skillIcon2;
	
	public CostumeData m_costumeData;


	protected override void Awake ()
	{
		base.Awake ();
		
		for (int i=0; i<m_attrDes.Length; i++) {
			m_attrDes [i] = GetComp<SpriteText> ("attrBg" + i + "/attr");
			m_attrDes [i].Text = string.Empty;
		}
		
		m_name = GetComp<SpriteText> ("name");
		m_name.Text = string.Empty;
		m_title = GetComp<PackedSprite> ("title");
		
		m_skillBtn1 = GetComp<UIRadioBtn> ("skillBtn1");
		m_skillBtn2 = GetComp<UIRadioBtn> ("skillBtn2");
		
		m_skillDes = GetComp<SpriteText> ("skillDes");
		m_skillDes.Text = string.Empty;
		
		m_roleIcon = Instantiate (m_roleIconPrefab) as MWIconSprite;
		m_roleIcon.transform.parent = transform;
		m_roleIcon.transform.localPosition = new Vector3 (-11f, -34f, -2f);
		
		m_skillIcon1 = Instantiate (m_roleSkillIconPrefab) as MWIconSprite;
		m_skillIcon1.transform.parent = transform.Find ("skillBtn1");
		m_skillIcon1.transform.localPosition = new Vector3 (17f, -16f, -1f);
		
		m_skillIcon2 = Instantiate (m_roleSkillIconPrefab) as MWIconSprite;
		m_skillIcon2.transform.parent = transform.Find ("skillBtn2");
		m_skillIcon2.transform.localPosition = new Vector3 (17f, -16f, -1f);
	}
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start ();
		
		m_skillBtn1.SetValueChangedDelegate ((io) => {
			// Reads m_costumeData, so SetData must have loaded a costume before a tap.
			SkillData skill = Globals.Instance.SkillTable.GetSkill (m_costumeData.m_norSkill);
			SetSkillDes (skill);
		});
		
		m_skillBtn2.SetValueChangedDelegate ((io) => {
			SkillData skill = Globals.Instance.SkillTable.GetSkill (m_costumeData.m_speSkill);
			SetSkillDes (skill);
		});
	}
	
	void SetSkillDes (SkillData skill)
	{
		PropertyManager ppm = Globals.PPM.m_parentPro;
		if (skill != null) {
			// Description at level 1, with physical and magic attack each raised by the costume's
			// m_atk; general attack is passed unchanged.
			m_skillDes.Text = GUIColors.C1 + skill.GetDescripion (1, ppm.WuLiGongJi + m_costumeData.m_atk, ppm.MoFaGongJi + m_costumeData.m_atk, ppm.TongYongGongJi);
		}
	}
	
	public void SetData (int id, bool isSelf)
	{
		if (isSelf) {
			m_title.PlayAnim ("1");
		} else {
			m_title.PlayAnim ("2");
		}
		
		m_costumeData = Globals.Instance.CostumeTable.GetData (id);
		// An unknown id leaves everything except the title as it was.
		if (m_costumeData != null) {
			//属性展示
			List<string> attrDes = m_costumeData.GetAttrDes (GUIColors.C1, " +");
			for (int i=0; i<attrDes.Count; i++) {
				// Expects at most five lines; with three, the next loop clears slots 3 and 4.
				m_attrDes [i].Text = attrDes [i];
			}
			for (int i=attrDes.Count; i<m_attrDes.Length; i++) {
				m_attrDes [i].Text = string.Empty;
			}
			
			m_roleIcon.SetIcon (m_costumeData.m_icon);
			SkillData norSkill = Globals.Instance.SkillTable.GetSkill (m_costumeData.m_norSkill);
			if (norSkill != null) {
				m_skillIcon1.SetIcon (norSkill.m_icon);
			}
			SkillData speSkill = Globals.Instance.SkillTable.GetSkill (m_costumeData.m_speSkill);
			if (speSkill != null) {
				m_skillIcon2.SetIcon (speSkill.m_icon);
			}
			
			m_name.Text = GUIColors.C15 + m_costumeData.m_name;
			
			SetNullMessage (false);
			
			// The description is then set directly rather than relying on the button's change
			// delegate.
			m_skillBtn1.Value = true;
			SetSkillDes (norSkill);
		}
	}

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }
	
	public void SetNullMessage (bool isNull)
	{
		if (isNull) {
			m_skillBtn1.controlIsEnabled = false;
			m_skillBtn2.controlIsEnabled = false;
		} else {
			m_skillBtn1.controlIsEnabled = true;
			m_skillBtn2.controlIsEnabled = true;
		}
	}
}
