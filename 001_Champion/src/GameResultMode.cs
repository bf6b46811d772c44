/*
 * Result screen shown after a match. Entry initializes, puts full scars on the losing boxer and
 * resumes the boxers; the base entry is not called. Next quits the game and routes back by match
 * type, falling back to ForceBack for types without a case. Leaving clears mission data, the match
 * result, sequences, characters, effects and opponent data, in that order, before the base leave.
 */
using Evdebex;
using Evdebex.MatchRound;
using UnityEngine;

public class GameResultMode : GameMode
{
    /*====================================================================
		Variables
    ====================================================================*/
    #region
    [HideInInspector]
    public MatchResult matchResult;
    /// <summary>The mode the match was played in, the two fighters' ranking profiles for the rank
    /// change panel, and whether the league week changed with this result (set by whoever ends the match).</summary>
    public GameType _prevGameMode;
    public TCRankingProfile me, enemy;
    public bool isWeekChanged;
    #endregion

    public GameResultMode() : base(GameType.GameResult)
    {
    }

    /*====================================================================
		Implements
    ====================================================================*/
    #region
    public override bool isShowEnemy { get { return true; } }
    public override bool showToastOnEnterMode { get { return false; } }
    public override bool pausable { get { return true; } }
    public override bool rounding { get { return false; } }

    public override void OnEnterMode()
    {
        Initialization();
        MonoSingleton<GameManager>.instance.ResumeBoxers();
    }

    public override void Initialization()
    {
        base.Initialization();
        ApplyWaitMotion();

        if (MonoSingleton<GameManager>.instance.isPlayerWin)
        {
            // Scars go on the loser: the enemy when the player won, otherwise the player.
            GameManager.enemy.MakeFullScar();
        }
        else
        {
            GameManager.player.MakeFullScar();
        }
    }

    public override void OnLeaveMode()
    {
        MatchService.ClearUnexpectedMissionData();
        // Dropped on leaving, so SetMatchResultData must supply a new result before the next
        // result screen uses one.
        matchResult = null;
        SequenceManager.Reset();

        MonoSingleton<GameManager>.instance.ResetCharacter();
        MonoSingleton<GameManager>.instance.ResetEffects();
        MonoSingleton<GameManager>.instance.ResetOpponentData();

        base.OnLeaveMode();
    }

    protected override void ApplyWaitMotion()
    {
        foreach (var boxer in GameManager.boxers)
        {
            // Replaces the base wait motion so each boxer takes the shop idle stance on this
            // screen.
            boxer.ApplyStance("Shop_Idle");
        }
    }

    protected override void ResetWaitMotion()
    {
        foreach (var boxer in GameManager.boxers)
        {
            boxer.ResetIdleAnimation();
        }
    }

    public void SetMatchResultData(MatchResult result)
    {
        matchResult = result;
    }

    public void OnShowUserProfile(long memberIdx)
    {
        throw new System.NotSupportedException("프로필 점프는 안됩니다.");
    }
    #endregion

    /// <summary>
    /// 게임이 끝난 후의 행동 정의 
    /// </summary>
    public override void Next()
    {
        MonoSingleton<GameManager>.instance.QuitGame();

        // Read after QuitGame, so QuitGame has to leave matchType in place for the routing below
        // to work.
        switch (MonoSingleton<GameManager>.instance.matchType)
        {
            case MatchType.Quick:
                MonoSingleton<GameManager>.instance.Back("ArcadeWorldMap");
                return;

            case MatchType.REVENGE:
                MonoSingleton<GameManager>.instance.Back("DefenseRecordMode");
                return;

            case MatchType.Practice:
            case MatchType.RecommendPractice:
                MonoSingleton<GameManager>.instance.Back("Menu");
                return;

            case MatchType.TournamentGroup:
                MonoSingleton<GroupMatchManager>.instance.Next();
                return;

            case MatchType.KNOCKOUT:

                // Checked in order: a needed refresh shows the info-change popup; an enabled match
                // fetches match info before going back to the knockout wait mode; otherwise the
                // game goes back to the knockout info screen.
                if (MonoSingleton<KnockoutManager>.instance.NeedRefresh == true)
                {
                    MonoSingleton<KnockoutManager>.instance.ShowChangeKnockoutInfoPopup();
                }
                else if (MonoSingleton<KnockoutManager>.instance.MatchEnabled == true)
                {
                    MonoSingleton<KnockoutManager>.instance.RequestMatchInfo(() =>
                    {
                        MonoSingleton<GameManager>.instance.Back("KnockoutWaitMode");
                    });
                }
                else
                {
                    MonoSingleton<GameManager>.instance.Back("KnockoutInfoMode");
                }
                return;
        }
            
        
        // Reached by every match type without a case above, for example AdventureNormal, which
        // event fights use.
        MonoSingleton<GameManager>.instance.ForceBack();
    }

    public override bool Back()
    {
        // Returns true without any navigation of its own.
        return true;
    }
}
