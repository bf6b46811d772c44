/*
 * Drives the waiting screen before a match. On entry it builds, once, a table from match type to
 * preview, skipping unset previews and closing each one it keeps. It then opens the preview for
 * the current match type and fills both boxer views. For a league match it hooks the league search
 * mode's state event, so each search state change updates the preview and views. When a search
 * ends with auto-start, that event starts the blind match after a delay. The start button checks
 * the condition system and per-mode readiness before sending OnFight. The startMatch flag decides
 * whether leaving a replay or knockout wait restores the user profile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Champion.UI.Boxer;
using Evdebex.MatchRound;

/// <summary>
/// 상대 매칭되기 전 로딩화면 (35번 뷰)
/// </summary>
public class UIOpponentSearchPanel : UIPanelActivity
{
    [SerializeField] private OpponentInfoPlayer _opponentPlayer;
    [SerializeField] private OpponentInfoTarget _opponentTarget;

    [SerializeField] private ArcadeMatchPreview arcadeMatch;
    [SerializeField] private ChampionLeaguePreview championLeague;
    [SerializeField] private RevengeMatchPreview revengeMatch;
    [SerializeField] private ChallengeMatchPreview challengeMatch;
    [SerializeField] private ReplayingMatchPreview replayingMatch;
    [SerializeField] private SocialMatchPreview socialMatch;
    [SerializeField] private KnockoutMatchPreview knockoutMatch;
    [SerializeField] private EventLeaguePreview eventLeague;

    Dictionary<Evdebex.MatchRound.MatchType, IMatchPreview> previewTable;
    private GameMode _currentGameMode;
    private IMatchPreview _currentPreview;
    private bool startMatch = false;

    public override void Refresh()
    {
        // Refresh rebuilds the panel by exiting and entering again, which closes every preview and
        // both boxer views first. The panel stays open, so the replay profile is kept.
        startMatch = true;
        OnExit();
        OnEnter();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Each entry clears the flag, so a later exit restores the profile unless Refresh or the
        // replay button sets it again.
        startMatch = false;

        if(previewTable == null)
        {
            // Built only on the first entry. Dictionary.Add throws on a duplicate key, so each
            // match type may be registered only once.
            previewTable = new Dictionary<Evdebex.MatchRound.MatchType, IMatchPreview>();

            AddPreview(Evdebex.MatchRound.MatchType.ARCADE, this.arcadeMatch);
            AddPreview(Evdebex.MatchRound.MatchType.LEAGUE, this.championLeague);
            AddPreview(Evdebex.MatchRound.MatchType.REVENGE, this.revengeMatch);
            AddPreview(Evdebex.MatchRound.MatchType.CHALLENGE, this.challengeMatch);
            AddPreview(Evdebex.MatchRound.MatchType.REPLAY, this.replayingMatch);
            AddPreview(Evdebex.MatchRound.MatchType.SOCIAL, this.socialMatch);
            AddPreview(Evdebex.MatchRound.MatchType.EVENT_LEAGUE, this.eventLeague);
            AddPreview(Evdebex.MatchRound.MatchType.KNOCKOUT, this.knockoutMatch);
        }

        _currentGameMode = MonoSingleton<GameModeManager>.instance.curGameMode;
        OnInitPreview();
        OnInitCharacter();

        // With DontRequireReceiver, a mode that has no CheckBackup method simply ignores the
        // message.
        _currentGameMode.SendMessage("CheckBackup", SendMessageOptions.DontRequireReceiver);
    }

    private void AddPreview(Evdebex.MatchRound.MatchType match, IMatchPreview preview)
    {
        if (preview == null)
            return;

        preview.Close();
        this.previewTable.Add(match, preview);
    }

    public override void OnExit()
    {
        base.OnExit();

        if (_opponentPlayer != null)
        {
            _opponentPlayer.Close();
        }

        if (_opponentTarget != null)
        {
            _opponentTarget.Close();
        }

        if(_currentPreview != null)
        {
            _currentPreview.Close();
        }
        // Cleared so that a second exit does not close the same preview again.
        _currentPreview = null;

        // The profile is restored only when leaving a replay or knockout wait without a started
        // match.
        if (_currentGameMode.ModeId == GameType.ReplayWaitMode || _currentGameMode.ModeId == GameType.KnockoutWaitMode)
        {
            if(startMatch == false)
            {
                ReplayService.RestoreUserProfile();
            }
        }
    }

    private void OnInitPreview()
    {
        var matchType = MonoSingleton<GameManager>.instance.matchType;
        // A match type with no registered preview leaves _currentPreview null, and no preview is
        // opened.
        _currentPreview = GetMatchPreview(matchType);
        if(_currentPreview != null)
        {
            _currentPreview.Init();
        }

        //블라인드 매칭에서 매칭 실패처리를 위해서 추가
        if (MonoSingleton<GameManager>.instance.matchType == Evdebex.MatchRound.MatchType.LEAGUE)
        {
            // The handler is assigned rather than added, so it replaces any earlier handler on
            // that mode.
            var mode = MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.LeaguePlayerSearch) as PlayerSearchMode;
            if (mode != null)
                mode.stateChangedEvent = ChangeSearchState;
        }
    }     

    private void OnInitCharacter()
    {
        var matchType = MonoSingleton<GameManager>.instance.matchType;
        if (_opponentPlayer != null)
        {
            _opponentPlayer.InitUserData(matchType);
        }

        if (_opponentTarget != null)
        {
            _opponentTarget.InitUserData(matchType);
        }

        if(_opponentPlayer != null && _opponentTarget != null)
        {
            // Each side's advantage is set from the other side's stance, after both views have
            // been filled above.
            _opponentPlayer.SetStanceAdvantage(_opponentTarget.GetStance());
            _opponentTarget.SetStanceAdvantage(_opponentPlayer.GetStance());
        }

    }

    private void ChangeSearchState(OpponentSearchState searchState, bool autoStart)
    {
        if(_currentPreview != null)
        {
            _currentPreview.UpdateUI(searchState);
        }


        if (_opponentPlayer != null)
        {
            // On every state change the player view is filled again, while the target view only
            // receives the new state.
            _opponentPlayer.InitUserData(MonoSingleton<GameManager>.instance.matchType);
        }

        if (_opponentTarget != null)
        {
            _opponentTarget.UpdateUI(searchState);
        }

        if (_opponentPlayer != null && _opponentTarget != null)
        {
            _opponentPlayer.SetStanceAdvantage(_opponentTarget.GetStance());
            _opponentTarget.SetStanceAdvantage(_opponentPlayer.GetStance());
        }

        //<로그>블라인드매칭 실패 로그
        if (autoStart == true && searchState == OpponentSearchState.SearchFailed)
        {
            LogManager.instance.UserAction(LogBase.ActionName.BLINDMATCH_PLAY_FAIL);
        }


        if (autoStart == true && searchState == OpponentSearchState.SearchEnd)
        {
            // Only an auto-start search end starts the blind match; a failed auto-start search is
            // only logged.
            this.StartCoroutine(StartBlindMatch());
        }
    }

    private IEnumerator StartBlindMatch()
    {
        // Input stays blocked for the configured delay and is unblocked before the mode receives
        // OnStartBlindMatch.
        MonoSingleton<UIPanelManager>.instance.BlockInput();
        yield return YieldInstructionCache.WaitForSeconds(MonoSingleton<Constants>.instance.blindMatchStartDelay);
        MonoSingleton<UIPanelManager>.instance.UnblockInput();

        _currentGameMode.SendMessage("OnStartBlindMatch", SendMessageOptions.DontRequireReceiver);
    }

    private bool IsPossibleStart()
    {
        if (this._currentGameMode == null)
            return false;

        var matchType = MonoSingleton<GameManager>.instance.matchType;

        //스테미너 체크
        var content = matchType;
        // A false condition result, including a missing condition system, opens the out-of-stamina
        // popup and refuses the start.
        if (IsConditionContent(content) == false)
        {
            UIPopupShortcut.OnOutOfStamina();
            return false;
        }           

        //상대 매칭이 완료되지 않은 상태인지 체크
        switch (matchType)
        {
            case Evdebex.MatchRound.MatchType.LEAGUE:
                // League needs the current mode to be a PlayerSearchMode whose search has ended,
                // plus searched data in the game manager.
                PlayerSearchMode modeLeague = (this._currentGameMode as PlayerSearchMode);
                if ((modeLeague == null) || (modeLeague.opponentSearchState != OpponentSearchState.SearchEnd) || (MonoSingleton<GameManager>.instance.searchedData == null))
                    return false;
                break;
            case Evdebex.MatchRound.MatchType.ARCADE:
                // Arcade and event league refuse once their mode reports IsRequestGameStart; other
                // match types skip these checks.
                ArcadeExhibitionMode exhibitionMode = this._currentGameMode as ArcadeExhibitionMode;
                if((exhibitionMode == null) || (exhibitionMode.IsRequestGameStart == true))
                    return false;
                break;
            case Evdebex.MatchRound.MatchType.EVENT_LEAGUE:
                if(MonoSingleton<EventLeagueManager>.instance.CheckSelectedEventLeague() == false)
                    return false;
                EventWaitMode eventWaitMode = this._currentGameMode as EventWaitMode;
                if ((eventWaitMode == null) || (eventWaitMode.IsRequestGameStart == true))
                    return false;
                break;
        }

        return true;
    }

    private int GetNeedInventoryCount()
    {
        switch (MonoSingleton<GameManager>.instance.matchType)
        {
            case Evdebex.MatchRound.MatchType.EVENT_LEAGUE:
            // Event league and arcade need 3, social needs 0, and every other match type needs 2.
            case Evdebex.MatchRound.MatchType.ARCADE: // 아케이드
                return 3;
            case Evdebex.MatchRound.MatchType.SOCIAL: // 소셜
                return 0;
            default:
                return 2;
        }
    }

    public void OnStartBtnClick()
    {
        if ((this._currentGameMode == null) || (IsPossibleStart() == false))
            return;

        // Open popups are closed before the game mode receives OnFight.
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        _currentGameMode.SendMessage("OnFight", SendMessageOptions.DontRequireReceiver);
    }

    public void OnReplayBtnClick()
    {
        // Works only in replay or knockout wait modes. It sets startMatch so that a later OnExit
        // keeps the current profile instead of restoring it.
        if ((this._currentGameMode == null) || (this._currentGameMode.ModeId != GameType.ReplayWaitMode && this._currentGameMode.ModeId != GameType.KnockoutWaitMode))
            return;

        startMatch = true;
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        _currentGameMode.SendMessage("OnFight", SendMessageOptions.DontRequireReceiver);
    }

    private IMatchPreview GetMatchPreview(Evdebex.MatchRound.MatchType matchType)
    {
        IMatchPreview preview = null;
        // TryGetValue leaves preview null for a match type with no entry.
        this.previewTable.TryGetValue(matchType, out preview);
        return preview;
    }

    /// <summary>
    /// 컨텐츠 입장이 가능한지 확인합니다.
    /// </summary>
    bool IsConditionContent(Evdebex.MatchRound.MatchType matchType)
    {
        //컨디션 시스템이 준비되지 않았습니다.
        if (MonoSingleton<GameManager>.instance.conditionSystem == null)
        {
            return false;
        }

        return MonoSingleton<GameManager>.instance.conditionSystem.IsConditionContent(matchType);
    }
}
