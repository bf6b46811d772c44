/*
 * Shows the player alone with the enemy hidden and pausing off. SkillDataSetting, given the panel
 * and a skill id, looks up the skill and starts its coroutines. UpdateSkillEffect waits until the
 * skill's hit begins plus a start delay, then spawns the skill's first effect on the player.
 * OnLeaveMode cancels pending PlayAnimation invokes, returns the player to default idle and
 * despawns effects.
 */
using UnityEngine;
using System;
using System.Collections;
using Evdebex.Skill;
using Evdebex.Xml;


/// <summary>
/// 스킬 완료 모드 - SkillEffectMarker에서 스킬 업데이트시 넘어옴
/// </summary>
[Obsolete("스킬 훈련 플로우 변경으로 사용하지 않는것 같습니다.")]
public class SkillCompleteMode : GameMode
{
    /// <summary>
    /// Added to the attack's hitBeginTime, so a hitBeginTime of 0.5 puts the effect at 0.8 s.
    /// </summary>
    public float _startDelayTime = 0.3f;
    public float _changeAnimTime = 1f;
	public string _defaultAnimation = "Victory";
	public float _startResultDelayTime;
	UISkillCompletePanel _skillCompletePanel;

	public SkillCompleteMode() : base(GameType.SkillCompleteMode) {}

    public override bool isShowEnemy
    {
        get { return false; }
    }

    public override bool isShowPlayer
    {
        get { return true; }
    }

    public override bool pausable
    {
        get { return false; }
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
    }

    public override void OnLeaveMode()
    {
		// CancelInvoke goes by name, so this string must match PlayAnimation.
		CancelInvoke("PlayAnimation");
		GameManager.player.Idle(GameManager.player.defaultIdleAnimName);

        EffectObject.DespawnAll();
        base.OnLeaveMode();
    }


	/// <summary>
	/// An unknown skill id returns before any coroutine starts.
	/// </summary>
	public void SkillDataSetting(UISkillCompletePanel panel, int skill_id)
	{
		_skillCompletePanel = panel;

		SkillItemData skillItemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skill_id);

		if (skillItemData == null)
			return;

        StartCoroutine(UpdateSkillAnimation(skillItemData));
        SkillItem skillItem = PCDataManager.instance.GetSkill(skill_id);
        // Total level minus one, so a skill at total level 3 gives 2.
        int level = skillItem.GetSkillTotalLevel()-1;
        StartCoroutine(UpdateSkillEffect(skillItemData, level));
    }

    // 스킬 모션
    IEnumerator UpdateSkillAnimation(SkillItemData skillData)
    {
        yield return null;
    }


	IEnumerator UpdateSkillEffect(SkillItemData skillData, int level)
	{
		// The effect is taken from the left-side variant of the skill's attack; with no such
		// attack nothing is shown.
		AttackAttribute attribute = AttackAttributeTable.GetAttack(skillData.Skill_Param, SideType.Left);

		if (attribute != null)
		{
			yield return YieldInstructionCache.WaitForSeconds(attribute.hitBeginTime + _startDelayTime);

			// An attack without effect names ends the coroutine without spawning anything.
			if (attribute._SkillEffectNames.Length <= 0)
				yield break;

			EffectObject effectObj = EffectObject.Create(GameManager.player.cachedGameObject, attribute._SkillEffectNames[0]);
            if (effectObj != null)
            {
                effectObj.Play();
            }
        }
	}
    /// <summary>
    /// Plays _defaultAnimation as the idle motion, doing nothing when there is no player.
    /// </summary>
    private void PlayAnimation()
    {
        if (GameManager.player == null)
            return;

		GameManager.player.Idle(_defaultAnimation);
    }
}
