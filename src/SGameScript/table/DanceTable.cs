/*
 * Reads the single DanceConfig row that sets up the dance activity and computes honor, money, fame
 * and experience rewards from it. On a win, each formula adds a per-win bonus to a base
 * coefficient, using winCount capped at 30 plus 4. On a loss, each formula uses half of the base,
 * except fame, which uses twenty times its base coefficient. Experience also scales with the
 * level's required experience from ExpTable. Only the activity name depends on the static language
 * setting.
 */
using UnityEngine;
using ixtador;

//DanceConfig
public class DanceData
{
    public string m_activityName;
    public int m_fightScene;
    public float m_startTime;
    public float m_duration;
    public int m_randomCost;
    public int m_k1;
    public float m_b1;
    public int m_k2;
    public int m_b2;
    public int m_k3;
    public float m_b3;
    public float m_k4;
    public float m_b4;
    public int m_c4;
    public DanceData()
    {
        m_activityName = "unkonwn";
        m_fightScene = 25001;
        m_startTime = 0;
        m_duration = 1;
        m_randomCost = 10000;
        m_k1 = 1;
        m_b1 = 1f;
        m_k2 = 1;
        m_b2 = 1;
        m_k3 = 1;
        m_b3 = 1f;
        m_k4 = 1f;
        m_b4 = 1f;
        m_c4 = 1;
    }
	/// <summary>
	/// This field is shared by all instances and read by Parse, so it must be set before InitData
	/// to take effect.
	/// </summary>
	public static MWLanguage m_lang = MWLanguage.Chs;
    public void Parse(DanceConfig data)
    {
		// For any language other than the two listed, the name keeps its default.
		switch( m_lang )
		{
		case MWLanguage.Chs:
        m_activityName = data.activityName;
			break;
		case MWLanguage.Eng:
				m_activityName = data.activityName_eng;
			break;
		}
        m_fightScene = data.fightScene;
        m_startTime = data.startTime.ToFloat();
        m_duration = data.duration.ToFloat();
        m_randomCost = data.randomCost;
        m_k1 = data.k1;
        m_b1 = data.b1.ToFloat();
        m_k2 = data.k2;
        m_b2 = data.b2;
        m_k3 = data.k3;
        m_b3 = data.b3.ToFloat();
        m_k4 = data.k4.ToFloat();
        m_b4 = data.b4.ToFloat();
        m_c4 = data.c4;
    }
}

public class DanceTable : MonoBehaviour
{
    private DanceData m_danceData;
    private DanceData m_bakDanceData;

    // Use this for initialization
    void Awake()
    {
        m_danceData = new DanceData();
        m_bakDanceData = new DanceData();
    }
    public void InitData()
    {
        TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "DanceConfig.protodata", false);
		ProtoData<DanceConfig> table = new ProtoData<DanceConfig>(text.bytes);
		// Only the first row is read; further rows are ignored, and an empty asset makes the index
		// fail.
		DanceConfig record = table[0];
		m_danceData.Parse(record);
    }
    // Update is called once per frame
    void Update()
    {
	}

    public DanceData GetDanceData()
    {
        if (m_danceData == null)
        {
            MWDebug.LogError("cant find DanceData");
            return m_bakDanceData;
        }
        return m_danceData;
    }

    public int GetHonor(int level, bool bWin, int winCount)
    {        
        if (bWin)
        {
            // Example: level 10, k1 2, b1 0.5 and 40 wins. Min gives 30, (30 + 4) * 0.5 = 17, so
            // honor is 10 * 19 = 190.
            return (int)(level*(m_danceData.m_k1 + (Mathf.Min(winCount, 30)+4) * m_danceData.m_b1));
        }
        else
        {
            return (int)(level * m_danceData.m_k1 * 0.5);
        }
    }

	public int GetMoney(int level, bool bWin, int winCount)
	{
		if (bWin)
		{
			// All terms here are integers, so nothing is truncated. Level 10, k2 5, b2 2 and 3
			// wins give 10 * (5 + 7 * 2) = 190, and a loss gives (int)(10 * 5 * 0.5) = 25.
			return level*(m_danceData.m_k2 + (Mathf.Min(winCount, 30)+4) * m_danceData.m_b2);
		}
		else
		{
			return (int)(level * m_danceData.m_k2 * 0.5);
		}
	}

	public int GetFame(int level, bool bWin, int winCount)
	{
		if (bWin)
		{
			// Fame ignores level. Wins use a fixed factor of 40, and losses give 20 times k3.
			return (int)(40 * (m_danceData.m_k3 + (Mathf.Min(winCount, 30)+4) * m_danceData.m_b3));
		}
		else
		{
			return 20 * m_danceData.m_k3;
		}
	}

    public float GetExp(int level, bool bWin, int winCount)
    {
        if (bWin)
        {
            // The value is truncated to an int before being returned as a float.
            return (int)(Globals.Instance.ExpTable.GetNeedExp(level) * (m_danceData.m_k4 + (Mathf.Min(winCount, 30) + 4) * m_danceData.m_b4) + level * m_danceData.m_c4);
        }
        else
        {
            return (int)(Globals.Instance.ExpTable.GetNeedExp(level) * m_danceData.m_k4 * 0.5 + level * m_danceData.m_c4 * 0.5);
        }
    }
}
