/*
 * Glove-dictionary screen mode that keeps the player visible and pausable; entering initializes
 * and plays the "Idle_Start" idle, while leaving stops SequenceManager's current sequence before
 * restoring the player's default idle animation.
 */
using UnityEngine;

public class GloveDictionaryMode : GameMode
{
    public GloveDictionaryMode() : base(GameType.GloveDictionary)
    {

    }

    public override bool pausable
    {
        get
        {
            return true;
        }
    }

    public override bool isShowPlayer
    {
        get
        {
            return true;
        }
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        this.Initialization();
        GameManager.player.Idle("Idle_Start");
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
        SequenceManager.instance.Stop();

        GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
    }

}
