/*
 * Holds per-level adventure bonus rows, sorted by level, and turns the player's level and the next
 * block's coefficients into a reward amount. The rewards come from the block table's
 * GetNextBlockData for the given map and block.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class AdventureExtraData
{
    public int m_lv;
    /// <summary>
    /// Parts per ten thousand, added on top of the base money reward.
    /// </summary>
    private int m_extraMoney;      //系数
    public string m_name;

    public AdventureExtraData() { }

    public void Parse(ixtador.AdventureExtra data)
    {
        m_lv = data.adventureLv;
        m_extraMoney = data.extraMoney;
        m_name = data.name;
    }

    /// <summary>
    /// 获取随机到的VIP系数时的所获得的奖励量
    /// </summary>
    public int GetRewardNum(AdventureType type, int mapID, int blockID)
    {
        // The reward comes from the block the player will move to next. Passing blockID 0 gives
        // the first block.
        AdventureBlockData temData = Globals.Instance.AdventureBlockTable.GetNextBlockData(mapID, blockID);
        if (type == AdventureType.CASTLE_TYPE_EXP)
        {
            int[] rewardArray = { 1, 2, 4, 6, 8 };
            // The linear value is expK + player level × expB, multiplied by a factor chosen by
            // m_lv, so m_lv must be between 1 and 5. For example, expK 100, level 10, expB 5 and
            // m_lv 3 give (100 + 50) × 4 = 600.
            return (int)((temData.m_expK + Globals.PPM.m_parentPro.m_level * temData.m_expB) * rewardArray[m_lv - 1]);
        }
        else
        {
            float temF = temData.m_moneyK + Globals.PPM.m_parentPro.m_level * temData.m_moneyB;
            // For example, a base of 1000 with m_extraMoney 2500 gives 1000 × 2500 / 10000 + 1000
            // = 1250, truncated to an int.
            return (int)(temF * m_extraMoney / 10000f + temF);
        }
    }
}

public class AdventureExtraTable : MonoBehaviour
{
    [HideInInspector]
    private List<AdventureExtraData> m_AdventureExtraData;

    void Awake()
    {
        m_AdventureExtraData = new List<AdventureExtraData>();
    }

    public void InitData()
    {
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "AdventureExtra" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<ixtador.AdventureExtra> pd = new ProtoData<ixtador.AdventureExtra>(configText.bytes);
        for (int i = 0; i < pd.Count; i++)
        {
            ixtador.AdventureExtra data = pd[i];
            AdventureExtraData d = new AdventureExtraData();
            d.Parse(data);
            m_AdventureExtraData.Add(d);
        }
        // The list is sorted by ascending level, and GetDatas hands out that same list.
        m_AdventureExtraData.Sort(Compare);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public int Compare(AdventureExtraData data1, AdventureExtraData data2)
    {
        if (data1.m_lv > data2.m_lv)
        {
            return 1;
        }
        return -1;
    }
    public List<AdventureExtraData> GetDatas()
    {
        return m_AdventureExtraData;
    }
}
