// Stands in for the engine's asset bundles. No bundle is shipped: opening a file that is absent gives null, as in the
// engine; a bundle file that exists opens but holds no loadable assets.
using System;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public Object mainAsset { get { return null; } }
        public static AssetBundle LoadFromFile(string path)
        {
            return path != null && File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { bundle = LoadFromFile(path) };
            r.Finish();
            return r;
        }
        public Object LoadAsset(string name) { return null; }
        public Object LoadAsset(string name, Type type) { return null; }
        public T LoadAsset<T>(string name) where T : Object { return null; }
        public AssetBundleRequest LoadAssetAsync(string name) { var r = new AssetBundleRequest(); r.Finish(); return r; }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name); }
        public bool Contains(string name) { return false; }
        public string[] GetAllAssetNames() { return new string[0]; }
        public void Unload(bool unloadAllLoadedObjects) { isDestroyed = true; }
    }
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        public AssetBundle assetBundle { get { return bundle; } }
    }
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return null; } }
    }
    public class AssetBundleManifest : Object
    {
        public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
    }
}
