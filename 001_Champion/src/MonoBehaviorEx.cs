using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutine helpers: StartCoroutine with an error callback (an exception thrown by the routine,
/// or by an IEnumerator it yields, ends it and goes to onError instead of the engine), and a
/// wait in real time.
/// </summary>
public static class MonoBehaviorEx
{
	public static Coroutine StartCoroutine(this MonoBehaviour owner, IEnumerator routine, Action<Exception> onError)
	{
		return owner.StartCoroutine(Guard(routine, onError));
	}

	private static IEnumerator Guard(IEnumerator routine, Action<Exception> onError)
	{
		Exception error = null;
		Action<Exception> fail = e => { if (error == null) error = e; };
		while (error == null)
		{
			try
			{
				if (!routine.MoveNext())
					yield break;
			}
			catch (Exception e)
			{
				error = e;
				break;
			}
			IEnumerator nested = routine.Current as IEnumerator;
			yield return nested != null ? Guard(nested, fail) : routine.Current;
		}
		if (error != null && onError != null)
			onError(error);
	}

	public static Coroutine WaitForRealSeconds(this MonoBehaviour owner, float seconds)
	{
		return owner.StartCoroutine(WaitRealtime(seconds));
	}

	private static IEnumerator WaitRealtime(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
			yield return null;
	}
}
