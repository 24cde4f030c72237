using System;
using UnityEngine;

// Destroys its object on the first frame on which m_match answers true; m_data is the match's own state.
public class AutoDestroyObject : MonoBehaviour
{
    public Func<AutoDestroyObject, bool> m_match;
    public object m_data;

    void Update()
    {
        if (m_match != null && m_match(this))
        {
            Destroy(gameObject);
        }
    }
}
