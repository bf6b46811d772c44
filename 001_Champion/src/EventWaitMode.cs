/*
 * Waiting room before an event-league fight, with the enemy shown. Entry clears the searched
 * opponent data, stops camera following, activates the enemy and applies the wait motion. Only
 * then do the base entry and the panel refresh run. Leaving restores the default idle. OnFight
 * asks EventLeagueManager to start the game and, on success, switches to EventFightMode.
 */
using TelteRex;
using Evdebex;
using Evdebex.Gacha;
using UnityEngine;

public class EventWaitMode : GameMode
{
    public EventWaitMode() : base(GameType.EventWaitMode)
    {
    }

    /*====================================================================
		Implements
    ====================================================================*/
    #region
    public override bool pausable { get { return true; } }
    /// <summary>
    /// Blocks a second start request while one is pending. It is cleared in the callback whether
    /// the request succeeded or failed, and on each Initialization.
    /// </summary>
    public bool IsRequestGameStart { get; private set; }
    public override bool isShowEnemy { get { return true; } }


    public override void Initialization()
    {
        base.Initialization();
        MonoSingleton<GameManager>.instance.searchedData = null;
        MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
        GameManager.enemy.cachedGameObject.SetActive(true);
        ApplyWaitMotion();

        IsRequestGameStart = false;
    }

    public override void OnEnterMode()
    {
        Initialization();
        base.OnEnterMode();

        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
    }

    public override void OnLeaveMode()
    {
        Reset();
        base.OnLeaveMode();
    }

    public void Reset()
    {
        ApplyDefaultIdle();
    }

    public void OnFight()
    {
        // The request is skipped while a panel is being brought up, while a request is already
        // out, or when no NPC is selected.
        if (MonoSingleton<UIPanelManager>.instance.isBringing)
            return;
        if (IsRequestGameStart)
            return;
        var selectedNpc = MonoSingleton<Npc>.instance.selected;
        if (selectedNpc != null)
        {
            IsRequestGameStart = true;
            MonoSingleton<EventLeagueManager>.instance.StartGame(delegate(MaldivesResult result, GachaTicketHoldingAmount remain)
            {
                if (result.isSuccess)
                {
                    // The main music is stopped and the referee cue played before the mode change
                    // starts the fight.
                    AudioController.Stop("BGM_Main");
                    AudioController.Play("Referee_Fight");
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.EventFightMode);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }
                IsRequestGameStart = false;
            });
        }
    }

    #endregion
}
