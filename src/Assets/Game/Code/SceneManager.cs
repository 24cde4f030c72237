using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("M/Scene Manager")]
public class SceneManager : MonoBehaviour
{
	public const int Town_ID			= 10000;
	public const int BossStage_ID		= 10500;
	public const int Stage_ID			= 20000;
   
	public const int UNDEFINE_POSITION	= -999999;
	public const float SCENE_LOADING_WAITTIME = 0.5f;
	
	public int SceneID
	{
		get { return m_sceneID; }
	}
	
	public string SceneName
	{
		get
		{
			if ( isTown(m_sceneID) )
			{
				TownData townData = Globals.Instance.TownTable.GetTown(m_sceneID);
				return townData.m_name;
			}
			else if ( isBossScene( m_sceneID) )
			{
				return string.Empty;
			}
			else // stage
			{
				StageData stageData = Globals.Instance.StageTable.GetStage(m_sceneID);
				return stageData.m_name;
			}
		}
	}

	void Awake()
	{
		enabled = false;
		
		gameObject.isStatic = true;
		
		isLoading = false;
		m_playable = false;
        m_firstLoad = false;

		m_notifier = new SceneNotifier();
		m_subSystemReset = EventManager.Subscribe("system:reset");
		m_subSystemReset.Handler = OnSystemReset;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	public void AddBattleTrigger(BattleTrigger bt)
	{
		Debug.Log("add battletrigger: " + bt.ToString() + " id: " + bt.m_battleId.ToString());
		m_battleTriggers.Add(bt.m_battleId, bt);
	}
	

	
	IEnumerator DoChangeBackToTown()
	{
		m_playable = false;
		isLoading = true;
		LoadingUIMobile.Instance.Visible = true;
		LoadingUIMobile.Instance.BgVisible = true;
		
		string scene = GetSceneName(m_sceneID);
		List<string> resList = new List<string>();
		resList.Add(scene);
		if ( Globals.Instance.BundleManager.GetBundle(scene) == null )
		{
			while ( Globals.Instance.BundleManager.LoadBundles(resList.ToArray(), true) == false)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			while ( true )
			{
				BundleManager.LoadResultEnum result = Globals.Instance.BundleManager.GetIsDone();
				if ( result == BundleManager.LoadResultEnum.SUCCESS )
				{
					Globals.Instance.BundleManager.AddUsedScene(scene);
					break;
				}
				else if ( result == BundleManager.LoadResultEnum.FAIL )
				{
					Debug.LogError("load scene error" + scene);
				}
				
				yield return new WaitForSeconds(0.1f);
			}
		}
		else
		{
			Globals.Instance.BundleManager.AddUsedScene(scene);
		}	
		
		AsyncOperation ao = Application.LoadLevelAsync(scene);
		while ( !ao.isDone )
		{	
			yield return 0;
		}	
		
		if ( m_startPos != null )
			m_startPos.gameObject.SetActive(false);
		GameObject go = GameObject.Find("StartPosition");
		if ( go != null )
		{	
			if ( m_startPos != null )
				Destroy(m_startPos.gameObject);
				
			m_startPos = go.GetComponent<StartPosition>();	
			DontDestroyOnLoad(m_startPos);	
		}
		else if ( m_startPos != null )
			m_startPos.gameObject.SetActive(true);
		
		yield return 0;
		
		// game loaded
		isLoading = false;
		m_notifier.NotifySceneLoaded();
		
		if ( isTown(SceneID) || isBossScene(SceneID) )
			LocalLogic.SetGameState(LocalLogic.GameState.GAME_IN_TOWN);
		else
			LocalLogic.SetGameState(LocalLogic.GameState.GAME_IN_STAGE);
		
		yield return new WaitForSeconds(SCENE_LOADING_WAITTIME);
		LoadingUIMobile.Instance.Visible = false;
		LoadingUIMobile.Instance.BgVisible = false;
		m_playable = true;
		Globals.Instance.CameraController.ResetCamera();
		
		EventManager.Notify("scene:back_town");
	}
	
	IEnumerator DoChangeBattleRecordScene(int sceneid)
	{
		m_playable = false;
	    isLoading = true;
		LoadingUIMobile.Instance.Visible = true;
		LoadingUIMobile.Instance.BgVisible = true;

		string scene = GetSceneName(sceneid);
		List<string> resList = new List<string>();
		resList.Add(scene);
		if ( Globals.Instance.BundleManager.GetBundle(scene) == null )
		{
			while ( Globals.Instance.BundleManager.LoadBundles(resList.ToArray(), true) == false)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			while ( true )
			{
				BundleManager.LoadResultEnum result = Globals.Instance.BundleManager.GetIsDone();
				if ( result == BundleManager.LoadResultEnum.SUCCESS )
				{
					Globals.Instance.BundleManager.AddUsedScene(scene);
					break;
				}
				else if ( result == BundleManager.LoadResultEnum.FAIL )
				{
					Debug.LogError("load scene error" + scene);
				}
				
				yield return new WaitForSeconds(0.1f);
			}
		}
		else
		{
			Globals.Instance.BundleManager.AddUsedScene(scene);
		}	
		
		AsyncOperation ao = Application.LoadLevelAsync(scene);
		while ( !ao.isDone )
		{	
			yield return 0;
		}	
		
		if ( m_startPos != null )
			m_startPos.gameObject.SetActive(false);
		GameObject go = GameObject.Find("StartPosition");
		if ( go != null )
		{	
			if ( m_startPos != null )
				Destroy(m_startPos.gameObject);
				
			m_startPos = go.GetComponent<StartPosition>();	
			DontDestroyOnLoad(m_startPos);	
		}
		else if ( m_startPos != null )
			m_startPos.gameObject.SetActive(true);
		
		yield return 0;
		
		// game loaded
		isLoading = false;
		m_notifier.NotifySceneLoaded();
		
		LocalLogic.SetGameState(LocalLogic.GameState.GAME_IN_STAGE);
		
		yield return new WaitForSeconds(SCENE_LOADING_WAITTIME * 0.4f);
		LoadingUIMobile.Instance.Visible = false;
		LoadingUIMobile.Instance.BgVisible = false;
		Globals.Instance.CameraController.ResetCamera();	
	}
	
	IEnumerator DoChangeScene_Cutscene(int sceneid)
	{
		m_playable = false;
	    isLoading = true;
		LoadingUIMobile.Instance.Visible = true;
		LoadingUIMobile.Instance.BgVisible = true;
        
		string scene = GetSceneName(sceneid);
		List<string> resList = new List<string>();
		resList.Add(scene);
		if ( Globals.Instance.BundleManager.GetBundle(scene) == null )
		{
			while ( Globals.Instance.BundleManager.LoadBundles(resList.ToArray(), true) == false)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			while ( true )
			{
				BundleManager.LoadResultEnum result = Globals.Instance.BundleManager.GetIsDone();
				if ( result == BundleManager.LoadResultEnum.SUCCESS )
				{
					Globals.Instance.BundleManager.AddUsedScene(scene);
					break;
				}
				else if ( result == BundleManager.LoadResultEnum.FAIL )
				{
					Debug.LogError("load scene error" + scene);
				}
				
				yield return new WaitForSeconds(0.1f);
			}
		}
		else
		{
			Globals.Instance.BundleManager.AddUsedScene(scene);
		}	

		AsyncOperation ao = Application.LoadLevelAsync(scene);
		while ( !ao.isDone )
		{	
			yield return 0;
		}	
#if UNITY_EDITOR
        Globals.Instance.CameraController.DP_Fix();
#endif
		
		// timeline, cutscene没有生成玩家主角
		Spawner = null;
        GameObject go = GameObject.Find("/Spawner");
		if ( go != null )
		{	
			Spawner = go.GetComponent<Spawner>();
		}
		
		// game loaded
		isLoading = false;
		m_notifier.NotifySceneLoaded();

		LocalLogic.SetGameState(LocalLogic.GameState.GAME_IN_STAGE);
		
		LoadingUIMobile.Instance.Visible = false;
		LoadingUIMobile.Instance.BgVisible = false;

		Globals.Instance.CameraController.ResetCamera();
	}
	
	IEnumerator DoChangeScene(string name, ixtador.Point point, bool bLocalGame)
	{
		float t0 = Time.time;
		Debug.Log("Start...");

		LoadingUIMobile.Instance.Visible = true;
		LoadingUIMobile.Instance.BgVisible = true;
		
		if ( !m_firstLoad )
		{
			IEnumerator ie = Globals.Instance.BundleManager.DoPostInit(name);
			while(ie.MoveNext())
			{
				yield return null;	
			}
			
			Globals.Instance.GUIManagerMobile.CreateGUIPage<MainUIMobile>("UI_Main", false, (MainUIMobile gui)=>{	// Scene GUI
				gui.transform.position = new Vector3(0, 0, MWGUIManagerMobile.m_guiz_Main);
				gui.transform.parent = Globals.Instance.transform;		
			});
			
			while( Globals.Instance.GUIManagerMobile.MainUI == null )
			{
				yield return null;	
			}

			m_firstLoad = true;
		}
		
		if ( Globals.Instance.BundleManager.GetBundle(name) == null )
		{
			List<string> resList = new List<string>();
			resList.Add(name);
			while( !Globals.Instance.BundleManager.LoadBundles(resList.ToArray(), true) )
				yield return new WaitForSeconds(0.1f);
			
			while ( true )
			{
				BundleManager.LoadResultEnum ret = Globals.Instance.BundleManager.GetIsDone();
				if ( ret == BundleManager.LoadResultEnum.NOT_DONE )
				{
				}
				else if ( ret == BundleManager.LoadResultEnum.SUCCESS )
				{
					Globals.Instance.BundleManager.AddUsedScene(name);
					break;
				}
				else if ( ret == BundleManager.LoadResultEnum.FAIL )
				{
					Debug.LogError("load scene error" + name);
				}
				yield return new WaitForSeconds(0.1f);
			}			
		}
		else
		{
			Globals.Instance.BundleManager.AddUsedScene(name);
		}
		
		
		AsyncOperation ao = Application.LoadLevelAsync(name);
		while ( !ao.isDone )
		{	
			yield return 0;
		}
#if UNITY_EDITOR
        Globals.Instance.CameraController.DP_Fix();
#endif	
		
        m_sceneName = name;
		isLoading = false;
		m_notifier.NotifySceneLoaded();
		
		Spawner = null;
        GameObject go = GameObject.Find("/Spawner");
		if ( go != null )
		{	
			Spawner = go.GetComponent<Spawner>();
		}
		
		if ( isTown(m_sceneID) )
		{
			LocalLogic.SetGameState(LocalLogic.GameState.GAME_IN_TOWN);
			
			Actor me = Globals.Instance.PlayerManager.GetMainPlayer();
			if ( me.IsDeath() )
				me.OnReset();

			
			List<NPCTalkData> npcs = Globals.Instance.NPCTalkTable.GetNPCByTown(m_sceneID);
			foreach (NPCTalkData item in npcs)
			{
                Vector2 spawnPos;
                float spawnRot;
                this.Spawner.GetSlotTransform(item.m_slot, out spawnPos, out spawnRot);
				Actor npc = Globals.Instance.PlayerManager.AllocPlayer(PlayerManager.PlayerType.NPC, item.m_id);
				npc.gameObject.layer = MWLayers.NPC;
				MyAnimController animCtrl = npc.GetComponent<MyAnimController>();
				if ( !string.IsNullOrEmpty(item.m_idle1) )
					animCtrl.m_idleAnim[0] = item.m_idle1;
				if ( !string.IsNullOrEmpty(item.m_idle2) )
					animCtrl.m_idleAnim[1] = item.m_idle2;
				npc.AttachModel(item.m_model);
				npc.m_Property.m_name = item.m_name;
				npc.m_Property.m_icon = item.m_headImage;
                npc.ForceMoveTo(new Vector3(spawnPos.x, 100, spawnPos.y));
				npc.transform.rotation = Quaternion.Euler(0, spawnRot, 0);

				npc.SetHeadIcon(NPCTalkData.GetHeadIcon(item.m_funcType1));
			}
			
		}
		else if ( isBossScene(m_sceneID) )
		{
			// boss map
			LocalLogic.SetGameState(LocalLogic.GameState.GAME_IN_STAGE);
			//NPC
			List<NPCTalkData> npcs = Globals.Instance.NPCTalkTable.GetNPCByTown(m_sceneID);
			foreach (NPCTalkData item in npcs)
			{
                Vector2 spawnPos;
                float spawnRot;
                this.Spawner.GetSlotTransform(item.m_slot, out spawnPos, out spawnRot);
				Actor npc = Globals.Instance.PlayerManager.AllocPlayer(PlayerManager.PlayerType.NPC, item.m_id);
				string npcCtrlName = "BossNPC_" + m_sceneID.ToString();
				npc.gameObject.AddComponent(npcCtrlName);
				npc.AttachModel(item.m_model);
				npc.m_Property.m_name = item.m_name;
				npc.m_Property.m_icon = item.m_headImage;
                npc.ForceMoveTo(new Vector3(spawnPos.x, 100, spawnPos.y));
				npc.transform.rotation = Quaternion.Euler(0, spawnRot, 0);
			}
		}
		else // stage 
		{
			LocalLogic.SetGameState(LocalLogic.GameState.GAME_IN_STAGE);
		}

		if ( m_startPos != null )
			m_startPos.gameObject.SetActive(false);
		go = GameObject.Find("StartPosition");
		if ( go != null )
		{	
			if ( m_startPos != null )
				Destroy(m_startPos.gameObject);
				
			m_startPos = go.GetComponent<StartPosition>();	
			DontDestroyOnLoad(m_startPos);	
		}
		else if ( m_startPos != null )
			m_startPos.gameObject.SetActive(true);

		Debug.Log("load time: " + (Time.time - t0));

		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
		Vector3 pos = Vector3.zero; 
		if ( point.x == UNDEFINE_POSITION && point.y == UNDEFINE_POSITION )
		{
			pos = GetStartPos(actor);
			if ( !bLocalGame )
			    NetSender.Instance.SendWalk(pos);
		}
		else
		{
			pos = C2SUtil.S2C(point);
			if ( !actor.TestStandAt(pos, out pos) )
			{
				Debug.LogError("player pos error: " + pos.ToString());
				pos = GetStartPos(actor);
				if ( !bLocalGame )
				    NetSender.Instance.SendWalk(pos);
			}
		}
        actor.ForceMoveTo(pos);

        if ( isTown(m_sceneID) )
        {
	        if ( Globals.Instance.LocalLogic.m_hyperStage != -1 )
	        {
		        Globals.Instance.LocalLogic.HyperLinkStage(Globals.Instance.LocalLogic.m_hyperStage, 
			        Globals.Instance.LocalLogic.m_hyperQuestInfo);
	        }
	        else if ( Globals.Instance.LocalLogic.m_hyperNpc != -1 )
	        {
		        Globals.Instance.LocalLogic.HyperLinkNpc(Globals.Instance.LocalLogic.m_hyperNpc);
	        }
        }

        while ( !LocalLogic.m_loginEnd )
        {
            yield return null;
        }
		
		yield return new WaitForSeconds(SCENE_LOADING_WAITTIME);
		LoadingUIMobile.Instance.Visible = false;
		LoadingUIMobile.Instance.BgVisible = false;
		
        //reset
        BattleTrigger.m_currentBattleId = -1;
		m_playable = true;
	
		m_notifier.NotifySceneChanged(m_sceneID);
	}
	
	public static bool isTown(int sceneID)
	{
		return (sceneID > Town_ID && sceneID < BossStage_ID);
	}
	
	public static bool isStage(int sceneID)
	{
		return (sceneID >= Stage_ID);
	}
	
	public static bool isBossScene(int sceneID)
	{
		return (sceneID >= BossStage_ID && sceneID < Stage_ID);
	}

	public static bool isArmyBattleField( int sceneID )
	{
		return ( sceneID >= 0 && sceneID <= 16);
	}

	public void ChangeBattleRecordScene(int sceneid)
	{
		m_battleTriggers.Clear();
		StartCoroutine(DoChangeBattleRecordScene(sceneid));
	}
	
	public void ChangeScene_Cutscene(int sceneid)
	{
		m_battleTriggers.Clear();
		StartCoroutine(DoChangeScene_Cutscene(sceneid));
	}

	public void ChangeBackToTown()
	{
		m_battleTriggers.Clear();
		StartCoroutine(DoChangeBackToTown());
	}
	
	public void ChangeSceneID(int sceneID, ixtador.Point point)
	{
		m_sceneID = sceneID;
		Globals.Instance.PlayerManager.ChangeSceneClear();
		ChangeScene(GetSceneName(sceneID), point, false);
	}
	
	public void ChangeScene(string name, ixtador.Point point, bool bLocalGame)
	{
		m_playable = false;
		isLoading = true;
		m_battleTriggers.Clear();
		StartCoroutine(DoChangeScene(name, point, bLocalGame));
        
		// test
		PlayerDataCollector.Instance.AddPlayerNum(false);
		PlayerDataCollector.Instance.AddFps(true);
	}
	
	private string GetSceneName(int sceneID)
	{
		if ( isStage(sceneID) )
		{
			return Globals.Instance.StageTable.GetSceneName(sceneID);
		}
		else if ( isTown(sceneID) )
		{
			int townID = sceneID - Town_ID;
			string sceneName = string.Format("Town{0:000}", townID);
			return sceneName;
		}
		else if ( isBossScene(sceneID) )
		{
			BossData boss = Globals.Instance.BossTable.GetBossBySceneID(sceneID);
			int townID = boss.m_townID - Town_ID;
			string sceneName = string.Format("Town{0:000}", townID);
			return sceneName;
		}
		else if ( isArmyBattleField(sceneID) )
		{
			if ( LocalLogic.m_atArmyBattleSceneLeft )
				return "Town602";
			return "Town603";
		}
		Debug.LogError("cant find sceneID"+sceneID);
		return "unknown";
	}

	public BattleTrigger GetBattleTrigger(int battleid)
	{
		BattleTrigger bt = null;
		m_battleTriggers.TryGetValue(battleid, out bt);
		return bt;
	}
	
	public Spawner Spawner { get; private set; }
	Dictionary<int, BattleTrigger> m_battleTriggers = new Dictionary<int, BattleTrigger>();
	
	public Vector3 GetStartPos(Actor a)
	{
		if ( m_startPos )
		{
			return m_startPos.GetRandomStartPosition(a);
		}
		return Vector3.zero;
	}
	
	public float GetY(Vector2 pos)
	{
		Vector3 p0 = new Vector3(pos.x, 10000, pos.y);
		RaycastHit rh;
		if ( Physics.Raycast(p0, Vector3.down, out rh, 100000, MWLayers.GroundMask) )
		{
			return rh.point.y;
		}
		
		return 100;
	}
	
	public Vector3 _2Dto3D(Vector2 pos)
	{
		Vector3 p0 = new Vector3(pos.x, GetY(pos), pos.y);
		return p0;
	}
	
	class SceneNotifier : EventManager.Publisher
	{
		public override string Name
		{
			get { return "scene"; }
		}

		public void NotifySceneChanged(int id)
		{
			Notify("changed", id);
		}

		public void NotifySceneLoaded()
		{
			Notify("loaded");
		}
	};
	
	int m_sceneID;
	public StartPosition m_startPos;
	public bool isLoading;
	string m_sceneName;
	public bool m_playable;
    bool m_firstLoad;

	SceneNotifier m_notifier;
	
	ISubscriber m_subSystemReset;
	void OnSystemReset(object[] args)
	{
		m_sceneID = 0;
		enabled = false;
		
		gameObject.isStatic = true;
		
		isLoading = false;
		m_playable = false;
	
		Application.LoadLevel("empty");
	}	
}
