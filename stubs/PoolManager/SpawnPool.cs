// Stand-in for the pooling library's SpawnPool (PathologicalGames): a named group of reusable instances.
// Only what the program calls: prefabs, group, poolName, Spawn and Despawn.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        private readonly List<Transform> despawned = new List<Transform>();

        public Transform group { get { return transform; } }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab.transform);
        }

        /// <summary>
        /// Reuses a despawned instance of the same prefab when there is one, else makes a new one;
        /// the instance is told OnSpawned with this pool.
        /// </summary>
        public Transform Spawn(Transform prefab)
        {
            prefabs[prefab.name] = prefab;
            Transform instance = despawned.Find(t => t != null && t.name == prefab.name);
            if (instance != null)
                despawned.Remove(instance);
            else
            {
                instance = InstanceHandler.InstantiatePrefab(prefab.gameObject, prefab.position, prefab.rotation).transform;
                instance.name = prefab.name;
            }
            instance.parent = group;
            instance.gameObject.SetActive(true);
            instance.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, group);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (instance == null || despawned.Contains(instance))
                return;
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.parent = parent;
            instance.gameObject.SetActive(false);
            despawned.Add(instance);
        }
    }
}
