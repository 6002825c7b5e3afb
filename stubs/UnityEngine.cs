// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Rendering), written for this
// project from the game's own calls. No engine, renderer or physics is behind it: objects, components,
// transforms, messages, time, input, PlayerPrefs, Random and Resources behave as the game expects of them;
// rendering, audio, lights, particles, joints and physics only keep the values they are given.
// The Host class at the end is not Unity's: it is how the Player and the tests drive this world.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    // ---------------------------------------------------------------- object model

    public class Object
    {
        string objectName = "";
        internal bool dead;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Gone(Object o) => o is null || o.dead;
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        /// <summary>
        /// Equals compares references only, so a destroyed object here does not Equals null even
        /// though it == null; Unity's Equals follows the same rule as ==, so a destroyed object
        /// equals null there.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object Copy() => (Object)MemberwiseClone();
        internal virtual void Cloned() { }

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Gone(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null) {
                Object o = original.Copy();
                o.Cloned();
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject copy = Host.Clone(source, null);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Host.AwakeTree(copy);
            return original is Component c ? copy.components[source.components.IndexOf(c)] : copy;
        }

        // Unity defers Destroy to the end of the frame; here both destroy at once.
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        /// <summary>
        /// No OnDestroy message is ever sent here, unlike Unity. Only behaviours that are enabled
        /// on an active object get OnDisable, and the destroyed parts are then dropped from the
        /// scene and the behaviour list.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            // A Transform is skipped silently in this stub, whereas Unity logs an error and also
            // keeps it.
            if (Gone(obj) || obj is Transform) return;
            if (obj is GameObject go) Host.Kill(go);
            else if (obj is Component c) {
                if (c is MonoBehaviour mb && mb.enabled) Host.Toggle(mb, false);
                c.gameObject.components.Remove(c);
                Host.Forget(c);
            } else obj.dead = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;
        internal bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            inScene = scene;
            components.Add(new Transform { go = this });
            if (scene) Host.scene.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool isStatic { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !dead && (transform.up is null || transform.up.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            if (!value && was) Host.ToggleTree(this, false);
            active = value;
            if (value && !was && activeInHierarchy) Host.ToggleTree(this, true);
            if (value) Host.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) {
                if (type == typeof(RectTransform)) UseRectTransform();
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            if (c is UI.Graphic || c is Canvas) UseRectTransform();
            components.Add(c);
            if (c is ParticleSystem && GetComponent<Renderer>() is null) components.Add(new ParticleSystemRenderer { go = this });
            if (inScene && c is MonoBehaviour mb) {
                Host.behaviours.Add(mb);
                if (activeInHierarchy) Host.Awake(mb);
            }
            return c;
        }

        void UseRectTransform()
        {
            Transform old = transform;
            if (old is RectTransform) return;
            var rect = new RectTransform { go = this, lp = old.lp, lr = old.lr, ls = old.ls, up = old.up, kids = old.kids };
            if (old.up is object) old.up.kids[old.up.kids.IndexOf(old)] = rect;
            foreach (Transform kid in rect.kids) kid.up = rect;
            components[0] = rect;
            old.dead = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T found) return found;
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
            return null;
        }

        // Inactive objects are searched too: the game asks parts it has just deactivated for their renderer.
        public T GetComponentInChildren<T>()
        {
            // Unity's parameterless GetComponentInChildren skips inactive children. This stub
            // returns the first match on any child, active or not, searching depth first after the
            // object's own components.
            if (GetComponent<T>() is T own) return own;
            foreach (Transform kid in transform.kids)
                if (kid.gameObject.GetComponentInChildren<T>() is T found) return found;
            return default;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Host.scene) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled { get => on; set { if (on == value) return; on = value; if (this is MonoBehaviour mb) Host.Toggle(mb, value); } }
        public bool isActiveAndEnabled => enabled && !dead && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Host.Print(message);
        internal override void Cloned() => awoken = started = false;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    // ---------------------------------------------------------------- transforms

    public class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = new Vector3(1f, 1f, 1f);
        internal Transform up;
        internal List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Transform parent { get => up; set => SetParent(value, true); }

        public Vector3 position {
            get => up is null ? lp : up.ToWorld(lp);
            set => lp = up is null ? value : up.ToLocal(value);
        }

        public Quaternion rotation {
            get => up is null ? lr : up.rotation * lr;
            set => lr = up is null ? Quaternion.Norm(value) : Quaternion.Inverse(up.rotation) * Quaternion.Norm(value);
        }

        internal Vector3 lossyScale => up is null ? ls : Vector3.Scale(up.lossyScale, ls);

        internal Vector3 ToWorld(Vector3 local)
        {
            Vector3 p = lp + lr * Vector3.Scale(ls, local);
            return up is null ? p : up.ToWorld(p);
        }

        internal Vector3 ToLocal(Vector3 world)
        {
            Vector3 p = up is null ? world : up.ToLocal(world);
            return Vector3.Unscale(Quaternion.Inverse(lr) * (p - lp), ls);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t is object; t = t.up) if (ReferenceEquals(t, this)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            up?.kids.Remove(this);
            up = parent;
            parent?.kids.Add(this);
            if (worldPositionStays) {
                rotation = wr;
                position = wp;
                ls = parent is null ? ws : Vector3.Unscale(ws, parent.lossyScale);
            }
            Host.AwakeTree(go);
        }

        public void Rotate(Vector3 eulers) => lr = Quaternion.Norm(lr * Quaternion.Euler(eulers));

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (Vector3.Dot(d, d) > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public void SetSiblingIndex(int index)
        {
            if (up is null) return;
            up.kids.Remove(this);
            up.kids.Insert(Math.Clamp(index, 0, up.kids.Count), this);
        }

        internal override void Cloned()
        {
            up = null;
            kids = new List<Transform>();
        }
    }

    // anchoredPosition is kept as the local position (anchors at the parent's pivot).
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set { lp.x = value.x; lp.y = value.y; } }
        public Vector3 anchoredPosition3D { get => lp; set => lp = value; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }

    // ---------------------------------------------------------------- rendering (values only)

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
    }

    public class Renderer : Component
    {
        Material current;
        bool owned;

        public bool enabled { get; set; } = true;
        public bool motionVectors { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Material sharedMaterial { get => current; set { current = value; owned = false; } }

        // As in Unity, reading material gives this renderer its own copy of the shared one.
        public Material material {
            get {
                if (!owned) {
                    current = current is null ? new Material((Shader)null) : new Material(current);
                    current.name += " (Instance)";
                    owned = true;
                }
                return current;
            }
            set { current = value; owned = false; }
        }

        internal override void Cloned() => owned = false;
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, even one that no shader has, where Unity returns null
        /// for an unknown name. Two calls with one name also give two distinct objects.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal readonly Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        internal Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            values = new Dictionary<string, object>(source.values);
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => values[name + ".offset"] = value;
        public void SetTextureScale(string name, Vector2 value) => values[name + ".scale"] = value;
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Coordinates out of range are always clamped to the nearest edge pixel here, so x = -3
        /// reads column 0, whatever the wrap mode. Unity clamps or repeats them by the texture's
        /// wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels.Length == 0 ? default : pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) { if (pixels.Length > 0) pixels[Index(x, y)] = color; }
        public void Apply() { }
        int Index(int x, int y) => Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1);
        internal override void Cloned() => pixels = (Color[])pixels.Clone();
    }

    public class Font : Object { }

    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; }
    }

    public static class RenderSettings
    {
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
    }

    public static class QualitySettings
    {
        internal static int level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    // ---------------------------------------------------------------- physics (values only; no simulation)

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public void AddForce(Vector3 force) { }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        // As in Unity: the rigidbody on the collider's object or, failing that, on the nearest parent; else null.
        public Rigidbody attachedRigidbody {
            get {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public class MeshCollider : Collider { }

    public class Joint : Component
    {
        public Vector3 anchor { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public Rigidbody connectedBody { get; set; }
    }

    public class HingeJoint : Joint { }

    // Made by the host or a test, from the other body's Collider or Rigidbody.
    public class Collision
    {
        public Collision(Component other)
        {
            rigidbody = other as Rigidbody ?? other.GetComponent<Rigidbody>();
            transform = other.transform;
        }

        public Rigidbody rigidbody { get; }
        public Transform transform { get; }
        // As in Unity: the rigidbody's object, or the collider's own when it has no rigidbody.
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : transform.gameObject;
    }

    // ---------------------------------------------------------------- particles (values only)

    public enum ParticleSystemShapeType { Sphere, Hemisphere, Cone, Box }
    public enum ParticleSystemSimulationSpace { Local, World }

    public class ParticleSystem : Component
    {
        public bool isStopped { get; private set; }
        public bool loop { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        /// <summary>
        /// Each module getter returns a fresh default struct with no link back to this system, so
        /// values set through it are lost and read back as defaults. In Unity the module structs
        /// write through to their particle system.
        /// </summary>
        public EmissionModule emission => default;
        public ShapeModule shape => default;
        public SizeOverLifetimeModule sizeOverLifetime => default;
        public ColorOverLifetimeModule colorOverLifetime => default;
        public VelocityOverLifetimeModule velocityOverLifetime => default;
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => default;
        public void Play() => isStopped = false;
        public void Stop() => isStopped = true;
        public void Clear() { }

        public struct EmissionModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve rate { get; set; }
        }

        public struct ShapeModule
        {
            public bool enabled { get; set; }
            public ParticleSystemShapeType shapeType { get; set; }
            public float angle { get; set; }
            public float radius { get; set; }
        }

        public struct SizeOverLifetimeModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve size { get; set; }
        }

        public struct ColorOverLifetimeModule
        {
            public bool enabled { get; set; }
            public MinMaxGradient color { get; set; }
        }

        public struct VelocityOverLifetimeModule
        {
            public bool enabled { get; set; }
            public ParticleSystemSimulationSpace space { get; set; }
            public MinMaxCurve x { get; set; }
            public MinMaxCurve y { get; set; }
            public MinMaxCurve z { get; set; }
        }

        public struct LimitVelocityOverLifetimeModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve limit { get; set; }
        }

        public struct MinMaxCurve
        {
            internal float multiplier;
            internal AnimationCurve curve;

            public MinMaxCurve(float multiplier, AnimationCurve curve) : this()
            {
                this.multiplier = multiplier;
                this.curve = curve;
            }

            public float constantMax { get; set; }
        }

        public struct MinMaxGradient
        {
            internal Gradient gradient;
            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; }
        }
    }

    public class AnimationCurve
    {
        internal readonly List<Vector2> keys = new List<Vector2>();

        public int AddKey(float time, float value)
        {
            int i = keys.FindIndex(k => k.x >= time);
            if (i >= 0 && keys[i].x == time) return -1;
            if (i < 0) i = keys.Count;
            keys.Insert(i, new Vector2(time, value));
            return i;
        }
    }

    public class Gradient
    {
        internal GradientColorKey[] colorKeys = new GradientColorKey[0];
        internal GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    // ---------------------------------------------------------------- audio (nothing is played)

    public class AudioClip : Object { }
    public class AudioReverbFilter : Behaviour { }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public void PlayOneShot(AudioClip clip) { }
    }

    // ---------------------------------------------------------------- math

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Vector3 Unscale(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        internal Vector3 Normalized()
        {
            float m = (float)Math.Sqrt(Dot(this, this));
            return m > 1e-5f ? this * (1f / m) : new Vector3();
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        internal static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        // Z first, then X, then Y, each about the fixed axes.
        public static Quaternion Euler(float x, float y, float z) => Half(y, 1) * Half(x, 0) * Half(z, 2);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        static Quaternion Half(float degrees, int axis)
        {
            double h = degrees * Mathf.Deg2Rad * 0.5;
            float s = (float)Math.Sin(h), c = (float)Math.Cos(h);
            return axis == 0 ? new Quaternion(s, 0f, 0f, c) : axis == 1 ? new Quaternion(0f, s, 0f, c) : new Quaternion(0f, 0f, s, c);
        }

        public Vector3 eulerAngles {
            get {
                Quaternion q = Norm(this);
                float m00 = 1f - 2f * (q.y * q.y + q.z * q.z), m02 = 2f * (q.x * q.z + q.w * q.y);
                float m10 = 2f * (q.x * q.y + q.w * q.z), m11 = 1f - 2f * (q.x * q.x + q.z * q.z), m12 = 2f * (q.y * q.z - q.w * q.x);
                float m20 = 2f * (q.x * q.z - q.w * q.y), m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
                double sx = Math.Clamp(-m12, -1f, 1f), ex = Math.Asin(sx), ey, ez;
                if (Math.Abs(sx) < 0.999999) { ey = Math.Atan2(m02, m22); ez = Math.Atan2(m10, m11); }
                else { ey = Math.Atan2(-m20, m00); ez = 0; }
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(double radians)
        {
            double d = radians * (180.0 / Math.PI) % 360.0;
            return (float)(d < 0 ? d + 360.0 : d + 0.0);
        }

        // Transforms keep unit rotations: a zero quaternion (the game's new Quaternion(0,0,0,0)) becomes identity.
        internal static Quaternion Norm(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        internal static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.Normalized();
            Vector3 r = Vector3.Cross(upwards, f).Normalized();
            if (Vector3.Dot(r, r) == 0f) r = Vector3.Cross(Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward, f).Normalized();
            Vector3 u = Vector3.Cross(f, r);
            float trace = r.x + u.y + f.z;
            if (trace > 0f) {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4f);
            }
            if (r.x > u.y && r.x > f.z) {
                float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
                return new Quaternion(s / 4f, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z) {
                float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
                return new Quaternion((u.x + r.y) / s, s / 4f, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float t = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4f, (r.y - u.x) / t);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color blue => new Color(0f, 0f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
        public static Color gray => grey;

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan(float f) => (float)Math.Atan(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float DeltaAngle(float current, float target) { float d = ((target - current) % 360f + 360f) % 360f; return d > 180f ? d - 360f : d; }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, or with the seed given to Host.Reset, so every run draws the same
        /// sequence. Unity seeds its generator differently at each start.
        /// </summary>
        internal static System.Random source = new System.Random(0);

        /// <summary>
        /// NextDouble gives a value in [0, 1), never 1, where Unity's Random.value may also return
        /// 1.
        /// </summary>
        public static float value => (float)source.NextDouble();
        public static int Range(int min, int max) => min < max ? source.Next(min, max) : min;
    }

    // ---------------------------------------------------------------- time, input, screen, platform

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Host.Step;
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None = 0,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Vector3 acceleration => Host.Acceleration;
        public static int touchCount => Host.touches.Count;
        public static Touch GetTouch(int index) => Host.touches[index];
        public static bool GetKey(KeyCode key) => Host.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Host.pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Host.released.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720 in this stub, whereas Unity reports the real
        /// window or device screen in pixels.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>
        /// Always Android here, whatever machine runs the code, whereas Unity reports the platform
        /// the player is actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Nothing is opened here: the address is only printed to Host.Output, where Unity passes
        /// it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Host.Print("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message);
    }

    // ---------------------------------------------------------------- PlayerPrefs: a text file, one key a line

    // Each line is "type<TAB>key<TAB>value" (type int, float or string), with \ tab CR LF escaped.
    // A getter of another type than the stored one gives its default, as Unity does on the devices.
    public static class PlayerPrefs
    {
        internal static SortedDictionary<string, object> data = new SortedDictionary<string, object>(StringComparer.Ordinal);
        internal static string file;

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => data[key] = value;
        public static void SetFloat(string key, float value) => data[key] = value;
        public static void SetString(string key, string value) => data[key] = value ?? "";
        public static void DeleteKey(string key) => data.Remove(key);

        /// <summary>
        /// Nothing is written when the prefs file is null, so such prefs live only in memory. Only
        /// an explicit Save or Host.SavePrefs writes the file, whereas Unity also writes its
        /// preferences when the application quits.
        /// </summary>
        public static void Save()
        {
            if (file != null) File.WriteAllText(file, Text());
        }

        internal static string Text()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in data) {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            return text.ToString();
        }

        internal static void Load(string path)
        {
            file = path;
            data = new SortedDictionary<string, object>(StringComparer.Ordinal);
            if (path is null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path)) {
                string[] part = line.Split('\t');
                if (part.Length != 3) continue;
                string key = Unescape(part[1]), value = Unescape(part[2]);
                if (part[0] == "int") data[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (part[0] == "float") data[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else data[key] = value;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

        static string Unescape(string s)
        {
            var text = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++) {
                if (s[i] != '\\' || i + 1 == s.Length) { text.Append(s[i]); continue; }
                char c = s[++i];
                text.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
            }
            return text.ToString();
        }
    }

    // ---------------------------------------------------------------- Resources: placeholder files under Resources/

    // Resources/ is $DRAGRACE_RESOURCES if set, else the first "Resources" folder found walking up from the
    // current directory, then from the program's directory. path + .png/.wav/.mat/.ttf/.prefab is a texture
    // (blank 1x1), a sound, a material, a font, or a prefab (not in the scene): a GameObject with a MeshRenderer
    // and MeshFilter plus one component per non-empty line of the file naming its type.
    public static class Resources
    {
        static readonly (string ext, Type kind)[] kinds = {
            (".png", typeof(Texture2D)), (".wav", typeof(AudioClip)), (".mat", typeof(Material)),
            (".ttf", typeof(Font)), (".prefab", typeof(GameObject)),
        };
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string root;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            bool component = typeof(Component).IsAssignableFrom(systemTypeInstance);
            foreach ((string ext, Type kind) in kinds) {
                if (!systemTypeInstance.IsAssignableFrom(kind) && !(component && kind == typeof(GameObject))) continue;
                Object asset = Asset(path + ext, kind);
                if (asset is null) continue;
                if (!component) return asset;
                if (((GameObject)asset).GetComponent(systemTypeInstance) is Component c) return c;
            }
            return null;
        }

        static Object Asset(string file, Type kind)
        {
            if (cache.TryGetValue(file, out Object cached) && cached) return cached;
            string folder = Root(), full = folder is null ? null : Path.Combine(folder, file);
            if (full is null || !File.Exists(full)) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset = kind == typeof(Texture2D) ? new Texture2D(1, 1) : kind == typeof(AudioClip) ? new AudioClip()
                : kind == typeof(Material) ? new Material((Shader)null) : kind == typeof(Font) ? new Font() : (Object)Prefab(full, name);
            asset.name = name;
            return cache[file] = asset;
        }

        static GameObject Prefab(string full, string name)
        {
            var prefab = new GameObject(name, false);
            prefab.AddComponent<MeshRenderer>();
            prefab.AddComponent<MeshFilter>();
            foreach (string line in File.ReadAllLines(full)) {
                string typeName = line.Trim();
                if (typeName.Length == 0 || typeName.StartsWith("#")) continue;
                Type type = FindType(typeName);
                if (type is null || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type))
                    Host.Print("Resources: no component type '" + typeName + "' (" + full + ")");
                else if (prefab.GetComponent(type) is null) prefab.AddComponent(type);
            }
            return prefab;
        }

        static Type FindType(string name)
        {
            Type own = typeof(Object).Assembly.GetType("UnityEngine." + name) ?? typeof(Object).Assembly.GetType("UnityEngine.UI." + name);
            if (own != null) return own;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (a.GetType(name) is Type t) return t;
            return null;
        }

        static string Root()
        {
            if (root != null) return root;
            string env = Environment.GetEnvironmentVariable("DRAGRACE_RESOURCES");
            if (!string.IsNullOrEmpty(env)) return root = env;
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return root = Path.Combine(d.FullName, "Resources");
            return null;
        }
    }

    // ---------------------------------------------------------------- the host (not Unity's)

    // How the Player and the tests run this world: Reset, feed input, run Frame after Frame, read Output.
    public static class Host
    {
        internal const float Step = 0.02f;
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        internal static List<Touch> touches = new List<Touch>();
        static readonly Dictionary<(Type, string), (MethodInfo method, bool takesArg)> messages = new Dictionary<(Type, string), (MethodInfo, bool)>();
        static readonly object outputLock = new object();
        static double fixedTime;

        public static TextWriter Output { get; set; } = Console.Out;
        public static List<Exception> Exceptions { get; private set; } = new List<Exception>();
        public static Vector3 Acceleration { get; set; }
        public static IReadOnlyList<GameObject> Objects => scene;
        public static int FrameCount { get; private set; }

        // A fresh world: no scene objects, time 0, no input, PlayerPrefs read from prefsFile (null: kept in memory only).
        // The world before it stays as it was, and World can switch back to it.
        public static void Reset(string prefsFile = null, int seed = 0)
        {
            current.Save();
            current = new WorldState();
            scene = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            held = new HashSet<KeyCode>();
            pressed = new HashSet<KeyCode>();
            released = new HashSet<KeyCode>();
            touches = new List<Touch>();
            Exceptions = new List<Exception>();
            Acceleration = default;
            FrameCount = 0;
            fixedTime = 0;
            Time.timeScale = 1f;
            Time.deltaTime = Step;
            Random.source = new System.Random(seed);
            PlayerPrefs.Load(prefsFile);
            Resources.cache.Clear();
            Resources.root = null;
        }

        // One game's world: its scene, input, time, random, PlayerPrefs, exceptions and output. Get it, and set it between
        // frames to switch worlds, so that two games (two devices) can run side by side in one process.
        public sealed class WorldState
        {
            List<GameObject> scene;
            List<MonoBehaviour> behaviours;
            HashSet<KeyCode> held, pressed, released;
            List<Touch> touches;
            double fixedTime;
            int frameCount;
            Vector3 acceleration;
            float timeScale, deltaTime;
            System.Random random;
            SortedDictionary<string, object> prefs;
            string prefsFile;
            List<Exception> exceptions;
            TextWriter output;

            internal void Save()
            {
                (scene, behaviours, held, pressed, released, touches) = (Host.scene, Host.behaviours, Host.held, Host.pressed, Host.released, Host.touches);
                (fixedTime, frameCount, acceleration, timeScale, deltaTime) = (Host.fixedTime, FrameCount, Acceleration, Time.timeScale, Time.deltaTime);
                (random, prefs, prefsFile, exceptions, output) = (Random.source, PlayerPrefs.data, PlayerPrefs.file, Exceptions, Output);
            }

            internal void Enter()
            {
                (Host.scene, Host.behaviours, Host.held, Host.pressed, Host.released, Host.touches) = (scene, behaviours, held, pressed, released, touches);
                (Host.fixedTime, FrameCount, Acceleration, Time.timeScale, Time.deltaTime) = (fixedTime, frameCount, acceleration, timeScale, deltaTime);
                (Random.source, PlayerPrefs.data, PlayerPrefs.file, Exceptions, Output) = (random, prefs, prefsFile, exceptions, output);
            }
        }

        static WorldState current = new WorldState();

        public static WorldState World
        {
            get => current;
            set { current.Save(); value.Enter(); current = value; }
        }

        // One frame of 0.02 s times timeScale: fixed steps, Start where due, Update; then input edges pass.
        public static void Frame()
        {
            double frameTime = Math.Max(0.0, Step * (double)Time.timeScale);
            Time.deltaTime = (float)frameTime;
            StartDue();
            for (fixedTime += frameTime; fixedTime >= Step - 1e-7; fixedTime -= Step) {
                Time.deltaTime = Step;
                Broadcast("FixedUpdate");
                StartDue();
            }
            Time.deltaTime = (float)frameTime;
            Broadcast("Update");
            FrameCount++;
            pressed.Clear();
            released.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++) touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Stationary };
        }

        public static void KeyDown(KeyCode key) { if (held.Add(key)) pressed.Add(key); }
        public static void KeyUp(KeyCode key) { if (held.Remove(key)) released.Add(key); }
        public static void TouchBegin(Vector2 pixels) => touches.Add(new Touch { position = pixels, phase = TouchPhase.Began });

        public static void TouchEnd()
        {
            for (int i = 0; i < touches.Count; i++) touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Ended };
        }

        public static void SavePrefs() => PlayerPrefs.Save();
        public static string PrefsText() => PlayerPrefs.Text();

        // Delivers a collision or trigger message (OnCollisionEnter, OnTriggerEnter, ...) to target's behaviours.
        public static void Collide(GameObject target, string message, object arg = null)
        {
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Send(mb, message, arg);
        }

        internal static void Print(object message)
        {
            lock (outputLock) Output.WriteLine(message);
        }

        static void StartDue()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled) {
                    mb.started = true;
                    Send(mb, "Start", null);
                }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) Send(mb, message, null);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake", null);
            if (mb.isActiveAndEnabled) Send(mb, "OnEnable", null);
        }

        // OnEnable and OnDisable, as Unity sends them: to a woken behaviour on an active object when it turns on or off.
        internal static void Toggle(MonoBehaviour mb, bool on)
        {
            if (mb.awoken && !mb.dead && mb.go.activeInHierarchy) Send(mb, on ? "OnEnable" : "OnDisable", null);
        }

        internal static void ToggleTree(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled) Toggle(mb, on);
            foreach (Transform kid in go.transform.kids.ToArray()) if (kid.gameObject.active) ToggleTree(kid.gameObject, on);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.inScene || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.dead) Awake(mb);
            foreach (Transform kid in go.transform.kids.ToArray()) AwakeTree(kid.gameObject);
        }

        // Calls a message by name, private methods included; an exception is printed and kept, and play goes on.
        static void Send(MonoBehaviour mb, string message, object arg)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out var found)) messages[(type, message)] = found = Lookup(type, message);
            if (found.method is null) return;
            try {
                found.method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, found.takesArg ? new[] { arg } : null, null);
            } catch (Exception e) {
                Exceptions.Add(e);
                Print(Trace(e));
            }
        }

        // The exception as Unity's console shows it: the reflection frames of this engine left out.
        static string Trace(Exception e)
        {
            var text = new StringBuilder();
            foreach (string line in e.ToString().Split('\n'))
                if (!line.TrimStart().StartsWith("at System.Reflection.") && !line.TrimStart().StartsWith("at InvokeStub_")
                    && !line.TrimStart().StartsWith("at UnityEngine.Host.")) text.Append(line.TrimEnd('\r')).Append('\n');
            return text.ToString().TrimEnd('\n');
        }

        static (MethodInfo, bool) Lookup(Type type, string message)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == message && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) return (m, m.GetParameters().Length == 1);
            return (null, false);
        }

        // A scene copy of source and its children; components are copied member by member.
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var copy = new GameObject(source.name, true) { isStatic = source.isStatic, active = source.active };
            copy.components.Clear();
            foreach (Component c in source.components) {
                var k = (Component)c.Copy();
                k.go = copy;
                k.Cloned();
                copy.components.Add(k);
            }
            copy.transform.up = parent;
            parent?.kids.Add(copy.transform);
            foreach (Transform kid in source.transform.kids) Clone(kid.gameObject, copy.transform);
            foreach (Component c in copy.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
            return copy;
        }

        internal static void Kill(GameObject go)
        {
            if (go.activeInHierarchy) ToggleTree(go, false);
            go.transform.up?.kids.Remove(go.transform);
            KillTree(go);
        }

        static void KillTree(GameObject go)
        {
            go.dead = true;
            scene.Remove(go);
            foreach (Component c in go.components) Forget(c);
            foreach (Transform kid in go.transform.kids) KillTree(kid.gameObject);
        }

        internal static void Forget(Component c)
        {
            c.dead = true;
            if (c is MonoBehaviour mb) behaviours.Remove(mb);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ReflectionProbeUsage { Off, BlendProbes }
    public enum ShadowCastingMode { Off, On }
}

// Only imported by the game; a type keeps each namespace visible from another assembly.
namespace UnityEngine.SceneManagement { internal static class Imported { } }
namespace UnityEngine.SocialPlatforms { internal static class Imported { } }
namespace UnityEngine.Store { internal static class Imported { } }
