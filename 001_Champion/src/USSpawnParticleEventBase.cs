/*
 * Spawns a particle prefab when the event fires and removes it when the event ends, stops or is
 * undone. FireEvent first captures the anchor's position and rotation. Spawn then takes an
 * instance from a named pool, or instantiates one when no such pool exists, and places it with the
 * offset and direction. An EffectObject on the instance is initialized and played. Otherwise, each
 * child ParticleSystem is played. Despawn undoes whichever path was taken.
 */
using UnityEngine;
using JaltaVan;

public class USSpawnParticleEventBase : USEventBase
{
    public string _PoolName;
    public string prefabPath;

    GameObject prePrefab;

    protected GameObject instance;
    protected EffectObject effect;
    protected ParticleSystem[] particles;

    protected Vector3 _spawnPosition = Vector3.zero;
    protected Quaternion _spawnRotation = Quaternion.identity;
    protected float lastSimulateTime = 0.0f;

	public bool destroyOnEnd = true;

    /// <summary>
    /// An empty path returns null even when a prefab was assigned. Otherwise the assigned prefab
    /// takes precedence over loading from Resources.
    /// </summary>
    public GameObject _spawnPrefab {
        get {
            if (string.IsNullOrEmpty(prefabPath))
                return null;

            if (prePrefab != null)
                return prePrefab;

            return Resources.Load(prefabPath) as GameObject;
        }

        set {
            prePrefab = value;
        }
    }

    public string       poolName { get { return _PoolName; } }

    public virtual GameObject spawnPrefab { get { return _spawnPrefab; } }
    public virtual Transform spawnTransform { get { return null; } }

    public Vector3 spawnPosition
    {
        get { return _spawnPosition; }
        protected set
        {
            _spawnPosition = value;
        }
    }

    public Quaternion spawnRotation
    {
        get { return _spawnRotation; }
        protected set
        {
            _spawnRotation = value;
        }
    }

    public virtual Vector3 offset { get { return Vector3.zero; } set { } }
    public virtual Quaternion direction { get { return Quaternion.identity; } set { } }

    public bool isSpawned { get { return instance != null; } }

    public override void FireEvent()
    {
        InitSpawnTransform();
        Spawn();
    }

    /// <summary>
    /// This resets to the origin and identity first, so a missing anchor never reuses the previous
    /// firing's placement.
    /// </summary>
    protected virtual void InitSpawnTransform()
    {
        spawnPosition = Vector3.zero;
        spawnRotation = Quaternion.identity;

        if(spawnTransform != null)
        {
            spawnPosition = spawnTransform.position;
            spawnRotation = spawnTransform.rotation;
        }
    }

    public override void ProcessEvent(float deltaTime)
    {
    }

    public override void EndEvent()
    {
        Despawn();
    }

    public override void StopEvent()
    {
        UndoEvent();
    }

    public override void UndoEvent()
    {
        Despawn();
    }

    protected void Spawn()
    {
        if (isSpawned) return;

        if (spawnPrefab == null)
            return;

        // The pool spawns by the prefab's name, so the pooled entry must share that name.
        bool isPoolExists = PoolExtension.IsPoolExists(poolName);

        if (isPoolExists)
            instance = PoolExtension.Spawn(poolName, spawnPrefab.name);
        else
            instance = Object.Instantiate(spawnPrefab) as GameObject;

        if (instance == null)
            return;

        // These are overwritten at once by UpdateTransform, which adds the offset and direction.
        instance.transform.position = spawnPosition;
        instance.transform.rotation = spawnRotation;

        UpdateTransform();

        effect = instance.GetComponent<EffectObject>();

        if (effect != null)
        {
            // The affected object is passed to the effect before it plays.
            effect.Init(AffectedObject);
            effect.Play();
        }
        else
        {
            // Gathered only when there is no EffectObject, so particles stays null for effect
            // instances and the particle helpers do nothing for them.
            particles = instance.GetComponentsInChildren<ParticleSystem>();
            PlayParticle();
        }
    }

    protected void Despawn()
    {
        // Makes repeated End, Stop and Undo calls harmless after the first one.
        if (isSpawned == false) return;

        if (EffectObject.IsUsing(effect))
            effect.Destroy();
        else
        {
            StopParticle();

			var isDestroyOnEnd = destroyOnEnd;

			// With destroyOnEnd off, the stopped instance stays in the scene, and only the
			// references are dropped below.
			if(isDestroyOnEnd) {
				// Instances from the pool go back to it, and other instances are destroyed.
				var isInstance = PoolExtension.IsInstanced(poolName, instance);

				if(isInstance)
					PoolExtension.instance.DespawnEffect(poolName, instance);
				else
					GameObjectUtils.SafeDestroy(instance);
			}
        }

        effect = null;
        instance = null;
        particles = null;
    }

    protected virtual void UpdateTransform()
    {
        if (instance == null) return;

        var tm = instance.transform;

        // The offset is rotated by the anchor's rotation. For example, a 90-degree turn about Y
        // with offset (1,0,0) places the instance at spawnPosition plus (0,0,-1).
        tm.position = spawnPosition + spawnRotation * offset;
        tm.rotation = spawnRotation * direction;
    }

    protected void PlayParticle()
    {
        if (particles == null) return;

        foreach (var fx in particles)
            fx.Play();
    }

    protected void StopParticle()
    {
        if (particles == null) return;

        foreach (var fx in particles)
        {
            // Clearing before stopping removes the particles that are still alive at once, instead
            // of letting them fade out.
            fx.Clear();
            fx.Stop();
        }
    }
}
