/*
 * Loads StarAddExpConfig rows holding level, star and experience values and keeps them in one list
 * sorted by ascending level.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class StarAddExpData 
{
    public int m_level;
    public int m_star;
    public int m_exp;

    public StarAddExpData() 
	{
    }

    public void Parse(StarAddExpConfig data)
    {
		m_level = data.level;
        m_star = data.star;
        m_exp = data.exp;
    }
}

public class StarAddExpTable : MonoBehaviour 
{

	[HideInInspector]
	private List<StarAddExpData> m_StarAddExpData;
	
	void Awake() 
	{
		m_StarAddExpData = new List<StarAddExpData>();
	}
	
	public void InitData() 
	{
		TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "StarAddExpConfig.protodata", false);
		ProtoData<StarAddExpConfig> metaDatas = new ProtoData<StarAddExpConfig>(asset.bytes);
		for (int i = 0; i < metaDatas.Count; i++) 
		{
			StarAddExpConfig data = metaDatas[i];
			StarAddExpData sd = new StarAddExpData();
			sd.Parse (data);
            m_StarAddExpData.Add(sd);
		}
        m_StarAddExpData.Sort(Compare);
	}
	
	void Update() 
	{
	}

    public List<StarAddExpData> GetDatas()
    {
        // Returns the internal list itself, so changes made by a caller affect the table.
        return m_StarAddExpData;
    }

    private int Compare(StarAddExpData data1, StarAddExpData data2)
    {
        // Never returns 0, so rows with the same level keep no fixed order among themselves.
        if (data1.m_level < data2.m_level)
        {
            return -1;
        }
        return 1;
    }

}
