// SCAFFOLD: empty declaration, to be replaced by the real type
public class BundleManager : UnityEngine.MonoBehaviour
{
    public enum LoadResultEnum { }
}
