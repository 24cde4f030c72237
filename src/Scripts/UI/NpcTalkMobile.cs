/*
 * Runs an NPC dialog window. Run stores the NPC and a source tag, then a coroutine plays the NPC's
 * voice, loads its portrait and builds links on page 0 for that NPC's quests and services. The
 * window closes once the player is more than 5 units away. Quest links lead through one or two
 * text steps to an accept or finish request, and the reply arrives through a "net:quest_return"
 * subscription that keeps the list disabled until it comes. After a successful reply the links are
 * rebuilt if the NPC still has available or finished quests; otherwise the window closes.
 */
using System.Collections;
using ixtador;
using UnityEngine;

public class NpcTalkMobile : MWGUIPageMobile
{
	public Actor m_npc;

	/// <summary>
	/// Source tag passed to PlayerDataCollector with each accepted or finished quest.
	/// </summary>
	private string m_src;

	/// <summary>
	/// Only one quest-return subscription exists at a time: ListeningQuestReturn replaces it and
	/// OnDestroy releases it.
	/// </summary>
	private ISubscriber m_subQuestReturn;

	private ISubscriber m_subCloseAll;

	private UIButton m_closeBtn;

	private MWGridList m_list;

	private MWSuperLabel m_talkText;

	private SpriteRoot m_npcPic;

	private Transform m_pic;

	protected override void Awake()
	{
		base.Awake();
		base.transform.localPosition = new Vector3(0f - MWGUIManagerMobile.StandardHalfScreenSize.x, MWGUIManagerMobile.StandardHalfScreenSize.y, MWGUIManagerMobile.m_guiz_NpcTalk);
		m_closeBtn = GetComp<UIButton>("closeBtn");
		m_closeBtn.SetValueChangedDelegate(delegate
		{
			Close();
		});
		m_list = GetComp<MWGridList>("contents/list");
		m_talkText = GetComp<MWSuperLabel>("contents/textFrame/text");
		m_pic = GetComp<Transform>("contents/npcFrame/pic");
		m_subCloseAll = EventManager.Subscribe("gui:close_all_window");
		m_subCloseAll.Handler = delegate
		{
			Close();
		};
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_subQuestReturn != null)
		{
			m_subQuestReturn.Unsubscribe();
		}
		if (m_subCloseAll != null)
		{
			m_subCloseAll.Unsubscribe();
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	public void Run(Actor npc, string src)
	{
		m_npc = npc;
		m_src = src;
		StartCoroutine(DoRun());
	}

	/// <summary>
	/// Replaces any current portrait with a copy of the given prefab, parented under the pic frame
	/// at its origin. Passing null just removes the old portrait.
	/// </summary>
	public void SetNpcPicPrefab(SpriteRoot npcPic)
	{
		if (m_npcPic != null)
		{
			Object.Destroy(m_npcPic.gameObject);
		}
		if (npcPic != null)
		{
			GameObject gameObject = Object.Instantiate(npcPic.gameObject) as GameObject;
			m_npcPic = gameObject.GetComponent<SpriteRoot>();
			m_npcPic.transform.parent = m_pic;
			m_npcPic.transform.localPosition = Vector3.zero;
		}
	}

	private IEnumerator DoRun()
	{
		m_list.AddPage();
		NPCTalkData td = Globals.Instance.NPCTalkTable.GetNPCTalkData(m_npc.m_Property.iId);
		if (td != null && !string.IsNullOrEmpty(td.m_voice))
		{
			Globals.Instance.SoundManager.PlayVoice(td.m_voice, m_npc.transform.position);
		}
		// The loader is an enumerator that the loop below steps by hand, once per frame. Its
		// callback installs the portrait only if the loaded object has a SpriteRoot.
		IEnumerator ie = Globals.Instance.BundleManager.GetLoader("NPCPics", m_npc.m_Property.m_icon, true, delegate(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if (!(gameObject == null))
			{
				SpriteRoot component = gameObject.GetComponent<SpriteRoot>();
				if (component != null)
				{
					SetNpcPicPrefab(component);
				}
			}
		});
		RefreshContent();
		Actor me = Globals.ME;
		// Loops while the player is within 5 units of the NPC, and the loader only advances during
		// this time. Walking out of range ends the loop and closes the window.
		while ((m_npc.transform.position - me.transform.position).magnitude <= 5f)
		{
			// Once MoveNext returns false, the loader is dropped so it is not stepped again.
			if (ie != null && !ie.MoveNext())
			{
				ie = null;
			}
			yield return 0;
		}
		Close();
	}

	private string NameText
	{
		set
		{
		}
	}

	private string TalkText
	{
		set
		{
			m_talkText.Text = GUIColors.C1 + value;
		}
	}

	/// <summary>
	/// Builds links in a fixed order: finished quests this NPC completes, then available quests
	/// this NPC gives that the player's level allows, then accepted quests from this NPC, then
	/// service links. talkData is dereferenced directly, so the NPC needs an entry in the talk
	/// table.
	/// </summary>
	private void RefreshContent()
	{
		NPCTalkData talkData = Globals.Instance.NPCTalkTable.GetNPCTalkData(m_npc.m_Property.iId);
		NameText = talkData.m_name;
		TalkText = talkData.m_talkContent;
		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		foreach (QuestInfo finishedQuest in mainPlayer.m_Property.m_mainPro.m_finishedQuests)
		{
			if (finishedQuest.questData.m_finNpcID != m_npc.m_Property.iId)
			{
				continue;
			}
			// Each link captures its own quest variable, so a click opens the quest it was made
			// for.
			QuestInfo qi = finishedQuest;
			AddLinkLabel(string.Format("{0}{1} (已完成)", GUIColors.C4, finishedQuest.questData.m_name), delegate
			{
				ClearLinks();
				SetFinQuest1(qi);
			});
		}
		foreach (QuestInfo keJieQuest in mainPlayer.m_Property.m_mainPro.GetKeJieQuest())
		{
			// Available quests above the player's level are skipped before the NPC check; for
			// example, a level 10 player never sees a quest that needs level 12.
			if (mainPlayer.m_Property.m_level < keJieQuest.questData.m_needLevel)
			{
				continue;
			}
			Debug.Log("name: " + keJieQuest.questData.m_name + " lvl: " + keJieQuest.questData.m_needLevel + " id:" + keJieQuest.questData.m_id);
			if (keJieQuest.questData.m_getNpcID != m_npc.m_Property.iId)
			{
				continue;
			}
			QuestInfo qi2 = keJieQuest;
			AddLinkLabel(string.Format("{0}{1} (可接)", GUIColors.C1, keJieQuest.questData.m_name), delegate
			{
				ClearLinks();
				SetGetQuest1(qi2);
			});
		}
		foreach (QuestInfo acceptedQuest in mainPlayer.m_Property.m_mainPro.m_acceptedQuests)
		{
			if (acceptedQuest.questData.m_getNpcID != m_npc.m_Property.iId)
			{
				continue;
			}
			QuestInfo qi = acceptedQuest;
			AddLinkLabel(string.Format("{0}{1}[#ffffff](已接)", GUIColors.C5, acceptedQuest.questData.m_name), delegate
			{
				// An accepted quest shows its enquiry text and a single reply link that only
				// closes the window.
				TalkText = qi.questData.m_enqStr;
				ClearLinks();
				SetOkLink(qi.questData.m_enqAnsStr);
			});
		}
		RefreshFunctions();
	}

	/// <summary>
	/// Checks the NPC's two function slots and skips any set to none. Hire and skill links appear
	/// only when those features are unlocked for the player, and the compressTime link only on
	/// platforms other than apple2. Each service link opens its window and then closes this dialog.
	/// </summary>
	private void RefreshFunctions()
	{
		NPCTalkData talkData = Globals.Instance.NPCTalkTable.GetNPCTalkData(m_npc.m_Property.iId);
		NPCFuncType[] funcTypes = new NPCFuncType[2]
		{
			talkData.m_funcType1,
			talkData.m_funcType2
		};
		foreach (NPCFuncType funcType in funcTypes)
		{
			if (funcType == NPCFuncType.none)
			{
				continue;
			}
			switch (funcType)
			{
			case NPCFuncType.hire:
				if (Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.checkUnlocked(UILockType.com_pet))
				{
					AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, "伙伴"), delegate
					{
						Globals.Instance.GUIManagerMobile.Create_PetRecruit(talkData.m_id);
						Close();
					});
				}
				break;
			case NPCFuncType.shop:
				AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, "道具商店"), delegate
				{
					Globals.Instance.GUIManagerMobile.Create_Shop(Globals.Instance.SceneManager.SceneID, NPCFuncType.shop);
					Close();
				});
				break;
			case NPCFuncType.zhuangbeiShop:
				AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, "装备商店"), delegate
				{
					Globals.Instance.GUIManagerMobile.Create_Shop(Globals.Instance.SceneManager.SceneID, NPCFuncType.zhuangbeiShop);
					Close();
				});
				break;
			case NPCFuncType.exchange:
				AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, "勋章兑换"), delegate
				{
					Globals.Instance.GUIManagerMobile.Create_Shop(Globals.Instance.SceneManager.SceneID, NPCFuncType.exchange);
					Close();
				});
				break;
			case NPCFuncType.skill:
				if (Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.checkUnlocked(UILockType.com_skill_puton))
				{
					AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, "技能领悟"), delegate
					{
						Globals.Instance.GUIManagerMobile.Create_SkillGet();
						Close();
					});
				}
				break;
			case NPCFuncType.secretshop:
				AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, "神秘商人"), delegate
				{
					Globals.Instance.GUIManagerMobile.Create_ShopSecret();
					Close();
				});
				break;
			case NPCFuncType.jbpmqSongQu:
				AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, "仓库"), delegate
				{
					Globals.Instance.GUIManagerMobile.Create_JBPMQ();
					// The static warehouse flag is set after the window has been created.
					UI_JBPMQ.OPEN_WAREHOUSE = true;
					Close();
				});
				break;
			case NPCFuncType.compressTime:
				if (GameDefine.PlatformType != ixtador.PlatformUser.PlatformType.apple2)
				{
					AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, "兑换礼券"), delegate
					{
						Globals.Instance.GUIManagerMobile.CreateActivationCodeWindow();
						Close();
					});
				}
				break;
			}
		}
	}

	/// <summary>
	/// Clears all links and re-enables page 0, undoing any disable left by a pending request.
	/// </summary>
	private void ClearLinks()
	{
		m_list.ClearAll();
		m_list.SetPageEnabled(0, true);
	}

	public void AddLinkLabel(string text, System.Action callback)
	{
		m_list.AddItem(0, text, callback);
	}

	/// <summary>
	/// Disables page 0 so no link can be clicked during the request. Any quest-return event
	/// re-enables it after the callback runs, whichever quest the event names.
	/// </summary>
	private void ListeningQuestReturn(System.Action<S2C_QuestReturn> callback)
	{
		if (m_subQuestReturn != null)
		{
			m_subQuestReturn.Unsubscribe();
		}
		m_list.SetPageEnabled(0, false);
		m_subQuestReturn = EventManager.Subscribe("net:quest_return");
		m_subQuestReturn.Handler = delegate(object[] objs)
		{
			callback(objs[0] as S2C_QuestReturn);
			m_list.SetPageEnabled(0, true);
		};
	}

	/// <summary>
	/// Counts available quests from this NPC at the player's level plus finished quests this NPC
	/// completes; accepted quests are not counted. On any match it rebuilds the links and returns
	/// true. For example, after the last available quest is accepted with none finished, it returns
	/// false and the caller closes the window.
	/// </summary>
	private bool CheckAndRefreshQuestLinks()
	{
		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		int num = 0;
		int iId = m_npc.m_Property.iId;
		foreach (QuestInfo keJieQuest in mainPlayer.m_Property.m_mainPro.GetKeJieQuest())
		{
			if (keJieQuest.questData.m_getNpcID == iId && mainPlayer.m_Property.m_level >= keJieQuest.questData.m_needLevel)
			{
				num++;
			}
		}
		foreach (QuestInfo finishedQuest in mainPlayer.m_Property.m_mainPro.m_finishedQuests)
		{
			if (finishedQuest.questData.m_finNpcID == iId)
			{
				num++;
			}
		}
		if (num > 0)
		{
			ClearLinks();
			RefreshContent();
		}
		return num > 0;
	}

	private void InvalidateAllLinks()
	{
		m_list.SetPageEnabled(0, false);
	}

	/// <summary>
	/// Sends the accept request, blocks the links and waits for a reply. Only a reply for this
	/// quest with result 0 records the quest and then refreshes or closes the window.
	/// </summary>
	private void DoAcceptQuest(QuestInfo qi)
	{
		Debug.Log("send accept quest: " + qi.questData.m_id);
		NetSender.Instance.SendAccpetQuest(m_npc.m_Property.iId, qi.questData.m_id);
		InvalidateAllLinks();
		ListeningQuestReturn(delegate(S2C_QuestReturn qr)
		{
			if (qr.questID == qi.questData.m_id && qr.result == 0)
			{
				PlayerDataCollector.Instance.AddQuest(qi.questData.m_id, qi.GetState().ToString(), m_src, false);
				if (!CheckAndRefreshQuestLinks())
				{
					Close();
				}
			}
		});
	}

	/// <summary>
	/// Replaces the talk text with the given text followed by the quest's experience and silver
	/// rewards.
	/// </summary>
	private void SetQuestRewardStr(QuestInfo qi, string text)
	{
		TalkText = string.Format("{0}{1}\n奖励：经验 {2}{3} 银币 {4}", text, GUIColors.C4, qi.questData.m_rewardExp, GUIColors.C4, qi.questData.m_rewardMoney);
	}

	/// <summary>
	/// Shows the first give text. With no next-step label it appends the rewards and adds an accept
	/// link right away; otherwise it adds a link to the second step.
	/// </summary>
	private void SetGetQuest1(QuestInfo qi)
	{
		TalkText = qi.questData.m_getStr1;
		if (string.IsNullOrEmpty(qi.questData.m_getNextStr))
		{
			SetQuestRewardStr(qi, qi.questData.m_getStr1);
			AddLinkLabel(GUIColors.C1 + "接取任务", delegate
			{
				DoAcceptQuest(qi);
			});
		}
		else
		{
			AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, qi.questData.m_getNextStr), delegate
			{
				ClearLinks();
				SetGetQuest2(qi);
			});
		}
	}

	private void SetGetQuest2(QuestInfo qi)
	{
		SetQuestRewardStr(qi, qi.questData.m_getStr2);
		AddLinkLabel(GUIColors.C1 + "接取任务", delegate
		{
			DoAcceptQuest(qi);
		});
	}

	/// <summary>
	/// Same flow as DoAcceptQuest, but it sends a finish request instead.
	/// </summary>
	private void DoFinishQuest(QuestInfo qi)
	{
		Debug.Log("SendFinishQuest");
		NetSender.Instance.SendFinishQuest(m_npc.m_Property.iId, qi.questData.m_id);
		InvalidateAllLinks();
		System.Action<S2C_QuestReturn> callback = delegate(S2C_QuestReturn qr)
		{
			if (qr.questID == qi.questData.m_id && qr.result == 0)
			{
				PlayerDataCollector.Instance.AddQuest(qi.questData.m_id, qi.GetState().ToString(), m_src, false);
				if (!CheckAndRefreshQuestLinks())
				{
					MWDebug.Log("Close!!");
					Close();
				}
			}
		};
		ListeningQuestReturn(callback);
	}

	/// <summary>
	/// Mirrors SetGetQuest1 for handing in: a finish link right away, or a step to SetFinQuest2
	/// when a next label exists. No reward text is shown here.
	/// </summary>
	private void SetFinQuest1(QuestInfo qi)
	{
		TalkText = qi.questData.m_finStr1;
		if (string.IsNullOrEmpty(qi.questData.m_finNextStr))
		{
			AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, qi.questData.m_finAnsStr), delegate
			{
				DoFinishQuest(qi);
			});
		}
		else
		{
			AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, qi.questData.m_finNextStr), delegate
			{
				ClearLinks();
				SetFinQuest2(qi);
			});
		}
	}

	private void SetFinQuest2(QuestInfo qi)
	{
		TalkText = qi.questData.m_finStr2;
		AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, qi.questData.m_finAnsStr), delegate
		{
			DoFinishQuest(qi);
		});
	}

	/// <summary>
	/// Adds a single link that only closes the window.
	/// </summary>
	private void SetOkLink(string oktext)
	{
		AddLinkLabel(string.Format("{0}{1}", GUIColors.C1, oktext), delegate
		{
			Close();
		});
	}
}
