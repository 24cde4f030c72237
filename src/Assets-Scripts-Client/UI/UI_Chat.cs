/*
 * Runs a mobile chat page. Each "net:chat" event is sorted into three static message histories
 * (all, world, army), and the history for the selected tab is rebuilt into the chat view. Every
 * rendered message gets a click handler that parses link strings. A link can open a player's
 * social page, replay a battle, or show item details. Item details are shown either locally or
 * after a "net:show_equip" request, whose reply fills a dummy player's equipment, stones and
 * signs. A sent message passes a debug help command, a GM command check, a one-second rate limit
 * and a sensitive-word filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class UI_Chat : MWGUIPageMobile
{
    /// <summary>
    /// Static, so the histories outlive any single page. Every user or broadcast message is added
    /// to m_chatAll and to exactly one of the world or army lists.
    /// </summary>
    public static List<ChatMsg> m_chatAll = new List<ChatMsg>();
    public static List<ChatMsg> m_chatWorld = new List<ChatMsg>();
    public static List<ChatMsg> m_chatArmy = new List<ChatMsg>();

    public EmotMenu m_emotMenuPrefab;
    public GameObject m_itmMessPrefab;

    private UIButton m_closeBtn;

    private UIRadioBtn m_tabAll;
    private UIRadioBtn m_tabWorld;
    private UIRadioBtn m_tabArmy;

    private ChatViewMobile m_chatView;

    private UIButton m_btnSend;
    private UIButton m_btnEmot;
    private UIButton m_btnWorld;
    private UIButton m_btnArmy;

    private UIButton m_menuWorld;
    private UIButton m_menuArmy;
    private MWTextField m_input;

    private ItemMessPrefab m_itemInfo;
    private EmotMenu m_emotMenu;

    public enum TabType
    {
        All,
        World,
        Army,
    }

    public enum TalkType
    {
        GM,
        World,
        Army,
        Self,
        /// <summary>
        /// NOTICE shares GM's value, so the two compare equal.
        /// </summary>
        NOTICE = GM
    }

    private TabType m_currentTab;
    /// <summary>
    /// Channel used by OnSend; only World or Army is ever assigned.
    /// </summary>
    private TabType m_currentSendChannel;

    /// <summary>
    /// Seconds since the item info panel was last opened. Resetting it to zero on open stops the
    /// tap that opened the panel from closing it again in Update.
    /// </summary>
    private float m_checkClickDelay;

    private ISubscriber m_subChat;
    private ISubscriber m_subShowEquip;

    private PlayerPropertyMain m_ppm;
    /// <summary>
    /// Compared against realtimeSinceStartup for the one-second rate limit; it changes only when a
    /// message is actually sent.
    /// </summary>
    private float m_lastCommitTime;

    private static UI_Chat m_Instance = null;
    public static UI_Chat Instance
    {
        get { return UI_Chat.m_Instance; }
        set { UI_Chat.m_Instance = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        UI_Chat.m_Instance = this;
        m_ppm = null;
        // Places the page at the top-left of the standard screen, at the chat layer's depth.
        transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Chat);

        m_closeBtn = GetComp<UIButton>("closeBtn");
        m_closeBtn.SetValueChangedDelegate(o => { Close(); });

        m_tabAll = GetComp<UIRadioBtn>("tabs/tabAll");
        m_tabWorld = GetComp<UIRadioBtn>("tabs/tabWorld");
        m_tabArmy = GetComp<UIRadioBtn>("tabs/tabArmy");

        m_chatView = GetComp<ChatViewMobile>("contents/chatView");

        m_btnSend = GetComp<UIButton>("contents/chatBox/btnSend");
        m_btnEmot = GetComp<UIButton>("contents/chatBox/btnEmot");
        m_btnWorld = GetComp<UIButton>("contents/chatBox/btnWorld");
        m_btnArmy = GetComp<UIButton>("contents/chatBox/btnArmy");

        m_menuWorld = GetComp<UIButton>("contents/chatBox/menuWorld");
        m_menuArmy = GetComp<UIButton>("contents/chatBox/menuArmy");
        m_input = GetComp<MWTextField>("contents/chatBox/textField");

        m_itemInfo = GetComp<ItemMessPrefab>("contents/itemInfo");
        // The info panel is spawned from its prefab, parented under this page at a fixed local
        // offset, and its ItemMessPrefab component is kept for later use.
        GameObject goItemInfo = Instantiate(m_itmMessPrefab) as GameObject;
        goItemInfo.transform.parent = transform;
        goItemInfo.transform.localPosition = new Vector3(676, -71, -3);
        m_itemInfo = goItemInfo.GetComponent<ItemMessPrefab>();

        m_tabAll.SetValueChangedDelegate(OnTabChanged);
        m_tabWorld.SetValueChangedDelegate(OnTabChanged);
        m_tabArmy.SetValueChangedDelegate(OnTabChanged);

        m_btnEmot.SetValueChangedDelegate(OnEmotMenu);
        m_btnWorld.SetValueChangedDelegate(OnChannelBtn);
        m_btnArmy.SetValueChangedDelegate(OnChannelBtn);

        m_menuWorld.SetValueChangedDelegate(OnChannelMenu);
        m_menuArmy.SetValueChangedDelegate(OnChannelMenu);

        m_btnSend.SetValueChangedDelegate(OnSend);

        // World is the default send channel; Start hides the army button to match.
        m_currentSendChannel = TabType.World;

        m_subChat = EventManager.Subscribe("net:chat");
        m_subChat.Handler = OnChatMessage;
        // Stays hidden until an item link or a show-equip reply opens it.
        m_itemInfo.gameObject.SetActiveRecursively(false);
        m_subShowEquip = EventManager.Subscribe("net:show_equip");
        m_subShowEquip.Handler = OnShowEquip;
    }

    protected override void Start()
    {
        base.Start();
        // Only the world channel button stays visible, matching the default channel set in Awake.
        m_menuWorld.Hide(true);
        m_menuArmy.Hide(true);
        m_btnArmy.Hide(true);

        SetTab(TabType.All);
        m_input.Text = string.Empty;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Both subscriptions are released so their handlers stop reaching this destroyed page.
        if (m_subChat != null)
        {
            m_subChat.Unsubscribe();
        }
        if (m_subShowEquip != null)
        {
            m_subShowEquip.Unsubscribe();
        }
    }

    protected override void Update()
    {
        base.Update();

        Vector3 mousePosition = Vector3.zero;
        bool clickFlag = false;
        // Only the first touch counts, and only when it ends; mouse clicks are not checked here.
        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                mousePosition = Input.touches[0].position;
                clickFlag = true;
            }
        }
        m_checkClickDelay += Time.deltaTime;
        // Example: the panel opens and the delay resets to 0. A tap ending at 0.2 s is ignored. A
        // tap at 0.5 s outside the panel hides it.
        if (clickFlag == true && m_checkClickDelay > 0.3f)
        {
            mousePosition = MWGUIManagerMobile.ScreenToGUI(mousePosition);
            MWCommonPanel2 info = m_itemInfo.GetComponent<MWCommonPanel2>();
            Vector3 leftTop = m_itemInfo.transform.position;
            // The rect runs from the panel's top-left corner, with y decreasing downward, so the
            // bottom edge is leftTop.y minus the height.
            if (GUIHelpers.IsInRect(mousePosition, leftTop.x, leftTop.y, leftTop.x + info.m_size.x, leftTop.y - info.m_size.y) == false)
            {
                m_itemInfo.gameObject.SetActiveRecursively(false);
            }
        }
    }

    public override void Close()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// Order matters: SYS becomes GM first. Then an id equal to the player's army ID becomes Army,
    /// and an id equal to the player's own ID becomes Self. Anything else is World.
    /// </summary>
    private TalkType GetTaleType(ChatMsg chat)
    {
        if (chat.type == ChatType.SYS)
        {
            return TalkType.GM;
        }
        if (chat.id == Globals.PPM.m_armyID)
        {
            return TalkType.Army;
        }
        else if (chat.id == Globals.PPM.m_parentPro.iId)
        {
            return TalkType.Self;
        }
        else
        {
            return TalkType.World;
        }
    }
    /// <summary>
    /// Sets the matching radio button and records the tab; it does not rebuild the list itself.
    /// </summary>
    public void SetTab(TabType t)
    {
        switch (t)
        {
            case TabType.All: m_tabAll.Value = true; break;
            case TabType.World: m_tabWorld.Value = true; break;
            case TabType.Army: m_tabArmy.Value = true; break;
        }

        m_currentTab = t;
    }

    private void OnTabChanged(IUIObject o)
    {
        UIRadioBtn rb = o as UIRadioBtn;
        // Only the newly selected button refreshes the list; a change to false is ignored.
        if (rb.Value == false)
        {
            return;
        }

        RefreshList();
    }

    private void RefreshList()
    {
        // The list is chosen from the radio values rather than m_currentTab. All, World and Army
        // are checked in that order, and if none is set the view keeps its contents.
        if (m_tabAll.Value)
        {
            RefreshList(m_chatAll);
        }
        else if (m_tabWorld.Value)
        {
            RefreshList(m_chatWorld);
        }
        else if (m_tabArmy.Value)
        {
            RefreshList(m_chatArmy);
        }
    }

    /// <summary>
    /// Clears the view and re-adds every stored message, so the work grows with the history length.
    /// </summary>
    private void RefreshList(List<ChatMsg> msgs)
    {
        m_chatView.Clear();

        foreach (ChatMsg msg in msgs)
        {
            // A local copy, so each closure captures its own message.
            ChatMsg m = msg;
            Action<string> actionClickURL = s =>
            {
                // "u" is the sender-name link. Clicking one's own name does nothing; clicking
                // anyone else's closes chat and opens that player's social page.
                if (s == "u")
                {
                    if (m.fromUid != Globals.ME.m_Property.iId)
                    {
                        Close();
                        Globals.Instance.GUIManagerMobile.Create_Social(m.fromUid);
                    }
                }
                else if (s.StartsWith("battle:"))
                {
                    // "battle:" is 7 characters, so "battle:abc" yields "abc". The replay starts
                    // only in a town scene.
                    string battleSessionID = s.Substring(7);
                    if (SceneManager.isTown(Globals.Instance.SceneManager.SceneID))
                    {
                        LocalLogic.StartBattleRecordFromWeb(battleSessionID, string.Empty, string.Empty);
                    }
                }
                else if (s.StartsWith("item:"))
                {
                    // Expected form is "item:<itemID>,<showEquip>,<uniqueID>", e.g.
                    // "item:1001,false,0" shows item 1001 locally. Malformed text makes the Parse
                    // calls throw.
                    string[] data = s.Substring(5).Split(',');
                    int itemID = int.Parse(data[0]);
                    bool showEquip = bool.Parse(data[1]);
                    int uniqueID = int.Parse(data[2]);

                    if (showEquip == true)
                    {
                        // The wait lock blocks duplicate requests while one is pending. The reply
                        // arrives as "net:show_equip" and is handled by OnShowEquip.
                        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_ShowEquipDetail))
                        {
                            ErrorHint.AddNoDisplay();
                        }
                        else
                        {
                            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_ShowEquipDetail);
                            NetSender.Instance.SendGetShowEquipDetail(uniqueID);
                        }
                    }
                    else
                    {
                        // A plain item is built from its ID alone and shown with the player's own
                        // property. The delay reset keeps Update from hiding it on this same tap.
                        ItemSlotInfo itemSlotInfo = new ItemSlotInfo(itemID, 0, -1);
                        m_checkClickDelay = 0f;
                        m_itemInfo.SetPPM(Globals.PPM);
                        m_itemInfo.gameObject.SetActiveRecursively(true);
                        m_itemInfo.SetItemMess(itemSlotInfo, false);
                    }
                }
            };
            // clientType 3 is labelled Android; every other value is labelled IOS.
            string fromDeviceAndName = string.Format("[{0}]{1}", m.clientType == 3 ? "Android" : "IOS", m.fromUsername);
            m_chatView.Add(m.fromUid, fromDeviceAndName, m.msg, actionClickURL, GetTaleType(m));
        }

        m_chatView.Scroll = int.MaxValue;
    }

    private void OnEmotMenu(IUIObject o)
    {
        // Only one emote menu can exist at a time. The hide callback destroys it, after which
        // Unity's null check on m_emotMenu passes and a new menu can be opened.
        if (m_emotMenu != null)
        {
            return;
        }

        m_emotMenu = Instantiate(m_emotMenuPrefab) as EmotMenu;
        m_emotMenu.transform.parent = transform.Find("contents");
        // Right-aligns the menu at x = 820 (a 300-wide menu sits at x = 520) and raises it by its
        // own height above the chat box row.
        m_emotMenu.transform.localPosition = new Vector3(820f - m_emotMenu.m_size.x, m_btnEmot.transform.parent.localPosition.y + m_emotMenu.m_size.y, -4f);
        m_emotMenu.m_hideMenuCallback = em => { Destroy(em.gameObject); };
        m_emotMenu.m_callback = emot =>
        {
            // Inserts the emote character at the caret and moves the caret past it. For example,
            // "hi" with the caret at 2 becomes "hi" plus the emote character, with the caret at 3.
            KEYBOARD_INFO info = new KEYBOARD_INFO();
            string txt = m_input.GetInputText(ref info);
            txt = txt.Insert(info.insert, SpriteFont.GetEmotChar(emot).ToString());
            info.insert++;
            m_input.SetInputText(txt, ref info.insert);
        };
    }

    private void OnSend(IUIObject o)
    {
        // Whitespace-only input is ignored, but the text that is sent is not trimmed.
        if (string.IsNullOrEmpty(m_input.Text.Trim()))
        {
            return;
        }

        // World uses channel 1, and army chat uses the army ID as its channel. AddChatMsg maps
        // incoming army-ID messages back to internal channel 2.
        int channelId = 1;
        if (m_currentSendChannel == TabType.Army)
        {
            channelId = Globals.PPM.m_armyID;
        }

        Debug.Log("OnSendOnSendOnSendOnSend_channelId" + channelId);
        string command = m_input.Text;
        // In non-shipping builds, "/help" is answered locally with a fixed command list through
        // AddChatMsg and is never sent. The reply takes the current channel ID, so with the army
        // channel selected it lands in the army list.
        if (GameDefine.m_isShipping == false)
        {
            if ("/help".Equals(command.Trim()))
            {
                ChatMsg muMessage = new ChatMsg();
                muMessage.id = channelId;
                muMessage.type = ChatType.USER;

                muMessage.msg = "/gmaddmoney 2000  增加银币2000\r\n/gmaddrmb 2000 增加金币2000\r\n/gmaddfame 2000 增加声望2000\r\n/gmaddhonor 2000 增加荣誉2000\r\n/gmaddplayerexp 2000 增加玩家经验2000\r\n/gmadddura 1 增加体力1\r\n/gmitemget 1 获得id为1的道具\r\n/gmquestgoto 1 完成任务id为1前的所有任务\r\n/gmunlockall 解锁全部\r\n/gmresetall 注销全部\r\n/gmsettarget 玩家名 开始下面的一个GM指令是针对玩家名为“玩家名”的玩家的\r\n/gmsp stone 91002 增加一个ID为91002的宝石\r\n/gmsp startteampvp 开始公会战\r\n/gmsp addvippoint 100 充值100金币\r\n/gm_config_switchserver 192.168.1.111 切换到指定ip\r\n/gm_config_clearallconfig 清空所有本地配置";
                AddChatMsg(muMessage);
                m_input.Text = string.Empty;
                return;
            }
        }

        // When CheckGMMess returns true, the command counts as handled: nothing is sent and the
        // input is left as typed.
        bool sign = CheckGMSign.CheckGMMess(command.Trim());
        if (sign == true)
        {
            return;
        }


        // Example: a send at 10.0 s followed by an attempt at 10.6 s is rejected and discarded; an
        // attempt at 11.1 s is sent. A rejected attempt does not restart the wait.
        if ((Time.realtimeSinceStartup - m_lastCommitTime) < 1.0f)
        {
            ChatMsg muMessage = new ChatMsg();
            muMessage.id = channelId;
            muMessage.type = ChatType.USER;
            muMessage.msg = GUIColors.C9 + "您发言过快，请休息一会!";

            ErrorHint.Add(muMessage.msg);
            m_input.Text = string.Empty;
            return;
        }

        // The text is passed through the sensitive-word table before it goes to the server.
        NetSender.Instance.SendChannelMsg(channelId, Globals.Instance.SensitiveWordTable.GetWord(m_input.Text));
        m_lastCommitTime = Time.realtimeSinceStartup;
        m_input.Text = string.Empty;
    }

    private void OnChannelBtn(IUIObject o)
    {
        // The channel button opens the menu entry for the other channel.
        if (m_currentSendChannel == TabType.World)
        {
            m_menuArmy.Hide(false);
            m_menuWorld.Hide(true);
        }
        else
        {
            m_menuArmy.Hide(true);
            m_menuWorld.Hide(false);
        }
    }

    private void OnChannelMenu(IUIObject o)
    {
        // Compared by reference, so any sender other than m_menuWorld selects Army.
        if (o == m_menuWorld)
        {
            m_currentSendChannel = TabType.World;
            m_btnArmy.Hide(true);
            m_btnWorld.Hide(false);
        }
        else
        {
            m_currentSendChannel = TabType.Army;
            m_btnArmy.Hide(false);
            m_btnWorld.Hide(true);
        }

        m_menuArmy.Hide(true);
        m_menuWorld.Hide(true);
    }

    /// <summary>
    /// Only USER and BROADCAST messages are stored; other types are dropped.
    /// </summary>
    public void AddChatMsg(ChatMsg msg)
    {
        if (msg.type == ChatType.USER)
        {
            // Example: with army ID 57, a message with id 57 maps to channel 2 and goes to the
            // army list, while id 1 goes to world. A message whose id is literally 2 also lands in
            // the army list.
            int channelId = msg.id;
            if (msg.id == Globals.PPM.m_armyID)
            {
                channelId = 2;
            }

            m_chatAll.Add(msg);

            if (channelId == 2)
            {
                m_chatArmy.Add(msg);
            }
            else
            {
                m_chatWorld.Add(msg);
            }

            RefreshList();
            m_chatView.Scroll = int.MaxValue;
        }
        else if (msg.type == ChatType.BROADCAST)
        {
            // The broadcast table splits the text into a title and content. The content pops up
            // only when markDirty is false. Stored as SYS, the message renders as GM and goes to
            // the All and World lists.
            bool markDirty = false;
            string title = "";
            string content = "";

            Globals.Instance.BroadCastTable.GetFormatMessage(msg.msg, out markDirty, out title, out content);
            if (!markDirty)
            {
                Globals.Instance.GUIManagerMobile.ShowBroadcast(content);
            }
            msg.msg = title;//为了刷新和服务器一直把title和content分开显示，特意修改msg内容为title
            msg.type = ChatType.SYS;
            m_chatAll.Add(msg);
            m_chatWorld.Add(msg);

            RefreshList();
            m_chatView.Scroll = int.MaxValue;
        }
    }

    private void OnChatMessage(object[] objs)
    {
        // The event's first argument carries the ChatMsg.
        ChatMsg msg = objs[0] as ChatMsg;
        AddChatMsg(msg);
    }

    /// <summary>
    /// Overwrites the dummy player's level, equipment, stones, stone sockets and signs with the
    /// server's reply. It then opens the info panel with that property instead of the player's own.
    /// </summary>
    private void OnShowEquip(object[] args)
    {
        PlayerPropertyMain ppm = GetChatPPM();
        PropertyManager pm = ppm.m_parentPro;
        S2C_ShowEquipDetail msg = args[0] as S2C_ShowEquipDetail;
        pm.m_level = msg.playerLevel;
        int equipIndex = msg.equipIndex;
        int equipId = msg.itemID;
        ItemData itemData = Globals.Instance.ItemTable.GetItem(equipId);
        ppm.m_equips.Clear();
        // The cleared equipment list keeps only the one piece being shown.
        EquipInfo equipInfo = new EquipInfo(itemData.m_equipID, msg.equipLevel);
        ppm.m_equips[equipIndex] = equipInfo;

        ppm.m_stones.Clear();
        ppm.m_stoneEquips.Clear();
        for (int i = 0; i < msg.stones.Count; i++)
        {
            ixtador.StoneInfo stoneInfo = msg.stones[i];
            // The server's ixtador.StoneInfo is converted to the global StoneInfo type; both names
            // exist, hence the qualifiers.
            global::StoneInfo info = new global::StoneInfo(stoneInfo.index, stoneInfo.id, stoneInfo.level, stoneInfo.exp);
            ppm.m_stones.Add(stoneInfo.index, info);
        }

        for (int i = 0; i < msg.stoneEquips.Count; i++)
        {
            StoneEquipInfo stoneEquipInfo = msg.stoneEquips[i];
            int equipDatabaseID = stoneEquipInfo.equipIndex;
            // Groups sockets per equipment into slot-to-stone maps. For example, (equip 5, slot 0,
            // stone 3) and (5, 1, 4) give {5: {0: 3, 1: 4}}. A repeated slot on the same equipment
            // makes Dictionary.Add throw.
            if (!ppm.m_stoneEquips.ContainsKey(stoneEquipInfo.equipIndex))
            {
                Dictionary<int, int> slotStone = new Dictionary<int,int>();
                slotStone.Add(stoneEquipInfo.slot, stoneEquipInfo.stoneIndex);
                ppm.m_stoneEquips.Add(stoneEquipInfo.equipIndex, slotStone);
            }
            else
            {
                Dictionary<int, int> slotStone = ppm.m_stoneEquips[equipDatabaseID];
                slotStone.Add(stoneEquipInfo.slot, stoneEquipInfo.stoneIndex);
            }
        }

        ppm.m_signs.Clear();
        List<ixtador.SignInfo> baseSignInfoList = msg.sinfos;  //标志列表
        // Each sign entry becomes a per-slot map keyed by equipment index. A repeated slot within
        // one entry makes Dictionary.Add throw.
        for (int i = 0; i < baseSignInfoList.Count; i++)
        {
            ixtador.SignInfo baseSignInfo = baseSignInfoList[i];
            int equipUniqueId = baseSignInfo.equipIndex;
            List<ixtador.SignData> baseSignInfoDataList = baseSignInfo.data; //每个装备上面对应的标志列表
            Dictionary<int, global::SignInfo> slotSignInfos = new Dictionary<int, global::SignInfo>();
            for (int j = 0; j < baseSignInfoDataList.Count; j++)
            {
                ixtador.SignData baseSignInfoData = baseSignInfoDataList[j];
                global::SignInfo signInfo = new global::SignInfo(baseSignInfoData.signID, baseSignInfoData.slot, equipUniqueId, baseSignInfoData.value);
                slotSignInfos.Add(baseSignInfoData.slot, signInfo);
            }
            ppm.m_signs.Add(equipUniqueId, slotSignInfos);
        }
        // Unlike local items, this slot info carries the equipment index. The delay reset keeps
        // Update from closing the panel on the current tap.
        ItemSlotInfo itemSlotInfo = new ItemSlotInfo(equipId, equipIndex, 0);
        m_checkClickDelay = 0f;
        m_itemInfo.SetPPM(ppm);
        m_itemInfo.gameObject.SetActiveRecursively(true);
        m_itemInfo.SetItemMess(itemSlotInfo, true);
    }

    /// <summary>
    /// Lazily builds one dummy player from the "MainProto" resource in the "Comm" bundle and
    /// removes its input controller. Its main property is cached in m_ppm and reused for every
    /// later reply.
    /// </summary>
    private PlayerPropertyMain GetChatPPM()
    {
        if (m_ppm == null)
        {
            Actor actor = null;
            GameObject playerGO = null;
            playerGO = (GameObject)Instantiate(Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", ("MainProto")));
            Destroy(playerGO.GetComponent<MyInputController>());
            actor = playerGO.GetComponent<Actor>();
            actor.m_isDummy = true;
            m_ppm = actor.m_Property.m_mainPro;
        }
        return m_ppm;
    }
}
