using System;
using UnityEngine;

/// <summary>
/// Base of the scene-wide managers. SingletonManager orders copies by CreateTime and keeps the
/// oldest; Restart calls OnReset on every live one.
/// </summary>
public abstract class MonoSingleton : MonoBehaviour
{
	private static long _createCounter;

	public long CreateTime { get; private set; }

	public bool IsValidCreateTime()
	{
		return CreateTime > 0;
	}

	public void SetCreateTime()
	{
		CreateTime = ++_createCounter;
	}

	/// <summary>True (the rule) lets a scene load take the object; the managers that outlive a restart (Config, AdManager) say false.</summary>
	public virtual bool destroyOnLoad { get { return true; } }

	public virtual void Init()
	{
	}

	/// <summary>Takes the player's state (e.g. the sections of Game/requestGameData).</summary>
	public virtual void Init(Intent it)
	{
	}

	public virtual void OnReset()
	{
	}
}

/// <summary>
/// Per-type access: instance finds the one in the scene, else builds it from the cached
/// Resources/Singletons prefab, else on a new GameObject; Init() runs once when it is found.
/// </summary>
public abstract class MonoSingleton<T> : MonoSingleton where T : MonoSingleton<T>
{
	private static T _instance;

	public static bool available
	{
		get { return _instance != null || FindObjectOfType<T>() != null; }
	}

	public static T instance
	{
		get
		{
			if (_instance != null)
				return _instance;

			T found = FindObjectOfType<T>();
			if (found == null)
			{
				GameObject prefab;
				SingletonManager manager = SingletonManager.Instance;
				if (manager != null && manager.CachedObject != null && manager.CachedObject.TryGetValue(typeof(T), out prefab))
					found = ((GameObject)Instantiate(prefab)).GetComponent<T>();
				if (found == null)
					found = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			_instance = found;
			if (!found.IsValidCreateTime())
				found.SetCreateTime();
			if (!found.destroyOnLoad)
				DontDestroyOnLoad(found.gameObject);
			found.Init();
			return _instance;
		}
	}
}
