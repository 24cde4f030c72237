/*
 * Makes a pet follow its owner outside of battle, moving and turning it every frame from a
 * coroutine. Awake fetches the character controllers and the actor on the same object, then starts
 * the loop. The loop stalls until m_owner is assigned and while a battle is running.
 */
using UnityEngine;
using System.Collections;

public class PetController : MonoBehaviour {
	
	
	private CharacterController m_controller;
	private MyCharacterController m_myController;
	
	
	private Actor m_actor;
	public Actor m_owner;
	// Use this for initialization
	void Awake () {
		
		m_controller = GetComponent<CharacterController>();
		m_myController = GetComponent<MyCharacterController>();
		m_actor = GetComponent<Actor>();
		
		StartCoroutine(StartControl());
	}

	/// <summary>
	/// Runs forever, yielding once per frame. The owner and battle checks are made again on every
	/// pass, so clearing m_owner or entering battle pauses following at once.
	/// </summary>
	IEnumerator StartControl()
	{
		while(true)
		{
			while (m_owner == null)
			{
				yield return 0;
			}
			while (LocalLogic.IsInBattle())
			{ 
				yield return 0;	
			}
			Vector3 ownerPos = m_owner.transform.position;
			Vector3 myPos = m_actor.transform.position;
			// Height is flattened so distance and facing only use the horizontal plane.
			myPos.y = ownerPos.y;
			Vector3 dir = ownerPos - myPos;
			float dis = dir.magnitude;

			
			if (dis>2)
			{
				// Speed scale t is 1 at 3 units or more. Between 2 and 3 it equals dis-2, floored
				// at 0.5: at 2.8 it is 0.8, at 2.3 it becomes 0.5. At 2 or closer the pet stops.
				float t = 1;
				if (dis<3)
				{
					t = 1- (3-dis) ;
				}
				t = Mathf.Max(t,0.5f);
				float len = m_myController.m_runSpeed * t  * Time.deltaTime;
				Vector3 motion = dir.normalized * len;
				
				// The velocity reported to the movement controller is full run speed even while
				// the actual step is scaled down by t.
				m_myController.Velocity = dir.normalized * m_myController.m_runSpeed;
				// A large downward component makes CharacterController.Move push the pet onto the
				// ground below.
				motion.y = -150;
				m_controller.Move(motion);
			
			}
			else
			{
				
				m_myController.Velocity = Vector3.zero;
				
			}
			
			// LookRotation needs a non-zero vector, so turning is skipped when the pet is exactly
			// at the owner's position.
			if (dir.magnitude > 0)
			{
				float currentRot = m_actor.transform.rotation.eulerAngles.y;
				float targetRot = Quaternion.LookRotation(dir).eulerAngles.y;
				
				currentRot = Mathf.MoveTowardsAngle(currentRot, targetRot,
				                                 m_myController.m_rotSpeed * Time.deltaTime);
				m_actor.transform.rotation = Quaternion.Euler(0, currentRot, 0);
			}
			yield return 0;
		}

	}
	
	void Start (){
	
	}
	
	void Update () {
	
	}
}
