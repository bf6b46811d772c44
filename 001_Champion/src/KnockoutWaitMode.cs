/*
 * Pre-fight knockout screen that shows both boxers. Entry backs up the user profile, loads both
 * characters from KnockoutManager's profiles, sets the match type to knockout and starts the wait
 * motion. OnFight sends a single match-start request. On success it starts the match and switches
 * GameManager to KnockoutFightMode.
 */
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.UserData;
using TelteRex;
using UnityEngine;

public class KnockoutWaitMode : GameMode
{
    private bool isRequestGameStart;

    public KnockoutWaitMode() : base(GameType.KnockoutWaitMode)
    {
    }

    public override bool isShowEnemy
    {
        get
        {
            return true;
        }
    }

    public override void Initialization()
    {
        base.Initialization();

        ReplayService.InitCharacter(GameManager.player, MonoSingleton<KnockoutManager>.instance.playerProfile);
        ReplayService.InitCharacter(GameManager.enemy, MonoSingleton<KnockoutManager>.instance.pickedNpcData);
        MonoSingleton<GameManager>.instance.SetMatchType(MatchType.KNOCKOUT);
    }

    public override void PreProcessor()
    {
        // Stops the game camera from following the fighters.
        MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
    }

    public override void OnEnterMode()
    {
        ReplayService.BackUpUserProfile();

        Initialization();
        // Starts the wait coroutines. KnockoutWaitMode is not among the types OnExhibitionMotion
        // animates, so they end at once.
        ApplyWaitMotion();

        base.OnEnterMode();
        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
        // Cleared on each entry so the Fight button works again after coming back to this screen.
        isRequestGameStart = false;
    }

    public override void OnLeaveMode()
    {
        // Restores default idles before the base leave logic stops the wait coroutines.
        ApplyDefaultIdle();
        base.OnLeaveMode();
    }

    public override string GetBackgroundName(Champion.SceneManagement.GameSceneData scene)
    {
        string bgName = MonoSingleton<KnockoutManager>.instance.BackgroundName;
        if (string.IsNullOrEmpty(bgName))
        {
            return base.GetBackgroundName(scene);
        }
        else
        {
            return bgName;
        }
    }

    /// <summary>
    /// Ignores taps while a panel is still being brought up, and ignores any tap while a request is
    /// in flight.
    /// </summary>
    public void OnFight()
    {
        if (MonoSingleton<UIPanelManager>.instance.isBringing)
        {
            return;
        }

        if (isRequestGameStart)
            return;

        isRequestGameStart = true;
        KnockoutService.RequestMatchStart(
            (MaldivesResult result, KnockoutService.CommonInfo commonInfo, System.Collections.Generic.List<PlayLog> enemyLogData, GamePlayData gamePlayData) =>
            {
                // On a server error or a refresh request the flag is cleared so the player can
                // retry, and no match starts.
                if (!result.isSuccess)
                {
                    UIPopupShortcut.ShowErrorCode(MaldivesResult.ErrorTag.SERVER, result.errorCode, result.detailMessage, null);
                    isRequestGameStart = false;
                    return;
                }

                if (commonInfo != null && commonInfo.NeedRefresh)
                {
                    isRequestGameStart = false;
                    MonoSingleton<KnockoutManager>.instance.ShowChangeKnockoutInfoPopup();
                    return;
                }

                // The flag stays set on success, so further taps do nothing until the mode is
                // entered again.
                MonoSingleton<KnockoutManager>.instance.StartMatch(gamePlayData);

                AudioController.Stop("BGM_Main");
                AudioController.Play("Referee_Fight");

                MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.KnockoutFightMode);
            });
    }
}
