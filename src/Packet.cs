/*
 * Builds outgoing protocol messages and decodes incoming ones as protobuf-net objects. Each static
 * Build method creates an empty Packet through the private constructor. It fills one message
 * object with the caller's arguments, usually starting with the session id, and tags it with a
 * PacketTypeC2S value cast to int. Incoming data takes the reverse path: Parse takes a numeric
 * PacketTypeS2C code and a stream, picks the message class mapped to that code, and reads it with
 * the static m_serializer, which the static constructor builds once. A Packet holds only that pair
 * of code and message object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ixtador
{
	/// <summary>
	/// A Packet pairs a numeric type code with one protobuf message body. Builders set both fields
	/// before returning, and Parse sets both through the public constructor. The body may still be
	/// null after Parse when the deserialized object is not of the expected class.
	/// </summary>
	public class Packet
	{
		/// <summary>
		/// Holds an enum value cast to int. The same number can mean different things in the two
		/// enums: 1 is C2GS_GET_PET_INFO outgoing but GS2C_STONE_TOTAL_INFO incoming. So whether
		/// the packet was built or parsed decides which enum the number belongs to.
		/// </summary>
		public int m_packetType;
		/// <summary>
		/// The message body. Several builders store the same class under different codes, for
		/// example C2S_Walk for both C2GS_MOVE and C2GS_REACH_DEST. Code that reads the body has to
		/// look at m_packetType first to know which request or event it holds.
		/// </summary>
		public IExtensible m_object;
		/// <summary>
		/// Shared by every Parse call. It is public, static and writable, so assigning a different
		/// instance elsewhere changes how all later incoming packets are decoded.
		/// </summary>
		public static mw_proto_serializer m_serializer;

		/// <summary>
		/// Leaves m_packetType at 0 and m_object at null. Only code inside this class can call it,
		/// and each Build method assigns both fields right after creating the object.
		/// </summary>
		private Packet()
		{
		}

		/// <summary>
		/// Parse uses this to wrap a decoded body together with the code it was read under. Both
		/// values are stored as given, with no check that type matches the class of obj.
		/// </summary>
		public Packet(int type, IExtensible obj)
		{
			m_packetType = type;
			m_object = obj;
		}

		/// <summary>
		/// The runtime runs this once, before the first instance of Packet is created or any static
		/// member is accessed, so m_serializer exists before Parse runs. If one of these
		/// constructors throws, the type initializer fails and every later use of Packet throws
		/// TypeInitializationException. The eight models are passed in this order inside a single
		/// array.
		/// </summary>
		static Packet ()
		{
			m_serializer = new mw_proto_serializer(new ProtoBuf.Meta.TypeModel[] { 
				new mw_proto_serializer0(), 
				new mw_proto_serializer1(), 
				new mw_proto_serializer2(), 
				new mw_proto_serializer3(), 
				new mw_proto_serializer4(), 
				new mw_proto_serializer5(), 
				new mw_proto_serializer6(), 
				new mw_proto_serializer7() 
			});
		}

		/// <summary>
		/// Sends an empty C2S_Null under C2GS_GET_DEPOSIT_ID. Unlike BuildBuyAdventurePoint, which
		/// uses the same class, it does not assign sessionID, so the body carries only what
		/// C2S_Null holds on construction.
		/// </summary>
		public static Packet BuildGetDepositId ()
		{
			Packet p = new Packet ();
			p.m_object = new C2S_Null ();
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_DEPOSIT_ID;
			return p;
		}

		/// <summary>
		/// Uses the DepositID class that Parse also produces for GS2C_GET_DEPOSIT_ID, here with the
		/// caller's session, uid and deposit string filled in. platformType is not a parameter. It
		/// is read from global::GameDefine.PlatformType at call time and cast to int.
		/// </summary>
		public static Packet BuildDepositHandled (int sessionId, int uid, string depositId)
		{
			Packet p = new Packet ();
			ixtador.DepositID d = new DepositID ();
			d.depositID = depositId;
			d.uid = uid;
			d.sessionID = sessionId;
			d.platformType = (int)global::GameDefine.PlatformType;
			p.m_object = d;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DEPOSIT_HANDED;
			return p;
		}

		/// <summary>
		/// Fills a PlatformUser for C2LS_LOGIN_PLATFORM_ID. The sessionId here is a string and goes
		/// into the session field, not a numeric sessionID. clientType is fixed to CLIENT_DSMAIO
		/// whatever the caller passes.
		/// </summary>
		public static Packet BuildLoginWithPlatformId (string deviceId, string platformId, string sessionId, PlatformUser.PlatformType platform, int serverID)
		{
			Packet p = new Packet ();
			ixtador.PlatformUser pu = new PlatformUser ();
			pu.deviceID = deviceId;
			pu.platform = platform;
			pu.platformID = platformId;
			pu.session = sessionId;
			pu.serverID = serverID;
			pu.clientType = PlatformUser.ClientType.CLIENT_DSMAIO;
			// Globals.Instance.DOTADEBUG decides the platform value that ends up stored in pu. A
			// value of 0 gives PLATFORM_SQALIYUN, and any other value takes the else branch.
			if (Globals.Instance.DOTADEBUG == 0) {
				pu.platform = PlatformUser.PlatformType.PLATFORM_SQALIYUN;
			} else {
				pu.platform = PlatformUser.PlatformType.PLATFORM_IPHONE;
			}
			p.m_object = pu;
			p.m_packetType = (int)PacketTypeC2S.C2LS_LOGIN_PLATFORM_ID;
			return p;
		}

		/// <summary>
		/// Login by username and password, with the caller's clientType. The cookie field is not
		/// assigned. BuildCookieLogin sends the same User class under the same C2LS_LOGIN code, so
		/// the filled fields are what separate the two kinds of login.
		/// </summary>
		public static Packet BuildLogin (string username, string password, User.ClientType cType)
		{
			Packet p = new Packet ();
			ixtador.User u = new User ();
			u.username = username;
			u.password = password;
			u.clientType = cType;
			p.m_object = u;
			p.m_packetType = (int)PacketTypeC2S.C2LS_LOGIN;
			return p;
		}

		/// <summary>
		/// Only username and cookie are assigned. password and clientType stay as a new User holds
		/// them, which is the content difference from BuildLogin under the shared C2LS_LOGIN code.
		/// </summary>
		public static Packet BuildCookieLogin (string username, string cookie)
		{
			Packet p = new Packet ();
			ixtador.User u = new User ();
			u.username = username;
			u.cookie = cookie;
			p.m_object = u;
			p.m_packetType = (int)PacketTypeC2S.C2LS_LOGIN;
			return p;
		}

		/// <summary>
		/// Builds a C2S_Walk holding the session and a Point. BuildReachDest produces an identical
		/// body, and only the code differs: C2GS_MOVE here, C2GS_REACH_DEST there.
		/// </summary>
		public static Packet BuildWalk (int sessionId, Point pos)
		{
			Packet p = new Packet ();
			ixtador.C2S_Walk u = new C2S_Walk ();
			u.sessionID = sessionId;
			u.point = pos;
			p.m_object = u;
			p.m_packetType = (int)PacketTypeC2S.C2GS_MOVE;
			return p;
		}

		public static Packet BuildReachDest (int sessionId, Point pos)
		{
			Packet p = new Packet ();
			ixtador.C2S_Walk u = new C2S_Walk ();
			u.sessionID = sessionId;
			u.point = pos;
			p.m_object = u;
			p.m_packetType = (int)PacketTypeC2S.C2GS_REACH_DEST;
			return p;
		}

		/// <summary>
		/// The name argument is written to the username field of C2S_CreateCharacter, and job is
		/// copied as the JobType enum value.
		/// </summary>
		public static Packet BuildCreateCharacter (int sessionId, string name, JobType job)
		{
			Packet p = new Packet ();
			ixtador.C2S_CreateCharacter u = new C2S_CreateCharacter ();
			u.sessionID = sessionId;
			u.job = job;
			u.username = name;
			p.m_object = u;
			p.m_packetType = (int)PacketTypeC2S.C2GS_CREATE_CHARACTER;
			return p;
		}

		/// <summary>
		/// Turns the dictionary into one Setting per entry. For example, {3:1, 7:0} gives two
		/// entries: key 3 with value 1, and key 7 with value 0. Dictionary enumeration order is not
		/// guaranteed, so the order of u.settings should not be relied on. An empty dictionary
		/// sends no settings, and a null one throws NullReferenceException at the foreach.
		/// </summary>
		public static Packet BuildUpdateSetting (int sessionId, Dictionary<int, int> dicts)
		{
			Packet p = new Packet ();
			ixtador.C2S_UpdateSetting u = new C2S_UpdateSetting ();
			u.sessionID = sessionId;
			foreach (var kvp in dicts) {
				ixtador.Setting s = new Setting ();
				s.key = kvp.Key;
				s.value = kvp.Value;
				u.settings.Add (s);
			}
			p.m_object = u;
			p.m_packetType = (int)PacketTypeC2S.C2GS_UPDATE_SETTING;
			return p;
		}

		/// <summary>
		/// Device-id login under C2LS_LOGIN_DEVICE_ID. Only clientType and deviceID are assigned.
		/// The username and password of DeviceID stay unassigned, which is what separates this body
		/// from BuildCreateAccount's.
		/// </summary>
		public static Packet BuildLoginDeviceID (User.ClientType clientType, string devID)
		{
			Packet p = new Packet ();
			ixtador.DeviceID d = new DeviceID ();
			d.clientType = clientType;
			d.deviceID = devID;
			p.m_object = d;
			p.m_packetType = (int)PacketTypeC2S.C2LS_LOGIN_DEVICE_ID;
			return p;
		}

		/// <summary>
		/// Uses the same DeviceID class as BuildLoginDeviceID, adds username and password, and
		/// sends it as C2LS_CREATE_ACCOUNT. On the incoming side, Parse decodes LS2C_CREATE_ACCOUNT
		/// as CreateUserReturn.
		/// </summary>
		public static Packet BuildCreateAccount (User.ClientType clientType, string devID, string username, string password)
		{
			Packet p = new Packet ();
			ixtador.DeviceID d = new DeviceID ();
			d.clientType = clientType;
			d.deviceID = devID;
			d.username = username;
			d.password = password;
			p.m_object = d;
			p.m_packetType = (int)PacketTypeC2S.C2LS_CREATE_ACCOUNT;
			return p;
		}

		/// <summary>
		/// Sends battleId as battleID under the code C2GS_BATTLE (133), not under any of the
		/// feature-specific battle codes used elsewhere in this class.
		/// </summary>
		public static Packet BuildStartBattle (int sessionId, int battleId)
		{
			Packet p = new Packet ();
			ixtador.C2S_StartBattle b = new C2S_StartBattle ();
			b.sessionID = sessionId;
			b.battleID = battleId;
			p.m_object = b;
			p.m_packetType = (int)PacketTypeC2S.C2GS_BATTLE;
			return p;
		}

		/// <summary>
		/// qq is always written. board and des are assigned only when they are neither null nor
		/// empty, so passing "" or null leaves those fields unassigned in the message instead of
		/// setting them to an empty value.
		/// </summary>
		public static Packet BuildSetArmyDetail (int sessionId, int qq, string board, string des)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmyDetail ad = new C2S_ArmyDetail ();
			ad.sessionID = sessionId;
			ad.qq = qq;
			if (!string.IsNullOrEmpty (board))
				ad.board = board;
			if (!string.IsNullOrEmpty (des))
				ad.des = des;
			p.m_object = ad;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SET_ARMY_DETAIL;
			return p;
		}

		/// <summary>
		/// page defaults to 1 and armyID to 0 when omitted, so BuildGetArmyList(s, t) sends page 1
		/// and armyID 0. All four values are assigned unconditionally, so an armyID of 0 is written
		/// like any other number.
		/// </summary>
		public static Packet BuildGetArmyList (int sessionId, GetArmyType type, int page = 1, int armyID = 0)
		{
			Packet p = new Packet ();
			ixtador.C2S_GetArmyList al = new C2S_GetArmyList ();
			al.sessionID = sessionId;
			al.armyID = armyID;
			al.page = page;
			al.type = type;
			p.m_object = al;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_ARMY_LIST;
			return p;
		}

		/// <summary>
		/// A session-only request: C2S_BlankInfo carries just the session id, and the code alone
		/// names the action. Many builders below follow this shape, differing only in the
		/// PacketTypeC2S value.
		/// </summary>
		public static Packet BuildExtendArmyNum (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo l = new C2S_BlankInfo ();
			l.sessionID = sessionId;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_EXTEND_ARMY_NUM;
			return p;
		}

		/// <summary>
		/// uid is the member to remove. It travels next to the session id in C2S_ArmyKick, with no
		/// army id, so the target army is not named in the body.
		/// </summary>
		public static Packet BuildKickArmyPlayer (int sessionId, int uid)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmyKick l = new C2S_ArmyKick ();
			l.sessionID = sessionId;
			l.uid = uid;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_KICK_ARMY_PLAYER;
			return p;
		}

		/// <summary>
		/// Only the session and the army name are sent. The name string is passed through
		/// unchanged, with no length or null check here.
		/// </summary>
		public static Packet BuildCreateArmy (int sessionId, string name)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmyCreate l = new C2S_ArmyCreate ();
			l.sessionID = sessionId;
			l.name = name;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_CREATE_ARMY;
			return p;
		}

		public static Packet BuildDestroyArmy (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo l = new C2S_BlankInfo ();
			l.sessionID = sessionId;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DESTROY_ARMY;
			return p;
		}

		/// <summary>
		/// One code, C2GS_JOIN_ARMY, carries both values of bJoin. The flag in the body, together
		/// with armyID, is what distinguishes the two cases.
		/// </summary>
		public static Packet BuildJoinArmy (int sessionId, bool bJoin, int armyID)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmyJoin l = new C2S_ArmyJoin ();
			l.sessionID = sessionId;
			l.armyID = armyID;
			l.bJoin = bJoin;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_JOIN_ARMY;
			return p;
		}

		/// <summary>
		/// The code sent is C2GS_CANCEL_JOIN_ARMY. The body C2S_ArmyIgnoreJoin names both the
		/// player uid and the armyID, while BuildAcceptJoinArmy sends only a uid.
		/// </summary>
		public static Packet BuildIgnoreJoinArmy (int sessionId, int uid, int armyID)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmyIgnoreJoin l = new C2S_ArmyIgnoreJoin ();
			l.sessionID = sessionId;
			l.armyID = armyID;
			l.uid = uid;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_CANCEL_JOIN_ARMY;
			return p;
		}

		public static Packet BuildLeaveArmy (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo l = new C2S_BlankInfo ();
			l.sessionID = sessionId;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_LEAVE_ARMY;
			return p;
		}

		/// <summary>
		/// C2S_ArmyAcceptJoin with only a session and a uid. BuildGiveLeader reuses this class as a
		/// plain session-plus-uid carrier under a different code.
		/// </summary>
		public static Packet BuildAcceptJoinArmy (int sessionId, int uid)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmyAcceptJoin l = new C2S_ArmyAcceptJoin ();
			l.sessionID = sessionId;
			l.uid = uid;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ACCEPT_JOIN;
			return p;
		}

		/// <summary>
		/// bVice and uid travel together under C2GS_SET_VICE. The same code serves both flag
		/// values, so the flag decides whether the uid is set or unset.
		/// </summary>
		public static Packet BuildSetViceArmy (int sessionId, bool bVice, int uid)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmySetVice l = new C2S_ArmySetVice ();
			l.sessionID = sessionId;
			l.uid = uid;
			l.bVice = bVice;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SET_VICE;
			return p;
		}

		/// <summary>
		/// Reuses C2S_ArmyAcceptJoin. C2GS_GIVE_LEADER (145) instead of C2GS_ACCEPT_JOIN (143) is
		/// the only thing separating this request from an accept-join one.
		/// </summary>
		public static Packet BuildGiveLeader (int sessionId, int uid)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmyAcceptJoin l = new C2S_ArmyAcceptJoin ();
			l.sessionID = sessionId;
			l.uid = uid;
			p.m_object = l;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GIVE_LEADER;
			return p;
		}

		/// <summary>
		/// bArmy travels with the name in one C2GS_SEARCH_ARMY request. The single code serves both
		/// searches the flag selects, and the name is sent as given.
		/// </summary>
		public static Packet BuildSearchArmy (int sessionId, bool bArmy, string name)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmySearch s = new C2S_ArmySearch ();
			s.sessionID = sessionId;
			s.bArmy = bArmy;
			s.name = name;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SEARCH_ARMY;
			return p;
		}

		/// <summary>
		/// itemID and uid are both copied as given. The parameter order is (itemID, uid), the same
		/// order as the field assignments.
		/// </summary>
		public static Packet BuildArmyGiveReward (int sessionId, int itemID, int uid)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmyGiveReward g = new C2S_ArmyGiveReward ();
			g.sessionID = sessionId;
			g.itemID = itemID;
			g.uid = uid;
			p.m_object = g;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GIVE_REWARD;
			return p;
		}

		/// <summary>
		/// Session-only request for army activity data, using C2S_BlankInfo under
		/// C2GS_GET_ARMY_ACTIVITY_INFO.
		/// </summary>
		public static Packet BuildGetArmyActivityInfo (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo info = new C2S_BlankInfo ();
			info.sessionID = sessionId;
			p.m_object = info;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_ARMY_ACTIVITY_INFO;
			return p;
		}

		/// <summary>
		/// actType and var1 are passed through without checks. What var1 holds depends on actType,
		/// and this method does not tie the two together.
		/// </summary>
		public static Packet BuildEnterArmyActivity (int sessionId, int actType, int var1)
		{
			Packet p = new Packet ();
			ixtador.C2S_EnterArmyActivity info = new C2S_EnterArmyActivity ();
			info.sessionID = sessionId;
			info.actType = actType;
			info.var1 = var1;
			p.m_object = info;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ENTER_ARMY_ACTIVITY;
			return p;
		}

		/// <summary>
		/// step goes into C2S_EnterArmyScene. The code constant is spelled
		/// C2GS_ENTER_ARMY_BATTLE_SCECE in the enum, and that spelling must be kept when referring
		/// to it.
		/// </summary>
		public static Packet BuildEnterArmyBattle (int sessionId, int step)
		{
			Packet p = new Packet ();
			ixtador.C2S_EnterArmyScene info = new C2S_EnterArmyScene ();
			info.sessionID = sessionId;
			info.step = step;
			p.m_object = info;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ENTER_ARMY_BATTLE_SCECE;
			return p;
		}

		/// <summary>
		/// day is sent as given under C2GS_SET_ARMY_BOSS1_SET_DAY, with no range check in this
		/// method.
		/// </summary>
		public static Packet BuildArmyBoss1SetDay (int sessionId, int day)
		{
			Packet p = new Packet ();
			ixtador.C2S_ArmyBossSetDay d = new C2S_ArmyBossSetDay ();
			d.sessionID = sessionId;
			d.day = day;
			p.m_object = d;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SET_ARMY_BOSS1_SET_DAY;
			return p;
		}

		/// <summary>
		/// Sends only the session id under C2GS_ENTER_BOSS_SCENE. It assigns neither bArmyBoss nor
		/// sceneID. BuildEnterBossScene uses the same class and code but sets bArmyBoss to false
		/// and a sceneID.
		/// </summary>
		public static Packet BuildEnterArmyBoss (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_EnterBossScene bs = new C2S_EnterBossScene ();
			bs.sessionID = sessionId;
			p.m_object = bs;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ENTER_BOSS_SCENE;
			return p;
		}

		/// <summary>
		/// Uses the same code and class as BuildEnterArmyBoss. Here bArmyBoss is written explicitly
		/// as false and sceneID is filled, so the two requests differ only in body content.
		/// </summary>
		public static Packet BuildEnterBossScene (int sessionId, int sceneID)
		{
			Packet p = new Packet ();
			ixtador.C2S_EnterBossScene bs = new C2S_EnterBossScene ();
			bs.sessionID = sessionId;
			bs.bArmyBoss = false;
			bs.sceneID = sceneID;
			p.m_object = bs;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ENTER_BOSS_SCENE;
			return p;
		}

		/// <summary>
		/// Session-only C2S_BlankInfo under C2GS_INSPIRE_ARMY_BATTLE. On the incoming side,
		/// GS2C_ARMY_INSPIRE_RETURN is decoded by Parse as S2C_ArmyInspireReturn.
		/// </summary>
		public static Packet BuildInspireArmyBattle (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo ib = new C2S_BlankInfo ();
			ib.sessionID = sessionId;
			p.m_object = ib;
			p.m_packetType = (int)PacketTypeC2S.C2GS_INSPIRE_ARMY_BATTLE;
			return p;
		}

		/// <summary>
		/// Uses its own C2S_GetQuestList class rather than C2S_BlankInfo, even though only the
		/// session id is assigned.
		/// </summary>
		public static Packet BuildGetQuestList (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_GetQuestList ql = new C2S_GetQuestList ();
			ql.sessionID = sessionId;
			p.m_object = ql;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_QUEST_LIST;
			return p;
		}

		/// <summary>
		/// Parameters come in (npcId, questId) order, and the method copies them to npcID and
		/// questID.
		/// </summary>
		public static Packet BuildAcceptQuest (int sessionId, int npcId, int questId)
		{
			Packet p = new Packet ();
			ixtador.C2S_AcceptQuest ql = new C2S_AcceptQuest ();
			ql.sessionID = sessionId;
			ql.npcID = npcId;
			ql.questID = questId;
			p.m_object = ql;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ACCEPT_QUEST;
			return p;
		}

		/// <summary>
		/// Takes the same (npcId, questId) parameters as BuildAcceptQuest. It assigns questID
		/// before npcID, which has no effect on the result.
		/// </summary>
		public static Packet BuildFinishQuest (int sessionId, int npcId, int questId)
		{
			Packet p = new Packet ();
			ixtador.C2S_FinishQuest fq = new C2S_FinishQuest ();
			fq.sessionID = sessionId;
			fq.questID = questId;
			fq.npcID = npcId;
			p.m_object = fq;
			p.m_packetType = (int)PacketTypeC2S.C2GS_FINISH_QUEST;
			return p;
		}

		/// <summary>
		/// Borrows the C2S_GM_CompleteQuest class used by BuildGMCompleteQuest but sends
		/// C2GS_COMPLETE_LESSON_QUEST (91) instead of C2GS_GM_COMPLETE_QUEST (224). The two
		/// requests share a body and differ only by code.
		/// </summary>
		public static Packet BuildCompleteLessonQuest (int sessionId, int questId)
		{
			Packet p = new Packet ();
			ixtador.C2S_GM_CompleteQuest lq = new C2S_GM_CompleteQuest ();
			lq.sessionID = sessionId;
			lq.questID = questId;
			p.m_object = lq;
			p.m_packetType = (int)PacketTypeC2S.C2GS_COMPLETE_LESSON_QUEST;
			return p;
		}

		/// <summary>
		/// Only questID is named. No npc id is sent, unlike in the accept and finish requests.
		/// </summary>
		public static Packet BuildDropQuest (int sessionId, int questId)
		{
			Packet p = new Packet ();
			ixtador.C2S_DropQuest dq = new C2S_DropQuest ();
			dq.sessionID = sessionId;
			dq.questID = questId;
			p.m_object = dq;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DROP_QUEST;
			return p;
		}

		/// <summary>
		/// Session-only C2S_BlankInfo under C2GS_GET_TITLE_INFO. Incoming title data is decoded by
		/// Parse under GS2C_TITLE_INFO as S2C_TitleInfo.
		/// </summary>
		public static Packet BuildGetTitleInfo (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo bi = new C2S_BlankInfo ();
			bi.sessionID = sessionId;
			p.m_object = bi;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_TITLE_INFO;
			return p;
		}

		/// <summary>
		/// titleID is sent as given under C2GS_SET_TITLE.
		/// </summary>
		public static Packet BuildSetTitle (int sessionId, int titleID)
		{
			Packet p = new Packet ();
			ixtador.C2S_SetTitleInfo bi = new C2S_SetTitleInfo ();
			bi.sessionID = sessionId;
			bi.titleID = titleID;
			p.m_object = bi;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SET_TITLE;
			return p;
		}

		/// <summary>
		/// sceneId goes into C2S_MoveToScene under C2GS_MOVE_TO_SCENE. Incoming GS2C_CHANGE_SCENE
		/// is decoded as S2C_PlayerLocation, a different class.
		/// </summary>
		public static Packet BuildChangeScene (int sessionId, int sceneId)
		{
			Packet p = new Packet ();
			ixtador.C2S_MoveToScene ms = new C2S_MoveToScene ();
			ms.sessionID = sessionId;
			ms.sceneID = sceneId;
			p.m_object = ms;
			p.m_packetType = (int)PacketTypeC2S.C2GS_MOVE_TO_SCENE;
			return p;
		}

		/// <summary>
		/// Sends a C2S_FinishScene that holds only the session id, under C2GS_FINISH_SCENE. No
		/// scene number is included.
		/// </summary>
		public static Packet BuildReturnTown (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_FinishScene ms = new C2S_FinishScene ();
			ms.sessionID = sessionId;
			p.m_object = ms;
			p.m_packetType = (int)PacketTypeC2S.C2GS_FINISH_SCENE;
			return p;
		}

		/// <summary>
		/// The local named info is the Packet itself here, not the message. pi holds the target uid
		/// and the session.
		/// </summary>
		public static Packet BuildGetDetailCharInfo (int sessionId, int uid)
		{
			Packet info = new Packet ();
			ixtador.C2S_GetPlayerDetailInfo pi = new C2S_GetPlayerDetailInfo ();
			pi.uid = uid;
			pi.sessionID = sessionId;
			info.m_object = pi;
			info.m_packetType = (int)PacketTypeC2S.C2GS_GET_DETAIL_CHAR_INFO;
			return info;
		}

		/// <summary>
		/// The id argument is stored in the cg_id field of C2S_SetCGID.
		/// </summary>
		public static Packet BuildCGID (int sessionId, int id)
		{
			Packet info = new Packet ();
			ixtador.C2S_SetCGID pi = new C2S_SetCGID ();
			pi.sessionID = sessionId;
			pi.cg_id = id;
			info.m_object = pi;
			info.m_packetType = (int)PacketTypeC2S.C2GS_SET_CG_ID;
			return info;
		}

		/// <summary>
		/// Session-only C2S_HeartBeat. Its code is 255, the same number as GS2C_HEART_BEAT, which
		/// Parse decodes as S2C_HeartBeat.
		/// </summary>
		public static Packet BuildHeartBeat (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_HeartBeat hb = new C2S_HeartBeat ();
			hb.sessionID = sessionId;
			p.m_object = hb;
			p.m_packetType = (int)PacketTypeC2S.C2GS_HEART_BEAT;
			return p;
		}

		// 交换道具
		public static Packet BuildSwapItem (int sessionId, int fromPos, int toPos)
		{
			// fromPos goes to pos1 and toPos to pos2. Swapping the arguments swaps the two fields,
			// so the order given is the order sent.
			Packet p = new Packet ();
			ixtador.C2S_SwapItem si = new C2S_SwapItem ();
			si.sessionID = sessionId;
			si.pos1 = fromPos;
			si.pos2 = toPos;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SWAP_ITEM;
			return p;
		}

		// 丢弃道具
		public static Packet BuildDropItem (int sessionId, int pos)
		{
			// A single bag position is sent in pos, with no count: the body has no field for
			// dropping part of a stack.
			Packet p = new Packet ();
			ixtador.C2S_DropItem si = new C2S_DropItem ();
			si.sessionID = sessionId;
			si.pos = pos;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DROP_ITEM;
			return p;
		}

		// 使用物品
		public static Packet BuildUseItem (int sessionId, int pos, int count)
		{
			// count is stored in num without a lower-bound check, so a count of 0 or a negative
			// value is sent as is.
			Packet p = new Packet ();
			ixtador.C2S_UseItem si = new C2S_UseItem ();
			si.sessionID = sessionId;
			si.pos = pos;
			si.num = count;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_USE_ITEM;
			return p;
		}

		// 拓展包裹
		public static Packet BuildExtendBag (int sessionId, int pos)
		{
			// The pos argument is stored in extendPos of C2S_ExtendBag.
			Packet p = new Packet ();
			ixtador.C2S_ExtendBag si = new C2S_ExtendBag ();
			si.sessionID = sessionId;
			si.extendPos = pos;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_EXTEND_BAG;
			return p;
		}

		// 整理包裹
		public static Packet BuildSortBag (int sessionId, int startPos)
		{
			// startPos is sent as given under C2GS_SORT_BAG.
			Packet p = new Packet ();
			ixtador.C2S_SortBag si = new C2S_SortBag ();
			si.sessionID = sessionId;
			si.startPos = startPos;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SORT_BAG;
			return p;
		}

		// 合并物品
		public static Packet BuildMergeItem (int sessionId, int pos, int slot, bool inEquip)
		{
			Packet p = new Packet ();
			ixtador.C2S_MergeItem si = new C2S_MergeItem ();
			si.sessionID = sessionId;
			si.pos = pos;
			// slot is assigned only when it is zero or greater. For example, slot -1 leaves the
			// field unassigned, while slot 0 writes 0. pos and inEquip are always written.
			if (slot >= 0)
				si.slot = slot;
			si.inEquip = inEquip;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_MERGE_ITEM;
			return p;
		}

		// 使用RMB药剂
		public static Packet BuildUseRmbDrug (int sessionId, int drugID)
		{
			// Only the drugID is sent. Incoming GS2C_DRUG_INFO and GS2C_DRUG_ERROR_RETURN are
			// decoded as S2C_DrugInfo and S2C_CommErrorReturn.
			Packet p = new Packet ();
			ixtador.C2S_UseRmbDrug si = new C2S_UseRmbDrug ();
			si.sessionID = sessionId;
			si.drugID = drugID;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_USE_RMBDRUG;
			return p;
		}

		// 展示装备
		public static Packet BuildShowItem (int sessionId, bool inEquip, int slot)
		{
			// inEquip and slot are copied together unconditionally. This method does not check
			// that slot fits the area inEquip selects.
			Packet p = new Packet ();
			ixtador.C2S_ShowItem si = new C2S_ShowItem ();
			si.sessionID = sessionId;
			si.inEquip = inEquip;
			si.slot = slot;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SHOW_ITEM;
			return p;
		}

		// 查看展示装备详情
		public static Packet BuildGetShowEquipDetail (int sessionId, int equipIndex)
		{
			// equipIndex is sent as given. Parse decodes GS2C_SHOW_EQUIP_DETAIL as
			// S2C_ShowEquipDetail.
			Packet p = new Packet ();
			ixtador.C2S_GetShowEquip si = new C2S_GetShowEquip ();
			si.sessionID = sessionId;
			si.equipIndex = equipIndex;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_SHOW_EQUIP_DETAIL;
			return p;
		}

		// 装卸装备
		public static Packet BuildChangeEquip (int sessionId, bool putOn, int equipSlot, int bagSlot)
		{
			// putOn, equipSlot and bagSlot are all written whatever putOn says, so both slots
			// always appear in the body.
			Packet p = new Packet ();
			ixtador.C2S_ChangeEquip si = new C2S_ChangeEquip ();
			si.sessionID = sessionId;
			si.putOn = putOn;
			si.equipSlot = equipSlot;
			si.bagSlot = bagSlot;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_CHANGE_EQUIP;
			return p;
		}

		// 强化装备
		public static Packet BuildEnhanceEquip (int sessionId, int index, bool bIgnoreCoolDown)
		{
			// The bIgnoreCoolDown parameter is stored in the field spelled bIgnoreCooldown.
			Packet p = new Packet ();
			ixtador.C2S_EnhanceEquip si = new C2S_EnhanceEquip ();
			si.sessionID = sessionId;
			si.index = index;
			si.bIgnoreCooldown = bIgnoreCoolDown;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ENHANCE_EQUIP;
			return p;
		}

		// 清除强化冷却
		public static Packet BuildClearEquipCoolDown (int sessionId, int coolID)
		{
			// The coolID argument ends up in the enhanceID field of C2S_ClearEnhanceCoolDown.
			Packet p = new Packet ();
			ixtador.C2S_ClearEnhanceCoolDown si = new C2S_ClearEnhanceCoolDown ();
			si.sessionID = sessionId;
			si.enhanceID = coolID;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_CLEAR_EQUIP_COOLDOWN;
			return p;
		}

		// 冒险
		public static Packet BuildAdventure (int sessionId, int mapID, int blockID, int petID)
		{
			// mapID, blockID and petID are all copied unconditionally. A petID of 0 is written
			// like any other value.
			Packet p = new Packet ();
			ixtador.C2S_Adventure si = new C2S_Adventure ();
			si.sessionID = sessionId;
			si.mapID = mapID;
			si.blockID = blockID;
			si.petID = petID;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ADVENTURE;
			return p;
		}

		/// <summary>
		/// Only mapID is sent under C2GS_ADVENTURE_COOLDOWN.
		/// </summary>
		public static Packet BuildAdventureCooldown (int sessionId, int mapID)
		{
			Packet p = new Packet ();
			ixtador.C2S_AdventureCoolDown si = new C2S_AdventureCoolDown ();
			si.sessionID = sessionId;
			si.mapID = mapID;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ADVENTURE_COOLDOWN;
			return p;
		}

		/// <summary>
		/// isToMax travels with mapID in one C2GS_ADVENTURE_UPGRADE request, so a single code
		/// covers both flag values.
		/// </summary>
		public static Packet BuildAdventureUpgrade (int sessionId, int mapID, bool isToMax)
		{
			Packet p = new Packet ();
			ixtador.C2S_AdventureUpgrade si = new C2S_AdventureUpgrade ();
			si.sessionID = sessionId;
			si.mapID = mapID;
			si.isToMax = isToMax;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ADVENTURE_UPGRADE;
			return p;
		}

		/// <summary>
		/// adventureType is copied as the AdventureType enum into the type field.
		/// </summary>
		public static Packet BuildVIPAdventureMap (int sessionId, AdventureType adventureType)
		{
			Packet p = new Packet ();
			ixtador.C2S_AdventureVIPMap si = new C2S_AdventureVIPMap ();
			si.sessionID = sessionId;
			si.type = adventureType;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_VIP_ADVENTURE_MAP;
			return p;
		}

		public static Packet BuildBuyAdventurePoint (int sessionId)
		{
			// Uses C2S_Null like BuildGetDepositId, but here sessionID is assigned.
			Packet p = new Packet ();
			ixtador.C2S_Null si = new C2S_Null ();
			si.sessionID = sessionId;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_BUY_ADVENTURE_POINT;
			return p;
		}

		// 将魂使用每日升级

		public static Packet BuildStarUseDaily (int sessionId, int id)
		{
			// id is copied to the id field of C2S_StarUseID under C2GS_STAR_USE_DAILY.
			Packet p = new Packet ();
			ixtador.C2S_StarUseID si = new C2S_StarUseID ();
			si.sessionID = sessionId;
			si.id = id;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_STAR_USE_DAILY;
			return p;
		}

		/// <summary>
		/// Session-only C2S_BlankInfo under C2GS_STAR_CLEAR_COOLDOWN.
		/// </summary>
		public static Packet BuildStarClearCoolDown (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo si = new C2S_BlankInfo ();
			si.sessionID = sessionId;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_STAR_CLEAR_COOLDOWN;
			return p;
		}

		/// <summary>
		/// Builds a C2S_StarRefresh with starID and slot. BuildStarFoster produces the same body,
		/// and the code (C2GS_STAR_REFRESH vs C2GS_STAR_FOSTER) is the only difference.
		/// </summary>
		public static Packet BuildStarRefresh (int sessionId, int starID, int slot)
		{
			Packet p = new Packet ();
			ixtador.C2S_StarRefresh si = new C2S_StarRefresh ();
			si.sessionID = sessionId;
			si.starID = starID;
			si.slot = slot;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_STAR_REFRESH;
			return p;
		}

		/// <summary>
		/// Reuses the C2S_StarRefresh class under C2GS_STAR_FOSTER.
		/// </summary>
		public static Packet BuildStarFoster (int sessionId, int starID, int slot)
		{
			Packet p = new Packet ();
			ixtador.C2S_StarRefresh si = new C2S_StarRefresh ();
			si.sessionID = sessionId;
			si.starID = starID;
			si.slot = slot;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_STAR_FOSTER;
			return p;
		}

		/// <summary>
		/// skillID is copied as given. BuildEnhanceSkill and BuildBuySkill build bodies of the same
		/// shape but use their own classes and codes.
		/// </summary>
		public static Packet BuildSelectSkill (int sessionId, int skillID)
		{
			Packet p = new Packet ();
			ixtador.C2S_SelectSkill si = new C2S_SelectSkill ();
			si.sessionID = sessionId;
			si.skillID = skillID;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SELECT_SKILL;
			return p;
		}

		public static Packet BuildEnhanceSkill (int sessionId, int skillID)
		{
			Packet p = new Packet ();
			ixtador.C2S_EnhanceSkill si = new C2S_EnhanceSkill ();
			si.sessionID = sessionId;
			si.skillID = skillID;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ENHANCE_SKILL;
			return p;
		}

		/// <summary>
		/// Only the skill id is sent. Parse has no incoming code named for buying skills, while
		/// GS2C_ENHANCE_SKILL_RETURN and GS2C_SELECT_SKILL_RETURN do have branches.
		/// </summary>
		public static Packet BuildBuySkill (int sessionId, int skillID)
		{
			Packet p = new Packet ();
			ixtador.C2S_BuySkill si = new C2S_BuySkill ();
			si.sessionID = sessionId;
			si.skillID = skillID;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_BUY_SKILL;
			return p;
		}

		// 总揽
		public static Packet BuildGetPvpInfo (int sessionId)
		{
			// Session-only C2S_BlankInfo. Parse decodes GS2C_GET_PVP_INFO as S2C_PvpInfo.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo si = new C2S_BlankInfo ();
			si.sessionID = sessionId;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_PVP_INFO;
			return p;
		}

		// 战斗
		public static Packet BuildPvpBattle (int sessionId, int rank)
		{
			// rank is sent as given. Parse decodes GS2C_PVP_BATTLE_RECORD as S2C_PvpBattleRecord.
			Packet p = new Packet ();
			ixtador.C2S_PvpBattle si = new C2S_PvpBattle ();
			si.sessionID = sessionId;
			si.rank = rank;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_PVP_BATTLE;
			return p;
		}

		// 得到排行榜
		public static Packet BuildGetPvpTopInfo (int sessionId, int page)
		{
			// Uses C2S_GetRankTopInfo, which BuildDanceRankInfo also uses under
			// C2GS_DANCE_RANK_INFO. page is not checked.
			Packet p = new Packet ();
			ixtador.C2S_GetRankTopInfo si = new C2S_GetRankTopInfo ();
			si.sessionID = sessionId;
			si.page = page;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_PVP_TOP_INFO;
			return p;
		}

		// 清除CD
		public static Packet BuildClearPvpCoolDown (int sessionId)
		{
			// Session-only request. Parse decodes GS2C_CLEAR_PVP_COOLDOWN_RETURN as
			// S2C_ClearPvpCoolDownReturn.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo si = new C2S_BlankInfo ();
			si.sessionID = sessionId;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_CLEAR_PVP_COOLDOWN;
			return p;
		}

		// 领取每日名次奖励
		public static Packet BuildGetRankReward (int sessionId)
		{
			// Session-only request under C2GS_GET_RANK_REWARD (76).
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo si = new C2S_BlankInfo ();
			si.sessionID = sessionId;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_RANK_REWARD;
			return p;
		}

		/// <summary>
		/// Session-only request. Parse decodes GS2C_LOTTERY_INFO as S2C_LotteryInfo.
		/// </summary>
		public static Packet BuildGetLotteryInfo (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo si = new C2S_BlankInfo ();
			si.sessionID = sessionId;
			p.m_object = si;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_LOTTERY_INFO;
			return p;
		}

		/// <summary>
		/// Sends C2S_GetCanRecruitInfo under C2GS_GET_CAN_RECRUIT_PET. Parse decodes
		/// GS2C_CAN_RECRUIT_PET_INFO as S2C_PetInfo, the same class used for two other pet codes.
		/// </summary>
		public static Packet BuildGetRestPet (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_GetCanRecruitInfo cri = new C2S_GetCanRecruitInfo ();
			cri.sessionID = sessionId;
			p.m_object = cri;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_CAN_RECRUIT_PET;
			return p;
		}

		// 招募宠物
		public static Packet BuildRecruitPet (int sessionId, int petID, int npcID)
		{
			// petID and npcID are both copied as given under C2GS_RECRUIT_PET.
			Packet p = new Packet ();
			ixtador.C2S_RecruitPet ri = new C2S_RecruitPet ();
			ri.sessionID = sessionId;
			ri.petID = petID;
			ri.npcID = npcID;
			p.m_object = ri;
			p.m_packetType = (int)PacketTypeC2S.C2GS_RECRUIT_PET;
			return p;
		}

		// 出战宠物
		public static Packet BuildSetBattlePet (int sessionId, int petID)
		{
			// Uses C2S_PetInfo, as do BuildReleasePet and BuildGMGetPet. The three requests differ
			// only in code.
			Packet p = new Packet ();
			ixtador.C2S_PetInfo ri = new C2S_PetInfo ();
			ri.sessionID = sessionId;
			ri.petID = petID;
			p.m_object = ri;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SET_BATTLE_PET;
			return p;
		}

		// 放生宠物
		public static Packet BuildReleasePet (int sessionId, int petID)
		{
			// Sends C2S_PetInfo under C2GS_DISMISS_PET (5).
			Packet p = new Packet ();
			ixtador.C2S_PetInfo ri = new C2S_PetInfo ();
			ri.sessionID = sessionId;
			ri.petID = petID;
			p.m_object = ri;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DISMISS_PET;
			return p;
		}

		// 宠物升级
		public static Packet BuildUpgradePetSkill (int sessionId, int petID, bool isNorSkill)
		{
			Packet p = new Packet ();
			ixtador.C2S_UpgradePetSkill ups = new C2S_UpgradePetSkill ();
			ups.sessionID = sessionId;
			ups.petID = petID;
			// isNorSkill true selects SkillType_Nor and false selects SkillType_Cri. This method
			// offers no third option.
			if (isNorSkill)
				ups.skillType = C2S_UpgradePetSkill.SkillType.SkillType_Nor;
			else
				ups.skillType = C2S_UpgradePetSkill.SkillType.SkillType_Cri;
			p.m_object = ups;
			p.m_packetType = (int)PacketTypeC2S.C2GS_UPGRADE_PET_SKILL;
			return p;
		}

		// 心法修炼
		public static Packet BuildSetLesson (int sessionId, int lessonID, int value)
		{
			// lessonID goes into the id field and value into value.
			Packet p = new Packet ();
			ixtador.C2S_SetLesson s = new C2S_SetLesson ();
			s.sessionID = sessionId;
			s.id = lessonID;
			s.value = value;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SET_LESSON;
			return p;
		}

		// 请求修罗界信息
		public static Packet BuildGetEliteInfo (int sessionId)
		{
			// Session-only C2S_BlankInfo. BuildResetElite uses the same body under
			// C2GS_RESET_ELITE.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_ELITE_INFO;
			return p;
		}

		// 重置修罗界
		public static Packet BuildResetElite (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_RESET_ELITE;
			return p;
		}

		// 神之战域信息
		public static Packet BuildGetGodBattleInfo (int sessionId, int type)
		{
			// The type argument is stored in the infoType field of C2S_GodInfoType.
			Packet p = new Packet ();
			ixtador.C2S_GodInfoType s = new C2S_GodInfoType ();
			s.sessionID = sessionId;
			s.infoType = type;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_GOD_BATTLE_INFO;
			return p;
		}

		// 神之战域报名
		public static Packet BuildGodBattleRegister (int sessionId)
		{
			// Session-only request under C2GS_GOD_BATTLE_REGISTER (80).
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GOD_BATTLE_REGISTER;
			return p;
		}

		// 押注
		public static Packet BuildGodBattleGuess (int sessionId, int uid, int type, int state)
		{
			// The parameters arrive as (uid, type, state). type is written to id, uid to uid and
			// state to state.
			Packet p = new Packet ();
			ixtador.C2S_GodGuess s = new C2S_GodGuess ();
			s.sessionID = sessionId;
			s.id = type;
			s.uid = uid;
			s.state = state;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GOD_BATTLE_GUESS;
			return p;
		}

		// 使用每日活动
		public static Packet BuildUseDaily (int sessionId, int dailyType)
		{
			// BuildGetBackDaily sends the same C2S_UseDailyType body. C2GS_USE_DAILY (16) vs
			// C2GS_GETBACK_DAILY (17) is the only difference.
			Packet p = new Packet ();
			ixtador.C2S_UseDailyType s = new C2S_UseDailyType ();
			s.sessionID = sessionId;
			s.dailyType = dailyType;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_USE_DAILY;
			return p;
		}

		// 找回每日活动
		public static Packet BuildGetBackDaily (int sessionId, int dailyType)
		{
			// Same class and fields as BuildUseDaily, under C2GS_GETBACK_DAILY.
			Packet p = new Packet ();
			ixtador.C2S_UseDailyType s = new C2S_UseDailyType ();
			s.sessionID = sessionId;
			s.dailyType = dailyType;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GETBACK_DAILY;
			return p;
		}

		public static Packet BuildEnterBossBattle (int sessionId, int sceneID)
		{
			// sceneID is stored in bossSceneID, under C2GS_DAILY_ENTER_BOSS_BATTLE rather than
			// C2GS_ENTER_BOSS_SCENE.
			Packet p = new Packet ();
			ixtador.C2S_DailyEnterBossBattle s = new C2S_DailyEnterBossBattle ();
			s.sessionID = sessionId;
			s.bossSceneID = sceneID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DAILY_ENTER_BOSS_BATTLE;
			return p;
		}

		public static Packet BuildEnterTeamPve (int sessionId, bool bEnter)
		{
			// bEnter is copied into C2S_TeamPveEnter. The same code carries both true and false.
			Packet p = new Packet ();
			ixtador.C2S_TeamPveEnter s = new C2S_TeamPveEnter ();
			s.sessionID = sessionId;
			s.bEnter = bEnter;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_TEAMPVE_ENTER;
			return p;
		}

		public static Packet BuildCreateTeamPve (int sessionId, int stageID)
		{
			// stageID is sent as given under C2GS_TEAMPVE_CREATE.
			Packet p = new Packet ();
			ixtador.C2S_TeamPveCreate s = new C2S_TeamPveCreate ();
			s.sessionID = sessionId;
			s.stageID = stageID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_TEAMPVE_CREATE;
			return p;
		}

		public static Packet BuildJoinTeamPve (int sessionId, bool bEnter, int gameID)
		{
			// The body holds both bEnter and gameID. One code covers entering and the other flag
			// value for the named game.
			Packet p = new Packet ();
			ixtador.C2S_TeamPveJoinRoom s = new C2S_TeamPveJoinRoom ();
			s.sessionID = sessionId;
			s.bEnter = bEnter;
			s.gameID = gameID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_TEAMPVE_JOIN;
			return p;
		}

		public static Packet BuildKickTeamPve (int sessionId, int kickID)
		{
			// kickID is sent as given under C2GS_TEAMPVE_KICK.
			Packet p = new Packet ();
			ixtador.C2S_TeamPveKick s = new C2S_TeamPveKick ();
			s.sessionID = sessionId;
			s.kickID = kickID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_TEAMPVE_KICK;
			return p;
		}

		public static Packet BuildStartTeamPveBattle (int sessionId)
		{
			// Session-only request under C2GS_TEAMPVE_BATTLE. BuildResetTeamPve uses the same body
			// under C2GS_TEAMPVE_RESET.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_TEAMPVE_BATTLE;
			return p;
		}

		public static Packet BuildResetTeamPve (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_TEAMPVE_RESET;
			return p;
		}

		// 王城复活
		public static Packet BuildBossRevive (int sessionId, int bossScene, bool bSpecial)
		{
			// bSpecial is stored in the special field. BuildBossInspire sends the same
			// C2S_BossRevive body, and only the code (103 vs 104) differs.
			Packet p = new Packet ();
			ixtador.C2S_BossRevive s = new C2S_BossRevive ();
			s.sessionID = sessionId;
			s.bossSceneID = bossScene;
			s.special = bSpecial;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_BOSS_REVIVE;
			return p;
		}

		// 王城鼓舞
		public static Packet BuildBossInspire (int sessionId, int bossScene, bool bSpecial)
		{
			// Reuses C2S_BossRevive under C2GS_BOSS_INSPIRE.
			Packet p = new Packet ();
			ixtador.C2S_BossRevive s = new C2S_BossRevive ();
			s.sessionID = sessionId;
			s.bossSceneID = bossScene;
			s.special = bSpecial;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_BOSS_INSPIRE;
			return p;
		}

		// 商店
		public static Packet BuildShopBuy (int sessionId, int npcType, int townID, int itemID, int bagSlot)
		{
			// All five values are copied unconditionally. BuildShopSell builds a similar body
			// without itemID under C2GS_SHOP_SELL.
			Packet p = new Packet ();
			ixtador.C2S_ShopBuy s = new C2S_ShopBuy ();
			s.sessionID = sessionId;
			s.npcType = npcType;
			s.townID = townID;
			s.itemID = itemID;
			s.bagSlot = bagSlot;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SHOP_BUY;
			return p;
		}

		public static Packet BuildShopBuyBack (int sessionId, int index)
		{
			// index is sent as given under C2GS_SHOP_BUYBACK. BuildGetBuyBack asks for that list
			// under C2GS_GET_BUYBACK_DATA.
			Packet p = new Packet ();
			ixtador.C2S_ShopBuyBack s = new C2S_ShopBuyBack ();
			s.sessionID = sessionId;
			s.index = index;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SHOP_BUYBACK;
			return p;
		}

		public static Packet BuildGetBuyBack (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_BUYBACK_DATA;
			return p;
		}

		public static Packet BuildSecretShopBuy (int sessionId, int npcID, int itemID)
		{
			// npcID and itemID are copied as given. The parameter order is (npcID, itemID), the
			// reverse of the assignment order.
			Packet p = new Packet ();
			ixtador.C2S_SecretShopBuy s = new C2S_SecretShopBuy ();
			s.sessionID = sessionId;
			s.itemID = itemID;
			s.npcID = npcID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SECRET_SHOP_BUY;
			return p;
		}

		public static Packet BuildSecretShopRefresh (int sessionId)
		{
			// Session-only requests for the secret shop. Parse decodes GS2C_SECRET_SHOP_INFO and
			// GS2C_SECRET_SHOP_ERROR as S2C_SecretShopInfo and S2C_SecretShopError.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SECRET_SHOP_REFRESH;
			return p;
		}

		public static Packet BuildGetSecretShopInfo (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_SECRET_SHOPDATA;
			return p;
		}

		public static Packet BuildShopSell (int sessionId, int npcType, int townID, int bagSlot)
		{
			// npcType, townID and bagSlot are sent, with no itemID, unlike BuildShopBuy.
			Packet p = new Packet ();
			ixtador.C2S_ShopSell s = new C2S_ShopSell ();
			s.sessionID = sessionId;
			s.npcType = npcType;
			s.townID = townID;
			s.bagSlot = bagSlot;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SHOP_SELL;
			return p;
		}

		public static Packet BuildLearnTalent (int sessionId, int talentID)
		{
			// talentID is sent as given. BuildClearTalent sends only the session under
			// C2GS_CLEAR_TALENT.
			Packet p = new Packet ();
			ixtador.C2S_LearnTalent s = new C2S_LearnTalent ();
			s.sessionID = sessionId;
			s.talentID = talentID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_LEARN_TALENT;
			return p;
		}

		public static Packet BuildClearTalent (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_CLEAR_TALENT;
			return p;
		}
		
		// 随机洗炼
		public static Packet BuildGetRandomFoster (int sessionId, int fosterLevel)
		{
			// fosterLevel is copied as given under C2GS_GET_FOSTER.
			Packet p = new Packet ();
			ixtador.C2S_GetFoster s = new C2S_GetFoster ();
			s.sessionID = sessionId;
			s.fosterLevel = fosterLevel;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_FOSTER;
			return p;
		}
		
		// 接受洗炼
		public static Packet BuildAcceptFoster (int sessionId, int attrStr, int attrDex, int attrInt)
		{
			// The parameters come as (str, dex, int) and are assigned dex, int, str. The
			// assignment order has no effect on the result.
			Packet p = new Packet ();
			ixtador.C2S_AcceptFoster s = new C2S_AcceptFoster ();
			s.sessionID = sessionId;
			s.attrDex = attrDex;
			s.attrInt = attrInt;
			s.attrStr = attrStr;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ACCEPT_FOSTER;
			return p;
		}

		public static Packet BuildGetRandomPetFoster (int sessionId, int petID, int fosterLevel, int[] locks)
		{
			// locks is copied into s.locks in array order, so {0, 2} adds two entries. An empty
			// array adds none, and the array is not checked for null here.
			Packet p = new Packet ();
			ixtador.C2S_GetPetFoster s = new C2S_GetPetFoster ();
			s.sessionID = sessionId;
			s.fosterLevel = fosterLevel;
			s.petID = petID;
			s.locks.AddRange (locks);
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_PET_GET_FOSTER;
			return p;
		}

		public static Packet BuildAcceptPetFoster (int sessionId, int petID, int attrPATK, int attrMATK, int attrHIT, int attrCRI, int attrPEN, int attrSpeed)
		{
			// All six attributes and petID are copied unconditionally, so a zero value is written
			// like any other.
			Packet p = new Packet ();
			ixtador.C2S_AcceptPetFoster s = new C2S_AcceptPetFoster ();
			s.sessionID = sessionId;
			s.attrPATK = attrPATK;
			s.attrMATK = attrMATK;
			s.attrHIT = attrHIT;
			s.attrCRI = attrCRI;
			s.attrPEN = attrPEN;
			s.attrSpeed = attrSpeed;
			s.petID = petID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_PET_ACCEPT_FOSTER;
			return p;
		}


		// 护卫信息
		public static Packet BuildGetGuardInfo (int sessionId)
		{
			// Session-only requests for the guard feature. Parse decodes GS2C_GUARD_INFO,
			// GS2C_GUARD_ERROR and GS2C_GUARD_RETURN as three different classes.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_GUARD_INFO;
			return p;
		}

		// 护卫等级提升
		public static Packet BuildGuardMerchantUpgrade (int sessionId, bool bToMax)
		{
			// bToMax is copied into C2S_GuardMerchant. The same code covers both flag values.
			Packet p = new Packet ();
			ixtador.C2S_GuardMerchant s = new C2S_GuardMerchant ();
			s.sessionID = sessionId;
			s.bToMax = bToMax;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GUARD_MERCHANT_UPGRADE;
			return p;
		}

		// 刷新物品
		public static Packet BuildGuardRefreshItem (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GUARD_REFRESH_ITEM;
			return p;
		}

		public static Packet BuildGuardLockItem (int sessionId, int lockSlot)
		{
			// The lockSlot argument is stored in the itemSlot field of C2S_GuardLockItem.
			Packet p = new Packet ();
			ixtador.C2S_GuardLockItem s = new C2S_GuardLockItem ();
			s.sessionID = sessionId;
			s.itemSlot = lockSlot;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GUARD_LOCK_ITEM;
			return p;
		}

		/// <summary>
		/// Session-only request under C2GS_GUARD_CLEAR_COOLDOWN. BuildGuardUseDaily uses the same
		/// body under C2GS_GUARD_USE_DAILY.
		/// </summary>
		public static Packet BuildGuardClearCoolDown (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GUARD_CLEAR_COOLDOWN;
			return p;
		}

		public static Packet BuildGuardUseDaily (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GUARD_USE_DAILY;
			return p;
		}

		// 聊天发送
		public static Packet BuildChatMsg (int sessionId, ChatType ct, int channelID, string msg, int submitType)
		{
			// ct goes into type, channelID into id and submitType as given. msg is passed through
			// unchanged, so the caller decides its length and content.
			Packet p = new Packet ();
			ixtador.C2S_Chat c = new C2S_Chat ();
			c.sessionID = sessionId;
			c.type = ct;
			c.id = channelID;
			c.msg = msg;
			c.submitType = submitType;
			p.m_object = c;
			p.m_packetType = (int)PacketTypeC2S.C2GS_CHAT_MSG;
			return p;
		}

		// 开始休息
		public static Packet BuildStartRest (int sessionId)
		{
			// BuildStartRest and BuildStopRest send identical bodies. C2GS_START_REST (116) vs
			// C2GS_STOP_REST (117) is the only difference.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_START_REST;
			return p;
		}

		public static Packet BuildStopRest (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_STOP_REST;
			return p;
		}

		// 开自动挂机
		public static Packet BuildStartAutoBattle (int sessionId, int stageID, int count, bool bSell)
		{
			// stageID, count and bSell are all copied as given. count is not checked against zero.
			Packet p = new Packet ();
			ixtador.C2S_StartAutoBattle s = new C2S_StartAutoBattle ();
			s.sessionID = sessionId;
			s.bSell = bSell;
			s.count = count;
			s.stageID = stageID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_START_AUTOBATTLE;
			return p;
		}

		/// <summary>
		/// Session-only request under C2GS_STOP_AUTOBATTLE.
		/// </summary>
		public static Packet BuildStopAutoBattle (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_STOP_AUTOBATTLE;
			return p;
		}

		public static Packet BuildSpeedUpAutoBattle (int sessionId, bool bTwoHour)
		{
			// The bTwoHour argument is stored in the field named bLong.
			Packet p = new Packet ();
			ixtador.C2S_SpeedUpAutoBattle s = new C2S_SpeedUpAutoBattle ();
			s.sessionID = sessionId;
			s.bLong = bTwoHour;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SPEEDUP_AUTOBATTLE;
			return p;
		}

		// 锻造神石相关Packet

		public static Packet BuildGetHoleInfo (int sessionId)
		{
			// Session-only request under C2GS_GET_HOLE_INFO.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_HOLE_INFO;
			return p;
		}

		public static Packet BuildStoneDig (int sessionId, int holeLevel)
		{
			// holeLevel is sent as given. BuildStoneAutoDig sends only the session under
			// C2GS_AUTO_STONE_DIG.
			Packet p = new Packet ();
			ixtador.C2S_DigStone s = new C2S_DigStone ();
			s.sessionID = sessionId;
			s.holeLevel = holeLevel;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_STONE_DIG;
			return p;
		}

		public static Packet BuildStoneAutoDig (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_AUTO_STONE_DIG;
			return p;
		}

		public static Packet BuildBuyStone (int sessionId, int stoneID)
		{
			// stoneID is copied as given under C2GS_BUY_STONE.
			Packet p = new Packet ();
			ixtador.C2S_BuyStone s = new C2S_BuyStone ();
			s.sessionID = sessionId;
			s.stoneID = stoneID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_BUY_STONE;
			return p;
		}

		public static Packet BuildSellStone (int sessionId, int equipIndex, int equipSlot)
		{
			// equipIndex and equipSlot are copied as given under C2GS_SELL_STONE.
			Packet p = new Packet ();
			ixtador.C2S_SellStone s = new C2S_SellStone ();
			s.sessionID = sessionId;
			s.equipIndex = equipIndex;
			s.equipSlot = equipSlot;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SELL_STONE;
			return p;
		}

		public static Packet BuildSellHole (int sessionId, int index)
		{
			// C2S_StoneHoleIndex is shared with BuildPickStone. C2GS_SELL_HOLE (123) vs
			// C2GS_PICK_STONE (125) is the only difference.
			Packet p = new Packet ();
			ixtador.C2S_StoneHoleIndex s = new C2S_StoneHoleIndex ();
			s.sessionID = sessionId;
			s.index = index;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SELL_HOLE;
			return p;
		}

		public static Packet BuildExtendStoneBag (int sessionId, int slot)
		{
			// slot is stored as given in C2S_ExtendStoneBag. Parse decodes GS2C_STONE_BAG_EXTEND
			// as S2C_StoneBagExtend.
			Packet p = new Packet ();
			ixtador.C2S_ExtendStoneBag s = new C2S_ExtendStoneBag ();
			s.sessionID = sessionId;
			s.slot = slot;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_EXTEND_STONE_BAG;
			return p;
		}

		public static Packet BuildPickStone (int sessionId, int index)
		{
			Packet p = new Packet ();
			ixtador.C2S_StoneHoleIndex s = new C2S_StoneHoleIndex ();
			s.sessionID = sessionId;
			s.index = index;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_PICK_STONE;
			return p;
		}

		public static Packet BuildUseLadar (int sessionId)
		{
			// Session-only request whose code constant is spelled C2GS_USE_LADAR in the enum.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_USE_LADAR;
			return p;
		}

		public static Packet BuildAutoEat (int sessionId)
		{
			// Session-only request under C2GS_AUTO_EAT_STONE.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_AUTO_EAT_STONE;
			return p;
		}

		public static Packet BuildEatStone (int sessionId, int eatSlot, int targetSlot, int eatIndex = 0, int targetIndex = 0)
		{
			Packet p = new Packet ();
			ixtador.C2S_EatStone s = new C2S_EatStone ();
			s.sessionID = sessionId;
			s.eaterSlot = eatSlot;
			s.targetSlot = targetSlot;
			// Each index is written only when greater than 0, and both default to 0. So
			// BuildEatStone(s, 2, 5) leaves eaterIndex and targetIndex unassigned, while (s, 2, 5,
			// 1, 0) writes eaterIndex 1 only.
			if (eatIndex > 0)
				s.eaterIndex = eatIndex;
			if (targetIndex > 0)
				s.targetIndex = targetIndex;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_EAT_STONE;
			return p;
		}

		public static Packet BuildMoveStone (int sessionId, int eatSlot, int targetSlot, int eatIndex = 0, int targetIndex = 0)
		{
			// Builds the same C2S_EatStone body as BuildEatStone, with the same greater-than-zero
			// rule for both indices, but under C2GS_STONE_MOVE.
			Packet p = new Packet ();
			ixtador.C2S_EatStone s = new C2S_EatStone ();
			s.sessionID = sessionId;
			s.eaterSlot = eatSlot;
			s.targetSlot = targetSlot;
			if (eatIndex > 0)
				s.eaterIndex = eatIndex;
			if (targetIndex > 0)
				s.targetIndex = targetIndex;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_STONE_MOVE;
			return p;
		}

		// Tower相关Packet

		public static Packet BuildGetTowerInfo (int sessionId)
		{
			// Session-only request. Parse decodes GS2C_TOWER_INFO as S2C_TowerInfo.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_TOWER_INFO;
			return p;
		}

		public static Packet BuildStartTowerBattle (int sessionId, bool bAutoBattle)
		{
			// bAutoBattle is copied into C2S_TowerBattle under C2GS_START_TOWER_BATTLE.
			Packet p = new Packet ();
			ixtador.C2S_TowerBattle s = new C2S_TowerBattle ();
			s.sessionID = sessionId;
			s.bAutoBattle = bAutoBattle;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_START_TOWER_BATTLE;
			return p;
		}

		public static Packet BuildResetTower (int sessionId)
		{
			// Session-only request under C2GS_RESET_TOWER.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_RESET_TOWER;
			return p;
		}

		public static Packet BuildSign (int sessionId, int equipSlot, int[] lockSlots, bool bUseRmb)
		{
			// lockSlots is copied in array order. An empty array adds no entries, and a null array
			// is not checked here. BuildAutoSign sends the same body under another code.
			Packet p = new Packet ();
			ixtador.C2S_Sign s = new C2S_Sign ();
			s.sessionID = sessionId;
			s.equipSlot = equipSlot;
			s.bUseRmb = bUseRmb;
			s.lockSlots.AddRange (lockSlots);
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SIGN;
			return p;
		}

		public static Packet BuildAutoSign (int sessionId, int equipSlot, int[] lockSlots, bool bUseRmb)
		{
			// Same body as BuildSign, sent under the code spelled C2GS_AUTO_SIGH (97).
			Packet p = new Packet ();
			ixtador.C2S_Sign s = new C2S_Sign ();
			s.sessionID = sessionId;
			s.equipSlot = equipSlot;
			s.bUseRmb = bUseRmb;
			s.lockSlots.AddRange (lockSlots);
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_AUTO_SIGH;
			return p;
		}

		public static Packet BuildAcceptSign (int sessionId, int equipIndex, int index)
		{
			// equipIndex and index are copied as given under C2GS_ACCEPT_SIGH.
			Packet p = new Packet ();
			ixtador.C2S_AcceptSign s = new C2S_AcceptSign ();
			s.sessionID = sessionId;
			s.equipIndex = equipIndex;
			s.index = index;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ACCEPT_SIGH;
			return p;
		}

		public static Packet BuildWash (int sessionId, int equipIndex, int slot, bool bUseRmb)
		{
			// equipIndex, slot and bUseRmb are copied unconditionally. BuildAutoWash sends the
			// same body under C2GS_AUTO_WASH.
			Packet p = new Packet ();
			ixtador.C2S_Wash s = new C2S_Wash ();
			s.sessionID = sessionId;
			s.equipIndex = equipIndex;
			s.bUseRmb = bUseRmb;
			s.slot = slot;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_WASH;
			return p;
		}

		public static Packet BuildAutoWash (int sessionId, int equipIndex, int slot, bool bUseRmb)
		{
			// Reuses C2S_Wash under C2GS_AUTO_WASH (100).
			Packet p = new Packet ();
			ixtador.C2S_Wash s = new C2S_Wash ();
			s.sessionID = sessionId;
			s.equipIndex = equipIndex;
			s.bUseRmb = bUseRmb;
			s.slot = slot;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_AUTO_WASH;
			return p;
		}

		public static Packet BuildAcceptWash (int sessionId, int equipIndex, int slot, int index)
		{
			// Adds index on top of equipIndex and slot, under C2GS_ACCEPT_WASH.
			Packet p = new Packet ();
			ixtador.C2S_AcceptWash s = new C2S_AcceptWash ();
			s.sessionID = sessionId;
			s.equipIndex = equipIndex;
			s.index = index;
			s.slot = slot;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_ACCEPT_WASH;
			return p;
		}

		// Dual相关Packet

		public static Packet BuildGetDualInfo (int sessionId)
		{
			// Session-only request. Parse decodes GS2C_DUAL_INFO as S2C_DualInfo.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_DUAL_INFO;
			return p;
		}

		public static Packet BuildDualBattle (int sessionId, int uid)
		{
			Packet p = new Packet ();
			// The uid of the opponent is sent under C2GS_DUAL_BATTLE. Parse decodes
			// GS2C_DUAL_BATTLE as S2C_DualBattleRecord.
			ixtador.C2S_DualBattle s = new C2S_DualBattle ();
			s.sessionID = sessionId;
			s.uid = uid;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DUAL_BATTLE;
			return p;
		}

		/// <summary>
		/// BuildDualClearCoolDown, BuildDualGoldRefresh and BuildDualUpgrade send identical
		/// session-only bodies. Only the codes 150, 151 and 152 differ.
		/// </summary>
		public static Packet BuildDualClearCoolDown (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DUAL_CLEAR_COOLDOWN;
			return p;
		}

		public static Packet BuildDualGoldRefresh (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DUAL_GOLD_REFRESH;
			return p;
		}

		public static Packet BuildDualUpgrade (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DUAL_UPGRADE;
			return p;
		}

		public static Packet BuildDualChallangeDown (int sessionId, int nowGrade)
		{
			Packet p = new Packet ();
			// nowGrade is stored in the grade field of the class spelled C2S_DualChallnageDown.
			ixtador.C2S_DualChallnageDown s = new C2S_DualChallnageDown ();
			s.sessionID = sessionId;
			s.grade = nowGrade;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DUAL_CHALLANGE_DOWN;
			return p;
		}

		// social

		public static Packet BuildGetSocialInfo (int sessionId)
		{
			// The object-initializer form sets sessionID exactly as a separate assignment would.
			// C2S_Null here carries the session, unlike in BuildGetDepositId.
			Packet p = new Packet ();
			ixtador.C2S_Null s = new C2S_Null (){
				sessionID = sessionId
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GET_SOCIAL_INFO;
			return p;
		}

		public static Packet BuildSocialFollow (int sessionId, int uid, string name)
		{
			Packet p = new Packet ();
			// C2S_SocialCmd with target uid and name. Follow, unfollow, block and unblock all
			// build this same body and differ only in codes 155 to 158.
			ixtador.C2S_SocialCmd s = new C2S_SocialCmd (){
				sessionID = sessionId,
				targetUid = uid,
				targetName = name
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_FOLLOW;
			return p;
		}

		public static Packet BuildSocialUnfollow (int sessionId, int uid, string name)
		{
			Packet p = new Packet ();
			ixtador.C2S_SocialCmd s = new C2S_SocialCmd (){
				sessionID = sessionId,
				targetUid = uid,
				targetName = name
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_UNFOLLOW;
			return p;
		}

		public static Packet BuildSocialBlock (int sessionId, int uid, string name)
		{
			Packet p = new Packet ();
			ixtador.C2S_SocialCmd s = new C2S_SocialCmd (){
				sessionID = sessionId,
				targetUid = uid,
				targetName = name
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_BLOCK;
			return p;
		}

		public static Packet BuildSocialUnblock (int sessionId, int uid, string name)
		{
			Packet p = new Packet ();
			ixtador.C2S_SocialCmd s = new C2S_SocialCmd (){
				sessionID = sessionId,
				targetUid = uid,
				targetName = name
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_UNBLOCK;
			return p;
		}

		public static Packet BuildSocialGiveDiamond (int sessionId, int uid, int t)
		{
			Packet p = new Packet ();
			// The t argument goes into the type field of C2S_GiveDiamond.
			ixtador.C2S_GiveDiamond s = new C2S_GiveDiamond (){
				sessionID = sessionId,
				targetUid = uid,
				type = t
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GIVE_DIAMOND;
			return p;
		}

		public static Packet BuildSoicalOpenDialog (int sessionId, int uid)
		{
			// The method name is spelled BuildSoicalOpenDialog, and callers must use that
			// spelling. Parse decodes GS2C_OPEN_DIALOG as S2C_OpenDialog.
			Packet p = new Packet ();
			ixtador.C2S_OpenDialog s = new C2S_OpenDialog (){
				sessionID = sessionId,
				uid = uid
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_OPEN_DIALOG;
			return p;
		}

		public static Packet BuildExchangeTicket (int sessionId, string ticket)
		{
			Packet p = new Packet ();
			// The ticket string is passed through unchanged. Parse decodes GS2C_EXCHANGE_TICKET as
			// S2C_TicketReward.
			ixtador.C2S_ExchangeTicket s = new C2S_ExchangeTicket (){
				sessionID = sessionId,
				ticket = ticket
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_EXCHANGE_TICKET;
			return p;
		}

		public static Packet BuildSocialGetDiamondBoard (int sessionId)
		{
			Packet p = new Packet ();
			// Session-only C2S_Null under C2GS_DIAMOND_BOARD. Parse decodes
			// GS2C_SOCIAL_DIAMOND_BOARD as S2C_DiamondBoard.
			ixtador.C2S_Null s = new C2S_Null (){
				sessionID = sessionId
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DIAMOND_BOARD;
			return p;
		}

		public static Packet BuildSocialGetDiamondInfo (int sessionId, int targetid)
		{
			Packet p = new Packet ();
			// Only targetUid is set on C2S_SocialCmd, and targetName is left unassigned, unlike
			// the follow and block requests.
			ixtador.C2S_SocialCmd s = new C2S_SocialCmd (){
				sessionID = sessionId,
				targetUid = targetid
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DIAMOND_INFO;
			return p;
		}

		// dance
		public static Packet BuildJoinDance (int sessionId)
		{
			// Join and leave send identical session-only bodies under C2GS_JOIN_DANCE (162) and
			// C2GS_LEAVE_DANCE (168).
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo (){
				sessionID = sessionId
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_JOIN_DANCE;
			return p;
		}

		public static Packet BuildLeaveDance (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo (){
				sessionID = sessionId
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_LEAVE_DANCE;
			return p;
		}

		public static Packet BuildSetCostume (int sessionId, int costumeID)
		{
			Packet p = new Packet ();
			// costumeID is copied as given. BuildRandomCostume sends only the session under
			// C2GS_RANDOM_COSTUME.
			ixtador.C2S_SetCostume s = new C2S_SetCostume (){
				sessionID = sessionId,
				costumeID = costumeID
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_SET_COSTUME;
			return p;
		}

		public static Packet BuildRandomCostume (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo (){
				sessionID = sessionId
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_RANDOM_COSTUME;
			return p;
		}

		public static Packet BuildDanceBattle (int sessionId)
		{
			// Session-only request. Parse decodes GS2C_DANCE_BATTLE as S2C_DanceBattleRecord.
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo (){
				sessionID = sessionId
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DANCE_BATTLE;
			return p;
		}

		public static Packet BuildRecoverHp (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo (){
				sessionID = sessionId
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DANCE_RECOVER_HP;
			return p;
		}

		public static Packet BuildDanceRankInfo (int sessionId, int page)
		{
			Packet p = new Packet ();
			// Shares C2S_GetRankTopInfo with BuildGetPvpTopInfo. Only the code
			// C2GS_DANCE_RANK_INFO separates the two page requests.
			ixtador.C2S_GetRankTopInfo s = new C2S_GetRankTopInfo (){
				sessionID = sessionId,
				page = page
			};
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_DANCE_RANK_INFO;
			return p;
		}

		// GM command

		public static Packet BuildGMAddItem (int sessionId, int itemid, int count)
		{
			Packet p = new Packet ();
			ixtador.C2S_GM_AddItem s = new C2S_GM_AddItem ();
			s.sessionID = sessionId;
			// Wraps exactly one Item with itemID and itemNum into s.items. Each packet therefore
			// asks for a single item id in the given count.
			ixtador.Item i = new Item ();
			i.itemID = itemid;
			i.itemNum = count;
			s.items.Add (i);
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_ADD_ITEM;
			return p;
		}

		public static Packet BuildGMCompleteQuest (int sessionId, int questId)
		{
			Packet p = new Packet ();
			// Uses the same C2S_GM_CompleteQuest body as BuildCompleteLessonQuest, but under
			// C2GS_GM_COMPLETE_QUEST (224).
			ixtador.C2S_GM_CompleteQuest lq = new C2S_GM_CompleteQuest ();
			lq.sessionID = sessionId;
			lq.questID = questId;
			p.m_object = lq;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_COMPLETE_QUEST;
			return p;
		}

		public static Packet BuildGMResetAll (int sessionId)
		{
			Packet p = new Packet ();
			// C2S_GM_ResetQuest with questID left unassigned. BuildGMResetQuestToID uses this
			// class with a questID filled in.
			ixtador.C2S_GM_ResetQuest lq = new C2S_GM_ResetQuest ();
			lq.sessionID = sessionId;
			p.m_object = lq;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_RESET_ALL;
			return p;
		}

		public static Packet BuildGMGetPet (int sessionId, int petID)
		{
			Packet p = new Packet ();
			ixtador.C2S_PetInfo s = new C2S_PetInfo ();
			s.sessionID = sessionId;
			s.petID = petID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_GET_PET;
			return p;
		}

		/// <summary>
		/// C# overload resolution picks this version when a skillID is passed. The one-argument
		/// overload below sends C2GS_GM_UNLOCK_ALL with a blank body.
		/// </summary>
		public static Packet BuildGMUnlockSkill (int sessionId, int skillID)
		{
			Packet p = new Packet ();
			ixtador.C2S_GM_UnlockSkill s = new C2S_GM_UnlockSkill ();
			s.sessionID = sessionId;
			s.skillID = skillID;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_UNLOCK_SKILL;
			return p;
		}

		/// <summary>
		/// Despite sharing the name BuildGMUnlockSkill, this overload sends C2GS_GM_UNLOCK_ALL with
		/// C2S_BlankInfo.
		/// </summary>
		public static Packet BuildGMUnlockSkill (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_UNLOCK_ALL;
			return p;
		}

		/// <summary>
		/// Session-only request under C2GS_GM_PASS_DAY.
		/// </summary>
		public static Packet BuildGMPassDay (int sessionId)
		{
			Packet p = new Packet ();
			ixtador.C2S_BlankInfo s = new C2S_BlankInfo ();
			s.sessionID = sessionId;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_PASS_DAY;
			return p;
		}

		public static Packet BuildGMAddWallet (int sessionId, C2S_GMAddWallet.AttrType type, int num)
		{
			Packet p = new Packet ();
			// type comes from the nested C2S_GMAddWallet.AttrType enum, and num is sent as given.
			ixtador.C2S_GMAddWallet s = new C2S_GMAddWallet ();
			s.sessionID = sessionId;
			s.type = type;
			s.num = num;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_ADD_WALLET;
			return p;
		}

		public static Packet BuildGMResetQuestToID (int sessionId, int questID)
		{
			Packet p = new Packet ();
			ixtador.C2S_GM_ResetQuest lq = new C2S_GM_ResetQuest ();
			lq.sessionID = sessionId;
			// Any questID above 0 is kept, and anything else becomes -1. For example, 12 sends 12,
			// while 0 and -5 both send -1.
			if (questID > 0)
				lq.questID = questID;
			else
				lq.questID = -1;
			p.m_object = lq;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_RESET_QUEST_TO_ID;
			return p;
		}

		/// <summary>
		/// The short overload assigns only id and msg. A call with three arguments binds here, not
		/// to the longer overload.
		/// </summary>
		public static Packet BuildGMBroadCast (int sessionId, int broadID, string msg)
		{
			Packet p = new Packet ();
			ixtador.C2S_BroadCast s = new C2S_BroadCast ();
			s.sessionID = sessionId;
			s.id = broadID;
			s.msg = msg;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2S_GM_BROADCAST_MSG;
			return p;
		}

		/// <summary>
		/// With five arguments, repeatTime takes its default of 60. The code for both overloads is
		/// C2S_GM_BROADCAST_MSG (232), whose prefix differs from its GM neighbours.
		/// </summary>
		public static Packet BuildGMBroadCast (int sessionId, int broadID, string msg, int startTime, int duration, int repeateTime = 60)
		{
			Packet p = new Packet ();
			ixtador.C2S_BroadCast s = new C2S_BroadCast ();
			s.sessionID = sessionId;
			s.id = broadID;
			s.msg = msg;
			s.repeatTime = repeateTime;
			s.startTime = startTime;
			s.duration = duration;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2S_GM_BROADCAST_MSG;
			return p;
		}

		/// <summary>
		/// name is optional and is stored in targetName as given.
		/// </summary>
		public static Packet BuildGMSetTarget (int sessionId, string name = "")
		{
			Packet p = new Packet ();
			ixtador.C2S_GM_SetTarget s = new C2S_GM_SetTarget ();
			s.sessionID = sessionId;
			s.targetName = name;
			p.m_object = s;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_SET_TARGET;
			return p;
		}

		/// <summary>
		/// cmd carries the string, and v1 to v4 map in order onto var1 to var4.
		/// </summary>
		public static Packet BuildGMDynamic (int sessionId, string s, int v1, int v2, int v3, int v4)
		{
			Packet p = new Packet ();
			ixtador.C2S_GM_DynamicVar c = new C2S_GM_DynamicVar ();
			c.sessionID = sessionId;
			c.cmd = s;
			c.var1 = v1;
			c.var2 = v2;
			c.var3 = v3;
			c.var4 = v4;
			p.m_object = c;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_DYNAMIC_VAR;
			return p;
		}

		/// <summary>
		/// uids is copied in array order into c.uids. Parse decodes GS2C_GM_SET_UIDS as
		/// S2C_GM_SetUids.
		/// </summary>
		public static Packet BuildGMSetUIDs (int sessionId, int[] uids)
		{
			Packet p = new Packet ();
			ixtador.C2S_GM_SetUids c = new C2S_GM_SetUids ();
			c.sessionID = sessionId;
			c.uids.AddRange (uids);
			p.m_object = c;
			p.m_packetType = (int)PacketTypeC2S.C2GS_GM_SET_UIDS;
			return p;
		}

		// !---------------------------REVE Packets---------------------!


		public static Packet Parse (int pt, Stream stm)
		{
			// Parse checks pt against PacketTypeS2C values one by one in an if/else chain. A code
			// near the end, such as LS2C_CREATE_ACCOUNT, is reached only after every earlier
			// comparison fails. Each branch asks m_serializer for a new object of the mapped
			// class, passing null as the existing value, and wraps it with the same pt. A new
			// incoming code needs both an enum member and a branch before the final else. An
			// unlisted code throws a plain Exception whose message includes the number.
			if (pt == (int)PacketTypeS2C.LS2C_LOGIN) {
				// The as cast gives null instead of throwing when the serializer returns an object
				// of another class, so a caller can receive a Packet with a null m_object.
				ixtador.LoginReturn LR = m_serializer.Deserialize (stm, null, typeof(ixtador.LoginReturn)) as global::ixtador.LoginReturn;
				return new Packet (pt, LR);
			} else if (pt == (int)PacketTypeS2C.GS2C_CHANGE_SCENE) {
				// GS2C_CHANGE_SCENE is decoded as S2C_PlayerLocation, while GS2C_ENTER_SCENE and
				// GS2C_EXIT_SCENE further down use their own classes.
				ixtador.S2C_PlayerLocation pl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_PlayerLocation)) as global::ixtador.S2C_PlayerLocation;
				return new Packet (pt, pl);
			} else if (pt == (int)PacketTypeS2C.GS2C_LOGIN_CHAR_INFO) {
				ixtador.S2C_LoginChar lc = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_LoginChar)) as global::ixtador.S2C_LoginChar;
				return new Packet (pt, lc);
			} else if (pt == (int)PacketTypeS2C.GS2C_LOGIN_END) {
				ixtador.S2C_LoginEnd le = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_LoginEnd)) as global::ixtador.S2C_LoginEnd;
				return new Packet (pt, le);
			} else if (pt == (int)PacketTypeS2C.GS2C_REFRESH_ATTR) {
				ixtador.S2C_RefreshAttr ra = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_RefreshAttr)) as global::ixtador.S2C_RefreshAttr;
				return new Packet (pt, ra);
			} else if (pt == (int)PacketTypeS2C.GS2C_COMM_ERROR) {
				// S2C_CommErrorReturn is the body for this code and for the army, activity,
				// talent, stone, foster, drug, autobattle, tower, team pve and dance error codes.
				// Handlers can tell those apart only by m_packetType.
				ixtador.S2C_CommErrorReturn ce = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, ce);
			} else if (pt == (int)PacketTypeS2C.GS2C_SCENE_INFO) {
				ixtador.S2C_SceneInfo si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SceneInfo)) as global::ixtador.S2C_SceneInfo;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_SCENE_MONSTER_INFO) {
				ixtador.S2C_SceneMonsterInfo smi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SceneMonsterInfo)) as global::ixtador.S2C_SceneMonsterInfo;
				return new Packet (pt, smi);
			} else if (pt == (int)PacketTypeS2C.GS2C_GET_MORE_CHAR_INFO) {
				ixtador.S2C_MoreCharInfo mci = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_MoreCharInfo)) as global::ixtador.S2C_MoreCharInfo;
				return new Packet (pt, mci);
			} else if (pt == (int)PacketTypeS2C.GS2C_GET_WALLET) {
				ixtador.S2C_Wallet w = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_Wallet)) as global::ixtador.S2C_Wallet;
				return new Packet (pt, w);
			} else if (pt == (int)PacketTypeS2C.GS2C_EXP_UP) {
				ixtador.S2C_LevelUp lu = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_LevelUp)) as global::ixtador.S2C_LevelUp;
				return new Packet (pt, lu);
			} else if (pt == (int)PacketTypeS2C.GS2C_BATTLE_RECORD) {
				ixtador.S2C_BattleRecord br = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BattleRecord)) as global::ixtador.S2C_BattleRecord;
				return new Packet (pt, br);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_BASE_INFO) {
				ixtador.S2C_ArmyBase ab = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyBase)) as global::ixtador.S2C_ArmyBase;
				return new Packet (pt, ab);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_ERROR) {
				// The army error code shares S2C_CommErrorReturn with GS2C_COMM_ERROR above.
				ixtador.S2C_CommErrorReturn ae = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, ae);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_LIST_INFO) {
				ixtador.S2C_ArmyList al = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyList)) as global::ixtador.S2C_ArmyList;
				return new Packet (pt, al);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_LIST_DETAIL_INFO) {
				ixtador.S2C_ArmyListDetail ald = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyListDetail)) as global::ixtador.S2C_ArmyListDetail;
				return new Packet (pt, ald);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_MEMBER_INFO) {
				ixtador.S2C_ArmyMember am = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyMember)) as global::ixtador.S2C_ArmyMember;
				return new Packet (pt, am);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_LOG_INFO) {
				ixtador.S2C_ArmyLog alog = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyLog)) as global::ixtador.S2C_ArmyLog;
				return new Packet (pt, alog);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_APPLY_INFO) {
				ixtador.S2C_ArmyApply aa = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyApply)) as global::ixtador.S2C_ArmyApply;
				return new Packet (pt, aa);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_RETURN) {
				ixtador.S2C_ArmyReturn ar = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyReturn)) as global::ixtador.S2C_ArmyReturn;
				return new Packet (pt, ar);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_JOIN) {
				ixtador.S2C_JoinInfo ji = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_JoinInfo)) as global::ixtador.S2C_JoinInfo;
				return new Packet (pt, ji);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_PLAYER_INFO) {
				ixtador.S2C_ArmyPlayerInfo api = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyPlayerInfo)) as global::ixtador.S2C_ArmyPlayerInfo;
				return new Packet (pt, api);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_QQ_INFO) {
				ixtador.S2C_QQInfo qi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_QQInfo)) as global::ixtador.S2C_QQInfo;
				return new Packet (pt, qi);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_REG_INFO) {
				ixtador.S2C_ArmyRegInfo ari = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyRegInfo)) as global::ixtador.S2C_ArmyRegInfo;
				return new Packet (pt, ari);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_CAKE_LOG_INFO) {
				ixtador.S2C_CakeLogInfo cli = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CakeLogInfo)) as global::ixtador.S2C_CakeLogInfo;
				return new Packet (pt, cli);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_REWARD_INFO) {
				ixtador.S2C_ArmyReward arw = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyReward)) as global::ixtador.S2C_ArmyReward;
				return new Packet (pt, arw);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_ACTIVITY_INFO) {
				ixtador.S2C_ArmyActivityInfo aai = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyActivityInfo)) as global::ixtador.S2C_ArmyActivityInfo;
				return new Packet (pt, aai);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_BATTLE_INFO) {
				ixtador.S2C_ArmyBattleInfo abi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyBattleInfo)) as global::ixtador.S2C_ArmyBattleInfo;
				return new Packet (pt, abi);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_BATTLE_RECORD) {
				// GS2C_ARMY_BATTLE_RECORD is read as S2C_TeamPvPBattleRecord, a class whose name
				// does not follow the army prefix used by its neighbours.
				ixtador.S2C_TeamPvPBattleRecord tbr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TeamPvPBattleRecord)) as global::ixtador.S2C_TeamPvPBattleRecord;
				return new Packet (pt, tbr);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_BATTLE_INFO_AFTER_RECORD) {
				ixtador.S2C_ArmyBattleInfoAfterRecord abr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyBattleInfoAfterRecord)) as global::ixtador.S2C_ArmyBattleInfoAfterRecord;
				return new Packet (pt, abr);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_BATTLE_TOTAL_RESULT) {
				ixtador.S2C_ArmyBattleResult16 res = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyBattleResult16)) as global::ixtador.S2C_ArmyBattleResult16;
				return new Packet (pt, res);
			} else if (pt == (int)PacketTypeS2C.GS2C_ARMY_INSPIRE_RETURN) {
				ixtador.S2C_ArmyInspireReturn air = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ArmyInspireReturn)) as global::ixtador.S2C_ArmyInspireReturn;
				return new Packet (pt, air);
			} else if (pt == (int)PacketTypeS2C.GS2C_ENTER_BOSS_SCENE_RETURN) {
				// S2C_ErrorCode is a second shared error body, used here and for the title, star,
				// guard, god and dual error codes.
				ixtador.S2C_ErrorCode ec = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ErrorCode)) as global::ixtador.S2C_ErrorCode;
				return new Packet (pt, ec);
			} else if (pt == (int)PacketTypeS2C.GS2C_TOWN_BUFF_INFO) {
				ixtador.S2C_TownBuffInfo tb = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TownBuffInfo)) as global::ixtador.S2C_TownBuffInfo;
				return new Packet (pt, tb);
			} else if (pt == (int)PacketTypeS2C.GS2C_TITLE_INFO) {
				ixtador.S2C_TitleInfo ti = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TitleInfo)) as global::ixtador.S2C_TitleInfo;
				return new Packet (pt, ti);
			} else if (pt == (int)PacketTypeS2C.GS2C_TITLE_ERROR) {
				ixtador.S2C_ErrorCode te = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ErrorCode)) as global::ixtador.S2C_ErrorCode;
				return new Packet (pt, te);
			} else if (pt == (int)PacketTypeS2C.GS2C_NEW_TITLE_INFO) {
				ixtador.S2C_NewTitleInfo nti = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_NewTitleInfo)) as global::ixtador.S2C_NewTitleInfo;
				return new Packet (pt, nti);
			} else if (pt == (int)PacketTypeS2C.GS2C_TITLE_SELECT_INFO) {
				ixtador.S2C_SelectTitleInfo sti = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SelectTitleInfo)) as global::ixtador.S2C_SelectTitleInfo;
				return new Packet (pt, sti);
			} else if (pt == (int)PacketTypeS2C.GS2C_VIP_INFO) {
				ixtador.S2C_VipInfo vi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_VipInfo)) as global::ixtador.S2C_VipInfo;
				return new Packet (pt, vi);
			} else if (pt == (int)PacketTypeS2C.GS2C_MOVE) {
				// GS2C_MOVE is read as S2C_Walk, the incoming counterpart of the C2S_Walk sent by
				// BuildWalk and BuildReachDest.
				ixtador.S2C_Walk wk = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_Walk)) as global::ixtador.S2C_Walk;
				return new Packet (pt, wk);
			} else if (pt == (int)PacketTypeS2C.GS2C_HEART_BEAT) {
				ixtador.S2C_HeartBeat hb = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_HeartBeat)) as global::ixtador.S2C_HeartBeat;
				return new Packet (pt, hb);
			} else if (pt == (int)PacketTypeS2C.GS2C_QUEST_LIST) {
				ixtador.S2C_QuestList ql = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_QuestList)) as global::ixtador.S2C_QuestList;
				return new Packet (pt, ql);
			} else if (pt == (int)PacketTypeS2C.GS2C_QUEST_RETURN) {
				ixtador.S2C_QuestReturn qr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_QuestReturn)) as global::ixtador.S2C_QuestReturn;
				return new Packet (pt, qr);
			} else if (pt == (int)PacketTypeS2C.GS2C_QUEST_REWARD) {
				ixtador.S2C_QuestReward qrw = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_QuestReward)) as global::ixtador.S2C_QuestReward;
				return new Packet (pt, qrw);
			} else if (pt == (int)PacketTypeS2C.GS2C_GET_BAG_INFO) {
				ixtador.S2C_BagInfo bag = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BagInfo)) as global::ixtador.S2C_BagInfo;
				return new Packet (pt, bag);
			} else if (pt == (int)PacketTypeS2C.GS2C_BAG_RETURN) {
				ixtador.S2C_BagReturn bagr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BagReturn)) as global::ixtador.S2C_BagReturn;
				return new Packet (pt, bagr);
			} else if (pt == (int)PacketTypeS2C.GS2C_EXTEND_BAG_RETURN) {
				ixtador.S2C_ExtendBagReturn ebr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ExtendBagReturn)) as global::ixtador.S2C_ExtendBagReturn;
				return new Packet (pt, ebr);
			} else if (pt == (int)PacketTypeS2C.GS2C_ENTER_SCENE) {
				ixtador.S2C_EnterSceneInfo esi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_EnterSceneInfo)) as global::ixtador.S2C_EnterSceneInfo;
				return new Packet (pt, esi);
			} else if (pt == (int)PacketTypeS2C.GS2C_EXIT_SCENE) {
				ixtador.S2C_ExitSceneInfo xsi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ExitSceneInfo)) as global::ixtador.S2C_ExitSceneInfo;
				return new Packet (pt, xsi);
			} else if (pt == (int)PacketTypeS2C.GS2C_EQUIP_INFO) {
				ixtador.S2C_EquipList sel = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_EquipList)) as global::ixtador.S2C_EquipList;
				return new Packet (pt, sel);
			} else if (pt == (int)PacketTypeS2C.GS2C_CHANGE_EQUIP_RETURN) {
				ixtador.S2C_EquipSlotReturn sl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_EquipSlotReturn)) as global::ixtador.S2C_EquipSlotReturn;
				return new Packet (pt, sl);
			} else if (pt == (int)PacketTypeS2C.GS2C_ENHANCE_EQUIP_RETURN) {
				ixtador.S2C_EnhanceEquipReturn sl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_EnhanceEquipReturn)) as global::ixtador.S2C_EnhanceEquipReturn;
				return new Packet (pt, sl);
			} else if (pt == (int)PacketTypeS2C.GS2C_ENHANCE_COOLDOWN_RETURN) {
				ixtador.S2C_EnhanceCoolDownReturn sl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_EnhanceCoolDownReturn)) as global::ixtador.S2C_EnhanceCoolDownReturn;
				return new Packet (pt, sl);
			} else if (pt == (int)PacketTypeS2C.GS2C_ADVENTURE_INFO) {
				ixtador.S2C_AdventureInfo ai = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_AdventureInfo)) as global::ixtador.S2C_AdventureInfo;
				return new Packet (pt, ai);
			} else if (pt == (int)PacketTypeS2C.GS2C_STAR_LEVEL_INFO) {
				ixtador.S2C_StarLevelInfo info = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_StarLevelInfo)) as global::ixtador.S2C_StarLevelInfo;
				return new Packet (pt, info);
			} else if (pt == (int)PacketTypeS2C.GS2C_STAR_ERROR) {
				ixtador.S2C_ErrorCode info = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ErrorCode)) as global::ixtador.S2C_ErrorCode;
				return new Packet (pt, info);
			} else if (pt == (int)PacketTypeS2C.GS2C_STAR_COOL_INFO) {
				ixtador.S2C_StarCoolInfo info = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_StarCoolInfo)) as global::ixtador.S2C_StarCoolInfo;
				return new Packet (pt, info);
			} else if (pt == (int)PacketTypeS2C.GS2C_STAR_ITEM_INFO) {
				ixtador.S2C_StarItemInfo info = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_StarItemInfo)) as global::ixtador.S2C_StarItemInfo;
				return new Packet (pt, info);
			} else if (pt == (int)PacketTypeS2C.GS2C_ADVENTURE_RETURN) {
				ixtador.S2C_AdventureReturn ai = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_AdventureReturn)) as global::ixtador.S2C_AdventureReturn;
				return new Packet (pt, ai);
			} else if (pt == (int)PacketTypeS2C.GS2C_SKILL_PLATE_INFO) {
				ixtador.S2C_SkillPlateList pl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SkillPlateList)) as global::ixtador.S2C_SkillPlateList;
				return new Packet (pt, pl);
			} else if (pt == (int)PacketTypeS2C.GS2C_SELECT_SKILL_RETURN) {
				ixtador.S2C_SelectSkillReturn pl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SelectSkillReturn)) as global::ixtador.S2C_SelectSkillReturn;
				return new Packet (pt, pl);
			} else if (pt == (int)PacketTypeS2C.GS2C_ENHANCE_SKILL_RETURN) {
				ixtador.S2C_EnhanceSkillReturn pl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_EnhanceSkillReturn)) as global::ixtador.S2C_EnhanceSkillReturn;
				return new Packet (pt, pl);
			} else if (pt == (int)PacketTypeS2C.GS2C_GET_PVP_INFO) {
				ixtador.S2C_PvpInfo pi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_PvpInfo)) as global::ixtador.S2C_PvpInfo;
				return new Packet (pt, pi);
			} else if (pt == (int)PacketTypeS2C.GS2C_PVP_BATTLE_RECORD) {
				ixtador.S2C_PvpBattleRecord pi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_PvpBattleRecord)) as global::ixtador.S2C_PvpBattleRecord;
				return new Packet (pt, pi);
			} else if (pt == (int)PacketTypeS2C.GS2C_GET_PVP_TOP_INFO) {
				ixtador.S2C_PvpTopInfo pi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_PvpTopInfo)) as global::ixtador.S2C_PvpTopInfo;
				return new Packet (pt, pi);
			} else if (pt == (int)PacketTypeS2C.GS2C_CLEAR_PVP_COOLDOWN_RETURN) {
				ixtador.S2C_ClearPvpCoolDownReturn pi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ClearPvpCoolDownReturn)) as global::ixtador.S2C_ClearPvpCoolDownReturn;
				return new Packet (pt, pi);
			} else if (pt == (int)PacketTypeS2C.GS2C_LOTTERY_INFO) {
				ixtador.S2C_LotteryInfo pi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_LotteryInfo)) as global::ixtador.S2C_LotteryInfo;
				return new Packet (pt, pi);
			} else if (pt == (int)PacketTypeS2C.GS2C_PET_INFO) {
				// S2C_PetInfo is the body for GS2C_PET_INFO, GS2C_PET_NEW_INFO and
				// GS2C_CAN_RECRUIT_PET_INFO. The code is what separates the three.
				ixtador.S2C_PetInfo si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_PetInfo)) as global::ixtador.S2C_PetInfo;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_PET_NEW_INFO) {
				ixtador.S2C_PetInfo si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_PetInfo)) as global::ixtador.S2C_PetInfo;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_GUARD_INFO) {
				ixtador.S2C_GuardInfo scl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_GuardInfo)) as global::ixtador.S2C_GuardInfo;
				return new Packet (pt, scl);
			} else if (pt == (int)PacketTypeS2C.GS2C_GUARD_ERROR) {
				ixtador.S2C_ErrorCode scl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ErrorCode)) as global::ixtador.S2C_ErrorCode;
				return new Packet (pt, scl);
			} else if (pt == (int)PacketTypeS2C.GS2C_GUARD_RETURN) {
				ixtador.S2C_GuardReturn scl = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_GuardReturn)) as global::ixtador.S2C_GuardReturn;
				return new Packet (pt, scl);
			} else if (pt == (int)PacketTypeS2C.GS2C_GOD_INFO) {
				ixtador.S2C_GodInfo gi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_GodInfo)) as global::ixtador.S2C_GodInfo;
				return new Packet (pt, gi);
			} else if (pt == (int)PacketTypeS2C.GS2C_GOD_ERROR) {
				ixtador.S2C_ErrorCode gi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ErrorCode)) as global::ixtador.S2C_ErrorCode;
				return new Packet (pt, gi);
			} else if (pt == (int)PacketTypeS2C.GS2C_GOD_OWN_RECORD) {
				ixtador.S2C_GodOwnInfo gi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_GodOwnInfo)) as global::ixtador.S2C_GodOwnInfo;
				return new Packet (pt, gi);
			} else if (pt == (int)PacketTypeS2C.GS2C_GOD_CUP_RECORD) {
				ixtador.S2C_GodCupInfo gi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_GodCupInfo)) as global::ixtador.S2C_GodCupInfo;
				return new Packet (pt, gi);
			} else if (pt == (int)PacketTypeS2C.GS2C_CAN_RECRUIT_PET_INFO) {
				ixtador.S2C_PetInfo si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_PetInfo)) as global::ixtador.S2C_PetInfo;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_PET_ERR_RETURN) {
				ixtador.S2C_PetErrReturn per = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_PetErrReturn)) as global::ixtador.S2C_PetErrReturn;
				return new Packet (pt, per);
			} else if (pt == (int)PacketTypeS2C.GS2C_CHAT_MSG) {
				ixtador.S2C_Chat c = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_Chat)) as global::ixtador.S2C_Chat;
				return new Packet (pt, c);
			} else if (pt == (int)PacketTypeS2C.GS2C_MAIL) {
				ixtador.S2C_Mail c = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_Mail)) as global::ixtador.S2C_Mail;
				return new Packet (pt, c);
			} else if (pt == (int)PacketTypeS2C.GS2C_UNLOCK_INFO) {
				ixtador.S2C_Get_Unlock_Info sgui = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_Get_Unlock_Info)) as global::ixtador.S2C_Get_Unlock_Info;
				return new Packet (pt, sgui);
			} else if (pt == (int)PacketTypeS2C.GS2C_GET_DAILY_INFO) {
				ixtador.S2C_Get_Daily_Info sgui = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_Get_Daily_Info)) as global::ixtador.S2C_Get_Daily_Info;
				return new Packet (pt, sgui);
			} else if (pt == (int)PacketTypeS2C.GS2C_ACTIVITY_ERROR) {
				ixtador.S2C_CommErrorReturn sgui = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, sgui);
			} else if (pt == (int)PacketTypeS2C.GS2C_DAILY_REWARD_RETURN) {
				ixtador.S2C_Daily_Reward_Return sgui = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_Daily_Reward_Return)) as global::ixtador.S2C_Daily_Reward_Return;
				return new Packet (pt, sgui);
			} else if (pt == (int)PacketTypeS2C.GS2C_DISCOUNT_FIX_INFO) {
				ixtador.S2C_DiscountFixInfo sgui = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DiscountFixInfo)) as global::ixtador.S2C_DiscountFixInfo;
				return new Packet (pt, sgui);
			} else if (pt == (int)PacketTypeS2C.GS2C_DISCOUNT_STATE) {
				ixtador.S2C_DiscountStateInfo sgui = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DiscountStateInfo)) as global::ixtador.S2C_DiscountStateInfo;
				return new Packet (pt, sgui);
			} else if (pt == (int)PacketTypeS2C.GS2C_VIP_FIX_INFO) {
				ixtador.S2C_VipFixInfo sgui = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_VipFixInfo)) as global::ixtador.S2C_VipFixInfo;
				return new Packet (pt, sgui);
			} else if (pt == (int)PacketTypeS2C.GS2C_STAGE_CLEAR) {
				// S2C_Stage_Clear is used for both GS2C_STAGE_CLEAR and GS2C_ELITE_STAGE_CLEAR.
				ixtador.S2C_Stage_Clear sc = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_Stage_Clear)) as global::ixtador.S2C_Stage_Clear;
				return new Packet (pt, sc);
			} else if (pt == (int)PacketTypeS2C.GS2C_NEW_UNLOCK) {
				ixtador.S2C_New_UnLock nul = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_New_UnLock)) as global::ixtador.S2C_New_UnLock;
				return new Packet (pt, nul);
			} else if (pt == (int)PacketTypeS2C.GS2C_ELITE_STAGE_CLEAR) {
				ixtador.S2C_Stage_Clear sc = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_Stage_Clear)) as global::ixtador.S2C_Stage_Clear;
				return new Packet (pt, sc);
			} else if (pt == (int)PacketTypeS2C.GS2C_ELITE_INFO) {
				ixtador.S2C_EliteInfo ei = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_EliteInfo)) as global::ixtador.S2C_EliteInfo;
				return new Packet (pt, ei);
			} else if (pt == (int)PacketTypeS2C.GS2C_BOSS_INFO) {
				ixtador.S2C_BossInfo bi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BossInfo)) as global::ixtador.S2C_BossInfo;
				return new Packet (pt, bi);
			} else if (pt == (int)PacketTypeS2C.GS2C_BOSS_KILL_INFO) {
				ixtador.S2C_BossKilled bi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BossKilled)) as global::ixtador.S2C_BossKilled;
				return new Packet (pt, bi);
			} else if (pt == (int)PacketTypeS2C.GS2C_BOSS_BATTLE_ERROR) {
				ixtador.S2C_BossBattleError bi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BossBattleError)) as global::ixtador.S2C_BossBattleError;
				return new Packet (pt, bi);
			} else if (pt == (int)PacketTypeS2C.GS2C_BOSS_DETAIL_INFO) {
				ixtador.S2C_BossDetailInfo bi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BossDetailInfo)) as global::ixtador.S2C_BossDetailInfo;
				return new Packet (pt, bi);
			} else if (pt == (int)PacketTypeS2C.GS2C_BOSS_BATTLE_RECORD) {
				ixtador.S2C_BossBattleRecord bi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BossBattleRecord)) as global::ixtador.S2C_BossBattleRecord;
				return new Packet (pt, bi);
			} else if (pt == (int)PacketTypeS2C.GS2C_BOSS_BATTLE_SINGLE_INFO) {
				ixtador.S2C_BossBattleSingleInfo bi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BossBattleSingleInfo)) as global::ixtador.S2C_BossBattleSingleInfo;
				return new Packet (pt, bi);
			} else if (pt == (int)PacketTypeS2C.GS2C_SHOP_RETURN) {
				ixtador.S2C_ShopReturn sr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ShopReturn)) as global::ixtador.S2C_ShopReturn;
				return new Packet (pt, sr);
			} else if (pt == (int)PacketTypeS2C.GS2C_BUY_BACK_INFO) {
				ixtador.S2C_BuyBackInfo sr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BuyBackInfo)) as global::ixtador.S2C_BuyBackInfo;
				return new Packet (pt, sr);
			} else if (pt == (int)PacketTypeS2C.GS2C_SECRET_SHOP_INFO) {
				ixtador.S2C_SecretShopInfo si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SecretShopInfo)) as global::ixtador.S2C_SecretShopInfo;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_SECRET_SHOP_ERROR) {
				ixtador.S2C_SecretShopError bi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SecretShopError)) as global::ixtador.S2C_SecretShopError;
				return new Packet (pt, bi);
			} else if (pt == (int)PacketTypeS2C.GS2C_TALENT_INFO) {
				ixtador.S2C_TalentInfo ti = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TalentInfo)) as global::ixtador.S2C_TalentInfo;
				return new Packet (pt, ti);
			} else if (pt == (int)PacketTypeS2C.GS2C_TALENT_ERROR) {
				ixtador.S2C_CommErrorReturn bi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, bi);
			} else if (pt == (int)PacketTypeS2C.GS2C_STONE_TOTAL_INFO) {
				ixtador.S2C_StoneTotalInfo sti = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_StoneTotalInfo)) as global::ixtador.S2C_StoneTotalInfo;
				return new Packet (pt, sti);
			} else if (pt == (int)PacketTypeS2C.GS2C_STONE_HOLE_INFO) {
				ixtador.S2C_StoneHoleInfo shi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_StoneHoleInfo)) as global::ixtador.S2C_StoneHoleInfo;
				return new Packet (pt, shi);
			} else if (pt == (int)PacketTypeS2C.GS2C_STONE_ERROR) {
				ixtador.S2C_CommErrorReturn sce = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, sce);
			} else if (pt == (int)PacketTypeS2C.GS2C_STONE_BAG_EXTEND) {
				ixtador.S2C_StoneBagExtend sbe = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_StoneBagExtend)) as global::ixtador.S2C_StoneBagExtend;
				return new Packet (pt, sbe);
			} else if (pt == (int)PacketTypeS2C.GS2C_STONE_CLIP_INFO) {
				ixtador.S2C_StoneClipInfo sci = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_StoneClipInfo)) as global::ixtador.S2C_StoneClipInfo;
				return new Packet (pt, sci);
			} else if (pt == (int)PacketTypeS2C.GS2C_STONE_INFO) {
				ixtador.S2C_StoneInfo si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_StoneInfo)) as global::ixtador.S2C_StoneInfo;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_FOSTER_INFO) {
				ixtador.S2C_FosterInfo fi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_FosterInfo)) as global::ixtador.S2C_FosterInfo;
				return new Packet (pt, fi);
			} else if (pt == (int)PacketTypeS2C.GS2C_FOSTER_RANDOM) {
				ixtador.S2C_FosterReturn fr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_FosterReturn)) as global::ixtador.S2C_FosterReturn;
				return new Packet (pt, fr);
			} else if (pt == (int)PacketTypeS2C.GS2C_FOSTER_ERROR) {
				ixtador.S2C_CommErrorReturn se = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, se);
			} else if (pt == (int)PacketTypeS2C.GS2C_REST_INFO) {
				ixtador.S2C_RestInfo ri = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_RestInfo)) as global::ixtador.S2C_RestInfo;
				return new Packet (pt, ri);
			} else if (pt == (int)PacketTypeS2C.GS2C_SCENE_REST) {
				ixtador.S2C_ActorRest ar = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ActorRest)) as global::ixtador.S2C_ActorRest;
				return new Packet (pt, ar);
			} else if (pt == (int)PacketTypeS2C.GS2C_REST_SERVER_STOP) {
				// GS2C_REST_SERVER_STOP is decoded as S2C_BlankInfo, so its body has the same
				// class as other empty incoming messages.
				ixtador.S2C_BlankInfo bi = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BlankInfo)) as global::ixtador.S2C_BlankInfo;
				return new Packet (pt, bi);
			} else if (pt == (int)PacketTypeS2C.GS2C_PET_FOSTER_RANDOM) {
				ixtador.S2C_PetFosterReturn pfr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_PetFosterReturn)) as global::ixtador.S2C_PetFosterReturn;
				return new Packet (pt, pfr);
			} else if (pt == (int)PacketTypeS2C.GS2C_DRUG_ERROR_RETURN) {
				ixtador.S2C_CommErrorReturn fr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, fr);
			} else if (pt == (int)PacketTypeS2C.GS2C_DRUG_INFO) {
				ixtador.S2C_DrugInfo di = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DrugInfo)) as global::ixtador.S2C_DrugInfo;
				return new Packet (pt, di);
			} else if (pt == (int)PacketTypeS2C.GS2C_SHOW_ITEM_INFO) {
				ixtador.S2C_ShowItem si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ShowItem)) as global::ixtador.S2C_ShowItem;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_SHOW_EQUIP_DETAIL) {
				ixtador.S2C_ShowEquipDetail sed = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ShowEquipDetail)) as global::ixtador.S2C_ShowEquipDetail;
				return new Packet (pt, sed);
			} else if (pt == (int)PacketTypeS2C.GS2C_USE_ITEM_RETURN) {
				ixtador.S2C_UseItemReturn uir = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_UseItemReturn)) as global::ixtador.S2C_UseItemReturn;
				return new Packet (pt, uir);
			} else if (pt == (int)PacketTypeS2C.GS2C_AUTOBATTLE_INFO) {
				ixtador.S2C_AutoBattleInfo ai = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_AutoBattleInfo)) as global::ixtador.S2C_AutoBattleInfo;
				return new Packet (pt, ai);
			} else if (pt == (int)PacketTypeS2C.GS2C_AUTOBATTLE_ERROR) {
				ixtador.S2C_CommErrorReturn uir = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, uir);
			} else if (pt == (int)PacketTypeS2C.GS2C_TOWER_INFO) {
				ixtador.S2C_TowerInfo ti = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TowerInfo)) as global::ixtador.S2C_TowerInfo;
				return new Packet (pt, ti);
			} else if (pt == (int)PacketTypeS2C.GS2C_TOWER_BATTLE_RECORD) {
				ixtador.S2C_TowerBattleRecord tbr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TowerBattleRecord)) as global::ixtador.S2C_TowerBattleRecord;
				return new Packet (pt, tbr);
			} else if (pt == (int)PacketTypeS2C.GS2C_TOWER_ERROR) {
				ixtador.S2C_CommErrorReturn tbr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, tbr);
			} else if (pt == (int)PacketTypeS2C.GS2C_TOWER_REWARD) {
				ixtador.S2C_TowerReward tr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TowerReward)) as global::ixtador.S2C_TowerReward;
				return new Packet (pt, tr);
			} else if (pt == (int)PacketTypeS2C.GS2C_CRYSTAL_INFO) {
				ixtador.S2C_CrystalInfo sci = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CrystalInfo)) as global::ixtador.S2C_CrystalInfo;
				return new Packet (pt, sci);
			} else if (pt == (int)PacketTypeS2C.GS2C_SIGN_INFO) {
				ixtador.S2C_SignInfo si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SignInfo)) as global::ixtador.S2C_SignInfo;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_AUTO_SIGH_INFO) {
				ixtador.S2C_AutoSignInfo si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_AutoSignInfo)) as global::ixtador.S2C_AutoSignInfo;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_AUTO_WASH_INFO) {
				ixtador.S2C_AutoWashInfo si = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_AutoWashInfo)) as global::ixtador.S2C_AutoWashInfo;
				return new Packet (pt, si);
			} else if (pt == (int)PacketTypeS2C.GS2C_DUAL_INFO) {
				ixtador.S2C_DualInfo di = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DualInfo)) as global::ixtador.S2C_DualInfo;
				return new Packet (pt, di);
			} else if (pt == (int)PacketTypeS2C.GS2C_DUAL_ERROR) {
				ixtador.S2C_ErrorCode di = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_ErrorCode)) as global::ixtador.S2C_ErrorCode;
				return new Packet (pt, di);
			} else if (pt == (int)PacketTypeS2C.GS2C_DUAL_BATTLE) {
				ixtador.S2C_DualBattleRecord di = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DualBattleRecord)) as global::ixtador.S2C_DualBattleRecord;
				return new Packet (pt, di);
			} else if (pt == (int)PacketTypeS2C.GS2C_TEAM_PVE_INFO) {
				ixtador.S2C_TeamPveInfo ti = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TeamPveInfo)) as global::ixtador.S2C_TeamPveInfo;
				return new Packet (pt, ti);
			} else if (pt == (int)PacketTypeS2C.GS2C_TEAM_PVE_BATTLE_RECORD) {
				ixtador.S2C_TeamPveBattleRecord tbr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TeamPveBattleRecord)) as global::ixtador.S2C_TeamPveBattleRecord;
				return new Packet (pt, tbr);
			} else if (pt == (int)PacketTypeS2C.GS2C_TEAM_PVE_ERROR) {
				ixtador.S2C_CommErrorReturn tbr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, tbr);
			} else if (pt == (int)PacketTypeS2C.GS2C_SOCIAL_INFO) {
				ixtador.S2C_SocialInfo tc = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SocialInfo)) as global::ixtador.S2C_SocialInfo;
				return new Packet (pt, tc);
			} else if (pt == (int)PacketTypeS2C.GS2C_SOCIAL_RETURN) {
				ixtador.S2C_SocialReturn tc = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_SocialReturn)) as global::ixtador.S2C_SocialReturn;
				return new Packet (pt, tc);
			} else if (pt == (int)PacketTypeS2C.GS2C_OPEN_DIALOG) {
				ixtador.S2C_OpenDialog ti = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_OpenDialog)) as global::ixtador.S2C_OpenDialog;
				return new Packet (pt, ti);
			} else if (pt == (int)PacketTypeS2C.GS2C_EXCHANGE_TICKET) {
				ixtador.S2C_TicketReward ti = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_TicketReward)) as global::ixtador.S2C_TicketReward;
				return new Packet (pt, ti);
			} else if (pt == (int)PacketTypeS2C.GS2C_GM_RESPONSE) {
				ixtador.S2C_GMResponse gr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_GMResponse)) as global::ixtador.S2C_GMResponse;
				return new Packet (pt, gr);
			} else if (pt == (int)PacketTypeS2C.GS2C_GM_SET_UIDS) {
				ixtador.S2C_GM_SetUids gr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_GM_SetUids)) as global::ixtador.S2C_GM_SetUids;
				return new Packet (pt, gr);
			} else if (pt == (int)PacketTypeS2C.GS2C_SOCIAL_DIAMOND_BOARD) {
				ixtador.S2C_DiamondBoard gr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DiamondBoard)) as global::ixtador.S2C_DiamondBoard;
				return new Packet (pt, gr);
			} else if (pt == (int)PacketTypeS2C.GS2C_DIAMOND_INFO) {
				ixtador.S2C_DiamondInfo gr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DiamondInfo)) as global::ixtador.S2C_DiamondInfo;
				return new Packet (pt, gr);
			} else if (pt == (int)PacketTypeS2C.LS2C_CREATE_ACCOUNT) {
				// LS2C_CREATE_ACCOUNT has the value 16, but its branch sits near the end of the
				// chain. Chain order affects only how many comparisons run, not the result.
				ixtador.CreateUserReturn le = m_serializer.Deserialize (stm, null, typeof(ixtador.CreateUserReturn)) as global::ixtador.CreateUserReturn;
				return new Packet (pt, le);
			} else if (pt == (int)PacketTypeS2C.GS2C_BROADCAST_MSG) {
				ixtador.S2C_BroadCast bc = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_BroadCast)) as global::ixtador.S2C_BroadCast;
				return new Packet (pt, bc);
			} else if (pt == (int)PacketTypeS2C.GS2C_BROADCAST_MAIL) {
				// GS2C_BROADCAST_MAIL is read as ixtador.Message, while GS2C_MAIL above uses
				// S2C_Mail.
				ixtador.Message m = m_serializer.Deserialize (stm, null, typeof(ixtador.Message)) as global::ixtador.Message;
				return new Packet (pt, m);
			} else if (pt == (int)PacketTypeS2C.GS2C_GET_DEPOSIT_ID) {
				// The incoming deposit id arrives as the same DepositID class that
				// BuildDepositHandled sends back out.
				ixtador.DepositID d = m_serializer.Deserialize (stm, null, typeof(ixtador.DepositID)) as global::ixtador.DepositID;
				return new Packet (pt, d);
			} else if (pt == (int)PacketTypeS2C.GS2C_DANCE_PLAYER_INGO) {
				// The enum member is spelled GS2C_DANCE_PLAYER_INGO, and this branch refers to it
				// by that name.
				ixtador.S2C_DancePlayerInfo gp = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DancePlayerInfo)) as global::ixtador.S2C_DancePlayerInfo;
				return new Packet (pt, gp);
			} else if (pt == (int)PacketTypeS2C.GS2C_DANCE_ERROR) {
				ixtador.S2C_CommErrorReturn gp = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_CommErrorReturn)) as global::ixtador.S2C_CommErrorReturn;
				return new Packet (pt, gp);
			} else if (pt == (int)PacketTypeS2C.GS2C_DANCE_RANK_INFO) {
				ixtador.S2C_DanceRankInfo gp = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DanceRankInfo)) as global::ixtador.S2C_DanceRankInfo;
				return new Packet (pt, gp);
			} else if (pt == (int)PacketTypeS2C.GS2C_DANCE_BATTLE) {
				ixtador.S2C_DanceBattleRecord gp = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DanceBattleRecord)) as global::ixtador.S2C_DanceBattleRecord;
				return new Packet (pt, gp);
			} else if (pt == (int)PacketTypeS2C.GS2C_DANCE_BATTLE_REWARD) {
				ixtador.S2C_DanceBattleReward gp = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_DanceBattleReward)) as global::ixtador.S2C_DanceBattleReward;
				return new Packet (pt, gp);
			} else if (pt == (int)PacketTypeS2C.GS2C_APPSTORE_PURCHASE) {
				ixtador.S2C_AppStoreTransactionID gr = m_serializer.Deserialize (stm, null, typeof(ixtador.S2C_AppStoreTransactionID)) as global::ixtador.S2C_AppStoreTransactionID;
				return new Packet (pt, gr);
			} else
				throw new Exception ("Unknown Packet type: " + pt);
		}

		/// <summary>
		/// Outgoing codes. Builders cast these members to int, so renumbering one changes what
		/// every builder using it sends. Values run from 1 to 168 without gaps, then 224 to 235,
		/// 240 to 245, and 255.
		/// </summary>
		public enum PacketTypeC2S : int
		{
			C2GS_GET_PET_INFO = 1,
			C2GS_GET_CAN_RECRUIT_PET = 2,
			C2GS_RECRUIT_PET = 3,
			C2GS_SET_BATTLE_PET = 4,
			C2GS_DISMISS_PET = 5,
			C2GS_UPGRADE_PET_SKILL = 6,
			C2GS_PET_GET_FOSTER = 7,
			C2GS_PET_ACCEPT_FOSTER = 8,
			C2GS_GET_GUARD_INFO = 9,
			C2GS_GUARD_MERCHANT_UPGRADE = 10,
			C2GS_GUARD_REFRESH_ITEM = 11,
			C2GS_GUARD_LOCK_ITEM = 12,
			C2GS_GUARD_CLEAR_COOLDOWN = 13,
			C2GS_GUARD_USE_DAILY = 14,
			C2GS_GET_DAILY_INFO = 15,
			C2GS_USE_DAILY = 16,
			C2GS_GETBACK_DAILY = 17,
			C2GS_GET_UNLOCK_INFO = 18,
			C2GS_SET_LESSON = 19,
			C2GS_GET_ELITE_INFO = 20,
			C2GS_RESET_ELITE = 21,
			/// <summary>
			/// The C2LS codes 22, 23, 35 and 36 are the ones used by the builders that set no
			/// numeric session id.
			/// </summary>
			C2LS_LOGIN = 22,
			C2LS_CREATE_ACCOUNT = 23,
			C2GS_MOVE_TO_SCENE = 24,
			C2GS_MOVE = 25,
			C2GS_GET_DETAIL_CHAR_INFO = 26,
			C2GS_FINISH_SCENE = 27,
			C2GS_GET_WALLET = 28,
			C2GS_SET_CG_ID = 29,
			C2GS_REACH_DEST = 30,
			C2GS_CREATE_CHARACTER = 31,
			C2GS_UPDATE_SETTING = 32,
			C2GS_DEPOSIT_RETURN = 33,
			C2GS_BIND_PLATFORM_ID = 34,
			C2LS_LOGIN_DEVICE_ID = 35,
			C2LS_LOGIN_PLATFORM_ID = 36,
			C2GS_GET_TITLE_INFO = 37,
			C2GS_SET_TITLE = 38,
			C2GS_GET_ARMY_ACTIVITY_INFO = 39,
			C2GS_ENTER_ARMY_ACTIVITY = 40,
			C2GS_ENTER_ARMY_BATTLE_SCECE = 41,
			C2GS_SET_ARMY_BOSS1_SET_DAY = 42,
			C2GS_ENTER_BOSS_SCENE = 43,
			C2GS_INSPIRE_ARMY_BATTLE = 44,
			C2GS_GET_BAG_INFO = 45,
			C2GS_GM_ADD_ITEM = 46,
			C2GS_SWAP_ITEM = 47,
			C2GS_DROP_ITEM = 48,
			C2GS_USE_ITEM = 49,
			C2GS_EXTEND_BAG = 50,
			C2GS_SORT_BAG = 51,
			C2GS_MERGE_ITEM = 52,
			C2GS_USE_RMBDRUG = 53,
			C2GS_SHOW_ITEM = 54,
			C2GS_GET_SHOW_EQUIP_DETAIL = 55,
			C2GS_CHANGE_EQUIP = 56,
			C2GS_ENHANCE_EQUIP = 57,
			C2GS_CLEAR_EQUIP_COOLDOWN = 58,
			C2GS_GET_ADVENTURE_INFO = 59,
			C2GS_ADVENTURE = 60,
			C2GS_ADVENTURE_COOLDOWN = 61,
			C2GS_ADVENTURE_UPGRADE = 62,
			C2GS_VIP_ADVENTURE_MAP = 63,
			C2GS_BUY_ADVENTURE_POINT = 64,
			C2GS_STAR_USE_DAILY = 65,
			C2GS_STAR_CLEAR_COOLDOWN = 66,
			C2GS_STAR_REFRESH = 67,
			C2GS_STAR_FOSTER = 68,
			C2GS_SELECT_SKILL = 69,
			C2GS_ENHANCE_SKILL = 70,
			C2GS_BUY_SKILL = 71,
			C2GS_GET_PVP_INFO = 72,
			C2GS_PVP_BATTLE = 73,
			C2GS_GET_PVP_TOP_INFO = 74,
			C2GS_CLEAR_PVP_COOLDOWN = 75,
			C2GS_GET_RANK_REWARD = 76,
			C2GS_GETBACK_PVP_COUNT = 77,
			C2GS_GET_LOTTERY_INFO = 78,
			C2GS_GET_GOD_BATTLE_INFO = 79,
			C2GS_GOD_BATTLE_REGISTER = 80,
			C2GS_GOD_BATTLE_GUESS = 81,
			C2GS_TEAMPVE_ENTER = 82,
			C2GS_TEAMPVE_CREATE = 83,
			C2GS_TEAMPVE_JOIN = 84,
			C2GS_TEAMPVE_KICK = 85,
			C2GS_TEAMPVE_BATTLE = 86,
			C2GS_TEAMPVE_RESET = 87,
			C2GS_GET_QUEST_LIST = 88,
			C2GS_ACCEPT_QUEST = 89,
			C2GS_FINISH_QUEST = 90,
			C2GS_COMPLETE_LESSON_QUEST = 91,
			C2GS_DROP_QUEST = 92,
			C2GS_GET_TOWER_INFO = 93,
			C2GS_START_TOWER_BATTLE = 94,
			C2GS_RESET_TOWER = 95,
			C2GS_SIGN = 96,
			C2GS_AUTO_SIGH = 97,
			C2GS_ACCEPT_SIGH = 98,
			C2GS_WASH = 99,
			C2GS_AUTO_WASH = 100,
			C2GS_ACCEPT_WASH = 101,
			C2GS_DAILY_ENTER_BOSS_BATTLE = 102,
			C2GS_BOSS_REVIVE = 103,
			C2GS_BOSS_INSPIRE = 104,
			C2GS_SHOP_BUY = 105,
			C2GS_SHOP_SELL = 106,
			C2GS_SHOP_BUYBACK = 107,
			C2GS_GET_SECRET_SHOPDATA = 108,
			C2GS_GET_BUYBACK_DATA = 109,
			C2GS_SECRET_SHOP_BUY = 110,
			C2GS_SECRET_SHOP_REFRESH = 111,
			C2GS_LEARN_TALENT = 112,
			C2GS_CLEAR_TALENT = 113,
			C2GS_GET_FOSTER = 114,
			C2GS_ACCEPT_FOSTER = 115,
			C2GS_START_REST = 116,
			C2GS_STOP_REST = 117,
			C2GS_START_AUTOBATTLE = 118,
			C2GS_STOP_AUTOBATTLE = 119,
			C2GS_SPEEDUP_AUTOBATTLE = 120,
			C2GS_GET_HOLE_INFO = 121,
			C2GS_STONE_DIG = 122,
			C2GS_SELL_HOLE = 123,
			C2GS_EXTEND_STONE_BAG = 124,
			C2GS_PICK_STONE = 125,
			C2GS_USE_LADAR = 126,
			C2GS_AUTO_EAT_STONE = 127,
			C2GS_EAT_STONE = 128,
			C2GS_STONE_MOVE = 129,
			C2GS_AUTO_STONE_DIG = 130,
			C2GS_BUY_STONE = 131,
			C2GS_SELL_STONE = 132,
			C2GS_BATTLE = 133,
			C2GS_GET_ARMY_LIST = 134,
			C2GS_SET_ARMY_DETAIL = 135,
			C2GS_EXTEND_ARMY_NUM = 136,
			C2GS_KICK_ARMY_PLAYER = 137,
			C2GS_CREATE_ARMY = 138,
			C2GS_DESTROY_ARMY = 139,
			C2GS_JOIN_ARMY = 140,
			C2GS_CANCEL_JOIN_ARMY = 141,
			C2GS_LEAVE_ARMY = 142,
			C2GS_ACCEPT_JOIN = 143,
			C2GS_SET_VICE = 144,
			C2GS_GIVE_LEADER = 145,
			C2GS_SEARCH_ARMY = 146,
			C2GS_GIVE_REWARD = 147,
			C2GS_GET_DUAL_INFO = 148,
			C2GS_DUAL_BATTLE = 149,
			C2GS_DUAL_CLEAR_COOLDOWN = 150,
			C2GS_DUAL_GOLD_REFRESH = 151,
			C2GS_DUAL_UPGRADE = 152,
			C2GS_DUAL_CHALLANGE_DOWN = 153,
			C2GS_GET_SOCIAL_INFO = 154,
			C2GS_FOLLOW = 155,
			C2GS_UNFOLLOW = 156,
			C2GS_BLOCK = 157,
			C2GS_UNBLOCK = 158,
			C2GS_GIVE_DIAMOND = 159,
			C2GS_DIAMOND_BOARD = 160,
			C2GS_DIAMOND_INFO = 161,
			C2GS_JOIN_DANCE = 162,
			C2GS_SET_COSTUME = 163,
			C2GS_RANDOM_COSTUME = 164,
			C2GS_DANCE_BATTLE = 165,
			C2GS_DANCE_RECOVER_HP = 166,
			C2GS_DANCE_RANK_INFO = 167,
			C2GS_LEAVE_DANCE = 168,
			/// <summary>
			/// This block from 224 to 235 holds the codes used by the BuildGM builders.
			/// </summary>
			C2GS_GM_COMPLETE_QUEST = 224,
			C2GS_GM_RESET_ALL = 225,
			C2GS_GM_GET_PET = 226,
			C2GS_GM_UNLOCK_SKILL = 227,
			C2GS_GM_UNLOCK_ALL = 228,
			C2GS_GM_PASS_DAY = 229,
			C2GS_GM_ADD_WALLET = 230,
			C2GS_GM_RESET_QUEST_TO_ID = 231,
			C2S_GM_BROADCAST_MSG = 232,
			C2GS_GM_SET_TARGET = 233,
			C2GS_GM_DYNAMIC_VAR = 234,
			C2GS_GM_SET_UIDS = 235,
			C2GS_CHAT_MSG = 240,
			C2GS_OPEN_DIALOG = 241,
			C2GS_EXCHANGE_TICKET = 242,
			C2GS_GM_RESPONSE = 243,
			/// <summary>
			/// 244 and 245 are also GS2C_GM_RESPONSE and GS2C_GM_SET_UIDS in the incoming enum, an
			/// example of numbers that overlap between the two directions.
			/// </summary>
			C2GS_GET_DEPOSIT_ID = 244,
			C2GS_DEPOSIT_HANDED = 245,
			/// <summary>
			/// Shares the value 255 with GS2C_HEART_BEAT.
			/// </summary>
			C2GS_HEART_BEAT = 255,
		}

		/// <summary>
		/// Incoming codes handled by Parse. Values run from 1 to 150 without gaps, then 244 to 247,
		/// and 255. Renumbering a member changes which incoming number maps to which decode branch.
		/// </summary>
		public enum PacketTypeS2C : int
		{
			GS2C_STONE_TOTAL_INFO = 1,
			GS2C_STONE_HOLE_INFO = 2,
			GS2C_STONE_ERROR = 3,
			GS2C_STONE_BAG_EXTEND = 4,
			GS2C_STONE_CLIP_INFO = 5,
			GS2C_STONE_INFO = 6,
			GS2C_TOWER_INFO = 7,
			GS2C_TOWER_BATTLE_RECORD = 8,
			GS2C_TOWER_ERROR = 9,
			GS2C_TOWER_REWARD = 10,
			GS2C_CRYSTAL_INFO = 11,
			GS2C_SIGN_INFO = 12,
			GS2C_AUTO_SIGH_INFO = 13,
			GS2C_AUTO_WASH_INFO = 14,
			/// <summary>
			/// The LS2C codes sit inside the same numbering as the GS2C codes (15 and 16), so one
			/// int range covers both prefixes.
			/// </summary>
			LS2C_LOGIN = 15,
			LS2C_CREATE_ACCOUNT = 16,
			GS2C_ENTER_SCENE = 17,
			GS2C_EXIT_SCENE = 18,
			GS2C_MOVE = 19,
			GS2C_QUEST_LIST = 20,
			GS2C_QUEST_RETURN = 21,
			GS2C_QUEST_REWARD = 22,
			GS2C_TOWN_BUFF_INFO = 23,
			GS2C_VIP_INFO = 24,
			GS2C_TITLE_INFO = 25,
			GS2C_TITLE_ERROR = 26,
			GS2C_NEW_TITLE_INFO = 27,
			GS2C_ARMY_ACTIVITY_INFO = 28,
			GS2C_ARMY_BATTLE_INFO = 29,
			GS2C_ARMY_BATTLE_RECORD = 30,
			GS2C_ARMY_BATTLE_INFO_AFTER_RECORD = 31,
			GS2C_ARMY_BATTLE_TOTAL_RESULT = 32,
			GS2C_ENTER_BOSS_SCENE_RETURN = 33,
			GS2C_ARMY_INSPIRE_RETURN = 34,
			GS2C_TITLE_SELECT_INFO = 35,
			GS2C_GET_BAG_INFO = 36,
			GS2C_BAG_RETURN = 37,
			GS2C_EXTEND_BAG_RETURN = 38,
			GS2C_DRUG_ERROR_RETURN = 39,
			GS2C_DRUG_INFO = 40,
			GS2C_SHOW_ITEM_INFO = 41,
			GS2C_SHOW_EQUIP_DETAIL = 42,
			GS2C_USE_ITEM_RETURN = 43,
			GS2C_FOSTER_INFO = 44,
			GS2C_FOSTER_RANDOM = 45,
			GS2C_FOSTER_ERROR = 46,
			GS2C_REST_INFO = 47,
			GS2C_AUTOBATTLE_INFO = 48,
			GS2C_AUTOBATTLE_ERROR = 49,
			GS2C_SCENE_REST = 50,
			GS2C_REST_SERVER_STOP = 51,
			GS2C_DUAL_INFO = 52,
			GS2C_DUAL_ERROR = 53,
			GS2C_DUAL_BATTLE = 54,
			GS2C_SOCIAL_INFO = 55,
			GS2C_SOCIAL_RETURN = 56,
			GS2C_SOCIAL_DIAMOND_BOARD = 57,
			GS2C_DIAMOND_INFO = 58,
			GS2C_DANCE_PLAYER_INGO = 59,
			GS2C_DANCE_ERROR = 60,
			GS2C_DANCE_RANK_INFO = 61,
			GS2C_DANCE_BATTLE = 62,
			GS2C_DANCE_BATTLE_REWARD = 63,
			GS2C_EQUIP_INFO = 64,
			GS2C_CHANGE_EQUIP_RETURN = 65,
			GS2C_ENHANCE_EQUIP_RETURN = 66,
			GS2C_ENHANCE_COOLDOWN_RETURN = 67,
			GS2C_ADVENTURE_INFO = 68,
			GS2C_ADVENTURE_RETURN = 69,
			GS2C_STAR_LEVEL_INFO = 70,
			GS2C_STAR_ERROR = 71,
			GS2C_STAR_COOL_INFO = 72,
			GS2C_STAR_ITEM_INFO = 73,
			GS2C_SKILL_PLATE_INFO = 74,
			GS2C_SELECT_SKILL_RETURN = 75,
			GS2C_ENHANCE_SKILL_RETURN = 76,
			GS2C_ARMY_BASE_INFO = 77,
			GS2C_ARMY_ERROR = 78,
			GS2C_ARMY_LIST_INFO = 79,
			GS2C_ARMY_LIST_DETAIL_INFO = 80,
			GS2C_ARMY_MEMBER_INFO = 81,
			GS2C_ARMY_LOG_INFO = 82,
			GS2C_ARMY_APPLY_INFO = 83,
			GS2C_ARMY_RETURN = 84,
			GS2C_ARMY_JOIN = 85,
			GS2C_ARMY_PLAYER_INFO = 86,
			GS2C_ARMY_QQ_INFO = 87,
			GS2C_ARMY_REG_INFO = 88,
			GS2C_ARMY_CAKE_LOG_INFO = 89,
			GS2C_ARMY_REWARD_INFO = 90,
			GS2C_UNLOCK_INFO = 91,
			GS2C_STAGE_CLEAR = 92,
			GS2C_NEW_UNLOCK = 93,
			GS2C_ELITE_STAGE_CLEAR = 94,
			GS2C_ELITE_INFO = 95,
			GS2C_GET_PVP_INFO = 96,
			GS2C_PVP_BATTLE_RECORD = 97,
			GS2C_GET_PVP_TOP_INFO = 98,
			GS2C_CLEAR_PVP_COOLDOWN_RETURN = 99,
			GS2C_LOTTERY_INFO = 100,
			GS2C_PET_INFO = 101,
			GS2C_CAN_RECRUIT_PET_INFO = 102,
			GS2C_PET_ERR_RETURN = 103,
			GS2C_PET_FOSTER_RANDOM = 104,
			GS2C_PET_NEW_INFO = 105,
			GS2C_GUARD_INFO = 106,
			GS2C_GUARD_ERROR = 107,
			GS2C_GUARD_RETURN = 108,
			GS2C_GOD_INFO = 109,
			GS2C_GOD_ERROR = 110,
			GS2C_GOD_OWN_RECORD = 111,
			GS2C_GOD_CUP_RECORD = 112,
			GS2C_GET_DAILY_INFO = 113,
			GS2C_ACTIVITY_ERROR = 114,
			GS2C_DAILY_REWARD_RETURN = 115,
			GS2C_DISCOUNT_FIX_INFO = 116,
			GS2C_DISCOUNT_STATE = 117,
			GS2C_VIP_FIX_INFO = 118,
			GS2C_SCENE_INFO = 119,
			GS2C_SCENE_MONSTER_INFO = 120,
			GS2C_GET_MORE_CHAR_INFO = 121,
			GS2C_GET_WALLET = 122,
			GS2C_EXP_UP = 123,
			GS2C_CHANGE_SCENE = 124,
			GS2C_LOGIN_CHAR_INFO = 125,
			GS2C_LOGIN_END = 126,
			GS2C_REFRESH_ATTR = 127,
			GS2C_COMM_ERROR = 128,
			GS2C_BATTLE_RECORD = 129,
			GS2C_TEAM_PVE_INFO = 130,
			GS2C_TEAM_PVE_BATTLE_RECORD = 131,
			GS2C_TEAM_PVE_ERROR = 132,
			GS2C_BOSS_INFO = 133,
			GS2C_BOSS_KILL_INFO = 134,
			GS2C_BOSS_BATTLE_ERROR = 135,
			GS2C_BOSS_DETAIL_INFO = 136,
			GS2C_BOSS_BATTLE_RECORD = 137,
			GS2C_BOSS_BATTLE_SINGLE_INFO = 138,
			GS2C_SHOP_RETURN = 139,
			GS2C_SECRET_SHOP_INFO = 140,
			GS2C_BUY_BACK_INFO = 141,
			GS2C_SECRET_SHOP_ERROR = 142,
			GS2C_TALENT_INFO = 143,
			GS2C_TALENT_ERROR = 144,
			GS2C_BROADCAST_MSG = 145,
			GS2C_BROADCAST_MAIL = 146,
			GS2C_CHAT_MSG = 147,
			GS2C_MAIL = 148,
			GS2C_OPEN_DIALOG = 149,
			GS2C_EXCHANGE_TICKET = 150,
			GS2C_GM_RESPONSE = 244,
			GS2C_GM_SET_UIDS = 245,
			GS2C_GET_DEPOSIT_ID = 246,
			GS2C_APPSTORE_PURCHASE = 247,
			/// <summary>
			/// Parse matches this 255 to S2C_HeartBeat. It is the same number as C2GS_HEART_BEAT in
			/// the outgoing enum.
			/// </summary>
			GS2C_HEART_BEAT = 255,
		}
	}
}
