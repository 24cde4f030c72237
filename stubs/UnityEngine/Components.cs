// Stand-in for the Unity engine (UnityEngine.dll): rendering, physics, animation, audio, input and the Android
// bridge. Nothing is drawn, played or sent to a device: components keep the state the game sets on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's rendering, physics, animation, audio, input and Android types by keeping
    /// whatever state the game sets on them. Physics queries walk every collider under the scene
    /// roots and test a ray against each collider's world bounds as an axis-aligned box.
    /// </summary>
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, whereas Unity's Shader.Find returns null when no
        /// shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// Every sample is white in this stub, whereas Unity reads the texture's pixels with
        /// bilinear filtering.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) { return Color.white; }
    }

    public enum RenderTextureFormat { Default, ARGB32, Depth }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; color = Color.white; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }

        public Shader shader;
        public Color color;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public void SetColor(string propertyName, Color c) { m_props[propertyName] = c; if (propertyName == "_Color") color = c; }
        public void SetFloat(string propertyName, float value) { m_props[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { m_props[propertyName] = texture; if (propertyName == "_MainTex") mainTexture = texture; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_props[propertyName + "_ST"] = offset; if (propertyName == "_MainTex") mainTextureOffset = offset; }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_props[propertyName] = matrix; }
        public string GetTag(string tag, bool searchFallbacks) { return string.Empty; }
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled = true;

        // No art: a renderer has no material until the game gives it one; asked for its own, it makes one.
        public Material sharedMaterial
        {
            get { return m_material; }
            set { m_material = value; }
        }

        public Material material
        {
            get { return m_material ?? (m_material = new Material(Shader.Find("Diffuse"))); }
            set { m_material = value; }
        }

        public Material[] materials
        {
            // Only the single material is returned, whereas Unity gives one entry per material
            // slot of the renderer.
            get { return new Material[] { material }; }
            set { m_material = value.Length > 0 ? value[0] : null; }
        }

        /// <summary>
        /// The box comes from the transform's position and scale, not from a mesh as in Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class ParticleRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 lo = vertices[0], hi = vertices[0];
            foreach (Vector3 v in vertices)
            {
                lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
                hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
        public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>
        /// The base collider, and so MeshCollider, never reports a hit here, whereas Unity tests
        /// the collider's real shape.
        /// </summary>
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Cast(this, ray, out hitInfo, distance);
        }

        // A ray against the axis-aligned box of a collider's bounds in world space (the slab method).
        internal static bool Cast(Collider col, Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Bounds b = col.bounds;
            float tmin = 0f, tmax = distance;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            hitInfo.point = ray.GetPoint(tmin);
            hitInfo.distance = tmin;
            hitInfo.collider = col;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center;

        // The capsule, for rays, as the box around it.
        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), new Vector3(radius * 2f, height, radius * 2f)); }
        }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return BoxCollider.Cast(this, ray, out hitInfo, distance);
        }

        // A move down stops where the bottom of the capsule meets the first solid collider below it (characters do not
        // stand on each other).
        public CollisionFlags Move(Vector3 motion)
        {
            // Only downward motion is checked against colliders, whereas Unity's
            // CharacterController also stops at walls and ceilings and reports Sides or Above.
            Vector3 to = transform.position + motion;
            float bottom = center.y - height * 0.5f;
            Ray down = new Ray(new Vector3(to.x, transform.position.y + bottom, to.z), Vector3.down);
            RaycastHit h;
            float ground = float.NegativeInfinity;
            if (motion.y < 0f)
                foreach (GameObject root in SceneGraph.Roots())
                    foreach (Component c in root.GetComponentsInChildren(typeof(Collider), false))
                        if (!(c is CharacterController) && ((Collider)c).enabled && !((Collider)c).isTrigger && ((Collider)c).Raycast(down, out h, -motion.y) && h.point.y > ground) ground = h.point.y;
            if (float.IsNegativeInfinity(ground))
            {
                transform.position = to;
                return CollisionFlags.None;
            }
            transform.position = new Vector3(to.x, ground - bottom, to.z);
            return CollisionFlags.Below;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        // Unity's own layers; the project's are named in Scenes/*.txt.
        internal static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public int value;

        public static int NameToLayer(string layerName)
        {
            SceneGraph.ReadScenes();
            int i = Array.IndexOf(Names, layerName);
            return i >= 0 ? i : -1;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }

    // Rays against the box colliders in the scene.
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(ray, out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            // Every layer is searched here, whereas Unity's overload without a mask uses its
            // default raycast layers, which leave out Ignore Raycast.
            return Cast(ray, out hitInfo, distance, -1);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            // The radius is ignored, so this casts a thin ray, whereas Unity sweeps a sphere of
            // that radius.
            return Cast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        static bool Cast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject root in SceneGraph.Roots())
                foreach (Component c in root.GetComponentsInChildren(typeof(Collider), false))
                {
                    Collider col = (Collider)c;
                    RaycastHit h;
                    if (!col.enabled || (layerMask & (1 << col.gameObject.layer)) == 0 || !col.Raycast(ray, out h, distance)) continue;
                    if (!found || h.distance < hitInfo.distance) hitInfo = h;
                    found = true;
                }
            return found;
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    // An orthographic or perspective camera whose projection maps world points to the 960x640 screen.
    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float orthographicSize = 5f;
        public bool isOrthoGraphic;
        public float near = 0.3f;
        public float far = 1000f;
        public float fov = 60f;
        public Color backgroundColor;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject root in SceneGraph.Roots())
                    foreach (Component c in root.GetComponentsInChildren(typeof(Camera), false))
                    {
                        if (c.gameObject.tag == "MainCamera") return (Camera)c;
                        // With no camera tagged MainCamera, the first camera found is returned,
                        // whereas Unity's Camera.main gives null then.
                        if (first == null) first = (Camera)c;
                    }
                return first;
            }
        }

        // The cameras of the scene (a blank one, made for a reference to a camera, is none).
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (GameObject root in SceneGraph.Roots())
                    foreach (Component c in root.GetComponentsInChildren(typeof(Camera), false))
                        if (((Camera)c).enabled && !c.m_blank) list.Add((Camera)c);
                return list.ToArray();
            }
        }

        float m_aspect;

        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : (float)Screen.width / Screen.height; }
            set { m_aspect = value; }
        }

        public Matrix4x4 worldToCameraMatrix { get { return transform.worldToLocalMatrix; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                if (isOrthoGraphic)
                {
                    m[0, 0] = 1f / (orthographicSize * aspect);
                    m[1, 1] = 1f / orthographicSize;
                    m[2, 2] = -2f / (far - near);
                    m[2, 3] = -(far + near) / (far - near);
                    m[3, 3] = 1f;
                }
                else
                {
                    float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad / 2f);
                    m[0, 0] = f / aspect;
                    m[1, 1] = f;
                    m[2, 2] = -(far + near) / (far - near);
                    m[2, 3] = -2f * far * near / (far - near);
                    m[3, 2] = -1f;
                }
                return m;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(new Vector3(local.x, local.y, -local.z));
            return new Vector3((ndc.x + 1f) * 0.5f * Screen.width, (ndc.y + 1f) * 0.5f * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            if (isOrthoGraphic)
                return new Ray(transform.TransformPoint(new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0f)), transform.forward);
            float t = (float)Math.Tan(fov * Mathf.Deg2Rad / 2f);
            return new Ray(transform.position, transform.TransformDirection(new Vector3(nx * t * aspect, ny * t, 1f)));
        }

        public void RenderWithShader(Shader shader, string replacementTag) { }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public int layer;
        public bool enabled;
        public float weight;

        public float length { get { return clip == null ? 1f : clip.length; } }

        public float normalizedTime
        {
            get { return time / length; }
            set { time = value * length; }
        }
    }

    // Keeps the clips and which of them play; time advances only as the game sets it.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        public bool playAutomatically = true;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_states.TryGetValue(name, out s))
                    m_states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }

        public bool Play(string name)
        {
            // Every state is stopped, whatever its layer, whereas Unity's default StopSameLayer
            // mode stops only states on the same layer.
            foreach (AnimationState s in m_states.Values) s.enabled = false;
            AnimationState st = this[name];
            st.enabled = true;
            st.time = 0f;
            st.weight = 1f;
            return true;
        }

        /// <summary>
        /// Returns true without playing anything, whereas Unity plays the default clip.
        /// </summary>
        public bool Play() { return true; }

        public bool Play(string name, PlayMode mode) { return Play(name); }

        /// <summary>
        /// Fade lengths are ignored, so the clip switches at once, whereas Unity fades over the
        /// given time.
        /// </summary>
        public void CrossFade(string name) { Play(name); }

        public void CrossFade(string name, float fadeLength) { Play(name); }

        public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name); }

        public void Blend(string name, float targetWeight, float fadeLength)
        {
            AnimationState s = this[name];
            s.weight = targetWeight;
            s.enabled = targetWeight > 0f;
        }

        public void Stop() { foreach (AnimationState s in m_states.Values) s.enabled = false; }

    }

    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        public bool loop;
        public float maxDistance = 500f;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop is called, whereas in Unity it turns false when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }

        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public int particleCount { get { return 0; } }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public int particleCount { get { return 0; } }
    }

    public class Font : Object
    {
        public Material material = new Material(Shader.Find("Font"));
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public float characterSize = 1f;
        public int fontSize;
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }

    public class GUIStyle { }

    public static class GUIUtility
    {
        public static int hotControl;
    }

    // Immediate-mode GUI: nothing is drawn and nothing is clicked.
    public static class GUI
    {
        public static Color color = Color.white;

        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static void Label(string text) { }
        public static bool Button(string text) { return false; }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 304
    }

    public enum IMECompositionMode { Auto, On, Off }

    // Input: no device; the host may set the pointer and the keys that are down.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> MouseButtonsDown = new HashSet<int>();
        public static readonly HashSet<int> MouseButtonsUp = new HashSet<int>();
        public static IMECompositionMode imeCompositionMode;

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButtonDown(int button) { return MouseButtonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return MouseButtonsUp.Contains(button); }
        /// <summary>
        /// Reads the same set as GetMouseButtonDown, whereas Unity's GetMouseButton is true for
        /// every frame the button is held and GetMouseButtonDown only for the frame it goes down.
        /// </summary>
        public static bool GetMouseButton(int button) { return MouseButtonsDown.Contains(button); }
        public static bool GetKey(KeyCode key) { return KeysDown.Contains(key); }
        /// <summary>
        /// Always zero here, whereas Unity reads the named input axis.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return 0f; }
    }

    // The Android bridge: there is no Java VM here, so calls reach nothing and answer nothing.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public struct jvalue { }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return IntPtr.Zero; }
        public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[args.Length]; }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class Namespace { }
}
