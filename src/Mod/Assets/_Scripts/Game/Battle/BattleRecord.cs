/*
 * Replays recorded battles on the client. A record comes either from a caller through StartBattle
 * or from a web download in PlayRecordFromWeb, where the file name's prefix picks the type to
 * deserialize. DoStartBattle runs three steps for the record's battle type. First a pre-battle
 * coroutine loads the scene, hides the regular actors and creates and places the record's actors
 * in numbered slots. Then Run hands those actors, the slot map and a target order to a new
 * BattleSystem. Last, a post-battle coroutine waits for "battle:end", shows any result UI, returns
 * to town and destroys the actors it created. The steps share state through the instance fields
 * m_rec, tempActor, batActors, m_playerBackPos and m_subActorEnter and through the static flags
 * m_isPlaying and m_isDownloadingWebRec.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System;

using ixtador;
using System.IO;

public class BattleRecord : MonoBehaviour
{
    /// <summary>
    /// Set true by StartBattle before its coroutine begins and cleared as the last step of
    /// DoStartBattle. The team-record loop polls it to know when each record has finished, and a
    /// web download that completes while it is set is dropped.
    /// </summary>
    public static bool m_isPlaying = false;
    /// <summary>
    /// True from PlayRecordFromWeb until the download fails, completes, or its data fails to parse.
    /// </summary>
    public static bool m_isDownloadingWebRec = false;
    /// <summary>
    /// PostBattleNormal appends each record's non-null battleReward here; nothing in this class
    /// clears the list, so rewards build up across battles.
    /// </summary>
    public static List<BattleReward> m_battleRewards = new List<BattleReward>();
    public static int m_targetRank;
    /// <summary>
    /// Read by PostBattleDance for the win flag and passed to the result UI, so it must be set
    /// before a non-web DANCE record reaches its post phase.
    /// </summary>
    public static S2C_DanceBattleReward m_danceReward;
    /// <summary>
    /// Set by Run to the actor the camera follows; the PVP and dual post phases decide the win from
    /// whether this actor is dead.
    /// </summary>
    public static Actor m_mainPlayer;

    /// <summary>
    /// Actors (and their pets) allocated by the pre-battle coroutines; the post-battle coroutines
    /// destroy their GameObjects. The main player is never added here, except where the Tower and
    /// TeamPVE post phases guard against it.
    /// </summary>
    List<Actor> tempActor = new List<Actor>();

    /// <summary>
    /// Actors handed to Run. When this list is empty, Run gets null and looks every actor up
    /// through PlayerManager instead. Pre-battle coroutines also search it to resolve negative
    /// record ids.
    /// </summary>
    List<Actor> batActors = new List<Actor>();

    //全局对象, 不是这个对象消失战斗就终止
    public static BattleRecord m_instance = null;
    /// <summary>
    /// Set by PlayRecordFromWeb; when true, the PVP, dual and dance post phases skip the result UI
    /// and the wait for its callback.
    /// </summary>
    bool m_isWebRec;

    /// <summary>
    /// Registers the instance and keeps its GameObject alive across the scene changes that the pre-
    /// and post-battle coroutines start; without this, the running coroutines would stop on the
    /// first scene load.
    /// </summary>
    void Awake()
    {
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayRecordFromWeb(string name, string server, string port)
    {
        m_isDownloadingWebRec = true;
        m_isWebRec = true;
        string url = string.Empty;
        if (String.IsNullOrEmpty(server))
        {
            url = string.Format("http://{0}:{1}/{2}", GameDefine.GetServer(), GameDefine.GetPort() + 1000, name);
        }
        else
        {
            url = string.Format("http://{0}:{1}/{2}", server, port, name);
        }
        StartCoroutine(DoPlayRecordFromWeb(name, url));
    }

    /// <summary>
    /// Polls the WWW request once per frame until it is done, then deserializes and plays it. All
    /// three record kinds clear m_isDownloadingWebRec on every exit path.
    /// </summary>
    IEnumerator DoPlayRecordFromWeb(string name, string url)
    {
        Debug.Log("get rec from url: " + url);
        var www = new WWW(url);
        while (!www.isDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("download error: " + www.error);
            m_isDownloadingWebRec = false;
            yield break;
        }
        // A battle already playing wins: the downloaded data is discarded instead of starting a
        // second replay over it.
        if (m_isPlaying)
        {
            m_isDownloadingWebRec = false;
            yield break;
        }
        else
        {
            m_isDownloadingWebRec = false;
        }
        //开始播放
        var ser = Packet.m_serializer;
        if (name.StartsWith("army"))
        {
            S2C_TeamPVPBattleRecords rec = null;
            try
            {
                rec = ser.Deserialize(new System.IO.MemoryStream(www.bytes), null, typeof(S2C_TeamPVPBattleRecords)) as S2C_TeamPVPBattleRecords;
            }
            catch (Exception ex)
            {
                rec = null;
                Debug.LogError(ex.ToString());
            }
            // Null here covers both a thrown deserialization error and data that deserialized to
            // another type, because of the "as" cast.
            if (rec == null)
            {
                Debug.LogError("rec data error: " + name);
                m_isDownloadingWebRec = false;
                yield break;
            }
            // The record scene is loaded once for the whole list; each record then plays in it
            // without its own scene change. TEAM_PVP setup does not load a scene, so this only
            // works for that type.
            Globals.Instance.SceneManager.ChangeBattleRecordScene(0);
            bool loaded = false;
            // The subscription stays open until the later return to town, so the same flag can be
            // reset and reused to detect that second scene load.
            ISubscriber sub = EventManager.Subscribe("scene:loaded");
            sub.Handler = delegate(object[] args)
            {
                loaded = true;

            };
            while (!loaded)
            {
                yield return null;
            }
            // Waits one more frame after the load event before reading the main player's position.
            yield return null;
            //不能隐藏主角
            Vector3 myPos = Globals.ME.transform.position;
            // Keeps DoStartBattle from destroying this object after each record, so the loop can
            // continue; this coroutine destroys the object itself after all records have played.
            m_dontDestroy = true;
            foreach (var r in rec.records)
            {
                // Both lists are emptied per record so Run and the post phase only see the current
                // record's actors; the previous record's tempActor entries were already destroyed
                // by its post phase.
                tempActor.Clear();
                batActors.Clear();
                // Data is null, so this path relies on the record's type ignoring the data
                // argument, as TEAM_PVP does.
                StartBattle(r, null);
                // DoStartBattle clears m_isPlaying only after the post phase has finished, so the
                // next record starts on a clean scene.
                while (m_isPlaying)
                {
                    yield return null;
                }
                // Undoes the hiding done by the pre-battle phase before the next record hides the
                // actors again.
                HideAllActors(false);
            }
            // Resets the shared flag so the still-open "scene:loaded" subscription signals the
            // town load.
            loaded = false;
            Globals.Instance.SceneManager.ChangeBackToTown();
            while (!loaded)
            {
                yield return null;
            }
            sub.Unsubscribe();
            yield return null; ;
            // Restores visibility once more after the town scene has loaded, then puts the main
            // player and pet back where they stood before the replay.
            HideAllActors(false);
            Globals.ME.ForceMoveTo(myPos);
            if (Globals.ME.Pet != null)
            {
                Globals.ME.Pet.ForceMoveTo(myPos);
            }
            // Every client player, NPC, monster and pet keeps its x and z and is force-moved with
            // its height set to 100, the same height PreBattleBoss uses when placing actors.
            PlayerManager playerMgr = Globals.Instance.PlayerManager;
            Actor[] mActors;
            mActors = playerMgr.GetActorsByType(PlayerManager.PlayerType.ClientPlayer);
            foreach (Actor a in mActors)
            {
                Vector3 pos = a.transform.position;
                pos.y = 100;
                a.ForceMoveTo(pos);
            }
            mActors = playerMgr.GetActorsByType(PlayerManager.PlayerType.NPC);
            foreach (Actor a in mActors)
            {
                Vector3 pos = a.transform.position;
                pos.y = 100;
                a.ForceMoveTo(pos);
            }
            mActors = playerMgr.GetActorsByType(PlayerManager.PlayerType.Monster);
            foreach (Actor a in mActors)
            {
                Vector3 pos = a.transform.position;
                pos.y = 100;
                a.ForceMoveTo(pos);
            }
            mActors = playerMgr.GetActorsByType(PlayerManager.PlayerType.PET);
            foreach (Actor a in mActors)
            {
                Vector3 pos = a.transform.position;
                pos.y = 100;
                a.ForceMoveTo(pos);
            }
            // Destroyed here rather than in DoStartBattle, because m_dontDestroy stays true for
            // the rest of this object's life.
            Destroy(gameObject);
        }
        else if (name.StartsWith("god"))
        {
            ixtador.BattleRecord rec = null;
            try
            {
                // The wrapper's record is unwrapped and its type forced to PVP, so DoStartBattle
                // runs the PVP phases with null data; m_isWebRec then keeps the PVP result UI from
                // showing.
                var data = ser.Deserialize(new System.IO.MemoryStream(www.bytes), null, typeof(S2C_GodBattleRecord)) as S2C_GodBattleRecord;
                rec = data.record;
                rec.battleType = ixtador.BattleRecord.BattleType.PVP;
            }
            catch (Exception ex)
            {
                rec = null;
                Debug.LogError(ex.ToString());
            }
            if (rec == null)
            {
                Debug.LogError("rec data error: " + name);
                m_isDownloadingWebRec = false;
                yield break;
            }
            StartBattle(rec, null);
        }
        else
        {
            ixtador.BattleRecord rec = null;
            try
            {
                rec = ser.Deserialize(new System.IO.MemoryStream(www.bytes), null, typeof(ixtador.BattleRecord)) as ixtador.BattleRecord;
            }
            catch (Exception ex)
            {
                rec = null;
                Debug.LogError(ex.ToString());
            }
            if (rec == null)
            {
                Debug.LogError("rec data error: " + name);
                m_isDownloadingWebRec = false;
                yield break;
            }
            StartBattle(rec, null);
        }
        yield break;
    }

    /// <summary>
    /// The flag is set right away, so anything polling m_isPlaying sees it before the coroutine's
    /// first frame. DoStartBattle casts data by type: S2C_PvpBattleRecord for PVP,
    /// TowerBattleRecData for TOWER, TeamPVEData for TEAM_PVE and S2C_DualBattleRecord for DUAL;
    /// the other types ignore it.
    /// </summary>
    public void StartBattle(ixtador.BattleRecord br, object data)
    {
        m_isPlaying = true;
        StartCoroutine(DoStartBattle(br, data));
    }

    void HideAllActors(bool hide)
    {
        LocalLogic.HideAllActors(hide);
    }

    /// <summary>
    /// Allocates a monster under the record id uid and marks it as a boss. Its health comes from
    /// m_bossInfo, which must be set before a BOSS record plays, and its model comes from the
    /// monster table entry for bossid.
    /// </summary>
    Actor CreateBoss(int bossid, int uid)
    {
        var monster = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.Monster, uid);
        monster.m_battleMode = true;
        var pro = monster.m_Property;
        pro.iId = uid;
        pro.m_isBoss = true;
        pro.maxHealth = m_bossInfo.m_maxHp;
        pro.m_battlePro.health = m_bossInfo.m_hp;
        pro.m_name = " ";//取默认名字
        pro.m_jobID = bossid;
        MonsterData monsters = Globals.Instance.MonsterTable.GetMonster(bossid);
        string modelName = monsters.m_modelName;
        monster.AttachModel(modelName);

        return monster;
    }

    /// <summary>
    /// NORMAL records do no scene setup and add nothing to batActors, so on a fresh instance Run
    /// receives null and finds the actors through PlayerManager.
    /// </summary>
    IEnumerator PreBattleNormal()
    {
        yield return null;
    }

    /// <summary>
    /// Public and filled from outside; PreBattleBoss uses its scene id and CreateBoss uses its
    /// health values.
    /// </summary>
    public BossInfo m_bossInfo;
    /// <summary>
    /// Every pre-battle phase except NORMAL stores its "net:actor_enter" subscription here, and
    /// DoStartBattle unsubscribes it after the post phase. A second assignment before then would
    /// replace the stored reference.
    /// </summary>
    ISubscriber m_subActorEnter;
    /// <summary>
    /// Finds the boss data by the boss's scene id and loads that entry's battle scene. It waits for
    /// the "scene:loaded" event, where the other types poll the game state, then places the
    /// record's actors.
    /// </summary>
    IEnumerator PreBattleBoss()
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        ixtador.BattleRecord br = m_rec;

        m_subActorEnter = EventManager.Subscribe("net:actor_enter");
        // Actors arriving over the network while the replay runs would otherwise appear among the
        // battle actors, so each one and its pet are hidden as it enters.
        m_subActorEnter.Handler = delegate(object[] objs)
        {
            Actor a = (Actor)objs[0];
            a.Visible = false;
            if (a.Pet != null)
            {
                a.Pet.Visible = false;
            }
        };

        BossData bossData = Globals.Instance.BossTable.GetBossBySceneID(m_bossInfo.m_sceneId);
        Globals.Instance.SceneManager.ChangeBattleRecordScene(bossData.m_battleSceneId);
        var subSceneLoaded = EventManager.Subscribe("scene:loaded");
        bool sceneLoadOk = false;
        subSceneLoaded.Handler = delegate(object[] objs)
        {
            // The handler unsubscribes itself on the first load, so later scene loads do not touch
            // this local flag.
            subSceneLoaded.Unsubscribe();
            sceneLoadOk = true;
        };
        while (!sceneLoadOk)
        {
            yield return null;
        }

        HideAllActors(true);

        // Slot positions come from battle trigger 1; m_currentBattleId is set to 1 at the end so
        // that Run fetches the same trigger.
        BattleTrigger bt = Globals.Instance.SceneManager.GetBattleTrigger(1);

        // The main player and pet go in first, so a negative record id matching one of them
        // resolves through FindPlayer. A negative id can only resolve to an actor that an earlier
        // entry already added to batActors.
        batActors.Add(me);
        if (me.Pet)
        {
            batActors.Add(me.Pet);
            me.Pet.Visible = true;
        }

        foreach (BattleActor act in br.actors)
        {
            // When the record's actor is the main player, the existing player is placed instead of
            // a copy, and it is kept out of tempActor so the post phase does not destroy it.
            bool isMainPlayer = (me.m_Property.iId == act.id);
            Actor a = null;
            if (!isMainPlayer)
            {
                if (act.id < 0)
                {
                    a = FindPlayer(batActors.ToArray(), act.id);
                }
                else
                {
                    // Whether an actor is the boss is decided from the record's monster job id,
                    // but the model is taken from bossData.m_bossId, not from that job id.
                    if (Actor.IsBossID(act.monsterJobID))
                    {
                        a = CreateBoss(bossData.m_bossId, act.id);
                    }
                    else
                    {
                        a = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.ClientPlayer, act.id);
                        a.m_battleMode = true;
                        NetReceiver.Instance.ParseScenePlayerInfo(a, act.playerInfo);
                    }
                    // tempActor marks the actor for destruction after the battle; batActors makes
                    // it visible to Run and to later negative-id lookups.
                    tempActor.Add(a);
                    if (a.Pet != null)
                    {
                        tempActor.Add(a.Pet);
                    }

                    batActors.Add(a);
                    if (a.Pet != null)
                    {
                        batActors.Add(a.Pet);
                    }
                }
            }
            else
            {
                a = playerMgr.GetMainPlayer();
            }


            // The record's position and side map to a slot index from 0 to 11; the actor is placed
            // at that slot's position and rotation, with its height set to 100.
            int slot = GetBattleSlot((BattlePos)act.pos, act.side);
            Vector3 pos;
            Quaternion rot;
            bt.GetSlot(slot, out pos, out rot);
            pos.y = 100;
            a.ForceMoveTo(pos);
            a.transform.rotation = rot;
            a.m_battleMode = true;
        }
        BattleTrigger.m_currentBattleId = 1;
    }

    /// <summary>
    /// Keeps the server's PVP record for the result UI. It then loads the record scene, waits until
    /// the game state reports in-stage, parks the main player at the scene's start position hidden,
    /// and places the record's actors.
    /// </summary>
    IEnumerator PreBattlePVP(S2C_PvpBattleRecord rec)
    {

        
        m_pvpRec = rec;
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        ixtador.BattleRecord br = m_rec;

        m_subActorEnter = EventManager.Subscribe("net:actor_enter");
        m_subActorEnter.Handler = delegate(object[] objs)
        {
            Actor a = (Actor)objs[0];
            a.Visible = false;
            if (a.Pet != null)
            {
                a.Pet.Visible = false;
            }
        };

        Globals.Instance.SceneManager.ChangeBattleRecordScene(26041);
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_STAGE)
        {
            yield return null;
        }
        // The main player is moved and hidden rather than placed in a slot; only actors built from
        // the record take part.
        me.ForceMoveTo(Globals.Instance.SceneManager.GetStartPos(me));
        HideAllActors(true);
        me.Visible = false;

        BattleTrigger bt = Globals.Instance.SceneManager.GetBattleTrigger(1);
        foreach (BattleActor act in br.actors)
        {
            Actor a = null;
            
            
            if (act.id < 0)
            {
                a = FindPlayer(batActors.ToArray(), act.id);
            }
            else
            {
                a = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.ClientPlayer, act.id);
                a.m_battleMode = true;
                NetReceiver.Instance.ParseScenePlayerInfo(a, act.playerInfo);
                tempActor.Add(a);
                if (a.Pet != null)
                {
                    tempActor.Add(a.Pet);
                }

                batActors.Add(a);
                if (a.Pet != null)
                {
                    batActors.Add(a.Pet);
                }
            }

            // Every actor here with an id of zero or above is a freshly allocated client player
            // filled from its playerInfo; no record actor reuses the main player.
            int slot = GetBattleSlot((BattlePos)act.pos, act.side);
            Vector3 pos;
            Quaternion rot;
            bt.GetSlot(slot, out pos, out rot);
            //NOTE 因为现在还在场景战斗trigger里面，使用局部坐标, 暂时+10测试
            if (slot > 5)
                pos.x -= 10;
            else
                pos.x += 10;
            // After the x shift the height is fixed at 10. For example, left TopFront maps to slot
            // 3 and moves to x + 10, while right TopFront maps to slot 8 and moves to x − 10.
            pos.y = 10;
            a.ForceMoveTo(pos);
            a.transform.rotation = rot;
            a.m_battleMode = true;

        }
        BattleTrigger.m_currentBattleId = 1;
    }
    /// <summary>
    /// Same setup as PVP, except that the dual record is kept for PostBattleDual's result UI.
    /// </summary>
    IEnumerator PreBattleDual(S2C_DualBattleRecord rec)
    {
        m_dualRec = rec;
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        ixtador.BattleRecord br = m_rec;

        m_subActorEnter = EventManager.Subscribe("net:actor_enter");
        m_subActorEnter.Handler = delegate(object[] objs)
        {
            Actor a = (Actor)objs[0];
            a.Visible = false;
            if (a.Pet != null)
            {
                a.Pet.Visible = false;
            }
        };

        Globals.Instance.SceneManager.ChangeBattleRecordScene(26041);
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_STAGE)
        {
            yield return null;
        }
        me.ForceMoveTo(Globals.Instance.SceneManager.GetStartPos(me));
        HideAllActors(true);
        me.Visible = false;

        BattleTrigger bt = Globals.Instance.SceneManager.GetBattleTrigger(1);
        foreach (BattleActor act in br.actors)
        {
            Actor a = null;
            
            
            if (act.id < 0)
            {
                a = FindPlayer(batActors.ToArray(), act.id);
            }
            else
            {
                a = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.ClientPlayer, act.id);
                a.m_battleMode = true;
                NetReceiver.Instance.ParseScenePlayerInfo(a, act.playerInfo);
                tempActor.Add(a);
                if (a.Pet != null)
                {
                    tempActor.Add(a.Pet);
                }

                batActors.Add(a);
                if (a.Pet != null)
                {
                    batActors.Add(a.Pet);
                }
            }

            int slot = GetBattleSlot((BattlePos)act.pos, act.side);
            Vector3 pos;
            Quaternion rot;
            bt.GetSlot(slot, out pos, out rot);
            //NOTE 因为现在还在场景战斗trigger里面，使用局部坐标, 暂时+10测试
            if (slot > 5)
                pos.x -= 10;
            else
                pos.x += 10;
            pos.y = 10;
            a.ForceMoveTo(pos);
            a.transform.rotation = rot;
            a.m_battleMode = true;

        }
        BattleTrigger.m_currentBattleId = 1;
    }

    /// <summary>
    /// Loads no scene and never yields before finishing, so DoStartBattle's first MoveNext runs the
    /// whole setup and Run starts in whatever scene is loaded. The web team path relies on this to
    /// play several records in one scene.
    /// </summary>
    IEnumerator PreBattleTeamPVP()
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        ixtador.BattleRecord br = m_rec;

        m_subActorEnter = EventManager.Subscribe("net:actor_enter");
        // Unlike most phases, only the entering actor is hidden here, not its pet.
        m_subActorEnter.Handler = delegate(object[] objs)
        {
            Actor a = (Actor)objs[0];
            a.Visible = false;
        };

        SceneManager sm = Globals.Instance.SceneManager;

        BattleTrigger bt = sm.GetBattleTrigger(1);
        HideAllActors(true);
        me.Visible = false;
        foreach (BattleActor act in br.actors)
        {
            Actor a = null;
            
            
            if (act.id < 0)
            {
                a = FindPlayer(batActors.ToArray(), act.id);
            }
            else
            {
                a = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.ClientPlayer, act.id);
                a.m_battleMode = true;
                NetReceiver.Instance.ParseScenePlayerInfo(a, act.playerInfo);
                tempActor.Add(a);
                if (a.Pet != null)
                {
                    tempActor.Add(a.Pet);
                }

                batActors.Add(a);
                if (a.Pet != null)
                {
                    batActors.Add(a.Pet);
                }
            }

            int slot = GetBattleSlot((BattlePos)act.pos, act.side);
            Vector3 pos;
            Quaternion rot;
            bt.GetSlot(slot, out pos, out rot);
            // Unlike PVP and dual, the height is set before the x shift; both orders give the same
            // result because they touch different axes.
            pos.y = 10;
            //NOTE 因为现在还在场景战斗trigger里面，使用局部坐标, 暂时+10测试
            if (slot > 5)
                pos.x -= 10;
            else
                pos.x += 10;
            a.ForceMoveTo(pos);
            a.transform.rotation = rot;
            a.m_battleMode = true;
        }
        BattleTrigger.m_currentBattleId = 1;
        yield break;
    }

    /// <summary>
    /// Loads the stage named by td.m_stageId. Record actors with playerInfo become client players,
    /// and those without become monsters configured from the monster table.
    /// </summary>
    IEnumerator PreBattleTower(TowerBattleRecData td)
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        ixtador.BattleRecord br = m_rec;
        m_subActorEnter = EventManager.Subscribe("net:actor_enter");
        m_subActorEnter.Handler = delegate(object[] objs)
        {
            Actor a = (Actor)objs[0];
            a.Visible = false;
            if (a.Pet != null)
            {
                a.Pet.Visible = false;
            }
        };

        Globals.Instance.SceneManager.ChangeBattleRecordScene(td.m_stageId);
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_STAGE)
        {
            yield return null;
        }
        HideAllActors(true);
        me.Visible = false;

        BattleTrigger bt = Globals.Instance.SceneManager.GetBattleTrigger(1);
        foreach (BattleActor act in br.actors)
        {
            bool isMainPlayer = (me.m_Property.iId == act.id);
            Actor a = null;
            
            if (act.id < 0)
            {
                a = FindPlayer(batActors.ToArray(), act.id);
            }
            else
            {
                if (act.playerInfo != null)
                {
                    a = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.ClientPlayer, act.id);
                    a.m_battleMode = true;
                    NetReceiver.Instance.ParseScenePlayerInfo(a, act.playerInfo);
                }
                else
                {
                    a = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.Monster, act.id);
                    a.m_battleMode = true;
                    a.m_Property.m_battlePro.maxHealth = act.maxHP;
                    // A record hp of −1 means full health; for example, maxHP 500 with hp −1
                    // starts at 500, and hp 120 starts at 120. Run applies the same rule again
                    // later.
                    a.m_Property.m_battlePro.health = act.hp == -1 ? act.maxHP : act.hp;
                    MonsterData md = Globals.Instance.MonsterTable.GetMonster(act.monsterJobID);
                    md.SetMonsterData(a.m_Property);
                    a.AttachModel(a.m_Property.m_modelName);
                }
                tempActor.Add(a);
                if (a.Pet != null)
                {
                    tempActor.Add(a.Pet);
                }

                batActors.Add(a);
                if (a.Pet != null)
                {
                    batActors.Add(a.Pet);
                }
            }

            int slot = GetBattleSlot((BattlePos)act.pos, act.side);
            Vector3 pos;
            Quaternion rot;
            bt.GetSlot(slot, out pos, out rot);
            pos.y = 10;
            a.ForceMoveTo(pos);
            a.transform.rotation = rot;
            a.m_battleMode = true;

        }
        BattleTrigger.m_currentBattleId = 1;
    }

    /// <summary>
    /// Same actor building as the tower phase, with the stage taken from data.m_stage; the enter
    /// handler hides only the actor, not its pet.
    /// </summary>
    IEnumerator PreBattleTeamPVE(TeamPVEData data)
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        ixtador.BattleRecord br = m_rec;
        m_subActorEnter = EventManager.Subscribe("net:actor_enter");
        m_subActorEnter.Handler = delegate(object[] objs)
        {
            Actor a = (Actor)objs[0];
            a.Visible = false;

        };

        Globals.Instance.SceneManager.ChangeBattleRecordScene(data.m_stage);
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_STAGE)
        {
            yield return null;
        }
        HideAllActors(true);
        me.Visible = false;

        BattleTrigger bt = Globals.Instance.SceneManager.GetBattleTrigger(1);
        foreach (BattleActor act in br.actors)
        {
            Actor a = null;
            
            
            if (act.id < 0)
            {
                a = FindPlayer(batActors.ToArray(), act.id);
            }
            else
            {
                if (act.playerInfo != null)
                {
                    a = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.ClientPlayer, act.id);
                    a.m_battleMode = true;
                    NetReceiver.Instance.ParseScenePlayerInfo(a, act.playerInfo);
                }
                else
                {
                    a = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.Monster, act.id);
                    a.m_battleMode = true;
                    a.m_Property.m_battlePro.maxHealth = act.maxHP;
                    a.m_Property.m_battlePro.health = act.hp == -1 ? act.maxHP : act.hp;
                    MonsterData md = Globals.Instance.MonsterTable.GetMonster(act.monsterJobID);
                    md.SetMonsterData(a.m_Property);
                    a.AttachModel(a.m_Property.m_modelName);
                }
                tempActor.Add(a);
                if (a.Pet != null)
                {
                    tempActor.Add(a.Pet);
                }

                batActors.Add(a);
                if (a.Pet != null)
                {
                    batActors.Add(a.Pet);
                }
            }

            int slot = GetBattleSlot((BattlePos)act.pos, act.side);
            Vector3 pos;
            Quaternion rot;
            bt.GetSlot(slot, out pos, out rot);
            pos.y = 10;
            a.ForceMoveTo(pos);
            a.transform.rotation = rot;
            a.m_battleMode = true;

        }
        BattleTrigger.m_currentBattleId = 1;
    }

    /// <summary>
    /// Loads the dance record scene. Every non-negative record actor is allocated as a monster but
    /// filled from its playerInfo and from the costume table entry for its job, with no pet and no
    /// skill parameters.
    /// </summary>
    IEnumerator PreBattleDance()
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        ixtador.BattleRecord br = m_rec;

        m_subActorEnter = EventManager.Subscribe("net:actor_enter");
        m_subActorEnter.Handler = delegate(object[] objs)
        {
            Actor a = (Actor)objs[0];
            a.Visible = false;
            if (a.Pet != null)
            {
                a.Pet.Visible = false;
            }
        };

        Globals.Instance.SceneManager.ChangeBattleRecordScene(20991);
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_STAGE)
        {
            yield return null;
        }
        me.ForceMoveTo(Globals.Instance.SceneManager.GetStartPos(me));
        HideAllActors(true);
        me.Visible = false;

        BattleTrigger bt = Globals.Instance.SceneManager.GetBattleTrigger(1);
        foreach (BattleActor act in br.actors)
        {
            Actor a = null;
            
            
            if (act.id < 0)
            {
                a = FindPlayer(batActors.ToArray(), act.id);
            }
            else
            {
                a = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.Monster, act.id);
                a.m_battleMode = true;
                var lci = act.playerInfo;
                var pro = a.m_Property;
                // iId is overwritten with playerInfo.uid, and Run matches actors on iId == act.id,
                // so uid must equal the record id for Run to find this actor.
                pro.iId = lci.uid;
                pro.m_jobID = lci.jobid;
                pro.m_level = lci.lv;
                pro.m_name = lci.name;
                pro.m_armyID = lci.armyID;
                pro.m_armyName = lci.armyName;
                pro.maxHealth = lci.maxHp;
                pro.vipLevel = lci.vipLevel;

                a.m_petId = 0;

                //人物模型
                var cd = Globals.Instance.CostumeTable.GetData(pro.m_jobID);
                string modelName = cd.m_modelName;
                a.AttachModel(modelName);
                //技能没有参数
                pro.m_normalAttack1 = cd.m_normalAttack1;
                pro.m_normalAttack2 = cd.m_normalAttack2;
                pro.m_normalSkill = cd.m_normalSkill;
                pro.m_specialSkill = cd.m_specialSkill;
                tempActor.Add(a);
                if (a.Pet != null)
                {
                    tempActor.Add(a.Pet);
                }

                batActors.Add(a);
                if (a.Pet != null)
                {
                    batActors.Add(a.Pet);
                }
            }

            int slot = GetBattleSlot((BattlePos)act.pos, act.side);
            Vector3 pos;
            Quaternion rot;
            bt.GetSlot(slot, out pos, out rot);
            if (slot > 5)
                pos.x -= 10;
            else
                pos.x += 10;
            pos.y = 10;
            a.ForceMoveTo(pos);
            a.transform.rotation = rot;
            a.m_battleMode = true;

        }
        BattleTrigger.m_currentBattleId = 1;
    }
    
    /// <summary>
    /// m_pvpRec and m_dualRec are stored by their pre phases only so the post phases can pass them
    /// to the result UI.
    /// </summary>
    S2C_PvpBattleRecord m_pvpRec;
    S2C_DualBattleRecord m_dualRec;
    /// <summary>
    /// Set only by the web team-record path; when true, DoStartBattle leaves this object alive
    /// after each battle.
    /// </summary>
    bool m_dontDestroy = false;
    /// <summary>
    /// Shared by PVP and BOSS. It waits for "battle:end", then about two seconds. For non-web,
    /// non-boss records it shows the PVP result and waits for its callback. It then restores
    /// visibility, returns to town, waits for the town state, resets the main player and pet to
    /// their saved position, destroys the temporary actors and re-seats the remaining actors.
    /// </summary>
    IEnumerator PostBattlePVP(bool bBoss)
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        bool battleEnd = false;
        // The handler unsubscribes on its first call, so a later battle's end cannot flip this
        // coroutine's local flag.
        var sub = EventManager.Subscribe("battle:end");
        sub.Handler = delegate(object[] objs)
        {
            battleEnd = true;
            sub.Unsubscribe();
        };
        while (!battleEnd)
        {
            yield return null;
        }
        // The delay is counted with frame times; at 60 frames per second it lasts about 120
        // frames.
        float timer = 2.0f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        if (!m_isWebRec)
        {
            // The win is judged only by whether the followed actor is still alive; the UI receives
            // the win flag, the callback that releases the wait, and the stored PVP record.
            bool win = !m_mainPlayer.IsDeath();
            bool ok = false;
            if (!bBoss)
            {
                var callback = new Action(
                    delegate()
                    {
                        ok = true;
                    });
                EventManager.Notify("gui:pvp_result", new object[] { win, callback, m_pvpRec });
                while (!ok)
                {
                    yield return null;
                }
            }
        }
        HideAllActors(false);
        me.Visible = true;
        // The town change starts before the wait; cleanup below runs only after the state reports
        // in-town, so the actors are reset in the new scene.
        Globals.Instance.SceneManager.ChangeBackToTown();
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_TOWN)
        {
            yield return null;
        }
        me.OnReset();
        // m_playerBackPos is the main player's position captured at the start of DoStartBattle,
        // before any pre-battle move.
        me.ForceMoveTo(m_playerBackPos);
        Actor pet = Globals.Instance.PlayerManager.FindPlayer(me.GetPetGlobalID());
        if (pet != null)
        {
            pet.OnReset();
            pet.ForceMoveTo(m_playerBackPos);
        }
        // Only actors this replay allocated are destroyed; the main player is never in this list
        // for PVP or boss records.
        foreach (Actor a in tempActor)
        {
            Destroy(a.gameObject);
        }
        // Every client player, NPC, monster and pet is force-moved to its own current position.
        Actor[] actors;
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.ClientPlayer);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.NPC);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.Monster);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.PET);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
    }

    /// <summary>
    /// Same flow as PostBattlePVP, except that every non-web record shows the result UI with the
    /// stored dual record.
    /// </summary>
    IEnumerator PostBattleDual()
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        bool battleEnd = false;
        var sub = EventManager.Subscribe("battle:end");
        sub.Handler = delegate(object[] objs)
        {
            battleEnd = true;
            sub.Unsubscribe();
        };
        while (!battleEnd)
        {
            yield return null;
        }
        float timer = 2.0f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        if (!m_isWebRec)
        {
            bool win = !m_mainPlayer.IsDeath();
            bool ok = false;
            var callback = new Action(
                delegate()
                {
                    ok = true;
                });
            EventManager.Notify("gui:pvp_result", new object[] { win, callback, m_dualRec });
            while (!ok)
            {
                yield return null;
            }
        }
        HideAllActors(false);
        me.Visible = true;
        Globals.Instance.SceneManager.ChangeBackToTown();
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_TOWN)
        {
            yield return null;
        }
        me.OnReset();
        me.ForceMoveTo(m_playerBackPos);
        Actor pet = Globals.Instance.PlayerManager.FindPlayer(me.GetPetGlobalID());
        if (pet != null)
        {
            pet.OnReset();
            pet.ForceMoveTo(m_playerBackPos);
        }
        foreach (Actor a in tempActor)
        {
            Destroy(a.gameObject);
        }
        Actor[] actors;
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.ClientPlayer);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.NPC);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.Monster);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.PET);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
    }

    /// <summary>
    /// No result UI and no scene change: the team-record loop does its single return to town after
    /// all records. The method only resets the main player and pet, destroys this record's
    /// temporary actors and resets the camera.
    /// </summary>
    IEnumerator PostBattleTeamPVP()
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        bool battleEnd = false;
        var sub = EventManager.Subscribe("battle:end");
        sub.Handler = delegate(object[] objs)
        {
            battleEnd = true;
            sub.Unsubscribe();
        };
        while (!battleEnd)
        {
            yield return null;
        }

        yield return new WaitForSeconds(2.0f);
        HideAllActors(false);
        me.Visible = true;
        me.OnReset();
        me.ForceMoveTo(m_playerBackPos);
        Actor pet = Globals.Instance.PlayerManager.FindPlayer(me.GetPetGlobalID());
        if (pet != null)
        {
            pet.OnReset();
            pet.ForceMoveTo(m_playerBackPos);
        }
        foreach (Actor a in tempActor)
        {
            Destroy(a.gameObject);
        }
        Actor[] actors;
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.ClientPlayer);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.NPC);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.Monster);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.PET);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        // The camera was retargeted and moved to the trigger by Run, so it is reset here for the
        // next record or for the town.
        Globals.Instance.CameraController.ResetCamera();
    }

    /// <summary>
    /// On a WIN result, shows the win window with td.m_reward and waits for its callback before
    /// returning to town; any other result returns at once. It has no two-second delay.
    /// </summary>
    IEnumerator PostBattleTower(TowerBattleRecData td)
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        bool battleEnd = false;
        var sub = EventManager.Subscribe("battle:end");
        sub.Handler = delegate(object[] objs)
        {
            battleEnd = true;
            sub.Unsubscribe();
        };
        while (!battleEnd)
        {
            yield return null;
        }
        if (m_rec.result == ixtador.BattleRecord.BattleResult.WIN)
        {
            bool ok = false;
            var callback = new Action(
                delegate()
                {
                    ok = true;
                });
            EventManager.Notify("gui:battleWinWindow", new object[] { td.m_reward, callback });
            while (!ok)
            {
                yield return null;
            }
            Globals.Instance.SceneManager.ChangeBackToTown();
        }
        else
        {
            Globals.Instance.SceneManager.ChangeBackToTown();
        }
        // Visibility is restored right after the town change is requested, before the town state
        // is reached.
        HideAllActors(false);
        me.Visible = true;
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_TOWN)
        {
            yield return null;
        }
        me.OnReset();
        me.ForceMoveTo(m_playerBackPos);
        Actor pet = Globals.Instance.PlayerManager.FindPlayer(me.GetPetGlobalID());
        if (pet != null)
        {
            pet.OnReset();
            pet.ForceMoveTo(m_playerBackPos);
        }
        foreach (Actor a in tempActor)
        {
            // The main player is skipped here, so it is never destroyed even if it ends up in
            // tempActor.
            if(a != playerMgr.GetMainPlayer())
                Destroy(a.gameObject);
        }
        Actor[] actors;
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.ClientPlayer);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.NPC);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.Monster);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.PET);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }    
    }

    /// <summary>
    /// Same flow as PostBattleTower, but the win window receives the whole TeamPVEData, and the
    /// main player is moved back without an OnReset call.
    /// </summary>
    IEnumerator PostBattleTeamPVE(TeamPVEData data)
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        bool battleEnd = false;
        var sub = EventManager.Subscribe("battle:end");
        sub.Handler = delegate(object[] objs)
        {
            battleEnd = true;
            sub.Unsubscribe();
        };
        while (!battleEnd)
        {
            yield return null;
        }

        if (m_rec.result == ixtador.BattleRecord.BattleResult.WIN)
        {
            bool ok = false;
            var callback = new Action(
                delegate()
                {
                    ok = true;
                });
            EventManager.Notify("gui:battleWinWindow", new object[] { data, callback });
            while (!ok)
            {
                yield return null;
            }

            Globals.Instance.SceneManager.ChangeBackToTown();
        }
        else
        {
            Globals.Instance.SceneManager.ChangeBackToTown();
        }
        HideAllActors(false);
        me.Visible = true;
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_TOWN)
        {
            yield return null;
        }
        me.ForceMoveTo(m_playerBackPos);
        Actor pet = Globals.Instance.PlayerManager.FindPlayer(me.GetPetGlobalID());
        if (pet != null)
        {
            pet.OnReset();
            pet.ForceMoveTo(m_playerBackPos);
        }
        foreach (Actor a in tempActor)
        {
            if (a != playerMgr.GetMainPlayer())
                Destroy(a.gameObject);
        }
        Actor[] actors;
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.ClientPlayer);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.NPC);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.Monster);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.PET);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
    }

    /// <summary>
    /// Queues the record's reward, if any, and waits for the battle to end; NORMAL records do no
    /// scene change or actor cleanup.
    /// </summary>
    IEnumerator PostBattleNormal()
    {
        bool battleEnd = false;
        var sub = EventManager.Subscribe("battle:end");
        // Subscribing before anything else means an end event raised during the reward step is not
        // missed.
        sub.Handler = delegate(object[] objs)
        {
            battleEnd = true;
            sub.Unsubscribe();
        };
        if (m_rec.battleReward != null) 
        {
            m_battleRewards.Add(m_rec.battleReward);
        }
        while (!battleEnd)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Runs the PVP post phase with bBoss true, which skips the result UI but keeps the
    /// return-to-town cleanup.
    /// </summary>
    IEnumerator PostBattleBoss()
    {
        return PostBattlePVP(true);
    }

    /// <summary>
    /// Same flow as PostBattlePVP, but the win comes from m_danceReward rather than from the
    /// followed actor's death.
    /// </summary>
    IEnumerator PostBattleDance()
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        bool battleEnd = false;
        var sub = EventManager.Subscribe("battle:end");
        sub.Handler = delegate(object[] objs)
        {
            battleEnd = true;
            sub.Unsubscribe();
        };
        while (!battleEnd)
        {
            yield return null;
        }
        float timer = 2.0f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        if (!m_isWebRec)
        {
            // Any non-zero bWin counts as a win.
            bool win = (m_danceReward.bWin == 0) ? false : true;
            bool ok = false;
            var callback = new Action(
                delegate()
                {
                    ok = true;
                });
            EventManager.Notify("gui:pvp_result", new object[] { win, callback, m_danceReward });
            while (!ok)
            {
                yield return null;
            }
        }
        HideAllActors(false);
        me.Visible = true;
        Globals.Instance.SceneManager.ChangeBackToTown();
        while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_TOWN)
        {
            yield return null;
        }
        me.OnReset();
        me.ForceMoveTo(m_playerBackPos);
        Actor pet = Globals.Instance.PlayerManager.FindPlayer(me.GetPetGlobalID());
        if (pet != null)
        {
            pet.OnReset();
            pet.ForceMoveTo(m_playerBackPos);
        }
        foreach (Actor a in tempActor)
        {
            Destroy(a.gameObject);
        }
        Actor[] actors;
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.ClientPlayer);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.NPC);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.Monster);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
        actors = playerMgr.GetActorsByType(PlayerManager.PlayerType.PET);
        foreach (Actor a in actors)
        {
            a.ForceMoveTo(a.transform.position);
        }
    }

    Vector3 m_playerBackPos;
    ixtador.BattleRecord m_rec;
    /// <summary>
    /// Captures the return position, stores the record, then steps the type's pre-battle coroutine,
    /// calls Run, steps the type's post-battle coroutine, removes the actor-enter subscription and
    /// ends playback. The phases are advanced by hand with MoveNext, one step per frame, and
    /// whatever they yield is not passed to Unity.
    /// </summary>
    IEnumerator DoStartBattle(ixtador.BattleRecord br, object data)
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        Actor me = playerMgr.GetMainPlayer();
        IEnumerator itPre = null;
        m_playerBackPos = me.transform.position;

        // Stored before the phase is chosen, because every pre- and post-battle coroutine reads
        // the record through m_rec.
        m_rec = br;
        if (br.battleType == ixtador.BattleRecord.BattleType.PVP)
        {
            itPre = PreBattlePVP((S2C_PvpBattleRecord)data);
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.BOSS)
        {
            itPre = PreBattleBoss();
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.NORMAL)
        {
            itPre = PreBattleNormal();
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.TOWER)
        {
            itPre = PreBattleTower((TowerBattleRecData)data);
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.TEAM_PVE)
        {
            TeamPVEData tpd = (TeamPVEData)data;
            itPre = PreBattleTeamPVE(tpd);
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.TEAM_PVP)
        {
            itPre = PreBattleTeamPVP();
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.DANCE)
        {
            itPre = PreBattleDance();
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.DUAL)
        {
            itPre = PreBattleDual((S2C_DualBattleRecord)data);
        }
        else
        {
            // An unknown type stops here, before Run, so none of the closing steps at the end of
            // this method run.
            Debug.LogError("unknown battlet type: " + br.battleType);
            yield break;
        }
        if (itPre != null)
        {
            while (itPre.MoveNext())
            {
                yield return null;
            }
        }

        // An empty batActors means no phase built actors, so Run is given null and resolves every
        // record id through PlayerManager.
        Run(br, batActors.Count > 0 ? batActors.ToArray() : null);
        IEnumerator itPost = null;
        if (br.battleType == ixtador.BattleRecord.BattleType.PVP)
        {
            itPost = PostBattlePVP(false);
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.BOSS)
        {
            itPost = PostBattleBoss();
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.NORMAL)
        {
            itPost = PostBattleNormal();
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.TOWER)
        {
            itPost = PostBattleTower((TowerBattleRecData)data);
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.TEAM_PVE)
        {
            itPost = PostBattleTeamPVE((TeamPVEData)data);
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.TEAM_PVP)
        {
            itPost = PostBattleTeamPVP();
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.DANCE)
        {
            itPost = PostBattleDance();
        }
        else if (br.battleType == ixtador.BattleRecord.BattleType.DUAL)
        {
            itPost = PostBattleDual();
        }
        else
        {
            Debug.LogError("invalid battle type");
        }
        if (itPost != null)
        {
            while (itPost.MoveNext())
            {
                yield return null;
            }
        }

        // Removes the actor-enter handler that hid new arrivals; it stays active through the whole
        // post phase, including the town return.
        if (m_subActorEnter != null)
        {
            m_subActorEnter.Unsubscribe();
        }

        // Destroy takes effect after the current frame, so the flag below is still cleared.
        if (!m_dontDestroy)
        {
            Destroy(gameObject);
        }
        m_isPlaying = false;
    }

    /// <summary>
    /// Linear search on m_Property.iId; it returns null when no actor in the array has that id.
    /// </summary>
    private Actor FindPlayer(Actor[] actors, int id)
    {
        return Array.Find(actors, a => a.m_Property.iId == id);
    }


    /// <summary>
    /// Returns the record entry for the local player. Failing that, it returns the last entry in
    /// list order that is on the LEFT side, has pos below 6 and has a positive id, or null when
    /// none does. For example, with a main id of 3 and entries (LEFT, pos 1, id 5), (RIGHT, pos 0,
    /// id 7), (LEFT, pos 4, id 9), it returns id 9.
    /// </summary>
    private BattleActor GetMainActor(ixtador.BattleRecord br)
    {
        PlayerManager playerMgr = Globals.Instance.PlayerManager;
        int mainActorId = playerMgr.GetMainPlayer().m_Property.iId;
        BattleActor find = null;
        //记录队长, 如果找不到自己, 则用队长作为主角
        int maxPos = 6;

        for (int i = 0; i < br.actors.Count; i++)
        {
            BattleActor act = br.actors[i];
            if (act.id == mainActorId)
            {
                return act;
            }

            if (act.side == BattleActor.BattleSide.LEFT && act.pos < maxPos && act.id > 0)
            {
                find = act;
            }
        }

        return find;
    }

    /// <summary>
    /// Builds arrays parallel to br.actors: the scene actor, its slot, and a map from record id to
    /// index. The map uses Dictionary.Add, which throws on a duplicate record id. Run then writes
    /// health, combat power and skills from the record into each actor, points the camera, and
    /// starts a new BattleSystem on its own GameObject.
    /// </summary>
    private void Run(ixtador.BattleRecord br, Actor[] allActors)
    {
        GameObject go = new GameObject("Battle");
        BattleSystem system = go.AddComponent<BattleSystem>();
        Dictionary<int, int> actors2IDMapper = new Dictionary<int, int>();

        //根据id在这个数组里面找actor
        Actor[] battleActors = new Actor[br.actors.Count];

        //用pos, side映射到slot
        int[] battleSlot = new int[battleActors.Length];
        PlayerManager playerMgr = Globals.Instance.PlayerManager;

        BattleActor mainBattleActor = GetMainActor(br);
        for (int i = 0; i < br.actors.Count; i++)
        {
            BattleActor act = br.actors[i];
            Actor a=null;
            // A null allActors means no actors were built for this record, so ids are looked up
            // among all actors PlayerManager knows.
            if (allActors == null)
            {
                a = playerMgr.FindPlayer(act.id);
            }
            else
            {
                a = FindPlayer(allActors, act.id);
            }
            if (a == null)
            {
                Debug.LogError("can't find actor:" + act.id);
            }
            PlayerPropertyBattle battlePro = a.m_Property.m_battlePro;
            // A record hp of −1 means full health: with maxHP 800, health becomes 800, while hp
            // 300 gives 300.
            if (act.hp == -1)
            {
                battlePro.health = act.maxHP;
            }
            else
            {
                battlePro.health = act.hp;
            }
            battlePro.maxHealth = act.maxHP;
            battlePro.m_cp = act.cp;
            // Skill ids of zero or below mean no skill, and the field is cleared so a previous
            // battle's skill does not carry over.
            if (act.norSkillID > 0)
            {
                battlePro.m_norSkill = Globals.Instance.SkillTable.GetSkill(act.norSkillID);
            }
            else
            {
                battlePro.m_norSkill = null;
            }
            if (act.finalSkillID > 0)
            {
                battlePro.m_speSkill = Globals.Instance.SkillTable.GetSkill(act.finalSkillID);
            }
            else
            {
                battlePro.m_speSkill = null;
            }
            PropertyManager pro = a.m_Property;
            // Client players also get the skill names used for display, looked up by their job id
            // together with the skill id.
            if (pro.playerType == PlayerManager.PlayerType.ClientPlayer)
            {
                if (act.norSkillID > 0)
                {
                    pro.m_normalSkill = Globals.Instance.SkillPlateTable.GetSkillPlateData(pro.m_jobID, act.norSkillID).m_skillName;
                }
                if (act.finalSkillID > 0)
                {
                    pro.m_specialSkill = Globals.Instance.SkillPlateTable.GetSkillPlateData(pro.m_jobID, act.finalSkillID).m_skillName;
                }
            }

            battleActors[i] = a;
            // The index stored for each record id matches the actor's position in battleActors and
            // battleSlot.
            actors2IDMapper.Add(act.id, i);

            battleSlot[i] = GetBattleSlot((BattlePos)act.pos, act.side);
            Debug.Log("bat slot: " + battleSlot[i] + " team:" + act.side);

        }

        // Pre-battle phases other than NORMAL set the current battle id to 1, so the trigger here
        // is the one they placed actors in.
        BattleTrigger bt = Globals.Instance.SceneManager.GetBattleTrigger(BattleTrigger.m_currentBattleId);

        // Without built actors, the main actor is looked up through PlayerManager and the camera
        // is not moved.
        if (allActors == null)
        {
            m_mainPlayer = playerMgr.FindPlayer(mainBattleActor.id);
        }
        else
        {
            m_mainPlayer = FindPlayer(allActors, mainBattleActor.id);
            // The trigger's rectangle center maps to world x and z, with the height taken from
            // m_posOnGround.z; for example, center (20, 30) with m_posOnGround.z 5 gives (20, 5,
            // 30).
            Rect r = bt.TriggerRect;
            Vector2 center = r.center;
            Vector3 camPos = new Vector3(center.x, bt.m_posOnGround.z, center.y);
            Globals.Instance.CameraController.LockCamera = false;
            // The camera is unlocked and eased to the trigger center over 0.01, so it effectively
            // jumps there.
            Globals.Instance.CameraController.EasingCamera(camPos, 0.01f, EZAnimation.EASING_TYPE.Linear);
        }
        Globals.Instance.CameraController.SetTarget(m_mainPlayer);
        //跟随对象, 用战斗角色模拟锁定目标

        int[] targetIndex = GetTargetIndexSeq(mainBattleActor, br.actors);
        // BeginPlay receives the actors, id map and slots indexed by record order, plus the target
        // order computed from the main actor.
        system.BeginPlay(br, bt, battleActors, actors2IDMapper, battleSlot, targetIndex);
    }

    /// <summary>
    /// Left-side positions map to slots 0–5, with back rows 0–2 and front rows 3–5. Right-side
    /// positions map to 6–11, with front rows 6–8 and back rows 9–11, and top and bottom swapped.
    /// For example, MiddleFront gives 4 on the left and 7 on the right, and TopBack gives 0 on the
    /// left and 11 on the right. A position outside these cases gives slot 0.
    /// </summary>
    private int GetBattleSlot(BattlePos pos, BattleActor.BattleSide bs)
    {
        bool left = (bs == BattleActor.BattleSide.LEFT);
        int slot = 0;
        if (left)
        {
            switch (pos)
            {
                case BattlePos.TopFront:
                    slot = 3;
                    break;
                case BattlePos.MiddleFront:
                    slot = 4;
                    break;
                case BattlePos.BottomFront:
                    slot = 5;
                    break;
                case BattlePos.TopBack:
                    slot = 0;
                    break;
                case BattlePos.MiddleBack:
                    slot = 1;
                    break;
                case BattlePos.BottomBack:
                    slot = 2;
                    break;
            }
        }
        else
        {
            switch (pos)
            {
                case BattlePos.TopBack:
                    slot = 11;
                    break;
                case BattlePos.MiddleBack:
                    slot = 10;
                    break;
                case BattlePos.BottomBack:
                    slot = 9;
                    break;
                case BattlePos.TopFront:
                    slot = 8;
                    break;
                case BattlePos.MiddleFront:
                    slot = 7;
                    break;
                case BattlePos.BottomFront:
                    slot = 6;
                    break;
            }
        }
        return slot;
    }

    /// <summary>
    /// Produces record indices of the main actor's opponents in the order given by SD.POS_SEQ; a
    /// null main actor gives an empty array.
    /// </summary>
    private int[] GetTargetIndexSeq(BattleActor mainActor, List<BattleActor> actors)
    {
        List<int> seq = new List<int>();
        if (mainActor != null)
        {

            // Six entries, one per order value; −1 marks an unused value, so the array allows at
            // most six opponents.
            int[] posSeq = new int[] { -1, -1, -1, -1, -1, -1 };
            //先把所有other team的成员加入队列, 并计算序列
            BattleActor.BattleSide side = mainActor.side;

            for (int i = 0; i < actors.Count; i++)
            {
                BattleActor act = actors[i];
                // Only opponents with positive ids are ordered; entries with ids of zero or below
                // never become targets.
                if (act.side != side && act.id > 0)
                {
                    // If two opponents get the same order value, the later one in the record
                    // overwrites the earlier.
                    int seqIndex = SD.POS_SEQ[mainActor.pos, act.pos];
                    posSeq[seqIndex] = i;
                }
            }

            // Compacts the filled entries in order. For example, if the opponents at record
            // indices 2 and 4 get order values 3 and 0, the result is [4, 2].
            for (int i = 0; i < posSeq.Length; i++)
            {
                if (posSeq[i] >= 0)
                {
                    seq.Add(posSeq[i]);
                }
            }
        }
        return seq.ToArray();
    }
}
