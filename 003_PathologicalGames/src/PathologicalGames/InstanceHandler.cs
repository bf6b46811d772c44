/*
 * Routes prefab instantiation and destruction through optional delegates, falling back to
 * GameObject.Instantiate and Object.Destroy when none is set. Code can assign InstantiateDelegates
 * and DestroyDelegates to supply its own creation or disposal, and the internal helpers check them
 * on every call, so a change takes effect immediately.
 */
using UnityEngine;


namespace PathologicalGames
{
    public static class InstanceHandler
    {
        public delegate GameObject InstantiateDelegate(GameObject prefab,
                                                       Vector3 pos,
                                                       Quaternion rot);

        public delegate void DestroyDelegate(GameObject instance);

        public static InstanceHandler.InstantiateDelegate InstantiateDelegates;

        public static InstanceHandler.DestroyDelegate DestroyDelegates;


        internal static GameObject InstantiatePrefab(GameObject prefab, 
                                                     Vector3 pos, 
                                                     Quaternion rot)
        {
            if (InstantiateDelegates != null)
            {
                // If several handlers are combined, all run and the object returned is the last
                // handler's.
                return InstantiateDelegates(prefab, pos, rot);
            }
            else
            {
                return (GameObject)GameObject.Instantiate(prefab, pos, rot);
            }
        }

        internal static void DestroyInstance(GameObject instance)
        {
            if (DestroyDelegates != null)
            {
                DestroyDelegates(instance);
            }
            else
            {
                UnityEngine.Object.Destroy(instance);
            }
        }
    }
}
