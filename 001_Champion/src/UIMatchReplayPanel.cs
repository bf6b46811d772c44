/*
 * Post-match UI panel: on entering, it caches the current game mode and plays a "win" or "lose"
 * text effect through a PlayMaker state machine, which it hides again on exit. Button handlers
 * start a replay, leave replay mode, or send a report.
 */
using UnityEngine;
using DG.Tweening;


public class UIMatchReplayPanel : UIPanelActivity
{
    GameMode _curGameMode;

    [SerializeField]
    protected PlayMakerFSM _textEffect;


    public override void OnEnter()
    {
        base.OnEnter();

        // Cached so OnReplayClick does nothing when no mode was active when the panel opened.
        _curGameMode = GameManager.instance.curGameMode;

        this.PlayTextEffect(GameManager.instance.isPlayerWin);
    }

    public override void OnExit()
    {
        this.StopTextEffect();

        base.OnExit();
    }

    public override void Refresh()
    {
    }

    protected void PlayTextEffect(bool win)
    {
        if (_textEffect == null)
        {
            return;
        }

        string eventName = win ? "win" : "lose";

        // Turning the effect object off and on re-enables it before the event is sent, even if it
        // was still active.
        _textEffect.gameObject.SetActive(false);
        _textEffect.gameObject.SetActive(true);
        _textEffect.SendEvent(eventName);
    }

    protected void StopTextEffect()
    {
        if (_textEffect == null)
        {
            return;
        }
        else
        {
            _textEffect.gameObject.SetActive(false);
        }
    }

    public void OnReplayClick()
    {
        if(!ReplayManager.available || _curGameMode == null)
        {
            return;
        }

        GameManager.instance.ChangeGameMode(GameType.ReplayFightMode);
        ReplayManager.instance.Init();
    }

    public void OnExitClick()
    {
        if(!GameManager.available)
        {
            return;
        }

        // Replay state is reset and the user profile restored before quitting, then the game
        // returns to the game type saved before the replay.
        ReplayManager.instance.OnReset();
        ReplayService.RestoreUserProfile();
        GameManager.instance.searchedData = null;
        GameManager.instance.ReplayQuitGame();
        GameManager.instance.ChangeGameMode(ReplayManager.instance.PreGameType);
    }

    public void OnReportClick()
    {
        ReplayManager.instance.CheckCrackUserReport(false);
    }
}
