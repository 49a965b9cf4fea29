// Stand-in for the Unity engine (UnityEngine): objects, components, the GameObject tree and their lifecycle.
// Written from the game's calls; only what the scripts use, doing the work on .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        internal bool destroyPending;
        string objName;

        public virtual string name { get { return objName; } set { objName = value; } }

        public int GetInstanceID() { return id; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }

        public override int GetHashCode() { return id; }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T o = (T)Clone(original, null, false);
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            // Clone has already sent Awake and OnEnable with the object at the source's position,
            // so those callbacks never see this position, whereas Unity places the object before
            // Awake runs.
            if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
            return o;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T o = (T)Clone(original, parent, false);
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
            return o;
        }

        static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is Component c ? c.gameObject : original as GameObject;
            // An asset that is neither a GameObject nor a Component comes back as the original
            // itself, where Unity returns a new copy.
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = src.CloneTree(map);
            copy.name = src.name + "(Clone)";
            copy.CopyState(map);
            if (parent != null) copy.transform.SetParent(parent, worldStays);
            else copy.transform.position = src.transform.position;
            copy.AwakeTree();
            return original is Component ? map[original] : copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj == null || obj.destroyPending) return;
            obj.destroyPending = true;
            Engine.destroyQueue.Add(obj);
        }

        /// <summary>
        /// The delay is ignored and the object is queued like a plain Destroy, whereas Unity waits
        /// t seconds first.
        /// </summary>
        public static void Destroy(Object obj, float t) { Destroy(obj); }

        public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }

        /// <summary>
        /// Does nothing here; Unity moves the object to a scene that survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public bool CompareTag(string t) { return go.CompareTag(t); }

        // State that Instantiate copies onto the clone; refs inside the copied tree are mapped.
        internal virtual void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            // In this base method only MonoBehaviours get fields copied, and only public or
            // SerializeField fields holding primitives, enums, strings, Vector2, Vector3, Color or
            // Object references; Unity's Instantiate also copies lists, arrays and other
            // serializable structs and classes.
            if (!(this is MonoBehaviour)) return;
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly) continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(src);
                    if (v is Object o) f.SetValue(this, o != null && map.TryGetValue(o, out Object m) ? m : o);
                    else if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft == typeof(Vector3) || ft == typeof(Vector2) || ft == typeof(Color)) f.SetValue(this, v);
                }
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (go != null && go.activeInHierarchy && awoken)
                {
                    if (value) Enable(); else Disable();
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }

        internal bool awoken;
        internal bool started;
        bool enableSent;

        // OnEnable and OnDisable go out once per change, however the change is reached.
        internal void Enable()
        {
            if (enableSent) return;
            enableSent = true;
            Engine.Send(this, "OnEnable");
        }

        internal void Disable()
        {
            if (!enableSent) return;
            enableSent = false;
            Engine.Send(this, "OnDisable");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string h) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type t) { m_Type0 = t; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.routine == routine) c.Stop();
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) c.Stop();
        }

        public Coroutine StartCoroutine(string method)
        {
            return StartCoroutine((IEnumerator)Engine.Method(GetType(), method).Invoke(this, null));
        }

        public void Invoke(string method, float time)
        {
            // The call runs as a coroutine, so StopAllCoroutines cancels it here, while in Unity
            // StopAllCoroutines leaves Invoke calls pending.
            StartCoroutine(Later(method, time));
        }

        IEnumerator Later(string method, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, method);
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        Transform tr;

        internal bool isTemplate;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            Engine.roots.Add(this);
        }

        public GameObject(string name, params Type[] comps) : this(name)
        {
            foreach (Type t in comps) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || Engine.IsTemplate(this)) return false;
                for (Transform t = tr; t != null; t = t.parent) if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }

        internal void ReplaceTransform(Transform t)
        {
            components[0] = t;
            t.go = this;
            tr = t;
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) AwakeTree();
            else Engine.DisableTree(this);
        }

        internal void AwakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b)
                {
                    if (!b.awoken) { b.awoken = true; Engine.Send(b, "Awake"); }
                    if (b.enabled && activeInHierarchy && !b.destroyed) b.Enable();
                }
            }
            foreach (Transform child in tr.children.ToArray())
                if (child.go.activeSelfFlag) child.go.AwakeTree();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type t)
        {
            Component c = AddQuiet(t);
            if (c is Behaviour b && activeInHierarchy)
            {
                b.awoken = true;
                Engine.Send(b, "Awake");
                if (b.enabled && activeInHierarchy) b.Enable();
            }
            return c;
        }

        internal Component AddQuiet(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (typeof(Transform).IsAssignableFrom(t))
            {
                if (t == typeof(RectTransform) && !(tr is RectTransform)) ReplaceTransform(new RectTransform { children = tr.children, localPosition = tr.localPosition, localScale = tr.localScale, parentT = tr.parentT });
                return tr;
            }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeSelfFlag) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform c in tr.children) c.go.Collect(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                T c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SendMessage(string method) { foreach (Component c in components.ToArray()) Engine.Send(c, method); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Split('/');
                foreach (GameObject r in Engine.roots.ToArray())
                {
                    if (r.name != parts[0] || !r.activeInHierarchy) continue;
                    Transform t = r.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, tr is RectTransform) { tag = tag, layer = layer };
            copy.activeSelfFlag = activeSelfFlag;
            map[this] = copy;
            map[tr] = copy.tr;
            foreach (Component c in components)
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = copy.AddQuiet(c.GetType());
            }
            foreach (Transform child in tr.children)
            {
                GameObject cc = child.go.CloneTree(map);
                cc.transform.SetParent(copy.tr, false);
            }
            return copy;
        }

        internal void CopyState(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component src && kv.Value is Component dst) dst.CopyFrom(src, map);
        }
    }
}
