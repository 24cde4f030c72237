/*
 * Turns incoming Message objects into a row of mail buttons under this object, and shows a mail's
 * text in a message box when its button is tapped. AddMail reads mail.type and the key/value pairs
 * in strElements to build the display text and an optional OK action. The helper methods at the
 * bottom turn tournament state numbers into labels and day numbers for that text. The button's
 * click handler later opens the box, runs the chosen action and removes the mail. m_mails holds
 * one entry per live button in arrival order, Reposition lays buttons out from that order, and a
 * "system:reset" event subscribed in Start destroys every button and empties the list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class MailBoxMobile : MonoBehaviour
{
	/// <summary>
	/// Template cloned once per mail in AddMail; each clone becomes one entry's button.
	/// </summary>
	public UIButton m_mailBtnPrefab;
	
	/// <summary>
	/// One entry per button on screen, in the order mails arrived. The list index decides the x
	/// slot in AddMail and Reposition, and entries leave only through RemoveMail or the reset
	/// handler.
	/// </summary>
	private List<MailInfo> m_mails = new List<MailInfo>();

	/// <summary>
	/// Pairs a created button with the mail it shows. As a struct it is copied into the list and
	/// into the click closure, and List.Remove finds it by comparing field values; each entry holds
	/// its own freshly instantiated button.
	/// </summary>
	private struct MailInfo {
		public UIButton m_btn;
		public Message m_mail;
	}
	
	/// <summary>
	/// Kept in a field so the subscription returned by EventManager outlives Start; its Handler is
	/// set right after subscribing.
	/// </summary>
	private ISubscriber m_subSystemReset;
	
	// Use this for initialization
	void Start ()
	{
			this.m_subSystemReset = EventManager.Subscribe("system:reset");
			// Every button GameObject is destroyed before the list is cleared, so no entry is left
			// pointing at a destroyed button. Unity defers the actual destruction to the end of
			// the frame, but the list is emptied at once.
			this.m_subSystemReset.Handler = new Action<object[]>(delegate(object[] args)
			{
				foreach(var m in this.m_mails) {
					Destroy(m.m_btn.gameObject);
				}
				this.m_mails.Clear();

			});
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Each case reads mail.strElements as key/value pairs. A key seen twice keeps its last value,
	/// and a missing key leaves the local default. int.Parse and bool.Parse throw on text they
	/// cannot read, and such an exception leaves AddMail before the mail is added to m_mails.
	/// </summary>
	public void AddMail(Message mail)
	{
		MailInfo mi;
		// Created before the switch, so unknown types and empty texts still get a button.
		mi.m_btn = Instantiate(m_mailBtnPrefab) as UIButton;
		mi.m_mail = mail;
		
		// These defaults hold unless a case overrides them: a plain OK box, no action and null
		// captions. cancelCallback is never assigned in this method, so Cancel only removes the
		// mail.
		var btnType = MessageBoxMobile.ButtonType.OK;
		Action okCallback = null;
		Action cancelCallback = null;
		string okStr = null;
		string cancelStr = null;
		// Stays empty for unknown types and for cases whose table lookup fails; the button is
		// still added and then shows an empty box.
		string msg = string.Empty;

		switch(mail.type) {
		case 2:
		{
			bool r = false;
			string name = string.Empty;
			int rank = 0;

			// Key 105 is the challenge result. A win keeps the rank, so only the loss text uses
			// the rank from key 107.
			foreach (var i in mail.strElements)
			{
				if(i.key == 106) {
					name = i.value;
				} else if(i.key == 107) {
					rank = int.Parse(i.value);
				} else if(i.key == 105) {
					r = bool.Parse(i.value.ToLower());
				}
			}
			
			if (r) {
				msg = MultiLang.Format("`c1`{0}在竞技场挑战你，你胜利了，名次不变！", name);
			} else {
				msg = MultiLang.Format("`c1`{0}在竞技场挑战你，你失败了，名次降至第{1}名！", name, rank);
			}
		}
			break;
		case 1:
		{
			string rank = string.Empty;
			string damage = string.Empty;
			string money = string.Empty;
			string rep = string.Empty;

			// All four values stay raw strings and are inserted unchanged, so nothing in this case
			// can fail to parse.
			foreach (var i in mail.strElements)
			{
				if(i.key == 101) {
					rank = i.value;
				} else if(i.key == 102) {
					damage = i.value;
				} else if(i.key == 103) {
					money = i.value;
				} else if(i.key == 104) {
					rep = i.value;
				}
			}
			
			msg = MultiLang.Format("`c1`本次战斗你排名第`c5`{0}`c1`名，对BOSS造成`c5`{1}`c1`伤害，获得银币`c5`{2}`c1`，声望`c5`{3}`c1`！", rank, damage, money, rep);
		}
			break;
		case 3:
		{
			string uname = string.Empty;
			int cid = 0;

			foreach (var i in mail.strElements)
			{
				if(i.key == 108) {
					uname = i.value;
				} else if(i.key == 118) {
					cid = int.Parse(i.value);
				}
			}

			msg = MultiLang.Format("`c1`你已经被`c5`{0}`c1`关注了。", uname);
			// The follow action is offered only when the sender, identified by key 118, is not
			// already followed; otherwise the box keeps the plain OK default.
			if(!LocalLogic.m_socialInfo.IsFollowed(cid)) {
				okStr = "GuanZhu";
				btnType = MessageBoxMobile.ButtonType.OKCancel;
				// Captures uname, so pressing OK sends the name read from key 108.
				okCallback = delegate() {
					NetSender.Instance.SendSocialFollow(0, uname);
				};
			}
		}
			break;
		case 4:
		{
			string uname = string.Empty;
			string count = string.Empty;
			string honour = string.Empty;
			string rep = string.Empty;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 109) {
					uname = i.value;
				} else if(i.key == 110) {
					count = i.value;
				} else if(i.key == 121) {
					honour = i.value;
				} else if(i.key == 104) {
					rep = i.value;
				}
			}

            msg = MultiLang.Format("`c1`刚才`c5`{0}`c1`送给你`c5`{1}`c1`朵鲜花，获得荣誉{2}，声望{3}", uname, count, honour, rep);
		}
			break;
		case 5:
		{
			string guildName = string.Empty;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 111) {
					guildName = i.value;
				}
			}
			
			msg = MultiLang.Format("`c1`你所在的公会【`c5`{0}`c1`】已被解散，请重新申请加入或创建新的公会。", guildName);
		}
			break;
		case 6:
		{
			int armyid = 0;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 112) {
					armyid = int.Parse(i.value);
				}
			}
			
			// Key 112 picks a row of ArmyCakeTable, whose name, exp, contribution and money fields
			// fill the text.
			ArmyCakeData army = Globals.Instance.ArmyCakeTable.GetArmyDataById(armyid);

			msg = MultiLang.Format("`c1`通过公会成员的集体合作,您的公会在食神中做出【`c5`{0}`c1`】，获得公会经验`c5`{1}`c1`，贡献点`c5`{2}`c1`，银币`c5`{3}`c1`", army.m_name, army.m_exp, army.m_contribution, army.m_money);
		}
			break;
		case 7:
		{
			string roundStr = string.Empty;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 113) {
					roundStr = i.value;
				}
			}
			
			msg = MultiLang.Format("`c1`第{0}轮公会战即将开始，你可以进入战场观看战况。", roundStr);

			btnType = MessageBoxMobile.ButtonType.OKCancel;
			// m_pvpState is read when OK is tapped, not when the mail arrives, so the enter
			// request is sent only if the state is 5 at that moment.
			okCallback = delegate() {
				if(Globals.PPM.m_pvpState == 5) {
					NetSender.Instance.SendEnterArmyBattle(0);
				}
			};
			okStr = "JingRuZhanChang";

		}
			break;
		case 8:
		{
			string roundStr = string.Empty;
			string nameA = string.Empty;
			string nameB = string.Empty;
			// Defaults to true, so without key 115 the text names nameA (key 111) as the winner.
			bool r = true;

			foreach (var i in mail.strElements)
			{
				if(i.key == 113) {
					roundStr = i.value;
				} else if(i.key == 111) {
					nameA = i.value;
				} else if(i.key == 114) {
					nameB = i.value;
				} else if(i.key == 115) {
					r = bool.Parse(i.value.ToLower());
				}
			}
			
			msg = MultiLang.Format("`c1`在第{0}轮【{1}】和【{2}】的对阵中，【{3}】获得了胜利，将会晋级下一轮争夺！", roundStr, nameA, nameB, r ? nameA : nameB);
		}
			break;
		case 9:
		{
			int idItem = 0;
			int itemCount = 0;
			String name = "";
			int money = 0;
			int repu = 0;
			int honour = 0;
			String str = "冠军";

			foreach (var i in mail.strElements)
			{
				if(i.key == 116) {
					idItem = int.Parse(i.value);
				}

				if(i.key == 117) {
					itemCount = int.Parse(i.value);
				}

				if(i.key == 111) {
					name = i.value;
				}

				if(i.key == 103) {
					money = int.Parse(i.value);
				}

				if(i.key == 104) {
					repu = int.Parse(i.value);
				}

				if(i.key == 121) {
					honour = int.Parse(i.value);
				}
			}
			
			ItemData itemData = Globals.Instance.ItemTable.GetItem(idItem);
			//公会战排位奖励
			
			int nLevel = Globals.PPM.m_parentPro.m_level;
			
			// The amounts from keys 103, 104 and 121 are scaled by the player's level at format
			// time; for example, money 200 at level 40 shows 8000.
			msg = MultiLang.Format("`c1`你的公会{0}在本周的公会战中获得了`c5`{1}`c1`, 获得`c5`{2}*{3}`c1`,个人获得{4}银币,{5}声望,{6}荣誉", name, str, itemData.m_name, itemCount, money * nLevel, repu * nLevel, honour * nLevel);
			
		}
			break;
		case 10:
		{
			int idItem = 0;
			int itemCount = 0;
			string name = "";
			
			int money = 0;
			int repu = 0;
			int honour = 0;
			
			int level = 0;
			
			string str = "亚军";
			
			// The level is read before the loop because this case scales money, repu and honour as
			// each key is parsed, giving the same product as case 9.
			int nLevel = Globals.PPM.m_parentPro.m_level;

			foreach (var i in mail.strElements)
			{
				if(i.key == 116) {
					idItem = int.Parse(i.value);
				}

				if(i.key == 117) {
					itemCount = int.Parse(i.value);
				}

				if(i.key == 111) {
					name = i.value;
				}

				if(i.key == 103) {
					money = int.Parse(i.value) * nLevel;
				}

				if(i.key == 104) {
					repu = int.Parse(i.value) * nLevel;
				}

				if(i.key == 121) {
					honour = int.Parse(i.value) * nLevel;
				}

				if(i.key == 113) {
					level = int.Parse(i.value);
				}
			}
			
			// Key 113 selects the text. A value of 3 uses the first template with str, while 2, 1
			// and any other value show 4, 8 and 16 in the placing template; for example, level 0
			// shows 16.
			ItemData itemData = Globals.Instance.ItemTable.GetItem(idItem);
			//公会战排位奖励
			if (level == 3) {
				msg = MultiLang.Format("`c1`你的公会{0}在本周的公会战中获得了`c5`{1}`c1`, 获得`c5`{2}*{3}`c1`,个人获得{4}银币,{5}声望,{6}荣誉", name, str, itemData.m_name, itemCount, money, repu, honour);
			} else {
				// 进入第几强
				if(level == 2) {
					str = "4";
				} else if(level == 1) {
					str = "8";
				} else {
					str = "16";
				}
				msg = MultiLang.Format("`c1`您的公会{0}本次公会战最终排名{1}强,公会获得了获得`c5`{2}*{3}`c1`,个人获得{4}银币,{5}声望,{6}荣誉", name, str, itemData.m_name, itemCount, money, repu, honour);
			}
		}
			break;
		case 11:
		{
			string guildName = string.Empty;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 111) {
					guildName = i.value;
				}
			}
			
			msg = MultiLang.Format("`c1`你加入【`c5`{0}`c1`】的申请已通过！", guildName);
		}
			break;
		case 12:
		{
			string guildName = string.Empty;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 111) {
					guildName = i.value;
				}
			}
			
			msg = MultiLang.Format("`c1`你已被移出【`c5`{0}`c1`】。", guildName);
		}
			break;
		case 13:
		{
			string content = string.Empty;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 119) {
					content = i.value;
				}
			}
			
			msg = MultiLang.Format("`c1`{0}。", content);
		}
			break;
		case 14:
		{
			string connectCount = string.Empty;
			string money = string.Empty;
			string rep = string.Empty;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 120) {
					connectCount = i.value;
				} else if(i.key == 103) {
					money = i.value;
				} else if(i.key == 104) {
					rep = i.value;
				}
			}
			
			msg = MultiLang.Format("`c1`恭喜您获得`c5`{0}`c1`连胜奖励银币`c5`{1}`c1`，声望`c5`{2}", connectCount, money, rep);
		}
			break;
		case 15:
		{
			// These are parsed to ints even though they are only formatted, so a non-numeric value
			// throws instead of being shown.
			int rank = 0;
			int honour = 0;
			int money = 0;
			int rep = 0;

			foreach (var i in mail.strElements)
			{
				if(i.key == 101) {
					rank = int.Parse(i.value);
				} else if(i.key == 121) {
					honour = int.Parse(i.value);
				} else if(i.key == 103) {
					money = int.Parse(i.value);
				} else if(i.key == 104) {
					rep = int.Parse(i.value);
				}
			}
			
			msg = MultiLang.Format("`c1`此次支配游戏,您获得了第{0}名,获得奖励{1}银币，{2}声望，{3}荣誉", rank, money, rep, honour);
		}
			break;
		case 16:
		{
			int money = 0;
			int rep = 0;
			int honour = 0;

			// Uses the same level scaling as case 10, applied while parsing.
			int nLevel = Globals.PPM.m_parentPro.m_level;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 121) {
					honour = int.Parse(i.value) * nLevel;
				} else if(i.key == 103) {
					money = int.Parse(i.value) * nLevel;
				} else if(i.key == 104) {
					rep = int.Parse(i.value) * nLevel;
				}
			}
			
			msg = MultiLang.Format("`c1`在线参与公会战,您获得了{0}银币，{1}声望，{2}荣誉", money, rep, honour);
		}
			break;
		case 17:
		{
			string uname = string.Empty;
			string rank = string.Empty;
			bool result = false;

			foreach (var i in mail.strElements)
			{
				if(i.key == 106) {
					uname = i.value;
				} else if(i.key == 107) {
					rank = i.value;
				} else if(i.key == 105) {
					result = bool.Parse(i.value.ToLower());
				}
			}
			
			if (result) {
				msg = MultiLang.Format("`c1`刚刚玩家{0}在角斗场挑战你，您胜利了，名次升至第{1}名！", uname, rank);
			} else {
				msg = MultiLang.Format("`c1`刚刚玩家{0}在角斗场挑战你，你失败了，名次降至第{1}名！", uname, rank);
			}
		}
			break;
		case 18:
		{
			int id = 0;

			foreach (var i in mail.strElements)
			{
				if(i.key == 122) {
					id = int.Parse(i.value);
				}
			}
			
			// Key 122 looks up two rows, id+1 and id; for example, 3 gives rows 4 and 3. Both rows
			// must exist, or the text is left empty.
			DualSceneData data1 = Globals.Instance.DualSceneTable.GetData(id+1);
			DualSceneData data2 = Globals.Instance.DualSceneTable.GetData(id);
			
			if (data1!=null && data2!=null) {
				msg = MultiLang.Format("`c1`很遗憾,{0}人满为患,您被其余玩家挤至{1}！", data1.m_name,data2.m_name);
			}
			else {
				msg = string.Empty;
			}
		}
			break;
		case 19:
		{
			string uname = string.Empty;
			bool result = false;

			foreach (var i in mail.strElements)
			{
				if(i.key == 106) {
					uname = i.value;
				} else if(i.key == 105) {
					result = bool.Parse(i.value.ToLower());
				}
			}
			
			if (result) {
				msg = MultiLang.Format("`c1`刚才{0}挑战了您的霸主之位,您获胜了,霸主之威无人能撼！", uname);
			} else {
				msg = MultiLang.Format("`c1`刚才{0}挑战了您的霸主之位,您不幸落败,霸主威严,岂容践踏,快快复仇吧！", uname);
			}
		}
			break;
		case 20:
		{
			bool season = false;
			int grade = 0;
			int money = 0;
			int honour = 0;
			int shouhuMoney = 0;

			string name = string.Empty;

			foreach (var i in mail.strElements)
			{
				if(i.key == 107) {
					name = i.value;
				} else if(i.key == 121) {
					honour = int.Parse(i.value);
				} else if(i.key == 103) {
					money = int.Parse(i.value);
				} else if(i.key == 121) {
					honour = int.Parse(i.value);
				} else if(i.key == 124) {
					// Any nonzero value of key 124 selects the season wording instead of the daily
					// one.
					season = int.Parse(i.value) == 0 ? false : true;
				} else if(i.key == 122) {
					grade = int.Parse(i.value);
				} else if(i.key == 123) {
					shouhuMoney = int.Parse(i.value);
				}
			}
			
			// Key 122 picks the scene row, and the text is empty when that row is missing. The
			// key-107 value fills the ranking slot of the text.
			DualSceneData data = Globals.Instance.DualSceneTable.GetData(grade);
			
			if (data!=null) {
				String str = season?"本季赛":"今日";
				msg = MultiLang.Format("`c1`您{0}在{1}排名{2},获得银币{3},荣誉{4},守护币{5}!", str,data.m_name, name, money, honour, shouhuMoney);
			}
			else {
				msg = string.Empty;
			}
		}
			break;
		case 21:
		{
			bool bFirst = false;

			int state = 0;
			int subRound = 0;
			int idPlayer=0;

			string playerLevel = string.Empty;
			
			bool bLiveOut = false;

			foreach (var i in mail.strElements)
			{
				if(i.key == 105) {
					bLiveOut = bool.Parse(i.value.ToLower());
				}
				if(i.key == 125) {
					state = int.Parse(i.value);
				}

				if(i.key == 126) {
					subRound = int.Parse(i.value);
				}
				
				if(i.key == 127) {
					idPlayer= int.Parse(i.value);
				}
				
				if(i.key == 128) {
					playerLevel= i.value;
				}
				
				if(i.key == 132) {
					bFirst = bool.Parse(i.value.ToLower());
				}
			}
		
			string tip = string.Empty;
			// tip combines server scope, list and stage from state and bFirst, and type adds the
			// round label. Both are empty for states the helpers do not list.
			tip = GetStrByState(state,subRound, bFirst);
			
			string type = string.Empty;
			type = GetStrBySubRound(state,subRound);

			string day = string.Empty;
			if (bLiveOut)
			{
				day = "胜利";
			}
			else
			{
				day = "失败";
			}

			msg = MultiLang.Format("`c1`天神争霸赛-`c4`{0}{1}`c1`比赛结束，你的对手是：`c4`{2}`c1`，结果为：`c4`{3}", tip,type, playerLevel, day);
			
			
			// state is captured, so OK selects that battle tab before opening the result view.
			okCallback = delegate() {
				Globals.PPM.SetmyBattleTab(state);
				Globals.Instance.GUIManagerMobile.Create_MyBattleResultPrefab();
			};
			okStr = "QianWang";
			btnType = MessageBoxMobile.ButtonType.OKCancel;		
	}
		break;

		case 22:
		{
			int state = 0;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
			}
			
			string nameFight = string.Empty;
			// Cases 22 and 24 differ only in the bFirst passed here, which picks which 32-place
			// list is named; cases 23 and 25 do the same for the not-selected text.
			nameFight = GetStrByStateXuanBa(state, true);
			
			int date = 0;
			// GetDateByState gives 0 for states it does not list, and that 0 is then shown as the
			// day.
			date = GetDateByState(state);
			msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`的玩家已经产生了，恭喜您名列其中！本月{1}日将进行晋级赛的比赛。", nameFight,date);

			break;
		}


		case 31:
		{
			int state = 0;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
			}
			
			msg = MultiLang.Format("`c1`本月18日下午15:00将开启跨服争霸赛之选拔赛的比赛，请提前查看并做好准备。");
			
			break;
		}


			
			
		case 23:
		{
			
		
			
			int state = 0;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
			}
			
			string nameFight = string.Empty;
			nameFight = GetStrByStateXuanBa(state, true);
			
			msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`的玩家已产生，很遗憾您并未进入！10分钟后将选拔地煞榜32强，请继续参加。", nameFight);
			
		}
			break;

		case 24:
		{
			int state = 0;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
			}
			
			string nameFight = string.Empty;
			nameFight = GetStrByStateXuanBa(state, false);
			
			int date = 0;
			date = GetDateByState(state);
			msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`的玩家已经产生了，恭喜您名列其中！本月{1}日将进行晋级赛的比赛。", nameFight,date);

			break;
		}

		case 25:
		{
			int state = 0;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
			}
			
			string nameFight = string.Empty;
			nameFight = GetStrByStateXuanBa(state, false);
			
			msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`的玩家已经产生了，很遗憾您并未进入！您还可以继续关注后续晋级赛的比赛。", nameFight);
			
			break;
		}

		case 27:
		{
			int state = 0;
			bool bFirst = false;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
				
				if(i.key == 132) {
					bFirst = bool.Parse(i.value.ToLower());
				}

			}
			
			string tip = string.Empty;
			tip = GetStrByStateJinJi(state,bFirst);
			
			string player = string.Empty;
			player = GetStrByJinJiStateQ(state);
			
			int date = 0;
			date = GetDateByState(state);
			
			// States 14 and 27 count as finals and use the champion template, naming the list with
			// GetStrByFirst. Other states report advancement with a label from GetStrByJinJiStateQ
			// and a day from GetDateByState.
			if ((state == 14) || (state == 27))
			{
				msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`决赛结束了，您战胜了对手，恭喜您获得了{1}的冠军！", GetStrCupProduceByState(state),GetStrByFirst(bFirst));
			}
			else
			{
			msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`的比赛结束了，您成功晋级{1}！本月{2}日将进行后续晋级赛的比赛。", tip, player, date);
			}
			
			break;
		}


		case 28:
		{
			int state = 0;
			bool bFirst = false;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
				
				if(i.key == 132) {
					bFirst = bool.Parse(i.value.ToLower());
				}
				
			}
			
			string tip = string.Empty;
			tip = GetStrByStateJinJiLose(state, bFirst);
			
			
			// Uses the same final-state test as case 27, with the runner-up template; other states
			// show only the stage label from GetStrByStateJinJiLose.
			if ((state == 14) || (state == 27))
			{
				msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`决赛结束了，您败给了对手，恭喜您获得了{1}的亚军！", GetStrCupProduceByState(state),GetStrByFirst(bFirst));
			}
			else
			{	
				msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`的比赛结束了很遗憾您被淘汰了。您还可以继续关注后续晋级赛的比赛。", tip);
			}

			break;
		}

		case 26:
		{
			int state = 0;
			bool isGod = true;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
				
			}
			
			
			string str = string.Empty;
			str = GetStrCupProduceByState(state);
			
			int date = 0;
			date = GetDateByState(state);
			
			msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`天神和地煞榜32进16的对阵已经出炉！请提前查看并做好准备。比赛将在本月{1}日17:00开启。", str, date);
			
			// OK asks for battle info and opens the bracket view. category is 1 for states below
			// 16 and 2 otherwise; for example, state 9 gives 1 and state 20 gives 2. isGod is
			// always true here.
			okCallback = delegate() {
				NetSender.Instance.SendGetGodBattleInfo(1);
				int category = 2;
				if((state < 16)) category = 1;

				Globals.Instance.GUIManagerMobile.Create_BattleAgainstViewtPrefab(category,isGod);
			};
			okStr = "QianWang";
			btnType = MessageBoxMobile.ButtonType.OKCancel;
			break;
		}

		case 29:
		{
			int state = 0;
			bool isGod = true;
			
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
				
			}
			
			
			string str = string.Empty;
			str = GetStrCupProduceByState(state);
			
			string strNext = string.Empty;
			// strNext names the stage after the group that state belongs to; for example, state 6
			// returns the 16进8 label.
			strNext = GetStrCupProduceByStateNext(state);
			
			int date = 0;
			date = GetDateByState(state);
			
			msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`天神和地煞榜`c4`{1}`c1`的对阵已经出炉！请提前查看并做好准备。比赛将在本月{2}日17:00开启。", str, strNext, date);
			
			okCallback = delegate() {
				NetSender.Instance.SendGetGodBattleInfo(1);
				int category = 2;
				if((state < 16)) category = 1;

				Globals.Instance.GUIManagerMobile.Create_BattleAgainstViewtPrefab(category, isGod);
			};
			okStr = "QianWang";
			btnType = MessageBoxMobile.ButtonType.OKCancel;
			break;
		}

		case 30:
		{
			int state = 0;
			foreach (var i in mail.strElements)
			{
				if(i.key == 125) {
					state = int.Parse(i.value);
				}
			}
			
			string tip = string.Empty;
			tip = GetStrCupProduceByState(state);
			
			string tip2 = string.Empty;
			// States 4 and 17 pick the selection start time; every other state gets the promotion
			// start time.
			if ((state == 4) || (state == 17))
			{
				tip2 = "天神榜选拔赛将在15:10";
			}
			else
			{
				tip2 = "晋级赛将在17:10";
			}
			
			
			msg = MultiLang.Format("`c1`天神争霸赛`c4`{0}`c1`{1}开始，请做好准备。", tip,tip2);
		}
			break;



		case 32:
		{
			string nameWin = string.Empty;
			string nameLose = string.Empty;
			int nMony = 0;
			
			int idGuessItem = 0;

			foreach (var i in mail.strElements)
			{
				if(i.key == 129) {
					nameWin = i.value;
				} else if(i.key == 130) {
					nameLose = i.value;
				} else if(i.key == 103) {
					nMony = int.Parse(i.value);
				} else if(i.key == 131) {
					idGuessItem = int.Parse(i.value);
				}
			}
			
			GodGuessData godGuessData = Globals.Instance.StakeTable.GetStakeDatas(idGuessItem);

			if (godGuessData!=null)
			{
				string str = string.Empty;
				// Compares the stake row's m_money times 10000 with the key-103 value. For
				// example, m_money 5 gives 50000, so nMony 100000 picks the right-guess text. If
				// the row is missing, msg stays empty.
				if ((godGuessData.m_money*10000) < nMony)
				{
					str = "你猜对了，获得200%下注额的银币";			
				}
				else
				{
					str = "你猜错了，获得50%下注额的银币";			
				}
				
				msg = MultiLang.Format("`c1`你竞猜的天神争霸赛活动中`c4`{0}`c1`与`c4`{1}`c1`的比赛，胜者为{2}，{3}，共`c4`{4}`c1`万。", nameWin,nameLose,nameWin,str,nMony);
			
			}
			
			break;
		}

		default:
			// Unhandled types are only logged; the code below still creates and lists a button
			// with an empty text.
			Debug.LogError("known mail type: " + mail.type);
			break;
		}

		mi.m_btn.transform.parent = this.transform;
		// A new button takes the next slot: with two mails already listed, x is 2 * 58 = 116.
		// Unlike Reposition, this always uses z 0 whatever the count.
		mi.m_btn.transform.localPosition = new Vector3(m_mails.Count * 58, 0, 0);

		// The closure captures the final msg, btnType, captions and callbacks. Any action closes
		// the mail, because RemoveMail runs after OK, Cancel or any other action.
		mi.m_btn.SetValueChangedDelegate(delegate(IUIObject obj) {
			var msgBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(msg, btnType, MessageBoxMobile.IconType.None, MessageBoxMobile.OptionType.None, okStr, cancelStr);
			msgBox.m_callback = new Action<MessageBoxMobile.ActionType, bool>(delegate(MessageBoxMobile.ActionType action, bool option) {
				if(action == MessageBoxMobile.ActionType.OK && okCallback != null) {
					okCallback();
				} else if(action == MessageBoxMobile.ActionType.Cancel && cancelCallback != null) {
					cancelCallback();
				}
				this.RemoveMail(mi);
			});
		});
		// The entry is added after its position was computed from the old count, so its slot index
		// matches its list index.
		m_mails.Add(mi);
	}

	/// <summary>
	/// Destroys the button, drops the matching entry and shifts the remaining buttons left so no
	/// gap remains.
	/// </summary>
	private void RemoveMail(MailInfo mi)
	{
		Destroy(mi.m_btn.gameObject);
		m_mails.Remove(mi);
		Reposition();
	}

	/// <summary>
	/// Lays buttons out by list order, 58 units apart. Only the first three stay at z 0 and later
	/// ones move to z -10000; with five mails, the last two sit at x 174 and 232 on that far plane.
	/// </summary>
	public void Reposition()
	{
		var i = 0;
		foreach(var m in m_mails) {
			if(i >= 3) {
				m.m_btn.transform.localPosition = new Vector3(i * 58, 0, -10000);
			} else {
			m.m_btn.transform.localPosition = new Vector3(i * 58, 0, 0);
			}
			i++;
		}
	}
	
	/// <summary>
	/// Maps bFirst to one of two list names; the final-match texts of cases 27 and 28 use it.
	/// </summary>
	private string GetStrByFirst(bool bFirst)
	{
		string tip = string.Empty;
		
		if (bFirst)
			tip = "天神榜";
		else
			tip = "地煞榜";
		
		return tip;
	}

	/// <summary>
	/// Builds a label as scope prefix plus stage. States 4–16 and 17–28 choose the two scope
	/// prefixes, bFirst picks the list, and the switch groups states into stages. For the selection
	/// states 4, 5, 17 and 18, subRound below 1000 or from 1000 picks between two selection names
	/// instead of using bFirst. States outside these ranges return an empty string.
	/// </summary>
	private string GetStrByState(int state,int subRound,bool bFirst)
	{
		string tip = string.Empty;
		
		string strType = string.Empty;
		string strFirst = string.Empty;
	
		//跨服还是服内
		if (( state>= 4) && (state <= 16))
		{
			strType = "服内争霸赛-";
		}
		else if (( state>= 17) && (state <= 28))
		{
			strType = "跨服争霸赛-";
		}
		
		//天神榜还是地煞榜
		if (bFirst)
			strFirst = "天神榜";
		else
			strFirst = "地煞榜";
		
		//具体到哪个比赛
		switch (state)
		{
		case 4:
		case 5:
		case 17:
		case 18:
		{
			if (subRound < 1000)
				tip = "天神选拔赛";
			else	
				tip = "地煞选拔赛";
			
			break;
		}
		case 6:
		case 7:
		case 19:
		case 20:
		{
			tip = strFirst+"32进16";
			
			break;
		}
		case 8:
		case 9:
		case 21:
		case 22:
		{
			tip = strFirst+"16进8";
			
			break;
		}
		case 10:
		case 11:
		case 23:
		case 24:
		{
			tip = strFirst+"8进4";
			
			break;
		}
		case 12:
		case 13:
		case 25:
		case 26:
		{
			tip = strFirst+"半决赛";
			
			break;
		}
		case 14:
		case 15:
		case 16:
	
		case 27:
		case 28:
		{
			tip = strFirst+"决赛";
			
			break;
		}

		default:
			break;
		}
		
		return strType + tip;
	}
	
	/// <summary>
	/// Gives the round label for case 21. For selection states, subRound below 1000 is shown as
	/// given and values from 1000 count from there, so 1002 shows round 3. Knockout states show
	/// subRound as a game number, and other states return empty.
	/// </summary>
	private string GetStrBySubRound(int state,int subRound)
	{
		string tip = string.Empty;

		//具体到哪个比赛
		switch (state)
		{
		case 4:
		case 5:
		case 17:
		case 18:
		{
			if (subRound < 1000)
				tip = "第" + subRound + "轮";
			else
				tip = "第" + (subRound - 1000 + 1) + "轮";
			
			break;
		}
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
		case 15:
		case 16:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 28:
		{
			tip = "第" + subRound + "局";
			
			break;
		}
		}
		
		return tip;
	}
	
	/// <summary>
	/// Returns the scope prefix with a promotion suffix, followed by one of two 32-place list names
	/// picked by bFirst. A state outside 4–28 leaves only the list name.
	/// </summary>
	private string GetStrByStateXuanBa(int state, bool bFirst)
	{
		string tip = string.Empty;
		string strFirst = string.Empty;
		
		//跨服还是服内
		if (( state>= 4) && (state <= 16))
		{
			tip = "服内争霸赛-晋级";
		}
		else if (( state>= 17) && (state <= 28))
		{
			tip = "跨服争霸赛-晋级";
		}
		
		//天神榜还是地煞榜
		if (bFirst)
			strFirst = "天神榜32强";
		else
			strFirst = "地煞榜32强";
		
		return tip+strFirst;
	}
	
	/// <summary>
	/// Maps pairs of states to a day of the month from 13 to 23; for example, 8 or 9 gives 15.
	/// States not listed, including 15, 27 and 28, return 0.
	/// </summary>
	private int GetDateByState(int state)
	{
		int result = 0;
		
		switch (state)
		{
		case 4:
		case 5:
		{
			result = 13;
			break;
		}
		case 6:
		case 7:
		{
			result = 14;
			break;
		}
		case 8:
		case 9:
		{
			result = 15;
			break;
		}
		case 10:
		case 11:
		{
			result = 16;
			break;
		}
		case 12:
		case 13:
		{
			result = 17;
			break;
		}
		case 14:
		case 16:
		{
			result = 18;
			break;
		}
		
		case 17:
		case 18:
		{
			result = 19;
			break;
		}
		case 19:
		case 20:
		{
			result = 20;
			break;
		}
		case 21:
		case 22:
		{
			result = 21;
			break;
		}
		case 23:
		case 24:
		{
			result = 22;
			break;
		}
		case 25:
		case 26:
		{
			result = 23;
			break;
		}
		}
		
		return result;
	}

	/// <summary>
	/// Works like GetStrByState but without selection stages: states 4, 5, 16, 17 and 18 return
	/// only the scope prefix, and both list names carry a promotion suffix.
	/// </summary>
	private string GetStrByStateJinJi(int state,bool bFirst)
	{
		string tip = string.Empty;
		
		string strType = string.Empty;
		string strFirst = string.Empty;

		//跨服还是服内
		if (( state>= 4) && (state <= 16))
		{
			strType = "服内争霸赛-";
		}
		else if (( state>= 17) && (state <= 28))
		{
			strType = "跨服争霸赛-";
		}
		
		//天神榜还是地煞榜
		if (bFirst)
			strFirst = "天神榜晋级赛";
		else
			strFirst = "地煞榜晋级赛";
		
		//具体到哪个比赛
		switch (state)
		{
	
		case 6:
		case 7:
		case 19:
		case 20:
		{
			tip = strFirst+"32进16";
			
			break;
		}
		case 8:
		case 9:
		case 21:
		case 22:
		{
			tip = strFirst+"16进8";
			
			break;
		}
		case 10:
		case 11:
		case 23:
		case 24:
		{
			tip = strFirst+"8进4";
			
			break;
		}
		case 12:
		case 13:
		case 25:
		case 26:
		{
			tip = strFirst+"半决赛";
			
			break;
		}
		case 14:
		case 15:
	
		case 27:
		case 28:
		{
			tip = strFirst+"决赛";
			
			break;
		}
			
		default:
			break;
		}
		
		return strType + tip;
	}
	
	/// <summary>
	/// Names the stage reached after winning. Its state pairs start one lower than the other
	/// helpers' pairs: 5 or 6 gives 16强, and 11 or 12 gives 决赛. Unlisted states return empty.
	/// </summary>
	private string GetStrByJinJiStateQ(int state)
	{
		string tip = string.Empty;
		
		switch (state)
		{
		case 5:
		case 6:
		case 18:
		case 19:
		{
			tip = "16强";	
            break;
		}
		case 7:
		case 8:
		case 20:
		case 21:
		{
			tip = "8强";	
			break;
		}
		case 9:
		case 10:
		case 22:
		case 23:
		{
			tip = "半决赛";
			break;
		}
		case 11:
		case 12:
		case 24:
		case 25:
		{
			tip = "决赛";

		}
			break;
		}
		
		return tip;
	}
	
	/// <summary>
	/// Returns only the scope prefix for states 4–16 or 17–28, and an empty string otherwise.
	/// </summary>
	private string GetStrCupProduceByState(int state)
	{
		string tip = string.Empty;
		
		if (( state>= 4) && (state <= 16))
		{
			tip = "服内争霸赛-";
		}
		else if (( state>= 17) && (state <= 28))
		{
			tip = "跨服争霸赛-";
		}
			
		
		return tip;
	}

	/// <summary>
	/// Uses the same stage grouping as GetStrByStateJinJi, but puts the promotion suffix on the
	/// scope prefix rather than on the list name.
	/// </summary>
	private string GetStrByStateJinJiLose(int state,bool bFirst)
	{
		string tip = string.Empty;
		
		string strType = string.Empty;
		string strFirst = string.Empty;

		//跨服还是服内
		if (( state>= 4) && (state <= 16))
		{
			strType = "服内争霸赛-晋级";
		}
		else if (( state>= 17) && (state <= 28))
		{
			strType = "跨服争霸赛-晋级";
		}
		
		//天神榜还是地煞榜
		if (bFirst)
			strFirst = "天神榜";
		else
			strFirst = "地煞榜";
		
		//具体到哪个比赛
		switch (state)
		{
			
		case 6:
		case 7:
		case 19:
		case 20:
		{
			tip = strFirst+"32进16";
			
			break;
		}
		case 8:
		case 9:
		case 21:
		case 22:
		{
			tip = strFirst+"16进8";
			
			break;
		}
		case 10:
		case 11:
		case 23:
		case 24:
		{
			tip = strFirst+"8进4";
			
			break;
		}
		case 12:
		case 13:
		case 25:
		case 26:
		{
			tip = strFirst+"半决赛";
			
			break;
		}
		case 14:
		case 15:
			
		case 27:
		case 28:
		{
			tip = strFirst+"决赛";
			
			break;
		}
			
		default:
			break;
		}
		
		return strType + tip;
	}

	/// <summary>
	/// Names the stage that follows the group state belongs to: 4 or 5 gives 32进16, and 12 or 13
	/// gives 决赛. States 14–16 and 27–28 return empty.
	/// </summary>
	private string GetStrCupProduceByStateNext(int state)
	{
		string tip = string.Empty;
		
		//具体到哪个比赛
		switch (state)
		{
		case 4:
		case 5:
		case 17:
		case 18:
		{
			tip = "32进16";
			break;
		}
		case 6:
		case 7:
		case 19:
		case 20:
		{
			tip = "16进8";
			break;
		}
		case 8:
		case 9:
		case 21:
		case 22:
		{
			tip = "8进4";
			break;
		}
		case 10:
		case 11:
		case 23:
		case 24:
		{
			tip = "半决赛";
			break;
		}
		case 12:
		case 13:
		case 25:
		case 26:
		{
			tip = "决赛";
			break;
		}
		}
		
		return tip;
	}
}
