// SCAFFOLD: empty declaration, to be replaced by the real type
public class CutsceneEvent : UnityEngine.MonoBehaviour
{
    public virtual System.Collections.IEnumerator Execute(Cutscene cs) { return null; }
}
