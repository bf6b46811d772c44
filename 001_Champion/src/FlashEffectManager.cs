/*
 * Produces bursts of randomly placed flash effects from their own pool. Play queues due times, and
 * Update spawns one flash for each time that has come due. When the queue is empty, UpdateIdle
 * queues a burst of flashCount during a round and then waits a random pause taken from
 * autoPlayDelay. Setting use to false clears the queue and despawns all flashes.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using Evdebex;
using Evdebex.GameItem;

public class FlashEffectManager : MonoSingleton<FlashEffectManager>
{
	protected static readonly string PoolName = "FlashEffect";

	public int _FlashCount = 5;
	public Vector2 _FlashDelay = new Vector2(0.1f, 0.3f);
	public Vector2 _AutoPlayDelay = new Vector2(2f, 4f);
	[SerializeField] private string[] _PrefabNames;

	/// <summary>
	/// Local spawn area: x runs from -1000 to 1000 and y from 200 to 500.
	/// </summary>
	public Bounds bounds = new Bounds(new Vector3(0, 350, 0), new Vector3(2000, 300, 0));

	protected float autoPlayTime = 0;

	public bool use
	{
		get{ return enabled; }
		set
		{
			if( enabled == value )
				return ;

			if( !value )
				Stop();

			enabled = value;
		}
	}

	public int flashCount
	{
		get { return _FlashCount; }
	}
	public Vector2 flashDelay
	{
		get { return _FlashDelay; }
	}
	public Vector2 autoPlayDelay
	{
		get { return _AutoPlayDelay; }
	}

	protected List<float> _flashes = new List<float>();

	public override void OnReset ()
	{
	}

	void Update ()
	{
		if( _flashes.Count == 0 )
			UpdateIdle();

		int despawn = 0;
		// _flashes is kept sorted, so the scan stops at the first future time and only the due
		// prefix is removed.
		for( int i = 0; i < _flashes.Count; i++ )
		{
			float time = _flashes[i];
			if( time > Time.time )
				break;
			Spawn();
			despawn++;
		}
		if( despawn > 0 )
			_flashes.RemoveRange(0, despawn);
	}

	void UpdateIdle ()
	{
		if( !GameManager.rounding || SequenceManager.isPlaying )
			return;

		if( Time.time < autoPlayTime )
			return;

		Play(flashCount);

		autoPlayTime = Time.time + Random.Range(autoPlayDelay.x, autoPlayDelay.y);
	}

	void Spawn ()
	{
		int rnd = Random.Range(0, _PrefabNames.Length);
		var name = _PrefabNames[rnd];
		var instance = PoolExtension.Spawn(PoolName, name);
		if( instance != null )
		{
			var x = Random.Range(bounds.min.x, bounds.max.x);
			var y = Random.Range(bounds.min.y, bounds.max.y);
			instance.transform.localPosition = new Vector3(x, y, 0);

			SoundManager.OnCameraFlashSpawned();
		}
	}

	public void Play (int count)
	{
		Play (count, flashDelay.x, flashDelay.y);
	}

	public void Play (int countMin, int countMax, float delayMin, float delayMax)
	{
		// The integer Random.Range excludes countMax, so 3 and 6 yield 3, 4 or 5 flashes.
		int count = Random.Range(countMin, countMax);
		Play (count, delayMin, delayMax);
	}

	public void Play (int count, float delayMin, float delayMax)
	{
		if( !use )
			return ;

		float currTime = Time.time;
		// The first flash is due now and each later one follows a random gap. With gaps 0.2 and
		// 0.1, three flashes fall at t, t+0.2 and t+0.3, sorted in among any already queued.
		for( int i = 0; i < count; i++ )
		{
			_flashes.Add(currTime);
			currTime += Random.Range(delayMin, delayMax);
		}
		_flashes.Sort();
	}
	public void Stop ()
	{
		_flashes.Clear();
		PoolExtension.DespawnAll(PoolName);
	}
}
