/*
 * Tracks timed particle and model effects spawned at sockets of the Actor on the same GameObject.
 * The Play methods instantiate an effect, set its timer and add it to a set. Update counts timers
 * down each frame: a particle effect stops emitting when its timer runs out and is destroyed once
 * its particles are gone, while a model effect is destroyed as soon as its timer passes zero. The
 * Remove methods zero the timer so Update ends the effect, and a level load destroys everything at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectSystem : MonoBehaviour
{
    public class ParticleEffect
    {
        public ParticleData m_data;
        public ParticleEmitter m_emitter;
        public ParticleRenderer m_renderer;
        public GameObject m_particleObject;
        public ParticleSystem m_particleSystem;
        /// <summary>
        /// Seconds of emission left; below zero Update stops emitting, and float.MaxValue makes the
        /// effect emit until removed.
        /// </summary>
        public float m_timer;
    }

    public class ModelEffect
    {
        public ModelData m_data;
        public GameObject m_modelObject;
        /// <summary>
        /// Seconds until the model is destroyed; float.MaxValue keeps it until removed.
        /// </summary>
        public float m_timer;
    }

    /// <summary>
    /// Emission time used when a particle duration is zero or only slightly negative.
    /// </summary>
    const float MaxEffectDuration = 5.0f;

    /// <summary>
    /// Owner of the sockets that effects attach to, read in Awake from the same GameObject; both
    /// Play methods need it.
    /// </summary>
    Actor m_actor;

    HashSet<ParticleEffect> m_particles = new HashSet<ParticleEffect>();
    HashSet<ModelEffect> m_models = new HashSet<ModelEffect>();

    /// <summary>
    /// Scratch lists reused every Update to collect finished effects, because the sets cannot
    /// change while they are enumerated.
    /// </summary>
    List<ParticleEffect> m_removeList = new List<ParticleEffect>();
    List<ModelEffect> m_modelRemoveList = new List<ModelEffect>();

    public int ParticleEffectCount { get { return m_particles.Count; } }

    /// <summary>
    /// On a level load every effect object is destroyed and both sets are emptied without waiting
    /// for timers or particles.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        foreach (ParticleEffect p in m_particles)
        {
            GameObject.Destroy(p.m_particleObject);
        }
        foreach (ModelEffect p in m_models)
        {
            GameObject.Destroy(p.m_modelObject);
        }
        m_particles.Clear();
        m_models.Clear();
    }

    public ModelEffect PlayModelEffect(ModelData md, Vector3 pos, Quaternion rot)
    {
        if (!md.model)
        {
            MWDebug.LogError("No model configured!");
            return null;
        }
        GameObject socket = m_actor.GetSocket(md.socketName);
        if (!socket)
        {
            MWDebug.LogError(string.Format("Socket[{0}] not found!", md.socketName));
            return null;
        }
        ModelEffect me = new ModelEffect();
        me.m_data = md;
        me.m_modelObject = GameObject.Instantiate(md.model) as GameObject;
        // A duration of 0 or less keeps the model until RemoveModelEffect is called.
        me.m_timer = md.duration <= 0 ? float.MaxValue : md.duration;
        // Attached effects follow the socket, with pos and rot as local offsets; detached ones are
        // placed once in world space at the socket position plus pos, rotated by rot times the
        // socket rotation.
        if (me.m_data.attach)
        {
            me.m_modelObject.transform.parent = socket.transform;
            me.m_modelObject.transform.localPosition = pos;
            me.m_modelObject.transform.localRotation = rot;
        }
        else
        {
            me.m_modelObject.transform.position = pos + socket.transform.position;
            me.m_modelObject.transform.rotation = rot * socket.transform.rotation;
        }

        m_models.Add(me);

        return me;
    }

    public ParticleEffect PlayParticleEffect(ParticleData pd, Vector3 pos, Quaternion rot)
    {
        if (pd.particle == null)
        {
            MWDebug.LogError("No particle configured!");
            return null;
        }

        GameObject socket = m_actor.GetSocket(pd.socketName);
        if (!socket)
        {
            MWDebug.LogError(string.Format("Socket[{0}] not found!", pd.socketName));
            return null;
        }
        // A prefab whose root holds a legacy emitter or a ParticleSystem is used directly;
        // otherwise the child named after the actor's size is spawned.
        GameObject prefab = null;
        if ((
                pd.particle.GetComponent("ParticleEmitter") != null
                ||
                pd.particle.GetComponent("ParticleSystem") != null))
        {
            prefab = pd.particle;
        }
        else {
            prefab = pd.particle.transform.Find(m_actor.ActorSize).gameObject;
        }

        ParticleEffect pe = new ParticleEffect();
        pe.m_data = pd;
        pe.m_particleObject = GameObject.Instantiate(prefab) as GameObject;
        pe.m_emitter = pe.m_particleObject.GetComponent<ParticleEmitter>();
        pe.m_renderer = pe.m_particleObject.GetComponent<ParticleRenderer>();
        pe.m_particleSystem = pe.m_particleObject.GetComponent<ParticleSystem>();
        // Duration mapping: -1 gives float.MaxValue (emit until removed), 0 or -0.3 gives the 5
        // second default, and 2 gives 2 seconds.
        if (pd.duration < -0.5)
        {
            pe.m_timer = float.MaxValue;
        }
        else
        {
            pe.m_timer = pd.duration <= 0 ? MaxEffectDuration : pd.duration;
        }

        if (pe.m_data.attach)
        {
            pe.m_particleObject.transform.parent = socket.transform;
            pe.m_particleObject.transform.localPosition = pos;
            pe.m_particleObject.transform.localRotation = rot;
        }
        else
        {
            pe.m_particleObject.transform.position = pos + socket.transform.position;
            pe.m_particleObject.transform.rotation = rot * socket.transform.rotation;
        }

        m_particles.Add(pe);

        return pe;
    }

    public void RemoveParticleEffect(ParticleEffect pe)
    {
        // Unknown effects are ignored. Emission stops at once; the object lives until its
        // particles die out, and Update then destroys it.
        if (m_particles.Contains(pe))
        {
            pe.m_timer = 0;
            if (pe.m_particleSystem != null)
            {
                pe.m_particleSystem.enableEmission = false;
            }
            else if (pe.m_emitter != null)
            {
                pe.m_emitter.emit = false;
            }
        }
    }

    public void RemoveModelEffect(ModelEffect me)
    {
        // With the timer at zero, the next Update's positive deltaTime pushes it below zero and
        // the model is destroyed.
        if (m_models.Contains(me))
        {
            me.m_timer = 0;
        }
    }

    void Awake()
    {
        m_actor = GetComponent<Actor>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        m_removeList.Clear();
        foreach (ParticleEffect pe in m_particles)
        {
            // An object destroyed elsewhere only drops the record.
            if (pe.m_particleObject == null)
            {
                m_removeList.Add(pe);
                continue;
            }
            // Each particle effect has two phases: a countdown while emitting, then a wait for the
            // live particle count to reach zero before it is destroyed. A ParticleSystem takes
            // priority; otherwise the legacy emitter is used.
            if (pe.m_particleSystem != null)
            {
                if (pe.m_particleSystem.enableEmission)
                {
                    pe.m_timer -= Time.deltaTime;
                    if (pe.m_timer < 0)
                    {
                        pe.m_particleSystem.enableEmission = false;
                    }
                }
                else
                {
                    if (pe.m_particleSystem.particleCount == 0)
                    {
                        GameObject.Destroy(pe.m_particleObject);
                        m_removeList.Add(pe);
                    }
                }
            }
            else
            {
                if (pe.m_emitter.emit)
                {
                    pe.m_timer -= Time.deltaTime;
                    if (pe.m_timer < 0)
                    {
                        pe.m_emitter.emit = false;
                    }
                }
                else
                {
                    if (pe.m_emitter.particleCount == 0)
                    {
                        GameObject.Destroy(pe.m_particleObject);
                        m_removeList.Add(pe);
                    }
                }
            }
        }
        foreach (ParticleEffect pe in m_removeList) m_particles.Remove(pe);

        m_modelRemoveList.Clear();
        foreach (ModelEffect me in m_models)
        {
            me.m_timer -= Time.deltaTime;
            if (me.m_timer < 0)
            {
                GameObject.Destroy(me.m_modelObject);
                m_modelRemoveList.Add(me);
            }
        }
        foreach (ModelEffect me in m_modelRemoveList) m_models.Remove(me);
    }
}
