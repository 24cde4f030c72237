/*
 * Sets up the object that lives for the whole game: Awake registers it as Instance, keeps it
 * across scene loads, gives it an orthographic camera that draws only the GUI layer, adds
 * BundleManager, builds the Globals hierarchy and runs Globals' two init passes, and Start then
 * opens the login page. Globals gets its managers and one component per entry of TABLES, plus
 * children for scenes, players (with the main player cloned from a bundle prototype), the GUI with
 * its loading page, and the debug log. The server clock is a pair of values: SetServerStartTime
 * records the server's time together with the realtime clock, and GetServerNow adds the real
 * seconds elapsed since then.
 */
using System;
using UnityEngine;

/// <summary>
/// 第一个场景 -- 创建Globals, 读表, 打开登录界面; 持有GUI摄像机和服务器时间
/// </summary>
public class PreStart : MonoBehaviour
{
    public static PreStart Instance;

    /// <summary>
    /// Until SetServerStartTime runs, m_serverStartRealTime is 0, so GetServerNow gives this device
    /// time plus the whole of realtimeSinceStartup, not the server's time.
    /// </summary>
    private DateTime m_serverStartTime = DateTime.Now;
    private float m_serverStartRealTime;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        GameObject cam = new GameObject("Camera");
        cam.transform.parent = transform;
        Camera guiCamera = cam.AddComponent<Camera>();
        guiCamera.isOrthoGraphic = true;
        guiCamera.cullingMask = MWLayers.GUIMask;

        // Must come before CreateGlobals, which loads the main player's prototype through
        // GetComponent<BundleManager>() on this object; without it that call gets null and throws.
        gameObject.AddComponent<BundleManager>();
        CreateGlobals();

        // Globals.Instance is read right after CreateGlobals has activated the object; the two
        // passes run in this order, both inside Awake and so before Start shows the login page.
        Globals.Instance.InitData1();
        Globals.Instance.InitData2();
    }

    void Start()
    {
        Globals.Instance.GUIManagerMobile.CreateGUIPage<LoginGUIMobile>("UI_Login", false, delegate(LoginGUIMobile gui) { });
    }

    // The Globals object as the first scene holds it: its components wake up together once it is complete.
    private void CreateGlobals()
    {
        GameObject go = new GameObject("Globals");
        go.SetActive(false);
        go.AddComponent<Globals>();
        go.AddComponent<OtherPlayerManager>();
        go.AddComponent<MyCameraController>();
        go.AddComponent<NetManager>();
        go.AddComponent<GUIListener>();
        go.AddComponent<SkillDataManager>();
        go.AddComponent<LocalLogic>();
        go.AddComponent<LessonManager>();
        go.AddComponent<SoundManager>();
        go.AddComponent<HttpServerList>();
        go.AddComponent<ServerWait>();
        // AddComponent(Type) needs each entry to be a Component type; the tables are added in the
        // order TABLES lists them.
        foreach (Type table in TABLES)
        {
            go.AddComponent(table);
        }

        Child(go, "SceneManager").AddComponent<SceneManager>();

        GameObject players = Child(go, "PlayerManager");
        players.AddComponent<PlayerManager>();
        // The prototype comes from the "Comm" bundle; the clone is renamed, put under
        // PlayerManager and only then given its Actor.
        GameObject mainPlayer = (GameObject)Instantiate(GetComponent<BundleManager>().LoadResource<GameObject>("Comm", "ActorProto"));
        mainPlayer.name = "MainPlayer";
        mainPlayer.transform.parent = players.transform;
        mainPlayer.AddComponent<Actor>();

        GameObject gui = Child(go, "GUI");
        MWGUIManagerMobile manager = gui.AddComponent<MWGUIManagerMobile>();
        // The two name lists come straight from Resources, not through BundleManager.
        manager.m_xing = (TextAsset)Resources.Load("Names/xing");
        manager.m_ming = (TextAsset)Resources.Load("Names/ming");
        GameObject loading = Child(gui, "Loading");
        loading.AddComponent<UIProgressBar>();
        loading.AddComponent<LoadingUIMobile>();

        Child(go, "Debug").AddComponent<MWDebug>();

        go.SetActive(true);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    private static readonly Type[] TABLES =
    {
        typeof(NPCTalkTable), typeof(CharacterTable), typeof(MonsterTable), typeof(ItemTable), typeof(ShopTable),
        typeof(StageTable), typeof(TownTable), typeof(BuffTable), typeof(SkillTable), typeof(QuestTable),
        typeof(ExpTable), typeof(SuitTable), typeof(EquipTable), typeof(CutsceneTable), typeof(SkillPlateTable),
        typeof(PetTable), typeof(FailTipTable), typeof(RankRewardTable), typeof(LessonTable), typeof(BossTable),
        typeof(PayTable), typeof(TalentTable), typeof(PayTalentTable), typeof(StoneTable), typeof(HoleTable),
        typeof(FosterTable), typeof(PetFosterTable), typeof(DrugTable), typeof(ActivityTable), typeof(SystemTable),
        typeof(BattleSceneTable), typeof(UILockTable), typeof(TowerTable), typeof(SignTable), typeof(PveTable),
        typeof(PveSettingTable), typeof(ArmyCakeTable), typeof(ArmyFoodTable), typeof(ArmyDonationTable),
        typeof(BroadCastTable), typeof(PayPvpTable), typeof(LoadingTipTable), typeof(TowerResetPayTable),
        typeof(RegisterRewardTable), typeof(VIPRightTable), typeof(VIPUpgradeTable), typeof(SensitiveWordTable),
        typeof(TownBuffTable), typeof(AdventureBlockTable), typeof(AdventureExtraTable), typeof(AdventureUpgradeTable),
        typeof(AdventureRefreshTable), typeof(RestExpTable), typeof(TopUpTable), typeof(TreasureTable),
        typeof(LotteryTable), typeof(DanceTable), typeof(DanceRewardTable), typeof(DanceFullTable), typeof(CostumeTable),
        typeof(GuardCountTable), typeof(GuardMerchantTable), typeof(GuardRefreshTable), typeof(GuardItemTable),
        typeof(StarAddExpTable), typeof(StarExpTable), typeof(StarGroupTable), typeof(StarItemTable), typeof(StarTable),
        typeof(StarUseTable), typeof(DualCountTable), typeof(DualRefreshTable), typeof(DualRewardTable),
        typeof(DualSceneTable), typeof(DualTable), typeof(TitleTable), typeof(AttrFixTable), typeof(GodGuessTable),
    };

    public void SetServerStartTime(int serverTime)
    {
        // serverTime is seconds since 1970-01-01 UTC, turned into the device's local time; for
        // example 0 gives midnight of that day in UTC, shown in the local zone.
        m_serverStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(serverTime).ToLocalTime();
        m_serverStartRealTime = Time.realtimeSinceStartup;
    }

    public DateTime GetServerNow()
    {
        // realtimeSinceStartup keeps counting while the game is paused; for example, set at 10.0 s
        // and read at 25.5 s, this gives the server start time plus 15.5 seconds.
        return m_serverStartTime.AddSeconds(Time.realtimeSinceStartup - m_serverStartRealTime);
    }
}
