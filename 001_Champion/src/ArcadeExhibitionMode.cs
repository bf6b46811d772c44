/*
 * Runs the arcade screen that shows the chosen opponent before a fight. Entering selects the
 * stored arcade NPC, opens the opponent panel, shows the enemy and then reports the opponent's
 * group and stage to any Entered listener. The stadium background comes from the selected NPC's
 * opponent group. OnFight asks the arcade service to start a game and, on success, switches to the
 * arcade fight mode. IsRequestGameStart blocks repeat requests while one is pending.
 */
using UnityEngine;
using Evdebex.Npc;
using Champion.SceneManagement;
using Evdebex.Xml;
using TelteRex;

public class ArcadeExhibitionMode : GameMode
{
    /// <summary>
    /// Raised at the end of OnEnterMode with the group ID and stage number. Both stay at 1 when no
    /// opponent group is found for the NPC.
    /// </summary>
    public event System.Action<int /* GroupID */, int /* StageNumber */> Entered;

    public ArcadeExhibitionMode()
        : base(GameType.ArcadeExhibitionMode) {
    }

    public bool IsRequestGameStart { get; private set; }

    public override bool isShowEnemy {
        get {
            return true;
        }
    }

    public override bool pausable {
        get { return true; }
    }

    public override string GetBackgroundName(GameSceneData scene) {
        // Falls back to the base background when no NPC is selected or its ID maps to no opponent
        // group.
        if (MonoSingleton<Npc>.instance.selected != null) {
            NpcGroupData opponentData =
                BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance
                    .GetOpponentGroup(MonoSingleton<Npc>.instance.selected.npcID);
            if (opponentData != null) {
                return opponentData.StadiumName;
            }
        }
        return base.GetBackgroundName(scene);
    }

    public override void PreProcessor() {
        MonoSingleton<GameManager>.instance.searchedData = null;
        MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
    }

    public override void Initialization() {
        base.Initialization();

        // Turns the stored arcade NPC ID into the current selection, which GetBackgroundName and
        // OnFight read later.
        MonoSingleton<Npc>.instance.SelectNpc(MonoSingleton<Npc>.instance.selectArcadeNpcID);

        UIPanelActivity panel =
            MonoSingleton<UIPanelManager>.instance.FindPanel("OpponentSearchPanel");
        if (panel != null) {
            panel.OnEnter();
        }

        GameManager.enemy.cachedGameObject.SetActive(true);

        ApplyWaitMotion();
        // Clears the pending-request flag so that a fight can be requested again after re-entry.
        IsRequestGameStart = false;
    }

    public override void OnEnterMode() {
        base.OnEnterMode();
        Initialization();

        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();

        if (Entered != null) {
            // GroupID와 StageNumber 값을 반환 한다.
            int groupId = 1;
            int stageNumber = 1;

            int npcID = MonoSingleton<Npc>.instance.selectArcadeNpcID;
            NpcGroupData group =
                BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance
                    .GetOpponentGroup(npcID);
            if (group != null) {
                groupId = group.GroupID;
                // stageNumber is written through the out parameter, so the default 1 only holds
                // when no group is found.
                group.GetStageNumber(npcID, out stageNumber);
            }
            Entered(groupId, stageNumber);
        }
    }

    public override void OnLeaveMode() {
        ApplyDefaultIdle();
        base.OnLeaveMode();
    }

    public void OnFight() {
        // Ignores taps while the UI manager reports isBringing, and while an earlier start request
        // still awaits its callback.
        if (MonoSingleton<UIPanelManager>.instance.isBringing) {
            return;
        }
        if (IsRequestGameStart) {
            return;
        }
        // combat mode
        var selected = MonoSingleton<Npc>.instance.selected;
        if (selected != null) {
            // Set before the asynchronous call and cleared in its callback on both success and
            // failure, so only one start request is in flight at a time.
            IsRequestGameStart = true;
            ArcadeService.StartGame(
                (int)selected.memberIdx,
                MonoSingleton<Npc>.instance.selectedMission.MissionLevel,
                (MaldivesResult result) =>
                {
                    if (result.isSuccess) {
                        MonoSingleton<OutGameTutorialManager>.instance.EndIndicator(Evdebex.Tutorial.CheckTimingType.TID37_ARCADE_Main_FIGHT_START_BTN_ST);
                        AudioController.Stop("BGM_Main");
                        AudioController.Play("Referee_Fight");
                        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ArcadeFightMode);
                    }
                    else {
                        UIPopupShortcut.CreateServerRequestFailed(result, null);
                    }
                    IsRequestGameStart = false;
                });
        }
    }
}
