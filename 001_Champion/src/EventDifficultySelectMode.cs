/*
 * Difficulty selection for an event league: both fighters are hidden, and there is no pausing and
 * no entry toast. Entry initializes and then has EventLeagueManager check the selected league.
 */
using Evdebex;
using UnityEngine;

public class EventDifficultySelectMode : GameMode
{
    public EventDifficultySelectMode() : base(GameType.EventDifficultySelectMode)
    {
    }

    public override bool isShowPlayer { get { return false; } }
    public override bool isShowEnemy { get { return false; } }
    public override bool pausable { get { return false; } }
    public override bool showToastOnEnterMode { get { return false; } }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        
        Initialization();

        MonoSingleton<EventLeagueManager>.instance.CheckSelectedEventLeague();
    }

    public override bool DismissMode()
    {
        // Dismissing goes back to match selection by switching the mode directly.
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SelectMatchMode);
        return false;
    }
}
