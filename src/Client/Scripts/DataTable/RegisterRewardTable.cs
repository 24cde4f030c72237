/*
 * Loads register reward rows into a dictionary keyed by id. Each row holds money, stamina, fame,
 * honor, rmb and up to three item id/count pairs. Lookups return null with a warning for unknown
 * ids, and GetVipData reads the row with id 99.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class SignInData
{
	public int m_id;
	public int m_money;
	public int m_stamina;
	public int m_fame;
	public int m_honor;
	public int m_rmb;
	public int m_item1Id;
	public int m_item1Count;
	public int m_item2Id;
	public int m_item2Count;
	public int m_item3Id;
	public int m_item3Count;

	public SignInData()
	{
	}

	public void Parse(ixtador.RegisterRewardConfig data)
	{
		m_id = data.id;
		m_money = data.money;
		m_stamina = data.stamina;
		m_fame = data.fame;
		m_honor = data.honor;
		m_rmb = data.rmb;
		m_item1Id = data.item1;
		m_item1Count = data.item1Count;
		m_item2Id = data.item2;
		m_item2Count = data.item2Count;
		m_item3Id = data.item3;
		m_item3Count = data.item3Count;
	}
}

public class RegisterRewardTable : MonoBehaviour
{
    /// <summary>
    /// Row id read by GetVipData, which returns null if the config has no row with this id.
    /// </summary>
    public const int VIP_ID = 99;
    [HideInInspector]
    private Dictionary<int, SignInData> m_SignInData;

    void Awake()
    {
        m_SignInData = new Dictionary<int, SignInData>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "RegisterRewardConfig.protodata");

        ProtoData<ixtador.RegisterRewardConfig> protoTableConfig = new ProtoData<ixtador.RegisterRewardConfig>(asset.bytes);

        for (int i = 0; i < protoTableConfig.Count; i++)
        {
            ixtador.RegisterRewardConfig info = protoTableConfig[i];
            SignInData pd = new SignInData();
            pd.Parse(info);
            // Add throws on a repeated id.
            m_SignInData.Add(pd.m_id, pd);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Logs a warning and returns null when the id is absent, so callers must handle null.
    /// </summary>
    public SignInData GetData(int id)
    {
        if (m_SignInData.ContainsKey(id))
        {
            return m_SignInData[id];
        }
        Debug.LogWarning("SignIn id error");
        return null;
    }

    public SignInData GetVipData()
    {
        return GetData(VIP_ID);
    }
}
