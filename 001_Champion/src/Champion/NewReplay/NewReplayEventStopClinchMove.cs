/*
 * Replays the end of a clinch movement, the counterpart of the start event. isPlayer picks the
 * fighter, and its wander system's StopClinchMove is called. The record holds only the side flag
 * and fireTime.
 */
using Evdebex.NewReplay;

namespace Champion.NewReplay
{
    public class NewReplayEventStopClinchMove : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventStopClinchMove(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventStopClinchMove(string[] args)
        {
            try {
                // If args is empty, isPlayer stays false, and the event then acts on the enemy.
                isPlayer = ArgToBool(args[0]);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].wanderSystem.StopClinchMove();
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.StopClinchMove, fireTime, BoolToInt(isPlayer));
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
