/*
 * Shows the materials a scroll needs on one grid page, with a button that jumps to where a missing
 * material can be obtained. SetData reuses the cells made by earlier calls, recorded in m_idxs,
 * and adds new ones only as needed. Clicking a material runs ClickItem, which stores it and
 * enables the button only for a non-equipment material that is short and whose stage passes the
 * stage check. FindItem then follows that material's link and closes the enclosing bag window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ScrollNeeditemListPrefab : MWGUIPageMobile
{
    private MWGridList m_listT;
    private UIButton m_findBtn;
    private SpriteText m_text;

    private ItemData m_itm;
    /// <summary>
    /// Cell IDs on m_page in creation order; cells are never removed, only blanked.
    /// </summary>
    private List<int> m_idxs;
    private int m_page;
    protected override void Awake()
    {
        base.Awake();

        m_listT = GetComp<MWGridList>("gridlist");
        m_findBtn = GetComp<UIButton>("btn");
        m_text = GetComp<SpriteText>("text");
        m_text.Text = string.Empty;
        m_idxs = new List<int>();
        m_page = m_listT.AddPage();
    }

    protected override void Start()
    {
        base.Start();
        m_findBtn.SetValueChangedDelegate(FindItem);
        m_findBtn.controlIsEnabled = false;
    }


    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="list"></param>
    public void SetData(List<NeedItem> list)
    {
        int infoCount = m_idxs.Count;
        for (int i = 0; i < list.Count; i++)
        {
            NeedItem needItem = list[i];
            ItemData itm = Globals.Instance.ItemTable.GetItem(needItem.m_needID);
            if (i < infoCount)
            {
                m_listT.UpdateItem(m_page, m_idxs[i], itm, needItem.m_needCnt, new Action<ItemData,bool>(ClickItem));
            }
            else
            {
                int id = m_listT.AddItem(m_page, itm, needItem.m_needCnt, new Action<ItemData,bool>(ClickItem));
                m_idxs.Add(id);
            }
        }
        // Cells past the new list are blanked rather than removed; e.g. 4 old cells and a 2-item
        // list update 2 and blank 2. This indexes m_idxs by page position, so the page must hold
        // only cells added here.
        for (int i = list.Count; i < m_listT.GetPageItemCount(m_page); i++)
        {
            m_listT.UpdateItem(m_page, m_idxs[i], null, -1);
        }
        // Each refresh drops the previous material choice from the button, so a new click is
        // needed to enable it.
        m_findBtn.controlIsEnabled = false;
    }
    /// <summary>
    /// 点击材料
    /// </summary>
    /// <param name="itm"></param>
    /// <param name="countOk"></param>
    private void ClickItem(ItemData itm,bool countOk)
    {
        m_itm = itm;
        if (m_itm.IsEquip()|| (countOk))
        {
            m_findBtn.controlIsEnabled = false;
        }
        else
        {
            // The button is enabled only when CheckStageEqualLess(itm.m_sceneID,
            // PPM.m_nextStageID) is true.
            bool enough = Globals.Instance.StageTable.CheckStageEqualLess(itm.m_sceneID, Globals.PPM.m_nextStageID);
            m_findBtn.controlIsEnabled = enough;
        }
        
    }

    /// <summary>
    /// 去查找
    /// </summary>
    /// <param name="ui"></param>
    private void FindItem(IUIObject ui)
    {
        m_itm.ClickHyperLink();
        // Expects this page to sit two levels under a UI_BeiBao; anywhere else GetComponent
        // returns null and Close fails.
        UI_BeiBao bag = transform.parent.parent.GetComponent<UI_BeiBao>();
        bag.Close();
    }


    /// <summary>
    /// 设置是否足够
    /// </summary>
    /// <param name="enough"></param>
    public void SetItemEnough(bool enough)
    {
        if (!enough)
        {
            m_text.Text = GUIColors.C9 + "材料不足";
            
        }
        else
        {
            m_text.Text = string.Empty;
        }
    }

}
