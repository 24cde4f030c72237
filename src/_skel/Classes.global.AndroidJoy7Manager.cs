// SCAFFOLD: empty declaration, to be replaced by the real type
public class AndroidJoy7Manager : UnityEngine.MonoBehaviour
{
}
