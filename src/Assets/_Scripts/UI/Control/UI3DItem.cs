/*
 * Defines per-frame effects for UI items shown in 3D space. Each effector gets Init once to set
 * the starting state of the item's m_obj, then Update every frame to move, fade, rotate, scale or
 * attach it. The from-to effectors share one pattern: a countdown delay, then an elapsed timer
 * fed, together with start, change and duration, into an easing function from EZAnimation.
 * UI3DItemEffector_List runs several effectors in order on one item, so when two write the same
 * property the later one wins for that frame.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Settings for one item; the effectors here read m_attach and m_zOffset.
/// </summary>
public class UI3DItemData {
	public GameObject m_object;
	public GameObject m_prefab;
	public string    m_text;
	public Vector3      m_textOffset;
	public float     m_duration;
	public bool      m_attach;
	public float      m_zOffset;
}

/// <summary>
/// UI specific effector, through attach player UI to socket of actor
/// </summary>
public abstract class UI3DItemEffector {
	public abstract void Init(UI3DItem ui);
	public abstract void Update(UI3DItem ui);
}

/// <summary>
/// UI world point -> screen emulation 
/// </summary>
public class UI3DItemEffector_SSLinear : UI3DItemEffector {
	float m_velocity;
	float m_acceleration;
	float m_maxVelocity;

	Vector2 m_dir;
    /// <summary>
    /// The offset from the spawn point when attached, otherwise the absolute world position.
    /// </summary>
    Vector3 m_pos;
	public UI3DItemEffector_SSLinear(Vector2 dir, float initVelocity, float acceleration, float maxVelocity) {
		m_dir = dir;
		m_velocity = initVelocity;
		m_acceleration = acceleration;
		m_maxVelocity = maxVelocity;
        
	}

	/// <summary>
	/// Example: initial velocity 10, acceleration 20 and max 30 reach 20 after 0.5 s and stay
	/// clamped at 30 from 1 s on. The clamp applies in both directions.
	/// </summary>
	private void CalcVelocity() {
		m_velocity += m_acceleration * Time.deltaTime;
		m_velocity = Mathf.Clamp(m_velocity, -m_maxVelocity, m_maxVelocity);
	}
	/// <summary>
	/// With attach set, the offset starts at zero so the item begins on the spawn point. Otherwise
	/// the item starts where m_obj already is.
	/// </summary>
	public override void Init(UI3DItem ui) {
        if (ui.m_data.m_attach)
            m_pos = Vector3.zero;
        else
		    m_pos = ui.m_obj.transform.position;
	}

	public override void Update(UI3DItem ui) {
		// Velocity is updated before the step, so each frame moves by the new velocity times the
		// frame time along m_dir.
		CalcVelocity();
		Vector3 dir = new Vector3(m_dir.x, m_dir.y);
		m_pos += dir * m_velocity * Time.deltaTime;
        if (ui.m_data.m_attach)
        {
            // A spawn point outside the GUI layer is in world space, so it is converted to GUI
            // coordinates before the offset is added.
            if(ui.m_spawnPoint.layer != MWLayers.GUI)
                ui.m_obj.transform.position = MWGUIManagerMobile.WorldToGUI(ui.m_spawnPoint.transform.position) + m_pos;
            else
                ui.m_obj.transform.position = ui.m_spawnPoint.transform.position + m_pos;

        }
        else
            ui.m_obj.transform.position = m_pos;
	}
}

public class UI3DItemEffector_SSPositionFromTo : UI3DItemEffector {

    EZAnimation.Interpolator m_interpolator;

    Vector2 m_from;
    Vector2 m_to;
    Vector2 m_delta;
    float m_duration;
    /// <summary>
    /// Seconds still to wait; this counts down before the timer starts.
    /// </summary>
    float m_delay;
    Vector2 m_current;
    float m_timer;
    public UI3DItemEffector_SSPositionFromTo(Vector2 from, Vector2 to, float duration, float delay, EZAnimation.EASING_TYPE easing)
    {
        m_from = from;
        m_to = to;
        m_delta = m_to - m_from;
        m_duration = duration;
        m_delay = delay;
        m_timer = 0;
        m_interpolator = EZAnimation.GetInterpolator(easing);
    }

    private void SetPos(UI3DItem ui, Vector2 pos)
    {
        // x and y come from the effect; z is the 3D UI GUI depth plus the item's own offset.
        Vector3 p = new Vector3(pos.x, pos.y, MWGUIManagerMobile.m_guiz_3DUI + ui.m_data.m_zOffset);
        ui.m_obj.transform.position = p;
    }

    public override void Init(UI3DItem ui)
    {
        m_current = m_from;
        SetPos(ui, m_current);
    }
    public override void Update(UI3DItem ui)
    {
        if (m_delay > 0)
        {
            m_delay -= Time.deltaTime;
            return;
        }
        // The timer is clamped to the duration, so the last step lands exactly on the target. The
        // check stays true afterward, re-applying the final position every frame. Example: from
        // (0,0) to (100,50) over 1 s with a delay of 0.2 holds still for 0.2 s, then ends at
        // (100,50).
        if (m_timer <= m_duration)
        {
            m_timer += Time.deltaTime;
            m_timer = Mathf.Min(m_timer, m_duration);
            m_current.x = m_interpolator(m_timer, m_from.x, m_delta.x, m_duration);
            m_current.y = m_interpolator(m_timer, m_from.y, m_delta.y, m_duration);
            SetPos(ui, m_current);
        }
    }
}

public class UI3DItemEffector_ColorFromTo : UI3DItemEffector
{

    EZAnimation.Interpolator m_interpolator;

    Color m_from;
    Color m_to;
    Color m_delta;
    float m_duration;
    float m_delay;
    Color m_current;
    float m_timer;
    public UI3DItemEffector_ColorFromTo(Color from, Color to, float duration, float delay, EZAnimation.EASING_TYPE easing)
    {
        m_from = from;
        m_to = to;
        // The change is kept per channel, including alpha, so fades also work through
        // transparency.
        m_delta.r = m_to.r - m_from.r;
        m_delta.g = m_to.g - m_from.g;
        m_delta.b = m_to.b - m_from.b;
        m_delta.a = m_to.a - m_from.a;
        m_duration = duration;
        m_delay = delay;
        m_timer = 0;
        m_interpolator = EZAnimation.GetInterpolator(easing);
    }

    private void SetColor(UI3DItem ui, Color color)
    {
        // Sets _Color on the material of every renderer in the item and its children, so all parts
        // change together.
        Renderer[] rs = ui.m_obj.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in rs)
        {
            r.material.SetColor("_Color", color);
        }
    }

    public override void Init(UI3DItem ui)
    {
        m_current = m_from;
        SetColor(ui, m_from);
    }
    public override void Update(UI3DItem ui)
    {
        if (m_delay > 0)
        {
            m_delay -= Time.deltaTime;
            return;
        }
        if (m_timer <= m_duration)
        {
            m_timer += Time.deltaTime;
            m_timer = Mathf.Min(m_timer, m_duration);
            m_current.r = m_interpolator(m_timer, m_from.r, m_delta.r, m_duration);
            m_current.g = m_interpolator(m_timer, m_from.g, m_delta.g, m_duration);
            m_current.b = m_interpolator(m_timer, m_from.b, m_delta.b, m_duration);
            m_current.a = m_interpolator(m_timer, m_from.a, m_delta.a, m_duration);
            SetColor(ui, m_current);
        }
    }
}

public class UI3DItemEffector_RotationFromTo : UI3DItemEffector
{

    EZAnimation.Interpolator m_interpolator;

    float m_from;
    float m_to;
    float m_delta;
    float m_duration;
    float m_delay;
    float m_current;
    float m_timer;
    public UI3DItemEffector_RotationFromTo(float from, float to, float duration, float delay, EZAnimation.EASING_TYPE easing)
    {
        m_from = from;
        m_to = to;
        m_delta = m_to - m_from;
        m_duration = duration;
        m_delay = delay;
        m_timer = 0;
        m_interpolator = EZAnimation.GetInterpolator(easing);
    }

    private void SetRotation(UI3DItem ui, float rot)
    {
        // Rotation is about the local z axis only, in degrees.
        ui.m_obj.transform.localRotation = Quaternion.Euler(0, 0, rot);
    }

    public override void Init(UI3DItem ui)
    {
        m_current = m_from;
        SetRotation(ui, m_from);
    }
    public override void Update(UI3DItem ui)
    {
        if (m_delay > 0)
        {
            m_delay -= Time.deltaTime;
            return;
        }
        if (m_timer <= m_duration)
        {
            m_timer += Time.deltaTime;
            m_timer = Mathf.Min(m_timer, m_duration);
            m_current = m_interpolator(m_timer, m_from, m_delta, m_duration);
            SetRotation(ui, m_current);
        }
    }
}

public class UI3DItemEffector_ScaleFromTo : UI3DItemEffector
{

    EZAnimation.Interpolator m_interpolator;

    float m_from;
    float m_to;
    float m_delta;
    float m_duration;
    float m_delay;
    float m_current;
    float m_timer;
    public UI3DItemEffector_ScaleFromTo(float from, float to, float duration, float delay, EZAnimation.EASING_TYPE easing)
    {
        m_from = from;
        m_to = to;
        m_delta = m_to - m_from;
        m_duration = duration;
        m_delay = delay;
        m_timer = 0;
        m_interpolator = EZAnimation.GetInterpolator(easing);
    }

    /// <summary>
    /// Scale is applied uniformly on all three axes.
    /// </summary>
    private void SetScale(UI3DItem ui, float scale)
    {
        ui.m_obj.transform.localScale = new Vector3(scale, scale, scale);
    }

    public override void Init(UI3DItem ui)
    {
        m_current = m_from;
        SetScale(ui, m_from);
    }
    public override void Update(UI3DItem ui)
    {
        if (m_delay > 0)
        {
            m_delay -= Time.deltaTime;
            return;
        }
        if (m_timer < m_duration)
        {
            m_timer += Time.deltaTime;
            m_current = m_interpolator(m_timer, m_from, m_delta, m_duration);
            SetScale(ui, m_current);
        }
    }
}

class UI3DItemEffector_PlayUIAnim : UI3DItemEffector
{
    string m_anim;
    public UI3DItemEffector_PlayUIAnim(string anim)
    {
        m_anim = anim;
    }
    public override void Init(UI3DItem ui)
    {
        // Plays the named animation once at Init on the first PackedSprite found under the item;
        // Update does nothing.
        PackedSprite anim = ui.m_obj.transform.GetComponentInChildren<PackedSprite>();
        anim.PlayAnim(m_anim);
    }
    public override void Update(UI3DItem ui)
    {
    }
}

class UI3DItemEffector_SetIconSprite : UI3DItemEffector
{
    string m_anim;
    public UI3DItemEffector_SetIconSprite(string anim)
    {
        m_anim = anim;
    }
    public override void Init(UI3DItem ui)
    {
        // Sets the icon once at Init on the first MWIconSprite found under the item.
        MWIconSprite anim = ui.m_obj.transform.GetComponentInChildren<MWIconSprite>();
        anim.SetIcon(m_anim);
    }
    public override void Update(UI3DItem ui)
    {
    }
}

/// <summary>
/// sync ui position with socket world pos and ui visible with actor visible
/// </summary>
class UI3DItemEffector_AttachToSocket : UI3DItemEffector {
	string m_socket;
	Actor m_actor;
	/// <summary>
	/// Renderers are cached at Init; each frame their enabled flag follows the actor's Visible.
	/// </summary>
	Renderer[] m_renderers;

	public UI3DItemEffector_AttachToSocket(Actor actor, string sock) {
		m_actor = actor;
		m_socket = sock;
	} 

	public override void Init(UI3DItem ui) {
		m_renderers = ui.m_obj.GetComponentsInChildren<Renderer>();
        // Calls Update right away, so the item is placed and shown or hidden before the first
        // frame.
        Update(ui);
	}

	public override void Update(UI3DItem ui) {
		// A null actor leaves both position and visibility untouched.
		if (m_actor == null) {
			return;
		}

		foreach (Renderer r in m_renderers) {
			r.enabled = m_actor.Visible;
		}

		// A missing socket leaves the position unchanged, though visibility was already synced
		// above.
		GameObject sock = m_actor.GetSocket(m_socket);
		if (sock == null) {
			return;
		}

		Vector3 pos = sock.transform.position;
		pos = MWGUIManagerMobile.WorldToGUI(pos);
        if (pos.z < 0f) //in opposite direction of camera
            pos.z = -10000f; //always invisible
        else
		    pos.z = MWGUIManagerMobile.m_guiz_3DUI + ui.m_data.m_zOffset;
		ui.m_obj.transform.position = pos;
	}
}

/// <summary>
/// execute several effectors
/// </summary>
public class UI3DItemEffector_List : UI3DItemEffector {
	List<UI3DItemEffector> m_lst = new List<UI3DItemEffector>();

	/// <summary>
	/// Starts empty. Effectors added with Add after Init are updated but never initialized.
	/// </summary>
	public UI3DItemEffector_List() { 
	}

	public UI3DItemEffector_List(params UI3DItemEffector[] lst) {
		m_lst.AddRange(lst);
	}

	public void Add(params UI3DItemEffector[] eff) {
		m_lst.AddRange(eff);
	}

	public override void Init(UI3DItem ui) {
		foreach (UI3DItemEffector e in m_lst) {
			e.Init(ui);
		}
	}

	public override void Update(UI3DItem ui) {
		foreach (UI3DItemEffector e in m_lst) {
			e.Update(ui);
		}
	}
}
