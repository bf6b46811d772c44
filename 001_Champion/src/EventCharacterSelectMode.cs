/*
 * Handles opponent selection for an event league, with both fighters hidden and pausing disabled.
 * Picking an NPC records its id in EventLeagueManager and switches to the event wait mode. A
 * separate handler jumps to the glove shop.
 */
using Evdebex;
using UnityEngine;

public class EventCharacterSelectMode : GameMode
{
    /// <summary>
    /// Reset to false on each entry and set once the selection sequences report that they have
    /// finished.
    /// </summary>
    protected bool _finishedAllSequences = false;

    public EventCharacterSelectMode() : base(GameType.EventCharacterSelectMode)
    {
    }

    public override bool isShowPlayer { get { return false; } }
    public override bool isShowEnemy { get { return false; } }
    public override bool pausable { get { return false; } }

    public override void OnEnterMode()
    {
        base.OnEnterMode();

        Initialization();
        _finishedAllSequences = false;
    }

    public void OnSelected(NpcCharacterData selected)
    {
        MonoSingleton<EventLeagueManager>.instance.SelectNpcId(selected.npcID);
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.EventWaitMode);
    }

    void OnMoveGlove()
    {
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ShowGloveShop);
    }

    public void OnFinishedAllSequences()
    {
        // Set before EventLeagueManager checks the selected league, so the flag is already true
        // during that check.
        _finishedAllSequences = true;
        MonoSingleton<EventLeagueManager>.instance.CheckSelectedEventLeague();
    }

    public override bool DismissMode()
    {
        if (_finishedAllSequences == false)
            return false;
        
        return false;
    }
}
