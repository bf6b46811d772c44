/*
 * Contracts for load state, for playback with an optional finish callback, and for preloading or
 * compiling PreloadData onto a GameObject owner.
 */
using UnityEngine;

namespace Champion
{
	public interface ILoadable
	{
		bool isLoaded { get; }
	}

	public delegate void PlayableCallback(IPlayable target);

	public interface IPlayable
	{
		void Play(PlayableCallback finished = null);

		int Count { get; }
	}

	public interface IPreload
	{
		bool isDone { get; }

		void Preload(PreloadData data);
	}

	public interface IPreloadable
	{
		void Compile(GameObject owner, PreloadData data);
	}
}
