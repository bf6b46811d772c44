/*
 * Spawns effect prefabs under a target object, from a named pool or by plain instantiation, and
 * drives their playback. Load finds a prefab by pool lookup and then by resource load, and
 * remembers names that fail. Create parents and resets the instance, then calls Init(target).
 * Awake collects the child animations, animators, particles, trails, elements and audio once,
 * detects looping and halts auto-play, so nothing runs until Play. Non-looping effects destroy
 * themselves after GetDuration through AutoDestroy. A static set tracks live instances through
 * Awake, OnSpawned, OnDespawned and OnDestroy, and Destroy and DespawnAll act only on its members.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Champion;
using Evdebex;
using Evdebex.GameItem;

public class EffectObject : MonoBehaviour, IPreload
{
	public static readonly string PoolName = "Effect";
	/// <summary>
	/// Live instances. Destroy returns early for anything not in this set, so an instance already
	/// removed by OnDespawned or OnDestroy is not stopped or despawned again.
	/// </summary>
	private static HashSet<EffectObject> usings = new HashSet<EffectObject>();
	private static float DestroyUpdateTime = 0.4f;
	private static readonly string TAG_NAME_EFFECT = "Effect";
	/// <summary>
	/// Prefab names that failed to load. Load returns null for them at once, without checking the
	/// pool or resources again.
	/// </summary>
	private static HashSet<string> unavailablePrefabs = new HashSet<string>();
	public static string EffectDirFullPath
	{get{ return "Assets/Resources/Prefabs/effects";}}

	static PathologicalGames.SpawnPool GetPool (string poolName)
	{
		return poolName.CreatePool();
	}

	private static string EffectFilePath = "prefabs/effects";
	/// <summary>
	/// Looks in the named pool's registered prefabs first, then loads prefabs/effects/&lt;name&gt;
	/// through ResourceManager. A loaded object counts only if its root has an EffectObject, and it
	/// is renamed to prefabName. Any failure is cached, so a resource that appears later in the
	/// same run is not picked up.
	/// </summary>
	public static Transform Load (string prefabName, string poolName = null)
	{
		Transform prefab = null;
		if( unavailablePrefabs.Contains(prefabName) )
			return null;
		
		if( !string.IsNullOrEmpty(poolName) ) 
		{
			PathologicalGames.SpawnPool pool = GetPool(poolName);
			if( pool != null &&	pool.prefabs.TryGetValue(prefabName, out prefab) )
				return prefab;
		}
		
		string effectPath = Path.Combine(EffectFilePath, prefabName);
		var prefabObject = ResourceManager.LoadPrefab(effectPath);
		if( prefabObject != null && prefabObject.GetComponent<EffectObject>() != null )
		{
			prefab = prefabObject.transform;
			prefabObject.name = prefabName;
			return prefab;
		}
		
		unavailablePrefabs.Add(prefabName);
		return null;
	}
	
	/// <summary>
	/// Spawns from the pool when GetPool yields one, otherwise instantiates a plain copy. Returns
	/// null if neither produces an object.
	/// </summary>
	private static Transform CreateInstance (GameObject prefab, string poolName)
	{
		Transform instance = null;
		PathologicalGames.SpawnPool pool = GetPool(poolName);
		if( pool != null )
			instance = pool.Spawn(prefab);
		else
		{
			GameObject instanceObject = GameObject.Instantiate(prefab) as GameObject;
			if( instanceObject != null )
				instance = instanceObject.transform;
		}
		return instance;
	}
	
	public static EffectObject Create (GameObject target, string prefabName)
	{
		return Create (target, prefabName, PoolName);
	}
	/// <summary>
	/// Create the specified target and prefabName.
	/// EffectFolder/prefabName.prefab
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="prefabName">Prefab name.</param>
	public static EffectObject Create (GameObject target, string prefabName, string poolName)
	{
		// Null here means the name is cached as unavailable, or the prefab is missing, or its root
		// lacks an EffectObject.
		var prefab = Load(prefabName, poolName);
		if( prefab == null )
			return null;
		
		Transform instance = null;
		PathologicalGames.SpawnPool pool = GetPool(poolName);
		if( pool != null )
			instance = pool.Spawn(prefab);
		else
			instance = GameObject.Instantiate(prefab) as Transform;
		
		if( instance == null )
			return null;
		// Zeroing local position and rotation and setting unit scale after parenting puts the
		// effect exactly on the target's pivot and orientation.
		instance.parent = target.transform;
		
		instance.localPosition = Vector3.zero;
		instance.localRotation = Quaternion.identity;
		instance.localScale = Vector3.one;
		instance.tag = TAG_NAME_EFFECT;

		// The component may sit on a child when the root has none. If none is found anywhere, the
		// instance goes back to its pool or is destroyed, so it does not linger unused.
		var ret = instance.GetComponent<EffectObject>();
		if( ret == null )
			ret = instance.GetComponentInChildren<EffectObject>();
		if( ret == null )
		{
			if( pool != null )
				pool.Despawn(instance);
			else
 				instance.gameObject.SafeDestroy();
			return null;
		}
		
		// Init(target) passes the target to every EffectElement child.
		ret.Init(target);
		return ret;
	}

	public static EffectObject Create (GameObject target, GameObject prefab)
	{
		return Create (target, prefab, PoolName);
	}

	/// <summary>
	/// Works like the name overload but skips Load, so there is no unavailable-name cache and no
	/// root check. When no EffectObject is found, the instance is removed with SafeDestroy.
	/// </summary>
	public static EffectObject Create (GameObject target, GameObject prefab, string poolName)
	{
		EffectObject ret = null;
		var instance = CreateInstance(prefab, poolName);
		if( instance != null )
		{
			instance.parent = target.transform;
			instance.localPosition = Vector3.zero;
			instance.localRotation = Quaternion.identity;
			instance.localScale = Vector3.one;
			instance.tag = TAG_NAME_EFFECT;
			
			ret = instance.GetComponent<EffectObject>();
			if( ret == null )
				ret = instance.GetComponentInChildren<EffectObject>();
		}
		if( ret == null )
		{
			if( instance != null )
				instance.gameObject.SafeDestroy();
			return null;
		}
		
		ret.Init(target);
		return ret;
	}
	
	public static void DestroyPool ()
	{
		if( PathologicalGames.PoolManager.Pools.ContainsKey(PoolName) )
			PathologicalGames.PoolManager.Pools.Destroy(PoolName);
	}
	public static void DespawnAll ()
	{
		PoolExtension.DespawnAll(PoolName);
	}
	/// <summary>
	/// Matches are copied to a list first, because Destroy can remove entries from usings (through
	/// OnDespawned or OnDestroy) and would otherwise change the set while it is being enumerated.
	/// </summary>
	public static void DespawnAll (string poolName)
	{
		List<EffectObject> spawnedFXList = new List<EffectObject>();
		foreach( var effect in usings )
		{
			if( effect.IsSpawned(poolName) )
				spawnedFXList.Add(effect);
		}

		foreach( var effect in spawnedFXList )
			effect.Destroy();
	}
	
	public static bool IsUsing (EffectObject instance)
	{
		return instance != null && usings.Contains(instance);
	}

	/// <summary>
	/// Fallback used by GetDuration when no animation clip or particle system gives a nonzero
	/// length.
	/// </summary>
	[SerializeField] private float _ManualDuration;
	/// <summary>
	/// Setting this rescales animation states, animators and particle simulation at once. It relies
	/// on Init having filled the component lists.
	/// </summary>
	public float playbackSpeed
	{
		get{ return _PlaybackSpeed; }
		set
		{
			_PlaybackSpeed = value;
			OnPlaybackSpeedChanged ();
		}
	}
	protected float _PlaybackSpeed = 1.0f;
	protected List<Animation> animations;
	protected List<Animator> animators;
	protected List<ParticleSystem> particles;
	protected List<TrailRenderer> trails;
	protected Dictionary<TrailRenderer,Transform> trailParents;
	/// <summary>
	/// Each AnimationState's speed as first seen, so repeated changes scale the base speed, not the
	/// last result. For base 1.5, a playbackSpeed of 2 gives 3, and a later 0.5 gives 0.75.
	/// </summary>
	protected Dictionary<AnimationState, float> animSpeeds = new Dictionary<AnimationState, float> ();
	protected List<EffectElement> elements;
	protected List<UIPlayAudioToolkit> audios;
	protected GameObject elementTarget;
	protected Material[] partsMaterials;
	public bool isPlaying { get; protected set; }
	public bool isLoop { get; protected set; }
	protected PathologicalGames.SpawnPool spawnPool;
	/// <summary>
	/// True once OnSpawned has recorded a pool. Destroy and ClearTrails use it to choose pool
	/// handling or plain handling.
	/// </summary>
	public bool spawned { get{ return spawnPool != null; } }
	public bool IsSpawned (string poolName)
	{
		return spawnPool != null && spawnPool.poolName.Equals(poolName);
	}
	
	/// <summary>
	/// Set when _Play is asked to start while the object is inactive; OnEnable then starts
	/// playback.
	/// </summary>
	protected bool playOnEnable;
	private bool initialized = false;
	
	/// <summary>
	/// Takes the longest animation clip length and, for each particle system, its duration plus
	/// maximum start delay plus maximum start lifetime. A 1s system with delay 0.2 and lifetime 0.5
	/// gives 1.7. A total of zero falls back to _ManualDuration.
	/// </summary>
	public float GetDuration ()
	{
		Init();
		
		float duration = 0;
		if( animations != null )
		{
			foreach( var anim in animations )
			{
				if( anim == null || anim.clip == null )
					continue;
				duration = Mathf.Max(anim.clip.length, duration);
			}
		}

		if( particles != null )
		{
			foreach( var particle in particles )
			{
				var main = particle.main;
				duration = Mathf.Max(duration, main.duration + main.startDelay.constantMax + main.startLifetime.constantMax);
			}
		}
		if( duration == 0 )
			return _ManualDuration;

		return Mathf.Max(0, duration);
	}

	void Awake ()
	{
		if( !usings.Contains(this) )
			usings.Add(this);
		Init();
	}
	
	/// <summary>
	/// Runs once per instance. GetComponentsInChildren without arguments skips inactive children,
	/// so parts that are disabled at this point are not managed.
	/// </summary>
	private void Init ()
	{
		if( initialized )
			return ;
		
		animations = new List<Animation>(GetComponentsInChildren<Animation>());
		animators = new List<Animator>(GetComponentsInChildren<Animator>());
		particles = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());
		trails = new List<TrailRenderer>(GetComponentsInChildren<TrailRenderer>());
		elements = new List<EffectElement>(GetComponentsInChildren<EffectElement>());
		partsMaterials = PartsMaterial.Compile(gameObject, CostumeType.Costume);
		audios = new List<UIPlayAudioToolkit>(GetComponentsInChildren<UIPlayAudioToolkit>());
		
		// Each trail's original parent is recorded so ClearTrails can reattach pooled trails
		// instead of detaching them.
		if( trails != null && trails.Count > 0 )
		{
			trailParents = new Dictionary<TrailRenderer, Transform>();
			for( int i = 0; i < trails.Count; i++ )
			{
				TrailRenderer trail = trails [i];
				var parent = trail.transform.parent;
				if( parent != null )
					trailParents[trail] = trail.transform.parent;
			}
		}
		
		CheckLoop();
		PreventAutoPlay();
		
		initialized = true;
	}

	protected Transform GetParent (TrailRenderer r)
	{
		Transform ret = null;
		if( r != null && trailParents != null )
			trailParents.TryGetValue(r, out ret);
		return ret;
	}
	
	/// <summary>
	/// A deferred play starts here. An effect that was already playing restarts its legacy
	/// animations and only its looping particle systems.
	/// </summary>
	void OnEnable ()
	{
		if( playOnEnable )
		{
			playOnEnable = false;
			Play();
		}
		else if( isPlaying )
		{
			if( animations != null )
			{
				for( int i = 0; i < animations.Count; i++ )
				{
					Animation anim = animations [i];
					if( anim == null )
						continue;
					anim.Play();
				}
			}
			if( particles != null )
			{
				for( int i = 0; i < particles.Count; i++ )
				{
	                if (particles[i].main.loop)
	                {
                        particles[i].Play();
	                }
				}
			}
		}
	}

	public bool isDone { get; private set; }
	/// <summary>
	/// isDone stays false until the coroutine has preloaded every element.
	/// </summary>
	public void Preload (PreloadData data)
	{
		isDone = false;
		StartCoroutine(PreloadAsync(data));
	}

	private IEnumerator PreloadAsync (PreloadData data)
	{
		// Starts the effect's own playback without PlayElements, then preloads the elements one at
		// a time, waiting for each isDone before moving to the next.
		_Play();
		// Wait for preloaded elements
		foreach( var element in elements )
		{
			element.Preload(data);
			yield return new WaitUntil(()=>{return element.isDone;});	// no need progress
		}
		isDone = true;
	}
	
	/// <summary>
	/// Does nothing outside play mode or when already playing, and on an inactive object only sets
	/// playOnEnable. PreventAutoPlay froze the animators at speed 0, so assigning playbackSpeed
	/// here is what lets them run. Non-looping effects start the AutoDestroy countdown, and audio
	/// components with a Custom trigger get an Execute message.
	/// </summary>
	void _Play ()
	{
		if( !Application.isPlaying || isPlaying )
			return;
		
		if( !gameObject.activeInHierarchy )
		{
			playOnEnable = true;
			return;
		}
		
		PlayParticle();
		
		if( animations != null )
		{
			for( int i = 0; i < animations.Count; i++ )
				animations[i].Play();
		}
		if( animators != null )
		{
			for( int i = 0; i < animators.Count; i++ )
			{
				Animator animator = animators[i];
				animator.speed = playbackSpeed;
			}
		}

		isPlaying = true;
		
		if( !isLoop )
			StartCoroutine("AutoDestroy");
		
		if( audios != null )
		{
			foreach( var audio in audios )
			{
				if( audio.trigger == UIPlayAudioToolkit.Trigger.Custom )
					audio.SendMessage("Execute");
			}
		}
	}
	
	void PlayElements ()
	{
		foreach( var element in elements )
			element.Play();
	}
	
	void StopElements ()
	{
		foreach( var element in elements )
			element.Stop();
	}
	
	/// <summary>
	/// Elements are told to play before the guards in _Play, so they start even when the effect
	/// itself is already playing or deferred.
	/// </summary>
	public void Play ()
	{
		PlayElements();
		_Play();
	}

	/// <summary>
	/// Stops elements and particles, clears trails and cancels the countdown. Legacy animations and
	/// animators keep running.
	/// </summary>
	void Stop ()
	{
		if( !isPlaying )
			return;
		StopElements();
		if( particles != null )
		{
			for( int i = 0; i < particles.Count; i++ )
				particles[i].Stop();
		}
		ClearTrails ();
		StopCoroutine("AutoDestroy");
		isPlaying = false;
	}
	
	void PlayParticle ()
	{
		if( particles != null )
		{
			for( int i = 0; i < particles.Count; i++ )
				particles[i].Play();
		}
	}
	/// <summary>
	/// Clears isPlaying without cancelling AutoDestroy, so a non-looping effect is still destroyed
	/// on schedule.
	/// </summary>
	public void StopParticle ()
	{
		if( !isPlaying )
			return;
		if( particles != null )
		{
			for( int i = 0; i < particles.Count; i++ )
				particles[i].Stop();
		}
		isPlaying = false;
	}
	/// <summary>
	/// Pooled instances only put each trail back under its recorded parent. Unpooled ones detach
	/// their trails, set them to destroy themselves and zero their time.
	/// </summary>
	public void ClearTrails ()
	{
		if( trails == null || trails.Count == 0 )
			return;
		
		if( spawned )
		{
			for( int i = 0; i < trails.Count; i++ )
			{
				if( trails[i] == null )
					continue;
				trails [i].transform.parent = GetParent(trails [i]);
			}
		}
		else
		{
			for( int i = 0; i < trails.Count; i++ )
			{
				trails[i].transform.parent = null;
				trails[i].autodestruct = true;
				trails[i].time = 0;
			}
		}
	}

	/// <summary>
	/// Checks stop at the first hit: any legacy animation with Loop wrap mode, any animator whose
	/// layer 0 state loops, or any looping particle system. A looping effect never auto-destroys.
	/// </summary>
	void CheckLoop ()
	{
		isLoop = false;
		if( animations != null )
		{
			for( int i = 0; i < animations.Count; i++ )
			{
				var anim = animations[i];
				if( anim.wrapMode == WrapMode.Loop )
				{
					isLoop = true;
					return ;
				}
			}
		}
		if( animators != null )
		{
			for( int i = 0; i < animators.Count; i++ )
			{
				Animator animator = animators [i];
				if( animator == null )
					continue;
				
				var currentState = animator.GetCurrentAnimatorStateInfo(0);
				if( currentState.loop )
				{
					isLoop = true;
					return;
				}
			}
		}
		if( particles != null )
		{
			for( int i = 0; i < particles.Count; i++ )
			{
				var p = particles[i];
				if( p.main.loop )
				{
					isLoop = true;
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Animators are frozen with speed 0 rather than disabled, and _Play restores their speed.
	/// </summary>
	void PreventAutoPlay ()
	{
		if( animations != null )
		{
			for( int i = 0; i < animations.Count; i++ )
			{
				var anim = animations[i];
				if( anim.playAutomatically )
				{
					anim.playAutomatically = false;
					anim.Stop();
				}
			}
		}
		if( animators != null )
		{
			for( int i = 0; i < animators.Count; i++ )
			{
				Animator animator = animators [i];
				animator.speed = 0;
			}
		}
		if( particles != null )
		{
			for( int i = 0; i < particles.Count; i++ )
			{
				var p = particles[i];
				if( p.main.playOnAwake )
				{
					p.Stop();
				}
			}
		}
	}
	
	/// <summary>
	/// A target on the NEW_UI layer makes NGUITools.MarkParentAsChanged notify the NGUI widgets
	/// under this effect that their parent changed.
	/// </summary>
	public void Init( GameObject go )
	{
		elementTarget = go;
		if( elements != null )
		{
			foreach( var element in elements )
				element.Init(go);
		}
		if( go.layer == LayerMask.NameToLayer("NEW_UI"))
			NGUITools.MarkParentAsChanged(this.gameObject);
	}
	
	/// <summary>
	/// Started by name so Stop can cancel it with StopCoroutine(string).
	/// </summary>
	IEnumerator AutoDestroy ()
	{
		if( isLoop)
			yield break;
		
		float duration = GetDuration();
		yield return YieldInstructionCache.WaitForSeconds(duration);
		Destroy();
		yield break;
	}
	
	/// <summary>
	/// Instances not in usings are ignored, so repeated calls after a despawn or destruction do
	/// nothing.
	/// </summary>
	public void Destroy ()
	{
		if( !IsUsing(this) )
			return;
	
		Stop();
		if( spawned )
			Despawn();
		else
			gameObject.SafeDestroy();
	}
	
	void Clear ()
	{
		if( particles != null )
		{
			for( int i = 0; i < particles.Count; i++ )
			{
				var p = particles[i];
				p.Clear();
			}
		}
		ClearTrails ();
	}
	
	/// <summary>
	/// Tints each material compiled from the object's parts in Init. Does nothing before Init or
	/// when no materials were found.
	/// </summary>
	public void ApplyEffectColor (Color color)
	{
		if( partsMaterials == null || partsMaterials.Length == 0 )
			return;
		for( int i = 0; i < partsMaterials.Length; i ++ )
		{
			Material mat = partsMaterials [i];
			PartsMaterial.ApplyEffectColor (mat, color);
		}
	}
	
	void OnPlaybackSpeedChanged ()
	{
		for( int i = 0; i < animations.Count; i++ )
		{
			var anim = animations[i];
			foreach( AnimationState ani in anim )
			{
				float speed = 1f;
				if( !animSpeeds.TryGetValue(ani, out speed) )
				{
					speed = ani.speed;
					animSpeeds.Add(ani, ani.speed); // 초기값 저장
				}
				ani.speed = speed * playbackSpeed;
			}
		}
		for( int i = 0; i < animators.Count; i++ )
		{
			Animator anim = animators[i];
			anim.speed = playbackSpeed;
		}
		for( int i = 0; i < particles.Count; i++ )
		{
			var main = particles[i].main;
			main.simulationSpeed = playbackSpeed;
		}

	}

	/// <summary>
	/// Returns this transform to the pool that spawned it, under that pool's group.
	/// </summary>
	void Despawn ()
	{
		if( spawned )
		{
			spawnPool.Despawn(transform, spawnPool.group);
		}
	}
	
	/// <summary>
	/// A pooled object that is still active is despawned before it is removed from usings.
	/// </summary>
	void OnDestroy ()
	{
		bool sp = spawned && gameObject.activeSelf;
		if( sp )
			Despawn();
		usings.Remove(this);
	}
	
	/// <summary>
	/// Called on spawn. Re-registers instances that OnDespawned removed from usings.
	/// </summary>
	void OnSpawned (PathologicalGames.SpawnPool pool)
	{
		if( !usings.Contains(this) )
			usings.Add(this);

		spawnPool = pool;
	}
	
	/// <summary>
	/// Cancels all coroutines, including AutoDestroy, stops particles together with their children,
	/// and freezes animators, so a respawned instance stays silent until Play.
	/// </summary>
	void OnDespawned	(PathologicalGames.SpawnPool pool)
	{
		StopAllCoroutines();
		if( particles != null )
		{
			for( int i = 0; i < particles.Count; i++ )
			{
				particles[i].Stop(true);
			}
		}
		if( animations != null )
		{
			for( int i = 0; i < animations.Count; i++ )
				animations[i].Stop();
		}
		if( animators != null )
		{
			for( int i = 0; i < animators.Count; i++ )
				animators[i].speed = 0;
		}
		usings.Remove(this);
		isPlaying = false;
	}
}
