/*
 * Marks a battle area on the map and its standing slots. Awake registers the trigger with the
 * scene manager. Update compares the main player's x position this frame with the last frame's to
 * spot when the player crosses into a zone. Crossing into TriggerRect starts the battle once: it
 * sends the request, locks the camera on the player and posts the events. Until then, going in and
 * out of the wider SensitiveRect pans the camera toward slot 4 and back. The gizmo pass finds the
 * ground height that GetSlot uses.
 */
using System;
using UnityEngine;

/// <summary>
/// 战斗站位点
/// </summary>
[Serializable]
public class BattleSlot
{
	public Vector2	m_position		= Vector2.zero;		// 站位点
	public float	m_rotation		= 0.0f;				// 站位点朝向
}


/// <summary>
/// 战斗触发器
/// </summary>
public class BattleTrigger : MonoBehaviour
{
	public Rect m_rect		= new Rect(0,0,1,1);		// 触发范围
	public Rect m_rect2		= new Rect(0,0,1,1);		// 进入触发范围就离开触发范围的灵敏度,这个范围要大于上个
	public Vector2 m_size	= new Vector2(1,1);
	public BattleSlot[] m_slots = new BattleSlot[0];	// 出生点
	
	public Vector3 m_posOnGround;
	public int m_battleId = 0;
	/// <summary>
	/// Static, so it holds the id of the battle most recently started by any trigger.
	/// </summary>
	public static int m_currentBattleId = -1;
	/// <summary>
	/// Cleared once the battle starts, which turns off both the enter test and the camera panning
	/// for good.
	/// </summary>
	public bool m_enabled = false;
	
	void Awake()
	{
		if( null == Globals.Instance ) {
			return;
		}
		
		Globals.Instance.SceneManager.AddBattleTrigger( this );
		m_enabled = true;
		// A far-off start position makes the first frame count as "previously outside", as long as
		// no rect reaches that far.
		m_playerPos.Set( -9999.0f, -9999.0f, -9999.0f );
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	/// <summary>
	/// The player position from the previous frame; only its x is compared against the rects.
	/// </summary>
	Vector3 m_playerPos;
	// Update is called once per frame
	void Update ()
	{
		if( null == Globals.Instance ) {
			return;
		}
		
		if( !Globals.Instance.SceneManager.m_playable ) {
			return;
		}
		
		if( Cutscene.ms_isRunning ) {
			return;
		}
		
		Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
		Vector3 playerPos = player.transform.position;
		
		Rect rect = TriggerRect;
		if( m_enabled ) {
			// Only x is tested; the rects' z range has no effect here.
			if( m_playerPos.x < rect.xMin || m_playerPos.x > rect.xMax ) {
				if( playerPos.x >= rect.xMin && playerPos.x <= rect.xMax ) {
					MWDebug.Log( "enter trigger!" );
					
					NetSender.Instance.SendStartBattle(m_battleId);
					m_currentBattleId = m_battleId;
					// Because this turns off m_enabled, the sensitive-zone block below is skipped
					// in the same frame.
					m_enabled = false;
					
					Globals.Instance.CameraController.LockCamera = true;
					Globals.Instance.CameraController.EasingCamera( player.transform, 3.0f, EZAnimation.EASING_TYPE.CircularIn );
					
					EventManager.Notify( "battle:enter_trigger", this );  
					
					EventManager.Notify("gui:close_all_window");
				}
			}
		}
		
		rect = SensitiveRect;
		if( m_enabled ) {
			
			bool lastIn = m_playerPos.x >= rect.xMin && m_playerPos.x <= rect.xMax;
			bool currentIn = playerPos.x >= rect.xMin && playerPos.x <= rect.xMax;
			
			if( !lastIn && currentIn )
			{
				Vector2 point = rect.center;
				
				Vector3 pos;
				Quaternion rot;
				// Panning needs at least five slots, because it aims at index 4.
				if( NumSlots > 4 ) {
					GetSlot(4, out pos, out rot);
					Globals.Instance.CameraController.LockCamera = false;
					Globals.Instance.CameraController.EasingCamera(pos, 0.75f, EZAnimation.EASING_TYPE.Linear);
				}
			}
			else if( lastIn && !currentIn )
			{
				// Leaving the sensitive zone locks the camera back onto the player.
				Globals.Instance.CameraController.LockCamera = true;
				Globals.Instance.CameraController.EasingCamera( player.transform, 1.0f, EZAnimation.EASING_TYPE.Linear );
			}
		}
		
		// Updated every frame, even when disabled, so edge detection never compares against an old
		// position.
		m_playerPos = playerPos;
	}
	
	public int NumSlots {
		get {
			return m_slots.Length;
		}
	}
	
	/// <summary>
	/// Slot offsets are added to the trigger's x and z, and y comes from m_posOnGround, which
	/// OnDrawGizmos fills in. A trigger at (10, 0, 5) with slot (2, -1) and ground y 0.5 gives (12,
	/// 0.5, 4), with yaw m_rotation.
	/// </summary>
	public void GetSlot( int idx, out Vector3 pos, out Quaternion rot )
	{
		BattleSlot s = m_slots[idx];
		Vector3 offset = transform.position;
		offset.y = m_posOnGround.y;
		pos = offset + new Vector3( s.m_position.x, 0.0f, s.m_position.y );
		rot = Quaternion.Euler( 0.0f, s.m_rotation, 0.0f );
	}
	
	/// <summary>
	/// The rect's y axis maps to world z, and the rect is offset by the trigger's x and z.
	/// </summary>
	public Rect TriggerRect {
		get {
			Rect result = new Rect( m_rect.xMin + transform.position.x,
									m_rect.yMin + transform.position.z,
									m_rect.width, m_rect.height );
			return result;
		}
	}
	
	public Rect SensitiveRect {
		get {
			Rect result = new Rect( m_rect2.xMin + transform.position.x,
									m_rect2.yMin + transform.position.z,
									m_rect2.width, m_rect2.height );
			return result;
		}
	}
	
	void OnDrawGizmos()
	{
		Vector3 pos = transform.position;
		pos.y = 10000.0f;
		
		RaycastHit info;
		// Casts down from high above onto the Ground layer; on a miss the trigger's own position
		// is used.
		if( Physics.Raycast( pos, Vector3.down, out info, 100000, 1 << LayerMask.NameToLayer( "Ground" ) ) ) {
			pos.y = info.point.y;
		} else {
			pos = transform.position;
		}
		
		m_posOnGround = pos;
		
		// draw the icon and the bounding box
		Gizmos.DrawIcon( transform.position, "BattleTrigger.png" );
		
		Gizmos.color = new Color( 1.0f, 1.0f, 1.0f, 0.5f );
		Vector3 v = pos;
		// Half of xMin plus xMax is the rect's centre; for example a rect from -2 to 4 is centred
		// 1 unit right of pos.
		float tempValue1 = m_rect.xMin + m_rect.xMax;
		float tempValue2 = m_rect.yMin + m_rect.yMax;
		v.x = pos.x + tempValue1 * 0.5f;
		v.z = pos.z + tempValue2 * 0.5f;
		Gizmos.DrawWireCube( v, new Vector3( m_rect.width, 0.001f, m_rect.height ) );
		
		tempValue1 = m_rect2.xMin + m_rect2.xMax;
		tempValue2 = m_rect2.yMin + m_rect2.yMax;
		v.x = pos.x + tempValue1 * 0.5f;
		v.z = pos.z + tempValue2 * 0.5f;
		Gizmos.color = new Color( 1.0f, 0.0f, 0.0f, 0.5f );
		Gizmos.DrawWireCube( v, new Vector3( m_rect2.width, 0.001f, m_rect2.height ) );
		
		foreach( BattleSlot slot in m_slots )
		{
			Vector3 p = pos;
			p.x += slot.m_position.x;
			p.z += slot.m_position.y;
			Gizmos.DrawIcon(p, "BattleSlot.png");
		}
	}
	
	void OnDrawGizmosSelected()
	{
	}
}
