/*
 * Loads per-level money amounts into a level-keyed dictionary. A lookup for a missing level logs a
 * warning and returns a shared fallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GodGuessData {
    public int m_level;
    public int m_money;

    public void Parse(ixtador.GodGuessConfig data)
    {
        m_level = data.level;
        m_money = data.money;
    }
}

public class GodGuessTable : MonoBehaviour {
    [HideInInspector]
    private Dictionary<int, GodGuessData> m_GodGuessData;
    /// <summary>
    /// Shared fallback, with level and money both 0.
    /// </summary>
    private GodGuessData m_bakStakeData;

    void Awake()
    {
        m_GodGuessData = new Dictionary<int, GodGuessData>();
        m_bakStakeData = new GodGuessData();
    }

    public void InitData()
    {
        TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "GodGuessConfig.protodata");
        ProtoData<ixtador.GodGuessConfig> serializer = new ProtoData<ixtador.GodGuessConfig>(file.bytes);
        for (int i = 0; i < serializer.Count; ++i)  //默认0开始
        {
            ixtador.GodGuessConfig info = serializer[i];
            // Keyed by level; a repeated level makes Add throw.
            GodGuessData data = new GodGuessData();
            data.Parse(info);

            //添加到字典里
            m_GodGuessData.Add(data.m_level, data);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Never returns null, because a missing level yields the fallback entry.
    /// </summary>
    public GodGuessData GetStakeDatas(int level)
    {
        GodGuessData datum = null;
        m_GodGuessData.TryGetValue(level, out datum);
        if (datum == null)
        {
            MWDebug.LogWarning("wrong level" + level);
            datum = m_bakStakeData;
        }

        return datum;
    }
}
