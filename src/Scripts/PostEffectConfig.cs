/*
 * Turns the first group of configured post-processing behaviours on when a "cutscene:begin" event
 * arrives and off on "cutscene:end". Subscriptions are made in Start and removed in OnDestroy.
 * Entries after index 0 in m_configs are not used here.
 */
using UnityEngine;

[System.Serializable]
public class PostEffectCollection
{
    /// <summary>
    /// Any MonoBehaviour can be listed, and null slots are skipped when switching.
    /// </summary>
    public MonoBehaviour[] m_effects;
}

[AddComponentMenu("M/PostEffectConfig")]
public class PostEffectConfig : MonoBehaviour
{
    public PostEffectCollection[] m_configs;
    ISubscriber m_subCutsceneBegin;
    ISubscriber m_subCutsceneEnd;
	// Use this for initialization
	void Start ()
    {
        // Only the handler's enabling step touches the effects; the event arguments are ignored.
        m_subCutsceneBegin = EventManager.Subscribe("cutscene:begin");
        m_subCutsceneBegin.Handler = objs =>
            {
                Debug.Log("turn posteffect on");
                // With no configured groups, there is nothing to switch.
                if (m_configs.Length == 0)
                    return;
                foreach (MonoBehaviour effect in m_configs[0].m_effects)
                {
                    if (effect != null)
                    {
                        effect.enabled = true;
                    }
                }
            };

        m_subCutsceneEnd = EventManager.Subscribe("cutscene:end");
        m_subCutsceneEnd.Handler = objs =>
        {
            Debug.Log("turn posteffect off");
            if (m_configs.Length == 0)
                return;
            foreach (MonoBehaviour effect in m_configs[0].m_effects)
            {
                if (effect != null)
                {
                    effect.enabled = false;
                }
            }
        };
	}

    void OnDestroy()
    {
        if (m_subCutsceneBegin != null)
        {
            // Unsubscribing stops the handlers from running against a destroyed component.
            m_subCutsceneBegin.Unsubscribe();
        }

        if (m_subCutsceneEnd != null)
        {
            m_subCutsceneEnd.Unsubscribe();
        }
    }
	// Update is called once per frame
	void Update ()
    {
	
	}



}
