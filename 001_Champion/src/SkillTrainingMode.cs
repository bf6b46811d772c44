/*
 * Skill training mode that reports practicing as true and otherwise adds nothing to GameMode.
 */
using UnityEngine;
using Champion.SceneManagement;
using Evdebex.Xml;
using Evdebex.Constants;
using Evdebex.Skill;
using Evdebex.MatchRound;

/// <summary>
/// 스킬 훈련 모드 (훈련)
/// </summary>
public class SkillTrainingMode : GameMode
{

    bool isEmptyRage;

    public SkillTrainingMode() : base(GameType.SkillTraining) { }

    public override bool practicing
    {
        get { return true; }
    }
}
