/*
 * Picks a random spawn point within radius of this marker where the actor can stand.
 */
using UnityEngine;

/// <summary>
/// 玩家出生点定义,玩家在某一出生点,某一半径内随机产生
/// </summary>
public class StartPosition : MonoBehaviour {
	public float radius = 3.0f;		// 出生点半径
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "StartPosition");
	}

	/// <summary>
	/// 随机得到开始位置,验证保证该位置是站立处是有碰撞的
	/// </summary>
	public Vector3 GetRandomStartPosition(Actor a)
	{
		Vector3 pos;
		Vector3 hitPos = Vector3.zero;
		int reTryTimes = 0;
		do
		{
			// Samples points from height 100 and keeps trying, up to 100 times, until TestStandAt
			// reports solid ground.
			Vector2 rand = radius * Random.insideUnitCircle;
			pos = new Vector3(transform.position.x + rand.x, 100.0f, transform.position.z + rand.y);
			++reTryTimes;
		} while ( ! a.TestStandAt(pos, out hitPos) && reTryTimes < 100 );
		
		// After 100 failures only an error is logged, and the hitPos from the last try is still
		// used.
		if (reTryTimes >= 100) {
			Debug.LogError("can not find a start position!! check the StartPosition.");
		}
		
		// Lifted by the controller height above the ground hit.
		hitPos.y += a.m_MyChraacterController.m_controller.height;
		return hitPos;
	}
}
