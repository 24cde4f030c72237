/*
 * Runs the social panel: contact lists for followed, followers, blacklist and recent players, plus
 * private chat, block, follow, unfollow and flower actions for one selected contact. Awake looks
 * up the widgets by path, wires the handlers, asks the server for social info and subscribes to
 * "net:social_info", whose payload is stored and drawn by RefreshList. RefreshList picks the list
 * that matches the selected tab, sorts it and gives each row a delegate that calls
 * SetCurrentTarget. SetCurrentTarget enables the buttons for that contact and spawns a helper
 * object that fills the chat view once the contact's messages are in the message manager.
 * CheckNewMsg sets the unread hints on the tabs from the manager's new messages.
 */
using UnityEngine;
using ixtador;
using System.Collections.Generic;

public class UI_Social : MWGUIPageMobile
{
	public EmotMenu m_emotMenuPrefab;
	public AddFriendDialog m_addFriendPrefab;
	
	#region Components
	MWIconSprite m_headIcon;
	UIButton m_closeBtn;
	UIRadioBtn m_tabBlocked, m_tabFriends, m_tabListener, m_tabRecent;
	MWCommonPanel2 m_disableFrame;
	MWGridList m_list;
	MWTextField m_input;
	UIButton m_emotBtn, m_btnSend;
	PackedSprite m_targetIcon;
	MWSuperLabel m_targetName, m_targetOnline, m_targetArmy;
	ChatViewMobile m_chatView;
	PackedSprite m_chatBoxBg;
	UIButton m_btnBlock, m_btnFollow, m_btnSendFlower, m_btnDelete, m_btnAdd;
	PackedSprite m_sp, m_downArrow;
	PackedSprite m_newMsgHintFriend, m_newMsgHintRecent, m_newMsgHintListener;
	#endregion
	
	EmotMenu m_emotMenu;
	public enum TabType
	{
		Friends, Recent, Listener, BlackList
	}
	/// <summary>
	/// Holds at most one pending message loader. It is replaced on each target change and destroyed
	/// in OnDestroy.
	/// </summary>
	GameObject m_pmGetter = null;
	ISubscriber m_subSocialInfo;
	/// <summary>
	/// Stays null until the first "net:social_info" event arrives, and RefreshList draws nothing
	/// until then.
	/// </summary>
	S2C_SocialInfo m_socialInfo;
	/// <summary>
	/// Kept across list rebuilds so the selected row can be found again by uid. Only
	/// SetCurrentTarget assigns it, and never to null.
	/// </summary>
	Socialist m_currentTarget;
	
	protected override void Awake()
	{
		base.Awake();
		transform.localPosition = new Vector3(-MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_Social);
		
		m_closeBtn = GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate((IUIObject obj)=>{
			Close();
		});
		m_tabBlocked = GetComp<UIRadioBtn>("tabs/tabBlocked");
		m_tabFriends = GetComp<UIRadioBtn>("tabs/tabFriends");
		m_tabListener = GetComp<UIRadioBtn>("tabs/tabListener");
		m_tabRecent = GetComp<UIRadioBtn>("tabs/tabRecent");
		m_disableFrame = GetComp<MWCommonPanel2>("contents/disableFrame");
		m_list = GetComp<MWGridList>("contents/list");
		m_input = GetComp<MWTextField>("contents/chatBox/textField");
		m_emotBtn = GetComp<UIButton>("contents/chatBox/btnEmot");
		m_btnSend = GetComp<UIButton>("contents/chatBox/btnSend");
		m_targetIcon = GetComp<PackedSprite>("contents/target");
		m_targetName = GetComp<MWSuperLabel>("contents/targetName");
		m_targetOnline = GetComp<MWSuperLabel>("contents/targetOnline");
		m_targetArmy = GetComp<MWSuperLabel>("contents/targetArmy");
		m_chatView = GetComp<ChatViewMobile>("contents/chatView");
		m_chatBoxBg = GetComp<PackedSprite>("contents/chatBox/bg");
		m_btnBlock = GetComp<UIButton>("contents/btnBlock");
		m_btnFollow = GetComp<UIButton>("contents/btnFollow");
		m_btnSendFlower = GetComp<UIButton>("contents/btnSendFlower");
		m_btnDelete = GetComp<UIButton>("contents/btnDelete");
		m_btnAdd = GetComp<UIButton>("contents/btnAdd");
		m_sp = GetComp<PackedSprite>("contents/sp");
		m_downArrow = GetComp<PackedSprite>("contents/list/down");
		
		m_newMsgHintFriend = GetComp<PackedSprite>("tabs/tabFriends/hint");
		m_newMsgHintRecent = GetComp<PackedSprite>("tabs/tabRecent/hint");
		m_newMsgHintListener = GetComp<PackedSprite>("tabs/tabListener/hint");
		
		m_headIcon = GetComp<MWIconSprite>("contents/target/img");
		// Shows a placeholder head icon until a contact is chosen.
		m_headIcon.SetIcon("null");
		m_tabBlocked.SetValueChangedDelegate(OnTabChanged);
		m_tabFriends.SetValueChangedDelegate(OnTabChanged);
		m_tabListener.SetValueChangedDelegate(OnTabChanged);
		m_tabRecent.SetValueChangedDelegate(OnTabChanged);
		
		m_emotBtn.SetValueChangedDelegate(OnEmotMenu);
		m_btnSend.SetValueChangedDelegate(OnSend);
		m_btnBlock.SetValueChangedDelegate(OnBlock);
		m_btnFollow.SetValueChangedDelegate(OnFollow);
		m_btnSendFlower.SetValueChangedDelegate(OnSendFlower);
		m_btnDelete.SetValueChangedDelegate(OnDelete);
		
		NetSender.Instance.SendGetSocialInfo();
		m_btnAdd.SetValueChangedDelegate(OnAddFriend);
		
		// Diamond info is requested only when none is cached locally.
		if (LocalLogic.m_socialInfo.m_diamondInfo == null)
		{
			NetSender.Instance.SendSocialGetDiamondInfo(Globals.ME.m_Property.iId);
		}
		
		m_subSocialInfo = EventManager.Subscribe("net:social_info");
		// The direct cast throws if args[0] is not an S2C_SocialInfo.
		m_subSocialInfo.Handler = (args)=>{
			S2C_SocialInfo info = (S2C_SocialInfo)args[0];
			OnRefreshSocialInfo(info);
		};
		
		// Creates page 0, the only page RefreshList fills.
		m_list.AddPage();
		
		m_newMsgHintFriend.Hide(true);
		m_newMsgHintRecent.Hide(true);
		m_newMsgHintListener.Hide(true);
		
		CheckNewMsg();
	}

	protected override void Start ()
	{
		base.Start();
		SetTab(TabType.Friends);
		
		m_input.Text = string.Empty;
		// Every chat and action control starts disabled. SetCurrentTarget enables them according
		// to the chosen contact.
		m_emotBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_btnSend.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_btnBlock.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_btnFollow.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_btnSendFlower.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_btnDelete.Hide(true);
		m_chatBoxBg.PlayAnim("disabled");
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unsubscribes so the handler no longer reaches this destroyed page. The pending loader is
		// removed as well.
		if (m_subSocialInfo != null)
		{
			m_subSocialInfo.Unsubscribe();
		}
		if (m_pmGetter != null)
		{
			GameObject.Destroy(m_pmGetter);
		}
	}
	
	protected override void Update ()
	{
		base.Update();
	}
	
	public override void Close ()
	{
		// Destroys the whole page object, which triggers OnDestroy's cleanup.
		GameObject.Destroy(gameObject);
	}
	
	public void SetTab(TabType t)
	{
		switch (t)
		{
		case TabType.Friends:
			m_tabFriends.Value = true;
			break;
		case TabType.Recent:
			m_tabRecent.Value = true;
			break;
		case TabType.Listener:
			m_tabListener.Value = true;
			break;
		case TabType.BlackList:
			m_tabBlocked.Value = true;
			break;
		}
	}
	
	void OnTabChanged(IUIObject o)
	{
		var rb = ((UIRadioBtn)o);
		// Returns early for the button that was just cleared, so the layout and refresh run only
		// for the newly selected tab.
		if (!rb.Value) return;
		
		if (rb == m_tabFriends)
		{
			// The Friends list is 478 high to leave room for the add button and sp. The other tabs
			// use 572, which is 94 more.
			m_list.SetSize(new Vector2(m_list.m_size.x, 478));
			m_btnAdd.Hide(false);
			m_sp.Hide(false);
		}
		else
		{
			m_list.SetSize(new Vector2(m_list.m_size.x, 572));
			m_btnAdd.Hide(true);
			m_sp.Hide(true);
		}
		// Keeps the arrow 20 above the list bottom: y is -458 for height 478 and -552 for height
		// 572.
		m_downArrow.transform.localPosition = new Vector3(133, -m_list.m_size.y + 20, -1);
		
		RefreshList();
	}
	
	void OnRefreshSocialInfo(S2C_SocialInfo info)
	{
		m_socialInfo = info;
		RefreshList();
	}
	
	void RefreshList()
	{
		if (m_socialInfo == null) return;
		
		if (m_tabFriends.Value)
		{
			RefreshList(m_socialInfo.follow);
		}
		else if (m_tabListener.Value)
		{
			RefreshList(m_socialInfo.followed);
		}
		else if (m_tabBlocked.Value)
		{
			RefreshList(m_socialInfo.blacklist);
		}
		else if (m_tabRecent.Value)
		{
			RefreshList(m_socialInfo.recent);
		}
	}
	
	void RefreshList(List<Socialist> lst)
	{
		// The page is cleared before the null check, so a null list shows an empty page.
		m_list.ClearPage(0);
		m_list.ClearPageSelection(0);
		if (lst == null) return;
		var pmMgr = LocalLogic.m_socialInfo.m_pmManager;
		var newPms = pmMgr.GetNewPMs();
		// Uids of the senders of unread messages, used to move those contacts to the top.
		var newPmIdSet = new HashSet<int>();
		foreach (var item in newPms)
		{
			newPmIdSet.Add(item.m_senderUid);
		}
		
		// Sorts a copy so the list held in m_socialInfo keeps its order.
		var sorted_lst = new List<Socialist>(lst);
		
		// Unread senders come first, then online contacts; everything else compares equal. For
		// example, an offline contact with an unread message sorts before an online one without.
		// List.Sort is unstable, so equal entries may change places.
		sorted_lst.Sort((s1, s2)=>{
			if (newPmIdSet.Contains(s1.uid) && !newPmIdSet.Contains(s2.uid))
			{
				return -1;
			}
			if (newPmIdSet.Contains(s2.uid) && !newPmIdSet.Contains(s1.uid))
			{
				return 1;
			}
			if (s1.isOnline && !s2.isOnline)
			{
				return -1;
			}
			if (s2.isOnline && !s1.isOnline)
			{
				return 1;
			}
			return 0;
		});
		
		foreach (var item in sorted_lst)
		{
			// Copied into locals so each row's delegate captures its own entry.
			var uid1 = item.uid;
			var s = item;
			System.Action deleg = ()=>{SetCurrentTarget(s);};
			// The row data is uid, name, army name, online flag, click callback and job, in the
			// order the row template reads them.
			var index = m_list.AddItem(0, new object[]{uid1, item.name, item.armyName, item.isOnline, deleg, item.job});
			// Selects the current target's row again by uid, because rows are rebuilt on every
			// refresh.
			if (m_currentTarget != null && m_currentTarget.uid == item.uid)
			{
				m_list.SelectItem(0, index);
			}
		}
		// Reapplies the stored target to the header and buttons and restarts its message loader.
		// Does nothing if no target has been chosen.
		SetCurrentTarget(m_currentTarget);
	}
	
	void SetCurrentTarget(Socialist s)
	{
		// A null target is ignored, so the previous contact stays shown.
		if (s == null) return;
		m_currentTarget = s;
		m_targetName.Text = GUIColors.C1 + s.name;
		m_targetArmy.Text = GUIColors.C1 + s.armyName;
		m_targetOnline.Text = s.isOnline ? GUIColors.C4 + "在线" : GUIColors.C9 + "离线";
		m_disableFrame.gameObject.active = false;
		
		CharacterData characterData = Globals.Instance.CharacterTable.GetCharacter(s.job);
		m_headIcon.SetIcon(characterData.m_icon);

		// Chat, send and flower are allowed unless the contact is blocked; a blocked contact also
		// gets a disabled Block button. A contact the player does not follow gets Follow, and a
		// followed one gets Delete, which unfollows.
		var can_chat = !LocalLogic.m_socialInfo.IsInBlockList(s.uid);
		var is_recent = !LocalLogic.m_socialInfo.IsFollowed(s.uid);
		var can_send_flower = can_chat;
		m_btnBlock.SetControlState(can_chat ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		if (is_recent)
		{
			m_btnFollow.Hide(false);
			m_btnFollow.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			m_btnDelete.Hide(true);
		}
		else
		{
			m_btnFollow.Hide(true);
			m_btnFollow.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			m_btnDelete.Hide(false);
		}
		m_btnSendFlower.SetControlState(can_send_flower ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		if (!can_chat)
		{
			m_chatBoxBg.PlayAnim("disabled");
			m_emotBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_btnSend.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		else
		{
			m_chatBoxBg.StopAnim();
			m_emotBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			m_btnSend.SetControlState(UIButton.CONTROL_STATE.NORMAL);			
		}

		// If no messages are cached for this uid, opens the dialog on the server. The loader below
		// picks the messages up once they arrive.
		var pmList = LocalLogic.m_socialInfo.m_pmManager.GetPrivateMessages(s.uid);
		if (pmList == null)
		{
			NetSender.Instance.SendSocialOpenPMDialog(s.uid);
		}
		
		// Destroys the old loader so a previous contact's messages cannot fill the chat view.
		if (m_pmGetter != null)
		{
			GameObject.Destroy(m_pmGetter);
		}
		m_pmGetter = new GameObject("pmGetter");
		var ado = m_pmGetter.AddComponent<AutoDestroyObject>();
		// Fills the chat view and returns true once messages for s.uid exist; returns false while
		// they are still missing.
		ado.m_match = (oo)=>{
			pmList = LocalLogic.m_socialInfo.m_pmManager.GetPrivateMessages(s.uid);
			if (pmList != null)
			{
				SetChatData(pmList);
				return true;
			}
			return false;
		};
	}
	
	void SetChatData(List<PMData> data)
	{
		m_chatView.Clear();
		foreach (var item in data)
		{
			AddPM(item);
		}
		// Runs after the rebuild, since hints skip messages from the current target.
		CheckNewMsg();
	}
	
	void OnEmotMenu(IUIObject o)
	{
		// After the hide callback destroys the menu, Unity's overloaded null check treats
		// m_emotMenu as null, so the menu can be opened again.
		if (m_emotMenu != null) return;
		m_emotMenu = Instantiate(m_emotMenuPrefab) as EmotMenu;
		m_emotMenu.transform.parent = transform.Find("contents");
		// x is 820 minus the menu width; y lifts the menu by its own height above the chat box
		// row; z -4 puts it in front.
		m_emotMenu.transform.localPosition = new Vector3(820-m_emotMenu.m_size.x, m_emotBtn.transform.parent.localPosition.y + m_emotMenu.m_size.y, -4);
		m_emotMenu.m_hideMenuCallback = em=>{
			Destroy(em.gameObject);
		};
		m_emotMenu.m_callback = emot=>{
			var ki = new KEYBOARD_INFO();
			string text = m_input.GetInputText(ref ki);
			// Inserts the emote character at the caret and moves the caret past it.
			text = text.Insert(ki.insert, SpriteFont.GetEmotChar(emot).ToString());
			ki.insert ++;
			m_input.SetInputText(text, ref ki.insert);
		};
	}
	
	void OnSend(IUIObject o)
	{
		if (m_currentTarget != null)
		{
			// Sends the text returned by GetWord for the input, not the raw input, then clears the
			// field.
			var content = Globals.Instance.SensitiveWordTable.GetWord(m_input.Text);
			NetSender.Instance.SendPrivateMsg(m_currentTarget.uid, content);
			m_input.Text = string.Empty;
		}
	}
	
	public void AddPM(PMData d)
	{
		bool addToChatView = false;
		if (m_currentTarget != null)
		{
			// A message belongs to the open conversation when the target is its sender or its
			// other party.
			if (m_currentTarget.uid == d.m_senderUid || m_currentTarget.uid == d.m_otherId)
			{
				m_chatView.Add(new object[]{d});
				m_chatView.Scroll = int.MaxValue;
				addToChatView = true;
			}
		}
		// A new message updates the hints and the unread-first ordering. It stays marked new only
		// if it was not shown in the chat view.
		if (d.m_new)
		{
			CheckNewMsg();
			RefreshList();
			d.m_new = !addToChatView;
		}
	}
	
	void CheckNewMsg()
	{
		var show_friend = false;
		var show_recent = false;
		var show_listener = false;
		var newPMs = LocalLogic.m_socialInfo.m_pmManager.GetNewPMs();
		if (newPMs.Count != 0)
		{
			foreach (var item in newPMs)
			{
				// Messages from the open contact never light a hint.
				if (m_currentTarget != null && item.m_senderUid == m_currentTarget.uid)
				{
					continue;
				}
				// One sender can light several tabs.
				show_friend |= LocalLogic.m_socialInfo.IsFollowed(item.m_senderUid);
				show_recent |= LocalLogic.m_socialInfo.IsInRecent(item.m_senderUid);
				show_listener |= LocalLogic.m_socialInfo.IsInListener(item.m_senderUid);
			}
		}
		m_newMsgHintFriend.Hide(!show_friend);
		m_newMsgHintRecent.Hide(!show_recent);
		m_newMsgHintListener.Hide(!show_listener);
	}
	
	void OnBlock(IUIObject o)
	{
		if (m_currentTarget != null)
		{
			NetSender.Instance.SendSocialBlock(m_currentTarget.uid, string.Empty);
		}
	}
	
	void OnFollow(IUIObject o)
	{
		if (m_currentTarget != null)
		{
			NetSender.Instance.SendSocialFollow(m_currentTarget.uid, string.Empty);
		}
	}
	
	void OnSendFlower(IUIObject o)
	{
		if (m_currentTarget != null)
		{
			Globals.Instance.GUIManagerMobile.Create_Flower(m_currentTarget);
			// Opens the flower window for the target, then closes this page.
			Close();
		}
	}
	
	void OnDelete(IUIObject o)
	{
		if (m_currentTarget != null)
		{
			NetSender.Instance.SendSocialUnfollow(m_currentTarget.uid, string.Empty);
		}
	}
	
	void OnAddFriend(IUIObject o)
	{
		var obj = Instantiate(m_addFriendPrefab) as AddFriendDialog;
		obj.transform.parent = transform;
		// Offset from the page origin by half the standard screen size, pulled back by half the
		// dialog background's size, at z -10 so it draws in front of the page.
		obj.transform.localPosition = new Vector3(
			MWGUIManagerMobile.StandardHalfScreenSize.x - obj.m_bg.m_size.x * .5f,
			-MWGUIManagerMobile.StandardHalfScreenSize.y + obj.m_bg.m_size.y * .5f, -10);
	}
	
	public void StartChat(int uid)
	{
		// Builds a temporary Socialist from another player's actor and marks it online. SetTab
		// runs first, so the target set after it is the one left selected.
		var getter = Globals.Instance.OtherPlayerManager.GetPlayer(uid);
		var actor = getter.Actor;
		var s = new Socialist();
		s.uid = uid;
		s.job = actor.m_Property.m_jobID;
		s.isOnline = true;
		s.name = actor.m_Property.m_name;
		s.armyName = actor.m_Property.m_mainPro.m_armyName;
		SetTab(TabType.Recent);
		SetCurrentTarget(s);
	}
}
