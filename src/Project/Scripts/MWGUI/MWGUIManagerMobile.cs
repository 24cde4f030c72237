/*
 * Builds and tracks the mobile GUI. Awake fits the 960x640 design size to the device's aspect
 * ratio, sets the GUI camera to match, and subscribes to event-bus channels for scene loads,
 * battle start, failure tips and small tips. Page UIs are loaded as additive scenes by coroutines
 * placed in m_createQueue, and Update advances only the head of that queue, so pages load one at a
 * time in request order. m_loadingInfo, keyed by UI name, records whether a page is loading or
 * open; the Create methods consult it to refuse duplicates, and CloseAll uses it to close recorded
 * pages. The class also converts positions between device, screen, world and GUI space, drives
 * floating 3D labels through Update3DUI, and opens message boxes placed at ever lower z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

/// <summary>
/// MonoBehaviour that owns page loading, message boxes, 3D labels and the coordinate helpers. Awake
/// expects child objects named "Fader" (with a "text" child) and "broadcast" under this transform.
/// </summary>
[UnityEngine.AddComponentMenu("M/GUI/MWGUIManagerMobile")]
public class MWGUIManagerMobile : MonoBehaviour
{
    /// <summary>
    /// Each UI name is used three ways: as the scene name passed to LoadLevelAdditiveAsync, as the
    /// root GameObject name searched for after loading, and as the key in m_loadingInfo. All three
    /// must match for a page to be found and tracked.
    /// </summary>
    public const string UINAME_JBPMQ = "UI_JBPMQ";              //极北魔区
    public const string UINAME_Quest = "UI_Quest";              //任务
    public const string UINAME_System = "UI_System";              //系统
    public const string UINAME_Instance = "UI_Instance";              //副本
    public const string UINAME_Shop = "UI_Shop";              //商店 道具店
    public const string UINAME_PetRecruit = "UI_PetRecruit";             //伙伴招募(召唤)
    public const string UINAME_Pet = "UI_Pet";             //伙伴
    public const string UINAME_ShopSecret = "UI_ShopSecret";             //秘宝阁商店
    public const string UINAME_VIP = "UI_VIP";             //VIP礼包
    public const string UINAME_SkillGet = "UI_SkillGet";             //技能领悟
    public const string UINAME_Skill = "UI_Skill";             //技能
    public const string UINAME_StoneHole = "UI_StoneHole";             //宝石孔
    public const string UINAME_StoneBag = "UI_StoneBag";             //宝石包
    public const string UINAME_Tower = "UI_Tower";             //铁血总管
    public const string UINAME_Social = "UI_Social";             //社交
    public const string UINAME_BuildChar = "UI_BuildChar";             //NPC建筑
    public const string UINAME_Chat = "UI_Chat";             //聊天
    public const string UINAME_Flower = "UI_Flower";             //送花
    public const string UINAME_BeiBao = "UI_BeiBao";             //背包
    public const string UINAME_Sign = "UI_Sign";             //签到
    public const string UINAME_JunTuan = "UI_JunTuan";             //军团
    public const string UINAME_WorldMap = "UI_WorldMap";             //世界地图
    public const string UINAME_MyArmy = "UI_MyArmy";             //我的军团
    public const string UINAME_Coliseum = "UI_Coliseum";             //演武场
    public const string UINAME_AdventureMap = "UI_AdventureMap";         // 酒馆,魔物巢穴
    public const string UINAME_ArmyFood = "UI_ArmyFood"; //军团宴会
    public const string UINAME_ArmyActivityDonation = "UI_ArmyActivityDonation"; //军团捐献
    public const string UINAME_ArmyLookBattle = "UI_ArmyLookBattle"; //军团查看对战
    public const string UINAME_RoleAccount = "UI_RoleAccount"; //角色账户
    public const string UINAME_CutsceneTalk = "UI_CutsceneTalk"; //过场对白，如果登录界面
    public const string UINAME_Star = "UI_Star"; //星图
    public const string UINAME_ServerList = "UI_ServerList"; //服务器列表

    /// <summary>
    /// Compared with args[2] of the "failtip:failtip" event. The server form appends " ! " after
    /// the id, and the client form does not.
    /// </summary>
    public const int FAIL_TIP_SERVER = 0;
    public const int FAIL_TIP_CLIENT = -1;
    #region UI 静态变量
    /*
     * 静态分辨率大小
     */
    public static UnityEngine.Vector2 StandardScreenSize = new UnityEngine.Vector2(960, 640);
    /// <summary>
    /// Half of the design size, i.e. 480x320.
    /// </summary>
    public static UnityEngine.Vector2 StandardHalfScreenSize = StandardScreenSize / 2;

    /// <summary>
    /// GUI z depths. Of these, this class reads only m_guiz_3DUI, for 3D labels, and m_guiz_MsgBox,
    /// which it also changes.
    /// </summary>
    public static float m_guiz_Main = 900;          //主框架 
    public static float m_guiz_JBPMQ = 100;         //极北魔区
    public static float m_guiz_WorldMap = 100;          //世界地图
    public static float m_guiz_System = 100;    //系统
    public static float m_guiz_HuoDong = 100;    //活动
    public static float m_guiz_Social = 100;          //社交
    public static float m_guiz_Flower = 100;          //送花

    public static float m_guiz_Chat = 100;          //聊天
    public static float m_guiz_Quest = 100;         //任务
    public static float m_guiz_Instance = 100;         //副本
    public static float m_guiz_JunTuan = 100;         //军团
    public static float m_guiz_MyArmy = 100;          //我的军团
    public static float m_guiz_NpcTalk = 100;         //npc对话
    public static float m_guiz_BuildChar = 100;         //建筑对话
    public static float m_guiz_AutoBattle = 90;           //自动战斗菜单
    public static float m_guiz_AutoBattleRun = 80;            //自动战斗进行中
    public static float m_guiz_BattleWin = 50;             //获胜奖励界面
    public static float m_guiz_BattleMain = 900;          //战斗画面
    public static float m_guiz_Login = 40;                 //登录
    public static float m_guiz_3DUI = 950;                 //3D信息
    public static float m_guiz_Shop = 100;                 //商店
    public static float m_guiz_PetRecruit = 100;                 //召唤
    /// <summary>
    /// Every ShowMessageBox and ShowMsgBoxCheckVersions call uses the current value and then lowers
    /// it by 10, and this class never raises it again. Successive boxes therefore get z 50, 40, 30
    /// and so on, each lower than the one before.
    /// </summary>
    public static float m_guiz_MsgBox = 50;                 //MsgBox
    public static float m_guiz_Pet = 100;                 //伙伴
    public static float m_guiz_ShopSecret = 100;                 //秘宝阁商店
    public static float m_guiz_VIP = 100;                 //VIP礼包
    public static float m_guiz_Rest = 150;                 //挂机结算
    public static float m_guiz_ZhaoCaiShenFu = 500;              //招财神符
    public static float m_guiz_QianDao = 100;                 //签到
    public static float m_guiz_SkillGet = 100;                 //技能领悟
    public static float m_guiz_Skill = 100;                 //技能
    public static float m_guiz_StoneHole = 100;                 //宝石孔
    public static float m_guiz_StoneBag = 100;                 //宝石包
    public static float m_guiz_StoneExchange = 100;                 //宝石转换
    public static float m_guiz_Tower = 100;                 //铁血总管
    public static float m_guiz_BeiBao = 100;                 //背包系统
    public static float m_guiz_Sign = 100;                 //签到
    public static float m_guiz_Coliseum = 100;                 //演武场
    public static float m_guiz_Help = 100;
    public static float m_guiz_Hinttip = 550;
    public static float m_guiz_AdventureMap = 100;
    public static float m_guiz_PVE = 100;
    public static float m_guiz_CutsceneTalk = 100; 
    public static float m_guiz_ArmyFood = 100; //军团宴会
    public static float m_guiz_ArmyActivityDonation = 100; //军团捐献
    public static float m_guiz_RoleAccount = 100; //角色账号
    public static float m_guiz_ArmyLookBattle = 100; //军团查看战斗
    public static float m_guiz_ArmyLookApply = 100; //军团查看申请人
    public static float m_guiz_ArmyBossSettingMobile = 100;// 军团boss设置
    public static float m_guiz_Broadcast = 50;
    public static float m_guiz_TopUp = 100;// 充值
    public static float m_guiz_CostumeBall = 100; //时装
    public static float m_guiz_AthleticsDraw = 100; //竞技场抽奖
    public static float m_guiz_Guard = 100; //论剑系统
    public static float m_guiz_CrossServerBattle = 100; //诸神之战
    public static float m_guiz_Star = 100;
    public static float m_guiz_Duel = 100;
    public static float m_guiz_Title = 100;
    public static float m_guiz_LoginMessage = 30;
    public static float m_guiz_BattleAgainstViewtPrefab = 100;
    public static float m_guiz_MyBattleResultPrefab = 100;
    #endregion

    #region UI prefab
    /// <summary>
    /// Prefab references assigned in the inspector; the Instantiate calls below copy them.
    /// </summary>
    public BattleMainMobile m_battleMainPrefab;
    public MWSuperLabel m_textPrefab;
    
    public MessageBoxMobile m_messageBoxPrefab;
    public MsgBoxCheckVersion m_msgBoxVersionPrefab;
    public PackedSprite m_emotLib;
    public HinttipMobile m_hinttipPrefab;
    public UIButton m_skipCutscenePrefab;
    public UI_InstanceJ m_jingYingFuBenPrefab;
    public UI_Title m_titlePrefab;
    public ActivationCodeMobileUI m_activationCodePrefab;
    public TextAsset m_xing;             //姓名随机库--姓
    public TextAsset m_ming;             //姓名随机库--名
    public UI_LoginMessage m_loginMessage;
    public MyBattleResultPrefab m_myBattleResultPrefab;
    public BattleAgainstViewtPrefab m_battleAgainstViewtPrefab;
    #endregion

    /// <summary>
    /// Created lazily by Get3DUIParent and destroyed in OnLevelWasLoaded. Every 3D label object is
    /// parented under it, so destroying it removes them all.
    /// </summary>
    private GameObject m_3duiParent;
    private List<UI3DItem> m_3dItems = new List<UI3DItem>();

    /// <summary>
    /// Page-loading coroutines waiting to run. Update steps only the one at the front until it
    /// finishes.
    /// </summary>
    private Queue<IEnumerator> m_createQueue = new Queue<IEnumerator>();

    private BattleMainMobile m_battleMain;
    private BroadcastMobile m_broadcast;

    private ISubscriber m_subBattleStart;
    private ISubscriber m_subSceneLoaded;
    private ISubscriber m_subSmallTipShow;
    private ISubscriber m_subFailTip;

    #region UI Loading Status
    /// <summary>
    /// Per-name loading state. An entry is never removed; it is reset by SetStartLoadUI and filled
    /// in by SetUILoadingFinished.
    /// </summary>
    private Dictionary<string, UILoaingInfo> m_loadingInfo = new Dictionary<string, UILoaingInfo>();
    #endregion

    public MainUIMobile MainUI
    {
        get;
        set;
    }

    private UnityEngine.Camera m_guiCamera;

    /// <summary>
    /// Virtual screen size in GUI units, computed in Awake. One side always equals the design size
    /// and the other grows to keep the device's aspect ratio.
    /// </summary>
    public static UnityEngine.Vector2 ScreenSize;

    public static UnityEngine.Vector2 ScreenHalfSize;

    /// <summary>
    /// GUI units per device pixel on each axis; the conversion helpers below multiply or divide by
    /// it.
    /// </summary>
    public static UnityEngine.Vector2 ScreenScale;

    /// <summary>
    /// Fits the GUI space to the device, then registers event handlers and sets up the shared label
    /// emoticon library, the fader and the broadcast component.
    /// </summary>
    private void Awake()
    {
        m_guiCamera = PreStart.Instance.GetComponentInChildren<UnityEngine.Camera>();
        UnityEngine.Debug.Log("Screen Size: " + UnityEngine.Screen.width.ToString() + ", " + UnityEngine.Screen.height.ToString());

        // Example: 1136x640 gives 1.775, which is at least 1.5, so the screen counts as wide and
        // ScreenSize becomes (640*1136/640, 640) = (1136, 640). 1024x768 gives 1.333, so
        // ScreenSize becomes (960, 960*768/1024) = (960, 720).
        var ratio = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
        if (ratio >= (StandardScreenSize.x / StandardScreenSize.y))
        {
            UnityEngine.Debug.Log("wide screen");
            ScreenSize = new UnityEngine.Vector2(StandardScreenSize.y * UnityEngine.Screen.width / UnityEngine.Screen.height, StandardScreenSize.y);
        }
        else
        {
            UnityEngine.Debug.Log("normal screen");
            ScreenSize = new UnityEngine.Vector2(StandardScreenSize.x, StandardScreenSize.x * UnityEngine.Screen.height / UnityEngine.Screen.width);
        }
        
        UnityEngine.Debug.Log("Screen Size: " + ScreenSize.ToString());

        ScreenHalfSize = ScreenSize / 2.0f;

        // For 1024x768 this gives (960/1024, 720/768) = (0.9375, 0.9375). Both axes come out equal
        // because ScreenSize keeps the device's aspect ratio.
        ScreenScale = new UnityEngine.Vector2(ScreenSize.x / UnityEngine.Screen.width, ScreenSize.y / UnityEngine.Screen.height);

        UIManager.s_ScreenScale = ScreenScale;

        // An orthographic size of half the height makes the camera show exactly ScreenSize.y units
        // vertically, so one GUI unit maps to ScreenScale pixels.
        m_guiCamera.orthographicSize = ScreenHalfSize.y;
        m_subBattleStart = EventManager.Subscribe("battle:start");
        m_subBattleStart.Handler = OnBattleStart;

        m_subSceneLoaded = EventManager.Subscribe("scene:loaded");
        m_subSceneLoaded.Handler = OnSceneLoaded;

        m_subFailTip = EventManager.Subscribe("failtip:failtip");
        // args[0] is the fail id, args[1] is a label printed next to it, and args[2] is the source
        // type. Without a table entry, a box shows the raw id. Without designer text, m_des is
        // shown with the id; any type other than the two constants leaves the text empty.
        // Otherwise the designer text is shown.
        m_subFailTip.Handler = (args) =>
        {
            FailTipData ftd = Globals.Instance.FailTipTable.GetFailTipByFailID((int)args[0]);
            string tipStr = string.Empty;
            if (ftd == null)
            {
                UnityEngine.Debug.LogError("Error : GUIManager : m_subFailTip -- ftd is null");
                tipStr = "ftd is null !  index: " + (int)args[0] + "(" + args[1] + ")";
                ShowMessageBox(tipStr,MessageBoxMobile.ButtonType.OK,MessageBoxMobile.IconType.Icon1);
                return;
            }
            if (string.IsNullOrEmpty(ftd.m_designDes))
            {
                int type = (int)args[2];
                if (type == FAIL_TIP_SERVER)
                {
                    tipStr = GUIColors.C1 + ftd.m_des + "   __" + ((int)args[0]) + "(" + args[1] + ") ! ";
                }
                else if (type == FAIL_TIP_CLIENT)
                {
                    tipStr = GUIColors.C1 + ftd.m_des + "   __" + ((int)args[0]) + "(" + args[1] + ")";
                }
                ShowMessageBox(tipStr, MessageBoxMobile.ButtonType.OK, MessageBoxMobile.IconType.Icon1);
            }
            else
            {
                tipStr = GUIColors.C1 + ftd.m_designDes;
                bool showTip = true;
                // For this id the handler may replace the plain tip with a purchase offer built
                // from daily item 1006.
                if (ftd.m_id == -2800) //体力不足
                {
                    DailyItem item = Globals.PPM.m_dailyInfo.GetItem(1006);
                    if (item != null)
                    {
                        // A purchase is offered only while the item has remaining uses. The gold
                        // price comes from ActivityTable, based on how many times the item has
                        // already been used, and the message quotes 40 as the amount bought.
                        if (item.m_cnt > 0)
                        {
                            int coastGold = Globals.Instance.ActivityTable.GetStaminaCost(item.m_useCnt);
                            string msg = string.Format("{0}您的体力不足，花费{1}{2}金币{3}购买{4}体力", new object[] { GUIColors.C1, GUIColors.C3, coastGold, GUIColors.C1, 40 });
                            MessageBoxMobile box = ShowMessageBox(msg, MessageBoxMobile.ButtonType.OKCancel, MessageBoxMobile.IconType.None, MessageBoxMobile.OptionType.None, "GouMai", "Cancel");
                            box.m_callback = ((type, boo) =>
                            {
                                if (type == MessageBoxMobile.ActionType.OK)
                                {
                                    // The wait lock stops a second use-daily request from being
                                    // sent while one is still pending. A tap during that time only
                                    // adds a network-delay hint.
                                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDaily))
                                    {
                                        ErrorHint.AddNetworkDelay();
                                    }
                                    else
                                    {
                                        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDaily);
                                        NetSender.Instance.SendUseDaily(1006);
                                    }
                                }
                            });
                            // The purchase box replaces the generic tip, so the plain message box
                            // is skipped.
                            showTip = false;
                        }
                    }
                }
                if (showTip)
                {
                    ShowMessageBox(tipStr, MessageBoxMobile.ButtonType.OK, MessageBoxMobile.IconType.Icon1);
                }
            }
        };
        m_subSmallTipShow = EventManager.Subscribe("smalltip:show");
        // Shows a small tip only while no small-tip box is open. ShowGameHint calls NotifyOpen and
        // its box calls NotifyClose, so at most one of these boxes is up at a time.
        m_subSmallTipShow.Handler = (args) =>
        {
            if (!Globals.PPM.m_smallTip.CheckMsgIsOpen())
            {
                SmallTipData std = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_smallTip.GetTipData();

                if (std != null)
                {
                    ShowGameHint(std.m_key.m_type, std.m_key.m_value);
                }
            }
        };

        // A hidden copy of the emoticon library is kept under this object and stored in a static
        // on MWSuperLabel, so every label shares it.
        PackedSprite sprite2 = Instantiate(m_emotLib) as PackedSprite;
        sprite2.transform.parent = transform;
        sprite2.gameObject.SetActive(false);

        MWSuperLabel.m_emotLib = sprite2;

        // Transform.Find returns null when the child is missing, so the GetComponent calls here
        // and below depend on the "Fader", "Fader/text" and "broadcast" children being present.
        Fader = this.transform.Find("Fader").GetComponent<MWSimpleSprite>();
        Fader.renderer.enabled = false;

        FaderText = Fader.transform.Find("text").GetComponent<SpriteText>();
        FaderText.renderer.enabled = false;

        m_broadcast = this.transform.Find("broadcast").GetComponent<BroadcastMobile>();

        this.gameObject.AddComponent<UnlockManagerMobile>();
    }

    /// <summary>
    /// Called by the engine after a level loads. It destroys the 3D label parent, and with it every
    /// label object, then clears the list so Update3DUI no longer touches destroyed items.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        UnityEngine.Object.Destroy(m_3duiParent);
        m_3duiParent = null;
        m_3dItems.Clear();
    }

    /// <summary>
    /// The battle view is instantiated only while m_battleMain is null, so later scene loads reuse
    /// the same instance and just hide it.
    /// </summary>
    private void OnSceneLoaded(object[] args)
    {
        if (m_battleMain == null)
        {
            m_battleMain = Instantiate(m_battleMainPrefab) as BattleMainMobile;
        }

        m_battleMain.Visible = false;
    }

    private void OnBattleStart(object[] args)
    {
    }

    /// <summary>
    /// Maps a small-tip type to a message and an OK action, then shows an OK/Cancel box whose OK
    /// label key is "QianWang" unless a case changes it. An unknown type leaves the text empty and
    /// the actions null, but a box is still shown. Whichever button is pressed, the box callback
    /// calls NotifyClose.
    /// </summary>
    private void ShowGameHint(SmallTip.SmallTipType m_type,int value)
    {
        System.Action okCallback = null;
        System.Action cancelCallback = null;
        string cancelText = null;
        string okText = "QianWang";
        MessageBoxMobile.ButtonType type = MessageBoxMobile.ButtonType.OKCancel;
        string key = string.Empty;

        switch (m_type)
        {
            case SmallTip.SmallTipType.SMALLTIP_HUANSHEN:
                key = "你有新的伙伴可以召唤";
                okCallback = () =>
                    {
                        int scene = Globals.Instance.SceneManager.SceneID;
                        ixtador.Enums.NPCFuncType npc = ixtador.Enums.NPCFuncType.NPC_FUNC_TYPE_EXCHANGE;
                        Globals.Instance.LocalLogic.HyperLinkNpc(scene, npc);
                    };
                break;
            case SmallTip.SmallTipType.SMALLTIP_JINENG:
                key = "你有新的技能可以领悟";
                okCallback = () =>
                    {
                        int scene = Globals.Instance.SceneManager.SceneID;
                        ixtador.Enums.NPCFuncType npc = ixtador.Enums.NPCFuncType.NPC_FUNC_TYPE_SKILL_UPGRADE;
                        Globals.Instance.LocalLogic.HyperLinkNpc(scene, npc);
                    };
                break;
            case SmallTip.SmallTipType.SMALLTIP_LIBAO_INBAG:
                key = "你有新的礼包可以使用";
                okCallback = () =>
                    {
                        Create_BeiBao();
                    };
                break;
            case SmallTip.SmallTipType.SMALLTIP_TIANFU:
                key = "你有新的神装点可以使用";
                okCallback = () =>
                    {
                        // The static flag is set before the page is requested. Loading only starts
                        // on a later Update, so the flag is already in place when the page loads.
                        UI_JBPMQ.OPEN_TALENT = true;
                        Create_JBPMQ();
                    };
                break;
            case SmallTip.SmallTipType.SMALLTIP_BAOSHI:
                key = "您解锁了新的宝石镶嵌孔";
                okCallback = () =>
                    {
                        Create_BaoShi();
                    };
                break;
            case SmallTip.SmallTipType.SMALLTIP_SHANGDIAN:
                key = "秘宝商人处的物品已刷新";
                okCallback = () =>
                    {
                        int scene = Globals.Instance.SceneManager.SceneID;
                        ixtador.Enums.NPCFuncType npc = ixtador.Enums.NPCFuncType.NPC_FUNC_TYPE_MIDUAN;
                        Globals.Instance.LocalLogic.HyperLinkNpc(scene, npc);
                    };
                break;
            case SmallTip.SmallTipType.SMALLTIP_ZHUANGBEIUP:
                key = "您的装备可以进行升阶";
                okCallback = () =>
                    {
                        Create_BeiBao();
                        // Create_BeiBao only enqueues the load, so setting the tab after the call
                        // still happens before the page is loaded.
                        BagPrefab.SET_TAB = 1;
                    };
                break;
            case SmallTip.SmallTipType.SMALLTIP_ZHUCE:
                key = "您可以进行帐号注册,以免刷机等行为致使角色消失";
                okCallback = () =>
                    {
                        LocalLogic.DoRegist();
                    };
                break;
            case SmallTip.SmallTipType.SMALLTIP_GENGXIN:
                bool forced = false;

                if (!forced)
                    key = "天神传已更新了版本,您是否需要现在进行更新?";
                else
                {
                    key = "天神传已更新了版本,您的版本过旧,需要进行更新.";
                    cancelCallback = () =>
                        {
                            LocalLogic.QuitGame();
                        };
                }
                // The same update action and the "GengXin" button key are used whatever text the
                // branch above chose.
                okCallback = () =>
                    {
                        LocalLogic.RunUpdateVersion();
                    };

                okText = "GengXin";
                break;

            case SmallTip.SmallTipType.SMALLTIP_CHENGHAO:
                key = "您有新的称号可以使用";
                okCallback = () =>
                    {
                        // Closes recorded pages, then instantiates the title prefab directly,
                        // without the create queue or m_loadingInfo.
                        CloseAll();
                        Instantiate(m_titlePrefab);
                    };
                break;
        }

        MessageBoxMobile box = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + key,
                                                             type,
                                                             MessageBoxMobile.IconType.None,
                                                             MessageBoxMobile.OptionType.None,
                                                             okText,
                                                             cancelText);
        // The Cancel action runs only if a case set one. NotifyClose runs on every result, which
        // lets the next small tip open.
        box.m_callback = (action, option) =>
        {
            if (action == MessageBoxMobile.ActionType.OK && okCallback != null)
            {
                okCallback();
            }
            else if (action == MessageBoxMobile.ActionType.Cancel && cancelCallback != null)
            {
                cancelCallback();
            }
            Globals.PPM.m_smallTip.NotifyClose();
        };
        // Keeps the box's x and y but forces z to 70, overriding the decreasing z that
        // ShowMessageBox assigned.
        UnityEngine.Vector3 v3Scale = box.transform.localPosition;

        box.transform.localPosition = new UnityEngine.Vector3(v3Scale.x, v3Scale.y, 70f);

        Globals.PPM.m_smallTip.NotifyOpen();
    }

    /// <summary>
    /// Coroutine that Update steps one frame at a time. It fetches the bundle through the UI
    /// loader, loads the scene named name additively, closes the open pages, waits one more frame,
    /// then finds the page's root object and passes its MWGUIPageMobile, or null, to callback. The
    /// callback always runs, so callers can clear their loading flag even on failure.
    /// </summary>
    private IEnumerator DoCreateGUIPageGeneric(string name, bool showLoading, CreateGUICallback<MWGUIPageMobile> callback)
    {
        IEnumerator loader = Globals.Instance.BundleManager.GetUILoader(name, showLoading, null);
        // If the loader's first step already ends it, the loading screen is never shown. Otherwise
        // the loader is pumped one step per frame until it finishes.
        if (loader.MoveNext())
        {
            if (showLoading)
            {
                LoadingUIMobile.Instance.Visible = true;
            }
            while (loader.MoveNext())
            {
                yield return null;
            }
        }
        UnityEngine.AsyncOperation ao = UnityEngine.Application.LoadLevelAdditiveAsync(name);
        while (!ao.isDone)
        {
            yield return null;
        }

        if (showLoading)
        {
            LoadingUIMobile.Instance.Visible = false;
        }

        // CloseAll runs before the new page is recorded. The new page's entry still has m_ui null
        // from SetStartLoadUI, so only previously opened pages get RequestClose.
        CloseAll();
        // 解决同时加载工程内ui和服务器ui时，工程内ui延时问题
        yield return null;

        MWGUIPageMobile v = null;
        
        // The page root is looked for at the scene root first, then under /Globals.
        UnityEngine.GameObject realName = UnityEngine.GameObject.Find("/" + name);
		
		if(realName == null)
		 	realName = UnityEngine.GameObject.Find("/Globals/" + name);
		
        if (realName != null)
        {
            v = realName.GetComponent<MWGUIPageMobile>();
            if (v == null)
            {
                UnityEngine.Debug.LogError("Can't find type: " + typeof(MWGUIPageMobile).Name);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Can't find object: " + name);
        }

        // A null page reaches SetUILoadingFinished as m_ui null with loading cleared, so the name
        // can be requested again. Callbacks that use the page dereference it directly.
        callback(v);
    }

    /// <summary>
    /// Wraps the typed callback in a cast. A page that is not a T throws InvalidCastException when
    /// the callback runs, while null passes through as null.
    /// </summary>
    private IEnumerator DoCreateGUIPage<T>(string name, bool showLoading, CreateGUICallback<T> callback) where T : MWGUIPageMobile
    {
        return DoCreateGUIPageGeneric(name, showLoading, (ui) =>
            {
                callback((T)ui);
            });
    }

    /// <summary>
    /// Only enqueues the coroutine; nothing loads until Update steps it. The call binds to the
    /// generic DoCreateGUIPage with T as MWGUIPageMobile.
    /// </summary>
    public void CreateGUIPage(string name, bool showLoading, CreateGUICallback<MWGUIPageMobile> callback)
    {
        m_createQueue.Enqueue(DoCreateGUIPage(name, showLoading, callback));
    }

    public void CreateGUIPage<T>(string name, bool showLoading, CreateGUICallback<T> callback) where T : MWGUIPageMobile
    {
        m_createQueue.Enqueue(DoCreateGUIPage(name, showLoading, callback));
    }

    /// <summary>
    /// True while a load is pending or a page is recorded. m_ui is a component, so once its object
    /// has been destroyed the engine's equality makes it compare as null and the name may be opened
    /// again.
    /// </summary>
    private bool IsUILoadingOrExist(string name)
    {
        if (m_loadingInfo.ContainsKey(name))
        {
            UILoaingInfo info = m_loadingInfo[name];
            return info.m_isLoading || info.m_ui != null;
        }
        return false;
    }

    /// <summary>
    /// Creates the entry on first use and resets it on later requests, marking the name as loading
    /// with no page yet.
    /// </summary>
    private void SetStartLoadUI(string name)
    {
        UILoaingInfo info = null;
        if (!m_loadingInfo.TryGetValue(name, out info))
        {
            info = new UILoaingInfo();
            info.m_name = name;
            m_loadingInfo.Add(name, info);
        }
        info.m_isLoading = true;
        info.m_ui = null;
    }

    /// <summary>
    /// Records the loaded page, which may be null, and clears the loading flag. A name that was
    /// never started is only logged.
    /// </summary>
    private void SetUILoadingFinished(string name, MWGUIPageMobile ui)
    {
        UILoaingInfo info = null;
        if (!m_loadingInfo.TryGetValue(name, out info))
        {
            UnityEngine.Debug.LogError("unknow ui loaded! " + name);
            return;
        }
        info.m_isLoading = false;
        info.m_ui = ui;
    }

    /// <summary>
    /// Returns null when the name is unknown, still loading, failed to load, or holds a page of
    /// another type, because of the as cast.
    /// </summary>
    public T GetUI<T>(string name) where T : MWGUIPageMobile
    {
        UILoaingInfo info = null;
        if (m_loadingInfo.TryGetValue(name, out info))
        {
            return info.m_ui as T;
        }

        return null;
    }

    #region Create
    /// <summary>
    /// 极北魔区
    /// </summary>
    public void Create_JBPMQ()
    {
        CreateUI(UINAME_JBPMQ);

    }
    /// <summary>
    /// 极北魔区
    /// </summary>
    public void Create_JBPMQ(UI_JBPMQ.TabType t)
    {
        if (IsUILoadingOrExist(UINAME_JBPMQ))
        {
            return;
        }

        SetStartLoadUI(UINAME_JBPMQ);

        CreateGUIPage(UINAME_JBPMQ, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_JBPMQ, ui);
            UI_JBPMQ jbmq = (UI_JBPMQ)ui;
            jbmq.SetTab(t);
        });

    }
    /// <summary>
    /// 任务
    /// </summary>
    public void Create_Quest()
    {
        CreateUI(UINAME_Quest);
    }
    /// <summary>
    /// 服务器列表
    /// </summary>
    public void Create_ServerList()
    {
        CreateUI(UINAME_ServerList);
    }
    /// <summary>
    /// 设置
    /// </summary>
    public void Create_System()
    {
        CreateUI(UINAME_System);
    }
    /// <summary>
    /// 副本
    /// </summary>
    /// <param name="scene"></param>
    public void Create_Instance(int scene)
    {
        if (IsUILoadingOrExist(UINAME_Instance))
        {
            return;
        }

        SetStartLoadUI(UINAME_Instance);

        UI_Instance.m_sceneId = scene;

        CreateGUIPage(UINAME_Instance, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_Instance, ui);
        });
    }
    /// <summary>
    /// 商店 道具店
    /// </summary>
    /// <param name="townId"></param>
    /// <param name="shopType"></param>
    public void Create_Shop(int townId, NPCFuncType shopType)
    {
        if (IsUILoadingOrExist(UINAME_Shop))
        {
            return;
        }

        SetStartLoadUI(UINAME_Shop);

        CreateGUIPage(UINAME_Shop, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_Shop, ui);
            UI_Shop shop = (UI_Shop)ui;
            shop.m_townID = townId;
            shop.m_shopType = shopType;
        });
    }
    /// <summary>
    /// 伙伴召唤
    /// </summary>
    /// <param name="npcID"></param>
    public void Create_PetRecruit(int npcID)
    {
        if (IsUILoadingOrExist(UINAME_PetRecruit))
        {
            return;
        }

        SetStartLoadUI(UINAME_PetRecruit);

        CreateGUIPage(UINAME_PetRecruit, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_PetRecruit, ui);
            UI_PetRecruit aaa = (UI_PetRecruit)ui;
            aaa.m_npcId = npcID;
        });

    }
    /// <summary>
    /// 伙伴
    /// </summary>
    public void Create_Pet()
    {
        CreateUI(UINAME_Pet);

    }
    /// <summary>
    /// 秘宝阁商店
    /// </summary>
    public void Create_ShopSecret()
    {
        CreateUI(UINAME_ShopSecret);//UI_ShopSecret
    }
    /// <summary>
    /// VIP礼包
    /// </summary>
    public void Create_VIP()
    {
        CreateUI(UINAME_VIP);
    }
    /// <summary>
    /// 技能领悟
    /// </summary>
    public void Create_SkillGet()
    {
        CreateUI(UINAME_SkillGet);
    }
    /// <summary>
    /// 技能
    /// </summary>
    public void Create_Skill()
    {
        CreateUI(UINAME_Skill);
    }
    /// <summary>
    /// 宝石孔
    /// </summary>
    public void Create_StoneHole()
    {
        if (IsUILoadingOrExist(UINAME_StoneBag))
        {
            return;
        }

        SetStartLoadUI(UINAME_StoneBag);

        CreateGUIPage(UINAME_StoneBag, true, (ui) =>
        {
            UI_StoneBag stone = (UI_StoneBag)ui;
            stone.ShowHole();
            SetUILoadingFinished(UINAME_StoneBag, ui);
        });
    }
    public void Create_Social()
    {
        CreateUI(UINAME_Social);
    }

    public void Create_BuildChar()
    {
        CreateUI(UINAME_BuildChar);
    }
    public void Create_WorldMap()
    {
        CreateUI(UINAME_WorldMap);
    }
    /// <summary>
    /// Marks the slot as loading at once, but enqueues the page only when the predicate given to
    /// AutoDestroyObject is evaluated and finds the player's Actor present; then it returns true.
    /// Until that happens the name stays marked as loading, and further requests are ignored.
    /// </summary>
    public void Create_Social(int uid)
    {
        if (IsUILoadingOrExist(UINAME_Social))
        {
            return;
        }

        SetStartLoadUI(UINAME_Social);
        ActorGetter getter = Globals.Instance.OtherPlayerManager.GetPlayer(uid);
        GameObject tempObject = new GameObject();
        AutoDestroyObject destroyObject = tempObject.AddComponent<AutoDestroyObject>();
        destroyObject.m_match = (destroyer) =>
        {
            if (getter.Actor != null)
            {
                CreateGUIPage(UINAME_Social, true, (ui) =>
                {
                    SetUILoadingFinished(UINAME_Social, ui);
                    UI_Social social = (UI_Social)ui;
                    social.StartChat(uid);
                });
                return true;
            }
            return false;
        };
    }
    /// <summary>
    /// 聊天
    /// </summary>
    public void Create_Chat()
    {
        CreateUI(UINAME_Chat);
    }
    /// <summary>
    /// After loading, the target player is set on the page.
    /// </summary>
    public void Create_Flower(Socialist s)
    {
        if (IsUILoadingOrExist(UINAME_Flower))
        {
            return;
        }

        SetStartLoadUI(UINAME_Flower);

        CreateGUIPage(UINAME_Flower, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_Flower, ui);
            UI_Flower f = (UI_Flower)ui;
            f.SetTarget(s);
        });
    }
    public void Create_StoneBag()
    {
        if (IsUILoadingOrExist(UINAME_StoneBag))
        {
            return;
        }

        SetStartLoadUI(UINAME_StoneBag);

        CreateGUIPage(UINAME_StoneBag, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_StoneBag, ui);
        });
    }

    /// <summary>
    /// Inline form of the CreateUI protocol for this name.
    /// </summary>
    public void Create_JunTuan()
    {
        if (IsUILoadingOrExist(UINAME_JunTuan))
        {
            return;
        }

        SetStartLoadUI(UINAME_JunTuan);

        CreateGUIPage(UINAME_JunTuan, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_JunTuan, ui);
        });
    }

    public void Open_MyArmy()
    {
        if (IsUILoadingOrExist(UINAME_MyArmy))
        {
            return;
        }

        SetStartLoadUI(UINAME_MyArmy);

        CreateGUIPage(UINAME_MyArmy, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_MyArmy, ui);
        });
    }

    //军团捐献
    public void CreateArmyDonationWindow()
    {
        if (IsUILoadingOrExist(UINAME_ArmyActivityDonation))
        {
            return;
        }

        SetStartLoadUI(UINAME_ArmyActivityDonation);

        CreateGUIPage(UINAME_ArmyActivityDonation, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_ArmyActivityDonation, ui);
        });
    }

    public void Create_Tower()
    {
        if (IsUILoadingOrExist(UINAME_Tower))
        {
            return;
        }

        SetStartLoadUI(UINAME_Tower);

        CreateGUIPage(UINAME_Tower, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_Tower, ui);
        });
    }

    /// <summary>
    /// Loads the stone-bag page through CreateUI, sharing its slot with Create_StoneBag and
    /// Create_StoneHole.
    /// </summary>
    public void Create_BaoShi()
    {
        CreateUI(UINAME_StoneBag);
    }

    /// <summary>
    /// 背包系统
    /// </summary>
    public void Create_BeiBao()
    {
        CreateUI(UINAME_BeiBao);
    }

    /// <summary>
    /// 签到系统
    /// </summary>
    public void Create_Sign()
    {
        CreateUI(UINAME_Sign);
    }

    public void Create_Coliseum()
    {
        CreateUI(UINAME_Coliseum);
    }

    /// <summary>
    /// The page is fetched with an as cast, so a page of another type reaches SetType as null.
    /// </summary>
    public void Create_AdventureMap(AdventureType type)
    {
        if (IsUILoadingOrExist(UINAME_AdventureMap))
        {
            return;
        }

        SetStartLoadUI(UINAME_AdventureMap);
        CreateGUIPage(UINAME_AdventureMap, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_AdventureMap, ui);
            UI_AdventureMap m = ui as UI_AdventureMap;
            m.SetType(type);
        });
    }

    public void Create_ArmyFood()
    {
        if (IsUILoadingOrExist(UINAME_ArmyFood))
        {
            return;
        }

        SetStartLoadUI(UINAME_ArmyFood);

        CreateGUIPage(UINAME_ArmyFood, true, (ui) =>
        {
            SetUILoadingFinished(UINAME_ArmyFood, ui);
        });
    }

    public void Create_ArmyLookBattle()
    {
        CreateUI(UINAME_ArmyLookBattle);
    }

    public void Create_RoleAccount()
    {
        CreateUI(UINAME_RoleAccount);
    }

    public void Create_CutsceneTalk()
    {
        CreateUI(UINAME_CutsceneTalk);
    }
    /// <summary>
    /// Protocol used by every page request: ignore the request if the name is loading or open, mark
    /// it as loading, enqueue the coroutine, and record the page, or null, when the coroutine's
    /// callback runs.
    /// </summary>
    private void CreateUI(string uiname)
    {
        if (IsUILoadingOrExist(uiname))
        {
            return;
        }

        SetStartLoadUI(uiname);

        CreateGUIPage(uiname, true, (ui) =>
        {
            SetUILoadingFinished(uiname, ui);
        });
    }
    #region 新创建UI
    /// <summary>
    /// Sets the page's statics, then instantiates the prefab right away. It bypasses the queue and
    /// m_loadingInfo, so the loop in CloseAll does not close it.
    /// </summary>
    public void Create_JingYingFuBen(int townID,int stageID, bool firstIn = true)
    {
        UI_InstanceJ.m_hyperTownID = townID;
        UI_InstanceJ.m_hyperStageID = stageID;
        UI_InstanceJ.m_fisrtIn = firstIn;

        UI_InstanceJ par = (UI_InstanceJ)Instantiate(m_jingYingFuBenPrefab);
    }
    /// <summary>
    /// 星图
    /// </summary>
    public void Create_Star()
    {
        CreateUI(UINAME_Star);
    }
    #endregion


    #endregion

    #region Close
    /// <summary>
    /// Sends RequestClose to every recorded page but keeps the entries, then notifies
    /// "gui:close_all_window" for listeners outside m_loadingInfo.
    /// </summary>
    public void CloseAll()
    {
        foreach (KeyValuePair<string, UILoaingInfo> i in m_loadingInfo)
        {
            if (i.Value.m_ui != null)
            {
                i.Value.m_ui.RequestClose();
            }
        }

        EventManager.Notify("gui:close_all_window");
    }
    #endregion

    #region Update
    /// <summary>
    /// One MoveNext per frame on the front coroutine only; it is dequeued when it reports
    /// completion. A later request starts only after every earlier one has finished, and one that
    /// never finishes holds up the rest.
    /// </summary>
    void Update()
    {
        if (m_createQueue.Count > 0)
        {
            IEnumerator loader = m_createQueue.Peek();
            if (!loader.MoveNext())
            {
                m_createQueue.Dequeue();
            }
        }
    }
    #endregion

    #region coordinators
    /// <summary>
    /// Treats the input as already scaled to GUI units but measured from the corner, and re-centres
    /// it. The net effect is pos minus ScreenHalfSize. With a 1024-pixel width and scale 0.9375,
    /// x=960 gives 960/0.9375=1024, minus 512 is 512, times 0.9375 is 480.
    /// </summary>
    public static UnityEngine.Vector3 DeviceToGUI(UnityEngine.Vector3 pos)
    {
        pos.x /= ScreenScale.x;
        pos.y /= ScreenScale.y;
        pos.x -= UnityEngine.Screen.width * 0.5f;
        pos.y -= UnityEngine.Screen.height * 0.5f;
        pos.x *= ScreenScale.x;
        pos.y *= ScreenScale.y;

        return pos;
    }

    /// <summary>
    /// Converts a pixel position to centre-origin GUI units; z is left unchanged. At 1024x768 with
    /// scale 0.9375, pixel (1024,768) becomes (512,384)*0.9375 = (480,360), which is
    /// ScreenHalfSize.
    /// </summary>
    public static UnityEngine.Vector3 ScreenToGUI(UnityEngine.Vector3 pos)
    {
        pos.x -= UnityEngine.Screen.width * 0.5f;
        pos.y -= UnityEngine.Screen.height * 0.5f;
        pos.x *= ScreenScale.x;
        pos.y *= ScreenScale.y;

        return pos;
    }

    /// <summary>
    /// Inverse of ScreenToGUI: (480,360) divided by 0.9375 is (512,384), plus half the screen gives
    /// pixel (1024,768).
    /// </summary>
    public static UnityEngine.Vector3 GUIToScreen(UnityEngine.Vector3 pos)
    {
        pos.x /= ScreenScale.x;
        pos.y /= ScreenScale.y;
        pos.x += UnityEngine.Screen.width * 0.5f;
        pos.y += UnityEngine.Screen.height * 0.5f;
        return pos;
    }

    /// <summary>
    /// Uses Camera.main. The z it returns is the camera depth, not a GUI depth, so callers
    /// overwrite z.
    /// </summary>
    public static UnityEngine.Vector3 WorldToGUI(UnityEngine.Vector3 pos)
    {
        pos = UnityEngine.Camera.main.WorldToScreenPoint(pos);
        pos = ScreenToGUI(pos);
        return pos;
    }

    #endregion  

    #region 3D GUI
    private UnityEngine.GameObject Get3DUIParent()
    {
        if (null == m_3duiParent)
        {
            m_3duiParent = new UnityEngine.GameObject("3DUIParent");
        }
        return m_3duiParent;
    }

    /// <summary>
    /// Builds a container under the 3D parent that can hold a copy of data.m_prefab, data.m_object
    /// itself (reparented, not copied), and a text label at m_textOffset. It is placed at the
    /// target's GUI position, moved to the GUI layer, handed to the effector, and added to the list
    /// that Update3DUI advances. Without a target the position is left as created.
    /// </summary>
    public UI3DItem Create3DUI(UI3DItemData data,
        UnityEngine.GameObject target,
        UI3DItemEffector effector)
    {
        UI3DItem item = new UI3DItem();
        item.m_data = data;

        item.m_obj = new UnityEngine.GameObject();
        item.m_obj.transform.parent = Get3DUIParent().transform;

        item.m_spawnPoint = target;
        item.m_effector = effector;

        if (null != data.m_prefab)
        {
            UnityEngine.GameObject child = Instantiate(data.m_prefab) as UnityEngine.GameObject;
            child.transform.parent = item.m_obj.transform;
            child.transform.localPosition = UnityEngine.Vector3.zero;
        }

        if (null != data.m_object)
        {
            UnityEngine.GameObject child = data.m_object;
            child.transform.parent = item.m_obj.transform;
            child.transform.localPosition = UnityEngine.Vector3.zero;
        }

        if (!string.IsNullOrEmpty(data.m_text))
        {
            UnityEngine.GameObject child = Instantiate(m_textPrefab.gameObject) as UnityEngine.GameObject;
            child.transform.parent = item.m_obj.transform;
            child.transform.localPosition = data.m_textOffset;
            child.GetComponent<MWSuperLabel>().Text = data.m_text;
        }

        // A non-positive duration becomes float.MaxValue. Subtracting frame times barely changes
        // that, so the item stays until a level load clears it.
        if (data.m_duration > 0)
        {
            item.m_timer = data.m_duration;
        }
        else
        {
            item.m_timer = float.MaxValue;
        }

        if (null != target)
        {
            UnityEngine.Vector3 pos = target.transform.position;

            // Objects already on the GUI layer are in GUI coordinates; anything else is projected
            // from world space.
            if (target.layer != MWLayers.GUI)
            {
                pos = WorldToGUI(pos);
            }
            pos.z = m_guiz_3DUI + data.m_zOffset;
            item.m_obj.transform.position = pos;
        }

        // The layer is set after all children are attached, so the recursive call reaches every
        // child.
        MWLayers.SetLayerRecursively(item.m_obj, MWLayers.GUI);

        if (null != item.m_effector)
        {
            item.m_effector.Init(item);
        }

        m_3dItems.Add(item);

        return item;
    }

    /// <summary>
    /// Removes expired items and, for the rest, follows the spawn point when m_attach is set, runs
    /// the effector, and counts the timer down. The timer is checked before it is decremented, so
    /// with a duration of 1.0 and frames of 0.5 the item is updated twice and removed on the third
    /// call.
    /// </summary>
    public void Update3DUI()
    {
        List<UI3DItem> toDestroy = new List<UI3DItem>();

        foreach (UI3DItem i in m_3dItems)
        {
            if (i.m_timer <= 0)
            {
                toDestroy.Add(i);
                continue;
            }
            if (i.m_data.m_attach)
            {
                UnityEngine.Vector3 pos = i.m_spawnPoint.transform.position;
                if (i.m_spawnPoint.layer != MWLayers.GUI)
                {
                    pos = WorldToGUI(pos);
                }
                pos.z = m_guiz_3DUI + i.m_data.m_zOffset;
                i.m_obj.transform.position = pos;
            }

            if (null != i.m_effector)
            {
                i.m_effector.Update(i);
            }

            i.m_timer -= UnityEngine.Time.deltaTime;
        }

        // Destruction happens after the loop because removing from m_3dItems inside its foreach
        // would throw.
        foreach (UI3DItem i in toDestroy)
        {
            UnityEngine.Object.Destroy(i.m_obj);
            m_3dItems.Remove(i);
        }

        return;
    }
    #endregion

    /// <summary>
    /// Returns a new label from the text prefab; null or empty init keeps the prefab's own text.
    /// </summary>
    public MWSuperLabel CreateText(string init)
    {
        MWSuperLabel label = GameObject.Instantiate(m_textPrefab) as MWSuperLabel;
        if (!string.IsNullOrEmpty(init))
        {
            label.Text = init;
        }

        return label;
    }

    #region Alert
    /// <summary>
    /// Instantiates a box at the next decreasing z from m_guiz_MsgBox. Null or empty button labels
    /// fall back to the "Ok" and "Cancel" keys. SetData takes options before the icon type.
    /// </summary>
    public MessageBoxMobile ShowMessageBox(string text,
                                   MessageBoxMobile.ButtonType bType,
                                   MessageBoxMobile.IconType iType,
                                   MessageBoxMobile.OptionType options,
                                   string okBtn,
                                   string cancelBtn)
    {
        MessageBoxMobile ret = Instantiate(m_messageBoxPrefab) as MessageBoxMobile;
        UnityEngine.Vector3 pos = ret.transform.localPosition;
        pos.z = m_guiz_MsgBox;
        m_guiz_MsgBox -= 10;
        ret.transform.localPosition = pos;

        if (string.IsNullOrEmpty(okBtn))
        {
            okBtn = "Ok";
        }

        if (string.IsNullOrEmpty(cancelBtn))
        {
            cancelBtn = "Cancel";
        }

        ret.SetData(bType, options, iType, okBtn, cancelBtn, text);

        return ret;
    }

    public MessageBoxMobile ShowMessageBox(string text, MessageBoxMobile.ButtonType bType, MessageBoxMobile.IconType iType)
    {
        return ShowMessageBox(text, bType, iType, MessageBoxMobile.OptionType.None, null, null);
    }

    public MessageBoxMobile ShowMessageBox(string text, MessageBoxMobile.ButtonType bType)
    {
        return ShowMessageBox(text, bType, MessageBoxMobile.IconType.None, MessageBoxMobile.OptionType.None, null, null);
    }

    /// <summary>
    /// Shares the m_guiz_MsgBox counter with ShowMessageBox, so version boxes and ordinary boxes
    /// keep stepping down in z together.
    /// </summary>
    public MsgBoxCheckVersion ShowMsgBoxCheckVersions(string text)
    {
        MsgBoxCheckVersion ret = Instantiate(m_msgBoxVersionPrefab) as MsgBoxCheckVersion;
        UnityEngine.Vector3 pos = ret.transform.localPosition;
        pos.z = m_guiz_MsgBox;
        m_guiz_MsgBox -= 10;
        ret.transform.localPosition = pos;
        ret.SetData(text);
        return ret;
    }

    /// <summary>
    /// Looks up paySystemId in the player's settings. A missing entry counts as 1, because
    /// TryGetValue writes 0 on failure and the value is reset afterward. A value of 0 runs callback
    /// at once with no box. Otherwise callback runs only on OK, and a checked option stores 0 and
    /// sends the settings, so later calls skip the box.
    /// </summary>
    public void ShowPayBox(string text,
                                   int paySystemId,
                                   System.Action callback)
    {
        System.Collections.Generic.Dictionary<int, int> sys = Globals.PPM.m_systems;
        int subsysid = 1;
        if (!sys.TryGetValue(paySystemId, out subsysid))
        {
            subsysid = 1;
        }

        if (subsysid == 0)
        {
            callback();
            return;
        }

        MessageBoxMobile box = ShowMessageBox(text,
                                                             MessageBoxMobile.ButtonType.OKCancel,
                                                             MessageBoxMobile.IconType.Icon1,
                                                             MessageBoxMobile.OptionType.Option1,
                                                             null,
                                                             null);
        box.m_callback = (act, option) =>
                                                        {
                                                            if (act == MessageBoxMobile.ActionType.OK)
                                                            {
                                                                callback();

                                                                if (option)
                                                                {
                                                                    sys[paySystemId] = 0;
                                                                    NetSender.Instance.SendUpdateSetting(sys);
                                                                }
                                                            }
                                                        };
    }

    #endregion

    /// <summary>
    /// Prefixes the text with colour C16 and binds the tip to bindtarget at offset. checker is
    /// passed through to Show.
    /// </summary>
    public HinttipMobile ShowHinttip(string text, GameObject bindtarget, UnityEngine.Vector3 offset, System.Func<bool> checker)
    {
        HinttipMobile ret = Instantiate(m_hinttipPrefab) as HinttipMobile;
        ret.Show(GUIColors.C16 + text, bindtarget, offset, checker);
        return ret;
    }

    /// <summary>
    /// Assigned in Awake from the "Fader" child, which starts with its renderer disabled.
    /// </summary>
    public MWSimpleSprite Fader
    {
        get;
        private set;
    }

    public SpriteText FaderText
    {
        get;
        private set;
    }

    #region Broadcast
    public void ShowBroadcast(string msg)
    {
        m_broadcast.ShowBroadcast(msg);
    }
    #endregion

    /// <summary>
    /// 进入激活码界面
    /// </summary>
    public void CreateActivationCodeWindow()
    {
        Globals.Instance.GUIManagerMobile.CloseAll();
        ActivationCodeMobileUI activationCodeWindow = Instantiate(m_activationCodePrefab) as ActivationCodeMobileUI;
    }

    /// <summary>
    /// 登陆界面消息(服务器公告)
    /// </summary>
    public GameObject CreateLoginMessage()
    {
        UI_LoginMessage loginMessage = (UI_LoginMessage)Instantiate(m_loginMessage);
        return loginMessage.gameObject;
    }

    /// <summary>
    /// 1vs1战报界面
    /// </summary>
    public MyBattleResultPrefab Create_MyBattleResultPrefab()
    {
        MyBattleResultPrefab ret = Instantiate(m_myBattleResultPrefab) as MyBattleResultPrefab;
        return ret;
    }

    /// <summary>
    /// 1vs1 初始评分显示
    /// </summary>
    /// <returns></returns>
    public BattleAgainstViewtPrefab Create_BattleAgainstViewtPrefab(int state, bool isGod)
    {
        BattleAgainstViewtPrefab ret = Instantiate(m_battleAgainstViewtPrefab) as BattleAgainstViewtPrefab;
        ret.m_InnerOrOuter = state;
        ret.m_IsGod = isGod;
        return ret;
    }

    /// <summary>
    /// Receives the loaded page, or null when its root object or component was not found.
    /// </summary>
    public delegate void CreateGUICallback<T>(T guiPage) where T : MWGUIPageMobile;
}
