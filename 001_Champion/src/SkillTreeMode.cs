using UnityEngine;

using JaltaVan;
using Evdebex.Skill;


/// <summary>
/// Skill tree mode.
/// </summary>
public class SkillTreeMode : GameMode
{
    /// <summary>
    /// Adds nothing to GameMode apart from its type.
    /// </summary>
    public SkillTreeMode() : base(GameType.SkillTreeMode) { }
}
