/*
 * Plays back a recorded battle as scene animation. BeginPlay starts the DoBeginPlay coroutine,
 * which walks every actor to its slot, turns each record event into a coroutine and enqueues it on
 * that actor's BattleThread. Update ticks every thread each frame, and a thread starts an event
 * once its timer passes the event time. When all threads drain, the coroutine clears buffs, runs
 * the reward, failure or stage-win flow, and End destroys the object. OnActorDead runs alongside,
 * updating the current target and collecting the drop effects that the reward flow later hands to
 * the GUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleSystem : MonoBehaviour
{
	/// <summary>
	/// Timeline for one actor. Events wait in a time-ordered queue and move into m_current when
	/// due. All current events are advanced together, one MoveNext per Tick, so an actor can have
	/// several events running at once.
	/// </summary>
	public class BattleThread
	{
		public class BattleEvent
		{
			/// <summary>
			/// Tick drives this through MoveNext rather than through Unity's scheduler. Each yield
			/// return null resumes on the next Tick, and any other yielded value is not waited on.
			/// </summary>
			public IEnumerator m_coroutine;

			public ixtador.BattleEvent m_event;
		}

		/// <summary>
		/// Seconds accumulated from Time.deltaTime. DoBeginPlay zeroes it once actors reach their
		/// slots, so event times count from that moment.
		/// </summary>
		public float m_timer;

		private Queue<BattleSystem.BattleThread.BattleEvent> m_eventQueue = new Queue<BattleSystem.BattleThread.BattleEvent>();

		private List<BattleSystem.BattleThread.BattleEvent> m_current = new List<BattleSystem.BattleThread.BattleEvent>();

		public int QueueSize
		{
			get
			{
				return this.m_eventQueue.Count;
			}
		}

		public List<BattleSystem.BattleThread.BattleEvent> CurrentEvents
		{
			get
			{
				return this.m_current;
			}
		}

		public void Enqueue(IEnumerator coroutine, ixtador.BattleEvent evt)
		{
			BattleSystem.BattleThread.BattleEvent battleEvent = new BattleSystem.BattleThread.BattleEvent();
			battleEvent.m_coroutine = coroutine;
			battleEvent.m_event = evt;
			this.m_eventQueue.Enqueue(battleEvent);
		}

		/// <summary>
		/// Only the queue head is checked, so the queue must be in ascending time order. An earlier
		/// event sitting behind a later one waits for the later one.
		/// </summary>
		public void Tick()
		{
			this.m_timer += Time.deltaTime;
			if (this.m_current.Count == 0 && this.m_eventQueue.Count == 0)
			{
				return;
			}
			while (this.m_eventQueue.Count > 0)
			{
				BattleSystem.BattleThread.BattleEvent battleEvent = this.m_eventQueue.Peek();
				// An event starts only once the timer is strictly past its time. An event at 1.2 s
				// starts on the first tick where the timer exceeds 1.2, and its first step runs on
				// that same tick.
				if (this.m_timer <= SD.TFloat(battleEvent.m_event.time))
				{
					break;
				}
				MWDebug.Log(this.m_timer.ToString());
				this.m_current.Add(this.m_eventQueue.Dequeue());
			}
			// Finished events are collected first and removed after the loop, because removing
			// from m_current while indexing through it would skip entries.
			List<BattleSystem.BattleThread.BattleEvent> list = new List<BattleSystem.BattleThread.BattleEvent>();
			for (int i = 0; i < this.m_current.Count; i++)
			{
				if (!this.m_current[i].m_coroutine.MoveNext())
				{
					list.Add(this.m_current[i]);
				}
			}
			foreach (BattleSystem.BattleThread.BattleEvent current in list)
			{
				this.m_current.Remove(current);
			}
		}
	}

	/// <summary>
	/// Per-actor snapshot taken before the battle. It restores run speed, and after a loss it also
	/// restores position and rotation.
	/// </summary>
	private class ActorData
	{
		public Actor m_actor;

		public float m_spd;

		public Vector3 m_position;

		public Quaternion m_rotation;
	}

	/// <summary>
	/// Pairs a dropped-bag particle effect with its item reward. These pairs are passed to the
	/// battle reward GUI.
	/// </summary>
	public class RewardItemInfo
	{
		public EffectSystem.ParticleEffect m_effect;

		public ixtador.Reward m_reward;
	}

	/// <summary>
	/// Indexed like the actors array passed to DoBeginPlay. OnActorDead scans it to see whether any
	/// monster is still alive.
	/// </summary>
	private BattleSystem.ActorData[] m_actorDataBackup;

	private List<BattleSystem.BattleThread> m_battleThreads = new List<BattleSystem.BattleThread>();

	private Dictionary<Actor, BattleSystem.BattleThread> m_threadMap = new Dictionary<Actor, BattleSystem.BattleThread>();

	private ixtador.BattleRecord m_record;

	private ISubscriber m_subActorDead;

	private ISubscriber m_subSceneChanged;

	/// <summary>
	/// Static switch for hit visuals and hit sounds only; damage is applied either way.
	/// </summary>
	public static bool m_showEffect = true;

	/// <summary>
	/// Money effects spawned by monster deaths in a CLEAR_MONSTER battle. They are kept until
	/// DoBeginPlay hands them to the GUI on a win or zeroes their timers on a loss.
	/// </summary>
	private List<EffectSystem.ParticleEffect> m_moneyEffects = new List<EffectSystem.ParticleEffect>();

	private List<BattleSystem.RewardItemInfo> m_rewardItemInfo = new List<BattleSystem.RewardItemInfo>();

	private BattleNotifier m_battleNotifier = new BattleNotifier();

	/// <summary>
	/// Actors chosen by targetSeqs, kept in that order. GetTargetActor returns the first living
	/// one, or null when all are dead.
	/// </summary>
	private List<Actor> m_targetsList = new List<Actor>();

	/// <summary>
	/// The object survives scene loads, but OnSceneChanged destroys it when a scene:changed event
	/// arrives.
	/// </summary>
	private void Awake()
	{
		this.m_subActorDead = EventManager.Subscribe("actor:dead");
		this.m_subActorDead.Handler = new Action<object[]>(this.OnActorDead);
		this.m_subSceneChanged = EventManager.Subscribe("scene:changed");
		this.m_subSceneChanged.Handler = new Action<object[]>(this.OnSceneChanged);
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	/// <summary>
	/// End already unsubscribes actor:dead. This also releases the scene-change subscription,
	/// including on the scene-change path, which destroys the object without calling End.
	/// </summary>
	private void OnDestroy()
	{
		if (this.m_subActorDead != null)
		{
			this.m_subActorDead.Unsubscribe();
		}
		if (this.m_subSceneChanged != null)
		{
			this.m_subSceneChanged.Unsubscribe();
		}
	}

	private Actor GetTargetActor()
	{
		foreach (Actor current in this.m_targetsList)
		{
			if (!current.IsDeath())
			{
				return current;
			}
		}
		return null;
	}

	/// <summary>
	/// Every death re-announces the current target first. Drop effects follow only for a non-boss
	/// monster in a CLEAR_MONSTER battle.
	/// </summary>
	private void OnActorDead(object[] objs)
	{
		Actor actor = (Actor)objs[0];
		this.m_battleNotifier.NotifyTargetChanged(this.GetTargetActor());
		if (actor.m_Property.playerType != PlayerManager.PlayerType.Monster || actor.m_Property.m_isBoss || this.m_record.battleType != ixtador.BattleRecord.BattleType.CLEAR_MONSTER)
		{
			return;
		}
		ParticleData particleData = new ParticleData
		{
			particle = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "dropmoney", false),
			duration = -1f,
			socketName = "Fx-Feet"
		};
		ParticleData param = particleData;
		// A random yaw of 0 to 359 degrees gives each money drop its own facing.
		EffectSystem.ParticleEffect item = actor.m_effectSystem.PlayParticleEffect(param, Vector3.zero, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 360), 0f));
		this.m_moneyEffects.Add(item);
		bool flag = false;
		// Looks for any monster in the snapshot with m_IsDead unset. If one remains, item bags
		// wait for a later death, so they appear only at the last monster to die.
		for (int i = 0; i < this.m_actorDataBackup.Length; i++)
		{
			BattleSystem.ActorData actorData = this.m_actorDataBackup[i];
			if (!actorData.m_actor.m_IsDead && actorData.m_actor.m_Property.playerType == PlayerManager.PlayerType.Monster)
			{
				flag = true;
				break;
			}
		}
		if (flag)
		{
			return;
		}
		// One bag is spawned per ITEM reward, all at the dying actor. Other reward types get no
		// bag.
		foreach (ixtador.Reward current in this.m_record.battleReward.rewards)
		{
			if (current.type == ixtador.Reward.RewardType.ITEM)
			{
				particleData = new ParticleData
				{
					particle = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "dropbag", false),
					duration = -1f,
					socketName = "Fx-Feet"
				};
				ParticleData param2 = particleData;
				item = actor.m_effectSystem.PlayParticleEffect(param2, Vector3.zero, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 360), 0f));
				BattleSystem.RewardItemInfo rewardItemInfo = new BattleSystem.RewardItemInfo();
				rewardItemInfo.m_effect = item;
				rewardItemInfo.m_reward = current;
				BattleSystem.RewardItemInfo item2 = rewardItemInfo;
				this.m_rewardItemInfo.Add(item2);
			}
		}
	}

	/// <summary>
	/// The whole body runs on the first MoveNext because nothing yields before the end. Targets are
	/// indexed by iId, so two targets with the same iId make Dictionary.Add throw. Battle targets
	/// missing from the map are logged and skipped.
	/// </summary>
	private IEnumerator PlayBuffEvent(Actor a, Actor[] targets, List<ixtador.BattleBuff> selfBuffs, List<ixtador.BattleTarget> battleTargets)
	{
		foreach (ixtador.BattleBuff bb in selfBuffs)
		{
			Debug.LogWarning("addbuff " + bb.buffid + " " + Time.realtimeSinceStartup);
			a.m_buffManager.AddBuff(bb.buffid, bb.count);
		}
		Dictionary<int, Actor> acts = new Dictionary<int, Actor>();
		Actor[] array = targets;
		for (int i = 0; i < array.Length; i++)
		{
			Actor act = array[i];
			acts.Add(act.m_Property.iId, act);
		}
		foreach (ixtador.BattleTarget bt in battleTargets)
		{
			Actor tar;
			if (acts.TryGetValue(bt.target, out tar))
			{
				foreach (ixtador.BattleBuff bb2 in selfBuffs)
				{
					Debug.LogWarning("addbuff " + bb2.buffid + " " + Time.realtimeSinceStartup);
					tar.m_buffManager.AddBuff(bb2.buffid, bb2.count);
				}
			}
			else
			{
				Debug.LogError("can not find target: " + bt.target);
			}
		}
		yield break;
	}

	private IEnumerator PlayBuffEnd(Actor a, List<ixtador.BattleBuff> selfBuffs)
	{
		foreach (ixtador.BattleBuff bb in selfBuffs)
		{
			a.m_buffManager.RemoveBuff(bb.buffid);
		}
		yield break;
	}

	/// <summary>
	/// Skips the whole event if the caster or the first target is already dead, before any buff or
	/// energy change. targets must be non-empty and parallel to battleTargets, and every actor the
	/// skill hits must be in targets, because damage is looked up in bds by iId.
	/// </summary>
	private IEnumerator PlaySkillEvent(Actor a, Actor[] targets, int skillId, List<ixtador.BattleBuff> selfBuffs, List<ixtador.BattleTarget> battleTargets)
	{
		if (a.m_IsDead)
		{
			yield break;
		}
		if (targets[0].m_IsDead)
		{
			yield break;
		}
		foreach (ixtador.BattleBuff bb in selfBuffs)
		{
			a.m_buffManager.AddBuff(bb.buffid, bb.count);
		}
		SkillData sd = Globals.Instance.SkillTable.GetSkill(skillId);
		float myRadius = a.m_MyChraacterController.m_controller.radius;
		float targetRadius = targets[0].m_MyChraacterController.m_controller.radius;
		// This is the gap taken up by the two controller radii; the approach aims to leave only
		// the cast distance beyond it.
		float baseDis = myRadius + targetRadius;
		BattleSystem.BattleThread bt = this.m_threadMap[a];
		Vector3 targetPos = targets[0].transform.position;
		Vector3 pos = a.transform.position;
		// Flattening the caster onto the target's height keeps the distance horizontal.
		pos.y = targetPos.y;
		Vector3 dir = targetPos - pos;
		// Example: centres 5 apart, radii 0.5 and 0.5, and a cast distance of 2 give a distance of
		// 2. That makes the speed 4, so the approach takes about 0.5 s.
		float distance = dir.magnitude - baseDis - sd.m_castDistance;
		// Only actors with a non-negative iId close in, and only when more than 0.25 remains.
		// Negative-iId actors cast from where they stand.
		if (a.m_Property.iId >= 0 && distance > 0.25f)
		{
			float spd = distance / 0.5f;
			a.MoveSpeed = spd;
			bool reached = false;
			float time = 0f;
			a.MoveTo(targets[0], baseDis + sd.m_castDistance, delegate(bool success)
			{
				reached = true;
			});
			// Waits for MoveTo's callback, capped at 0.5 s. The callback's success flag is not
			// checked.
			while (!reached && time < 0.5f)
			{
				time += Time.deltaTime;
				yield return null;
			}
		}
		// dir was measured from the position before the approach, so the facing follows the
		// original line to the target.
		a.m_MyChraacterController.RotateTo(dir);
		// Adds a random pause of 0 to 0.199 s in 1 ms steps, so casters due on the same frame
		// start at slightly different times.
		float delay = (float)UnityEngine.Random.Range(0, 200) * 0.001f;
		float t = 0f;
		while (t < delay)
		{
			t += Time.deltaTime;
			yield return null;
		}
		bool skillRunning = true;
		// One BattleDamage per target, keyed by iId and built from the BattleTarget at the same
		// index.
		Dictionary<int, BattleDamage> bds = new Dictionary<int, BattleDamage>();
		for (int i = 0; i < targets.Length; i++)
		{
			BattleDamage bd = new BattleDamage(battleTargets[i], sd.m_hitEffect);
			bds.Add(targets[i].m_Property.iId, bd);
		}
		// Normal attacks leave cp alone. A special skill sets cp to 0, and any other skill adds
		// its energy: cp 30 plus energy 20 gives 50.
		if (!sd.m_isNoramlAttack)
		{
			if (sd.m_isSpecial)
			{
				a.m_Property.m_battlePro.m_cp = 0;
			}
			else
			{
				a.m_Property.m_battlePro.m_cp += sd.m_energy;
			}
		}
		this.m_battleNotifier.NotifySkillStart(a, skillId);
		// The callback can fire several times. Hit applies damage, HitEffect shows visuals, and
		// RunnerEnd releases the wait below.
		a.m_SkillSystem.SkillStart(skillId, targets, sd, delegate(SkillSystem.SkillEvent evt, SkillRunner runner, Actor[] tars)
		{
			if (evt == SkillSystem.SkillEvent.Hit)
			{
				Actor[] array = tars;
				for (int j = 0; j < array.Length; j++)
				{
					Actor actor = array[j];
					actor.DoDamage(bds[actor.m_Property.iId]);
				}
			}
			if (evt == SkillSystem.SkillEvent.HitEffect)
			{
				if (BattleSystem.m_showEffect)
				{
					if (runner.m_data.m_useMultiHitEffect)
					{
						Actor[] array2 = tars;
						for (int k = 0; k < array2.Length; k++)
						{
							Actor actor2 = array2[k];
							actor2.DoHitEffect(bds[actor2.m_Property.iId]);
						}
					}
					else
					{
						// Single-effect mode plays one hit effect at the targets' centroid;
						// targets at x=0 and x=4 give x=2. It uses a temporary actor, which
						// AutoDestroyObject removes once that actor has no particle effects left.
						Vector3 vector = Vector3.zero;
						Actor[] array3 = tars;
						for (int l = 0; l < array3.Length; l++)
						{
							Actor actor3 = array3[l];
							vector += actor3.transform.position;
						}
						vector /= (float)tars.Length;
						Actor actor4 = Globals.Instance.PlayerManager.AllocPlayer(PlayerManager.PlayerType.Temp, 0);
						AutoDestroyObject autoDestroyObject = actor4.gameObject.AddComponent<AutoDestroyObject>();
						autoDestroyObject.m_match = ((AutoDestroyObject o) => actor4.m_effectSystem.ParticleEffectCount == 0);
						actor4.transform.position = vector;
						actor4.DoHitEffect(bds[tars[0].m_Property.iId]);
					}
					// The hit sound comes from the first target's hit effect and plays at that
					// target's position.
					HitDatabase hitData = HitDatabase.GetHitData(bds[tars[0].m_Property.iId].m_hitEffect);
					if (hitData != null && hitData.m_hitSE != null)
					{
						Globals.Instance.SoundManager.PlaySE(hitData.m_hitSE, tars[0].transform.position);
					}
				}
			}
			else if (evt == SkillSystem.SkillEvent.RunnerEnd)
			{
				skillRunning = false;
			}
		});
		// Keeps the event in the thread's current list until RunnerEnd, so the end of the battle
		// waits for skill animations.
		while (skillRunning)
		{
			yield return null;
		}
		yield break;
	}

	private IEnumerator PlayDead(Actor a)
	{
		a.m_Property.m_battlePro.m_serverDead = true;
		a.TryDeath();
		yield break;
	}

	/// <summary>
	/// Acts only when exactly one target is listed; zero or several targets produce no damage. The
	/// hit effect is the m_dotHitEffect of the buff looked up by id.
	/// </summary>
	private IEnumerator PlayBuffDamage(Actor a, int id, List<ixtador.BattleTarget> targets, List<Actor> targetActors)
	{
		if (targets.Count == 1)
		{
			BattleDamage bd = new BattleDamage(targets[0], Globals.Instance.BuffTable.GetBuff(id).m_dotHitEffect);
			targetActors[0].DoDamage(bd);
			if (BattleSystem.m_showEffect)
			{
				targetActors[0].DoHitEffect(bd);
			}
		}
		yield break;
	}

	/// <summary>
	/// For CP events, evt.id carries the new cp value, which replaces the current value.
	/// </summary>
	private IEnumerator PlayCP(Actor a, int cp)
	{
		a.m_Property.m_battlePro.m_cp = cp;
		yield break;
	}

	/// <summary>
	/// evt.id carries the amount, which is passed negated with hit type RECOVER; 30 becomes -30.
	/// </summary>
	private IEnumerator PlaySuckBlood(Actor a, int hp)
	{
		BattleDamage bd = new BattleDamage(-hp, string.Empty);
		bd.m_hitType = ixtador.BattleTarget.HitType.RECOVER;
		a.DoDamage(bd);
		yield break;
	}

	private void OnSceneChanged(object[] args)
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// actorIdMap turns record actor ids into indexes into actors, and slots is indexed the same
	/// way. A record id missing from the map throws KeyNotFoundException.
	/// </summary>
	public IEnumerator DoBeginPlay(ixtador.BattleRecord rec, BattleTrigger trigger, Actor[] actors, Dictionary<int, int> actorIdMap, int[] slots, int[] targetSeqs)
	{
		this.m_battleNotifier.NotifyStart(actors);
		this.m_record = rec;
		// Update starts ticking threads as soon as they are added here, which is why timers are
		// zeroed again after the approach.
		this.m_battleThreads = new List<BattleSystem.BattleThread>();
		this.m_actorDataBackup = new BattleSystem.ActorData[actors.Length];
		this.m_threadMap.Clear();
		for (int i = 0; i < actors.Length; i++)
		{
			BattleSystem.BattleThread thread = new BattleSystem.BattleThread();
			this.m_battleThreads.Add(thread);
			this.m_threadMap.Add(actors[i], thread);
			BattleSystem.ActorData actorData = new BattleSystem.ActorData();
			actorData.m_actor = actors[i];
			actorData.m_position = actors[i].transform.position;
			actorData.m_rotation = actors[i].transform.rotation;
			actorData.m_spd = actors[i].m_MyChraacterController.m_runSpeed;
			this.m_actorDataBackup[i] = actorData;
		}
		foreach (int seq in targetSeqs)
		{
			this.m_targetsList.Add(actors[seq]);
		}
		int standby = 0;
		for (int i = 0; i < actors.Length; i++)
		{
			Vector3 pos;
			Quaternion rot;
			trigger.GetSlot(slots[i], out pos, out rot);
			// Actors with a negative iId stand 1.5 units behind their slot, along the back
			// direction of the slot rotation.
			if (actors[i].m_Property.iId < 0)
			{
				Vector3 dir = rot * Vector3.back;
				pos += dir * 1.5f;
			}
			float dis = (pos - actors[i].transform.position).magnitude;
			// Speed aims for a 0.5 s walk but is clamped to 3 through 10. A distance of 4 gives 8,
			// 1 gives 2 and is raised to 3, and 8 gives 16 and is cut to 10.
			float spd = dis / 0.5f;
			spd = Mathf.Clamp(spd, 3f, 10f);
			actors[i].MoveSpeed = spd;
			// standby counts each callback regardless of success, and the loop below waits until
			// every actor has called back.
			actors[i].MoveTo(pos, delegate(bool success)
			{
				standby++;
			});
		}
		while (standby < actors.Length)
		{
			yield return null;
		}
		this.m_battleNotifier.NotifyTargetChanged(this.GetTargetActor());
		foreach (BattleSystem.BattleThread bt in this.m_battleThreads)
		{
			bt.m_timer = 0f;
		}
		// evt.id means something different per type: a skill id (a buff event when negative), a
		// buff id, a cp value or an hp amount. Types not listed here produce no coroutine and are
		// dropped.
		foreach (ixtador.BattleEvent evt in rec.events)
		{
			int index = actorIdMap[evt.actor];
			Actor a = actors[index];
			IEnumerator coroutine = null;
			if (evt.type == ixtador.BattleEvent.EventType.SKILL)
			{
				Actor[] targets = new Actor[evt.targets.Count];
				for (int i = 0; i < evt.targets.Count; i++)
				{
					targets[i] = actors[actorIdMap[evt.targets[i].target]];
				}
				if (evt.id < 0)
				{
					coroutine = this.PlayBuffEvent(a, targets, evt.selfbuffs, evt.targets);
				}
				else
				{
					coroutine = this.PlaySkillEvent(a, targets, evt.id, evt.selfbuffs, evt.targets);
				}
			}
			else if (evt.type == ixtador.BattleEvent.EventType.BUFF_END)
			{
				coroutine = this.PlayBuffEnd(a, evt.selfbuffs);
			}
			else if (evt.type == ixtador.BattleEvent.EventType.DEAD)
			{
				coroutine = this.PlayDead(a);
			}
			else if (evt.type == ixtador.BattleEvent.EventType.BUFF_DAMAGE)
			{
				List<Actor> targetsActors = new List<Actor>();
				foreach (ixtador.BattleTarget target in evt.targets)
				{
					targetsActors.Add(actors[actorIdMap[target.target]]);
				}
				coroutine = this.PlayBuffDamage(a, evt.id, evt.targets, targetsActors);
			}
			else if (evt.type == ixtador.BattleEvent.EventType.CP)
			{
				coroutine = this.PlayCP(a, evt.id);
			}
			else if (evt.type == ixtador.BattleEvent.EventType.SUCK_BLOOD)
			{
				coroutine = this.PlaySuckBlood(a, evt.id);
			}
			if (coroutine != null)
			{
				// Each event goes to the acting actor's thread, so each actor keeps its own record
				// order and timer.
				this.m_battleThreads[index].Enqueue(coroutine, evt);
			}
		}
		// Checking threads one after another is enough, because Update ticks all of them
		// meanwhile. The loop ends only once every thread is empty.
		foreach (BattleSystem.BattleThread bt in this.m_battleThreads)
		{
			while (bt.CurrentEvents.Count > 0 || bt.QueueSize > 0)
			{
				yield return null;
			}
		}
		foreach (Actor actor in actors)
		{
			actor.m_buffManager.ClearAll();
		}
		for (int i = 0; i < actors.Length; i++)
		{
			actors[i].m_MyChraacterController.m_runSpeed = this.m_actorDataBackup[i].m_spd;
		}
		Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
		yield return new WaitForSeconds(1f);
		this.m_battleNotifier.NotifyBattleEnd();
		// LocalLogic is told whether a battle reward exists, which is also the win test used
		// below.
		LocalLogic.BattleEnd(rec.battleReward != null);
		// Battles other than CLEAR_MONSTER end after one more second, with no reward or failure
		// UI.
		if (rec.battleType != ixtador.BattleRecord.BattleType.CLEAR_MONSTER)
		{
			yield return new WaitForSeconds(1f);
			this.End();
			yield break;
		}
		// A win hands the GUI the reward together with the drop effects collected in OnActorDead,
		// clears those lists and grants the reward. It then falls through to the stage reward
		// check instead of returning.
		if (rec.battleReward != null)
		{
			RewardData rd = new RewardData();
			rd.Parse(rec.battleReward.rewards);
			EventManager.Notify("gui:battleRewardEffect", new object[]
			{
				rd,
				this.m_moneyEffects.ToArray(),
				this.m_rewardItemInfo.ToArray()
			});
			this.m_moneyEffects.Clear();
			this.m_rewardItemInfo.Clear();
			player.ReceiveReward(rd);
		}
		else
		{
			// On a loss the drop effects are not handed off; their timers are set to 0 and the
			// lists are cleared.
			foreach (EffectSystem.ParticleEffect effect in this.m_moneyEffects)
			{
				effect.m_timer = 0f;
			}
			this.m_moneyEffects.Clear();
			foreach (BattleSystem.RewardItemInfo info in this.m_rewardItemInfo)
			{
				info.m_effect.m_timer = 0f;
			}
			this.m_rewardItemInfo.Clear();
			bool isOk = false;
			Action callback = delegate
			{
				isOk = true;
			};
			EventManager.Notify("gui:battleFailWindow", new object[]
			{
				callback
			});
			while (!isOk)
			{
				yield return null;
			}
			// After the fail window closes, the trigger is re-enabled and actors return to their
			// pre-battle snapshot. The main player goes to x equal to the trigger rectangle's xMax
			// plus 2 instead of its saved x.
			trigger.m_enabled = true;
			for (int i = 0; i < actors.Length; i++)
			{
				actors[i].OnReset();
				Vector3 pos = this.m_actorDataBackup[i].m_position;
				if (this.m_actorDataBackup[i].m_actor == Globals.Instance.PlayerManager.GetMainPlayer())
				{
					pos.x = trigger.TriggerRect.xMax + 2f;
				}
				actors[i].ForceMoveTo(pos);
				actors[i].transform.rotation = this.m_actorDataBackup[i].m_rotation;
			}
			this.End();
			yield break;
		}
		// Only a won CLEAR_MONSTER battle reaches this point. The stage reward is merged with
		// every reward held in the static BattleRecord.m_battleRewards, which is then emptied.
		if (rec.stageReward != null)
		{
			RewardData rd = new RewardData();
			rd.Parse(rec.stageReward.rewards);
			foreach (ixtador.BattleReward r in BattleRecord.m_battleRewards)
			{
				rd.ParseAdd(r.rewards);
			}
			BattleRecord.m_battleRewards.Clear();
			this.m_battleNotifier.NotifyStageFinished();
			// Waits for any running cutscene before dropping the chest 2 units along -x from the
			// player.
			while (Cutscene.ms_isRunning)
			{
				yield return null;
			}
			GameObject chest = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "treasurechest", false);
			chest = UnityEngine.Object.Instantiate(chest) as GameObject;
			chest.layer = MWLayers.PointerTrigger;
			chest.transform.position = player.transform.position + new Vector3(-2f, 0f, 0f);
			Animation anim = chest.GetComponentInChildren<Animation>();
			anim.Play("treasurechestdrop");
			TreasureChest tc = chest.AddComponent<TreasureChest>();
			bool chestOpened = false;
			// The touch handler clears itself, so later touches do nothing.
			tc.m_onTouched = delegate
			{
				anim.Play("treasurechestopen");
				chestOpened = true;
				tc.m_onTouched = null;
			};
			while (!chestOpened)
			{
				yield return null;
			}
			float timer = 1f;
			while (timer > 0f)
			{
				timer -= Time.deltaTime;
				yield return null;
			}
			bool isOk = false;
			Action callback = delegate
			{
				isOk = true;
			};
			EventManager.Notify("gui:battleWinWindow", new object[]
			{
				rd,
				callback
			});
			while (!isOk)
			{
				yield return null;
			}
			// Return to town is sent after the player confirms the win window, before the reward
			// is applied locally.
			NetSender.Instance.SendReturnTown();
			player.ReceiveReward(rd);
		}
		this.End();
	}

	/// <summary>
	/// Normal exit: stops death handling and destroys the object, after which OnDestroy releases
	/// the subscriptions.
	/// </summary>
	private void End()
	{
		this.m_subActorDead.Unsubscribe();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Runs DoBeginPlay as a Unity coroutine on this object, so destroying the object stops the
	/// playback.
	/// </summary>
	public void BeginPlay(ixtador.BattleRecord rec, BattleTrigger trigger, Actor[] actors, Dictionary<int, int> actorIdMap, int[] slots, int[] targetSeqs)
	{
		LocalLogic.BattleStart();
		MWDebug.Log("BattleStart!!");
		base.StartCoroutine(this.DoBeginPlay(rec, trigger, actors, actorIdMap, slots, targetSeqs));
	}

	/// <summary>
	/// Ticks every thread each frame, including threads whose events are still waiting for their
	/// time.
	/// </summary>
	private void Update()
	{
		foreach (BattleSystem.BattleThread current in this.m_battleThreads)
		{
			current.Tick();
		}
	}
}
