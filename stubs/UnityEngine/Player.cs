// Stand-in for the Unity engine (UnityEngine): Debug, Application, Screen, Input, PlayerPrefs, Camera,
// Physics raycasts and 2D triggers, renderers and audio. The host sets the pointer and the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "SanGuo");

        // The player runs as the phone build.
        public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
        /// <summary>
        /// Always reports a local-network connection here, while Unity reports the device's current
        /// state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate = -1;
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets"); } }

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        public static bool isPlaying { get { return true; } }

        // Recorded, not acted on.
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool QuitCalled;

        public static void OpenURL(string url) { OpenedURLs.Add(url); }
        public static void Quit() { QuitCalled = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields with fixed defaults. In Unity they are read-only and follow the
        /// actual display size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // The pointer: the host presses and releases at a point; a press is "down" for one frame.
    public static class Input
    {
        static bool held, wasHeld, pendingDown, pendingUp, down, up;

        public static Vector3 mousePosition { get; private set; }

        public static void Press(Vector2 pos) { mousePosition = pos; pendingDown = true; }
        public static void Move(Vector2 pos) { mousePosition = pos; }
        public static void Release() { pendingUp = true; }

        internal static void BeginFrame()
        {
            wasHeld = held;
            down = pendingDown; up = pendingUp && !pendingDown;
            if (down) held = true;
            if (up) held = false;
            pendingDown = false;
            if (up) pendingUp = false;
        }

        /// <summary>
        /// Only button 0 is ever seen here, while Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
        public static bool GetMouseButton(int b) { return b == 0 && held; }

        /// <summary>
        /// The pointer doubles as one touch with fingerId 0, while Unity's touch list does not
        /// include mouse input.
        /// </summary>
        public static int touchCount { get { return held || up ? 1 : 0; } }

        public static Touch GetTouch(int i)
        {
            if (i >= touchCount) throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, position = mousePosition, phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : TouchPhase.Stationary };
        }
    }

    // Key-value store kept in a file under persistentDataPath.
    public static class PlayerPrefs
    {
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Load()
        {
            var d = new Dictionary<string, string>();
            if (System.IO.File.Exists(File))
                foreach (string l in System.IO.File.ReadAllLines(File))
                {
                    int i = l.IndexOf('=');
                    if (i > 0) d[l.Substring(0, i)] = l.Substring(i + 1);
                }
            return d;
        }

        static void Set(string k, string v)
        {
            Dictionary<string, string> d = Load();
            d[k] = v;
            System.IO.File.WriteAllLines(File, d.Select(p => p.Key + "=" + p.Value));
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static int GetInt(string key, int def = 0) { return Load().TryGetValue(key, out string v) ? int.Parse(v) : def; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static string GetString(string key, string def = "") { return Load().TryGetValue(key, out string v) ? v : def; }
        public static bool HasKey(string key) { return Load().ContainsKey(key); }
        /// <summary>
        /// Does nothing because each Set already rewrites the whole file, whereas Unity writes
        /// pending changes to disk on Save.
        /// </summary>
        public static void Save() { }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    // Screen and world share one plane: a screen point is the world point with the same x, y.
    public class Camera : Behaviour
    {
        static Camera mainCam;
        public float orthographicSize = 5.4f;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get
            {
                if (mainCam == null) mainCam = new GameObject("Main Camera").AddComponent<Camera>();
                return mainCam;
            }
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, -10), Vector3.forward); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // a clone keeps the collider's settings, as Instantiate copies them
        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            var s = (Collider)src;
            enabled = s.enabled; isTrigger = s.isTrigger;
            if (this is BoxCollider b) { b.size = ((BoxCollider)s).size; b.center = ((BoxCollider)s).center; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal bool Contains(Vector3 p)
        {
            Vector3 c = transform.position + Vector3.Scale(transform.lossyScale, center);
            Vector3 s = Vector3.Scale(transform.lossyScale, size);
            return Math.Abs(p.x - c.x) <= Math.Abs(s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(s.y) / 2;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
        public Vector3 point;
    }

    public static class Physics
    {
        // Hits the enabled box of an active object under the point; the topmost (last in the tree) wins.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            BoxCollider best = null;
            foreach (GameObject g in Engine.AllObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (BoxCollider c in g.GetComponents<BoxCollider>())
                    if (c.enabled && c.Contains(ray.origin)) best = c;
            }
            if (best == null) return false;
            hit.collider = best;
            hit.point = ray.origin;
            return true;
        }

        /// <summary>
        /// maxDistance is ignored here, so hits at any distance count, unlike Unity, which ignores
        /// colliders beyond it.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit); }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            var s = (Collider2D)src;
            enabled = s.enabled; isTrigger = s.isTrigger; offset = s.offset;
            if (this is BoxCollider2D b) b.size = ((BoxCollider2D)s).size;
            if (this is CircleCollider2D c) c.radius = ((CircleCollider2D)s).radius;
            if (this is CapsuleCollider2D k) k.size = ((CapsuleCollider2D)s).size;
        }

        internal virtual Vector2 Extent { get { return Vector2.one / 2; } }

        internal bool Overlaps(Collider2D o)
        {
            Vector3 a = transform.position + (Vector3)Vector2Scale(transform.lossyScale, offset), b = o.transform.position + (Vector3)Vector2Scale(o.transform.lossyScale, o.offset);
            Vector2 ea = Vector2Scale(transform.lossyScale, Extent), eb = Vector2Scale(o.transform.lossyScale, o.Extent);
            return Math.Abs(a.x - b.x) <= Math.Abs(ea.x) + Math.Abs(eb.x) && Math.Abs(a.y - b.y) <= Math.Abs(ea.y) + Math.Abs(eb.y);
        }

        static Vector2 Vector2Scale(Vector3 s, Vector2 v) { return new Vector2(s.x * v.x, s.y * v.y); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extent { get { return size / 2; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// The circle is tested as a square of side 2 * radius, so its corners count as overlap,
        /// unlike Unity's round shape.
        /// </summary>
        internal override Vector2 Extent { get { return new Vector2(radius, radius); } }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extent { get { return size / 2; } }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    // A body falls under gravity once a force has thrown it (the game's only bodies are thrown confetti).
    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public Vector2 velocity;
        public bool isKinematic;
        public RigidbodyType2D bodyType;
        internal bool thrown;

        public void AddForce(Vector2 force)
        {
            // Mass is taken as 1 here, while Unity's default force mode divides the force by the
            // body's mass.
            velocity += force * Time.fixedDeltaTime;
            thrown = true;
        }

        internal void Step(float dt)
        {
            if (!thrown || isKinematic) return;
            velocity += new Vector2(0, -9.81f) * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    // 2D triggers: a pair of enabled colliders that starts to overlap calls OnTriggerEnter2D on both (the game
    // only uses triggers, so every 2D collider counts as one).
    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            GameObject[] active = Engine.AllObjects().Where(g => g.activeInHierarchy).ToArray();
            foreach (GameObject g in active)
                foreach (Rigidbody2D r in g.GetComponents<Rigidbody2D>()) r.Step(Time.deltaTime);
            List<Collider2D> all = active.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>()) if (a.enabled && b.enabled) Engine.Send(m, "OnTriggerEnter2D", b);
                    foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>()) if (a.enabled && b.enabled) Engine.Send(m, "OnTriggerEnter2D", a);
                }
            touching = now;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public Bounds bounds { get { return sprite == null ? new Bounds() : new Bounds { center = transform.position, size = Vector3.Scale(sprite.bounds.size, transform.lossyScale) }; } }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Pause or Stop, since no time passes for the clip. In Unity it
        /// turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged, unlike Unity, which plays the clip once
        /// over the source.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float v) { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>
        /// These three are empty, so no state or parameter changes, unlike Unity's Animator.
        /// </summary>
        public void Play(string state) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool v) { }
    }
}
