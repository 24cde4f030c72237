/*
 * Loads the star level experience config into a map from level to exp. Lookups for a level that is
 * not in the map return the largest exp seen. Awake must create the map before InitData fills it.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarExpTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int,int> m_StarExps;
    private int m_maxExp;

    void Awake()
    {
        m_StarExps = new Dictionary<int, int>();
    }

    public void InitData()
    {
        TextAsset tAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "StarExpConfig.protodata");
        ProtoData<ixtador.StarExpConfig> pData = new ProtoData<ixtador.StarExpConfig>(tAsset.bytes);

        for (int i = 0; i < pData.Count; i++)
        {
            ixtador.StarExpConfig data = pData[i];
            // A level that appears twice in the config throws here, because Dictionary.Add rejects
            // duplicate keys.
            m_StarExps.Add(data.level,data.exp);
            if (data.exp > m_maxExp)
            {
                m_maxExp = data.exp;
            }
        }
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Any level not in the table gets m_maxExp, and so does a level past the table's end. Before
    /// InitData the map is empty and this returns 0.
    /// </summary>
    public int GetExp(int level)
    {
        if (m_StarExps.ContainsKey(level))
        {
            return m_StarExps[level];
        }

        return m_maxExp;
    }
}
