/*
 * Owns the game's single client connection as a Unity component. It opens the link in a coroutine
 * capped at 30 seconds, steps the client's send and receive coroutines once per frame while
 * connected, and routes each server packet to a handler chosen by its type. Packets reach OnPacket
 * through the callback given to the client's receive coroutine. Each one is either dispatched at
 * once to NetReceiver, LocalLogic or EventManager, or parked in a first-in, first-out queue while
 * a scene loads, while the common bundle is not ready, or, for two types, while a battle runs;
 * Update replays that queue before pumping the network. State goes from NotConnect to Connecting
 * in BeginConnect, then to Connected or back to NotConnect when DoConnect ends, and back to
 * NotConnect on a failed health check, a socket error, Disconnect or a "system:reset" event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ixtador;

/// <summary>
/// Awake builds the client and its coroutines, so Send, Connected, Disconnect and BeginConnect all
/// dereference m_client and depend on Awake having run on this component first.
/// </summary>
public class NetManager : MonoBehaviour {
    /// <summary>
    /// The live client. Disconnect closes and replaces it, and the shown code never sets it to
    /// null. The null check in OnDestroy therefore only matters when Awake never ran.
    /// </summary>
    Client m_client = null;
    /// <summary>
    /// Packets held back by OnPacket, kept in arrival order. Update drains it from the front once
    /// no hold condition applies. Nothing here clears it, so packets held before a Disconnect are
    /// still replayed afterwards, through the same OnPacket path.
    /// </summary>
    Queue<Packet> m_pendingRecvPaks = new Queue<Packet>();
    /// <summary>
    /// Iterator returned by the current client's StartSend. Update steps it once per frame, and
    /// only while m_state is Connected. Disconnect recreates it from the replacement client,
    /// because this stored iterator came from the old one.
    /// </summary>
    IEnumerator m_sendCoroutine = null;
    /// <summary>
    /// Iterator returned by StartReceive, with OnPacket as the callback. Like the send iterator, it
    /// is stepped only from Update while Connected, always just before the send step in the same
    /// frame.
    /// </summary>
    IEnumerator m_recvCoroutine = null;

    /// <summary>
    /// Session id copied from the last LS2C_LOGIN reply. Awake sets it to 0, and Disconnect does
    /// not reset it, so SessionID keeps the old value across reconnects until the next login reply
    /// overwrites it.
    /// </summary>
    private int m_sessionId;
    /// <summary>
    /// Connection life cycle that BeginConnect, DoConnect, Update and Disconnect move through. Idle
    /// adds no fourth state.
    /// </summary>
    public enum ConnectionState {
        NotConnect,
        Connecting,
        Connected,
        /// <summary>
        /// Idle takes NotConnect's value, so it is the same state under another name. Any
        /// comparison against NotConnect, such as the guard in BeginConnect, also matches Idle.
        /// </summary>
        Idle = NotConnect
    }

    /// <summary>
    /// Keeps the "system:reset" subscription whose Handler is set to OnSystemReset in Awake, so a
    /// reset anywhere in the game tears down and rebuilds the client through Disconnect.
    /// </summary>
    private ISubscriber m_subSystemReset;

    /// <summary>
    /// Gates both BeginConnect, which only acts from NotConnect, and the per-frame network pump in
    /// Update, which only acts from Connected. The shown code writes it only in Awake,
    /// BeginConnect, DoConnect, Disconnect and Update.
    /// </summary>
    private ConnectionState m_state;

    /// <summary>
    /// Decides whether a packet must wait in m_pendingRecvPaks before the type switch sees it. The
    /// three exempt types pass straight through. Every other type waits while a scene is loading or
    /// the common bundle is not ready. Example: a GS2C_MOVE that arrives with isLoading false but
    /// m_CommonBundleReady false returns true and is queued; the same packet with both flags clear
    /// returns false and is dispatched.
    /// </summary>
    private bool DelayDispatch(Packet pak) {
        // 以这些协议开头，在 loading 的时候也不 delay
        switch ((Packet.PacketTypeS2C)pak.m_packetType) {
            case Packet.PacketTypeS2C.LS2C_LOGIN:
            case Packet.PacketTypeS2C.GS2C_CHANGE_SCENE:
            case Packet.PacketTypeS2C.GS2C_COMM_ERROR:
                return false;
        }
        // This is the only place bundle readiness holds a packet. The per-case checks in OnPacket
        // test isLoading, and for two types IsInBattle, but never the bundle flag. The exempt
        // types are therefore dispatched even while the common bundle is still unready.
        return Globals.Instance.SceneManager.isLoading
            || !Globals.Instance.BundleManager.m_CommonBundleReady;
    }

    /// <summary>
    /// Entry point for every decoded server packet. It is passed to StartReceive as the callback
    /// and is also called by Update when held packets are replayed, so one packet can pass through
    /// here more than once. It either parks the packet, or casts m_object to the payload class for
    /// its type and hands the result to exactly one handler. Any exception, whether thrown by a
    /// handler, by reading a field of a null cast, or by the unknown-type default, is caught at the
    /// bottom and does not propagate to the caller.
    /// </summary>
    void OnPacket(Packet pak) {
        // Logged before the delay decision, so a packet that is held and later replayed is logged
        // twice. A type value outside the enum prints as its number, because enum ToString falls
        // back to the numeric value.
        Debug.Log(((Packet.PacketTypeS2C)pak.m_packetType).ToString());
        try {
            // A held packet goes to the back of the queue. It is therefore replayed after every
            // packet that was held before it, never ahead of them.
            if (DelayDispatch(pak)) {
                m_pendingRecvPaks.Enqueue(pak);
                return;
            }
            // Most cases below follow one shape. They re-check isLoading, plus IsInBattle for two
            // types, and enqueue the packet if that check holds; otherwise they cast m_object with
            // 'as' and call the handler. Because 'as' returns null on a type mismatch instead of
            // throwing, a wrong payload reaches the handler as null rather than failing at the
            // cast.
            switch ((Packet.PacketTypeS2C)pak.m_packetType) {
                // Exempt from DelayDispatch, so the login reply is processed even mid-load or
                // before the common bundle is ready, and the session id is available immediately.
                case Packet.PacketTypeS2C.LS2C_LOGIN: {
                    LoginReturn info = pak.m_object as LoginReturn;
                    // If m_object is not a LoginReturn, info is null and reading sessionID throws.
                    // The catch at the bottom logs that, m_sessionId keeps its previous value, and
                    // NetReceiver.LoginReturn is never called for this packet.
                    m_sessionId = info.sessionID;
                    NetReceiver.Instance.LoginReturn(info);
                    break;
                }
                case Packet.PacketTypeS2C.GS2C_CHANGE_SCENE: {
                    // Also exempt from DelayDispatch, so a scene change can arrive while a load is
                    // still in progress. That situation is only logged as an error; the payload is
                    // passed to EnterScene regardless.
                    if (Globals.Instance.SceneManager.isLoading) {
                        Debug.LogError("Change scene during loading!");
                    }

                    S2C_PlayerLocation loc = pak.m_object as S2C_PlayerLocation;
                    NetReceiver.Instance.EnterScene(loc);
                    break;
                }

                // This and the login-end case never enqueue. When they reach the switch they are
                // passed on directly, and only the charInfo field of the payload reaches
                // SelfLoginChar.
                case Packet.PacketTypeS2C.GS2C_LOGIN_CHAR_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        Debug.LogError("logincharinfo during loading!");
                    }

                    S2C_LoginChar lc = pak.m_object as S2C_LoginChar;
                    NetReceiver.Instance.SelfLoginChar(lc.charInfo);
                    break;
                }

                // The login-end handler takes no argument, so only the arrival of this packet, not
                // its contents, is passed on.
                case Packet.PacketTypeS2C.GS2C_LOGIN_END: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        Debug.LogError("loginend during loading!");
                    }

                    S2C_LoginEnd le = pak.m_object as S2C_LoginEnd;
                    NetReceiver.Instance.SelfLoginEnd();
                    break;
                }

                // First of the deferrable cases. If a scene is loading, the packet rejoins
                // m_pendingRecvPaks behind any already held packets, and Update feeds it back into
                // OnPacket later. Otherwise its S2C_SceneInfo payload goes to
                // NetReceiver.SceneInfo.
                case Packet.PacketTypeS2C.GS2C_SCENE_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_SceneInfo scene_info = pak.m_object as S2C_SceneInfo;
                        NetReceiver.Instance.SceneInfo(scene_info);
                    }

                    break;
                }
                case Packet.PacketTypeS2C.GS2C_SCENE_MONSTER_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_SceneMonsterInfo scene_monster_info = pak.m_object as S2C_SceneMonsterInfo;
                        NetReceiver.Instance.SceneMonstInfo(scene_monster_info);
                    }

                    break;
                }
                // The battle record is started through LocalLogic with the record field of the
                // payload, not through NetReceiver like its neighbours.
                case Packet.PacketTypeS2C.GS2C_BATTLE_RECORD: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BattleRecord record = pak.m_object as S2C_BattleRecord;
                        LocalLogic.StartBattleRecord(record.record);
                    }

                    break;
                }
                // Movement held during a load is replayed in arrival order. An actor's earlier
                // positions therefore reach ActorMove before its later ones.
                case Packet.PacketTypeS2C.GS2C_MOVE: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_Walk walk = pak.m_object as S2C_Walk;
                        NetReceiver.Instance.ActorMove(walk);
                    }
                    break;
                }
                case Packet.PacketTypeS2C.GS2C_QUEST_LIST: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_QuestList info = pak.m_object as S2C_QuestList;
                        NetReceiver.Instance.SelfGetQuestLists(info);
                    }

                    break;
                }
                case Packet.PacketTypeS2C.GS2C_QUEST_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_QuestReturn info = pak.m_object as S2C_QuestReturn;
                        NetReceiver.Instance.SelfQuestReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GET_MORE_CHAR_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_MoreCharInfo info = pak.m_object as S2C_MoreCharInfo;
                        NetReceiver.Instance.ReceiveMoreCharInfo(info);
                    }

                    break;
                }
                
                // Wallet updates also wait while LocalLogic reports a battle, a condition
                // DelayDispatch does not check. During a battle this packet stays queued while
                // unrelated packets that arrive after it are dispatched at once, so it can be
                // handled after them. Update drains only when no battle is running, so the wallet
                // update comes out on the first frame after the battle ends.
                case Packet.PacketTypeS2C.GS2C_GET_WALLET: {
                    if (Globals.Instance.SceneManager.isLoading || LocalLogic.IsInBattle()) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_Wallet info = pak.m_object as S2C_Wallet;
                        NetReceiver.Instance.SelfWallet(info);
                    }

                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_QUEST_REWARD: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_QuestReward info = pak.m_object as S2C_QuestReward;
                        NetReceiver.Instance.SelfQuestReward(info);
                    }

                    break;
                }

                // Same battle hold as the wallet. An experience gain that arrives mid-battle
                // reaches SelfExpUp only after the battle, once the drain gate in Update opens.
                case Packet.PacketTypeS2C.GS2C_EXP_UP: {
                    if (Globals.Instance.SceneManager.isLoading || LocalLogic.IsInBattle()) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_LevelUp info = pak.m_object as S2C_LevelUp;
                        NetReceiver.Instance.SelfExpUp(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GET_BAG_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BagInfo info = pak.m_object as S2C_BagInfo;
                        NetReceiver.Instance.SelfBagInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_BAG_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BagReturn info = pak.m_object as S2C_BagReturn;
                        NetReceiver.Instance.SelfBagReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_EXTEND_BAG_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ExtendBagReturn info = pak.m_object as S2C_ExtendBagReturn;
                        NetReceiver.Instance.SelfExtendBagReturn(info);
                    }

                    break;
                }

                // Enter and exit notices share the queue with movement. After a load, an actor's
                // enter, its moves and its exit are replayed in the order they arrived, so an exit
                // never overtakes the enter it belongs to.
                case Packet.PacketTypeS2C.GS2C_ENTER_SCENE: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_EnterSceneInfo info = pak.m_object as S2C_EnterSceneInfo;
                        NetReceiver.Instance.ActorEnterScene(info);
                    }
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_EXIT_SCENE: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ExitSceneInfo info = pak.m_object as S2C_ExitSceneInfo;
                        NetReceiver.Instance.ActorExitScene(info);
                    }
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_EQUIP_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_EquipList info = pak.m_object as S2C_EquipList;
                        NetReceiver.Instance.SelfEquipList(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_CHANGE_EQUIP_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_EquipSlotReturn info = pak.m_object as S2C_EquipSlotReturn;
                        NetReceiver.Instance.SelfEquipSlotReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_ENHANCE_EQUIP_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_EnhanceEquipReturn info = pak.m_object as S2C_EnhanceEquipReturn;
                        NetReceiver.Instance.SelfEnhanceEquipReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_ENHANCE_COOLDOWN_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_EnhanceCoolDownReturn info = pak.m_object as S2C_EnhanceCoolDownReturn;
                        NetReceiver.Instance.SelfEnhanceCoolDownReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_SKILL_PLATE_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_SkillPlateList info = pak.m_object as S2C_SkillPlateList;
                        NetReceiver.Instance.SelfSkillPlateList(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_SELECT_SKILL_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_SelectSkillReturn info = pak.m_object as S2C_SelectSkillReturn;
                        NetReceiver.Instance.SelfSelectSkillReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_ENHANCE_SKILL_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_EnhanceSkillReturn info = pak.m_object as S2C_EnhanceSkillReturn;
                        NetReceiver.Instance.SelfEnhanceSkillReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_PET_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_PetInfo info = pak.m_object as S2C_PetInfo;
                        NetReceiver.Instance.SelfPetInfo(info);
                    }

                    break;
                }

                // Same S2C_PetInfo payload class as GS2C_PET_INFO, but routed to a separate
                // handler, so the two kinds of update are told apart only by the packet type.
                case Packet.PacketTypeS2C.GS2C_PET_NEW_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_PetInfo info = pak.m_object as S2C_PetInfo;
                        NetReceiver.Instance.SelfPetNewInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GUARD_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_GuardInfo info = pak.m_object as S2C_GuardInfo;
                        NetReceiver.Instance.SelfGuardInfo(info);
                    }

                    break;
                }

                // Several error packets share S2C_ErrorCode or S2C_CommErrorReturn as their
                // payload. The handler that runs is chosen only by the packet type, never by the
                // payload class.
                case Packet.PacketTypeS2C.GS2C_GUARD_ERROR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ErrorCode info = pak.m_object as S2C_ErrorCode;
                        NetReceiver.Instance.SelfGuardError(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GUARD_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_GuardReturn info = pak.m_object as S2C_GuardReturn;
                        NetReceiver.Instance.SelfGuardReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GOD_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_GodInfo info = pak.m_object as S2C_GodInfo;
                        NetReceiver.Instance.SelfGodInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GOD_ERROR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ErrorCode info = pak.m_object as S2C_ErrorCode;
                        NetReceiver.Instance.SelfGodError(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GOD_OWN_RECORD: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_GodOwnInfo info = pak.m_object as S2C_GodOwnInfo;
                        NetReceiver.Instance.SelfGodOwnRecord(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GOD_CUP_RECORD: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_GodCupInfo info = pak.m_object as S2C_GodCupInfo;
                        NetReceiver.Instance.SelfGodCupRecord(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_STAR_LEVEL_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_StarLevelInfo info = pak.m_object as S2C_StarLevelInfo;
                        NetReceiver.Instance.SelfStarLevelInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_STAR_ERROR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ErrorCode info = pak.m_object as S2C_ErrorCode;
                        NetReceiver.Instance.SelfStarError(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_STAR_COOL_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_StarCoolInfo info = pak.m_object as S2C_StarCoolInfo;
                        NetReceiver.Instance.SelfStarCoolInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_STAR_ITEM_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_StarItemInfo info = pak.m_object as S2C_StarItemInfo;
                        NetReceiver.Instance.SelfStarItemInfo(info);
                    }

                    break;
                }

                // Reuses both the payload class and the SelfPetInfo handler of GS2C_PET_INFO. The
                // handler receives both packet types without any marker of which one arrived.
                case Packet.PacketTypeS2C.GS2C_CAN_RECRUIT_PET_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_PetInfo info = pak.m_object as S2C_PetInfo;
                        NetReceiver.Instance.SelfPetInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_PET_ERR_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_PetErrReturn info = pak.m_object as S2C_PetErrReturn;
                        NetReceiver.Instance.SelfPetErrorReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_REFRESH_ATTR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_RefreshAttr info = pak.m_object as S2C_RefreshAttr;
                        NetReceiver.Instance.SelfRefreshAttr(info);
                    }

                    break;
                }

                // Because COMM_ERROR is exempt from DelayDispatch, this isLoading check is what
                // holds it during a load. When only the common bundle is unready, it is dispatched
                // at once.
                case Packet.PacketTypeS2C.GS2C_COMM_ERROR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
                        NetReceiver.Instance.SelfCommErrorReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GET_PVP_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_PvpInfo info = pak.m_object as S2C_PvpInfo;
                        NetReceiver.Instance.SelfPvpInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_PVP_BATTLE_RECORD: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_PvpBattleRecord info = pak.m_object as S2C_PvpBattleRecord;
                        NetReceiver.Instance.SelfPvpBattleRecord(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_GET_PVP_TOP_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_PvpTopInfo info = pak.m_object as S2C_PvpTopInfo;
                        NetReceiver.Instance.SelfGetPvpTopInfo(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_CLEAR_PVP_COOLDOWN_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ClearPvpCoolDownReturn info = pak.m_object as S2C_ClearPvpCoolDownReturn;
                        NetReceiver.Instance.SelfClearPvpCoolDownReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_LOTTERY_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_LotteryInfo info = pak.m_object as S2C_LotteryInfo;
                        NetReceiver.Instance.SelfLotteryInfo(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_CHAT_MSG: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_Chat info = pak.m_object as S2C_Chat;
                        NetReceiver.Instance.SelfChatMsg(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_BROADCAST_MSG: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BroadCast info = pak.m_object as S2C_BroadCast;
                        NetReceiver.Instance.SelfBroadCastMsg(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_BROADCAST_MAIL: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        Message info = pak.m_object as Message;
                        NetReceiver.Instance.SelfBroadCastMail(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_UNLOCK_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_Get_Unlock_Info info = pak.m_object as S2C_Get_Unlock_Info;
                        NetReceiver.Instance.SelfUnlockInfo(info);
                    }
                    
                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_STAGE_CLEAR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_Stage_Clear info = pak.m_object as S2C_Stage_Clear;
                        NetReceiver.Instance.SelfStageClear(info);
                    }

                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_NEW_UNLOCK: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_New_UnLock info = pak.m_object as S2C_New_UnLock;
                        NetReceiver.Instance.SelfNewUnlock(info);
                    }

                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_GET_DAILY_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_Get_Daily_Info info = pak.m_object as S2C_Get_Daily_Info;
                        NetReceiver.Instance.SelfGetDailyInfo(info);
                    }
                    
                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_DAILY_REWARD_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_Daily_Reward_Return info = pak.m_object as S2C_Daily_Reward_Return;
                        NetReceiver.Instance.SelfDailyRewardReturn(info);
                    }

                    break;
                }

                // 统一 -> 特惠
                case Packet.PacketTypeS2C.GS2C_DISCOUNT_FIX_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_DiscountFixInfo info = pak.m_object as S2C_DiscountFixInfo;
                        NetReceiver.Instance.SelfDiscountFixInfo(info);
                    }
                }
                // The break sits after the block instead of inside it. C# treats this the same
                // way: the case still ends here and does not fall through to the next label.
                break;

                // 统一 -> 某个玩家所拥有的特惠券
                case Packet.PacketTypeS2C.GS2C_DISCOUNT_STATE: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_DiscountStateInfo info = pak.m_object as S2C_DiscountStateInfo;
                        NetReceiver.Instance.SelfDiscountStateInfo(info);
                    }
                }
                break;

                case Packet.PacketTypeS2C.GS2C_VIP_FIX_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_VipFixInfo info = pak.m_object as S2C_VipFixInfo;
                        NetReceiver.Instance.SelfVipFixInfo(info);
                    }
                }
                break;
                
                // Activity errors go to SelfGetDailyReturn with an S2C_CommErrorReturn payload,
                // the same class that several other error packets use.
                case Packet.PacketTypeS2C.GS2C_ACTIVITY_ERROR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
                        NetReceiver.Instance.SelfGetDailyReturn(info);
                    }
                    
                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_BOSS_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BossInfo info = pak.m_object as S2C_BossInfo;
                        NetReceiver.Instance.SelfBossInfo(info);
                    }
                    
                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_BOSS_KILL_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BossKilled info = pak.m_object as S2C_BossKilled;
                        NetReceiver.Instance.SelfBossKilledInfo(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_BOSS_BATTLE_ERROR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BossBattleError info = pak.m_object as S2C_BossBattleError;
                        NetReceiver.Instance.SelfBossBattleError(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_BOSS_DETAIL_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BossDetailInfo info = pak.m_object as S2C_BossDetailInfo;
                        NetReceiver.Instance.SelfBossDetailInfo(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_BOSS_BATTLE_RECORD: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BossBattleRecord info = pak.m_object as S2C_BossBattleRecord;
                        NetReceiver.Instance.SelfBossBattleRecord(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_BOSS_BATTLE_SINGLE_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BossBattleSingleInfo info = pak.m_object as S2C_BossBattleSingleInfo;
                        NetReceiver.Instance.SelfBossBattleSingleInfo(info);
                    }
                    
                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_SHOP_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ShopReturn info = pak.m_object as S2C_ShopReturn;
                        NetReceiver.Instance.SelfShopReturn(info);
                    }
                    
                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_BUY_BACK_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_BuyBackInfo info = pak.m_object as S2C_BuyBackInfo;
                        NetReceiver.Instance.SelfBuyBackInfo(info);
                    }
                    
                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_SECRET_SHOP_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_SecretShopInfo info = pak.m_object as S2C_SecretShopInfo;
                        NetReceiver.Instance.SelfSecretShopInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_SECRET_SHOP_ERROR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_SecretShopError info = pak.m_object as S2C_SecretShopError;
                        NetReceiver.Instance.SelfSecretShopError(info);
                    }

                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_TALENT_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_TalentInfo info = pak.m_object as S2C_TalentInfo;
                        NetReceiver.Instance.SelfTalentInfo(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_TALENT_ERROR: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
						NetReceiver.Instance.SelfTalentError (info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_STONE_TOTAL_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_StoneTotalInfo info = pak.m_object as S2C_StoneTotalInfo;
						NetReceiver.Instance.SelfStoneTotalInfo(info);
					}
					
                    break;
				}
				
				case Packet.PacketTypeS2C.GS2C_STONE_HOLE_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_StoneHoleInfo info = pak.m_object as S2C_StoneHoleInfo;
                        NetReceiver.Instance.SelfStoneHoleInfo(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_STONE_ERROR: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
						NetReceiver.Instance.SelfStoneError(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_STONE_BAG_EXTEND: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_StoneBagExtend info = pak.m_object as S2C_StoneBagExtend;
						NetReceiver.Instance.SelfStoneBagExtend(info);
					}
					
                    break;
				}

				case Packet.PacketTypeS2C.GS2C_STONE_CLIP_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_StoneClipInfo info = pak.m_object as S2C_StoneClipInfo;
						NetReceiver.Instance.SelfStoneClipInfo(info);
					}
					
                    break;
				}

                case Packet.PacketTypeS2C.GS2C_STONE_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_StoneInfo info = pak.m_object as S2C_StoneInfo;
						NetReceiver.Instance.SelfStoneInfo(info);
					}
					
                    break;
				}
				
				case Packet.PacketTypeS2C.GS2C_FOSTER_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_FosterInfo info = pak.m_object as S2C_FosterInfo;
						NetReceiver.Instance.SelfFosterInfo(info);
					}
					
                    break;
				}
				
				case Packet.PacketTypeS2C.GS2C_FOSTER_RANDOM: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_FosterReturn info = pak.m_object as S2C_FosterReturn;
						NetReceiver.Instance.SelfFosterReturn(info);
					}
					
                    break;
				}
				
				case Packet.PacketTypeS2C.GS2C_FOSTER_ERROR: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
						NetReceiver.Instance.SelfFosterError(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_PET_FOSTER_RANDOM: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_PetFosterReturn info = pak.m_object as S2C_PetFosterReturn;
						NetReceiver.Instance.SelfPetFosterReturn(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_DRUG_ERROR_RETURN: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
						NetReceiver.Instance.SelfDrugError(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_DRUG_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_DrugInfo info = pak.m_object as S2C_DrugInfo;
						NetReceiver.Instance.SelfDrugInfo(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_REST_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_RestInfo info = pak.m_object as S2C_RestInfo;
						NetReceiver.Instance.SelfRestInfo(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_AUTOBATTLE_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_AutoBattleInfo info = pak.m_object as S2C_AutoBattleInfo;
						NetReceiver.Instance.SelfAutoBattleInfo(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_AUTOBATTLE_ERROR: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
						NetReceiver.Instance.SelfAutoBattleError(info);
					}
					
                    break;
				}
				
				case Packet.PacketTypeS2C.GS2C_MAIL: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_Mail info = pak.m_object as S2C_Mail;
						NetReceiver.Instance.SelfMail(info);
					}
					
                    break;
				}

                case Packet.PacketTypeS2C.GS2C_SCENE_REST: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ActorRest info = pak.m_object as S2C_ActorRest;
                        NetReceiver.Instance.ActorRest(info);
                    }

                    break;
                }

                // The payload is never read. SelfRestServerStop is called with no argument, so
                // anything carried in m_object is ignored.
                case Packet.PacketTypeS2C.GS2C_REST_SERVER_STOP: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        NetReceiver.Instance.SelfRestServerStop();
                    }

                    break;
                }
                
				case Packet.PacketTypeS2C.GS2C_TOWER_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_TowerInfo info = pak.m_object as S2C_TowerInfo;						
						NetReceiver.Instance.SelfTowerInfo(info);
					}
					
                    break;
				}
				
				case Packet.PacketTypeS2C.GS2C_TOWER_BATTLE_RECORD: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_TowerBattleRecord info = pak.m_object as S2C_TowerBattleRecord;
						NetReceiver.Instance.SelfTowerBattleRecord(info);
					}
					
                    break;
				}
				
				case Packet.PacketTypeS2C.GS2C_TOWER_ERROR: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
						NetReceiver.Instance.SelfTowerError(info);
					}
					
                    break;
				}

				case Packet.PacketTypeS2C.GS2C_TOWER_REWARD: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_TowerReward info = pak.m_object as S2C_TowerReward;
                        NetReceiver.Instance.SelfTowerReward(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_CRYSTAL_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_CrystalInfo info = pak.m_object as S2C_CrystalInfo;
                        NetReceiver.Instance.SelfCrystalInfo(info);
                    }
                    
                    break;
                }
				
                case Packet.PacketTypeS2C.GS2C_SIGN_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_SignInfo info = pak.m_object as S2C_SignInfo;
                        NetReceiver.Instance.SelfSignInfo(info);
                    }
                    
                    break;
                }
				
                case Packet.PacketTypeS2C.GS2C_AUTO_SIGH_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_AutoSignInfo info = pak.m_object as S2C_AutoSignInfo;
                        NetReceiver.Instance.SelfAutoSignInfo(info);
                    }
                    
                    break;
                }

                case Packet.PacketTypeS2C.GS2C_AUTO_WASH_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_AutoWashInfo info = pak.m_object as S2C_AutoWashInfo;
                        NetReceiver.Instance.SelfAutoWashInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_DUAL_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_DualInfo info = pak.m_object as S2C_DualInfo;
						NetReceiver.Instance.SelfDualInfo(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_DUAL_ERROR: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ErrorCode info = pak.m_object as S2C_ErrorCode;
                        NetReceiver.Instance.SelfDualError(info);
					}
					
                    break;

				}
				
                case Packet.PacketTypeS2C.GS2C_DUAL_BATTLE: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_DualBattleRecord info = pak.m_object as S2C_DualBattleRecord;
                        NetReceiver.Instance.SelfDualBattle(info);
					}
					
                    break;


				}
				
                case Packet.PacketTypeS2C.GS2C_TEAM_PVE_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_TeamPveInfo info = pak.m_object as S2C_TeamPveInfo;
						NetReceiver.Instance.SelfTeamPveInfo(info);
					}

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_TEAM_PVE_BATTLE_RECORD: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_TeamPveBattleRecord info = pak.m_object as S2C_TeamPveBattleRecord;
                        NetReceiver.Instance.SelfTeamPveBattleRecord(info);
					}
					
					break;
				}
				
                case Packet.PacketTypeS2C.GS2C_TEAM_PVE_ERROR: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
						NetReceiver.Instance.SelfTeamPveError(info);
					}
					
					break;
                }

                case Packet.PacketTypeS2C.GS2C_SOCIAL_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_SocialInfo info = pak.m_object as S2C_SocialInfo;
                        NetReceiver.Instance.SelfSocialInfo(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_SOCIAL_RETURN: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_SocialReturn info = pak.m_object as S2C_SocialReturn;
                        NetReceiver.Instance.SelfSocialReturn(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_OPEN_DIALOG: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_OpenDialog info = pak.m_object as S2C_OpenDialog;
                        NetReceiver.Instance.SelfSocialOpenPMDialog(info);
                    }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_ARMY_BASE_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ArmyBase info = pak.m_object as S2C_ArmyBase;
                        NetReceiver.Instance.SelfArmyBaseInfo(info);
                    }
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_ARMY_ERROR: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
						NetReceiver.Instance.SelfArmyError(info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_LIST_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyList info = pak.m_object as S2C_ArmyList;
						NetReceiver.Instance.SelfArmyListInfo (info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_LIST_DETAIL_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyListDetail info = pak.m_object as S2C_ArmyListDetail;
						NetReceiver.Instance.SelfArmyListDetailInfo (info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_MEMBER_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyMember info = pak.m_object as S2C_ArmyMember;
						NetReceiver.Instance.SelfArmyMemberInfo (info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_ARMY_LOG_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyLog info = pak.m_object as S2C_ArmyLog;
						NetReceiver.Instance.SelfArmyLogInfo (info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_APPLY_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyApply info = pak.m_object as S2C_ArmyApply;
						NetReceiver.Instance.SelfArmyApplyInfo (info);
					}

                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_ARMY_RETURN: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyReturn info = pak.m_object as S2C_ArmyReturn;
						NetReceiver.Instance.SelfArmyReturn (info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_ARMY_JOIN: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_JoinInfo info = pak.m_object as S2C_JoinInfo;
						NetReceiver.Instance.SelfArmyJoin (info);
					}
					
					break;
                }

                // 钻石版榜 socialboard
                case Packet.PacketTypeS2C.GS2C_SOCIAL_DIAMOND_BOARD: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_DiamondBoard info = pak.m_object as S2C_DiamondBoard;
                        NetReceiver.Instance.SelfDiamondBoard(info);
                    }

                    break;
                }

                // 单条带上下文的数据
                case Packet.PacketTypeS2C.GS2C_DIAMOND_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_DiamondInfo info = pak.m_object as S2C_DiamondInfo;
                        NetReceiver.Instance.SelfDiamondInfo(info);
                    }

                    break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_PLAYER_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyPlayerInfo info = pak.m_object as S2C_ArmyPlayerInfo;
						NetReceiver.Instance.SelfArmyPlayerInfo(info);
					}
					
                    break;
				}

                case Packet.PacketTypeS2C.GS2C_ARMY_ACTIVITY_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyActivityInfo info = pak.m_object as S2C_ArmyActivityInfo;
						NetReceiver.Instance.SelfArmyActivityInfo(info);
					}
					
					break;
                }

                case Packet.PacketTypeS2C.GS2C_ARMY_QQ_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_QQInfo info = pak.m_object as S2C_QQInfo;
						NetReceiver.Instance.SelfArmyQQInfo(info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_BATTLE_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyBattleInfo info = pak.m_object as S2C_ArmyBattleInfo;
						NetReceiver.Instance.SelfArmyBattleInfo(info);
					}

                    break;
                }

                // The payload is cast to S2C_TeamPvPBattleRecord. If the object sent for this type
                // is of any other class, SelfArmyBattleRecord receives null.
                case Packet.PacketTypeS2C.GS2C_ARMY_BATTLE_RECORD: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_TeamPvPBattleRecord info = pak.m_object as S2C_TeamPvPBattleRecord;
                        NetReceiver.Instance.SelfArmyBattleRecord(info);
                    }

                    break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_BATTLE_INFO_AFTER_RECORD: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyBattleInfoAfterRecord info = pak.m_object as S2C_ArmyBattleInfoAfterRecord;
						NetReceiver.Instance.SelfArmyBattleInfoAfterRecord(info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_REG_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyRegInfo info = pak.m_object as S2C_ArmyRegInfo;
						NetReceiver.Instance.SelfArmyRegInfo(info);
					}
					
                    break;
				}

                case Packet.PacketTypeS2C.GS2C_ARMY_CAKE_LOG_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_CakeLogInfo info = pak.m_object as S2C_CakeLogInfo;
						NetReceiver.Instance.SelfArmyCakeLogInfo(info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_BATTLE_TOTAL_RESULT: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyBattleResult16 info = pak.m_object as S2C_ArmyBattleResult16;
						NetReceiver.Instance.SelfArmyBattleResult16(info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_INSPIRE_RETURN: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyInspireReturn info = pak.m_object as S2C_ArmyInspireReturn;
						NetReceiver.Instance.SelfArmyInspireReturn(info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_TOWN_BUFF_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_TownBuffInfo info = pak.m_object as S2C_TownBuffInfo;
						NetReceiver.Instance.SelfTownBuffInfo(info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ARMY_REWARD_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ArmyReward info = pak.m_object as S2C_ArmyReward;
						NetReceiver.Instance.SelfArmyRewardInfo(info);
					}
					
					break;
                }
				
                // Shares the S2C_Stage_Clear payload class with GS2C_STAGE_CLEAR, but has its own
                // handler, SelfEliteStageClear.
                case Packet.PacketTypeS2C.GS2C_ELITE_STAGE_CLEAR: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_Stage_Clear info = pak.m_object as S2C_Stage_Clear;
						NetReceiver.Instance.SelfEliteStageClear(info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_ELITE_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_EliteInfo info = pak.m_object as S2C_EliteInfo;
						NetReceiver.Instance.SelfEliteInfo(info);
					}
					
					break;
                }
				
                case Packet.PacketTypeS2C.GS2C_SHOW_ITEM_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ShowItem info = pak.m_object as S2C_ShowItem;
						NetReceiver.Instance.SelfShowItemInfo(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_SHOW_EQUIP_DETAIL: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ShowEquipDetail info = pak.m_object as S2C_ShowEquipDetail;
						NetReceiver.Instance.SelfShowEquipDetail(info);
					}
					
                    break;
				}
				
				case Packet.PacketTypeS2C.GS2C_USE_ITEM_RETURN: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_UseItemReturn info = pak.m_object as S2C_UseItemReturn;
                        NetReceiver.Instance.SelfUseItemReturn(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_ENTER_BOSS_SCENE_RETURN: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_ErrorCode info = pak.m_object as S2C_ErrorCode;
						NetReceiver.Instance.SelfEnterBossSceneReturn(info);
					}
					
                    break;
				}
				
                case Packet.PacketTypeS2C.GS2C_EXCHANGE_TICKET: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_TicketReward info = pak.m_object as S2C_TicketReward;
                        NetReceiver.Instance.SelfTicketReward(info);
                    }
                    
                    break;
                }
				
                case Packet.PacketTypeS2C.GS2C_GM_RESPONSE: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_GMResponse info = pak.m_object as S2C_GMResponse;
                        NetReceiver.Instance.SelfGMResponse(info);
                    }
                    
                    break;
                }
				
	            case Packet.PacketTypeS2C.GS2C_VIP_INFO: {
	                if (Globals.Instance.SceneManager.isLoading) {
	                    m_pendingRecvPaks.Enqueue(pak);
	                } else {
	                    S2C_VipInfo info = pak.m_object as S2C_VipInfo;
	                    NetReceiver.Instance.SelfVipInfo(info);
	                }
	                
	                break;
	            }

	            case Packet.PacketTypeS2C.GS2C_TITLE_INFO: {
	                if (Globals.Instance.SceneManager.isLoading) {
	                    m_pendingRecvPaks.Enqueue(pak);
	                } else {
	                    S2C_TitleInfo info = pak.m_object as S2C_TitleInfo;
	                    NetReceiver.Instance.SelfTitleInfo(info);
	                }

                    break;
                }

                case Packet.PacketTypeS2C.GS2C_TITLE_ERROR: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_ErrorCode info = pak.m_object as S2C_ErrorCode;
                        NetReceiver.Instance.SelfTitleError(info);
                    }
                    
                    break;
                }
                
                case Packet.PacketTypeS2C.GS2C_NEW_TITLE_INFO: {
                    if (Globals.Instance.SceneManager.isLoading) {
                        m_pendingRecvPaks.Enqueue(pak);
                    } else {
                        S2C_NewTitleInfo info = pak.m_object as S2C_NewTitleInfo;
                        NetReceiver.Instance.SelfNewTitleInfo(info);
                    }
                    
                    break;
				}

                case Packet.PacketTypeS2C.GS2C_TITLE_SELECT_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_SelectTitleInfo info = pak.m_object as S2C_SelectTitleInfo;
						NetReceiver.Instance.SelfSelectTitleInfo(info);
					}
					
					break;
				}

                case Packet.PacketTypeS2C.GS2C_ADVENTURE_INFO: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_AdventureInfo info = pak.m_object as S2C_AdventureInfo;
						NetReceiver.Instance.SelfAdventureInfo(info);
					}
					
					break;
				}
				
                case Packet.PacketTypeS2C.GS2C_ADVENTURE_RETURN: {
					if (Globals.Instance.SceneManager.isLoading) {
						m_pendingRecvPaks.Enqueue(pak);
					} else {
						S2C_AdventureReturn info = pak.m_object as S2C_AdventureReturn;
						NetReceiver.Instance.SelfAdventureReturn(info);
					}
					
					break;
                }


                // Despite its login-side prefix, this type is not in the DelayDispatch exemptions.
                // An account-creation reply therefore waits for both the load and the common
                // bundle, like game packets do.
                case Packet.PacketTypeS2C.LS2C_CREATE_ACCOUNT: {
                    if (Globals.Instance.SceneManager.isLoading) {
                    m_pendingRecvPaks.Enqueue(pak);
                } else {
                        CreateUserReturn info = pak.m_object as CreateUserReturn;
                        NetReceiver.Instance.SelfCreateAccountReturn(info);
                }
                    break;
				}

				// From this case to the last one there is no isLoading check. These types dispatch
				// as soon as DelayDispatch lets them through, though they are still queued by it
				// while a scene loads or the bundle is unready.
				case Packet.PacketTypeS2C.GS2C_GET_DEPOSIT_ID: {
					DepositID info = pak.m_object as DepositID;
                    NetReceiver.Instance.SelfGetDepositId(info);
					break;
				}
                // The dance cases follow the direct shape: cast, then call the handler. The break
                // after each block ends the case.
                case Packet.PacketTypeS2C.GS2C_DANCE_PLAYER_INGO:{
                    S2C_DancePlayerInfo info = pak.m_object as S2C_DancePlayerInfo;
                    NetReceiver.Instance.SelfDancePlayerInfo(info);
                }
                break;
                case Packet.PacketTypeS2C.GS2C_DANCE_ERROR:{
                    S2C_CommErrorReturn info = pak.m_object as S2C_CommErrorReturn;
                    NetReceiver.Instance.SelfDanceErrorReturn(info);
                }
                break;
                case Packet.PacketTypeS2C.GS2C_DANCE_RANK_INFO:{
                    S2C_DanceRankInfo info = pak.m_object as S2C_DanceRankInfo;
                    NetReceiver.Instance.SelfDanceRankInfo(info);
                }
                break;
                case Packet.PacketTypeS2C.GS2C_DANCE_BATTLE:{
                    S2C_DanceBattleRecord info = pak.m_object as S2C_DanceBattleRecord;
                    NetReceiver.Instance.SelfDanceBattleRecord(info);
                }
                break;
                case Packet.PacketTypeS2C.GS2C_DANCE_BATTLE_REWARD:{
                    S2C_DanceBattleReward info = pak.m_object as S2C_DanceBattleReward;
                    NetReceiver.Instance.SelfDanceBattleReward(info);
                }
                break;
                // The purchase payload is published as an EventManager notification rather than
                // passed to NetReceiver. Every subscriber to that event name receives the
                // S2C_AppStoreTransactionID object, or null if the cast failed.
                case Packet.PacketTypeS2C.GS2C_APPSTORE_PURCHASE:{
                    S2C_AppStoreTransactionID info = pak.m_object as S2C_AppStoreTransactionID;
                    EventManager.Notify("appstore:purchase", info);
                }
                break;
                // Unlisted types throw into the catch below. The message calls
                // m_object.ToString(), so a packet with a null payload throws
                // NullReferenceException here instead, and the same catch logs that too. In both
                // cases the packet is dropped.
                default: throw new Exception("Unknown packet type: " + pak.m_object.ToString() + " " + pak.m_packetType.ToString());
            }
        } catch (Exception e) {
            // The error is logged, recorded through PlayerDataCollector, and then swallowed. The
            // packet is not re-queued, so a handler that throws loses its packet, but the receive
            // coroutine and the replay loop carry on with the next one.
            Debug.LogError(e.ToString());
            PlayerDataCollector.Instance.AddCustomLog(e.ToString());
        }
    }

    /// <summary>
    /// Steps the client's connect coroutine by hand, one MoveNext per frame, so that it can give up
    /// after 30 seconds. When the connect coroutine runs out, the client's IsOk flag decides
    /// between the success path and the failure path. m_state ends as Connected or NotConnect on
    /// every path that finishes, and the three milestones (start, timeout or result) are recorded
    /// through PlayerDataCollector.
    /// </summary>
    IEnumerator DoConnect(string host, int port) {
	    Debug.Log(String.Format("connect: {0} {1}", host, port));
        // The connect coroutine is stored locally and never handed to StartCoroutine. Its only
        // driver is the loop below.
        IEnumerator coroutine = m_client.StartConnect(host, port);

        PlayerDataCollector.Instance.AddGameState("connect_start", true);

        // The timer sums Time.deltaTime, so the limit is 30 seconds of scaled game time whatever
        // the frame rate. At 60 frames per second about 0.0167 s is added each frame and the limit
        // trips after roughly 1,800 steps; at 20 frames per second it trips after about 600.
        float timer = 0f;
        while (coroutine.MoveNext()) {
            timer += Time.deltaTime;
            // The check follows MoveNext, so the step that pushes the total past 30 seconds still
            // runs before the attempt is abandoned.
            if (timer > 30f) {
                // On timeout the state returns to NotConnect, so BeginConnect will accept a new
                // attempt. No message box is shown on this path, unlike the failure branch below.
                m_state = ConnectionState.NotConnect;
                PlayerDataCollector.Instance.AddGameState("connect_timeout", true);
                yield break;
            }
            // Yielding 0 makes Unity resume this coroutine on the next frame, so the connect
            // coroutine advances at most once per frame.
            yield return 0;
        }
        //connect success
        if (Connected) {
            Debug.Log("connect ok");

            m_state = ConnectionState.Connected;
            PlayerDataCollector.Instance.AddGameState("connect_ok", true);

        } else {
            //connect failed
            Debug.LogError("connect failed!");

            // On failure a message box with a single OK button is shown; its text says the server
            // cannot be reached for now.
            MessageBoxMobile msgBox = Globals.Instance.GUIManagerMobile.ShowMessageBox("服务器暂时无法连接!", MessageBoxMobile.ButtonType.OK);
            // Only the OK action rebuilds the login page through CreateGUIPage. Any other action
            // type returns without changing the UI.
            msgBox.m_callback = delegate(MessageBoxMobile.ActionType type, bool boo) {
                // 如果当前的操作是OK的话，则回到Login界面
                if (type == MessageBoxMobile.ActionType.OK){
                    LoginGUIMobile loginUI = null;
                    Globals.Instance.GUIManagerMobile.CreateGUIPage<LoginGUIMobile>("UI_Login", false, delegate(LoginGUIMobile gui) {
                        loginUI = gui;
                    });
                }
            };

            Vector3 msgBoxPos = msgBox.transform.position;
            msgBoxPos.z = 10f;
            msgBox.transform.position = msgBoxPos;
            // The failure path resets to NotConnect, so the user can retry through BeginConnect
            // from the login page that the OK action opens.
            m_state = ConnectionState.NotConnect;

            PlayerDataCollector.Instance.AddGameState("connect_failed", true);
            yield break;
        }
    }

    /// <summary>
    /// Starts a connection only from NotConnect, or its alias Idle. Calls made while Connecting or
    /// Connected are ignored silently, so a second press during an attempt does not start a
    /// parallel DoConnect. The state is set to Connecting before the coroutine starts, so the guard
    /// already holds for any call that follows.
    /// </summary>
    public void BeginConnect(string host, int port) {
        Debug.Log(m_state);
        if (m_state == ConnectionState.NotConnect) {
            m_state = ConnectionState.Connecting;
            StartCoroutine(DoConnect(host, port));
        }
    }

    /// <summary>
    /// The coarse state kept by this component. It can differ from Connected, which reads the
    /// client's own flag.
    /// </summary>
    public ConnectionState State {
        get { return m_state; }
    }

    /// <summary>
    /// Reports the client's IsOk flag and ignores m_state. DoConnect uses it to decide the outcome
    /// of an attempt.
    /// </summary>
    public bool Connected {
        get { return m_client.IsOk; }
    }

    /// <summary>
    /// Holds 0 until the first successful LS2C_LOGIN and then keeps the last received value,
    /// including after Disconnect.
    /// </summary>
    public int SessionID {
        get { return m_sessionId; }
    }

    /// <summary>
    /// Passes the packet to the client without checking m_state. The send coroutine that belongs to
    /// this client is stepped only while the state is Connected.
    /// </summary>
    public void Send(Packet pak) {
        m_client.SendPacket(pak);
    }

    /// <summary>
    /// Closes the current client, then builds a fresh one in the NotConnect state with new send and
    /// receive iterators taken from it. The new iterators are required because the stored ones came
    /// from the old client. The pending queue and the session id are left as they are, and no
    /// "net:disconnect" event is raised here.
    /// </summary>
    public void Disconnect() {
        m_client.Close();
        m_client = new Client();
        m_state = ConnectionState.NotConnect;
        m_sendCoroutine = m_client.StartSend();
        m_recvCoroutine = m_client.StartReceive(OnPacket);
	}

    /// <summary>
    /// Unity calls this before the component's first Start and Update. After it returns, the client
    /// exists in the NotConnect state and its coroutines are prepared but not yet stepped.
    /// </summary>
    void Awake() {
        // Subscribing here ties every "system:reset" notification to Disconnect for as long as
        // this component lives.
        m_subSystemReset = EventManager.Subscribe("system:reset");
        m_subSystemReset.Handler = OnSystemReset;
		
		m_sessionId = 0;

        // ms_LogFunc is assigned through the class name, so it is shared by every Client instance,
        // including the ones Disconnect creates later.
        Client.ms_LogFunc = (s) => {
            Debug.Log(s);
        };
        m_client = new Client();
        m_state = ConnectionState.NotConnect;
        m_sendCoroutine = m_client.StartSend();
        // The receive iterator is created with OnPacket as its callback. That is how every packet
        // from this client reaches the dispatcher.
        m_recvCoroutine = m_client.StartReceive(OnPacket);
    }

    /// <summary>
    /// Closes the client when the component is destroyed. The null guard covers the case where
    /// Awake never ran.
    /// </summary>
    void OnDestroy() {
        Debug.Log("Close Connection!");
        if (m_client != null) {
            m_client.Close();
        }
    }

    /// <summary>
    /// The event arguments are ignored. A reset always performs a full Disconnect, leaving the
    /// state at NotConnect until BeginConnect is called again.
    /// </summary>
    void OnSystemReset(object[] args) {
        Disconnect();
    }

	// Use this for initialization
	void Start () {

    }

    // Update is called once per frame
    void Update() {
        // The drain gate covers every condition that can hold a packet: a scene load, a running
        // battle and an unready common bundle. Because the drain runs before the network pump,
        // held packets are handled before anything received in the same frame.
        if (!Globals.Instance.SceneManager.isLoading
            && !LocalLogic.IsInBattle()
            && Globals.Instance.BundleManager.m_CommonBundleReady) {
            while (m_pendingRecvPaks.Count > 0) {
                // Each held packet goes back through OnPacket, which makes the delay decision
                // again. A packet is therefore re-queued if a hold condition becomes true while
                // the queue is being replayed.
                Packet pak = m_pendingRecvPaks.Dequeue();
                OnPacket(pak);
            }
       }

        // The network is pumped only in the Connected state. While Connecting, only DoConnect
        // steps the client, and neither the send nor the receive coroutine advances.
        if (m_client != null && m_state == ConnectionState.Connected) {
            try {
                // CheckOk is consulted before each pump. When it fails, listeners are notified,
                // the state drops to NotConnect, and the frame returns without stepping either
                // coroutine. The client itself is not replaced, so a later BeginConnect starts its
                // connect coroutine on the same instance.
                if (!m_client.CheckOk()) {
                    EventManager.Notify("net:disconnect");
                    m_state = ConnectionState.NotConnect;
                    return;
                }
                // Each coroutine advances exactly one step per frame, receive first. The results
                // of MoveNext are ignored, so a coroutine that has finished keeps returning false
                // while the state stays Connected.
                m_recvCoroutine.MoveNext();
                m_sendCoroutine.MoveNext();
            } catch (System.Net.Sockets.SocketException se) {
                Debug.LogError(se);
                EventManager.Notify("net:disconnect");
                m_state = ConnectionState.NotConnect;
            } catch (Exception x) {
                // Any other exception is logged and recorded, but the state stays Connected, so
                // both coroutines are stepped again on the next frame.
                Debug.LogError(x.ToString());
                PlayerDataCollector.Instance.AddCustomLog("recv error: " + x.ToString());
            }
        }
    }
}
