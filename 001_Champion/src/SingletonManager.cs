/*
 * Keeps one persistent manager. On Awake it loads every GameObject under Resources/Singletons and
 * records, for each MonoSingleton component type, the first prefab found. For each such type it
 * finds the live instances in the open scenes. A lone instance is detached from a parent that has
 * no MonoSingleton, and when there are several, the one with the earliest CreateTime is kept and
 * the rest are destroyed. A second manager destroys its own GameObject, so the first one keeps the
 * cache across scene loads.
 */
using System;
using System.Collections.Generic;
using Champion.Util;
using UnityEngine;


public class SingletonManager : MonoBehaviour
{
    private Dictionary<Type, GameObject> _cachedObjects;
    public string _resourcePath = "Singletons";
    private static SingletonManager _instance;

    public static SingletonManager Instance
    {
        get { return _instance; }
    }

    public IDictionary<Type, GameObject> CachedObject
    {
        get { return _cachedObjects; }
    }

    #region Init

    void Awake()
    {
        if (_instance == null)
        {
            // save instance
            _instance = this;

            _cachedObjects = new Dictionary<Type, GameObject>();

            // Keep game instance between scene.
            DontDestroyOnLoad(gameObject);

            ObjectCaching();
        }
        else
        {
            GameObjectUtils.SafeDestroy(gameObject);
        }
    }

    #endregion Init

    private void ObjectCaching()
    {
        // Returns early only when entries already exist. Awake creates an empty dictionary right
        // before calling this method.
        if (_cachedObjects != null && _cachedObjects.Count > 0)
        {
            // Do nothing, because caching ware done.
            return;
        }

        // Get singleton resources.
        UnityEngine.Object[] objects = Resources.LoadAll(_resourcePath, typeof(GameObject));
        foreach (GameObject singletonGo in objects)
        {
            // The cache key is the runtime type of the first MonoSingleton component on the
            // prefab.
            MonoSingleton monoSingleton = singletonGo.GetComponent<MonoSingleton>();
            if (null == monoSingleton)
            {
                // Non monoSingleton.
                continue;
            }

            // When several prefabs share a type, the first one loaded is cached, but each later
            // one still triggers the scene scan below.
            if (!_cachedObjects.ContainsKey(monoSingleton.GetType()))
            {
                // Cache object if it does not exist.
                _cachedObjects.Add(monoSingleton.GetType(), singletonGo);
            }

            // Find out all object in current scene.
            MonoSingleton[] currentExistingISingleton = Array.ConvertAll<UnityEngine.Object, MonoSingleton>(
                FindObjectsOfType(monoSingleton.GetType()), o => (MonoSingleton)o);
            MonoSingleton obsoleteISingleton = null;
            if (currentExistingISingleton.Length == 0)
            {
                // Do nothing, if there is no monoSingleton return value.
                continue;
            }

            // 모든 m_CreatTime Update
            foreach (MonoSingleton monoSingletonIter in currentExistingISingleton)
            {
                // Instances without a valid create time are stamped before any comparison, so the
                // sort below has a value for each of them.
                if (!monoSingletonIter.IsValidCreateTime())
                    monoSingletonIter.SetCreateTime();
            }


            if (currentExistingISingleton.Length == 1)
            {
                // Only one, keep isingleton.
                obsoleteISingleton = currentExistingISingleton[0];

                // remove parent if it's singleton held other object.
                if (null != obsoleteISingleton.transform.parent)
                {
                    MonoSingleton parentMonoSinleton = obsoleteISingleton.transform.parent.GetComponent<MonoSingleton>();
                    if (null == parentMonoSinleton)
                    {
                        // parent object doesn't singleton, remove transfrom info.
                        obsoleteISingleton.transform.parent = null;
                    }
                }
            }
            else
            {
                // Sorting by ascending CreateTime puts the oldest instance at index 0, and it
                // survives. Example: times 5, 2, 9 sort to 2, 5, 9, and the instances stamped 5
                // and 9 are destroyed.
                Array.Sort(currentExistingISingleton,
                    (MonoSingleton lhs, MonoSingleton rhs) =>
                    {
                        if (null != lhs && null != rhs)
                        {
                            return lhs.CreateTime.CompareTo(rhs.CreateTime);
                        }
                        throw new ArgumentException("object is not a MonoSingleton");
                    });

                // More than one, keep older one and delete other copy.
                obsoleteISingleton = currentExistingISingleton[0];
                for (int i = 1; i < currentExistingISingleton.Length; i++)
                {
                    GameObjectUtils.SafeDestroy(currentExistingISingleton[i].gameObject);
                }

            }
        }

    }
};
