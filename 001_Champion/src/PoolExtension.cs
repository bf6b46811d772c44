using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// The game's use of the pooling library: named pools of effect and UI instances (registered in
/// PoolManager.Pools), spawning a prefab by name into a pool, and despawning one instance or a whole pool.
/// A prefab the pool does not know yet is loaded from "prefabs/effects/&lt;name&gt;".
/// </summary>
public class PoolExtension : MonoSingleton<PoolExtension>
{
    public const string DefaultPrefabPath = "prefabs/effects";

    /// <summary>The pools the fight and its panels use.</summary>
    public static class PoolName
    {
        public const string RoundEffect = "RoundEffect";
        public const string DamageEffect = "DamageEffect";
        public const string HitEffect = "HitEffect";
        public const string FlashEffect = "FlashEffect";
        public const string Sponsor = "Sponsor";
        public const string SkillShop = "SkillShop";
    }

    private static readonly Dictionary<GameObject, string> owners = new Dictionary<GameObject, string>();
    private static readonly string[] fightPools = { PoolName.RoundEffect, PoolName.DamageEffect, PoolName.HitEffect, PoolName.FlashEffect, "GroggyEffect", "TextEffect", "Etc" };

    public static bool IsPoolExists(string poolName)
    {
        return !string.IsNullOrEmpty(poolName) && PoolManager.Pools.ContainsKey(poolName);
    }

    private static SpawnPool Find(string poolName)
    {
        SpawnPool pool;
        return poolName != null && PoolManager.Pools.TryGetValue(poolName, out pool) ? pool : null;
    }

    /// <summary>Makes the pools a fight spawns into.</summary>
    public void InitPools()
    {
        foreach (string name in fightPools) name.CreatePool();
    }

    /// <summary>Spawns and despawns once each prefab a pool holds, so the first real spawn finds an instance ready.</summary>
    public void PreRendering(MonoBehaviour owner, string poolName)
    {
        SpawnPool pool = Find(poolName);
        if (pool == null) return;
        foreach (Transform prefab in new List<Transform>(pool.prefabs.Values))
            if (prefab != null) pool.Despawn(pool.Spawn(prefab));
    }

    /// <summary>A pool kept in a prefab (its SpawnPool with the prefabs it holds), made under the given name.</summary>
    public static SpawnPool LoadPool(string poolName, string path, bool dontDestroyOnLoad)
    {
        SpawnPool pool = Find(poolName);
        if (pool != null) return pool;
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null || prefab.GetComponent<SpawnPool>() == null)
            return poolName.CreatePool();
        GameObject go = Instantiate(prefab);
        pool = go.GetComponent<SpawnPool>();
        pool.poolName = poolName;
        PoolManager.Pools[poolName] = pool;
        if (dontDestroyOnLoad) DontDestroyOnLoad(go);
        return pool;
    }

    public static void DestroyPool(string poolName)
    {
        PoolManager.Pools.Destroy(poolName);
    }

    /// <summary>Loads a prefab from path into the pool; null when there is no such prefab.</summary>
    public static GameObject Load(string poolName, string prefabName, string path)
    {
        GameObject prefab = Resources.Load<GameObject>(string.IsNullOrEmpty(path) ? prefabName : path.TrimEnd('/') + "/" + prefabName);
        if (prefab == null) return null;
        poolName.CreatePool().prefabs[prefabName] = prefab.transform;
        return prefab;
    }

    public static bool IsSpawnPrefab(string poolName, string prefabName)
    {
        SpawnPool pool = Find(poolName);
        return pool != null && pool.prefabs.ContainsKey(prefabName);
    }

    public static GameObject Spawn(string poolName, string prefabName)
    {
        return Spawn(poolName, prefabName, (Transform)null);
    }

    public static GameObject Spawn(string poolName, string prefabName, GameObject parent)
    {
        return Spawn(poolName, prefabName, parent != null ? parent.transform : null);
    }

    /// <summary>An instance of the named prefab from the pool, under parent when one is given.</summary>
    public static GameObject Spawn(string poolName, string prefabName, Transform parent)
    {
        if (string.IsNullOrEmpty(prefabName)) return null;
        if (!IsSpawnPrefab(poolName, prefabName) && Load(poolName, prefabName, DefaultPrefabPath) == null)
            return null;
        SpawnPool pool = Find(poolName);
        Transform instance = pool.Spawn(pool.prefabs[prefabName]);
        owners[instance.gameObject] = poolName;
        if (parent != null)
        {
            instance.parent = parent;
            instance.localPosition = Vector3.zero;
            instance.localScale = Vector3.one;
        }
        return instance.gameObject;
    }

    /// <summary>Whether the object is one of the pool's instances (spawned or waiting).</summary>
    public static bool IsInstanced(string poolName, GameObject instance)
    {
        string owner;
        return instance != null && owners.TryGetValue(instance, out owner) && owner == poolName;
    }

    /// <summary>Whether the object is out of the pool now (spawned and active).</summary>
    public static bool IsSpawned(string poolName, GameObject instance)
    {
        return IsInstanced(poolName, instance) && instance.activeSelf;
    }

    public void DespawnEffect(string poolName, GameObject instance)
    {
        SpawnPool pool = Find(poolName);
        if (pool != null && instance != null) pool.Despawn(instance.transform);
    }

    /// <summary>Puts back every active instance the pool has given out.</summary>
    public static void DespawnAll(string poolName)
    {
        SpawnPool pool = Find(poolName);
        if (pool == null) return;
        foreach (KeyValuePair<GameObject, string> kv in new List<KeyValuePair<GameObject, string>>(owners))
        {
            if (kv.Key == null) owners.Remove(kv.Key);
            else if (kv.Value == poolName && kv.Key.activeSelf) pool.Despawn(kv.Key.transform);
        }
    }
}
