/*
 * Lists bag items as selectable cells on one grid page and reports a chosen slot through
 * m_callBack. Awake adds the items of two groups of PPM.m_classifyBags and maps each slot number
 * to its cell ID, so SelectItem(int, bool) can highlight a cell by slot. The m_clickSelf flag can
 * swallow a selection: the list callback forwards a slot only when the flag is set, and otherwise
 * just sets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ScrollListPrefab : MWGUIPageMobile
{
    public Action<int> m_callBack;
    private MWGridList m_listT;
    private int m_page;
    private Dictionary<int, int> m_slotToIdx;//背包格子id====表格id
    private bool m_clickSelf = false;
    protected override void Awake()
    {
        base.Awake();
        m_listT = GetComp<MWGridList>("gridlist");
        m_slotToIdx = new Dictionary<int, int>();
        m_page = m_listT.AddPage();

        List<ItemSlotInfo> itmInfoList = new List<ItemSlotInfo>();
        List<List<ItemSlotInfo>> classifyList = Globals.PPM.m_classifyBags;

        // Group 5 items come before group 1 items, and the cell order follows this list.
        itmInfoList.AddRange(classifyList[5]);
        itmInfoList.AddRange(classifyList[1]);
        for (int i = 0; i < itmInfoList.Count; i++)
        {
            ItemSlotInfo isi = itmInfoList[i];
            {
                int id = m_listT.AddItem(m_page, isi, new Action<ItemSlotInfo>(SelectItem));
                // Dictionary.Add throws if two items share a slot number.
                m_slotToIdx.Add(itmInfoList[i].slot, id);
            }
        }

        // Pads the page to 9 cells with empty items; e.g. 4 items add 5 blanks, and 9 or more
        // items add none.
        for (int i = itmInfoList.Count; i < 9; i++)
        {
            int id = m_listT.AddItem(m_page, null, null);
        }
    }

    protected override void Start()
    {
        base.Start();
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
    /// 选择物品格子
    /// </summary>
    /// <param name="isi"></param>
    private void SelectItem(ItemSlotInfo isi)
    {
        if (m_clickSelf)
        {
            m_callBack(isi.slot);
        }
        else
        {
            m_clickSelf = true;
        }
        
    }

    /// <summary>
    /// 选择卷轴
    /// </summary>
    /// <param name="slot"></param>
    /// <param name="isclickSelf"></param>
    public void SelectItem(int slot, bool isclickSelf)
    {
        if (m_slotToIdx.ContainsKey(slot))
        {
            int idx = m_slotToIdx[slot];
            m_listT.SelectItem(m_page, idx);
            // The flag is set after the list selection, so it decides whether the next list click
            // is passed on to m_callBack; an unknown slot changes nothing.
            m_clickSelf = isclickSelf;
        }
    }
}
