// SCAFFOLD: empty declaration, to be replaced by the real type
public class PlayerDataCollector : UnityEngine.MonoBehaviour
{
}
