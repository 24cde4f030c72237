using System;
using UnityEngine;

// The emoticon picker of the chat and social pages: reports the emoticon chosen and when it is closed.
public class EmotMenu : MonoBehaviour
{
    public Vector2 m_size;
    public Action<int> m_callback;
    public Action<EmotMenu> m_hideMenuCallback;
}
