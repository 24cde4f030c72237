// SCAFFOLD: empty declaration, to be replaced by the real type
public class EventManager : UnityEngine.MonoBehaviour
{
    public class Publisher { public virtual string Name { get { return null; } } }
    public class Observer { public Observer(object o) { } public virtual string Name { get { return null; } } }
    public class Observe : System.Attribute { }
}
