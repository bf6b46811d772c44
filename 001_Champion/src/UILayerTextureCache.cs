/*
 * Holds textures in a static two-level map, from panel-layer key to texture key to Texture, that
 * lives for the whole process. Most methods strip "(Clone)" from the panel key, so an instantiated
 * copy shares its source's entry. A panel must be registered before AddTextureCache stores into
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UILayerTextureCache {
    private static Dictionary<string, Dictionary<string, Texture>> _dicUIPanelLayerCache = new Dictionary<string, Dictionary<string, Texture>>();

    public static bool GetUIPanelLayer(string sPanelLayerKey, string sCacheTextureKey){

        if (_dicUIPanelLayerCache.ContainsKey(sPanelLayerKey)) {
            return true;
        }
        return false;
    }

    public static Texture GetUIPanelLayer(string sPanelLayerKey, string sCacheTextureKey, Texture texture){
        Texture tex = null;
        
        // The key is checked as given, before any "(Clone)" stripping.
        if (_dicUIPanelLayerCache.ContainsKey(sPanelLayerKey)) {
            tex = GetTextureCache(sPanelLayerKey, sCacheTextureKey);
        }
        return tex;
    }

    public static void AddUIPanelLayer(string sPanelLayerKey){
        // "Shop(Clone)" becomes "Shop". Re-adding an existing key does nothing.
        string key = sPanelLayerKey.Replace("(Clone)", string.Empty);
        if (_dicUIPanelLayerCache.ContainsKey(key)) {
            return;
        }
        
        _dicUIPanelLayerCache.Add(key, new Dictionary<string, Texture>());
    }

    public static void RemoveUIPanelLayer(string sPanelLayerKey){
        sPanelLayerKey = sPanelLayerKey.Replace("(Clone)", string.Empty);
        // The indexer throws KeyNotFoundException for an unregistered panel.
        _dicUIPanelLayerCache[sPanelLayerKey].Clear();
        _dicUIPanelLayerCache.Remove(sPanelLayerKey);
    }

    public static void AddTextureCache(string sPanelLayerKey, string sCacheTextureKey, Texture texture){
        sPanelLayerKey = sPanelLayerKey.Replace("(Clone)", string.Empty);
        // Dictionary.Add throws if the panel is unregistered or the texture key already exists.
        _dicUIPanelLayerCache[sPanelLayerKey].Add(sCacheTextureKey, texture);
    }

    public static Texture GetTextureCache(string sPanelLayerKey, string sCacheTextureKey){
        
        Texture tex = null;

        sPanelLayerKey = sPanelLayerKey.Replace("(Clone)", string.Empty);
        if (!_dicUIPanelLayerCache.ContainsKey(sPanelLayerKey)) {
            // A lookup on an unknown panel registers it, leaving an empty entry.
            AddUIPanelLayer(sPanelLayerKey);
        }
        
        if (_dicUIPanelLayerCache[sPanelLayerKey].ContainsKey(sCacheTextureKey)) {
            tex = _dicUIPanelLayerCache[sPanelLayerKey][sCacheTextureKey];
        }
        return tex;
    }
}
