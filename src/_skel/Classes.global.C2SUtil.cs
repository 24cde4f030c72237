// SCAFFOLD: empty declaration, to be replaced by the real type
public class C2SUtil : UnityEngine.MonoBehaviour
{
}
