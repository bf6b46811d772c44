// Stands in for the engine's UnityEngine.Resources and UnityEngine.TextAsset. Assets are files under the folders
// listed in EngineLoop.resourceRoots (each a folder named Resources); a path names a file without its extension,
// matched without regard to case. A text/data file loads as a TextAsset; a GameObject (or a component on one) is built
// from a "<path>.prefab" description and a ScriptableObject from a "<path>.asset" one (see Prefab.cs); other engine asset types (textures, materials, clips, ...)
// load as a blank placeholder of that type, as the art is not shipped. Loaded assets are cached, as in the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes { get { return data; } }
        public string text { get { using (var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd(); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (type == null) type = typeof(Object);
            bool wantsPrefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsPrefab || type == typeof(Object))
            {
                string f = FindFile(path, ".prefab");
                if (f != null)
                {
                    var go = (GameObject)Cached(f, () => Prefab.Build(f));
                    if (typeof(Component).IsAssignableFrom(type)) return go == null ? null : go.GetComponent(type);
                    return go;
                }
                if (wantsPrefab) return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                string f = FindFile(path, ".asset");
                if (f != null) return Cached(f, () => Prefab.BuildAsset(f, type == typeof(Object) ? null : type));
                if (type != typeof(Object)) return null;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string f = FindFile(path, null);
                return f == null ? null : Cached(f, () => new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) });
            }
            if (type.Assembly == typeof(Object).Assembly && !type.IsAbstract && typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                string name = path.Replace('\\', '/').Split('/').Last();
                return Cached(type.FullName + ":" + path.ToLowerInvariant(), () => { var o = (Object)Activator.CreateInstance(type); o.name = name; return o; });
            }
            return null;
        }
        static Object Cached(string key, Func<Object> make)
        {
            Object o;
            if (!cache.TryGetValue(key, out o) || o == null) cache[key] = o = make();
            return o;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            var found = new List<Object>();
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string root in EngineLoop.resourceRoots)
            {
                string dir = ResolveDir(root, Segments(path));
                if (dir == null) continue;
                foreach (string f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
                {
                    if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    string rel = (path.Trim('/') + "/" + Path.GetFileNameWithoutExtension(f)).TrimStart('/');
                    if (!names.Add(rel)) continue;
                    Object o = Load(rel, type);
                    if (o != null && type.IsInstanceOfType(o)) found.Add(o);
                }
            }
            return Object.Typed(found, type);
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs synchronously and the request is finished before it is returned; in
            // Unity the request can complete on a later frame.
            var r = new ResourceRequest { loaded = Load(path, type) };
            r.Finish();
            return r;
        }
        /// <summary>
        /// Nothing is freed and the operation is finished at once; Unity unloads assets that are no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            // Only components on scene objects are gathered, inactive ones included; Unity also
            // returns assets, GameObjects and other object types such as ScriptableObjects.
            var l = new List<Component>();
            foreach (GameObject go in EngineLoop.SceneObjects()) go.Collect(type, l, false, true);
            return Object.Typed(l.Cast<Object>().ToList(), type);
        }

        // ---- files: <root>/<path>.<ext>, each segment matched without regard to case (an exact match wins)
        static string[] Segments(string path) { return path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries); }
        static string Pick(IEnumerable<string> entries, string want, Func<string, string> key)
        {
            string loose = null;
            foreach (string e in entries)
            {
                string k = key(e);
                if (k == want) return e;
                if (loose == null && string.Equals(k, want, StringComparison.OrdinalIgnoreCase)) loose = e;
            }
            return loose;
        }
        static string ResolveDir(string dir, IEnumerable<string> segments)
        {
            foreach (string s in segments)
            {
                if (dir == null || !Directory.Exists(dir)) return null;
                dir = Pick(Directory.GetDirectories(dir), s, Path.GetFileName);
            }
            return dir != null && Directory.Exists(dir) ? dir : null;
        }
        // ext: the one extension wanted, or null for any but .prefab/.asset (a text or data file)
        internal static string FindFile(string path, string ext)
        {
            string[] seg = Segments(path);
            if (seg.Length == 0) return null;
            foreach (string root in EngineLoop.resourceRoots)
            {
                string dir = ResolveDir(root, seg.Take(seg.Length - 1));
                if (dir == null) continue;
                var files = Directory.GetFiles(dir).Where(f =>
                {
                    string e = Path.GetExtension(f).ToLowerInvariant();
                    return ext != null ? e == ext : e != ".meta" && e != ".prefab" && e != ".asset";
                }).OrderBy(f => f, StringComparer.Ordinal);
                string hit = Pick(files, seg[seg.Length - 1], Path.GetFileNameWithoutExtension);
                if (hit != null) return hit;
            }
            return null;
        }
    }
}
