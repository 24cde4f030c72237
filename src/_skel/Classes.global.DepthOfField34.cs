// SCAFFOLD: empty declaration, to be replaced by the real type
public class DepthOfField34 : UnityEngine.MonoBehaviour
{
}
