// Stand-in for Unity's UnityEngine.GameObject and Component (the engine is not on this machine): tags, active flags, components, lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true;
        internal bool isAsset;      // prefab asset (Resources/AssetBundle/EngineHost.NewPrefab): in no scene, never active
        internal bool keepOnLoad;   // DontDestroyOnLoad (roots only)
        internal bool dying;        // being destroyed: messages stop
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, false, components) { }
        internal GameObject(string name, bool asset, params Type[] types)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            Attach(tr);
            if (!asset) Engine.roots.Add(this);
            foreach (var t in types) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag and null becomes "Untagged", while Unity throws when a
        /// tag is set that is not defined in its tag list.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is stored as the layer; Unity logs an error for a layer outside 0 to 31 and
        /// keeps the old one.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!activeFlag || destroyed) return false;
                var p = tr.parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }
        internal bool IsAssetTree { get { return tr.root.gameObject.isAsset; } }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tag) { return tagName == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) tr.ReplaceWith(new RectTransform());
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb) Engine.Register(mb);
            Engine.Refresh(this, false);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (!c.destroyed && c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in components) if (!c.destroyed && c is T t) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (var c in g.components) if (!c.destroyed && c is T t) into.Add(t);
            foreach (var ch in g.tr.children) Collect(ch.gameObject, includeInactive, into);
        }
        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            for (var t = tr; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) r.AddRange(t.gameObject.GetComponents<T>());
            return r.ToArray();
        }

        // Unity: searches active objects only; a name with '/' is a path from a root.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string first = cut < 0 ? path : path.Substring(0, cut);
                foreach (var r in Engine.roots.ToArray())
                {
                    if (r.destroyed || r.name != first) continue;
                    var t = cut < 0 ? r.tr : r.tr.Find(path.Substring(cut + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var g in Engine.AllLive(false)) if (g.name == name) return g;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Engine.AllLive(false)) if (g.tagName == tag) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var g in Engine.AllLive(false)) if (g.tagName == tag) r.Add(g);
            return r.ToArray();
        }

        public void SendMessage(string methodName) { foreach (var c in components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, methodName); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.tr; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set { if (go != null) go.name = value; else base.name = value; }
        }
        public bool CompareTag(string tag) { return go.CompareTag(tag); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return go.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return go.GetComponentInParent<T>(includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool enableCalled;   // OnEnable delivered and OnDisable not yet
        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (go != null) Engine.Refresh(go, false);
            }
        }
        public bool isActiveAndEnabled { get { return on && go != null && go.activeInHierarchy; } }
        // Built-in behaviours (Animator...) hear their own enable/disable here; MonoBehaviours get messages.
        internal virtual void EngineEnabled() { }
        internal virtual void EngineDisabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = m.Invoke(this, value == null ? null : new[] { value }) as System.Collections.IEnumerator;
            return e == null ? null : Engine.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(System.Collections.IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public bool IsInvoking() { return Engine.invokes.Exists(i => i.owner == this); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.owner == this && i.method == methodName); }
    }
}
