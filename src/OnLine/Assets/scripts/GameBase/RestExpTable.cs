/*
 * Maps each level to a rest experience value read from RestExpConfig; GetRestExp returns 0 for any
 * level with no row.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class RestExpTable : MonoBehaviour
{
    public Dictionary<int,RestExpData> m_exps;

    void Awake()
    {
        m_exps = new Dictionary<int, RestExpData>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "RestExpConfig.protodata", false);
        ProtoData<RestExpConfig> metaDatas = new ProtoData<RestExpConfig>(asset.bytes);
        for (int i = 0; i < metaDatas.Count; i++)
        {
            RestExpConfig data = metaDatas[i];
            RestExpData restExp = new RestExpData();
            restExp.Parse(data);
            // Dictionary.Add throws if two rows share a level.
            m_exps.Add(data.level, restExp);
        }
    }
    public int GetRestExp(int currLv)
    {
        int ret = 0;
        if (m_exps.ContainsKey(currLv))
        {
            ret = m_exps[currLv].m_exp;
        }
        return ret;
    }
}
