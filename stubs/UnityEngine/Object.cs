// Stand-in for the Unity engine (UnityEngine.dll): the object tree, components, the MonoBehaviour life cycle,
// coroutines and the frame loop that the host drives. Only what the game's code calls; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int ms_nextID = 1;
        internal bool m_destroyed;
        internal int m_instanceID = ms_nextID++;
        string m_name = string.Empty;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }


        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object o) { return o is Object && this == (Object)o; }

        public override int GetHashCode() { return m_instanceID; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject)
                return ((GameObject)original).Clone(null);
            if (original is Component)
            {
                GameObject copy = ((Component)original).gameObject.Clone(null);
                return copy.GetComponent(original.GetType());
            }
            // A TextAsset comes back as the same object rather than a copy, while Unity's
            // Instantiate gives a new copy of any object it is given.
            if (original is TextAsset)
                return original;
            throw new ArgumentException("The thing you want to instantiate is null.");
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Instantiate(original);
            Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
            t.position = position;
            t.rotation = rotation;
            return o;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            // A Transform passed here destroys its whole GameObject, while Unity refuses to
            // destroy a Transform component, logs an error and leaves the object in place.
            if (obj is GameObject) ((GameObject)obj).DestroyTree();
            else if (obj is Transform) ((Transform)obj).gameObject.DestroyTree();
            else if (obj is Component) ((Component)obj).gameObject.RemoveComponent((Component)obj);
            else obj.m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is GameObject ? (GameObject)target : ((Component)target).gameObject;
            go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject root in SceneGraph.Roots())
                foreach (Component c in root.GetComponentsInChildren(type, false))
                    return c;
            return null;
        }
    }

    // The scene: every root object and the level loader.
    public static class SceneGraph
    {
        internal static readonly List<GameObject> ms_roots = new List<GameObject>();

        public static List<GameObject> Roots() { return new List<GameObject>(ms_roots); }

        static bool ms_assembliesLoaded;

        // The game's scripts are in the assemblies beside the program: load them before looking.
        internal static Type FindType(string name)
        {
            if (!ms_assembliesLoaded)
            {
                ms_assembliesLoaded = true;
                foreach (string dll in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try { Assembly.LoadFrom(dll); }
                    catch (BadImageFormatException) { }
                }
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
                if (t != null) return t;
            }
            return null;
        }

        // A prefab that no file holds (missing art): a blank placeholder asset, outside the scene, with the scripts
        // the scenes' facts give an asset of that name.
        public static GameObject Placeholder(string name)
        {
            ReadScenes();
            GameObject go = GameObject.Placeholder(name, null);
            foreach (string[] a in ms_assets)
                if (a[1] == name)
                    for (int i = 2; i < a.Length; i++) go.AddComponent(FindType(a[i]));
            return go;
        }

        // A level: a root named after it holding the MonoBehaviour of that name, if the game has one.
        static Dictionary<string, string> ms_rootClasses;
        static List<string[]> ms_objects, ms_prefabs, ms_values, ms_assets;

        // What only the Unity scenes held (they are not here), from the files Scenes/*.txt beside the program, a line each:
        // "level NAME CLASS": the script on the root object of level NAME, where it is not a class named NAME;
        // "object LEVEL PATH CLASS...": an object of level LEVEL (at root path PATH) holding these scripts;
        // "prefab PATH FIELD CLASS[:NAME]...": the prefab(s) in FIELD of a script on the object whose path ends in PATH
        // hold these scripts (one for a field, one an element for an array); "asset NAME CLASS...": the prefab loaded by
        // the name NAME holds these scripts;
        // "value PATH FIELD VALUE": a number, "x,y[,z]" vector or "x,y,w,h" rect in FIELD (for an array of records or scene
        // objects: how many; "FIELD[i].NAME": a field of its i-th record; "layer": the object's layer; "position": its
        // place; "rotation": its angles; "tag": its tag);
        // "layer N NAME": the project's name of layer N.
        internal static void ReadScenes()
        {
            if (ms_rootClasses != null) return;
            ms_rootClasses = new Dictionary<string, string>();
            ms_objects = new List<string[]>();
            ms_prefabs = new List<string[]>();
            ms_values = new List<string[]>();
            ms_assets = new List<string[]>();
            string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Scenes");
            if (!System.IO.Directory.Exists(dir)) return;
            foreach (string file in System.IO.Directory.GetFiles(dir, "*.txt"))
            foreach (string line in System.IO.File.ReadAllLines(file))
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 3 && parts[0] == "level") ms_rootClasses[parts[1]] = parts[2];
                else if (parts.Length >= 3 && parts[0] == "object") ms_objects.Add(parts);
                else if (parts.Length >= 4 && parts[0] == "prefab") ms_prefabs.Add(parts);
                else if (parts.Length == 4 && parts[0] == "value") ms_values.Add(parts);
                else if (parts.Length >= 3 && parts[0] == "asset") ms_assets.Add(parts);
                else if (parts.Length == 3 && parts[0] == "layer") LayerMask.Names[int.Parse(parts[1])] = parts[2];
            }
        }

        static string RootClass(string level)
        {
            ReadScenes();
            string c;
            return ms_rootClasses.TryGetValue(level, out c) ? c : level;
        }

        static void CreateObjects(string level)
        {
            foreach (string[] o in ms_objects)
            {
                if (o[1] != level) continue;
                Transform parent = null;
                foreach (string part in o[2].Split('/'))
                {
                    Transform t = parent == null ? null : parent.FindExisting(part);
                    if (parent == null)
                        foreach (GameObject r in Roots()) if (r.name == part) t = r.transform;
                    parent = t != null ? t : GameObject.Placeholder(part, parent).transform;
                    if (t == null && parent.parent == null)
                    {
                        parent.gameObject.m_isAsset = false;
                        if (!ms_roots.Contains(parent.gameObject)) ms_roots.Add(parent.gameObject);
                    }
                }
                for (int i = 3; i < o.Length; i++) parent.gameObject.AddComponent(FindType(o[i]));
            }
        }

        static bool At(string path, string end) { return path == end || path.EndsWith("/" + end); }

        // The scripts of the prefab(s) a field holds, by the rules: "CLASS" or "CLASS:NAME" each.
        internal static string[] Prefabs(Component owner, string field)
        {
            ReadScenes();
            string path = owner.transform.Path;
            foreach (string[] p in ms_prefabs)
                if (p[2] == field && At(path, p[1])) return p.Skip(3).ToArray();
            return null;
        }

        internal static void SetValues(Component c)
        {
            ReadScenes();
            string path = c.transform.Path;
            foreach (string[] v in ms_values)
            {
                if (!At(path, v[1])) continue;
                if (v[2] == "layer") c.gameObject.layer = int.Parse(v[3]);
                if (v[2] == "tag")
                {
                    c.gameObject.tag = v[3];
                    continue;
                }
                FieldInfo names = c.GetType().GetField(v[2]);
                if (names != null && names.FieldType == typeof(string[]))
                {
                    names.SetValue(c, v[3].Split(','));
                    continue;
                }
                float[] n = Array.ConvertAll(v[3].Split(','), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
                if (v[2] == "position") c.transform.position = new Vector3(n[0], n[1], n[2]);
                if (v[2] == "rotation") c.transform.rotation = Quaternion.Euler(n[0], n[1], n[2]);
                // "FIELD[i].NAME": field NAME of the i-th record of the array in FIELD
                object o = c;
                string field = v[2];
                int dot = field.IndexOf("].");
                if (dot > 0)
                {
                    FieldInfo arr = c.GetType().GetField(field.Substring(0, field.IndexOf('[')));
                    if (arr == null) continue;
                    o = ((Array)arr.GetValue(c)).GetValue(int.Parse(field.Substring(field.IndexOf('[') + 1, dot - field.IndexOf('[') - 1)));
                    field = field.Substring(dot + 2);
                }
                FieldInfo f = o.GetType().GetField(field);
                if (f == null) continue;
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    System.Collections.IList l = (System.Collections.IList)Activator.CreateInstance(f.FieldType);
                    for (int i = int.Parse(v[3]); i > 0; i--) l.Add(null);
                    f.SetValue(c, l);
                    continue;
                }
                if (f.FieldType.IsArray)
                {
                    Array a = Array.CreateInstance(f.FieldType.GetElementType(), int.Parse(v[3]));
                    Type e = f.FieldType.GetElementType();
                    if (e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e))
                        for (int i = 0; i < a.Length; i++) a.SetValue(Activator.CreateInstance(e), i);
                    f.SetValue(c, a);
                    continue;
                }
                if (f.FieldType == typeof(Vector2)) f.SetValue(o, new Vector2(n[0], n[1]));
                else if (f.FieldType == typeof(Vector3)) f.SetValue(o, new Vector3(n[0], n[1], n[2]));
                else if (f.FieldType == typeof(Rect)) f.SetValue(o, new Rect(n[0], n[1], n[2], n[3]));
                else f.SetValue(o, Convert.ChangeType(n[0], f.FieldType));
            }
        }

        // What a level's objects create while it loads is the level's content too.
        internal static bool ms_loading;
        static int ms_levelCount;

        internal static void LoadLevel(string name, bool additive)
        {
            if (!additive)
                foreach (GameObject go in Roots())
                    if (!go.m_dontDestroyOnLoad) Object.DestroyNow(go);
            bool outer = ms_loading;
            ms_loading = true;
            try
            {
                GameObject root = new GameObject(name);
                Type t = FindType(RootClass(name));
                if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t))
                    root.AddComponent(t);
                CreateObjects(name);
            }
            finally
            {
                ms_loading = outer;
            }
            if (additive) return;
            ms_levelCount++;
            foreach (GameObject go in Roots())
                foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), false))
                {
                    System.Reflection.MethodInfo m = ((MonoBehaviour)c).FindMethod("OnLevelWasLoaded");
                    // The number passed is how many non-additive loads have run so far, counting
                    // from 1, while Unity passes the build index of the level that was loaded.
                    if (m != null && m.GetParameters().Length == 1) m.Invoke(c, new object[] { ms_levelCount });
                }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        internal bool m_sceneContent;   // made by the level loader or while a level loads, or a blank placeholder
        internal bool m_placeholder;    // a blank placeholder: asked for a component, it adds one
        internal bool m_isAsset;        // a prefab that is not in the scene
        Transform m_transform;

        public int layer;
        public bool isStatic;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_isAsset = asset;
            m_sceneContent = SceneGraph.ms_loading;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!asset) SceneGraph.ms_roots.Add(this);
        }

        internal static GameObject Placeholder(string name, Transform parent)
        {
            GameObject go = new GameObject(name, parent == null || parent.gameObject.m_isAsset);
            go.m_sceneContent = go.m_placeholder = true;
            if (parent != null) go.transform.SetParentInternal(parent);
            return go;
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || m_isAsset || !m_activeSelf) return false;
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool before = activeInHierarchy;
            m_activeSelf = value;
            OnHierarchyActiveChanged(before);
        }

        public void SetActiveRecursively(bool state)
        {
            bool before = activeInHierarchy;
            SetSelfRecursively(state);
            OnHierarchyActiveChanged(before);
        }

        void SetSelfRecursively(bool state)
        {
            m_activeSelf = state;
            foreach (Transform c in m_transform.Children()) c.gameObject.SetSelfRecursively(state);
        }

        internal void OnHierarchyActiveChanged(bool before)
        {
            bool now = activeInHierarchy;
            if (before == now) return;
            if (now)
            {
                Activate();
                Placeholders.Tidy(this);
            }
            else Deactivate();
        }

        // Runs Awake/OnEnable on the behaviours under this object that have become active.
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in new List<Component>(m_components))
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed) mb.OnBecameActive();
            }
            foreach (Transform c in m_transform.Children()) c.gameObject.Activate();
        }

        void Deactivate()
        {
            foreach (Component c in new List<Component>(m_components))
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed) mb.OnBecameInactive();
            }
            foreach (Transform c in m_transform.Children())
                if (c.gameObject.m_activeSelf) c.gameObject.Deactivate();
        }

        public static GameObject Find(string name)
        {
            string path = name.StartsWith("/") ? name.Substring(1) : name;
            string first = path.Split('/')[0];
            string rest = path.Length > first.Length ? path.Substring(first.Length + 1) : null;
            foreach (GameObject root in SceneGraph.Roots())
            {
                if (root.m_destroyed || root.name != first || !root.activeInHierarchy) continue;
                if (rest == null) return root;
                Transform t = root.transform.FindExisting(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            if (!name.Contains("/"))
                foreach (GameObject root in SceneGraph.Roots())
                {
                    Transform t = root.transform.FindDeep(name);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            Type t = SceneGraph.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (FindComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            c.name = name;
            m_components.Add(c);
            Placeholders.InitSerialized(c);
            if (m_sceneContent)
            {
                SceneGraph.SetValues(c);
                Placeholders.Fill(c);
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy) mb.OnBecameActive();
            if (activeInHierarchy) Placeholders.Tidy(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) mb.DoDestroy();
            c.m_destroyed = true;
            m_components.Remove(c);
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (c.GetType().Name == type) return c;
            return null;
        }

        Component FindComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component found = FindComponent(type);
            if (found != null) return found;
            // a placeholder already holding a kind that the asked type derives from (a SpriteText asked as an MWSuperLabel)
            // is that kind, not the other
            if (m_placeholder && !m_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                && !m_components.Exists(c => c.GetType().IsAssignableFrom(type)))
            {
                // On a blank placeholder, asking for a component it lacks creates and returns one,
                // while Unity's GetComponent gives null when the object has no such component.
                found = AddComponent(type);
                found.m_blank = true;
            }
            return found;
        }

        public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren(typeof(T)) as T; }

        public Component GetComponentInChildren(Type type)
        {
            foreach (Component c in GetComponentsInChildren(type, false)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) list.Add(c as T);
            return list.ToArray();
        }

        public T[] GetComponents<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components) if (c is T) list.Add(c as T);
            return list.ToArray();
        }

        internal List<Component> GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(type, includeInactive, list);
            return list;
        }

        void Collect(Type type, bool includeInactive, List<Component> list)
        {
            if (m_destroyed || (!includeInactive && !activeInHierarchy && !m_isAsset)) return;
            foreach (Component c in m_components) if (type.IsInstanceOfType(c)) list.Add(c);
            foreach (Transform t in m_transform.Children()) t.gameObject.Collect(type, includeInactive, list);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>
        /// When no component has the method, nothing happens here, while Unity's default
        /// SendMessage logs an error that the message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in new List<Component>(m_components))
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
        }

        // Instantiate: a copy of the object tree and its components.
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name, false);
            copy.m_activeSelf = m_activeSelf;
            copy.layer = layer;
            copy.isStatic = isStatic;
            copy.tag = tag;
            copy.m_sceneContent = m_sceneContent;
            copy.m_placeholder = m_placeholder;
            if (parent != null) copy.transform.SetParentInternal(parent);
            copy.transform.CopyLocal(m_transform);
            Dictionary<Component, Component> map = new Dictionary<Component, Component>();
            CloneInto(copy, map);
            copy.RemapReferences(map);
            if (parent == null)
            {
                foreach (Component c in copy.GetComponentsInChildren(typeof(Component), true))
                {
                    if (!c.m_unfilled) continue;
                    c.m_unfilled = false;
                    Placeholders.Fill(c);
                }
                copy.Activate();
                Placeholders.Tidy(copy);
            }
            return copy;
        }

        void CloneInto(GameObject copy, Dictionary<Component, Component> map)
        {
            map[m_transform] = copy.m_transform;
            foreach (Component c in m_components)
            {
                if (c is Transform) continue;
                Component cc = (Component)c.CloneComponent();
                cc.m_gameObject = copy;
                cc.m_destroyed = false;
                cc.m_instanceID = new Object().m_instanceID;
                cc.m_placed = null;     // the original's placeholders are not the copy's to take away
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform t in m_transform.Children())
            {
                GameObject child = new GameObject(t.gameObject.name, true);
                child.m_isAsset = false;
                child.m_activeSelf = t.gameObject.m_activeSelf;
                child.layer = t.gameObject.layer;
                child.isStatic = t.gameObject.isStatic;
                child.tag = t.gameObject.tag;
                child.m_sceneContent = t.gameObject.m_sceneContent;
                child.m_placeholder = t.gameObject.m_placeholder;
                child.transform.SetParentInternal(copy.m_transform);
                child.transform.CopyLocal(t);
                t.gameObject.CloneInto(child, map);
            }
        }

        // Fields that pointed inside the original tree point inside the copy.
        void RemapReferences(Dictionary<Component, Component> map)
        {
            Dictionary<GameObject, GameObject> goMap = new Dictionary<GameObject, GameObject>();
            foreach (KeyValuePair<Component, Component> kv in map)
                if (kv.Key is Transform) goMap[kv.Key.gameObject] = kv.Value.gameObject;
            foreach (Component cc in map.Values)
            {
                if (cc is Transform) continue;
                if (cc.m_placed != null)
                    cc.m_placed = cc.m_placed.Where(p => goMap.ContainsKey(p.Value)).Select(p => new KeyValuePair<FieldInfo, GameObject>(p.Key, goMap[p.Value])).ToList();
                for (Type t = cc.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(cc);
                        Component comp = v as Component;
                        GameObject go = v as GameObject;
                        Array items = v as Array;
                        if (comp != null && map.ContainsKey(comp)) f.SetValue(cc, map[comp]);
                        else if (go != null && goMap.ContainsKey(go)) f.SetValue(cc, goMap[go]);
                        else if (items != null && !items.GetType().GetElementType().IsValueType)
                        {
                            items = (Array)items.Clone();
                            for (int i = 0; i < items.Length; i++)
                            {
                                object e = items.GetValue(i);
                                if (e is Component && map.ContainsKey((Component)e)) items.SetValue(map[(Component)e], i);
                                else if (e is GameObject && goMap.ContainsKey((GameObject)e)) items.SetValue(goMap[(GameObject)e], i);
                            }
                            f.SetValue(cc, items);
                        }
                        else if (v is IList && f.FieldType.IsGenericType && !f.FieldType.GetGenericArguments()[0].IsValueType)
                        {
                            IList list = (IList)Activator.CreateInstance(f.FieldType);
                            foreach (object e in (IList)v)
                                list.Add(e is Component && map.ContainsKey((Component)e) ? map[(Component)e] : e is GameObject && goMap.ContainsKey((GameObject)e) ? goMap[(GameObject)e] : e);
                            f.SetValue(cc, list);
                        }
                    }
            }
        }

        internal void DestroyTree()
        {
            if (m_destroyed) return;
            foreach (Transform c in m_transform.Children()) c.gameObject.DestroyTree();
            foreach (Component c in new List<Component>(m_components))
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) mb.DoDestroy();
                c.m_destroyed = true;
            }
            m_destroyed = true;
            if (m_transform.parent != null) m_transform.parent.RemoveChild(m_transform);
            SceneGraph.ms_roots.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal List<KeyValuePair<System.Reflection.FieldInfo, GameObject>> m_placed;
        internal bool m_unfilled;   // its fields were left for a copy to fill (placeholders nested too deep)
        internal bool m_blank;      // added by asking a blank placeholder for it

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject == null ? null : m_gameObject.transform; } }
        public Renderer renderer { get { return m_gameObject.renderer; } }
        public Collider collider { get { return m_gameObject.collider; } }
        public Camera camera { get { return m_gameObject.camera; } }
        public Animation animation { get { return m_gameObject.animation; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public override string name
        {
            get { return m_gameObject == null ? base.name : m_gameObject.name; }
            set { if (m_gameObject == null) base.name = value; else m_gameObject.name = value; }
        }

        internal virtual object CloneComponent() { return MemberwiseClone(); }

        public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() where T : class { return m_gameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() where T : class { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponents<T>() where T : class { return m_gameObject.GetComponents<T>(); }
        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) mb.OnEnabledChanged();
            }
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator m_routine;
        internal string m_name;
        internal MonoBehaviour m_owner;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal bool m_done;
        internal int m_yieldFrame = -1;     // the frame of its last "yield return null": it goes on in a later frame
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_onEnableCalled;
        internal List<Coroutine> m_coroutines = new List<Coroutine>();
        internal List<KeyValuePair<string, float>> m_invokes = new List<KeyValuePair<string, float>>();

        internal override object CloneComponent()
        {
            // MemberwiseClone leaves serialised value-type arrays, value-type lists and plain
            // class instances shared between the original and the copy; reference-type arrays and
            // lists get new containers in RemapReferences. Unity instead gives each copy its own
            // deserialised values.
            MonoBehaviour copy = (MonoBehaviour)base.CloneComponent();
            copy.m_awoken = copy.m_started = copy.m_onEnableCalled = false;
            copy.m_coroutines = new List<Coroutine>();
            copy.m_invokes = new List<KeyValuePair<string, float>>();
            // As Unity: a copy has the serialised fields of the original; a game script's other fields start as a new one's.
            MonoBehaviour fresh = null;
            for (Type t = GetType(); t.Assembly != typeof(MonoBehaviour).Assembly && t.Assembly.GetName().Name != "EZGUI"; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && !typeof(Delegate).IsAssignableFrom(ft) && !ft.IsInterface && !(ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>));
                    if (serialized) continue;
                    if (fresh == null) fresh = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
                    f.SetValue(copy, f.GetValue(fresh));
                }
            return copy;
        }

        static readonly Dictionary<string, MethodInfo> ms_methods = new Dictionary<string, MethodInfo>();

        internal MethodInfo FindMethod(string name)
        {
            string key = GetType().FullName + ":" + name;
            MethodInfo m;
            if (!ms_methods.TryGetValue(key, out m))
            {
                for (Type t = GetType(); t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && (mi.GetParameters().Length == 0 || name != "Update"))
                        {
                            m = mi;
                            break;
                        }
                ms_methods[key] = m;
            }
            return m;
        }

        internal void Call(string name)
        {
            MethodInfo m = FindMethod(name);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                object r = m.Invoke(this, null);
                // Any message method that returns an IEnumerator runs as a coroutine here,
                // including Awake and Update, while Unity runs Start that way but not Awake or
                // Update.
                if (r is IEnumerator) StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal void OnBecameActive()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                PlayerLoop.Register(this);
                Call("Awake");
                if (m_destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled && !m_onEnableCalled)
            {
                m_onEnableCalled = true;
                Call("OnEnable");
            }
        }

        internal void OnBecameInactive()
        {
            StopAllCoroutines();
            if (m_onEnableCalled)
            {
                m_onEnableCalled = false;
                Call("OnDisable");
            }
        }

        internal void OnEnabledChanged()
        {
            if (gameObject == null || !gameObject.activeInHierarchy || !m_awoken) return;
            if (enabled && !m_onEnableCalled) { m_onEnableCalled = true; Call("OnEnable"); }
            else if (!enabled && m_onEnableCalled) { m_onEnableCalled = false; Call("OnDisable"); }
        }

        internal void DoDestroy()
        {
            if (m_destroyed) return;
            StopAllCoroutines();
            if (m_awoken)
            {
                if (m_onEnableCalled) { m_onEnableCalled = false; Call("OnDisable"); }
                Call("OnDestroy");
            }
            m_destroyed = true;
        }

        internal bool IsRunning { get { return !m_destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

        /// <summary>
        /// The routine is registered and stepped even when the object is inactive, while Unity
        /// refuses to start a coroutine on an inactive game object and logs an error.
        /// </summary>
        Coroutine Start(IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine();
            co.m_routine = routine;
            co.m_name = name;
            co.m_owner = this;
            co.m_stack.Push(routine);
            m_coroutines.Add(co);
            PlayerLoop.Step(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A method name that does not exist leaves m null here, so the call throws a
            // NullReferenceException, while Unity logs that the coroutine could not be started.
            MethodInfo m = FindMethod(methodName);
            return Start((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value }), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in m_coroutines.ToArray())
                if (co.m_name == methodName) { co.m_done = true; m_coroutines.Remove(co); }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_coroutines.ToArray())
                if (co.m_routine == routine) { co.m_done = true; m_coroutines.Remove(co); }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_coroutines) co.m_done = true;
            m_coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            m_invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }

    }

    // One frame loop: Start before the first Update, Update, coroutines, LateUpdate, then the destroys that are due.
    public static class PlayerLoop
    {
        static readonly List<MonoBehaviour> ms_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> ms_destroys = new List<KeyValuePair<Object, float>>();

        static readonly List<AsyncOperation> ms_operations = new List<AsyncOperation>();

        internal static void Register(MonoBehaviour mb) { ms_behaviours.Add(mb); }

        // Loading takes a few frames: the work is done at the end of the third frame from now.
        internal static AsyncOperation AfterLoading(Action work)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_work = work;
            op.m_frame = FrameCount + 3;
            ms_operations.Add(op);
            return op;
        }

        internal static void ScheduleDestroy(Object obj, float at) { ms_destroys.Add(new KeyValuePair<Object, float>(obj, at)); }

        public static int FrameCount { get; private set; }

        public static void RunFrame() { RunFrame(1f / 30f); }

        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            FrameCount++;
            ms_behaviours.RemoveAll(mb => mb.m_destroyed);
            MonoBehaviour[] list = ms_behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
                if (mb.IsRunning && !mb.m_started)
                {
                    mb.m_started = true;
                    mb.Call("Start");
                }
            foreach (MonoBehaviour mb in list)
                if (mb.IsRunning && mb.m_started) mb.Call("Update");
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_destroyed) continue;
                foreach (Coroutine co in mb.m_coroutines.ToArray())
                    if (!mb.m_destroyed && mb.gameObject != null && mb.gameObject.activeInHierarchy) Step(co);
                RunInvokes(mb);
            }
            foreach (MonoBehaviour mb in list)
                if (mb.IsRunning && mb.m_started) mb.Call("LateUpdate");
            foreach (AsyncOperation op in ms_operations.ToArray())
            {
                if (op.m_frame > FrameCount) continue;
                ms_operations.Remove(op);
                Action work = op.m_work;
                op.m_work = null;
                work();
            }
            foreach (KeyValuePair<Object, float> kv in ms_destroys.ToArray())
                if (kv.Value <= Time.time)
                {
                    ms_destroys.Remove(kv);
                    Object.DestroyNow(kv.Key);
                }
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (KeyValuePair<string, float> kv in mb.m_invokes.ToArray())
                if (kv.Value <= Time.time && mb.IsRunning)
                {
                    mb.m_invokes.Remove(kv);
                    mb.Call(kv.Key);
                }
        }

        static bool Waiting(object wait)
        {
            if (wait == null) return false;
            if (wait is WaitForSeconds) return Time.time < ((WaitForSeconds)wait).m_seconds;
            if (wait is Coroutine) return !((Coroutine)wait).m_done;
            if (wait is WWW) return !((WWW)wait).isDone;
            if (wait is AsyncOperation) return !((AsyncOperation)wait).isDone;
            return false;
        }

        // Runs a coroutine until its next yield that has to wait.
        internal static void Step(Coroutine co)
        {
            if (co.m_done || Waiting(co.m_wait) || co.m_yieldFrame == FrameCount) return;
            co.m_wait = null;
            while (co.m_stack.Count > 0)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.m_stack.Clear();
                    break;
                }
                if (co.m_done) return;
                if (!more)
                {
                    co.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.m_stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds) y = new WaitForSeconds(Time.time + ((WaitForSeconds)y).m_seconds);
                if (y == null) co.m_yieldFrame = FrameCount;
                co.m_wait = y;
                return;
            }
            co.m_done = true;
            if (co.m_owner != null) co.m_owner.m_coroutines.Remove(co);
        }
    }
}
