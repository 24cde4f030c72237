/*
 * Detail panel for one owned stone, looked up by its index in the player's stone dictionary. It
 * shows the name, level, experience, attributes scaled by level, the icon, and how many fragments
 * and how much silver dismantling gives. SetMess either blanks the panel for a negative index or
 * fills it and shows exactly one of the inlay or remove buttons, depending on whether the stone is
 * in the bag; bBlank decides whether that button is enabled. NotifyStoneChange looks up the
 * remembered index again after data changes. Button presses go to the owning stone bag, and for
 * rarer stones dismantling asks for confirmation first.
 */
using System;
using UnityEngine;


public class StoneMessPrefab : MWGUIPageMobile
{
    public PackedSprite m_iconPrefab;

    // 右侧
    private SpriteText m_nameT;     // 名字
    private SpriteText m_expT;      // 经验
    private SpriteText m_attrT;     // 属性
    private SpriteText m_getClipT;     // 拆解
    private SpriteText m_getMoneyT;    // 家园币

    private UIButton m_btnXQ;       // 镶嵌
    private UIButton m_btnXQC;      // 取下
    private UIButton m_btnCJ;       // 拆解
    private PackedSprite m_icon;    // 图标
    private PackedSprite m_title;
    private PlayerPropertyMain m_ppm;


    /// <summary>
    /// 来鉴定此宝石是在背包中没装备上的
    /// 还是镶嵌在装备上的
    /// </summary>
    private bool m_bBag;

    /// <summary>
    /// -1 means no stone is shown; SetMess sets it and NotifyStoneChange reads it.
    /// </summary>
    private int m_stoneIndex = -1;
    public UI_StoneBag m_uiStoneBag;

    protected override void Awake()
    {
        base.Awake();

        m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;

        m_nameT = GetComp<SpriteText>("name");
        m_expT = GetComp<SpriteText>("text1");
        m_attrT = GetComp<SpriteText>("text2");
        m_getClipT = GetComp<SpriteText>("text3");
        m_getMoneyT = GetComp<SpriteText>("text4");

        m_btnXQ = GetComp<UIButton>("btnXQ");
        m_btnXQC = GetComp<UIButton>("btnXQC");
        m_btnCJ = GetComp<UIButton>("btnCJ");
        m_title = GetComp<PackedSprite>("title");

        m_icon = GameObject.Instantiate(m_iconPrefab) as PackedSprite;
        m_icon.transform.parent = GetComp<Transform>("bg0");
        m_icon.transform.localPosition = new Vector3(0, 0, -0.1f);

        m_btnXQ.SetValueChangedDelegate(XiangQian);
        m_btnXQC.SetValueChangedDelegate(QuXia);
        m_btnCJ.SetValueChangedDelegate(ChaiJie);
    }

	protected override void Start ()
    {
        base.Start();

        GetComp<SpriteText>("text0").Text = GUIColors.C1 + "经验";

        // The panel starts in its empty state until a stone is chosen.
        SetMess(-1, false, false);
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
        // Only the content is refreshed; the buttons keep their state, and nothing changes if the
        // stone is gone.
        if (m_stoneIndex >= 0 && m_ppm.m_stones.ContainsKey(m_stoneIndex))
        {
            StoneInfo si = m_ppm.m_stones[m_stoneIndex];
            SetData(si);
        }
    }

    public void SetMess(int stoneIndex, bool bBag, bool bBlank)
    {
        if (stoneIndex < 0)
        {
            // Every child except the title and the attribute label is hidden; the attribute label
            // then holds the prompt.
            ClearAllContent(true);

            m_stoneIndex = -1;

            m_attrT.Text = string.Format("{0}{1}", GUIColors.C1, "请选择一个宝石");
        }
        else
        {
            // All children are shown first, then ShowXQ or ShowXQC hides the other button. Without
            // that step both buttons would stay visible.
            ClearAllContent(false);
            
            m_stoneIndex = stoneIndex;
            // A non-negative index must be a key in m_stones, or this lookup throws.
            StoneInfo si = m_ppm.m_stones[stoneIndex];

            SetData(si);
            if (bBag)
            {
                ShowXQ(true);

                m_btnXQ.controlIsEnabled = bBlank;
            }
            else
            {
                ShowXQC(true);

                m_btnXQC.controlIsEnabled = bBlank;
            }

            m_bBag = bBag;
        }
    }

    private void SetData(StoneInfo si)
    {
        // Stone id 91998 is shown without a level and with fixed experience text instead of
        // progress.
        if(si.m_id == 91998)
        {
            m_nameT.Text = string.Format("{0}{1}", MWGUIStringUtility.GetColorByStoneQuality(si.m_data.m_quality), si.m_data.m_name);
            m_expT.Text = string.Format("{0}{1}", GUIColors.C1, "增加宝石经验2000");
        }
        else
        {
            m_nameT.Text = string.Format("{0}{1} LV{2}", MWGUIStringUtility.GetColorByStoneQuality(si.m_data.m_quality), si.m_data.m_name, si.m_level);
            // The same level-10 cap as the eat panel: at 10 and above, progress shows as --/--.
            if (si.m_level < 10)
            {
                m_expT.Text = string.Format("{0}{1}/{2}", GUIColors.C1, si.GetHaveExp(), si.GetNextLvNeedExp());
            }
            else
            {
                m_expT.Text = GUIColors.C1 + "--/--";
            }
        }

        // ==============
        string attr = string.Empty;
        if (si.m_data.m_attrType1 != AttrType.INVALID)
        {
            // The value is the base value times the level; a base of 4 at level 5 is formatted as
            // 20.
            attr += GUIColors.C5 + "增加" + MWGUIStringUtility.DES_OF_TYPE[(int)si.m_data.m_attrType1] + MWGUIStringUtility.GetValueOfType((int)si.m_data.m_attrType1, si.m_data.m_attrValue1 * (int)si.m_level);
        }
        if (si.m_data.m_attrType2 != AttrType.INVALID)
        {
            attr += GUIColors.C5 + "\n增加" + MWGUIStringUtility.DES_OF_TYPE[(int)si.m_data.m_attrType2] + MWGUIStringUtility.GetValueOfType((int)si.m_data.m_attrType2, si.m_data.m_attrValue2 * (int)si.m_level);
        }
        m_attrT.Text = string.Format("{0}{1}", GUIColors.C1, attr);
        // ===============

        m_icon.PlayAnim(si.m_data.m_icon);

        // The fragment and silver yields come straight from the stone's table data and are not
        // scaled by level.
        m_getClipT.Text = string.Format("{0}{1}{2}{3}{4}", GUIColors.C1, "拆解可得: ", GUIColors.C15, "宝石碎片 * ", si.m_data.m_sellClip);
        m_getMoneyT.Text = string.Format("{0}{1}{2}", GUIColors.C1, "银币: ", si.m_data.m_sellPrice);
    }

    /// <summary>
    /// 在这个宝石Mess中，镶嵌按钮是否可用，其余按钮显示
    /// </summary>
    /// <param name="bBlank"></param>
    public void SetXQBlank(bool bBlank)
    {
        m_btnXQ.controlIsEnabled = bBlank;
    }

    public void ClearAllContent(bool clear)
    {
        int childCount = this.transform.GetChildCount();
        
        for (int cld = 0; cld < childCount; cld++)
        {
            // Only direct children are walked; the title and the attribute label are skipped so
            // the empty state can still show the prompt.
            GameObject child = this.transform.GetChild(cld).gameObject;
            // 特例
            if (child == m_title.gameObject || child == m_attrT.gameObject)
                continue;

            if (clear)
            {
                MWGUITools.HideGameObject(child);
            }
            else
            {
                MWGUITools.ShowGameObject(child, -0.1f);
            }
        }
    }
    
    private void ShowXQ(bool bShow)
    {
        // Showing one button also hides the other; passing false hides only this one.
        m_btnXQ.Hide(!bShow);

        if(bShow)
        {
            m_btnXQC.Hide(true);
        }
    }

    private void ShowXQC(bool bShow)
    {
        m_btnXQC.Hide(!bShow);

        if(bShow)
        {
            m_btnXQ.Hide(true);
        }
    }

    private void XiangQian(IUIObject ui)
    {
        m_uiStoneBag.ClickXiangQian();
    }
    private void QuXia(IUIObject ui)
    {
        m_uiStoneBag.ClickQuXia();
    }
    private void ChaiJie(IUIObject ui)
    {
        // Does nothing if the stone index is no longer in the player's stones.
        if (Globals.PPM.m_stones.ContainsKey(m_stoneIndex))
        {
            StoneInfo si = Globals.PPM.m_stones[m_stoneIndex];
            // Confirmation is asked for id 91998, for quality above 5, or for quality 5 at level 2
            // or higher. A quality-5 stone at level 1 is dismantled at once; at level 2 it asks
            // first.
            if (si.m_data.m_id == 91998 || si.m_data.m_quality > 5 || (si.m_data.m_quality == 5 && si.m_level >= 2))
            {
                MessageBoxMobile mbm = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "该宝石稀有度较高，是否确定将其拆解？", MessageBoxMobile.ButtonType.OKCancel);
                mbm.m_callback = new Action<MessageBoxMobile.ActionType, bool>((action, boo) => { 
                    // Only OK goes on to dismantle; any other answer drops the request.
                    if(action == MessageBoxMobile.ActionType.OK)
                    {
                        m_uiStoneBag.ClickChaiJie();
                    }
                });
            }
            else
            {
                m_uiStoneBag.ClickChaiJie();
            }
        }
    
    }
}
