/*
 * Fills a detail panel for applying a scroll to an item. SetData puts the scroll's name,
 * description and icon in the top part and the target item's details in the lower part. Equipment
 * gets its name, job, required level, enhancement level and up to two attribute rows computed by
 * ServerCharCal for that level. Any other item gets its name and description, with the remaining
 * labels blanked. Awake must run first, since it looks up the labels and creates both icon
 * instances that SetData writes to.
 */
using System.Collections.Generic;
using UnityEngine;
public class ScrollMessPrefab : MWGUIPageMobile
{
    public GameObject m_itmIconPrefab;

    private SpriteText m_scrollNameT;
    private SpriteText m_scrollDesT;//卷轴描述
    private MWIconSprite m_scrollIcon;//卷轴icon

    //装备信息
    private SpriteText m_itmName;
    private SpriteText m_itmJob;
    private SpriteText m_itmNeedLv;
    private SpriteText m_itmLv;
    /// <summary>
    /// Fixed at two rows; SetData fills at most these two and blanks the rest.
    /// </summary>
    private SpriteText[] m_itmAttr = new SpriteText[2];
    private MWIconSprite m_itmIcon;

    private ItemSlotInfo m_item;//装备信息
    private ItemData m_scrollItm;//卷轴信息

    protected override void Awake()
    {
        base.Awake();

        m_scrollNameT = GetComp<SpriteText>("name1");
        m_scrollDesT = GetComp<SpriteText>("des");

        m_itmName = GetComp<SpriteText>("name2");
        m_itmJob = GetComp<SpriteText>("job");
        m_itmNeedLv = GetComp<SpriteText>("needLv");
        m_itmLv = GetComp<SpriteText>("text0");
        m_itmAttr[0] = GetComp<SpriteText>("text1");
        m_itmAttr[1] = GetComp<SpriteText>("text2");


        // Both icons are cloned from the same prefab and told apart only by position: the upper
        // one is for the scroll, the lower one for the item.
        GameObject icon = Instantiate(m_itmIconPrefab) as GameObject;
        icon.transform.parent = transform;
        icon.transform.localPosition = new Vector3(8, -53, -0.2f);
        m_scrollIcon = icon.GetComponent<MWIconSprite>();

        GameObject select = Instantiate(m_itmIconPrefab) as GameObject;
        select.transform.parent = transform;
        select.transform.localPosition = new Vector3(8, -289, -0.2f);
        m_itmIcon = select.GetComponent<MWIconSprite>();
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
    /// 设置数据
    /// </summary>
    /// <param name="scrollItem"></param>
    /// <param name="isi"></param>
    public void SetData(ItemData scrollItem, ItemSlotInfo isi)
    {
        m_scrollItm = scrollItem;
        m_item = isi;

        m_scrollNameT.Text = m_scrollItm.m_name;
        m_scrollDesT.Text = GUIColors.C1 + m_scrollItm.m_desString;
        m_scrollIcon.SetIcon(scrollItem.m_icon);
        m_itmIcon.SetIcon(isi.itemData.m_icon);
        if (isi.itemData.IsEquip())
        {
            // Defaults to 1 when the item's m_equipIndex has no entry in PPM.m_equips; otherwise
            // the stored equipment level is converted by GetCompoundLv.
            int lv = 1;
            Dictionary<int, EquipInfo> equips = Globals.PPM.m_equips;
            if (equips.ContainsKey(isi.m_equipIndex))
            {
                EquipInfo equip = equips[isi.m_equipIndex];
                lv = Globals.Instance.EquipTable.GetCompoundLv(equip.m_level);
            }
            EquipData eData = Globals.Instance.EquipTable.GetEquip(isi.itemData.m_equipID);
            m_itmName.Text = m_item.itemData.m_name;
            m_itmJob.Text = string.Format("{0}适合职业：{1}", GUIColors.C1, eData.Job);
            m_itmNeedLv.Text = string.Format("{0}需求等级：{1}级", GUIColors.C1, eData.m_levelLimit);
            m_itmLv.Text = string.Format("{0}强化等级", GUIColors.C1);
            // Each labelled row has a child named "text" that holds its value; Transform.Find
            // returns null if that child is missing, and the GetComponent call then fails.
            m_itmLv.transform.Find("text").GetComponent<SpriteText>().Text = GUIColors.C1 + MWGUIStringUtility.GetLvDescribe(lv);

            ServerCharCal serverCharCal = new ServerCharCal();
            Dictionary<int, List<float>> dataDict = serverCharCal.calEquip(eData.m_id, lv);
            // Returns two parallel lists, descriptions at index 0 and values at index 1, which the
            // loops below read with the same index.
            List<List<string>> descSign = MWGUIStringUtility.GetSkillValueDes2(dataDict);
            List<string> des = descSign[0];
            List<string> sign = descSign[1];
            // i is kept outside the loops so the second loop blanks only the rows the first left
            // unfilled; e.g. three descriptions fill rows 0 and 1 and drop the third, while one
            // description fills row 0 and blanks row 1.
            int i = 0;
            for (; i < des.Count; i++)
            {
                if (i >= 2)
                {
                    break;
                }
                m_itmAttr[i].Text = GUIColors.C1 + des[i];
                m_itmAttr[i].transform.Find("text").GetComponent<SpriteText>().Text = GUIColors.C1 + sign[i];
            }
            for (; i < 2; i++)
            {
                m_itmAttr[i].Text = string.Empty;
                m_itmAttr[i].transform.Find("text").GetComponent<SpriteText>().Text = string.Empty;
            }
        }
        else//宝石
        {
            // A non-equipment item shows its name in the job label and its description in the
            // level label, and every other text is cleared, including the value children.
            m_itmName.Text = string.Empty;
            m_itmJob.Text = m_item.itemData.m_name;
            m_itmNeedLv.Text = string.Empty;
            m_itmLv.Text = GUIColors.C1 + m_item.itemData.m_desString;
            m_itmAttr[0].Text = string.Empty; m_itmAttr[0].transform.Find("text").GetComponent<SpriteText>().Text = string.Empty;
            m_itmAttr[1].Text = string.Empty; m_itmAttr[1].transform.Find("text").GetComponent<SpriteText>().Text = string.Empty;
            m_itmLv.transform.Find("text").GetComponent<SpriteText>().Text = string.Empty;
        }
    }
}
