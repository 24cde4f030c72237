/*
 * Drives a bot actor by picking a random behavior, running it to completion and picking again,
 * forever. Start caches the Actor, fills m_behaviors and moves the actor to a random point in the
 * spawner's collider bounds. It then starts DoRun, which steps the chosen behavior one yield per
 * frame. Behaviors wait, walk to a spawner slot or to a random point, or rest; each runs for a
 * random time or until the move callback fires.
 */
using UnityEngine;
using System.Collections;
using System;

public class LocalBot : MonoBehaviour
{
    private Actor m_actor;

    private Func<IEnumerator>[] m_behaviors;

	// Use this for initialization
	void Start()
    {
        m_actor = GetComponent<Actor>();

        m_behaviors = new Func<IEnumerator>[]
        {
            Beh_Wait,
            Beh_MoveToSlot,
            Beh_MoveRandom,
            Beh_Rest,
        };

        m_actor.ForceMoveTo(GetRandomPos());
        StartCoroutine(DoRun());
	}

	// Update is called once per frame
	void Update()
    {
	}

    Vector3 GetRandomPos()
    {
        Spawner spawner = Globals.Instance.SceneManager.Spawner;
        Bounds b = spawner.collider.bounds;
        // Random point inside the spawner collider's horizontal bounds; height is fixed at 100.
        float x = UnityEngine.Random.Range(b.min.x, b.max.x);
        float z = UnityEngine.Random.Range(b.min.z, b.max.z);
        return new Vector3(x, 100, z);
    }

    Vector3 GetRandomSlotPos()
    {
        Spawner spawner = Globals.Instance.SceneManager.Spawner;
        int index = UnityEngine.Random.Range((int)0, spawner.m_slots.Length);
        Vector2 pos;
        float rad;
        spawner.GetSlotTransform(index, out pos, out rad);
        // The slot's 2D position maps x to x and y to z.
        return new Vector3(pos.x, 100, pos.y);
    }

    IEnumerator Beh_Wait()
    {
        // Integer Range excludes the max, so this waits 3 to 29 whole seconds, counted down with
        // frame time.
        float timer = UnityEngine.Random.Range(3, 30);
        while (timer>0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// It is not in m_behaviors, so Decide never picks it.
    /// </summary>
    IEnumerator Beh_Logout()
    {
        RobotManager.Instance.Remove(this);
        yield break;
    }

    IEnumerator Beh_MoveToSlot()
    {
        var pos = GetRandomSlotPos();

        //往回走一点
        var dir = pos - m_actor.transform.position;
        dir.y = 0;
        dir.Normalize();
        // Stops 2 units short along the horizontal direction to the slot; for an actor at (0, y,
        // 0) and a slot at (10, 100, 0), the target is (8, 100, 0).
        pos -= dir * 2;

        bool reach = false;
        // The callback's success flag is ignored, so a failed move also ends the behavior.
        m_actor.MoveTo(pos, (suc) =>
        {
            reach = true;
        });
        while (!reach)
        {
            yield return null;
        }
    }

    IEnumerator Beh_MoveRandom()
    {
        var pos = GetRandomPos();

        bool reach = false;
        m_actor.MoveTo(pos, (suc) =>
        {
            reach = true;
        });
        while (!reach)
        {
            yield return null;
        }
    }

    IEnumerator Beh_Rest()
    {
        m_actor.Rest();
        // Rests for 15 to 89 whole seconds, then stops resting.
        float timer = UnityEngine.Random.Range(15, 90);
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        m_actor.StopRest();
    }

    protected virtual IEnumerator Decide()
    {
        // Each behavior is equally likely; subclasses can override this to choose differently.
        return m_behaviors[UnityEngine.Random.Range(0, m_behaviors.Length)]();
    }

    IEnumerator DoRun()
    {
        while (true)
        {
            var ie = Decide();
            // Each yield of the behavior takes one frame; when it ends, the next behavior is
            // chosen in the same frame.
            while (ie.MoveNext()) { yield return null;}
        }
    }

    public Actor Actor { get { return m_actor; } }
}
