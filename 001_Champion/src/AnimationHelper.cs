using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a character's named clips on its Animation component and tells when one starts,
/// loops or ends. The time advances each frame by the clip's speed (SetSpeed); a clip the
/// component does not hold lasts one second. Restore goes back to the last looping clip.
/// </summary>
public class AnimationHelper : MonoBehaviour, Champion.IPreload
{
	const float DefaultLength = 1f;

	public event Action<string> onStarted;
	public event Action<string> onLoop;
	public event Action<string> onFinished;

	readonly Dictionary<string, float> speeds = new Dictionary<string, float>();
	readonly Dictionary<string, Action<string>> finishedCallbacks = new Dictionary<string, Action<string>>();

	bool loop;
	bool playing;
	string queued;
	bool paused;
	string lastLoop;

	/// <summary>The clip playing (or last played).</summary>
	public string current { get; private set; }

	/// <summary>Seconds into the current clip.</summary>
	public float animTime { get; set; }

	public float animSpeed
	{
		get
		{
			float speed;
			return current != null && speeds.TryGetValue(current, out speed) ? speed : 1f;
		}
	}

	/// <summary>Names the parts this helper animates (a body part's helper).</summary>
	public string helperId { get; private set; }

	public void SetHelperId(string id)
	{
		helperId = id;
	}

	/// <summary>The clips are on the Animation component: nothing is left to load.</summary>
	public bool isDone { get { return true; } }

	/// <summary>Notes the fight's clips that this character lacks.</summary>
	public void Preload(PreloadData data)
	{
		foreach (string animName in data.animations)
			if (!IsExist(animName))
				Debug.Log(string.Format("AnimationHelper {0}: no clip {1}", name, animName));
	}

	public bool IsExist(string animName)
	{
		Animation anim = GetComponent<Animation>();
		return anim != null && anim.GetClip(animName) != null;
	}

	public void Play(string animName, bool loop = false)
	{
		Play(animName, 0f, loop);
	}

	public void Play(string animName, float blendTime, bool loop)
	{
		current = animName;
		queued = null;
		this.loop = loop;
		if (loop)
			lastLoop = animName;
		animTime = 0f;
		playing = true;
		paused = false;
		Animation anim = GetComponent<Animation>();
		if (anim != null)
			anim.Play(animName);
		if (onStarted != null)
			onStarted(animName);
	}

	/// <summary>Loops the clip once the current one has ended (at once when nothing plays).</summary>
	public void PlayQueue(string animName)
	{
		if (playing && !loop)
			queued = animName;
		else
			Play(animName, true);
	}

	public void SetSpeed(string animName, float speed)
	{
		speeds[animName] = speed;
	}

	public void Pause() { paused = true; }
	public void Resume() { paused = false; }

	public void Stop()
	{
		playing = false;
	}

	/// <summary>Plays the last looping clip again (after a one-off gesture).</summary>
	public void Restore()
	{
		if (!string.IsNullOrEmpty(lastLoop))
			Play(lastLoop, true);
	}

	public void ClearCallbacks()
	{
		onStarted = null;
		onLoop = null;
		onFinished = null;
		finishedCallbacks.Clear();
	}

	public void AddOnFinishedCallback(string key, Action<string> callback)
	{
		finishedCallbacks[key] = callback;
	}

	public void RemoveOnFinishedCallback(string key)
	{
		finishedCallbacks.Remove(key);
	}

	float Length(string animName)
	{
		Animation anim = GetComponent<Animation>();
		AnimationState state = anim != null ? anim[animName] : null;
		return state != null && state.length > 0f ? state.length : DefaultLength;
	}

	void Update()
	{
		if (!playing || paused || current == null)
			return;
		animTime += Time.deltaTime * animSpeed;
		float length = Length(current);
		if (animTime < length)
			return;
		string name = current;
		if (loop)
		{
			animTime -= length;
			if (onLoop != null)
				onLoop(name);
			return;
		}
		playing = false;
		if (onFinished != null)
			onFinished(name);
		foreach (Action<string> callback in new List<Action<string>>(finishedCallbacks.Values))
			callback(name);
		if (!playing && queued != null)
		{
			string next = queued;
			queued = null;
			Play(next, true);
		}
	}
}
