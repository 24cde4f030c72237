// SCAFFOLD: empty declaration, to be replaced by the real type
public class AutoDestroyObject : UnityEngine.MonoBehaviour
{
}
