/*
 * Replays the start of a clinch movement for one fighter by calling StartClinchMove on that
 * fighter's wander system. Only the side and fireTime are recorded. SwapPlayer flips the side so
 * that, after a swap, the other fighter moves.
 */
using Evdebex.NewReplay;

namespace Champion.NewReplay
{
    public class NewReplayEventStartClinchMove : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventStartClinchMove(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventStartClinchMove(string[] args)
        {
            try {
                // A missing argument leaves isPlayer false, which selects the enemy in Play.
                isPlayer = ArgToBool(args[0]);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].wanderSystem.StartClinchMove();
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.StartClinchMove, fireTime, BoolToInt(isPlayer));
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
