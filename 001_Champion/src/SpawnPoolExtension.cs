using PathologicalGames;

/// <summary>A pool by its name: the registered one, or a new one registered under the name.</summary>
public static class SpawnPoolExtension
{
    public static SpawnPool CreatePool(this string poolName)
    {
        if (string.IsNullOrEmpty(poolName)) return null;
        SpawnPool pool;
        if (PoolManager.Pools.TryGetValue(poolName, out pool) && pool != null) return pool;
        return PoolManager.Pools.Create(poolName);
    }
}
