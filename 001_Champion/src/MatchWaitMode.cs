/*
 * Base for screens that wait to start a match and then switch to a fight mode named by the
 * subclass. RequestMatchStart runs the protection check first. When that check returns true,
 * starting is left to OnProtectionResult, which shows the error code on failure. On success,
 * OnStartMatchSuccess stops the main music and changes mode.
 */
using TelteRex;
using UnityEngine;

public abstract class MatchWaitMode : GameMode
{
    protected abstract GameType FightMode { get; }
    protected abstract void StartMatch();

    public MatchWaitMode(GameType type) : base(type) {
    }

    public virtual void RequestMatchStart() {
        if (MatchService.CheckProtected(OnProtectionResult)) {
            return;
        }
        StartMatch();
    }

    protected virtual void OnProtectionResult(MaldivesResult result) {
        if (!result.isSuccess) {
            UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode, string.Empty, null);
            return;
        }
        StartMatch();
    }

    protected virtual void OnStartMatchSuccess() {
        AudioController.Stop("BGM_Main");
        AudioController.Play("Referee_Fight");
        MonoSingleton<GameManager>.instance.ChangeGameMode(FightMode);
    }

    protected virtual void OnStartMatchFail(MaldivesResult result) {
        UIPopupShortcut.CreateServerRequestFailed(result);
    }

    /// <summary>
    /// Reads searchedData, so it must be set first. It replaces the enemy's skills with the data's
    /// list, refreshes the equipment and selects the data as the NPC.
    /// </summary>
    protected virtual void BuildOpponentData() {
        Character enemy = GameManager.enemy;
        PcCharacterData data = MonoSingleton<GameManager>.instance.searchedData;

        SkillSystem skillSystem = GameManager.enemy.skillSystem;
        if (skillSystem != null) {
            skillSystem.RemoveAll();
            for (int i = 0; i < data.skills.Count; ++i) {
                skillSystem.AddSkill(Champion.Skill.SkillGroup.Default, data.skills[i]);
            }
        }
        data.RefreshEquipData(GameManager.enemy, true);
        MonoSingleton<Npc>.instance.SelectNpc(data);
    }
}
