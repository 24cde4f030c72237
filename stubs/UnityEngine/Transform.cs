// Stand-in for the Unity engine (UnityEngine.dll): Transform, the object hierarchy with positions, and the
// blank placeholders that stand for scene content no code created.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal List<Transform> Children() { return new List<Transform>(m_children); }

        internal void RemoveChild(Transform t) { m_children.Remove(t); }

        internal void CopyLocal(Transform t)
        {
            localPosition = t.localPosition;
            localRotation = t.localRotation;
            localScale = t.localScale;
        }

        internal void SetParentInternal(Transform p)
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            else SceneGraph.ms_roots.Remove(gameObject);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            else if (!gameObject.m_isAsset) SceneGraph.ms_roots.Add(gameObject);
        }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (value == m_parent) return;
                bool before = gameObject.activeInHierarchy;
                Vector3 pos = position;
                Quaternion rot = rotation;
                SetParentInternal(value);
                if (value != null && value.gameObject.m_isAsset != gameObject.m_isAsset) MarkAsset(value.gameObject.m_isAsset);
                // Unity's parent setter also keeps the world scale by changing localScale. Here
                // only position and rotation are restored and localScale stays as it was, so the
                // world scale follows the new parent.
                position = pos;
                rotation = rot;
                gameObject.OnHierarchyActiveChanged(before);
            }
        }

        void MarkAsset(bool asset)
        {
            gameObject.m_isAsset = asset;
            foreach (Transform c in m_children) c.MarkAsset(asset);
        }

        public Transform root { get { return m_parent == null ? this : m_parent.root; } }

        internal string Path { get { return m_parent == null ? name : m_parent.Path + "/" + name; } }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        public int GetChildCount() { return m_children.Count; }

        public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }

        Matrix4x4 LocalMatrix { get { return Matrix4x4.TRS(localPosition, localRotation, localScale); } }

        public Matrix4x4 localToWorldMatrix
        {
            get { return m_parent == null ? LocalMatrix : m_parent.localToWorldMatrix * LocalMatrix; }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.localToWorldMatrix.MultiplyPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint(p); }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        // As Unity: a child of the first name that holds the rest of the path (each child of that name is tried).
        internal Transform FindExisting(string path)
        {
            path = path.TrimStart('/');
            if (path.Length == 0) return this;
            int slash = path.IndexOf('/');
            string part = slash < 0 ? path : path.Substring(0, slash);
            foreach (Transform c in m_children)
            {
                if (c.m_destroyed || c.gameObject.name != part) continue;
                Transform t = slash < 0 ? c : c.FindExisting(path.Substring(slash + 1));
                if (t != null) return t;
            }
            return null;
        }

        internal Transform FindDeep(string name)
        {
            if (gameObject.name == name) return this;
            foreach (Transform c in m_children)
            {
                Transform f = c.FindDeep(name);
                if (f != null) return f;
            }
            return null;
        }

        // A path that does not exist under scene content is a blank placeholder: the scene would have held it.
        public Transform Find(string name)
        {
            // Unity returns null for a path that is not found. Below scene content, this stub
            // instead makes each missing part of the path as a blank placeholder child, so the
            // result there is never null. Elsewhere a missing path gives null, as in Unity.
            Transform t = FindExisting(name);
            if (t != null || !gameObject.m_sceneContent) return t;
            t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.FindExisting(part);
                t = next != null ? next : GameObject.Placeholder(part, t).transform;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

    }

    // Scene content that no code created: the public GameObject and Component fields of a component on scene
    // content get blank placeholders, as the scene would have filled them.
    static class Placeholders
    {
        // As Unity's serialisation leaves a new component: serialised arrays and lists empty, strings "", and
        // serialisable classes made.
        internal static void InitSerialized(Component c)
        {
            // Unity gives these defaults to the fields of every script class up the inheritance
            // chain. This walk stops at the first base class from the engine stub's own assembly
            // or from an assembly named EZGUI, so fields declared there stay null.
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t.Assembly.GetName().Name != "EZGUI"; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, string.Empty);
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        static int ms_depth;
        static readonly Dictionary<FieldInfo, bool> ms_setByOwnCode = new Dictionary<FieldInfo, bool>();

        // A field that the component's own code sets (a stfld of it in a method of its class, a coroutine or callback
        // of it included) is left empty by the scene: the code fills it, maybe later than Awake, and a script put
        // there meanwhile would run on its own.
        static bool SetByOwnCode(FieldInfo f)
        {
            bool set;
            if (ms_setByOwnCode.TryGetValue(f, out set)) return set;
            List<Type> types = new List<Type> { f.DeclaringType };
            for (int i = 0; i < types.Count && !set; i++)
            {
                types.AddRange(types[i].GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic));
                foreach (MethodInfo m in types[i].GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    MethodBody body = m.GetMethodBody();
                    byte[] il = body == null ? new byte[0] : body.GetILAsByteArray();
                    for (int at = 0; at + 4 < il.Length && !set; at++)
                        set = il[at] == 0x7D && BitConverter.ToInt32(il, at + 1) == f.MetadataToken && m.Module == f.Module;
                }
            }
            ms_setByOwnCode[f] = set;
            return set;
        }

        // Before Awake every field is filled; after Awake (of the whole object tree that woke) a placeholder whose
        // field the component set itself is taken away again.
        internal static void Tidy(Component c)
        {
            if (c.m_placed == null) return;
            foreach (KeyValuePair<FieldInfo, GameObject> p in c.m_placed)
            {
                object v = p.Key.GetValue(c);
                GameObject now = v is GameObject ? (GameObject)v : v is Component ? ((Component)v).gameObject : null;
                if (now != p.Value) Object.DestroyNow(p.Value);
            }
            c.m_placed = null;
        }

        internal static void Tidy(GameObject go)
        {
            foreach (Component c in go.GetComponentsInChildren(typeof(Component), true)) Tidy(c);
        }

        // A prefab field (by the game's names for them: "...Prefab", "...Proto", "...Lib", a "UI_" page) holds an asset
        // that is not in the scene; any other field points at a child of the component's object.
        static bool IsPrefab(FieldInfo f)
        {
            string n = f.Name.ToLowerInvariant();
            return f.FieldType == typeof(GameObject) || f.FieldType == typeof(GameObject[]) || n.Contains("prefab") || n.Contains("proto") || n.EndsWith("lib") || f.FieldType.Name.StartsWith("UI_");
        }

        static bool IsSceneObject(Type t)
        {
            return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        // A blank placeholder holding a t (a prefab when parent is null).
        static object Make(Type t, string name, Transform parent)
        {
            GameObject go = GameObject.Placeholder(name, parent);
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform)) return go.transform;
            return go.GetComponent(t);
        }

        // A prefab holding the script the scene rule names ("CLASS" or "CLASS:NAME").
        static object MakeHeld(Type t, string rule, string name)
        {
            string[] parts = rule.Split(':');
            Type held = SceneGraph.FindType(parts[0]);
            if (t == typeof(GameObject) && held != null && typeof(Component).IsAssignableFrom(held))
                return ((Component)Make(held, parts.Length > 1 ? parts[1] : name, null)).gameObject;
            return Make(held != null && t.IsAssignableFrom(held) ? held : t, parts.Length > 1 ? parts[1] : name, null);
        }

        // A placeholder's own script gets its prefabs (assets outside the scene) at once; its scene references are
        // filled in each copy made of it.
        internal static void Fill(Component c)
        {
            if (ms_depth > 2)
            {
                c.m_unfilled = true;
                return;
            }
            bool nested = ms_depth > 1;
            if (nested) c.m_unfilled = true;
            ms_depth++;
            try
            {
                for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t.Assembly.GetName().Name != "EZGUI"; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false)) continue;
                        bool prefab = IsPrefab(f);
                        if (nested && !prefab) continue;
                        string[] held = prefab ? SceneGraph.Prefabs(c, f.Name) : null;
                        if (nested && held == null && c.gameObject.m_isAsset) continue;     // left to its copies, whose path may name it
                        if (f.FieldType.IsArray && IsSceneObject(f.FieldType.GetElementType()))
                        {
                            if (held != null)
                            {
                                Array list = Array.CreateInstance(f.FieldType.GetElementType(), held.Length);
                                for (int i = 0; i < held.Length; i++) list.SetValue(MakeHeld(f.FieldType.GetElementType(), held[i], f.Name + i), i);
                                f.SetValue(c, list);
                                continue;
                            }
                            Array items = (Array)f.GetValue(c);
                            if (items == null || Array.IndexOf(items, null) < 0) continue;
                            items = (Array)items.Clone();
                            for (int i = 0; i < items.Length; i++)
                                if (items.GetValue(i) == null) items.SetValue(Make(f.FieldType.GetElementType(), f.Name + i, prefab ? null : c.transform), i);
                            f.SetValue(c, items);
                            continue;
                        }
                        Type ft = f.FieldType;
                        if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSceneObject(ft.GetGenericArguments()[0]))
                        {
                            System.Collections.IList l = (System.Collections.IList)f.GetValue(c);
                            for (int i = 0; l != null && i < l.Count; i++)
                                if (l[i] == null) l[i] = Make(ft.GetGenericArguments()[0], f.Name + i, prefab ? null : c.transform);
                            continue;
                        }
                        if ((!IsSceneObject(ft) && held == null) || f.GetValue(c) != null || (held == null && typeof(MonoBehaviour).IsAssignableFrom(ft) && SetByOwnCode(f))) continue;
                        object made = held != null ? MakeHeld(ft, held[0], f.Name) : Make(ft, f.Name, prefab ? null : c.transform);
                        f.SetValue(c, made);
                        if (prefab) continue;
                        if (c.m_placed == null) c.m_placed = new List<KeyValuePair<FieldInfo, GameObject>>();
                        c.m_placed.Add(new KeyValuePair<FieldInfo, GameObject>(f, made is GameObject ? (GameObject)made : ((Component)made).gameObject));
                    }
            }
            finally
            {
                ms_depth--;
            }
        }
    }
}
