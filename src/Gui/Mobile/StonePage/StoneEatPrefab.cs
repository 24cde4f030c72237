/*
 * Shows the stone-eating panel: on one side a main stone with its name, level, experience and
 * attributes, and on the other a stone to be eaten with the experience it gives. Both stones are
 * remembered only by their index into the player's stone dictionary, so NotifyStoneChange can look
 * them up again after data changes and clear the eat side when that stone is gone. SetMainMess has
 * to run before SetEatMess gets a non-null stone, because the eat side reads the main stone's
 * level. The eat button passes the press to the owning stone bag.
 */
using UnityEngine;

public class StoneEatPrefab : MWGUIPageMobile
{
    public PackedSprite m_iconPrefab;

    // 右侧
    private SpriteText m_nameT;     // 名字
    private SpriteText m_expT;      // 经验
    private SpriteText m_attrT;     // 属性

    private SpriteText m_getNameT;     // 被吞噬宝石名
    private SpriteText m_getExpT;      // 获得宝石经验
    private SpriteText m_text3T;
    private SpriteText m_text5T;

    private UIButton m_eatBtn;      // 宝石吞噬界面的吞噬按钮

    private PackedSprite m_icon;    // 图标

    private PlayerPropertyMain m_ppm;
    private StoneInfo m_mainStone;
    /// <summary>
    /// -1 means no stone is chosen; SetEatMess(null) puts the eat index back to it.
    /// </summary>
    private int m_mainEquipIndex = -1;
    private int m_eatEquipIndex = -1;

    public UI_StoneBag m_uiStoneBag;

    protected override void Awake()
    {
        base.Awake();

        m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        m_nameT = GetComp<SpriteText>("name");
        m_expT = GetComp<SpriteText>("text1");
        m_attrT = GetComp<SpriteText>("text2");
        m_getNameT = GetComp<SpriteText>("text4");
        m_getExpT = GetComp<SpriteText>("text6");
        m_eatBtn = GetComp<UIButton>("btnEat");
        m_text3T = GetComp<SpriteText>("text3");
        m_text5T = GetComp<SpriteText>("text5");

        // Each panel makes its own icon instance under bg0, so PlayAnim here changes only this
        // panel's copy.
        m_icon = GameObject.Instantiate(m_iconPrefab) as PackedSprite;
        m_icon.transform.parent = GetComp<Transform>("bg0");
        m_icon.transform.localPosition = new Vector3(0, 0, -0.1f);

        m_eatBtn.SetValueChangedDelegate(EatStone);
    }

	protected override void Start ()
    {
        GetComp<SpriteText>("text0").Text = GUIColors.C1 + "经验";
        m_text3T.Text = GUIColors.C1 + "即将吞噬:";
        m_text5T.Text = GUIColors.C1 + "获得宝石经验:";

        base.Start();
	}
	
	protected override void Update ()
    {
        base.Update();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void NotifyStoneChange(object[] args)
    {
        // The main side is refreshed only if its stone still exists, otherwise the old text stays.
        // The eat side falls back to null instead, which shows the prompt and disables the button.
        if(m_ppm.m_stones.ContainsKey(m_mainEquipIndex))
        {
            SetMainMess(m_ppm.m_stones[m_mainEquipIndex]);
        }

        StoneInfo eatStone = null;
        if (m_ppm.m_stones.ContainsKey(m_eatEquipIndex))
        {
            eatStone = m_ppm.m_stones[m_eatEquipIndex];
        }

        SetEatMess(eatStone);
    }

    public void SetMainMess(StoneInfo si)
    {
        m_mainStone = si;

        m_nameT.Text = string.Format("{0}{1} LV{2}", MWGUIStringUtility.GetColorByStoneQuality(si.m_data.m_quality), si.m_data.m_name, si.m_level);

        // At level 10 and above, progress shows as --/--; the same cap disables eating in
        // SetEatMess.
        if(si.m_level < 10)
        {
            m_expT.Text = string.Format("{0}{1}/{2}", GUIColors.C1, si.GetHaveExp(), si.GetNextLvNeedExp());
        }
        else
        {
            m_expT.Text = GUIColors.C1 + "--/--";
        }
        // ==============
        string attr = string.Empty;
        if (si.m_data.m_attrType1 != AttrType.INVALID)
        {
            // The attribute value grows linearly with level: a base value of 5 at level 3 is
            // passed to GetValueOfType as 15 for formatting. The second attribute starts on a new
            // line.
            attr += GUIColors.C5 + "增加" + MWGUIStringUtility.DES_OF_TYPE[(int)si.m_data.m_attrType1] + MWGUIStringUtility.GetValueOfType((int)si.m_data.m_attrType1, si.m_data.m_attrValue1 * (int)si.m_level);
        }
        if (si.m_data.m_attrType2 != AttrType.INVALID)
        {
            attr += GUIColors.C5 + "\n增加" + MWGUIStringUtility.DES_OF_TYPE[(int)si.m_data.m_attrType2] + MWGUIStringUtility.GetValueOfType((int)si.m_data.m_attrType2, si.m_data.m_attrValue2 * (int)si.m_level);
        }
        m_attrT.Text = string.Format("{0}{1}", GUIColors.C1, attr);
        // ===============
        m_icon.PlayAnim(si.m_data.m_icon);

        // The index is stored so that NotifyStoneChange and GetMainStone can find this stone
        // again.
        m_mainEquipIndex = si.m_index;
    }

    public void SetEatMess(StoneInfo si)
    {
        // With no eat stone, the labels for the eat details are hidden, the button is disabled and
        // a prompt to choose a stone is shown.
        if (si == null)
        {
            m_text3T.Hide(true);
            m_text5T.Hide(true);
            m_getExpT.Hide(true);

            m_eatBtn.controlIsEnabled = false;

            m_getNameT.Text = string.Format("{0}{1}", GUIColors.C1, "请选择被吞噬宝石");

            m_eatEquipIndex = -1;
        }
        else
        {
            m_text3T.Hide(false);
            m_text5T.Hide(false);
            m_getExpT.Hide(false);

            // This reads m_mainStone, which an earlier SetMainMess must have set. A main stone at
            // level 10 or higher cannot eat, even when a stone is chosen.
            if(m_mainStone.m_level >= 10)
            {
                m_eatBtn.controlIsEnabled = false;
            }
            else
            {
                m_eatBtn.controlIsEnabled = true;
            }

            
            m_getNameT.Text = string.Format("{0}{1} LV{2}", MWGUIStringUtility.GetColorByStoneQuality(si.m_data.m_quality), si.m_data.m_name, si.m_level);
            // Shows the experience the eaten stone gives, as reported by GetEatExt.
            m_getExpT.Text = string.Format("{0}{1}", GUIColors.C1, si.GetEatExt());

            m_eatEquipIndex = si.m_index;
        }
    }

    private void EatStone(IUIObject ui)
    {
        // The panel sends nothing itself; the stone bag handles the eat action.
        m_uiStoneBag.ClickEatStoneBtn();
    }


    public StoneInfo GetMainStone()
    {
        StoneInfo si = null;
        // This looks the stone up again instead of returning m_mainStone, so it returns null once
        // the stone is removed, and the current object if it was replaced.
        if (m_ppm.m_stones.ContainsKey(m_mainEquipIndex))
        {
            si = m_ppm.m_stones[m_mainEquipIndex];
        }

        return si;
    }
}
