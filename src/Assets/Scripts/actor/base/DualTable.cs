/*
 * Keeps one duel configuration row and exposes its money, honor, star and season coefficients as
 * floats.
 */
using UnityEngine;
using ixtador;

public class DualTable : MonoBehaviour {
	[HideInInspector]
	private DualConfig m_Dual;

	void Awake()
	{
	}

	public void InitData()
	{
        TextAsset file = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "DualConfig.protodata");
		ProtoData<ixtador.DualConfig> serializer = new ProtoData<ixtador.DualConfig>(file.bytes);
		// Each row overwrites m_Dual, so only the last row in the asset is kept.
		for (int i = 0; i < serializer.Count; ++i)  //默认0开始
        {
            ixtador.DualConfig info = serializer[i];
			m_Dual = info;
        }
	}

	void Update()
	{
	}

	/// <summary>
	/// Every getter needs InitData to have stored a row first. Until then m_Dual is null.
	/// </summary>
	public float GetMoneyK()
	{
		return m_Dual.moneyK.ToFloat ();
	}

	public float GetMoneyB()
	{
		return m_Dual.moneyB.ToFloat ();
	}

	public float GetHonorK()
	{
		return m_Dual.honorK.ToFloat ();
	}

	public float GetHonorB()
	{
		return m_Dual.honorB.ToFloat ();
	}

	public float GetStarK()
	{
		return m_Dual.starK.ToFloat ();
	}

	public float GetStarB()
	{
		return m_Dual.starB.ToFloat ();
	}

	public float GetSeasonK()
	{
		return m_Dual.seasonK.ToFloat ();
	}
}
