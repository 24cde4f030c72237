// Stand-in for iTween (the tweening library): MoveBy and RotateBy, run over frames by a component on the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private bool m_rotate;
    private Vector3 m_amount;
    private float m_time = 1f;
    private float m_delay;
    private string m_easeType = "easeOutExpo";
    private string m_loopType = "none";
    private Vector3 m_startPosition;
    private Quaternion m_startRotation;
    private float m_elapsed;
    private bool m_reverse;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // Moves the target by x/y/z along its own axes.
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, false);
    }

    // Turns the target by x/y/z whole turns about its own axes.
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, true);
    }

    private static void Launch(GameObject target, Hashtable args, bool rotate)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_rotate = rotate;
        // Real iTween reads many more keys, such as speed, space and callbacks like oncomplete.
        // Only x, y, z, time, delay, easeType and loopType are used here, and the rest are
        // ignored.
        tween.m_amount = new Vector3(Value(args, "x", 0f), Value(args, "y", 0f), Value(args, "z", 0f));
        if (rotate)
        {
            tween.m_amount *= 360f;
        }
        tween.m_time = Value(args, "time", 1f);
        tween.m_delay = Value(args, "delay", 0f);
        if (args.Contains("easeType"))
        {
            tween.m_easeType = (string)args["easeType"];
        }
        if (args.Contains("loopType"))
        {
            tween.m_loopType = (string)args["loopType"];
        }
        tween.m_startPosition = target.transform.localPosition;
        tween.m_startRotation = target.transform.localRotation;
    }

    private static float Value(Hashtable args, string name, float defaultValue)
    {
        return args.Contains(name) ? Convert.ToSingle(args[name]) : defaultValue;
    }

    void Update()
    {
        if (m_delay > 0f)
        {
            m_delay -= Time.deltaTime;
            return;
        }
        m_elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(m_elapsed / m_time);
        Apply(Ease(m_reverse ? 1f - t : t));
        if (t < 1f)
        {
            return;
        }
        if (m_loopType == "pingPong")
        {
            m_reverse = !m_reverse;
            m_elapsed = 0f;
        }
        else if (m_loopType == "loop")
        {
            m_elapsed = 0f;
        }
        else
        {
            Destroy(this);
        }
    }

    private void Apply(float f)
    {
        if (m_rotate)
        {
            transform.localRotation = m_startRotation * Quaternion.Euler(m_amount * f);
        }
        else
        {
            transform.localPosition = m_startPosition + m_startRotation * (m_amount * f);
        }
    }

    // The share of the way done at the share t of the time.
    private float Ease(float t)
    {
        switch (m_easeType)
        {
            case "linear":
                return t;
            case "easeInOutExpo":
                if (t == 0f || t == 1f)
                {
                    return t;
                }
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case "easeInOutBack":
                {
                    const float s = 1.70158f * 1.525f;
                    float u = t * 2f;
                    if (u < 1f)
                    {
                        return u * u * ((s + 1f) * u - s) / 2f;
                    }
                    u -= 2f;
                    return (u * u * ((s + 1f) * u + s) + 2f) / 2f;
                }
            default:
                // Any ease name other than the three above falls back to the easeOutExpo curve,
                // whereas real iTween has a separate curve for each name.
                return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}
