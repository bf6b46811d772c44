// Stands in for the engine's UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject; Behaviour adds
// the enabled switch (OnEnable/OnDisable run by EngineLoop).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go == null ? "" : go.name; } set { if (go != null) go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
        public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return go.GetComponentInChildren(t, includeInactive); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return go.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }
        public void GetComponentsInChildren<T>(List<T> results) { go.GetComponentsInChildren(results); }
        public Component GetComponentInParent(Type t) { return go.GetComponentInParent(t); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return go.GetComponentInParent<T>(includeInactive); }
        public Component[] GetComponentsInParent(Type t) { return go.GetComponentsInParent(t); }
        public Component[] GetComponentsInParent(Type t, bool includeInactive) { return go.GetComponentsInParent(t, includeInactive); }
        public T[] GetComponentsInParent<T>() { return go.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return go.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string m) { go.SendMessage(m); }
        public void SendMessage(string m, object v) { go.SendMessage(m, v); }
        public void SendMessage(string m, SendMessageOptions o) { go.SendMessage(m, o); }
        public void SendMessage(string m, object v, SendMessageOptions o) { go.SendMessage(m, v, o); }
        public void BroadcastMessage(string m) { go.BroadcastMessage(m); }
        public void BroadcastMessage(string m, object v) { go.BroadcastMessage(m, v); }
        public void BroadcastMessage(string m, SendMessageOptions o) { go.BroadcastMessage(m, o); }
        public void BroadcastMessage(string m, object v, SendMessageOptions o) { go.BroadcastMessage(m, v, o); }
        public void SendMessageUpwards(string m) { go.SendMessageUpwards(m); }
        public void SendMessageUpwards(string m, object v) { go.SendMessageUpwards(m, v); }
        public void SendMessageUpwards(string m, SendMessageOptions o) { go.SendMessageUpwards(m, o); }
        public void SendMessageUpwards(string m, object v, SendMessageOptions o) { go.SendMessageUpwards(m, v, o); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken;          // Awake has run
        internal bool enableCalled;    // OnEnable ran without an OnDisable since
        public bool enabled
        {
            get { return enabledFlag; }
            set { if (enabledFlag == value) return; enabledFlag = value; EngineLoop.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.Live; } }
    }
}
