/*
 * Holds one shared static dictionary of spawn pools for global lookup.
 */
using UnityEngine;


namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}
}
