/*
 * Loads Unity assets by path. When asset-bundle use is switched on and a bundle table exists, it
 * tries bundles on disk first, then falls back to the built-in Resources folder. Synchronous loads
 * go through Load<T>. LoadAsync queues paths on the singleton, and one coroutine drains the queue,
 * merging the callbacks of repeated paths. The nested AssetBundleTable maps the MD5 hex of a
 * lower-cased asset path either to a standalone bundle file or to a packing bundle. It opens each
 * bundle's manifest dependencies first and caches the bundles it opens. The texture, font, scene
 * and shader helpers build on these two paths.
 */
using Champion.Util;
using TelteRex;
using Evdebex;
using Evdebex.StringTable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResourceManager : MonoSingleton<ResourceManager>, IMemoryHandler
{
    /// <summary>
    /// Receives the requested path and the loaded asset. The asset is null when neither a bundle
    /// nor Resources produced it.
    /// </summary>
    public delegate void LoadAsyncEvent(string path, UnityEngine.Object asset);

    private Coroutine loadingRoutine;

    /// <summary>
    /// Set by UnloadSafely while the queue coroutine is running, so the unload waits until the
    /// queue has drained.
    /// </summary>
    private bool doUnloadAsync;

    /// <summary>
    /// Each pending path appears here once: a path that already has an entry in loadingCallbacks is
    /// not enqueued again, and only its callback is chained.
    /// </summary>
    private Queue<string> loadingQueues = new Queue<string>();

    /// <summary>
    /// An entry is removed right after its callbacks run, so a later request for the same path
    /// starts a fresh load.
    /// </summary>
    private Dictionary<string, LoadAsyncEvent> loadingCallbacks = new Dictionary<string, LoadAsyncEvent>();

    public bool isLoadingAsync
    {
        get
        {
            return loadingRoutine != null;
        }
    }

    /// <summary>
    /// Needs the singleton instance to exist. Example: two calls for "ui/a" made before the
    /// coroutine reaches that path leave one queue entry and a combined delegate, so both callbacks
    /// receive the same asset.
    /// </summary>
    public static void LoadAsync(string path, LoadAsyncEvent callback)
    {
        if (ResourceManager.instance.loadingCallbacks.ContainsKey(path))
        {
            LoadAsyncEvent loadAsyncEvent = null;
            ResourceManager.instance.loadingCallbacks.TryGetValue(path, out loadAsyncEvent);
            ResourceManager.instance.loadingCallbacks[path] = (Delegate.Combine(loadAsyncEvent, callback) as LoadAsyncEvent);
        }
        else
        {
            ResourceManager.instance.loadingQueues.Enqueue(path);
            ResourceManager.instance.loadingCallbacks[path] = callback;
        }
        // Only one drain coroutine runs at a time. A path added while it runs is still picked up,
        // because its while loop rechecks the queue count on each pass.
        if (ResourceManager.instance.isLoadingAsync)
        {
            return;
        }
        ResourceManager.instance.loadingRoutine = ResourceManager.instance.StartCoroutine("LoadAsyncOperation");
    }

    /// <summary>
    /// Handles paths strictly in queue order, one at a time, yielding on every bundle and asset
    /// request.
    /// </summary>
    private IEnumerator LoadAsyncOperation()
    {
        while (this.loadingQueues.Count > 0)
        {
            string path = this.loadingQueues.Dequeue();
            UnityEngine.Object asset = null;
            AssetBundle bundle = null;
            if (ResourceManager.activeAssetBundle)
            {
                AssetBundleCreateRequest bundleRequest = _assetBundleTable.LoadAsync(path);
                if (bundleRequest != null)
                {
                    yield return bundleRequest;
                    if (bundleRequest.assetBundle != null)
                    {
                        bundle = bundleRequest.assetBundle;
                        AssetBundleRequest assetRequest = bundleRequest.assetBundle.LoadAssetAsync(path);
                        yield return assetRequest;
                        asset = assetRequest.asset;
                        // Unload(false) releases the bundle's file data but keeps the loaded asset
                        // alive for the callback.
                        bundle.Unload(false);
                    }
                }
            }
            // Resources is tried whenever the bundle route produced nothing: bundles switched off,
            // no bundle for the path, or no asset found in it.
            if (asset == null)
            {
                ResourceRequest resourceRequest = Resources.LoadAsync(path);
                if (resourceRequest != null)
                {
                    yield return resourceRequest;
                    asset = resourceRequest.asset;
                }
            }
            LoadAsyncEvent callbacks = null;
            this.loadingCallbacks.TryGetValue(path, out callbacks);
            if (callbacks != null)
            {
                // An exception thrown by one path's callbacks is logged and does not stop the rest
                // of the queue.
                try
                {
                    callbacks(path, asset);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            this.loadingCallbacks.Remove(path);
        }
        // Cleared before the deferred unload, so isLoadingAsync already reads false and a new
        // LoadAsync call can start another coroutine.
        this.loadingRoutine = null;
        if (this.doUnloadAsync)
        {
            // The deferred unload runs once, after the queue is empty, at the end of the current
            // frame.
            yield return YieldInstructionCache.WaitForEndOfFrame;
            Resources.UnloadUnusedAssets();
            this.doUnloadAsync = false;
        }
        yield break;
    }

    /// <summary>
    /// Unloads unused assets at once, or defers the unload to the end of the running load coroutine
    /// so it happens after the queued loads finish.
    /// </summary>
    public void UnloadSafely()
    {
        if (this.isLoadingAsync)
        {
            this.doUnloadAsync = true;
        }
        else
        {
            Resources.UnloadUnusedAssets();
        }
    }

    public static bool activeAssetBundle
    {
        get
        {
            // Both conditions are needed: Configuration.useAssetBundle alone is not enough until
            // InitAssetBundleTable has created the table.
            return Configuration.useAssetBundle && ResourceManager._assetBundleTable != null;
        }
    }

    private static string GetStreamingAssetsPath
    {
        get
        {
            return "jar:file://" + Application.dataPath + "!/assets/";
        }
    }

    private void Awake()
    {
        // OnDestroy removes this registration and destroys the bundle table.
        MemoryManager.Add(this);
    }

    public override void OnReset()
    {
    }

    private void OnDestroy()
    {
        if (_assetBundleTable != null)
        {
            _assetBundleTable.Destroy();
        }
        MemoryManager.Remove(this);
    }

    public static Texture LoadTexture(string path)
    {
        return Load<Texture>(path, null);
    }

    /// <summary>
    /// Opens the bundle file named by the lower-cased prefabname and loads the asset called
    /// prefabname from it. It then unloads the bundle data but keeps the asset, and returns null if
    /// the file cannot be opened.
    /// </summary>
    public static T LoadSequenceAssetBundle<T>(string name, string prefabname) where T : UnityEngine.Object
    {
        T result = null;
        string bundleFileName = prefabname.ToLower();
        string path = Path.Combine(ResourceManager.GetStreamingAssetsPath, bundleFileName);
        AssetBundle assetBundle = AssetBundle.LoadFromFile(path);
        if (assetBundle == null)
        {
            return null;
        }
        result = assetBundle.LoadAsset<T>(prefabname);
        assetBundle.Unload(false);
        return result;
    }

    public static void LoadTextureAsync(UITexture target, string path, Action callback = null)
    {
        // The texture is assigned only when the loaded asset is a Texture2D. The optional callback
        // runs either way, once the queued load finishes.
        LoadAsync(path, delegate(string loadedPath, UnityEngine.Object asset)
        {
            Texture texture = asset as Texture2D;
            if (texture != null)
            {
                target.mainTexture = texture;
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    public static Texture LoadLocalizeTexture(string path)
    {
        // The localized name puts the language after the path in parentheses: "Bg/Title" becomes
        // "Bg/Title(X)" for language X. The plain path is used if the localized one yields null.
        string localizedPath = string.Format("{0}({1})", path, StringTable.Language);
        Texture texture = ResourceManager.LoadTexture(localizedPath);
        if (texture == null)
        {
            texture = ResourceManager.LoadTexture(path);
        }
        return texture;
    }

    public static GameObject LoadPrefab(string path, string name = null)
    {
        return ResourceManager.Load<GameObject>(path, name);
    }

    public static AssetBundle getCurAssetBundle()
    {
        // Returns the bundle last set by a successful LoadAssetBundleAsync, and requires
        // InitAssetBundleTable to have run.
        return ResourceManager._assetBundleTable._curAssetBundle;
    }

    public static IEnumerator LoadStageAsync(string stageName)
    {
        // Returns null instead of a routine when there is no table, and the table also returns
        // null for unknown names, so callers must check before yielding the result.
        if (ResourceManager._assetBundleTable == null)
        {
            return null;
        }
        return ResourceManager._assetBundleTable.LoadSceneAssetBundleAsync(stageName);
    }

    public static AssetBundle LoadStage(string stageName)
    {
        if (ResourceManager._assetBundleTable == null)
        {
            return null;
        }
        return ResourceManager._assetBundleTable.LoadSceneAssetBundle(stageName);
    }

    public static Font LoadFont(LangId langId)
    {
        Font font = null;
        string fontPath = string.Empty;
        // _FontTable keeps, per language, the path that worked the first time, or an empty string
        // when nothing loaded from Font/<langId>. An empty entry makes every later call return
        // null without going to Resources again.
        if (!ResourceManager._FontTable.TryGetValue(langId, out fontPath))
        {
            fontPath = string.Format("Font/{0}", langId);
            font = ResourceManager.LoadFont(fontPath);
            if (font != null)
            {
                ResourceManager._FontTable.Add(langId, fontPath);
            }
            else
            {
                ResourceManager._FontTable.Add(langId, string.Empty);
            }
        }
        else
        {
            font = ResourceManager.LoadFont(fontPath);
        }
        return font;
    }

    private static Font LoadFont(string filename)
    {
        // An empty string is the cached marker for a language that has no font.
        if (string.IsNullOrEmpty(filename))
        {
            return null;
        }
        return Resources.Load<Font>(filename);
    }

    public static AnimationClip LoadAnimation(string pathname)
    {
        return ResourceManager.Load<AnimationClip>(pathname, null);
    }

    public static string FindPacknameInTable(string assetPath, string name)
    {
        if (_assetBundleTable != null)
        {
            return _assetBundleTable.FindPacknameInTable(assetPath, name);
        }
        return null;
    }

    private static Dictionary<LangId, string> _FontTable = new Dictionary<LangId, string>();

    /// <summary>
    /// Looks in a bundle first, then in Resources under the same path. The name argument only helps
    /// pick an asset inside a packing bundle. A path that fails both while bundles are active is
    /// recorded in unavailables.
    /// </summary>
    public static T Load<T>(string pathName, string name = null) where T : UnityEngine.Object
    {
        T asset = null;
        if (ResourceManager.activeAssetBundle)
        {
            asset = _assetBundleTable.LoadAssetBundle<T>(pathName, name);
            // For GameObjects loaded from bundles, each material's shader is resolved again by
            // name.
            if (asset is GameObject)
            {
                RelinkShader((asset as GameObject));
            }
        }
        if (asset == null)
        {
            asset = Resources.Load<T>(pathName);
        }
        if (asset == null && ResourceManager.activeAssetBundle)
        {
            unavailables.Add(pathName);
        }
        return asset;
    }

    public void UnloadUnusedAssets()
    {
        if (_assetBundleTable != null)
        {
            _assetBundleTable.UnloadUnusedAssets();
        }
    }

    public static void InitAssetBundleTable()
    {
        // Any previous table is destroyed before it is replaced, so its cached bundles are
        // unloaded first.
        if (_assetBundleTable != null)
        {
            _assetBundleTable.Destroy();
        }
        _assetBundleTable = new AssetBundleTable();
    }

    private static AssetBundleTable _assetBundleTable = null;

    private static HashSet<string> unavailables = new HashSet<string>();

    /// <summary>
    /// Bundle files on disk are named by MakeMd5 of the lower-cased asset path. Each .packinginfo
    /// file lists such hashes, one per line, and maps every one of them to the pack named after
    /// that info file.
    /// </summary>
    public class AssetBundleTable
    {
        protected AssetBundleManifest _manifest;

        protected AssetBundle _mani_assetBundle;

        /// <summary>
        /// Maps the hash of an asset path to a packing bundle file name. If several .packinginfo
        /// files list the same hash, the first one read keeps it.
        /// </summary>
        protected Dictionary<string, string> _packingFileTable = new Dictionary<string, string>();

        /// <summary>
        /// Names of the extension-less files in the bundle folder. A hash found here has its own
        /// standalone bundle.
        /// </summary>
        protected HashSet<string> _fileNameTable = new HashSet<string>();

        /// <summary>
        /// Packing bundles kept open between loads. UnloadUnusedAssets and Destroy release them
        /// with Unload(false).
        /// </summary>
        protected Dictionary<string, AssetBundle> _packingAssetBundle = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Every bundle opened through LoadABFromCache, dependencies included, keyed by full path.
        /// Only Destroy clears this table, and it uses Unload(true), which also destroys the assets
        /// loaded from these bundles.
        /// </summary>
        protected Dictionary<string, AssetBundle> _loadedAssetTable = new Dictionary<string, AssetBundle>();

        public AssetBundleTable()
        {
            string bundlesPath = assetBundlesPath;
            // If the folder is missing, both tables stay empty and every path lookup in this class
            // misses.
            if (!Directory.Exists(bundlesPath))
            {
                return;
            }
            string[] files = Directory.GetFiles(bundlesPath);
            int i = 0;
            while (i < files.Length)
            {
                string filePath = files[i];
                string extension = Path.GetExtension(filePath);
                if (extension == string.Empty)
                {
                    this._fileNameTable.Add(Path.GetFileNameWithoutExtension(filePath));
                }
                else if (extension.Equals(".packinginfo"))
                {
                    string pack = Path.GetFileNameWithoutExtension(filePath);
                    string[] keys = File.ReadAllLines(filePath);
                    int j = 0;
                    while (j < keys.Length)
                    {
                        string key = keys[j];
                        if (!this._packingFileTable.ContainsKey(key))
                        {
                            this._packingFileTable.Add(key, pack);
                        }
                        j++;
                    }
                }
                i++;
            }
        }

        protected static string assetBundlesPath
        {
            get
            {
                // Local builds read bundles from a Patch folder four levels above dataPath, and
                // other builds read them from the decompression directory. Both then append the
                // platform folder name.
                if (ContainerLoader.isLocalBuild)
                {
                    string combine = string.Format("{0}/{1}", Application.dataPath, "..\\..\\..\\..\\Patch");
                    return Path.Combine(combine, MaldivesResources.platformDirName);
                }
                return Path.Combine(MaldivesResources.decompressionDirPath, MaldivesResources.platformDirName);
            }
        }

        public AssetBundle _curAssetBundle { get; private set; }

        private void prepareDependencyData()
        {
            // The manifest is read from a bundle file named Android in the bundle folder. That
            // bundle stays open until Destroy.
            string name = "Android";
            string manifestPath = Path.Combine(assetBundlesPath, name);
            _mani_assetBundle = AssetBundle.LoadFromFile(manifestPath);
            _manifest = (_mani_assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest"));
        }

        public void Destroy()
        {
            foreach (KeyValuePair<string, AssetBundle> keyValuePair in _packingAssetBundle)
            {
                if (null != keyValuePair.Value)
                {
                    keyValuePair.Value.Unload(false);
                }
            }
            _packingAssetBundle.Clear();
            foreach (KeyValuePair<string, AssetBundle> keyValuePair in _loadedAssetTable)
            {
                if (null != keyValuePair.Value)
                {
                    keyValuePair.Value.Unload(true);
                }
            }
            _loadedAssetTable.Clear();
            if (_mani_assetBundle != null)
            {
                _mani_assetBundle.Unload(true);
            }
        }

        /// <summary>
        /// Loads the manifest on first use, then returns every direct and indirect dependency it
        /// lists for the bundle.
        /// </summary>
        public string[] GetAssetbundleDependency(string assetName)
        {
            if (_manifest == null)
            {
                prepareDependencyData();
            }
            return _manifest.GetAllDependencies(assetName);
        }

        /// <summary>
        /// Returns null when the hashed name has no standalone bundle. Otherwise it returns a
        /// routine that, once run, sets _curAssetBundle.
        /// </summary>
        public IEnumerator LoadSceneAssetBundleAsync(string assetName)
        {
            string hashString = ResourceManager.MakeMd5(assetName.ToLower());
            if (_fileNameTable.Contains(hashString))
            {
                string fullPath = Path.Combine(assetBundlesPath, hashString);
                return LoadAssetBundleAsync(fullPath);
            }
            return null;
        }

        /// <summary>
        /// prepareLoad opens the dependencies synchronously before the main bundle's asynchronous
        /// request is created and returned.
        /// </summary>
        public AssetBundleCreateRequest LoadAsync(string assetName)
        {
            string hashString = ResourceManager.MakeMd5(assetName.ToLower());
            if (string.IsNullOrEmpty(hashString) || !_fileNameTable.Contains(hashString))
            {
                return null;
            }
            string fullPath = Path.Combine(assetBundlesPath, hashString);
            prepareLoad(hashString);
            return AssetBundle.LoadFromFileAsync(fullPath);
        }

        public AssetBundle LoadSceneAssetBundle(string assetName)
        {
            string hashString = ResourceManager.MakeMd5(assetName.ToLower());
            if (_fileNameTable.Contains(hashString))
            {
                string fullPath = Path.Combine(assetBundlesPath, hashString);
                return LoadAssetBundle(fullPath);
            }
            return null;
        }

        /// <summary>
        /// For a standalone bundle, returns its mainAsset and unloads the bundle data. For a packed
        /// asset, it opens and keeps the pack, finds the first asset name containing the
        /// lower-cased name (or the path if no name is given), and loads that asset. It returns
        /// default for an unknown hash, a pack that failed to open, or no match.
        /// </summary>
        public T LoadAssetBundle<T>(string assetPath, string name) where T : class
        {
            string lower = assetPath.ToLower();
            string hashString = ResourceManager.MakeMd5(lower);
            if (_fileNameTable.Contains(hashString))
            {
                string fullPath = Path.Combine(assetBundlesPath, hashString);
                AssetBundle assetBundle = LoadAssetBundle(fullPath);
                T result = assetBundle.mainAsset as T;
                assetBundle.Unload(false);
                return result;
            }
            string packName;
            if (_packingFileTable.TryGetValue(hashString, out packName))
            {
                string packPath = Path.Combine(assetBundlesPath, packName);
                AssetBundle packBundle = LoadPackingAssetBundle(packPath);
                if (null == packBundle)
                {
                    return default(T);
                }
                // The match is a substring test on the pack's lower-case full asset names. For
                // example, "hero" matches "assets/char/hero.prefab", but so does any earlier name
                // that contains "hero", and the first one in GetAllAssetNames order wins.
                string assetNameWithFullPath = getAssetNameWithFullPath(packBundle.GetAllAssetNames(), (name == null) ? assetPath : name);
                if (!packBundle.Contains(assetNameWithFullPath))
                {
                    return default(T);
                }
                return packBundle.LoadAsset(assetNameWithFullPath) as T;
            }
            return default(T);
        }

        public string FindPacknameInTable(string assetPath, string name)
        {
            string lower = assetPath.ToLower();
            string key = ResourceManager.MakeMd5(lower);
            string result;
            if (_packingFileTable.TryGetValue(key, out result))
            {
                return result;
            }
            return null;
        }

        private string getAssetNameWithFullPath(string[] assetNames, string assetPath)
        {
            foreach (string assetName in assetNames)
            {
                if (assetName.Contains(assetPath.ToLower()))
                {
                    return assetName;
                }
            }
            return null;
        }

        private AssetBundle LoadPackingAssetBundle(string fullPath)
        {
            AssetBundle assetBundle;
            // The opened pack is cached even when it is null, so a pack that failed to open
            // returns null until UnloadUnusedAssets or Destroy clears this table.
            if (_packingAssetBundle.TryGetValue(fullPath, out assetBundle))
            {
                return assetBundle;
            }
            assetBundle = LoadAssetBundle(fullPath);
            _packingAssetBundle.Add(fullPath, assetBundle);
            return assetBundle;
        }

        public void UnloadUnusedAssets()
        {
            foreach (KeyValuePair<string, AssetBundle> keyValuePair in _packingAssetBundle)
            {
                if (null != keyValuePair.Value)
                {
                    keyValuePair.Value.Unload(false);
                }
            }
            _packingAssetBundle.Clear();
        }

        public IEnumerator LoadAssetBundleAsync(string fullPath)
        {
            // Loads through the WWW cache with version 1. If the request has no error but yields
            // no bundle, the bundle file on disk is deleted. If the request has an error, nothing
            // is changed.
            using (WWW www = WWW.LoadFromCacheOrDownload("file://" + fullPath, 1))
            {
                yield return www;
                if (www.error == null)
                {
                    if (www.assetBundle != null)
                    {
                        _curAssetBundle = www.assetBundle;
                    }
                    else if (File.Exists(fullPath))
                    {
                        File.Delete(fullPath);
                    }
                }
            }
            yield break;
        }

        private AssetBundle LoadABFromCache(string path)
        {
            AssetBundle assetBundle;
            // The first open of a path adds it to the cache. Later calls reuse the cached bundle.
            if (!_loadedAssetTable.TryGetValue(path, out assetBundle))
            {
                assetBundle = AssetBundle.LoadFromFile(path);
                _loadedAssetTable.Add(path, assetBundle);
            }
            else if (assetBundle == null)
            {
                assetBundle = AssetBundle.LoadFromFile(path);
                _loadedAssetTable[path] = assetBundle;
            }
            return assetBundle;
        }

        private void prepareLoad(string bundleName)
        {
            // Dependency names from the manifest are used directly as file names in the bundle
            // folder.
            foreach (string dependency in GetAssetbundleDependency(bundleName))
            {
                string path = Path.Combine(assetBundlesPath, dependency);
                LoadABFromCache(path);
            }
        }

        private AssetBundle LoadAssetBundle(string fullPath)
        {
            // The bundle's dependencies are opened first, then the bundle itself, both through the
            // cache.
            prepareLoad(Path.GetFileNameWithoutExtension(fullPath));
            return LoadABFromCache(fullPath);
        }
    }

    /// <summary>
    /// Returns the lower-case hex MD5 of the string's UTF-8 bytes. Each byte is padded to two
    /// digits (0x0a becomes "0a"), so the result is 32 characters long.
    /// </summary>
    public static string MakeMd5(string src)
    {
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        byte[] bytes = encoding.GetBytes(src);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(bytes);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            stringBuilder.Append(Convert.ToString(hash[i], 16).PadLeft(2, '0'));
        }
        return stringBuilder.ToString().PadLeft(32, '0');
    }

    /// <summary>
    /// Replaces each material's shader with the one Shader.Find returns for the same name, across
    /// all renderers including inactive children. The shared materials are changed, so every object
    /// using them sees the change.
    /// </summary>
    public static void RelinkShader(GameObject go)
    {
        if (null != go)
        {
            foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
            {
                if (renderer.sharedMaterials != null)
                {
                    foreach (Material material in renderer.sharedMaterials)
                    {
                        if (material != null && material.shader != null)
                        {
                            material.shader = Shader.Find(material.shader.name);
                        }
                    }
                }
            }
        }
    }

    public static void RelinkShader(Scene scene)
    {
        // Starts the coroutine by name on the singleton. The coroutine waits until the scene
        // reports itself loaded.
        ResourceManager.instance.StartCoroutine("RelinkShaderAsync", scene);
    }

    private IEnumerator RelinkShaderAsync(Scene scene)
    {
        yield return new WaitUntil(() => scene.isLoaded);
        CrashTest.Log("RelinkShaderAsync RelinkShader", new object[0]);
        GameObject[] roots = scene.GetRootGameObjects();
        if (roots != null)
        {
            foreach (GameObject root in roots)
            {
                RelinkShader(root);
            }
        }
        Resources.UnloadUnusedAssets();
        yield break;
    }
}
