/*
 * Spawns a single EffectObject on a target when the event fires and plays it. The target is the
 * affected object or a serialized object. The effect is created by prefab name first, with the
 * prefab loaded from Resources as a fallback, and can be placed at a serialized local position and
 * rotation. End, stop and undo only drop the reference, leaving the effect itself running. Compile
 * registers the prefab name for preloading.
 */
using UnityEngine;
using System.Linq;
using JaltaVan;
using Champion;

#pragma warning disable 0414

[USequencerFriendlyName("Spawn Effect Prefab")]
[USequencerEvent("Custom/Spawn/Effect")]
public class USSpawnEffectEvent : USEventBase, IPreloadable
{
    public enum eTargetType
    {
        AffectedObject,
        SpecificObject,
        World,
    }

    public eTargetType TargetType;
    
    [SerializeField]
    GameObject    _spawnTarget;

    public string prefabPath;

    [SerializeField]
    private bool _ApplyTransform = false;

    [SerializeField]
    private Vector3 _SpawnPosition = Vector3.zero;

    [SerializeField]
    private Quaternion _SpawnRotation;
    
    public GameObject SpawnPrefab 
	{ 
		get { 
			if (string.IsNullOrEmpty (prefabPath))
				return null;
			else 
				return Resources.Load (prefabPath) as GameObject;
		}
	}

    public EffectObject instance { get; protected set; }

    // preload
    public bool needPrefab { get { return string.IsNullOrEmpty(prefabPath); } }
    /// <summary>
    /// The last path segment, so "Fx/Hit/Spark" gives "Spark".
    /// </summary>
    public string prefabName { get { return prefabPath.Split('/').Last(); } }

    public bool needSpawnTarget { get { return spawnTarget == null; } }

    public bool IsSpawned { get { return instance != null; } }

    /// <summary>
    /// World returns null here, so needSpawnTarget is true and Spawn returns early for that target
    /// type.
    /// </summary>
    public GameObject spawnTarget
    {
        get
        {
            switch (TargetType)
            {
                case eTargetType.AffectedObject: return (AffectedObject != null) ? AffectedObject : null;
                case eTargetType.SpecificObject: return _spawnTarget;
                default: break;
            }

            return null;
        }
    }

    public bool applyTransform { get { return _ApplyTransform; } }
    public Vector3 spawnPosition { get { return _SpawnPosition; } }
    public Quaternion spawnRotation { get { return _SpawnRotation; } }

    public override void FireEvent()
    {
        Spawn();
    }

    public override void ProcessEvent(float deltaTime) { }

    public override void EndEvent()
    {
        instance = null;
    }

    public override void StopEvent()
    {
        instance = null;
    }

    public override void UndoEvent()
    {
        instance = null;
    }

    protected void Spawn()
    {
        // The guard keeps a second FireEvent from creating another effect until a reset clears the
        // instance.
        if (IsSpawned) return;

        if (needPrefab) return;
        if (needSpawnTarget) return;

        instance = EffectObject.Create(spawnTarget, prefabName);

        if(instance == null)
        {
            // A fallback to the Resources-loaded prefab when creating by name returned nothing.
            instance = EffectObject.Create(spawnTarget, SpawnPrefab);
        }

        if(instance == null)
        {
            return;
        }

        if (applyTransform)
        {
            // These values are applied as local position and rotation, and only when
            // applyTransform is set.
            instance.transform.localPosition = spawnPosition;
            instance.transform.localRotation = spawnRotation;
        }

        instance.Play();
    }

    protected void Despawn()
    {
        if (EffectObject.IsUsing(instance))
            instance.Destroy();

        instance = null;
    }

    public void Compile(GameObject owner, PreloadData preload)
    {
        if (preload != null)
        {
            // Registers the same name that Spawn tries first.
            preload.AddEffect(prefabName);
        }
    }

    float GetDuration(EffectObject prefab)
    {
        float duration = 0.0f;

        if (prefab != null)
            duration = prefab.GetDuration();

        return duration;
    }

    float GetDuration(GameObject prefab)
    {
        float duration = 0.0f;

        if (prefab != null)
        {
            EffectObject effect = prefab.GetComponent<EffectObject>();

            if (effect != null)
                duration = effect.GetDuration();
        }

        return duration;
    }
}
