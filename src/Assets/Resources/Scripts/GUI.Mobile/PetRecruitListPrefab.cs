/*
 * Shows pets the player can recruit or cannot yet recruit, ordered by required fame, and reports
 * the selection through m_callBack. Awake asks the server for released pets. The "pet:getpets"
 * event delivers them, and SetList fills the grid, reusing item slots between updates.
 */
using System;
using System.Collections.Generic;

using ixtador;
using UnityEngine;

public class PetRecruitListPrefab : MWGUIPageMobile
{
    private MWGridList m_listT;

    public Action<PetInfo> m_callBack;

    private List<int> m_idxs = new List<int>();
    private int m_page;

    private PetInfo m_pet;
    private ISubscriber m_subGetPets;

    protected override void Awake()
    {
        base.Awake();

        this.m_listT = GetComp<MWGridList>("gridlist");
        
        this.m_page = m_listT.AddPage();

        NetSender.Instance.SendGetReleasedPet();

        this.m_subGetPets = EventManager.Subscribe("pet:getpets");
        this.m_subGetPets.Handler = delegate(object[] args)
        {
            List<PetInfo> list = new List<PetInfo>();

            // args[0] is a pet dictionary keyed by int. Only pets in the CanRecruit and
            // CannotRecruit states are listed.
            Dictionary<int, PetInfo> dict = (Dictionary<int, PetInfo>)args[0];
            int fame = Globals.PPM.m_fame;

            foreach (KeyValuePair<int, PetInfo> pair in dict)
            {
                if (pair.Value.m_state == ixtador.Pet.PetState.CanRecruit)
                {
                    list.Add(pair.Value);
                }
                else if(pair.Value.m_state == ixtador.Pet.PetState.CannotRecruit)
                {
                    PetInfo scritp = pair.Value;
                    list.Add(pair.Value);
                }
            }

            list.Sort(PetCompare);
            SetList(list);

            // An empty result still calls the callback, with null, so the listener can clear its
            // view.
            if (list.Count == 0) m_callBack(null);
        };
    }

    /**
     * initilize
     * */
    protected override void Start()
    {
        base.Start();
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

        if (this.m_subGetPets != null) this.m_subGetPets.Unsubscribe();
    }

    /// <summary>
    /// Updates existing grid slots in place and adds slots only when the list grows, so m_idxs[i]
    /// stays the slot for row i across calls.
    /// </summary>
    private void SetList(List<PetInfo> list)
    {
        int needPage = m_idxs.Count;

        bool needSet = true;

        for (int i = 0; i < list.Count; i++)
        {
            if (i < needPage)
            {
                m_listT.UpdateItem(m_page, m_idxs[i], new object[] { list[i], new Action<PetInfo>(SelectItem) });
            }
            else
            {
                int idx = m_listT.AddItem(m_page, new object[] { list[i], new Action<PetInfo>(SelectItem) });
                m_idxs.Add(idx);
            }

            // Reselects the stored pet by ID after a refresh.
            if (m_pet != null && list[i].m_petID == m_pet.m_petID)
            {
                m_listT.SelectItem(m_page, m_idxs[i]);
                needSet = false;
            }
        }

        // Slots left over from a longer earlier list are blanked with a null pet instead of being
        // removed.
        for (int i = list.Count; i < m_listT.GetPageItemCount(m_page); i++)
        {
            m_listT.UpdateItem(m_page, m_idxs[i], new object[] { null, new Action<PetInfo>(SelectItem) });
        }

        if (needSet && m_listT.GetPageItemCount(m_page) > 0)
        {
            m_listT.SelectItem(m_page, m_idxs[0]);
        }
    }

    private void SelectItem(PetInfo pi)
    {
        this.m_pet = pi;
        m_callBack(pi);
    }

    /// <summary>
    /// Higher required fame sorts first, then lower data ID. For example, needFame 500 comes before
    /// 200, and equal fame with IDs 7 and 3 puts 3 first.
    /// </summary>
    private int PetCompare(PetInfo info1, PetInfo info2)
    {
        if (info1.m_data.m_needFame > info2.m_data.m_needFame)
            return -1;
        else if (info1.m_data.m_needFame < info2.m_data.m_needFame)
            return 1;

        return info1.m_data.m_id - info2.m_data.m_id;
    }
}
