/*
 * Loads lottery rows from LotteryConfig into LotteryData keyed by id and serves them by id. A
 * missing id is logged and answered with one shared LotteryData built by the default constructor,
 * so lookups never return null. Awake creates the dictionary and the fallback, and InitData must
 * run before lookups can find real rows.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class LotteryData
{
    public int m_id;
    public string m_name;
    public int m_money;         // 金币奖励
    public int m_moneyMax;      // 金币最大值
    public int m_count;         // 银币奖励

    /// <summary>
    /// Static and read by Parse; for languages other than Chs or Eng the name keeps its constructor
    /// default.
    /// </summary>
    public static MWLanguage m_lang = MWLanguage.Chs;

    /// <summary>
    /// These defaults are what callers see in the fallback returned for unknown ids.
    /// </summary>
    public LotteryData()
    {
        m_id = 4;
        m_name = "unkonwn";
        m_money = 0;
        m_moneyMax = 0;
        m_count = 0;
    }

    // 解析
    public void Parse(LotteryConfig data)
    {
        m_id = data.id;

        switch (m_lang)
        {
            case MWLanguage.Chs:
                m_name = data.name;
                break;
            case MWLanguage.Eng:
                m_name = data.name_eng;
                break;
        }
    
        m_money = data.money;
        m_moneyMax = data.moneyMax;
        m_count = data.count;
    }
}

/// <summary>
/// 抽奖表
/// </summary>
public class LotteryTable : MonoBehaviour
{
    // 数据字典
    [HideInInspector]
    public Dictionary<int, LotteryData> m_lotteryData;

    /// <summary>
    /// One instance shared by every miss, so a caller's changes to it persist into later misses.
    /// </summary>
    private LotteryData m_bakLotteryData;

    // 构造
    void Awake()
    {
        m_lotteryData = new Dictionary<int, LotteryData>();
        m_bakLotteryData = new LotteryData();
    }

    // 初始化数据
    public void InitData()
    {
        // 加载数据
        TextAsset textAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "LotteryConfig.protodata", false);
        ProtoData<LotteryConfig> data = new ProtoData<LotteryConfig>(textAsset.bytes);

        // 解析
        for (int i = 0; i < data.Count; ++i)
        {
            LotteryConfig item = data[i];
            LotteryData ld = new LotteryData();
            ld.Parse(item);

            // 添加
            m_lotteryData.Add(ld.m_id, ld);
        }
    }

	// Update is called once per frame
	void Update ()
    {
	
	}

    // 通过id获取数据
    public LotteryData GetLotteryDataById(int id)
    {
        LotteryData data = null;
        m_lotteryData.TryGetValue(id, out data);
        if( data == null)
        {
            MWDebug.LogError("cant find LotteryID:" + id);
            data = m_bakLotteryData;
        }

        return data;
    }
}
