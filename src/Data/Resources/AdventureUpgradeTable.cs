/*
 * Maps each adventure upgrade level to its diamond cost, read once from config by InitData. A
 * repeated level makes Add throw.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class AdventureUpgradeTable : MonoBehaviour
{
    [HideInInspector]
    private Dictionary<int, int> m_AdventureUpgradeData;

    void Awake()
    {
        m_AdventureUpgradeData = new Dictionary<int, int>();
    }

    public void InitData()
    {
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "AdventureUpgrade" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<AdventureUpgrade> pd = new ProtoData<AdventureUpgrade>(configText.bytes);
        for (int i = 0; i < pd.Count; i++)
        {
            AdventureUpgrade data = pd[i];
            m_AdventureUpgradeData.Add(data.adventureUpgradeLv, data.costRMB);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 获取升级冒险对应所需钻石数
    /// </summary>
    public int GetCostRmb(int lv)
    {
        if (m_AdventureUpgradeData.ContainsKey(lv))
        {
            return m_AdventureUpgradeData[lv];
        }
        Debug.LogError("adventureUpgradeLv error");
        // An unknown level logs an error and returns -1, so callers must check for a negative
        // result.
        return -1;
    }
}
