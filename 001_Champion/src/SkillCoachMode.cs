using UnityEngine;

using JaltaVan;

using Evdebex;
using Evdebex.Skill;
using Evdebex.Xml;

using Champion.SceneManagement;

/// <summary>
/// 대표 스킬 선택 모드(스킬 트리에서 이동하는 것)
/// </summary>
public class SkillCoachMode : GameMode
{
	/// <summary>
	/// Adds nothing to GameMode apart from its type.
	/// </summary>
	public SkillCoachMode() : base(GameType.SkillCoachMode) {}
}
