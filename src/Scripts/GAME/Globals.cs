/*
 * Acts as a scene-surviving hub: on Awake it marks its GameObject DontDestroyOnLoad, stores itself
 * in a static slot, and caches references to the managers and data-table components on the same
 * object, on the children named "SceneManager", "PlayerManager", "GUI" and "Debug", and one
 * BundleManager searched across the scene. Other code reaches these through Globals.Instance and
 * the getters, or through the static shortcuts PPM, SW and ME, which walk from Instance to the
 * main player. InitData1 loads the tables and then multi-language text, and InitData2 initializes
 * the two player managers. Both rely on the references Awake cached, so they must run after it.
 * GfanInterfaces is a separate static wrapper around three native entry points, and it holds the
 * login state those entry points' callers fill in.
 */
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

/// <summary>
/// Lists the component in the editor's Add Component menu under the path "M/Globals".
/// </summary>
[AddComponentMenu("M/Globals")]

/// <summary>
/// 销毁状态 -- 永久存在
/// </summary>
public class Globals : MonoBehaviour
{
    /// <summary>
    /// Filled only by Awake, so Instance returns null until a Globals has awoken. If a second
    /// Globals awakes, it overwrites this slot.
    /// </summary>
    static Globals ms_instance = null;    
    /// <summary>
    /// Read through DOTADEBUG. isDebuggable treats exactly 1 as debuggable and any other value,
    /// including an int's default 0, as not.
    /// </summary>
    int m_DOTA_DEBUG;

	/// <summary>
	/// Fetched from the child transform named "SceneManager", not from this GameObject.
	/// </summary>
	SceneManager m_sceneManager;

	/// <summary>
	/// Fetched from the child transform named "PlayerManager". PPM and ME reach the main player
	/// through it.
	/// </summary>
	PlayerManager m_playerManager;

	MyCameraController m_cameraController;

	OtherPlayerManager m_otherPlayerManager;
	
	NetManager m_netManager;
	/// <summary>
	/// Found with a scene-wide FindObjectOfType rather than GetComponent, so it may live on another
	/// object. It is null if none was active when Awake ran.
	/// </summary>
	BundleManager m_bundleManager;
	GUIListener m_guiListener;
	SkillDataManager m_skillDataManager;
	MWDebug m_debug;
	LocalLogic m_localLogic;
	LessonManager m_lessonManager;
    HttpServerList m_httpServerList;
    ServerWait m_serverWait;

	/// <summary>
	/// Each table field below is cached by GetComponent on this same GameObject in Awake and loaded
	/// by InitData1. A table component left off the object leaves its field null.
	/// </summary>
	private QuestTable m_questTable;
	private NPCTalkTable m_npcTalkTable;
	private CharacterTable m_characterTable;
	private MonsterTable m_monsterTable;
	private ItemTable m_itemTable;
	private ShopTable m_shopTable;
	private StageTable m_stageTable;
	private TownTable m_townTable;
	private BuffTable m_buffTable;
	private SkillTable m_skillTable;

	private ExpTable m_expTable;
	private SuitTable m_suitTable;
	private EquipTable m_equipTable;
    private CutsceneTable m_cutsceneTable;
	private SkillPlateTable m_skillPlateTable;
	private PetTable m_petTable;

	private FailTipTable m_failTipTable;

    private RankRewardTable m_rankRewardTable;

    private LessonTable m_lessonTable;

    private BossTable m_bossTable;

    private PayTable m_payTable;

    private TalentTable m_talentTable;

    private PayTalentTable m_payTalentTable;

    private StoneTable m_stoneTable;

    private HoleTable m_holeTable;

    private FosterTable m_fosterTable;

    private PetFosterTable m_petFosterTable;

    private DrugTable m_drugTable;

    private ActivityTable m_activityTable;

    private SystemTable m_systemTable;

    private BattleSceneTable m_battleSceneTable;

    private TowerTable m_towerTable;

    private SignTable m_signTable;

    private PveTable m_pveTable;

    private PveSettingTable m_pveSettingTable;

    private ArmyCakeTable m_armyCakeTable;

    private ArmyFoodTable m_armyFoodTable;

    private ArmyDonationTable m_armyDonationTable;

    private BroadCastTable m_broadCastTable;

    private PayPvpTable m_payPvpTable;

    private LoadingTipTable m_loadingTipTable;

    private TowerResetPayTable m_towerResetTable;

    private RegisterRewardTable m_registerRewardTable;

    private VIPRightTable m_vipRightTable;

    private VIPUpgradeTable m_vipUpgradeTable;

    private SensitiveWordTable m_sensitiveWordTable;

    private TownBuffTable m_townBuffTable;

    private AdventureBlockTable m_adventureBlockTable;

    private AdventureExtraTable m_adventureExtraTable;

    private AdventureUpgradeTable m_adventureUpgradeTable;

    private AdventureRefreshTable m_adventureRefreshTable;

    private RestExpTable m_restExpTable;

    private TopUpTable m_topUpTable;

    private TreasureTable m_treasureTable;

    private LotteryTable m_lotteryTable;

    private DanceTable m_danceTable;

    private DanceRewardTable m_danceRewardTable;

    private DanceFullTable m_danceFullTable;
    //时装
    private CostumeTable m_costumeTable;
    //押镖次数
    private GuardCountTable m_guardCountTable;
    //押镖商人等级
    private GuardMerchantTable m_guardMerchantTable;
    //押镖刷新
    private GuardRefreshTable m_guardRefreshTable;
    //押镖物押
    private GuardItemTable m_guardItemTable;
    //星宿经验表
    private StarAddExpTable m_starAddExpTable;
    //星宿表
    private StarTable m_starTable;
    //星组.
    private StarGroupTable m_starGroupTable;
    //星消耗魂力
    private StarUseTable m_starUseTable;
    //星宿附魂表
    private StarItemTable m_starItemTable;
    //星宿经验表
    private StarExpTable m_starExpTable;
    //论武场景
    private DualSceneTable m_dualSceneTable;
    //论武奖励
    private DualRewardTable m_dualRewardTable;
    //论武挑战次数
    private DualCountTable m_dualCountTable;
    //论武表
    private DualTable m_dualTable;
    //论武刷新点
    private DualRefreshTable m_dualRefreshTable;
    //称号
    private TitleTable m_titleTable;
    //属性修正表
    private AttrFixTable m_attrFixTable;
    //小游戏表
    private GodGuessTable m_godGuessTable;

    /// <summary>
    /// Created at runtime by AddComponent in Awake rather than found, and also published as that
    /// type's static Instance.
    /// </summary>
    private AndroidJoy7Manager m_androidJoy7Manager;

    /// <summary>
    /// Public setter lets outside code replace the helper Awake added; the getter returns whatever
    /// was last assigned.
    /// </summary>
    public HttpHelper HttpHelper
    {
        get { return m_HttpHelper; }
        set { m_HttpHelper = value; }
    }
    private HttpHelper m_HttpHelper = null;
    /// <summary>
    /// Static, so it belongs to the type, not to an instance, and is readable even while Instance
    /// is null. Nothing in this class sets it except the HasSDK setter.
    /// </summary>
    private static bool m_hasSDK = false;
    public static bool HasSDK
    {
        get { return Globals.m_hasSDK; }
        set { Globals.m_hasSDK = value; }
    }
    public AndroidJoy7Manager AndroidJoy7Manager
    {
        get { return m_androidJoy7Manager; }
        set { m_androidJoy7Manager = value; }
    }

    public int DOTADEBUG
    {
        get
        {
            return m_DOTA_DEBUG;
        }
    }

    /// <summary>
    /// Example: if m_DOTA_DEBUG holds 1, this returns true. If it holds 0 or 2, it returns false.
    /// </summary>
    public bool isDebuggable()
    {
        return DOTADEBUG == 1 ;
    }

    /// <summary>
    /// Runs once when the object loads. Every later lookup depends on the caching done here, so
    /// InitData1, InitData2 and all getters assume Awake has already run.
    /// </summary>
    void Awake()
    {
        // Turning the behaviour off stops Unity from calling Update, but Awake finishes and
        // OnDestroy still fires.
        enabled = false;
        gameObject.isStatic = true;
        // Keeps this object and all its children alive across scene loads. This is what keeps the
        // cached child and component references valid after a level change.
        DontDestroyOnLoad(gameObject);
        ms_instance = this;

        m_otherPlayerManager = GetComponent<OtherPlayerManager>();
        // transform.Find returns null when no child has that name, and calling GetComponent on it
        // then throws. So the "SceneManager", "PlayerManager", "GUI" and "Debug" children must
        // exist under this object.
        m_sceneManager = transform.Find("SceneManager").GetComponent<SceneManager>();
        m_playerManager = transform.Find("PlayerManager").GetComponent<PlayerManager>();
		m_bundleManager = FindObjectOfType(typeof(BundleManager)) as BundleManager;
		m_cameraController = GetComponent<MyCameraController>();
		m_netManager = GetComponent<NetManager>();
		m_guiListener = GetComponent<GUIListener>();
		m_skillDataManager = GetComponent<SkillDataManager>();
		m_localLogic = GetComponent<LocalLogic>();

		m_npcTalkTable = GetComponent<NPCTalkTable>();
		m_characterTable = GetComponent<CharacterTable>();
		m_monsterTable = GetComponent<MonsterTable>();
		m_itemTable = GetComponent<ItemTable>();
		m_shopTable = GetComponent<ShopTable>();
		m_stageTable = GetComponent<StageTable>();
		m_townTable = GetComponent<TownTable>();
		m_buffTable = GetComponent<BuffTable>();
        m_skillTable = GetComponent<SkillTable>();
		m_questTable = GetComponent<QuestTable>();
		m_expTable = GetComponent<ExpTable>();
		m_suitTable = GetComponent<SuitTable>();
		m_equipTable = GetComponent<EquipTable>();
        m_cutsceneTable = GetComponent<CutsceneTable>();
		m_skillPlateTable = GetComponent<SkillPlateTable>();
		m_petTable = GetComponent<PetTable>();
		m_failTipTable = GetComponent<FailTipTable>();
        m_rankRewardTable = GetComponent<RankRewardTable>();
        m_lessonTable = GetComponent<LessonTable>();
        m_lessonManager = GetComponent<LessonManager>();
        // SoundManager and UILockTable are auto-properties with private setters, so they are
        // assigned here directly instead of through a backing field.
        SoundManager = GetComponent<SoundManager>();
        m_bossTable = GetComponent<BossTable>();
        m_payTable = GetComponent<PayTable>();
        m_talentTable = GetComponent<TalentTable>();
        m_payTalentTable = GetComponent<PayTalentTable>();
        m_stoneTable = GetComponent<StoneTable>();
        m_holeTable = GetComponent<HoleTable>();
        m_fosterTable = GetComponent<FosterTable>();
        m_petFosterTable = GetComponent<PetFosterTable>();
        m_drugTable = GetComponent<DrugTable>();
        m_activityTable = GetComponent<ActivityTable>();
        m_systemTable = GetComponent<SystemTable>();
        m_battleSceneTable = GetComponent<BattleSceneTable>();
        UILockTable = GetComponent<UILockTable>();
        m_towerTable = GetComponent<TowerTable>();
        m_signTable = GetComponent<SignTable>();

        m_pveTable = GetComponent<PveTable>();
        m_pveSettingTable = GetComponent<PveSettingTable>();
        m_armyCakeTable = GetComponent<ArmyCakeTable>();
        m_armyFoodTable = GetComponent<ArmyFoodTable>();
        m_armyDonationTable = GetComponent<ArmyDonationTable>();
        m_broadCastTable = GetComponent<BroadCastTable>();
        m_payPvpTable = GetComponent<PayPvpTable>();
        m_loadingTipTable = GetComponent<LoadingTipTable>();
        m_towerResetTable = GetComponent<TowerResetPayTable>();
        m_registerRewardTable = GetComponent<RegisterRewardTable>();
        m_vipRightTable = GetComponent<VIPRightTable>();
        m_vipUpgradeTable = GetComponent<VIPUpgradeTable>();
        m_sensitiveWordTable = GetComponent<SensitiveWordTable>();
        m_townBuffTable = GetComponent<TownBuffTable>();
        
        m_adventureBlockTable = GetComponent<AdventureBlockTable>();
        m_adventureExtraTable = GetComponent<AdventureExtraTable>();
        m_adventureUpgradeTable = GetComponent<AdventureUpgradeTable>();
        m_adventureRefreshTable = GetComponent<AdventureRefreshTable>();
       

        m_httpServerList = GetComponent<HttpServerList>();
        m_serverWait = GetComponent<ServerWait>();

        m_restExpTable = GetComponent<RestExpTable>();

        m_topUpTable = GetComponent<TopUpTable>();

        m_treasureTable = GetComponent<TreasureTable>();

        m_lotteryTable = GetComponent<LotteryTable>();

        m_danceTable = GetComponent<DanceTable>();

        m_danceRewardTable = GetComponent<DanceRewardTable>();

        m_danceFullTable = GetComponent<DanceFullTable>();

        m_costumeTable = GetComponent<CostumeTable>();
        m_guardCountTable = GetComponent<GuardCountTable>();
        m_guardMerchantTable = GetComponent<GuardMerchantTable>();
        m_guardRefreshTable = GetComponent<GuardRefreshTable>();
        m_guardItemTable = GetComponent<GuardItemTable>();
        m_starAddExpTable = GetComponent<StarAddExpTable>();
        m_starExpTable = GetComponent<StarExpTable>();
        m_starGroupTable = GetComponent<StarGroupTable>();
        m_starItemTable = GetComponent<StarItemTable>();
        m_starTable = GetComponent<StarTable>();
        m_starUseTable = GetComponent<StarUseTable>();

        m_dualCountTable = GetComponent <DualCountTable>();
        m_dualRefreshTable = GetComponent<DualRefreshTable>();
        m_dualRewardTable = GetComponent<DualRewardTable>();
        m_dualSceneTable = GetComponent<DualSceneTable>();
        m_dualTable = GetComponent<DualTable>();
        m_titleTable = GetComponent<TitleTable>();
        m_attrFixTable = GetComponent<AttrFixTable>();
        m_godGuessTable = GetComponent<GodGuessTable>();
		// gui
        Transform guiTrans = transform.Find("GUI");
        // Stored in an auto-property whose setter is private, so this line is the only assignment.
        GUIManagerMobile = guiTrans.GetComponent<MWGUIManagerMobile>();

        // debug
        Transform debugTrans = transform.Find("Debug");
        m_debug = debugTrans.GetComponent<MWDebug>();

        // In shipping builds the debug child and all its descendants are deactivated. m_debug
        // still holds the component, so the Debug getter keeps returning it.
        if ( GameDefine.m_isShipping )
        {
            m_debug.gameObject.SetActiveRecursively( false );
        }

        // Downloader is attached with no reference kept; other code has to find it on this
        // GameObject.
        gameObject.AddComponent(typeof(Downloader));
        m_androidJoy7Manager = gameObject.AddComponent<AndroidJoy7Manager>();
        // The global:: prefix makes the name resolve to the AndroidJoy7Manager type, not to this
        // class's property of the same name. The type's static Instance and this field then point
        // to the one component just added.
        global::AndroidJoy7Manager.Instance = m_androidJoy7Manager;

        // Overwrites any value set earlier through the HttpHelper setter.
        m_HttpHelper = gameObject.AddComponent<HttpHelper>();
	}

    void Start()
    {
    }

    /// <summary>
    /// With enabled set to false in Awake, Unity does not call this method.
    /// </summary>
    void Update()
    {
		
    }

    /// <summary>
    /// 当脚本所在的节点被销毁的时候调用
    /// </summary>
    void OnDestroy()
    {
        // Puts the input system's IME composition mode back to Auto when this object is destroyed.
        // Because of DontDestroyOnLoad, that happens on an explicit Destroy or when the
        // application quits, not on a scene change.
        Input.imeCompositionMode = IMECompositionMode.Auto;
		
    }

    /// <summary>
    /// Calls InitData on the player manager, then the other-player manager, using references cached
    /// in Awake. A missing component throws here.
    /// </summary>
    public void InitData2()
    {
        m_playerManager.InitData();
        m_otherPlayerManager.InitData();
    }

    /**
     * 开始的时候初始化的信息
     * */
    public void InitData1()
    {
        m_loadingTipTable.InitData();
        m_itemTable.InitData();
        m_questTable.InitData();
        
        m_npcTalkTable.InitData();
        m_monsterTable.InitData();
        
        m_characterTable.InitData();
        m_stageTable.InitData();
        
        m_townTable.InitData();
        m_skillTable.InitData();
        m_buffTable.InitData();
        
        m_expTable.InitData();
        m_suitTable.InitData();
        m_equipTable.InitData();
        m_cutsceneTable.InitData();
        
		m_skillPlateTable.InitData();
		m_petTable.InitData();

		m_failTipTable.InitData();

	    m_rankRewardTable.InitData();
        
        m_lessonTable.InitData();
        m_shopTable.InitData();

        m_bossTable.InitData();

        m_payTable.InitData();

        m_talentTable.InitData();

        m_payTalentTable.InitData();

        m_stoneTable.InitData();

        m_holeTable.InitData();

        m_fosterTable.InitData();
        m_petFosterTable.InitData();

        m_drugTable.InitData();

        m_activityTable.InitData();

        m_systemTable.InitData();

        m_battleSceneTable.InitData();

        UILockTable.InitData();

        m_towerTable.InitData();
        m_signTable.InitData();

        m_pveTable.InitData();
        m_pveSettingTable.InitData();
        m_armyCakeTable.InitData();
        m_armyFoodTable.InitData();

        m_armyDonationTable.InitData();

        m_broadCastTable.InitData();

        m_payPvpTable.InitData();

        m_towerResetTable.InitData();

        m_registerRewardTable.InitData();

        m_vipRightTable.InitData();
        m_vipUpgradeTable.InitData();
        m_sensitiveWordTable.InitData();
        
        m_townBuffTable.InitData();

        m_adventureBlockTable.InitData();
        m_adventureExtraTable.InitData();

        m_adventureUpgradeTable.InitData();
        m_adventureRefreshTable.InitData();

        m_restExpTable.InitData();

        m_topUpTable.InitData();
        m_treasureTable.InitData();
        m_lotteryTable.InitData();

        m_danceTable.InitData();
        m_danceRewardTable.InitData();
        m_danceFullTable.InitData();
        m_costumeTable.InitData();

        m_guardRefreshTable.InitData();
        m_guardMerchantTable.InitData();
        m_guardCountTable.InitData();
        m_guardItemTable.InitData();
        m_starUseTable.InitData();
        m_starTable.InitData();
        m_starItemTable.InitData();
        m_starGroupTable.InitData();
        m_starExpTable.InitData();
        m_starAddExpTable.InitData();

        m_dualCountTable.InitData();
        m_dualRefreshTable.InitData();
        m_dualRewardTable.InitData();
        m_dualSceneTable.InitData();
        m_dualTable.InitData();
        m_titleTable.InitData();

        m_attrFixTable.InitData();
        m_godGuessTable.InitData(); 

		// 初始化多语言
		MultiLang.Init();
    }

    /// <summary>
    /// Returns the static slot set in Awake. Callers that run before any Globals has awoken get
    /// null.
    /// </summary>
    public static Globals Instance
    {
        get
        {
            return ms_instance;
        }
    }

    public NetManager NetManager
    {
        get
        {
            return m_netManager;
        }
    }

    public SceneManager SceneManager
    {
        get
        {
            return m_sceneManager;
        }
    }

    public PlayerManager PlayerManager
    {
        get
        {
            return m_playerManager;
        }
    }

    public MyCameraController CameraController
    {
        get
        {
            return m_cameraController;
        }
    }

    public LocalLogic LocalLogic
    {
        get
        {
            return m_localLogic;
        }
    }

    public QuestTable QuestTable
    {
        get
        {
            return m_questTable;
        }
    }

    public ItemTable ItemTable
    {
        get
        {
            return m_itemTable;
        }
    }

    public StageTable StageTable
    {
        get
        {
            return m_stageTable;
        }
    }

    public TownTable TownTable
    {
        get
        {
            return m_townTable;
        }
    }

    public BuffTable BuffTable
    {
        get
        {
            return m_buffTable;
        }
    }

    public SkillTable SkillTable
    {
        get
        {
            return m_skillTable;
        }
    }

    public ExpTable ExpTable
    {
        get
        {
            return m_expTable;
        }
    }

    public EquipTable EquipTable
    {
        get
        {
            return m_equipTable;
        }
    }

    public SkillPlateTable SkillPlateTable
    {
        get
        {
            return m_skillPlateTable;
        }
    }

    public PetTable PetTable
    {
        get
        {
            return m_petTable;
        }
    }

    public RankRewardTable RankRewardTable
    {
        get
        {
            return m_rankRewardTable;
        }
    }

    public FailTipTable FailTipTable
    {
        get
        {
            return m_failTipTable;
        }
    }

    public SuitTable SuitTable
    {
        get
        {
            return m_suitTable;
        }
    }

    public CutsceneTable CutsceneTable
    {
        get
        {
            return m_cutsceneTable;
        }
    }

    /// <summary>
    /// May be null, because Awake filled it from a scene-wide search that can find nothing.
    /// </summary>
    public BundleManager BundleManager
    {
        get
        {
            return m_bundleManager;
        }
    }

    public NPCTalkTable NPCTalkTable
    {
        get
        {
            return m_npcTalkTable;
        }
    }

    public MonsterTable MonsterTable
    {
        get
        {
            return m_monsterTable;
        }
    }

    public CharacterTable CharacterTable
    {
        get
        {
            return m_characterTable;
        }
    }

    public GUIListener GUIListener
    {
        get
        {
            return m_guiListener;
        }
    }

    public SkillDataManager SkillDataManager
    {
        get
        {
            return m_skillDataManager;
        }
    }

    public TopUpTable TopUpTable
    {
        get
        {
            return m_topUpTable;
        }
    }

    public TreasureTable TreasureTable
    {
        get
        {
            return m_treasureTable;
        }
    }

    public LotteryTable LotteryTable
    {
        get
        {
            return m_lotteryTable;
        }
    }

    public CostumeTable CostumeTable
    {
        get
        {
            return m_costumeTable;
        }
    }

    public GuardCountTable GuardCountTable
    {
        get
        {
            return m_guardCountTable;
        }
    }

    public GuardMerchantTable GuardMerchantTable
    {
        get
        {
            return m_guardMerchantTable;
        }
    }

    public GuardRefreshTable GuardRefreshTable
    {
        get
        {
            return m_guardRefreshTable;
        }
    }

    public GuardItemTable GuardItemTable
    {
        get
        {
            return m_guardItemTable;
        }
    }

    public StarTable StarTable
    {
        get
        {
            return m_starTable;
        }
    }

    public StarGroupTable StarGroupTable
    {
        get
        {
            return m_starGroupTable;
        }
    }

    public StarItemTable StarItemTable
    {
        get
        {
            return m_starItemTable;
        }
    }

    public StarUseTable StarUseTable
    {
        get
        {
            return m_starUseTable;
        }
    }

    public StarAddExpTable StarAddExpTable
    {
        get
        {
            return m_starAddExpTable;
        }
    }

    public StarExpTable StarExpTable
    {
        get
        {
            return m_starExpTable;
        }
    }

    public DualTable DualTable
    {
        get
        {
            return m_dualTable;
        }
    }

    public DualRefreshTable DualRefreshTable
    {
        get
        {
            return m_dualRefreshTable;
        }
    }

    public DualRewardTable DualRewardTable
    {
        get
        {
            return m_dualRewardTable;
        }
    }

    public DualSceneTable DualSceneTable
    {
        get
        {
            return m_dualSceneTable;
        }
    }

    public DualCountTable DualCountTable
    {
        get
        {
            return m_dualCountTable;
        }
    }

    public TitleTable TitleTable
    {
        get
        {
            return m_titleTable;
        }
    }

    public AttrFixTable AttrFixTable
    {
        get
        {
            return m_attrFixTable;
        }
    }

    /// <summary>
    /// Exposes the m_godGuessTable component under the property name StakeTable.
    /// </summary>
    public GodGuessTable StakeTable
    {
        get
        {
            return m_godGuessTable;
        }
    }

	/// <summary>
	/// Gets the GUI manager mobile.
	/// </summary>
	/// <value>
	/// The GU iManage mobile.
	/// </value>
	public MWGUIManagerMobile GUIManagerMobile{
		// Set only in Awake from the "GUI" child's component.
		get;
		private set;
	}
	
	/// <summary>
	/// Gets the lesson manager.
	/// </summary>
	/// <value>
	/// The lesson manager.
	/// </value>
	public LessonManager LessonManager{
		get{
			return m_lessonManager;
		}
	}

	/// <summary>
	/// Gets the sound manager.
	/// </summary>
	/// <value>
	/// The sound manager.
	/// </value>
	public SoundManager SoundManager{
		// Assigned only in Awake from this object's SoundManager component.
		get;
		private set;
	}
	
	/// <summary>
	/// Gets the debug.
	/// </summary>
	/// <value>
	/// The debug.
	/// </value>
	public MWDebug Debug{
		// Inside Globals the bare name Debug binds to this property, not to UnityEngine.Debug, so
		// logging from within this class needs the full name.
		get{
			return m_debug;
		}
	}
	
	/// <summary>
	/// Gets the lesson table.
	/// </summary>
	/// <value>
	/// The lesson table.
	/// </value>
	public LessonTable LessonTable{
		get{
			return m_lessonTable;
		}
	}

    public ShopTable ShopTable
    {
        get 
        {
            return m_shopTable;
        }
    }

    public PayTable PayTable
    {
        get
        {
            return m_payTable;
        }
    }

    public BossTable BossTable
    {
        get
        {
            return m_bossTable;
        }
    }

    public TalentTable TalentTable
    {
        get
        {
            return m_talentTable;
        }
    }

    public PayTalentTable PayTalentTable
    {
        get
        {
            return m_payTalentTable;
        }
    }

    public StoneTable StoneTable
    {
        get
        {
            return m_stoneTable;
        }
    }

    public HoleTable HoleTable
    {
        get
        {
            return m_holeTable;
        }
    }

    public FosterTable FosterTable
    {
        get
        {
            return m_fosterTable;
        }
    }

    public PetFosterTable PetFosterTable
    {
        get
        {
            return m_petFosterTable;
        }
    }

    public DrugTable DrugTable
    {
        get
        {
            return m_drugTable;
        }
    }

    public ActivityTable ActivityTable
    {
        get
        {
            return m_activityTable;
        }
    }

    public SystemTable SystemTable
    {
        get
        {
            return m_systemTable;
        }
    }

    public BattleSceneTable BattleSceneTable
    {
        get
        {
            return m_battleSceneTable;
        }
    }

    /// <summary>
    /// Assigned only in Awake. InitData1 calls InitData on it like the table fields.
    /// </summary>
    public UILockTable UILockTable
    {
        get;
        private set;
    }

    public LoadingTipTable LoadingTipTable
    {
        get
        {
            return m_loadingTipTable;
        }
    }

	public OtherPlayerManager OtherPlayerManager{
		get {return m_otherPlayerManager;}
	}
    
	/// <summary>
	/// Each read walks Instance, then PlayerManager, then GetMainPlayer(), then
	/// m_Property.m_mainPro again; nothing is cached. If Instance is still null, or any link along
	/// the chain is null, the read throws NullReferenceException.
	/// </summary>
	public static PlayerPropertyMain PPM {
		get{ return Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;}
	}

    /// <summary>
    /// Static shortcut to the instance's ServerWait. It throws if read before Awake, since Instance
    /// is then null.
    /// </summary>
    public static ServerWait SW
    {
        get { return Instance.ServerWait; }
    }

    /// <summary>
    /// Calls GetMainPlayer on each read, so it reflects whatever the player manager currently
    /// returns.
    /// </summary>
    public static Actor ME
    {
        get { return Instance.PlayerManager.GetMainPlayer(); }
    }

    public TowerTable TowerTable
    {
        get
        {
            return m_towerTable;
        }
    }

    public SignTable SignTable
    {
        get
        {
            return m_signTable;
        }
    }

    public PveTable PveTable
    {
        get
        {
            return m_pveTable;
        }
    }

    public PveSettingTable PveSettingTable
    {
        get
        {
            return m_pveSettingTable;
        }
    }

    public ArmyCakeTable ArmyCakeTable
    {
        get
        {
            return m_armyCakeTable;
        }
    }

    public ArmyFoodTable ArmyFoodTable
    {
        get
        {
            return m_armyFoodTable;
        }
    }

    public ArmyDonationTable ArmyDonationTable
    {
        get
        {
            return m_armyDonationTable;
        }
    }

    public BroadCastTable BroadCastTable
    {
        get
        {
            return m_broadCastTable;
        }
    }

    public PayPvpTable PayPvpTable
    {
        get
        {
            return m_payPvpTable;
        }
    }

    public TowerResetPayTable TowerResetPayTable
    {
        get
        {
            return m_towerResetTable;
        }
    }

    public RegisterRewardTable RegisterRewardTable
    {
       get
        {
            return m_registerRewardTable;
        }
    }

    public VIPRightTable VIPRightTable
    {
        get
        {
            return m_vipRightTable;
        }
    }

    public VIPUpgradeTable VIPUpgradeTable
    {
        get
        {
            return m_vipUpgradeTable;
        }
    }

    public SensitiveWordTable SensitiveWordTable
    {
        get
        {
            return m_sensitiveWordTable;
        }
    }

    public TownBuffTable TownBuffTable
    {
        get
        {
            return m_townBuffTable;
        }
    }

    public AdventureBlockTable AdventureBlockTable
    {
        get
        {
            return m_adventureBlockTable;
        }
    }

    /// <summary>
    /// Returns m_adventureExtraTable under the property name AdventureExtrTable.
    /// </summary>
    public AdventureExtraTable AdventureExtrTable
    {
        get
        {
            return m_adventureExtraTable;
        }
    }

    public AdventureUpgradeTable AdventureUpgradeTable
    {
        get
        {
            return m_adventureUpgradeTable;
        }
    }

    public AdventureRefreshTable AdventureRefreshTable
    {
        get
        {
            return m_adventureRefreshTable;
        }
    }
   
    public HttpServerList HttpServerList
    {
        get
        {
            return m_httpServerList;
        }
    }

    public ServerWait ServerWait
    {
        get
        {
            return m_serverWait;
        }
    }

    public RestExpTable RestExpTable
    {
        get
        {
            return m_restExpTable; 
        }
    }

    public DanceTable DanceTable
    {
        get
        {
            return m_danceTable;
        }
    }

    public DanceRewardTable DanceRewardTable
    {
        get
        {
            return m_danceRewardTable;
        }
    }

    public DanceFullTable DanceFullTable
    {
        get
        {
            return m_danceFullTable;
        }
    }
}
 
/// <summary>
/// Static-only wrapper: it forwards login, logout and payment to native functions and keeps session
/// fields that callers read afterwards.
/// </summary>
class GfanInterfaces
{
    /// <summary>
    /// The "__Internal" library name binds to native code linked statically into the player, as
    /// Unity plugins do, rather than to a separate dynamic library.
    /// </summary>
    [DllImport("__Internal", EntryPoint="GfanLogin")]
    private static extern void GfanLogin();

    [DllImport("__Internal", EntryPoint="GfanPay")]
    private static extern void GfanPay(string id, string name, string desc, int money);

    [DllImport("__Internal", EntryPoint="GfanLogout")]
    private static extern void GfanLogout();

    /// <summary>
    /// These public statics are never assigned inside this class. They hold whatever outside code
    /// stored after the native login, and they start as false, 0 or null.
    /// </summary>
    public static bool m_isLogin;
    public static long m_uid;
    public static string m_username;
    public static string m_session;
    public static bool m_isGuest;
    /// <summary>
    /// Only triggers the native login. It returns nothing, so any login result has to reach the
    /// static fields some other way.
    /// </summary>
    public static void login()
    {
        GfanLogin();
    }

    public static void logout()
    {
        GfanLogout();
    }

    /// <summary>
    /// Turns m_session into ASCII bytes, passes them to Bonjour.gss with a 1024-byte output buffer,
    /// and Base64-encodes the number of bytes that call reports. m_session must be set first,
    /// because GetBytes throws on a null string.
    /// </summary>
    public static string getSessionString()
    {
        byte[] input = Encoding.ASCII.GetBytes(m_session);
        byte[] output = new byte[1024];
        int len = 0;
        // The returned len decides how many output bytes are used. A value below 0 or above 1024
        // makes ToBase64String throw ArgumentOutOfRangeException.
        len = Bonjour.gss(input, input.Length, output);
        // Development builds log the lengths only, never the session content.
        if(!GameDefine.m_isShipping)
        {
            Debug.Log("session length: " + m_session.Length);
            Debug.Log("enc session length: " + len);
        }
        // Base64 emits 4 characters for every 3 bytes, padded up. Example: if len is 48, ret has
        // 64 characters; if len is 50, ret has 68.
        string ret = System.Convert.ToBase64String(output, 0, len);
        if(!GameDefine.m_isShipping)
        {
            Debug.Log("base64 session length: " + ret.Length);
        }
        return ret;
    }

    /// <summary>
    /// Read-only view of m_isGuest. Writers must assign the public field directly.
    /// </summary>
    public static bool IsGuest
    {
        get { return m_isGuest; }
        
    }

    /// <summary>
    /// Passes the four arguments to the native GfanPay unchanged. The call returns nothing, so
    /// whether the purchase succeeded is not reported back here.
    /// </summary>
    public static void BuyItem(string id, string name, string desc, int money)
    {
        GfanPay(id, name, desc, money);
    }
}
