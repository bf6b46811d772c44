/*
 * Idle skill-shop backdrop showing only the player with pausing off. Initialization plays a
 * gesture on entry. OnLeaveMode restores the default idle, despawns effects, stops sequences and
 * removes runtime sequences before base leave.
 */
using UnityEngine;

using JaltaVan;

using Evdebex;
using Evdebex.Skill;
using Evdebex.Xml;

using Champion.SceneManagement;

/// <summary>
/// 스킬 선택 모드 (대기 모드
/// </summary>
public class SkillShopMode : GameMode
{
	/// <summary>
	/// Static, so the value is shared by all instances and kept across mode changes.
	/// </summary>
	public static int presetIdx = 0;
    public SkillShopMode() : base(GameType.SkillShopMode) {}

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

    public override void Initialization()
    {
        base.Initialization();
        GameManager.player.Gesture();
    }


    public override void OnEnterMode()
    {
        base.OnEnterMode();
		Initialization();
	}

    public override void OnLeaveMode()
    {
        GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
        EffectObject.DespawnAll();
        MonoSingleton<SequenceManager>.instance.Stop();
        MonoSingleton<SequenceManager>.instance.RemoveRuntimeSequence();
        base.OnLeaveMode();
    }

    bool CheckEmptySlotsFromPreset(int presetIdx)
    {
        return false;
    }

    /// <summary>
    /// Reports the mode as dismissible without doing any other work.
    /// </summary>
    public override bool DismissMode()
    {
        return true;
    }

    void ShowRemindEquipSkill(int presetIdx, int slotIdx, bool isStanceSkill)
    {
    }
}
