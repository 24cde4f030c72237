/*
 * Plays legacy Animation clips for an actor on layered priorities: idle on layer 0, locomotion on
 * 1, rest on 20, death on 100, cutscene on 200 and skill on 300, so a higher-layer clip overrides
 * lower ones until it is faded out. Awake fixes the clip names and disables the component;
 * ModelAttach must then be called once the model's Animation exists, which enables Update to pick
 * walk or run from the character controller's speed and starts a coroutine cycling random idles.
 * One-shot clips run through a single restartable coroutine that waits for the clip to finish and
 * can then fade it out.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("M/My Anim Controller")]
public class MyAnimController : MonoBehaviour
{
    private const int Layer_Skill = 300;

    public string[] m_idleAnim;
    public string[] m_battleIdleAnim;
    public string m_walkAnim;
    public string m_runAnim;
    public string m_deadAnim;

    public float m_runSpeed;

    private Actor m_actor;
    private MyCharacterController m_controller;
    public Animation m_animation;

    void Awake()
    {
        // Clip names are set here, replacing whatever the inspector held; walk and run share the
        // same clip.
        m_idleAnim = new string[2];
        m_idleAnim[0] = "idle1";
        m_idleAnim[1] = "idle2";

        m_battleIdleAnim = new string[1];
        m_battleIdleAnim[0] = "idle1";
        m_walkAnim = "move";
        m_runAnim = "move";
        m_deadAnim = "die";
        m_actor = GetComponent<Actor>();
        m_controller = GetComponent<MyCharacterController>();
        // Disabled until ModelAttach, so Update does not read m_animation before it is found.
        enabled = false;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void ModelAttach()
    {
        enabled = true;
        // Searches this object and its children, so it must run after the model is attached.
        m_animation = GetComponentInChildren<Animation>();
        foreach (string idle in m_idleAnim)
        {
            if (m_animation[idle] != null)
            {
                m_animation[idle].layer = 0;
            }
        }

        foreach (string idle in m_battleIdleAnim)
        {
            if (m_animation[idle] != null)
            {
                m_animation[idle].layer = 0;
            }
        }

        if (m_animation[m_walkAnim] != null)
        {
            m_animation[m_walkAnim].layer = 1;
        }

        if (m_animation[m_runAnim] != null)
        {
            m_animation[m_runAnim].layer = 1;
        }

        // Stopped by name first so only one idle loop runs after repeated attaches.
        StopCoroutine("DoPlayIdle");
        StartCoroutine("DoPlayIdle");
    }

    // Update is called once per frame
    void Update()
    {
        if (m_animation[m_runAnim] == null)
            return;

        // Speed at or above m_runSpeed plays run; anything above 0.001 plays walk; otherwise both
        // are faded to zero weight over 0.1 s so the layer-0 idle shows through.
        float speed = m_controller.Velocity.magnitude;
        if (speed >= m_runSpeed)
        {
            m_animation.CrossFade(m_runAnim, 0.1f);
        }
        else if (speed > 0.001f)
        {
            m_animation.CrossFade(m_walkAnim, 0.1f);
        }
        else
        {
            m_animation.Blend(m_runAnim, 0.0f, 0.1f);
            m_animation.Blend(m_walkAnim, 0.0f, 0.1f);
        }       
    }

    IEnumerator DoPlayIdle()
    {
        m_animation.CrossFade(m_idleAnim[0]);
        AnimationState animState = m_animation[m_idleAnim[0]];
        // A random start within the first half second keeps several characters from idling in
        // step.
        animState.time = UnityEngine.Random.Range(0.0f, 0.5f);

        while (true)
        {
            if (BattleRecord.m_isPlaying)
            {
                int idleIdx = 0;
                // The next clip is chosen only at the end of a cycle; time is wrapped first, e.g.
                // length 2.0 and time 2.1 leave 0.1 on the finishing state.
                if (animState.time >= animState.length)
                {
                    animState.time %= animState.length;

                    // Random.Range with int bounds excludes the upper bound, so with the one
                    // battle idle set in Awake this picks index 0.
                    idleIdx = UnityEngine.Random.Range(0, m_battleIdleAnim.Length);
                    m_animation.CrossFade(m_battleIdleAnim[idleIdx]);
                    animState = m_animation[m_battleIdleAnim[idleIdx]];
                }
            }
            else
            {
                int idleIdx = 0;
                if (animState.time >= animState.length)
                {
					animState.time %= animState.length;

                    idleIdx = UnityEngine.Random.Range(0, m_idleAnim.Length);
                    m_animation.CrossFade(m_idleAnim[idleIdx]);
                    animState = m_animation[m_idleAnim[idleIdx]];
                }
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Bundles the arguments because StartCoroutine by name accepts a single parameter.
    /// </summary>
    struct AnimInfo
    {
        public AnimInfo(string anim, bool loop, int layer, bool autoStop)
        {
            m_anim = anim;
            m_loop = loop;
            m_layer = layer;
            m_autoStop = autoStop;
        }

        public string m_anim;
        public bool m_loop;
        public int m_layer;
        public bool m_autoStop;
    }

    IEnumerator DoPlayAnim(AnimInfo anim)
    {
        m_animation[anim.m_anim].layer = anim.m_layer;
		m_animation[anim.m_anim].time = 0.0f;
        // Rewinding before the crossfade restarts a clip that is already playing.
        m_animation.CrossFade(anim.m_anim, 0.1f);

        if (anim.m_layer == Layer_Skill)
        {
            // Skill clips play at 1.5 times speed; the speed stays on that state for later plays
            // of the same clip.
            m_animation[anim.m_anim].speed = 1.5f;
        }


        if (anim.m_loop)
        {
            // Looping clips keep their layer weight until something else fades them out.
            yield break;
        }

        AnimationState animState = m_animation[anim.m_anim];
        // Waits frame by frame until the clip has played once through.
        while (animState.normalizedTime < 1.0f)
        {
            yield return 0;
        }

        if (anim.m_autoStop)
        {
            // Fading the weight to zero lets lower layers such as idle and locomotion take over
            // again.
            m_animation.Blend(anim.m_anim, 0.0f, 0.1f);
        }
    }

    private void PlayAnim(string name, bool loop, int layer, bool autoStop)
    {
        if (m_animation[name] == null)
        {
            return;
        }

        // Only one one-shot coroutine runs at a time; stopping the previous one also cancels its
        // pending fade-out.
        StopCoroutine("DoPlayAnim");
        StartCoroutine("DoPlayAnim", new AnimInfo(name, loop, layer, autoStop));
    }

    public void PlaySkillAnim(string name, bool loop)
    {
        PlayAnim(name, loop, Layer_Skill, true);
    }

    public void PlayCutsceneAnim(string name, bool autostop)
    {
        PlayAnim(name, false, 200, autostop);
    }

    public void PlayRestAnim()
    {
        // Looping, so the xiuxi clip stays on layer 20 until StopRestAnim fades it out.
        PlayAnim("xiuxi", true, 20, true);
    }

    public void StopRestAnim()
    {
        m_animation.Blend("xiuxi", 0.0f, 0.1f);
    }
	
	IEnumerator DoPlayDeathAnim()
    {
        AnimationState state = m_animation[m_deadAnim];
		// Layer 100 puts death above locomotion and rest but below cutscene and skill clips; it is
		// not faded out afterwards.
		state.layer = 100;
		state.time = 0.0f;
        m_animation.CrossFade(m_deadAnim, 0.1f);
        while (state.normalizedTime < 1.0f)
        {
            yield return 0;
        }
    }

    public void PlayDeathAnim()
    {
        // Started by reference, so the name-based StopCoroutine calls elsewhere do not cancel it.
        StartCoroutine(DoPlayDeathAnim());
    }

    public void Reset()
    {
        // Stops every clip, then restarts the idle loop from the first idle.
        m_animation.Stop();
        StopCoroutine("DoPlayIdle");
        StartCoroutine("DoPlayIdle");
    }
}
