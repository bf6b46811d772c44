/*
 * Static game clock that turns real frame time into scaled round time. Init sets the round length
 * and the real seconds it should take, which gives RoundTimeScale. Update advances the totals once
 * per real-time instant, and the elapsed round time is clamped to the round unless time is
 * infinite. Two match types read from GameManager always force infinite time.
 */
using UnityEngine;

public static class GameTime
{
	public static float RoundPlayTime					{ get; private set; } = 0f;
	public static float RealTimePerRound				{ get; private set; } = 0f;
	public static float RoundTimeScale					{ get; private set; } = 0f;

	/// <summary>
	/// The setter clamps to 0..RoundPlayTime unless time is infinite, so Update and
	/// ContorlRoundTime can never push a finite round past its end.
	/// </summary>
	public static float elapsedRoundTime
	{
		get
		{ 
			return _ElapsedRoundTime;
		}

		private set
		{
			if (isInfiniteTime)
			{
				_ElapsedRoundTime = value;
				return;
			}
		
			_ElapsedRoundTime = Mathf.Clamp(value, 0, RoundPlayTime);
		}
	}

	public static float leftRoundTime
	{
		get
		{ 
			if (isInfiniteTime)
			{
				return float.MaxValue;
			}

			return Mathf.Clamp(RoundPlayTime - elapsedRoundTime, 0, RoundPlayTime);
		}
	}
	
	public static float deltaTime								{ get; private set; } = 0f;
	public static float deltaRoundTime							{ get; private set; } = 0f;

	public static float totalRoundTime							{ get; private set; } = 0f;
	public static float totalTime								{ get; private set; } = 0f;

	/// <summary>
	/// For Challenge_HoF and Paok the getter returns true whatever _InfiniteTime holds, so Reset
	/// clearing the flag has no effect on those match types.
	/// </summary>
	public static bool isInfiniteTime
	{
		get
		{ 
			if (GameManager.instance.matchType == Evdebex.MatchRound.MatchType.Challenge_HoF 
				|| GameManager.instance.matchType == Evdebex.MatchRound.MatchType.Paok)
			{
				return true;
			}

			return _InfiniteTime;
		}

		set
		{
			_InfiniteTime = value;
		}
	}

	private static float _LastUpdateTime = 0f;
	private static float _ElapsedRoundTime = 0f;
	private static bool _InfiniteTime = false;

	public static void Init(float roundTime, float timePerRound)
	{
		// A zero argument returns before anything is assigned, so the previous length and scale
		// stay in force.
		if (roundTime == 0f || timePerRound == 0f)
		{
			return;
		}

		RoundPlayTime = roundTime;
		RealTimePerRound = timePerRound;
		// Example: Init(180, 60) gives a scale of 3, so each real second advances 3 round seconds.
		RoundTimeScale = Mathf.Max(0f, RoundPlayTime / RealTimePerRound);
	}

	public static void Reset()
	{
		elapsedRoundTime = 0f;
		deltaTime = 0f;
		deltaRoundTime = 0f;
		totalRoundTime = 0f;
		totalTime = 0f;
		isInfiniteTime = false;
	}

    public static void ResetRound()
    {
		elapsedRoundTime = 0f;
	}

	public static void Update(float time)
	{
		// Only the first call in the same Time.realtimeSinceStartup instant is applied, so
		// repeated calls within one frame do not advance time twice.
		if (_LastUpdateTime == Time.realtimeSinceStartup)
		{
			return;
		}
		_LastUpdateTime = Time.realtimeSinceStartup;
			
		deltaTime = time;
		// The step is capped by the round time left. With a scale of 3, a time of 0.5 and 1.0
		// left, the result is min(1.0, 1.5) = 1.0. Under infinite time the cap is float.MaxValue.
		deltaRoundTime = Mathf.Min(leftRoundTime, RoundTimeScale * deltaTime);

		if (deltaTime == 0f)
		{
			return;
		}

		totalTime += deltaTime;
		// Only elapsedRoundTime is clamped, and ResetRound resets only that value, so
		// totalRoundTime keeps growing across rounds.
		elapsedRoundTime += deltaRoundTime;
		totalRoundTime += deltaRoundTime;
	}

	public static float RoundTimeToRealTime(float roundTime)
	{
		return roundTime / RoundTimeScale;
	}

	public static float RealTimeToRoundTime(float realTime)
	{
		return realTime * RoundTimeScale;
	}

	public static void ContorlRoundTime(float roundTime)
	{
		if (!GameManager.rounding)
			return;

		// This has effect only while GameManager.rounding is set. Example: roundTime 200 with
		// RoundPlayTime 180 gives elapsed 20 and total 200.
		elapsedRoundTime = roundTime % RoundPlayTime;
		totalRoundTime = roundTime;
	}
}
