// Instantiate for the engine stand-in: copies a GameObject hierarchy (or a Component's) with every component's fields.
// Fields are copied as the engine's serializer would carry them: references to objects/components inside the copied
// hierarchy are pointed at the copies, arrays/List<>/[Serializable] classes are copied deeply, and fields the engine
// would not carry (delegates, readonly, [NonSerialized], other non-serializable classes such as dictionaries) keep
// the fresh component's own value. Awake/OnEnable then run on the copy if it is active in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Cloner
    {
        sealed class ById : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).go;
            if (src == null) { Object o = original.CloneRaw(); o.name = original.name + "(Clone)"; return o; }

            var map = new Dictionary<Object, Object>(new ById());
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(src, map, pairs);
            foreach (var p in pairs)
            {
                if (p.Key is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)p.Key).OnBeforeSerialize();
                CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
                if (p.Value is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)p.Value).OnAfterDeserialize();
            }
            root.name = src.name + "(Clone)";
            Transform rt = root.transform, st = src.transform;
            if (parent != null) { rt.parentTr = parent; parent.children.Add(rt); }
            else root.sceneHandle = SceneManagement.SceneManager.activeHandle;
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (parent == null || worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
            EngineLoop.Refresh(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name);
            dst.wasLive = false;
            dst.tag = src.tag; dst.layer = src.layer; dst.selfActive = src.selfActive;
            map[src] = dst;
            foreach (Component c in src.components)
            {
                if (c.isDestroyed) continue;
                if (c is Transform)
                {
                    var t = (Transform)c;
                    dst.transform.localPosition = t.localPosition; dst.transform.localRotation = t.localRotation; dst.transform.localScale = t.localScale;
                    map[c] = dst.transform;
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
                if (c is Behaviour) ((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
            }
            foreach (Transform ch in src.transform.children)
            {
                GameObject cc = CopyTree(ch.go, map, pairs);
                cc.transform.parentTr = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied whether or not they carry [SerializeField], and so
                    // are auto-property backing fields. Unity's Instantiate carries only public
                    // and [SerializeField] fields and leaves the other private fields at the fresh
                    // component's values.
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    object v = Copy(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy. Unity's serializer does not keep null for a
            // field whose type is a custom [Serializable] class, and gives the copy a new default
            // instance instead.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            var o = v as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (v is Delegate || depth > 7) return Skip;
            Type type = v.GetType();
            // Any struct is carried whole here. Unity serializes only its own built-in structs and
            // those marked [Serializable].
            if (type.IsValueType) return v;
            if (type.IsArray && type.GetArrayRank() == 1)   // the serializer carries no array of more dimensions
            {
                var a = (Array)v;
                Array n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map, depth + 1); n.SetValue(e == Skip ? null : e, i); }
                return n;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) { object c = Copy(e, map, depth + 1); n.Add(c == Skip ? null : c); }
                return n;
            }
            if ((type.Attributes & TypeAttributes.Serializable) == 0 || v is IEnumerable) return Skip;
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, copy, type, map, depth + 1);
            return copy;
        }
    }
}
