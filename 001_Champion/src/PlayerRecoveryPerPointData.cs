/*
 * Serializable pair of a per-point recovery float and an animation name. The public fields and the
 * properties read and write the same values without any checks.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerRecoveryPerPointData
{
    [SerializeField] public float _perRecoveryPoint;
    [SerializeField] public string _animationName;

    public float perRecoveryPoint
    {
        get { return _perRecoveryPoint; }
        set
        {
            _perRecoveryPoint = value;
        }
    }

    public string animationName
    {
        get { return _animationName; }
        set
        {
            _animationName = value;
        }
    }
}
