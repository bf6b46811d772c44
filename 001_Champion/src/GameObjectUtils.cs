using UnityEngine;

/// <summary>
/// Most callers name Champion.UI.GameObjectUtils without importing its namespace; its static
/// members are reached through this global name as well, and as extensions (they hand on to it).
/// </summary>
public static class GameObjectUtils
{
	public static GameObject AttatchObject(this Transform parent, GameObject prefab) { return Champion.UI.GameObjectUtils.AttatchObject(parent, prefab); }
	public static GameObject AttatchObject(this Transform parent, string prefabPath) { return Champion.UI.GameObjectUtils.AttatchObject(parent, prefabPath); }
	public static T AttatchObject<T>(this Transform parent, GameObject prefab) where T : Component { return Champion.UI.GameObjectUtils.AttatchObject<T>(parent, prefab); }
	public static T AttatchObject<T>(this Transform parent, string prefabPath) where T : Component { return Champion.UI.GameObjectUtils.AttatchObject<T>(parent, prefabPath); }
	public static T AttatchObject<T>(this Transform parent, T prefab) where T : Component { return Champion.UI.GameObjectUtils.AttatchObject<T>(parent, prefab); }
	public static GameObject InstanceObject(GameObject prefab) { return Champion.UI.GameObjectUtils.InstanceObject(prefab); }
	public static void SafeDestroy(this Object target) { Champion.UI.GameObjectUtils.SafeDestroy(target); }
	public static void SetLayer(GameObject target, int layer, bool includeChildren) { Champion.UI.GameObjectUtils.SetLayer(target, layer, includeChildren); }
}
