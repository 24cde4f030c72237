// SCAFFOLD: empty declaration, to be replaced by the real type
public class MWSimpleSprite : UnityEngine.MonoBehaviour
{
    protected virtual void Awake() { }
    protected virtual void Start() { }
}
