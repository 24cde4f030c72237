/*
 * Persistent registry that spawns, finds and destroys actors by type and numeric id. Prototypes
 * come from InitData, and the per-type maps are created in Start, so allocation and lookup only
 * work after both. AllocPlayer registers what it spawns in the map for its type, while
 * AllocBattlePlayer and Temp actors are only parented and never registered. FindPlayer chooses the
 * map from the id's numeric range, and DeletePlayer and ChangeSceneClear remove entries and
 * destroy their objects. Every spawned actor goes under a shared "Actors" root that survives scene
 * loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
	[HideInInspector]
	public enum PlayerType {ClientPlayer,Monster,NPC,PET,Temp};
	
	public const int BATTLE_MONSTER_MIN = 1000;
    public const int BATTLE_MONSTER_MAX = 2000; //[1000, 2000)
	 
	public const int TOWN_NPC_MIN = 30000;
    public const int TOWN_NPC_MAX = 40000; //[30000, 40000)
	 
	public const int PLAYER_MIN = 100000;
    public const int PLAYER_MAX = 2147483646; //(100000, 2147483646)
	 
	public const int PET_MIN = -2147483648;
    public const int PET_MAX = -100000; //(-2147483648, -100000)
	
	
	private Actor m_pMainPlayer;	
	
	private Dictionary<int, Actor> m_mClientPlayers;
	private Dictionary<int, Actor> m_mNPCs;
	
	private Dictionary<int, Actor> m_monsters;
	private Dictionary<int, Actor> m_mPets;
	
	GameObject m_ActorProto;
	GameObject m_BattleProto;
	GameObject m_NpcProto;
	
	
	GameObject m_playerStore;
	
	void Awake()
	{		
        // Kept across scene loads. The main player is taken from an Actor found on this object or
        // its children.
        this.gameObject.isStatic = true;
		DontDestroyOnLoad(gameObject);
		
		SetMainPlayer(GetComponentInChildren<Actor>());
		
	}
	
	// Use this for initialization
	void Start ()
	{
		m_mClientPlayers = new Dictionary<int, Actor>();
		m_mNPCs = new Dictionary<int, Actor>();
		
		m_monsters = new Dictionary<int, Actor>();
		m_mPets = new Dictionary<int, Actor>();
	}
	
	public void InitData() {
        m_ActorProto     = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "ActorProto");
        m_BattleProto    = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "BattleProto");
		m_NpcProto       = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "NpcProto");
    }
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void SetMainPlayer(Actor ac){m_pMainPlayer = ac;}
    public Actor GetMainPlayer(){return m_pMainPlayer;}
	
	public Actor FindPlayer(int id)
	{
		Actor ret = null;
		// The main player is matched before any range check, so its id may fall in any range. This
		// requires the main player to be set.
		if (m_pMainPlayer.m_Property.iId == id)
		{
			return m_pMainPlayer;
		}
		
		// Each range check excludes both bounds. For example, 1500 searches monsters, while 1000
		// or 2000 match no range and return null.
		if (BATTLE_MONSTER_MIN < id && id < BATTLE_MONSTER_MAX)
		{
			if (m_monsters.TryGetValue(id, out ret))
			{
				return ret;
			}
		}
		else if (TOWN_NPC_MIN < id && id < TOWN_NPC_MAX)
		{
			if (m_mNPCs.TryGetValue(id, out ret))
			{
				return ret;
			}
		}
		else if (PLAYER_MIN < id && id < PLAYER_MAX)
		{
			if (m_mClientPlayers.TryGetValue(id, out ret))
			{
				return ret;
			}
		}
		else  if (PET_MIN < id && id < PET_MAX)
		{
			if (m_mPets.TryGetValue(id, out ret))
			{
				return ret;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Created lazily on first use and kept across scene loads, so all allocated actors survive
	/// scene changes unless destroyed explicitly.
	/// </summary>
	GameObject PlayerStore {
		get {
			if (m_playerStore == null) {
				m_playerStore = new GameObject("Actors");
				DontDestroyOnLoad(m_playerStore);
			}
			return m_playerStore;
		}
	}
	
	public Actor[] GetActorsByType(PlayerType pt) {
		List<Actor> ret = new List<Actor>();
		switch (pt) {
			case PlayerType.ClientPlayer:
				ret.AddRange(m_mClientPlayers.Values);
				break;
			case PlayerType.Monster:
				ret.AddRange(m_monsters.Values);
				break;
			case PlayerType.NPC:
				ret.AddRange(m_mNPCs.Values);
				break;
			case PlayerType.PET:
				ret.AddRange(m_mPets.Values);
				break;
		}
		return ret.ToArray();
	}
	
	/// <summary>
	/// Spawns a battle actor without registering it, so FindPlayer, DeletePlayer and
	/// ChangeSceneClear never see it. Only ClientPlayer, PET and Monster are handled, and only
	/// monsters get the Monster layer here.
	/// </summary>
	public Actor AllocBattlePlayer(PlayerType pt,int iID)
	{
		
		GameObject playerObject = null;
		
		Actor player = null;
		
		//alloc which type player
		switch(pt)
		{
		case PlayerType.ClientPlayer:
			playerObject = GameObject.Instantiate (m_ActorProto) as GameObject;
			
			player = playerObject.GetComponent<Actor>();
			player.m_Property.playerType = pt;
			player.m_Property.iId = iID;
			break;
		case PlayerType.PET:
			playerObject = GameObject.Instantiate (m_BattleProto) as GameObject;
			player = playerObject.GetComponent<Actor>();
			
			player.m_Property.playerType = pt;
			player.m_Property.iId = iID;
			break;
		case PlayerType.Monster:
			playerObject = GameObject.Instantiate (m_BattleProto) as GameObject;
			playerObject.layer = MWLayers.Monster;
			player = playerObject.GetComponent<Actor>();
			
			player.m_Property.playerType = pt;
			player.m_Property.iId = iID;
			break;
		default:
			Debug.LogError("invalid battle player type");
			break;
		}
		
		player.transform.parent = PlayerStore.transform;

		return player;
	}
	
	 /// <summary>
   /// return the new player object
   /// </summary>
   public Actor AllocPlayer(PlayerType pt, int iID)
    {
		
        GameObject playerObject = null;

        Actor player = null;

        //alloc which type player
        switch (pt)
        {
            case PlayerType.ClientPlayer:
                playerObject = GameObject.Instantiate(m_ActorProto) as GameObject;

                player = playerObject.GetComponent<Actor>();
                player.m_Property.playerType = pt;
				player.m_Property.iId = iID;
                m_mClientPlayers.Add(iID, player);
                break;
            case PlayerType.NPC:
				playerObject = GameObject.Instantiate(m_NpcProto) as GameObject;
				playerObject.layer = MWLayers.NPC;
                player = playerObject.GetComponent<Actor>();

                player.m_Property.playerType = pt;
                player.m_Property.iId = iID;
                m_mNPCs.Add(iID, player);
                break;
            case PlayerType.Monster:
                playerObject = GameObject.Instantiate(m_BattleProto) as GameObject;
                player = playerObject.GetComponent<Actor>();

                player.m_Property.playerType = pt;
				player.m_Property.iId = iID;
                m_monsters.Add(iID, player);
                break;
			case PlayerType.PET:
                playerObject = GameObject.Instantiate(m_BattleProto) as GameObject;
                player = playerObject.GetComponent<Actor>();

                player.m_Property.playerType = pt;
                player.m_Property.iId = iID;
                m_mPets.Add(iID, player);
                break;
			case PlayerType.Temp:
				playerObject = GameObject.Instantiate(m_BattleProto) as GameObject;
				player = playerObject.GetComponent<Actor>();
				// Temp actors get an empty child for each standard socket name at the local
				// origin, are rotated 270° about X, and refresh their sockets. They are not
				// registered in any map.
				foreach(string socketName in Actor.StandardSocketNames)
				{
					GameObject socket = new GameObject(socketName);
					socket.transform.parent = playerObject.transform;
					socket.transform.localPosition = Vector3.zero;
				}
				player.transform.rotation = Quaternion.Euler(270, 0, 0);
				player.RefreshSockets();
				player.m_Property.playerType = pt;
				player.m_Property.iId = iID;
				break;
			default:
				break;
        }


        player.transform.parent = PlayerStore.transform;
		
        return player;
    }

	
	/// <summary>
	/// Removes the actor from its type's map and destroys its object. Temp and unknown types are
	/// left untouched. A client player with a pet first deletes that pet, looked up through its
	/// global pet id, with a recursive call.
	/// </summary>
	public void DeletePlayer(Actor ac)
	{
		PlayerType pl = ac.m_Property.playerType;
        int iID = ac.m_Property.iId;
        switch (pl)
        {
            case PlayerType.ClientPlayer:
                m_mClientPlayers.Remove(iID);
				if (ac.m_petId > 0)
				{
					Actor pet = FindPlayer(ac.GetPetGlobalID());
					if (pet != null)
						DeletePlayer(pet);
				}
                Destroy(ac.gameObject);
                break;
            case PlayerType.NPC:
                m_mNPCs.Remove(iID);
                Destroy(ac.gameObject);
                break;
            case PlayerType.Monster:
                m_monsters.Remove(iID);
                Destroy(ac.gameObject);
                break;
			case PlayerType.PET:
                m_mPets.Remove(iID);
                Destroy(ac.gameObject);
                break;
            default:
                break;
        }
	}

    public int ClientPlayerCount
    {
        get { return m_mClientPlayers.Count; }
    }
	
	/// <summary>
	/// Destroys every registered actor and empties the maps. Destroy in Unity is deferred, and the
	/// maps are only cleared after the loops, because changing a dictionary during foreach would
	/// throw. The main player and unregistered battle and Temp actors are not touched.
	/// </summary>
	public void ChangeSceneClear()
	{
		foreach (Actor ac in m_mClientPlayers.Values)
		{
			Destroy(ac.gameObject);
		}
		foreach (Actor ac in m_mNPCs.Values)
		{
			Destroy(ac.gameObject);
		}
		foreach (Actor ac in m_monsters.Values)
		{
			Destroy(ac.gameObject);
		}		
		foreach (Actor ac in m_mPets.Values)
		{
			Destroy(ac.gameObject);
		}
		
		m_mClientPlayers.Clear();
		m_mNPCs.Clear();
		m_monsters.Clear();
		m_mPets.Clear();
	}
}
