// Stands in for the engine's scene management. Scenes are not shipped: a loaded scene starts empty and
// EngineLoop.sceneBuilder (if set) builds its objects. A load happens at the start of the next frame, as in the
// engine; a Single load first destroys every root object not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        // the first scene is named by build index 0 when the start lists the build's scenes
        public string name
        {
            get
            {
                string n = SceneManager.Info(handle).name;
                return handle == 1 && n == "" && EngineLoop.buildScenes.Count > 0 ? EngineLoop.buildScenes[0] : n;
            }
        }
        public bool isLoaded { get { return SceneManager.Info(handle).loaded; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return EngineLoop.SceneObjects().Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).handle == handle; }
        public override int GetHashCode() { return handle; }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo { public string name; public bool loaded; }
        internal const int DontDestroyHandle = -1;
        internal static int activeHandle = 1;
        static int lastHandle = 1;
        static readonly Dictionary<int, SceneInfo> scenes = new Dictionary<int, SceneInfo> { { 1, new SceneInfo { name = "", loaded = true } } };
        sealed class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; }
        static readonly List<Pending> pending = new List<Pending>();

        internal static SceneInfo Info(int h) { SceneInfo i; return scenes.TryGetValue(h, out i) ? i : new SceneInfo { name = "" }; }
        internal static Scene ByHandle(int h) { return new Scene { handle = h }; }

        public static int sceneCountInBuildSettings { get { return EngineLoop.buildScenes.Count; } }
        public static Scene GetActiveScene() { return ByHandle(activeHandle); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            activeHandle = scene.handle;
            return true;
        }
        public static Scene GetSceneByName(string name)
        {
            foreach (var s in scenes) if (s.Value.loaded && string.Equals(s.Value.name, name, StringComparison.OrdinalIgnoreCase)) return ByHandle(s.Key);
            return default(Scene);
        }

        static string NameOf(int index) { return index >= 0 && index < EngineLoop.buildScenes.Count ? EngineLoop.buildScenes[index] : null; }
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync(NameOf(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Only a build index outside EngineLoop.buildScenes is refused here, and any name is
            // queued whether or not it is in that list, unlike Unity, which refuses to load a
            // scene name that is not in the build settings.
            if (sceneName == null) { Debug.LogError("Scene couldn't be loaded: not in the build settings"); return null; }
            var op = new AsyncOperation();
            pending.Add(new Pending { name = sceneName, mode = mode, op = op });
            return op;
        }

        // at the start of a frame: loads asked for earlier (held while their allowSceneActivation is false)
        internal static void ProcessPending()
        {
            foreach (Pending p in pending.ToArray())
            {
                if (!p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
                pending.Remove(p);
                if (p.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject g in EngineLoop.SceneObjects())
                        if (g.transform.parent == null && g.sceneHandle != DontDestroyHandle) EngineLoop.DestroyNow(g);
                    foreach (var s in scenes.Values) s.loaded = false;
                }
                int h = ++lastHandle;
                scenes[h] = new SceneInfo { name = p.name, loaded = true };
                if (p.mode == LoadSceneMode.Single) activeHandle = h;
                int was = activeHandle;
                activeHandle = h;   // objects the builder makes belong to the new scene
                try { if (EngineLoop.sceneBuilder != null) EngineLoop.sceneBuilder(p.name); }
                catch (Exception e) { EngineLoop.Report(e); }
                activeHandle = was;
                p.op.Finish();
            }
        }
    }
}
