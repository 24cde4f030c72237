/*
 * Keeps the client's local game flow in one component. Awake creates the BossBattle and subscribes
 * handlers to network and system events; OnDestroy detaches them all, and Update advances the boss
 * countdown. Static members hold the game state, the rest flag, the hide-others flag and social
 * data, so other code reads them without an instance. Movement and hyperlink helpers walk the main
 * actor, report walk and arrival to the server, and record pending NPC or stage targets in the
 * m_hyper fields. Logout clears the scene, then raises "system:reset", which OnSystemReset handles
 * by wiping login, rest, social, boss and hyperlink state before the login page opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

/// <summary>
/// 本地逻辑: 游戏状态, 主角移动与超链接寻路, 战斗录像, 登录/登出
/// </summary>
[AddComponentMenu("M/Local Logic")]
public class LocalLogic : MonoBehaviour
{
    public enum GameState
    {
        GAME_LOGIN,
        GAME_IN_TOWN,
        GAME_IN_STAGE,
        GAME_IN_BATTLE,
    }

    /// <summary>
    /// Stop distance passed to Actor.MoveTo when walking up to an NPC to talk.
    /// </summary>
    const float TALK_DISTANCE = 2.0f;

    public static GameState m_gameState = GameState.GAME_LOGIN;
    /// <summary>
    /// Saved by BattleStart and restored by BattleEnd, so each BattleStart must be matched by one
    /// BattleEnd.
    /// </summary>
    static GameState ms_stateBeforeBattle = GameState.GAME_LOGIN;

    public static bool m_loginEnd = false;
    public static string m_loginString = string.Empty;
    public static bool m_atArmyBattleSceneLeft = false;
    /// <summary>
    /// Set from the server's system settings in OnCharLogin.
    /// </summary>
    public static bool BloomEnabled = false;

    public static SocialInfo m_socialInfo = new SocialInfo();
    public static BossBattle m_bossBattle = null;

    /// <summary>
    /// OnRestStart and OnSystemReset write this field directly, bypassing IsRest, so no rest
    /// message goes to the server.
    /// </summary>
    static bool ms_isRest = false;
    static bool ms_hideOthers = false;

    /// <summary>
    /// Pending hyperlink targets; -1 and null mean none. The HyperLink methods set them; WasdMoveTo
    /// and OnSystemReset clear them, and TalkNpc clears m_hyperNpc on reaching that NPC.
    /// </summary>
    public int m_hyperStage = -1;
    public int m_hyperNpc = -1;
    public QuestInfo m_hyperQuestInfo = null;

    /// <summary>
    /// Marks a session that has started logging in; only then does OnDisconnect show its message.
    /// </summary>
    bool m_loginStarted = false;

    ISubscriber m_subLoginStart;
    ISubscriber m_subBuildChar;
    ISubscriber m_subCharLogin;
    ISubscriber m_subLoginEnd;
    ISubscriber m_subDisconnect;
    ISubscriber m_subServerDown;
    ISubscriber m_subSystemReset;
    ISubscriber m_subRestStart;
    ISubscriber m_subActorEnter;
    ISubscriber m_subSocialInfo;
    ISubscriber m_subDiamondInfo;
    ISubscriber m_subDiamondBoard;
    ISubscriber m_subSceneChanged;

    void Awake()
    {
        // Created before the subscriptions, and replaced on every Awake because the field is
        // static.
        m_bossBattle = new BossBattle();

        m_subLoginStart = EventManager.Subscribe("net:login_start");
        m_subLoginStart.Handler = OnLoginStart;
        m_subBuildChar = EventManager.Subscribe("net:build_char");
        m_subBuildChar.Handler = OnBuildChar;
        m_subCharLogin = EventManager.Subscribe("net:char_login");
        m_subCharLogin.Handler = OnCharLogin;
        m_subLoginEnd = EventManager.Subscribe("net:login_end");
        m_subLoginEnd.Handler = OnLoginEnd;
        m_subDisconnect = EventManager.Subscribe("net:disconnect");
        m_subDisconnect.Handler = OnDisconnect;
        m_subServerDown = EventManager.Subscribe("net:server_down");
        m_subServerDown.Handler = OnServerDown;
        m_subSystemReset = EventManager.Subscribe("system:reset");
        m_subSystemReset.Handler = OnSystemReset;
        m_subRestStart = EventManager.Subscribe("net:rest_start");
        m_subRestStart.Handler = OnRestStart;
        m_subActorEnter = EventManager.Subscribe("net:actor_enter");
        m_subActorEnter.Handler = OnActorEnter;
        m_subSocialInfo = EventManager.Subscribe("net:social_info");
        m_subSocialInfo.Handler = OnSocialInfo;
        m_subDiamondInfo = EventManager.Subscribe("net:social_diamond_info");
        m_subDiamondInfo.Handler = OnDiamondInfo;
        m_subDiamondBoard = EventManager.Subscribe("net:social_diamond_board");
        m_subDiamondBoard.Handler = OnDiamondBoard;
        m_subSceneChanged = EventManager.Subscribe("scene:changed");
        m_subSceneChanged.Handler = OnSceneChanged;
    }

    void Update()
    {
        // Drives the boss cooldown and ready wait with the frame's delta time.
        m_bossBattle.Update(Time.deltaTime);
    }

    void OnDestroy()
    {
        m_subLoginStart.Unsubscribe();
        m_subBuildChar.Unsubscribe();
        m_subCharLogin.Unsubscribe();
        m_subLoginEnd.Unsubscribe();
        m_subDisconnect.Unsubscribe();
        m_subServerDown.Unsubscribe();
        m_subSystemReset.Unsubscribe();
        m_subRestStart.Unsubscribe();
        m_subActorEnter.Unsubscribe();
        m_subSocialInfo.Unsubscribe();
        m_subDiamondInfo.Unsubscribe();
        m_subDiamondBoard.Unsubscribe();
        m_subSceneChanged.Unsubscribe();
        m_bossBattle.Unsubscribe();
    }

    // 进入副本: 播放它的开场过场动画, 看过的(cg id)不再播
    void OnSceneChanged(object[] args)
    {
        // Only stages have an entry cutscene here; towns return early.
        int sceneID = Globals.Instance.SceneManager.SceneID;
        if (!SceneManager.isStage(sceneID))
        {
            return;
        }
        int cutscene = Globals.Instance.StageTable.GetStage(sceneID).m_cutsceneEnter;
        // m_cgID holds the highest cutscene id played. With m_cgID 3, a stage cutscene 5 plays and
        // stores 5, after which a stage with cutscene 4 no longer plays; 0 or less means none.
        if (cutscene > 0 && cutscene > Globals.PPM.m_cgID)
        {
            Globals.PPM.m_cgID = cutscene;
            NetSender.Instance.SendCGID(cutscene);
            Cutscene.RunCutscene(cutscene);
        }
    }

    #region 游戏状态
    public static void SetGameState(GameState state)
    {
        // Logs every transition; OnSystemReset assigns m_gameState directly and so is not logged.
        Debug.Log("game state: " + m_gameState + " -> " + state);
        m_gameState = state;
    }

    public static bool IsInBattle()
    {
        return m_gameState == GameState.GAME_IN_BATTLE;
    }

    public static void BattleStart()
    {
        ms_stateBeforeBattle = m_gameState;
        SetGameState(GameState.GAME_IN_BATTLE);
    }

    public static void BattleEnd(bool hasReward)
    {
        // Restores the pre-battle state, then points the camera back at the main player and locks
        // it.
        SetGameState(ms_stateBeforeBattle);
        MyCameraController cameraCtrl = Globals.Instance.CameraController;
        cameraCtrl.SetTarget(Globals.ME);
        cameraCtrl.LockCamera = true;
    }
    #endregion

    #region 休息
    public static bool IsRest
    {
        get
        {
            return ms_isRest;
        }
        set
        {
            // Assigning the current value does nothing, so rest messages go to the server only on
            // a real change.
            if (ms_isRest == value)
            {
                return;
            }
            ms_isRest = value;
            if (value)
            {
                Globals.ME.Rest();
                NetSender.Instance.SendStartRest();
            }
            else
            {
                Globals.ME.StopRest();
                NetSender.Instance.SendStopRest();
                // Only stopping raises a local event; starting does not.
                EventManager.Notify("local:rest_stop");
            }
        }
    }

    void OnRestStart(object[] args)
    {
        // Rest started by the server: the actor rests, and the field is set directly so the start
        // is not echoed back.
        ms_isRest = true;
        Globals.ME.Rest();
    }
    #endregion

    #region 主角移动
    public void SetMainPlayer(Actor actor)
    {
        Globals.Instance.PlayerManager.SetMainPlayer(actor);
        Globals.Instance.CameraController.SetTarget(actor);
    }

    public void MoveTo(Vector3 pos)
    {
        MoveTo(pos, null);
    }

    public void WasdMoveTo(Vector3 pos)
    {
        // Manual movement cancels any pending hyperlink target.
        m_hyperNpc = -1;
        m_hyperStage = -1;
        MoveTo(pos, null);
    }

    public void ClickTalkNpc(Actor npc)
    {
        TalkNpc(npc, "click");
    }

    void MoveTo(Vector3 pos, Action onReach)
    {
        // Movement is ignored while a battle record plays.
        if (BattleRecord.m_isPlaying)
        {
            return;
        }
        // Walking ends rest first, which sends the stop-rest message.
        IsRest = false;

        Actor me = Globals.ME;
        // The walk is sent at once with the destination. On arrival, or on failure, since success
        // is not checked, the actual position is reported and onReach runs.
        me.MoveTo(pos, delegate(bool success)
        {
            NetSender.Instance.SendReachDest(me.transform.position);
            if (onReach != null)
            {
                onReach();
            }
        });
        NetSender.Instance.SendWalk(pos);
    }

    void TalkNpc(Actor npc, string src)
    {
        if (BattleRecord.m_isPlaying)
        {
            return;
        }
        IsRest = false;

        Actor me = Globals.ME;
        // Stops TALK_DISTANCE from the NPC, then raises the talk event with src ("click" or
        // "hyperlink") so the UI knows how the talk started.
        me.MoveTo(npc, TALK_DISTANCE, delegate(bool success)
        {
            NetSender.Instance.SendReachDest(me.transform.position);
            // Clears the pending NPC target only if it is this NPC.
            if (m_hyperNpc == npc.m_Property.iId)
            {
                m_hyperNpc = -1;
            }
            EventManager.Notify("gui:npc_talk", new object[] { npc, src });
        });
        NetSender.Instance.SendWalk(npc.transform.position);
    }
    #endregion

    #region 超链接
    // 寻路到NPC, 不在本城镇时打开世界地图; 进入城镇后 SceneManager 会继续寻路
    public void HyperLinkNpc(int npcID)
    {
        // Starting an NPC target cancels any stage target.
        m_hyperNpc = npcID;
        m_hyperStage = -1;
        m_hyperQuestInfo = null;

        NPCTalkData talkData = Globals.Instance.NPCTalkTable.GetNPCTalkData(npcID);
        // The target stays in m_hyperNpc while the world map opens for travel to another town.
        if (talkData.m_townId != Globals.Instance.SceneManager.SceneID)
        {
            Globals.Instance.GUIManagerMobile.Create_WorldMap();
            return;
        }

        Actor npc = Globals.Instance.PlayerManager.FindPlayer(npcID);
        // If the NPC is not found in this town, only the target is recorded.
        if (npc != null)
        {
            TalkNpc(npc, "hyperlink");
        }
    }

    public void HyperLinkNpc(int sceneID, NPCFuncType funcType)
    {
        int npcID = Globals.Instance.NPCTalkTable.GetNPCIDByTown(sceneID, funcType);
        // An id of 0 or less means the town has no NPC with that function, and nothing happens.
        if (npcID > 0)
        {
            HyperLinkNpc(npcID);
        }
    }

    // 寻路到副本入口, 不在关卡所属城镇时打开世界地图
    public void HyperLinkStage(int stageID, QuestInfo questInfo)
    {
        m_hyperStage = stageID;
        m_hyperQuestInfo = questInfo;
        m_hyperNpc = -1;

        int sceneID = Globals.Instance.SceneManager.SceneID;
        StageData stage = Globals.Instance.StageTable.GetStage(stageID);
        if (stage.m_linkTown != sceneID)
        {
            Globals.Instance.GUIManagerMobile.Create_WorldMap();
            return;
        }

        // Uses the first portal Unity finds; with none, the window opens at once, otherwise after
        // walking to it.
        InstanceWindowPortal portal = FindObjectOfType(typeof(InstanceWindowPortal)) as InstanceWindowPortal;
        if (portal == null)
        {
            // The window receives the current scene id, which is the stage's town because of the
            // check above.
            EventManager.Notify("gui:instanceWindow", new object[] { sceneID });
            return;
        }
        MoveTo(portal.transform.position, delegate()
        {
            EventManager.Notify("gui:instanceWindow", new object[] { sceneID });
        });
    }
    #endregion

    #region 战斗录像
    public static void StartBattleRecord(ixtador.BattleRecord record)
    {
        StartBattleRecord(record, null);
    }

    public static void StartBattleRecord(ixtador.BattleRecord record, object data)
    {
        BattleRecord player = CreateRecordPlayer();
        // Boss records get the current merged boss info, which may be null.
        if (record.battleType == ixtador.BattleRecord.BattleType.BOSS)
        {
            player.m_bossInfo = m_bossBattle.m_bossInfo;
        }
        player.StartBattle(record, data);
    }

    public static void StartBattleRecordFromWeb(string name, string server, string port)
    {
        // Only one web record may download or play at a time.
        if (BattleRecord.m_isPlaying || BattleRecord.m_isDownloadingWebRec)
        {
            return;
        }
        CreateRecordPlayer().PlayRecordFromWeb(name, server, port);
    }

    // 神之战录像: 放在登录时下发的录像服务器上
    public static void PlayGodBattleRecord(int leftUid, int rightUid, int state, int round)
    {
        PlayerPropertyMain ppm = Globals.PPM;
        // The file name joins the four values, e.g. 11, 22, 1, 3 gives "god_11_22_1_3"; the server
        // and port come from the login data.
        string name = string.Format("god_{0}_{1}_{2}_{3}", leftUid, rightUid, state, round);
        StartBattleRecordFromWeb(name, ppm.m_godServer, ppm.m_godPort);
    }

    static BattleRecord CreateRecordPlayer()
    {
        // Each playback gets a fresh GameObject carrying the player component.
        GameObject go = new GameObject("BattleRecord");
        return go.AddComponent<BattleRecord>();
    }

    // 隐藏主角以外的角色(录像播放时)
    public static void HideAllActors(bool hide)
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        foreach (Actor a in playerMgr.GetActorsByType(PlayerManager.PlayerType.ClientPlayer))
        {
            // Un-hiding leaves other players hidden while HideOthers is on.
            a.Visible = !hide && !ms_hideOthers;
        }
        foreach (Actor a in playerMgr.GetActorsByType(PlayerManager.PlayerType.NPC))
        {
            a.Visible = !hide;
        }
        foreach (Actor a in playerMgr.GetActorsByType(PlayerManager.PlayerType.Monster))
        {
            a.Visible = !hide;
        }
        Actor myPet = Globals.ME.Pet;
        foreach (Actor a in playerMgr.GetActorsByType(PlayerManager.PlayerType.PET))
        {
            // The main player's pet always comes back; other pets stay hidden while HideOthers is
            // on.
            a.Visible = !hide && (a == myPet || !ms_hideOthers);
        }
    }
    #endregion

    #region 隐藏其他玩家
    public static bool HideOthers
    {
        get
        {
            return ms_hideOthers;
        }
        // Reapplied on every assignment, even when unchanged, to each ClientPlayer and its pet.
        set
        {
            ms_hideOthers = value;
            foreach (Actor a in Globals.Instance.PlayerManager.GetActorsByType(PlayerManager.PlayerType.ClientPlayer))
            {
                SetOtherVisible(a, !value);
            }
        }
    }

    static void SetOtherVisible(Actor a, bool visible)
    {
        a.Visible = visible;
        if (a.Pet != null)
        {
            a.Pet.Visible = visible;
        }
    }

    void OnActorEnter(object[] args)
    {
        Actor a = (Actor)args[0];
        // Newcomers are hidden as they enter while the flag is on; the main player never is.
        if (ms_hideOthers && !a.IsMainPlayer)
        {
            SetOtherVisible(a, false);
        }
    }
    #endregion

    #region 社交
    void OnSocialInfo(object[] args)
    {
        S2C_SocialInfo info = (S2C_SocialInfo)args[0];
        // Lists are emptied and refilled in place, so code holding these list objects sees the new
        // contents.
        m_socialInfo.m_followList.Clear();
        m_socialInfo.m_followList.AddRange(info.follow);
        m_socialInfo.m_listenerList.Clear();
        m_socialInfo.m_listenerList.AddRange(info.followed);
        m_socialInfo.m_recentList.Clear();
        m_socialInfo.m_recentList.AddRange(info.recent);
        m_socialInfo.m_blockList.Clear();
        m_socialInfo.m_blockList.AddRange(info.blacklist);
    }

    void OnDiamondInfo(object[] args)
    {
        S2C_DiamondInfo info = (S2C_DiamondInfo)args[0];
        // Diamond info is kept only when it is about the main player's own id.
        if (info.targetUid == Globals.ME.m_Property.iId)
        {
            m_socialInfo.m_diamondInfo = info;
        }
    }

    void OnDiamondBoard(object[] args)
    {
        m_socialInfo.m_diamondBoard = (S2C_DiamondBoard)args[0];
    }
    #endregion

    #region 登录
    void OnLoginStart(object[] args)
    {
        m_loginStarted = true;
    }

    // 新账号: 创建角色
    void OnBuildChar(object[] args)
    {
        Globals.Instance.GUIManagerMobile.Create_BuildChar();
    }

    // 角色数据已到: 应用服务器保存的系统设置
    void OnCharLogin(object[] args)
    {
        Dictionary<int, int> systems = Globals.PPM.m_systems;
        SoundManager sound = Globals.Instance.SoundManager;
        int value;
        // Volumes are stored as percentages, e.g. 80 becomes 0.8; a missing key leaves the volume
        // unchanged.
        if (systems.TryGetValue(SD.SYS_BGM, out value))
        {
            sound.BGMVolume = value / 100.0f;
        }
        if (systems.TryGetValue(SD.SYS_SE, out value))
        {
            sound.SEVolume = value / 100.0f;
        }
        // Unlike the volumes, a missing key turns these off: hiding needs value 1 and bloom needs
        // value 2.
        HideOthers = systems.TryGetValue(SD.SYS_HIDE_ACTOR, out value) && value == 1;
        BloomEnabled = systems.TryGetValue((int)SystemSettings.SYSTEM_KEY.SYSTEM_BLOOM_OPTION, out value) && value == 2;
    }

    void OnLoginEnd(object[] args)
    {
        m_loginEnd = true;
        // The main UI may not exist yet at this point.
        if (Globals.Instance.GUIManagerMobile.MainUI != null)
        {
            Globals.Instance.GUIManagerMobile.MainUI.gameObject.active = true;
        }
    }

    // 登录界面上的连接失败由登录流程处理; 进入登录后断线则回到登录界面
    void OnDisconnect(object[] args)
    {
        // The loading screen is hidden on every disconnect, before the login check.
        LoadingUIMobile.Instance.Visible = false;
        LoadingUIMobile.Instance.BgVisible = false;
        if (!m_loginStarted)
        {
            return;
        }
        // Clearing the flag lets only the first disconnect of a session show the message; OK then
        // logs out.
        m_loginStarted = false;

        MessageBoxMobile box = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "与服务器的连接已断开,请重新登录", MessageBoxMobile.ButtonType.OK);
        box.m_callback = delegate(MessageBoxMobile.ActionType action, bool option)
        {
            Logout();
        };
    }

    void OnServerDown(object[] args)
    {
        // args[0] decides whether pressing OK quits the game or only closes the box.
        bool quit = (bool)args[0];
        LoadingUIMobile.Instance.Visible = false;
        LoadingUIMobile.Instance.BgVisible = false;

        MessageBoxMobile box = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "服务器维护中,请稍后再试", MessageBoxMobile.ButtonType.OK);
        box.m_callback = delegate(MessageBoxMobile.ActionType action, bool option)
        {
            if (quit)
            {
                QuitGame();
            }
        };
    }

    void OnSystemReset(object[] args)
    {
        m_gameState = GameState.GAME_LOGIN;
        m_loginEnd = false;
        m_loginStarted = false;
        ms_isRest = false;
        // A new SocialInfo replaces the old one, so references to the old object keep stale lists.
        // HideOthers and BloomEnabled are not reset here.
        m_socialInfo = new SocialInfo();
        m_bossBattle.m_bossInfo = null;
        m_hyperStage = -1;
        m_hyperNpc = -1;
        m_hyperQuestInfo = null;
    }

    public static bool IsGuest
    {
        get
        {
            // True only when the stored "useDevice" flag is 1; a missing key reads as 0.
            return PlayerPrefs.GetInt("useDevice", 0) == 1;
        }
    }

    // 游客注册帐号
    public static void DoRegist()
    {
        // Clears the queue flag before opening the account page.
        UI_RoleAccount.s_bInQueue = false;
        Globals.Instance.GUIManagerMobile.Create_RoleAccount();
    }

    // 断开连接, 离开城镇(城镇里的角色和主界面), 重置, 回到登录界面
    public static void Logout()
    {
        // Order matters: actors and the main UI go first, the reset event then clears state, and
        // the login page opens last with an empty callback.
        Globals.Instance.PlayerManager.ChangeSceneClear();
        if (Globals.Instance.GUIManagerMobile.MainUI != null)
        {
            Globals.Instance.GUIManagerMobile.MainUI.gameObject.active = false;
        }
        EventManager.Notify("system:reset");
        Globals.Instance.GUIManagerMobile.CreateGUIPage<LoginGUIMobile>("UI_Login", false, delegate(LoginGUIMobile gui)
        {
        });
    }

    public static void QuitGame()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }

    public static void RunUpdateVersion()
    {
        Application.OpenURL(GameDefine.GetVersionUrl());
    }
    #endregion

    public static DateTime ConvertFromUnixTimestamp(double timestamp)
    {
        // Converts seconds since the Unix epoch in UTC, fractions allowed, e.g. 86400 gives one
        // day after the epoch.
        DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return origin.AddSeconds(timestamp);
    }

    public static void TDGACustomEvent(string id, string name)
    {
        // Sends a custom analytics event named name, with id as its only parameter.
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("id", id);
        TalkingDataGAPlugin.OnEvent(name, parameters);
    }
}
