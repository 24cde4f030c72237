/*
 * Drives the main camera each frame from a ground-projected focus point. LateUpdate moves a child
 * focus transform either onto the actor (when locked) or along an eased path started by
 * EasingCamera, drops it onto the ground by raycast, and places the camera back along its own view
 * direction at a distance divided by the pinch-zoom scale that Update maintains. Optional
 * CameraLimiter bounds and a random shake are then applied, and the 3D UI is refreshed after the
 * camera has moved. Start must run before either EasingCamera overload, since both read the focus
 * transform that Start creates.
 */
using UnityEngine;

[AddComponentMenu("M/My Camera Controller")]
public class MyCameraController : MonoBehaviour
{
    private Actor m_actor;
    /// <summary>
    /// Point the camera is placed relative to; Start creates it as a child of this object carrying
    /// an AudioListener.
    /// </summary>
    private Transform m_focus;

    private EZAnimation.Interpolator m_interpolator;
    public EZAnimation.EASING_TYPE m_easingType;
    /// <summary>
    /// Easing endpoints: m_delta is m_target minus m_start and is passed with m_start to the
    /// interpolator, and only its x and z ever reach the focus.
    /// </summary>
    private Vector3 m_start;
    private Vector3 m_target;
    private Vector3 m_delta;
    private float m_timer;
    private float m_duration;
    private bool m_isEasing;

    /// <summary>
    /// When true and not easing, LateUpdate snaps the focus to the actor's position every frame.
    /// </summary>
    private bool m_lockCamera;
    /// <summary>
    /// Transform to ease toward; while set, LateUpdate recomputes m_target and m_delta from its
    /// current position each frame, so a moving target is followed. When idle it is set to the
    /// actor.
    /// </summary>
    private Transform m_targetObj;

    private float m_cameraShakeForce;
    private float m_cameraShakeTimer;
    /// <summary>
    /// Offset added by the last CalcCameraShake, kept so the fixed-camera path can subtract it
    /// before adding a new one.
    /// </summary>
    private Vector3 m_cameraShakeOffset;

    private bool m_multiTouchScale = false;
    private float m_multiTouchScaleStartDis;
    /// <summary>
    /// Scale at the moment the pinch began; m_scale, kept in 1..3, divides the camera distance, so
    /// 3 puts the camera a third as far away.
    /// </summary>
    private float m_statScale;
    public float m_scale;

    public bool LockCamera
    {
        get { return m_lockCamera; }
        set { m_lockCamera = value; }
    }

    public void SetTarget(Actor act)
    {
        m_actor = act;
    }

    /// <summary>
    /// Replaces any running shake; a new offset is drawn each LateUpdate until duration seconds of
    /// frame time have passed.
    /// </summary>
    public void PlayCameraShake(float force, float duration)
    {
        m_cameraShakeTimer = duration;
        m_cameraShakeForce = force;
    }

    /// <summary>
    /// Stops any easing and re-locks onto the actor, then disables the antialiasing and
    /// depth-of-field components on the main camera and destroys its AudioListener if present.
    /// </summary>
    public void ResetCamera()
    {
        m_isEasing = false;
        m_targetObj = null;

        LockCamera = true;

        AntialiasingAsPostEffect AntialiasingScript = Camera.main.GetComponent<AntialiasingAsPostEffect>();
        if (AntialiasingScript != null)
        {
            AntialiasingScript.enabled = false;
        }
        DepthOfField34 d = Camera.main.GetComponent<DepthOfField34>();
        if (d != null)
        {
            d.enabled = false;
        }

        AudioListener al = Camera.main.GetComponent<AudioListener>();
        if (al != null)
        {
            Destroy(al);
        }
    }

    /// <summary>
    /// m_delta is recomputed from the target's live position in LateUpdate before each
    /// interpolation step, so the path bends toward a moving target.
    /// </summary>
    public void EasingCamera(Transform target, float duration, EZAnimation.EASING_TYPE easingType)
    {
        m_timer = 0.0f;
        m_duration = duration;
        m_isEasing = true;
        m_start = m_focus.transform.position;

        m_targetObj = target;       
        m_delta = m_target - m_start;

        m_easingType = easingType;
    }

    /// <summary>
    /// Eases to a fixed point; clearing m_targetObj keeps LateUpdate from overwriting m_target.
    /// </summary>
    public void EasingCamera(Vector3 pos, float duration, EZAnimation.EASING_TYPE easingType)
    {
        m_timer = 0.0f;
        m_duration = duration;
        m_isEasing = true;
        m_start = m_focus.transform.position;

        m_target = pos;
        m_targetObj = null;
        m_delta = m_target - m_start;

        m_easingType = easingType;
    }

    // Use this for initialization
    void Start()
    {
        Camera cam = Camera.main;

        if (m_focus == null)
        {
            GameObject go = new GameObject("focus");
            m_focus = go.transform;
            m_focus.parent = transform;
            go.AddComponent<AudioListener>();
        }

        m_interpolator = EZAnimation.GetInterpolator(m_easingType);
        m_lockCamera = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Re-fetched every frame so a change to the public m_easingType takes effect on the next
        // easing step.
        m_interpolator = EZAnimation.GetInterpolator(m_easingType);

        //清除GUI和要特殊处理的层在编辑器下的表现
        int mask = Camera.main.cullingMask;
        int hideMask = MWLayers.GUI3DViewMask | MWLayers.GUIMask | MWLayers.InvisibleGUIMask | MWLayers.DebugMask | MWLayers.PointerTriggerMask;
        // Removes the GUI, debug and pointer-trigger layers from the main camera's culling mask
        // every frame.
        mask &= ~hideMask;
        Camera.main.cullingMask = mask;

        if (m_multiTouchScale)
        {
            if (Input.touches.Length != 2)
            {
                m_multiTouchScale = false;
			}
			else
			{
				float curDis = (Input.touches[0].position - Input.touches[1].position).magnitude;
				// Adds the relative change in finger distance to the starting scale: start
				// distance 200, now 300, start scale 1.5 gives 1.5 + 0.5 = 2.0.
				m_scale = m_statScale + (curDis / m_multiTouchScaleStartDis - 1.0f);
			}
		}
		else if (Input.touches.Length == 2)
		{
			// A new two-finger touch starts a pinch, recording the distance and scale it is
			// measured against.
			m_multiTouchScale = true;
			m_multiTouchScaleStartDis = (Input.touches[0].position - Input.touches[1].position).magnitude;
			m_statScale = m_scale;
		}
		m_scale = Mathf.Clamp(m_scale, 1.0f, 3.0f);
	}

    void LateUpdate()
    {
        if (Camera.main.GetComponent<CameraSetting>() != null)
        {
            if(Camera.main.GetComponent<CameraSetting>().m_fixedCamera)
            {
                // Fixed camera: the camera is not repositioned here, only last frame's shake is
                // undone and a new one applied.
                Camera.main.transform.position -= m_cameraShakeOffset;
                CalcCameraShake();
                Globals.Instance.GUIManagerMobile.Update3DUI();
                return;
            }
        }

        if (m_actor == null)
        {
            // Without an explicit actor the main player is used; if there is none the camera,
            // shake and UI update are all skipped this frame.
            m_actor = Globals.Instance.PlayerManager.GetMainPlayer();

            if (m_actor == null)
                return;
        }

        if (m_targetObj != null)
        {
            m_target = m_targetObj.position;  
            m_delta = m_target - m_start;  
        }
        else if (!m_isEasing)
        {
             // While not easing, the actor's transform is kept as m_targetObj;
             // EasingCamera(Vector3) clears it again.
             m_targetObj = m_actor.transform;
        }

        Vector3 center = new Vector3();
        if (m_isEasing)
        {
            m_timer += Time.deltaTime;
            // Clamping keeps the interpolator from overshooting and makes the end test below fire;
            // y stays 0 here since it is replaced below.
            m_timer = Mathf.Clamp(m_timer, 0.0f, m_duration);
            
            center.x = m_interpolator(m_timer, m_start.x, m_delta.x, m_duration);
            center.z = m_interpolator(m_timer, m_start.z, m_delta.z, m_duration);
            
            if (m_timer >= m_duration)
            {
                // Easing ends with the focus at the final point; on the next frame a locked camera
                // snaps it back to the actor.
                m_targetObj = null;
                m_isEasing = false;
            }

            m_focus.transform.position = center;
        }
        else
        {
            if (m_lockCamera)
            {
                m_focus.transform.position = m_actor.transform.position;
            }

            center = m_focus.transform.position;
        }

        // Casts down from height 1000 onto the ground layers to take the ground height under the
        // focus; on a miss y stays 1000.
        center.y = 1000;

        RaycastHit hitInfo;
        if (UnityEngine.Physics.Raycast(center, Vector3.down, out hitInfo, 100000, MWLayers.GroundMask))
        {
            center.y = hitInfo.point.y;
        }

        Camera cam = Camera.main;

        cam.fov = 30.0f;
        cam.near = 5.0f;

        Vector3 forward = cam.transform.TransformDirection(Vector3.forward);
        // Moves back along the camera's current forward direction, which this code never rotates:
        // with scale 1 the camera sits 27 units from the ground point, with scale 2 it sits 13.5.
        Vector3 pos = center - forward * 27 / m_scale;


        GameObject limiter = GameObject.Find("/CameraLimiter");
        if (limiter != null)
        {
            CameraLimiter limit = limiter.GetComponent<CameraLimiter>();

            // A limiter found at the root path /CameraLimiter replaces the 27 with its own
            // distance and clamps x to its side bounds.
            pos = center - forward * limit.m_distance / m_scale;

            pos.x = Mathf.Clamp(pos.x, limit.m_left, limit.m_right);
            
            // Depth (z) is bounded only when nearly unzoomed, scale below 1.1.
            if (m_scale < 1.1f)
            {
                pos.z = Mathf.Clamp(pos.z, limit.m_near, limit.m_far);
            }
        }

        cam.transform.position = pos;

        //相机抖动
        CalcCameraShake();

        // Runs after the final position and shake so the 3D UI matches what is drawn.
        Globals.Instance.GUIManagerMobile.Update3DUI();
    }

    void CalcCameraShake()
    {
        // Reset first so the offset reads zero once the shake has run out.
        m_cameraShakeOffset = Vector3.zero;
        if (m_cameraShakeTimer > 0.0f)
        {
            Vector3 cameraPos = Camera.main.transform.position;
            m_cameraShakeOffset = UnityEngine.Random.insideUnitSphere * m_cameraShakeForce;
            cameraPos += m_cameraShakeOffset;
            Camera.main.transform.position = cameraPos;
            
            m_cameraShakeTimer -= Time.deltaTime;
        }
    }

    public Transform Focus
    {
        get
        {
            return m_focus;
        }
    }
}
