using UnityEngine;

// The bounds of the town camera in a scene ("/CameraLimiter"): its distance from the player and the x and z
// range it stays in.
public class CameraLimiter : MonoBehaviour
{
    public float m_distance;
    public float m_left;
    public float m_right;
    public float m_near;
    public float m_far;
}
