/*
 * Replays the end of a boxer's Mega Punch super armor. It ends the buff on that boxer's
 * megaPunchBuff and turns off the super armor marker in the round panel's UI set for the same
 * side. It is the counterpart of the buff start event.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// Mega Punch 超級霸體結束
    /// </summary>
    public class NewReplayEventMegaPunchBuffEnd : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventMegaPunchBuffEnd(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventMegaPunchBuffEnd(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character c = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[c].megaPunchBuff.End();
            // GetUISet is keyed by the same isPlayer flag, so after SwapPlayer both the buff and
            // the UI marker move to the other boxer. A null set skips only the UI step.
            UIRoundPanel.BoxerUiSet uiSet = replayPlayer.roundPanel.GetUISet(isPlayer);
            if (uiSet != null)
            {
                uiSet.SetActiveSuperArmor(false);
            }
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.MEGA_PUNCH_BUFF_END,
                fireTime,
                BoolToInt(isPlayer)
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
