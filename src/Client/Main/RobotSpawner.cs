/*
 * Fills town scenes with client-only bot players so the town looks populated. Each frame, in a
 * playable town whose spawner has a collider, it counts real client players plus bots and adds or
 * removes at most one bot to stay between 10 and 25. Bots are built as Temp actors with a random
 * job, body armour, weapon and name. They are parented under one "bots" object and tracked in
 * m_bots. A scene change clears the list and seeds five bots in towns.
 */
using UnityEngine;
using System.Collections.Generic;
using ixtador;

public class RobotManager : MonoBehaviour
{
	const int THRESHOLD_MIN = 10;
	const int THRESHOLD_MAX = 25;

	ISubscriber m_subSceneChanged;
	List<LocalBot> m_bots = new List<LocalBot>();
	GameObject m_container;
	bool m_visible = true;
	
	static string[] m_xing;
	static string[] m_ming;

	int[] m_equipIds = {
		90007, 
		90107, 
		90207, 
		90307,
		90407,
		90507,
		90607,
		90707,
		90807,
	};
	
	/// <summary>
	/// The row index is jobid minus one; each row has the same nine columns as m_equipIds, whose
	/// length AddOne uses as the column range.
	/// </summary>
	int[,] m_weaponIds = {
		{
			90001, 
			90101, 
			90201, 
			90301,
			90401,
			90501,
			90601,
			90701,
			90801,
		},
		{
			90002, 
			90102, 
			90202, 
			90302,
			90402,
			90502,
			90602,
			90702,
			90802,
		},
		{
			90003, 
			90103, 
			90203, 
			90303,
			90403,
			90503,
			90603,
			90703,
			90803,
		},
		{
			90004, 
			90104, 
			90204, 
			90304,
			90404,
			90504,
			90604,
			90704,
			90804,
		},
	};
	
	public static RobotManager Instance
	{
		get;
		private set;
	}
	
	void Awake()
	{
		Instance = this;
		m_subSceneChanged = EventManager.Subscribe("scene:changed");
		m_subSceneChanged.Handler = OnSceneChanged;	
	}

	void Start ()
	{	}

	void Update ()
	{	
		if(Globals.Instance.SceneManager.m_playable == false)
		{
			return;
		}

		if (!SceneManager.isTown(Globals.Instance.SceneManager.SceneID))
			return;

		var spawner = Globals.Instance.SceneManager.Spawner;
		if (spawner == null || spawner.collider == null)
			return;
		
		// With 8 players and no bots, one bot is added per frame until the total reaches 10; with
		// 20 players and 6 bots (26), the oldest bot is removed. If players alone exceed 25 and no
		// bots remain, nothing happens.
		int totalCount = Globals.Instance.PlayerManager.ClientPlayerCount + m_bots.Count;
		if (totalCount > THRESHOLD_MAX) 
		{
			if (m_bots.Count > 0)
			{
				Remove(m_bots[0]);
			}
		} 
		else if (totalCount < THRESHOLD_MIN) 
		{
			AddOne();
		}
	}

	GameObject GetContainer()
	{
		if (m_container == null)
		{
			m_container = new GameObject("bots");
		}
		
		return m_container;
	}

	string GetRndName()
	{
		if (m_ming == null)
		{
			// Name parts are read once from comma-separated UI text and cached in statics, with
			// empty entries skipped.
			m_ming = Globals.Instance.GUIManagerMobile.m_ming.text.Split(
				new char[]{','}, 
				System.StringSplitOptions.RemoveEmptyEntries
				);
		}
		if (m_xing == null)
		{
			m_xing = Globals.Instance.GUIManagerMobile.m_xing.text.Split(
				new char[]{','}, 
				System.StringSplitOptions.RemoveEmptyEntries
				);
		}
		
		string firstName = m_xing[Random.Range(0, m_xing.Length)];
		string name = m_ming[Random.Range(0, m_ming.Length)];
		return firstName + name;
	}
	
	public void Remove(LocalBot bot)
	{
		m_bots.Remove(bot);
		GameObject.Destroy(bot.gameObject);
	}
	
	public void AddOne()
	{
		var info = new ScenePlayerInfo();
		// Unity's integer Random.Range excludes the upper bound, so jobid is 1, 2 or 3.
		info.jobid = Random.Range(1, 4);
		
		info.equipBody = m_equipIds[Random.Range(0, m_equipIds.Length)];
		info.equipWeapon = m_weaponIds[info.jobid - 1, Random.Range(0, m_equipIds.Length)];
		info.name = GetRndName();
		info.scenePos = new ScenePosition();
		info.scenePos.position = new Point();
		// This far-off placeholder position is replaced by ForceMoveTo once the start position is
		// known.
		info.scenePos.position.x = -999999;
		info.scenePos.position.y = -999999;
		
		Actor actor = Globals.Instance.PlayerManager.AllocPlayer(PlayerManager.PlayerType.Temp, -1);
		actor.gameObject.layer = MWLayers.OtherCharacter;
		actor.transform.parent = GetContainer().transform;
		actor.transform.localRotation = Quaternion.identity;
		Globals.Instance.GUIManagerMobile.MainUI.SetActorNameUI(actor);
		
		NetReceiver.Instance.ParseScenePlayerInfo(actor, info);
		
		LocalBot bot = actor.gameObject.AddComponent<LocalBot>();
		
		Vector3 rndPosition = Globals.Instance.SceneManager.GetStartPos(actor);
		actor.ForceMoveTo(rndPosition);
		// Uses the stored visibility so that bots added after HideAll match the others.
		actor.Visible = m_visible;		
		m_bots.Add(bot);
	}
	
	void OnSceneChanged(object[] args)
	{
		int sceneId = (int)args[0];
		// Only the tracking list is emptied here; seeding the five bots requires a spawner
		// collider, as Update does.
		m_bots.Clear();

		var spawner = Globals.Instance.SceneManager.Spawner;
		if (spawner == null || spawner.collider == null)
			return;

		if (SceneManager.isTown(sceneId))
		{
			for (int i = 0; i < 5; i++)
			{
				AddOne();
			}
		}
	}
	
	public void HideAll(bool hide)
	{
		m_visible = !hide;
		foreach (LocalBot bot in m_bots) 
		{
			bot.Actor.Visible = m_visible;
		}
	}
}
