using System;
using UnityEngine;

/// <summary>The clinch as an attack: its id and animation, hit window and length (seconds from its start).</summary>
[Serializable]
public class ClinchAttribute : Champion.Game.IAttackAttribute
{
    public string _ID = "Clinch";
    public string _animName = "Clinch_Try";
    public float _HitBeginTime;
    public float _HitEndTime;
    [SerializeField]
    private float _Duration;

    public string ID { get { return _ID; } }
    public AttackType type { get { return AttackType.Unknown; } }
    public SideType side { get { return SideType.Invalid; } }
    public string animName { get { return _animName; } }
    public float duration { get { return _Duration; } }
}
