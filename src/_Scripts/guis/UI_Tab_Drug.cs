/*
 * Shows a tab with three pages of drug items, one page per attribute type, and a label with the
 * summed effect of the page on show. Awake binds the controls, wires the three radio buttons to
 * ClickRBtn and subscribes to "drug:update". The DoRun coroutine, started from Start, creates the
 * pages, builds m_list from Globals.PPM.m_drugs through SetList, and fills each page with SetMess
 * in init mode. Page slot i holds attribute type m_types[i], so the pages hold types 0, 2 and 1 in
 * that order. Buttons and page swipes are kept in step through m_changePageCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 礼包--道具
/// </summary>
public class UI_Tab_Drug : UI_TabContent
{
    /// <summary>
    /// 外部输入属性按钮点击时发送消息
    /// </summary>
    public System.Action m_selectTab;
    /// <summary>
    /// 装备图标
    /// </summary>
    public GameObject m_itmIconPrefab;
    /// <summary>
    /// 玩家信息
    /// </summary>
    public GameObject m_playerInfoPrefab;
    /// <summary>
    /// 属性1
    /// </summary>
    private SpriteText m_attr0;
    /// <summary>
    /// 属性2
    /// </summary>
    private SpriteText m_attr1;
    /// <summary>
    /// 力量属性按钮
    /// </summary>
    private UIRadioBtn m_liliangBtn;
    /// <summary>
    /// 智力属性按钮
    /// </summary>
    private UIRadioBtn m_zhiliBtn;
    /// <summary>
    /// 敏捷属性按钮
    /// </summary>
    private UIRadioBtn m_minjieBtn;
    /// <summary>
    /// 道具列表
    /// </summary>
    private MWGridList m_listT;

    /// <summary>
    /// 装备列表
    /// </summary>
    public Dictionary<int, EquipInfo> m_equips;

    /// <summary>
    /// 装备槽
    /// </summary>
    private int[] m_equipSlots;
    /// <summary>
    /// 道具列表
    /// </summary>
    private Dictionary<int, List<DrugInfo>> m_list = new Dictionary<int, List<DrugInfo>>();
    /// <summary>
    /// 属性枚举数组
    /// </summary>
    private int[] m_types = new int[] { 0, 2, 1 };
    /// <summary>
    /// 获取属性数量数组
    /// </summary>
    private int[] m_value = new int[6];
    /// <summary>
    /// 道具的下标
    /// </summary>
    private List<int> m_itmIndexs = new List<int>();
    /// <summary>
    /// 当前属性
    /// </summary>
    private int m_nowType;
    /// <summary>
    /// 玩家VIP等级
    /// </summary>
    private int m_vipLv;
    /// <summary>
    /// 属性总值
    /// </summary>
    private int m_sum;
    /// <summary>
    /// 回调ID
    /// </summary>
    private ISubscriber m_subUpdate;
    /// <summary>
    /// 页码数组
    /// </summary>
    private int[] m_pages = new int[3];

    /// <summary>
    /// Returns early outside play mode, so no controls are looked up, no prefab is spawned and no
    /// event is subscribed while editing.
    /// </summary>
    protected override void Awake()
    {
        //控件赋值
        if (!Application.isPlaying) return;
        m_attr0 = GetComp<SpriteText>("drug/attr0");
        m_attr1 = GetComp<SpriteText>("drug/attr1");
        m_liliangBtn = GetComp<UIRadioBtn>("drug/tab0");
        m_zhiliBtn = GetComp<UIRadioBtn>("drug/tab1");
        m_minjieBtn = GetComp<UIRadioBtn>("drug/tab2");
        m_listT = GetComp<MWGridList>("drug/list");

        // The player info prefab becomes a child of this tab and sits at its origin, offset -0.1
        // on z.
        GameObject go = Instantiate(m_playerInfoPrefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 0, -0.1f);

        //控件事件赋值
        //力量按钮点击事件
        m_liliangBtn.SetValueChangedDelegate((ui) =>
            {
                UIRadioBtn rBtn = ui as UIRadioBtn;
                if (rBtn.Value)
                {
                    // The strength button pairs page slot 0 with type 0.
                    ClickRBtn(m_pages[0], 0);
                }
            });

        //智力按钮点击事件
        m_zhiliBtn.SetValueChangedDelegate((ui) =>
            {
                UIRadioBtn rBtn = ui as UIRadioBtn;
                if (rBtn.Value)
                {
                    // Page slot 1 pairs with type 2, matching m_types[1]. Only this button raises
                    // m_selectTab, and it does so after the page has switched.
                    ClickRBtn(m_pages[1], 2);
                    //通知外部改变属性按钮
                    if (m_selectTab != null)
                        m_selectTab();
                }
            });

        //敏捷按钮点击事件
        m_minjieBtn.SetValueChangedDelegate((ui) =>
            {
                UIRadioBtn rBtn = ui as UIRadioBtn;
                if (rBtn.Value)
                {
                    // Page slot 2 pairs with type 1, matching m_types[2].
                    ClickRBtn(m_pages[2], 1);
                }
            });

        //道具改变回调添加
        m_subUpdate = EventManager.Subscribe("drug:update");
        // Event arguments are type, level and count, in that order, all cast to int. The level is
        // 1-based.
        m_subUpdate.Handler = (args) =>
            {
                int type = (int)args[0];
                int level = (int)args[1];
                int count = (int)args[2];
                List<DrugInfo> list = m_list[type];
                // Indexing by level - 1 relies on the list being in ascending level order with
                // levels starting at 1, as SetList and Slot leave it. A type missing from m_list
                // or a level past the list's end throws.
                DrugInfo info = list[level - 1];
                info.m_count = count;//改变数量
                // Redraws only when the changed type is the one on show. Otherwise only the stored
                // count changes before the rebuild below.
                if (m_nowType == type)
                {
                    int page = 0;
                    int index = m_itmIndexs[level - 1];
                    // Maps the type back to its page slot. For example, type 2 equals m_types[1],
                    // so page slot 1 is refreshed with m_list[2].
                    if (type == m_types[0])
                    {
                        page = m_pages[0];
                        SetMess(m_list[0], m_pages[0], false);
                    }
                    else if (type == m_types[1])
                    {
                        page = m_pages[1];
                        SetMess(m_list[2], m_pages[1], false);
                    }
                    else
                    {
                        page = m_pages[2];
                        SetMess(m_list[1], m_pages[2], false);
                    }
                    // Pushes the new count and info into the existing grid cell instead of adding
                    // a new one.
                    m_listT.UpdateItem(page, index, new object[] { count, info });
                }
                Dictionary<int, int[]> datas = Globals.PPM.m_drugs;
                // Rebuilds every list from the player's drug data, replacing the DrugInfo objects
                // edited above with fresh ones.
                SetList(datas);
            };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        //取消事件
        if (m_subUpdate != null)
            m_subUpdate.Unsubscribe();
    }

    protected override void Start()
    {
        base.Start();
        // All list setup runs in DoRun, after Awake has bound m_listT and the label texts.
        StartCoroutine(DoRun());
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 逻辑协程
    /// </summary>
    /// <returns>临时变量</returns>
    private IEnumerator DoRun()
    {
        //设置属性描述
        m_attr1.Text = string.Format("{0}使用同等级卷轴次数越多，效果越差", GUIColors.C1);

        //获取装备列表
        m_equips = Globals.PPM.m_equips;
        // These are references to the player's own equipment map and slot array, not copies.
        m_equipSlots = Globals.PPM.m_equipSlots;

        //获取道具列表
        Dictionary<int, int[]> datas = Globals.PPM.m_drugs;

        //获取vip等级
        m_vipLv = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);

        //卷轴信息列表
        m_pages[0] = m_listT.AddPage();
        // Pages must exist before SetMess adds items, because AddItem takes the page id returned
        // here.
        m_pages[1] = m_listT.AddPage();
        m_pages[2] = m_listT.AddPage();
        //根据返回数据添加进道具列表
        SetList(datas);

        // The init pass adds one grid item per level to each page and records its index. m_nowType
        // is still 0 here, so each call labels the text with type 0's description.
        SetMess(m_list[0], m_pages[0], true);
        SetMess(m_list[2], m_pages[1], true);
        SetMess(m_list[1], m_pages[2], true);
        // Selects strength as the starting tab.
        m_liliangBtn.Value = true;

        // When the user swipes to another page, this selects the matching radio button, so the
        // button and page stay in step.
        m_listT.m_changePageCallback = (from, to) =>
            {
                if (to == m_pages[0])
                {
                    m_liliangBtn.Value = true;
                }
                else if (to == m_pages[1])
                {
                    m_zhiliBtn.Value = true;
                }
                else if (to == m_pages[2])
                {
                    m_minjieBtn.Value = true;
                }
            };

        yield return null;
    }

    /// <summary>
    /// 设置道具列表
    /// </summary>
    /// <param name="list"></param>
    private void SetList(Dictionary<int, int[]> list)
    {
        // Each entry maps a type to counts per level. For example, key 2 with {3, 0, 5} becomes
        // DrugInfo levels 1, 2 and 3 with counts 3, 0 and 5.
        foreach (KeyValuePair<int, int[]> kp in list)
        {
            List<DrugInfo> down_datas = new List<DrugInfo>();
            for (int j = 0; j < kp.Value.Length; j++)
            {
                DrugInfo info = new DrugInfo(kp.Key, j + 1, kp.Value[j]);
                down_datas.Add(info);
            }
            //相同则覆盖 本地
            if (m_list.ContainsKey(kp.Key) == true)
            {
                m_list[kp.Key] = down_datas;
            }
            else
            {
                m_list.Add(kp.Key, down_datas);
            }
        }

        //排个序
        foreach (KeyValuePair<int, List<DrugInfo>> kp in m_list)
        {
            // Every stored list is re-sorted, including the ones not touched above.
            Slot(kp.Value);
        }
    }

    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="list"></param>
    private void Slot(List<DrugInfo> list)
    {
        // Exchange sort ascending by m_level. Because j starts at i, an element is first compared
        // with itself, which never swaps. Lists built by SetList are already ascending, so no
        // swaps happen for them.
        for (int i = 0; i < list.Count - 1; i++)
        {
            for (int j = i; j < list.Count; j++)
            {
                if (list[i].m_level > list[j].m_level)
                {
                    DrugInfo info = list[i];
                    list[i] = list[j];
                    list[j] = info;
                }
            }
        }
    }

    /// <summary>
    /// 点击属性时
    /// </summary>
    /// <param name="page"></param>
    /// <param name="type"></param>
    private void ClickRBtn(int page, int type)
    {
        // m_nowType must be set before SetMess, because SetMess uses it to choose the label's
        // description.
        m_nowType = type;
        SetMess(m_list[m_nowType], page, false);
    }

    /// <summary>
    /// 改变属性信息
    /// </summary>
    /// <param name="list"></param>
    /// <param name="page"></param>
    private void SetMess(List<DrugInfo> list, int page, bool init)
    {
        // m_value has six slots, so a list longer than six levels throws here.
        for (int i = 0; i < list.Count; i++)
        {
            DrugInfo info = list[i];
            int value = info.GetDrugResult();
            m_value[i] = value;
            if (init == true)
            {
                //填装道具列表
                int index = m_listT.AddItem(page, new object[] { info.m_count, info });
                // Keeps the grid index of each added item so the update handler can call
                // UpdateItem later.
                m_itmIndexs.Add(index);
            }
        }
        if (init == false)
        {
            // Outside init, this switches the grid to the page being described.
            m_listT.SetPage(page);
        }
        // Sums all six slots of m_value. For example, results 4, 6 and 10 with the other slots at
        // 0 give a label of "type +20".
        m_sum = 0;
        for (int i = 0; i < m_value.Length; i++)
        {
            m_sum += m_value[i];
        }
        m_attr0.Text = GUIColors.C1 + MWGUIStringUtility.DES_OF_TYPE[m_nowType] + " +" + m_sum;
    }
}
