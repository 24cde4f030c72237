/*
 * Fills a character stats tab once in Awake. It finds eighteen text slots, spawns the player info
 * prefab, caches the equipment map and slots, and writes the name, job, level, max health and
 * fourteen further attributes from Globals.PPM.m_parentPro. Start, Update and OnDestroy are empty
 * overrides without base calls, so the base versions of those methods do not run and nothing
 * redraws after Awake.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 属性面板
/// </summary>
public class UI_Tab_PlayerInfo : UI_TabContent
{
    /// <summary>
    /// 装备图标
    /// </summary>
    public GameObject m_itmIconPrefab;
    /// <summary>
    /// 玩家信息
    /// </summary>
    public GameObject m_playerInfoPrefab;

    /// <summary>
    /// 装备列表
    /// </summary>
    public Dictionary<int, EquipInfo> m_equips;

    /// <summary>
    /// 属性描述文本列表
    /// </summary>
    private SpriteText[] m_attrTexts = new SpriteText[18];

    /// <summary>
    /// 装备槽
    /// </summary>
    private int[] m_equipSlots;

    protected override void Awake()
    {
        //控件赋值
        for (int i = 0; i < m_attrTexts.Length; i++)
        {
            // Each slot is found at "text" + i + "/text" and cleared, so any slot left unwritten
            // stays blank.
            m_attrTexts[i] = GetComp<SpriteText>("text" + i + "/text");
            m_attrTexts[i].Text = string.Empty;
        }

        GameObject go = Instantiate(m_playerInfoPrefab) as GameObject;

        //设置角色信息预制位置
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 0, -1f);

        //获取装备列表
        m_equips = Globals.PPM.m_equips;
        m_equipSlots = Globals.PPM.m_equipSlots;

        //设置属性文本
        SetAttrMess();
    }

    protected override void OnDestroy()
    {
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    /// <summary>
    /// 设置属性文本
    /// </summary>
    private void SetAttrMess()
    {
        //人物属性管理实例
        PropertyManager pm = Globals.PPM.m_parentPro;

        //玩家属性列表
        int[] types = new int[] { 
            4, 5, 6, 7, 17, 
            50, 53, 51, 54, 55, 
            52, 14, 15, 999 };
        // Integer division groups levels by tens. For example, level 37 gives 3, which is passed
        // to the AttrFixTable lookups below.
        int jobLv = pm.m_level / 10;
        AttrFixTable jobTable = Globals.Instance.AttrFixTable;

        // values must stay index-aligned with types. The six entries for types 50 to 55 are
        // converted through GetReversValue with jobLv before display, while the others are shown
        // as stored.
        float[] values = new float[]{
                    pm.WuLiGongJi,
                    pm.MoFaGongJi,
                    pm.WuLiFangYu,
                    pm.MoFangFangYu,
                    pm.TongYongGongJi,

                    jobTable.GetReversValue( jobLv, 50, pm.MingZhong ),
                    jobTable.GetReversValue( jobLv, 53, pm.ShanBi ),
                    jobTable.GetReversValue( jobLv, 51, pm.BaoJi ),
                    jobTable.GetReversValue( jobLv, 54, pm.RenXing ),
                    jobTable.GetReversValue( jobLv, 55, pm.PoJi ),
                    jobTable.GetReversValue( jobLv, 52, pm.GeDang ),

                    pm.BaoJiLv,
                    pm.GeDangLv,
                    pm.GongSu
            };

        Dictionary<int, string> des = MWGUIStringUtility.DES_OF_TYPE;

        //设置角色属性文本
        m_attrTexts[0].Text = string.Format("{0}{1}", GUIColors.C1, pm.m_name);
        m_attrTexts[1].Text = string.Format("{0}职业    {1}{2}", GUIColors.C1, GUIColors.C5, pm.m_jobName);
        m_attrTexts[2].Text = GUIColors.C1 + "等级    " + GUIColors.C5 + pm.m_level;
        m_attrTexts[3].Text = GUIColors.C1 + MWGUIStringUtility.DES_OF_TYPE[3] + "  " + GUIColors.C5
                + MWGUIStringUtility.GetValueOfType(3, pm.maxHealth);

        // Slots 4 to 17 take the fourteen typed attributes in order, filling all eighteen slots
        // exactly. Adding a type would need a larger m_attrTexts and a matching value.
        int index = 4;
        //设置属性文本
        for (int i = 0; i < types.Length; i++)
        {
            int type = types[i];
            float value = values[i];
            m_attrTexts[index].Text = GUIColors.C1 + des[type] + "    " + GUIColors.C5 + MWGUIStringUtility.GetValueOfType( type, value );
            index++;
        }
    }
}
