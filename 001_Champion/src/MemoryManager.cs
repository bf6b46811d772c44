using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frees what the game holds but no longer shows: each registered holder (panels, loaded
/// resources) drops its unused part on UnloadUnusedAssets; UnloadAll also frees the engine's
/// unused assets and, with collect, runs the garbage collector.
/// </summary>
public static class MemoryManager
{
	static readonly List<IMemoryHandler> handlers = new List<IMemoryHandler>();

	public static void Add(IMemoryHandler handler)
	{
		if (handler != null && !handlers.Contains(handler))
			handlers.Add(handler);
	}

	public static void Remove(IMemoryHandler handler)
	{
		handlers.Remove(handler);
	}

	public static void UnloadUnusedAssets()
	{
		foreach (IMemoryHandler handler in handlers.ToArray())
			handler.UnloadUnusedAssets();
	}

	public static void UnloadAll(bool collect = false)
	{
		UnloadUnusedAssets();
		Resources.UnloadUnusedAssets();
		if (collect)
			System.GC.Collect();
	}
}
