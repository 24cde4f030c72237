using UnityEngine;

// Destroys its object when m_timer seconds have passed.
public class TimerDestroyObject : MonoBehaviour
{
    public float m_timer;

    void Update()
    {
        m_timer -= Time.deltaTime;
        if (m_timer <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
