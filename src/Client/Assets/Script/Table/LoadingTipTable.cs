/*
 * Keeps the loading-screen tips as plain strings in file order and hands out a random one on each
 * call. GetLoadingTip remembers the last CHECK_COUNT indices it returned and rerolls any pick
 * found among them. With more than three tips, no tip repeats within four consecutive calls.
 */
using ixtador;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加载页面提示
/// </summary>
public class LoadingTipData
{
    public string m_msg;

    /// <summary>
    /// Static and read by Parse. Any language other than Chs or Eng leaves m_msg null, and that
    /// null is still added to the list.
    /// </summary>
    public static MWLanguage m_lang = MWLanguage.Chs;

    public void Parse(LoadingTipConfig data)
    {
        switch (m_lang)
        {
            case MWLanguage.Chs:
                m_msg = data.msg;
                break;
            case MWLanguage.Eng:
                m_msg = data.msg_eng;
                break;
        }
    }
}

/// <summary>
/// 加载页面提示表
/// </summary>
public class LoadingTipTable : MonoBehaviour
{
    // 检查个数
    public const int CHECK_COUNT = 3;

    // 数据
    [HideInInspector]
    private List<string> m_dess;

    // 最近返回的索引
    private List<int> m_threeIndex;

    // 构造
    void Awake()
    {
        m_dess = new List<string>();
        m_threeIndex = new List<int>();
        // Filled with -1 so the history starts full; -1 never equals a valid index, so the first
        // picks are unrestricted.
        for (int i = 0; i < CHECK_COUNT; ++i)
        {
            m_threeIndex.Add(-1);
        }
    }

    // 初始化数据
    public void InitData()
    {
        // 拿数据
        TextAsset textAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "LoadingTipConfig.protodata", false);
        ProtoData<LoadingTipConfig> data = new ProtoData<LoadingTipConfig>(textAsset.bytes);

        // 解析
        for (int i = 0; i < data.Count; ++i)
        {
            LoadingTipConfig item = data[i];
            LoadingTipData pd = new LoadingTipData();
            pd.Parse(item);
            m_dess.Add(pd.m_msg);
        }
    }

	// Update is called once per frame
	void Update ()
    {
	
	}

    // 获取加载Loading提示
    public String GetLoadingTip()
    {
        int index = 0;
        bool bIsLook = true;
        int nCount = m_dess.Count;

        // An empty table returns an empty string instead of entering the loop.
        if (nCount == 0)
        {
            return string.Empty;
        }

        // 一直随机直到返回一个值
        while (bIsLook == true)
        {
            index = UnityEngine.Random.Range(0, nCount);
            // With three or fewer tips the history check is skipped and the first pick is kept,
            // since excluding three indices could leave nothing to choose.
            bIsLook = nCount > CHECK_COUNT && GetIsHaveIndex(index);
        }

        // 是否到达检测长度
        if (m_threeIndex.Count < CHECK_COUNT)
        {
            m_threeIndex.Add(index);
        }
        else
        {
            // Drops the oldest index and appends the new one; for example, history -1,-1,-1
            // becomes -1,-1,5 after tip 5 is returned.
            m_threeIndex.RemoveAt(0);
            m_threeIndex.Add(index);
        }

        return m_dess[index];
    }

    // 是否有索引
    private bool GetIsHaveIndex(int index)
    {

        for (int i = 0; i < m_threeIndex.Count; ++i)
        {
            if(m_threeIndex[i] == index)
            {
                return true;
            }
        }

        return false;
    }

}
