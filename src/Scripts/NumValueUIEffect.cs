/*
 * Shows a temporary blinking number change on a label. StartEffect creates a host object with its
 * own component and fills in its fields before Unity calls Start. Start then finds an MWSuperLabel
 * or SpriteText on the target and runs DoRun. DoRun shows the "from" value for half the duration
 * and the "to" value for the other half. Each text alternates between two colour-tag prefixes
 * about every 0.1 s, timed by the Update-driven m_timer. A static map keeps one effect per target,
 * so starting a new one destroys the old one. On destruction, the final value is written with the
 * first tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NumValueUIEffect : MonoBehaviour
{
    GameObject m_targetObj;
    MWSuperLabel m_sl;
    SpriteText m_st;
    int m_from, m_to;

    float m_duration;
    Func<int, string> m_formater;

    float m_timer;

    int m_currentColor;
    string[] m_colorTags = new string[2];

    /// <summary>
    /// Tracks the latest effect per target object, so a new effect replaces a running one.
    /// </summary>
    private static Dictionary<GameObject, NumValueUIEffect> ms_targetMap = new Dictionary<GameObject, NumValueUIEffect>();

    void Awake()
    {
    }

    void Start()
    {
        // The MWSuperLabel is preferred. If the target has neither component, SetText does
        // nothing.
        m_sl = m_targetObj.GetComponent<MWSuperLabel>();
        m_st = m_targetObj.GetComponent<SpriteText>();

        StartCoroutine(DoRun());
    }

    void Update()
    {
        m_timer += Time.deltaTime;
    }
    
    void SetText(string t)
    {
        if (m_sl != null)
        {
            m_sl.Text = t;
        }
        else if (m_st != null)
        {
            m_st.Text = t;
        }
    }

    IEnumerator DoRun()
    {
        m_currentColor = 0;
        float interval = 0.1f;

        // Each phase gets half the time. For example, a duration of 2 shows "from" for 1 s, then
        // "to" for 1 s.
        float duration = m_duration * 0.5f;
        m_timer = 0f;

        if (m_formater == null)
        {
            m_formater = DefaultFormater;
        }

        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            // Text only changes once more than 0.1 s has built up, so the label stays untouched
            // for the first interval.
            if (m_timer > interval)
            {
                // The toggle runs before the text is set, so the first text shown uses colorTag2.
                ToggleColor();
                SetText(m_colorTags[m_currentColor] + m_formater(m_from));
                m_timer = 0f;
            }
            yield return null;
        }

        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            if (m_timer > interval)
            {
                ToggleColor();
                SetText(m_colorTags[m_currentColor] + m_formater(m_to));
                m_timer = 0f;
            }
            yield return null;
        }

        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Whether the effect ends or is replaced, the label is left on the final value with the
        // first colour tag.
        SetText(m_colorTags[0] + m_formater(m_to));
    }

    void ToggleColor()
    {
        m_currentColor++;
        if (m_currentColor >= m_colorTags.Length) 
        {
            m_currentColor = 0;
        }
    }

    #region API
    public static NumValueUIEffect StartEffect(GameObject o, int from, int to, string colorTag1, string colorTag2, float duration)
    {
        return StartEffect(o, from, to, colorTag1, colorTag2, duration, null);
    }

    public static NumValueUIEffect StartEffect(GameObject o, int from, int to, string colorTag1, string colorTag2, float duration, Func<int, string> formater)
    {
        GameObject go = new GameObject("numEff");
        NumValueUIEffect nue = go.AddComponent<NumValueUIEffect>();
        nue.m_targetObj = o;
        nue.m_from = from;
        nue.m_to = to;
        nue.m_duration = duration;

        nue.m_colorTags[0] = colorTag1;
        nue.m_colorTags[1] = colorTag2;

        nue.m_formater = formater;

        NumValueUIEffect nueOld = null;
        // Destroying the old effect runs its OnDestroy, which writes that effect's own final value
        // before the new one takes over.
        if (ms_targetMap.TryGetValue(o, out nueOld) && nueOld != null)
        {
            Destroy(nueOld.gameObject);
        }

        ms_targetMap[o] = nue;
        return nue;
    }
    #endregion
    string DefaultFormater(int i)
    {
        return i.ToString();
    }
}
