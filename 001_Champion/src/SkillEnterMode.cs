using UnityEngine;

using JaltaVan;
using Evdebex.Skill;


/// <summary>
/// Skill enter mode.
/// 스킬을 선택 후 대기실로 넘어오기 한 후 넘어가기까지의 정보 갱신.
/// </summary>
public class SkillEnterMode : GameMode
{
    /// <summary>
    /// Adds nothing to GameMode apart from its type.
    /// </summary>
    public SkillEnterMode() : base(GameType.SkillEnterMode) { }
}
