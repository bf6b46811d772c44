// Stand-in for the pooling library's SpawnPoolsDict (PathologicalGames): the registry of pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        /// <summary>A new pool on its own object, registered under its name.</summary>
        public SpawnPool Create(string poolName)
        {
            var pool = new GameObject(poolName).AddComponent<SpawnPool>();
            pool.poolName = poolName;
            this[poolName] = pool;
            return pool;
        }

        public bool Destroy(string poolName)
        {
            SpawnPool pool;
            if (!TryGetValue(poolName, out pool))
                return false;
            Remove(poolName);
            if (pool != null)
                Object.Destroy(pool.gameObject);
            return true;
        }
    }
}
