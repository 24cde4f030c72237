/*
 * Lists the player's pets that are recruited or in battle in a grid and reports the chosen pet
 * through m_callBack. Awake builds the list from Globals.PPM.m_pets, and DoRun places it on a
 * single page. Each "pet:change" event rebuilds the list, reselects the previously chosen pet by
 * ID and scrolls it into range.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ixtador;
using UnityEngine;

public class PetListPrefab : MWGUIPageMobile
{
    /// <summary>
    /// Must be assigned before the Start coroutine runs, because SetList calls it whenever the list
    /// is not empty.
    /// </summary>
    public Action<PetInfo> m_callBack;

    private MWGridList m_listT;

    private List<int> m_idxs = new List<int>();
    private int m_page;
    private PetInfo m_pet;

    private ISubscriber m_subChange;

    private List<PetInfo> m_list = new List<PetInfo>();

    protected override void Awake()
    {
        base.Awake();

        this.m_listT = GetComp<MWGridList>("list");
        
        foreach (KeyValuePair<int, PetInfo> pair in Globals.PPM.m_pets)
        {
            if (pair.Value.m_state == ixtador.Pet.PetState.Recruted || pair.Value.m_state == ixtador.Pet.PetState.Battle)
            {
                m_list.Add(pair.Value);
            }
        }

        m_list.Sort(ComparePets);

        this.m_subChange = EventManager.Subscribe("pet:change");
        this.m_subChange.Handler = delegate(object[] args)
        {
            // Rebuilt from scratch with the same state filter and ordering as Awake.
            m_list.Clear();

            foreach (KeyValuePair<int, PetInfo> pair in Globals.PPM.m_pets)
            {
                if (pair.Value.m_state == ixtador.Pet.PetState.Recruted || pair.Value.m_state == ixtador.Pet.PetState.Battle)
                {
                    m_list.Add(pair.Value);
                }
            }

            m_list.Sort(ComparePets);
            SetList(m_list);
        };
    }

    /**
     * initilize
     * */
    protected override void Start()
    {
        base.Start();
        StartCoroutine(DoRun());
    }

    /**
     * every frame all do
     * */
    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (this.m_subChange != null) this.m_subChange.Unsubscribe();
    }

    /**
     * running
     * */
    private IEnumerator DoRun()
    {
        this.m_page = m_listT.AddPage();

        SetList(m_list);

        yield return null;
    }

    /// <summary>
    /// Clears the grid and re-adds every pet. The stored m_pet is then reselected, or the first
    /// item if that pet is gone.
    /// </summary>
    private void SetList(List<PetInfo> list)
    {
        m_listT.ClearAll();

        m_idxs.Clear();

        int needPage = m_idxs.Count;

        bool needSet = true;
        int haveSetSrollIdx = 0;

        for (int i = 0; i < list.Count; i++)
        {
            int idx = m_listT.AddItem(m_page, new object[] { list[i], new Action<PetInfo>(SelectItem) });

            m_idxs.Add(idx);

            // Matching is by pet ID, so a refreshed PetInfo object for the same pet stays
            // selected.
            if (m_pet != null && list[i].m_petID == m_pet.m_petID)
            {
                m_listT.SelectItem(m_page, m_idxs[i]);

                needSet = false;

                haveSetSrollIdx = i;
            }
        }

        if (needSet == false)
        {
            // The scroll offset is row index times the item stride, capped at the total height
            // minus four strides and floored at 0. For example, with stride 100, 10 items and row
            // 8, 800 is capped to 600.
            int  temp = m_listT.m_spacingTop + m_listT.m_spacingBottom +  m_listT.m_itemHeight;
            int oldScrollPosY = haveSetSrollIdx * temp;
            int min = 0;
            int maxTemp = m_listT.GetPageItemCount(0) * temp - (temp * 4);
            int max = Math.Max(min, maxTemp);

            oldScrollPosY = Math.Min(oldScrollPosY, max);
            oldScrollPosY = Math.Max(min, oldScrollPosY);
            m_listT.SetScroll(0, oldScrollPosY);
            m_listT.ForceLayoutList();
            SelectItem(list[haveSetSrollIdx]);
        }

        // With no previous match, the first pet is selected and reported, as long as the page has
        // items.
        if (needSet && m_listT.GetPageItemCount(m_page) > 0)
        {
            m_listT.SelectItem(m_page, m_idxs[0]);
            SelectItem(list[0]);
        }
    }


    #region
    /// <summary>
    /// Orders the battle pet first, then higher level first, then lower pet ID first, so the sort
    /// is stable across rebuilds.
    /// </summary>
    private int ComparePets(PetInfo p1, PetInfo p2)
    {
        if (p1 == p2)
            return 0;

        PetInfo battlePet = Globals.PPM.GetBattlePet();
        if (battlePet != null)
        {
            if (p1.m_petID == battlePet.m_petID)
                return -1;

            if (p2.m_petID == battlePet.m_petID)
                return 1;
        }

        if (p1.m_level > p2.m_level)
            return -1;

        if (p1.m_level < p2.m_level)
            return 1;

        if (p1.m_petID < p2.m_petID)
            return -1;

        if (p1.m_petID > p2.m_petID)
            return 1;

        return 0;
    }

    private void SelectItem(PetInfo pet)
    {
        this.m_pet = pet;
        m_callBack(pet);
    }
    #endregion
}
