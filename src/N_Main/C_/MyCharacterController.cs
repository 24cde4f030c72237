/*
 * Moves a CharacterController object along waypoints or toward an Actor, advancing one frame per
 * coroutine step. Each MoveTo overload and FollowActor stops the running DoMoveTo by name and
 * starts a new one with a MoveToParams, so starting a move replaces the previous one. DoMoveTo
 * walks the route, then optionally closes in on a target, and reports the result through the
 * OnReachDest callback. Velocity reads back the last per-second move vector, which is zero while
 * stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (CharacterController))]
[AddComponentMenu("M/My Character Controller")]
public class MyCharacterController : MonoBehaviour {
	public delegate void OnReachDest(bool success);
	MyInputController m_input;
	public CharacterController m_controller;

	/// <summary>
	/// The target constructor leaves m_route null, so DoMoveTo skips the route loop and goes
	/// straight to the target phase.
	/// </summary>
	private class MoveToParams {
		public Vector3[] m_route;
		public Actor m_target;
		public float m_distance;
		public OnReachDest m_callback;
		public bool m_followTarget;
		public MoveToParams(Vector3[] route, OnReachDest callback) {
			m_route = route;
			m_callback = callback;
			m_followTarget = false;
		}
		public MoveToParams(Actor target, float distance, bool follow, OnReachDest callback) {
			m_target = target;
			m_distance = distance;
			m_callback = callback;
			m_followTarget = follow;
		}
	}

	Vector3 m_velocity;
	public float m_walkSpeed = 2;
	public float m_runSpeed = 4;
	public float m_rotSpeed = 1000;

	void Awake() {
		m_input = GetComponent(typeof(MyInputController)) as MyInputController;
		m_controller = GetComponent(typeof(CharacterController)) as CharacterController;
	}

	void Start () {
	}

	void Update() {

	}
	public Vector3 Velocity {
		get { return m_velocity; }
		set { m_velocity = value; }
	}

	System.Collections.IEnumerator DoMoveTo(MoveToParams param) {
		yield return 0;
		Vector3[] route = param.m_route;
		int i = 0;

		float currentYaw = transform.rotation.eulerAngles.y;
		float collideTimer = 0; 
		while( route != null ) {
			Vector3 pos = route[i];
			Vector3 moveDir = pos - transform.position;
			moveDir.y = 0;
			float dis = moveDir.magnitude;
			moveDir = moveDir.normalized;
			// A near-zero offset normalizes to a zero vector, which gives no usable facing, so
			// rotation is skipped in that case.
			if ( dis > 0.00001f ) {
				float yaw = Quaternion.LookRotation(moveDir).eulerAngles.y;
				currentYaw = Mathf.MoveTowardsAngle(currentYaw, yaw, m_rotSpeed*Time.deltaTime);
				if (Mathf.Abs(yaw - currentYaw) < 0.1f) {
					transform.rotation = Quaternion.Euler(0, yaw, 0);
				}
				transform.rotation = Quaternion.Euler(0, currentYaw, 0);
			}
			// A waypoint closer than one frame of running is stepped onto exactly. For example,
			// with m_runSpeed 4 and deltaTime 0.02 the threshold is 0.08, so a waypoint 0.05 away
			// is reached this frame.
			if (dis < m_runSpeed*Time.deltaTime) {
				moveDir = moveDir * dis;
				// The large downward component presses the controller onto the ground, and Move
				// stops it at the first collision below.
				moveDir.y -= 150f;
				m_controller.Move(moveDir);
				m_velocity = Vector3.zero;
				if (i == route.Length-1) break; //reach dest
				i++;
			}
			else {
				m_velocity = moveDir;
				m_velocity *= m_runSpeed;
				moveDir = m_velocity * Time.deltaTime;
				moveDir.y -= 150f;
				CollisionFlags coli = m_controller.Move(moveDir);
				// dead lock
				if (((int)coli & (int)CollisionFlags.Sides) == (int)CollisionFlags.Sides) {
					collideTimer += Time.deltaTime;
					if ( collideTimer > 0.5f ) {
						m_velocity = Vector3.zero;
						if (param.m_callback != null) param.m_callback(false);
						yield break;
					}
				}
				else {
					collideTimer = 0;
				}
			}
			yield return 0;
		}


		// The target phase stops within m_distance plus one frame of travel. When following, it
		// never breaks, and keeps tracking until the coroutine is stopped.
		if (param.m_target != null) {
			while (true) {
				Vector3 moveDir = param.m_target.transform.position - transform.position;
				moveDir.y = 0;
				float dis = moveDir.magnitude;
				moveDir = moveDir.normalized;
				if ( dis > 0.00001f ) {
					float yaw = Quaternion.LookRotation(moveDir).eulerAngles.y;
					currentYaw = Mathf.MoveTowardsAngle(currentYaw, yaw, m_rotSpeed*Time.deltaTime);
					if (Mathf.Abs(yaw - currentYaw) < 0.1f) {
						transform.rotation = Quaternion.Euler(0, yaw, 0);
					}
					transform.rotation = Quaternion.Euler(0, currentYaw, 0);
				}
				if (dis < m_runSpeed*Time.deltaTime + param.m_distance) {
					m_velocity = Vector3.zero;
					if (!param.m_followTarget) break;
				}
				else {
					m_velocity = moveDir;
					m_velocity *= m_runSpeed;
					moveDir = m_velocity * Time.deltaTime;
					moveDir.y -= 150f;
					m_controller.Move(moveDir);
				}
				yield return 0;
			}
		}

		// A FollowActor move never reaches this line, and its callback is null anyway.
		if (param.m_callback != null) param.m_callback(true);
	}

	public void StopMove() {
		StopCoroutine("DoMoveTo");
	}

	public void MoveTo(Vector3[] route, OnReachDest callback) {
		StopCoroutine("DoMoveTo");
		StartCoroutine("DoMoveTo", new MoveToParams(route, callback));
	}

	public void MoveTo(Vector3 pos, OnReachDest callback) {
		MoveTo (new Vector3[]{pos}, callback);
	}

	public void MoveTo(Actor target, float distance, OnReachDest callback) {
		StopCoroutine("DoMoveTo");
		StartCoroutine("DoMoveTo", new MoveToParams(target, distance, false, callback));
	}

	public void FollowActor(Actor target, float distance) {
		StopCoroutine("DoMoveTo");
		StartCoroutine("DoMoveTo", new MoveToParams(target, distance, true, null));
	}

	public System.Collections.IEnumerator DoRotateTo(Vector3 dir) {
		float yaw = Quaternion.LookRotation(dir).eulerAngles.y;
		float currentYaw = transform.rotation.eulerAngles.y;
		while(true) {
			// DeltaAngle measures across the wrap, so 359 and 1 degrees count as 2 apart and the
			// loop can end.
			currentYaw = Mathf.MoveTowardsAngle(currentYaw, yaw, m_rotSpeed*Time.smoothDeltaTime);
			if (Mathf.Abs(Mathf.DeltaAngle(currentYaw, yaw)) < 0.1f) {
				transform.rotation = Quaternion.Euler(0, yaw, 0);// last trip
				break;// rotate ok
			}
			transform.rotation = Quaternion.Euler(0, currentYaw, 0);
			yield return 0;
		}
		yield break;
	}

	public void RotateTo(Vector3 dir) {
		// Flattening the direction keeps the turn to yaw only.
		dir.y = 0;
		StopCoroutine("DoRotateTo");
		StartCoroutine("DoRotateTo", dir.normalized);
	}

	/// <summary>
	/// After the teleport, the one-point route is already reached, so MoveTo mainly cancels any
	/// running move and reports success.
	/// </summary>
	public void ForceMoveTo(Vector3 pos) {
		transform.position = pos;
		MoveTo(pos, null);
	}

	/// <summary>
	/// Copies the child model's capsule onto this controller and disables the child's controller.
	/// On the NPC layer, height and center.y are doubled, so height 1 with center.y 0.5 becomes
	/// height 2 with center.y 1.
	/// </summary>
	public void ModelAttach() {
		Animation anim  = GetComponentInChildren<Animation>();
		CharacterController subC = anim.gameObject.GetComponent<CharacterController>();
		m_controller.radius = subC.radius;
		m_controller.height = subC.height;
		m_controller.center = subC.center;

		if (gameObject.layer == MWLayers.NPC) {
			m_controller.height *= 2;
			Vector3 center = subC.center;
			center.y *= 2;
			m_controller.center = center;
		}
		subC.enabled = false;
	}
}
