/*
 * Holds a tooltip type, its arguments and a disabled flag for one object.
 */
using System;

using UnityEngine;

[AddComponentMenu("M/GUI/TooltipReflector")]
public class TooltipReflector : MonoBehaviour {

    public Tooltip.Type m_type;
    public object[] m_parameters;

    public bool m_disabled = false;

}
