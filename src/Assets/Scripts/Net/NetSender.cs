/*
 * Turns each gameplay request from the client into one outgoing network packet. A public method
 * gathers its arguments, asks the static Packet builders for the matching packet, and hands it to
 * Globals.Instance.NetManager.Send, all through the single NetSender.Instance object. Most
 * requests also pack NetManager.SessionID, which is read fresh on every call, so they belong after
 * a session exists; the login, account-creation and deposit-id requests are built without it. No
 * field changes between calls, and no method waits for or reads a reply: each returns as soon as
 * Send returns. The bag-sort start position is the only argument checked here; the rest go to the
 * builders unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

/// <summary>
/// Holds no per-call data, only the static instance field below, so every caller shares the same
/// object and can reach these methods from anywhere through NetSender.Instance.
/// </summary>
public class NetSender {


    /// <summary>
    /// Created by the static field initializer the first time the type is used; the runtime runs
    /// that once, so Instance never returns null and always returns the same object.
    /// </summary>
    private static readonly NetSender instance = new NetSender();

    /// <summary>
    /// Only way to reach the shared sender; together with the private constructor, code outside the
    /// class cannot create a second NetSender.
    /// </summary>
    public static NetSender Instance{
        get { return instance; }
    }

    /// <summary>
    /// Private, so the only NetSender is the one held in instance; a public constructor would let
    /// callers bypass Instance, though with no fields a second object would behave the same.
    /// </summary>
    private NetSender(){}

    /// <summary>
    /// Reads GameDefine.ClientType on every call rather than caching it, so a change to that
    /// setting made before login is picked up by the next Login, DeviceLogin or CreateAccount.
    /// </summary>
    private User.ClientType GetClientType()
    {
        return GameDefine.ClientType;
    }

    /// <summary>
    /// Built without a session id, unlike SendDepositHandled below, so this request does not depend
    /// on NetManager.SessionID holding any value yet.
    /// </summary>
    public void SendGetDepositId()
    {
        var packet = Packet.BuildGetDepositId();
        Globals.Instance.NetManager.Send(packet);
    }

    /// <summary>
    /// The session id is read at call time, then uid and depositId are passed on as given; nothing
    /// here checks that depositId matches one obtained through SendGetDepositId.
    /// </summary>
    public void SendDepositHandled(int uid,string depositId)
    {
        var packet = Packet.BuildDepositHandled(Globals.Instance.NetManager.SessionID,uid,depositId);
        Globals.Instance.NetManager.Send(packet);
    }

	//login
	public void Login(string account,string password){
        // Account and password go to BuildLogin unchanged, together with the current client type.
        // None of the login requests carry NetManager.SessionID, so they do not depend on a
        // session already being set up.
        var clientType = GetClientType();
        var packet = Packet.BuildLogin(account, password,clientType);
        Globals.Instance.NetManager.Send(packet);
	}

    /// <summary>
    /// Same client-type lookup as Login, but the player is identified by deviceID alone, with no
    /// account name or password in the packet.
    /// </summary>
    public void DeviceLogin(string deviceID)
    {
        var clientType = GetClientType();
        var packet = Packet.BuildLoginDeviceID(clientType,deviceID);
        Globals.Instance.NetManager.Send(packet);
    }

    /// <summary>
    /// Device id, username and password are sent together in one packet along with the client type;
    /// no length or empty-string check is done here, so an empty username goes out as is.
    /// </summary>
    public void CreateAccount(string deviceID, string username, string password){
        var clientType = GetClientType();
        var packet = Packet.BuildCreateAccount(clientType, deviceID, username, password);
        Globals.Instance.NetManager.Send(packet);
    }

	/// <summary>
	/// Unlike Login, DeviceLogin and CreateAccount, this request carries no client type; only the
	/// account and cookie strings are packed.
	/// </summary>
	public void LoginWithCookie(string account,string cookie){
		var packet = Packet.BuildCookieLogin(account,cookie);
		Globals.Instance.NetManager.Send(packet);
	}

	/// <summary>
	/// Adds GameDefine.PlatformType, read at the moment of the call, between the three caller
	/// strings and serverID. The sessionId here is a caller argument, not NetManager.SessionID,
	/// which this request does not use.
	/// </summary>
	public void LoginWithPlatformId (string deviceId, string platformId, string sessionId,int serverID) {
		var packet = Packet.BuildLoginWithPlatformId (deviceId, platformId, sessionId, GameDefine.PlatformType,serverID);
		Globals.Instance.NetManager.Send (packet);
	}

	/// <summary>
	/// From here on, most methods pass NetManager.SessionID as the first builder argument, so any
	/// of them called before a session is set up sends whatever value SessionID holds at that
	/// moment.
	/// </summary>
	public void SendCreateChar(string name, JobType job) {
		var packet = Packet.BuildCreateCharacter(Globals.Instance.NetManager.SessionID, name, job);
		Globals.Instance.NetManager.Send(packet);
	}

	public void SendWalk(Vector3 pos) {
		// The Vector3 goes through C2SUtil.C2S before packing, so the packet carries the converted
		// value rather than the raw Unity position.
		var packet = Packet.BuildWalk(Globals.Instance.NetManager.SessionID, C2SUtil.C2S(pos));
		Globals.Instance.NetManager.Send(packet);
	}	

	/// <summary>
	/// Uses the same C2SUtil.C2S conversion as SendWalk, so walk and arrival positions reach their
	/// builders in the same form.
	/// </summary>
	public void SendReachDest(Vector3 pos){
		var packet = Packet.BuildReachDest(Globals.Instance.NetManager.SessionID,C2SUtil.C2S(pos));
		Globals.Instance.NetManager.Send(packet);
	}

	/// <summary>
	/// Only the session id and battle id are sent; nothing on this object records that a battle was
	/// requested, so calling it twice sends two packets.
	/// </summary>
	public void SendStartBattle(int battleId){
		var packet = Packet.BuildStartBattle(Globals.Instance.NetManager.SessionID,battleId);
		Globals.Instance.NetManager.Send(packet);
	}

	public void SendChangeScene(int sceneId){
		var packet = Packet.BuildChangeScene(Globals.Instance.NetManager.SessionID,sceneId);
		Globals.Instance.NetManager.Send(packet);
        // Logged after Send returns, so this line appears as soon as the packet is handed off,
        // before any reply could arrive.
        MWDebug.Log("SendChangeScene:" + sceneId);
	}


    //quest

	public void SendGetQuestList(){
		// Quest requests all carry the session id; the list request has no other argument.
		var packet = Packet.BuildGetQuestList(Globals.Instance.NetManager.SessionID);
		Globals.Instance.NetManager.Send(packet);
	}

	/// <summary>
	/// The npc id comes before the quest id for both accept and finish; swapping the two int
	/// arguments still compiles but sends the ids in the wrong fields.
	/// </summary>
	public void SendAccpetQuest(int npcID,int questID){
		var packet = Packet.BuildAcceptQuest(Globals.Instance.NetManager.SessionID,npcID,questID);
		Globals.Instance.NetManager.Send(packet);
	}

	public void SendFinishQuest(int npcID,int questID){
		var packet = Packet.BuildFinishQuest(Globals.Instance.NetManager.SessionID,npcID,questID);
		Globals.Instance.NetManager.Send(packet);
	}

	/// <summary>
	/// Dropping takes only the quest id, without the npc id that accept and finish require.
	/// </summary>
	public void SendDropQuest(int questID){
		var packet = Packet.BuildDropQuest(Globals.Instance.NetManager.SessionID,questID);
		Globals.Instance.NetManager.Send(packet);
	}

	/// <summary>
	/// Uses its own builder rather than BuildFinishQuest, and sends only the quest id, with no npc
	/// id.
	/// </summary>
	public void SendCompleteLessonQuest(int questID){
		var packet = Packet.BuildCompleteLessonQuest(Globals.Instance.NetManager.SessionID,questID);
		Globals.Instance.NetManager.Send(packet);
	}

    //return town
	public void SendReturnTown(){
        // Logged before the packet is built, so the message appears even if building or sending
        // then throws.
        Debug.Log("SendReturnTown");
		var packet = Packet.BuildReturnTown(Globals.Instance.NetManager.SessionID);
		Globals.Instance.NetManager.Send(packet);
	}

    //bag
	public void SendSwapItem(int fromPos,int toPos){
        // Both bag positions go through unchanged; nothing here checks that they differ or are in
        // range, so equal positions still produce a request.
        var packet = Packet.BuildSwapItem(Globals.Instance.NetManager.SessionID, fromPos, toPos);
		Globals.Instance.NetManager.Send(packet);
	}

    public void SendDropItem(int pos)
    {
        // Only the bag position is sent, with no count, so the request names a slot rather than a
        // number of items.
        var packet = Packet.BuildDropItem(Globals.Instance.NetManager.SessionID,pos);
        Globals.Instance.NetManager.Send(packet);
    }

	/// <summary>
	/// count defaults to 1, so SendUseItem(pos) asks to use one item; C# fills that default in at
	/// each call site when the caller is compiled.
	/// </summary>
	public void SendUseItem(int pos,int count = 1){
		var packet = Packet.BuildUseItem(Globals.Instance.NetManager.SessionID,pos,count);
		Globals.Instance.NetManager.Send(packet);
	}

	public void SendExtendBag(int pos){
		// pos is forwarded as given; no local bag size is consulted before sending.
		var packet = Packet.BuildExtendBag(Globals.Instance.NetManager.SessionID,pos);
		Globals.Instance.NetManager.Send(packet);
	}

	public void SendSortBag(int startPos)
	{
		// Only start positions 0 and 1000 are accepted. For example, SendSortBag(500) logs an
		// error and returns with nothing sent, while SendSortBag(1000) passes the check and sends
		// normally.
		if (startPos !=0 && startPos != 1000) {
			Debug.LogError("SendSortBag: startPos error");
			return;
		}
		var packet = Packet.BuildSortBag(Globals.Instance.NetManager.SessionID, startPos);
		Globals.Instance.NetManager.Send(packet);
	}

    //wear

	public void SendMergeItem(int scrollPos,int equipSlot,bool bInEquip){
        // String concatenation turns the bool into True or False in the log; the log runs before
        // the packet is built.
        Debug.Log("SendMergeItem" + bInEquip);
		var packet = Packet.BuildMergeItem(Globals.Instance.NetManager.SessionID,scrollPos,equipSlot,bInEquip);
		Globals.Instance.NetManager.Send(packet);
	}

	/// <summary>
	/// Both slot numbers are always packed, whatever putOn is, so a caller must supply a valid pair
	/// even when only one side seems to matter.
	/// </summary>
	public void SendChangeEquip(bool putOn,int equipSlot,int bagSlot)
	{
		var packet = Packet.BuildChangeEquip(Globals.Instance.NetManager.SessionID, putOn, equipSlot, bagSlot);
		Globals.Instance.NetManager.Send(packet);
	}

    public void SendEnhangeEquip(int index ,bool bIgnoreEquipCoolDown)
    {
        // Index and the cooldown flag are passed straight to BuildEnhanceEquip with the session
        // id.
        var packet = Packet.BuildEnhanceEquip(Globals.Instance.NetManager.SessionID, index, bIgnoreEquipCoolDown);
        Globals.Instance.NetManager.Send(packet);
    }

	public void SendClearEquipCoolDown(int coolID)
	{
		// coolID is forwarded as given; no local cooldown state is read or cleared here.
		var packet = Packet.BuildClearEquipCoolDown(Globals.Instance.NetManager.SessionID, coolID);
		Globals.Instance.NetManager.Send(packet);
	}

    //select skill
	public void SendSelectSkill(int skillID)
	{
		// Selecting, enhancing and buying a skill each send only the session id and a skill id,
		// through three different builders.
		var packet = Packet.BuildSelectSkill(Globals.Instance.NetManager.SessionID, skillID);
		Globals.Instance.NetManager.Send(packet);
	}

    //enhanceSkill
	public void SendEnhanceSkill(int skillID)
	{
		// Same arguments as SendSelectSkill; the only difference between the two is which builder
		// is called.
		var packet = Packet.BuildEnhanceSkill(Globals.Instance.NetManager.SessionID, skillID);
		Globals.Instance.NetManager.Send(packet);
	}

    public void SendBuySkill(int skillID)
    {
        // skillID goes to BuildBuySkill unchanged; no local check that the skill is already owned.
        var packet = Packet.BuildBuySkill(Globals.Instance.NetManager.SessionID,skillID);
        Globals.Instance.NetManager.Send(packet);
    }

    //pet
	public void SendGetReleasedPet()
	{
		// Takes no pet id; the request is built by BuildGetRestPet with the session id only.
		var packet = Packet.BuildGetRestPet(Globals.Instance.NetManager.SessionID);
		Globals.Instance.NetManager.Send(packet);
	}

	public void SendHirePet(int petID,int npcID)
	{
		// Calls BuildRecruitPet with the pet id before the npc id, the reverse of SendAccpetQuest,
		// where the npc id comes first.
		var packet = Packet.BuildRecruitPet(Globals.Instance.NetManager.SessionID, petID, npcID);
		Globals.Instance.NetManager.Send(packet);
	}

	public void SendSetBattlePet(int petID)
	{
		// One pet id per call; nothing here clears a previously set battle pet before sending.
		var packet = Packet.BuildSetBattlePet(Globals.Instance.NetManager.SessionID, petID);
		Globals.Instance.NetManager.Send(packet);
	}

	public void SendReleasePet(int petID)
	{
		// Sends the pet id through BuildReleasePet; the pet is not removed from any local list by
		// this method.
		var packet = Packet.BuildReleasePet(Globals.Instance.NetManager.SessionID, petID);
		Globals.Instance.NetManager.Send(packet);
	}

	public void SendEnhancePetSkill(int petID,bool isNorSkill)
	{
		// isNorSkill is forwarded to BuildUpgradePetSkill as is, alongside the pet id.
		var packet = Packet.BuildUpgradePetSkill(Globals.Instance.NetManager.SessionID, petID, isNorSkill);
		Globals.Instance.NetManager.Send(packet);
	}

    //CG
    public void SendCGID(int id)
    {
        // The id is sent unchanged with the session id; nothing else is packed.
        var packet=Packet.BuildCGID(Globals.Instance.NetManager.SessionID,id);
        Globals.Instance.NetManager.Send(packet);
    }

    //BOSS
    public void SendEnterBossBattle(int sceneID)
    {
        // Takes a scene id, the same kind of argument SendEnterBossScene and the revive and
        // inspire calls use.
        var packet = Packet.BuildEnterBossBattle(Globals.Instance.NetManager.SessionID, sceneID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendBossRevive(int sceneID,bool bSpecail)
    {
        // Revive and inspire share the same argument shape, a scene id plus the bSpecail flag, but
        // call separate builders.
        var packet = Packet.BuildBossRevive(Globals.Instance.NetManager.SessionID, sceneID,bSpecail);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendBossInspire(int sceneID,bool bSpecail)
    {
        // Same shape as SendBossRevive; bSpecail is forwarded as given.
        var packet = Packet.BuildBossInspire(Globals.Instance.NetManager.SessionID, sceneID,bSpecail);
        Globals.Instance.NetManager.Send(packet);
    }

    //pvp
    public void SendGetPvpTopInfo(int page)
    {
        // page is forwarded as given; no lower bound is applied here, and unlike SendGetArmyList
        // it has no default.
        var packet = Packet.BuildGetPvpTopInfo(Globals.Instance.NetManager.SessionID,page);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendClearPvpCoolDown()
    {
        // Carries only the session id; no local cooldown value is reset by this call.
        var packet = Packet.BuildClearPvpCoolDown(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendPvpBattle(int targetRank)
    {
        // Sends the target's rank, not a player uid, so the caller must pass a rank value.
        var packet = Packet.BuildPvpBattle(Globals.Instance.NetManager.SessionID,targetRank);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendGetPvpInfo()
    {
        // Session id only; SendGetPvpTopInfo is the paged variant.
        var packet = Packet.BuildGetPvpInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendGetRankReward()
    {
        // Session id only, like the other no-argument PVP requests.
        var packet = Packet.BuildGetRankReward(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }


    //chat
    public void SendChannelMsg(int channelID,string msg)
    {
        // All three chat methods share BuildChatMsg and differ only in the ChatType, the target
        // slot and the last int: channel messages put channelID in the target slot and 0 last.
        var packet = Packet.BuildChatMsg(Globals.Instance.NetManager.SessionID,ChatType.ChatType_Channel,channelID,msg,0);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendPrivateMsg(int uid,string msg)
    {
        // Same builder, with the receiver's uid in the slot the channel version uses for
        // channelID, and 0 in the last slot.
        var packet = Packet.BuildChatMsg(Globals.Instance.NetManager.SessionID,ChatType.ChatType_Private,uid,msg,0);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendGMMsg(string msg,int type)
    {
        // GM messages have no target, so -1 fills the target slot, and the caller's type replaces
        // the 0 the other two pass last.
        var packet = Packet.BuildChatMsg(Globals.Instance.NetManager.SessionID, ChatType.ChatType_GM, -1, msg,type);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendSetLesson(int id,int value)
    {
        // id and value go through as a pair, with no range check.
        var packet = Packet.BuildSetLesson(Globals.Instance.NetManager.SessionID, id, value);
        Globals.Instance.NetManager.Send(packet);
    }

    //SHOP
    public void SendShopBuy(int npcType,int townID,int itemID,int bagSlot)
    {
        // The log leaves out bagSlot, though bagSlot is still packed after itemID.
        Debug.Log("SendShopBuy:" + npcType + " " + townID + " " + itemID);
        var packet = Packet.BuildShopBuy(Globals.Instance.NetManager.SessionID, npcType, townID, itemID, bagSlot);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendShopSell(int npcType,int townID,int bagSlot)
    {
        // Selling names only the bag slot, with no item id, together with the npc type and town
        // id.
        var packet = Packet.BuildShopSell(Globals.Instance.NetManager.SessionID, npcType, townID, bagSlot);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendShopBuyBack(int index)
    {
        // index is forwarded untouched; this object keeps no buy-back list to check it against.
        var packet = Packet.BuildShopBuyBack(Globals.Instance.NetManager.SessionID,index);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendGetBuyBack()
    {
        // Session id only; the index later passed to SendShopBuyBack is not tied to this call in
        // any local state.
        var packet = Packet.BuildGetBuyBack(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendGetSecretShopInfo()
    {
        // Session id only; buying and refreshing from the secret shop use the next two methods.
        var packet = Packet.BuildGetSecretShopInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }
    public void SendShopSecretBuy(int npcID,int itemID)
    {
        // Calls BuildSecretShopBuy with the npc id before the item id.
        var packet = Packet.BuildSecretShopBuy(Globals.Instance.NetManager.SessionID,npcID,itemID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendShopSecretRefresh()
    {
        // Session id only; nothing local is reset when a refresh is requested.
        var packet = Packet.BuildSecretShopRefresh(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    //TALENT
    public void SendLearnTalent(int talentID)
    {
        // talentID goes through unchanged.
        var packet = Packet.BuildLearnTalent(Globals.Instance.NetManager.SessionID,talentID);
        Globals.Instance.NetManager.Send(packet);
    }
    public void SendClearTalent()
    {
        // Carries only the session id, so it names no single talent.
        var packet = Packet.BuildClearTalent(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    //stone
    public void SendGetHoleInfo()
    {
        // Session id only.
        var packet = Packet.BuildGetHoleInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendDigStone(int holeLevel)
    {
        // holeLevel is forwarded as given; no range check.
        var packet = Packet.BuildStoneDig(Globals.Instance.NetManager.SessionID, holeLevel);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendAutoDigStone()
    {
        // Session id only; there is no matching stop request here.
        var packet = Packet.BuildStoneAutoDig(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);        
    }

    /// <summary>
    /// index defaults to -1, so a call with no argument binds here and sends -1. SendSellStone(i)
    /// with one int also binds here; only the two-int form reaches the overload further down, which
    /// calls BuildSellStone. The index is logged before sending.
    /// </summary>
    public void SendSellStone(int index = -1)
    {
        Debug.Log(index);
        var packet = Packet.BuildSellHole(Globals.Instance.NetManager.SessionID, index);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendextendStoneBag(int slot)
    {
        // slot is passed to BuildExtendStoneBag as given.
        var packet = Packet.BuildExtendStoneBag(Globals.Instance.NetManager.SessionID, slot);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendPickupStone(int index = -1)
    {
        // Default of -1 is the same as in the one-argument SendSellStone, so SendPickupStone()
        // sends -1.
        var packet = Packet.BuildPickStone(Globals.Instance.NetManager.SessionID, index);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendUseLadar()
    {
        // Session id only.
        var packet = Packet.BuildUseLadar(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendAutoEat()
    {
        // Session id only; SendEatStone below is the form that names the slots.
        var packet = Packet.BuildAutoEat(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendEatStone(int eatSlot, int targetSlot,int eatEquipIndex = 0, int targetEquipIndex = 0)
    {
        // The two equipment indices default to 0, so SendEatStone(a, b) sends 0 for both. The four
        // values go to the builder in the order eat slot, target slot, eat index, target index.
        var packet = Packet.BuildEatStone(Globals.Instance.NetManager.SessionID, eatSlot, targetSlot, eatEquipIndex, targetEquipIndex);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendMoveStone(int fromSlot, int targetSlot, int fromEquipIndex = 0, int targetEquipIndex = 0)
    {
        // Same argument layout and defaults as SendEatStone, sent through BuildMoveStone instead.
        var packet = Packet.BuildMoveStone(Globals.Instance.NetManager.SessionID,fromSlot,targetSlot,fromEquipIndex,targetEquipIndex);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendBuyStone(int stoneID)
    {
        // stoneID is forwarded unchanged.
        var packet = Packet.BuildBuyStone(Globals.Instance.NetManager.SessionID, stoneID);
        Globals.Instance.NetManager.Send(packet);        
    }

    /// <summary>
    /// Two-int overload of SendSellStone; unlike the one-int version it calls BuildSellStone and
    /// logs nothing. For example SendSellStone(2, 5) reaches this method with equipIndex 2 and slot
    /// 5.
    /// </summary>
    public void SendSellStone(int equipIndex, int slot)
    {
        var packet = Packet.BuildSellStone(Globals.Instance.NetManager.SessionID, equipIndex, slot);
        Globals.Instance.NetManager.Send(packet);        
    }

    //FOSTER
    public void SendGetRandomFoster(int fosterLevel)
    {
        // fosterLevel is forwarded as given.
        var packet = Packet.BuildGetRandomFoster(Globals.Instance.NetManager.SessionID,fosterLevel);
        Globals.Instance.NetManager.Send(packet);  
    }

    public void SendAcceptFoster(int attrStr, int attrDex, int attrInt)
    {
        // The three attribute values are sent exactly as the caller gives them; none is compared
        // here with any earlier random result.
        var packet = Packet.BuildAcceptFoster(Globals.Instance.NetManager.SessionID,attrStr,attrDex,attrInt);
        Globals.Instance.NetManager.Send(packet);          
    }

    public void SendGetRandomPetFoster(int petID, int fosterLevel,int[] locks)
    {
        // The locks array reference goes straight to the builder after petID and fosterLevel;
        // nothing here checks it for null or length.
        var packet = Packet.BuildGetRandomPetFoster(Globals.Instance.NetManager.SessionID, petID, fosterLevel,locks);
        Globals.Instance.NetManager.Send(packet);          
    }

    public void SendAcceptPetFoster(int petID, int attrPATK, int attrMATK,
                                int attrHIT, int attrCRI, int attrPEN, int attrSpeed)
    {
        // Six pet attributes follow the pet id in a fixed order, PATK, MATK, HIT, CRI, PEN, Speed;
        // the builder call uses the same order, so reordering either side mixes up the values.
        var packet = Packet.BuildAcceptPetFoster(Globals.Instance.NetManager.SessionID,petID,attrPATK,attrMATK,
                            attrHIT,attrCRI,attrPEN,attrSpeed);
        Globals.Instance.NetManager.Send(packet);         
    }

    public void SendUseRmbDrug(int drugID)
    {
        // drugID is forwarded unchanged.
        var packet = Packet.BuildUseRmbDrug(Globals.Instance.NetManager.SessionID,drugID);
        Globals.Instance.NetManager.Send(packet);          
    }

    public void SendStartRest()
    {
        // Session id only; SendStopRest is the matching stop request.
        var packet = Packet.BuildStartRest(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);         
    }

    public void SendStopRest()
    {
        // Session id only.
        var packet = Packet.BuildStopRest(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);         
    }

    public void SendStartAutoBattle(int stageID, int count, bool bSell)
    {
        // stageID, count and bSell go out in that order; count is not checked to be positive here.
        var packet = Packet.BuildStartAutoBattle(Globals.Instance.NetManager.SessionID, stageID, count, bSell);
        Globals.Instance.NetManager.Send(packet);         
    }

    public void SendStopAutoBattle()
    {
        // Session id only.
        var packet = Packet.BuildStopAutoBattle(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);         
    }

    public void SendSpeedUpAutoBattle(bool bTwoHour)
    {
        // bTwoHour is the only argument besides the session id.
        var packet = Packet.BuildSpeedUpAutoBattle(Globals.Instance.NetManager.SessionID, bTwoHour);
        Globals.Instance.NetManager.Send(packet);         
    }

    public void SendUseDaily(int dailyType)
    {
        // Using and getting back a daily entry take the same dailyType and differ only in the
        // builder.
        var packet = Packet.BuildUseDaily(Globals.Instance.NetManager.SessionID, dailyType);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendGetBackDaily(int dailyType)
    {
        // Same argument as SendUseDaily, sent through BuildGetBackDaily.
        var packet = Packet.BuildGetBackDaily(Globals.Instance.NetManager.SessionID, dailyType);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendGetDetailCharInfo(int uid)
    {
        // uid is sent as given; this method does not read it back anywhere.
        var packet = Packet.BuildGetDetailCharInfo(Globals.Instance.NetManager.SessionID, uid);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendUpdateSetting(Dictionary<int, int> dicts)
    {
        // dicts is handed to BuildUpdateSetting as is; nothing here checks it for null or
        // emptiness.
        var packet = Packet.BuildUpdateSetting(Globals.Instance.NetManager.SessionID, dicts);
        Globals.Instance.NetManager.Send(packet);        
    }

    //TOWER
    public void SendGetTowerInfo()
    {
        // Session id only.
        var packet = Packet.BuildGetTowerInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                
    }

    public void SendStartTowerBattle(bool bAutoBattle)
    {
        // bAutoBattle is sent with the session id.
        var packet = Packet.BuildStartTowerBattle(Globals.Instance.NetManager.SessionID,bAutoBattle);
        Globals.Instance.NetManager.Send(packet);                        
    }

    public void SendResetTower()
    {
        // Session id only.
        var packet = Packet.BuildResetTower(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                        
    }

    //附魔
    public void SendSign(int equipSlot, int[] lockSlots, bool bUseRmb)
    {
        // Signing and auto-signing take identical arguments, an equip slot, the lockSlots array
        // and the bUseRmb flag, and differ only in builder; the array is passed on without checks.
        var packet = Packet.BuildSign(Globals.Instance.NetManager.SessionID, equipSlot, lockSlots, bUseRmb);
        Globals.Instance.NetManager.Send(packet);                        
    }

    public void SendAutoSign(int equipSlot, int[] lockSlots, bool bUseRmb)
    {
        // Same arguments as SendSign, built by BuildAutoSign.
        var packet = Packet.BuildAutoSign(Globals.Instance.NetManager.SessionID, equipSlot, lockSlots, bUseRmb);
        Globals.Instance.NetManager.Send(packet);                        
    }

    public void SendAcceptSign(int equipIndex, int index)
    {
        // Both log lines run before the packet is built; the second joins the two indices around a
        // literal separator.
        Debug.Log("保存附魔了！！！！！！！！！！");
        Debug.Log(equipIndex + "$$$$$" + index);
        var packet = Packet.BuildAcceptSign(Globals.Instance.NetManager.SessionID, equipIndex, index);
        Globals.Instance.NetManager.Send(packet);                                
    }

    //洗练
    public void SendWash(int equipIndex,int slot,bool bUseRmb)
    {
        // Wash, auto-wash and accept-wash share equipIndex and slot; the accept request has an
        // index argument in place of bUseRmb.
        var packet = Packet.BuildWash(Globals.Instance.NetManager.SessionID,equipIndex,slot,bUseRmb);
        Globals.Instance.NetManager.Send(packet);                                        
    }

    public void SendAutoWash(int equipIndex, int slot, bool bUseRmb)
    {
        // Same arguments as SendWash, built by BuildAutoWash.
        var packet = Packet.BuildAutoWash(Globals.Instance.NetManager.SessionID, equipIndex, slot, bUseRmb);
        Globals.Instance.NetManager.Send(packet);                                                
    }

    public void SendAcceptWash(int equipIndex,int slot,int index)
    {
        // equipIndex, slot and index go out in that order.
        var packet = Packet.BuildAcceptWash(Globals.Instance.NetManager.SessionID, equipIndex, slot, index);
        Globals.Instance.NetManager.Send(packet);                                        
    }

    //组队PVE
    public void SendTeamPveEnter(bool bEnter)
    {
        // bEnter is sent as given; the same flag name also appears on SendTeamPveJoin, together
        // with a game id.
        var packet = Packet.BuildEnterTeamPve(Globals.Instance.NetManager.SessionID, bEnter);
        Globals.Instance.NetManager.Send(packet);                                                
    }

    public void SendTeamPveCreate(int stageID)
    {
        // stageID is forwarded unchanged.
        var packet = Packet.BuildCreateTeamPve(Globals.Instance.NetManager.SessionID, stageID);
        Globals.Instance.NetManager.Send(packet);                                                
    }
    public void SendTeamPveJoin(bool bEnter,int gameID)
    {
        // bEnter comes before gameID in both the method and the builder call.
        var packet = Packet.BuildJoinTeamPve(Globals.Instance.NetManager.SessionID,bEnter, gameID);
        Globals.Instance.NetManager.Send(packet);                                                        
    }

    public void SendTeamPveKick(int kickID)
    {
        // kickID is forwarded as given.
        var packet = Packet.BuildKickTeamPve(Globals.Instance.NetManager.SessionID, kickID);
        Globals.Instance.NetManager.Send(packet);                                                        
    }

    public void SendTeamPveStartBattle()
    {
        // Session id only.
        var packet = Packet.BuildStartTeamPveBattle(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                        
    }


    //好友系统
    public void SendGetSocialInfo()
    {
        // Session id only.
        var packet = Packet.BuildGetSocialInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                
    }

    public void SendSocialFollow(int uid,string name)
    {
        // Follow, unfollow, block and unblock all send both uid and name, through four separate
        // builders.
        var packet = Packet.BuildSocialFollow(Globals.Instance.NetManager.SessionID, uid, name);
        Globals.Instance.NetManager.Send(packet);                                                                        
    }

    public void SendSocialUnfollow(int uid, string name)
    {
        // Same argument pair as SendSocialFollow.
        var packet = Packet.BuildSocialUnfollow(Globals.Instance.NetManager.SessionID, uid, name);
        Globals.Instance.NetManager.Send(packet);                                                                        
    }

    public void SendSocialBlock(int uid, string name)
    {
        // Same argument pair as SendSocialFollow.
        var packet = Packet.BuildSocialBlock(Globals.Instance.NetManager.SessionID, uid, name);
        Globals.Instance.NetManager.Send(packet);                                                                                
    }

    public void SendSocialUnblock(int uid, string name)
    {
        // Same argument pair as SendSocialFollow.
        var packet = Packet.BuildSocialUnblock(Globals.Instance.NetManager.SessionID, uid, name);
        Globals.Instance.NetManager.Send(packet);                                                                                        
    }

    public void SendSocialGiveDiamond(int uid, int type)
    {
        // type is forwarded unchanged with the uid.
        var packet = Packet.BuildSocialGiveDiamond(Globals.Instance.NetManager.SessionID, uid, type);
        Globals.Instance.NetManager.Send(packet);                                                                                                
    }

    //openpmdialog
    public void SendSocialOpenPMDialog(int uid)
    {
        // Only the target uid goes out with the session id.
        var packet = Packet.BuildSoicalOpenDialog(Globals.Instance.NetManager.SessionID, uid);
        Globals.Instance.NetManager.Send(packet);                                                                            
    }

    public void SendSocialGetDiamondBoard()
    {
        // Session id only.
        var packet = Packet.BuildSocialGetDiamondBoard(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                   
    }

    public void SendSocialGetDiamondInfo(int targetid)
    {
        // targetid is sent as given.
        var packet = Packet.BuildSocialGetDiamondInfo(Globals.Instance.NetManager.SessionID, targetid);
        Globals.Instance.NetManager.Send(packet);                                                                                           
    }

    //公会系统
    public void SendSetArmyDetail(int qq,string board = "",string des = "")
    {
        // board and des default to empty strings, so SendSetArmyDetail(qq) sends empty text for
        // both; qq is an int passed through as given.
        var packet = Packet.BuildSetArmyDetail(Globals.Instance.NetManager.SessionID, qq, board, des);
        Globals.Instance.NetManager.Send(packet);                                                                                                   
    }

    public void SendGetArmyList(GetArmyType type,int page = 1,int armyID = 0)
    {
        // page defaults to 1 and armyID to 0, so SendGetArmyList(type) requests page 1 with armyID
        // 0.
        var packet = Packet.BuildGetArmyList(Globals.Instance.NetManager.SessionID, type, page, armyID);
        Globals.Instance.NetManager.Send(packet);                                                                                                           
    }

    public void SendExtendArmyNum()
    {
        // Session id only.
        var packet = Packet.BuildExtendArmyNum(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendKickArmyPlayer(int uid)
    {
        // uid is forwarded as given.
        var packet = Packet.BuildKickArmyPlayer(Globals.Instance.NetManager.SessionID, uid);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendCreateArmy(string name)
    {
        // The name is logged unchanged before the packet is built.
        Debug.Log("name: "+name);
        var packet = Packet.BuildCreateArmy(Globals.Instance.NetManager.SessionID, name);
        Globals.Instance.NetManager.Send(packet);        
    }

    public void SendDestroyArmy()
    {
        // Session id only.
        var packet = Packet.BuildDestroyArmy(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                
    }

    public void SendJoinArmy(bool bJoin,int armyID)
    {
        // bJoin is sent alongside armyID; SendSetViceArmy uses the same bool-then-id pattern.
        var packet = Packet.BuildJoinArmy(Globals.Instance.NetManager.SessionID, bJoin, armyID);
        Globals.Instance.NetManager.Send(packet);                        
    }

    public void SendIgnoreJoinArmy(int uid, int armyID)
    {
        // Ignoring takes the applicant's uid and the army id, while SendAcceptJoinArmy below takes
        // only the uid.
        var packet = Packet.BuildIgnoreJoinArmy(Globals.Instance.NetManager.SessionID, uid, armyID);
        Globals.Instance.NetManager.Send(packet);                                
    }

    public void SendLeaveArmy()
    {
        // Session id only.
        var packet = Packet.BuildLeaveArmy(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                        
    }

    //acceptjoin
      public void SendAcceptJoinArmy(int uid)
      {
        // Only the uid is sent; no army id.
        var packet = Packet.BuildAcceptJoinArmy(Globals.Instance.NetManager.SessionID, uid);
        Globals.Instance.NetManager.Send(packet);                        
      }

    public void SendSetViceArmy(bool bVice, int uid)
    {
        // bVice comes before uid in both the method and the builder call.
        var packet = Packet.BuildSetViceArmy(Globals.Instance.NetManager.SessionID, bVice, uid);
        Globals.Instance.NetManager.Send(packet);                                
    }

    public void SendGiveLeader(int uid)
    {
        // uid is forwarded as given.
        var packet = Packet.BuildGiveLeader(Globals.Instance.NetManager.SessionID, uid);
        Globals.Instance.NetManager.Send(packet);                                        
    }

    public void SendSearchArmy(bool bArmy, string name)
    {
        // bArmy is sent together with the search string; name is not trimmed or checked here.
        var packet = Packet.BuildSearchArmy(Globals.Instance.NetManager.SessionID, bArmy, name);
        Globals.Instance.NetManager.Send(packet);        
    }

    //公会活动
    public void SendGetArmyActivityInfo()
    {
    }

    public void SendEnterArmyActivity(int actType, int activityParam)
    {
        // actType and activityParam go out in that order.
        var packet = Packet.BuildEnterArmyActivity(Globals.Instance.NetManager.SessionID, actType, activityParam);
        Globals.Instance.NetManager.Send(packet);                                        
    }

    public void SendEnterArmyBattle(int step)
    {
        // step is forwarded unchanged.
        var packet = Packet.BuildEnterArmyBattle(Globals.Instance.NetManager.SessionID, step);
        Globals.Instance.NetManager.Send(packet);                        
    }

    public void SendArmyGiveReward(int itemID, int uid)
    {
        // itemID comes before uid.
        var packet = Packet.BuildArmyGiveReward(Globals.Instance.NetManager.SessionID, itemID, uid);
        Globals.Instance.NetManager.Send(packet);                                        
    }

    //精英副本
    public void SendGetEliteInfo()
    {
        // Session id only.
        var packet = Packet.BuildGetEliteInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                
    }

    public void SendResetEliteInfo()
    {
        // Session id only, built by BuildResetElite.
        var packet = Packet.BuildResetElite(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                        
    }

    //组队装备展示
    public void SendShowItem(bool inEquip, int slot)
    {
        // inEquip and slot travel together, the same bool-and-slot shape SendMergeItem uses.
        var packet = Packet.BuildShowItem(Globals.Instance.NetManager.SessionID, inEquip, slot);
        Globals.Instance.NetManager.Send(packet);                                                                
    }

    public void SendGetShowEquipDetail(int equipIndex)
    {
        // equipIndex is forwarded as given.
        var packet = Packet.BuildGetShowEquipDetail(Globals.Instance.NetManager.SessionID, equipIndex);
        Globals.Instance.NetManager.Send(packet);                                                                        
    }

    //公会BOSS
    public void SendArmyBoss1SetDay(int day)
    {
        // day is sent unchanged; no range check.
        var packet = Packet.BuildArmyBoss1SetDay(Globals.Instance.NetManager.SessionID, day);
        Globals.Instance.NetManager.Send(packet);                                                                                
    }

    public void SendEnterArmyBoss()
    {
        // Session id only.
        var packet = Packet.BuildEnterArmyBoss(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                        
    }

    public void SendEnterBossScene(int sceneID)
    {
        // sceneID is forwarded as given.
        var packet = Packet.BuildEnterBossScene(Globals.Instance.NetManager.SessionID, sceneID);
        Globals.Instance.NetManager.Send(packet);                                                                                
    }

    //兑换码
    public void SendUseTicket(string ticket)
    {
        // The ticket string is sent unchanged; no trimming or case change is done here.
        var packet = Packet.BuildExchangeTicket(Globals.Instance.NetManager.SessionID, ticket);
        Globals.Instance.NetManager.Send(packet);                                                                            
    }

    
    //GM
    public void SendGMAddItem(int itemID, int count)
    {
        // The GM helpers that log do so after sending; this one logs only the item id, not the
        // count.
        var packet = Packet.BuildGMAddItem(Globals.Instance.NetManager.SessionID, itemID, count);
        Globals.Instance.NetManager.Send(packet);                                                                                

        Debug.Log("SendGMAddItem" + itemID);
    }

    public void SendGMCompleteQuest(int questID)
    {
        // questID is forwarded, then logged.
        var packet = Packet.BuildGMCompleteQuest(Globals.Instance.NetManager.SessionID, questID);
        Globals.Instance.NetManager.Send(packet);                                                                                                

        Debug.Log("SendGMCompleteQuest" + questID);
    }

    public void SendGMResetAll()
    {
        // Session id only, then a log line.
        var packet = Packet.BuildGMResetAll(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                        

        Debug.Log("SendGMResetAll");
    }

    public void SendGMGetPet(int petID)
    {
        // petID is forwarded, then logged.
        var packet = Packet.BuildGMGetPet(Globals.Instance.NetManager.SessionID, petID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                

        Debug.Log("SendGMGetPet" + petID);
    }

    //GMUnlockSkill
    public void SendGMUnLockSkill(int skillID)
    {
        // skillID is forwarded, then logged; SendGMUnlockAll uses the same builder with no skill
        // id.
        var packet = Packet.BuildGMUnlockSkill(Globals.Instance.NetManager.SessionID, skillID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                        

        Debug.Log("SendGMUnLockSkill" + skillID);
    }

    //GMBroadCast
    public void SendGMGlobalMsg(string msg)
    {
        // Mode 0 passes only the message; the timed and mail variants below pass 1 and 2 with
        // extra timing values.
        var packet = Packet.BuildGMBroadCast(Globals.Instance.NetManager.SessionID, 0,msg);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                
    }

    public void SendGMGlobalMsgWithTime(string msg,int startTime,int duration,int repeatTime)
    {
        // Logged through LogError rather than Log, so it shows up as an error in the Unity
        // console.
        Debug.LogError("SendGMGlobalMsgWithTime");
        var packet = Packet.BuildGMBroadCast(Globals.Instance.NetManager.SessionID, 1,msg,startTime,duration,repeatTime);
        Globals.Instance.NetManager.Send(packet);                                                                                                        
    }

    public void SendGMGlobalMsgWithMail(string msg,int startTime,int duration)
    {
        // Mode 2 passes startTime and duration from the caller and the constant 60 in the sixth
        // position, where the mode-1 variant passes repeatTime.
        var packet = Packet.BuildGMBroadCast(Globals.Instance.NetManager.SessionID, 2, msg, startTime, duration, 60);
        Globals.Instance.NetManager.Send(packet);                                                                                                                
    }

    //GMUnlockAllSkill
    public void SendGMUnlockAll()
    {
        // Same BuildGMUnlockSkill as SendGMUnLockSkill, but called with only the session id.
        var packet = Packet.BuildGMUnlockSkill(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                        
    }

    public void SendGMPassDay()
    {
        // Session id only.
        var packet = Packet.BuildGMPassDay(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                        
    }

    //GMADDATTR
    public void SendGMAddAttr(C2S_GMAddWallet.AttrType at, int num)
    {
        // The attribute kind is the nested C2S_GMAddWallet.AttrType enum, sent together with num
        // through BuildGMAddWallet.
        var packet = Packet.BuildGMAddWallet(Globals.Instance.NetManager.SessionID, at, num);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                
    }

    public void SendGMResetQuestToID(int questID = -1)
    {
        // questID defaults to -1, so a call with no argument sends -1.
        var packet = Packet.BuildGMResetQuestToID(Globals.Instance.NetManager.SessionID, questID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                
    }

    public void SendGMSetTarget(string name)
    {
        // name is forwarded as given.
        var packet = Packet.BuildGMSetTarget(Globals.Instance.NetManager.SessionID, name);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                        
    }

    //gmdynamic
    public void SendGMDynamicVar(string cmd,int v1 = 0,int v2 = 0,int v3 = 0,int v4 = 0)
    {
        // The command string plus four ints; any left out are sent as 0, e.g.
        // SendGMDynamicVar(cmd, 5) sends 5, 0, 0, 0.
        var packet = Packet.BuildGMDynamic(Globals.Instance.NetManager.SessionID, cmd, v1, v2, v3, v4);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                
    }

    //gmsetuids
    public void SendGMSetUIDs(int[] uids)
    {
        // Logged before the packet is built; the uids array is passed on without checks.
        Debug.Log("SendSetUIDs");
        var packet = Packet.BuildGMSetUIDs(Globals.Instance.NetManager.SessionID, uids);
        Globals.Instance.NetManager.Send(packet);                                                                                                                        
    }

    //探险
    public void SendAdventure(int mapID,int blockID,int petID)
    {
        // Three ids in map, block, pet order.
        var packet = Packet.BuildAdventure(Globals.Instance.NetManager.SessionID, mapID, blockID, petID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                
    }

    public void SendAdventureCooldown(int mapID)
    {
        // mapID is forwarded unchanged.
        var packet = Packet.BuildAdventureCooldown(Globals.Instance.NetManager.SessionID, mapID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                        
    }

    public void SendAdventureUpgrade(int mapID,bool isToMax)
    {
        // isToMax is forwarded alongside mapID; SendGuardMerchantUpgrade takes a similar bToMax
        // flag.
        var packet = Packet.BuildAdventureUpgrade(Globals.Instance.NetManager.SessionID, mapID, isToMax);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                
    }

    public void SendVIPAdventureMap(AdventureType adventureType)
    {
        // The AdventureType enum value is passed through as given.
        var packet = Packet.BuildVIPAdventureMap(Globals.Instance.NetManager.SessionID, adventureType);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                        
    }

    public void SendBuyAdventurePoint()
    {
        // Session id only.
        var packet = Packet.BuildBuyAdventurePoint(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                
    }

    public void SendResetTeamPve()
    {
        // Session id only.
        var packet = Packet.BuildResetTeamPve(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                        
    }

    //抽奖
    public void SendGetLotteryInfo()
    {
        // Session id only.
        var packet = Packet.BuildGetLotteryInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                
    }

    //舞会
    public void SendJoinDance()
    {
        // Session id only; SendLeaveDance is the matching request.
        var packet = Packet.BuildJoinDance(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                        
    }

    public void SendLeaveDance()
    {
        // Session id only.
        var packet = Packet.BuildLeaveDance(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                
    }

    public void SendSetCostume(int costumeID)
    {
        // Sends one costume id; the random version below sends none.
        var packet = Packet.BuildSetCostume(Globals.Instance.NetManager.SessionID, costumeID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                        
    }

    public void SendRandomCostume()
    {
        // Session id only.
        var packet = Packet.BuildRandomCostume(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                        
    }

    public void SendStartDanceBattle()
    {
        // Session id only, built by BuildDanceBattle.
        var packet = Packet.BuildDanceBattle(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                        

    }

    public void SendDanceRecoverHp()
    {
        // Session id only, built by BuildRecoverHp.
        var packet = Packet.BuildRecoverHp(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                                
    }

    public void SendGetDanceRankInfo(int page)
    {
        // page is forwarded as given, like SendGetPvpTopInfo.
        var packet = Packet.BuildDanceRankInfo(Globals.Instance.NetManager.SessionID, page);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                                
    }

    //公会战场
    public void SendInspireArmyBattle()
    {
        // Session id only.
        var packet = Packet.BuildInspireArmyBattle(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                                        
    }

    //守护商人
    public void SendGetGuardInfo()
    {
        // Session id only.
        var packet = Packet.BuildGetGuardInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                                        
    }

    public void SendGuardMerchantUpgrade(bool bToMax)
    {
        // bToMax is forwarded unchanged.
        var packet = Packet.BuildGuardMerchantUpgrade(Globals.Instance.NetManager.SessionID, bToMax);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                                                
    }

    public void SendGuardRefreshItem()
    {
        // Session id only.
        var packet = Packet.BuildGuardRefreshItem(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                                                        
    }

    public void SendGuardLockItem(int lockSlot)
    {
        // lockSlot is forwarded as given.
        var packet = Packet.BuildGuardLockItem(Globals.Instance.NetManager.SessionID, lockSlot);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                                                        
    }

    public void SendGuardClearCoolDown()
    {
        // Session id only.
        var packet = Packet.BuildGuardClearCoolDown(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                                                                
    }

    public void SendGuardUseDaily()
    {
        // Session id only; unlike SendUseDaily it takes no daily type.
        var packet = Packet.BuildGuardUseDaily(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);                                                                                                                                                                                                                                                        
    }

    public void SendStarUseDaily(int id)
    {
        // id is forwarded unchanged.
        var packet = Packet.BuildStarUseDaily(Globals.Instance.NetManager.SessionID, id); 
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendStarClearCoolDown()
    {
        // Session id only.
        var packet = Packet.BuildStarClearCoolDown(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendStarRefresh(int starID,int slot)
    {
        // Refresh and foster for stars both send starID then slot, through separate builders.
        var packet = Packet.BuildStarRefresh(Globals.Instance.NetManager.SessionID, starID, slot);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendStarFoster(int starID,int slot)
    {
        // Same arguments as SendStarRefresh.
        var packet = Packet.BuildStarFoster(Globals.Instance.NetManager.SessionID, starID, slot);
        Globals.Instance.NetManager.Send(packet);
    }

    //王者
    public void SendGetDualInfo()
    {
        // Session id only.
        var packet = Packet.BuildGetDualInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendDualBattle(int uid)
    {
        // Sends the opponent's uid.
        var packet = Packet.BuildDualBattle(Globals.Instance.NetManager.SessionID,uid);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendDualClearCoolDown()
    {
        // Session id only.
        var packet = Packet.BuildDualClearCoolDown(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendDualGoldRefresh()
    {
        // Session id only.
        var packet = Packet.BuildDualGoldRefresh(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendDualUpgrade()
    {
        // Session id only.
        var packet = Packet.BuildDualUpgrade(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendDualChallangeDown(int selfGrade)
    {
        // Sends the player's own grade as selfGrade rather than an opponent id.
        var packet = Packet.BuildDualChallangeDown(Globals.Instance.NetManager.SessionID,selfGrade);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendGetTitleInfo()
    {
        // Session id only.
        var packet = Packet.BuildGetTitleInfo(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendSetTitle(int titleID)
    {
        // titleID is forwarded unchanged.
        var packet = Packet.BuildSetTitle(Globals.Instance.NetManager.SessionID, titleID);
        Globals.Instance.NetManager.Send(packet)
            ; 
    }

    public void SendGetGodBattleInfo(int type)
    {
        // type is forwarded as given.
        var packet = Packet.BuildGetGodBattleInfo(Globals.Instance.NetManager.SessionID, type);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendGodBattleRegister()
    {
        // Session id only.
        var packet = Packet.BuildGodBattleRegister(Globals.Instance.NetManager.SessionID);
        Globals.Instance.NetManager.Send(packet);
    }

    public void SendGodBattleGuess(int uid,int type,int state)
    {
        // uid, type and state go out in that order.
        var packet = Packet.BuildGodBattleGuess(Globals.Instance.NetManager.SessionID, uid, type, state);
        Globals.Instance.NetManager.Send(packet);
    }
}
