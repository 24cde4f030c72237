/*
 * Coroutines that move a value along an EZAnimation easing curve, one step per frame. Each ends by
 * setting the exact end value. The caller must drive them.
 */
using System;
using System.Collections;
using UnityEngine;

// Eased moves of GUI objects and values, as coroutines of one step a frame; and a test of a point in a rect.
public static class GUIHelpers
{
    public static IEnumerator EaseObjFromTo(Transform obj, EZAnimation.EASING_TYPE type, Vector3 from, Vector3 to, float duration)
    {
        EZAnimation.Interpolator ease = EZAnimation.GetInterpolator(type);
        float t = 0f;
        // Time advances after the yield, so the first frame sets the start value. A duration of 0
        // or less skips the loop and jumps straight to the end value.
        while (t < duration)
        {
            // Each axis is eased on its own with change = to - from. For example, going from x 0
            // to 10 over 1 second calls ease(t, 0, 10, 1).
            obj.localPosition = new Vector3(ease(t, from.x, to.x - from.x, duration),
                ease(t, from.y, to.y - from.y, duration), ease(t, from.z, to.z - from.z, duration));
            yield return null;
            t += Time.deltaTime;
        }
        obj.localPosition = to;
    }

    public static IEnumerator EaseFloatFromTo(EZAnimation.EASING_TYPE type, float from, float to, float duration, Action<float> setter)
    {
        EZAnimation.Interpolator ease = EZAnimation.GetInterpolator(type);
        float t = 0f;
        while (t < duration)
        {
            setter(ease(t, from, to - from, duration));
            yield return null;
            t += Time.deltaTime;
        }
        setter(to);
    }

    public static IEnumerator EaseIntFromTo(EZAnimation.EASING_TYPE type, int from, int to, float duration, Action<int> setter)
    {
        EZAnimation.Interpolator ease = EZAnimation.GetInterpolator(type);
        float t = 0f;
        while (t < duration)
        {
            // Each eased value is rounded to the nearest int. For example, going from 0 to 3 can
            // hold the same value for several frames.
            setter(Mathf.RoundToInt(ease(t, from, to - from, duration)));
            yield return null;
            t += Time.deltaTime;
        }
        setter(to);
    }

    // GUI coordinates: y grows upwards, so top >= bottom.
    public static bool IsInRect(Vector3 pos, float left, float top, float right, float bottom)
    {
        // A point exactly on an edge counts as inside.
        return pos.x >= left && pos.x <= right && pos.y <= top && pos.y >= bottom;
    }
}
