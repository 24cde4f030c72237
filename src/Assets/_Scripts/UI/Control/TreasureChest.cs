/*
 * Forwards a touch to m_onTouched only after at least one second of frame time has accumulated
 * since the component began updating.
 */
using System;
using UnityEngine;

public class TreasureChest : MonoBehaviour {

    public Action m_onTouched;

    private float m_timer = 0f;

    // Use this for initialization
    void Start() {

    }

    void Update() {
        m_timer += Time.deltaTime;
    }

    void InputTouched() {
        if (m_timer < 1) { //保证动画播放完毕才能点击 
            return;
        }
        if (m_onTouched != null) {
            m_onTouched();
        }
    }
}
