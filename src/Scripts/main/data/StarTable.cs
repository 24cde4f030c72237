/*
 * Loads the star config and exposes its PvP coefficients and its two costs. With several records
 * only the last is kept. With none, m_star stays null, so InitData must load at least one record
 * before any getter is used.
 */
using UnityEngine;

public class StarTable : MonoBehaviour
{
    [HideInInspector]
    private ixtador.StarConfig m_star;

    void Awake()
    {
    }

    public void InitData()
    {
        TextAsset tAsset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "StarConfig.protodata");
        ProtoData<ixtador.StarConfig> pData = new ProtoData<ixtador.StarConfig>(tAsset.bytes);

        for (int i = 0; i < pData.Count; i++)
        {
            m_star = pData[i];
        }
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    public float GetK()
    {
        return m_star.pvpK.ToFloat();
    }

    public float GetB()
    {
        return m_star.pvpB.ToFloat();
    }

    public int RefreshCost()
    {
        return m_star.refreshCost;
    }

    public int FosterCost()
    {
        return m_star.fosterStarCost;
    }
}
