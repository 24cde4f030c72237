/*
 * Loads merchant rows keyed by id and formats each merchant's income bonus as a colored label.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuardMerchantData
{
    public int m_id;
    public string m_name;
    /// <summary>
    /// Bonus as a fraction, multiplied by 100 for display.
    /// </summary>
    private float m_addPercent;
    public void Parse(ixtador.GuardMerchantConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        m_addPercent = data.addPercent.ToFloat();
    }

    public string GetShouYi()
    {
        // A zero or negative bonus gives an empty string. Example: 0.5 shows "+50%" after the
        // colored income label.
        if (m_addPercent > 0)
        {
            return GUIColors.C1 + "收益" + GUIColors.C4 + "+" + m_addPercent * 100f + "%";
        }
        return string.Empty;
    }
}

public class GuardMerchantTable : MonoBehaviour
{

    [HideInInspector]
    private Dictionary<int, GuardMerchantData> m_GuardMerchants;

    void Awake()
    {
        m_GuardMerchants = new Dictionary<int, GuardMerchantData>();
    }

    public void InitData()
    {
        TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "GuardMerchantConfig.protodata");
        ProtoData<ixtador.GuardMerchantConfig> serializer = new ProtoData<ixtador.GuardMerchantConfig>(file.bytes);
        for (int i = 0; i < serializer.Count; ++i)  //默认0开始
        {
            ixtador.GuardMerchantConfig info = serializer[i];
            GuardMerchantData data = new GuardMerchantData();
            data.Parse(info);
            //添加到字典里
            m_GuardMerchants.Add(data.m_id, data);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Returns null for an unknown id, so callers must check the result.
    /// </summary>
    public GuardMerchantData GetGuardMerchantById(int id)
    {
        if (m_GuardMerchants.ContainsKey(id))
        {
            return m_GuardMerchants[id];
        }
        return null;
    }
}
