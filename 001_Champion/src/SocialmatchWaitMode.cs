using UnityEngine;

using Champion.SceneManagement;
using Evdebex.GameItem;
using TelteRex;

/// <summary>
/// Socialmatch wait mode.
/// Prepare mode의 SocialMatch ver
/// </summary>
public class SocialmatchWaitMode : GameMode
{
    public SocialmatchWaitMode() : base(GameType.SocialMatchWaitMode) { }
    public bool isRequestGameStart { get; set; }

    public override bool isShowEnemy
    {
        get { return true; }
    }

    public override void PreProcessor()
    {
        // Loads the chosen friend's data and fixes the camera before the mode initializes.
        SocialMatchService.SetPickUserData();
        GameManager.instance.gameCamera.isFollowing = false;
    }

    public override void Initialization()
    {
        base.Initialization();

        GameManager.instance.gameCamera.isFollowing = false;
        GameManager.enemy.cachedGameObject.SetActive(true);
        // the wait screen's preview and its Start's stamina check read the match type, as the knockout wait sets its own
        GameManager.instance.SetMatchType(Evdebex.MatchRound.MatchType.SOCIAL);

        ApplyWaitMotion();
    }

    /// <summary>
    /// Initialization runs before base.OnEnterMode here, unlike most other modes.
    /// </summary>
    public override void OnEnterMode()
    {
        Initialization();
        base.OnEnterMode();

        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
    }

    public override void OnLeaveMode()
    {
        ApplyDefaultIdle();
        base.OnLeaveMode();
    }

    /// <summary>
    /// Blocks repeat taps while a start request is pending. The flag is cleared on success and on
    /// failure.
    /// </summary>
    public void OnFight()
    {
        if (isRequestGameStart)
            return;

        isRequestGameStart = true;

        SocialMatchService.RequestGameStart((onStartGameResult) =>
        {
            if (onStartGameResult.isSuccess)
            {
                AudioController.Stop("BGM_Main");
                AudioController.Play("Referee_Fight");
                GameManager.instance.ChangeGameMode(GameType.SocialMatchFightMode);
            }
            else
            {
                // 별 의미 없음. 서버 점검 팝업 뜸.
				UIPopupShortcut.CreateServerRequestFailed(onStartGameResult);
            }
            isRequestGameStart = false;
        });
    }

    /// <summary>
    /// Cancel the specified data.
    /// </summary>
    public override bool DismissMode()
    {
        // Clears the found opponent so a cancelled match leaves no stale enemy data behind.
        GameManager.instance.searchedData = null;
        return true;
    }
}
