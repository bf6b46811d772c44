/*
 * Routes the award panel's lifecycle and button events to one of two serialized award actions,
 * picked by the current game mode. OnEnter picks the action and initializes it. Every other
 * handler forwards to that action and does nothing when none was picked.
 */
using UnityEngine;

public class LeagueAwardPanel : UIPanelActivity
{
    [SerializeField] BasicAwardAction[] awards;
    BasicAwardAction CurrentAward;

    public override void OnEnter()
    {
        base.OnEnter();
        SetCurrentAward();
        if (CurrentAward == null)
            return;
        CurrentAward.Init();
    }
    public override void OnExit()
    {
        if (CurrentAward == null)
            return;
        CurrentAward.OnExit();
        base.OnExit();
    }
    public void OnSkip()
    {
        if (CurrentAward == null)
            return;
        CurrentAward.Skip();
    }

    public void OnAwardExit()
    {
        if (CurrentAward == null)
            return;
        CurrentAward.Exit();
    }

    public void OnDetail()
    {
        if (CurrentAward == null)
            return;
        CurrentAward.Detail();
    }

    public void OnShowNextRanker()
    {
        if (CurrentAward == null)
            return;
        CurrentAward.OnShowNextRanker();
    }

    public void OnShowPrevRanker()
    {
        if (CurrentAward == null)
            return;
        CurrentAward.OnShowPrevRanker();
    }
    protected void SetCurrentAward()
    {
        // LeagueUpdateMode maps to awards[0] and ClanLeagueAwardMode to awards[1]. Any other mode
        // leaves CurrentAward unchanged, so it stays null on first entry.
        switch (MonoSingleton<GameModeManager>.instance.curGameMode.ModeId)
        {
            case GameType.LeagueUpdateMode:
                CurrentAward = awards[0];
                break;
            case GameType.ClanLeagueAwardMode:
                CurrentAward = awards[1];
                break;
        }
    }
}
