using UnityEngine;

// A camera's setting: a fixed camera is not moved by the camera controller (cutscenes fix it).
public class CameraSetting : MonoBehaviour
{
    public bool m_fixedCamera;
}
