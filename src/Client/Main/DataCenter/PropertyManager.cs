/*
 * Keeps a character's identity, level and skill names, plus the server-sent detail stats that the
 * UI displays. SyncDetailData stores the server record and max health. Every stat getter first
 * calls CheckDetailDirty, which, once per SetDetailDirty, asks the sibling PlayerPropertyMain to
 * rebuild the main character detail before the value is read. Fields marked Observe are watched
 * through the nested PropNotifier, which Update ticks every frame under the name "prop".
 */
using UnityEngine;
using ixtador;
/// <summary>
/// 角色属性管理
/// 动态属性不需要存储和网络，只是用于显示
/// (的确有意义，客户端可以不经过lua实现一些简单的动态属性)
/// </summary>
public class PropertyManager : MonoBehaviour
{
	////////////////////public////////////////////////////
	/// <summary>
	/// 通用属性
	/// </summary>
	[HideInInspector]
	public PlayerManager.PlayerType playerType;
	public int iId; // 角色栏位索引
	
	//和戏基础表关联的Character基础数据
	public int m_jobID; // 角色职业ID
	public bool m_isMainPlayer = false;

    [EventManager.Observe]
	public string m_name;
	public string m_jobName;
	public string m_modelName;
	public string m_icon;     // 头像
	public int m_level;       // 等级
	public int m_armyID = 0;
    [EventManager.Observe]
    public int m_titleID;
    [EventManager.Observe]
    public string m_armyName;
	public bool m_isLong = false;	// 是否为远程角色
	public bool m_isMagic = false; // 是否为魔法人 
	public bool m_isElite=false;//是否是精英
	public bool m_isBoss=false;//是否是boss
	public string m_normalAttack1;
	public string m_normalAttack2;
	public string m_normalSkill;
	public string m_specialSkill;

	public PlayerPropertyBattle m_battlePro = null;
	public PlayerPropertyMain m_mainPro = null;
	public PlayerPropertyTown m_townPro = null;
	public bool m_isDetailDirty;
    public int JingYan;
    public int vipLevel;

	public ServerDetailData m_serverDetailData;

	/// <summary>
	/// Clears army membership and title: the title uses -1 for none, while the army uses 0 and an
	/// empty name.
	/// </summary>
	public void OnSystemReset (object[] objs){
		m_armyID = 0;
		m_armyName = string.Empty;
		m_titleID = -1;
	}

	[HideInInspector]
	private void Awake()
	{
		// The three property components are looked up on the same GameObject; any that is absent
		// stays null, and CheckDetailDirty then skips the refresh.
		m_battlePro = GetComponent<PlayerPropertyBattle>();
		m_mainPro = GetComponent<PlayerPropertyMain>();
		m_townPro = GetComponent<PlayerPropertyTown>();
		m_level = 1;
		m_normalAttack1 = "skill1";
		m_normalAttack2 = "skill2";
		m_normalSkill = "skill1";
		m_specialSkill = "skill2";
		// Starting dirty makes the first stat read trigger a detail rebuild.
		m_isDetailDirty = true;
		// The notifier must exist before the first Update, which calls it unconditionally.
		m_propNotifier = new PropNotifier(this);
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void Update ()
	{
        m_propNotifier.Update();
	}

	public bool IsMainPlayer()
	{
        return m_isMainPlayer;
	}

	/// <summary>
	/// Looked up in the character table on every read rather than taken from m_jobName.
	/// </summary>
	public string JobName{	
		get{
			CharacterData charData = Globals.Instance.CharacterTable.GetCharacter(m_jobID);
			return charData.m_jobName;
		}
	}

	public void SetDetailDirty()
	{
		m_isDetailDirty = true;
	}
	
	/// <summary>
	/// The flag is cleared before SetMainCharDetail is called, so a stat read made during the
	/// refresh does not start it again.
	/// </summary>
	public void CheckDetailDirty()
	{
		if (m_isDetailDirty) 
		{
			m_isDetailDirty = false;
			if(m_mainPro)
			{
				m_mainPro.SetMainCharDetail();
			}
		}
	}
	
	/// <summary>
	/// Must run before any stat getter other than MaxHealth, since those read m_serverDetailData
	/// directly and it stays null until it is set here.
	/// </summary>
	public void SyncDetailData(ServerDetailData sdd){		
		m_serverDetailData = sdd;
		maxHealth = sdd.maxHealth;
 	}
	
	/// <summary>
	/// MaxHealth returns this default of 100 until SyncDetailData supplies the server value.
	/// </summary>
	public float maxHealth = 100;
	public float MaxHealth 
	{
		get 
		{
			CheckDetailDirty();
			return maxHealth;
		}
	}

	public int LiLiang{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.LiLiang;
		}
	}
	
	public int ZhiLi{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.ZhiLi;
		}
	}
	
	public int MinJie{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.MinJie;
		}
	}
	
	public int WuLiGongJi{
		get{
			CheckDetailDirty();
			return m_serverDetailData.WuLiGongJi;
		}
	}
	
	public int WuLiFangYu{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.WuLiFangYu;
		}
	}
	
	public int MoFaGongJi{
		get{
			CheckDetailDirty();
			return m_serverDetailData.MoFaGongJi;
		}
	}

	public int MoFangFangYu{
		get{
			CheckDetailDirty();
			return m_serverDetailData.MoFangFangYu;
		}
	}

	public float MingZhong{
		get{
			CheckDetailDirty();
			return m_serverDetailData.MingZhong;
		}
	}
	
	public float ShanBi{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.ShanBi;
		}
	}
	
	public float BaoJi{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.BaoJi;
		}
	}
	
	public float GeDang{
		get{
			CheckDetailDirty();
			return m_serverDetailData.GeDang;
		}
	}
	
	public float RenXing{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.RenXing;
		}
	}

	public float PoJi{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.PoJi;
		}
	}

	public float BaoJiLv{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.BaoJiLv;
		}
	}

	public float GeDangLv{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.GeDangLv;
		}
	}
	
 	public float GongSu{
		get{ 
			CheckDetailDirty();
			return m_serverDetailData.GongSu;
		}
	}

	public int TongYongGongJi{
	 	get{ 
			CheckDetailDirty();
			return m_serverDetailData.TongYongGongJi;
		}
	}

	public string IconName;

	private PropNotifier m_propNotifier;
	private class PropNotifier : EventManager.Observer
	{
		public PropNotifier(PropertyManager pm) : base(pm){}
		public override string Name { 
			get {
				return "prop";
			}
		}
	}
}
