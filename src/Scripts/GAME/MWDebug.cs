using UnityEngine;

// The game's log (Globals' "Debug" child holds it).
public class MWDebug : MonoBehaviour
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }
}
