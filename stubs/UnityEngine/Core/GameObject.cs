// Stands in for the engine's UnityEngine.GameObject: a named node holding components (the first is its Transform),
// active state, tag and layer; component search and messaging over the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool isAsset;         // root of a prefab template (Resources): never in a scene, never awake
        internal bool wasLive;         // active in a loaded scene at the last lifecycle refresh
        internal int sceneHandle;
        readonly Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            tr = new Transform();
            tr.go = this;
            this.components.Add(tr);
            sceneHandle = SceneManagement.SceneManager.activeHandle;
            if (!EngineLoop.buildingAsset) EngineLoop.Register(this);
            wasLive = !EngineLoop.buildingAsset;
            if (components != null) foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// The layer accepts any int in this stub. Unity accepts only 0 to 31 and reports an error
        /// for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// The tag is stored as given in this stub, even when it names no defined tag. Unity throws
        /// when a tag that is not defined is set.
        /// </summary>
        public string tag { get; set; }
        /// <summary>
        /// CompareTag here is a plain string comparison, so a tag that is not defined just gives
        /// false. Unity reports an undefined tag as an error.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }
        public bool activeSelf { get { return selfActive; } }
        internal bool ActiveChain { get { return selfActive && (tr.parentTr == null || tr.parentTr.go.ActiveChain); } }
        internal bool Live { get { return !isDestroyed && ActiveChain && !tr.root.go.isAsset; } }
        public bool activeInHierarchy { get { return Live; } }
        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            EngineLoop.Refresh(this);
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return tr;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            Prefab.Blanks(c);
            components.Add(c);
            if (c is MonoBehaviour) EngineLoop.Attached((MonoBehaviour)c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == type || t.FullName == type) return c.isDestroyed ? null : c;
            return null;
        }
        public Component[] GetComponents(Type type) { var l = new List<Component>(); Collect(type, l, false, false); return Typed(l, type); }
        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = new List<Component>(); Collect(type, l, true, includeInactive);
            return l.Count > 0 ? l[0] : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { var l = new List<Component>(); Collect(type, l, true, includeInactive); return Typed(l, type); }
        public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            Component[] all = GetComponentsInParent(type, includeInactive);
            return all.Length > 0 ? all[0] : null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T), false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            var l = new List<Component>();
            for (Transform t = tr; t != null; t = t.parentTr)
                if (includeInactive || t.go.ActiveChain) t.go.Collect(type, l, false, true);
            return Typed(l, type);
        }
        public T[] GetComponentsInParent<T>() { return Cast<T>(GetComponentsInParent(typeof(T), false)); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return Cast<T>(GetComponentsInParent(typeof(T), includeInactive)); }

        // depth-first, this object first; inactive objects are skipped unless includeInactive
        internal void Collect(Type type, List<Component> into, bool children, bool includeInactive)
        {
            if (!includeInactive && children && !ActiveChain) return;
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.isDestroyed) into.Add(c);
            if (children) foreach (Transform ch in tr.children.ToArray()) ch.go.Collect(type, into, true, includeInactive);
        }
        static T[] Cast<T>(Component[] a) { var r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

        // messages: calls every MonoBehaviour method of that name (public or not) taking no or one argument
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineLoop.Message(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool got = false;
            var l = new List<Component>(); Collect(typeof(Transform), l, true, false);
            foreach (Component t in l) got |= EngineLoop.Message(t.go, methodName, parameter);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            for (Transform t = tr; t != null; t = t.parentTr) got |= EngineLoop.Message(t.go, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // scene searches: active objects only
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string p = name.TrimStart('/');
            int slash = p.IndexOf('/');
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.Live) continue;
                if (slash < 0) { if (go.name == p) return go; }
                else if (go.tr.parentTr == null && go.name == p.Substring(0, slash))
                {
                    Transform t = go.tr.Find(p.Substring(slash + 1));
                    if (t != null && t.go.Live) return t.go;
                }
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, and FindGameObjectWithTag
        /// then returns null. Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (GameObject go in EngineLoop.SceneObjects()) if (go.Live && go.tag == tag) l.Add(go);
            return l.ToArray();
        }
    }
}
