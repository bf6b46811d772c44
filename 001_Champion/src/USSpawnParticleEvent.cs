/*
 * Chooses where the base class spawns particles. The anchor is the affected object's transform, a
 * serialized transform or none, and for World the base falls back to the origin. It also stores
 * the offset and direction that the base class applies relative to the anchor's rotation. The
 * fields are hidden from the default inspector and read through the overridden properties.
 */
using UnityEngine;
using JaltaVan;

[USequencerFriendlyName("Spawn Particle Prefab")]
[USequencerEvent("Legacy/Spawn/Spawn Particle Prefab")]
public class USSpawnParticleEvent : USSpawnParticleEventBase
{
    public enum eTargetType
    {
        AffectedObject,
        GameObject,
        World
    }

    [HideInInspector]
    public eTargetType          _targetType = eTargetType.AffectedObject;
    [HideInInspector]
    public Transform            _spawnTransform;
    [HideInInspector]
    public Vector3              _offset = Vector3.zero;
    [HideInInspector]
    public Quaternion           _direction = Quaternion.identity;

    public eTargetType targetType { get { return _targetType; } }

    public override Transform spawnTransform
    {
        get
        {
            switch (targetType)
            {
                // Yields null when there is no affected object, so the spawn falls back to the
                // origin with identity rotation.
                case eTargetType.AffectedObject: return (AffectedObject != null) ? AffectedObject.transform : null;
                case eTargetType.GameObject: return _spawnTransform;
                default: break;
            }

            return null;
        }
    }

    public override Vector3 offset
    {
        get { return _offset; }
        set
        {
            // The equality test on Vector3 is approximate, so very small changes are ignored.
            if (_offset == value) return;

            _offset = value;
        }
    }

    public override Quaternion direction
    {
        get { return _direction; }
        set
        {
            if (_direction == value) return;

            _direction = value;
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

        if(prefab != null)
        {
            EffectObject effect = prefab.GetComponent<EffectObject>();

            if (effect != null)
                duration = effect.GetDuration();
        }

        return duration;
    }
}
