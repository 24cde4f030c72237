/*
 * On Awake, subscribes to "net:boss_killed"; the first such event runs the sibling Actor's OnDeath
 * and unsubscribes, and OnDestroy unsubscribes if the object goes away first.
 */
using UnityEngine;
using ixtador;

public class BossNPC_10500 : MonoBehaviour {

    private Actor m_actor;
    private ISubscriber m_subBossKilled;

    void Awake() {
        m_actor = GetComponent<Actor>();
        m_subBossKilled = EventManager.Subscribe("net:boss_killed");
        m_subBossKilled.Handler = (objs) => {
            BossInfo info = (BossInfo)objs[0];
            m_actor.OnDeath();
            m_subBossKilled.Unsubscribe();
            return;
        };
    }

    void OnDestroy() {
        if (m_subBossKilled != null) {
            m_subBossKilled.Unsubscribe();
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
