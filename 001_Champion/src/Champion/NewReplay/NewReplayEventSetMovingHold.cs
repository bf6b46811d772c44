/*
 * Replays switching the moving-hold flag of one fighter's wander system. Play resolves the fighter
 * from isPlayer and passes the flag to wanderSystem.SetMovingHold. The record stores the side and
 * the flag as ints, in the same order the args constructor reads them back.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSetMovingHold : NewReplayEvent
    {
        protected bool isPlayer;
        protected bool movingHold;

        public NewReplayEventSetMovingHold(float fireTime, bool isPlayer, bool movingHold)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.movingHold = movingHold;
        }

        public NewReplayEventSetMovingHold(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                movingHold = ArgToBool(args[1]);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].wanderSystem.SetMovingHold(movingHold);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SetMovingHold, fireTime,
                BoolToInt(isPlayer), BoolToInt(movingHold));
        }

        /// <summary>
        /// Unlike the time-matched events, this one matches any earlier SetMovingHold event for the
        /// same side, whatever its fireTime or flag. For example, a player event at 5.0 compared
        /// with a player event at 2.0 returns true. A player event compared with an enemy event
        /// falls through to the base rule.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventSetMovingHold && (prev as NewReplayEventSetMovingHold).isPlayer == isPlayer) {
                return true;
            }
            return base.NeedReplace(prev);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
