/*
 * Replays a change in a downed boxer's recovery points by passing the current value to that
 * boxer's down recovery system. Besides the usual record, swap and string-constructor logic, it
 * overrides NeedReplace so that it matches any earlier event of the same type.
 */
using System;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventOnDownRecoveryPointChange : NewReplayEvent
    {
        protected bool isPlayer;
        protected float currentRecoveryPoint;

        public NewReplayEventOnDownRecoveryPointChange(float fireTime, bool isPlayer, float currentRecoveryPoint)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.currentRecoveryPoint = currentRecoveryPoint;
        }

        public NewReplayEventOnDownRecoveryPointChange(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                // A failed parse passes 0 to OnRecoveryPointChange.
                float.TryParse(args[1], out this.currentRecoveryPoint);
            }
            catch (Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].downRecoverySystem.OnRecoveryPointChange(currentRecoveryPoint);
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.ON_DOWN_RECOVERY_POINT_CHANGE,
                fireTime,
                BoolToInt(isPlayer),
                currentRecoveryPoint
                );
        }

        public override bool NeedReplace(NewReplayEvent prev)
        {
            // This check ignores boxer side and fire time, so an earlier point change for either
            // boxer counts as a match. Any other event type is left to the base rule.
            if (prev is NewReplayEventOnDownRecoveryPointChange)
            {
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
