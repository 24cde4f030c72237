using UnityEngine;
using System.Collections.Generic;
using ixtador;

/// <summary>
/// Handle whose Actor stays null until the server's detail reply for that uid has been applied, so
/// callers must poll it and not keep the first result.
/// </summary>
public abstract class ActorGetter {
	public abstract Actor Actor { get; }
}

public class OtherPlayerManager : MonoBehaviour {
	
	
	/// <summary>
	/// Actors built for other players, keyed by uid; AddPlayer reuses an entry here and does not
	/// spawn a second copy.
	/// </summary>
	public Dictionary<int, Actor> m_players;
	/// <summary>
	/// Time.time of the last request or reply per uid, compared against a 60 second freshness
	/// window in GetPlayer.
	/// </summary>
	public Dictionary<int, float> m_dirtyTime;

	class ActorGetterPrivate : ActorGetter {

		public Actor m_actor;
		public override Actor Actor { 
			get {
				return this.m_actor;
			}
		}
	}
	
	/// <summary>
	/// One handle per uid, kept for the life of this component, so every caller asking for the same
	/// uid shares the same object and sees the refresh together.
	/// </summary>
	Dictionary<int, ActorGetterPrivate> m_getters;


	GameObject m_MainProto;
	
	GameObject m_otherPlayerContainer;
	
	/// <summary>
	/// All three maps and the container are created here, so GetPlayer and AddPlayer only work
	/// after Awake.
	/// </summary>
	public void Awake(){
		this.m_players = new Dictionary<int, Actor>();
		this.m_dirtyTime = new Dictionary<int, float>();
		this.m_getters = new Dictionary<int, ActorGetterPrivate>();
		// Parent object for spawned other-player actors, itself placed under this manager.
		m_otherPlayerContainer = new GameObject ("otherPlayerContainer");
		m_otherPlayerContainer.transform.parent = this.transform;
	}

	public void InitData() {
		m_MainProto = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "MainProto");
	}

	//提供actor选取，会卡住如果数据为返回
	public ActorGetter GetPlayer(int uid) {
		// Cached handle: within 60 seconds of the last stamp it is returned unchanged. For
		// example, with a stamp at t=12 a call at t=71 reuses it, but at t=72 the actor is cleared
		// and a new request goes out.
		if(this.m_getters.ContainsKey(uid)) {
			ActorGetterPrivate ret = this.m_getters[uid];
			if(Time.time - this.m_dirtyTime[uid] < 60 ) {
				return ret;
			}
			else {
				// Clearing the actor makes waiting callers see "not loaded" until AddPlayer
				// refills it. The stamp is not changed here, so every later call also sends a
				// request until a reply lands.
				ret.m_actor = null;
				NetSender.Instance.SendGetDetailCharInfo(uid);
				return ret;
			}
		}
		else {
			ActorGetterPrivate ret = new ActorGetterPrivate();
			this.m_getters.Add(uid, ret);
			// Stamped at request time so a second call right after this one does not send a
			// duplicate request.
			this.m_dirtyTime[uid] = Time.time;
			NetSender.Instance.SendGetDetailCharInfo(uid);
			return ret;
		}
	}
	public void AddPlayer(S2C_MoreCharInfo info)
	{
		CharInfo chardata = info.charInfo;
		OtherCharInfo otherData = info.otherCharInfo;
		int uid = chardata.uid;
		Actor actor = null;
		if(this.m_players.ContainsKey(uid)) {
			actor = this.m_players[uid];
		}
		// Only spawns when no actor exists for this uid. The input controller is destroyed and the
		// actor flagged as dummy so the clone does not act on local input.
		if(actor == null)
		{
			GameObject actorObject = null;
			actorObject = GameObject.Instantiate(m_MainProto) as GameObject;
			Object.Destroy(actorObject.GetComponent<MyInputController>());			
			actor = actorObject.GetComponent<Actor>();
			actor.m_Property.iId = uid;
			actor.m_isDummy = true;
			actorObject.transform.parent = m_otherPlayerContainer.transform;
			this.m_players[uid] = actor;
		}
		// Refreshes the freshness stamp that GetPlayer checks.
		this.m_dirtyTime[uid] = Time.time;
		PropertyManager pm = actor.m_Property;
		PlayerPropertyMain back = pm.m_mainPro;
		ServerDetailData detailData = new ServerDetailData();
		
		detailData.LiLiang = chardata.STR;
		detailData.ZhiLi = chardata.INT;
		detailData.MinJie = chardata.DEX;
		detailData.WuLiGongJi = chardata.PATK;
		detailData.WuLiFangYu = chardata.PDEF;
		detailData.MoFaGongJi = chardata.MATK;
		detailData.MoFangFangYu = chardata.MDEF;
		detailData.MingZhong = SD.TFloat(chardata.HIT);
		detailData.ShanBi = SD.TFloat(chardata.DOD);
		detailData.BaoJi = SD.TFloat(chardata.CRI);
		detailData.GeDang = SD.TFloat(chardata.PAR);
		detailData.RenXing = SD.TFloat(chardata.RES);
		detailData.PoJi = SD.TFloat(chardata.PEN);
		detailData.BaoJiLv = SD.TFloat(chardata.CRIX);
		detailData.GeDangLv = SD.TFloat(chardata.PARX);
		detailData.maxHealth = chardata.maxHP;
		
		detailData.GongSu = SD.TFloat(chardata.attackSpeed);

		// Server stats are pushed in one batch, and the detail-dirty flag is cleared right after
		// so the property manager treats them as current.
		pm.SyncDetailData(detailData);
		pm.m_isDetailDirty = false;

		pm.m_jobID = otherData.jobid;
		pm.m_level = chardata.level;
		pm.m_name = otherData.name;

		CharacterTable ct = Globals.Instance.CharacterTable;
		// The job's table data is applied after job, level and name are set, because it reads them
		// from the property manager.
		CharacterData cd = ct.GetCharacter(pm.m_jobID);
		cd.SetCharacterData(pm);

		back.m_norSkill = otherData.norSkillID;
		back.m_speSkill = otherData.speSkillID;
		
		// A skill id of 0 or less means no skill in that slot, so no plate is made for it.
		if(back.m_norSkill > 0) {
			SkillPlateInfo skillPlateInfo = new SkillPlateInfo(pm.m_jobID, back.m_norSkill, 1);
			back.m_plates[back.m_norSkill] = skillPlateInfo;
		}
		if (back.m_speSkill > 0) {
			SkillPlateInfo skillPlateInfo1 = new SkillPlateInfo(pm.m_jobID, back.m_speSkill, 1);
			back.m_plates[back.m_speSkill] = skillPlateInfo1;
		}
		
		//talent infos
		back.m_talents.Clear();
		for (int i = 0; i < otherData.talents.Count; ++i) {
			ixtador.TalentInfo info1 = otherData.talents[i];
			TalentInfo talentInfo = new TalentInfo(info1.talentID, info1.talentLevel);
			back.m_talents.Add(info1.talentID, talentInfo);
		}
		
		//all equips
		back.m_equips.Clear();
		// All 6 equip slots are reset to -1 (empty) before the equips are replayed. Each equip
		// then records its inventory index in the slot given by its data type.
		for (int j = 0; j < 6; ++j) {
			back.m_equipSlots[j] = -1;
		}
		foreach (ixtador.EquipData info2 in otherData.equips) {
			EquipInfo equipInfo = new EquipInfo(info2.equipID, info2.equipLv);
			back.m_equips[info2.index] = equipInfo;
			back.m_equipSlots[equipInfo.m_data.m_type] = info2.index;
		}
		
		//all stones
		back.m_stones.Clear();
		back.m_stoneEquips.Clear();
		// Stones are keyed by their inventory index. Stone equips refer to that index later.
		for (int l = 0; l < otherData.stones.Count; ++l) {
			ixtador.StoneInfo info3 = otherData.stones[l];
			StoneInfo oriObj = new StoneInfo(info3.index, info3.id, info3.level, info3.exp);
			back.m_stones.Add(info3.index, oriObj);
		}
		// Groups the stones fitted in equipment by equip index into slot→stone index maps,
		// creating the inner map on the first entry for an equip. A repeated slot for the same
		// equip makes Dictionary.Add throw.
		for (int n = 0; n < otherData.stoneEquips.Count; ++n) {
			StoneEquipInfo info4 = otherData.stoneEquips[n];
			int index = info4.equipIndex;
			if (!back.m_stoneEquips.ContainsKey(info4.equipIndex)) {
				Dictionary<int, int> dic = new Dictionary<int, int>();
				dic.Add(info4.slot, info4.stoneIndex);
				back.m_stoneEquips.Add(info4.equipIndex, dic);
			} else {
				Dictionary<int, int> dic = back.m_stoneEquips[index];
				dic.Add(info4.slot, info4.stoneIndex);
			}
			
		}
		
		//all signs
		back.m_signs.Clear();
		List<ixtador.SignInfo> signs = otherData.sinfos;
		// Each sign group becomes a slot→SignInfo map keyed by equip index. A repeated slot within
		// one group makes Add throw.
		for (int i3 = 0; i3 < signs.Count; ++i3) {
			ixtador.SignInfo info5 = signs[i3];
			int index = info5.equipIndex;
			List<ixtador.SignData> sds = info5.data;
			Dictionary<int, SignInfo> sl = new Dictionary<int, SignInfo>();
			for (int j3 = 0; j3 < sds.Count; ++j3) {
				ixtador.SignData info6 = sds[j3];
				SignInfo oriObj = new SignInfo(info6.signID, info6.slot, index, info6.value);
				sl.Add(info6.slot, oriObj);
			}
			back.m_signs.Add(index, sl);
		}
		// Pets are cleared even when the reply has none. At most one pet is added, and its id is
		// copied onto the actor.
		back.m_pets.Clear();
		if (otherData.pet != null) {
			ixtador.Pet petInfo = otherData.pet;
			PetInfo p = new PetInfo(petInfo, back);
			back.m_pets.Add(petInfo.petID, p);
			actor.m_petId = p.m_petID;
			p.SyncDetailData();
		}

		ActorGetterPrivate getter = null;
		// Only uids that were asked for through GetPlayer have a handle. Other replies still
		// update m_players.
		if(this.m_getters.TryGetValue(uid, out getter)) {
			getter.m_actor = actor;
		}
	}
}
